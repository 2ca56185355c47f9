/*
 * Fires an Animator trigger named after this asset. A trigger carries no value, so this class
 * derives from the non-generic base.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint.Behavior.Nodes.Data
{
    public class TriggerParameter : AnimatorParameter
    {
        public override void PushParameter(Animator animator)
        {
            animator.SetTrigger(name);
        }
    }
}
