/*
 * Defines the public contract of the debugger front end. A client connects to a host and port or
 * to a named Vita target, optionally with a project. It then lists, validates and attaches to
 * state-machine instances, drives them with pause, step and unpause, and sets or clears state and
 * transition breakpoints. Results and failures come back through the events rather than return
 * values, except GetLastObservedStateUpdate, which answers through its bool and out parameter.
 */
using System;
using Belravel.StateMachine;

namespace Belravel.StateMachine.Debugger
{
  public interface IStateMachineDebugger : IDisposable
  {
    event ConnectedHandler OnConnected;
    event DisconnectedHandler OnDisconnected;    
    event ProjectValidatedHandler OnProjectValidated;
    event BreakpointHitHandler OnBreakpointHit;    
    event InstanceDisconnectedHandler OnInstanceDisconnected;
    event InstanceConnectedHandler OnInstanceConnected;
    event InstanceListHandler OnInstanceList;
    event ErrorHandler OnError;
    
    void ConnectToTarget( string hostID, int port, IStmProject project );
    void ConnectToTarget( string hostID, int port );
    void ConnectToVitaTarget( string name );
    void ConnectToVitaTarget( string name, IStmProject project );    
    void DisconnectFromTarget();
    void SetUpdateFrequency( float hz );
    bool GetLastObservedStateUpdate( out StateUpdate stateUpdate );
    void GetInstanceList();
    void ValidateProject();
    void GetUnfilteredInstanceList();
    void ConnectToInstance( string instanceName );
    void PauseBehavior();
    void StepBehaviorOneFrame();
    void StepBehaviorOneTransition();
    void UnpauseBehavior();
    void DisconnectFromInstance();
    void SetTransitionBreakpoint( TransitionInstance t );
    void SetStateBreakpoint( StateInstance s );
    void RemoveTransitionBreakpoint( TransitionInstance t );
    void RemoveStateBreakpoint(  StateInstance s );    
    void RemoveAllBreakpoints();
  }
}
