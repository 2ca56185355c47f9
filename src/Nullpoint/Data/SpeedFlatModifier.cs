/*
 * Crew modifier that adjusts the agent's maximum speed by the signed amount, skipping entities
 * without an agent.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint.Data
{
	public class SpeedFlatModifier : CrewModifier
	{
		protected override void Modify(CompoundEntity crewEntity, float amount)
		{
			if(crewEntity.agent == null)
				return;
            
			crewEntity.agent.AdjustMaxSpeed(amount);
		}
	}
}
