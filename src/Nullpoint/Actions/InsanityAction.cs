/*
 * Plays out a crew member's death by insanity in two phases. Start at once takes the entity out of
 * play: it is unselectable, hidden, its controller is off, its portrait is gone, its targets are
 * cleared, it moves to the dead layer, and the sanity-death animation plays. Update counts down a
 * timer copied from the sanity module at construction, and Complete runs when it reaches zero.
 * Complete drops the inventory, shrinks the fog marker, disables the hitbox, notifies the LoS
 * manager, applies the insanity death and runs the sanity transformation. It then deactivates the
 * game object and removes the entity from the crew.
 */
using System;
using System.Linq;
using RENNOTIA.Nullpoint;
using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Data;
using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.Environment;
using RENNOTIA.Nullpoint.Inventory;
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Nullpoint.Modules.IEO;
using UnityEngine;
using Random = UnityEngine.Random;

namespace RENNOTIA.Nullpoint.Actions {
public class InsanityAction : CommandAction<CrewAgentBehaviors> {

    private const float LoSFadeOutSpeed = 2.0f;

    private CompoundEntity      entity;
    /// <summary>
    /// The float.MaxValue initializer is always replaced in the constructor, which needs
    /// entity.sanity to be non-null.
    /// </summary>
    private float               timer = float.MaxValue;

    public InsanityAction(CrewAgentBehaviors owner) : base(owner) {
        entity = Owner.Entity;
        timer  = entity.sanity.insanityTimer;
    }

    public override bool IsChainable {
        get { return false; }
    }

    public override void Update() {
        // With an insanityTimer of 3 at 60 frames per second, Complete is called after about 180
        // frames.
        timer -= Time.deltaTime;

        if (timer <= 0.0f) {
            Complete();
        }
    }

    public override void Start() {
        base.Start();

        if(entity.selectableMod != null) {
            CrewManager.current.RemoveSelectionAndIfEmptySelectOther(entity);
            entity.selectableMod.SetSelectable(false);
        }

        entity.ChangeVisibilityLayer(VisibleEntity.Invisible);

        if(entity.controller != null) {
            entity.controller.enabled = false;
        }

        if(entity.gui != null) {
            entity.gui.UnRegisterPortrait();
        }

        if(entity.behavior != null) {
            entity.behavior.Target       = null;
            entity.behavior.TargetEntity = null;
        }

        Owner.gameObject.layer = Layer.DeadEntity;

        // animationMod is used without a null check, so every entity given this action must have
        // one.
        entity.animationMod.PlaySanityDeath();
    }

    protected override void Complete() {
        if(entity.inventory != null) {
            entity.inventory.DropAll();
        }

        if(entity.fow != null) {
            entity.fow.marker.Scale(0.0f, InsanityAction.LoSFadeOutSpeed);
        }

        if(entity.hitbox != null) {
            entity.hitbox.Collider.enabled = false;
        }

        if(entity.los_Manager != null) {
            entity.los_Manager.OnDeath();
        }

        entity.healthMod.InsanityDeath();
        entity.RemoveFromAllLOS();
        // The transformation runs before SetActive(false), so it still acts on an active object.
        entity.sanity.DoTransformation();
        Owner.gameObject.SetActive(false);

        if(CrewManager.current.Contains(entity)) {
            CrewManager.current.RemoveFromCrew(entity);
        }
    }

    protected override void VerifyLegalTransition(CommandAction action) {
        ValidateTransition<InsanityAction>(action);
    }
}
}
