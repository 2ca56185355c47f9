/*
 * Shows a full-screen error canvas that has a player-facing message panel and a private panel with
 * a condensed stack trace. SetGeneral and SetError fill in the texts and store the main-button
 * callback; ShowError then logs the message and reveals the canvas. PasswordButton feeds button
 * values into a short recent-entries list, and a matching sequence swaps which of the two panels
 * is active. GetCleanedStackTrace rewrites trace lines of the form "Function (at
 * Path/File.cs:Line)" into a function line followed by an indented "File : Line" line.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using RENNOTIA.Core;
using RENNOTIA.Core.Collections;

namespace RENNOTIA.Nullpoint.Core
{
    public class ErrorScreenManager : MonoBehaviour
    {
        #region Static Fields

        private const string ERROR_PREFACE = "Uncaught Exception\n";
        private const string FUNC_FILE_DELIMITER = " (at ";
        private const string FILE_LINE_DELIMITER = ".cs:";
        private static readonly Notify Log = NotifyManager.GetInstance<ErrorScreenManager>();
        /// <summary>
        /// Each prefix is removed by plain Replace, in array order, so it disappears wherever it
        /// occurs in a function line, not only at the start.
        /// </summary>
        private static readonly string[] ClassCleanText = new[] { "RENNOTIA.", "Nullpoint.", "Core." };

        #endregion

        #region Instance Fields

        /// <summary>
        /// PasswordCheck compares the recent entries against this sequence, and its length is also
        /// passed to the RecentsList constructor in Awake.
        /// </summary>
        private readonly int[] _password = { 0, 0, 1, 3, 2, 1 };

        [SerializeField]
        private Canvas _canvas;

        [SerializeField]
        private Text _title;

        [SerializeField]
        private Text _mainButtonText; // Main button.

        [SerializeField]
        private GameObject _publicPanel; // Users

        [SerializeField]
        private Text _publicMessage; // Users

        [SerializeField]
        private GameObject _privatePanel;

        [SerializeField]
        private Text _privateMessage;

        [SerializeField]
        private Text _stackTrace; // Private

        /// <summary>
        /// The flag starts false, so Awake shows the public panel and hides the private one; each
        /// successful password check flips it.
        /// </summary>
        private bool _showPrivateMessage;
        private string _message;
        private OnErrorButtonPressed _errorButtonCallback;
        /// <summary>
        /// Created in Awake from _password.Length. PasswordCheck compares it with _password
        /// position by position.
        /// </summary>
        private RecentsList<int> _currentPasswordEntry;

        #endregion
        #region Unity Lifecycle

        /// <summary>
        /// The canvas stays hidden until ShowError is called, and the panel visibility starts from
        /// the current _showPrivateMessage value.
        /// </summary>
        private void Awake()
        {
            // Make the canvas disappear
            _canvas.enabled = false;

            // Enumerable to check the user input for a long string.
            _currentPasswordEntry = new RecentsList<int>(_password.Length);

            // Set these panels dormant
            _publicPanel.SetActive(!_showPrivateMessage);
            _privatePanel.SetActive(_showPrivateMessage);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Returns false while the stored entry count differs from the code length. Otherwise each
        /// entry is compared with the code value at the same index, and any mismatch returns false.
        /// </summary>
        private bool PasswordCheck()
        {
            if (_currentPasswordEntry.Length != _password.Length)
            {
                return false;
            }

            // for comparison
            for (int i = 0; i != _currentPasswordEntry.Length; i++)
            {
                if (_currentPasswordEntry.Get(i) != _password[i])
                {
                    return false;
                }
            }

            return true;
        }

        #endregion

        #region Public Methods

        public void SetGeneral(string title, string mainButton)
        {
            _title.text = title;
            _mainButtonText.text = mainButton;
        }

        /// <summary>
        /// The trace is cleaned once here. The same prefixed message goes to both panels, so
        /// swapping panels never changes which message is shown.
        /// </summary>
        public void SetError(OnErrorButtonPressed cb, string stackTrace, string errorMessage)
        {
            _errorButtonCallback = cb;

            _stackTrace.text = GetCleanedStackTrace(stackTrace);
            _message = ERROR_PREFACE + errorMessage;

            _publicMessage.text = _message;
            _privateMessage.text = _message;
        }

        /// <summary>
        /// Intended to follow SetError: it logs whatever _message currently holds and then makes
        /// the canvas visible.
        /// </summary>
        public void ShowError()
        {
            Log.Error(this, _message);
            _canvas.enabled = true;
        }

        public void MainButton()
        {
            if (_errorButtonCallback != null)
            {
                _errorButtonCallback();
            }
        }

        /// <summary>
        /// Each press adds its value and then re-runs the check, so the panels swap on the press
        /// that completes a matching sequence.
        /// </summary>
        public void PasswordButton(int value)
        {
            _currentPasswordEntry.Add(value);

            //add value to current password entry

            if (!PasswordCheck())
            {
                return;
            }

            // Flippidy floopidy
            _showPrivateMessage = !_showPrivateMessage;

            //activate private panel if actual devs are trying to fix it
            _publicPanel.SetActive(!_showPrivateMessage);
            _privatePanel.SetActive(_showPrivateMessage);
        }

        #endregion

        #region Static Methods

        private static string GetCleanedNamespace(string input)
        {
            // Loop through the namespaces we want removed.
            for (int i = 0; i < ClassCleanText.Length; i++)
            {
                input = input.Replace(ClassCleanText[i], string.Empty);
            }
            return input;
        }

        /// <summary>
        /// Returns an empty string for null or empty input; otherwise the output begins with a
        /// newline. Example: "RENNOTIA.Nullpoint.Core.Foo.Bar () (at Assets/Foo.cs:12)" becomes
        /// "\nFoo.Bar ()\n    Foo : 12".
        /// </summary>
        public static string GetCleanedStackTrace(string stackTrace)
        {
            #region Local Variables

            string outputText = string.Empty;

            #endregion

            if (string.IsNullOrEmpty(stackTrace))
            {
                return string.Empty;
            }

            // Break hard earned and deserving stack trace into its respected lines.
            string[] lineData = stackTrace.Split('\n');

            // for each line in the stack lines
            for (int i = 0; i < lineData.Length; i++)
            {
                // Splitting on " (at " separates the function text from the "Path/File.cs:Line)"
                // tail.
                string[] subLines = lineData[i].Split(new[] { FUNC_FILE_DELIMITER }, System.StringSplitOptions.None);
                // The pieces are read in pairs as function and file. A line without " (at " gives
                // a single piece, which still emits a function line and then a bare "     : "
                // line.
                for (int j = 0; j < subLines.Length; j += 2)
                {
                    string funcText = subLines[j];
                    string fileLineText = string.Empty;

                    // Safety if check, incase we have an empty array of subLines.
                    if (j + 1 < subLines.Length)
                    {
                        fileLineText = subLines[j + 1];
                    }

                    // Take away all the classes and replace them with no text.
                    outputText += "\n" + GetCleanedNamespace(funcText);

                    // Split also breaks out the line number from the file.  This obviously needs to stay.
                    string[] fileAndLineNumbers = fileLineText.Split(new[] { FILE_LINE_DELIMITER }, System.StringSplitOptions.None);
                    string fileText = string.Empty;
                    if (fileAndLineNumbers.Length > 0)
                    {
                        // The part before ".cs:" is a path without its extension;
                        // GetFileNameWithoutExtension keeps only the file name, and an empty part
                        // gives an empty name.
                        fileText = Path.GetFileNameWithoutExtension(fileAndLineNumbers[0]);
                    }
                    string lineText = string.Empty;
                    if (fileAndLineNumbers.Length > 1)
                    {
                        // Removing ")" strips the bracket that closes "(at ...)", leaving just the
                        // line number.
                        lineText = fileAndLineNumbers[1].Replace(")", string.Empty);
                    }

                    // Add the function, cs file and line number to the array of lines.
                    outputText += "\n    " + fileText + " : " + lineText;
                }
            }

            return outputText;
        }

        #endregion

        #region Public Types

        /// <summary>
        /// Signature of the main-button callback that SetError stores and MainButton invokes.
        /// </summary>
        public delegate void OnErrorButtonPressed();

        #endregion
    }
}
