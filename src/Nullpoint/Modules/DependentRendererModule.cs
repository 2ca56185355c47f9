/*
 * Shows or hides every renderer under the entity as a group. Shown reads true while any one of
 * them is enabled, and false when none are or the array is empty.
 */
using RENNOTIA.Nullpoint;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Modules
{
    /// <summary>
    /// Provides handle to renderers on an agents character.
    /// </summary>
    [RequireComponent(typeof(VisibleEntity))]
    public class DependentRendererModule : BaseModule<VisibleEntity>
    {
        protected Renderer[] _renderers;

        public bool Shown { 
            get {
                for(int i = 0; i < _renderers.Length; i++)
                {
                    if(_renderers[i].enabled){
                        return true;
                    }
                }

                return false;
            }
            
            set{
                for(int i = 0; i < _renderers.Length; i++)
                {
                    _renderers[i].enabled = value;
                }
            }
        }
        
        protected override void Awake(){
            base.Awake();
            // Cached once. GetComponentsInChildren skips inactive children by default, so
            // renderers that are inactive now or added later are not controlled.
            _renderers = GetComponentsInChildren<Renderer>();
        }
    }
}
