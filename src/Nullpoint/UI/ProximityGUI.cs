/*
 * Spawns a note GUI from a prefab at Start and shows it while crew members stand inside this
 * object's trigger. For a world-space note, the copy goes under WorldAnchor or this transform. For
 * a screen-space note, it goes under the menu manager. Trigger enter and exit adjust a count of
 * colliders whose CompoundEntity is on the Crew visibility layer. ProcessVisibility then shows the
 * note when the count is positive and hides it when the count is zero or less. With TriggerOnce
 * set, the note can only be hidden after it has been shown once.
 */
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Data;
using UnityEngine;

namespace RENNOTIA.Nullpoint.UI
{
    public class ProximityGUI : MonoBehaviour
    {
        /// <summary>
        /// Number of crew colliders currently inside the trigger. It goes up on enter and down on
        /// exit.
        /// </summary>
        int ViewCount = 0;
        public NoteGUIController GUIPrefab;
        public NoteData NoteData = null;
        public bool TriggerOnce = false;
        public Transform WorldAnchor;

        public bool ScreenSpaceNote = true;
        bool Triggered = false;
        NoteGUIController NoteGUI;

        void Start( )
        {
            var newObj = Instantiate( GUIPrefab.gameObject );
            if ( !ScreenSpaceNote )
            {
                if ( WorldAnchor != null )
                    newObj.transform.SetParent( WorldAnchor, false );
                else
                    newObj.transform.SetParent( transform, false );
                // Zeroing the local position places the note at the origin of its new parent.
                newObj.transform.localPosition = Vector3.zero;
            }
            else
            {
                if ( GameManager.current.MenuManager != null )
                    newObj.transform.SetParent( GameManager.current.MenuManager.transform, false );
            }
            NoteGUI = newObj.GetComponent<NoteGUIController>();
            if ( NoteData != null )
                NoteGUI.ApplyNoteData( NoteData );
        }

        void OnTriggerEnter( Collider col )
        {
            var target = col.GetComponent<CompoundEntity>();
            if ( target != null && target.VisibilityLayer == Visibility.Crew )
            {
                ViewCount++;
            }
            // Runs on every enter, even for non-crew colliders, which leave the count unchanged.
            ProcessVisibility();
        }

        void ProcessVisibility( )
        {
            // Example: TriggerOnce is true. After the first Show, Triggered is true, so only the
            // else branch runs. A crew member leaving hides the note, and one who returns won't
            // show it again.
            if ( !Triggered || !TriggerOnce )
            {
                if ( ViewCount > 0 && NoteGUI.IsHidden() )
                {
                    Triggered = true;
                    NoteGUI.Show();
                }
                else if ( ViewCount <= 0 && !NoteGUI.IsHidden() )
                {
                    NoteGUI.Hide();
                }
            }
            else if ( ViewCount <= 0 && !NoteGUI.IsHidden() )
            {
                NoteGUI.Hide();
            }
        }

        void OnTriggerExit( Collider col )
        {
            var target = col.GetComponent<CompoundEntity>();
            if ( target != null && target.VisibilityLayer == Visibility.Crew )
            {
                ViewCount--;
            }
            ProcessVisibility();
        }
    }
}
