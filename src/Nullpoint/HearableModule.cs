/*
 * Publishes noises from an entity to the global HearingManager and holds a bitmask layer that
 * listeners test with EvaluateMask. Animation events drive most noise. AnimEvent_MakeMovementNoise
 * filters by the animation module's primary movement clips, then AnimEvent_MakeNoise sends a noise
 * at the entity's position, using the event's float parameter as intensity. Every MakeNoise
 * overload ends in the HearableEvent version, which forwards to HearingManager.instance.
 */
using RENNOTIA.Core;
using RENNOTIA.Nullpoint.Hearing;
using UnityEngine;

namespace RENNOTIA.Nullpoint
{
    [System.Serializable]
    public class HearableMovementData
    {
        public AnimationClip clip;
        public float intensity;
    }

    public class HearableModule : MonoBehaviour
    {
        private CompoundEntity _compoundEntity;
        private Modules.AnimationModule _animMod;
        private static readonly Notify Log = NotifyManager.GetInstance<HearableModule>();
        /// <summary>
        /// No bits set, so EvaluateMask matches no mask against this value.
        /// </summary>
        public static Hearable Silent { get { return (Hearable)0; } }

        public Hearable HearableLayer
        {
            get
            {
                return hearableLayer;
            }
        }

        /// <summary>
        /// Defaults to Silent, so the entity matches no mask until a layer is set in the Inspector
        /// or through ChangeLayer.
        /// </summary>
        [SerializeField] private Hearable hearableLayer = Silent;

        public void Awake()
        {
            // Both caches stay null on objects without a CompoundEntity. The animation-event
            // methods then fall back to this transform and treat every clip as one that makes
            // noise.
            _compoundEntity = gameObject.GetComponent<CompoundEntity>();
            if(_compoundEntity != null)
            {
                _animMod = _compoundEntity.animationMod;
            }
        }

        public virtual void ChangeLayer(Hearable layer)
        {
            hearableLayer = layer;
        }

        /// <summary>
        /// True when any bit is shared: layer 0b0101 against mask 0b0100 gives 0b0100, so true;
        /// against mask 0b0010 it gives 0, so false.
        /// </summary>
        public bool EvaluateMask(Hearable mask)
        {
            return (mask & hearableLayer) != 0;
        }

        public void AnimEvent_MakeMovementNoise(AnimationEvent aEvent)
        {
            bool shouldHear = true;
            AnimationClip clip = aEvent.animatorClipInfo.clip;
            
            if(_animMod != null)
            {
                // Only clips that the animation module reports as primary movement make noise, so
                // the same event fired from other clips stays quiet.
                shouldHear = _animMod.IsPrimaryMovementClip(clip);
            }

            // We should hear the clip.
            if (shouldHear)
            {
                AnimEvent_MakeNoise(aEvent);
            }
        }

        public void AnimEvent_MakeNoise(AnimationEvent aEvent)
        {
            Hearable layer = hearableLayer;
            MakeNoise(_compoundEntity != null ? _compoundEntity.Position : transform, layer, aEvent.floatParameter);
        }

        public void MakeNoise(Transform trans, Hearable layer, float intensity)
        {
            // Keeps the transform and also snapshots its position at this moment as the origin.
            MakeNoise(new HearableEvent() {
                trans = trans,
                layer = layer,
                intensity = intensity,
                origin = trans.position
            });
        }

        public void MakeNoise(Vector3 pos, Hearable layer, float intensity)
        {
            HearableEvent hEvent = new HearableEvent();
            // There is no transform to follow, so only the fixed position is reported.
            hEvent.trans = null;
            hEvent.layer = layer;
            hEvent.intensity = intensity;
            hEvent.origin = pos;

            MakeNoise(hEvent);
        }

        public void MakeNoise(HearableEvent hEvent)
        {
            HearingManager.instance.OnHearableEvent(hEvent);
        }
    }
}
