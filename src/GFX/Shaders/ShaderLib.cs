/*
 * Central names for the project's hidden image-effect shaders, shader property names and shader
 * tags, so callers look them up from one place.
 */
using UnityEngine;

namespace RENNOTIA.GFX.Shaders
{
	public static class ShaderLib
	{
		public static class ImageFX
		{
			/// <summary>
			/// Each getter runs Shader.Find on every access and gets null if the shader isn't
			/// available in the build, so callers that need it repeatedly should keep the result.
			/// </summary>
			public static Shader BlitLerpMask { get { return Shader.Find("Hidden/RENNOTIA/ImageFX/BlitLerpMask"); } }

			public static Shader BlitCopy { get { return Shader.Find("Hidden/RENNOTIA/ImageFX/BlitCopy"); } }

			public static Shader BlitBlend { get { return Shader.Find("Hidden/RENNOTIA/ImageFX/BlitBlend"); } }

			public static Shader BlitAdd { get { return Shader.Find("Hidden/RENNOTIA/ImageFX/BlitAdd"); } }

			public static Shader BlitAddSmooth { get { return Shader.Find("Hidden/RENNOTIA/ImageFX/BlitAddSmooth"); } }

			public static Shader BlitMultiply { get { return Shader.Find("Hidden/RENNOTIA/ImageFX/BlitMultiply"); } }

			public static Shader BlitMultiplyDouble { get { return Shader.Find("Hidden/RENNOTIA/ImageFX/BlitMultiplyDouble"); } }

			public static Shader BlitColor { get { return Shader.Find("Hidden/RENNOTIA/ImageFX/BlitColor"); } }
		}

		public static class Variables
		{
			public const string UP_MAINTEX = "_MainTex";
			public const string UP_REFLECTIONTEX = "_ReflectionTex";

			public const string CG_RENDERTEX = "__RenderTex";
			public const string CG_GLOBAL_REFLECTIONTEX = "_GlobalReflectionTex";

			/// <summary>
			/// Unlike the constants above, these are static fields, so their values can be
			/// reassigned at runtime.
			/// </summary>
			public static string CP_ROTATIONMATRIX = "_RotationMatrix";
			public static string CP_CENTERRADIUS = "_CenterRadius";
			public static string CP_ANGLE = "_Angle";

			/// <summary>
			/// Each ID is recomputed by Shader.PropertyToID on every access; the same name maps to
			/// the same ID for the running session.
			/// </summary>
			public static int ID_MAINTEX { get { return Shader.PropertyToID(UP_MAINTEX); } }

			public static int ID_REFLECTIONTEX { get { return Shader.PropertyToID(UP_REFLECTIONTEX); } }

			public static int ID_RENDERTEX { get { return Shader.PropertyToID(CG_RENDERTEX); } }

			public static int ID_GLOBAL_REFLECTIONTEX { get { return Shader.PropertyToID(CG_GLOBAL_REFLECTIONTEX); } }
		}

		public static class Tags
		{
			public const string FX_HELPER = "FXType";
			public const string FX_REFLECTION = "Reflection";
		}
	}
}
