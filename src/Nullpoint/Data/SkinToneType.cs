/*
 * Lists six serializable skin tones, with ordinals running from pale at zero.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint.Data
{
    [System.Serializable]
    public enum SkinToneType { pale, light, olive, caramel, brown, black }
}
