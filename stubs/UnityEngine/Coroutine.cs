// Stand-in for the Unity engine: coroutines and yield instructions (stepped by Player).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator root;
		internal string methodName;
		internal bool done;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object wait;
		float until;
		int frame;

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
		{
			var c = new Coroutine { owner = owner, root = routine, methodName = name };
			c.stack.Push(routine);
			Player.coroutines.Add(c);
			c.Advance();
			return c;
		}

		internal static void Stop(Predicate<Coroutine> which)
		{
			foreach (Coroutine c in Player.coroutines.FindAll(which)) c.stack.Clear();
			Player.coroutines.RemoveAll(which);
		}

		internal bool Ready()
		{
			if (frame == Time.frameCount) return false;
			if (wait is WaitForSeconds) return Time.time >= until;
			if (wait is CustomYieldInstruction y) return !y.keepWaiting;
			if (wait is Coroutine c) return c.done;
			return true;
		}

		internal void Advance()
		{
			frame = Time.frameCount;
			while (stack.Count > 0)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); more = false; stack.Clear(); }
				if (!more)
				{
					if (stack.Count > 0) stack.Pop();
					continue;
				}
				wait = top.Current;
				if (wait is IEnumerator e2 && !(wait is CustomYieldInstruction)) { stack.Push(e2); continue; }
				if (wait is WaitForSeconds w) until = Time.time + w.seconds;
				return;
			}
			done = true;
			Player.coroutines.Remove(this);
			foreach (Coroutine w in Player.coroutines.FindAll(x => x.wait == this)) w.Advance();
		}
	}
}
