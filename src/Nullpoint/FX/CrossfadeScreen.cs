/*
 * Blends the camera image with a captured screen image and fades the blend out. CrossFade asks the
 * ScreenCapture for a capture and, once it is ready, BuildMaterial builds a material with the
 * capture as _BlendTex and enables the component; OnRenderImage then blits each frame through it
 * while the blend amount decays, and frees the material and disables itself when done.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint.FX
{
    [RequireComponent(typeof(Camera))]
    public class CrossfadeScreen : MonoBehaviour
    {
        public ScreenCapture screenCapture;
        public float fadeSpeed;

        [SerializeField]
        private Shader shader;
        private Material mat;
        private int blendTexID;
        private int blendID;
        private float amount = 1f;

        private void Awake()
        {
            this.blendTexID = Shader.PropertyToID("_BlendTex");
            this.blendID = Shader.PropertyToID("_Blend");
        }

        private void OnDisable()
        {
            if (this.mat != null)
            {
                DestroyImmediate(this.mat);
            }
        }

        private void OnRenderImage(RenderTexture src, RenderTexture dest)
        {
            // Lerp toward 0 multiplies amount by (1 - deltaTime * fadeSpeed) each frame: fadeSpeed
            // 3 at 60 fps gives 0.95 per frame, so it drops below 0.01 after about 90 frames, 1.5
            // s.
            this.amount = Mathf.Lerp(this.amount, 0f, Time.deltaTime * fadeSpeed);
            this.mat.SetFloat(this.blendID, this.amount);
            Graphics.Blit(src, dest, mat);

            // Clean when conditions are met.
            if (this.amount < 0.01f)
            {
                DestroyImmediate(this.mat);
                this.enabled = false;
            }
        }

        public void CrossFade()
        {
            this.screenCapture.RequestCapture(BuildMaterial);
        }

        private void BuildMaterial()
        {
            if (this.screenCapture.RenderTexture == null)
            {
                Debug.LogError("ScreenCapture RenderTexture is null!");
            }

            this.enabled = true;
            this.amount = 1f;
            this.mat = new Material(this.shader);
            this.mat.SetFloat(this.blendID, this.amount);
            this.mat.SetTexture(this.blendTexID, this.screenCapture.RenderTexture);
        }
    }
}
