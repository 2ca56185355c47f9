/*
 * When the action starts, it tears down a dying entity in one pass. It logs the cause, hides the
 * entity and takes it out of all line-of-sight tracking, switches off its sanity, debugger,
 * controller and hitbox, and turns it into a ragdoll. It also kills its agent, marks its health
 * dead, drops its inventory, removes selection and portrait, clears targets, moves it to the
 * dead-entity layer, records a casualty and removes it from the crew. Each optional module is
 * null-checked and skipped when absent. Update is empty and nothing here calls Complete.
 */
using RENNOTIA.Nullpoint;
using RENNOTIA.Nullpoint.Behavior;
using RENNOTIA.Nullpoint.Data;
using RENNOTIA.Nullpoint.Managers;
using UnityEngine;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Environment;
using RENNOTIA.Nullpoint.Combat;
using RENNOTIA.Nullpoint.Inventory;
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Nullpoint.Modules.IEO;

namespace RENNOTIA.Nullpoint.Actions {
public class DeathAction : CommandAction<BasicBehaviors> {

    private const float LoSFadeOutSpeed = 2.0f;

    private CompoundEntity entity;
    /// <summary>
    /// The damage that caused the death; Start reads it only to pick which trace message to log.
    /// </summary>
    private DamageData born;


    public DeathAction(BasicBehaviors owner, DamageData damageData) : base(owner) {
        entity   = Owner.Entity;
        born = damageData;
    }

    public override bool IsChainable {
        get { return false; }
    }

    public override void Update() {
        
    }

    public override void Start() {
		base.Start();

		// Bleed-out is tested first, so a bleed-out that also carries a source is still logged as
		// a bleed-out death.
		if (born.fromBleedOut) {
			ActionDebugger.LogTrace(owner, owner, "'{0}' died from bleed out!", owner.RichTextName);
		} else if (born.source != null) {
			ActionDebugger.LogTrace(owner, owner, "'{0}' died from damage by '{1}'", owner.RichTextName, born.source.RichTextName);
		} else {
			ActionDebugger.LogTrace(owner, owner, "'{0}' died from undetermined damage", owner.RichTextName);
		}

        entity.ChangeVisibilityLayer(VisibleEntity.Invisible);
        entity.RemoveFromAllLOS();

        if(entity.sanity != null) {
            entity.sanity.enabled = false;
            // The sanity module is disabled before it is handed back to the shared visualizer, so
            // it stops running before the visualizer releases it.
            GameManager.current.SanityVisualizer.ReleaseModule(entity.sanity);
        }

        ActionDebugger actionDebugger = entity.GetModule<ActionDebugger>();

        if(actionDebugger != null) {
            actionDebugger.enabled = false;
        }

        if(entity.fow != null) {
            entity.fow.marker.Scale(0.0f, DeathAction.LoSFadeOutSpeed);
        }

        if(entity.controller != null) {
            entity.controller.enabled = false;
        }

        if(entity.hitbox != null) {
            entity.hitbox.Collider.enabled = false;
        }

        if (entity.ragdollMod != null) {
            entity.ragdollMod.ConvertToRagdoll();
        }

        if(entity.agent != null) {
            entity.agent.Kill();
        }

        // Die runs only when health does not already report dead, so a death that began with
        // health running out is not applied a second time.
        if(entity.healthMod != null && !entity.healthMod.IsDead()) {
            entity.healthMod.Die();
        }

        if(entity.selectableMod != null) {
            // The entity is removed from selection while it is still selectable; if that empties
            // the selection, CrewManager selects another member.
            CrewManager.current.RemoveSelectionAndIfEmptySelectOther(entity);
            entity.selectableMod.SetSelectable(false);
        }

        if(entity.inventory != null) {
            entity.inventory.DropAll();
        }

        if(entity.los_Manager != null) {
            entity.los_Manager.OnDeath();
        }

        if(entity.gui != null) {
            entity.gui.UnRegisterPortrait();
        }
        
        if(entity.behavior != null) {
            entity.behavior.Target       = null;
            entity.behavior.TargetEntity = null;
        }

        Owner.gameObject.layer = Layer.DeadEntity;

        if(entity.stats != null) {
            // Only entities with a stats module are counted, and the casualty is recorded under
            // the stats Name.
            LevelDirector.Instance.Casualties.Add(entity.stats.Name);
        }

        // The Contains guard lets non-crew entities die through this action without touching the
        // crew list.
        if(CrewManager.current.Contains(entity)) {
            CrewManager.current.RemoveFromCrew(entity);
        }
    }

    protected override void VerifyLegalTransition(CommandAction action) {
        ValidateTransition<DeathAction>(action);
    }
}
}
