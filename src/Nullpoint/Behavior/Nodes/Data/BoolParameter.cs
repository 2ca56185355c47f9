/*
 * Sets an Animator bool parameter, named after this asset, to the stored value.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint.Behavior.Nodes.Data
{
    public class BoolParameter : AnimatorParameter<bool>
    {
        public override void PushParameter(Animator animator)
        {
            animator.SetBool(name, value);
        }
    }
}
