// Stand-in for Unity's UnityEngine.Events: UnityAction delegates and UnityEvent with runtime listeners (no persistent calls).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	/// <summary>
	/// Holds the listeners added at run time. They are not serialized, so a copied event starts empty.
	/// </summary>
	[Serializable]
	public abstract class UnityEventBase
	{
		[NonSerialized] private List<Delegate> _calls;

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
			foreach (Delegate call in GetCalls()) ((UnityAction<T0>)call)(arg0);
		}
	}
}
