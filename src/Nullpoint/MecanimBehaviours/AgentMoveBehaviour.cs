/*
 * On entering, cross-fades layer 0 into MoveBlend over 0.1 normalized time, starting at a random
 * normalized offset.
 */
using RENNOTIA.Core;
using UnityEngine;

namespace RENNOTIA.Nullpoint.MecanimBehaviours
{
	public class AgentMoveBehaviour : StateMachineBehaviour
	{
		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			animator.CrossFade("MoveBlend", .1f, 0, Random.value);
		}
	}
}
