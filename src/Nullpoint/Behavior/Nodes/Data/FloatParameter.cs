/*
 * Sets an Animator float parameter, named after this asset, to the stored value.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint.Behavior.Nodes.Data
{
    public class FloatParameter : AnimatorParameter<float>
    {
        public override void PushParameter(Animator animator)
        {
            animator.SetFloat(name, value);
        }
    }
}
