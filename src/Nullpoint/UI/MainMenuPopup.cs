/*
 * A modal popup with a heading, main text, sub text and one or two buttons. The QuestionBox
 * methods activate the popup, set its texts and store a callback for each button. Pressing a
 * button closes the popup and clears both callbacks before the stored callback runs.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace RENNOTIA.Nullpoint.UI
{
    public class MainMenuPopup : UIBehaviour
    {
        [SerializeField]
        private Text _heading;
        [SerializeField]
        private Text _main;
        [SerializeField]
        private Text _sub;
        [SerializeField]
        private LayoutElement _subLayout;
        [SerializeField]
        private Button _leftButton;
        [SerializeField]
        private Text _leftButtonText;
        [SerializeField]
        private Button _rightButton;
        [SerializeField]
        private Text _rightButtonText;

        private Action _leftCallback;
        private Action _rightCallback;

        [SerializeField]
        private float _maxMessageWidth = 600;

        private void SetMessage(string heading, string main, string sub)
        {
            _heading.text = heading;

            _main.text = main;

            _sub.text = sub;
            // Measures how wide the sub text wants to be. If it is wider than the limit, the
            // layout width is capped so the text wraps; for example, 800 is capped to 600.
            // Otherwise -1 tells the layout element to ignore its preferred width.
            var width_test = _sub.preferredWidth;

            if (width_test > _maxMessageWidth)
            {
                _subLayout.preferredWidth = _maxMessageWidth;
            }
            else
            {
                _subLayout.preferredWidth = -1;
            }
        }

        public void QuestionBox(string heading, string main, string sub, string option, Action callback)
        {
            gameObject.SetActive(true);
            SetMessage(heading, main, sub);
            _leftButtonText.text = option;
            _leftCallback = callback;
            _leftButton.gameObject.SetActive(true);
            // The single-button form hides the right button, so its old callback cannot be
            // triggered.
            _rightButton.gameObject.SetActive(false);
        }

        public void QuestionBox(string heading, string main, string sub, string leftOption, Action leftCallback,
            string rightOption, Action rightCallback)
        {
            gameObject.SetActive(true);
            SetMessage(heading, main, sub);
            _leftButtonText.text = leftOption;
            _leftCallback = leftCallback;
            _leftButton.gameObject.SetActive(true);
            _rightButtonText.text = rightOption;
            _rightCallback = rightCallback;
            _rightButton.gameObject.SetActive(true);
        }

        private void DismissMessage()
        {
            gameObject.SetActive(false);
            _leftCallback = null;
            _rightCallback = null;
        }

        public void LeftButton()
        {
            // The callback is read before DismissMessage clears it. This also lets the callback
            // open a new question box without that box's callbacks being wiped.
            var callback = _leftCallback;
            DismissMessage();
            if (callback != null) callback();
        }

        public void RightButton()
        {
            var callback = _rightCallback;
            DismissMessage();
            if (callback != null) callback();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _leftCallback = null;
            _rightCallback = null;
        }
    }
}
