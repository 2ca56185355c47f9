/*
 * Base for anything line-of-sight managers can see: it carries a visibility layer bitmask and
 * counts the LoSManagers currently seeing it. Managers call AcquiredByLOS and RelinquishedByLOS in
 * pairs, keeping the viewer list and count in step and raising VisibilityUpdated with the new
 * count. RemoveFromAllLOS makes every viewer drop it at once. Awake caches optional modules and
 * disables the object when no Rigidbody exists on it or its children.
 */
using UnityEngine;
using RENNOTIA.Core;
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Nullpoint.Debugging;
using System;
using System.Collections.Generic;

namespace RENNOTIA.Nullpoint
{
	public abstract class VisibleEntity : MonoBehaviour
	{
		/// <summary>
		/// Static event raised with the entity once RemoveFromAllLOS has cleared it.
		/// </summary>
		public static Action<VisibleEntity> ForceRemovedFromLOS;

		private static readonly Notify Entity_Log = NotifyManager.GetInstance<VisibleEntity>();

		[SerializeField]
		private Visibility visibilityLayer = Invisible;

		public DebugStyleToken nameStyleToken;
		public string RichTextName { get { return nameStyleToken == null ? name : nameStyleToken.GetString(name); } }

		/// <summary>
		/// -1 has every bit set, so EvaluateMask with any non-zero mask is true on this layer.
		/// </summary>
		public static /* 'Visibility.Invisible' this value should never be used unless something is wrong! */
			Visibility Invisible { get { return (Visibility)(-1); } }

		public Visibility VisibilityLayer { get { return visibilityLayer; } }

		#region Visibility
		public System.Action<int> VisibilityUpdated;
		[HideInInspector]
		public WorldUIModule worldUI;
		[HideInInspector]
		public MinimapMarker minimapMarker;
		[HideInInspector]
		public SanityBleederModule sanityBleeder;

		protected int visibilityCount;
		public int VisibilityCount { get { return visibilityCount; } }
		#endregion

		public virtual Transform TargetingPosition { get { return transform; } }

		public virtual Transform Position { get { return transform; } }

		protected List<LoSManager> thingsThatSeeMe = new List<LoSManager>(); /* Does not need to be saved. */

		protected virtual void Awake()
		{
			worldUI = GetComponent<WorldUIModule>();
			minimapMarker = GetComponent<MinimapMarker>();
			sanityBleeder = GetComponent<SanityBleederModule>();

			if (GetComponentInChildren<Rigidbody>() == null)
			{
				Entity_Log.Error(this, name + " is a VisibleEntity that requires a Rigidbody in order to be perceived by the LOS system.");
				gameObject.SetActive(false);
			}
		}

		public virtual void ChangeVisibilityLayer(Visibility visibility)
		{
			visibilityLayer = visibility;
		}

		/// <summary>
		/// True when mask and layer share a bit: mask 0b0101 against layer 0b0100 gives 0b0100, so
		/// true; mask 0b0011 gives 0, so false.
		/// </summary>
		public bool EvaluateMask(Visibility mask)
		{
			return (mask & visibilityLayer) != 0;
		}

		public virtual VisibleEntity AcquiredByLOS(LoSManager los)
		{
			// A viewer acquiring twice is listed and counted twice and needs two relinquishes.
			thingsThatSeeMe.Add(los);
			visibilityCount++;

			if (VisibilityUpdated != null)
			VisibilityUpdated(visibilityCount);

			return this;
		}

		public virtual VisibleEntity RelinquishedByLOS(LoSManager los)
		{
			// An extra relinquish at zero only logs and leaves the count at zero; past this check
			// the count drops even if los was not in the list.
			if (visibilityCount == 0)
			{
				Entity_Log.Error(this, string.Format("Visibility count is already 0, however {0} '{1}' is attempting to relinquish vision of VisibleEntity '{2}'", los.GetType(), los.name, name));
				return this;
			}

			thingsThatSeeMe.Remove(los);
			visibilityCount--;

			if (VisibilityUpdated != null)
			VisibilityUpdated(visibilityCount);

			return this;
		}

		/// <summary>
		/// Tests the layers of the entities doing the seeing, not this entity's own layer.
		/// </summary>
		public bool SeenByLayers(Visibility mask)
		{
			for (int i = 0; i < thingsThatSeeMe.Count; i++)
			{
				if(thingsThatSeeMe[i].Entity.EvaluateMask(mask)) return true;
			}

			return false;
		}

		/**
		 * Should only be used in extreme circumstances such as deactivating the object.
		 */
		public virtual void RemoveFromAllLOS()
		{
			// Viewers are told first, then the list and count are reset, and both events fire with
			// the count already at zero.
			for (int i = 0; i < thingsThatSeeMe.Count; i++)
			{ thingsThatSeeMe[i].ForceLoseSight(this); }
			
			thingsThatSeeMe.Clear();
			visibilityCount = 0;

			if (ForceRemovedFromLOS != null)
			ForceRemovedFromLOS(this);

			if (VisibilityUpdated != null)
			VisibilityUpdated(0);
		}
	}
}
