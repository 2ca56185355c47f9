/*
 * Drives the weapon held by a compound entity. It parents a WeaponController to a mount point and
 * answers range, angle and line-of-sight questions about a target. It also fires, reloads, and
 * relays weapon changes to listeners through its delegate fields. Equipping subscribes this module
 * to the controller's durability and ammo events, and unequipping removes those subscriptions.
 * Start equips whatever Weapon holds and then caches sibling modules, which SimpleAttack and the
 * animation-event handlers use. A reload runs as a coroutine that updates Progress each frame,
 * aborts if the equipped weapon changes, and takes ammo from the inventory module only when it
 * finishes.
 */
using RENNOTIA.Core;
using RENNOTIA.Nullpoint.Combat;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Data;
using RENNOTIA.Nullpoint.Entities;
using RENNOTIA.Nullpoint.Inventory;
using RENNOTIA.Nullpoint.Items;
using System;
using System.Collections;
using UnityEngine;
using RENNOTIA.Nullpoint.Actions;


namespace RENNOTIA.Nullpoint.Modules
{
    /// <summary>
    /// Module for controlling an entity's weapon component, specifically its ability to acquire sights on a target and fire its weapon
    /// at that target. Weapon ranges and firing acts are abstracted away.
    /// </summary>
    [RequireComponent(typeof(CompoundEntity))]
    public class WeaponModule : BaseModule<CompoundEntity> 
    {
        protected static readonly Notify Log = NotifyManager.GetInstance(typeof(WeaponModule));
        
        /// <summary>
        /// NYI - Whether a weapon should reload when it runs out of ammo  (Even if the inventory doesn't contain any.)
        /// </summary>
        bool _infiniteAmmo = false;
        public bool InfiniteAmmo
        {
            get { return _infiniteAmmo; }
            set { /*NYI*/ }
        }

        /// <summary>
        /// Percentage of reload that is complete, as a float between 0.0f and 1.0f.
        /// </summary>
        public float Progress { get; private set; }
        
        /// <summary>
        /// Casts from the weapon's fire point toward the given point, stopping at exactly the
        /// distance to it, against the Default, WallRendered and Door layers. It returns true only
        /// when nothing on those layers is hit, and false when no weapon is equipped. Because the
        /// ray ends at the point, a collider lying beyond the target does not block it.
        /// </summary>
        public bool DoLineOfSightRaycast(Vector3 AttackTarget)
        {
            if (Weapon == null)
            {
                return false;
            }

            Vector3 diff = AttackTarget - Weapon.FirePoint.position;
            Ray ray = new Ray(Weapon.FirePoint.position, diff);
            RaycastHit hit;
            if (!Physics.Raycast(ray, out hit, diff.magnitude, Layer.GetMask(Layer.Default, Layer.WallRendered, Layer.Door)))
            {
                if (ActionDebugger.IsTracked(Entity.behavior))
                {
                    // The debug ray's length is the weapon's MaxRange, not the distance to the
                    // target, so it can overshoot the point. Green means clear sight and is drawn
                    // only for entities tracked by the action debugger.
                    Debug.DrawRay(Weapon.FirePoint.position, diff.normalized * Weapon.Item.MaxRange, Color.green, 1);
                }
                return true;
            }
            Debug.DrawRay(Weapon.FirePoint.position, diff.normalized * Weapon.Item.MaxRange, Color.grey, 1);
            return false;
        }

        /// <summary>
        /// The transform that a weapon is parented to when equipped.
        /// </summary>
        [Tooltip("The transform that a weapon is parented to when equipped.")]
        public Transform _weaponMountPoint;

        /// <summary>
        /// Support Extension: A single weapon controller should only make use of one mount point. 
        /// Alternate Mount Points should be considered when more than one weapon mount is needed.
        /// </summary>
        public Transform[] extraWeaponMountPoints;
        
        [Tooltip("Only objects with visibility layers contained within this mask will receive damage from this weapon.")]
        [EnumFlags]
        public Visibility DamageMask;

