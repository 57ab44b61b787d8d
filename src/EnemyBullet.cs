/*
 * Moves a pooled projectile and applies its damage on impact. StartBullet must run on every
 * launch: it places the bullet at a spawn transform, picks a jittered direction, resets its flags
 * and starts a three-second timeout. Update then moves it in local space and casts a line from
 * last frame's position to the new one, so a fast bullet cannot skip through a thin collider
 * between frames. Hit picks the effect from the bullet's Target side and the struck object's tag,
 * and most outcomes deactivate the bullet so its pool can reuse it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyBullet : MonoBehaviour
{

    /// <summary>
    /// Units per second along the local direction.
    /// </summary>
    [SerializeField]
    private float speed = 10;

    /// <summary>
    /// Plasma splash radius; StartBullet replaces it only when given a non-zero radius.
    /// </summary>
    [SerializeField]
    private float radius = 0.2f;
    private float powerBullet;
    private float inaccuracy;
    private Vector3 direction;

    [SerializeField]
    private LayerMask mask;
    /// <summary>
    /// Launch point, passed to EnemyController.Life as the shot origin.
    /// </summary>
    private Vector3 startPos;

    /// <summary>
    /// Position at the previous frame, used as the start of the hit linecast.
    /// </summary>
    Vector3 lastPos;

    [SerializeField]
    private GameObject hitParticle;
    [SerializeField]
    private AudioSource sound;
    [SerializeField]
    private TrailRenderer trail;

    private bool destroyByDistance;
    private bool plasma;

    /// <summary>
    /// Per-bullet flags so that plasma splash damages each kind of target once.
    /// </summary>
    private bool enemy, turret, generator;

    Color[] defaultColor = new Color[2];


    private float Inaccuaracy
    {
        get
        {
            return inaccuracy;
        }
        set
        {
            if (inaccuracy <= 0.3f)
            {
                inaccuracy = value;
            }
            else
            {
                inaccuracy = 0.3f;
            }
        }
    }

    void Start()
    {

    }

    /// <summary>
    /// Resets the flight state so a reused bullet behaves like a new one. Example: inaccuracy 0.1
    /// adds up to 0.1 in any direction to Vector3.forward, tilting the shot by at most about 6
    /// degrees.
    /// </summary>
    public void StartBullet(Transform _parent, float _powerBullet, float _inaccuracy, Target targetType, bool destroyByDistance = false, bool plasma = false, float radius = 0)
    {
        lastPos = _parent.position;
        _target = targetType;

        transform.position = _parent.position;
        transform.rotation = _parent.rotation;
        powerBullet = _powerBullet;
        inaccuracy = _inaccuracy;
        direction = Vector3.forward + UnityEngine.Random.insideUnitSphere * Inaccuaracy;
        startPos = _parent.position;

        StartCoroutine(TrailTrue());

        hitParticle.SetActive(false);

        this.destroyByDistance = destroyByDistance;
        this.plasma = plasma;
        enemy = turret = generator = false;
        if(radius != 0)
        {
            this.radius = radius;
        }
    }

    /// <summary>
    /// Unity stops this coroutine when the object is deactivated, so a bullet that has already hit
    /// is not affected by it.
    /// </summary>
    IEnumerator TrailTrue()
    {
        yield return new WaitForSeconds(3);
        gameObject.SetActive(false);
    }

    void Update()
    {
        //Передвижения
        transform.Translate(direction * Time.deltaTime * speed);
        // Falloff: each frame removes dist/5 of the remaining power, where dist is that frame's
        // step, so a 0.2-unit step costs 4 percent.
        if (destroyByDistance)
        {
            float dist = Vector3.Distance(transform.position, lastPos);

            powerBullet -= powerBullet * (dist / 5);
        }

        RaycastHit hit;

        //Выявляем столконовения с помощью Raycast
        if (Physics.Linecast(lastPos, transform.position, out hit, mask))
        {//Если попали, то пуля выключается
            Hit(hit.collider.gameObject);
        }

        // Must follow the linecast so the next frame's segment starts where this one ended.
        lastPos = transform.position;
    }

    
    public enum Target
    {
        Player,
        Enemy
    }
    public Target _target;

    /// <summary>
    /// Player-side bullets stop on any hit; enemy-side bullets pass through ShieldPlayer and
    /// EnemyAttack. Barrel, Obstacle and Floor stop either kind, and a barrel explodes.
    /// </summary>
    void Hit(GameObject obj)
    {
        if (_target == Target.Player)
        {
            hitParticle.SetActive(true);
            hitParticle.GetComponent<HitParticle>().parent = transform;
            hitParticle.transform.position = transform.position;
            hitParticle.transform.eulerAngles = new Vector3(0, 180, 0);
            // Detached so the effect stays visible after the bullet is deactivated.
            hitParticle.transform.parent = null;
            sound.Play();
            if (obj.CompareTag("PlayerCollider"))
            {
                obj.transform.root.gameObject.GetComponent<PlayerController>().PlayerLive(powerBullet);
            }
            if (obj.CompareTag("Drone"))
            {
                obj.transform.root.gameObject.GetComponent<DroneController>().Life(powerBullet);
            }
            gameObject.SetActive(false);
        }
        if (_target == Target.Enemy)
        {
            if(!plasma)
            {
                if (obj.CompareTag("EnemyCollider"))
                {
                    obj.transform.root.gameObject.GetComponent<EnemyController>().Life(powerBullet, startPos);
                }
                if (obj.CompareTag("Generator"))
                {
                    obj.transform.root.gameObject.GetComponent<Generator>().MinusLife(powerBullet);
                }
                if (obj.CompareTag("Turret"))
                {
                    obj.transform.root.gameObject.GetComponent<Turret>().MinusLife(powerBullet);
                }
            
            }
            else
            {
                // Plasma splash damages each kind of target once per bullet. The enemy, generator
                // and turret flags are cleared in StartBullet, so a reused bullet starts fresh.
                Collider[] joins = Physics.OverlapSphere(transform.position, radius, mask);
                for (int i = 0; i < joins.Length; i++)
                {
                    if (joins[i].gameObject.CompareTag("EnemyCollider"))
                    {
                        if(enemy == false)
                        joins[i].transform.root.gameObject.GetComponent<EnemyController>().Life(powerBullet, startPos);

                        enemy = true;
                    }
                    if (joins[i].gameObject.CompareTag("Generator"))
                    {
                        if(generator == false)
                        joins[i].transform.root.gameObject.GetComponent<Generator>().MinusLife(powerBullet);

                        generator = true;
                    }
                    if (joins[i].gameObject.CompareTag("Turret"))
                    {
                        if(turret == false)
                        joins[i].transform.root.gameObject.GetComponent<Turret>().MinusLife(powerBullet);

                        turret = true;
                    }
                }
            }

            if (!obj.CompareTag("ShieldPlayer") && !obj.CompareTag("EnemyAttack"))
            {
                hitParticle.SetActive(true);
                sound.Play();
                hitParticle.GetComponent<ParticleSystem>().Play();
                hitParticle.GetComponent<HitParticle>().parent = transform;
                hitParticle.transform.position = transform.position;
                hitParticle.transform.eulerAngles = new Vector3(0, 180, 0);
                hitParticle.transform.parent = null;
                gameObject.SetActive(false);
            }
        }

        // Runs for both sides, after the branches above.
        if (obj.CompareTag("Barrel"))
        {
            obj.transform.root.gameObject.GetComponent<Barrel>().Explosion();
            gameObject.SetActive(false);
        }

        if (obj.CompareTag("Obstacle"))
        {
            gameObject.SetActive(false);
        }

        if(obj.CompareTag("Floor"))
        {
            gameObject.SetActive(false);
        }
    }
}
