/*
 * Checks that SignalDispatcher's static listeners, kept per signal type, get the sender and data
 * of their own signal only, stop after removal, let a listener remove itself mid-broadcast without
 * skipping the rest, and ignore broadcasts with no listeners. The handlers record each call in
 * order in a shared list.
 */
using System.Collections.Generic;
using RENNOTIA.Messenger;
using Xunit;

namespace Nullpoint.Tests
{
    public class SignalDispatcherTests
    {
        // Each test has its own signal types, so the dispatcher's static listeners do not mix.
        class ToggleSignal : InternalSignal { }
        class OtherSignal : InternalSignal { }
        class PauseSignal : InternalSignal { }
        class ErrorSignal : InternalSignal { }

        /// <summary>
        /// xUnit makes a new instance for each test, so every test starts with an empty list.
        /// </summary>
        readonly List<string> _calls = new List<string>();

        /// <summary>
        /// Joins sender and data, so Broadcast("input", 7) records "toggle:input:7".
        /// </summary>
        void OnToggle(object sender, SignalArgument args) { _calls.Add("toggle:" + sender + ":" + args.Data); }
        void OnOther(object sender, SignalArgument args) { _calls.Add("other"); }

        [Fact]
        public void ListenerGetsSenderAndDataOfItsSignalOnlyUntilRemoved()
        {
            SignalDispatcher.AddListener<ToggleSignal>(OnToggle);
            SignalDispatcher.AddListener<OtherSignal>(OnOther);

            SignalDispatcher.Broadcast<ToggleSignal>("input", 7);
            // Removed through a new delegate of the same method, as the game's OnDisable methods do.
            SignalDispatcher.RemoveListener<ToggleSignal>(OnToggle);
            SignalDispatcher.Broadcast<ToggleSignal>("input", 8);
            SignalDispatcher.Broadcast<OtherSignal>("input", null);
            SignalDispatcher.RemoveListener<OtherSignal>(OnOther);

            // The broadcast of 8 comes after removal and adds nothing.
            Assert.Equal(new[] { "toggle:input:7", "other" }, _calls);
        }

        [Fact]
        public void ListenerRemovingItselfDuringBroadcastLeavesTheOthersCalled()
        {
            SignalListener closer = null;
            closer = (sender, args) => { _calls.Add("closer"); SignalDispatcher.RemoveListener<PauseSignal>(closer); };
            SignalDispatcher.AddListener<PauseSignal>(closer);
            SignalDispatcher.AddListener<PauseSignal>(OnOther);

            SignalDispatcher.Broadcast<PauseSignal>(this, null);
            SignalDispatcher.Broadcast<PauseSignal>(this, null);
            SignalDispatcher.RemoveListener<PauseSignal>(OnOther);

            // The first broadcast runs closer, then OnOther, in the order they were added; the
            // second runs only OnOther, since closer removed itself.
            Assert.Equal(new[] { "closer", "other", "other" }, _calls);
        }

        [Fact]
        public void BroadcastWithoutListenersAndRemovingAnUnknownListenerDoNothing()
        {
            // Removal before any add, and broadcasts with no listener, must neither throw nor call
            // anything.
            SignalDispatcher.RemoveListener<ErrorSignal>(OnOther);
            SignalDispatcher.Broadcast<ErrorSignal>(this, null);
            SignalDispatcher.AddListener<ErrorSignal>(OnOther);
            SignalDispatcher.RemoveListener<ErrorSignal>(OnOther);
            SignalDispatcher.Broadcast<ErrorSignal>(this, null);

            Assert.Empty(_calls);
        }
    }
}
