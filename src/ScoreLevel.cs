/*
 * Tallies the end-of-level result. Gameplay code calls the static SetLevelScore and SetShadowScore
 * on the singleton, which add per-category points to arrays indexed by the two enums. _Start
 * zeroes those arrays and the stored "ShadowLevel" value, and StartEffect sums them once at the
 * finish into totalScore and "ShadowLevel" and fills the result panel. Update then counts the
 * shown totals up frame by frame, fills the level bar after a short delay and may open the
 * new-level panel. A completed Appodeal rewarded video doubles totalScore.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;

public class ScoreLevel : MonoBehaviour , IRewardedVideoAdListener
{
    /// <summary>
    /// Set in Awake; the static setters dereference it, so they must not run before this component
    /// has awoken.
    /// </summary>
    public static ScoreLevel instance;

    [SerializeField]
    private GameObject panelFinish;

    bool trueEffect;
    bool imgLevel;

    /// <summary>
    /// Points per TypeLevelScore ordinal; it needs an entry for every enum member, or the setters
    /// index out of range.
    /// </summary>
    public int[] scoreDefault;
    [HideInInspector]
    public int[] score = new int[12];

    [HideInInspector]
    public int[] scoreOnce = new int[12];

    public int totalScore;
    /// <summary>
    /// Shown values that climb toward their targets in Update; bufferLevelScore drives the level
    /// bar.
    /// </summary>
    float bufferTotalScore;
    float bufferLevelScore;

    [SerializeField]
    private float speedTotalScore = 2;

    [SerializeField]
    private Text totalScoreText;

    [SerializeField]
    private FinishAnimationEvent scoreAnimation;

    [SerializeField]
    Image imgLvl;

    [SerializeField]
    Text textLevelScore;

    [SerializeField]
    GameObject panelNewLevel;

    public int[] scoreShadowDefault;
    public int[] scoreShadow = new int[12];

    [HideInInspector]
    public int[] shadowOnce = new int[12];

    bool lastPanelShadow;

    int valueInstanceShadow;
    float bufferTotalShadow;

    [SerializeField]
    private Text totalShadowText;

    [Space(15)]
    [SerializeField]
    private Text crypto;
    [Space(15)]
    [SerializeField]
    private Text info;
    [SerializeField]
    private GameObject buttons;
    [SerializeField]
    GameObject buttonVideo;
    [SerializeField]
    Text safeboxText;
    [SerializeField]
    Text bPointsText;

    /// <summary>
    /// VIP bonus, computed in StartEffect as a percentage of totalScore and added to the animation
    /// targets in Update.
    /// </summary>
    [HideInInspector]
    public int scoreVip;


    /// <summary>
    /// Ordinals index score, scoreOnce and scoreDefault, so reordering members changes which
    /// default each category receives.
    /// </summary>
    public enum TypeLevelScore
    {
        FoundItem,
        DeadEnemy,
        HackingDoor,
        HackingCameraConsole,
        HackingServer,
        HackingControlConsole,
        TurnOffCamera,
        TurnOffTurret,
        TurnOffLaser,
        ExplosionGenerator,
        ExplosionBarrel,
        UsedGrenade
    }

    /// <summary>
    /// StartEffect adds ordinals 0 to 6 to "ShadowLevel" and subtracts 7 to 10, and a positive
    /// value at 11 resets it to zero.
    /// </summary>
    public enum TypeShadowScore
    {
        HackingControlConsole,//hack
        HackingServer,//hack
        HackingCameraConsole,//hack
        HackingDoor,//hack
        DeadEnemy,//kill

        UseAnnihilator,//weapon
        UseInvisible,//weapon
        GeneratorExplosion,
        GrenadeExplosion,
        BarrelExplosion,

        SoundWave,//enemy 
        EnemyView//enemy
    }

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Each call adds the category's default; with once set, only the first call after _Start adds
    /// it. Example: a default of 50 for DeadEnemy with three calls gives 150, or 50 with once.
    /// </summary>
    public static void SetLevelScore(TypeLevelScore type,bool once = false)
    {
        if(once)
        {
            if (instance.scoreOnce[(int)type] == 0)
            {
                instance.score[(int)type] += instance.scoreDefault[(int)type];
            }

            instance.scoreOnce[(int)type] = 1;

            return;
        }

        instance.score[(int)type] += instance.scoreDefault[(int)type];
    }

    /// <summary>
    /// Ordinals from 7 up are overwritten with the default rather than accumulated, so they hold at
    /// most one default however often they are reported. Lower ordinals add like SetLevelScore,
    /// including the once rule.
    /// </summary>
    public static void SetShadowScore(TypeShadowScore type, bool once = false)
    {
        if (once)
        {
            if ((int)type >= 7)
            {
                if (instance.shadowOnce[(int)type] == 0)
                {
                    instance.scoreShadow[(int)type] = instance.scoreShadowDefault[(int)type];
                }
            }
            else
            {
                if (instance.shadowOnce[(int)type] == 0)
                {
                    instance.scoreShadow[(int)type] += instance.scoreShadowDefault[(int)type];
                }
            }

            instance.shadowOnce[(int)type] = 1;

            return;
        }

        if ((int)type >= 7)
        {
            instance.scoreShadow[(int)type] = instance.scoreShadowDefault[(int)type];
        }
        else
        {
            instance.scoreShadow[(int)type] += instance.scoreShadowDefault[(int)type];
        }
    }

    // Use this for initialization
    void Start ()
    {
		
	}

    /// <summary>
    /// Prepares a fresh level; it must run before the setters so that points and once flags from a
    /// previous level do not carry over.
    /// </summary>
    public void _Start()
    {
        panelNewLevel.SetActive(false);

        totalScore = 0;
        scoreVip = 0;

        bufferLevelScore = 0;
        bufferTotalScore = 0;
        bufferTotalShadow = 0;

        for(int i = 0; i < score.Length; i++)
        {
            score[i] = 0;
        }

        // This loop also clears shadowOnce, which relies on it being as long as scoreOnce (both
        // are 12).
        for (int i = 0; i < scoreOnce.Length; i++)
        {
            scoreOnce[i] = 0;
            shadowOnce[i] = 0;
        }

        EncriptValue.SetInt("ShadowLevel", 0);

        for (int i = 0; i < scoreShadow.Length; i++)
        {
            scoreShadow[i] = 0;
        }

        buttonVideo.SetActive(false);
    }

    public void StartEffect()
    {
        crypto.text = GameControllInLevel.instance.CryptoLevel.ToString();
        info.text = GameControllInLevel.instance.InfoEncripted.ToString();

        StartCoroutine(_StartEffect(0.45f));
        buttons.SetActive(false);

        // Bonuses apply only when the control console's HackingObj is hacked: 500 more when see is
        // 0 and 400 more when deadEnemyScore is false, up to 900 on top of the category sum.
        if (ControlConsole.instance.gameObject.GetComponent<HackingObj>().hacked)
        {
            if(GameControllInLevel.instance.see == 0)
            {
                totalScore += 500;
            }

            if (!GameControllInLevel.instance.deadEnemyScore)
            {
                totalScore += 400;
            }

        }

        for (int i = 0; i < score.Length; i++)
        {
            totalScore += score[i];
        }

        // This call comes before the reads of m and nextLevel below.
        LvlManager.instance.CurrentLevel(PlayerSave.GetInt("LvlPlayerScore"));

        // The bar fill is the saved score past m divided by nextLevel; the float cast keeps the
        // division fractional. Example: saved 1500, m 1000 and nextLevel 2000 give 0.25 and the
        // text "500/2000".
        imgLvl.fillAmount = ((float)PlayerSave.GetInt("LvlPlayerScore") - LvlManager.instance.m) / LvlManager.instance.nextLevel;

        textLevelScore.text = (PlayerSave.GetInt("LvlPlayerScore") - LvlManager.instance.m) + "/" + LvlManager.instance.nextLevel;


        // _Start set "ShadowLevel" to 0, so after these loops it holds hack, kill and weapon
        // points minus the explosion and enemy entries. Example: 300 added and 100 subtracted
        // leave 200.
        for(int i = 0; i < 7;i++)
        {
            EncriptValue.AddInt("ShadowLevel", scoreShadow[i]);
        }

        // The bound Length-1 stops at index 10; index 11 is handled separately below.
        for(int i = 7;i < scoreShadow.Length-1; i ++)
        {
            EncriptValue.MinusInt("ShadowLevel", scoreShadow[i]);
        }

        // Any positive EnemyView entry wipes the result, and the next check clamps a negative
        // total to zero.
        if(scoreShadow[11] > 0)
        {
            EncriptValue.SetInt("ShadowLevel", 0);
        }

        if(EncriptValue.GetInt("ShadowLevel") < 0)
        {
            EncriptValue.SetInt("ShadowLevel", 0);
        }

        // Integer arithmetic truncates: a totalScore of 1234 at 20 percent gives 24680 / 100 =
        // 246.
        if(PlayerSave.GetInt("VIP") == 1)
        {
            scoreVip = totalScore * Vip.instance.percentVipScoreLevel / 100;
            EncriptValue.SetInt("ShadowLevelVIP",EncriptValue.GetInt("ShadowLevel")*Vip.instance.percentVipShadow/100);
            EncriptValue.SetInt("VIPInfoEncriptPC", GameControllInLevel.instance.InfoEncripted * Vip.instance.percentVipInfo / 100);
        }

        // The double-reward button appears only when Appodeal reports a rewarded video as loaded.
        buttonVideo.SetActive(Appodeal.isLoaded(Appodeal.REWARDED_VIDEO));

        // One point per full 500 of shadow score, so 1250 gives 2; the label hides at 0.
        int bPoints = EncriptValue.GetInt("ShadowLevel") / 500;
        bPointsText.text = bPoints.ToString();
        bPointsText.gameObject.SetActive((bPoints > 0));


        int safeBox = GameControllInLevel.instance.CryptoLevel / 2;
        safeboxText.text = safeBox.ToString();
        safeboxText.gameObject.SetActive(Purhaser.instance.cryptoSafeBox.text != "100000");

    }

    /// <summary>
    /// Each counter gains speedTotalScore times a tenth of its target per second, so large targets
    /// finish in about 10 / speedTotalScore seconds. Example: a target of 1000 at speed 2 rises 200
    /// per second and takes about 5 seconds.
    /// </summary>
    void Update()
    {
        if (scoreAnimation.totalScoreFinish && bufferTotalScore < totalScore+scoreVip)
        {
            bufferTotalScore += Time.deltaTime * speedTotalScore* ((totalScore + scoreVip) / 10);
            totalScoreText.text = bufferTotalScore.ToString("F0");

            // Once the truncated buffer reaches the target, the float buffer has too, so the outer
            // condition fails on the next frame and the coroutine starts only once. The final text
            // shows totalScore without scoreVip.
            if((int)bufferTotalScore >= totalScore + scoreVip)
            {
                totalScoreText.text = totalScore.ToString();

                StartCoroutine(_EffectLevelImg(0.5f));
            }
        }

        // _EffectLevelImg enables this half a second after the total counter ends; the bar and
        // text show the saved score plus the part counted so far.
        if(imgLevel && (int)bufferLevelScore <= totalScore + scoreVip)
        {
            bufferLevelScore += Time.deltaTime * speedTotalScore * ((totalScore + scoreVip)/10);
            imgLvl.fillAmount = (PlayerSave.GetInt("LvlPlayerScore") + bufferLevelScore - LvlManager.instance.m) / LvlManager.instance.nextLevel ;
            textLevelScore.text = (PlayerSave.GetInt("LvlPlayerScore") + (int)bufferLevelScore - LvlManager.instance.m) + "/" + LvlManager.instance.nextLevel;

            LvlManager.instance.CurrentLevel(PlayerSave.GetInt("LvlPlayerScore") + (int)bufferLevelScore);

            if ((int)bufferLevelScore >= totalScore + scoreVip)
            {
                // Compares the stored player level with the level at the final score; a higher
                // level schedules the new-level panel, and then clearing imgLevel stops this
                // block.
                if (PlayerSave.GetInt("LevelPlayer")  < LvlManager.instance.CurrentLevel(PlayerSave.GetInt("LvlPlayerScore") + (int)bufferLevelScore))
                {
                    StartCoroutine(_EffectNewLevel(0.5f));
                }

                imgLevel = false;
            }
        }


        // Runs alongside the total counter once scoreAnimation reports it has finished.
        if (scoreAnimation.totalScoreFinish && bufferTotalShadow < EncriptValue.GetInt("ShadowLevel"))
        {
            bufferTotalShadow += Time.deltaTime * speedTotalScore *  (EncriptValue.GetInt("ShadowLevel") / 10);
            totalShadowText.text = bufferTotalShadow.ToString("F0");

            if ((int)bufferTotalShadow >= EncriptValue.GetInt("ShadowLevel"))
            {
                totalShadowText.text = EncriptValue.GetInt("ShadowLevel").ToString();
            }
        }

    }

    /// <summary>
    /// Brings back the buttons hidden in StartEffect after the delay t, then plays a second sound
    /// one second later.
    /// </summary>
    IEnumerator _StartEffect(float t)
    {
        yield return new WaitForSeconds(t);

        AudioManager.Play("FinishStat");

        trueEffect = true;
        buttons.SetActive(true);

        yield return new WaitForSeconds(1f);

        AudioManager.Play("ScoreEffect");
     }

    IEnumerator _EffectLevelImg(float t)
    {
        yield return new WaitForSeconds(t);

        imgLevel = true;

        AudioManager.Play("RpEffect");
    }

    IEnumerator _EffectNewLevel(float t)
    {
        yield return new WaitForSeconds(t);

        panelNewLevel.SetActive(true);

        AudioManager.Play("NewLevel");
    }

    /// <summary>
    /// Appodeal listener callbacks; apart from logging, only onRewardedVideoClosed acts.
    /// </summary>
    public void onRewardedVideoLoaded(bool loaded)
    {
        print("appodeal callback " + "Video loaded" + " free coins, " + "video: ");
    }

    public void onRewardedVideoFailedToLoad()
    {
        print(" appodeal callback " + "Video failed" + " free coins");
    }

    public void onRewardedVideoShown()
    {
        print("appodeal callback " + "Video shown" + " free coins");
    }

    public void onRewardedVideoClosed(bool finish)
    {
        print("appodeal callback " + "Video closed" + " free" + ": " + finish);

        // Only a close with finish true grants the doubled score.
        if(finish)
        {
            StartCoroutine(_Finish());
        }
    }

    public void onRewardedVideoFinished(double amount, string name)
    {
        print("Reward: " + amount + " " + name);
    }

    IEnumerator _Finish()
    {
        yield return new WaitForSeconds(0.3f);
        buttonVideo.SetActive(false);

        // Doubles totalScore only; scoreVip keeps the value computed in StartEffect.
        totalScore += totalScore;
        totalScoreText.text = totalScore.ToString();

        Analytics.CustomEvent("Get x2 rp");
    }

    public void WatchVideo()
    {
        // Registers this object as the listener before showing the video, so the close callback
        // arrives here; hiding the button prevents a second request.
        Appodeal.setRewardedVideoCallbacks(this);
        Appodeal.show(Appodeal.REWARDED_VIDEO);

        Analytics.CustomEvent("Watch video x2 rp");

        buttonVideo.SetActive(false);
    }

}
