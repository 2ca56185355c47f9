using UnityEngine;

// ReSharper disable once CheckNamespace
namespace RENNOTIA.Nullpoint.States
{
	/// <summary>
	/// Base of the game's state behaviours on the GameStateMachine's Animator.
	/// </summary>
	public abstract class BaseState : StateMachineBehaviour
	{
	}
}
