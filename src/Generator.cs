/*
 * Runs a destructible generator: it sets its health and protection radius, shows a floating health
 * bar as it takes damage, and explodes when health falls below zero. Start registers it with
 * ControlGame and calls _Start. Health and radius come either from saved upgrade levels or from
 * the inspector values. Dead then switches off every camera, laser, turret, pillar and console
 * camera inside the radius and replaces the body with a destruction prefab.
 */
using UnityEngine;

public class Generator : MonoBehaviour {
    /// <summary>
    /// Full health captured in _Start; the health bar draws the current life as a fraction of this.
    /// </summary>
    private float startLife;
    private GameObject lifeImg;
    [SerializeField] private LayerMask targetMask;
    [SerializeField] private GameObject particle;
    [SerializeField] private GameObject bodyGenerator;
    [SerializeField] private Transform spawnDestroy;
    [SerializeField] private CapsuleCollider generatorZone;
    public Projector _projectorZone;
    [SerializeField] private AudioSource sound;
    private bool dead;
    [SerializeField] private bool loadFeatures = true;

    [Space(15)] public float life = 100;
    
    public float radius = 10;
    private bool active = true;

    private void Start() {
        ControlGame.instance.SetGenerator(this);
        _Start();
        if (ControlGame._typeGame == ControlGame.TypeGame.Game || ControlGame._typeGame == ControlGame.TypeGame.TestBase) {
            sound.Play();
        }
    }

    public void _Start() {
        if (loadFeatures) {
            var obj = GetComponent<BaseSaveSystem.ObjBase>();
            // Saved parameter 0 of this object's ObjBase is the level for "Live" and parameter 1
            // is the level for "Radius"; Improvement.GetValue turns each level into the actual
            // value.
            life = startLife = Improvement.GetValue("Generator", "Live", (int) BaseSaveSystem.BaseSaveControl.GetParam(obj.id)[0]);
            radius = Improvement.GetValue("Generator", "Radius", (int) BaseSaveSystem.BaseSaveControl.GetParam(obj.id)[1]);
        } else {
            startLife = life;
        }
        generatorZone.radius = radius;
        // The projected zone is drawn 0.3 units wider than the collider, so a radius of 10
        // projects at size 10.3.
        _projectorZone.orthographicSize = radius + 0.3f;
    }

    public void MinusLife(float power) {
        life -= power;
        CreateEnemyLife(life);
        // Only a strictly negative value kills, so life of exactly 0 leaves the generator standing
        // until the next hit.
        if (life < 0) {
            Dead();
        }
    }

    private void Dead() {
        // The dead flag and the disabled component stop a second explosion if damage keeps
        // arriving after death.
        if (dead) return;
        sound.Stop();
        active = false;
        particle.SetActive(true);
        DestroyEnemyLife();
        DailyQuest.Set(18);
        Quest.Set(TypeQuest.Type.DestroyGenerator, 1);
        // Only colliders on targetMask within the current radius are affected, and each may carry
        // several of the switched-off component types.
        var targets = Physics.OverlapSphere(transform.position, radius, targetMask);
        for (int i = 0; i < targets.Length; i++) {
            if (targets[i].GetComponent<CameraEnemy>() != null) {
                targets[i].GetComponent<CameraEnemy>().TurnOff(false, true);
            }
            if (targets[i].GetComponent<Laser>() != null) {
                targets[i].GetComponent<Laser>().TurnOff(gameObject);
            }
            if (targets[i].GetComponent<Turret>() != null) {
                targets[i].GetComponent<Turret>().TurnOff(gameObject);
            }
            if (targets[i].GetComponent<Pillar>() != null) {
                targets[i].GetComponent<Pillar>().TurnOff(gameObject);
            }
            if (targets[i].GetComponent<ConsoleCamera>() != null) {
                targets[i].GetComponent<ConsoleCamera>().TurnOff(gameObject);
            }
        }
        GetComponent<TargetForGun>().Disable();
        ScoreLevel.SetLevelScore(ScoreLevel.TypeLevelScore.ExplosionGenerator, false);
        ScoreLevel.SetShadowScore(ScoreLevel.TypeShadowScore.GeneratorExplosion, false);
        GameObject destroy = Instantiate(RuntimeResources.Load("Destroy_generator"), spawnDestroy.position, spawnDestroy.rotation);
        Destroy(bodyGenerator);
        // The coroutine runs on the Grenade component, so it keeps going after this component
        // disables itself below.
        GetComponent<Grenade>().StartCoroutine(GetComponent<Grenade>().ExplosionBarrel(70, radius));
        dead = true;
        // Disabling this component makes CreateEnemyLife do nothing from now on, so later hits
        // create no new health bar.
        this.enabled = false;
    }
    
    
    public void CreateEnemyLife(float value) {
        // The panel is created once, on the first damage, then reused; it follows this transform
        // on the shared canvas.
        if (this.enabled) {
            if (lifeImg == null) {
                lifeImg = Instantiate(RuntimeResources.Load("UI/PanelLiveEnemy"), Vector3.zero, Quaternion.identity);
                lifeImg.transform.SetParent(CanvasFallow.instance.gameObject.GetComponent<RectTransform>());
                lifeImg.GetComponent<FallowImg>().target = transform;
            }
            lifeImg.GetComponent<EnemyLive>().SetValue(startLife, value);    
        }
    }
    
    public void DestroyEnemyLife() {
        if(lifeImg != null) { lifeImg.GetComponent<AnimationMenu>().Close(); }
    }
}
