// Stand-in of UnityEngine.GameObject: components, active state, layer and tag. A placeholder
// (blank scene content, a missing prefab, or a copy of one) answers GetComponent<T> by adding
// the blank part that the prefab would have had.
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
	public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		internal bool keep;
		internal bool placeholder;
		internal bool asset;
		string tagValue = "Untagged";
		RectTransform transformValue;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, false) { }

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			this.asset = asset;
			transformValue = new RectTransform();
			transformValue.Attach(this);
			components.Add(transformValue);
			if (!asset) Engine.Register(this);
		}

		public Transform transform { get { return transformValue; } }
		public GameObject gameObject { get { return this; } }
		public int layer { get; set; }
		/// <summary>
		/// Any string is accepted as a tag here, and CompareTag just compares strings, unlike
		/// Unity, which rejects a tag that is not in the project's tag list.
		/// </summary>
		public string tag { get { return tagValue; } set { tagValue = value; } }
		public bool activeSelf { get { return activeSelfValue; } }

		public bool activeInHierarchy
		{
			get
			{
				if (destroyed || asset) return false;
				for (Transform t = transform; t != null; t = t.parent)
					if (!t.gameObject.activeSelfValue) return false;
				return true;
			}
		}

		public bool CompareTag(string tag) { return tagValue == tag; }

		public void SetActive(bool value)
		{
			if (activeSelfValue == value || destroyed) return;
			bool was = activeInHierarchy;
			activeSelfValue = value;
			bool now = activeInHierarchy;
			if (was != now) Engine.ActivationChanged(this, now);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type) { return Engine.AddComponent(this, type, true); }

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c)) return c;
			return placeholder && !destroyed ? Engine.AddBlankPart(this, type) : null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in components)
				if (c is T t) list.Add(t);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			T found = Find<T>(transform, includeInactive);
			if (found == null && placeholder && !destroyed) return GetComponent<T>();
			return found;
		}

		static T Find<T>(Transform t, bool includeInactive)
		{
			if (!includeInactive && !t.gameObject.activeInHierarchy && !t.gameObject.asset) return default(T);
			foreach (Component c in t.gameObject.components)
				if (c is T found) return found;
			foreach (Transform child in t.children)
			{
				T found = Find<T>(child, includeInactive);
				if (found != null) return found;
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			Collect(transform, includeInactive, list);
			return list.ToArray();
		}

		static void Collect<T>(Transform t, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !t.gameObject.activeInHierarchy && !t.gameObject.asset) return;
			foreach (Component c in t.gameObject.components)
				if (c is T found) list.Add(found);
			foreach (Transform child in t.children)
				Collect(child, includeInactive, list);
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
				foreach (Component c in t.gameObject.components)
					if (c is T found) return found;
			return default(T);
		}

		public void SendMessage(string methodName) { Engine.SendMessage(this, methodName, null, false); }
		public void SendMessage(string methodName, object value) { Engine.SendMessage(this, methodName, value, true); }

		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in Engine.Objects())
				if (go.tagValue == tag && go.activeInHierarchy) return go;
			return null;
		}

		/// <summary>
		/// Only an object's own name is matched here, unlike Unity, which follows a name containing
		/// '/' as a path through the hierarchy.
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.Objects())
				if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			GameObject go = new GameObject(type.ToString());
			go.AddComponent<MeshRenderer>();
			// Here a Cylinder gets a BoxCollider and no primitive gets a MeshFilter, unlike Unity,
			// which gives a cylinder a CapsuleCollider and gives every primitive a MeshFilter.
			if (type == PrimitiveType.Sphere) go.AddComponent<SphereCollider>();
			else if (type == PrimitiveType.Capsule) go.AddComponent<CapsuleCollider>();
			else go.AddComponent<BoxCollider>();
			return go;
		}
	}
}
