using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Attack energy, on the menu root beside UIMenu. The maximum is the teleport upgrade (table
/// Teleport "MaxEnergy" at MaxEnergyLevel). One point comes back every "EnergyTime" minutes (data
/// table) of server time counted from the stamp EnergyTime, which an attack sets (FindEnemy).
/// </summary>
public class Energy : MonoBehaviour
{
	public static Energy instance;

	[SerializeField] GameObject panel;
	[SerializeField] Text timeText;

	float wait;

	void Awake()
	{
		instance = this;
	}

	/// <summary>Called once the balance tables are loaded.</summary>
	public void _Start()
	{
		PlayerSave.SetInt("MaxEnergy", (int)Improvement.GetValue("Teleport", "MaxEnergy", PlayerSave.GetInt("MaxEnergyLevel")));
		UIMenu.GetEnergy();
	}

	// While the game runs, energy keeps coming back once a minute on the server clock.
	void Update()
	{
		wait += Time.unscaledDeltaTime;
		if (wait < 60f) return;
		wait = 0;
		if (Improvement.jd2 != null && ServerTimer.utcServer > 0 && PlayerSave.GetInt("Energy") < PlayerSave.GetInt("MaxEnergy"))
			Get(((long)ServerTimer.utcServer).ToString());
	}

	/// <summary>
	/// Adds the points earned up to the server's UTC time (seconds since 1970) and moves the stamp
	/// on by the time they took, so the part of a point already waited for is kept.
	/// </summary>
	public void Get(string serverUtcTime)
	{
		double now = double.Parse(serverUtcTime, CultureInfo.InvariantCulture);
		if (PlayerSave.GetString("EnergyTime") == string.Empty)
			PlayerSave.SetString("EnergyTime", ((long)now).ToString());
		double last = double.Parse(PlayerSave.GetString("EnergyTime"), CultureInfo.InvariantCulture);
		double step = Improvement.GetData("EnergyTime") * 60;
		int points = (int)((now - last) / step);
		if (points > 0)
		{
			PlayerSave.SetInt("Energy", Mathf.Min(PlayerSave.GetInt("MaxEnergy"), PlayerSave.GetInt("Energy") + points));
			PlayerSave.SetString("EnergyTime", ((long)(last + points * step)).ToString());
			PlayerSave.Save();
		}
		UIMenu.GetEnergy();
	}

	/// <summary>The "not enough energy" panel, with the time until the next point.</summary>
	public void OpenPanel()
	{
		panel.SetActive(true);
		if (ServerTimer.utcServer <= 0) return;
		Get(((long)ServerTimer.utcServer).ToString());
		double next = Improvement.GetData("EnergyTime") * 60 - (ServerTimer.utcServer - double.Parse(PlayerSave.GetString("EnergyTime"), CultureInfo.InvariantCulture));
		timeText.text = UtcToTime.Seconds((int)next);
	}
}
