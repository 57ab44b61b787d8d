using UnityEngine;

/// <summary>
/// Animation-event receiver on the results panel: the intro clip calls TotalScoreFinish on its
/// last frame, and ScoreLevel starts counting the score up once totalScoreFinish is set.
/// </summary>
public class FinishAnimationEvent : MonoBehaviour
{
    [HideInInspector] public bool totalScoreFinish;

    // Each raid's results panel plays its intro again.
    void OnEnable()
    {
        totalScoreFinish = false;
    }

    public void TotalScoreFinish()
    {
        totalScoreFinish = true;
    }
}
