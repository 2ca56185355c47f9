#region INCLUDES

using UnityEngine;
#endregion

#region NAMESPACE
namespace RENNOTIA.Localization
{
    /// <summary>
    /// A text asset in the source language. The game ships no translation tables, so the text
    /// shown is the source text itself.
    /// </summary>
    public class LocalizedText : ScriptableObject
    {
        [SerializeField]
        private string _text;

        /// <summary>
        /// The text to show; setting it edits the source text.
        /// </summary>
        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        /// <summary>
        /// The untranslated text as authored.
        /// </summary>
        public string GetSourceText()
        {
            return _text;
        }
    }
}
#endregion
