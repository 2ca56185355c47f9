/*
 * Ranged step of the passive attack. For the same target as last frame, it checks max range, then
 * attack angle, then a line-of-sight raycast to the targeting point before firing. For a newly
 * chosen target, it checks engagement range instead of max range. Each failed check writes its own
 * label to internalState, and this step never moves the agent.
 */
using RENNOTIA.Nullpoint.Behavior;

namespace RENNOTIA.Nullpoint.Actions {
public class RangedPassiveAttackAction : PassiveAttackAction {

    public RangedPassiveAttackAction(CrewAgentBehaviors owner) : base(owner) {
    }

    protected override void PassiveAttack() {
        // Example: the first frame on a new enemy tests engagement range; from the second frame
        // on, prevTarget matches and the max-range branch is used.
        if(prevTarget == Owner.TargetEntity) {
            if(_weaponModule.IsInMaxRange(Owner.TargetEntity.Position)) {
                if(_agentMotor.WithinAngle(Owner.TargetEntity.Position, _weaponModule.Weapon.Item.AttackAngle)) {
                    if(_weaponModule.DoLineOfSightRaycast(Owner.TargetEntity.TargetingPosition.position)) {
                        _weaponModule.SimpleAttack(Owner.TargetEntity.TargetingPosition);
                        internalState = "Attacking";
                    } else {
                        internalState = "LOS Blocked";
                    }
                } else {
                    internalState = "Out of Angle";
                }
            } else {
                internalState = "Out of Max Range";
            }
        } else if(_weaponModule.IsTargetWithinEngagementRange(Owner.TargetEntity.Position)) {
            if(_agentMotor.WithinAngle(Owner.Target, _weaponModule.Weapon.Item.AttackAngle)) {
                if(_weaponModule.DoLineOfSightRaycast(Owner.TargetEntity.TargetingPosition.position)) {
                    _weaponModule.SimpleAttack(Owner.TargetEntity.TargetingPosition);
                    internalState = "Attacking";
                } else {
                    internalState = "LOS Blocked";
                }
            } else {
                internalState = "Outside Angle";
            }
        } else {
            internalState = "Out of Engagement Range";
        }
    }
}
}
