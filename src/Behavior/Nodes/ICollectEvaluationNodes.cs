/*
 * Declares one parameterless method for types that gather evaluation nodes.
 */
using UnityEngine;

namespace RENNOTIA.Behavior.Nodes
{
    public interface ICollectEvaluationNodes
    {
        void CollectEvaluationNodes();
    }
}
