/*
 * Shows a saved texture choice on a turret preview: Set records the id and type and applies the
 * saved texture, Install saves a new choice and pushes it to matching placed turrets, and every
 * texture goes on a copy of the shared material.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using BaseSaveSystem;

public class TurretUI:MonoBehaviour
{
	public enum Type { Riffle, Laser }
	public Type _type;
	private string id;

	[SerializeField]
	private Material mat;
	[SerializeField]
	private MeshRenderer[] _mesh;

	public void Set(string id,Type _type)
	{
		if(InstallTexture.instance!=null)
			InstallTexture.instance.SetUI(this);

		this.id = id;
		this._type = _type;

		SetDefault();
	}

	public void SetTexture(int value)
	{
		SetTexture(RuntimeResources.assets[_type == Type.Riffle ? "turret_riffle_texture" : "turret_laser_texture"].LoadAsset<Texture>(value.ToString()));
	}

	public void SetDefault()
	{
		// Save key and bundle depend on the type, so Riffle and Laser choices for one id are kept
		// apart.
		int value = BaseSave.GetInt((_type == Type.Laser ? "TurretLaser_texture_" : "Turret_texture_") + id);
		SetTexture(RuntimeResources.assets[_type == Type.Riffle ? "turret_riffle_texture" : "turret_laser_texture"].LoadAsset<Texture>(value.ToString()));
	}

	public void Install(int value)
	{
		BaseSave.SetInt((_type == Type.Laser ? "TurretLaser_texture_" : "Turret_texture_") + id, value);
		BaseSaveControl.Save();
		SetDefault();

		// Updates every placed base object with this id that has a Turret.
		for (int i = 0; i < BaseSaveControl.instance.objsBase.Count; i++)
		{
			if (BaseSaveControl.instance.objsBase[i].id == id)
			{
				if (BaseSaveControl.instance.objsBase[i].GetComponent<Turret>())
				{
					BaseSaveControl.instance.objsBase[i].GetComponent<Turret>().SetTexture();
				}
			}
		}

	}

	public void SetTexture(Texture tex)
	{
		// Cloning leaves the serialized material asset unchanged; all meshes share the one clone.
		Material _mat= Instantiate(mat);
		_mat.SetTexture("_MainTex", tex);
		
		for (int i=0;i<_mesh.Length;i++)
		{
			_mesh[i].material = _mat;
		}
	}
}
