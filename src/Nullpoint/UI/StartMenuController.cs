/*
 * Start menu that marks the initial crew member's acquisition as in progress on Start.
 * BeginExperience forces that acquisition, fires the close animation trigger, dismisses the menu
 * and plays the button sound if one is set. With an Animator present, dismissal waits CloseTime
 * seconds and then deactivates the object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.GameInput;
using UnityEngine.UI;
using RENNOTIA.Nullpoint.Modules;
using System.Collections.Generic;
using System.Collections;

namespace RENNOTIA.Nullpoint.UI
{
    public class StartMenuController : MenuGUIController
    {
        private Animator controller;
        public AudioClip ButtonSFX;
        public float CloseTime = 5.0f;

        public void Start()
        {
            CrewManager.current.initialCrewMember.acquisition.AcquireInProgress();
            controller = GetComponent<Animator>();
        }

        public void BeginExperience()
        {
            CompoundEntity firstCrew = CrewManager.current.initialCrewMember;
            (firstCrew.acquisition as CrewAcquisitionModule).ForceAcquire();
            controller.SetTrigger( "CloseTrigger" );
            Dismiss();

            if ( ButtonSFX != null )
            {
                GUIAudioManager.current.PlaySound( ButtonSFX );
            }
        }

        public override void Dismiss()
        {
            // With an Animator, deactivation waits CloseTime (5 seconds by default) so the close
            // animation can play. Without one, the base dismissal runs at once.
            if ( controller != null )
            {
                StartCoroutine( DismissCoroutine() );
            }
            else
            {
                base.Dismiss();
            }
        }

        private IEnumerator DismissCoroutine()
        {
            yield return new WaitForSeconds( CloseTime );
            // Deactivates the object directly instead of calling the base Dismiss.
            base.gameObject.SetActive( false );
        }
    }
}
