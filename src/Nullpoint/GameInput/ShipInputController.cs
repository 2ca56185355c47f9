/*
 * Adapts the base input controller for ship play. Clicks act only when the cursor is the interact
 * cursor. Move commands go only to entities whose behavior is a PlayerBehaviors. Targeting visuals
 * are switched on only when they are off, and dragging does nothing.
 */
using RENNOTIA.Nullpoint.Behavior;
using UnityEngine.EventSystems;

namespace RENNOTIA.Nullpoint.GameInput
{
    public class ShipInputController : InputController
    {
        public override void OnClickInteract( CursorType cursor )
        {
            switch ( cursor )
            {
                case CursorType.Interact:
                    ProcessInteractCommands();
                    break;
            }
        }

        public override void IssueMoveCommand( CompoundEntity entity )
        {
            // While a use-on action owns the input, no move is issued at all.
            if ( useOnEventOwner != null )
                return;

            var pbCrew = entity.behavior as PlayerBehaviors;
            if ( pbCrew != null )
                pbCrew.CommandMove();
        }

        protected override void RefreshTargetingVisuals( SimpleSelect.Selectable selection )
        {
            var agent = selection.Entity.agent;
            // The check leaves visuals that are already active untouched, so repeated refreshes
            // don't restart them.
            if ( !agent.VisualsActivated() )
                agent.ActivateTargetVisuals( false, true );
        }

        public override void OnMoveDrag( PointerEventData eventData )
        {
            // do not flock on drag
        }
    }
}
