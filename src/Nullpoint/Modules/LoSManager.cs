#define LOG_RIG


using System;
using System.Collections.Generic;
using NullPoint.Utilities.Extensions;
using RENNOTIA.Core;
using RENNOTIA.Nullpoint.Actions;
using UnityEngine;
using Random = UnityEngine.Random;

namespace RENNOTIA.Nullpoint.Modules {
    /// <summary>
    /// This class handles the vision targeting for an entity. It identifies what game objects are within it's sensor
    /// and makes itself aware of them.
    /// 
    /// Vision for each entity is like 3 distinct parts. 
    /// - There's the peripheral vision trigger so that if anything detectable gets np and close into their peripheral,
    ///     it will be noticed.
    /// - There's a forward LoS, which is like a 3d trigger that extends in the direction the entity is facing, similar to a cone.
    ///     This is used for highly noticing things but only those that are infront of the entity. This has a raycast to ensure
    ///     there is nothing between that they could be hiding behind.
    /// - Last is the primary visual encapsulation area. This is a sphere around the entity that is always active, and can detect anything around
    ///     the entity. Anything within this are is considered a 'visible entity' and is available for targeting.
    /// 
    /// There are multiple variables that are used to control the above, such as the peripheral trigger settings, the forward trigger settings,
    /// as well as the large sphere collider radius.
    /// </summary>
    [RequireComponent(typeof(SphereCollider))]
    public class LoSManager : BaseModule<CompoundEntity> {
        protected static readonly Notify Log = NotifyManager.GetInstance(typeof(LoSManager));

        public Action<VisibleEntity> GainedSight;
        public Action<VisibleEntity> LostSight;

        [SerializeField]
        bool VisibleRadiusLoS;
        public Camera RadiusCamera = null;

        [SerializeField]
        bool VisibleForwardLoS;
        public Camera ForwardCamera = null;


        public LayerMask DetectionMask;

        public float LoS_Radius_Standard;
        public float LoS_Radius_Deployed;
        public float LoS_Radius_Interacting;

        public float LoS_Forward_FoV;
        public float LoS_Forward_Standard;
        public float LoS_Forward_Deployed;
        public float LoS_Forward_Interacting;

        [Tooltip("Similar to Layer, this is what types of VisibleEntity objects it will bother tracking."), EnumFlags]
        public Visibility visibilityMask;

        protected float _forwardLoS_Current;
        protected float _radiusLoS_Current;

        protected float _forwardLoS_Target;
        protected float _radiusLoS_Target;

        public float ForwardTransitionSpeed = 1.0f;
        public float RadiusTransitionSpeed = 1.0f;
        public float ForwardDeathTransition = 1.0f;
        public float RadiusDeathTransition = 1.0f;
        protected float _currentForwardTransSpeed = 1.0f;
        protected float _currentRadiusTransSpeed = 1.0f;

        protected float _timerRadius;
        protected float _timerForward;

        protected bool ShouldUpdateMaxVision = false;
        protected bool initialized = false;

        protected SphereCollider _maxVision;

        /// <summary>
        /// The list of Game Objects currently visible to this manager. Updated at Runtime, and public for ease of use.
        /// Updating this in design time does nothing.
        /// </summary>
        [Tooltip("The list of Game Objects currently visible to this manager. Updated at Runtime, and public for ease of use. Updating this in design time does nothing.")]
        public List<VisibleEntity> VisibleEntities = new List<VisibleEntity>();

        /// <summary>
        /// The list of Game Objects inside the trigger. Updated at Runtime, and public for ease of use.
        /// Updating this in design time does nothing.
        /// </summary>
        [Tooltip("The list of Game Objects inside the trigger. Updated at Runtime, and public for ease of use. Updating this in design time does nothing.")]
        public List<VisibleEntity> PossibleEntities = new List<VisibleEntity>();

        // This currently cannot use the ForwardLoS obj, so it creates a whole new large collider. This large collider is controlled via triggers by the Peripheral trigger.
        public void OptimizeCollisions()
        {
            if(Entity == null || Entity.controller == null || !_maxVision.enabled || !Entity.controller.enabled)
                return;
            Physics.IgnoreCollision(_maxVision, Entity.controller);
        }

