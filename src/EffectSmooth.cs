using UnityEngine;

/// <summary>
/// Smoothly grows the projector ring on this object to the given radius, or shrinks it to nothing
/// when hidden. Whether the projector is enabled stays with the caller.
/// </summary>
public class EffectSmooth : MonoBehaviour
{
    [SerializeField] private float speed = 8f;
    private Projector projector;
    private float size;

    void Awake()
    {
        projector = GetComponent<Projector>();
    }

    public void Set(bool visible, float radius)
    {
        size = visible ? radius : 0f;
    }

    void Update()
    {
        projector.orthographicSize = Mathf.Lerp(projector.orthographicSize, size, Time.deltaTime * speed);
    }
}
