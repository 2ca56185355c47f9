using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.GameInput;
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace RENNOTIA.Nullpoint.States
{
	/// <summary>
	/// Play state of a loaded level: entering it hands the level's input to the controller of its
	/// mode (the crew in a substrate level and inside the ship, the ship outside it), which also
	/// lets the input module process input.
	/// </summary>
	public class InputModeState : BaseState
	{
		[SerializeField]
		private InputControllerType _inputMode;

		/// <summary>
		/// Called when entering a state.
		/// </summary>
		/// <param name="animator">Source animator.</param>
		/// <param name="stateInfo">Current state.</param>
		/// <param name="layerIndex">Layer index.</param>
		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			base.OnStateEnter(animator, stateInfo, layerIndex);

			GameManager.current.SetInputMode(_inputMode);
		}
	}
}
