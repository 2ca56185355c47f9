/*
 * Base fog-of-war marker that mirrors the component's enabled state onto its first child Renderer
 * and animates that renderer's uniform scale. Scale cancels any running routine and starts
 * ScaleRoutine, which waits out the delay, eases the X scale toward the target each frame, snaps
 * to the exact target, then invokes the callback.
 */
using UnityEngine;
using System.Collections;

namespace RENNOTIA.Nullpoint.Environment
{
    public class FogOfWarMarker : MonoBehaviour
    {
        public Renderer quad { get; protected set; }

        protected virtual void Awake()
        {
            // Overrides must call base.Awake before touching quad, as FogOfWarAgentMarker does.
            quad = GetComponentInChildren<Renderer>();
        }

        protected virtual void OnEnable()
        {
            quad.enabled = true;
        }

        protected virtual void OnDisable()
        {
            quad.enabled = false;
        }

        public virtual void Scale(float target, float scaleRate, float delay = 0, System.Action<FogOfWarMarker> cbFunc = null)
        {
            // Cancels an earlier scale so two routines never write the scale at once; a cancelled
            // routine's callback never fires.
            StopAllCoroutines();
            StartCoroutine(ScaleRoutine(target, scaleRate, delay, cbFunc));
        }

        protected IEnumerator ScaleRoutine(float target, float scaleRate, float delay = 0, System.Action<FogOfWarMarker> cbFunc = null)
        {
            if (delay > 0)
            {
                float t = 0;
                while (t < delay)
                {
                    t += Time.deltaTime;
                    yield return null;
                }
            }

            // Only X is read, so the quad is assumed to be uniformly scaled.
            float scale = quad.transform.localScale.x;
            // Each frame closes a fraction of the remaining gap; a rate of 5 at 0.02 s per frame
            // closes 10%. The loop stops within 0.01 of the target and the line below snaps the
            // rest.
            while (Mathf.Abs(target - scale) > 0.01f)
            {
                scale = Mathf.Lerp(scale, target, scaleRate * Time.deltaTime);
                quad.transform.localScale = Vector3.one * scale;
                yield return null;
            }

            quad.transform.localScale = Vector3.one * target;

            if (cbFunc != null)
            {
                cbFunc(this);
            }
        }
    }
}
