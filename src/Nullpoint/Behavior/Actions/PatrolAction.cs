/*
 * Patrols between floor-tile centers around where the agent stood when the action started. On the
 * first start, the patrol module is filled from the current tile and its adjacent tiles. Each
 * arrival moves on to the module's next destination. A failed path swaps the current destination
 * for a random point near the starting position. Start clears the behavior's targets, and OnExit
 * removes both agent handlers.
 */
using System.Collections.Generic;

using UnityEngine;
using DunGen;

using RENNOTIA.Nullpoint.Actions;
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Behavior;
using RENNOTIA.Behavior.Nodes;
using RENNOTIA.Core;

namespace RENNOTIA.Nullpoint.Behavior.Actions
{
    public class PatrolAction : BaseMovementAction
    {
        private static readonly Notify Log = NotifyManager.GetInstance<PatrolAction>();


        private PatrolModule patrolMod;

        private Vector3 initialAgentPos;

        public PatrolAction(AIBehaviors actor, BehaviorExitCondition[] exitConditions, ActionBehaviorNode node) : base(actor, exitConditions, node)
        {
            //Bind modules
            patrolMod = aiActor.Entity.GetModule<PatrolModule>();
        }

        public override void Start()
        {
            base.Start();

            // Cached as the anchor from which HandlePathFailed picks replacement destinations.
            initialAgentPos = agent.GetFeetPosition();

            //Clear behavior target/targetEntity
            aiActor.Entity.behavior.Target = null;
            aiActor.Entity.behavior.TargetEntity = null;

            //Set destinations
            
            if (!patrolMod.IsInitialized)
            { patrolMod.Initialize(GetNeighborDestinationChain(patrolMod.patrolNodeCount)); }
            
            agent.ReachedTarget += OnTargetReached;
            agent.PathFailed += HandlePathFailed;

            //Initiate Movement
            if (patrolMod.patrolNodeCount > 1)
            { agent.StartNewMove(patrolMod.CurrentDestination); }
            
        }

        /// <summary>
        /// Gets the current floor tile and its adjacent tiles as patrol destinations
        /// </summary>
        Vector3[] GetNeighborDestinationChain(int chainLength)
        {
            List<Vector3> patrolChain = new List<Vector3>();
            
            RaycastHit hit;
            // The ray starts one unit above the feet and searches 100 units down on the floor
            // layer only, so the collider it hits belongs to the floor under the agent.
            if (Physics.Raycast(agent.GetFeetPosition() + Vector3.up, Vector3.down, out hit, 100, Layer.GetMask(Layer.Floor)))
            {
                Collider currentNode = hit.collider;
                // The Tile is taken from the floor collider's grandparent, so floor colliders must
                // sit two levels below their Tile in the hierarchy.
                Tile currentTile = currentNode.gameObject.transform.parent.parent.GetComponent<Tile>();

                //Add current
                patrolChain.Add(new Vector3(currentTile.Placement.Bounds.center.x, 0, currentTile.Placement.Bounds.center.z));

                //Cache adjacent tiles                
                foreach (Tile adjacentTile in currentTile.GetAdjactedTiles())
                {
                    bool unique = true;
                    foreach (Vector3 destVector in patrolChain)
                    {
                        // An adjacent tile whose center equals an entry already in the chain is
                        // skipped.
                        if (destVector == adjacentTile.Placement.Bounds.center)
                        {
                            unique = false;
                        }
                    }
                    if (unique)
                    {
                        patrolChain.Add(new Vector3(adjacentTile.Placement.Bounds.center.x, 0, adjacentTile.Placement.Bounds.center.z));
                    }

                    //Dont want too many neighbors or that will defeat the purpose of erratic movement
                    if (patrolChain.Count >= chainLength)
                    {
                        // Example: with a chain length of 3 and five adjacent tiles, the chain
                        // keeps the current tile plus the first two unique neighbours.
                        break;
                    }
                }
            }
            else
            {
                Log.Error(aiActor.Entity, "No Floor?");
            }


            // An empty chain, for example when no floor is hit, is logged and still returned.
            if(patrolChain.Count <= 0)
            {
                Log.Error(aiActor.Entity, "patrol chain = 0");
            }

            return patrolChain.ToArray();
        }

        protected override void OnExit()
        {
            agent.ReachedTarget -= OnTargetReached;
            agent.PathFailed -= HandlePathFailed;

            base.OnExit();
        }

        void HandlePathFailed()
        {
          // The replacement is cast from the start position in a random horizontal direction,
          // between the module's min and max distance and short of any wall, and the move restarts
          // at once.
          patrolMod.ReplaceCurrentDestination(GetRandomDirDest(initialAgentPos, patrolMod.minDistance, patrolMod.maxDistance, true));
          agent.StartNewMove(patrolMod.CurrentDestination); 
        }

        void OnTargetReached()
        {
            //Cache for debugging purpose
            int index = patrolMod.CurrentDestinationIndex;

            //Update agent target to next index in patrolMod
            aiActor.Entity.agent.target.position = patrolMod.GetNewDestination();

            //Initiate Movement
            aiActor.Entity.agent.StartNewMove();


            // Logs the index captured before GetNewDestination was called next to the module's
            // current index afterward.
            ActionDebugger.LogTrace(aiActor, aiActor, "'{0}' reached target node {1} in {2}. Updating target to {3}", aiActor.RichTextName, RichTextName, index, patrolMod.CurrentDestinationIndex);
        }      
    }
}
