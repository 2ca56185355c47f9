/*
 * Runs an AI entity through a behavior graph. Start initializes the graph and enters the node
 * restored from a save, or the graph's entry node if none was restored, then starts the returned
 * action; Update runs that action each frame. A running action leaves through ExitAction, which
 * asks the current node for the next node, enters it and passes the new action to the running
 * action's Override. Serialize and Deserialize store the graph token, the current node id, the
 * target index and the agent's speed and target position. The target itself is resolved later in
 * ReferenceFix, once the manager can map indices to entities.
 */
using RENNOTIA.Behavior;
using RENNOTIA.Core;
using RENNOTIA.Nullpoint.Actions;
using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Behavior.Actions;
using RENNOTIA.Nullpoint.Combat;
using RENNOTIA.Nullpoint.Data;
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Nullpoint.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Behavior {

    /// <summary>
    /// Entity is fetched with GetComponent in BaseModule.Awake, so the required CompoundEntity is
    /// what Entity, agent and behaviorModifier calls resolve against.
    /// </summary>
    [RequireComponent(typeof(CompoundEntity))]
    public class AIBehaviors : AnimateBehaviors, IBehaviorActor, ISaveModule<AIBehaviorsSave>, IPostDeserializeReferences {

        #region Properties

        public MonoBehaviour Implementor {
            get { return this; }
        }

        public string Name {
            get { return base.name; }
        }

        public BehaviorGraph Graph {
            get {
                return graph;
            }
        }

        public BehaviorNode CurrentNode {
            get {
                return currentNode;
            }
        }

        /// <summary>
        /// Start and Update's null recovery assign this directly; ExitAction and Die replace
        /// behavior only through Override on the action already running.
        /// </summary>
        public BehaviorAction CurrentAction { get; set; }

        #endregion

        #region Fields

        /// <summary>
        /// Set in the inspector, but Deserialize replaces it with the graph resolved from the saved
        /// token.
        /// </summary>
        [SerializeField]
        private BehaviorGraph graph;

        /// <summary>
        /// Null until a node is entered or restored, and null again after EscapeGraph; Serialize
        /// writes null as -1.
        /// </summary>
        private BehaviorNode currentNode;

        #endregion

        #region Methods

        public BehaviorAction GetDefaultAction() {
            return EnterHead();
        }

        protected override void Awake() {
            base.Awake();
        }

        protected override void Start() {
            base.Start();
            graph.Initialize();
            // A node restored by Deserialize before Start is re-entered, so a loaded AI resumes
            // where it was saved instead of restarting at the head.
            CurrentAction = currentNode == null ? GetDefaultAction() : EnterNode(currentNode);
            CurrentAction.Start();
        }

        protected override void Update() {
            // Recovers rather than throwing: the actor logs an error, re-enters the graph head,
            // starts that action and skips this frame's action update.
            if (CurrentAction == null) {
                ActionDebugger.LogError(this, this, "'{0}' current BehaviorAction is null. Reentering graph head.", RichTextName);
                CurrentAction = EnterHead();
                CurrentAction.Start();
                return;
            }

            CurrentAction.Update();
        }

        #region Modifiers

        public void ApplyModifier(BehaviorModifier modifier) {
            // Modifiers are not stored here; they go to the entity's behaviorModifier.
            Entity.behaviorModifier.AddModifier(modifier);
        }

        #endregion

        #region BehaviorExecution

        public BehaviorAction EnterHead() {
            // The "as" cast turns an entry that is not a BehaviorNode into null, which EnterNode
            // rejects with an exception.
            return EnterNode(graph.Entry as BehaviorNode);
        }

        public BehaviorAction EnterNode(BehaviorNode node) {
            currentNode = node;

            if (currentNode == null) {
                throw new Exception("Could not find BehaviorNode");
            }

            // Enter receives a null context because entering here is not the result of an exit
            // condition.
            BehaviorAction action = currentNode.Enter(this, null);
            // Re-reading the node from the returned action keeps currentNode equal to the node
            // that owns the running action, so later exits start from that node.
            currentNode = action.Node;
            return action;
        }

        public void ExitAction(BehaviorExitCondition exitCondition, object context) {
            // The running action is cast to NpAction only for its RichTextName in the trace
            // message.
            ActionDebugger.LogTrace(this, this, "\'{0}\' current action \'{1}\' is exiting through exit condition \'{2}\'[{3}].", RichTextName, (CurrentAction as NpAction).RichTextName, exitCondition.GetType().Name, exitCondition.Owner.NodeID);
            // Exit must run first: it takes the exit condition and context and returns the node to
            // enter next, and that node then receives the same context.
            currentNode = currentNode.Exit(this, exitCondition, context);
            BehaviorAction action = currentNode.Enter(this, context);
            currentNode = action.Node;
            // The running action is told to override itself with the new one rather than being
            // replaced here, so CurrentAction stays the same object.
            CurrentAction.Override(action);
        }

        public void EscapeGraph() {
            // Clearing the node makes Serialize write -1, so a restored actor starts again from
            // the graph head.
            currentNode = null;
        }

        public void SetNode(BehaviorNode node) {
            throw new NotImplementedException();
        }

        #endregion

        #region IDestructable

        public override void Die(DamageData damageData) {
            // The graph is left before the death action is installed, so the dead actor no longer
            // has a node to exit from or save.
            EscapeGraph();
            this.CurrentAction.Override(new Behavior.Actions.DeathAction(this, null));

            // Unity object truthiness: OnDeath is called only when a monsterId component is
            // assigned and not destroyed.
            if (Entity.monsterId) {
                Entity.monsterId.OnDeath();
            }
        }

        public override string LogState() {
            if (CurrentAction != null) {
                return (CurrentAction as NpAction).RichTextName;
            }
            return "Null Action";
        }

        public override void Revive() {
            throw new NotImplementedException();
        }

        #endregion

        #region SaveModule<AIBehaviorsSave> Members

        /// <summary>
        /// Always false, unlike BehaviorModifierModule, whose Serialize may return null when it has
        /// nothing to save.
        /// </summary>
        public bool SaveOptional {
            get {
                return false;
            }
        }

        public ModuleSave Serialize(ModuleSave existingSave, Dictionary<UnityEngine.Object, int> referenceLookup) {
            // Reuses the save object passed in when it is an AIBehaviorsSave; otherwise a new
            // ScriptableObject is created.
            AIBehaviorsSave save = (existingSave as AIBehaviorsSave) ?? ScriptableObject.CreateInstance<AIBehaviorsSave>();
            save.name = name + " [AIBehaviors]";
            save.BehaviorGraphToken = graph.Token;
            save.BehaviorCurrentNodeId = currentNode == null ? -1 : currentNode.NodeID;

            // A target is recorded only if it exists and is alive. A living target missing from
            // referenceLookup throws rather than being saved as -1; a dead or absent one is saved
            // as -1.
            if (TargetEntity && !TargetEntity.healthMod.IsDead()) {
                if (!referenceLookup.TryGetValue(TargetEntity, out save.TargetCompoundEntityIndex)) {
                    throw new NullpointSerializationException(TargetEntity, "{0} AIBehaviors has TargetEntity {1} which is Living but not found in referenceLookup", gameObject.GetNodePath(), TargetEntity.gameObject.GetNodePath());
                }
            } else {
                save.TargetCompoundEntityIndex = -1;
            }

            // Agent speed and target position are saved with the behavior state and restored at
            // the end of Deserialize.
            save.Speed = Entity.agent.Speed;
            save.TargetPosition = Entity.agent.target.position;

            return save;
        }

        /// <summary>
        /// Casts the save.BehaviorGraphToken W/RT ResourceTypes.BehaviorGraph.
        /// 
        /// Searches BehaviorGraph.allNodes W/RT save.BehaviorCurrentNodeId.
        /// 
        /// Registers for Post-Deserialize ReferenceFix.
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="save"></param>
        public void Deserialize(SerializationManager manager, AIBehaviorsSave save) {
			// The "as" cast yields null if the token resolves to some other resource type, which
			// the next check turns into an exception.
			graph = manager.ObjectByToken(ResourceTypes.BehaviorGraph, save.BehaviorGraphToken) as BehaviorGraph;

			if (graph == null) {
                throw new NullpointSerializationException(save, "BehaviorGraph Token {0} deserialized to non-BehaviorGraph.", save.BehaviorGraphToken);
            }
			
            // The graph is initialized before its allNodes are searched for the saved node.
            graph.Initialize();

            if (save.BehaviorCurrentNodeId != -1) {
                // An id of -1 skips the search and leaves currentNode as it is; any other id that
                // matches no node throws rather than falling back to the head.
                currentNode = graph.allNodes.FirstOrDefault(x => x.NodeID == save.BehaviorCurrentNodeId) as BehaviorNode;

                if (!currentNode) {
                    throw new NullpointSerializationException(graph, "BehaviorGraph NodeId {0} not found in Graph.", save.BehaviorCurrentNodeId);
                }
            }

            // Kept until ReferenceFix. The object registers for the fix only when a target was
            // saved, so ReferenceFix never looks up -1.
            _deserializedTargetCompoundEntityIndex = save.TargetCompoundEntityIndex;
            if (_deserializedTargetCompoundEntityIndex != -1) {
                manager.RegisterForReferenceFix(this);
            }

            Entity.agent.Speed = save.Speed;
            Entity.agent.target.position = save.TargetPosition;
        }

        /// <summary>
        /// -1 means no target, matching the value Serialize writes when there is no living target.
        /// </summary>
        private int _deserializedTargetCompoundEntityIndex = -1;

        /// <summary>
        /// Searches compoundEntityDereferenceLookup for the deserialized target index. Sets Target and TargetEntity.
        /// </summary>
        /// <param name="tileDereferenceLookup"></param>
        public void ReferenceFix(Dictionary<int, TileId> tileDereferenceLookup, Dictionary<int, CompoundEntity> compoundEntityDereferenceLookup) {
            CompoundEntity dereferenced;
            // Every saved index must resolve; an unknown index throws instead of leaving the AI
            // without a target.
            if (!compoundEntityDereferenceLookup.TryGetValue(_deserializedTargetCompoundEntityIndex, out dereferenced)) {
                throw new NullpointSerializationException(this, "TargeCompoundEntityIndex {0} not found in DereferenceLookup.", _deserializedTargetCompoundEntityIndex);
            }

            // Target is the entity's Position transform and TargetEntity is the entity itself;
            // both are set together.
            Target = dereferenced.Position;
            TargetEntity = dereferenced;
        }

        #endregion

        #endregion

    }

}
