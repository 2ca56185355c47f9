/*
 * Pulses a cube's emission and light in the inverted color of the main cube's glow, with a random
 * pulse speed and phase for each cube.
 */
using System;
using UnityEngine;

public class SENBDLGlowingOrbitingCube : MonoBehaviour
{
    float pulseSpeed;
    float phase;

    Vector3 Vec3(float x)
    {
        return new Vector3(x, x, x);
    }

    void Start()
    {
        transform.localScale = Vec3(1.5f);
        pulseSpeed = UnityEngine.Random.Range(4f, 8f);
        phase = UnityEngine.Random.Range(0f, 6.2831855f);
    }

    void Update()
    {
        Color col = SENBDLGlobal.mainCube.glowColor;
        col.r = 1f - col.r;
        col.g = 1f - col.g;
        col.b = 1f - col.b;
        col = Color.Lerp(col, Color.white, 0.1f);
        // The factor runs from 0.02² = 0.0004 up to 1, so the glow never fully goes dark; alpha is
        // scaled as well.
        col *= Mathf.Pow(Mathf.Sin(Time.time * pulseSpeed + phase) * 0.49f + 0.51f, 2);
        GetComponent<Renderer>().material.SetColor("_EmissionColor", col);
        GetComponent<Light>().color = col;
    }
}
