/*
 * Keeps a shared, reference-counted table of what all acquired crew currently see, updated from
 * the gain and loss of sight callbacks, and answers nearest-visible queries against it. Each frame
 * it also scales the flashlight range from the current forward sight distance.
 */
using RENNOTIA.Nullpoint.Actions;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Environment;
using System.Collections.Generic;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Modules
{
	[RequireComponent(typeof(SphereCollider))]
	public class CrewLoSManager : LoSManager
	{
		public FlashLightModule flashlight;

		/// <summary>
		/// Each value counts how many acquired crew see the key. If two crew see a monster, its
		/// count is 2; when one loses sight it drops to 1, and when the other does, the entry is
		/// removed.
		/// </summary>
		public static Dictionary<VisibleEntity, int> CollectiveLOS = new Dictionary<VisibleEntity, int>(64);

		private static void AddVisibilityOf(VisibleEntity entity)
		{
			if (CollectiveLOS.ContainsKey(entity))
			{
				CollectiveLOS[entity]++;
			}
			else
			{
				CollectiveLOS.Add(entity, 1);
			}
		}

		/// <summary>
		/// Unknown keys are ignored, so a loss without a matching gain cannot drive a count
		/// negative.
		/// </summary>
		private static void RemoveVisibilityOf(VisibleEntity entity)
		{
			if (CollectiveLOS.ContainsKey(entity))
			{
				CollectiveLOS[entity]--;
				if (CollectiveLOS[entity] < 1)
				{
					CollectiveLOS.Remove(entity);
				}
			}
		}

		public static T GetClosestValidShared<T>(Visibility mask, CompoundEntity compoundEntity, float angle, float maxDistance) where T : VisibleEntity
		{
			// Starting at maxDistance limits results to that range; because the test is <=, an
			// equally close later entity replaces an earlier one, and candidates must also lie
			// within the angle of the agent.
			float closest = maxDistance;
			T closestEntity = null;
			var entityKeyCollection = CollectiveLOS.Keys;

			foreach (var entity in entityKeyCollection)
			{
				if (entity == null)
					continue;

				if (entity.EvaluateMask(mask))
				{
					T casted = entity as T;
					if (casted == null)
					{
						continue;
					}

					float distance = Vector3.Distance(compoundEntity.Position.position, casted.Position.position);

					if (distance <= closest && compoundEntity.agent.WithinAngle(casted.Position, angle))
					{
						closest = distance;
						closestEntity = casted;
					}
				}
			}
			return closestEntity;
		}

		protected override void Awake()
		{
			base.Awake();

			if (flashlight == null)
            {
				flashlight = Entity.flashLight;
			}
		}

		public void WitnessComradeDeath(CompoundEntity entity)
		{
			Entity.sanity.RemoveSanity(Entity.sanity.comradeDeathPenalty, false);
		}

		protected override void OnGainedSightOf(VisibleEntity entity)
		{
			if (Entity.acquisition.IsAcquired)
			{
				AddVisibilityOf(entity);
			}
			base.OnGainedSightOf(entity);
		}

		protected override void OnLostSightOf(VisibleEntity entity)
		{
			if (Entity.acquisition.IsAcquired)
			{
				RemoveVisibilityOf(entity);
			}
			base.OnLostSightOf(entity);
		}

		protected override void Update()
		{
			base.Update();
			// The range is a fraction of the deployed forward sight distance: a current 6 against
			// a deployed 12 gives 0.5.
			flashlight.SetRange((_forwardLoS_Current / LoS_Forward_Deployed));
		}
	}
}
