// Stand-in for Unity's MonoBehaviour: coroutines, Invoke and the yield instructions, run by Engine.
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

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitFor;
		internal float resumeTime;
		internal int resumeFrame;
		internal bool done;

		internal Coroutine(IEnumerator routine, string methodName)
		{
			this.methodName = methodName;
			stack.Push(routine);
		}

		// Runs the routine until its next yield.
		internal void MoveNext()
		{
			while (!done)
			{
				IEnumerator top = stack.Peek();
				if (!top.MoveNext())
				{
					stack.Pop();
					if (stack.Count == 0) done = true;
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested) { stack.Push(nested); continue; }
				waitFor = y;
				if (y is WaitForSeconds w) resumeTime = Time.time + w.seconds;
				resumeFrame = Time.frameCount + 1;
				return;
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal readonly List<Engine.Invocation> invocations = new List<Engine.Invocation>();

		public Coroutine StartCoroutine(IEnumerator routine) { return StartCoroutine(routine, null); }

		/// <summary>
		/// This stub starts the coroutine whether or not the game object is active, unlike Unity,
		/// which logs an error and starts nothing for an inactive object.
		/// </summary>
		internal Coroutine StartCoroutine(IEnumerator routine, string methodName)
		{
			var c = new Coroutine(routine, methodName);
			coroutines.Add(c);
			c.MoveNext();
			return c;
		}

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			object result = Engine.Call(this, methodName, value, true);
			if (!(result is IEnumerator routine))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return StartCoroutine(routine, methodName);
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in coroutines) if (c.methodName == methodName) c.done = true;
		}

		public void StopAllCoroutines() { foreach (Coroutine c in coroutines) c.done = true; }

		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1f); }

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			invocations.Add(new Engine.Invocation { method = methodName, time = Time.time + time, repeat = repeatRate });
		}

		public void CancelInvoke(string methodName) { invocations.RemoveAll(i => i.method == methodName); }
	}
}
