/*
 * Declares what the debugger shares across its parts: IEventBridge.Raise carries every job result
 * to the front end, with one delegate type per event kind and enums for breakpoint targets and
 * actions.
 */
using System;
using Belravel.StateMachine;

namespace Belravel.StateMachine.Debugger
{
  public interface IEventBridge
  {
    void Raise( EventArgs e );
  }

  public delegate void ConnectedHandler( object sender, ConnectedEventArgs e );
  public delegate void DisconnectedHandler( object sender, DisconnectedEventArgs e );
  public delegate void ProjectValidatedHandler( object sender, ProjectValidatedEventArgs e );
  public delegate void BreakpointHitHandler( object sender, BreakpointHitEventArgs e );
  public delegate void InstanceConnectedHandler( object sender, InstanceConnectedEventArgs e );
  public delegate void InstanceDisconnectedHandler( object sender, InstanceDisconnectedEventArgs e );
  public delegate void InstanceListHandler( object sender, InstanceListEventArgs e );
  public delegate void ErrorHandler( object sender, ErrorEventArgs e );

  public enum BreakpointTargetType : int		
  {
    kState = 0,
    kStateMachine,
    kTransition
  }

  public enum BreakpointActionType : int
  {
    kEnter = 0,
    kExit,
    kTake
  }

  /// <summary>
  /// Packs into four bytes on the wire, a 16-bit target index and then one byte each for target and
  /// action type, matching the slot layout Utils uses to serialize breakpoints.
  /// </summary>
  public struct BreakpointEntry
  {
    public ushort m_targetIndex;
    public byte m_targetType;
    public byte m_actionType;
  }
}
