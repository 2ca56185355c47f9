using UnityEngine;
using RENNOTIA.Core;
using RENNOTIA.Nullpoint.Items;
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Actions;
using RENNOTIA.Nullpoint.Data;
using System.Collections.Generic;

namespace RENNOTIA.Nullpoint.Combat {
	/// <summary>
	/// Requires a Rigidbody for velocity-driven flight and a Collider that Awake turns into a
	/// trigger, so hits arrive through OnTriggerEnter.
	/// </summary>
	[RequireComponent(typeof(Collider))]
	[RequireComponent(typeof(Rigidbody))]
	public class Projectile : MonoBehaviour {
		private static readonly Notify Log = NotifyManager.GetInstance<Projectile>();
		// 5 second hard cap on weapons
		private const float MAX_LIFE = 5.0f;

		[Tooltip("The Prefab for a standalone Audio Source instantiated so that a sound can be played after the particle has been cleaned up.")]
		public AudioSource OneShotAudioPrefab;

		private WeaponItem _weaponItem;
		private Rigidbody _rigidbody;

		private Collider _myCollider;
		public Collider Collider { get { return _myCollider; } }

		/// <summary>
		/// Stays false until Launch, so an unlaunched projectile neither ages nor deals damage.
		/// </summary>
		private bool _active = false;
		/// <summary>
		/// Armed by default; Launch disarms it only when the weapon has a positive ArmTime.
		/// </summary>
		private bool _armed = true;

		float timeAlive;

		Vector3 _prevPosition;

		Transform _myWeapon;
		WeaponModule _myWeaponOwner;

		GameObject _myTrail;

		/// <summary>
		/// Read by ShouldHit and filled as entities are damaged, so each entity is struck at most
		/// once by this projectile.
		/// </summary>
		List<DestructableEntity> _entitiesHit = new List<DestructableEntity>();

		DamageData damageData;
		public void SetTrail(GameObject trail) {
			_myTrail = trail;
		}

		public void Awake() {
			_active = false;

			_rigidbody = GetComponent<Rigidbody>();
			gameObject.layer = Layer.Projectile;

			_myCollider = GetComponent<Collider>();
			_myCollider.isTrigger = true;

			damageData = new DamageData();
		}

		void Update() {

			// Kill off if out of time
			if (_active) {
				timeAlive += Time.deltaTime;
				// Recorded before physics moves the projectile, so OnTriggerEnter can use the last
				// frame's position to estimate where the collider was entered.
				_prevPosition = transform.position;
			}

			// Each individual weapon updates independently
			if (_weaponItem != null) {
				// With ArmTime 0.5, a hit at 0.3 seconds of flight deals no damage but still plays
				// the fizzle effect and, unless piercing, destroys the projectile.
				if (timeAlive >= _weaponItem.ArmTime && !_armed) {
					_armed = true;
				}

				// A Lifespan of 0 skips this check, so the MAX_LIFE check below applies instead.
				if (_weaponItem.Lifespan > 0 && timeAlive >= _weaponItem.Lifespan) {
					CleanUp();
				}

				if (_weaponItem.Lifespan == 0 && timeAlive > MAX_LIFE) {
					CleanUp();
				}
			} else {
				// If the weapon item is null just use our MAX_LIFE as the Destroy timer.
				if (timeAlive >= MAX_LIFE) {
					CleanUp();
				}
			}
		}

		/// <summary>
		/// Launch the specified weaponItem, targetPos and weapon.
		/// </summary>
		/// <param name="item">Weapon item.</param>
		/// <param name="targetPos">Target position.</param>
		/// <param name="weapon">Weapon.</param>
		public void Launch(WeaponItem item, Vector3 targetPos, Transform weapon, WeaponModule owner) {
			// DamageData is reused for every hit from this projectile, so the source must be set
			// before any collision can happen.
			damageData.SetSource(owner); 

			_weaponItem = item;
			_myWeapon = weapon;
			_myWeaponOwner = owner;

			// Seeds the hit-point estimate in case a trigger fires before the first Update.
			_prevPosition = transform.position;

			if(_weaponItem.HasGravity) {
				// Check this case because we currently rely on the OnTriggerEnter to handle collision.
				_myCollider.isTrigger = true;
				_rigidbody.useGravity = true;

				Debug.LogWarning("Projectile uses gravity and stays a Trigger volume; collision is handled by OnTriggerEnter.");
			}

			// make it looking at him
			transform.LookAt(targetPos, Vector3.up);
			// Flattening to yaw alone keeps the velocity below horizontal even when the target is
			// higher or lower.
			if(!_weaponItem.VerticalMovement) //Remove this projectile's ability to rotate vertically
				transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);

