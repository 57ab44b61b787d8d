using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A thrown grenade (Grenade/Grenade_1..4), and the blast of a generator, velcro trap, barrel or
/// drone bomb. Types: 1 sound (guards in the radius come to check the spot), 2 combat (damage in
/// combatRadius, heard a little farther), 3 scanner (marks guards and defences in the radius),
/// 4 electro (stuns defences and guards in the radius).
/// </summary>
public class Grenade : MonoBehaviour
{
    /// <summary>
    /// Blast radius of the combat grenade, which has no radius upgrade.
    /// </summary>
    public static float combatRadius = 3f;

    public GameObject particleEffect;
    public GameObject electroEffect;
    [SerializeField] private LayerMask targetMask = ~0;
    /// <summary>
    /// Fuse of a grenade let go from the gun stance, which is not thrown along an arc.
    /// </summary>
    [SerializeField] private float timer = 1.5f;

    private int type;
    private float radius;
    private float power;

    public void _Start(int type, float radius, float power)
    {
        this.type = type;
        this.radius = radius;
        this.power = power;
        // Dropped at the feet: a base's floor is at height 0, where timed bombs are placed too.
        transform.position = new Vector3(transform.position.x, 0f, transform.position.z);
        StartCoroutine(Fuse());
    }

    IEnumerator Fuse()
    {
        yield return new WaitForSeconds(timer);
        Detonate();
    }

    /// <summary>
    /// Flies the arc that Trajectory draws for the same angle and gravity, and goes off on target.
    /// </summary>
    public void PathData(Vector3 target, Vector3 start, float firingAngle, float gravity, int type, float radius, float power)
    {
        this.type = type;
        this.radius = radius;
        this.power = power;
        transform.position = start;
        StartCoroutine(Fly(target, firingAngle, gravity));
    }

    IEnumerator Fly(Vector3 target, float firingAngle, float gravity)
    {
        float distance = Vector3.Distance(transform.position, target);
        // Range formula solved for the squared speed, as in Trajectory.SimulateTrajectory.
        float velocity = distance / (Mathf.Sin(2 * firingAngle * Mathf.Deg2Rad) / gravity);
        float vx = Mathf.Sqrt(velocity) * Mathf.Cos(firingAngle * Mathf.Deg2Rad);
        float vy = Mathf.Sqrt(velocity) * Mathf.Sin(firingAngle * Mathf.Deg2Rad);
        float duration = distance / vx;
        transform.rotation = Quaternion.LookRotation(target - transform.position);

        float elapsed = 0;
        while (elapsed < duration)
        {
            transform.Translate(0, (vy - gravity * elapsed) * Time.deltaTime, vx * Time.deltaTime);
            elapsed += Time.deltaTime;
            yield return null;
        }
        transform.position = target;
        Detonate();
    }

    void Detonate()
    {
        GameObject effect = null;
        if (type == 1)
        {
            Sound(radius);
        }
        if (type == 2)
        {
            Combat(power, combatRadius);
            ScoreLevel.SetShadowScore(ScoreLevel.TypeShadowScore.GrenadeExplosion, false);
            effect = particleEffect;
        }
        if (type == 3)
        {
            Scan();
        }
        if (type == 4)
        {
            Electro(Improvement.GetData("TimeElectro"));
            electroEffect.SetActive(true);
            effect = electroEffect;
        }
        // The effect is left to play out after the grenade itself is gone.
        if (effect != null)
        {
            effect.transform.parent = null;
            Destroy(effect, 3f);
        }
        Destroy(gameObject);
    }

    /// <summary>
    /// The blast of a generator (70), a velcro trap (its power, after .1 s) or a barrel. It waits at
    /// least one frame, so the caller finishes its own death first.
    /// </summary>
    public IEnumerator ExplosionBarrel(float power, float radius, float delay = 0)
    {
        yield return new WaitForSeconds(delay);
        Combat(power, radius);
    }

