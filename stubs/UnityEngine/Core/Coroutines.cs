// Stand-in of Unity's yield instructions and AsyncOperation; StandIn.Engine steps the coroutines.
using System;
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal bool done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public sealed class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly float end;
		public WaitForSecondsRealtime(float time) { end = Time.unscaledTime + time; }
		public override bool keepWaiting { get { return Time.unscaledTime < end; } }
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return !predicate(); } }
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return predicate(); } }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool done;
		public bool isDone { get { return done; } }
		/// <summary>
		/// progress jumps from 0 to 1 in this stub, unlike Unity, which reports fractions while
		/// loading and stops at 0.9 while allowSceneActivation is false.
		/// </summary>
		public float progress { get { return done ? 1f : 0f; } }
		public bool allowSceneActivation { get; set; } = true;
	}
}
