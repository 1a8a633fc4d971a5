/*
 * An end-to-end test of StateMachineDebugger against a LiveHost target on localhost that runs one
 * StateMachineRuntimeInstance. The project it debugs is made of Moq mocks. Handlers push every
 * debugger event into m_events, and Next<T> reads them in order. InlineContext runs callbacks at
 * once, so events go straight from the debugger's threads into the queue. The test connects, lists
 * instances, attaches, sets a breakpoint on Walk, hits it and unpauses. It then reads later
 * updates and finally delivers one that the project cannot explain.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.Threading;
using Belravel.Live.Client;
using Belravel.StateMachine;
using Belravel.StateMachine.Debugger;
using Moq;
using Xunit;

public class StateMachineDebuggerTests
{
    /// <summary>
    /// Both Post and Send run the callback synchronously on the calling thread.
    /// </summary>
    class InlineContext : ISynchronizationContext
    {
        public void Post(SendOrPostCallback callback, object state) { callback(state); }
        public void Send(SendOrPostCallback callback, object state) { callback(state); }
    }

    readonly BlockingCollection<object> m_events = new BlockingCollection<object>();

    /// <summary>
    /// Waits up to 5 s for each event and skips events of other types. An error event fails the
    /// test unless T is the error type, since the type check comes first. If no event arrives
    /// within 5 s, it throws TimeoutException naming T.
    /// </summary>
    T Next<T>()
    {
        object e;
        while (m_events.TryTake(out e, 5000))
        {
            if (e is T) return (T)e;
            Assert.False(e is Belravel.StateMachine.Debugger.ErrorEventArgs, "debugger error");
        }
        throw new TimeoutException(typeof(T).Name);
    }

    [Fact]
    public void StateBreakpointStopsTheTargetInstanceWhenItEntersThatState()
    {
        // The project: machine "Hero" starting in Idle, with a second state Walk.
        IState idle = Mock.Of<IState>(s => s.Name == "Idle"), walk = Mock.Of<IState>(s => s.Name == "Walk");
        IStartState start = Mock.Of<IStartState>(s => s.OutgoingTransitions == new ReadOnlyCollection<ITransition>(new[] { Mock.Of<ITransition>(t => t.ToState == idle) }));
        IStateMachine machine = Mock.Of<IStateMachine>(m => m.StartState == start
            && m.States == new ReadOnlyCollection<IState>(new IState[] { start, idle, walk })
            && m.GetChildExternalTransitions() == new ReadOnlyCollection<IExternalTransition>(new IExternalTransition[0]));
        Guid guid = Guid.NewGuid();
        // The guid and the timestamp 42 are the same ones handed to the runtime instance below.
        IStmProject project = Mock.Of<IStmProject>(p => p.Guid == guid && p.Timestamp == 42u
            && p.MasterStateMachineReference == Mock.Of<IStateMachineReference>(r => r.StateMachine == machine && r.ReferenceName == "Hero"));

        // The target: one running instance of that definition, in Idle (state 0).
        LiveHost host = LiveHost.Start("localhost", 5151, "test target");
        // The instance name "hero01" and the number 7 are what the instance list reports back.
        var instance = new StateMachineRuntimeInstance(host, "hero01", 7, guid, 42);
        instance.EnterState(0, -1);

        var debugger = new StateMachineDebugger(new InlineContext());
        try
        {
            debugger.OnConnected += (s, e) => m_events.Add(e);
            debugger.OnInstanceList += (s, e) => m_events.Add(e);
            debugger.OnInstanceConnected += (s, e) => m_events.Add(e);
            debugger.OnBreakpointHit += (s, e) => m_events.Add(e);
            debugger.OnError += (s, e) => m_events.Add(e);

            // A connect that fails leaves the next one queued.
            debugger.ConnectToTarget("localhost", 5155, project);
            // Nothing listens on 5155, so the first connect raises an error. The second call
            // passes no project, yet the master instance is named from the project's "Hero"
            // reference.
            debugger.ConnectToTarget("localhost", 5151);
            Next<Belravel.StateMachine.Debugger.ErrorEventArgs>();
            StateMachineInstance hero = Next<ConnectedEventArgs>().masterMachineInstance;
            Assert.Equal("/Hero", hero.Name);

            debugger.GetInstanceList();
            InstanceListEventArgs list = Next<InstanceListEventArgs>();
            Assert.Equal(new[] { "hero01" }, list.instances);
            Assert.Equal(new[] { 7u }, list.guids);

            debugger.ConnectToInstance("hero01");
            Next<InstanceConnectedEventArgs>();
            // hero.States[0] is Idle and [1] is Walk, matching the target's state numbers 0 and 1,
            // as the exited Idle state below confirms.
            StateInstance walkInstance = hero.States[1];
            debugger.SetStateBreakpoint(walkInstance);
            // The breakpoint reaches the target asynchronously, so the test polls for up to 5 s.
            Assert.True(SpinWait.SpinUntil(() => instance.BreakpointCount == 1, 5000));

            // Entering Walk succeeds and stops the instance. While it is paused, the next
            // EnterState returns false.
            Assert.True(instance.EnterState(1, -1));
            BreakpointHitEventArgs hit = Next<BreakpointHitEventArgs>();
            Assert.Same(walkInstance, Assert.Single(hit.breakpointedStates));
            Assert.True(hit.stateUpdate.stopped);
            Assert.Same(hero.States[0], Assert.Single(hit.stateUpdate.exitedStates));
            Assert.False(instance.EnterState(0, -1));

            debugger.UnpauseBehavior();
            Assert.True(SpinWait.SpinUntil(() => !instance.Paused, 5000));

            // The hit keeps its states when the next update is read.
            Assert.True(instance.EnterState(0, -1));
            StateUpdate next = null;
            // The update arrives asynchronously, so the test polls until
            // GetLastObservedStateUpdate returns true.
            Assert.True(SpinWait.SpinUntil(() => debugger.GetLastObservedStateUpdate(out next), 5000));
            Assert.Same(hero.States[0], Assert.Single(next.enteredStates));
            // The hit's update still lists Walk as entered after the newer update has been read.
            Assert.Same(walkInstance, Assert.Single(hit.stateUpdate.enteredStates));

            // The target stops in Walk by a transition the editor's project does not have; the
            // delivery tick, which the timer makes on a pool thread where a throw ends the process,
            // drops it.
            Assert.True(instance.EnterState(1, 9));
            Thread.Sleep(500);
            // The timer callback is called here on the test thread, so a throw would fail the test
            // instead of ending the process. Returning normally means the unknown transition was
            // dropped.
            debugger.StateUpdateTimerCallback(null);
        }
        finally
        {
            // The debugger is disposed before the host it is connected to stops.
            debugger.Dispose();
            host.Stop();
        }
    }
}
