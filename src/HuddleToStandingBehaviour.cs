/*
 * On leaving this animator state, re-enables the entity's turning and, only when crew size is
 * zero, calls CrewMemberStandup with that entity.
 */
using RENNOTIA.Nullpoint.Managers;
using UnityEngine;

public class HuddleToStandingBehaviour : StateMachineBehaviour 
{
	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		RENNOTIA.Nullpoint.CompoundEntity entity = animator.GetComponent<RENNOTIA.Nullpoint.CompoundEntity>();
		entity.agent.EnableTurning();
		if (CrewManager.current.CrewSize == 0)
		{
			CrewManager.current.CrewMemberStandup(entity);
		}
	}
}
