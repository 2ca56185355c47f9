/*
 * A game-specific DebugManager subclass that adds no members.
 */
using DebugConsole = RENNOTIA.DebugConsole;

namespace RENNOTIA.Nullpoint.Core
{
    public class GameDebugManager : DebugConsole.DebugManager
    {
    }
}
