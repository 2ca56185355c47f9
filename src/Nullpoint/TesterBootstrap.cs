/*
 * Bootstrap that starts a scene directly in one game state for testing. It requires a starting
 * state override, points the state machine at that state's tester variant, and sets up a test save
 * for the Substrate and SuperStructure states.
 */
using DunGen.Graph;
using RENNOTIA.Core;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Inventory;
using RENNOTIA.Nullpoint.Serialization;
using UnityEngine;

namespace RENNOTIA.Nullpoint
{
	public class TesterBootstrap : Bootstrap
	{
		[SerializeField] private GameState _startingStateOverride;
		[SerializeField, NullpointPicker(typeof(DungeonFlow), ResourceTypes.DungeonFlow, "Select Dungeon Flow", false)] private string _flowToken;
		[SerializeField] private string _testerBootstrapSaveAssetPath = "Assets/TesterBootstrap";
		
		protected override GameStateMachine InitStateMachine()
		{
			GameStateMachine machine = base.InitStateMachine();

			if(_startingStateOverride == GameState.None)
			{
				Log.Error(this, "Scene Tester will not initialize the game without an \"Starting State Override\" specified!");
				return null;
			}

			if(machine != null)
			{
				// Appends a suffix to the enum name, so Substrate becomes "Substrate.Tester".
				machine.StartingStateOverride = _startingStateOverride + ".Tester";
			}

			if(_startingStateOverride == GameState.Substrate ||
			   _startingStateOverride == GameState.SuperStructure)
			{
				// The test save uses the asset path and the picked flow token.
				NullpointApp.App.Save.SetupTesterBootstrapSave(_testerBootstrapSaveAssetPath, _flowToken);
			}
			
			return machine;
		}
	}
}
