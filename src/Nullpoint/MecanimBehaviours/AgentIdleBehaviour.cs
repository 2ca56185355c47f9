/*
 * On entering this state, clears any pending Knockback and Flinch triggers so they cannot fire a
 * transition later.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint.MecanimBehaviours
{
	public class AgentIdleBehaviour : StateMachineBehaviour
	{
		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			animator.ResetTrigger("Knockback");
			animator.ResetTrigger("Flinch");
		}
	}

}
