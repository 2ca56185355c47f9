/*
 * When an attack state exits on a layer with non-zero weight, invokes the owning entity's
 * weaponMod.AttackComplete callback if one is set. The entity lookup is cached per behaviour
 * instance after it is first found.
 */
using RENNOTIA.Core;
using UnityEngine;

namespace RENNOTIA.Nullpoint.MecanimBehaviours
{
	public class AttackBehaviour : StateMachineBehaviour
	{
		CompoundEntity _entity;

		private CompoundEntity GetCompoundEntity(Animator animator)
		{
			if (_entity != null) return _entity;
			_entity = animator.GetComponent<CompoundEntity>();
			return _entity;
		}

		public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			if (animator.GetLayerWeight(layerIndex) > Mathf.Epsilon)
			{
				CompoundEntity entity = GetCompoundEntity(animator);
				if (entity != null && entity.weaponMod.AttackComplete != null)
				{
					entity.weaponMod.AttackComplete();
				}
			}
		}
	}


	/// <summary>
	/// Inherits the exit handling unchanged, as a distinct type that can be attached to states.
	/// </summary>
	public class ShamblerAttackBehaviour : AttackBehaviour
	{
	}
}
