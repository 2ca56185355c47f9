using UnityEngine;
using System.Collections;
using RENNOTIA.Nullpoint.Data;
using RENNOTIA.Nullpoint.UI;

namespace RENNOTIA.Nullpoint.Environment
{
    /// <summary>
    /// IEO that delivers flavor text and triggers progress.
    /// </summary>
    public class NoteIEO : SingleAgentIEO
    {
        public NoteGUIController GUIPrefab;
        public NoteData NoteData;

        private NoteGUIController NoteGUI;

        private IEOEffectController _effectController = null;

        /// <summary>
        /// Initialize this note.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            // Initialize our gui prefab
            GameObject noteGUIModule = GameObject.Instantiate(GUIPrefab.gameObject);

            // Cache a reference to the NoteGUIController
            NoteGUI = noteGUIModule.GetComponent<NoteGUIController>();

            // + Setup screen space module appropriately.
            // Screen space notes are handled directly
            // by the UI layer.
            if(NoteGUI != null &&
                !NoteGUI.ScreenSpace)
            {
                // Only world-space GUIs are parented so they follow the note; screen-space ones
                // stay unparented for the UI layer.
                noteGUIModule.transform.SetParent(transform, false);
            }

            // Apply Note Data and set its position if any is assigned.
            if(NoteData != null)
            {
                // Assumes the prefab has a NoteGUIController; only the parenting step above guards
                // against it being missing.
                NoteGUI.ApplyNoteData(NoteData);
                NoteGUI.SetIEOPosition(transform);
            }

            // Optional; when no effect controller is found the note still completes, just without
            // a visual state change.
            _effectController = GetComponentInChildren<IEOEffectController>();
        }

        /// <summary>
        /// Interact with this note.
        /// </summary>
        /// <param name="entity">Entity interacting with the IEO</param>
        /// <returns>
        ///   <c>true</c> if this instance [can interact] the specified entity; otherwise, <c>false</c>.
        /// </returns>
        public override bool Interact(CompoundEntity entity)
        {
            if (!base.Interact(entity))
            {
                return false;
            }

            // The base class checks availability and starts sounds but does not record the user,
            // so it is set here.
            user = entity;

            if (Claimed != null)
            {
                Claimed(user);
            }
            // Completion is deferred until the interaction time elapses; clearing the user cancels
            // it.
            StartCoroutine(TrackInteractionProgress());
            return true;
        }

        /// <summary>
        /// Cancels the interaction.
        /// </summary>
        /// <param name="entity">The entity.</param>
        public override void Cancel(CompoundEntity entity)
        {
            base.Cancel(entity);
            // Only the current user is released; a cancel from another entity leaves the reader in
            // place.
            if (user == entity)
            {
                user = null;
            }
        }

        /// <summary>
        /// Breaks the interaction.
        /// </summary>
        /// <param name="entity">The entity.</param>
        public override void BreakInteraction(CompoundEntity entity)
        {
            base.BreakInteraction(entity);
            if (user == entity)
            {
                user = null;
            }
            else
            {
                Log.Error(this, string.Format("Attempting to break interaction between the IEO '{0}' and the Entity '{1}', but it is not the current user!", name, entity.name));
            }
        }

        /// <summary>
        /// Tracks the interaction progress.
        /// </summary>
        /// <returns></returns>
        private IEnumerator TrackInteractionProgress()
        {
            float t = 0;
            while (t < interactionTime)
            {
                // Cancel or BreakInteraction clears the user, which ends reading before the note
                // is shown.
                if (user == null)
                {
                    yield break;
                }
                t += Time.deltaTime;

                // Progress is the elapsed fraction, for example 0.5 seconds of a 2 second read
                // gives 0.25.
                Progress = Mathf.Clamp01(t / interactionTime);
                yield return null;
            }

            // Shown before Complete because Complete clears the user that the GUI is shown to.
            NoteGUI.Show(user);

            if(_effectController)
            {
                _effectController.State = IEOEffectController.States.Used;
            }

            Complete();
        }
    }
}
