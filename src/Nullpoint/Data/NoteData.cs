/*
 * Asset holding a note's header text, header sprite and body text.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint.Data {
    public class NoteData : ScriptableObject {

        public string HeaderText;

        public Sprite OptionalHeaderImage;

        /// <summary>
        /// The inspector shows the body in a box 3 to 10 lines tall.
        /// </summary>
        [TextArea (3, 10)]
        public string BodyText;

    }
}
