/*
 * Holds the hacking state for one control console or server: its level, rewards, zone size,
 * per-zone speeds and directions, stored zone positions, current line, losses and restart cost. It
 * also shows and hides the interaction button when the player, or a drone for servers, enters or
 * leaves its trigger. On the first hack it reports the scores and quests for its kind.
 */
using System.Collections.Generic;
using UnityEngine;

using BaseSaveSystem;

using UnityEngine.Analytics;

public class HackingObj : MonoBehaviour
{
	public int attempt;
	public int buffer;
	public int level;
	public int numOpen;
	public int info;
	public int crypto;
	[SerializeField] private bool server;
	[HideInInspector] public bool hacked;
	public List<float> speedZone = new List<float>();
	public List<bool> upZone = new List<bool>();
	private bool once = true;
	public float heightZone;
	public bool lose;
	public bool onceVideo = true;
	public int currentLine;
	/// <summary>
	/// Zone positions kept between openings; a zero entry means SetDefault has not placed that zone
	/// yet.
	/// </summary>
	public Vector3[] posZones = new Vector3[12];
	private float speed;
	public int goldRestart;
	[SerializeField] private bool loadFeatures = true;

	public void Set(float speed)
	{
		// Only the first opening loads the level and zone height; later calls keep the existing
		// state.
		if(!once) return;
		if(loadFeatures) {
			ObjBase obj = GetComponent<ObjBase>();
			level = (int) BaseSaveControl.GetParam(obj.id)[0];
			// Saved parameter 0 is the object's level, and the "Server" "Size" upgrade at that
			// level sets the zone height.
			heightZone = Improvement.GetValue("Server", "Size", level);
		}	
		else {
			heightZone = 10;
		}
		this.speed = speed;
		SetStart();
		once = false;
	}

	public void SetStart() {
		// Depends on the controller already holding this object, as Hacking.Open arranges.
		HackingGameController.instance.SetDefault();
		for(int i = 0; i < 12; i++)
		{
			// Each call appends 12 new entries. Speeds fall between half and one and a half times
			// the base: 75 to 225 for a base of 150.
			speedZone.Add(Random.Range(speed - speed / 2, speed + speed / 2)); 
			// The integer range excludes 2, so each zone has an equal chance of starting upward or
			// downward.
			upZone.Add((Random.Range(0, 2) == 0) ? true : false);
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.CompareTag("PlayerEvent"))
		{
			CanvasFallow.instance.CreateButton(transform, this);
		}
		// Drones trigger the button only on servers.
		if(other.gameObject.CompareTag("DroneEvent") && server)
		{
			CanvasFallow.instance.CreateButton(transform, this);
		}
	}

	private void OnTriggerExit(Collider other)
	{
		if(other.gameObject.CompareTag("PlayerEvent"))
		{
			CanvasFallow.instance.DestroyButton(transform);
		}
		if(other.gameObject.CompareTag("DroneEvent") && server)
		{
			CanvasFallow.instance.DestroyButton(transform);
		}
	}

	public void SetAttempt() 
	{
		attempt ++;
	}

	public void Set(int _crypto, int _info)
	{
		crypto = _crypto;	
		info = _info;
	}

	public void Finish()
	{
		// Consoles and servers report different score types, quests and arrow targets.
		if(!server) {
			ScoreLevel.SetShadowScore(ScoreLevel.TypeShadowScore.HackingControlConsole, true);
			ScoreLevel.SetLevelScore(ScoreLevel.TypeLevelScore.HackingControlConsole, true);
			DailyQuest.Set(21);
			Quest.Set(TypeQuest.Type.HackingControlConsole, 1);
			CanvasFallow.instance.DestroyArrow(GetComponent<ControlConsole>().head);
		}
		else {
			ScoreLevel.SetShadowScore(ScoreLevel.TypeShadowScore.HackingServer, false);
			ScoreLevel.SetLevelScore(ScoreLevel.TypeLevelScore.HackingServer, false);
			DailyQuest.Set(23);
			Quest.Set(TypeQuest.Type.HackingServer, 1);
			CanvasFallow.instance.DestroyArrow(GetComponent<ServerEnemy>().head);
		}
		if(TutorialGame.Tutorial.Check())
		{
			Analytics.CustomEvent("Tutorial scene 1: Finish hacking", new Dictionary<string, object> ());
			TutorialGame.Tutorial.Open(LocalizationManager.GetWord("Tutorial_8"), TutorialGame.Tutorial.SideOpen.Right);
			FirstTutorial.instance.hackingControlConsole = true;
		}
		if(TutorialGame.Tutorial.MiniTutorial()) {
			Analytics.CustomEvent("Mini " + TutorialGame.Tutorial.NameScene() + ": Finish hacking", new Dictionary<string, object> ());
		}
	}
}
