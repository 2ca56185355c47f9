/*
 * Holds a stats module's saved data as public fields: display name, gender, portrait, scale, suit
 * and skin textures, gear indexes, interaction modifier, level, and perk and quirk token arrays.
 * The DefaultValue attributes only declare expected values and do not assign them.
 */
using RENNOTIA.Core;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Data;
using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Nullpoint.Scenes;
using RENNOTIA.Nullpoint.States;
using System.ComponentModel;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Serialization
{
	public class StatsModuleSave : ModuleSave<StatsModule, StatsModuleSave>
	{
		public string DisplayName;
		[DefaultValue(GenderType.Male)]
		public GenderType Gender;
		[DefaultValue(0)]
		public int PortraitIndex;
		[DefaultValue(1f)]
		public float ScaleModifier;
		[DefaultValue(0)]
		public int SuitTextureIndex;
		[DefaultValue(0)]
		public int SkinTextureIndex;
		/// <summary>
		/// Gear indexes declare -1 as their default, unlike the texture and portrait indexes, which
		/// declare 0.
		/// </summary>
		[DefaultValue(-1)]
		public int HeadGearIndex;
		[DefaultValue(-1)]
		public int ChestGearIndex;
		[DefaultValue(0f)]
		public float InteractMod;
		[DefaultValue(1)]
		public int Level;
		[DefaultValue(null)]
		public string[] PerkTokens;
		[DefaultValue(null)]
		public string[] QuirkTokens;
	}
}
