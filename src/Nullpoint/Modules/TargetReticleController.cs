/*
 * Shows a target reticle in either a plain or a directional mode, and keeps an optional deploy GUI
 * in step with it. Directional mode shows both visuals and reveals an initialized deploy GUI if it
 * is hidden. Plain mode shows only the primary visual and hides the GUI. CleanUp rewinds the
 * primary particles, hides everything and marks the reticle inactive. Start caches the particle
 * systems and then calls CleanUp, so the reticle begins hidden. ActivateVisuals changes anything
 * only when the reticle is inactive or the mode differs.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint.Modules
{
    public class TargetReticleController : MonoBehaviour
    {
        public GameObject PrimaryVisual;
        public GameObject DirectionalVisual;
        public DeployGUIController DeployGUI;

        bool _isDirectional;
        /// <summary>
        /// Starts true so that the CleanUp call in Start gets past its guard and hides both visuals
        /// at launch.
        /// </summary>
        bool _isActivated = true;
        ParticleSystem[] _primaryParticleSystems;

        void Start()
        {
            // Passing true includes inactive children, because CleanUp disables PrimaryVisual and
            // later rewinds must still reach these systems.
            _primaryParticleSystems = PrimaryVisual.GetComponentsInChildren<ParticleSystem>( true );
            CleanUp();
        }

        public void InitializeDeployGUI( CompoundEntity entity )
        {
            // The deploy GUI is bound only once. A GUI that already has a crew entity keeps it,
            // and null entities are ignored.
            if ( entity != null && DeployGUI != null && DeployGUI.myCrewEntity == null )
            {
                DeployGUI.myCrewEntity = entity;
                DeployGUI.Initialize();
            }
        }

        public bool IsActivated()
        {
            return _isActivated;
        }

        public void ActivateVisuals( bool directional, bool replayParticles )
        {
            // CleanUp sets _isActivated to false, so the block below runs again even when the mode
            // is unchanged, and the particles restart from time zero.
            if ( replayParticles )
                CleanUp();

            // Example: the reticle is active in plain mode. A call with directional true switches
            // it, because the modes differ. A second call with true and no replay does nothing.
            if ( !_isActivated || directional != _isDirectional )
            {
                _isDirectional = directional;
                _isActivated = true;
                if ( directional )
                {
                    PrimaryVisual.SetActive( true );
                    DirectionalVisual.SetActive( true );

                    // Only a deploy GUI that is initialized and not visible is touched.
                    if ( DeployGUI != null && DeployGUI.IsInitialized() && !DeployGUI.IsVisible() )
                    {
                        DeployGUI.ForceHide( false );
                    }
                }
                else
                {
                    PrimaryVisual.SetActive( true );
                    DirectionalVisual.SetActive( false );

                    if ( DeployGUI != null && DeployGUI.IsInitialized() )
                    {
                        DeployGUI.ForceHide( true );
                    }

                }

            }
        }

        public void CleanUp()
        {
            // The guard makes repeated calls do nothing after the first, until the visuals are
            // activated again.
            if ( _isActivated )
            {
                ResetPrimaryParticles();
                PrimaryVisual.SetActive( false );
                DirectionalVisual.SetActive( false );

                if ( DeployGUI != null && DeployGUI.IsInitialized() )
                {
                    DeployGUI.ForceHide( true );
                }

                _isActivated = false;
            }
        }

        void ResetPrimaryParticles()
        {
            if ( _primaryParticleSystems != null )
            {
                for ( int i = 0; i < _primaryParticleSystems.Length; i++ )
                {
                    _primaryParticleSystems[ i ].time = 0.0f;
                }
            }
        }
    }
}
