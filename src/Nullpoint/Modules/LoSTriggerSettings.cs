/*
 * Serializable group of line-of-sight radius and forward values with their transition speeds.
 */
using System;

namespace RENNOTIA.Nullpoint.Modules
{
    [Serializable]
    public class LoSTriggerSettings
    {
        public float LoS_Radius;
        public float LoS_Forward;
        public float RadiusTransitionSpeed;
        public float ForwardTransitionSpeed;
    }
}
