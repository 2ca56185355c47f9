/*
 * Holds a crewmember's identity, appearance and combat modifiers on a CompoundEntity and builds
 * its look in the scene. On Start it can roll every value from CrewManager.current and then, if
 * asked, dress the model. Dressing puts textures onto the gender-matching skinned meshes,
 * instantiates gear, hair, beard and eyewear under the mount points, and rescales the mesh.
 * Serialize turns library assets into list indices and qualities into tokens, and Deserialize
 * reverses that and re-applies each quality to the entity. CrewManager.current must exist for
 * randomising, accuracy clamping and both save paths.
 */
using UnityEngine;

using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.Data;

using System;
using System.Collections.Generic;
using RENNOTIA.Nullpoint.Serialization;
using System.Linq;

namespace RENNOTIA.Nullpoint.Modules
{
	[RequireComponent(typeof(CompoundEntity))]
	public class StatsModule : BaseModule<CompoundEntity>, ISaveModule<StatsModuleSave>
	{
		/// <summary>
		/// Raised with the new name when the Name setter changes it, and from OnValidate during
		/// play; writing _name directly, as Deserialize does, raises nothing.
		/// </summary>
		public Action<string> NameChange;

		public bool RandomizeOnAwake;

		public bool ApplySettingsOnAwake;

		/// <summary>
		/// Passed to the name and portrait rolls in GetRandomStats.
		/// </summary>
		public bool RequireUnique;

		[Header("Base Statistics:")]
		[SerializeField, UnityEngine.Serialization.FormerlySerializedAs("Name")]
		private string _name;
		public PortraitObject Portrait;
		public GenderType gender;
		[Tooltip("The Object that will be scaled by the Scale modifier.")]
		public Transform ScaledMesh;

		[Header("Appearance Settings:")]
		public bool ApplyAppearanceToEmissive;
		[Tooltip("The Crewmember's appearance in the game world.")]
		public Texture2D SuitTexture;
		public Texture2D SkinTexture;
		[Tooltip("An aesthetic prefab applied to the crewmember's head for added distinctiveness.")]
		public GameObject Headgear;
		[Tooltip("An aesthetic prefab applied to the crewmember's  chest joint for added distinctiveness.")]
		public GameObject Chestgear;
		public GameObject Hair;
		public GameObject Beard;

		[Header("Equipment Mount Points:")]
		[Tooltip("The head joint of the model. The Headgear prefab is parented to this.")]
		public Transform HeadMountPoint;
		[Tooltip("The spine1 joint of the model. The Chest Gear prefab is parented to this.")]
		public Transform ChestMountPoint;

		[Tooltip("Male Variant meshes that should have the Suit texture applied."), Header("Male Mesh Types:")]
		public SkinnedMeshRenderer[] MaleBodyMeshes;
		[Tooltip("Male Variant meshes that should have the Skin Tone texture applied.")]
		public SkinnedMeshRenderer[] MaleSkinMeshes;
		[Header("Female Mesh Types:"), Tooltip("Female Variant meshes that should have the Suit texture applied.")]
		public SkinnedMeshRenderer[] FemaleBodyMeshes;
		[Tooltip("Female Variant meshes that should have the Skin Tone texture applied.")]
		public SkinnedMeshRenderer[] FemaleSkinMeshes;

		/// <summary>
		/// Read through AccuracyMod, which clamps it on every read; the stored raw value itself is
		/// never clamped.
		/// </summary>
		[UnityEngine.Serialization.FormerlySerializedAs("AccuracyMode"), Header("Functional Statistics:")]
		[Tooltip("Modifies the base accuracy of a weapon. This is applied as a percent multiplier to the base spread of a weapon.")]
		public float RawAccuracyMod;

		[UnityEngine.Serialization.FormerlySerializedAs("DeployBonus"), Tooltip("Modifier for the accuracy of a weapon during deploy mode. This is applied as a percent multiplier to the base spread.")]
		public float RawDeployMod;

		public float InteractMod;

		/// <summary>
		/// Range only limits the inspector slider; GetRandomStats and Deserialize assign whatever
		/// value they receive, and ApplyScaleModifier multiplies the mesh's scale by it.
		/// </summary>
		[Tooltip("The scale modifier applied to the base model. Used for creating slight size variations between crewmembers."), Range(0.95f, 1.05f), Header("Scale Settings:")]
		public float ScaleModifier = 1f;

		[SerializeField, Header("Placeholder Statistics:"), System.ComponentModel.DefaultValue(1)]
		private int _level;
		[Tooltip("Time for the progress bar displayed when entering/exiting the deploy state.")]
		public float RawDeploymentTime = 1f;
		[SerializeField]
		private List<CrewQuality> _perks;
		[SerializeField]
		private List<CrewQuality> _quirks;

