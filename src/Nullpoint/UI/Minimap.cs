/*
 * A singleton UI component that shows the minimap camera's texture through a RawImage. Awake
 * claims the static instance, OnEnable assigns handle's texture and uiMat to the RawImage, and
 * OnDisable hides it. MinimapCamera writes _FogTex into uiMat every frame.
 */
using UnityEngine;
using RENNOTIA.Nullpoint.Environment;
using UnityEngine.UI;

namespace RENNOTIA.Nullpoint.UI
{
    public class Minimap : MonoBehaviour
    {
        private static Minimap instance;

        public MinimapCamera handle;
        public Material uiMat;

        private RawImage rawImg;

        public static Minimap Instance { get { return instance; } }

        public UnityEngine.UI.RawImage Image { get { return rawImg; } }

        private void Awake()
        {
            // A second Minimap throws here, which leaves the first one as Instance.
            if ( instance != null ) {
                throw new System.Exception( "Singleton Error." );
            }

            instance = this;

        }

        private void OnEnable()
        {
            rawImg = GetComponent<UnityEngine.UI.RawImage>();
            rawImg.enabled = true;
            // The texture is read only here, so it is null if the MinimapCamera has not been
            // enabled yet, and it is not picked up again until this component is re-enabled.
            rawImg.texture = handle.RenderTexture;
            rawImg.material = uiMat;
        }

        private void OnDisable() {
			rawImg.enabled = false;
        }

    }

}
