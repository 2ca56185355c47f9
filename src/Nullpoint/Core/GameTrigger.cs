/*
 * Lists game triggers for finishing loading, exiting, moving between states, toggling and spawn
 * events.
 */
#region INCLUDES

#endregion

#region NAMESPACE
namespace RENNOTIA.Nullpoint.Core
{
    public enum GameTrigger { LoadingCompleted, ExitState, GotoMainScreen, GotoSubstrate, GotoSuperStructure, GotoErrorState, SuperStructureToggle, SubstrateSpawned, ShipSpawned }
}
#endregion
