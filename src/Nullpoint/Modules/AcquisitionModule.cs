/*
 * Runs acquisition in two phases. AcquireInProgress registers the entity with its fog-of-war and
 * occludee modules and then calls the subclass's in-progress hook. Acquire runs that phase first
 * if needed, then the subclass's InternalAcquire, then sets IsAcquired and raises Acquired. Both
 * phases check their flags first, so repeated calls do nothing, and this class never clears the
 * flags.
 */
using RENNOTIA.Core;
using System;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Modules {

    public abstract class AcquisitionModule : BaseModule<CompoundEntity> {

        #region Properties

        protected static readonly Notify Log = NotifyManager.GetInstance(typeof(AcquisitionModule));

        /// <summary>
        /// Gets a value indicating whether this AcquisitionModule IsAcquired
        /// </summary>
        public bool IsAcquired { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this AcquisitionModule IsAcquireInProgress
        /// </summary>
        public bool IsAcquireInProgress { get; private set; }

        #endregion

        #region Fields

        /// <summary>
        /// Raised once per acquisition, after IsAcquired is already true, so handlers see the
        /// module as acquired.
        /// </summary>
        public Action Acquired;

        #endregion

        #region Methods

        /// <summary>
        /// Acquires the detail
        /// </summary>
        /// <param name="fromDeserialization"></param>
        public void Acquire(bool fromDeserialization) {
            if (IsAcquired) {
                return;
            }

            // Acquire may be called without a prior AcquireInProgress; the registration phase then
            // runs first.
            if (!IsAcquireInProgress) {
                AcquireInProgress();
            }

            InternalAcquire(fromDeserialization);
            // Set only after InternalAcquire returns: if that throws, IsAcquired stays false, and
            // a later call retries InternalAcquire without repeating the registration.
            IsAcquired = true;

            if (Acquired != null) {
                Acquired();
            }
        }

        protected abstract void InternalAcquire(bool fromDeserialization);

        public void AcquireInProgress() {
            if (IsAcquireInProgress) {
                return;
            }
            IsAcquireInProgress = true;

            DoManagerRegistration();

            InternalAcquireInProgress();
        }

        protected abstract void InternalAcquireInProgress();

        protected void DoManagerRegistration() {
            // Fog-of-war is optional, but a missing occludee module is logged as a warning;
            // neither case stops acquisition.
            if (Entity.fow != null) {
                Entity.fow.Activate();
            }

            if (Entity.occludee != null) {
                Entity.occludee.Register();
            } else {
                Log.Warning(Entity, "Could not register CrewOccludeeModule because it was not found for the Entity.");
            }
        }

        #endregion

    }

}
