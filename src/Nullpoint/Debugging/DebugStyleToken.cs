/*
 * Asset describing a text style: GetString wraps a string in rich-text bold, italic and color tags
 * according to three flags and a color.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint.Debugging {
    public class DebugStyleToken : ScriptableObject {
        private static readonly RENNOTIA.Core.Notify Log = RENNOTIA.Core.NotifyManager.GetInstance<DebugStyleToken>();

        private const string BOLD = "<b>{0}</b>";
        private const string ITALIC = "<i>{0}</i>";
        private const string COLOR = "<color={0}>{1}</color>";

        public bool bold;
        public bool italic;
        public bool tint;
        public Color color = Color.white;

        /// <summary>
        /// Includes alpha, so opaque white gives #FFFFFFFF.
        /// </summary>
        public string HexColor { get { return "#" + ColorUtility.ToHtmlStringRGBA(color); } }

        public string GetString(string input) {
            var ret = input;

            // Tags nest in the order bold, italic, color: "hi" with bold and tint set in opaque
            // red becomes <color=#FF0000FF><b>hi</b></color>.
            ret = bold ? string.Format(BOLD, ret) : ret;
            ret = italic ? string.Format(ITALIC, ret) : ret;
            ret = tint ? string.Format(COLOR, HexColor, ret) : ret;

            return ret;
        }

        public static DebugStyleToken Default {
            // Creates a new, unsaved instance on every read, with all flags off, so its GetString
            // returns the input unchanged.
            get {
                var token = CreateInstance<DebugStyleToken>();
                token.name = "Default DebugStyleToken";
                return token;
            }
        }
    }
}
