using System;
using Nullpoint.Start;
using RENNOTIA.Nullpoint;
using RENNOTIA.Nullpoint.Core;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Nullpoint.Tests
{
    /// <summary>
    /// The app's error screen: an exception logged in a level stops the game on it, its password buttons show the
    /// stack trace and its main button quits.
    /// </summary>
    [Collection("Global state")]
    public class ErrorScreenJobTests : GameTest
    {
        const string Screen = "NullpointApp/ErrorScreen/";

        static void Enter(params int[] values)
        {
            foreach (int value in values) Program.Event("click " + Screen + "Password" + value);
        }

        [Fact]
        public void AnExceptionPausesOnTheErrorScreenWhosePasswordShowsTheCleanedTraceAndMainButtonQuits()
        {
            PauseJobTests.StartLevel("Ada", 42);
            try { throw new InvalidOperationException("boom"); }
            catch (Exception e) { Debug.LogException(e); }
            Program.Frames(1);

            Assert.True(NullpointApp.App.GameStateMachine.IsInState(GameState.ErrorState));
            Assert.True(GameManager.current.PauseManager.IsPaused);
            Assert.True(GameObject.Find("NullpointApp/ErrorScreen").GetComponent<Canvas>().enabled);
            Assert.Equal("Uncaught Exception\nInvalidOperationException: boom", GameObject.Find(Screen + "Public/Message").GetComponent<Text>().text);

            Enter(0, 0, 1, 3, 1, 2);
            Assert.True(GameObject.Find(Screen + "Public") && !GameObject.Find(Screen + "Private"));
            Enter(0, 0, 1, 3, 2, 1);
            string trace = GameObject.Find(Screen + "Private/StackTrace").GetComponent<Text>().text;
            // The trace runs through this test, whose namespace loses its "Nullpoint." prefix.
            Assert.Contains("at Tests.ErrorScreenJobTests.", trace);
            Assert.DoesNotContain("Nullpoint.", trace);
            Assert.Null(GameObject.Find(Screen + "Public"));

            Program.Event("click " + Screen + "MainButton");
            Assert.True(PlayerLoop.QuitRequested);
        }
    }
}
