/*
 * Lets animator states, configured in the inspector, reset triggers and set bools on entry or
 * exit, optionally only while their layer carries weight. Each event filters both arrays by
 * TriggerType and applies the matching entries, triggers first.
 */
using System;
using RENNOTIA.Core;
using UnityEngine;

namespace RENNOTIA.Nullpoint.MecanimBehaviours
{
	[Serializable]
	public class VariableSettingData
	{
		public string variableName;
		public TriggerType stateEventType;
	}

	[Serializable]
	public class BoolVariableSettingData : VariableSettingData
	{
		public bool boolValue;
	}

	public class VariableSetterBehaviour : StateMachineBehaviour
	{
		public VariableSettingData[] triggers;
		public BoolVariableSettingData[] bools;
		public bool checkLayerWeight = false;

		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			// With checkLayerWeight on, a layer at zero weight skips every entry.
			if (!checkLayerWeight || animator.GetLayerWeight(layerIndex) > Mathf.Epsilon)
			{
				CheckTriggers(animator, TriggerType.OnEnter);
				CheckBools(animator, TriggerType.OnEnter);
			}
		}

		void CheckBools(Animator animator, TriggerType targetType)
		{
			for (int i = 0; i < bools.Length; i++)
			{
				if (bools[i].stateEventType == targetType)
				{
					animator.SetBool(bools[i].variableName, bools[i].boolValue);
				}
			}
		}

		void CheckTriggers(Animator animator, TriggerType targetType)
		{
			for (int i = 0; i < triggers.Length; i++)
			{
				if (triggers[i].stateEventType == targetType)
				{
					// Entries in triggers are reset rather than set, which clears any pending
					// trigger.
					animator.ResetTrigger(triggers[i].variableName);
				}
			}
		}

		public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			if (!checkLayerWeight || animator.GetLayerWeight(layerIndex) > Mathf.Epsilon)
			{
				CheckTriggers(animator, TriggerType.OnExit);
				CheckBools(animator, TriggerType.OnExit);
			}
		}
	}
}
