/*
 * A single-user interactable that toggles a door once an entity has held the interaction for
 * interactionTime. State reports INTERACT while a user holds it, and otherwise OPEN or CLOSED from
 * the controller's flag. On completion the coroutine flips the controller's state before calling
 * Complete.
 */
using RENNOTIA.Nullpoint.Modules;
using System.Collections;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Environment {
	/// <summary>
	/// An IEO that allows a Creature entity to interact with it as long as it has the corresponding LoS chunk pooled.
	/// </summary>
	public class DoorIEO : SingleAgentIEO {
		public DoorState State { get {
				// The user check comes first, so a door in use reads INTERACT whatever its open
				// flag.
				return user == null ? (doorController.GetDoorState() ? DoorState.OPEN : DoorState.CLOSED) : DoorState.INTERACT;
			} }

		public enum DoorState {
			OPEN, CLOSED, INTERACT
		}

		[SerializeField] private DoorIEOController doorController;

		public Transform idealInteractionPoint;

		public override Vector3 InteractPosition {
			get {
				return (idealInteractionPoint != null) ? idealInteractionPoint.position : base.InteractPosition;
			}
		}

		/// <summary>
		/// Seconds elapsed in the current interaction; it is reset to 0 each time the coroutine
		/// starts.
		/// </summary>
		public float timer { get; private set; }

		#region IEO implementation

		public override bool Interact(CompoundEntity entity) {
			if(!base.Interact(entity)) {
				return false;
			}

			this.user = entity;

			if(Claimed != null) { Claimed.Invoke(user); }
			StartCoroutine(TrackInteractionProgress());

			return true;
		}

		public override void BreakInteraction(CompoundEntity entity) {
			base.BreakInteraction(entity);

			// Unlike Cancel, this clears user whoever the passed entity is.
			this.user = null;
		}

		public override void Cancel(CompoundEntity entity) {
			base.Cancel(entity);

			if(user == entity) {
				this.user = null;
			}
		}

		IEnumerator TrackInteractionProgress() {
			timer = 0.0f;

			while(timer < this.interactionTime) {
				// A cleared user stops the coroutine, so the door keeps its current state.
				if(user == null) {
					yield break;
				}

				this.timer += Time.deltaTime;

				this.Progress = Mathf.Clamp01(this.timer / this.interactionTime);

				yield return null;
			}

			doorController.SetState(!doorController.GetDoorState());
			Complete();
		}

		#endregion
	}
}
