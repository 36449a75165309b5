// Stand-in for the Unity engine: coroutines and yield instructions (stepped by Player).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public abstract class CustomYieldInstruction
	{
		public abstract bool keepWaiting { get; }
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal bool done;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object wait;
		float until;
		int frame;

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine { owner = owner };
			c.stack.Push(routine);
			Player.coroutines.Add(c);
			c.Advance();
			return c;
		}

		internal static void Stop(MonoBehaviour owner)
		{
			foreach (Coroutine c in Player.coroutines.FindAll(c => c.owner == owner)) c.stack.Clear();
			Player.coroutines.RemoveAll(c => c.owner == owner);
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
				if (wait is IEnumerator e2) { stack.Push(e2); continue; }
				if (wait is WaitForSeconds w) until = Time.time + w.seconds;
				return;
			}
			done = true;
			Player.coroutines.Remove(this);
			foreach (Coroutine w in Player.coroutines.FindAll(x => x.wait == this)) w.Advance();
		}
	}
}
