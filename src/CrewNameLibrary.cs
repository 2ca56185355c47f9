/*
 * Asset holding a plain list of name strings, edited in the inspector.
 */
using System.Collections.Generic;
using UnityEngine;

public class CrewNameLibrary : ScriptableObject {

    public List<string> NameList = new List<string>();

}
