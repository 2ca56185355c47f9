/*
 * ScriptableObject asset that only holds a serialized, inspector-editable list of GameObjects.
 */
using UnityEngine;
using System.Collections.Generic;


public class CrewGearLibrary : ScriptableObject
{
    public List<GameObject> Gear = new List<GameObject>();

}