		/// <summary>
		/// Hold the clones ApplyAppearance instantiates under the mount points, not the prefabs the
		/// public fields point to.
		/// </summary>
		private GameObject refHeadGear;
		private GameObject refChestGear;
		private GameObject refHair;
		private GameObject refBeard;
		private GameObject refEyeWear;

		/// <summary>
		/// Taken from the portrait and given to every renderer of the hair and beard clones.
		/// </summary>
		private Material refHairColor;

		#region Properties
		/// <summary>
		/// Clamped to CrewManager.current's min and max spread penalty, e.g. a raw 2.0 with a max
		/// of 1.5 reads as 1.5.
		/// </summary>
		public float AccuracyMod { get { return ClampAccuracy(RawAccuracyMod); } }

		public float DeployMod { get { return RawDeployMod; } }

		public float DeploymentTime { get { return RawDeploymentTime; } }

		public int Level { get { return _level; } }

		public List<CrewQuality> Perks { get { return _perks; } }

		public List<CrewQuality> Quirks { get { return _quirks; } }

		public string Name
		{
			get { return _name; }
			set
			{
				// Assigning the same name is a no-op, so listeners only hear real changes.
				if (_name == value) { return; }

				_name = value;

				if (NameChange != null)
				{ NameChange.Invoke(_name); }
			}
		}
		#endregion

		#region EssentialStuff
		protected void Start()
		{
			// Randomising is skipped silently when no CrewManager exists, leaving the inspector
			// values, which may still be applied below.
			if (RandomizeOnAwake && CrewManager.current != null) GetRandomStats();

			// Runs after randomising so the rolled textures, gear and portrait are the ones put on
			// the model.
			if (ApplySettingsOnAwake)
			{
				ApplyAppearance();
				ApplyScaleModifier();
			}
		}

		/// <summary>
		/// The portrait is rolled after the gender because it is picked per gender, and skin
		/// texture, hair and beard then come from that portrait.
		/// </summary>
		private void GetRandomStats()
		{
			//Set the name
			Name = CrewManager.current.GetRandomName(RequireUnique);

			//Get the random gender
			gender = CrewManager.current.GetRandomGender();

			//Get the random portrait
			Portrait = CrewManager.current.GetRandomPortrait(gender, RequireUnique);

			//Get the random gear
			ScaleModifier = CrewManager.current.GetRandomScale();
			SuitTexture = CrewManager.current.GetRandomTexture();
			SkinTexture = CrewManager.current.GetRandomSkinTexture(Portrait.SkinTone);
			Headgear = CrewManager.current.GetRandomHeadGear();
			Chestgear = CrewManager.current.GetRandomChestGear();
			Hair = Portrait.Hair;
			Beard = Portrait.Beard;

			//Set the sub-system values
			InteractMod = CrewManager.current.GetRandomInteractMod();

			//Default values (templating)
			_level = 1;

			//Assign random perks
			_perks = CrewManager.current.AddRandomPerks(_perks, CrewManager.current.StartingPerks);
			for (int i = 0; i < _perks.Count; i++)
			{ _perks[i].Apply(Entity); }

			//Assign random quirks
			_quirks = CrewManager.current.AddRandomQuirks(_quirks, CrewManager.current.StartingQuirks);
			for (int i = 0; i < _quirks.Count; i++)
			{ _quirks[i].Apply(Entity); }
		}
		#endregion

