using UnityEngine;

/// <summary>
/// One Update and one LateUpdate for many objects: guards, turrets, the player and others
/// subscribe in OnEnable and are called once a frame. The runner object is made, and kept
/// across scenes, by the first subscription.
/// </summary>
public class TiminigUpdate : MonoBehaviour
{
	public delegate void MyUpdate();

	static MyUpdate update;
	static MyUpdate lateUpdate;
	static TiminigUpdate runner;

	public static event MyUpdate myUpdate
	{
		add { Runner(); update += value; }
		remove { update -= value; }
	}

	public static event MyUpdate myLateUpdate
	{
		add { Runner(); lateUpdate += value; }
		remove { lateUpdate -= value; }
	}

	static void Runner()
	{
		if (runner == null)
		{
			runner = new GameObject("TiminigUpdate").AddComponent<TiminigUpdate>();
			DontDestroyOnLoad(runner.gameObject);
		}
	}

	void Update()
	{
		if (update != null)
		{
			update();
		}
	}

	void LateUpdate()
	{
		if (lateUpdate != null)
		{
			lateUpdate();
		}
	}
}
