/*
 * Runs one agent-held weapon: it fires ranged projectiles, singly or in bursts, detects melee hits
 * through a trigger collider, and tracks clip ammo, durability and the reload handshake. SetOwner
 * must run before any attack, because spread, inventory, noise, damage data and knockback all go
 * through the owner WeaponModule. For ranged attacks, FireWeapon stores the target and stamps the
 * refire timer, and ExecuteRanged fires at that stored target at end of frame. Each shot spends
 * ammo and durability, then CheckAmmo either queues a reload command or plays an empty click. For
 * melee, StartMelee enables the collider and contacts are queued until MeleeHit applies them;
 * StopMelee clears the swing state.
 */
using RENNOTIA.Core;
using RENNOTIA.Nullpoint.Actions;
using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Data;
using RENNOTIA.Nullpoint.Environment.Spawning;
using RENNOTIA.Nullpoint.Inventory;
using RENNOTIA.Nullpoint.Items;
using RENNOTIA.Nullpoint.Modules;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Combat
{
    /// <summary>
    /// Guarantees a Rigidbody on this object, so the lazy Rigidbody property below always finds
    /// one.
    /// </summary>
    [RequireComponent(typeof(Rigidbody))]
    public class WeaponController: MonoBehaviour, IRandomizable, IRandomizable<int>
    {
        private static readonly Notify Log = NotifyManager.GetInstance<WeaponController>();

        public AudioSource source;

        /// <summary>
        /// Instantiated once per melee hit sound at the contact point; melee sounds are skipped
        /// entirely while this is unassigned.
        /// </summary>
        public AudioSource OneShotAudioPrefab;

        /// <summary>
        /// Spawned once, when durability first drops to zero or below.
        /// </summary>
        public GameObject DurabilityDebrisPrefab;
        /// <summary>
        /// Stays set for the life of this component; ResetDurability does not clear it.
        /// </summary>
        private bool DebrisGenerated;

        [Tooltip("Scriptable Object Data reference to the stats of this weapon.")]
        [SerializeField]
        WeaponItem item;
        public WeaponItem Item { get { return item; } }

        [Tooltip("Point from which the projectile and muzzle flash will originate.")]
        public Transform FirePoint;
        /// <summary>
        /// Stored by FireWeapon so that the parameterless RangedAttack run by ExecuteRanged knows
        /// where to aim.
        /// </summary>
        private Transform _firingTarget;

        /// <summary>
        /// False until MeleeHit marks the damage moment of the current swing; contacts before that
        /// are queued instead of dealt.
        /// </summary>
        private bool _meleeActive = false;
        /// <summary>
        /// Colliders already accepted this swing, so one collider is damaged at most once per
        /// swing; cleared by StopMelee.
        /// </summary>
        private List<Collider> _hitColliders = new List<Collider>();
        /// <summary>
        /// Targets touched before MeleeHit, dealt damage in one pass when MeleeHit runs.
        /// </summary>
        private List<HitBoxModule> _hitsForLater = new List<HitBoxModule>();
        /// <summary>
        /// Null while there is no owner; SetOwner creates a fresh instance tagged with the owner as
        /// source.
        /// </summary>
        private DamageData _damageData;

        /// <summary>
        /// Game time after which IsReadyToFire turns true; each attack sets it to Time.time plus
        /// RefireRate, e.g. RefireRate 0.5 at time 10 gives ready after 10.5.
        /// </summary>
        private float _refireTracker;
        
        #region Ammo Management

        /// <summary>
        /// Rounds left in the clip. Reload adds its amount as given, so the caller decides how many
        /// rounds fit.
        /// </summary>
        private int _currentClipRemaining;
        public int Ammo { get { return _currentClipRemaining; } }
        public bool Reloading { get; protected set; }

        #endregion

        #region Durability Management
        /// <summary>
        /// Read only by RangedAttack, so it blocks ranged shots; the melee paths do not check it.
        /// </summary>
        private bool _disabled = false;
        private int _currentDurability;
        public int Durability { get { return _currentDurability; } private set { _currentDurability = value; } }
        /// <summary>
        /// Raised after ResetDurability and after each durability use; SetFromItemState changes
        /// durability without raising it.
        /// </summary>
        public Action DurabilityChanged;
        #endregion

        /// <summary>
        /// Raised only when a clip weapon spends a round.
        /// </summary>
        public Action AmmoChanged;

        /// <summary>
        /// The Agent that is using this Weapon.
        /// </summary>
        protected WeaponModule _owner;

        [SerializeField]
        private Collider meleeCollider;
        public Collider MeleeCollider
        {
            get
            {
                return meleeCollider;
            }
        }

        [NonSerialized]
        protected Rigidbody weaponRigidbody;
        /// <summary>
        /// Cached on first access and re-fetched if the cached reference is null.
        /// </summary>
        public Rigidbody Rigidbody
        {
            get
            {
                if (weaponRigidbody == null)
                {
                    weaponRigidbody = transform.GetComponent<Rigidbody>();
                }
                return weaponRigidbody;
            }
        }

        private bool _suppressedFire = false;

        /// <summary>
        /// Reads the serialized item, so it needs item to be assigned.
        /// </summary>
        public bool IsMelee
        {
            get
            {
                return Item.WeaponType == WeaponItem.EnumWeaponType.Melee;
            }
        }
        
        /// <summary>
        /// Puts the weapon into loose, falling physics and turns off melee hits so a dropped weapon
        /// registers none; Awake calls this, so weapons start physical.
        /// </summary>
        public virtual void EmployPhysics()
        {
            Rigidbody.isKinematic = false;
            Rigidbody.useGravity = true;
            if(meleeCollider != null)
            {
                meleeCollider.enabled = false;
            }
        }

        /// <summary>
        /// Held state: kinematic and no gravity. The melee collider stays off until StartMelee
        /// turns it on.
        /// </summary>
        public virtual void UnemployPhysics()
        {
            Rigidbody.isKinematic = true;
            Rigidbody.useGravity = false;
            if (meleeCollider != null)
            {
                meleeCollider.enabled = false;
            }
        }
        
        /// <summary>
        /// Affects only IsReadyToFire; it does not stop an attack already started.
        /// </summary>
        public void SuppressFire(bool isSuppressed)
        {
            _suppressedFire = isSuppressed;
        }

        public PassiveAttackAction GetPassiveAttackAction(CrewAgentBehaviors crewBehavior)
        {
            if (IsMelee)
            {
                return new MeleePassiveAttackAction(crewBehavior);
            }
            else
            {
                return new RangedPassiveAttackAction(crewBehavior);
            }
        }
        

        /// <summary>
        /// ResetDurability reads Item.MaxDurability here, so the item reference must be serialized
        /// before Awake runs.
        /// </summary>
        protected virtual void Awake()
        {
            Reloading = false;
            ResetDurability();
            EmployPhysics();
        }

        /// <summary>
        /// Called externally to assign this weapon to a Crew Member.
        /// </summary>
        /// <param name="Owner">Crew Member who uses this weapon.</param>
        public virtual void SetOwner(WeaponModule Owner)
        {
            // Passing null leaves both owner and damage data null, and any attack path will then
            // fail on the owner.
            _owner = Owner;
            _damageData = null;

            if (_owner != null)
            {
                _damageData = new DamageData();
                _damageData.SetSource(_owner);
            }
        }

        /// <summary>
        /// Sets the clip count directly to the given value, with no AmmoChanged event.
        /// </summary>
        public void Randomize(int value)
        {
            _currentClipRemaining = value;
        }

        /// <summary>
        /// Restores saved clip and durability without raising AmmoChanged or DurabilityChanged.
        /// </summary>
        public void SetFromItemState(WeaponItemState weaponItemState)
        {
            _currentClipRemaining = weaponItemState.Ammo;
            Durability = weaponItemState.Durability;
        }

        void Start()
        {
            if (item == null)
            {
                Log.Error(this, "Weapon: " + gameObject.name + " has no Weapon Stats Assigned.");
            }
            // IsReadyToFire uses a strict comparison, so the weapon becomes ready only once time
            // has moved past this stamp.
            _refireTracker = Time.time;
            // Without an assigned fire point, projectiles and muzzle flashes start at the weapon's
            // own transform.
            if(FirePoint == null)
            {
                FirePoint = base.transform;
            }
        }

        /// <summary>
        /// Disable the weapon. This will prevent the weapon from firing.
        /// </summary>
        public void DisableWeapon()
        {
            _disabled = true;
        }

        /// <summary>
        /// Enable the weapon. This will allow the weapon to fire.
        /// </summary>
        public void EnableWeapon()
        {
            _disabled = false;
        }

        /// <summary>
        /// Called exernally to activate the weapon and direct it to fire.
        /// </summary>
        /// <param name="firingTarget">Transform direction for the weapon to fire towards.</param>
        public void FireWeapon(Transform firingTarget)
        {
            _firingTarget = firingTarget;
            // The ranged branch only stamps the refire timer; the shot itself happens when
            // ExecuteRanged is called.
            if (IsMelee)
            {
                SetupMeleeAttack(firingTarget);
            }
            else
            {
                SetupRangedAttack(firingTarget);
            }
        }

        public void ResetDurability()
        {
            Durability = Item.MaxDurability;
            if (DurabilityChanged != null)
            {
                DurabilityChanged();
            }
        }

        public bool IsBroken()
        {
            return Durability <= 0;
        }

        /// <summary>
        /// Takes one durability point per shot, burst or melee hit, and spawns debris the first
        /// time the weapon breaks.
        /// </summary>
        private void UseDurability()
        {
            // Items without durability, and owners with infinite ammo, never wear the weapon down.
            if (Item.UseDurability == false || _owner.InfiniteAmmo)
                return;

            Durability = Durability - 1;

            if(IsBroken() && DurabilityDebrisPrefab != null && !DebrisGenerated)
            {
                Instantiate(DurabilityDebrisPrefab, transform.position, transform.rotation);
                DebrisGenerated = true;
            }

            if(DurabilityChanged != null)
            {
                DurabilityChanged();
            }
        }

        /// <summary>
        /// Weapons without a clip, and owners with infinite ammo, spend nothing and raise no
        /// AmmoChanged event.
        /// </summary>
        private void UseAmmo()
        {
            if(item.HasClip && !_owner.InfiniteAmmo)
            {
                _currentClipRemaining--;
                if(AmmoChanged != null)
                {
                    AmmoChanged();
                }
            }
        }

        private void RangedAttack()
        {
            RangedAttack(_firingTarget);
        }

        private void RangedAttack(Transform firingTarget)
        {
            if(_disabled)
            {
                return;
            }

            // With an empty clip no shot is fired; CheckAmmo instead tries to queue a reload or
            // plays the empty click.
            if (item.HasClip && _currentClipRemaining <= 0)
            {
                CheckAmmo();
                return;
            }

            _refireTracker = Time.time + item.RefireRate;
            ExecuteHearableEvent();

            // A single shot aims at the target offset by the owner's spread and spends one round
            // and one durability point.
            if (!item.BurstFire)
            {
                GenerateProjectile(firingTarget.position + _owner.GetSpreadVariance(firingTarget.position));
                UseAmmo();
                UseDurability();
                CheckAmmo();
            }
            else
            {
                // A burst spends ammo per shot inside the coroutine but durability only once,
                // after the burst ends.
                StartCoroutine(BurstFire(firingTarget));
            }
        }

        public bool NeedsReload()
        {
            if (!IsBroken() && item.HasClip && _currentClipRemaining <= 0 && item.Ammo != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Unlike CheckAmmo, this reloads a partly full clip, as long as it is below ClipSize, and
        /// it replaces the current command instead of inserting before it.
        /// </summary>
        public void GroupReload()
        {
            if(IsBroken() || !item.HasClip || _currentClipRemaining >= item.ClipSize)
            {
                return;
            }

            if (item.Ammo == null)
            {
                return;
            }

            if (_owner.Entity.inventory == null)
                return;

            if(!_owner.Entity.inventory.Contains(Item.Ammo))
            {
                return;
            }

            // RequestReload sets Reloading; Reload or CancelReloadRequest must clear it later, or
            // every further request is refused.
            if (RequestReload())
            {
                CommandAction commandAction = _owner.Entity.agent.GetReloadCommandAction(_owner.Entity.behavior as CrewAgentBehaviors, null);
                _owner.Entity.behavior.CurrentCommandAction.Override(commandAction);
            }
        }

        /// <summary>
        /// True if a reload was started
        /// </summary>
        public bool CheckAmmo()
        {
            if (IsBroken() || !item.HasClip || _currentClipRemaining > 0 || item.Ammo == null)
            {
                return false;
            }

            if (_owner.Entity.inventory == null)
                return false;

            // With ammo in inventory, a reload command is inserted into the current command
            // action.
            if (_owner.Entity.inventory.Contains(Item.Ammo))
            {
                if (RequestReload())
                {
                    CommandAction commandAction = _owner.Entity.agent.GetReloadCommandAction(_owner.Entity.behavior as CrewAgentBehaviors, null);
                    _owner.Entity.behavior.CurrentCommandAction.Insert(commandAction);
                    return true;
                }
            }
            else if (IsReadyToFire())
            {
                _refireTracker = Time.time + item.RefireRate;
                source.PlayOneShot(item.EmptyClipSFX);
                _owner.Entity.behavior.CurrentCommandAction.Cancel(true);
            }
            return false;
        }

        private void ExecuteHearableEvent()
        {
            // Emits noise at the owner's position with the item's intensity, on both ranged shots
            // and melee hits.
            if(_owner.Entity.hearableMod != null)
            {
                _owner.Entity.hearableMod.MakeNoise(_owner.Entity.Position, _owner.Entity.hearableMod.HearableLayer, Item.NoiseIntensity);
            }
        }

        private void SetupMeleeAttack(Transform firingTarget)
        {
            // Contacts during the coming swing are queued until MeleeHit marks the damage moment.
            _meleeActive = false;

            // Direction from the agent's feet to the target; the agent is locked to face it, and
            // UpdateForAngle reuses it.
            _meleeDir = firingTarget.position - _owner.Entity.agent.GetFeetPosition();
            _owner.Entity.agent.OrientMode = MovableAgent.OrientModeType.Fixed;
            _owner.Entity.agent.SetTargetOrientation(_meleeDir);
            _refireTracker = Time.time + item.RefireRate;
        }

        private void SetupRangedAttack(Transform fireTarget)
        {
            _refireTracker = Time.time + item.RefireRate;
        }

        private Vector3 _meleeDir = Vector3.zero;
        public void UpdateForAngle()
        {
            // Feeds the animator the angle between the owner's facing and the stored melee
            // direction.
            _owner.Entity.animationMod.AgentAnimator.SetFloat("AttackAngle", GetAngle(_meleeDir));
        }

        /// <summary>
        /// Builds the rotation that turns world forward onto dir and measures its angle in degrees,
        /// 0 to 180, from the owner's rotation. For an owner facing world forward, a dir ahead
        /// gives 0 and a dir to the right gives 90.
        /// </summary>
        private float GetAngle(Vector3 dir)
        {
            Quaternion up = Quaternion.FromToRotation(Vector3.forward, dir);
            float angle = Quaternion.Angle(_owner.transform.rotation, up);
            return Mathf.Abs(angle);
        }

        /// <summary>
        /// Request a weapon reload
        /// </summary>
        /// <returns>True if weapon is safe to reload</returns>
        public bool RequestReload()
        {
            if (Reloading)
                return false;
            else
            {
                Reloading = true;
                return true;
            }
        }

        public void CancelReloadRequest()
        {
            Reloading = false;
        }

        public void Reload(int amount)
        {
            // A call without a prior granted RequestReload is rejected with an exception, and the
            // clip is left unchanged.
            if(!Reloading)
            {
                throw new InvalidOperationException("Reload function was called but the internal state 'Reloading' is currently False. " +
                    "This should not be possible.");
            }

            _currentClipRemaining += amount;
            Reloading = false;
        }

        IEnumerator BurstFire(Transform fireTarget)
        {
            // With ShotsInBurst 3 and 2 rounds in a clip weapon, two shots are fired, the third
            // pass breaks out, and durability and CheckAmmo then run once. Each shot, the last
            // included, is followed by a RefireInBurst wait.
            for (int i = item.ShotsInBurst; i > 0; i--)
            {
                if(item.HasClip && _currentClipRemaining <= 0)
                {
                    break;
                }
                UseAmmo();
                GenerateProjectile(fireTarget.position + _owner.GetSpreadVariance(fireTarget.position));
                yield return new WaitForSeconds(item.RefireInBurst);
            }
            UseDurability();
            CheckAmmo();
        }
        
        /// <summary>
        /// Spawns the projectile visual at the fire point; the prefab must carry a Projectile
        /// component.
        /// </summary>
        private void GenerateProjectile(Vector3 TargetPosition)
        {
            GameObject temp = Instantiate(item.ProjectileVisual, FirePoint.position, FirePoint.rotation);
            Projectile proj = temp.GetComponent<Projectile>();

            // Note: This check assumes that the hit mask is consistent with whether or not
            //        ourselves is a part of the mask.
            if (!item.DamagesSelf)
            {
                Physics.IgnoreCollision(proj.Collider, _owner.Entity.hitbox.Collider);
            }

            if (item.ProjectileTrail != null)
            {
                // The trail is parented without keeping its world position, then snapped to the
                // projectile's position.
                GameObject trail = Instantiate(item.ProjectileTrail);
                proj.SetTrail(trail);
                trail.transform.SetParent(proj.transform, false);
                trail.transform.position = proj.transform.position;
            }

            proj.Launch(item, TargetPosition, transform, _owner);
            GenerateMuzzleFlash(TargetPosition);

            if (item.FireSFX != null && source != null)
            {
                source.PlayOneShot(item.FireSFX);
            }
        }

        private void GenerateMuzzleFlash(Vector3 TargetDirection)
        {
            if (item.MuzzleFlash != null)
            {
                // Aims the flash along the line from the fire point to the target position.
                Quaternion rotation = Quaternion.LookRotation(TargetDirection - FirePoint.position);
                Instantiate(item.MuzzleFlash, FirePoint.position, rotation);
            }
        }

        public bool IsReadyToFire()
        {
            return (_refireTracker < Time.time && !_suppressedFire);
        }

        public void ExecuteRanged()
        {
            StartCoroutine(ExecuteRangedInternal());
        }

        /// <summary>
        /// Fires at the end of the current frame using the target stored by FireWeapon.
        /// </summary>
        IEnumerator ExecuteRangedInternal()
        {
            yield return new WaitForEndOfFrame();
            RangedAttack();
        }

        /// <summary>
        /// Stopping all coroutines also cancels a pending ExecuteRanged shot and any running burst,
        /// which then skips its durability use and ammo check.
        /// </summary>
        public void ClearAttack()
        {
            StopMelee();
            StopAllCoroutines();
        }

        /// <summary>
        /// While the collider is on, OnTriggerEnter passes each contact to AssessMeleeHit.
        /// </summary>
        public void StartMelee()
        {
            if (meleeCollider != null)
            {
                meleeCollider.enabled = true;
            }
        }

        public void MeleeHit()
        {
            _meleeActive = true;

            for (int i = 0; i < _hitsForLater.Count; ++i)
            {
                DealMeleeDamage(_hitsForLater[i]);
            }

            _hitsForLater.Clear();
        }

        public void StopMelee()
        {
            _meleeActive = false;
            if (meleeCollider != null)
            {
                meleeCollider.enabled = false;
            }
            _hitColliders.Clear();
            _hitsForLater.Clear();
        }

        /// <summary>
        /// The temporary audio object is destroyed one second after the clip's length, so playback
        /// is not cut short.
        /// </summary>
        private void GenerateOneShotSound(AudioClip sound, Vector3 position)
        {
            GameObject temp = Instantiate(OneShotAudioPrefab.gameObject);
            temp.transform.position = position;
            AudioSource audioSource = temp.GetComponent<AudioSource>();
            if (audioSource != null)
            {
                audioSource.PlayOneShot(sound);
            }

            Destroy(temp, sound.length + 1);
        }

        void OnTriggerEnter(Collider other)
        {
            AssessMeleeHit(other);
        }

        /// <summary>
        /// Ignores repeat colliders, colliders without HitBoxModule, entity-less hitboxes, entities
        /// outside the owner's DamageMask, and the owner itself. Only accepted colliders are
        /// recorded, so a rejected one is checked again on its next contact.
        /// </summary>
        private void AssessMeleeHit(Collider other)
        {
            if (_hitColliders.Contains(other))
                return;

            HitBoxModule target = other.GetComponent<HitBoxModule>();

            if(target == null)
            {
                return;
            }
            
            if (target.Entity == null || !target.Entity.EvaluateMask(_owner.DamageMask) || target.Entity == _owner.Entity)
            {
                return;
            }

            _hitColliders.Add(other);

            if (_meleeActive)
            {
                DealMeleeDamage(target);
            }
            else
            {
                _hitsForLater.Add(target);
            }
        }

        private void DealMeleeDamage(HitBoxModule hitbox)
        {
            // The result of DealDamage chooses between hit and fizzle effects and sounds below;
            // poise damage is applied either way.
            bool direct = CombatEvalUtils.DealDamage(hitbox.Entity, item.DirectDamage, _damageData, transform);
            CombatEvalUtils.DealPoiseDamage(hitbox.Entity, item.PoiseDamage);

            // The effect and sound spawn at the point on the target's bounds nearest to the
            // weapon.
            Vector3 closestPoint = hitbox.GetComponent<Collider>().ClosestPointOnBounds(transform.position);

            if (direct && item.OnHitEffect != null)
            {
                CombatEvalUtils.GenerateHitEffect(item.OnHitEffect, closestPoint, Quaternion.identity);
            }
            else if (item.OnHitFizzleEffect != null)
            {
                CombatEvalUtils.GenerateHitEffect(item.OnHitFizzleEffect, closestPoint, Quaternion.identity);
            }

            ExecuteHearableEvent();

            // Knockback pushes along the owner's current facing, not along the stored melee
            // direction.
            Vector3 dir = _owner.transform.forward;
            ActionDebugger.LogTrace(_owner.Entity.behavior, this, "------------------PROCESSING MELEE HIT.");
            if(!hitbox.Entity.healthMod.IsDead())
            {
                //Knockback is only used if the hit actor is still alive(not dead and not ragdolled)
                //and if the hit actor has 0 poise left
                if(hitbox.Entity.poiseMod == null || hitbox.Entity.poiseMod.IsPoiseEmpty())
                {
                    ActionDebugger.LogTrace(_owner.Entity.behavior, this, "------------APPLYING MELEE KNOCKBACK.");
                    CombatEvalUtils.ApplyKnockBack(hitbox.Entity, dir, _damageData.weaponItem.KnockbackForce);
                }
            }
            else
            {
                //Since the hit actor has no AI brain handling the death,
                //we need to apply force to their ragdoll(if they have it)
                //So the death animation can react to the melee hit.
                if(hitbox.Entity.ragdollMod != null)
                {
                    hitbox.Entity.ragdollMod.ApplyForceToRagdoll(dir * _damageData.weaponItem.KnockbackForce);
                }
            }

            //Play the on hit SFX if the hit connection happened, otherwise play the fizzle SFX
            if (direct && _damageData.weaponItem.OnHitSFX != null)
            {
                //We expect an inspector assigned AudioSource component if we are using melee attacks.
                if(OneShotAudioPrefab != null)
                {
                    GenerateOneShotSound(_damageData.weaponItem.OnHitSFX, closestPoint);
                }
            }
            else if(_damageData.weaponItem.OnHitFizzleSFX != null && OneShotAudioPrefab != null)
            {
                GenerateOneShotSound(_damageData.weaponItem.OnHitFizzleSFX, closestPoint);
            }

            // Each damaged target costs one durability point, so hitting three targets in one
            // swing costs three.
            UseDurability();
        }
    }
}
