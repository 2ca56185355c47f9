/*
 * Lets one wall object switch between its own materials and see-through copies, and set an opacity
 * on them. Awake copies each shared material and gives the copy a transparent shader. SetOccluder
 * swaps the renderer's whole material array between the two sets. UpdateVisuals writes an _Opacity
 * value into every material the renderer currently shows. The owning group is stored by AddToGroup
 * and read back through GetOcclusionGroup after a ray hits this object's collider.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint {
    [RequireComponent(typeof(Collider))]
    [RequireComponent(typeof(Renderer))]
    public class CrewOccluder : MonoBehaviour {
        private Material[] transparentMaterials;
        private Material[] defaultMaterials;

        public Renderer Renderer { get; private set; }
        public Collider Collider { get; private set; }

        private CrewOcclusionGroup group;
        MaterialPropertyBlock mpb = new MaterialPropertyBlock();

        /// <summary>
        /// A value of -1 marks a value not yet cached; each getter below fills its field on first
        /// access and reuses it afterwards.
        /// </summary>
        private static int _opacityProperty = -1;
        private static int _visibleLayer = -1;
        private static int _invisibleLayer = -1;

        /// <summary>
        /// Looked up by name on every access, with no caching.
        /// </summary>
        private static Shader TransparentShader {
            get { return Shader.Find("Legacy Shaders/Transparent/Diffuse_ZPrime"); }
        }
        private static int OpacityProperty {
            get {
                if (_opacityProperty == -1)
                    _opacityProperty = Shader.PropertyToID("_Opacity");
                return _opacityProperty;
            }
        }

        public static int VisibleLayer {
            get {
                if (_visibleLayer == -1)
                    _visibleLayer = Layer.WallRendered;
                return _visibleLayer;
            }
        }

        public static int InvisibleLayer {
            get {
                if (_invisibleLayer == -1)
                    _invisibleLayer = Layer.LOSBlocker;
                return _invisibleLayer;
            }
        }

        private float currentAlpha = 1f;

        private void Awake() {
            Renderer = GetComponent<Renderer>();
            Collider = GetComponent<Collider>();

            defaultMaterials = Renderer.sharedMaterials;
            transparentMaterials = new Material[defaultMaterials.Length];

            // Each copy keeps the original's properties and only has its shader replaced, so index
            // i refers to the same material slot in both arrays.
            for (int i = 0; i < defaultMaterials.Length; i++) {
                transparentMaterials[i] = new Material(defaultMaterials[i]);
                transparentMaterials[i].shader = TransparentShader;
            }
        }

        public void AddToGroup(CrewOcclusionGroup group) {
            this.group = group;
        }

        public CrewOcclusionGroup GetOcclusionGroup() {
            return group;
        }

        public void SetOccluder(bool on) {
            // Replaces the whole array at once, so the renderer shows either all originals or all
            // transparent copies, never a mix.
            Renderer.sharedMaterials = on ? transparentMaterials : defaultMaterials;
        }

        public void UpdateVisuals(float alpha) {
            currentAlpha = alpha;

            // Renderer is assigned in Awake; this covers a call made before Awake or after the
            // renderer is destroyed, and logs with this object as context.
            if (Renderer == null) {
                Debug.LogWarning(string.Format("'{0}' has no Renderer attached.", name), gameObject);
                return;
            }

            // The value goes to whichever array SetOccluder last installed, so it reaches the
            // transparent copies only while occluding is on.
            for (int i = 0; i < Renderer.sharedMaterials.Length; i++) {
                Renderer.sharedMaterials[i].SetFloat("_Opacity", alpha);
            }
        }
    }
}