			// launch it toward the target
			_rigidbody.velocity = transform.forward * _weaponItem.ProjectileSpeed;

			_active = true;
			
			if (_weaponItem.ArmTime > 0.0f) {
				_armed = false;
			}
		}

		private void OnTriggerEnter(Collider other) {
			bool hit = false;
			// Measuring from the previous position puts the effect on the side the projectile came
			// from rather than on its current position inside the collider.
			Vector3 hitPoint = other.ClosestPointOnBounds(_prevPosition);

			HitBoxModule hitBox = null;
			if((hitBox = other.GetComponent<HitBoxModule>()) != null) {
				DestructableEntity hitEntity = hitBox.Entity;

				// A hitbox with no entity fails ShouldHit, so the damage calls below never
				// receive a null entity.
				if(!ShouldHit(hitEntity)) {
					return;
				}

				// This dereferences _myWeaponOwner, so a projectile must be launched before it can
				// touch a hitbox.
				ActionDebugger.LogTrace(_myWeaponOwner.Entity.behavior, this, "Projectile collided with hitbox of '{0}'", hitBox.RichTextName);

				if(_active && _armed) {
					_entitiesHit.Add(hitEntity);
					float damage = _weaponItem.DirectDamage;

					hit = CombatEvalUtils.DealDamage(hitEntity, damage, damageData, transform);

					CombatEvalUtils.DealPoiseDamage(hitEntity, _weaponItem.PoiseDamage);

					if(!hitEntity.healthMod.IsDead()) {
						// Knockback only lands once poise is broken, or when the target has no
						// poise module; poise damage is dealt first so this hit can break it.
						if(hitBox.Entity.poiseMod == null || hitBox.Entity.poiseMod.IsPoiseEmpty()) {

							CombatEvalUtils.ApplyKnockBack(hitEntity, transform.forward, _weaponItem.KnockbackForce);
						}
					} else if(hitEntity.ragdollMod != null) {
						hitEntity.ragdollMod.ApplyForceToRagdoll(transform.forward * _weaponItem.KnockbackForce);
					}
				}


				if (hit && _weaponItem.OnHitEffect != null) {
					CombatEvalUtils.GenerateHitEffect(_weaponItem.OnHitEffect, hitPoint, Quaternion.identity);
				}
				else if (!hit && _weaponItem.OnHitFizzleEffect != null) {
					CombatEvalUtils.GenerateHitEffect(_weaponItem.OnHitFizzleEffect, hitPoint, Quaternion.identity);
				}

				if(hit && _weaponItem.OnHitSFX != null) {
					if (OneShotAudioPrefab != null) {
						GenerateOneShotSound(_weaponItem.OnHitSFX);
					}
				}
				else if (_weaponItem.OnHitFizzleSFX != null) {
					if (OneShotAudioPrefab != null) {
						GenerateOneShotSound(_weaponItem.OnHitFizzleSFX);
					}
				}

				// Splash needs both a positive damage and a positive radius; the directly hit
				// collider is excluded so it is not damaged twice.
				if(_weaponItem.SplashDamage > 0 && _weaponItem.SplashRadius > 0) {
					GenerateSplashDamage(other);
				}

				if(!_weaponItem.Piercing) {
					CleanUp();
				}
			}
			else {
				// Any collider without a hitbox, such as a wall, ends the projectile even when it
				// is piercing.
				if (_weaponItem.OnHitFizzleEffect != null) {
					CombatEvalUtils.GenerateHitEffect(_weaponItem.OnHitFizzleEffect, hitPoint, Quaternion.identity);
				}

				CleanUp();
			}
		}

