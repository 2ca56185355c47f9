/*
 * Empty PropertyAttribute with no data; it only tags fields for property drawer lookup.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint.Drawer {
    public class SceneRootEntityAttribute : PropertyAttribute {
    }
}
