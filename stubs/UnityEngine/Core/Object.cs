// Stand-in of UnityEngine.Object and ScriptableObject: names, instance ids, Unity's
// destroyed-is-null equality, Instantiate (a copy of the serialized state), Destroy and
// DontDestroyOnLoad. The work is done by StandIn.Engine.
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		readonly int id = ++nextId;
		string objectName = "";
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value ?? ""; } }

		public int GetInstanceID() { return id; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public override bool Equals(object other)
		{
			if (other == null) return IsNull(this);
			return other is Object o && this == o;
		}

		public override int GetHashCode() { return id; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static Object Instantiate(Object original) { return Engine.Clone(original, null, null, null); }
		public static Object Instantiate(Object original, Transform parent) { return Engine.Clone(original, parent, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Clone(original, null, position, rotation); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Engine.Clone(original, parent, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original, null, null, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Engine.Clone(original, parent, null, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Engine.Clone(original, null, position, rotation); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Engine.Clone(original, parent, position, rotation); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (!IsNull(obj)) Engine.ScheduleDestroy(obj, t); }
		public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) Engine.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// A child object marks its root here without any message, whereas Unity logs a warning
			// when the object is not a root.
			if (go != null) go.transform.root.gameObject.keep = true;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (Object o in Engine.LiveObjects(typeof(T)))
				return (T)o;
			return null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> list = new List<T>();
			foreach (Object o in Engine.LiveObjects(typeof(T)))
				list.Add((T)o);
			return list.ToArray();
		}
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			// The new instance is named after its type here, unlike Unity, where CreateInstance
			// leaves the name empty.
			so.name = type.Name;
			Blank.Fill(so, null);
			return so;
		}
	}
}
