// Stand-in of UnityEngine.Component, Behaviour and MonoBehaviour. Unity's messages (Awake, Start,
// Update, ...) are found by reflection and called by StandIn.Engine's frame loop.
using System;
using System.Collections;
using StandIn;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject owner;

		internal virtual void Attach(GameObject go) { owner = go; }

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner?.transform; } }
		public override string name { get { return owner != null ? owner.name : base.name; } set { if (owner != null) owner.name = value; else base.name = value; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }
		public bool CompareTag(string tag) { return owner.CompareTag(tag); }

		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public Component GetComponent(Type type) { return owner.GetComponent(type); }
		public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return owner.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return owner.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }
		public void SendMessage(string methodName) { owner.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { owner.SendMessage(methodName, value); }
	}

	public class Behaviour : Component
	{
		internal bool enabledValue = true;

		public bool enabled
		{
			get { return enabledValue; }
			set
			{
				if (enabledValue == value) return;
				enabledValue = value;
				Engine.EnabledChanged(this);
			}
		}

		public bool isActiveAndEnabled { get { return enabledValue && owner != null && owner.activeInHierarchy; } }

		/// <summary>Per-frame work of the engine's own components (NavMeshAgent, ParticleSystem...),
		/// called after Update for those registered with Engine.RegisterTick.</summary>
		internal virtual void StandInTick() { }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
		public Coroutine StartCoroutine(string methodName) { return Engine.StartCoroutine(this, (IEnumerator)Engine.Call(this, methodName, null, false)); }
		public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutine(this, routine); }
		public void StopCoroutine(Coroutine routine) { Engine.StopCoroutine(this, routine); }
		public void StopAllCoroutines() { Engine.StopCoroutine(this, null); }

		public void Invoke(string methodName, float time) { Engine.Invoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.Invoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { Engine.CancelInvoke(this, null); }
		public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
		public bool IsInvoking(string methodName) { return Engine.IsInvoking(this, methodName); }

		public static void print(object message) { Debug.Log(message); }
	}
}
