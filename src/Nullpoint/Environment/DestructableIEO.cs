using RENNOTIA.Nullpoint.Data;
using RENNOTIA.Nullpoint.Modules;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Environment {
	/// <summary>
	/// An IEO that allows any Creature entity to interact with it as long as it has the corresponding LoS chunk pooled.
	/// </summary>
	public class DestructableIEO : DestructableEntity, IDestructable {
		private Rigidbody _rigidBody;

		protected override void Awake() {
			base.Awake();

			_rigidBody = GetComponent<Rigidbody>();
			destructable = this;
		}

		#region IEO implementation

		public void Die(DamageData damageData) {
			// Disabling the hitbox first stops further projectile and splash hits on the dead
			// object.
			hitbox.Collider.enabled = false;

			if(_rigidBody != null) {
				Vector3 pos = transform.position;
				// The random offset of up to one unit on x and z varies the direction each broken
				// object is thrown.
				pos.x += UnityEngine.Random.Range(-1.0f, 1.0f);
				pos.z += UnityEngine.Random.Range(-1.0f, 1.0f);

				_rigidBody.AddExplosionForce(200, pos, 5, 3);
			}

			healthMod.Die();

			RemoveFromAllLOS();
			ChangeVisibilityLayer(VisibleEntity.Invisible);
			gameObject.layer = Layer.DeadEntity;
		}


		public void Revive() {
			hitbox.Collider.enabled = true;
		}

		#endregion
	}
}
