/*
 * Saves a sanity value, defaulting to 100, for SanityModule through the generic module save.
 */
using System.ComponentModel;
using RENNOTIA.Nullpoint.Modules;

namespace RENNOTIA.Nullpoint.Serialization {
	public class SanityModuleSave : ModuleSave<SanityModule, SanityModuleSave> {
		[DefaultValue( 100f )] public float CurrentSanity;
	}
}
