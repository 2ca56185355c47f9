/*
 * Renders the reflection probes under a DunGen tile once the static LevelGenerator.Initialized
 * event fires. Awake subscribes BakeProbes and OnDestroy removes it, and BakeProbes also removes
 * itself once it finds a Tile component. When the tile's placement bounds differ from its
 * BoxCollider bounds, the collider is resized to enclose the static child colliders, and each
 * probe's X and Z sizes are swapped before it is rendered.
 */
using UnityEngine;
using RENNOTIA.Core;
using RENNOTIA.Nullpoint.Core;

namespace RENNOTIA.Nullpoint.Environment.FX
{
    /// <summary>
    /// Handles automatic probe generation on startup.
    /// </summary>
    public class TileReflectionProbeManager : MonoBehaviour
    {
        private static readonly Notify Log = NotifyManager.GetInstance<TileReflectionProbeManager>();

        void Awake()
        {
            // The event is static, so this subscription keeps the component referenced until
            // OnDestroy removes it.
            LevelGenerator.Initialized += BakeProbes;
        }

        void OnDestroy() {
            LevelGenerator.Initialized -= BakeProbes;
        }

        private void BakeProbes()
        {
            DunGen.Tile tile = GetComponent<DunGen.Tile>();
            // Without a Tile component the handler stays subscribed and returns early on every
            // later event.
            if (tile==null) {
				return;
            }
            // Unsubscribing here makes the bake run once per tile even if Initialized is raised
            // again.
            LevelGenerator.Initialized -= BakeProbes;

            ReflectionProbe[] probes = GetComponentsInChildren<ReflectionProbe>();            

            // Accomodate for the rotation of the tile.
            // ( If it's a corridor, we need to flip the X and Z axis )
            Bounds tileBounds = GetComponent<DunGen.Tile>().Placement.Bounds;
            BoxCollider boundsCollider = GetComponent<BoxCollider>();

			if (boundsCollider == null) {
				Log.Error(this, "Could not find a BoxCollider. Aborting.");
				return;
			}

            // Bounds equality compares both center and extents, so a shifted center with an equal
            // size also counts as rotated.
            bool rotated = tileBounds != boundsCollider.bounds;

            // Prepare our bounds boundingbox to fit our geometry.
            if (rotated)
            {
                // GetComponentsInChildren below also returns this BoxCollider, so shrinking it
                // first stops its old size from widening the fit.
                boundsCollider.center = Vector3.zero;
                boundsCollider.size = Vector3.zero;

                Bounds fitBounds = new Bounds();
                bool hasFitBounds = false;

                // Only static colliders count, and the first one seeds fitBounds so the default
                // zero Bounds at the origin is never encapsulated.
                foreach (Collider col in GetComponentsInChildren<Collider>())
                {
                    if (col.gameObject.isStatic)
                    {
                        if (!hasFitBounds)
                        {
                            fitBounds = col.bounds;
                            hasFitBounds = true;
                        }
                        else
                        {
                            fitBounds.Encapsulate(col.bounds);
                        }
                    }
                }

                // Only the size is applied and the center stays at zero; with no static collider
                // the size stays zero.
                boundsCollider.size = fitBounds.size;
            }

            // Make sure center point is set to 0,0,0 and switch sizes
            // if the tile is rotated.
            for( int i=0; i < probes.Length; ++i ) {
                if ( rotated ) {
                    // A nonzero center stops the whole loop, so later probes are left unrendered.
                    if (probes[i].center != Vector3.zero) {
						Log.Error(this, "Reflection Probes need a center of [0,0,0]!!!");
						return;
                    }

                    // Swaps X and Z of the probe's world bounds, so a size of (10, 3, 4) becomes
                    // (4, 3, 10).
                    probes[i].size = new Vector3(
                        probes[i].bounds.size.z, 
                        probes[i].bounds.size.y, 
                        probes[i].bounds.size.x);
                }

                // Runs for every probe, rotated or not.
                probes[i].RenderProbe();
            }
        }
    }
}
