/*
 * Shows an enemy preview in the menu. Set reads the enemy's gun slot from saved inventory, spawns
 * the matching gun (plus an extra back model for two of the guns), switches the animator to its
 * armed pose and applies the saved skin. Install saves a new skin index, reloads it here and
 * pushes it to each base object with the same id. While a gun grip exists, OnAnimatorIK pins the
 * left hand to it.
 */
using UnityEngine;

public class UIEnemy : MonoBehaviour
{
    [SerializeField] Transform spawn;
    /// <summary>
    /// Current gun instance, destroyed before Set spawns a new one so repeated calls don't stack
    /// models under spawn.
    /// </summary>
    GameObject gun;

    /// <summary>
    /// Template material; SetTexture clones it so this preview gets its own texture without
    /// changing the shared asset.
    /// </summary>
    [SerializeField] Material mat;
    [SerializeField] SkinnedMeshRenderer mesh;

    /// <summary>
    /// Enemy id from Set; it forms the inventory and texture save keys and is matched against
    /// objsBase entries in Install.
    /// </summary>
    string id;

    Animator _animator;
    /// <summary>
    /// Left-hand IK target taken from the spawned gun; while it is non-null, OnAnimatorIK drives
    /// the hand there.
    /// </summary>
    Transform leftHandIk;

    [SerializeField] Transform spawnBagpack;
    GameObject bagpack;

    /// <summary>
    /// Selects the texture bundle and save-key prefix: enemy_texture with Enemy_texture_ for Enemy,
    /// otherwise enemy_big_texture with EnemyBig_texture_.
    /// </summary>
    public Type _type;

    public void Set(string id)
    {
        _animator = GetComponent<Animator>();
        if (InstallTexture.instance != null) InstallTexture.instance.SetUI(this);

        this.id = id;
        // Only slot 0 of the enemy's gun inventory is read, e.g. id 7 gives the key
        // InventaryEnemy_7_Gun_0; an empty name means no gun.
        string nameGun = "InventaryEnemy_" + id + "_Gun_" + (0); 
        if (BaseSaveSystem.BaseInventary.GetInventaryName(nameGun) != string.Empty)
        {
            int cell = BaseSaveSystem.BaseInventary.GetInventaryValue(nameGun);
            string cellName = BaseSaveSystem.BaseInventary.GetInventaryName(nameGun);
            int _numberGun = 0;

            // Maps the four known item names to prefab indices 0 to 3; any other name keeps index
            // 0 and so loads gun_0.
            if (cellName == "Item24") _numberGun = 0;
            if (cellName == "Item25") _numberGun = 1;
            if (cellName == "Item38") _numberGun = 2;
            if (cellName == "Item39") _numberGun = 3;

            if (gun != null) Destroy(gun);
            if (bagpack != null) Destroy(bagpack);
            gun = Instantiate(RuntimeResources.assets["enemy_gun"].LoadAsset<GameObject>("gun_" + (_numberGun)), spawn);
            leftHandIk = gun.GetComponent<EnemyGun>().ikLeftHand;


            // Guns 2 and 3 also need a second model at spawnBagpack, firegun and freezegun
            // respectively.
            if (_numberGun == 2)
            {
                bagpack = Instantiate(RuntimeResources.assets["enemy_gun"].LoadAsset<GameObject>("firegun"), spawnBagpack);
            }
            if(_numberGun == 3)
            {
                bagpack = Instantiate(RuntimeResources.assets["enemy_gun"].LoadAsset<GameObject>("freezegun"), spawnBagpack);
            }
        }
        else if (gun != null)
        {
            Destroy(gun);
            if(bagpack!=null)Destroy(bagpack);

        }
        // Whether slot 0 holds an item also decides the armed pose, so it is applied in both
        // branches.
        SetGunAnim(BaseSaveSystem.BaseInventary.GetInventaryName(nameGun)!=string.Empty);

        SetDefault();
    }

    public void SetGunAnim(bool value)
    {
        // The Animator is fetched again here so this also works when called before Set has cached
        // it.
        _animator = GetComponent<Animator>();
        _animator.SetBool("HaveGun", value);
        // Layer 1 is fully weighted with a gun and switched off without one.
        _animator.SetLayerWeight(1, value?1:0);
    }

    public void SetTexture(int value)
    {
        SetTexture(RuntimeResources.assets[_type==Type.Enemy?"enemy_texture": "enemy_big_texture"].LoadAsset<Texture>(value.ToString()));
    }

    public void SetDefault()
    {
        int d = BaseSaveSystem.BaseSave.GetInt((_type == Type.Enemy ? "Enemy_texture_" : "EnemyBig_texture_") + id);
        SetTexture(RuntimeResources.assets[_type == Type.Enemy ? "enemy_texture" : "enemy_big_texture"].LoadAsset<Texture>(d.ToString()));
    }

    public void Install(int value)
    {
        // The index is stored and written out before SetDefault reads it back, so the preview
        // shows exactly what was saved.
        BaseSaveSystem.BaseSave.SetInt((_type == Type.Enemy ? "Enemy_texture_" : "EnemyBig_texture_") + id, value, false);
        BaseSaveSystem.BaseSaveControl.Save();
        SetDefault();

        // Base objects with the same id that carry an EnemyController reload their texture,
        // keeping scene enemies in step with the preview.
        for (int i = 0; i < BaseSaveSystem.BaseSaveControl.instance.objsBase.Count; i++)
        {
            if(BaseSaveSystem.BaseSaveControl.instance.objsBase[i].id == id)
            {
                if (BaseSaveSystem.BaseSaveControl.instance.objsBase[i].GetComponent<EnemyController>() != null)
                {
                    BaseSaveSystem.BaseSaveControl.instance.objsBase[i].GetComponent<EnemyController>().SetTexture();
                }
            }
        }
    }

    public void SetTexture(Texture tex)
    {
        Material m = Instantiate(mat);
        m.SetTexture("_MainTex", tex);
        mesh.material = m;
    }
   
    /// <summary>
    /// Unity calls this during the IK pass; weight 1 snaps the left hand to the grip, weight 0
    /// hands it back to the animation.
    /// </summary>
    private void OnAnimatorIK()
    {
        if (leftHandIk != null)
        {
            _animator.SetIKPositionWeight(AvatarIKGoal.LeftHand,1);
            _animator.SetIKRotationWeight(AvatarIKGoal.LeftHand, 1);
            _animator.SetIKPosition(AvatarIKGoal.LeftHand,leftHandIk.position);
            _animator.SetIKRotation(AvatarIKGoal.LeftHand, leftHandIk.rotation);
        }
        else
        {
            _animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, 0);
            _animator.SetIKRotationWeight(AvatarIKGoal.LeftHand, 0);
        }
    }
    public enum Type
    {
        Enemy,
        EnemyBig
    }
}