        // used to enable and disable the cameras used to display the areas, mostly for debugging purposes
        public void SetDisplayLOS(bool radius, bool forward)
        {
            if (RadiusCamera != null)
            {
                RadiusCamera.farClipPlane = _radiusLoS_Current;
                RadiusCamera.transform.rotation = transform.rotation;
                _maxVision.center = RadiusCamera.transform.localPosition;
                RadiusCamera.GetComponent<LOS.LOSSourceCube>().enabled = radius;
            }

            if (ForwardCamera != null)
            {
                ForwardCamera.farClipPlane = _forwardLoS_Current;
                ForwardCamera.fieldOfView = LoS_Forward_FoV;
                ForwardCamera.transform.position = transform.position;
                ForwardCamera.transform.rotation = transform.rotation;

                ForwardCamera.GetComponent<LOS.LOSSource>().enabled = forward;
            }

            UpdateMaxVision();
        }

        protected override void Awake() {
            _maxVision = GetComponent<SphereCollider>();
            Entity = transform.parent.GetComponent<CompoundEntity>();
        }

        public virtual void Initialize() {
            initialized = true;
            if (Entity == null)
            {
                Log.Warning(this, "LoSManager could not find parental CompoundEntity.");
            }
            else
            {
                OptimizeCollisions();
            }

            _radiusLoS_Target = LoS_Radius_Standard;
            _radiusLoS_Current = LoS_Radius_Standard;

            _forwardLoS_Target = LoS_Forward_Standard;
            _forwardLoS_Current = LoS_Forward_Standard;

            SetDisplayLOS(VisibleRadiusLoS, VisibleForwardLoS);
        }

        protected virtual void Start() {
            if (!initialized) {
                Initialize();
            }
        }

        protected virtual void Update() {
            if (_radiusLoS_Current != _radiusLoS_Target) {
                _timerRadius += Time.deltaTime * _currentRadiusTransSpeed;
                _radiusLoS_Current = Mathf.Lerp(_radiusLoS_Current, _radiusLoS_Target, _timerRadius);
                if (VisibleRadiusLoS && RadiusCamera != null) {
                    RadiusCamera.farClipPlane = _radiusLoS_Current;
                }
                ShouldUpdateMaxVision = true;
            }

            if (_forwardLoS_Current != _forwardLoS_Target) {
                _timerForward += Time.deltaTime * _currentForwardTransSpeed;
                _forwardLoS_Current = Mathf.Lerp(_forwardLoS_Current, _forwardLoS_Target, _timerForward);
                if (VisibleForwardLoS && ForwardCamera != null) {
                    ForwardCamera.farClipPlane = _forwardLoS_Current;
                }
                ShouldUpdateMaxVision = true;
            }
            if (ShouldUpdateMaxVision) {
                UpdateMaxVision();
            }
        }

        protected virtual void LateUpdate() {
            // THIS IS THE MOST IMPORTANT FUNCTION IN THE CLASS
            ProcessEntities();
        }

        // sets the max vision based on a priority of radius LoS
        protected virtual void UpdateMaxVision() {
            if (_forwardLoS_Current > _radiusLoS_Current) {
                _maxVision.radius = _forwardLoS_Current;
            } else {
                _maxVision.radius = _radiusLoS_Current;
            }
        }

        // for convenience
        public virtual void SetToDeploy() {
            SetLoSTargeting(LoS_Forward_Deployed, LoS_Radius_Deployed, ForwardTransitionSpeed, RadiusTransitionSpeed);
        }
        public virtual void SetToStandard() {
            SetLoSTargeting(LoS_Forward_Standard, LoS_Radius_Standard, ForwardTransitionSpeed, RadiusTransitionSpeed);
        }
        public virtual void SetToInteract() {
            SetLoSTargeting(LoS_Forward_Interacting, LoS_Radius_Interacting, ForwardTransitionSpeed, RadiusTransitionSpeed);
        }
        public virtual void SetToDead() {
            SetLoSTargeting(0, 0, ForwardDeathTransition, RadiusDeathTransition);
        }
        public virtual void SetToBlind() {
            SetLoSTargeting(0, 0, 1000, 1000);
        }

