/*
 * Button that sends left clicks to normal button handling and right clicks to a separate
 * serialized event. Middle clicks are ignored.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace RENNOTIA.Nullpoint.UI
{
    public class RightClickButton : Button
    {
        [SerializeField] ButtonClickedEvent m_OnRightClick = new ButtonClickedEvent();

        void RightClick()
        {
            // Inactive or non-interactable buttons ignore right clicks.
            if ( !IsActive() || !IsInteractable() )
                return;

            m_OnRightClick.Invoke();
        }

        public override void OnPointerClick( PointerEventData eventData )
        {
            switch ( eventData.button )
            {
                case PointerEventData.InputButton.Left:
                    base.OnPointerClick( eventData );
                    break;
                case PointerEventData.InputButton.Right:
                    RightClick();
                    break;
                case PointerEventData.InputButton.Middle:
                    // Do nothing.
                    break;
                default:
                    // Any pointer button value other than the three handled above throws.
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
