/*
 * A camera image effect that tints the rendered frame by fog of war. Awake creates the two
 * materials and a screen-sized buffer and registers itself as FogOfWarManager's effect. Each
 * OnRenderImage blits the manager's Buffer through the mask material into rt, using LiveBuffer as
 * _MaskTex, blendColor as tint, the manager's Quad and the camera projection. It then blits the
 * source to the destination through the blend material with rt as _BlendTex. OnDrawGizmos outlines
 * where the camera frustum meets the fog plane.
 */
using UnityEngine;
using RENNOTIA.GFX;
using RENNOTIA.GFX.Utils;
using RENNOTIA.Nullpoint.Managers;

namespace RENNOTIA.Nullpoint
{
    [RequireComponent(typeof(Camera))]
    public class FogOfWarEffect : MonoBehaviour
    {
        public Shader blendShader;
        public Shader maskShader;
        public Color blendColor;
        private Material blendMaterial;
        private Material maskMaterial;

        public Renderer debugRenderer;

        public ClearInstructions clearInstructions = new ClearInstructions(false, true, Color.black);

        private Camera cam;
        public RenderTexture rt;

        void Awake()
        {
            cam = GetComponent<Camera>();
            if (debugRenderer != null)
            {
                // Renderer.material returns a per-renderer copy, so making it the shared material
                // keeps the writes in OnRenderImage off the original asset.
                debugRenderer.sharedMaterial = debugRenderer.material;
            }

            // This is only the starting size; OnRenderImage replaces the texture whenever the
            // source size differs.
            rt = new RenderTexture(Screen.width, Screen.height, 0);
            rt.name = "FOW Effect Buffer";
            blendMaterial = new Material(blendShader);
            maskMaterial = new Material(maskShader);

            // FogOfWarManager.Instance must already exist when this Awake runs.
            RENNOTIA.Nullpoint.Managers.FogOfWarManager.Instance.effect = this;
        }

        private void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            RenderTexture visibilityTexture = RENNOTIA.Nullpoint.Managers.FogOfWarManager.Instance.Buffer;
            RenderTexture memoryBuffer = RENNOTIA.Nullpoint.Managers.FogOfWarManager.Instance.LiveBuffer;

            // Going from 1920×1080 to 1280×720 frees the old texture and allocates a matching one
            // once, after which the sizes match again.
            if (rt.width != source.width || rt.height != source.height)
            {
                rt.Release();
                rt = new RenderTexture(source.width, source.height, 0);
            }

            maskMaterial.SetColor("_Tint", blendColor);
            maskMaterial.SetTexture("_MaskTex", memoryBuffer);
            // Draws the manager's Quad with the camera projection into rt, and clearInstructions
            // decide how rt is cleared first.
            ImageEffects.BlitWithMaterial(maskMaterial, visibilityTexture, rt, cam.projectionMatrix, RENNOTIA.Nullpoint.Managers.FogOfWarManager.Instance.Quad, clearInstructions);

            if (debugRenderer != null)
            {
                // Lets the debug renderer show the mask result.
                debugRenderer.sharedMaterial.SetTexture("_MainTex", rt);
            }
           
            blendMaterial.SetTexture("_BlendTex", rt);
            blendMaterial.SetColor("_Tint", Color.white);
            // This final pass composites the scene with the mask through the blend material.
            Graphics.Blit(source, destination, blendMaterial);
           
        }

        Vector3[] GetFrustumFogPlaneIntersection()
        {
            Plane plane = RENNOTIA.Nullpoint.Managers.FogOfWarManager.Instance.plane;

            // The corners are built in bl, br, tr, tl order, and OnDrawGizmos relies on that order
            // for its outline.
            Ray bl = cam.ViewportPointToRay(new Vector3(0, 0, 0));
            Ray br = cam.ViewportPointToRay(new Vector3(1, 0, 0));
            Ray tr = cam.ViewportPointToRay(new Vector3(1, 1, 0));
            Ray tl = cam.ViewportPointToRay(new Vector3(0, 1, 0));
            float d0, d1, d2, d3;

            // The bool results are ignored, so a corner ray that misses the plane gives a point at
            // zero or negative distance.
            plane.Raycast(bl, out d0);
            plane.Raycast(br, out d1);
            plane.Raycast(tr, out d2);
            plane.Raycast(tl, out d3);

            return new Vector3[]
            {
                bl.GetPoint(d0),
                br.GetPoint(d1),
                tr.GetPoint(d2),
                tl.GetPoint(d3)
            };
        }

        QuadTexcoords GetCameraFrustumTexcoords()
        {
            Vector3[] worldCoords = GetFrustumFogPlaneIntersection();
            return GetTexCoords(worldCoords[3], worldCoords[2], worldCoords[1], worldCoords[0]);
        }


        QuadTexcoords GetTexCoords(Vector3 bl, Vector3 br, Vector3 tr, Vector3 tl)
        {
            return new QuadTexcoords()
            {
                bl = FogOfWarManager.Instance.GetBufferCoordinate(br),
                br = FogOfWarManager.Instance.GetBufferCoordinate(bl),
                tr = FogOfWarManager.Instance.GetBufferCoordinate(tl),
                tl = FogOfWarManager.Instance.GetBufferCoordinate(tr),
            };
        }

        Vector2[] GetUVs(Vector3[] worldSpaceCoords)
        {
            Vector2[] uvs = new Vector2[worldSpaceCoords.Length];
            for (int i = 0; i < uvs.Length; i++)
            {
                uvs[i] = FogOfWarManager.Instance.GetBufferCoordinate(worldSpaceCoords[i]);
            }

            return uvs;
        }

        void OnDrawGizmos()
        {
            // cam is assigned in Awake, so nothing is drawn until it has run.
            if (cam == null)
            {
                return;
            }

            Gizmos.color = Color.red;
            Vector3[] corners = GetFrustumFogPlaneIntersection();
            Gizmos.DrawSphere(corners[0], 0.025f);
            Gizmos.DrawSphere(corners[1], 0.025f);
            Gizmos.DrawSphere(corners[2], 0.025f);
            Gizmos.DrawSphere(corners[3], 0.025f);

            // Connects the corners in bl-br-tr-tl order to outline the quad.
            Gizmos.DrawLine(corners[0], corners[1]);
            Gizmos.DrawLine(corners[0], corners[3]);
            Gizmos.DrawLine(corners[1], corners[2]);
            Gizmos.DrawLine(corners[3], corners[2]);
        }
    }
}
