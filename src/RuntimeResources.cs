/*
 * Holds static caches for prefabs and sprites. Load fetches a prefab from Resources once per path
 * and serves later requests from the dictionary. The icon methods look sprites up by name in asset
 * bundles that must already be registered in assets under fixed keys. The card methods read the
 * card dictionaries, which this class never fills itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class RuntimeResources : MonoBehaviour
{
    public static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
    public static Dictionary<string, AssetBundle> assets = new Dictionary<string, AssetBundle>();
    public static Dictionary<string, Sprite> iP = new Dictionary<string, Sprite>();
    public static Dictionary<string, Dictionary<string,Sprite>> iD = new Dictionary<string, Dictionary<string, Sprite>>();
    public static Dictionary<string, Sprite> imgCard = new Dictionary<string, Sprite>();
    public static Dictionary<string, Sprite> iconCard = new Dictionary<string, Sprite>();

    public static GameObject Load(string path)
    {
        
        // A null result, from a missing path or a non-GameObject asset, is cached too, so later
        // calls return null without retrying.
        if (!prefabs.ContainsKey(path))
        {
            prefabs.Add(path, Resources.Load(path) as GameObject);
        }
            

        return prefabs[path];
    }
    public static Sprite IconPlayer(string key)
    {
        // The dictionary indexer throws KeyNotFoundException if the bundle is not registered;
        // LoadAsset returns null for an unknown sprite name.
        return assets["icon_player"].LoadAsset<Sprite>(key);
    }
    public static Sprite IconDrone(string type, string key)
    {
        // For example, type "Laser" and key "2" load "drone_laser_2"; only type is lowercased.
        return assets["drones_icon"].LoadAsset<Sprite>("drone_" + type.ToLower() +"_" + key);
    }
    public static Sprite Flag(string code)
    {
        return assets["flags"].LoadAsset<Sprite>(code);
    }
    public static Sprite IconEnemy(string key)
    {
        return assets["enemy_model_icon"].LoadAsset<Sprite>(key);
    }
    public static Sprite IconEnemyBig(string key)
    {
        return assets["enemy_big_model_icon"].LoadAsset<Sprite>(key);
    }
    public static Sprite IconTurret(string key)
    {
        return assets["riffle_model_icon"].LoadAsset<Sprite>(key);
    }
    public static Sprite IconTurretLaser(string key)
    {
        return assets["laser_model_icon"].LoadAsset<Sprite>(key);
    }
    public static Sprite CardImg(string key)
    {
        // A missing key throws KeyNotFoundException rather than returning null.
        return imgCard[key];
    }
    public static Sprite CardIcon(string key)
    {
        return iconCard[key];
    }
}
