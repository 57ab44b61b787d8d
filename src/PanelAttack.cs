using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the "attacks on my base" list: the raider, what was taken, whether the raider was
/// seen, the raider's profile and, until it is taken, revenge.
/// </summary>
public class PanelAttack : MonoBehaviour
{
	[SerializeField] Text namePlayer;
	[SerializeField] Text nameAlliance;
	[SerializeField] Text info;
	[SerializeField] Text crypto;
	[SerializeField] GameObject imgSeen;
	[SerializeField] GameObject buttonRevenge;

	string id;

	/// <summary>
	/// status is how often the raider was seen ("0": a silent raid); attack "1" means revenge was
	/// taken already.
	/// </summary>
	public void Set(string id, string name, string nameAlliance, string info, string crypto, string status, string attack)
	{
		this.id = id;
		namePlayer.text = name;
		this.nameAlliance.text = nameAlliance;
		this.info.text = info;
		this.crypto.text = crypto;
		imgSeen.SetActive(status != "0");
		buttonRevenge.SetActive(attack == "0");
	}

	public void Profile()
	{
		AudioManager.Play("Button");
		NetworkAsync.Alliance.AllianceControll.instance.OpenProfilePlayer(id);
	}

	/// <summary>
	/// Opens the raid browser on the raider's base; the attack then tells the server it is revenge
	/// (FindEnemy) and, as an attack from this list, reports the guards' sightings as none.
	/// </summary>
	public void Revenge()
	{
		AudioManager.Play("Button");
		FindEnemy.instance.SetTakeRevenge(true);
		GameControllInLevel.afterListAttack = true;
		FindEnemy.instance.GetDataPlayer();
		ProfileBase.LoadData(id);
	}
}
