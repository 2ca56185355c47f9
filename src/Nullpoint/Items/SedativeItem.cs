/*
 * Defines a consumable that restores sanity and can be used on oneself or on another entity. Use
 * lets the user's sanity module approve the request before asking the agent for a command action.
 * UseOn builds an ApplySedativeAction targeting the recipient's sanity module.
 */
using RENNOTIA;
using RENNOTIA.Core;
using RENNOTIA.Nullpoint;
using RENNOTIA.Nullpoint.Actions;
using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Inventory;
using RENNOTIA.Nullpoint.Modules;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Items
{
    public class SedativeItem : ConsumableItem, IUsable, IUsableOnOthers
    {
        [Tooltip("Amount of time to use this item.")]
        [SerializeField] private float useTime;

        [Tooltip("Amount of sanity to restore")]
        public float sanity;

        [Tooltip("Amount of time that sanity will be applied over")]
        public float applicationTime;

        [SerializeField] private float useOnRadius = 1;

        public float UseTime
        {
            get { return useTime; }
        }

        public float UseOnRadius
        {
            get { return useOnRadius; }
        }

        public CommandAction Use(CompoundEntity user, InventorySlot owner)
        {
            if (user.sanity.RequestUseSedative())
            {
                return user.agent.GetApplySedativeCommandAction(user.behavior as CrewAgentBehaviors, owner, user.sanity);
            }
            else
            {
                // A refused request yields null, so no action is issued.
                return null;
            }
        }

        public CommandAction UseOn(CompoundEntity user, InventorySlot owner, CompoundEntity recipient)
        {
            return new ApplySedativeAction(user.behavior, owner, recipient.sanity);
        }

        public bool CanUseOn(CompoundEntity recipient)
        {
            // The recipient needs a living health module and a sanity module, and its sanity
            // percent must not already be approximately 1.
            return recipient.healthMod &&
                   !recipient.healthMod.IsDead() &&
                   recipient.sanity &&
                   !Mathf.Approximately(1, recipient.sanity.CurrentSanityPercent());
        }
    }
}
