/*
 * Graph nodes that each start one concrete action when entered. Enter builds a fresh action from
 * the actor, the exit conditions gathered for that actor, and the node itself, so every entry gets
 * a new action instance. Only WanderNode holds settings of its own, and it forwards them to its
 * action.
 */
namespace RENNOTIA.Nullpoint.Behavior.Nodes
{
    [System.Serializable]
    [RENNOTIA.Behavior.BehaviorNodeMenu("Action/Attack Target")]
    public class AttackTargetNode : RENNOTIA.Behavior.Nodes.ActionBehaviorNode
    {
        public AttackTargetNode() { }

        /// <summary>
        /// The as cast hands null to the action when the actor is not an AIBehaviors, rather than
        /// throwing here.
        /// </summary>
        public override RENNOTIA.Behavior.BehaviorAction Enter(RENNOTIA.Behavior.IBehaviorActor actor, System.Object context)
        {
            return new Behavior.Actions.AttackTargetAction(actor as AIBehaviors, GatherExitConditions(actor), this);
        }
    }

    [System.Serializable]
    [RENNOTIA.Behavior.BehaviorNodeMenu("Action/Chase Target")]
    public class ChaseTargetNode : RENNOTIA.Behavior.Nodes.ActionBehaviorNode
    {
        public ChaseTargetNode() { }
        public override RENNOTIA.Behavior.BehaviorAction Enter(RENNOTIA.Behavior.IBehaviorActor actor, System.Object context)
        {
            // Same pattern as AttackTargetNode: exit conditions are gathered again on each entry,
            // so changes to the graph's exit nodes apply to the next chase.
            return new Behavior.Actions.ChaseTargetAction(actor as AIBehaviors, GatherExitConditions(actor), this);
        }
    }

    [System.Serializable]
    [RENNOTIA.Behavior.BehaviorNodeMenu("Action/Idle")]
    public class IdleNode : RENNOTIA.Behavior.Nodes.ActionBehaviorNode
    {
        public IdleNode() { }
        public override RENNOTIA.Behavior.BehaviorAction Enter(RENNOTIA.Behavior.IBehaviorActor actor, System.Object context)
        {
            return new Behavior.Actions.IdleAction(actor as AIBehaviors, GatherExitConditions(actor), this);
        }
    }

    [System.Serializable]
    [RENNOTIA.Behavior.BehaviorNodeMenu("Action/Move To Position")]
    public class MoveToPositionNode : RENNOTIA.Behavior.Nodes.ActionBehaviorNode
    {
        public MoveToPositionNode() { }
        public override RENNOTIA.Behavior.BehaviorAction Enter(RENNOTIA.Behavior.IBehaviorActor actor, object context)
        {
            // Unlike the as casts in the other nodes, this direct cast throws InvalidCastException
            // when the actor is not an AIBehaviors.
            return new Behavior.Actions.MoveToPositionAction((AIBehaviors)actor, GatherExitConditions(actor), this);
        }
    }

    [System.Serializable]
    [RENNOTIA.Behavior.BehaviorNodeMenu("Action/Move To Target")]
    public class MoveToTargetNode : RENNOTIA.Behavior.Nodes.ActionBehaviorNode
    {
        public MoveToTargetNode() { }
        public override RENNOTIA.Behavior.BehaviorAction Enter(RENNOTIA.Behavior.IBehaviorActor actor, System.Object context)
        {
            // Direct cast, so an actor that is not an AIBehaviors fails here rather than inside
            // the action.
            return new Behavior.Actions.MoveToTargetAction((AIBehaviors)actor, GatherExitConditions(actor), this);
        }
    }

    [System.Serializable]
    [RENNOTIA.Behavior.BehaviorNodeMenu("Action/Patrol")]
    public class PatrolNode : RENNOTIA.Behavior.Nodes.ActionBehaviorNode
    {
        public PatrolNode() { }
        public override RENNOTIA.Behavior.BehaviorAction Enter(RENNOTIA.Behavior.IBehaviorActor actor, System.Object context)
        {
            return new Behavior.Actions.PatrolAction(actor as AIBehaviors, GatherExitConditions(actor), this);
        }
    }

    [System.Serializable]
    [RENNOTIA.Behavior.BehaviorNodeMenu("Action/Wander")]
    public class WanderNode : RENNOTIA.Behavior.Nodes.ActionBehaviorNode
    {
        // ===== FIELDS =====
        public float minDistance = 3;
        public float maxDistance = 10;

        public WanderNode() { }
        public override RENNOTIA.Behavior.BehaviorAction Enter(RENNOTIA.Behavior.IBehaviorActor actor, object context)
        {
            return new Behavior.Actions.WanderAction(actor as AIBehaviors, minDistance, maxDistance, GatherExitConditions(actor), this);
        }
    }
}
