/*
 * Drives a spot light carried by a CompoundEntity. SetRange takes a 0 to 1 factor and blends
 * range, cone angle, intensity and local height and distance between min and max values;
 * LateUpdate reuses that factor to aim between MinLookTarget and MaxLookTarget. Damage knocks
 * MinLookTarget to a random offset and eases it back, ranged attacks shake it, weapon changes swap
 * maxAngle, and death switches to a FlickerSequence fade until Activate restores the light.
 */
using RENNOTIA.Core;
using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Combat;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Data;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Modules
{
	[RequireComponent(typeof(Light))]// require a light
	public class FlashLightModule : BaseModule<CompoundEntity>
    {
        protected static readonly Notify Log = NotifyManager.GetInstance(typeof(FlashLightModule));

        public Transform root;
        private Light spotLight;

        /// <summary>
        /// MinLookTarget's local position is what flinch and shake move; its world position is the
        /// aim point at factor 0, MaxLookTarget's at 1.
        /// </summary>
        public Transform MinLookTarget;
        public Transform MaxLookTarget;

        /// <summary>
        /// Each min/max pair maps factor 0 to min and 1 to max; with the defaults, 0.5 gives range
        /// 10, cone 85 degrees, intensity 2 and height 1.487, and the cone narrows as the factor
        /// rises.
        /// </summary>
        public float minRange = 5;
        public float maxRange = 15;
        public float minAngle = 100;
        public float maxAngle = 70;
        public float minHeight = 1.674f;
        public float maxHeight = 1.3f;
        public float minDistance = 0.66f;
        public float maxDistance = 0.66f;
        public float minIntensity = 1.5f;
        public float maxIntensity = 2.5f;

        [Header("Deactivation Variables")]
        public AnimationCurve FlickerSequence;
        /// <summary>
        /// When set, the light is reparented under this during deactivation, and the old parent and
        /// local position are saved for Activate.
        /// </summary>
        public Transform DeactiveParent;
        public MeshRenderer EmissiveBodyLight;
        public bool EnableDebugDeactiveToggle;
        /// <summary>
        /// Read when deactivation starts, not at startup, and written back by Activate.
        /// </summary>
        private Color InitialEmissiveColor;
        private Color CurrentEmissiveColor;
        private bool Deactivated;
        private float InitialDeactiveIntensity;
        private float deactiveInterpolator = 0;
        private Transform InitialParent;
        private Vector3 InitialPosition;

        private Vector3 MinLookTargetOriginal;
        private Vector3 LookTargetPrevious;
        private Vector3 FlinchTarget;
        //how fast it will send light back
        [Header("Damage Flinch Variables")]
        public float RecoilSpeed = 2.0f;
        //how fast it will return to its original position
        public float RecoilRecoverySpeed = 1.0f;
        //bounds of recoild
        public float RecoilMagnitude = 0.5f;
        //how long before it gets deactivated
        public float DeactivationTime = 1.0f;
        /// <summary>
        /// Shared by flinch and recovery; starting at 1 makes recovery hold the rest position
        /// before any damage, because Vector3.Lerp clamps past 1.
        /// </summary>
        private float flinchInterpolator = 1.0f;
        private bool Flinching;

        [Header("Firing Shake Variables")]
        public float ShakeMagnitude = 0.5f;
        public float ShakeTime = 0.3f;
        /// <summary>
        /// At 1 or more there is no shake; ShakeSpotLight resets it to 0.
        /// </summary>
        private float shakeInterpolator = 1.0f;

        private float currentInterpolation;
        private float maxAngleOriginal;

        protected override void Awake()
        {
            maxAngleOriginal = maxAngle;
			// The module expects its direct parent to hold the CompoundEntity whose events it
			// listens to.
			Entity = base.transform.parent.GetComponent<CompoundEntity>();// set entity, needed for any modules
			spotLight = GetComponent<Light>();
            // Only a spot light uses the cone angle this module sets, so anything else removes the
            // GameObject.
            if(spotLight == null || spotLight.type != LightType.Spot)
            {
                Destroy(this.gameObject);
            }
        }

        void Start()
        {
            // during start to allow for flash lights to be spawned(Moving object over time)
            if (MinLookTarget != null)
            {
                MinLookTargetOriginal = MinLookTarget.localPosition;
                LookTargetPrevious = MinLookTarget.localPosition;
                FlinchTarget = MinLookTarget.localPosition;
            }

            if (EmissiveBodyLight != null)
            {
                // Reading .material gives this renderer its own copy; storing it as sharedMaterial
                // makes later emission changes through sharedMaterial affect only this renderer.
                EmissiveBodyLight.sharedMaterial = EmissiveBodyLight.material;
            }
        }

        void OnEnable()
        {
            if(Entity.weaponMod != null)
            {
                Entity.weaponMod.EquipmentChanged += SetDeployedMaxAngle;
                // Applied at once so maxAngle matches a weapon already equipped at enable time.
                SetDeployedMaxAngle(Entity.weaponMod.Weapon);
                Entity.weaponMod.RangedAttack += ShakeSpotLight;
            }
            if(Entity.healthMod != null)
            {
                Entity.healthMod.DamagedEvent += FlinchSpotLight;
                Entity.healthMod.DeathEvent.AddListener(InitializeDeactivateSequence);
            }
        }

        void OnDisable()
        {
            if (Entity.weaponMod != null)
            {
                Entity.weaponMod.EquipmentChanged -= SetDeployedMaxAngle;
                Entity.weaponMod.RangedAttack -= ShakeSpotLight;
            }
            if (Entity.healthMod != null)
            {
                Entity.healthMod.DamagedEvent -= FlinchSpotLight;
                Entity.healthMod.DeathEvent.RemoveListener(InitializeDeactivateSequence);
            }
        }        

        private void SetDeployedMaxAngle(WeaponController newWeapon) {
            if(newWeapon != null) {
                // The new angle reaches the light only on the next SetRange call, the only place
                // spotAngle is set.
                maxAngle = newWeapon.Item.DeployedAttackAngle;
            } else {
                maxAngle = maxAngleOriginal;
            }
        }

        public void SetRange(float interpolator) {
            // Ignored while deactivated so the flicker sequence keeps control of intensity.
            if(!Deactivated)
            {
                currentInterpolation = interpolator;
                this.spotLight.range = Mathf.Lerp(this.minRange, this.maxRange, interpolator);
                this.spotLight.spotAngle = Mathf.Lerp(this.minAngle, this.maxAngle, interpolator);
                this.spotLight.intensity = Mathf.Lerp(this.minIntensity, this.maxIntensity, interpolator);
                Vector3 newPos = spotLight.transform.localPosition;
                // Mathf.Lerp clamps the factor, so values outside 0 to 1 act as 0 or 1.
                newPos.y = Mathf.Lerp(minHeight, maxHeight, interpolator);
                newPos.z = Mathf.Lerp(minDistance, maxDistance, interpolator);
                spotLight.transform.localPosition = newPos;
            }
        }

        public void FlinchSpotLight(DamageData data)
        {
            // Bleed-out damage does not flinch. The flinch starts from the current position, which
            // may be mid-shake or mid-recovery, and adds up to ±RecoilMagnitude on each axis.
            if (!data.fromBleedOut && MinLookTarget != null)
            {
                flinchInterpolator = 0;
                Flinching = true;
                LookTargetPrevious = MinLookTarget.localPosition;
                Vector3 offset;
                offset.x = Random.Range(RecoilMagnitude * -1, RecoilMagnitude);
                offset.y = Random.Range(RecoilMagnitude * -1, RecoilMagnitude);
                offset.z = Random.Range(RecoilMagnitude * -1, RecoilMagnitude);
                FlinchTarget = LookTargetPrevious + offset;
            }
        }

        public void ShakeSpotLight()
        {
            shakeInterpolator = 0;
        }

        public void LerpMinLookTarget()
        {
            // Flinch advances at RecoilSpeed per second, so 2 reaches FlinchTarget in 0.5 s;
            // recovery then eases back at RecoilRecoverySpeed, 1 s by default, and keeps counting
            // past 1 where the clamped lerp holds the rest position.
            if (Flinching)
            {
                flinchInterpolator += Time.deltaTime * RecoilSpeed;
                MinLookTarget.localPosition = Vector3.Lerp(LookTargetPrevious, FlinchTarget, flinchInterpolator);
                if(flinchInterpolator >= 1.0f)
                {
                    Flinching = false;
                    flinchInterpolator = 0;
                }
            }
            else if (!Flinching)
            {
                flinchInterpolator += Time.deltaTime * RecoilRecoverySpeed;
                MinLookTarget.localPosition = Vector3.Lerp(FlinchTarget, MinLookTargetOriginal, flinchInterpolator);
            }
        }

        public void ApplyShake()
        {
            // Runs after LerpMinLookTarget, so while active it replaces that position with the
            // rest position plus noise shrinking linearly to 0 over ShakeTime: with 0.3 s and
            // magnitude 0.5, offsets at 0.15 s stay within ±0.25.
            if(shakeInterpolator < 1.0f)
            {
                shakeInterpolator += Time.deltaTime / ShakeTime;
                float magnitude = Mathf.Lerp(ShakeMagnitude, 0, shakeInterpolator);
                Vector3 offset;
                offset.x = Random.Range(magnitude * -1, magnitude);
                offset.y = Random.Range(magnitude * -1, magnitude);
                offset.z = Random.Range(magnitude * -1, magnitude);
                MinLookTarget.localPosition = MinLookTargetOriginal + offset;
            }
        }

        /// <summary>
        /// Undoes InitializeDeactivateSequence; intensity is not restored here but by the next
        /// SetRange.
        /// </summary>
        public void Activate() {
            Deactivated = false;
            if(InitialParent != null)
            {
                this.transform.SetParent(InitialParent);
                this.transform.localPosition = InitialPosition;
            }

            if (EmissiveBodyLight != null)
            {
                CurrentEmissiveColor = InitialEmissiveColor;
                EmissiveBodyLight.sharedMaterial.SetColor("_EmissionColor", CurrentEmissiveColor);
            }
        }

        public void InitializeDeactivateSequence()
        {
            // Current intensity becomes the base that FlickerSequence scales, and progress
            // restarts at 0.
            Deactivated = true;
            InitialDeactiveIntensity = spotLight.intensity;
            deactiveInterpolator = 0;
            if (EmissiveBodyLight != null)
            {
                InitialEmissiveColor = EmissiveBodyLight.sharedMaterial.GetColor("_EmissionColor");
                CurrentEmissiveColor = InitialEmissiveColor;
            }
            if (DeactiveParent != null)
            {
                InitialParent = this.transform.parent;
                InitialPosition = this.transform.localPosition;
                // SetParent keeps the world position, so the light stays put while now following
                // DeactiveParent; the old local position is kept for Activate.
                this.transform.SetParent(DeactiveParent);
            }
        }

        public void UpdateDeactivationSequence()
        {
            // Progress gains 1/DeactivationTime per second, so the default 1 finishes in 1 s;
            // afterwards the last intensity and color stay as set.
            if(deactiveInterpolator < 1.0f)
            {
                deactiveInterpolator += Time.deltaTime / DeactivationTime;
                spotLight.intensity = FlickerSequence.Evaluate(deactiveInterpolator) * InitialDeactiveIntensity;
                float emissionLighting = FlickerSequence.Evaluate(deactiveInterpolator);
                CurrentEmissiveColor = Color.Lerp(Color.black, InitialEmissiveColor, emissionLighting);
                if (EmissiveBodyLight != null)
                {
                    EmissiveBodyLight.sharedMaterial.SetColor("_EmissionColor", CurrentEmissiveColor);
                }
            }
        }

        void LateUpdate()
        {
            if(EnableDebugDeactiveToggle && Input.GetKeyDown(KeyCode.Space)) {
                if(!Deactivated)
                {
                    InitializeDeactivateSequence();
                }
                else
                {
                    Activate();
                }
            }

            if (!Deactivated)
            {
                if (this.MinLookTarget != null)
                {
                    this.LerpMinLookTarget();
                    this.ApplyShake();
                }
                // Factor 0 aims at MinLookTarget, 1 at MaxLookTarget, 0.5 at their world-space
                // midpoint.
                if (this.MinLookTarget != null && this.MaxLookTarget != null)
                {
                    this.transform.LookAt(Vector3.Lerp(MinLookTarget.position, MaxLookTarget.position, currentInterpolation));
                }
                else
                {
                    this.transform.forward = this.root.forward;
                }
            }
            else
            {
                // No aiming happens while deactivated, so the light keeps its last direction
                // relative to its parent.
                UpdateDeactivationSequence();
            }
        }
    }
}
