/*
 * Enables this world UI only while SeenByLayers reports the entity as seen for visibilityMask; it
 * checks once in Awake and again on each visibility update.
 */
using UnityEngine;
using RENNOTIA.Nullpoint.Items;
using RENNOTIA.Core;

namespace RENNOTIA.Nullpoint.Modules
{
	[RequireComponent(typeof(VisibleEntity))]
    public class LOSDependentWorldUIModule : WorldUIModule
	{
        [EnumFlags]
        public Visibility visibilityMask;
				
		protected override void Awake ()
		{
			base.Awake ();
            Entity.VisibilityUpdated += OnVisibilityUpdated;
			OnVisibilityUpdated(Entity.VisibilityCount);
		}
		

		private void OnVisibilityUpdated (int visibilityCount)
		{
            enabled = Entity.SeenByLayers( visibilityMask );
		}
	}
}
