// Stand-in for Unity's Camera, Screen, CameraClearFlags and DepthTextureMode: plain perspective/orthographic projection from the transform.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Skybox = 1,
		Color = 2,
		SolidColor = 2,
		Depth = 3,
		Nothing = 4,
	}

	[Flags]
	public enum DepthTextureMode
	{
		None = 0,
		Depth = 1,
		DepthNormals = 2,
		MotionVectors = 4,
	}

	/// <summary>The game window: a fixed 1920 x 1080 pixels.</summary>
	public static class Screen
	{
		public static int width => 1920;
		public static int height => 1080;
	}

	/// <summary>
	/// A camera looking along its transform's forward (+Z). Nothing is drawn; the projection maps between world,
	/// viewport (0-1 from the bottom left) and screen (pixels of the target texture, or of the screen) points.
	/// </summary>
	public class Camera : Behaviour
	{
		/// <summary>Every camera created, in creation order; destroyed ones are dropped as they are met.</summary>
		private static readonly List<Camera> Cameras = new List<Camera>();

		public Camera()
		{
			Cameras.Add(this);
		}

		private float m_FieldOfView = 60f;
		private float m_NearClipPlane = 0.3f;
		private float m_FarClipPlane = 1000f;
		private bool m_Orthographic;
		private float m_OrthographicSize = 5f;
		private float m_Depth;
		private int m_CullingMask = -1;
		private CameraClearFlags m_ClearFlags = CameraClearFlags.Skybox;
		private Color m_BackgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
		private RenderTexture m_TargetTexture;
		private float m_Aspect = -1f;
		private DepthTextureMode m_DepthTextureMode;

		/// <summary>The first enabled camera tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				Cameras.RemoveAll(c => c == null);
				return Cameras.Find(c => c.isActiveAndEnabled && c.tag == "MainCamera");
			}
		}

		/// <summary>Vertical field of view in degrees.</summary>
		public float fieldOfView { get => m_FieldOfView; set => m_FieldOfView = value; }
		public float nearClipPlane { get => m_NearClipPlane; set => m_NearClipPlane = value; }
		public float farClipPlane { get => m_FarClipPlane; set => m_FarClipPlane = value; }
		public bool orthographic { get => m_Orthographic; set => m_Orthographic = value; }

		/// <summary>Half the viewport's height in world units when orthographic.</summary>
		public float orthographicSize { get => m_OrthographicSize; set => m_OrthographicSize = value; }
		public float depth { get => m_Depth; set => m_Depth = value; }
		public int cullingMask { get => m_CullingMask; set => m_CullingMask = value; }
		public CameraClearFlags clearFlags { get => m_ClearFlags; set => m_ClearFlags = value; }
		public Color backgroundColor { get => m_BackgroundColor; set => m_BackgroundColor = value; }
		public DepthTextureMode depthTextureMode { get => m_DepthTextureMode; set => m_DepthTextureMode = value; }
		public RenderTexture targetTexture { get => m_TargetTexture; set => m_TargetTexture = value; }

		public int pixelWidth => m_TargetTexture != null ? m_TargetTexture.width : Screen.width;
		public int pixelHeight => m_TargetTexture != null ? m_TargetTexture.height : Screen.height;

		/// <summary>Width over height: the pixel size's unless set.</summary>
		public float aspect
		{
			get => m_Aspect > 0f ? m_Aspect : (float)pixelWidth / pixelHeight;
			set => m_Aspect = value;
		}

		/// <summary>The projection from the camera's settings.</summary>
		public Matrix4x4 projectionMatrix
		{
			get
			{
				if (!orthographic) return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
				float w = orthographicSize * aspect;
				return Matrix4x4.Ortho(-w, w, -orthographicSize, orthographicSize, nearClipPlane, farClipPlane);
			}
		}


		/// <summary>Nothing is drawn.</summary>
		public void Render() { }

		/// <summary>Nothing is drawn.</summary>
		public void RenderWithShader(Shader shader, string replacementTag) { }

		#region Projection

		/// <summary>Half extents of the view at distance 1 (perspective) or of the view box (orthographic).</summary>
		private Vector2 HalfView()
		{
			float h = orthographic ? orthographicSize : MathF.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);
			return new Vector2(h * aspect, h);
		}

		/// <summary>Viewport x, y in 0-1 and z = distance in front of the camera.</summary>
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			Vector2 half = HalfView();
			float dz = orthographic ? 1f : local.z;
			return new Vector3((local.x / (dz * half.x) + 1f) * 0.5f, (local.y / (dz * half.y) + 1f) * 0.5f, local.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position) => ViewportToScreenPoint(WorldToViewportPoint(position));

		public Vector3 ViewportToScreenPoint(Vector3 position) => new Vector3(position.x * pixelWidth, position.y * pixelHeight, position.z);

		public Vector3 ScreenToViewportPoint(Vector3 position) => new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z);

		/// <summary>The world point at viewport x, y and z units in front of the camera.</summary>
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Vector2 half = HalfView();
			float dz = orthographic ? 1f : position.z;
			Vector3 local = new Vector3((position.x * 2f - 1f) * half.x * dz, (position.y * 2f - 1f) * half.y * dz, position.z);
			return transform.position + transform.rotation * local;
		}


		/// <summary>A ray from the near plane through the viewport point.</summary>
		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 direction = orthographic ? transform.forward : origin - transform.position;
			return new Ray(origin, direction);
		}

		public Ray ScreenPointToRay(Vector3 position) => ViewportPointToRay(ScreenToViewportPoint(position));

		#endregion
	}
}