        /// <summary>
        /// Used for raycasts to determine whether or not anything stands between this Entity and its current target.
        /// </summary>
        [Tooltip("Used for raycasts to determine whether or not anything stands between this Entity and its current target.")]
        public LayerMask layerMask;
        
        /// <summary>
        /// The currently equipped controller; null means unarmed. Almost every method here returns
        /// early, false or null when it is null. A controller assigned in the inspector is mounted
        /// by Start.
        /// </summary>
        public WeaponController Weapon;

        /// <summary>
        /// Raised with the new controller on equip and with null on unequip.
        /// </summary>
        public Action<WeaponController> EquipmentChanged;
        /// <summary>
        /// Forwarded from the controller's AmmoChanged, and also raised at the end of a reload with
        /// the resulting ammo count.
        /// </summary>
        public Action<int> AmmoUpdated;
        public Action<int> DurabilityUpdated;
        /// <summary>
        /// ReloadComplete fires even when the inventory supplied no rounds. ReloadFailed fires when
        /// the weapon is removed or replaced during the reload wait.
        /// </summary>
        public Action ReloadComplete;
        public Action ReloadFailed;
        public Action AttackComplete;
        public Action RangedAttack;
        /// <summary>
        /// MeleeAttack is raised by both the start-melee and melee-hit animation events, so one
        /// swing can raise it twice.
        /// </summary>
        public Action MeleeAttack;
      


        /// <summary>
        /// Used for both equipping and unequipping; it does nothing if any link from weapon to
        /// sound listener is missing.
        /// </summary>
        private void TriggerEquipSFX()
        {
            if ((Weapon != null) &&
                (Weapon.Item != null) &&
                (Weapon.Item.EquipSFX != null) &&
                (Entity.soundListener != null))
            {
                Entity.soundListener.PlaySound(Weapon.Item.EquipSFX);
            }
        }

        /// <summary>
        /// Plays through the global GUI audio manager, yet still requires the entity to have a
        /// sound listener.
        /// </summary>
        private void TriggerBrokenSFX()
        {
            if ((Weapon != null) &&
                (Weapon.Item != null) &&
                (Weapon.Item.BreakSFX != null) &&
                (Entity.soundListener != null))
            {
                GUIAudioManager.current.PlaySound(Weapon.Item.BreakSFX);
            }
        }
        
        /// <summary>
        /// Filled in Start; SimpleAttack tests the animation and worry modules before using them.
        /// </summary>
        private AnimationModule _animMod;
        private WorryModule _worryMod;
        private InventoryModule inventory;
        private StatsModule stats;

        // Use this for initialization
        public void Start()
        {
            // EquipWeapon reads Entity directly rather than these cached fields, so it can run
            // before they are assigned.
            EquipWeapon(Weapon);

            _animMod = Entity.animationMod;
            _worryMod = Entity.worryMod;
            inventory = Entity.inventory;
            stats = Entity.stats;
        }

        void Update()
        {
            // A melee weapon re-orients for facing only while the agent is not moving; otherwise
            // only AnimEvent_UpdateForAngle calls UpdateForAngle.
            if (Entity.agent.MoveState != MovableAgent.MoveStateType.Moving && Weapon != null && Weapon.IsMelee)
            {
                Weapon.UpdateForAngle();
            }
        }
        
        /// <summary>
        /// The engagement, max and ideal range checks all measure straight-line distance from
        /// Entity.Position and return false for a null weapon or target. Only the max-range check
        /// also enforces MinRange. For example, with MinRange 2 and MaxRange 10, a target at 1.5
        /// fails the max-range check.
        /// </summary>
        public bool IsTargetWithinEngagementRange(Transform target)
        {
            if (Weapon == null || target == null)
            {
                return false;
            }
            // Are we within weapon optimum firing distance?
            float distance = GetDistanceToTarget(target);
            return distance <= Weapon.Item.EngagementRange;
        }

        public bool IsTargetWithinMaxRange(Transform target)
        {
            if (Weapon == null || target == null)
            {
                return false;
            }
            // Are we within weapon maximum range?
            float distance = GetDistanceToTarget(target);
            return distance <= Weapon.Item.MaxRange && distance >= Weapon.Item.MinRange;
        }

