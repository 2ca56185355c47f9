/*
 * Writes a horizontal direction vector to the material's _Direction every frame, in the editor as
 * well, from an angle in degrees.
 */
using UnityEngine;

namespace RENNOTIA.GFX.Utils
{
	[ExecuteInEditMode]
	public class AngleByRotation : MonoBehaviour
	{
		public Material mat;
		public float angle;

		void Update()
		{
			if (this.mat == null)
			{
				return;
			}

			Quaternion rotation = Quaternion.AngleAxis(this.angle, Vector3.up);
			// Rotating forward about Y gives (sin a, 0, cos a): an angle of 90 yields (1, 0, 0).
			Vector3 direction = Vector3.Normalize(rotation * Vector3.forward);

			this.mat.SetVector("_Direction", new Vector4(direction.x, direction.y, direction.z, 0f));
		}
	}
}
