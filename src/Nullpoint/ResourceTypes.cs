/*
 * Lists resource categories, with values running from zero in declared order starting at
 * TileToken.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint
{
    public enum ResourceTypes
    {
        TileToken,
        DoorToken,
        Item,
        Monster,
        BehaviorGraph,
        Scenes,
        DungeonFlow,
        LevelTransitionToken,
        ShipSystem
    }
}
