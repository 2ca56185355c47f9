using System;

using UnityEngine;

using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;

namespace RENNOTIA.Nullpoint.Behavior.Actions
{
    /// <summary>
    /// Base class for AI movement actions that utilize the movable agent module
    /// </summary>
    public abstract class BaseMovementAction : NpAction
    {
        protected MovableAgent agent;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public BaseMovementAction(AIBehaviors actor, BehaviorExitCondition[] exitConditions, ActionBehaviorNode node) : base(actor, exitConditions, node)
        {
            //Bind Modules
            agent = aiActor.Entity.agent;
            
        }

        #region Overrides
        /// <summary>
        /// The pathfinding move is cancelled before the base cancel, so the motor is already
        /// stopped when exit logic runs.
        /// </summary>
        public override void Cancel()
        {
            agent.CancelAStarMove();
            base.Cancel();
        }

        protected override void OnExit()
        {
            //Set motor to idle
            aiActor.Entity.agent.IdleMoveState();

            base.OnExit();
        }

        #endregion

        #region Helper methods
        /// <summary>
        /// Picks a point minDist to maxDist from sourcePos in a random flat direction, keeping it
        /// only if a downward ray from 1 unit above hits something.
        /// </summary>
        protected Vector3 GetRandomDestination(Vector3 sourcePos, float minDist, float maxDist, bool debugVisualize = false)
        {
            Vector3 offset = Vector3.zero;
            Vector3 dest = Vector3.zero;
            float distance = maxDist;

            bool validFind = false;

            int tries = 0;
            while (!validFind)
            {
                tries++;
                // Gives up after 25 tries and returns the last point tried, even if its check
                // failed.
                if (tries > 25)
                {
                    break;
                }

                //Set possible destination
                distance = UnityEngine.Random.Range(minDist, maxDist);
                // Both parts can be near zero; normalized then yields zero and dest ends up at
                // sourcePos.
                offset = new Vector3(UnityEngine.Random.Range(-1f, 1f), 0, UnityEngine.Random.Range(-1f, 1f));
                dest = (sourcePos) + offset.normalized * distance;

                //Verify its within navmesh
                Vector3 rayOriginSource = dest + Vector3.up;
                Vector3 rayDir = Vector3.down * 10f;
                // Distance is infinite, so any collider below counts, not just walkable ground.
                validFind = Physics.Raycast(rayOriginSource, rayDir, float.PositiveInfinity);

                //Debug
                if (debugVisualize)
                { Debug.DrawRay(rayOriginSource, rayDir, validFind == true ? Color.green : Color.red, 10f); }
            }

            return dest;
        }

        /// <summary>
        /// Gets a random position that is along the same axis as <paramref name="sourcePos"/>
        /// </summary>
        /// <param name="sourcePos">Origin position of ray</param>
        /// <param name="minDist">Minimum possible distance of <see cref="RaycastHit"/></param>
        /// <param name="maxDist">Max possible distance of <see cref="RaycastHit"/></param>
        /// <param name="debugVisualize">Flag to visualize this call</param>
        /// <returns>Potentially valid position at ray hitpoint</returns>
        protected Vector3 GetRandomDirDest(Vector3 sourcePos, float minDist, float maxDist, bool debugVisualize = false)
        {
            Vector3 offset = new Vector3(UnityEngine.Random.Range(-1f, 1f), 0, UnityEngine.Random.Range(-1f, 1f)).normalized;
            float distance = UnityEngine.Random.Range(minDist, maxDist);
            RaycastHit hit;

            //Raycast in move direction
            Vector3 sourceWithOffset = sourcePos += Vector3.up;
            Vector3 dest = Vector3.zero;
            bool wallHit = Physics.Raycast(sourceWithOffset, offset, out hit, distance, Layer.GetMask(Layer.Wall, Layer.Default));
           
            //If a wall is hit, create new position along offset dir relative to the ray hit position.
            if (wallHit)
            {
                Vector3 dist = (hit.point - sourceWithOffset);
                // Stops at 90% of the way to the wall: hit 5 units away gives a point 4.5 units
                // out, clear of the collider.
                dist *= 0.9f;
                dest = sourceWithOffset + dist;
            }
            //Else set the destination to the position along the ray according to the distance
            else
            {
                dest = sourceWithOffset + offset * distance;
            }

            //Visualize
            if (debugVisualize)
                Debug.DrawLine(sourceWithOffset, dest, wallHit ? Color.green : Color.red, 10f);

            return dest;
        }

        #endregion
    }
}
