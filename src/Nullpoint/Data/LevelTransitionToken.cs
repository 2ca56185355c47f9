/*
 * Empty asset type with no fields; only the asset instance itself distinguishes it.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint.Data {
    public class LevelTransitionToken : ScriptableObject {
    }
}
