using UnityEngine;

namespace RENNOTIA.Nullpoint.Behavior
{
    /// <summary>
    /// User to control the high-level response of inanimate objects, meaning anything that is not a player or crew.
    /// </summary>
    public class InanimateBehaviors : BasicBehaviors
    {
        /// <summary>
        /// Inanimate objects start directly in their default idle action.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            CurrentCommandAction = GetDefaultCommandAction();
            CurrentCommandAction.Start();
        }

        public override Nullpoint.Actions.CommandAction GetDefaultCommandAction()
        {
            return new Nullpoint.Actions.IdleAction(this);
        }
    }
}
