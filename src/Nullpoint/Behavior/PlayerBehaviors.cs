using UnityEngine;
using UnityEngine.AI;

using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Nullpoint.Environment;
using RENNOTIA.Nullpoint.Inventory;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Data;
using RENNOTIA.Nullpoint.Actions;

#pragma warning disable 660,661

namespace RENNOTIA.Nullpoint.Behavior
{
    /// <summary>
    /// Base for player squad members. It starts the default command action, then listens for DunGen
    /// tile changes.
    /// </summary>
    [RequireComponent(typeof(DunGen.DungenCharacter))]
    [RequireComponent(typeof(CompoundEntity))]
    public abstract class PlayerBehaviors : AnimateBehaviors
    {
        public bool bypassStationaryRedeployPenalty = true;
        protected DunGen.DungenCharacter dungenCharacter;
        protected IEO targetIEO;

       
        protected abstract void OnTileChanged(DunGen.DungenCharacter character, DunGen.Tile previousTile, DunGen.Tile newTile);

        protected override void Start()
        {
            base.Start();
            CurrentCommandAction = GetDefaultCommandAction();
            CurrentCommandAction.Start();
            dungenCharacter = Entity.dungenCharacter;
            dungenCharacter.OnTileChanged += OnTileChanged;
        }

        public void ReleaseIEO(IEO ieo)
        {
            ActionDebugger.LogTrace(this, this, "Attempting to release IEO '{0}'. Target IEO is '{1}'.",
                ieo != null ? ieo.RichTextName : "Null", targetIEO != null ? targetIEO.RichTextName : "Null");

            // Only the current target is cleared, so a late release of an earlier IEO does not
            // drop a newer one.
            if (ieo != null && ieo == targetIEO)
            {
                targetIEO = null;
            }

        }

        #region COMMANDS

        public void CommandInteract(IEO newTarget)
        {

            // Repeating the command on a target that is already interacting is ignored. newTarget
            // must be non-null, because it is dereferenced below.
            if (targetIEO != null && targetIEO.IsInteracting(Entity) && newTarget == targetIEO) { return; }

            ActionDebugger.LogTrace(this, this, "'{0}' received Interact command with '{1}'", RichTextName, newTarget.RichTextName);
            //this will be checked for nearest on path regardless
            Entity.agent.target.position = newTarget.InteractPosition;
            targetIEO = newTarget;

            // In range, the interaction starts at once; otherwise a move to the interact position
            // is chained before it.
            if (newTarget.IsInRange(this.transform))
            {
                //immediately begin interaction
                CurrentCommandAction.Override(new InteractAction(this, newTarget));
            }
            else
            {
                //start a move action
                CurrentCommandAction.Override(CommandAction.CreateChain(
                    new MoveToInteractPositionAction(this, newTarget),
                    new InteractAction(this, newTarget)));
            }
        }

        public virtual void CommandAttack(Transform newTarget)
        {
            //Generally, this class just contains the command functionality
            //Subclasses will set the action accordingly

            //we initialize Targetting for different types
            TargetEntity = newTarget.GetComponent<DestructableEntity>();
            //if we have something that can be attacked, we attack that transform
            if (TargetEntity != null && TargetEntity.attackCenterMod != null)
            {
                // Aims at the attack center when there is one, instead of the passed transform.
                Target = TargetEntity.attackCenterMod.center;
            }
            //otherwise, we use whatever was passed here
            else
            {
                Target = newTarget;
            }
            CurrentCommandAction.Override(new AttackTargetAction(this));

        }


        public override void Die(DamageData damageData)
        {
            // The action is cancelled and then replaced by direct assignment, not through
            // Override.
            CurrentCommandAction.Cancel(false); //We cancel our last action.

            //Generally, this class sets the action, so this just initializes it.
            CurrentCommandAction = new DeathAction(this, damageData);
            CurrentCommandAction.Start();
        }
        #endregion

    }
}
