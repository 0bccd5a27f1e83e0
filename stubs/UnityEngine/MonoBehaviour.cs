// Stand-in for UnityEngine.MonoBehaviour (coroutines, Invoke) and the yield instructions. Host runs them per frame.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public partial class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, enableCalled;

		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo mi = Host.FindMethod(GetType(), methodName, value == null ? 0 : 1) ?? Host.FindMethod(GetType(), methodName, 1);
			if (mi == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			var routine = (IEnumerator)mi.Invoke(this, mi.GetParameters().Length == 0 ? null : new[] { value });
			return Host.StartCoroutine(this, routine, methodName);
		}
		public void StopCoroutine(string methodName) { Host.coroutines.RemoveAll(c => c.owner == this && c.method == methodName && c.Stop()); }
		public void StopAllCoroutines() { Host.coroutines.RemoveAll(c => c.owner == this && c.Stop()); }

		public void Invoke(string methodName, float time) { Host.invokes.Add(new Host.Invocation { owner = this, method = methodName, at = Time.time + time, repeat = -1 }); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Host.invokes.Add(new Host.Invocation { owner = this, method = methodName, at = Time.time + time, repeat = repeatRate }); }
		public void CancelInvoke() { Host.invokes.RemoveAll(i => i.owner == this); }
		public void CancelInvoke(string methodName) { Host.invokes.RemoveAll(i => i.owner == this && i.method == methodName); }
	}

	public partial class YieldInstruction { }

	public sealed partial class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed partial class WaitForEndOfFrame : YieldInstruction { }

	/// <summary>Yielded from a coroutine: the coroutine waits a frame at a time while keepWaiting is true.</summary>
	public abstract partial class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public sealed partial class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator root;
		internal string method;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done, endOfFrame;
		internal int readyFrame;
		internal float waitUntil;
		internal Coroutine waitFor;

		internal bool Stop() { done = true; return true; }

		internal bool Ready { get { return !done && !endOfFrame && (waitFor != null ? waitFor.done : Time.frameCount >= readyFrame && Time.time >= waitUntil); } }

		/// <summary>Runs the coroutine up to its next yield.</summary>
		internal void Step()
		{
			endOfFrame = false; waitFor = null; waitUntil = float.NegativeInfinity;
			while (stack.Count > 0)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (System.Exception e) { Debug.LogException(e); break; }
				if (!more) { stack.Pop(); continue; }
				object y = top.Current;
				var inner = y as Coroutine;
				if (inner != null) { if (inner.done) continue; waitFor = inner; return; }
				if (y is IEnumerator) { stack.Push((IEnumerator)y); continue; }
				if (y is WaitForEndOfFrame) { endOfFrame = true; return; }
				if (y is WaitForSeconds) waitUntil = Time.time + ((WaitForSeconds)y).seconds;
				readyFrame = Time.frameCount + 1;
				return;
			}
			done = true;
		}
	}

	/// <summary>Returned by Application.LoadLevelAsync: done once the level is loaded (at the end of the frame).</summary>
	public partial class AsyncOperation : CustomYieldInstruction
	{
		/// <summary>
		/// Unity's AsyncOperation derives from YieldInstruction and also reports progress. Here it
		/// is a CustomYieldInstruction, so a coroutine that yields it pushes it as an enumerator
		/// and resumes on the first step after isDone turns true.
		/// </summary>
		public bool isDone { get; internal set; }
		public override bool keepWaiting { get { return !isDone; } }
	}
}
