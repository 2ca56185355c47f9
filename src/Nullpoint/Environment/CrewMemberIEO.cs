/*
 * A single-user interactable that, once claimed, fills Progress from 0 to 1 over interactionTime
 * and then calls Complete. Cancel or BreakInteraction by the current user clears user, and the
 * coroutine sees this on its next frame and stops without completing.
 */
using RENNOTIA.Nullpoint.Modules;
using System.Collections;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Environment {
	[RequireComponent(typeof(Rigidbody))]
	public class CrewMemberIEO : SingleAgentIEO {
		public override bool Interact(CompoundEntity entity) {
			if(!base.Interact(entity)) {
				return false;
			}
			user = entity;

			if(Claimed != null) { Claimed.Invoke(user); }

			StartCoroutine(TrackInteractionProgress());

			return true;
		}

		IEnumerator TrackInteractionProgress() {
			float t = 0;

			while(t < interactionTime) {
				if(user == null) {
					yield break;
				}

				t += Time.deltaTime;

				// With interactionTime 4, after 1 second Progress is 0.25.
				Progress = Mathf.Clamp01(t/interactionTime);

				yield return null;
			}

			Complete();
		}

		public override void BreakInteraction(CompoundEntity entity) {
			base.BreakInteraction(entity);

			if(user == entity) {
				user = null;
			}
			else {
				Log.Error(this, "Attempting to break interaction between the IEO '{0}' and the Entity '{1}', but it is not the current user!", name, entity.name);
			}
		}

		public override void Cancel(CompoundEntity entity) {
			base.Cancel(entity);
			if(user == entity) {
				user = null;
			}
		}
	}
}
