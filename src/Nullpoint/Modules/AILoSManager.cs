/*
 * A LoSManager subtype for AI that must sit on an object with a SphereCollider.
 */
using RENNOTIA.Nullpoint.Modules;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Modules {
    [RequireComponent(typeof(SphereCollider))]
    public class AILoSManager : LoSManager {

    }

}
