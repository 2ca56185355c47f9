/*
 * Adds the ship state toggle while the animator is inside this sub-state machine and removes it on
 * exit, making each change before the base handler runs.
 */
using RENNOTIA.Nullpoint.Core;
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace RENNOTIA.Nullpoint.States
{
	public class SuperStructureState : BaseState
	{
		public override void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
		{
			NullpointApp.App.GameStateMachine.AddShipStateToggle();

			base.OnStateMachineEnter(animator, stateMachinePathHash);
		}

		public override void OnStateMachineExit(Animator animator, int stateMachinePathHash)
		{
			NullpointApp.App.GameStateMachine.RemoveShipStateToggle();

			base.OnStateMachineExit(animator, stateMachinePathHash);
		}
	}
}
