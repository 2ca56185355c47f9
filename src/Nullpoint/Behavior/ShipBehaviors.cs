/*
 * Player behavior for the ship: its default command is an idle action, and entering a tile on the
 * dungeon's main path reports that tile's normalized path depth to the level director.
 */
namespace RENNOTIA.Nullpoint.Behavior 
{
    using RENNOTIA.Nullpoint.Actions;
    using RENNOTIA.Nullpoint.Managers;
    using DunGen;
    
    public class ShipBehaviors : PlayerBehaviors
    {
        override public CommandAction GetDefaultCommandAction()
        {
            return new IdleAction(this);
        }

        protected override void OnTileChanged(DungenCharacter character, Tile previousTile, Tile newTile)
        {
            if (newTile.Placement.IsOnMainPath)
            {
                LevelDirector.Instance.LogMapProgress(newTile.Placement.NormalizedPathDepth);
            }
        }
    }
}
