/*
 * Lists three lock tokens: pause menu, new survivor menu and error state.
 */
using UnityEngine;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Debugging;

namespace RENNOTIA.Nullpoint.Utilities
{
    public enum LockToken { PauseMenu, NewSurvivorMenu, ErrorState }
}
