/*
 * Serialized definition of one quest in Quest.listQuest: what is counted, how much is needed, the
 * reward and the draw tier.
 */
using UnityEngine;

[System.Serializable]
public class TypeQuest
{
    public string name;
    public string decription;

    public Type _type;

    /// <summary>
    /// Progress needed; a slot counts as complete when its progress is at least this value.
    /// </summary>
    [Tooltip("Сколько чего то необходимо для выполнения")]
    public int target;

    public TypeAward _typeAward;
    public int award;

    /// <summary>
    /// Draw tier 0-4. Quest.SetArray offers a tier only when every lower tier has fewer than three
    /// drawable quests.
    /// </summary>
    [Tooltip("Чем ниже тем раньше к выдаче"), Range(0, 4)] public int category;

    /// <summary>
    /// Integer values serve as Quest_N localization keys and as QuestPanel.url indices, so
    /// reordering members changes both mappings.
    /// </summary>
    public enum Type
    {
        EnterMail,
        SubscribeFacebook,
        SubscrideVk,
        SubscribeTwitter,
        SubscribeYoutube,
        TranscriptInfo,
        StealCrypto,
        StealInfo,
        FindCrypto,
        FindInfo,
        DeadEnemy,
        StealthLevel,
        HackingServer,
        HackingCameraConsole,
        HackingControlConsole,
        HackingDoor,
        DestroyGenerator,
        DestroyBarrel,
        DestroyTurret,
        DroneHackingDoor,
        DroneDeadEnemy,
        FindLevelSound,
        FindLevelCombat,
        FindLevelScanner,
        FindLevelElectro,
        FindLevelTimerSound,
        FindLevelTimerLaser,
        FindLevelFirstKit,
        WinAlliance,
        SetSex
    };

    /// <summary>
    /// QuestPanel.Take credits award type 0 to the Crypto value and 1 to Gold.
    /// </summary>
    public enum TypeAward
    {
        BPoints, Gold
    };
}
