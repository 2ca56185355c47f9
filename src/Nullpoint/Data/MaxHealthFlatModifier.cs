/*
 * Crew modifier that adjusts the entity's maximum health by the signed amount, skipping entities
 * without a health module.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint.Data
{
	public class MaxHealthFlatModifier : CrewModifier
	{
		protected override void Modify(CompoundEntity crewEntity, float amount)
		{
			if(crewEntity.healthMod == null)
				return;
            
			crewEntity.healthMod.AdjustMaxHealth(amount);
		}
	}
}
