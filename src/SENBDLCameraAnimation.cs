/*
 * Orbits the object around the world origin along a random rotation chosen in Start, varying its
 * distance over time and turning it to face the origin each frame.
 */
using System;
using UnityEngine;

public class SENBDLCameraAnimation : MonoBehaviour
{
    Vector3 randomRotation;
    Vector3 randomModRotation;

    void Start()
    {
        randomRotation = new Vector3(
            UnityEngine.Random.Range(-1f, 1f),
            UnityEngine.Random.Range(-1f, 1f),
            UnityEngine.Random.Range(-1f, 1f)
        );
        randomRotation = Vector3.Normalize(randomRotation);
        randomModRotation = new Vector3(
            UnityEngine.Random.Range(-1f, 1f),
            UnityEngine.Random.Range(-1f, 1f),
            UnityEngine.Random.Range(-1f, 1f)
        );
        randomModRotation = Vector3.Normalize(randomModRotation);
    }

    void Update()
    {
        // Distance swings from 15 up to 50 and back every 30 seconds; cubing the 0–1 cosine term
        // keeps it below the 32.5 midpoint for about 70% of each cycle.
        float rad = 15 + Mathf.Pow(Mathf.Cos(Time.time * Mathf.PI / 15f) * 0.5f + 0.5f, 3) * 35;
        Vector3 pos = Quaternion.Euler(randomRotation * Time.time * 25) * (Vector3.up * rad);
        transform.position = pos;
        transform.LookAt(Vector3.zero);
    }
}
