// Stand-in for Unity's UnityEngine API: MonoBehaviour (coroutines, Invoke) and the yield instructions
using System;
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_started;
		internal bool m_enableNotified;

		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time); }

		public void CancelInvoke() { Engine.CancelInvokes(this, null); }

		public void CancelInvoke(string methodName) { Engine.CancelInvokes(this, methodName); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }

		public Coroutine StartCoroutine(string methodName) { return Engine.StartCoroutine(this, methodName, null, false); }

		public Coroutine StartCoroutine(string methodName, object value) { return Engine.StartCoroutine(this, methodName, value, true); }

		/// <summary>
		/// Stopping works only by method name here; Unity can also stop by IEnumerator or
		/// Coroutine.
		/// </summary>
		public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, methodName); }

		public void StopAllCoroutines() { Engine.StopCoroutines(this, null); }
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool done;
		internal Coroutine child;        // coroutine started for a yielded IEnumerator (stopped with this one)
		internal object waitOn;          // what the routine last yielded
		internal int yieldFrame;
		internal double resumeAt;

		internal Coroutine() { }
	}

	public sealed class AsyncOperation : YieldInstruction
	{
		internal bool m_done;

		internal AsyncOperation() { }

		public bool isDone { get { return m_done; } }
	}
}
