/*
 * Crew modifier that adds the signed amount to the entity's raw accuracy stat, skipping entities
 * without stats.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint.Data
{
	public class AccuracyFlatModifier : CrewModifier
	{
		protected override void Modify(CompoundEntity crewEntity, float amount)
		{
			if(crewEntity.stats == null)
				return;
            
			crewEntity.stats.RawAccuracyMod += amount;
		}
	}
}
