/*
 * Stores each player gun type's stats by level as a ScriptableObject asset, with one list per type
 * indexed from zero. Power is scaled by a shared multiplier when it is read.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GunFeatures : ScriptableObject
{
    /// <summary>
    /// Only Power applies this multiplier; the other stats are returned unscaled.
    /// </summary>
    [SerializeField] private float indexPower = 1;
    public List<Features> riffle = new List<Features>();
    public List<Features> shotgun = new List<Features>();
    public List<Features> impulse = new List<Features>();
    public List<Features> plasma = new List<Features>();

    public List<Features> _Features(PlayerGun.Type _type)
    {
        List<Features> _listFeatures = new List<Features>();
        // Type.Other matches no branch, so it gets the fresh empty list, which is not stored in
        // the asset.
        if (_type == PlayerGun.Type.Riffle)
        {
            _listFeatures = riffle;
        }
        if (_type == PlayerGun.Type.Shotgun)
        {
            _listFeatures = shotgun;
        }
        if (_type == PlayerGun.Type.Impulse)
        {
            _listFeatures = impulse;
        }
        if (_type == PlayerGun.Type.Plasma)
        {
            _listFeatures = plasma;
        }
        return _listFeatures;
    }
    
    public float Power(PlayerGun.Type _type,int level)
    {
        // Example: a power of 12 at that level with indexPower 1.5 gives 18.
        return _Features(_type)[level].power * indexPower;
    }
    
    [System.Serializable]
    public class Features
    {
        public float power;
        public float speed;
        [Range(0.05f,0.3f)]
        public float innacuracy;
        public int reload;
        public float timerReload;
    }
}
