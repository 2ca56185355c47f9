/*
 * Base for crew modifiers: subclasses implement Modify, and Remove passes the negated amount, so
 * applying and then removing the same amount cancels out.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint.Data
{
	public abstract class CrewModifier : ScriptableObject
	{
		protected abstract void Modify(CompoundEntity crewEntity, float amount);
		
		public virtual void Apply(CompoundEntity crewEntity, float amount)
		{
			Modify(crewEntity, amount);
		}

		public virtual void Remove(CompoundEntity crewEntity, float amount)
		{
			Modify(crewEntity, -amount);
		}
	}
}
