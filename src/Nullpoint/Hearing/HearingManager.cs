/*
 * Broadcasts hearable events to registered listeners. Awake stores this component as the static
 * instance, and a later Awake replaces it. OnHearableEvent calls every subscribed callback
 * synchronously and does nothing when none is registered.
 */
using UnityEngine;
using RENNOTIA.Core;
using RENNOTIA.Nullpoint.Behavior;
using System;
using RENNOTIA.Nullpoint.Modules;

using RENNOTIA.Nullpoint.Behavior.ContextData;
namespace RENNOTIA.Nullpoint.Hearing {
	public class HearingManager : MonoBehaviour {

		public static HearingManager instance {get; private set; }

		private Action<HearableEvent> onHearableSoundEvent;

		private void Awake() {
			instance = this;
		}

		public void RegisterForHearableEvents(Action<HearableEvent> callback) {
			onHearableSoundEvent += callback;
		}

		public void UnregisterForHearableEvents(Action<HearableEvent> callback) {
			onHearableSoundEvent -= callback;
		}

		public void OnHearableEvent(HearableEvent hEvent) {
			if(onHearableSoundEvent != null) {
				onHearableSoundEvent(hEvent);
			}
		}
	}
}
