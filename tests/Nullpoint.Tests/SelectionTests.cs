/*
 * Each test builds bare Selectable game objects and checks the shared static Selections set. The
 * constructor and Dispose reset the player loop around every test, so no selection or object
 * carries over. In the drag test, Drag feeds pointer events to the MoveInputHandler on a ground
 * object, seen through a main camera. The other two tests call Selections directly and count each
 * member's select and deselect events.
 */
using System;
using RENNOTIA.Nullpoint.GameInput;
using RENNOTIA.Nullpoint.SimpleSelect;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Nullpoint.Tests
{
    /// <summary>
    /// Picking crew: the left-button drag rectangle on the play area (MoveInputHandler), and the
    /// rules of the selection set that clicks, portraits and hotkeys drive.
    /// </summary>
    [Collection("Global state")]
    public class SelectionTests : IDisposable
    {
        public SelectionTests()
        {
            PlayerLoop.Reset();
        }

        /// <summary>
        /// Selections is static, so change must be unblocked here; otherwise a test that left it
        /// blocked would make the next test's picks do nothing.
        /// </summary>
        public void Dispose()
        {
            Selections.SetBlockChange(false);
            PlayerLoop.Reset();
        }

        static Selectable Crew(string name, Vector3 position)
        {
            var crew = new GameObject(name);
            crew.transform.position = position;
            return crew.AddComponent<Selectable>();
        }

        /// <summary>
        /// Moves the pointer to the start, presses the left button, moves it to the end and
        /// releases it, then steps one frame before the caller reads the selection.
        /// </summary>
        static void Drag(GameObject ground, Vector2 from, Vector2 to)
        {
            EventSystem events = EventSystem.current;
            events.PointerMove(ground, from, Vector3.zero);
            events.PointerDown(ground, from, Vector3.zero, PointerEventData.InputButton.Left);
            events.PointerMove(ground, to, Vector3.zero);
            events.PointerUp(ground, to, Vector3.zero, PointerEventData.InputButton.Left);
            PlayerLoop.Step();
        }

        [Fact]
        public void DraggingARectangleSelectsTheCrewShownInsideItAndShiftAddsToTheSelection()
        {
            // The camera sits at z = -10 with its default rotation, looking along +z, so crew at z
            // = 0 are in front of it.
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.AddComponent<Camera>();
            camera.transform.position = new Vector3(0, 0, -10);
            var events = new GameObject("EventSystem");
            events.AddComponent<EventSystem>();
            events.AddComponent<StandaloneInputModule>();
            var ground = new GameObject("Ground");
            ground.AddComponent<MoveInputHandler>();

            Selectable centre = Crew("Centre", Vector3.zero);
            Selectable right = Crew("Right", new Vector3(2, 0, 0));
            Selectable farLeft = Crew("FarLeft", new Vector3(-8, 0, 0));
            // Behind the camera: its projection falls in the rectangle, mirrored.
            Selectable behind = Crew("Behind", new Vector3(0, 0, -20));
            int selectedEvents = 0;
            right.SelectedEvent += () => selectedEvents++;
            PlayerLoop.Step();

            // This rectangle covers the projections of Centre and Right; FarLeft, at x = -8, falls
            // outside it.
            Drag(ground, new Vector2(800, 400), new Vector2(1300, 700));
            Assert.Equal(new[] { centre, right }, Selections.GetSelected());
            // Right's SelectedEvent fires once for the one pick.
            Assert.Equal(1, selectedEvents);

            // Without a modifier a new rectangle replaces the selection.
            Drag(ground, new Vector2(0, 0), new Vector2(700, 1080));
            Assert.Equal(new[] { farLeft }, Selections.GetSelected());

            Input.SetKey(KeyCode.LeftShift, true);
            // The corners are given in reverse order but still make the same rectangle; with Shift
            // held, Centre and Right are added after the existing FarLeft.
            Drag(ground, new Vector2(1300, 700), new Vector2(800, 400));
            Assert.Equal(new[] { farLeft, centre, right }, Selections.GetSelected());
            // Behind is still left out, even though its mirrored projection lies inside the
            // rectangle.
            Assert.False(behind.IsSelected());
        }

        [Fact]
        public void AddRemoveAndClearKeepOneEntryEachAndUnselectableOrDisabledCrewLeave()
        {
            Selectable a = Crew("A", Vector3.zero), b = Crew("B", Vector3.zero), c = Crew("C", Vector3.zero);
            int aSelected = 0, aDeselected = 0;
            a.SelectedEvent += () => aSelected++;
            a.DeselectedEvent += () => aDeselected++;

            Selections.AddSelection(a, false);
            // Adding A a second time keeps one entry for it and does not fire its SelectedEvent
            // again.
            Selections.AddSelection(new[] { a, b }, false);
            Assert.Equal(new[] { a, b }, Selections.GetSelected());
            Assert.Equal(1, aSelected);

            // clearOthers keeps the ones picked again, without a deselect and select of them.
            Selections.AddSelection(new[] { a, c }, true);
            Assert.Equal(new[] { a, c }, Selections.GetSelected());
            Assert.Equal(0, aDeselected);

            Selections.RemoveSelection(c);
            Assert.Equal(new[] { a }, Selections.GetSelected());

            // A crew member who may not be picked (dead, insane) leaves the selection.
            a.SetSelectable(false);
            Assert.Equal(0, Selections.GetSelectionCount());
            Assert.Equal(1, aDeselected);

            Selections.AddSelection(new[] { b, c }, false);
            // A disabled member and a destroyed one both drop out by the next frame, and neither
            // can be added again.
            c.gameObject.SetActive(false);
            UnityEngine.Object.Destroy(b.gameObject);
            PlayerLoop.Step();
            Assert.Equal(0, Selections.GetSelectionCount());
            Selections.AddSelection(new[] { b, c }, false);
            Assert.Equal(0, Selections.GetSelectionCount());
        }

        [Fact]
        public void WhileChangeIsBlockedPicksAreIgnoredButAnUnselectableOneStillLeaves()
        {
            Selectable a = Crew("A", Vector3.zero), b = Crew("B", Vector3.zero);
            Selections.AddSelection(new[] { a, b }, true);

            Selections.SetBlockChange(true);
            // While change is blocked, adding, removing and clearing all leave the set as it was.
            Selections.AddSelection(a, true);
            Selections.RemoveSelection(b);
            Selections.ClearSelection();
            Assert.Equal(new[] { a, b }, Selections.GetSelected());

            // Becoming unpickable still removes A, even while change is blocked.
            a.SetSelectable(false);
            Assert.Equal(new[] { b }, Selections.GetSelected());

            Selections.SetBlockChange(false);
            Selections.ClearSelection();
            Assert.Equal(0, Selections.GetSelectionCount());
        }
    }
}