        public bool IsTargetWithinIdealRange(Transform target)
        {
            if (Weapon == null || target == null)
            {
                return false;
            }
            // Are we within weapon ideal range?
            float distance = GetDistanceToTarget(target);
            return distance <= Weapon.Item.IdealRange;
        }

        public bool IsTargetWithinAngle(Transform target, bool deployed)
        {
            if (Weapon == null || target == null)
            {
                return false;
            }
            // The caller decides deployment: DeployedAttackAngle is used when deployed is true,
            // otherwise AttackAngle.
            return Entity.agent.WithinAngle(target, deployed? 
                                                        Weapon.Item.DeployedAttackAngle: 
                                                        Weapon.Item.AttackAngle );
        }
        
        public void ClearAttack()
        {
            if (Weapon != null)
            {
                Weapon.ClearAttack();
            }
        }

        /// <summary>
        /// Needs both a controller and a mount point. A null controller is ignored silently, while
        /// a missing mount point only logs a warning and leaves Weapon unchanged.
        /// </summary>
        public void EquipWeapon(WeaponController newWeapon, bool playSound = true)
        {
            if (newWeapon != null && _weaponMountPoint != null)
            {
                Weapon = newWeapon;
                // Parenting without keeping world position, then zeroing the local pose, snaps the
                // weapon exactly onto the mount wherever it was before.
                Weapon.transform.SetParent(_weaponMountPoint, false);
                Weapon.transform.localPosition = Vector3.zero;
                Weapon.transform.localRotation = Quaternion.identity;
                // Pairs with EmployPhysics in UnequipWeapon.
                Weapon.UnemployPhysics();
                Weapon.SetOwner(this);

                Weapon.DurabilityChanged += this.OnWeaponDurabilityModified;
                Weapon.AmmoChanged += this.OnWeaponAmmoModified;
                if (EquipmentChanged != null)
                {
                    EquipmentChanged(Weapon);
                }

                // If the item returns a reload action on equip, it replaces the entity's current
                // command action through Override.
                ReloadAction reloadAction = Weapon.Item.OnEquip(Entity);
                if (reloadAction != null)
                {
                    Entity.behavior.CurrentCommandAction.Override(reloadAction);
                }
                
                if (playSound)
                {
                    TriggerEquipSFX();
                }
            }
            else if (newWeapon != null && _weaponMountPoint == null )
            {
                Log.Warning(this, "Failed to equip weapon on "+name+", No legal mount point defined.");
            }
        }

        public void UnequipWeapon(bool playSound = true)
        {
            if (Weapon != null)
            {
                if (playSound)
                {
                    TriggerEquipSFX();
                }
                
                // The weapon is unparented with its world pose kept, so it stays where it was
                // held.
                Weapon.transform.SetParent(null, true);
                
                Weapon.EmployPhysics();
                Weapon.SetOwner(null);

                // Unsubscribing must happen while Weapon still references this controller, because
                // it is cleared straight afterward.
                Weapon.DurabilityChanged -= this.OnWeaponDurabilityModified;
                Weapon.AmmoChanged -= this.OnWeaponAmmoModified;
                Weapon = null;

                if (EquipmentChanged != null)
                {
                    EquipmentChanged(null);
                }
            }
        }

        /// <summary>
        /// Handler for the controller's DurabilityChanged event. The break sound plays on every
        /// durability change while the weapon reports itself broken, and then the current
        /// durability is forwarded.
        /// </summary>
        public void OnWeaponDurabilityModified()
        {
            if (Weapon.IsBroken())
            {
                TriggerBrokenSFX();
            }
            if (DurabilityUpdated != null) {
                DurabilityUpdated(Weapon.Durability);
            }
        }

        public void OnWeaponAmmoModified()
        {
            if (AmmoUpdated != null && Weapon!=null)
            {
                AmmoUpdated(Weapon.Ammo);
            }
        }

