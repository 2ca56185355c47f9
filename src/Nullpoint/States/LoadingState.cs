using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.Scenes;
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace RENNOTIA.Nullpoint.States
{
	/// <summary>
	/// Game state that handles loading scenes.
	/// </summary>
	public class LoadingState : BaseState
	{
		#region PUBLIC_METHODS
		/// <summary>
		/// Called when entering a state.
		/// </summary>
		/// <param name="animator">Source animator.</param>
		/// <param name="stateInfo">Current state.</param>
		/// <param name="layerIndex">Layer index.</param>
		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			base.OnStateEnter(animator, stateInfo, layerIndex);

			// Subscribed before the request so a load that finishes at once is still seen.
			NullpointApp.App.Load.LoadComplete += OnLoadComplete;

			if(NullpointApp.App.GameStateMachine.SkipSceneLoad)
			{
				// The tester path loads no scene and finishes through CompleteTesterLoad.
				NullpointApp.App.Load.RequestLoad(null, true, false);
			}
			else
			{
				LevelSettings thisLevel = NullpointApp.App.Save.CurrentLevelSettings;
				// Real loads need current level settings to pick a scene.
				if(thisLevel == null)
				{
					throw new NullpointException("Null level settings object.");
				}

				Scene scene = SceneManager.Instance.GetScene(thisLevel);
				NullpointApp.App.Load.RequestLoad(scene, false, false);
			}
		}

		private void OnLoadComplete()
		{
			if(NullpointApp.App.GameStateMachine.SkipSceneLoad)
			{
				// Tester loads need this extra step before the state machine moves on.
				NullpointApp.App.GameStateMachine.CompleteTesterLoad();
			}

			NullpointApp.App.GameStateMachine.SetTrigger(GameTrigger.LoadingCompleted);
		}

		/// <summary>
		/// Called when exiting a state.
		/// </summary>
		/// <param name="animator">Source animator.</param>
		/// <param name="stateInfo">Current state.</param>
		/// <param name="layerIndex">Layer index.</param>
		public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			base.OnStateExit(animator, stateInfo, layerIndex);
		}
		#endregion
	}
}
