using RENNOTIA.Nullpoint.Modules;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Environment
{
    /// <summary>
    /// An IEO that allows any Creature entity to interact with it as long as it has the corresponding LoS chunk pooled.
    /// </summary>
    public class ChestIEO : MultiAgentIEO
	{
		#region IEO implementation


		/// <summary>
		/// Always accepts and does nothing else: no claim, no progress and no completion are
		/// triggered here.
		/// </summary>
		public override bool Interact(CompoundEntity entity)
		{
			return true;
		}

		public override void BreakInteraction(CompoundEntity entity)
		{
			base.BreakInteraction(entity);
		}
	
		public override void Cancel()
		{
			base.Cancel();
		}
	
		public override void Cancel(CompoundEntity entity)
		{
			base.Cancel(entity);
		}

		#endregion 
	}
}