		/// <summary>
		/// Nothing here removes earlier clones, so each call adds another set of gear, hair, beard
		/// and eyewear under the mount points.
		/// </summary>
		private void ApplyAppearance()
		{
			// Gender only chooses meshes when both variants are filled; with one empty set the
			// other is used for either gender, e.g. no male bodies and two female ones means
			// nothing is hidden and both female meshes get the suit texture even for a male
			// crewmember.
			bool hasBothBodies = MaleBodyMeshes.Length > 0 && FemaleBodyMeshes.Length > 0;
			bool hasBothSkins = MaleSkinMeshes.Length > 0 && FemaleSkinMeshes.Length > 0;

			var inactiveMeshes = gender == GenderType.Male ? FemaleBodyMeshes : MaleBodyMeshes;
			if (inactiveMeshes != null && hasBothBodies)
			{ for (int i = 0; i < inactiveMeshes.Length; i++)
				{ inactiveMeshes[i].gameObject.SetActive(false); } }

			var inactiveSkins = gender == GenderType.Male ? FemaleSkinMeshes : MaleSkinMeshes;
			if (inactiveSkins != null && hasBothSkins)
			{ for (int i = 0; i < inactiveSkins.Length; i++)
				{ inactiveSkins[i].gameObject.SetActive(false); } }
			

			//Set both to valid assets
			var bodyMeshes = hasBothBodies ? gender == GenderType.Male ? MaleBodyMeshes : FemaleBodyMeshes : MaleBodyMeshes.Length > 0 ? MaleBodyMeshes : FemaleBodyMeshes;
			var skinMeshes = hasBothSkins ? gender == GenderType.Male ? MaleSkinMeshes : FemaleSkinMeshes : MaleSkinMeshes.Length > 0 ? MaleSkinMeshes : FemaleSkinMeshes;

			if (SkinTexture != null)
			{
				//Get all skin renderers
				for (int i = 0; i < skinMeshes.Length; i++)
				{
					// Reading .material gives this renderer its own material instance, so the
					// texture change does not reach other renderers sharing the original material.
					var renderer = skinMeshes[i].material;

					renderer.SetOverrideTag ("Reflection", "RenderReflectionOpaque");
					renderer.mainTexture = SkinTexture;
					// With the flag set, the same texture also drives the emission map.
					if (ApplyAppearanceToEmissive)
					{ renderer.SetTexture ("_EmissionMap", SkinTexture); }
				}
			}

			if (SuitTexture != null)
			{
				//Get all suit renderers
				for (int i = 0; i < bodyMeshes.Length; i++)
				{
					var renderer = bodyMeshes[i].material;

					renderer.SetOverrideTag ("Reflection", "RenderReflectionOpaque");
					renderer.mainTexture = SuitTexture;
					if (ApplyAppearanceToEmissive)
					{ renderer.SetTexture ("_EmissionMap", SuitTexture); }
				}
			}

			if (Headgear != null && HeadMountPoint != null)
			{
				//Instantiate the headgear, place it on the head
				refHeadGear = Instantiate(Headgear);
				refHeadGear.transform.SetParent(HeadMountPoint, false);
			}

			//Instantiate the suit, place on the chest if there is a normal mesh & chest mount point
			if (Chestgear != null && ChestMountPoint != null)
			{
				refChestGear = Instantiate(Chestgear);
				refChestGear.transform.SetParent(ChestMountPoint, false);
			}

			if(Portrait != null && Portrait.HairColor != null)
			{
				refHairColor = Portrait.HairColor;
			}

			// Hair is skipped whenever a headgear prefab is set, while beard and eyewear are still
			// added.
			if(Hair != null && Headgear == null && HeadMountPoint != null)
			{
				refHair = Instantiate(Hair);
				refHair.transform.SetParent(HeadMountPoint, false);

				if(refHairColor != null)
				{
					// Renderers in child objects of the clone are included.
					Renderer[] rend = refHair.GetComponentsInChildren<Renderer>();
					foreach( Renderer r in rend )
					{
						r.material = refHairColor;
					}
				}
			}

			if(Beard != null && HeadMountPoint != null)
			{
				refBeard = Instantiate(Beard);
				refBeard.transform.SetParent(HeadMountPoint, false);

				if(refHairColor != null)
				{
					Renderer[] rend = refBeard.GetComponentsInChildren<Renderer>();
					foreach( Renderer r in rend )
					{
						r.material = refHairColor;
					}
				}
			}

			if (Portrait != null && Portrait.EyeWear != null && HeadMountPoint != null)
			{
				refEyeWear = Instantiate(Portrait.EyeWear);
				refEyeWear.transform.SetParent(HeadMountPoint, false);
			}
		}

		/// <summary>
		/// Multiplies the current local scale instead of setting it, so calls compound: with
		/// ScaleModifier 1.02 a unit scale becomes 1.02 after one call and 1.0404 after two.
		/// </summary>
		private void ApplyScaleModifier()
        {
			if(ScaledMesh != null)
            {
				Vector3 newScale = new Vector3();
				newScale = ScaledMesh.localScale;
				newScale.x = newScale.x * ScaleModifier;
				newScale.y = newScale.y * ScaleModifier;
				newScale.z = newScale.z * ScaleModifier;
				ScaledMesh.localScale = newScale;
            } 
        }

		#region Helpers
		private float ClampAccuracy(float accuracy)
		{ return Mathf.Clamp(accuracy, CrewManager.current.MinAccuracySpreadPenalty, CrewManager.current.MaxAccuracySpreadPenalty); }
		#endregion

		/// <summary>
		/// Unity calls this when inspector values change; that edit writes _name and bypasses the
		/// setter, so the name is re-broadcast here while playing.
		/// </summary>
		private void OnValidate()
		{
			if (Application.isPlaying && NameChange != null)
			{ NameChange.Invoke(_name); }
		}
		
