/*
 * Defines a consumable that restores health and can be used on the holder or on another entity.
 * Use asks the user's health module for permission and, if it is granted, gets a command action
 * from the agent. UseOn builds an ApplyMedkitAction aimed at the recipient's health module, and
 * CanUseOn filters which recipients qualify.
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
    public class MedKitItem : ConsumableItem, IUsable, IUsableOnOthers
    {
        [Tooltip("Amount of time to use this item.")]
        [SerializeField] private float useTime;

        [Tooltip("Amount of health to restore")]
        public float health;

        [Tooltip("Amount of time that health will be applied over")]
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
            if (user.healthMod.RequestUseMedKit())
            {
                return user.agent.GetApplyMedkitCommandAction(user.behavior as CrewAgentBehaviors, owner, user.healthMod);
            }
            else
            {
                // Returning null means no action is issued when the health module refuses the
                // request.
                return null;
            }
        }

        public CommandAction UseOn(CompoundEntity user, InventorySlot owner, CompoundEntity recipient)
        {
            return new ApplyMedkitAction(user.behavior, owner, recipient.healthMod);
        }

        public bool CanUseOn(CompoundEntity recipient)
        {
            // Rejects recipients with no health module, dead ones, and those whose health percent
            // is approximately 1, meaning already full.
            return recipient.healthMod &&
                   !recipient.healthMod.IsDead() &&
                   !Mathf.Approximately(1, recipient.healthMod.CurrentHealthPercent());
        }
    }
}
