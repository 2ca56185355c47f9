using System.Collections.Generic;
using RENNOTIA.Nullpoint.Utilities;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Managers
{
    /// <summary>
    /// The game is paused (time stopped) while any lock token holds a pause; each menu that
    /// pauses releases only its own token.
    /// </summary>
    public class PauseManager : MonoBehaviour
    {
        #region Instance Fields

        private readonly HashSet<LockToken> _locks = new HashSet<LockToken>();

        #endregion
        #region Instance Properties

        public bool IsPaused { get { return _locks.Count > 0; } }

        #endregion
        #region Instance Methods

        public void RequestPause(LockToken token)
        {
            _locks.Add(token);
            Time.timeScale = 0f;
        }

        public void RequestUnpause(LockToken token)
        {
            _locks.Remove(token);
            if (!IsPaused)
            {
                Time.timeScale = 1f;
            }
        }

        #endregion
    }
}
