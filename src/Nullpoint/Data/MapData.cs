/*
 * Context data that travels with a hit or with an entity reference. DamageData records the damage,
 * its weapon source, its origin and its layer masks, while EntityData only wraps a source entity.
 */
using System;
using RENNOTIA.Nullpoint.Behavior.ContextData;
using RENNOTIA.Nullpoint.Combat;
using RENNOTIA.Nullpoint.Items;
using RENNOTIA.Nullpoint.Modules;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Data
{
	[Serializable]
	public class DamageData : IPositionalContextData, ISourceEntityContextData
	{
		public float damage;
		public WeaponModule source;
		public Transform sourceTransform;
		public WeaponController sourceWeapon;
		public Vector3 origin;
		public WeaponItem weaponItem;
		public bool showDamageFX;
		public Transform fxParent;
		public bool fromBleedOut;

		[EnumFlags]
		public Visibility damageLayers;
		public Visibility aggroLayer;

		/// <summary>
		/// Everything is read from the weapon module at call time, so the origin is where the
		/// module stood when this ran. weaponItem is written only when the module has a weapon;
		/// otherwise it keeps its earlier value.
		/// </summary>
		public void SetSource(WeaponModule weaponModule)
		{
			source = weaponModule;
			sourceTransform = source.transform;
			sourceWeapon = source.Weapon;

			if(sourceWeapon != null)
			{
				weaponItem = sourceWeapon.Item;
			}
			
			origin = sourceTransform.position;

			damageLayers = weaponModule.DamageMask;
			aggroLayer = source.Entity.VisibilityLayer;
		}

		public Vector3 GetPosition() { return origin; }
		public VisibleEntity GetSource() { return source.Entity; }
		public T GetSource<T>() where T : VisibleEntity { return source.Entity as T; }

		/// <summary>
		/// True when the two masks share any bit: an aggroMask of 0b0110 and an aggroLayer of
		/// 0b0010 give 0b0010, which is true.
		/// </summary>
		public bool EvaluateAggroMask(Visibility aggroMask)
		{
			return (aggroMask & aggroLayer) != 0;
		}
	}

	[Serializable]
	public class EntityData : ISourceEntityContextData
	{
		private VisibleEntity source;

		public EntityData(VisibleEntity entity)
		{
			SetSource(entity);
		}

		public void SetSource(VisibleEntity entity)
		{
			source = entity;
		}

		public VisibleEntity GetSource() { return source; }
		public T GetSource<T>() where T : VisibleEntity { return source as T; }
	}
}
