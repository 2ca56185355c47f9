// Stand-in for Unity's coroutines: Coroutine, YieldInstruction, WaitForSeconds, WaitForEndOfFrame, CustomYieldInstruction, WaitUntil, WaitWhile.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Something a coroutine can yield. KeepWaiting holds it until false (AsyncOperation overrides it).</summary>
	public class YieldInstruction
	{
		internal virtual bool KeepWaiting { get { return false; } }
	}

	/// <summary>Waits the given seconds of game time (scaled by Time.timeScale).</summary>
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;

		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	/// <summary>Resumes at the end of the frame, after LateUpdate.</summary>
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	/// <summary>A yield that holds the coroutine while keepWaiting is true, checked once a frame.</summary>
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current { get { return null; } }

		public bool MoveNext() { return keepWaiting; }

		public virtual void Reset() { }
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		private readonly Func<bool> m_Predicate;

		public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }

		public override bool keepWaiting { get { return !m_Predicate(); } }
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		private readonly Func<bool> m_Predicate;

		public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }

		public override bool keepWaiting { get { return m_Predicate(); } }
	}

	/// <summary>A running coroutine: its stack of nested enumerators and what it waits for. Yielding it waits until it ends.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait { Frame, Seconds, EndOfFrame, Poll, Routine }

		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Root;
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal readonly List<Coroutine> m_Waiters = new List<Coroutine>();
		internal bool m_Done;
		internal Wait m_Wait;
		internal int m_Frame;
		internal double m_ResumeTime;
		internal object m_Poll;

		internal Coroutine() { }

		internal override bool KeepWaiting { get { return !m_Done; } }
	}

	/// <summary>Runs the coroutines for the player loop; a coroutine stops when its owner is destroyed or its object deactivated.</summary>
	internal static class Coroutines
	{
		private static readonly List<Coroutine> s_All = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { m_Owner = owner, m_Root = routine };
			c.m_Stack.Push(routine);
			s_All.Add(c);
			Resume(c);
			// Like Unity, a coroutine that ends before its first yield gives null.
			return c.m_Done ? null : c;
		}

		/// <summary>Advances until the next yield; a nested enumerator runs at once and its parent goes on when it ends.</summary>
		private static void Resume(Coroutine c)
		{
			while (!c.m_Done)
			{
				if (c.m_Stack.Count == 0) { Finish(c); return; }
				IEnumerator e = c.m_Stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex) { Debug.LogException(ex); Finish(c); return; }
				if (c.m_Done) return;
				if (!more) { c.m_Stack.Pop(); continue; }
				object y = e.Current;
				if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { c.m_Stack.Push(nested); continue; }
				Hold(c, y);
				return;
			}
		}

		private static void Hold(Coroutine c, object y)
		{
			c.m_Frame = PlayerLoop.FrameCount;
			c.m_Poll = null;
			c.m_Wait = Coroutine.Wait.Frame;
			if (y is WaitForSeconds seconds)
			{
				c.m_Wait = Coroutine.Wait.Seconds;
				c.m_ResumeTime = Time.s_Time + seconds.m_Seconds;
			}
			else if (y is WaitForEndOfFrame) c.m_Wait = Coroutine.Wait.EndOfFrame;
			else if (y is Coroutine other)
			{
				if (other.m_Done) return;
				c.m_Wait = Coroutine.Wait.Routine;
				other.m_Waiters.Add(c);
			}
			else if (y is CustomYieldInstruction || y is YieldInstruction)
			{
				c.m_Wait = Coroutine.Wait.Poll;
				c.m_Poll = y;
			}
		}

		private static bool Ready(Coroutine c)
		{
			if (PlayerLoop.FrameCount <= c.m_Frame) return false;
			switch (c.m_Wait)
			{
				case Coroutine.Wait.Frame: return true;
				case Coroutine.Wait.Seconds: return Time.s_Time >= c.m_ResumeTime - 1e-6;
				case Coroutine.Wait.Poll: return c.m_Poll is CustomYieldInstruction custom ? !custom.keepWaiting : !((YieldInstruction)c.m_Poll).KeepWaiting;
				default: return false;
			}
		}

		private static bool OwnerOk(Coroutine c)
		{
			return Object.IsAlive(c.m_Owner) && c.m_Owner.gameObject.activeInHierarchy;
		}

		internal static void RunFrame()
		{
			foreach (Coroutine c in s_All.ToArray())
			{
				if (c.m_Done) continue;
				if (!OwnerOk(c)) c.m_Done = true;
				else if (Ready(c)) Resume(c);
			}
			s_All.RemoveAll(c => c.m_Done);
		}

		internal static void RunEndOfFrame()
		{
			foreach (Coroutine c in s_All.ToArray())
			{
				if (!c.m_Done && c.m_Wait == Coroutine.Wait.EndOfFrame && OwnerOk(c)) Resume(c);
			}
		}

		/// <summary>Ends a coroutine that ran out; those waiting for it go on at once.</summary>
		private static void Finish(Coroutine c)
		{
			c.m_Done = true;
			foreach (Coroutine w in c.m_Waiters)
			{
				if (!w.m_Done && OwnerOk(w)) Resume(w);
			}
			c.m_Waiters.Clear();
		}

		internal static void Stop(MonoBehaviour owner, Coroutine routine, IEnumerator root)
		{
			foreach (Coroutine c in s_All)
			{
				if (ReferenceEquals(c.m_Owner, owner) && (c == routine || (root != null && c.m_Root == root))) c.m_Done = true;
			}
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (Coroutine c in s_All)
			{
				if (ReferenceEquals(c.m_Owner, owner)) c.m_Done = true;
			}
		}

		internal static void Clear() { s_All.Clear(); }
	}
}
