/*
 * Drives the main menu. Animator bools select the active panel, and MainMenuPanels state
 * behaviours call ShowPanel to switch the matching GameObjects on and off. Starting a new cycle or
 * continuing one locks the main canvas and listens for save-manager error signals. An error brings
 * back the default panel and unlocks input. The Continue button is shown only when the save
 * manager reports that a game can be continued.
 */
using System;
using RENNOTIA.Messenger;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Data;
using RENNOTIA.Nullpoint.Serialization;
using UnityEngine;
using UnityEngine.UI;

namespace RENNOTIA.Nullpoint.UI
{
    public class MainMenuController : MonoBehaviour
    {

        private Animator _animator;

        [SerializeField]
        private CanvasGroup _mainCanvasGroup;

        [SerializeField]
        private GameObject _continue;
        [SerializeField]
        private GameObject _default;
        [SerializeField]
        private GameObject _newCycle;
        [SerializeField]
        private GameObject _loadCycle;
        [SerializeField]
        private GameObject _deleteCycleConfirm;
        [SerializeField]
        private GameObject _options;
        [SerializeField]
        private GameObject _controlMap;

        [SerializeField]
        private InputField _newCycleName;
        [SerializeField]
        private InputField _newCycleSeed;

        public AudioClip ButtonSFX;

        [SerializeField]
        private MainMenuPopup _popup;


        public MainMenuPopup Popup { get { return _popup; } }


        void Start()
        {
            // The animator is fetched in Start, so the Panel methods work only after Start has
            // run.
            _animator = GetComponent<Animator>();
        }

        void OnEnable()
        {
            if (NullpointApp.App)
            {
                _continue.SetActive(NullpointApp.App.Save.CanContinue());
            }
   
            // Every enable starts with the sub-panels and the popup hidden. The default panel is
            // left to the animator.
            ShowPanel(MainMenuPanel.NewCycle, false);
            ShowPanel(MainMenuPanel.LoadCycle, false);
            ShowPanel(MainMenuPanel.Options, false);

            _popup.gameObject.SetActive(false);
        }

        void OnDisable()
        {
            HookErrorSignalListener(false);
        }

        public void ShowPanel(MainMenuPanel panel, bool show)
        {
            switch (panel)
            {
                case MainMenuPanel.Default:
                    // The Continue button is checked again only when the default panel is being
                    // shown.
                    if (NullpointApp.App && show)
                    {
                        _continue.SetActive(NullpointApp.App.Save.CanContinue());
                    }
                    _default.SetActive(show);
                    break;
                case MainMenuPanel.NewCycle:
                    _newCycle.SetActive(show);
                    break;
                case MainMenuPanel.LoadCycle:
                    _loadCycle.SetActive(show);
                    break;
                case MainMenuPanel.Options:
                    _options.SetActive(show);
                    break;
                default:
                    // Values outside the four enum members throw.
                    throw new ArgumentOutOfRangeException("panel", panel, null);
            }
        }

        public void InvokeControlMap()
        {
            if (_controlMap != null)
                _controlMap.gameObject.SetActive(true);
        }

        private static readonly int _newCycleHash = Animator.StringToHash("NewCycle");
        public void PanelDefault()
        {
            // Clears all three panel flags, so no sub-panel stays selected in the animator.
            _animator.SetBool(_newCycleHash, false);
            _animator.SetBool(_loadCycleHash, false);
            _animator.SetBool(_optionsHash, false);
        }

        public void PanelNewCycle()
        {
            _animator.SetBool(_newCycleHash, true);
        }

        private static readonly int _loadCycleHash = Animator.StringToHash("LoadCycle");
        public void PanelLoadCycle()
        {
            _animator.SetBool(_loadCycleHash, true);
        }

        private static readonly int _optionsHash = Animator.StringToHash("Options");
        public void PanelOptions()
        {
            _animator.SetBool(_optionsHash, true);
        }

        public void NewCycle()
        {
            // Input stays locked until the game starts or OnSaveManagerError unlocks it again.
            _mainCanvasGroup.interactable = false;

            var seedValue = 0;
            if (!string.IsNullOrEmpty(_newCycleSeed.text))
            {
                // A text seed is turned into a number by a fixed hash (string.GetHashCode varies
                // per process on .NET), so the same text gives the same level in every run.
                seedValue = System.Linq.Enumerable.Aggregate(_newCycleSeed.text, 0, (hash, c) => unchecked(hash * 31 + c));
            }

            // A seed of 0 means no seed was chosen. That covers empty text and text whose hash
            // comes out as 0. For example, "A" hashes to 65 and "AB" to 65*31+66 = 2081.
            if (seedValue == 0)
            {
                seedValue = UnityEngine.Random.Range(int.MinValue, int.MaxValue);
                // Random.Range with int bounds never returns int.MaxValue but can return 0. A 0 is
                // replaced so the seed passed on is never 0.
                if (seedValue == 0)
                {
                    seedValue = int.MaxValue;
                }
            }

            // The error listener is hooked before the save call, so errors raised during startup
            // still reach this menu.
            HookErrorSignalListener(true);
            NullpointApp.App.Save.StartNewGame(_newCycleName.text, seedValue);
        }

        public void ContinueCycle()
        {
            _mainCanvasGroup.interactable = false;
            HookErrorSignalListener(true);
            NullpointApp.App.Save.Continue();
        }

        public void SetVolume(float value)
        {
            // Clamps to the 0 to 1 range, so 1.5 becomes 1 and -0.2 becomes 0.
            AudioListener.volume = Mathf.Clamp01(value);
        }

        public void Quit()
        {
            _mainCanvasGroup.interactable = false;
            NullpointApp.Quit();
        }

        public void ClickSound()
        {
            if (ButtonSFX != null)
            {
                GUIAudioManager.current.PlaySound(ButtonSFX);
            }
        }

        public enum MainMenuPanel
        {
            Default,
            NewCycle,
            LoadCycle,
            Options
        }

        private void HookErrorSignalListener
            (
            bool hook
            )
        {
            // The flag makes repeated hook or unhook calls do nothing, so the listener is never
            // added twice or removed when it was never added.
            if (_errorListenerHooked == hook) return;

            if (hook)
            {
                SignalDispatcher.AddListener<SaveManager.ErrorSignal>(OnSaveManagerError);
            }
            else
            {
                SignalDispatcher.RemoveListener<SaveManager.ErrorSignal>(OnSaveManagerError);
            }

            _errorListenerHooked = hook;
        }

        private bool _errorListenerHooked;

        private void OnSaveManagerError
            (
            object sender,
            SignalArgument args
            )
        {
            // On a save error the menu returns to the default panel and accepts input again.
            PanelDefault();
            ShowPanel(MainMenuPanel.Default, true);
            _mainCanvasGroup.interactable = true;
        }
    }
}
