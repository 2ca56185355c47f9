/*
 * Adds a move command to the basic behaviors: CommandMove overrides the running command action
 * with a new MoveAction for this actor.
 */
using RENNOTIA.Nullpoint.Actions;
using UnityEngine;
using RENNOTIA.Behavior;

namespace RENNOTIA.Nullpoint.Behavior {
    public class AnimateBehaviors : BasicBehaviors {

        #region Methods

        public virtual void CommandMove() {
            CurrentCommandAction.Override(new MoveAction(this));
        }

        #endregion

    }

}
