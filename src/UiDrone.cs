/*
 * Shows a drone preview whose setup depends on its Type: a gun drone spawns the gun found in its
 * own inventory, and a bomb drone places a bomb prefab at each spawn point. Set reads the drone id
 * from its inventory cell, then every type applies the saved texture, which Install can change.
 */
using System.Collections.Generic;
using UnityEngine;

public class UiDrone : MonoBehaviour
{
    public Type _type;

    [SerializeField] Transform[] spawnBomb;
    [SerializeField] GameObject prefabBomb;
    GameObject gun;

    [SerializeField] Material mat;
    [SerializeField] MeshRenderer[] meshs;

    string id;

    public void Set(string nameInvantary,object cellNum)
    {
        if(InstallTexture.instance != null)   InstallTexture.instance.SetUI(this);
        // The drone id is element 4 of the cell's parameters; it keys both the drone's gun
        // inventory and its texture save.
        id = InventaryControll.GetCellParam(nameInvantary, cellNum)[4].ToString();
        if(_type == Type.gun)
        {
            string nameGun = "InventaryDrone_" + id + "_Gun_";
            if (InventaryControll.GetCellName(nameGun, 0) != string.Empty)
            {
                int cell = InventaryControll.GetCellValue(nameGun, 0);
                string cellName = InventaryControll.GetCellName(nameGun, 0);
                // Keeps only the last character of the item name as the gun number; a name ending
                // in 3 loads gun_2, since prefab names start at 0.
                int _numberGun = int.Parse(cellName.Remove(0, cellName.Length - 1));
                if (gun != null) Destroy(gun);
                // The gun is parented to the BodyObj child of this drone.
                gun = Instantiate(RuntimeResources.assets["drone_gun"].LoadAsset<GameObject>("gun_" + (_numberGun - 1)), transform.Find("BodyObj").transform);
            }
            else if(gun!=null)
            {
                Destroy(gun);
            }
        }
        if(_type == Type.bomb)
        {
            for (int i = 0; i < spawnBomb.Length; i++)
            {
                GameObject bomb = Instantiate(prefabBomb, spawnBomb[i]);
            }
        }
        SetDefault();
    }

    public void SetTexture(int value)
    {
        // Asset names join the lowercase type and the index, e.g. type bomb with value 2 gives
        // drone_bomb_2.
        SetTexture(RuntimeResources.assets["drones_texture"].LoadAsset<Texture>("drone_"+_type.ToString().ToLower()+"_"+value));
    }

    public void SetDefault()
    {
        int d = PlayerSave.GetInt("Drone_texture_" + id);
        SetTexture(RuntimeResources.assets["drones_texture"].LoadAsset<Texture>("drone_" + _type.ToString().ToLower() + "_" + d));
    }

    public void Install(int value)
    {
        // Saved before SetDefault so the reload reads the new index.
        PlayerSave.SetInt("Drone_texture_" + id, value, true);
        SetDefault();
    }

    public void SetTexture(Texture tex)
    {
        // One material copy is shared by every renderer in meshs, leaving the template asset
        // unchanged.
        Material m = Instantiate(mat);
        m.SetTexture("_MainTex", tex);
        for (int i = 0; i < meshs.Length; i++)
        {
            meshs[i].material = m;
        }
    }
    public enum Type
    {
        gun,
        bomb,
        hack,
        scan,
        loot,
        guard,
        electro
    }
}
