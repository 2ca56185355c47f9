/*
 * Lists the game's top-level states, with None as the zero default and a separate error state.
 */
#region INCLUDES
using RENNOTIA.Nullpoint.MecanimBehaviours;
using RENNOTIA.Nullpoint.Modules;
using UnityEngine;
#endregion

#region NAMESPACE
namespace RENNOTIA.Nullpoint.Core 
{
    public enum GameState { None, InitializeGame, MainScreen, Substrate, SuperStructure, ErrorState, ShipInterior, ShipExterior }
}
#endregion
