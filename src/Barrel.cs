using UnityEngine;

/// <summary>
/// Explosive barrel placed on a base. Any hit (bullet, laser, electro, blast) sets it off once,
/// through the Grenade on the same object. The base editor takes its pose with SetStartPos and
/// puts it back with StartPos.
/// </summary>
public class Barrel : MonoBehaviour
{
    [SerializeField] private float power = 70f;
    [SerializeField] private float radius = 4f;
    /// <summary>
    /// The barrel mesh and its collider, hidden once it has blown up.
    /// </summary>
    [SerializeField] private GameObject body;
    private bool explosion;
    private Vector3 startPos;
    private Quaternion startRot;

    void Start()
    {
        ControlGame.instance.SetBarrel(this);
        SetStartPos();
    }

    public void SetStartPos()
    {
        startPos = transform.position;
        startRot = transform.rotation;
    }

    public void StartPos()
    {
        transform.position = startPos;
        transform.rotation = startRot;
    }

    public void Explosion()
    {
        if (explosion) return;
        explosion = true;
        Grenade g = GetComponent<Grenade>();
        g.StartCoroutine(g.ExplosionBarrel(power, radius));
        body.SetActive(false);
        ScoreLevel.SetLevelScore(ScoreLevel.TypeLevelScore.ExplosionBarrel, false);
        ScoreLevel.SetShadowScore(ScoreLevel.TypeShadowScore.BarrelExplosion, false);
        DailyQuest.Set(19);
        Quest.Set(TypeQuest.Type.DestroyBarrel, 1);
    }
}
