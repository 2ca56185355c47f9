using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Entities;
using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.Scenes;
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace RENNOTIA.Nullpoint.States
{
	/// <summary>
	/// Game state that handles loading scenes.
	/// </summary>
	public class SceneEntityLoadingState : BaseState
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

			// Same flow as LoadingState, but the scene comes from the serialized entity and the
			// last flag is true.
			NullpointApp.App.Load.LoadComplete += OnLoadComplete;

			if(NullpointApp.App.GameStateMachine.SkipSceneLoad)
			{
				NullpointApp.App.Load.RequestLoad(null, true, true);
			}
			else
			{
				// _entity is set in the inspector; this path needs it to resolve a scene.
				Scene scene = SceneManager.Instance.GetScene(_entity);
				NullpointApp.App.Load.RequestLoad(scene, false, true);
			}
		}

		private void OnLoadComplete()
		{
			if(NullpointApp.App.GameStateMachine.SkipSceneLoad)
			{
				// Tester loads are completed before loading is signalled done.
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

		[SerializeField]
		private SceneEntity _entity;
	}
}
