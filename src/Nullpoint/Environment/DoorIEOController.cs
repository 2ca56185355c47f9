/*
 * Holds a door's open flag and applies it to the animator's "Open" bool and, when
 * updateGraphsWithGUO is set, to A* pathfinding walkability inside the collider's bounds. Open
 * makes those nodes walkable and closed makes them unwalkable. In generated or disk-loaded levels,
 * Initialize runs when LevelGenerator.Initialized fires. It captures the bounds and reapplies the
 * current flag.
 */
using Pathfinding;
using RENNOTIA.Core;
using RENNOTIA.Nullpoint.Core;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Environment {
	public class DoorIEOController : MonoBehaviour {
		protected static readonly Notify Log = NotifyManager.GetInstance<DoorIEOController>();

		private bool open;

		[SerializeField] private Animator doorAnimator;
		private Bounds bounds;

		private Transform[] children;

		public int opentag = 1;
		public int closedtag = 1;

		public bool updateGraphsWithGUO = true;
		public float yOffset = 5;

		private void Awake() {
			children = doorAnimator.GetComponentsInChildren<Transform>();
		}

		private void OnEnable() {
			// In generated and rebuilt levels bounds are only valid after generation, so Initialize
			// waits for the generator (after its A* scan); otherwise nothing here calls it.
			if(GameManager.current.IsDungen || GameManager.current.IsFromDisk) {
				// OnDisable removes the same handler under the same condition, so the
				// subscriptions stay balanced.
				LevelGenerator.Initialized += Initialize;
			}
		}

		private void OnDisable() {
			if(GameManager.current.IsDungen || GameManager.current.IsFromDisk) {
				LevelGenerator.Initialized -= Initialize;
			}
		}

		public bool GetDoorState() {
			return open;
		}

		public void Initialize() {
			bounds = GetComponent<Collider>().bounds;
			SetState(open);
		}

		public void SetState(bool open) {
			this.open = open;

			if(updateGraphsWithGUO) {
				GraphUpdateObject guo = new GraphUpdateObject(bounds);
				guo.modifyWalkability = true;
				guo.setWalkability = open;
				// Walkability is set directly from the flag, without rechecking physics colliders
				// in the bounds.
				guo.updatePhysics = false;

				AstarPath.active.UpdateGraphs(guo);
			}

			doorAnimator.SetBool("Open", open);
		}
	}
}
