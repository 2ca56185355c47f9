/*
 * Builds an off-screen orthographic camera that renders a top-down minimap into a 16:9 texture,
 * and masks the fog-of-war buffer for the minimap UI. OnEnable creates the hidden camera, its
 * target texture, a mask texture and a material, and OnDisable destroys them. On each OnPreRender
 * of the host camera, the minimap camera is placed above the point where the host's central view
 * ray meets the ground plane and is rendered with a replacement shader. The fog buffer region
 * under its frustum is then blitted through the mask material into maskRT, which is set on the
 * Minimap UI material.
 */
using UnityEngine;
using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.GFX;
using RENNOTIA.GFX.Utils;

namespace RENNOTIA.Nullpoint.Environment
{
    [RequireComponent(typeof(Camera))]
    public class MinimapCamera : MonoBehaviour
    {
        /// <summary>
        /// Its uiMat receives the masked fog texture as _FogTex every frame.
        /// </summary>
        public RENNOTIA.Nullpoint.UI.Minimap minimap;
        private Camera cam;
        /// <summary>
        /// Any assigned value is overwritten in OnEnable, and the object is destroyed along with
        /// its GameObject in OnDisable.
        /// </summary>
        public Camera minimapCamera;
        public float orthographicSize = 35f;
        /// <summary>
        /// A horizontal plane through y = 0; the host view ray and the minimap frustum corners are
        /// both projected onto it.
        /// </summary>
        Plane plane = new Plane(Vector3.up, Vector3.zero);

        [SerializeField]
        LayerMask cullingMask;

        RenderTexture camTarget;
        RenderTexture maskRT;

        public RenderTexture RenderTexture { get { return camTarget; } }

        [SerializeField]
        Shader replacementShader;

        [SerializeField]
        Shader maskShader;
        Material maskMaterial;
        public Color maskTint;

        public bool gizmos;

        void OnEnable()
        {
            int maskSizeX = 256;
            // 256 / 16 * 9 = 144, which gives a 256×144 texture matching the 16:9 aspect set
            // below.
            int maskSizeY = Mathf.RoundToInt(maskSizeX / 16f * 9f);

            cam = GetComponent<Camera>();
            maskMaterial = new Material(maskShader);

            GameObject minimapCamObj = new GameObject("Minimap Camera");
            minimapCamera = minimapCamObj.AddComponent<Camera>();
            // Disabled so it renders only when RenderWithShader is called from OnPreRender.
            minimapCamera.enabled = false;
            minimapCamera.cullingMask = cullingMask;
            minimapCamera.transform.forward = -Vector3.up;
            minimapCamera.orthographic = true;
            minimapCamera.orthographicSize = orthographicSize;
            minimapCamera.clearFlags = CameraClearFlags.SolidColor;
            minimapCamera.backgroundColor = Color.black;
            minimapCamera.aspect = 16f / 9f;

            // Created with a depth value of 0, so this texture has no depth buffer.
            camTarget = new RenderTexture(maskSizeX, maskSizeY, 0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Default);
            camTarget.name = "Minimap RT";
            camTarget.useMipMap = false;
            camTarget.wrapMode = TextureWrapMode.Clamp;
            // Minimap reads this through the RenderTexture property in its OnEnable, and the
            // texture is null until this method has run.
            minimapCamera.targetTexture = camTarget;

            maskRT = new RenderTexture(maskSizeX, maskSizeY, 0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Default);
            maskRT.name = "Mask RT";
            maskRT.useMipMap = false;
            maskRT.wrapMode = TextureWrapMode.Clamp;
        }

        void OnDisable()
        {
            // These objects are created on every OnEnable, so each disable/enable cycle would
            // otherwise leave behind a material, two textures and a camera object.
            if (maskMaterial != null)
            {
                DestroyImmediate(maskMaterial);
            }

            if (camTarget != null)
            {
                DestroyImmediate(camTarget);
            }

            if (maskRT != null)
            {
                DestroyImmediate(maskRT);
            }

            if (minimapCamera != null)
            {
                DestroyImmediate(minimapCamera.gameObject);
            }
        }

