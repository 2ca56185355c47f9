/*
 * Decides whether this entity hears sounds announced by HearingManager and passes heard events on
 * to its own subscribers. Each event is first checked against the hearing mask and the
 * straight-line range. If both checks pass and DoPathCheck is set, a coroutine asks the A*
 * pathfinder for a path to the sound, which must be shorter than the same range. Results arrive at
 * OnCalculationComplete, which raises onHearSound only for sounds that were heard.
 */
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.Hearing;
using Pathfinding;
using RENNOTIA.Core;
using System.Collections;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Modules
{
    public class HearingModule : BaseModule<CompoundEntity>
    {
        protected static readonly Notify Log = NotifyManager.GetInstance(typeof(HearingModule));

        /// <summary>
        /// Base hearing range in world units; each sound's intensity is added to it.
        /// </summary>
        public float HearingAbility;

        [EnumFlags]
        public Hearing.Hearable HearingMask;

        public bool DoPathCheck = true;

        private Path path;

        private System.Action<HearableEvent> onHearSound;

        protected override void Awake()
        {
            base.Awake();
        }

        private void Start()
        {
            // Every module receives every event; filtering happens per module in CanHearSound.
            Hearing.HearingManager.instance.RegisterForHearableEvents(OnHearableEvent);
        }

        private void OnDestroy()
        {
            Hearing.HearingManager.instance.UnregisterForHearableEvents(OnHearableEvent);
        }

        public void RegisterForHearableEvents(System.Action<Hearing.HearableEvent> callback)
        {
            onHearSound += callback;
        }

        public void UnregisterForHearableEvents(System.Action<Hearing.HearableEvent> callback)
        {
            onHearSound -= callback;
        }

        private void OnHearableEvent(HearableEvent hEvent)
        {
            CanHearSound(hEvent, OnCalculationComplete);
        }

        private void OnCalculationComplete(HearableEvent hEvent, bool canHear)
        {
            if (canHear && onHearSound != null)
            {
                onHearSound(hEvent);
            }
        }

        /// <summary>
        /// The range test requires distance below HearingAbility plus intensity; for example, an
        /// ability of 5 and an intensity of 3 hear a sound up to 8 units away.
        /// </summary>
        private void CanHearSound(HearableEvent hEvent, System.Action<HearableEvent, bool> callback)
        {
            var distance = Vector3.Distance(hEvent.origin, transform.position);
            var validRange = distance < HearingAbility + hEvent.intensity;
            var validMask = hEvent.EvaluateMask(HearingMask);

            var successfulHearing = validMask && validRange;

            // In case we want to do a valid path check, e.g. if mobs have a hard time hearing
            // sounds behind walls despite being closed to the player on the other side of the wall.
            if (successfulHearing)
            {
                if (DoPathCheck)
                    StartCoroutine(CheckPath(hEvent, callback));
                else
                    OnCalculationComplete(hEvent, true);
            }
            else
                OnCalculationComplete(hEvent, false);
        }

        /// <summary>
        /// Polls once per frame until the path is returned. A path that cannot be completed counts
        /// as not heard. A completed path must also be shorter than the range, so a sound 6 units
        /// away behind a wall with a 10-unit detour fails a range of 8.
        /// </summary>
        public IEnumerator CheckPath(HearableEvent hEvent, System.Action<HearableEvent, bool> callback)
        {
            var p = ABPath.Construct(transform.position, hEvent.origin, null);
            AstarPath.StartPath(p, false);

            while (p.GetState() != PathState.Returned)
                yield return null;

            path = p;

            if (p.CompleteState == PathCompleteState.Complete)
                OnCalculationComplete(hEvent, p.GetTotalLength() < HearingAbility + hEvent.intensity);
            else
                OnCalculationComplete(hEvent, false);
        }
    }
}
