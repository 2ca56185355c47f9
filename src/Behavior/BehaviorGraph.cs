/*
 * Prepares a behavior graph on first initialization. It gathers the graph's nodes and gives each
 * behavior node an array holding only its behavior-typed children. Nodes that opt in then gather
 * their exit-condition, evaluation and jump nodes, and afterwards every collected node is told the
 * graph has started. CollectAllNodes relies on the base class to fill allNodes and Entry first.
 */
using System.Collections.Generic;
using LanleVan.Vignette.Graph;
using UnityEngine;
using RENNOTIA.Behavior.Nodes;

namespace RENNOTIA.Behavior
{
    public class BehaviorGraph : VignetteGraph
    {
        [SerializeField] private BehaviorNode _entry;

        [System.NonSerialized]
        protected bool initialized;

        public bool Initialized
        {
            get { return initialized; }
        }

        [SerializeField]
        private string _token;

        public string Token
        {
            get { return _token; }
        }

        public virtual void Initialize()
        {
            if (initialized)
            {
                return;
            }

            // The flag is set before collecting, so a nested Initialize call from a node's
            // OnGraphStarted returns at once instead of repeating the work.
            initialized = true;

            //Need to collect all our child nodes
            CollectAllNodes();
            for (int i = 0; i < allNodes.Count; i++)
            {
                allNodes[i].OnGraphStarted(this);
            }
        }

        public BehaviorNode GetEntry()
        {
            return _entry;
        }

        public override void CollectAllNodes()
        {
            base.CollectAllNodes();

            // Becomes null when the base graph's entry is not a BehaviorNode.
            _entry = Entry as BehaviorNode;

            for (int i = 0; i < allNodes.Count; i++)
            {
                // Non-behavior children are dropped, so BehaviorNodeChildren can be shorter than
                // Children.
                List<BehaviorNode> behaviorChildren = new List<BehaviorNode>();
                for (int j = 0; j < allNodes[i].Children.Length; j++)
                {
                    var childNode = allNodes[i].Children[j] as BehaviorNode;
                    if (childNode != null)
                    {
                        behaviorChildren.Add(childNode);
                    }
                }

                var node = allNodes[i] as BehaviorNode;
                if (node != null)
                {
                    node.BehaviorNodeChildren = behaviorChildren.ToArray();
                    // These hooks run in list order, right after this node's children array is
                    // set, so nodes later in allNodes have not yet had their BehaviorNodeChildren
                    // rebuilt.
                    var evaluationNodes = node as ICollectExitConditionNodes;
                    if (evaluationNodes != null)
                    {
                        evaluationNodes.CollectExitConditionNodes();
                    }

                    var collectEval = node as ICollectEvaluationNodes;
                    if (collectEval != null)
                    {
                        collectEval.CollectEvaluationNodes();
                    }

                    var collectJump = node as ICollectJumpNodes;
                    if (collectJump != null)
                    {
                        collectJump.CollectJumpNodes();
                    }
                }
            }
        }
    }
}
