using UnityEngine;
using System;

/// <summary>
/// The internal fields are runtime state; Unity does not serialize or show them.
/// </summary>
[Serializable]
public class BendingSegment
{
    public Transform firstTransform; // Первый трансформ, добавляемый к сегменту гибкости
    public Transform lastTransform; // Последний (можно указать тот же что и у первого) трансформ, добавляемый к сегменту гибкости
    // Остальные параметры для кастомизации
    public float bendingMultiplier = 0.6f;
    public float maxAngleDifference = 30f;
    /// <summary>
    /// Defaults to 0 unless set in the inspector.
    /// </summary>
    public float thresholdAngleDifference;
    public float maxBendingAngle = 80f;
    public float responsiveness = 5f;
    internal float angleH;
    internal float angleV;
    internal Vector3 dirUp;
    internal Vector3 referenceLookDir;
    internal Vector3 referenceUpDir;
    internal int chainLength;
    internal Quaternion[] origRotations;
}
[Serializable]
public class NonAffectedJoints
{
    public Transform joint; // Отдельные трансформы, которые не будут гнуться под воздействием наклона взгляда
    public float effect; // Для каждой жесткости - свой коэффициент изменения
}
