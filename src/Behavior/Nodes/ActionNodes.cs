/*
 * Declares two one-method interfaces for types that gather jump nodes or exit-condition nodes.
 */
using UnityEngine;

using RENNOTIA.Core;

namespace RENNOTIA.Behavior.Nodes
{
    public interface ICollectJumpNodes
    {
        void CollectJumpNodes();
    }

    public interface ICollectExitConditionNodes
    {
        void CollectExitConditionNodes();
    }
}