        /// <summary>
        /// Acts only when a weapon is equipped and ready. For projectile and melee types, a weapon
        /// needing a reload only logs whether ammo exists and does not start a reload here.
        /// Otherwise it fires and sets the animator's Fire trigger. Worry is raised to its maximum
        /// on every ready attempt, including the reload branch and other weapon types.
        /// </summary>
        public void SimpleAttack(Transform AttackTarget)
        {
            if (Weapon != null && Weapon.IsReadyToFire())
            {
                switch(Weapon.Item.WeaponType) {
                    case WeaponItem.EnumWeaponType.Projectile:
                    case WeaponItem.EnumWeaponType.Melee:               
                        if (Weapon.NeedsReload() ){
                            ActionDebugger.LogTrace(Entity.behavior, this, "'{0}' needs to reload!", RichTextName);
                            if (Weapon.CheckAmmo())
                            {
                                ActionDebugger.LogTrace(Entity.behavior, this, "'{0}' will reload.", RichTextName);
                            }
                            else
                            {
                                ActionDebugger.LogTrace(Entity.behavior, this, "'{0}' has no ammo!.", RichTextName);
                            }
                        } else
                        {
                            Weapon.FireWeapon(AttackTarget);   
                                                     
                            if (_animMod)
                            {
                                _animMod.AgentAnimator.SetTrigger("Fire");
                            }
                        }
                        break;
                }// case
                if (_worryMod)
                {
                    _worryMod.AddWorry(_worryMod.MaxWorry);
                }
            }
        }   

        /// <summary>
        /// Returns an offset to add to the aim point. The sideways axis is the aim direction
        /// crossed with world up, which is horizontal and perpendicular to the shot. The offset
        /// moves along that axis and world up by the same signed amount.
        /// </summary>
        public Vector3 GetSpreadVariance(Vector3 AttackTarget)
        {
            Vector3 aimingVector = AttackTarget - _weaponMountPoint.position;
            Vector3 spreadUnitVector = Vector3.Cross(aimingVector, Vector3.up).normalized;
            float spreadWidth = (Vector3.Distance(AttackTarget, _weaponMountPoint.position));
            float spreadDistance = 0;

            // Apply modifier bonus for weapon accuracy given its deployment state
            float baseSpread = Entity.agent.IsDeployed ? Weapon.Item.BaseDeploySpread : Weapon.Item.BaseSpread;

            if (stats == null)
            {
                // Without a stats module only the base spread is used; the clamp raises negative
                // spread to zero.
                spreadDistance = Mathf.Clamp(baseSpread, 0, float.MaxValue);
            } else
            {
                float deployMod = Entity.agent.IsDeployed ? stats.DeployMod : 1.0f;
                spreadDistance = Mathf.Clamp(baseSpread * stats.AccuracyMod * deployMod, 0, float.MaxValue);
            }

            // Spread grows linearly with distance, reaching its full value at MaxRange.
            spreadDistance *= spreadWidth / Weapon.Item.MaxRange;

            spreadDistance *= UnityEngine.Random.Range(-1.0f, 1.0f);

            if (ActionDebugger.IsTracked(Entity.behavior))
            {
                Debug.DrawRay(_weaponMountPoint.position, aimingVector, Color.blue, 15);
                Debug.DrawRay(AttackTarget, spreadUnitVector, Color.red, 15);
                Debug.DrawRay(AttackTarget, Vector3.up, Color.green, 15);
                Debug.DrawLine(_weaponMountPoint.position, AttackTarget, Color.cyan, 15);
            }

            // When aiming straight up or down, the cross product is zero, so the offset is purely
            // vertical.
            return (Vector3.up + spreadUnitVector) * spreadDistance;
        }

        //Utility Functions
        public float GetDistanceToTarget(Transform target)
        {
            if (target == null)
            {
                // MaxValue makes distance comparisons fail rather than throw on a null target.
                return float.MaxValue;
            }
            return Vector3.Distance(Entity.Position.position, target.position);
        }

        public bool IsInIdealRange(Transform target)
        {
            if (target != null && Weapon != null)
            {
                return GetDistanceToTarget(target) <= Weapon.Item.IdealRange;
            }
            return false;
        }

        public bool IsInMaxRange(Transform target)
        {
            return IsInMaxRange(target, GetDistanceToTarget(target));
        }

