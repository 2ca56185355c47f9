/*
 * Holds a weapon's tuning data as a serialized item: firing, reload, range, spread, damage,
 * projectile, visual, audio and durability settings. GenerateDefaultItemState seeds a new
 * WeaponItemState with a loaded clip or zero rounds, plus full durability. IdealRange picks the
 * distance agents aim for based on weapon type. OnEquip decides whether equipping should start an
 * automatic reload and, if so, returns a ReloadAction that draws from the first inventory slot
 * holding the matching ammo.
 */
using System;
using System.Linq;
using RENNOTIA;
using RENNOTIA.Core;
using RENNOTIA.Nullpoint;
using RENNOTIA.Nullpoint.Actions;
using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Inventory;
using RENNOTIA.Nullpoint.Modules;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Items
{
    public class WeaponItem : Item
    {
        [Tooltip("Type of ammo this weapon takes. Null if Melee.")] [SerializeField]
        private AmmoItem ammo;

        [Tooltip("The type of weapon this is. used to determine the animations of agents carrying them.")]
        [Header("Weapon Settings:")]
        public EnumWeaponType WeaponType = EnumWeaponType.Other;

        public WeaponAnimationType AnimationType;

        [Tooltip("How much noise firing this weapon produces.")]
        public float NoiseIntensity = 10;

        [Tooltip("Does this use a clip-based reload?")]
        public bool HasClip;

        [Tooltip("Number of shots to a clip.")]
        public int ClipSize = 10;

        [Tooltip("How long it takes to reload a clip.")]
        public float ClipReloadTime = 2;

        [Tooltip("Time between instances of firing the weapon.")]
        public float RefireRate = 1;

        public bool BurstFire;
        public int ShotsInBurst = 3;
        public float RefireInBurst = .3f;

        [Tooltip("Used in angle evaluations for whether or not an attack can happen")]
        public float AttackAngle = 15;

        [Tooltip("Used in angle evaluations when deployed.")]
        public float DeployedAttackAngle = 50;

        [Tooltip("Time penalty incurred for deploying with this weapon equipped.")]
        public float DeploymentPenalty = 1;

        [Tooltip("Time penalty incurred for undeploying with this weapon equipped.")]
        public float UndeploymentPenalty = 1;

        [Tooltip("Used by the Behavior settings to determine the absolute maximum range of this weapon.")]
        public float MaxRange = 10;

        [Tooltip("If within this range and in Free Fire mode the agent will engage the target. If Ranged the agent " +
                 "will only fire once the target crosses this threshold, but if Melee the agent will close the gap to" +
                 " be within Max Range.")]
        public float EngagementRange = 10;

        [Tooltip(
            "Amount of variance over max distance this weapon can deviate from its true target. > 0 is less accurate, " +
            "0 is perfectly accurate(don't set to 0 because values get multiplied).")]
        public float BaseSpread = 1;

        [Tooltip(
            "Amount of variance over max distance this weapon can deviate from its true target (while deployed). > 0 " +
            "is less accurate, 0 is perfectly accurate(don't set to 0 because values get multiplied).")]
        public float BaseDeploySpread = .2f;

        public float DirectDamage = 1;
        public float PoiseDamage = 1;

        [Header("Projectile Settings:")]
        public EnumProjectileType ProjectileType;

        public float SplashRadius;
        public float SplashDamage;
        public float Lifespan;

        [Tooltip("Does this object pierce entities? If so, this projectile can hit multiple targets in a row.")]
        public bool Piercing = false;

        [Tooltip("Time before which the projectile fizzles on contact with anything.")]
        public float ArmTime;

        public float ProjectileSpeed = 5;
        public float KnockbackForce;

        [Tooltip("Can this weapon hurt the user?")]
        public bool DamagesSelf;

        [Tooltip("Do projectiles generated have gravity?")]
        public bool HasGravity;

        [Tooltip("Is the projecile allowed to vertically deviate.")]
        public bool VerticalMovement = true;

        [Header("Visuals:")]
        public GameObject ProjectileVisual;
        public GameObject ProjectileTrail;

        [Tooltip("Effect generated on a SUCCESSFUL hit.")]
        public GameObject OnHitEffect;

        [Tooltip("Effect generated on a hit that does no damage. This includes hittings walls etc.")]
        public GameObject OnHitFizzleEffect;

        public GameObject MuzzleFlash;

        [Header("Audio:")]
        public AudioClip FireSFX;

        public AudioClip OnHitSFX;
        public AudioClip OnHitFizzleSFX;
        public AudioClip EmptyClipSFX;
        public AudioClip BreakSFX;

        [Header("Ease of Use Settings")]
        public float MinRange;

        [Header("Durability Settings:")]
        public bool UseDurability;

        public int MaxDurability = 10;

        /// <summary>
        /// Within this class only Melee changes behaviour: it switches IdealRange to MaxRange and
        /// blocks the reload on equip.
        /// </summary>
        public enum EnumWeaponType
        {
            Projectile,
            Melee,
            Raycast,
            Other
        }

        /// <summary>
        /// Read-only access to the serialized ammo type; OnEquip looks up this item in the user's
        /// inventory.
        /// </summary>
        public AmmoItem Ammo
        {
            get { return ammo; }
        }

        public float IdealRange
        {
            // For example, a melee weapon with MaxRange 2 and EngagementRange 10 gives 2, while
            // any other type gives 10.
            get { return WeaponType == EnumWeaponType.Melee ? MaxRange : EngagementRange; }
        }

        public enum EnumProjectileType
        {
            Linear,
            Arc,
            Seeking
        }

        public enum WeaponAnimationType
        {
            Weapon01,
            Weapon02,
            Weapon03,
            Weapon04
        }

        public override ItemState GenerateDefaultItemState()
        {
            // A clip weapon with ClipSize 10 starts with 10 loaded, and a clipless one with 0;
            // both start at MaxDurability whether or not UseDurability is set.
            return new WeaponItemState(this, HasClip ? ClipSize : 0, MaxDurability);
        }

        public ReloadAction OnEquip(CompoundEntity user)
        {
            // Reloads only a non-melee clip weapon whose current clip is empty, while the agent is
            // idle or deployed and carries this weapon's ammo. RequestReload comes last, so the &&
            // short-circuit means it is only called once every other check has passed.
            if (WeaponType != EnumWeaponType.Melee
                && (user.agent.MoveState == MovableAgent.MoveStateType.Idle ||
                    user.agent.MoveState == MovableAgent.MoveStateType.Deployed)
                && HasClip && user.weaponMod.Weapon.Ammo == 0 && user.inventory.Contains(ammo)
                && user.weaponMod.Weapon.RequestReload())
            {
                // Takes the first slot returned for the ammo; Contains was checked first in the
                // condition.
                return new ReloadAction(user.behavior as CrewAgentBehaviors,
                    user.inventory.GetSlotsContainingItem(ammo)[0]);
            }
            else
            {
                // Null means equipping starts no reload.
                return null;
            }
        }
    }
}
