/*
 * Asset exposing a read-only prefab reference and a runtime counter.
 */
using System;
using UnityEngine;

public class SpawnerToken : ScriptableObject {

    [SerializeField]
    private GameObject prefab;

    /// <summary>
    /// NonSerialized, so the count is not saved with the asset.
    /// </summary>
    [NonSerialized]
    public int timesGenerated;

    public GameObject Prefab {
        get { return prefab; }
    }
}
