using RENNOTIA.Core;
using UnityEngine;

using RENNOTIA.Nullpoint.Behavior.ContextData;

namespace RENNOTIA.Nullpoint.Hearing {
	/// <summary>
	/// A container for a message pushed out by any agent or system that would want to be detected by a hearable layer.
	/// This is pushed to the HearingManager which in turn Invokes a system of subscriptions.  
	/// </summary>
	public class HearableEvent : IPositionalContextData {
		public Transform trans;

		public Hearable layer;

		public float intensity;

		public Vector3 origin;

		private static readonly Notify Log = NotifyManager.GetInstance<HearableEvent>();

		public bool EvaluateMask(Hearable mask) {
			// True when the mask shares at least one flag with this event's layer.
			return !((mask & this.layer) == 0);
		}

		public Vector3 GetPosition() {
			return origin;
		}
	}
}
