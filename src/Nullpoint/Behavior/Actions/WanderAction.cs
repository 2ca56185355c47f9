/*
 * Wanders with no end of its own. On start, on each arrival and on each failed path, it picks a
 * random point from the agent's feet, in a random horizontal direction between minDistance and
 * maxDistance. It stages that point on the agent and starts a move. OnExit removes both handlers
 * so the agent stops calling into this action.
 */
using UnityEngine;
using RENNOTIA.Nullpoint.Actions;
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;

namespace RENNOTIA.Nullpoint.Behavior.Actions
{
    public class WanderAction : BaseMovementAction
    {
        /// <summary>
        /// These defaults are replaced by the constructor arguments.
        /// </summary>
        private float minDistance = 3;
        private float maxDistance = 10;


        public WanderAction(AIBehaviors actor, float minDistance, float maxDistance, BehaviorExitCondition[] exitConditions, ActionBehaviorNode node) : base(actor, exitConditions, node)
        {
            this.minDistance = minDistance;
            this.maxDistance = maxDistance;
        }

        #region Overrides
        public override void Start()
        {
            base.Start();

            agent.ReachedTarget += ReachedTarget;
            agent.PathFailed += PathFailed;
            //Initialize Move
            DoMove();
        }

        /// <summary>
        /// A failed path retries with a fresh random point rather than cancelling the action.
        /// </summary>
        void PathFailed()
        {
            DoMove();            
        }

        void ReachedTarget()
        {
            DoMove();
        }

        void DoMove()
        {
            //Start New Move
            Vector3 dest = GetRandomDirDest(agent.GetFeetPosition(), minDistance, maxDistance, true);
            agent.StagePossibleMove(dest);
            ActionDebugger.LogTrace(aiActor, aiActor, "'{0}' in {1} requesting a new move to {2}", aiActor.RichTextName, RichTextName, dest.ToString());
            agent.StartNewMove();
        }

        public override void Cancel()
        {
            ActionDebugger.LogTrace(aiActor, aiActor, "'{0}' '{1}' Canceled!", aiActor.RichTextName, RichTextName);
            
            base.Cancel();
        }

        protected override void OnExit()
        {
            //Unregister
            agent.ReachedTarget -= ReachedTarget;
            agent.PathFailed -= PathFailed;

            base.OnExit();
        }
        #endregion
    }
}
