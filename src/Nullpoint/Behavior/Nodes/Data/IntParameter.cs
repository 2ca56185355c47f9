/*
 * Sets an Animator integer parameter, named after this asset, to the stored value.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint.Behavior.Nodes.Data
{
    public class IntParameter : AnimatorParameter<int>
    {
        public override void PushParameter(Animator animator)
        {
            animator.SetInteger(name, value);
        }
    }
}
