/*
 * Sets Shown from SeenByLayers for visibilityMask. Enable subscribes to visibility updates and
 * applies the current state immediately, and Awake calls it. Disable unsubscribes and leaves Shown
 * unchanged, while ForceDisable also forces Shown to true.
 */
using UnityEngine;
using RENNOTIA.Nullpoint.Items;
using RENNOTIA.Core;

namespace RENNOTIA.Nullpoint.Modules
{
    [RequireComponent(typeof(VisibleEntity))]
    public class LOSDependentRendererModule : DependentRendererModule
    {
        public bool IsEnabled{get;private set;}

        [EnumFlags]
        public Visibility visibilityMask;
				
        protected override void Awake ()
        {
            base.Awake ();
            Enable ();
        }

        public void Enable ()
        {
            IsEnabled = true;
            Entity.VisibilityUpdated += OnVisibilityUpdated;
            OnVisibilityUpdated(Entity.VisibilityCount);
        }

        public void Disable ()
        {
            IsEnabled = false;
            Entity.VisibilityUpdated -= OnVisibilityUpdated;
        }

        /// <summary>
        /// Calling this will disable the Module and leave the RenderComponents in a 'seen' state (Shown = true). 
        /// </summary>
        public void ForceDisable ()
        {
            Disable();
            Shown = true;
        }

        private void OnVisibilityUpdated (int visibilityCount)
        {
            Shown = Entity.SeenByLayers( visibilityMask );
        }
    }
}
