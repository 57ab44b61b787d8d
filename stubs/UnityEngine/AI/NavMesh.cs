// Stand-in of UnityEngine.AI: NavMeshAgent, NavMesh, NavMeshHit, NavMeshPath, NavMeshData, and the
// NavMeshComponents package's NavMeshSurface. There is no mesh: every point is on it, an agent's
// path is the straight line to its destination, which it walks at its speed each frame.
// NavMesh.CalculatePath searches a 0.25 m grid on the ground around the solid colliders that stand
// on it, so a base whose furniture walls off a target has no complete path. An agent is on a
// NavMesh (has a navMeshOwner) once a surface has been baked.
using System.Collections.Generic;
using StandIn;

namespace UnityEngine.AI
{
	public struct NavMeshHit
	{
		public Vector3 position { get; set; }
	}

	public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }

	public class NavMeshPath
	{
		public Vector3[] corners { get; internal set; } = new Vector3[0];
		public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;
	}

	public sealed class NavMeshData : Object { }

	public static class NavMesh
	{
		public const int AllAreas = -1;
		const float Cell = 0.25f, Near = 1.5f;

		/// <summary>
		/// Unlike Unity, which searches the baked NavMesh and honours areaMask, this stub ignores
		/// areaMask and gives only the source and target as corners, with no turns around
		/// obstacles.
		/// </summary>
		public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
		{
			List<Bounds> solid = new List<Bounds>();
			Bounds area = new Bounds(sourcePosition, Vector3.zero);
			area.Encapsulate(targetPosition);
			foreach (Object o in Engine.LiveObjects(typeof(Collider)))
			{
				Collider c = (Collider)o;
				Bounds b = c.bounds;
				if (!c.enabled || c.isTrigger || b.max.y < 0.2f || b.min.y > 1.8f) continue;
				solid.Add(b);
				area.Encapsulate(b);
			}
			int w = Mathf.Min(400, Mathf.CeilToInt(area.size.x / Cell) + 3), h = Mathf.Min(400, Mathf.CeilToInt(area.size.z / Cell) + 3);
			Vector3 origin = area.min - new Vector3(Cell, 0, Cell);
			bool[,] blocked = new bool[w, h];
			for (int x = 0; x < w; x++)
				for (int z = 0; z < h; z++)
				{
					Vector3 p = origin + new Vector3((x + 0.5f) * Cell, 0, (z + 0.5f) * Cell);
					foreach (Bounds b in solid)
						if (p.x > b.min.x && p.x < b.max.x && p.z > b.min.z && p.z < b.max.z) { blocked[x, z] = true; break; }
				}
			Queue<int> open = new Queue<int>();
			bool[,] seen = new bool[w, h];
			for (int x = 0; x < w; x++)
				for (int z = 0; z < h; z++)
					if (!blocked[x, z] && Flat(origin, x, z, sourcePosition) < Near) { seen[x, z] = true; open.Enqueue(x * h + z); }
			bool found = false;
			while (open.Count > 0 && !found)
			{
				int cell = open.Dequeue(), cx = cell / h, cz = cell % h;
				if (Flat(origin, cx, cz, targetPosition) < Near) found = true;
				for (int dx = -1; dx <= 1; dx++)
					for (int dz = -1; dz <= 1; dz++)
					{
						int nx = cx + dx, nz = cz + dz;
						if (nx < 0 || nz < 0 || nx >= w || nz >= h || seen[nx, nz] || blocked[nx, nz]) continue;
						seen[nx, nz] = true;
						open.Enqueue(nx * h + nz);
					}
			}
			path.status = found ? NavMeshPathStatus.PathComplete : NavMeshPathStatus.PathPartial;
			path.corners = found ? new[] { sourcePosition, targetPosition } : new[] { sourcePosition };
			return found;
		}

		static float Flat(Vector3 origin, int x, int z, Vector3 p)
		{
			Vector3 c = origin + new Vector3((x + 0.5f) * Cell, 0, (z + 0.5f) * Cell);
			return new Vector2(c.x - p.x, c.z - p.z).magnitude;
		}

		/// <summary>The nearest point on the ground (y 0), which every walkable point of the stand-in
		/// is on, within maxDistance.</summary>
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			// Unlike Unity, which finds the nearest point on the baked NavMesh, this stub ignores
			// areaMask and any baked surface.
			hit = new NavMeshHit { position = new Vector3(sourcePosition.x, 0f, sourcePosition.z) };
			return Mathf.Abs(sourcePosition.y) <= maxDistance;
		}
	}

	public class NavMeshSurface : MonoBehaviour
	{
		[SerializeField] NavMeshData m_NavMeshData;

		public NavMeshData navMeshData { get { return m_NavMeshData; } set { m_NavMeshData = value; } }

		/// <summary>
		/// Unlike NavMeshComponents, this stub collects no geometry and only marks the surface as
		/// baked.
		/// </summary>
		public void BuildNavMesh() { m_NavMeshData = new NavMeshData { name = name }; }

		internal static NavMeshSurface Baked()
		{
			foreach (Object o in Engine.LiveObjects(typeof(NavMeshSurface)))
				if (o is NavMeshSurface s && s.enabled && s.m_NavMeshData != null) return s;
			return null;
		}
	}

	public class NavMeshAgent : Behaviour
	{
		[SerializeField] float m_Speed = 3.5f;
		[SerializeField] float m_AngularSpeed = 120f;
		[SerializeField] float m_Acceleration = 8f;
		[SerializeField] float m_StoppingDistance;
		bool moving;
		Vector3 destination, velocityValue;

		public float speed { get { return m_Speed; } set { m_Speed = value; } }
		public float angularSpeed { get { return m_AngularSpeed; } set { m_AngularSpeed = value; } }
		public float acceleration { get { return m_Acceleration; } set { m_Acceleration = value; } }
		public float stoppingDistance { get { return m_StoppingDistance; } set { m_StoppingDistance = value; } }
		public bool updateRotation { get; set; } = true;
		public bool isStopped { get; set; }
		public bool hasPath { get { return moving; } }
		public Object navMeshOwner { get { return NavMeshSurface.Baked(); } }
		public float remainingDistance { get { return moving ? Vector3.Distance(transform.position, destination) : 0f; } }
		public Vector3 velocity { get { return velocityValue; } set { velocityValue = value; } }

		public Vector3 desiredVelocity
		{
			get { return moving && !isStopped && remainingDistance > m_StoppingDistance ? (destination - transform.position).normalized * m_Speed : Vector3.zero; }
		}

		public NavMeshPath path
		{
			get
			{
				NavMeshPath p = new NavMeshPath();
				if (moving) CalculatePath(destination, p);
				return p;
			}
		}

		/// <summary>
		/// Unlike Unity, which returns false when the agent is not on a NavMesh, this stub always
		/// returns true and computes no path.
		/// </summary>
		public bool SetDestination(Vector3 target)
		{
			destination = target;
			moving = true;
			return true;
		}

		public void ResetPath()
		{
			moving = false;
			velocityValue = Vector3.zero;
		}

		/// <summary>
		/// Unlike Unity, whose search on the mesh can give a partial or invalid path, this stub
		/// ignores obstacles and always reports a complete straight path.
		/// </summary>
		public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
		{
			path.corners = new[] { transform.position, targetPosition };
			path.status = NavMeshPathStatus.PathComplete;
			return true;
		}

		public bool Warp(Vector3 newPosition)
		{
			transform.position = newPosition;
			ResetPath();
			return true;
		}

		internal override void Attach(GameObject go)
		{
			base.Attach(go);
			Engine.RegisterTick(this);
		}

		/// <summary>Walks straight toward the destination, stopping at the stopping distance; the
		/// path ends when the destination itself is reached.</summary>
		internal override void StandInTick()
		{
			if (!moving || isStopped)
			{
				velocityValue = Vector3.zero;
				return;
			}
			Vector3 to = destination - transform.position;
			float distance = to.magnitude;
			float step = Mathf.Min(m_Speed * Time.deltaTime, Mathf.Max(0f, distance - m_StoppingDistance));
			Vector3 move = distance > 0f ? to / distance * step : Vector3.zero;
			transform.position += move;
			velocityValue = Time.deltaTime > 0f ? move / Time.deltaTime : Vector3.zero;
			if (updateRotation && (move.x != 0f || move.z != 0f)) transform.rotation = Quaternion.LookRotation(new Vector3(move.x, 0f, move.z));
			if (distance - step <= 0.001f) ResetPath();
		}
	}
}
