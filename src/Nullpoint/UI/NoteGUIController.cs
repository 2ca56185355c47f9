/*
 * Shows and hides a note panel whose header, optional image and body come from NoteData. Show and
 * Hide play optional sounds. They fire the animator's Visible or Invisible trigger, or toggle
 * PanelGroup directly when there is no animator. When the note is shown for a user, LateUpdate
 * hides it once that user is farther than LeashRange from the position given to SetIEOPosition.
 */
using RENNOTIA.Nullpoint.Data;
using RENNOTIA.Nullpoint.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace RENNOTIA.Nullpoint.UI
{
    public class NoteGUIController : MonoBehaviour
    {
        public Text Header;
        public Image HeaderImage;
        public Text Body;

        public AudioClip AppearSFX;
        public AudioClip DisappearSFX;
        public  bool    ScreenSpace;

        [Tooltip("Gameobject that is shown and hidden by the Note UI.")]
        public GameObject PanelGroup;
        public Animator animGUI;

        CompoundEntity user;
        Transform IEOLocation;

        bool Hidden = true;
        /// <summary>
        /// Stays true until Start finishes, so the Hide call in Start plays no disappear sound.
        /// </summary>
        bool Initializing = true;
        /// <summary>
        /// A distance in world units; at the default of 2, a user 2.5 units from the object hides
        /// the note on the next LateUpdate.
        /// </summary>
        public float LeashRange = 2f;

        /// <summary>
        /// Access the Hidden flag of this controller.
        /// </summary>
        /// <returns>Whether or not this controller is hidden.</returns>
        public bool IsHidden()
        {
            return Hidden;
        }

        /// <summary>
        /// Set the IEO Location for this NoteGUI
        /// </summary>
        /// <param name="ieo"></param>
        public void SetIEOPosition(Transform ieo)
        {
            IEOLocation = ieo;
        }

        void Start()
        {
            Hide();
            Initializing = false;
        }

        void LateUpdate()
        {
            // The leash check runs only while the note is shown with a user; Show with no entity
            // leaves user null, so that note stays up until Hide is called.
            if (!Hidden && user != null)
            {
                if (Vector3.Distance(user.transform.position, IEOLocation.position) > LeashRange)
                {
                    Hide();
                }
            }
        }

        /// <summary>
        /// Applies hidden state and sound effects.
        /// </summary>
        public void Hide()
        {
            Hidden = true;
            // Clearing the user also stops the leash check until a new user is set.
            user = null;
        
            if (DisappearSFX != null && !Initializing )
                GUIAudioManager.current.PlaySound(DisappearSFX);

            if (animGUI != null)
                animGUI.SetTrigger( "Invisible" );
            else
                PanelGroup.SetActive(false);
        }

        /// <summary>
        /// Applies visible state and sound effects.
        /// </summary>
        public void Show()
        {
            Hidden = false;

            if (AppearSFX != null && !Initializing)
                GUIAudioManager.current.PlaySound(AppearSFX);
            
            if (animGUI != null)
                animGUI.SetTrigger("Visible");
            else
                PanelGroup.SetActive(true);
        }

        public void Show( CompoundEntity usingEntity )
        {
            SetUser( usingEntity );
            Show();
        }

        public void ApplyNoteData( NoteData Data )
        {
            if( Header != null )
                Header.text = Data.HeaderText;

            if (HeaderImage != null)
            {
                HeaderImage.sprite = Data.OptionalHeaderImage;
                // The image object is deactivated when the data has no sprite and reactivated when
                // it has one.
                if (HeaderImage.sprite == null)
                {
                    HeaderImage.gameObject.SetActive( false );
                }
                else
                {
                    HeaderImage.gameObject.SetActive( true );
                }
            }

            if( Body != null )
                Body.text = Data.BodyText;
        }

        public void SetUser( CompoundEntity entity )
        {
            user = entity;
        }
    }
}
