using UnityEngine;
using UnityEngine.UI;
using BaseSaveSystem;

/// <summary>
/// One row of InstallModul's list: a drone in an inventory cell, or a guard of the base, that the
/// item can be fitted onto. A tap picks it.
/// </summary>
public class PanelSelectInstall : MonoBehaviour {

    public GameObject select;
    [SerializeField] Image icon;
    [SerializeField] Text textName;
    string nameInventary;
    int cell;
    string enemyId = string.Empty;

    /// <summary>
    /// A drone of the kind nameItemToInstall that takes the gun.
    /// </summary>
    public void Set(string nameInventary, int cell, string nameItemToInstall) {
        SetModul(nameInventary, cell, nameItemToInstall);
    }

    /// <summary>
    /// A drone (item nameDrone) in the cell. Parameter 4 of the cell is the drone's id, which keys
    /// its skin and its custom name.
    /// </summary>
    public void SetModul(string nameInventary, int cell, string nameDrone) {
        this.nameInventary = nameInventary;
        this.cell = cell;
        float idDrone = InventaryControll.GetCellParam(nameInventary, cell)[4];
        icon.sprite = RuntimeResources.IconDrone(FindEnemy.instance.TypeDrone(nameDrone), PlayerSave.GetInt("Drone_texture_" + idDrone).ToString());
        textName.text = PlayerSave.GetString("NameDroneCustom" + idDrone);
    }

    /// <summary>
    /// A guard of the base, shown with its skin and name.
    /// </summary>
    public void Set(string enemyId, UIEnemy.Type type) {
        this.enemyId = enemyId;
        icon.sprite = type == UIEnemy.Type.Enemy ? RuntimeResources.IconEnemy(BaseSave.GetInt("Enemy_texture_" + enemyId).ToString())
                                                 : RuntimeResources.IconEnemyBig(BaseSave.GetInt("EnemyBig_texture_" + enemyId).ToString());
        textName.text = BaseSaveControl.GetName(enemyId);
    }

    public void Click() {
        AudioManager.Play("Button");
        if (enemyId != string.Empty) {
            InstallModul.instance.CurrentSelect(this, enemyId);
        } else {
            InstallModul.instance.CurrentSelect(this, nameInventary, cell);
        }
    }
}