		/// <summary>
		/// This is used to spin the sound off so that we can have a projectile animation for a set time before destroying.
		/// </summary>
		/// <param name="sound">Sound.</param>
		private void GenerateOneShotSound(AudioClip sound) {
			// spawn an AudioSource to handle the sound instead of using a cloned Gun Prefab.
			GameObject oneShot = GameObject.Instantiate(OneShotAudioPrefab.gameObject);
			AudioSource source = oneShot.GetComponent<AudioSource>();
			if (source != null) {
				source.PlayOneShot(sound);
			}
			// The extra second of lifetime gives playback a margin before the sound object is
			// destroyed.
			GameObject.Destroy(oneShot, sound.length+1);
		}

		private void CleanUp() {
			if(_myTrail != null) {
				// Unparenting keeps the trail alive after the projectile is destroyed so it can
				// finish on its own.
				_myTrail.transform.SetParent(null);
			}

			GameObject.Destroy(gameObject);
		}

		/// <summary>
		/// This determines whether or not the Projectile should hit a given entity.
		/// It checks whether the entity has already been hit and if the entity is a valid target based on 
		/// the _myWeaponOwner's DamageMask.
		/// </summary>
		/// <returns><c>true</c>, if should hit was ised, <c>false</c> otherwise.</returns>
		/// <param name="hitEntity">Hit entity.</param>
		private bool ShouldHit(DestructableEntity hitEntity) {
			if(hitEntity == null) {
				return false;
			}

			if(_entitiesHit.Contains(hitEntity)) {
				return false;
			}

			return hitEntity.EvaluateMask(_myWeaponOwner.DamageMask);
		}

		private void GenerateSplashDamage(Collider excludedOriginal) {
			Collider[] hits = Physics.OverlapSphere(transform.position, _weaponItem.SplashRadius);

			float fullDamage = _weaponItem.SplashDamage;

			foreach(Collider hit in hits) {
				HitBoxModule otherHitBox = hit.GetComponent<HitBoxModule>();

				if(hit == excludedOriginal || otherHitBox == null) {
					continue;
				}

				var ent = otherHitBox.Entity;

				if(!ShouldHit(ent)) {
					continue;
				}
				_entitiesHit.Add(ent);

				// Every target in range takes the full splash damage; only knockback falls off
				// with distance.
				CombatEvalUtils.DealDamage(ent, fullDamage, damageData, transform);
				CombatEvalUtils.DealPoiseDamage(ent, _weaponItem.PoiseDamage);

				Vector3 directionTo = hit.transform.position - transform.position;
				float distance = Vector3.Distance(hit.transform.position, transform.position);

				// A target whose transform sits exactly on the explosion centre gives a distance
				// of 0 here, and the division then yields a non-finite direction.
				directionTo = directionTo / distance;

				// Falls off linearly, e.g. radius 4 and distance 1 gives 0.75 of KnockbackForce;
				// collider edges inside the sphere can have centres farther than the radius, which
				// makes this negative and pulls the target inward.
				float forceModifier = 1.0f - distance/_weaponItem.SplashRadius;

				float force = _weaponItem.KnockbackForce * forceModifier;
				Vector3 upVector = new Vector3(0, 2.0f, 0);

				if(!ent.healthMod.IsDead()) {
					if(otherHitBox.Entity.poiseMod == null || otherHitBox.Entity.poiseMod.IsPoiseEmpty()) {
						CombatEvalUtils.ApplyKnockBack(ent, directionTo, force);
					}
				} else if(ent.ragdollMod != null) {
					// Ragdolls ignore distance falloff and get a fixed upward component so bodies
					// lift as well as slide.
					ent.ragdollMod.ApplyForceToRagdoll(((directionTo * _weaponItem.KnockbackForce) + upVector));
				}
			}
		}
	}
}
