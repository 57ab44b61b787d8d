using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Guard weapon stats by level, loaded from the "enemy_gun" bundle. The index is the 1-based gun
/// level minus one. The counterpart of GunFeatures and DroneGunFeatures.
/// </summary>
[System.Serializable]
public class EnemyGunFeatures : ScriptableObject
{
    public List<Features> riffle = new List<Features>();
    public List<Features> shotgun = new List<Features>();
    public List<FeaturesFire> firegun = new List<FeaturesFire>();
    public List<FeaturesFreeze> freezegun = new List<FeaturesFreeze>();

    /// <summary>
    /// speed is the delay in seconds between shots; reload shots empty the magazine, which then
    /// refills in timerReload seconds.
    /// </summary>
    [System.Serializable]
    public class Features
    {
        public float speed;
        public float power;
        public float timerReload;
        public int reload;
    }

    /// <summary>
    /// power is the flame damage per second; timeOverheat the seconds it sprays before cooling.
    /// </summary>
    [System.Serializable]
    public class FeaturesFire
    {
        public float power;
        public float timeOverheat;
    }

    [System.Serializable]
    public class FeaturesFreeze
    {
        public float timeOverheat;
    }
}
