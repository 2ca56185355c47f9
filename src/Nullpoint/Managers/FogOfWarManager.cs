/*
 * Builds a top-down fog-of-war mask over the scene. Initialize pads the given bounds, sizes two
 * RenderTextures from the padded XZ extents and texelDensity, and creates two orthographic cameras
 * that look straight down and render only the fog-of-war layer into them. The cache camera clears
 * depth only, so its texture keeps earlier frames' color, while the live camera clears to black
 * every frame. Markers are spawned from prefabs. GetBufferCoordinate maps world positions into the
 * mask's 0..1 space using the same padded bounds, so Initialize must run before it.
 */
using RENNOTIA.Core;
using RENNOTIA.GFX;
using RENNOTIA.GFX.Shaders;
using RENNOTIA.GFX.Utils;
using RENNOTIA.Nullpoint.Environment;
using System.Collections.Generic;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Managers
{
	public class FogOfWarManager : MonoBehaviour
	{
		private static readonly Notify Log = NotifyManager.GetInstance<FogOfWarManager>();

		/// <summary>
		/// Cached by the Instance getter.
		/// </summary>
		private static FogOfWarManager instance;

		/// <summary>
		/// How many pixels-per-meter the FOW Mask RenderTexture allocates
		/// </summary>
		[Tooltip("How many pixels-per-meter the FOW Mask RenderTexture allocates")]
		public float				texelDensity = 1f;

		public GameObject agentMarkerPrefab;
		public GameObject deathMarkerPrefab;
		public float							fogPlaneHeight;
		
		[SerializeField]
		private RenderTexture					maskTex;
		[SerializeField]
		private RenderTexture					liveMaskTex;
		public FogOfWarEffect					effect;

		public float							padding = 20f;

		private Bounds							bounds;
		public Camera							fowCamera;
		public Camera							fowLiveCamera;
		public Renderer							debugQuad;

		/// <summary>
		/// Only agent markers are listed here; death markers are never added.
		/// </summary>
		private List<FogOfWarAgentMarker>		markers = new List<FogOfWarAgentMarker>(5);


		[SerializeField]
		private float							radius;
		
		public Transform						pointTester;

		/// <summary>
		/// Padded XZ half-size and center, set by Initialize and read by GetBufferCoordinate.
		/// </summary>
		private Vector2							extends2D;
		private Vector2							center2D;

		/// <summary>
		/// On first access, finds a FogOfWarManager in the scene and caches it; stays null if none
		/// exists.
		/// </summary>
		public static FogOfWarManager Instance
		{
			get
			{
				if(instance == null) instance = FindObjectOfType<FogOfWarManager>();

				return instance;
			}
		}

		/// <summary>
		/// Mask RenderTexture that represents the FOW mask for Bounds
		/// </summary>
		public RenderTexture Buffer
		{
			get { return maskTex; }
		}

		public RenderTexture LiveBuffer
		{
			get { return liveMaskTex; }
		}

		public Plane plane { get; private set; }
		public float AgentMarkerRadius { get { return radius; } }
		
		[System.NonSerialized]
		private Quad							quad;
		public Quad Quad { get { return quad; } }

		#region UNITY INHERITANCE

		//----------------------------------------------------------------------------
		private void Awake()
		{
			if(debugQuad != null) debugQuad.gameObject.SetActive(false);
		}

		//----------------------------------------------------------------------------
		public void Initialize(Bounds sceneBounds)
		{
			bounds = sceneBounds;
			// Padding is added on all three axes, so the height grows too, which raises the
			// cameras placed at center plus extents.y.
			bounds.extents += (Vector3.one * padding);
			extends2D = new Vector2(bounds.extents.x, bounds.extents.z);
			center2D = new Vector2(bounds.center.x, bounds.center.z);

			plane = new Plane(Vector3.up, Vector3.up * fogPlaneHeight);
			quad = new Quad(bounds);

			// Each half-extent times texelDensity is rounded up and then doubled, so both sizes
			// are even. For example, extents.x of 45 at density 1 gives 90 pixels, and 45.3 gives
			// 92.
			maskTex = new RenderTexture(2 * Mathf.CeilToInt(bounds.extents.x * texelDensity),
										2 * Mathf.CeilToInt(bounds.extents.z * texelDensity), 0);
			maskTex.name = "FOW Cache Mask Buffer";
			maskTex.generateMips = false;
			maskTex.filterMode = FilterMode.Trilinear;
			maskTex.wrapMode = TextureWrapMode.Clamp;

			/// OSX: Temporary stop-gap: We need Unity to force OpenGL _clear_ whenever it allocates
			/// new RenderTextures because OpenGL apparently doesn't implicitly clear memory before drawing,
			/// so it results in the effect where old frame trails behind the leftover blit.
			Log.Warning("OSX: Force-clearing RenderTexture. This is implemented as platform-specific and is intended to be a temporary stop-gap for OpenGL.");
			// Blits black into the cache buffer once, since its camera never clears color.
			Material tempMat = new Material(ShaderLib.ImageFX.BlitColor);
			tempMat.SetColor("_Color", Color.black);
			ImageEffects.ClearRenderTexture(tempMat, maskTex);

			GameObject fowCameraGO = new GameObject("FOW Cache Camera");
			fowCameraGO.transform.position = bounds.center + (Vector3.up * bounds.extents.y);
			
			fowCamera = fowCameraGO.AddComponent<Camera>();
			fowCamera.orthographic = true;
			fowCamera.targetTexture = maskTex;
			// Orthographic size is half the vertical view, so extents.z spans the full depth; the
			// aspect of x over z then widens the view to 2 * extents.x.
			fowCamera.orthographicSize = bounds.extents.z;
			fowCamera.transform.forward = -Vector3.up;

			fowCamera.aspect = (2 * bounds.extents.x) / (2 * bounds.extents.z);
			fowCamera.cullingMask = Layer.GetMask(Layer.FogOfWar);

			// A depth-only clear leaves the previous color in maskTex, so what was drawn earlier
			// stays.
			fowCamera.clearFlags = CameraClearFlags.Depth;
			fowCamera.backgroundColor = Color.black;

			// A lower depth than the main camera makes this camera render earlier in the frame;
			// this requires Camera.main to exist.
			fowCamera.depth = Camera.main.depth - 2;


			liveMaskTex = new RenderTexture(maskTex.width, maskTex.height, 0);
			liveMaskTex.name = "FOW Live Mask Buffer";
			liveMaskTex.generateMips = false;
			liveMaskTex.filterMode = FilterMode.Trilinear;
			liveMaskTex.wrapMode = TextureWrapMode.Clamp;

			fowCameraGO = new GameObject("FOW Live Camera");
			fowCameraGO.transform.position = bounds.center + (Vector3.up * bounds.extents.y);
			
			fowCamera = fowCameraGO.AddComponent<Camera>();
			fowCamera.orthographic = true;
			fowCamera.targetTexture = liveMaskTex;
			fowCamera.orthographicSize = bounds.extents.z;
			fowCamera.transform.forward = -Vector3.up;

			fowCamera.aspect = (2 * bounds.extents.x) / (2 * bounds.extents.z);
			fowCamera.cullingMask = Layer.GetMask(Layer.FogOfWar);

			// The live buffer is wiped each frame, so it holds only what the fog-of-war layer
			// shows now.
			fowCamera.clearFlags = CameraClearFlags.Color;
			fowCamera.backgroundColor = Color.black;

			fowCamera.depth = Camera.main.depth - 2;


			if(debugQuad != null)
			{
				// Reading material makes a per-renderer copy, which then becomes the shared
				// material that displays the cache mask.
				debugQuad.sharedMaterial = debugQuad.material;
				debugQuad.sharedMaterial.SetTexture("_MainTex", maskTex);
				// Lays the quad flat at y 0, scaled to the padded XZ bounds, on the ignore-raycast
				// layer.
				debugQuad.transform.localRotation = Quaternion.Euler(new Vector3(90, 0, 0));
				debugQuad.transform.position = new Vector3(bounds.center.x, 0, bounds.center.z);
				debugQuad.transform.localScale = new Vector3(bounds.extents.x * 2, bounds.extents.z * 2, 1);
				debugQuad.gameObject.layer = Layer.IgnoreRaycast;
				debugQuad.gameObject.SetActive(true);
			}
		}

		public FogOfWarAgentMarker RequestAgentMarker(Transform markerTarget)
		{
			GameObject markerGO = GameObject.Instantiate(agentMarkerPrefab);
			FogOfWarAgentMarker newMarker = markerGO.GetComponent<FogOfWarAgentMarker>();
			// The marker gets the target transform; RemoveMarker only drops it from the list and
			// does not destroy its GameObject.
			newMarker.target = markerTarget;

			markers.Add(newMarker);

			return newMarker;
		}

		public FogOfWarMarker RequestAgentDeathMarker(Transform markerTarget)
		{
			GameObject markerGO = GameObject.Instantiate(deathMarkerPrefab);
			FogOfWarMarker newMarker = markerGO.GetComponent<FogOfWarMarker>();
			// Copies the target's pose once; the marker does not keep a reference to the target.
			newMarker.transform.position = markerTarget.position;
			newMarker.transform.rotation = markerTarget.rotation;

			return newMarker;
		}

		public void RemoveMarker(FogOfWarAgentMarker marker)
		{
			markers.Remove(marker);
		}

		/// <summary>
		/// Returns the XZ position normalized over the padded bounds, with no clamping. For
		/// example, with center (0,0) and extents (50,50), the world point x=25, z=-25 gives bl
		/// (-50,-50) and a size of 100, so the result is (0.75, 0.25).
		/// </summary>
		public Vector2 GetBufferCoordinate(Vector3 worldCoord)
		{
			Vector2 m2D = new Vector2(worldCoord.x, worldCoord.z);
			Vector2 bl = center2D - extends2D;
			Vector2 tr = center2D + extends2D;
			Vector2 bounds2D = tr - bl;
			Vector2 bl2 = m2D - bl;

			return new Vector2(bl2.x / bounds2D.x, bl2.y / bounds2D.y);
		}

		//----------------------------------------------------------------------------
		private void Update()
		{
			// Rebuilt each frame so changes to fogPlaneHeight take effect.
			plane = new Plane(Vector3.up, Vector3.up * fogPlaneHeight);
		}

		//----------------------------------------------------------------------------
		private void OnDrawGizmos()
		{
			if(fowCamera == null) return;

			Gizmos.color = Color.yellow;

			// Outlines the camera's flat view footprint: width 2 * aspect * size and depth 2 *
			// size.
			Gizmos.DrawWireCube(fowCamera.transform.position, new Vector3(2 * (fowCamera.aspect * fowCamera.orthographicSize), 0, 2 * fowCamera.orthographicSize));

			var bl = bounds.center - bounds.extents;
			var tr = bounds.center + bounds.extents;
			// Flattens the padded corners to y 0 for the corner spheres.
			bl.y = tr.y = 0f;
			Gizmos.DrawSphere(bl, 1);
			Gizmos.DrawSphere(tr, 1);

			Gizmos.color = Color.cyan;
			// Outlines Quad.position in cyan.
			Gizmos.DrawLine(Quad.position.bl, Quad.position.br);
			Gizmos.DrawLine(Quad.position.br, Quad.position.tr);
			Gizmos.DrawLine(Quad.position.tr, Quad.position.tl);
			Gizmos.DrawLine(Quad.position.tl, Quad.position.bl);

			if(pointTester != null)
			{
				Gizmos.color = Color.green;
				Gizmos.DrawSphere(pointTester.position, 1);
				
				Gizmos.DrawLine(pointTester.position, bl);
				Gizmos.DrawLine(pointTester.position, tr);
			}
		}
		#endregion
	}
}
