/*
 * Handles an unacquired crew member: it joins the level's lost-crew list on Awake, and
 * SetAcquirable hides it from selection, visibility, collisions and sight while spawning a
 * CrewMemberIEO at its pose. When acquisition starts, the IEO is cancelled and destroyed;
 * InternalAcquire then undoes the hiding, removes the entity from the lost-crew list and, unless
 * loading a save, opens the new-survivor menu. ForceAcquire skips the interaction by calling the
 * IEO's completion delegate directly.
 */
using RENNOTIA.Nullpoint.Actions;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Environment;
using RENNOTIA.Nullpoint.Managers;
using System.Collections.Generic;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Modules
{
	public class CrewAcquisitionModule : AcquisitionModule
	{
		public GameObject CrewMemberIEOPrefab;
		public CrewMemberIEO IEO { get; private set; }

		protected override void Awake()
		{
			base.Awake();
			LevelDirector.Instance.LostCrew.Add(Entity);
		}

		void OnDestroy()
		{
			// Acquired crew have already left the list, so only unacquired ones are removed, and
			// nothing is removed while the level director is shutting down.
			if (!IsAcquired && !LevelDirector.ShuttingDown)
			{
				LevelDirector.Instance.LostCrew.Remove(Entity);
			}
		}

		public void ForceAcquire()
		{
			if (IEO == null)
			{
				ActionDebugger.LogError(Entity.behavior, this, "'{0}' CrewAcquisitionModule could not be force acquired because the CrewMemberIEO is null", RichTextName);
			}
			else if (IEO.InteractionComplete == null)
			{
				ActionDebugger.LogError(Entity.behavior, this, "'{0}' CrewAcquisitionModule could not be force acquired because the CrewMemberIEO '{1}' has not had its completion delegate subsribed to.", RichTextName, IEO.RichTextName);
			}
			else
			{
				IEO.InteractionComplete();
			}
		}

		public CrewMemberIEO SetAcquirable()
		{
            if (Entity.occludee != null)
                Entity.occludee.Unregister();
            else
                Log.Warning(Entity, "No CrewOccludeeModule was found on this Entity.");

            Entity.selectableMod.SetSelectable(false);

			gameObject.layer = Layer.Default;

			Entity.ChangeVisibilityLayer(VisibleEntity.Invisible);

			if (Entity.controller != null)
			{
				Entity.controller.enabled = false;
			}

			if (Entity.Collider != null)
			{
				Entity.Collider.enabled = false;
			}

			Entity.los_Manager.Initialize();
			Entity.los_Manager.SetDisplayLOS(false, false);
			Entity.los_Manager.SetToBlind();

			Entity.hitbox.Collider.enabled = false;

			//Disable Status icons
			Entity.gui.enabled = false;

			// The IEO spawns at this transform's position and rotation; if the prefab has no
			// CrewMemberIEO, an error is logged and null is returned.
			var i = Instantiate(CrewMemberIEOPrefab, transform.position, transform.rotation);
			IEO = i.GetComponent<CrewMemberIEO>();

			if (IEO == null)
			{
				Log.Error(this, "Couldn't locate CrewMemberIEO");
			}
			return IEO;
		}

		protected override void InternalAcquireInProgress()
		{
			CleanUpIEO();
		}
		
		protected override void InternalAcquire(bool fromDeserialization)
		{
			gameObject.name = "Crew Member " + Entity.stats.Name;

            Entity.selectableMod.SetSelectable(true);
            gameObject.layer = Layer.Entity;

			Entity.ChangeVisibilityLayer(Visibility.Crew);

			Entity.hitbox.Collider.enabled = true;

			// The capsule collider takes priority: the controller is re-enabled only when no
			// capsule collider exists.
			if (Entity.Collider != null)
			{
				Entity.Collider.enabled = true;
			}
			else if (Entity.controller)
			{
				Entity.controller.enabled = true;
			}

			Entity.los_Manager.OptimizeCollisions();
			Entity.los_Manager.SetDisplayLOS(true, true);
			Entity.los_Manager.SetToStandard();

			//Enable Status icons
			Entity.gui.enabled = true;
			LevelDirector.Instance.LostCrew.Remove(Entity);

			if (!fromDeserialization)
			{
				GameManager.current.MenuManager.ActivateNewSurvivorMenu(Entity);
			}
		}

		public void CleanUpIEO()
		{
			// Cancels any user still interacting, removes the IEO from sight, destroys it and
			// clears the reference, so a later ForceAcquire reports it as missing.
			if (!IEO) return;

			if (IEO.user)
			{
				IEO.Cancel(IEO.user);
			}

			IEO.RemoveFromAllLOS();
			Destroy(IEO.gameObject);
			IEO = null;
		}
	}
}