    void Combat(float power, float radius)
    {
        // A generator shows its own destruction effect.
        if (particleEffect != null)
        {
            particleEffect.SetActive(true);
        }
        // The blast is heard as far as the ring Trajectory draws around a combat grenade.
        Sound(radius + Trajectory.grenadeCombatSound);

        foreach (GameObject obj in Roots(radius))
        {
            if (obj.CompareTag("Enemy"))
            {
                EnemyController enemy = obj.GetComponent<EnemyController>();
                if (enemy.enabled)
                {
                    enemy.Life(power, transform.position);
                }
                else
                {
                    // A body caught in a blast is torn apart, and the player lets go of it.
                    enemy.Annihilator();
                    PlayerController.instance.Annihilator();
                }
            }
            else if (obj.CompareTag("Player"))
            {
                obj.GetComponent<PlayerController>().PlayerLive(power);
            }
            else if (obj.CompareTag("Drone"))
            {
                obj.GetComponent<DroneController>().Life(power);
            }
            else
            {
                if (obj.GetComponent<Turret>() != null) obj.GetComponent<Turret>().MinusLife(power);
                if (obj.GetComponent<Generator>() != null) obj.GetComponent<Generator>().MinusLife(power);
                if (obj.GetComponent<Barrel>() != null) obj.GetComponent<Barrel>().Explosion();
                if (obj.GetComponent<Velcro>() != null && obj.GetComponent<Velcro>().enabled) obj.GetComponent<Velcro>().Explosion();
            }
        }
    }

    void Sound(float radius)
    {
        foreach (GameObject obj in Roots(radius))
        {
            if (obj.CompareTag("Enemy") && obj.GetComponent<EnemyController>().enabled)
            {
                obj.GetComponent<EnemyController>().ai.FindSound(transform.position);
            }
        }
    }

    void Scan()
    {
        foreach (GameObject obj in Roots(radius))
        {
            if (obj.CompareTag("Enemy"))
            {
                if (obj.GetComponent<EnemyController>().enabled)
                {
                    CanvasFallow.instance.CreateArrow(obj.GetComponent<EnemyController>().head, FallowImg.TypeImg.Enemy);
                }
            }
            else if (!obj.CompareTag("Player") && !obj.CompareTag("Drone"))
            {
                if (obj.GetComponent<Turret>() != null) CanvasFallow.instance.CreateArrow(obj.GetComponent<Turret>().head, FallowImg.TypeImg.Enemy);
                if (obj.GetComponent<CameraEnemy>() != null) CanvasFallow.instance.CreateArrow(obj.GetComponent<CameraEnemy>().Head(), FallowImg.TypeImg.Camera);
            }
        }
    }

    void Electro(float time)
    {
        foreach (GameObject obj in Roots(radius))
        {
            if (obj.CompareTag("Enemy"))
            {
                EnemyController enemy = obj.GetComponent<EnemyController>();
                if (enemy.enabled)
                {
                    // Run by the guard, since this grenade is destroyed at once.
                    enemy.StartCoroutine(Stun(enemy, time));
                }
            }
            else if (!obj.CompareTag("Player") && !obj.CompareTag("Drone"))
            {
                if (obj.GetComponent<Turret>() != null) obj.GetComponent<Turret>().Electro(time);
                if (obj.GetComponent<CameraEnemy>() != null) obj.GetComponent<CameraEnemy>().Electro(time);
                if (obj.GetComponent<Laser>() != null) obj.GetComponent<Laser>().Electro(time);
                if (obj.GetComponent<Velcro>() != null) obj.GetComponent<Velcro>().Electro(time);
                if (obj.GetComponent<Pillar>() != null) obj.GetComponent<Pillar>().Electro(time);
            }
        }
    }

    /// <summary>
    /// A stunned guard neither thinks nor walks; it wakes up unless it died meanwhile.
    /// </summary>
    static IEnumerator Stun(EnemyController enemy, float time)
    {
        enemy.ai.enabled = false;
        enemy.ai.agent.enabled = false;
        yield return new WaitForSeconds(time);
        if (enemy.enabled)
        {
            enemy.ai.enabled = true;
            enemy.ai.agent.enabled = true;
        }
    }

    /// <summary>
    /// The objects (scene roots, as the damage code elsewhere uses) with a collider in the radius,
    /// each once, without this one. Guards, the player and the drone are told by their tags.
    /// </summary>
    List<GameObject> Roots(float radius)
    {
        List<GameObject> roots = new List<GameObject>();
        Collider[] hits = Physics.OverlapSphere(transform.position, radius, targetMask);
        for (int i = 0; i < hits.Length; i++)
        {
            GameObject root = hits[i].transform.root.gameObject;
            if (root != transform.root.gameObject && roots.IndexOf(root) == -1)
            {
                roots.Add(root);
            }
        }
        return roots;
    }
}
