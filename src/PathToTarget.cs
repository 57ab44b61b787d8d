using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Checks, after the nav mesh of the base has been rebuilt, that an attacker who arrives at the
/// teleport can still walk to every control console and server. PositionObject refuses to save a
/// layout that walls one of them off ("BadPathBase").
/// </summary>
public class PathToTarget : MonoBehaviour
{
	public static PathToTarget instance;

	/// <summary>
	/// How far from the teleport or a target the nearest walkable point may lie; the nav mesh is
	/// cut away under the objects themselves.
	/// </summary>
	[SerializeField] float reach = 1.5f;

	NavMeshPath path;

	void Awake()
	{
		instance = this;
		path = new NavMeshPath();
	}

	public bool CheckPath()
	{
		Vector3 start = Teleport.instance.transform.position;
		for (int i = 0; i < ControlGame.instance.cc_list.Count; i++)
		{
			if (ControlGame.instance.cc_list[i] != null && !Walk(start, ControlGame.instance.cc_list[i].transform.position))
			{
				return false;
			}
		}
		for (int i = 0; i < ControlGame.instance.server.Count; i++)
		{
			if (ControlGame.instance.server[i] != null && !Walk(start, ControlGame.instance.server[i].transform.position))
			{
				return false;
			}
		}
		return true;
	}

	bool Walk(Vector3 from, Vector3 to)
	{
		NavMeshHit start, end;
		if (!NavMesh.SamplePosition(from, out start, reach, NavMesh.AllAreas) || !NavMesh.SamplePosition(to, out end, reach, NavMesh.AllAreas))
		{
			return false;
		}
		return NavMesh.CalculatePath(start.position, end.position, NavMesh.AllAreas, path) && path.status == NavMeshPathStatus.PathComplete;
	}
}
