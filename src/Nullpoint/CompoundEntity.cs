using DunGen;
using DunGen.Adapters;
using RENNOTIA.Nullpoint.Actions;
using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Combat;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Environment;
using RENNOTIA.Nullpoint.Inventory;
using RENNOTIA.Nullpoint.Items;
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Nullpoint.Serialization;
using RENNOTIA.Nullpoint.SimpleSelect;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RENNOTIA.Nullpoint
{
	/*
	 * Defines a combination of behaviors and corresponding actions for a compound entity such as a crew agent or monster.
	 * CompoundEntities MUST have either a rigidbody or character controller component.
	*/
	/// <summary>
	/// Center-point for accessing modules and behaviors. 
	/// Do not attach a copy of this script to children.
	/// </summary>
	public class CompoundEntity : DestructableEntity
	{
		/// <summary>
		/// Cache for GetModule, keyed by requested type; a null value means the type was looked up
		/// once and not found.
		/// </summary>
		private Dictionary<Type, Component> componentDict;

		#region modules
		[HideInInspector]
		public CharacterController controller;
		[HideInInspector]
		public Rigidbody Rigidbody;
		
		[HideInInspector]
		public BasicBehaviors behavior;
		[HideInInspector]
		public CrewAgentBehaviors crewBehavior;
		[HideInInspector]
		public AIBehaviors aiBehavior;
		[HideInInspector]
		public MovableAgent agent;

		//necessary to improve performance for raycasts
		[HideInInspector]
		public LoSManager los_Manager;
		[HideInInspector]
		public HearingModule hearingMod;

		[HideInInspector]
		public HearableModule hearableMod;

		[HideInInspector]
        public Selectable selectableMod;

		//For LoS when not using PhysX Raycasting
		[HideInInspector]
		public SkinnedMeshRenderer[] renderers;
		[HideInInspector]
		public CapsuleCollider Collider;

		[HideInInspector]
		public WorryModule worryMod;
		
		[HideInInspector]
        public WeaponModule weaponMod;
		[HideInInspector]
        public AnimationModule animationMod;

		[HideInInspector]
		public InventoryModule inventory;

		[HideInInspector]
		public StatsModule stats;

		[HideInInspector]
		public GUIModule gui;

		[HideInInspector]
		public AcquisitionModule acquisition;

		[HideInInspector]
		public DungenCharacter dungenCharacter;

		[HideInInspector]
		public BehaviorModifierModule behaviorModifier;

		[HideInInspector]
		public SanityModule sanity;

		[HideInInspector]
		private CrewOccludeeModule[] occludees;

		[NonSerialized]
		private CrewOccludeeModule _occludee;
		/// <summary>
		/// Returns the last active CrewOccludeeModule in the array when the cached one is null or
		/// inactive; stays null if none is active.
		/// </summary>
		public CrewOccludeeModule occludee
		{
			get
			{
				if (_occludee == null || (_occludee != null && !_occludee.gameObject.activeInHierarchy))
				{
					// Later matches overwrite earlier ones, so with several active occludees the
					// highest index wins.
					for (int i = 0; i < occludees.Length; i++)
					{
						if (occludees[i].gameObject.activeInHierarchy)
						{
							_occludee = occludees[i];
						}
					}
				}
				return _occludee;
			}
		}

		[HideInInspector]
        public FlashLightModule flashLight;

		[HideInInspector]
		public LOSDependentRendererModule losDependentRenderer;

		[HideInInspector]
		public FOWAgentModule fow;

		[HideInInspector]
		public MonsterId monsterId;

		[HideInInspector]
		private ISaveModule[] _saveModules; 
		#endregion

		protected override void Awake()
		{
			base.Awake();

			//Instantiate object orientate get systems
			componentDict = new Dictionary<Type, Component>();

			//Set modules up
			Collider = GetComponent<CapsuleCollider>();
			Rigidbody = GetComponent<Rigidbody>();
			controller = GetComponent<CharacterController>();

			// The behavior casts leave crewBehavior or aiBehavior null when the behavior is of the
			// other kind.
			behavior = GetComponent<BasicBehaviors>();
			crewBehavior = behavior as CrewAgentBehaviors;
			aiBehavior = behavior as AIBehaviors;
			agent = GetComponent<MovableAgent>();

			los_Manager = GetComponentInChildren<LoSManager>();
			worryMod = GetComponent<WorryModule>();

			weaponMod = GetComponent<WeaponModule>();
			animationMod = GetComponent<AnimationModule>();

			selectableMod = GetComponent<Selectable>();
			inventory = GetComponent<InventoryModule>();
			stats = GetComponent<StatsModule>();
			gui = GetComponent<GUIModule>();
			renderers = GetComponentsInChildren<SkinnedMeshRenderer>();
			acquisition = GetComponent<AcquisitionModule>();

			// The entity's destructable target is its behavior.
			destructable = behavior;


			//Re-parenting anomaly
			occludees = GetComponentsInChildren<CrewOccludeeModule>(true);

			dungenCharacter = GetComponent<DungenCharacter>();

			hearingMod = GetComponent<HearingModule>();
			hearableMod = GetComponent<HearableModule>();

			behaviorModifier = GetComponent<BehaviorModifierModule>();
			sanity = GetComponent<SanityModule>();

			flashLight = GetComponentInChildren<FlashLightModule>();
			losDependentRenderer = GetComponent<LOSDependentRendererModule>();

			fow = GetComponent<FOWAgentModule>();

			monsterId = GetComponent<MonsterId>();

			// Sorted by SaveOptional, so required modules (false) come before optional ones
			// (true).
			_saveModules = GetComponentsInChildren<ISaveModule>().OrderBy(x => x.SaveOptional).ToArray();
		}

		/// <summary>
		/// Sanity is charged before the base call, while thingsThatSeeMe still holds the watchers.
		/// </summary>
		public override void RemoveFromAllLOS()
		{
			//If this is a crewmember, lose some sanity since there are active monsters that know they died
			if (sanity != null)
			{
				sanity.ImpactfulDeath(thingsThatSeeMe.ToArray());
			}
			base.RemoveFromAllLOS();
		}

		/// <summary>
		/// Caches GetComponent results per type. A cached null is retried on each call, so a
		/// component added later is still found.
		/// </summary>
		public T GetModule<T>() where T : UnityEngine.Component
		{
			//has this entity processed this type yet?
			if (componentDict.ContainsKey(typeof(T)))
			{
				//has this type been searched for and found?
				if (componentDict[typeof(T)] == null)
				{
					//try to find the type and then storing, no swapping back
					componentDict[typeof(T)] = GetComponent<T>();
				}

				//return it
				return componentDict[typeof(T)] as T;
			}
			else
			{
				//add a new type and start searching
				componentDict.Add(typeof(T), GetComponent<T>());

				//return it
				return componentDict[typeof(T)] as T;
			}
		}

		/// <summary>
		/// True only once GetModule has been called for T, even if nothing was found; it does not
		/// check the GameObject itself.
		/// </summary>
		public bool Has<T>()
		{
			return componentDict.ContainsKey(typeof(T));
		}

		public ISaveModule[] GetSerializableModules()
		{
			return _saveModules;
		}
	}
}