		public bool SaveOptional => false;

		/// <summary>
		/// Position of Portrait in the list for the current gender, so gender must be set first;
		/// the getter yields -1 when Portrait is not in that list and the setter throws for an
		/// index outside it.
		/// </summary>
		public int PortraitIndex
        {
			get
            {
				return gender == GenderType.Female ? CrewManager.current.Portrait_Lib.PortraitList_Female.IndexOf(Portrait) : CrewManager.current.Portrait_Lib.PortraitList_Male.IndexOf(Portrait);
            }
			set
            {
				Portrait = gender == GenderType.Female ? CrewManager.current.Portrait_Lib.PortraitList_Female[value] : CrewManager.current.Portrait_Lib.PortraitList_Male[value];
			}
        }
		public ModuleSave Serialize(ModuleSave existingSave, Dictionary<UnityEngine.Object, int> referenceLookup)
		{
			// Reuses a passed-in StatsModuleSave and creates a new ScriptableObject only when
			// existingSave is null or another type; its object name is the display name plus "
			// [Stats]".
			var stats = existingSave as StatsModuleSave ?? ScriptableObject.CreateInstance<StatsModuleSave>();
			stats.name = _name + " [Stats]";

			stats.DisplayName = _name;
			stats.Gender = gender;
			stats.PortraitIndex = PortraitIndex;
            stats.ScaleModifier = ScaleModifier;
			// Assets are stored as library indices; IndexOf gives -1 for an asset missing from its
			// library, which Deserialize reads as "keep the current field".
			stats.SuitTextureIndex = CrewManager.current.Texture_Lib.SuitTextures.IndexOf(SuitTexture);
			stats.SkinTextureIndex = CrewManager.current.GetSkinTextureIndex(Portrait.SkinTone, SkinTexture);
			stats.HeadGearIndex = CrewManager.current.HeadGear_Lib.Gear.IndexOf(Headgear);
			stats.ChestGearIndex = CrewManager.current.ChestGear_Lib.Gear.IndexOf(Chestgear);

			stats.InteractMod = InteractMod;
			stats.Level = Level;

			// Qualities are stored by token and resolved again through PerksLib and QuirksLib on
			// load.
			stats.PerkTokens = _perks.Select(x => x.Token).ToArray();
			stats.QuirkTokens = _quirks.Select(x => x.Token).ToArray();

			return stats;
		}

		public void Deserialize(SerializationManager manager, StatsModuleSave save)
		{
			// Turned off so a Start that runs after loading does not replace the loaded values
			// with random ones.
			RandomizeOnAwake = false;

			_name = save.DisplayName;
			// Must come before PortraitIndex below, since the index is resolved in this gender's
			// list.
			gender = save.Gender;

            // Hair, beard and skin texture depend on the portrait, so they are restored only when
            // a portrait index was saved.
            if (save.PortraitIndex != -1)
            {
				PortraitIndex = save.PortraitIndex;
				Hair = Portrait.Hair;
				Beard = Portrait.Beard;

				if(save.SkinTextureIndex != -1)
                { SkinTexture = CrewManager.current.GetSkinTexture(Portrait.SkinTone, save.SkinTextureIndex); }
			}

			ScaleModifier = save.ScaleModifier;

            if (save.SuitTextureIndex != -1)
            { SuitTexture = CrewManager.current.Texture_Lib.SuitTextures[save.SuitTextureIndex]; }

            if (save.HeadGearIndex != -1)
            { Headgear = CrewManager.current.HeadGear_Lib.Gear[save.HeadGearIndex]; }

            if (save.ChestGearIndex != -1)
            { Chestgear = CrewManager.current.ChestGear_Lib.Gear[save.ChestGearIndex]; }

            InteractMod = save.InteractMod;
            _level = save.Level;

			// Lists are emptied and refilled in save order, so index i is always the entry just
			// added, and each loaded quality is applied to the entity once.
			_perks.Clear();
			for (int i = 0; i < save.PerkTokens.Length; i++)
			{
				CrewQuality perk = CrewManager.current.PerksLib.ByToken(save.PerkTokens[i]);

				_perks.Add(perk);
				_perks[i].Apply(Entity);
			}

			_quirks.Clear();
			for (int i = 0; i < save.QuirkTokens.Length; i++)
			{
				CrewQuality quirk = CrewManager.current.QuirksLib.ByToken(save.QuirkTokens[i]);

				_quirks.Add(quirk);
				_quirks[i].Apply(Entity);
			}
		}
	}
}
