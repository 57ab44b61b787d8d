// The stand-in engine's frame loop (not part of Unity's API): it keeps the live objects, calls
// Unity's messages found by reflection, steps coroutines and Invoke, destroys at frame end and
// loads scenes through the host's scene table. Time advances by a fixed step each frame; HTTP
// started in a frame completes before the next one, so runs are repeatable.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace StandIn
{
	public static class Engine
	{
		public static float Step = 1f / 30f;
		public static Func<string, IEnumerable<(string path, Type[] components)>> SceneTable;
		public static Func<string, Type[]> PrefabTable;
		/// <summary>Called for each component that Build creates, after its blank fill and before
		/// Awake: the host sets there what the scene holds beyond blank content.</summary>
		public static Action<Component> Arrange;
		public static Action<string, LogType> Output = (text, type) => Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
		public static string ActiveScene = "";
		public static int FrameCount;
		internal static float time, unscaledTime, deltaTime, timeScale = 1f;

		static List<GameObject> objects = new List<GameObject>();
		static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static List<Behaviour> ticking = new List<Behaviour>();
		static List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
		static List<Routine> routines = new List<Routine>();
		static List<Invocation> invokes = new List<Invocation>();
		static List<KeyValuePair<Object, float>> toDestroy = new List<KeyValuePair<Object, float>>();
		static List<Task> pending = new List<Task>();
		static ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
		static Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
		static string sceneToLoad;
		static AsyncOperation sceneOperation;

		class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator root;
			public Stack<IEnumerator> stack = new Stack<IEnumerator>();
			public Coroutine handle = new Coroutine();
			public object wait;
			public float until;
			public bool endOfFrame;
		}

		class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public float at, repeat;
		}

		// ---- objects ----

		internal static void Register(GameObject go) { objects.Add(go); }

		public static IEnumerable<GameObject> Objects()
		{
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed) yield return go;
		}

		internal static IEnumerable<Object> LiveObjects(Type type)
		{
			foreach (GameObject go in Objects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) yield return go;
				foreach (Component c in go.components.ToArray())
					if (type.IsInstanceOfType(c) && !c.destroyed) yield return c;
			}
		}

		public static T Find<T>() where T : Component
		{
			foreach (GameObject go in Objects())
				foreach (Component c in go.components)
					if (c is T t && !c.destroyed) return t;
			return null;
		}

		internal static Type Concrete(Type type)
		{
			if (!type.IsAbstract) return type;
			if (type == typeof(Collider)) return typeof(BoxCollider);
			if (type == typeof(Renderer)) return typeof(MeshRenderer);
			if (type == typeof(UnityEngine.UI.Graphic) || type == typeof(UnityEngine.UI.MaskableGraphic)) return typeof(UnityEngine.UI.Image);
			return null;
		}

		internal static Component AddComponent(GameObject go, Type type, bool awake)
		{
			type = Concrete(type);
			if (type == null || go.destroyed) return null;
			if (typeof(Transform).IsAssignableFrom(type)) return go.transform;
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (t != null && go.GetComponent(t) == null) AddComponent(go, t, awake);
			if (type.IsDefined(typeof(DisallowMultipleComponent), true))
				foreach (Component existing in go.components)
					if (existing.GetType() == type) return existing;
			Component c = (Component)Activator.CreateInstance(type, true);
			c.Attach(go);
			go.components.Add(c);
			if (go.placeholder && !IsEngineType(type)) Blank.Fill(c, go);
			if (!go.asset && c is MonoBehaviour mb)
			{
				behaviours.Add(mb);
				if (awake && go.activeInHierarchy) Wake(mb);
			}
			return c;
		}

		internal static Component AddBlankPart(GameObject go, Type type)
		{
			if (type.IsInterface || !typeof(Component).IsAssignableFrom(type)) return null;
			return AddComponent(go, type, true);
		}

		internal static void RegisterTick(Behaviour b) { ticking.Add(b); }

		internal static bool IsEngineType(Type t) { return t.Assembly == typeof(Engine).Assembly; }

		public static GameObject Placeholder(string name, Transform parent, bool active, bool asset = false)
		{
			GameObject go = new GameObject(name, asset);
			go.placeholder = true;
			go.activeSelfValue = active;
			if (parent != null) go.transform.SetParent(parent, false);
			return go;
		}

		/// <summary>Marks a prefab whose parts are all known (the host's table gave them): asked
		/// for a part it lacks, it answers null as a real prefab would, instead of growing a blank
		/// one.</summary>
		public static void Complete(GameObject prefab) { prefab.placeholder = false; }

		internal static GameObject Prefab(string name)
		{
			GameObject go = Placeholder(name, null, true, true);
			Type[] parts = PrefabTable?.Invoke(name);
			if (parts != null)
				foreach (Type t in parts) AddComponent(go, t, false);
			return go;
		}

		internal static void Wake(MonoBehaviour mb)
		{
			// A script whose object is already being destroyed (e.g. the second copy of a kept
			// canvas, which destroys itself in its first Awake) is not woken.
			for (Transform t = mb.transform; t != null; t = t.parentValue)
				if (toDestroy.Exists(d => d.Key == t.gameObject && d.Value <= time)) return;
			if (!mb.awoken)
			{
				mb.awoken = true;
				Call(mb, "Awake", null, false);
			}
			if (mb.destroyed || !mb.isActiveAndEnabled) return;
			Call(mb, "OnEnable", null, false);
			if (!mb.started && !pendingStart.Contains(mb)) pendingStart.Add(mb);
		}

		internal static void ActivationChanged(GameObject go, bool active)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || go.asset || mb.destroyed) continue;
				if (active) Wake(mb);
				else
				{
					if (mb.awoken && mb.enabledValue) Call(mb, "OnDisable", null, false);
					StopCoroutine(mb, null);
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelfValue) ActivationChanged(child.gameObject, active);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!(b is MonoBehaviour mb) || !mb.awoken || mb.owner == null || !mb.owner.activeInHierarchy) return;
			if (mb.enabledValue)
			{
				Call(mb, "OnEnable", null, false);
				if (!mb.started && !pendingStart.Contains(mb)) pendingStart.Add(mb);
			}
			else Call(mb, "OnDisable", null, false);
		}

		// ---- messages ----

		static MethodInfo Method(Type type, string name, bool withArg)
		{
			if (methods.TryGetValue((type, name, withArg), out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					int n = m.GetParameters().Length;
					if (n == (withArg ? 1 : 0) || (withArg && n == 0)) { found = m; break; }
				}
				if (found != null) break;
			}
			methods[(type, name, withArg)] = found;
			return found;
		}

		public static object Call(Component target, string name, object arg, bool withArg)
		{
			MethodInfo m = Method(target.GetType(), name, withArg);
			if (m == null) return null;
			try
			{
				return m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		internal static void SendMessage(GameObject go, string name, object value, bool withArg)
		{
			bool received = false;
			foreach (Component c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour) || c.destroyed || Method(c.GetType(), name, withArg) == null) continue;
				received = true;
				Call(c, name, value, withArg);
			}
			if (!received) Debug.LogError("SendMessage " + name + " has no receiver on " + go.name);
		}

		/// <summary>Sends an engine message (OnTriggerEnter, OnCollisionEnter, OnAnimatorMove...) to
		/// every script on the object that has it; no receiver is no error.</summary>
		internal static void Message(GameObject go, string name, object arg)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Call(mb, name, arg, arg != null);
		}

		// ---- coroutines and Invoke ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (owner.owner == null || !owner.owner.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Routine r = new Routine { owner = owner, root = routine };
			r.stack.Push(routine);
			routines.Add(r);
			Advance(r);
			return r.handle;
		}

		internal static void StopCoroutine(MonoBehaviour owner, object which)
		{
			foreach (Routine r in routines.ToArray())
				if (r.owner == owner && (which == null || r.root == which || r.handle == which)) Finish(r);
		}

		static void Finish(Routine r)
		{
			r.handle.done = true;
			routines.Remove(r);
		}

		static void Advance(Routine r)
		{
			r.wait = null;
			r.endOfFrame = false;
			while (r.stack.Count > 0)
			{
				if (r.owner.destroyed || !routines.Contains(r)) return;
				IEnumerator top = r.stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Finish(r);
					return;
				}
				if (!moved)
				{
					r.stack.Pop();
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator nested)
				{
					r.stack.Push(nested);
					continue;
				}
				if (current is WaitForSeconds w) r.until = time + w.seconds;
				else if (current is WaitForEndOfFrame) r.endOfFrame = true;
				r.wait = current;
				return;
			}
			Finish(r);
		}

		static bool Ready(Routine r)
		{
			if (r.wait is WaitForSeconds) return time >= r.until;
			if (r.wait is Coroutine c) return c.done;
			if (r.wait is AsyncOperation op) return op.isDone;
			return !r.endOfFrame;
		}

		internal static void Invoke(MonoBehaviour owner, string method, float delay, float repeat)
		{
			invokes.Add(new Invocation { owner = owner, method = method, at = time + delay, repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			invokes.RemoveAll(i => i.owner == owner && (method == null || i.method == method));
		}

		internal static bool IsInvoking(MonoBehaviour owner, string method)
		{
			return invokes.Exists(i => i.owner == owner && i.method == method);
		}

		// ---- destruction ----

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			toDestroy.Add(new KeyValuePair<Object, float>(obj, time + delay));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go)
			{
				bool active = go.activeInHierarchy;
				foreach (Transform child in go.transform.children.ToArray())
					DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray())
					DestroyComponent(c, active);
				go.transform.parentValue?.children.Remove(go.transform);
				go.transform.parentValue = null;
				go.destroyed = true;
				objects.Remove(go);
			}
			else if (obj is Component c)
			{
				// Destroying a Transform destroys its whole GameObject here, while Unity refuses
				// to destroy a Transform component and logs an error instead.
				if (c is Transform) { DestroyNow(c.gameObject); return; }
				DestroyComponent(c, c.gameObject != null && c.gameObject.activeInHierarchy);
				c.gameObject?.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		static void DestroyComponent(Component c, bool active)
		{
			if (c is MonoBehaviour mb && mb.awoken)
			{
				if (active && mb.enabledValue) Call(mb, "OnDisable", null, false);
				Call(mb, "OnDestroy", null, false);
				StopCoroutine(mb, null);
				CancelInvoke(mb, null);
			}
			c.destroyed = true;
			if (c is MonoBehaviour m) behaviours.Remove(m);
			if (c is Behaviour b) ticking.Remove(b);
		}

		// ---- scenes ----

		internal static AsyncOperation LoadScene(string name)
		{
			sceneToLoad = name;
			sceneOperation = new AsyncOperation();
			return sceneOperation;
		}

		static void DoLoadScene()
		{
			string name = sceneToLoad;
			AsyncOperation op = sceneOperation;
			sceneToLoad = null;
			foreach (GameObject go in Objects())
				if (go.transform.parentValue == null && !go.keep) DestroyNow(go);
			ActiveScene = name;
			Debug.Log("[engine] scene " + name + " loaded");
			Build(SceneTable?.Invoke(name));
			op.done = true;
		}

		/// <summary>Creates scene content: objects at the given paths holding the given components,
		/// with their serialized fields filled as a blank scene would leave them, then wakes them.</summary>
		public static List<Component> Build(IEnumerable<(string path, Type[] components)> content)
		{
			List<Component> created = new List<Component>();
			if (content == null) return created;
			foreach ((string path, Type[] types) in content)
			{
				GameObject go = Path(path);
				foreach (Type t in types)
				{
					Component c = go.GetComponent(t) ?? AddComponent(go, t, false);
					if (c != null && !created.Contains(c)) created.Add(c);
				}
			}
			foreach (Component c in created)
				if (!IsEngineType(c.GetType())) Blank.Fill(c, c.gameObject);
			foreach (Component c in created)
				Arrange?.Invoke(c);
			foreach (Component c in created)
				if (c is MonoBehaviour mb && !mb.destroyed && mb.gameObject.activeInHierarchy) Wake(mb);
			return created;
		}

		static GameObject Path(string path)
		{
			Transform t = null;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				if (t == null)
				{
					foreach (GameObject go in Objects())
						if (go.transform.parentValue == null && go.name == part && !go.keep) { next = go.transform; break; }
				}
				else
				{
					foreach (Transform c in t.children)
						if (c.gameObject.name == part) { next = c; break; }
				}
				if (next == null)
				{
					GameObject go = new GameObject(part);
					if (t != null) go.transform.SetParent(t, false);
					next = go.transform;
				}
				t = next;
			}
			return t.gameObject;
		}

		// ---- HTTP and other work off the main thread ----

		public static void Track(Task task) { lock (pending) pending.Add(task); }
		public static void Post(Action action) { posted.Enqueue(action); }

		// ---- the frame ----

		public static void Frame()
		{
			Task[] waiting;
			lock (pending)
			{
				waiting = pending.ToArray();
				pending.Clear();
			}
			if (waiting.Length > 0)
				try { Task.WaitAll(waiting, TimeSpan.FromSeconds(30)); } catch (AggregateException) { }
			while (posted.TryDequeue(out Action action))
				try { action(); } catch (Exception e) { Debug.LogException(e); }

			FrameCount++;
			deltaTime = Step * timeScale;
			time += deltaTime;
			unscaledTime += Step;

			foreach (MonoBehaviour mb in pendingStart.ToArray())
			{
				pendingStart.Remove(mb);
				if (mb.destroyed || mb.started || !mb.isActiveAndEnabled) continue;
				mb.started = true;
				if (Call(mb, "Start", null, false) is IEnumerator routine) StartCoroutine(mb, routine);
			}
			// FixedUpdate and the physics step run exactly once per frame here, where Unity runs
			// them zero or more times per frame to keep to its fixed timestep.
			Each("FixedUpdate");
			Physics.StandInStep();
			Each("Update");
			foreach (Behaviour b in ticking.ToArray())
				if (!b.destroyed && b.isActiveAndEnabled) b.StandInTick();
			foreach (Routine r in routines.ToArray())
				if (routines.Contains(r) && !r.endOfFrame && Ready(r)) Advance(r);
			foreach (Invocation i in invokes.ToArray())
			{
				if (i.at > time || !invokes.Contains(i)) continue;
				if (i.repeat > 0) i.at += i.repeat;
				else invokes.Remove(i);
				if (!i.owner.destroyed) Call(i.owner, i.method, null, false);
			}
			Each("LateUpdate");
			foreach (Routine r in routines.ToArray())
				if (routines.Contains(r) && r.endOfFrame) Advance(r);
			Device.EndFrame();
			foreach (KeyValuePair<Object, float> d in toDestroy.ToArray())
			{
				if (d.Value > time) continue;
				toDestroy.Remove(d);
				DestroyNow(d.Key);
			}
			if (sceneToLoad != null) DoLoadScene();
		}

		static void Each(string message)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) Call(mb, message, null, false);
		}

		/// <summary>Runs frames until the condition holds or the game time limit passes.</summary>
		public static bool RunUntil(Func<bool> condition, float seconds)
		{
			float end = time + seconds;
			while (!condition())
			{
				if (time >= end) return false;
				Frame();
			}
			return true;
		}

		public static void Run(float seconds) { RunUntil(() => false, seconds); }

		// ---- Instantiate ----

		internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null) return CopyAsset(original);
			Dictionary<object, object> map = new Dictionary<object, object>();
			GameObject copy = CloneTree(source, map);
			copy.name = source.name + "(Clone)";
			if (parent != null) copy.transform.SetParent(parent, position.HasValue);
			foreach (KeyValuePair<object, object> pair in map)
				if (pair.Key is Component from)
					Blank.CopySerialized(from, pair.Value, map, 0);
			if (position.HasValue)
			{
				copy.transform.position = position.Value;
				copy.transform.rotation = rotation.Value;
			}
			List<MonoBehaviour> wake = new List<MonoBehaviour>();
			foreach (object o in map.Values)
				if (o is MonoBehaviour mb) { behaviours.Add(mb); wake.Add(mb); }
			foreach (MonoBehaviour mb in wake)
				if (!mb.destroyed && mb.gameObject.activeInHierarchy) Wake(mb);
			return original is GameObject ? copy : (Object)map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(source.name);
			go.placeholder = source.placeholder;
			go.activeSelfValue = source.activeSelfValue;
			go.layer = source.layer;
			go.tag = source.tag;
			map[source] = go;
			map[source.transform] = go.transform;
			foreach (Component c in source.components)
			{
				if (c is Transform) continue;
				Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.Attach(go);
				go.components.Add(nc);
				if (nc is Behaviour b) b.enabledValue = ((Behaviour)c).enabledValue;
				map[c] = nc;
			}
			foreach (Transform child in source.transform.children)
			{
				GameObject cc = CloneTree(child.gameObject, map);
				cc.transform.parentValue = go.transform;
				go.transform.children.Add(cc.transform);
			}
			return go;
		}

		static Object CopyAsset(Object original)
		{
			Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
			// Every instance field is copied here, serialized or not, with lists and dictionaries
			// copied shallowly and other references shared, while Unity's Instantiate of an asset
			// copies only serialized fields and leaves the rest at their constructor values.
			for (Type t = original.GetType(); t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v = f.GetValue(original);
					if (v is IDictionary d) v = Activator.CreateInstance(v.GetType(), d);
					else if (v is IList l && !(v is Array)) v = Activator.CreateInstance(v.GetType(), l);
					f.SetValue(copy, v);
				}
			copy.name = original.name + "(Clone)";
			return copy;
		}
	}
}