        public virtual void SetLoSTargeting(LoSTriggerSettings settings) {
            // we need to do this because of its inherited methods from the parent class that have a shorthand 
            SetLoSTargeting(settings.LoS_Forward, settings.LoS_Radius, settings.ForwardTransitionSpeed, settings.RadiusTransitionSpeed);
        }
        public virtual void SetLoSTargeting(float forwardRadius, float radius, float forwardSpeed, float radiusSpeed) {
            _forwardLoS_Target = forwardRadius;
            _radiusLoS_Target = radius;
            _currentForwardTransSpeed = forwardSpeed;
            _currentRadiusTransSpeed = radiusSpeed;
            _timerRadius = 0;
            _timerForward = 0;
        }


        public bool CanSee(VisibleEntity entity) { return VisibleEntities.Contains(entity); }
        public bool CanSee(Visibility mask) {
            for (int i = 0; i < VisibleEntities.Count; i++) {
                if (VisibleEntities[i] != null) {
                    if (VisibleEntities[i].EvaluateMask(mask)) {

                        return true;
                    }
                }
            }
            return false;
        }

        // gets the closest entity within the given mask and angle
        public virtual T GetClosestWithinAngle<T>(Visibility mask, Vector3 position, float angle, float maxDistance) where T : VisibleEntity {
            float minDistance = maxDistance;
            T closest = null;
            for (int i = 0; i < VisibleEntities.Count; i++) {
                VisibleEntity ent = VisibleEntities[i];
                if (ent.EvaluateMask(mask)) {
                    T t = ent as T;
                    if (t == null) {
                        continue;
                    }
                    float distance = Vector3.Distance(position, t.Position.position);
                    if (distance <= minDistance && Entity.agent.WithinAngle(t.Position, angle)) {
                        minDistance = distance;
                        closest = t;
                    }
                }
            }
            return closest;
        }

        // gets the closest entity within the given mask
        public virtual T GetClosest<T>(Visibility mask, Vector3 position, float maxDistance) where T : VisibleEntity {
            float minDistance = maxDistance;
            T closest = null;
            for (int i = 0; i < VisibleEntities.Count; i++) {
                VisibleEntity ent = VisibleEntities[i];
                if (ent.EvaluateMask(mask)) {
                    T t = ent as T;
                    if (t == null) {
                        continue;
                    }
                    float distance = Vector3.Distance(position, t.transform.position);
                    if (distance <= minDistance) {
                        minDistance = distance;
                        closest = t;
                    }
                }
            }
            return closest;
        }


        /// <summary>
        /// Moves all objects seen to the past visible list if beyond the distance, and allows us to process them
        /// for anything we need to know, like if they're dead so that we know that should relinquish control.
        /// </summary>
        protected virtual void ProcessEntities() {
            VisibleEntity[] checkEntities = VisibleEntities.ToArray();
            for (int i = 0; i < checkEntities.Length; i++) {
                if (!IsEntityVisibleInternal(checkEntities[i])) {
                    VisibleEntities.Remove(checkEntities[i].RelinquishedByLOS(this));
                    OnLostSightOf(checkEntities[i]);
                }
            }

            for (int i = 0; i < PossibleEntities.Count; i++) {
                if (PossibleEntities[i] == null) {
                    PossibleEntities.RemoveAt(i);
                    i--;
                } else if (!VisibleEntities.Contains(PossibleEntities[i]) && IsEntityVisibleInternal(PossibleEntities[i])) {
                    VisibleEntities.Add(PossibleEntities[i].AcquiredByLOS(this));
                    OnGainedSightOf(PossibleEntities[i]);
                }
            }
        }

