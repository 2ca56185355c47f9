/*
 * Asset types that push one parameter, named after the asset, into an Animator. The generic base
 * adds a stored value for the typed parameters.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint.Behavior.Nodes.Data
{
    public abstract class AnimatorParameter : ScriptableObject
    {
        // ===== METHODS =====
        public abstract void PushParameter(Animator animator);
    }

    public abstract class AnimatorParameter<T> : AnimatorParameter where T : struct
    {
        public T value;
    }
}
