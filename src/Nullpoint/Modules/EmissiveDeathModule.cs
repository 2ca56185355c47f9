/*
 * Fades the emission color of the listed renderers toward EmissiveDeathColor once the entity's
 * HealthModule raises its death event. Start records each material's starting emission color, the
 * death callback arms the fade, and Update advances the blend over LerpTime seconds.
 */
using UnityEngine;
using System.Collections.Generic;
using RENNOTIA.Nullpoint.UI;
using RENNOTIA.Nullpoint.Serialization;
using RENNOTIA.Nullpoint.Behavior;

namespace RENNOTIA.Nullpoint.Modules
{
	/// <summary>
	/// When enabled, interpolates the passed in emissive material's color to the desired color.
	/// 
	/// Designer Settings:
	/// Emissive: Max value 8 due to built in unity tone mapping controls.
	/// </summary>
	public class EmissiveDeathModule : BaseModule<DestructableEntity>
    {
		public List<Renderer> Emissives = new List<Renderer>();
		public float LerpTime = 1.0f;
		public Color EmissiveDeathColor;
        float interpolator;
        bool deathTriggered;

        List<Color[]> initialEmissiveColors = new List<Color[]>();

        void Start(){
            // Get death event listener.
            if(Entity.healthMod != null)
            {
                Entity.healthMod.DeathEvent.AddListener(TriggerEmissiveDeath);
            }

            // Save initial
            foreach(Renderer rend in Emissives)
            {
                // Reading materials gives this renderer its own material copies. Storing them as
                // shared lets later SetColor calls change only this renderer.
                rend.sharedMaterials = rend.materials;
                Material[] mats = rend.sharedMaterials;
                List<Color> colorArr = new List<Color>();
                foreach(Material mat in mats)
                {
                    colorArr.Add(mat.GetColor("_EmissionColor") );
                }

                // Stored per renderer in Emissives order, so index i here matches Emissives[i] in
                // UpdateEmissives.
                initialEmissiveColors.Add(colorArr.ToArray());
            }
        }

        void TriggerEmissiveDeath()
        {
            interpolator = 0f;
            deathTriggered = true;
        }

        void UpdateEmissives()
        {
            for(int i = 0; i < Emissives.Count; i++)
            {   
                // From shared mat list.
                Material[] mats = Emissives[i].sharedMaterials;
                for(int j = 0; j < initialEmissiveColors[i].Length; j++)
                {
                    Color emissiveColor = Color.Lerp(initialEmissiveColors[i][j], EmissiveDeathColor, interpolator);
                    mats[j].SetColor("_EmissionColor", emissiveColor);
                }
            }
        }

        void Update(){
            if(deathTriggered && interpolator < 1.0f)
            {
                // With LerpTime 2 the blend gains dt/2 each frame and reaches 1 after 2 seconds.
                // Color.Lerp clamps, so a last step past 1 still lands exactly on the death color.
                interpolator += Time.deltaTime / LerpTime;
                UpdateEmissives();
            }
        }
    }
}