        /// <summary>
        /// Takes a precomputed distance so callers can reuse one. With no target or no weapon it
        /// returns true, unlike the IsTargetWithin checks, and it ignores MinRange.
        /// </summary>
        public bool IsInMaxRange(Transform target, float dist)
        {
            if (target != null && Entity.weaponMod.Weapon != null)
            {
                return dist <= Weapon.Item.MaxRange;
            }
            return true;
        }

        public Transform GetIdealTargetTransform(DestructableEntity entity)
        {
            if (Weapon == null) {
                return null;
            }

            // Melee aims at the entity's Position transform, everything else at its
            // TargetingPosition.
            return Weapon.IsMelee ? entity.Position : entity.TargetingPosition;
        }

        public bool IsOutsideMinRange(Transform Target)
        {
            // Measured from this module's own transform rather than Entity.Position; Target and
            // Weapon must be non-null.
            return Vector3.Distance(transform.position, Target.position) >= Weapon.Item.MinRange;
        }


        public void CancelReload()
        {
            if (Weapon != null)
            {
                Weapon.CancelReloadRequest();
            }
            // Ends a running ReloadRoutine without raising ReloadFailed or ReloadComplete, and
            // also stops every other coroutine started on this component.
            StopAllCoroutines();
        }

        /// <summary>
        /// Waits ClipReloadTime seconds of frame time while setting Progress. For example, a
        /// 2-second reload with 0.5-second frames reads 0.25, 0.5, 0.75 and 1. If the weapon is
        /// removed or replaced on any frame or at the end, it cancels the controller's request and
        /// raises ReloadFailed.
        /// </summary>
        IEnumerator ReloadRoutine(InventorySlot slot)
        {
            float t = 0;
            WeaponController wc = Weapon;  // This allows us to catch the scenario where our weapon has changed!

            // A ClipReloadTime of zero or less skips the wait entirely.
            while (t < wc.Item.ClipReloadTime)
            {
                if (Weapon == null || Weapon != wc)
                {
                    wc.CancelReloadRequest();
                    if (ReloadFailed != null)
                    {
                        ReloadFailed.Invoke();
                    }
                    yield break;
                }
                t += Time.deltaTime;
                Progress = t / wc.Item.ClipReloadTime;
                yield return null;
            }

            if (Weapon == null || Weapon != wc)
            {
                wc.CancelReloadRequest();
                if (ReloadFailed != null)
                {
                    ReloadFailed.Invoke();
                }
                yield break;
            }

            int amount = 0;

            // A null slot draws the ammo item from the whole inventory; otherwise only the given
            // slot is used. The request is the number of missing rounds: ClipSize 30 with 12
            // loaded asks for 18, and the amount Deplete returns is what gets loaded.
            if (slot == null)
            {
                amount = inventory.Deplete(wc.Item.Ammo, wc.Item.ClipSize - wc.Ammo);
            } 
            else
            {                
                amount = inventory.Deplete(slot, wc.Item.ClipSize - wc.Ammo);
            }
            // Obtaining zero rounds still completes the reload, and the listeners receive the
            // unchanged count.
            if (amount > 0)
            {
                wc.Reload(amount);
            }

            if (ReloadComplete != null)
            {
                ReloadComplete.Invoke();
            }
            if (AmmoUpdated != null)
            {
                AmmoUpdated.Invoke(wc.Ammo);
            }
        }

        /// <summary>
        /// A null slot falls back to the inventory-wide overload. A slot whose item is not the
        /// weapon's ammo item is rejected. Progress resets before the checks. True only means the
        /// coroutine started; the outcome arrives through ReloadComplete or ReloadFailed.
        /// </summary>
        public bool Reload(InventorySlot slot)
        {
            if (slot == null) {
                return Reload();
            }
            
            Progress = 0;

            if (Weapon == null || Weapon.Item.Ammo == null)
            {
                return false;
            }

            if (slot.Item != Weapon.Item.Ammo)
            {
                return false;
            }
            StartCoroutine(ReloadRoutine(slot));
            return true;
        }

