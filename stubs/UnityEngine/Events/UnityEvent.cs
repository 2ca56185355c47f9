// Stand-in for Unity's UnityEngine.Events: UnityAction delegates and UnityEvent with runtime listeners and the persistent calls an asset sets.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	/// <summary>A call set in the inspector: a public method of the target, with no argument or the event's one.</summary>
	[Serializable]
	public class PersistentCall
	{
		[SerializeField] private Object m_Target;
		[SerializeField] private string m_MethodName;
		/// <summary>Bool, Int: the method takes m_Arguments' bool or int set in the inspector instead of the event's argument.</summary>
		[SerializeField] private PersistentListenerMode m_Mode;
		[SerializeField] private ArgumentCache m_Arguments = new ArgumentCache();

		internal void Invoke(object[] args)
		{
			if (!m_Target) return;
			if (m_Mode == PersistentListenerMode.Bool) args = new object[] { m_Arguments.m_BoolArgument };
			if (m_Mode == PersistentListenerMode.Int) args = new object[] { m_Arguments.m_IntArgument };
			foreach (MethodInfo method in m_Target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
			{
				if (method.Name != m_MethodName) continue;
				int count = method.GetParameters().Length;
				if (count == 0 || count == args.Length)
				{
					method.Invoke(m_Target, count == 0 ? null : args);
					return;
				}
			}
			throw new MissingMethodException(m_Target.GetType().Name, m_MethodName);
		}
	}

	public enum PersistentListenerMode { EventDefined, Void, Object, Int, Float, String, Bool }

	/// <summary>A persistent call's argument set in the inspector.</summary>
	[Serializable]
	public class ArgumentCache
	{
		[SerializeField] internal bool m_BoolArgument;
		[SerializeField] internal int m_IntArgument;
	}

	/// <summary>
	/// Holds the persistent calls (serialized, so a copy calls its own copies of the targets) and the listeners added at
	/// run time (not serialized, so a copied event starts without them). Invoke runs the persistent calls first.
	/// </summary>
	[Serializable]
	public abstract class UnityEventBase
	{
		[SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
		[NonSerialized] private List<Delegate> _calls;

		protected void InvokePersistent(params object[] args)
		{
			foreach (PersistentCall call in m_PersistentCalls.ToArray()) call.Invoke(args);
		}

		private List<Delegate> Calls { get { return _calls ?? (_calls = new List<Delegate>()); } }

		protected void AddCall(Delegate call) { Calls.Add(call); }

		protected void RemoveCall(Delegate call) { Calls.Remove(call); }

		/// <summary>
		/// A snapshot, so listeners added or removed while invoking take effect on the next Invoke.
		/// </summary>
		protected Delegate[] GetCalls() { return _calls == null ? Array.Empty<Delegate>() : _calls.ToArray(); }

		public void RemoveAllListeners() { if (_calls != null) _calls.Clear(); }
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { AddCall(call); }
		public void RemoveListener(UnityAction call) { RemoveCall(call); }

		public void Invoke()
		{
			InvokePersistent();
			foreach (Delegate call in GetCalls()) ((UnityAction)call)();
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { AddCall(call); }
		public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }

		public void Invoke(T0 arg0)
		{
			InvokePersistent(arg0);
			foreach (Delegate call in GetCalls()) ((UnityAction<T0>)call)(arg0);
		}
	}
}
