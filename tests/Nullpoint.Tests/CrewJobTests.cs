using System;
using System.Globalization;
using Nullpoint.Start;
using RENNOTIA.Nullpoint;
using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.SimpleSelect;
using UnityEngine;
using Xunit;

namespace Nullpoint.Tests
{
    /// <summary>
    /// The crew jobs, driven as start/scripts/recruit.txt, select.txt and move.txt drive them: recruit and name a lost
    /// survivor, select crew, move them.
    /// </summary>
    [Collection("Global state")]
    public class CrewJobTests : GameTest
    {
        const string Confirm = "Substrate_Shell01/Canvas/Menus/NewSurvivorLoader/NewSurvivorMenu(Clone)/Confirm";

        static bool Paused => GameManager.current.PauseManager.IsPaused;

        static void Click(Vector3 at, string button = "left")
        {
            Program.Event(string.Format(CultureInfo.InvariantCulture, "click world {0} {1} {2} {3}", at.x, at.y, at.z, button));
        }

        static void ClickBody(CompoundEntity member)
        {
            Click(member.transform.position + Vector3.up * 0.9f);
        }

        /// <summary>A new game's level; the starting member's naming dialog (which pauses the game) names it Kim.</summary>
        static CompoundEntity Level()
        {
            BootToLevel("Ada", 42, 220);
            Assert.True(Paused);
            Program.Event("type Kim");
            Press("Return");
            Assert.False(Paused);
            return CrewManager.current.initialCrewMember;
        }

        /// <summary>Kim, selected, recruits the lost member cowering in the start room, who is named Bob.</summary>
        static CompoundEntity Recruit(CompoundEntity kim)
        {
            CompoundEntity lost = LevelDirector.Instance.LostCrew.All[0];
            ClickBody(kim);
            Click(lost.transform.position + Vector3.up * 0.5f);
            Program.Frames(300);
            Assert.True(lost.acquisition.IsAcquired);
            Program.Event("type Bob");
            Program.Event("click " + Confirm);
            return lost;
        }

        [Fact]
        public void ClickingTheLostCrewMemberRecruitsItAndTheNamingDialogNamesIt()
        {
            CompoundEntity kim = Level();
            Assert.Equal("Kim", kim.stats.Name);
            Assert.Equal(1, LevelDirector.Instance.LostCrew.Count);
            CompoundEntity lost = LevelDirector.Instance.LostCrew.All[0];

            ClickBody(kim);
            Click(lost.transform.position + Vector3.up * 0.5f);
            Program.Frames(300);

            // Kim walked up and interacted; the survivor stood up and joined, and its dialog paused the game.
            Assert.True(Vector3.Distance(kim.transform.position, lost.transform.position) <= 1.5f);
            Assert.Equal(new[] { kim, lost }, Array.FindAll(CrewManager.current.ActiveCrew, m => m != null));
            Assert.Equal(0, LevelDirector.Instance.LostCrew.Count);
            Assert.True(Paused);
            Program.Event("type Bob");
            Program.Event("click " + Confirm);
            Assert.Equal("Bob", lost.stats.Name);
            Assert.False(Paused);
            Assert.Empty(_exceptions);
        }

        [Fact]
        public void AnEmptyNameIsNotTakenAndTurnsConfirmOffSoReturnKeepsTheDialog()
        {
            BootToLevel("Ada", 42, 220);
            CompoundEntity kim = CrewManager.current.initialCrewMember;
            string drawn = kim.stats.Name;

            Program.Event("type");
            Program.Event("click " + Confirm);
            Assert.True(Paused);
            Assert.True(GameObject.Find(Confirm.Replace("/Confirm", "/Detail/NameInvalid")).activeSelf);
            Press("Return");
            Assert.True(Paused);
            Assert.Equal(drawn, kim.stats.Name);
        }

        [Fact]
        public void KeysClicksDragsGroupsAndPortraitsSelectTheCrew()
        {
            CompoundEntity kim = Level();
            CompoundEntity bob = Recruit(kim);
            Selectable k = kim.selectableMod, b = bob.selectableMod;

            Press("Alpha2");
            Assert.Equal(new[] { b }, Selections.GetSelected());
            Press("Alpha1");
            Assert.Equal(new[] { k }, Selections.GetSelected());
            // No fifth member: key 5 changes nothing.
            Press("Alpha5");
            Assert.Equal(new[] { k }, Selections.GetSelected());

            Program.Event("key down LeftShift");
            ClickBody(bob);
            Program.Event("key up LeftShift");
            Assert.Equal(new[] { k, b }, Selections.GetSelected());
            Program.Event("key down LeftControl");
            Press("Alpha1");
            Program.Event("key up LeftControl");

            // The empty floor clears; Shift+1 recalls group 1; Shift+3, a group never formed, changes nothing.
            Click(new Vector3(-3, 0, -3));
            Assert.Empty(Selections.GetSelected());
            Program.Event("key down LeftShift");
            Press("Alpha1");
            Press("Alpha3");
            Program.Event("key up LeftShift");
            Assert.Equal(new[] { k, b }, Selections.GetSelected());

            ClickBody(bob);
            Assert.Equal(new[] { b }, Selections.GetSelected());
            Program.Event("drag world -4 0 -4 4 0 4");
            Assert.Equal(2, Selections.GetSelectionCount());
            Program.Event("click Substrate_Shell01/Canvas/PortraitContainer/Portrait(Clone)[1]");
            Assert.Equal(new[] { k }, Selections.GetSelected());
            Assert.Empty(_exceptions);
        }

        [Fact]
        public void RightClicksMoveTheSelectionInFormationAndKeysToggleWalkDeployAndHoldFire()
        {
            CompoundEntity kim = Level();
            CompoundEntity bob = Recruit(kim);
            Program.Event("drag world -4 0 -4 4 0 4");

            // Each goes to its node of the formation around the clicked point.
            Click(new Vector3(2, 0, -3), "right");
            Vector3 kimGoal = kim.agent.target.position, bobGoal = bob.agent.target.position;
            Assert.True(Vector3.Distance(kimGoal, bobGoal) > 1f);
            Program.Frames(240);
            Assert.True(Vector3.Distance(kim.transform.position, kimGoal) < 0.5f);
            Assert.True(Vector3.Distance(bob.transform.position, bobGoal) < 0.5f);

            // Walking is slower, but arrives.
            Press("R");
            Assert.True(kim.agent.ForceWalkSpeed && bob.agent.ForceWalkSpeed);
            Click(new Vector3(-2, 0, -2), "right");
            Program.Frames(60);
            Assert.True(Vector3.Distance(kim.transform.position, kimGoal) < 2.5f);
            Program.Frames(200);
            Assert.True(Vector3.Distance(kim.transform.position, kim.agent.target.position) < 0.5f);

            // Out of reach: the target off the level is snapped to the nearest point of the A* graph.
            Click(new Vector3(40, 0, 40), "right");
            Assert.Equal(0f, kim.agent.target.position.y, 3);
            Assert.True(AstarPath.active.GetNearest(kim.agent.target.position).node.Walkable);

            // D deploys them where they are. Standing they hold fire, deployed they fire (separate flags);
            // H flips the flag of their (deployed) state only.
            Press("D");
            Program.Frames(120);
            Assert.True(kim.agent.IsDeployed && bob.agent.IsDeployed);
            Assert.True(kim.crewBehavior.HoldFire.Value && !kim.crewBehavior.HoldFireDeployed.Value);
            Press("H");
            Assert.True(kim.crewBehavior.HoldFireDeployed.Value);
            Assert.Empty(_exceptions);
        }
    }
}
