using RENNOTIA.DebugConsole.UGUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace RENNOTIA.DebugConsole
{
    /// <summary>
    /// Shows the console's output lines and the line being typed under the shared canvas. Typed
    /// characters come from Input.inputString; Return runs the line, the arrow keys step through
    /// the history. Starts hidden; the toggle handlers show it. While shown, the console holds the
    /// EventSystem's selection and takes update-selected events, as a focused uGUI text field does,
    /// so the input module skips the game's hotkeys while a command is typed.
    /// </summary>
    [RequireComponent(typeof(ConsoleController))]
    internal class ConsoleViewDefault : UGUIVirtualPanel, IUpdateSelectedHandler
    {
        const int MAX_VISIBLE_LINES = 30;

        ConsoleController _controller;
        ConsoleHistoryDefault _history;
        UGUIPoolText _pool;
        Transform _output;
        Text _input;
        string _typed = string.Empty;

        protected override GameObject CreateParent(Canvas canvas)
        {
            UGUIResources resources = UGUIResources.GetInstance();
            GameObject panel = new GameObject(VisualBuilder.CONSOLE_OBJ_NAME, typeof(RectTransform));
            panel.transform.SetParent(canvas.transform, false);

            GameObject output = new GameObject("Output", typeof(RectTransform));
            output.transform.SetParent(panel.transform, false);
            _output = output.transform;

            GameObject input = new GameObject("Input", typeof(RectTransform));
            input.transform.SetParent(panel.transform, false);
            _input = input.AddComponent<Text>();
            _input.font = resources.DefaultFont;
            _input.text = "> ";
            return panel;
        }

        protected override void Awake()
        {
            _controller = GetComponent<ConsoleController>();
            _pool = gameObject.AddComponent<UGUIPoolText>();
            base.Awake();
            _controller.LineWritten += OnLineWritten;
            Parent.SetActive(false);
            enabled = false;
        }

        protected override void OnDestroy()
        {
            _controller.LineWritten -= OnLineWritten;
            base.OnDestroy();
        }

        void OnLineWritten(string line)
        {
            _pool.Append(_output, line, MAX_VISIBLE_LINES);
        }

        void Start()
        {
            // The history is added after this view, so it is looked up once everything woke.
            _history = GetComponent<ConsoleHistoryDefault>();
        }

        public void OnUpdateSelected(BaseEventData eventData)
        {
        }

        void Update()
        {
            if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject != gameObject)
            {
                EventSystem.current.SetSelectedGameObject(gameObject);
            }

            foreach (char c in Input.inputString)
            {
                if (c == '\b')
                {
                    _typed = _typed.Length > 0 ? _typed.Substring(0, _typed.Length - 1) : _typed;
                }
                else if (c == '\n' || c == '\r')
                {
                    if (_typed.Trim().Length > 0)
                    {
                        string line = _typed;
                        _typed = string.Empty;
                        if (_history != null)
                        {
                            _history.Add(line);
                        }
                        _controller.Execute(line);
                    }
                }
                else if (c != '`')
                {
                    _typed += c;
                }
            }

            if (_history != null && Input.GetKeyDown(KeyCode.UpArrow))
            {
                _typed = _history.Previous();
            }
            else if (_history != null && Input.GetKeyDown(KeyCode.DownArrow))
            {
                _typed = _history.Next();
            }

            _input.text = "> " + _typed;
        }
    }
}