        // called when an entity is found
        protected virtual void OnGainedSightOf(VisibleEntity entity) {
            if (GainedSight != null)
                GainedSight.Invoke(entity);
        }
        // called when an entity is lost
        protected virtual void OnLostSightOf(VisibleEntity entity) {
            if (LostSight != null)
                LostSight.Invoke(entity);
        }


        /// <summary>
        /// checks whether an entity is visible by this manager, or not.
        /// </summary>
        /// <param name="visEntity"></param>
        /// <returns></returns>
        protected virtual bool IsEntityVisibleInternal(VisibleEntity visEntity) {
            Transform t = Entity.Position;
            bool isVisible = false;

            Vector3 dirToTarget = visEntity.Position.position - t.position;

            if (_radiusLoS_Current < _forwardLoS_Current) // If LoS radius < Forward radius, check forward LoS first.
            {
                float newDistance = Vector3.Distance(t.position, visEntity.Position.position);
                if (newDistance <= _radiusLoS_Current) //Check Radius.
                {
                    isVisible = true;
                }
                else //Check Forward.
                {
                    float angle = Vector3.Angle(t.forward, Vector3.Normalize(dirToTarget));
                    if (angle <= LoS_Forward_FoV / 2) {
                        isVisible = true;
                    }
                }
            } else // If LoS radius > Forward radius, it has to pass the radius first.
            {
                isVisible = true;
            }

            if (isVisible) {
                if (Physics.Raycast(t.position, dirToTarget, dirToTarget.magnitude, Layer.GetMask(Layer.LOSBlocker, Layer.Door))) {
#if LOG_RIG
                    if (ActionDebugger.IsTracked(Entity.behavior)) {
                        Debug.DrawLine(t.position, visEntity.Position.position, Color.white);
                    }
#endif
                    return false;
                }
#if LOG_RIG
                else {
                    if (ActionDebugger.IsTracked(Entity.behavior)) {
                        Debug.DrawLine(t.position, visEntity.Position.position, Color.blue);
                    }
                }
#endif
            }
            return isVisible;
        }

        // populates our used lists
        protected virtual void OnTriggerEnter(Collider hit) {
            if (DetectionMask.IsInLayerMask(hit.gameObject)) {
                VisibleEntity entity = hit.GetComponent<VisibleEntity>();
                if (entity == null) {
                    Log.Error(this, string.Format("No VisibilityEntity was found on GameObject '{0}' but yet it exists on an Entity layer.", hit.name), hit.gameObject);
                    return;
                }

                if (entity.EvaluateMask(visibilityMask) && !PossibleEntities.Contains(entity)) {
                    PossibleEntities.Add(entity);
                }
            }
        }
        // removes stuff as they exit our trigger
        private void OnTriggerExit(Collider hit) {
            if (DetectionMask.IsInLayerMask(hit.gameObject)) {
                VisibleEntity entity = hit.GetComponent<VisibleEntity>();
                if (entity == null) {
                    Log.Error(this, string.Format("No VisibilityEntity was found on GameObject '{0}' but yet it exists on an Entity layer.", hit.name), hit.gameObject);
                    return;
                }
                
                if (entity.EvaluateMask(visibilityMask) && VisibleEntities.Contains(entity)) {
                    VisibleEntities.Remove(entity.RelinquishedByLOS(this));
                    OnLostSightOf(entity);
                }
                PossibleEntities.Remove(entity);
            }
        }

        public virtual void ForceLoseSight(VisibleEntity entity) {
            ActionDebugger.LogTrace(Entity.behavior, this, "'{0}' forcing lose sight of '{1}'", Entity.RichTextName, entity.RichTextName);
            PossibleEntities.Remove(entity);
            VisibleEntities.Remove(entity);
            OnLostSightOf(entity);
        }

        public void OnDeath() {
            VisibleEntity[] checkEntities = VisibleEntities.ToArray();
            for (int i = 0; i < checkEntities.Length; i++) {
                ForceLoseSight(checkEntities[i].RelinquishedByLOS(this));
            }
            VisibleEntities.Clear();
            PossibleEntities.Clear();

            SetToDead();
        }
    }

}
