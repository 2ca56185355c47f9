using System.Linq;
using RENNOTIA.Nullpoint;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Environment;
using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.UI;
using UnityEngine;
using Xunit;

namespace Nullpoint.Tests
{
    /// <summary>
    /// The crew interacts with the level's objects by clicks with the Interact cursor, as
    /// start/scripts/interact.txt does (seed "dock": the start room, three corridors, then the goal room behind its door).
    /// </summary>
    [Collection("Global state")]
    public class InteractionJobTests : GameTest
    {
        /// <summary>A new game on the "dock" seed, its survivor named (Return) and selected (key 1).</summary>
        static void StartOnDock()
        {
            BootToLevel("Ada", "dock".Aggregate(0, (hash, c) => unchecked(hash * 31 + c)), 300);
            Play("key down Return", "key up Return", "key down Alpha1", "key up Alpha1");
        }

        static int CurrentLevel => NullpointApp.App.Save.CurrentLevelSeed - NullpointApp.App.Save.CurrentGameSeed;

        [Fact]
        public void TheCrewReadsTheNoteOpensAndClosesTheDoorAndTakesTheLevelTransition()
        {
            StartOnDock();
            Play("click world 3 0.5 2", "run 240");
            NoteGUIController note = UnityEngine.Object.FindObjectOfType<NoteGUIController>();
            Assert.False(note.IsHidden());
            Assert.Equal("Maintenance log, Shell 01", note.Header.text);

            DoorIEOController door = UnityEngine.Object.FindObjectOfType<DoorIEOController>();
            Vector3 doorway = door.transform.position;
            Play("click world 0 1 29.25", "run 900");
            Assert.True(door.GetDoorState());
            Assert.True(AstarPath.active.GetNearest(doorway).node.Walkable);
            Play("key down UpArrow", "run 96", "key up UpArrow", "click world 0 2.9 29.25", "run 120");
            Assert.False(door.GetDoorState());

            // The closed door takes the doorway off the graph: the crew can't reach the transition, which refuses.
            Play("click world 0 0.5 36", "run 300");
            Assert.True(CrewManager.current.ActiveCrew[0].transform.position.z < doorway.z);
            Assert.Equal(0, CurrentLevel);

            Play("click world 0 2.9 29.25", "run 120", "click world 0 0.5 36", "run 600");
            Assert.True(NullpointApp.App.GameStateMachine.IsInState(GameState.Substrate));
            Assert.Equal(1, CurrentLevel);
            Assert.Equal(1, CrewManager.current.CrewSize);
            Assert.Empty(_errors);
        }

        [Fact]
        public void AMemberLeftOutsideTheSignalVolumeDiesWhenTheCrewReturnsToTheShip()
        {
            StartOnDock();
            // The recruited member (key 2) walks north out of the start room's signal volume; the first takes the beacon.
            Play("click world 0 0.5 2", "run 300", "type Bob", "click Substrate_Shell01/Canvas/Menus/NewSurvivorLoader/NewSurvivorMenu(Clone)/Confirm",
                "key down Alpha2", "key up Alpha2", "click world 0 0 14 right", "run 300",
                "key down Alpha1", "key up Alpha1", "click world -3 0.5 2", "run 400");
            Assert.True(NullpointApp.App.GameStateMachine.IsInState(GameState.ShipInterior));
            // The one left behind died and left the crew: only the returning member is in the ship.
            Assert.Equal(1, CrewManager.current.CrewSize);
            Assert.Empty(_errors);
        }

        [Fact]
        public void TheCrewReturnsToTheShipCraftsAtItsWorkshopAndTogglesItsExterior()
        {
            StartOnDock();
            Play("click world -3 0.5 2", "run 400");
            Assert.True(NullpointApp.App.GameStateMachine.IsInState(GameState.ShipInterior));
            Assert.True(GameManager.current.IsSuperStructure);

            // The recipe takes 10 of the ship's 30 rounds and the made med kit goes to the ship.
            Play("key down Alpha1", "key up Alpha1", "click world 3 0.6 0", "run 240",
                "click SuperStructure_Ship/Canvas/Menus/WorkshopLoader/WorkshopMenu(Clone)/Recipes/Recipe(Clone)/Craft");
            var ship = GameManager.current.ShipManager.ShipEntity.inventory;
            Assert.Equal(20, Enumerable.Range(0, ship.Count).Where(i => ship[i].Item && ship[i].Item.Name == "Pistol Ammo").Sum(i => ship[i].Amount));
            Assert.Contains(Enumerable.Range(0, ship.Count), i => ship[i].Item && ship[i].Item.Name == "Med Kit");

            Play("key down Tab", "key up Tab", "run 2");
            Assert.True(NullpointApp.App.GameStateMachine.IsInState(GameState.ShipExterior));
            Assert.IsType<RENNOTIA.Nullpoint.GameInput.ShipInputController>(GameManager.current.InputController);
            Play("key down Tab", "key up Tab", "run 2");
            Assert.True(NullpointApp.App.GameStateMachine.IsInState(GameState.ShipInterior));
            Assert.Empty(_errors);
        }
    }
}
