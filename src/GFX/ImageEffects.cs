using UnityEngine;

namespace RENNOTIA.GFX
{
	/// <summary>
	/// Draws a textured quad with a material into a render texture through immediate-mode GL,
	/// for effects that need other texcoords or geometry than Graphics.Blit's full-screen quad.
	/// </summary>
	public static class ImageEffects
	{
		/// <summary>
		/// Fills 'dst' with a full-screen quad sampling 'src' at the given texcoords.
		/// </summary>
		public static void BlitWithMaterial(Material material, Texture src, RenderTexture dst, QuadTexcoords uv)
		{
			QuadSVPosition screen = new QuadSVPosition(new Vector3(0f, 0f, 0f), new Vector3(1f, 0f, 0f), new Vector3(1f, 1f, 0f), new Vector3(0f, 1f, 0f));
			Draw(material, src, dst, Matrix4x4.Ortho(0f, 1f, 0f, 1f, -1f, 1f), screen, uv, ClearInstructions.DontClear);
		}

		/// <summary>
		/// Clears 'dst' as instructed, then draws 'quad' through the projection 'proj'.
		/// </summary>
		public static void BlitWithMaterial(Material material, Texture src, RenderTexture dst, Matrix4x4 proj, Quad quad, ClearInstructions clear)
		{
			Draw(material, src, dst, proj, quad.position, quad.texcoords, clear);
		}

		/// <summary>
		/// Covers all of 'dst' with the material's output, e.g. a solid colour.
		/// </summary>
		public static void ClearRenderTexture(Material material, RenderTexture dst)
		{
			BlitWithMaterial(material, null, dst, QuadTexcoords.Default);
		}

		private static void Draw(Material material, Texture src, RenderTexture dst, Matrix4x4 proj, QuadSVPosition position, QuadTexcoords uv, ClearInstructions clear)
		{
			RenderTexture previous = RenderTexture.active;
			RenderTexture.active = dst;
			ClearInstructions.Invoke(clear);

			if (src != null)
			{
				material.mainTexture = src;
			}

			GL.PushMatrix();
			GL.LoadProjectionMatrix(proj);
			material.SetPass(0);
			GL.Begin(GL.QUADS);
			GL.TexCoord2(uv.bl.x, uv.bl.y);
			GL.Vertex(position.bl);
			GL.TexCoord2(uv.br.x, uv.br.y);
			GL.Vertex(position.br);
			GL.TexCoord2(uv.tr.x, uv.tr.y);
			GL.Vertex(position.tr);
			GL.TexCoord2(uv.tl.x, uv.tl.y);
			GL.Vertex(position.tl);
			GL.End();
			GL.PopMatrix();

			RenderTexture.active = previous;
		}
	}
}
