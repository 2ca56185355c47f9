using System.Collections.Generic;
using UnityEngine;

namespace RENNOTIA.DebugConsole
{
    /// <summary>
    /// The lines entered in the console, stepped through with Previous/Next like a shell history.
    /// </summary>
    public class ConsoleHistoryDefault : MonoBehaviour
    {
        readonly List<string> _entries = new List<string>();
        int _cursor;

        /// <summary>
        /// Adds a line and moves the cursor past the newest entry.
        /// </summary>
        public void Add(string line)
        {
            _entries.Add(line);
            _cursor = _entries.Count;
        }

        /// <summary>
        /// The entry before the cursor; stays on the oldest one.
        /// </summary>
        public string Previous()
        {
            if (_entries.Count == 0)
            {
                return string.Empty;
            }
            _cursor = Mathf.Max(_cursor - 1, 0);
            return _entries[_cursor];
        }

        /// <summary>
        /// The entry after the cursor; empty once past the newest one.
        /// </summary>
        public string Next()
        {
            _cursor = Mathf.Min(_cursor + 1, _entries.Count);
            return _cursor < _entries.Count ? _entries[_cursor] : string.Empty;
        }
    }
}
