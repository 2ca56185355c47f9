using System;
using System.Collections;
using UnityEngine;

namespace RENNOTIA.Nullpoint.FX
{
    /// <summary>
    /// Renders this camera's view into a screen-sized texture at the end of the frame on request,
    /// so an effect can show the frame after the scene has changed.
    /// </summary>
    [RequireComponent(typeof(Camera))]
    public class ScreenCapture : MonoBehaviour
    {
        private RenderTexture renderTexture;

        /// <summary>
        /// The last captured frame; null before the first capture.
        /// </summary>
        public RenderTexture RenderTexture
        {
            get { return this.renderTexture; }
        }

        /// <summary>
        /// Captures at the end of this frame, then calls 'onCaptured'.
        /// </summary>
        public void RequestCapture(Action onCaptured)
        {
            StartCoroutine(Capture(onCaptured));
        }

        private IEnumerator Capture(Action onCaptured)
        {
            yield return new WaitForEndOfFrame();

            // A new texture only when the screen size changed since the last capture.
            if (this.renderTexture == null || this.renderTexture.width != Screen.width || this.renderTexture.height != Screen.height)
            {
                if (this.renderTexture != null)
                {
                    Destroy(this.renderTexture);
                }
                this.renderTexture = new RenderTexture(Screen.width, Screen.height, 24);
            }

            Camera cam = GetComponent<Camera>();
            RenderTexture previousTarget = cam.targetTexture;
            cam.targetTexture = this.renderTexture;
            cam.Render();
            cam.targetTexture = previousTarget;

            if (onCaptured != null)
            {
                onCaptured();
            }
        }

        private void OnDestroy()
        {
            if (this.renderTexture != null)
            {
                Destroy(this.renderTexture);
            }
        }
    }
}
