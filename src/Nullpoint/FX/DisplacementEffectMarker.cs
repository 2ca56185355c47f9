/*
 * Over timer seconds after each enable, fades the renderer's tint from tintA to tintB and grows
 * its scale from the scale seen in Awake to targetScale.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint.FX
{
    [RequireComponent(typeof(Renderer))]
    public class DisplacementEffectMarker : MonoBehaviour
    {
        private Renderer r;
        public Color tintA;
        public Color tintB;
        private Vector3 startScale;
        public Vector3 targetScale;
        public float timer;
        private float t;
        public AnimationCurve curve;
        private int id_tint;

        private void Awake()
        {
            this.r = this.GetComponent<Renderer>();
            this.r.sharedMaterial = new Material(this.r.sharedMaterial); // solo instance, not batch compat.
            this.id_tint = Shader.PropertyToID("_TintColor");
            this.startScale = this.transform.localScale;
        }

        private void OnEnable()
        {
            this.t = 0.0f;
        }

        private void OnDisable()
        {
            this.t = 0.0f;
        }

        private void Update()
        {
            this.t += Time.deltaTime;
            // Color.Lerp and Vector3.Lerp clamp the factor, so after timer seconds tint and scale
            // hold at tintB and targetScale; with timer 2, at 0.5 s both are a quarter of the way.
            float lt = this.t / this.timer;

            this.r.sharedMaterial.SetColor(this.id_tint, Color.Lerp(this.tintA, this.tintB, lt));
            this.transform.localScale = Vector3.Lerp(this.startScale, this.targetScale, lt);
        }
    }
}
