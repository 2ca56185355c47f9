/*
 * Serializable pair of a spawner token and a probability, able to instantiate the token's prefab.
 */
using System;
using UnityEngine;

[Serializable]
public class SpawnerData {

    public SpawnerToken token;

    [Tooltip("Percentage of appearance (between 0-1)")]
    public float probability;

    /// <summary>
    /// Clones token.Prefab; a null token throws before anything is created.
    /// </summary>
    public GameObject Instantiate() {
        return GameObject.Instantiate(token.Prefab);
    }
}
