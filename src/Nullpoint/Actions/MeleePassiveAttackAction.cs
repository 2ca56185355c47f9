/*
 * Melee step of the passive attack. It strikes when the target is within max range and inside the
 * weapon's attack angle. When the target is only within engagement range, it moves the agent's
 * target to the enemy and switches to a MoveAction to close in. Beyond both ranges it does nothing
 * this frame.
 */
using RENNOTIA.Nullpoint.Behavior;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Actions {
public class MeleePassiveAttackAction : PassiveAttackAction {

    public MeleePassiveAttackAction(CrewAgentBehaviors owner) : base(owner) {
    }

    protected override void PassiveAttack() {
        if(_weaponModule.IsTargetWithinMaxRange(Owner.TargetEntity.Position)) {
            if(_agentMotor.WithinAngle(Owner.Target, _weaponModule.Weapon.Item.AttackAngle)) {
                _weaponModule.SimpleAttack(Owner.TargetEntity.Position);
            }
        } else if(_weaponModule.IsTargetWithinEngagementRange(Owner.TargetEntity.Position)) {
            owner.Entity.agent.target.position = Owner.TargetEntity.Position.position;
            Override(new MoveAction(owner));
        }
    }
}
}
