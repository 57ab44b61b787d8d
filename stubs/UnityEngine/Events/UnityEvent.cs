// Stand-in of UnityEngine.Events: UnityAction delegates and UnityEvent with runtime listeners.
// Listeners added from code are not serialized, so Instantiate does not copy them (as in Unity);
// the listeners a scene wires in the inspector are added by the host or a test with AddListener.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	[Serializable]
	public abstract class UnityEventBase
	{
		[NonSerialized] internal List<Delegate> calls = new List<Delegate>();

		internal void Add(Delegate call) { calls.Add(call); }
		internal void Remove(Delegate call) { calls.Remove(call); }
		public void RemoveAllListeners() { calls.Clear(); }
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { Add(call); }
		public void RemoveListener(UnityAction call) { Remove(call); }

		public void Invoke()
		{
			foreach (Delegate call in calls.ToArray()) ((UnityAction)call)();
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { Add(call); }
		public void RemoveListener(UnityAction<T0> call) { Remove(call); }

		public void Invoke(T0 arg0)
		{
			foreach (Delegate call in calls.ToArray()) ((UnityAction<T0>)call)(arg0);
		}
	}
}
