/*
 * While a knockback animator state runs, turning is switched off on the animated object's
 * CompoundEntity agent, then restored on exit with the Knockback bool cleared.
 */
using RENNOTIA.Nullpoint;
using UnityEngine;

public class KnockbackBehaviour : StateMachineBehaviour
{
    private CompoundEntity _entity;

    private CompoundEntity GetEntity(Animator animator)
    {
        // Only a found component stays cached; a null result is looked up again on the next call.
        if (_entity != null) return _entity;

        _entity = animator.gameObject.GetComponent<CompoundEntity>();
        return _entity;
    }
    private bool HasAgent(Animator animator)
    {
        return GetEntity(animator) != null && GetEntity(animator).agent != null;
    }

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (HasAgent(animator))
            GetEntity(animator).agent.DisableTurning();
    }
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (HasAgent(animator))
            GetEntity(animator).agent.EnableTurning();

        // Cleared outside the agent check, so the flag resets even without an agent.
        animator.SetBool("Knockback", false);
    }
}
