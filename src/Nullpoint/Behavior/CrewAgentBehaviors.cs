/*
 * Turns player commands for a crew agent into command actions, picking deployed or mobile variants
 * and putting a move in front of the action when the target is out of reach. Most Command methods
 * first set the agent's movement target position and then override CurrentCommandAction, so any
 * chained MoveAction heads for that point. Hold-fire state lives in two monitored flags that
 * mirror each other unless separate toggles are enabled. Using an item on someone takes two steps:
 * CommandUseInventoryItem stores the slot and starts the input controller's use-on mode, then
 * CommandUseItemOnAgent or CancelUseItemOnAgentCommand consumes or clears it.
 */
using DunGen;
using RENNOTIA.Nullpoint;
using RENNOTIA.Nullpoint.Actions;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Environment;
using RENNOTIA.Nullpoint.Inventory;
using RENNOTIA.Nullpoint.Items;
using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Nullpoint.Serialization;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Behavior
{
	[RequireComponent(typeof(DungenCharacter))]
	[RequireComponent(typeof(CompoundEntity))]
	public class CrewAgentBehaviors : PlayerBehaviors, ISaveModule<CrewAgentBehaviorsSave>, IHasTradeBehavior
	{
		/// <summary>
		/// In this class the two monitors are written only through SetHoldFire and
		/// SetHoldFireDeployed, and their values are read when saving.
		/// </summary>
		public readonly CommandActionPropertyMonitor<bool> HoldFire = new CommandActionPropertyMonitor<bool>();
		public readonly CommandActionPropertyMonitor<bool> HoldFireDeployed = new CommandActionPropertyMonitor<bool>();

		public bool DefaultHoldFire = true;
		public const bool DOMINANT_HOLD_FIRE_STATE = true;
		
		/// <summary>
		/// While true, attack and drop commands pick their non-deployed actions even though the
		/// agent still reports being deployed.
		/// </summary>
		public bool isExitingDeployMode = false;
		public bool DefaultHoldFireDeployed = false;
		/// <summary>
		/// When false, either setter writes both monitors, so whichever setter runs last decides
		/// both values.
		/// </summary>
		public bool UseSeperateHoldFireToggles = false;

		/// <summary>
		/// Holds the item slot between CommandUseInventoryItem and CommandUseItemOnAgent; null
		/// means no use-on item is waiting for a recipient.
		/// </summary>
		protected InventorySlot slotToUseOnAgent = null;

		protected override void Start()
		{
			// The general default goes last, so it wins while the two flags are kept in sync.
			SetHoldFireDeployed(DefaultHoldFireDeployed);
			SetHoldFire(DefaultHoldFire);
			base.Start();
		}

		public void SetHoldFireDeployed(bool holdFire)
		{
			HoldFireDeployed.Value = holdFire;

			if (!UseSeperateHoldFireToggles)
			{
                HoldFire.Value = holdFire;
			}
		}

		public void SetHoldFire(bool holdFire)
		{
			HoldFire.Value = holdFire;

			if (!UseSeperateHoldFireToggles)
			{
                HoldFireDeployed.Value = holdFire;
			}
		}
		
		/// <summary>
		/// Agents that are acquired, or whose acquisition is still in progress, idle, and deployed
		/// ones keep facing their current forward; all others cower.
		/// </summary>
		public override CommandAction GetDefaultCommandAction()
		{
			if (Entity.acquisition.IsAcquired || Entity.acquisition.IsAcquireInProgress)
			{

				if (Entity.agent.IsDeployed)
				{
					return new DeployedIdleAction(this, transform.forward);
				}
				return new CrewIdleAction(this);
			}
			
			return new CowerAction(this);
		}

		protected override void OnTileChanged(DungenCharacter character, Tile previousTile, Tile newTile)
		{
			// Progress is logged only for acquired crew entering main-path tiles, and the value
			// logged is the new tile's normalized depth.
			if (Entity.acquisition.IsAcquired && newTile.Placement.IsOnMainPath)
			{
				LevelDirector.Instance.LogMapProgress(newTile.Placement.NormalizedPathDepth);
			}
		}

		public override void CommandAttack(Transform newTarget)
		{
            // The aim point becomes the entity's attack-center transform when it has one, and the
            // given transform otherwise.
            TargetEntity = newTarget.GetComponent<DestructableEntity>();

            if (TargetEntity != null && TargetEntity.attackCenterMod != null)
            {
                Target = TargetEntity.attackCenterMod.center;
		    }
            else
            {
                Target = newTarget;
            }

			WeaponModule weapon = Entity.weaponMod;

			if (weapon.Weapon != null && weapon.Weapon.IsMelee)
            {
				//No point in targeting the center... let's let the center module know this
				Target = TargetEntity.Position;
			}

			// A deployed agent that is not leaving deploy mode attacks from where it stands when
			// in range, or first walks to a point at the weapon's max range; with no weapon it
			// gets no new action.
			if (Entity.agent.IsDeployed && !isExitingDeployMode)
			{
				if (weapon.Weapon != null)
				{
                    if (!weapon.IsTargetWithinMaxRange(TargetEntity.Position))
                    {
                        Entity.agent.target.position = Entity.agent.GetPositionFromTargetAtRange(TargetEntity.Position, weapon.Weapon.Item.MaxRange);
                        CurrentCommandAction.Override(CommandAction.CreateChain(new MoveAction(this), new AttackTargetAction(this)));
                    }
                    else
                    {
				        CurrentCommandAction.Override(new DeployedAttackAction(this));
                    }
                }
			}
			else
			{
                // Mobile agents, and agents leaving deploy mode, always use AttackTargetAction,
                // whatever the range.
                CurrentCommandAction.Override(new AttackTargetAction(this));
			}
		}

		/// <summary>
		/// Items that are not IUsable are ignored. Items usable on others are not used yet: the
		/// slot is stored and use-on mode starts with the slot's icon, waiting for a recipient.
		/// </summary>
		public void CommandUseInventoryItem(InventorySlot slot)
		{
			var usableItem = slot.Item as IUsable;
			if (usableItem == null)
				return;

			if (usableItem is IUsableOnOthers)
			{
				slotToUseOnAgent = slot;
                GameManager.current.InputController.EngageUseOnMode(this, slot.ItemState.GetIcon());
				return;
			}

			__UseInventoryItem(slot, usableItem);
		}

		void __UseInventoryItem(InventorySlot slot, IUsable usableItem)
		{
			// The pending slot is cleared before use; if Use returns null, the current action
			// keeps running.
			slotToUseOnAgent = null;

			CommandAction action = usableItem.Use(Entity, slot);
			if (action != null)
			{
				CurrentCommandAction.Override(action);
			}
		}

		public void CommandDropInventoryItem(InventorySlot slot)
		{
			if (Entity.agent.IsDeployed && !isExitingDeployMode)
			{
				CurrentCommandAction.Override(new DeployedDropItemAction(this, slot));
			}
			else
			{
				CurrentCommandAction.Override(new DropItemAction(this, slot));
			}
		}

		/// <summary>
		/// A null or dead recipient, or no pending slot, is only traced, and in those cases the
		/// pending slot stays as it was.
		/// </summary>
		public void CommandUseItemOnAgent(CompoundEntity recipient)
		{
			if (recipient == null)
			{
				ActionDebugger.LogTrace(this, this, "'{0}' received UseItemOn command with (null)", RichTextName);
				return;
			}
			else if (recipient.healthMod && recipient.healthMod.IsDead())
			{
				ActionDebugger.LogTrace(this, this, "'{0}' is dead", recipient.RichTextName);
				return;
			}
			else if (slotToUseOnAgent == null || slotToUseOnAgent.Item == null)
			{
				ActionDebugger.LogTrace(this, this, "'{0}' has no slot to use on the targeted agent, or the slot's item is null", RichTextName);
				return;
			}

			IUsableOnOthers usableItem = slotToUseOnAgent.Item as IUsableOnOthers;
			// Targeting oneself uses the item directly, which also clears the pending slot.
			if (recipient == Entity)
			{
				__UseInventoryItem(slotToUseOnAgent, usableItem);
				return;
			}

			Vector3 myPosition = transform.position;
			var targetPosition = recipient.transform.position;
            Entity.agent.target.position = recipient.transform.position;
			var useAction = usableItem.UseOn(Entity, slotToUseOnAgent, recipient);

			// When UseOn returns null the command stops here, but the movement target has already
			// been moved to the recipient.
			if (useAction == null) return;
			Entity.agent.ActivateTargetVisuals(false,true);

			// Squared distances are compared: with UseOnRadius 1.5, a recipient within 1.5 units
			// (2.25 squared) gets the action at once, and a farther one is walked to first.
			if ((myPosition - targetPosition).sqrMagnitude <= usableItem.UseOnRadius * usableItem.UseOnRadius)
			{
				CurrentCommandAction.Override(useAction);
			}
			else
			{
				CurrentCommandAction.Override(CommandAction.CreateChain(new MoveAction(this), useAction));
			}
		}

		/// <summary>
		/// Clears the pending slot and leaves use-on mode, so a later CommandUseItemOnAgent only
		/// logs a trace.
		/// </summary>
		public void CancelUseItemOnAgentCommand()
		{
			slotToUseOnAgent = null;
			GameManager.current.InputController.ClearUseOnMode();
		}

		public void CommandTradeInventoryItem(InventorySlot sourceSlot, InventoryModule partnerInventory, int? destinationSlotPreference, TradeAction.TradeDirection direction)
		{
			if (!partnerInventory)
			{
				ActionDebugger.LogTrace(this, this, "'{0}' received Trade command with (null)", RichTextName);
				return;
			}

			var partner = partnerInventory.Entity;

			ActionDebugger.LogTrace(this, this, "'{0}' received Trade command with '{1}' slot {2} -> {3}", RichTextName, partner, sourceSlot, destinationSlotPreference.HasValue ? destinationSlotPreference.Value.ToString() : "general");

			if (partner.healthMod && partner.healthMod.IsDead())
			{
				ActionDebugger.LogTrace(this, this, "'{0}' is dead", partner.RichTextName);
				return;
			}

			Vector3 selfPosition = transform.position;
			Vector3 targetPosition = partner.transform.position;
            Entity.agent.target.position = partner.transform.position;

			// The limit 2 is a squared distance, so the partner must be within about 1.41 units
			// for an immediate trade; farther away, the agent walks there first.
			if ((selfPosition - targetPosition).sqrMagnitude <= 2f)
			{
				CurrentCommandAction.Override(new TradeAction(this, sourceSlot, partnerInventory, destinationSlotPreference, direction));
			}
			else
			{
				CurrentCommandAction.Override(CommandAction.CreateChain(new MoveAction(this), new TradeAction(this, sourceSlot, partnerInventory, destinationSlotPreference, direction)));
			}
		}

		public void CommandPickup(PickupIEO newTarget)
		{
			// Repeating a pickup on the object this entity is already interacting with is ignored,
			// so the running interaction is not restarted.
			if (targetIEO != null && newTarget == targetIEO && targetIEO.IsInteracting(Entity))
			{
				return;
			}

			ActionDebugger.LogTrace(this, this, "'{0}' received CommandPickup command with '{1}'", RichTextName, newTarget.RichTextName);

            Entity.agent.target.position = newTarget.InteractPosition;
            targetIEO = newTarget;

			// A deployed agent always goes through MoveToInteractPositionAction first, even when
			// already in range.
			if (newTarget.IsInRange(transform) && Entity.agent.MoveState != MovableAgent.MoveStateType.Deployed)
			{
				CurrentCommandAction.Override(new PickupAction(this, newTarget));
			}
			else
			{
				CurrentCommandAction.Override(CommandAction.CreateChain(new MoveToInteractPositionAction(this, newTarget), new PickupAction(this, newTarget)));
			}
        }

        /// <summary>
        /// Undeploying is requested as a MoveAction aimed at the agent's current position;
        /// deploying goes through CommandDeployInPlace.
        /// </summary>
        public void CommandToggleDeployState()
		{
			if (Entity.agent.IsDeployed)
			{
                Entity.agent.target.position = transform.position;
				CurrentCommandAction.Override(new MoveAction(this));
			}
			else
			{
				CommandDeployInPlace();
			}
		}

		public void CommandSetDeployState(bool toDeploy)
		{
			// Does nothing when the agent is already in the requested state.
			if (toDeploy == Entity.agent.IsDeployed)
			{
				return;
			}
			if (toDeploy)
			{
				CommandDeployInPlace();
			}
			else
			{
                Entity.agent.target.position = transform.position;
				CurrentCommandAction.Override(new MoveAction(this));
			}
		}

		public void CommandDeployInPlace()
		{
			Entity.agent.ClearTargetVisuals();
			CommandDeployInPlace(transform.forward);
		}

		/// <summary>
		/// Targeting the feet position keeps the chain's move on the spot; bypass is true only when
		/// the agent is already deployed, that is, when it redeploys in place.
		/// </summary>
		public void CommandDeployInPlace(Vector3 orientDirection)
		{
			MovableAgent agent = Entity.agent;
			agent.target.position = agent.GetFeetPosition();
			CommandMoveAndDeploy(orientDirection, agent.MoveState == MovableAgent.MoveStateType.Deployed);
		}

		public void CommandMoveAndDeploy(Vector3 orientDirection, bool bypass = false)
		{
            // The redeploy penalty is skipped only when both bypassStationaryRedeployPenalty and
            // the bypass argument are true.
            var enterDeployAction = new EnterDeployAction(this, orientDirection, bypassStationaryRedeployPenalty && bypass);
            var deployedIdle = new DeployedIdleAction(this, orientDirection);
            // Chain order: move to agent.target.position, enter deploy facing orientDirection,
            // then stay in deployed idle.
            var deployChain = CommandAction.CreateChain(new MoveAction(this), enterDeployAction, deployedIdle);
			CurrentCommandAction.Override(deployChain);
		}

		#region Serialization
		/// <summary>
		/// Returning false puts this module ahead of optional ones when CompoundEntity sorts save
		/// modules by SaveOptional.
		/// </summary>
		public bool SaveOptional
		{
			get { return false; }
		}
		public ModuleSave Serialize(ModuleSave existingSave, Dictionary<UnityEngine.Object, int> referenceLookup)
		{
			// Reuses an existing save of this type, or else creates a new ScriptableObject
			// instance, and labels it with the GameObject's name.
			var save = existingSave as CrewAgentBehaviorsSave ?? ScriptableObject.CreateInstance<CrewAgentBehaviorsSave>();
            save.name = this.name + " [CrewAgentBehaviors]";
			var movableAgent = Entity.GetModule<MovableAgent>();
			save.Deployed = movableAgent.MoveState == MovableAgent.MoveStateType.Deployed;
			save.ForceWalk = movableAgent.ForceWalkSpeed;
			save.HoldFire = HoldFire.Value;
            save.HoldFireDeployed = HoldFireDeployed.Value;
			return save;
		}

		public void Deserialize(SerializationManager manager, CrewAgentBehaviorsSave save)
		{		
			var movableAgent = Entity.GetModule<MovableAgent>();
			if (save.Deployed)
			{
				movableAgent.EnterDeploy();
			}
			else
			{
				movableAgent.ExitDeploy();
			}

			movableAgent.ForceWalkSpeed = save.ForceWalk;
            // Saved hold-fire values go into the Default fields and not into the monitors, so they
            // take effect when Start passes them to the setters.
            DefaultHoldFire = save.HoldFire;
            DefaultHoldFireDeployed = save.HoldFireDeployed;
		}
		#endregion
	}
}
