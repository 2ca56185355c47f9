/*
 * Shows a tooltip after the pointer has rested over this object for MouseOverDelay seconds. Start
 * creates one copy of TooltipStyle, names it after this object, fills its text from Data, hides it
 * and places it here. If a TooltipGUIManager exists, the copy is moved under it. Pointer enter
 * repositions the copy and starts the timer that Update advances. Pointer exit or disabling resets
 * the timer and hides the copy.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using RENNOTIA.Nullpoint.Data;

namespace RENNOTIA.Nullpoint.UI
{
    public class Tooltip: MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        /// <summary>
        /// Static, so the delay is shared by every tooltip.
        /// </summary>
        private static float MouseOverDelay = 0.25f; //Delay in Seconds
        public TooltipGUIController TooltipStyle;
        public NoteData Data;

        private float currentDelay = 0.0f;
        private bool mouseOver = false;
        private TooltipGUIController toolTip;

        private void Start()
        {
            // Without a TooltipStyle, no copy is created. The null check stops Start from making a
            // second copy.
            if(TooltipStyle != null && toolTip == null)
            {
                toolTip = Instantiate(TooltipStyle);
                toolTip.name = this.gameObject.name + "_ToolTip";
                ApplyNoteData();
                // UPDATE: PreFab render grossness
                toolTip.gameObject.SetActive(false);
                ApplyPosition();
                if(TooltipGUIManager.current != null)
                {
                    // Passing true keeps the world position that ApplyPosition just set.
                    toolTip.transform.SetParent(TooltipGUIManager.current.transform, true);
                }
            }
        }

        private void OnDisable()
        {
            ToggleToolTip(false);
        }

        private void ApplyPosition()
        {
            toolTip.transform.position = this.transform.position;
        }

        private void ApplyNoteData()
        {
            if (Data != null && toolTip != null)
            {
                toolTip.NoteText.text = Data.BodyText;
            }
        }

        // Update is called once per frame
        void Update()
        {
            if(mouseOver)
            {
                // Example: at 60 frames per second, about 15 frames add up to 0.25 seconds. The
                // tooltip shows on the first frame after that.
                if (currentDelay < MouseOverDelay)
                {
                    currentDelay += Time.deltaTime;
                }
                else if (currentDelay >= MouseOverDelay && !toolTip.gameObject.activeSelf)
                {
                    Debug.Log("REACHED");
                    if (toolTip != null)
                    {
                        toolTip.gameObject.SetActive(true);
                    }
                }
            }
        }

        private void ToggleToolTip(bool toggle)
        {
            if (toggle)
            {
                // The position is refreshed on every enter, because this object may have moved
                // since Start.
                ApplyPosition();
                mouseOver = true;
            }
            else
            {
                // The reset makes the next hover wait the full delay again.
                currentDelay = 0.0f;
                mouseOver = false;
                if (toolTip != null)
                {
                    toolTip.gameObject.SetActive(false);
                }
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            ToggleToolTip(true);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            ToggleToolTip(false);
        }
    }
}