        bool Reload()
        {
            Progress = 0;

            if (Weapon == null || Weapon.Item.Ammo == null)
            {
                return false;
            }

            // Requires only that the inventory holds the ammo item at all; how many rounds are
            // loaded is settled when the coroutine finishes.
            if (!inventory.Contains(Weapon.Item.Ammo)) {
                return false;
            }
            StartCoroutine(ReloadRoutine(null));
            return true;
        }

        //Animation Events
        void AnimEvent_UpdateForAngle(AnimationEvent eventInfo)
        {
            if (Weapon != null)
            {
                // Every animation-event handler below runs only with a weapon equipped. When the
                // event's string parameter names an animator layer, the handler runs only if that
                // layer is active; an empty parameter always passes.
                if (string.IsNullOrEmpty(eventInfo.stringParameter) || _animMod.IsLayerActive(eventInfo.stringParameter)) {
                    Weapon.UpdateForAngle();
                }                
            }
        }
        void AnimEvent_StartMelee(AnimationEvent eventInfo)
        {
            if (Weapon != null)
            {
                if (string.IsNullOrEmpty(eventInfo.stringParameter) || _animMod.IsLayerActive(eventInfo.stringParameter)) {
                    // Listeners hear of the swing before the controller starts it.
                    if (MeleeAttack != null)
                    {
                        MeleeAttack();
                    }

                    Weapon.StartMelee();
                }                
            }
        }
        void AnimEvent_MeleeHit(AnimationEvent eventInfo)
        {
            if (Weapon != null)
            {
                if (string.IsNullOrEmpty(eventInfo.stringParameter) || _animMod.IsLayerActive(eventInfo.stringParameter)) {
                    if (MeleeAttack != null)
                    {
                        MeleeAttack();
                    }

                    Weapon.MeleeHit();
                }                
            }
        }
        void AnimEvent_StopMelee(AnimationEvent eventInfo)
        {
            if (Weapon != null)
            {
                if (string.IsNullOrEmpty(eventInfo.stringParameter) || _animMod.IsLayerActive(eventInfo.stringParameter)) {
                    Weapon.StopMelee();
                }
            }
        }
        void AnimEvent_ExecuteRanged(AnimationEvent eventInfo)
        {
            if (Weapon != null)
            {
                if (string.IsNullOrEmpty(eventInfo.stringParameter) || _animMod.IsLayerActive(eventInfo.stringParameter)) {
                    // RangedAttack is raised before the controller executes the shot.
                    if (RangedAttack != null)
                    {
                        RangedAttack();
                    }

                    Weapon.ExecuteRanged();
                }                
            }
        }
        
        void OnDrawGizmos()
        {
            if (Weapon == null)
            {
                return;
            }

            // Adding to red gives (1, 0.5, 0) for the max-range sphere; the engagement sphere's
            // colour is (0.5, 1, 0).
            Gizmos.color = Color.red + new Color(0, 0.5f, 0, 0);
            
            Gizmos.DrawWireSphere(Entity.agent.GetFeetPosition(), Weapon.Item.MaxRange);

            Gizmos.color = Color.green + new Color(0.5f, 0, 0, 0);

            Gizmos.DrawWireSphere(Entity.agent.GetFeetPosition(), Weapon.Item.EngagementRange);


            Vector3 feet = Entity.agent.GetFeetPosition();
            Gizmos.color = Color.red;

            // Deployment comes from the agent's MoveState here, whereas IsTargetWithinAngle takes
            // it from its caller.
            float angle = Entity.agent.MoveState == MovableAgent.MoveStateType.Deployed ?
                                                    Weapon.Item.DeployedAttackAngle :
                                                    Weapon.Item.AttackAngle;

            // Each ray is offset by half the angle about world up from the module's forward; an
            // angle of 90 draws rays at +45 and -45 degrees.
            Quaternion rotLeft = Quaternion.AngleAxis(angle / 2, Vector3.up);
            Quaternion rotRight = Quaternion.AngleAxis(-angle / 2, Vector3.up);

            Gizmos.DrawRay(feet, rotLeft * transform.forward * Weapon.Item.MaxRange);
            Gizmos.DrawRay(feet, rotRight * transform.forward * Weapon.Item.MaxRange);

        }
    }
}
