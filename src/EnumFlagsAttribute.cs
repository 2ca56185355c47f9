/*
 * Declares an empty Unity property attribute with no data, usable as a field marker.
 */
using UnityEngine;

public class EnumFlagsAttribute : PropertyAttribute { }