        void OnPreRender()
        {
            // The host's height is reused as the minimap camera's height above the ground point.
            float height = transform.position.y;     
            
            Vector3 center = new Vector3(0.5f, 0.5f, 0);

            Vector3 centerViewport = cam.ViewportToScreenPoint(center);
            Ray ray = cam.ScreenPointToRay(centerViewport);
            
            float distanceToPlane;
            // The bool result is ignored. When the ray points away from the plane, the distance
            // comes back zero or negative.
            plane.Raycast(ray, out distanceToPlane);            

			// A host at (0, 20, -20) pitched 45° down hits the plane at about 28.28, so mapTarget
			// is (0, 0, 0) and the minimap camera goes to (0, 20, 0).
			Vector3 mapTarget = transform.position + transform.forward.normalized * distanceToPlane;
            
            minimapCamera.transform.position = mapTarget + Vector3.up * height;
            // Copying the host's forward and then forcing pitch to 90 keeps the host's yaw, so the
            // map turns with the view while looking straight down.
            minimapCamera.transform.forward = transform.forward;            
            Vector3 eulers = minimapCamera.transform.rotation.eulerAngles;
            eulers.x = 90;

            minimapCamera.transform.rotation = Quaternion.Euler(eulers);            
            // Only objects whose shaders carry a "Minimap" tag are drawn, each with the matching
            // subshader of replacementShader.
            minimapCamera.RenderWithShader(replacementShader, "Minimap");
            RenderTexture buffer = FogOfWarManager.Instance.Buffer;
            maskMaterial.SetColor("_Tint", maskTint);
            // Samples only the part of the fog buffer under the minimap frustum and writes it into
            // maskRT.
            ImageEffects.BlitWithMaterial(maskMaterial, buffer, maskRT, GetCameraFrustumTexcoords());
            minimap.uiMat.SetTexture("_FogTex", maskRT);
        }

        private Vector3[] GetFrustumFogPlaneIntersection()
        {
        
            // The rays run tr, tl, bl, br, and the returned points keep that order.
            Ray tr = minimapCamera.ViewportPointToRay(new Vector3(1, 1, 0));
            Ray tl = minimapCamera.ViewportPointToRay(new Vector3(0, 1, 0));
            Ray bl = minimapCamera.ViewportPointToRay(new Vector3(0, 0, 0));
            Ray br = minimapCamera.ViewportPointToRay(new Vector3(1, 0, 0));
            float d0, d1, d2, d3;

            plane.Raycast(tr, out d0);
            plane.Raycast(tl, out d1);
            plane.Raycast(bl, out d2);
            plane.Raycast(br, out d3);

            return new Vector3[]
            {
                tr.GetPoint(d0),
                tl.GetPoint(d1),
                bl.GetPoint(d2),
                br.GetPoint(d3)
            };
        }

        /// <summary>
        /// Returns a quad used for post-fx rendering, given the
        /// camera's view frustum.
        /// </summary>
        /// <returns></returns>
        QuadTexcoords GetCameraFrustumTexcoords()
        {
            Vector3[] worldCoords = GetFrustumFogPlaneIntersection();
            // The reversed arguments and the left/right swap in GetTexCoords cancel out, so each
            // result corner gets its own frustum corner, for example bl gets the bottom-left
            // point.
            return GetTexCoords(worldCoords[3], worldCoords[2], worldCoords[1], worldCoords[0]);
        }


        QuadTexcoords GetTexCoords(Vector3 bl, Vector3 br, Vector3 tr, Vector3 tl)
        {
            // Each output corner reads the parameter from the opposite horizontal side, for
            // example bl from br, which mirrors left and right.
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
            if (!gizmos) return;

            // The camera is fetched here because cam is only assigned in OnEnable. The lines drawn
            // are the host-to-ground ray, the vertical up to the minimap camera position, and the
            // direct host-to-minimap line.
            Camera cam = GetComponent<Camera>();
            float height = transform.position.y;

            Vector3 center = new Vector3(0.5f, 0.5f, 0);
            Vector3 centerViewport = cam.ViewportToScreenPoint(center);
            Ray ray = cam.ScreenPointToRay(centerViewport);

            float distanceToPlane;
            plane.Raycast(ray, out distanceToPlane);

			Vector3 mapTarget = transform.position + transform.forward.normalized * distanceToPlane;
          
            Gizmos.color = Color.magenta;
            Gizmos.DrawLine(transform.position, transform.position + transform.forward.normalized * distanceToPlane);
            Gizmos.DrawLine(mapTarget, mapTarget + Vector3.up * height);
            Gizmos.DrawLine(transform.position, mapTarget + Vector3.up * height);
        }
    }
}
