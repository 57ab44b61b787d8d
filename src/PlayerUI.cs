/*
 * Shows the player model in menus: the gun from inventory slot 5 and the skin texture, either the
 * saved one or a preview that Install can save.
 */
using UnityEngine;

public class PlayerUI : MonoBehaviour
{
    [SerializeField] private Transform spawn;

    private GameObject gun;

    [SerializeField] private Material mat;
    [SerializeField] private SkinnedMeshRenderer mesh;

    private bool gatcha;

    void Start()
    {
        if (InstallTexture.instance != null) { InstallTexture.instance.SetUI(this); }
        // A gatcha texture set before this point keeps the saved defaults from loading.
        if (!gatcha)
        {
            UpdateGun();
            SetDefault();
        }
    }

    public void UpdateGun()
    {
        if (InventaryControll.GetCellName("InventaryPlayer_", 5) != string.Empty)
        {
            gun = Instantiate(RuntimeResources.assets["player_gun"].LoadAsset<GameObject>("gun_" + PlayerGun.ConvertItemToGun(InventaryControll.GetCellName("InventaryPlayer_", 5))), spawn);
        }
        else
        {
            if (gun != null)
            {
                Destroy(gun);
            }
        }
    }

    public void SetTexture(int value)
    {
        SetTexture(RuntimeResources.assets["player_texture"].LoadAsset<Texture>(value.ToString()));
    }

    public void SetDefault()
    {
        SetTexture(RuntimeResources.assets["player_texture"].LoadAsset<Texture>(PlayerSave.GetInt("Player_texture_", false).ToString()));
    }

    public void Install(int value)
    {
        PlayerSave.SetInt("Player_texture_", value, false);
        PlayerSave.Save(true);
        SetDefault();
    }

    public void SetTexture(Texture tex, bool gatcha = false)
    {
        // The flag stays until the next call, which resets it to false by default.
        this.gatcha = gatcha;

        // Each call works on a copy of the material, so the shared asset is never changed.
        Material m = Instantiate(mat);
        m.SetTexture("_MainTex", tex);
        mesh.material = m;
    }
}
