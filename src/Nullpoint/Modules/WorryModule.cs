using RENNOTIA.Nullpoint.Data;
using RENNOTIA.Nullpoint.Entities;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Modules
{
    /// <summary>
    /// Worry is a component of fear. Worry is used for animations.
    /// A little worry can trigger confusion animations, depending
    /// upon the animations the character has been made with.
    /// </summary>
    [RequireComponent(typeof(CompoundEntity))]
    public class WorryModule : BaseModule<CompoundEntity>
    {
        /// <summary>
        /// How quickly this unit's worry level decays over time.
        /// </summary>
        [Tooltip("How quickly this unit's worry level decays over time.")]
        public float WorryDecayRate = 1f;

        /// <summary>
        /// The maximum Worry level this unit can have.
        /// </summary>
        [Tooltip("The maximum Worry level this unit can have.")]
        public float MaxWorry = 10f;

        /// <summary>
        /// Entities on the following layers will generate worry when in LoS.
        /// </summary>
        [EnumFlags]
        [Tooltip("Entities on the following layers will generate worry when in LoS.")]
        public Visibility WorryVisiblityMask;

        float _worryLevel = 0;
        AnimationModule _animMod;
        CompoundEntity _entity;
        LoSManager _losManager;

        void OnEnable()
        {
            if (Entity.sanity != null)
            {
                Entity.sanity.SanityUpdated += ProcessSanityLoss;
            }
        }

        void OnDisable()
        {
            if (Entity.sanity != null)
            {
                Entity.sanity.SanityUpdated -= ProcessSanityLoss;
            }
        }

        public void ProcessSanityLoss(SanityData data)
        {
            // Once sanity drops below the regeneration threshold, worry jumps straight to maximum.
            if (Entity.sanity.CurrentSanityPercent() < Entity.sanity.MinRegenPercent)
            {
                _worryLevel = MaxWorry;
            }
        }

        // Use this for initialization
        void Start()
        {
            _entity = GetComponent<CompoundEntity>();
            _animMod = _entity.animationMod;
            _losManager = _entity.los_Manager;
        }

        // Update is called once per frame
        void Update()
        {
            // Order matters: visible threats refill worry before this frame's decay, so the
            // animator never sees a full MaxWorry value while a threat stays in sight.
            UpdateLoSWorry();
            UpdateWorryDecay();
            UpdateAnimations();
        }

        void UpdateLoSWorry()
        {
            if (_losManager.CanSee(WorryVisiblityMask))
            {
                // Seeing any matching entity sets worry to its maximum, because AddWorry clamps.
                AddWorry(MaxWorry);
            }
        }

        void UpdateAnimations()
        {
            _animMod.AgentAnimator.SetFloat("Worry", _worryLevel);
        }

        void UpdateWorryDecay()
        {
            // Decay is linear in time. Example: rate 1 and max 10 means about 10 seconds to fall
            // from full to zero.
            _worryLevel -= WorryDecayRate * Time.deltaTime;
            _worryLevel = Mathf.Max(_worryLevel, 0);
        }

        public void AddWorry(float worry)
        {
            _worryLevel += worry;
            // Only the upper bound is enforced here; a negative argument can push the level below
            // zero until the next decay step clamps it.
            _worryLevel = Mathf.Min(_worryLevel, MaxWorry);
        }
    }
}
