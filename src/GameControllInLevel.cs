using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Controller of one raid, the level-scoped sibling of ControlGame: it keeps the level's guards,
/// aim targets and servers, spreads alarms and seen positions between the guards, counts how often
/// the player was seen, holds the loot tables the containers roll from and the loot taken so far,
/// and passes the camera console's state to the enemy cameras.
/// </summary>
public class GameControllInLevel : MonoBehaviour
{
	/// <summary>
	/// One row of the wardrobe loot table: an inventory item name and its weight. The row index is
	/// what ItemFind.ConvertToDailyQuest maps to quests.
	/// </summary>
	[Serializable]
	public class WardrobeItem
	{
		public string name;
		public float percentChance;
	}

	public static GameControllInLevel instance;
	// Kept across scene loads. afterListAttack: the raid was started from the attack list
	// (FindEnemy.OpenNotListAttack clears it), and then no sightings are reported. numRestart:
	// restarts of the same raid, reported with its result.
	public static bool afterListAttack;
	public static int numRestart;

	[HideInInspector] public List<EnemyController> enemyController = new List<EnemyController>();
	[HideInInspector] public List<TargetForGun> targetForGun = new List<TargetForGun>();
	[HideInInspector] public List<ServerEnemy> server = new List<ServerEnemy>();
	// Guards that do not see the target this frame and take the positions broadcast by the others.
	List<AI> listeners = new List<AI>();

	// Loot of hacked consoles and servers; loot of PCs is kept in EncriptValue "CryptoLevelPC" and
	// "InfoEncriptPC".
	[HideInInspector] public int CryptoLevel;
	[HideInInspector] public int InfoEncripted;
	/// <summary>
	/// Number of times the player (or the drone) was spotted; 0 is a silent pass.
	/// </summary>
	[HideInInspector] public int see;
	[HideInInspector] public bool deadEnemyScore;
	[HideInInspector] public int startHackingGold;
	/// <summary>
	/// The container view of the HUD (LevelUI.panelItemEnemy) that opened wardrobes fill.
	/// </summary>
	[HideInInspector] public Inventary invenatry;

	// Loot tables, as a level scene holds them. chanceItem: weights of a container holding loot
	// (index 0) or being empty (1). chacnePC: weights of a PC paying crypto (0), info (1) or nothing
	// (2). cryptoRandomLevel and infoRandomLevel: min and max (excluded) of what a PC pays.
	[Header("Loot tables")]
	public List<float> chanceItem = new List<float> { 70, 30 };
	public List<float> chacnePC = new List<float> { 40, 40, 20 };
	public int[] cryptoRandomLevel = { 5, 20 };
	public int[] infoRandomLevel = { 5, 15 };
	public WardrobeItem[] wardrobeItem =
	{
		new WardrobeItem { name = "Item0", percentChance = 25 },
		new WardrobeItem { name = "Item1", percentChance = 25 },
		new WardrobeItem { name = "Item2", percentChance = 25 },
		new WardrobeItem { name = "Item3", percentChance = 25 }
	};

	bool alarm;
	int lastSeeFrame = -2;

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Start of the raid (ControlGame, Game and TestBase modes): the score tallies are cleared
	/// before any scoring call of the level, and the hack retry price follows the balance table.
	/// </summary>
	public void _Start()
	{
		invenatry = LevelUI.instance.panelItemEnemy.GetComponent<Inventary>();
		startHackingGold = (int)Improvement.GetData("HackingStart");
		ScoreLevel.instance._Start();
	}

	public void SetEnemyController(EnemyController enemy)
	{
		enemyController.Add(enemy);
	}

	/// <summary>
	/// A server of the raided base holds its percent of the loot that FindEnemy worked out from
	/// the rival's holdings (ProfileBase.crypto and info).
	/// </summary>
	public static void AddServer(ServerEnemy value)
	{
		instance.server.Add(value);
		value.crypto = (int)(ProfileBase.crypto * value.percent / 100);
		value.info = (int)(ProfileBase.info * value.percent / 100);
	}

	/// <summary>
	/// Raises the level-wide alarm toward target: type 0 the target was seen by a guard whose
	/// meter filled, 1 a guard found a fallen guard (target is the body), 2 a guard was hit
	/// (target marks the hit point). Every live guard answers through AI.GetAlarm.
	/// </summary>
	public void Alarm(Transform target, int type = 0)
	{
		for (int i = 0; i < enemyController.Count; i++)
		{
			if (enemyController[i] != null)
			{
				enemyController[i].ai.GetAlarm(target);
			}
		}

		// Being seen in the first tutorial sends the player back to its checkpoint each time.
		if (type == 0 && TutorialGame.Tutorial.Check())
		{
			FirstTutorial.instance.CheckPoint();
		}

		if (alarm) return;
		alarm = true;
		LevelUI.instance.SetFound("UpAlarm");
		if (TutorialGame.Tutorial.MiniTutorial() && MiniTutorial.instance != null && MiniTutorial.instance.restartIfAlarm)
		{
			MiniTutorial.instance.StartCoroutine(MiniTutorial.instance._Restart());
		}
	}

	/// <summary>
	/// A guard that does not see the target this frame listens for broadcast positions.
	/// </summary>
	public void Broadcaster(Transform guard)
	{
		AI ai = guard.GetComponent<AI>();
		if (listeners.IndexOf(ai) == -1)
		{
			listeners.Add(ai);
		}
	}

	/// <summary>
	/// A guard that sees the target stops listening. Once it is on alarm it radios the target to
	/// the listeners, and each takes it only with a clear line from its own head (AI.GetCoordinates).
	/// </summary>
	public void BroadcastCoordinates(Transform target, Transform sender)
	{
		AI ai = sender.GetComponent<AI>();
		listeners.Remove(ai);
		if (!ai.alarm) return;
		for (int i = 0; i < listeners.Count; i++)
		{
			if (listeners[i] != null && listeners[i].enabled)
			{
				listeners[i].GetCoordinates(target);
			}
		}
	}

	/// <summary>
	/// Called every frame a guard sees the player or the drone. A sighting counts once, on its
	/// first frame, and being seen at all costs the level's shadow points (ScoreLevel.StartEffect).
	/// </summary>
	public static void SeePlayer()
	{
		if (Time.frameCount - instance.lastSeeFrame > 1)
		{
			instance.see++;
			ScoreLevel.SetShadowScore(ScoreLevel.TypeShadowScore.EnemyView, true);
		}
		instance.lastSeeFrame = Time.frameCount;
	}

	/// <summary>
	/// The camera console reports its power (ConsoleCamera.SetLight) and a finished hack
	/// (ConsoleCamera.EndHacking) to every enemy camera of the raid; TurnOff(false, true) is the
	/// same switch-off a destroyed generator gives a camera.
	/// </summary>
	public static void CameraEnemyOff(bool consolePowered, bool hacked)
	{
		if (ControlGame._typeGame != ControlGame.TypeGame.Game && ControlGame._typeGame != ControlGame.TypeGame.TestBase) return;
		for (int i = 0; i < ControlGame.instance.camEnemy.Count; i++)
		{
			if (ControlGame.instance.camEnemy[i] != null)
			{
				ControlGame.instance.camEnemy[i].TurnOff(consolePowered, hacked);
			}
		}
	}
}
