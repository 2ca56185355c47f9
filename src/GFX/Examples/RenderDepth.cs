/*
 * Image effect that passes the camera image through a depth-greyscale shader, switching itself off
 * when the camera renders no depth texture.
 */
using UnityEngine;

namespace RENNOTIA.GFX.Examples
{
	[RequireComponent(typeof(Camera))]
	public class RenderDepth : MonoBehaviour
	{
		Material mat;

		void OnEnable()
		{
			Camera cam = GetComponent<Camera>();
			// Depth is one flag in a bit mask, so it's tested with a bitwise AND.
			if ((cam.depthTextureMode & DepthTextureMode.Depth) == 0)
			{
				Debug.LogError(string.Format("Camera '{0}' does not Render a Depth texture.", cam.name));
				this.enabled = false;
			}

			if (mat == null)
			{
				mat = new Material(Shader.Find("Hidden/RENNOTIA/ImageFX/DepthGreyscale"));
			}
		}

		void OnRenderImage(RenderTexture src, RenderTexture dest)
		{
			Graphics.Blit(src, dest, mat);
		}
	}
}
