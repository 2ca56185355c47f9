using UnityEngine;
using RENNOTIA.Nullpoint.Data;

namespace RENNOTIA.Nullpoint.Combat {
	/// <summary>
	/// The steps of one weapon hit on a destructable entity: health damage, poise damage,
	/// knockback and the hit effect. Each step acts only through the module the entity has.
	/// </summary>
	public static class CombatEvalUtils {
		/// <summary>
		/// Deals 'damage' to the target's health, filling 'dd' with the amount and where it came
		/// from. Returns false when nothing could be hurt: no health module, or already dead.
		/// </summary>
		public static bool DealDamage(DestructableEntity target, float damage, DamageData dd, Transform source) {
			if(target.healthMod == null || target.healthMod.IsDead()) {
				return false;
			}

			dd.damage = damage;
			dd.origin = source.position;
			dd.fxParent = target.transform;
			dd.showDamageFX = true;
			dd.fromBleedOut = false;
			target.healthMod.RemoveHealth(dd);
			return true;
		}

		/// <summary>
		/// Drains the target's poise; targets without poise and zero amounts are left alone.
		/// </summary>
		public static void DealPoiseDamage(DestructableEntity target, float poiseDamage) {
			if(target.poiseMod != null && poiseDamage > 0f) {
				target.poiseMod.RemovePoise(poiseDamage);
			}
		}

		/// <summary>
		/// Pushes the target along 'direction' when it has a knockback module.
		/// </summary>
		public static void ApplyKnockBack(DestructableEntity target, Vector3 direction, float force) {
			if(target.knockbackMod != null) {
				target.knockbackMod.Knockback(direction, force);
			}
		}

		public static void GenerateHitEffect(GameObject effectPrefab, Vector3 position, Quaternion rotation) {
			Object.Instantiate(effectPrefab, position, rotation);
		}
	}
}
