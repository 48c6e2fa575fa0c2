// Stand-in for Unity's coroutine types: Coroutine, YieldInstruction and the waits the game yields
// (WaitForSeconds, WaitForSecondsRealtime, WaitUntil, WaitWhile, WaitForEndOfFrame,
// CustomYieldInstruction). A coroutine is a stack of enumerators: a yielded IEnumerator (a custom
// yield instruction too) runs nested at once; other yields are checked by the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	public sealed class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly float seconds;
		double until = -1;
		public WaitForSecondsRealtime(float time) { seconds = time; }
		public override bool keepWaiting
		{
			get
			{
				if (until < 0) until = Time.unscaled + seconds;
				if (Time.unscaled < until) return true;
				until = -1;
				return false;
			}
		}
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

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		object wait;
		int readyFrame;
		double readyTime;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
			stack.Push(routine);
		}

		internal void Stop()
		{
			done = true;
			owner.coroutines.Remove(this);
		}

		/// <summary>Whether the current wait is over in this phase of the frame (end of frame or not).</summary>
		internal bool Ready(bool endOfFrame)
		{
			if (done || Time.frameCount < readyFrame || (wait is WaitForEndOfFrame) != endOfFrame) return false;
			if (wait is WaitForSeconds) return Time.scaled >= readyTime;
			if (wait is Coroutine c) return c.done;
			return true;
		}

		/// <summary>Runs until the next yield that must wait; an exception ends the coroutine and is logged.</summary>
		internal void Step()
		{
			while (!done)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { EngineHost.LogException(e, owner); Stop(); return; }
				if (done) return;
				if (!more)
				{
					stack.Pop();
					if (stack.Count == 0) Stop();
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested) { stack.Push(nested); continue; }
				wait = y;
				readyFrame = Time.frameCount + (y is WaitForEndOfFrame && !EngineHost.atEndOfFrame ? 0 : 1);
				if (y is WaitForSeconds s) readyTime = Time.scaled + s.seconds;
				return;
			}
		}
	}
}
