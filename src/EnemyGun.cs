using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A guard's weapon (gun_0 riffle, gun_1 shotgun, gun_2 firegun, gun_3 freezegun). The AI holds
/// the trigger with FireGun(true) every frame it sees its target. The riffle and the shotgun (six
/// pellets) shoot pooled EnemyBullets every speed seconds, also when the fire animation calls Fire,
/// and reload after reload shots. The firegun burns and the freezegun freezes the target within
/// length, for timeOverheat seconds of spraying before they must cool down.
/// </summary>
public class EnemyGun : MonoBehaviour
{
    public enum Type
    {
        Riffle, Shotgun, Firegun, Freezegun
    }

    public Transform ikLeftHand;
    [SerializeField] private Type _type;
    [SerializeField] private Transform spawn;
    [SerializeField] private GameObject prefabBullet;
    [SerializeField] private GameObject fireEffect;
    [SerializeField] private AudioSource sound;
    [SerializeField] private ParticleSystem[] particle;
    [SerializeField] private float innacuracy = 0.1f;
    [SerializeField] private float length = 5f;

    private EnemyController owner;
    private List<EnemyBullet> listBullet = new List<EnemyBullet>();
    private int currentBullet;

    private float speed;
    private float power;
    private int reload;
    private float timerReload;
    private int currentReload;
    private float reloading;
    private float speedFire;

    private float timeOverheat;
    private float heat;
    private bool overheat;
    private bool spraying;

    /// <summary>
    /// How long one FireGun(true) holds the trigger; nothing calls FireGun(false).
    /// </summary>
    private float fireGun;

    /// <summary>
    /// level is 1-based: level - 1 indexes the features list, as for the player's and the drone's
    /// guns.
    /// </summary>
    public void Set(int level, EnemyController owner)
    {
        this.owner = owner;
        if (_type == Type.Riffle || _type == Type.Shotgun)
        {
            EnemyGunFeatures.Features f = (_type == Type.Riffle ? UIMenu.enemyGunFeatures.riffle : UIMenu.enemyGunFeatures.shotgun)[level - 1];
            speed = f.speed;
            power = f.power;
            reload = f.reload;
            timerReload = f.timerReload;
            if (ControlGame._typeGame == ControlGame.TypeGame.Game || ControlGame._typeGame == ControlGame.TypeGame.TestBase)
            {
                for (int i = 0; i < 20; i++)
                {
                    GameObject _bullet = Instantiate(prefabBullet);
                    _bullet.SetActive(false);
                    listBullet.Add(_bullet.GetComponent<EnemyBullet>());
                }
            }
            fireEffect.SetActive(false);
        }
        else
        {
            if (_type == Type.Firegun)
            {
                power = UIMenu.enemyGunFeatures.firegun[level - 1].power;
                timeOverheat = UIMenu.enemyGunFeatures.firegun[level - 1].timeOverheat;
            }
            else
            {
                timeOverheat = UIMenu.enemyGunFeatures.freezegun[level - 1].timeOverheat;
            }
            heat = timeOverheat;
            Particle(false);
        }
        owner.SetGunFeatures(this, speed, ikLeftHand);
        owner.SetGun(this);
    }

    public void FireGun(bool value)
    {
        fireGun = value ? 0.2f : 0f;
    }

    void Update()
    {
        // Copies shown in menus or preloaded are never Set.
        if (owner == null) return;

        fireGun -= Time.deltaTime;
        speedFire -= Time.deltaTime;
        reloading -= Time.deltaTime;
        bool fire = fireGun > 0 && owner.enabled;

        if (_type == Type.Riffle || _type == Type.Shotgun)
        {
            if (fire)
            {
                Fire();
            }
        }
        else
        {
            Spray(fire);
        }
    }

    /// <summary>
    /// One shot, unless the last one was less than speed seconds ago or the magazine is reloading.
    /// The firegun and the freezegun have no bullets and spray in Update instead.
    /// </summary>
    public void Fire()
    {
        if (listBullet.Count == 0 || speedFire > 0 || reloading > 0) return;

        Transform target = owner.ai.target;
        if (target != null)
        {
            spawn.LookAt(target == PlayerController.instance.transform ? target.position + target.up * 1f : target.position);
        }
        for (int i = 0; i < (_type == Type.Shotgun ? 6 : 1); i++)
        {
            listBullet[currentBullet].gameObject.SetActive(true);
            listBullet[currentBullet].StartBullet(spawn, power, innacuracy, EnemyBullet.Target.Player, _type == Type.Shotgun, false, 0f);
            currentBullet++;
            if (currentBullet > listBullet.Count - 1)
            {
                currentBullet = 0;
            }
        }
        speedFire = speed;
        currentReload++;
        if (currentReload >= reload)
        {
            currentReload = 0;
            reloading = timerReload;
        }
        sound.Play();
        StartCoroutine(_FireEffect());
    }

    IEnumerator _FireEffect()
    {
        fireEffect.SetActive(true);
        yield return new WaitForSeconds(0.03f);
        fireEffect.SetActive(false);
    }

    void Spray(bool fire)
    {
        // Spraying uses up timeOverheat; once it is gone the gun cools down fully before it sprays
        // again.
        fire = fire && !overheat;
        if (fire)
        {
            heat -= Time.deltaTime;
            overheat = heat <= 0;
        }
        else
        {
            heat = Mathf.Min(heat + Time.deltaTime, timeOverheat);
            if (heat >= timeOverheat)
            {
                overheat = false;
            }
        }
        if (fire != spraying)
        {
            spraying = fire;
            Particle(fire);
        }

        Transform target = owner.ai.target;
        if (!fire || target == null || Vector3.Distance(spawn.position, target.position) > length) return;

        if (target == PlayerController.instance.transform)
        {
            if (_type == Type.Firegun)
            {
                PlayerController.instance.Flame(power);
            }
            else
            {
                PlayerController.instance.ice.Freeze();
            }
        }
        else if (_type == Type.Firegun && DroneController.instance != null && target == DroneController.instance.transform)
        {
            DroneController.instance.Life(power * Time.deltaTime);
        }
    }

    public void Particle(bool value)
    {
        for (int i = 0; i < particle.Length; i++)
        {
            if (value)
            {
                particle[i].Play();
            }
            else
            {
                particle[i].Stop();
            }
        }
    }
}
