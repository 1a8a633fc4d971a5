/*
 * Runs each Job against shared state, namely the live connection, the event bridge and the group
 * of the instance under debug, and sends every outcome to the bridge. ForceDisconnect is the
 * common failure path: it detaches the instance-destroyed handler and drops the connection if
 * still connected. It then raises DisconnectedEventArgs in every case.
 */
using System;
using Belravel.Live.Client;

namespace Belravel.StateMachine.Debugger
{
  public class JobProcessor
  {
    public ILiveConnection m_connection;
    public IEventBridge m_bridge;
    public ILiveGroup m_instanceBeingDebugged;
    
    /// <summary>
    /// The implicit values are kRun 1, kPause 2, kStepFrame 3 and kStepTransition 4; the control
    /// jobs send one of these as the command byte.
    /// </summary>
    public enum ControlCommand : int
    {
      kNoCommand = 0,
      kRun,     
      kPause,
      kStepFrame,
      kStepTransition,    
    };

    public JobProcessor( ILiveConnection connection, IEventBridge bridge )
    {
      m_connection = connection;
      m_bridge = bridge;
    }
    
    public void ProcessJob( Job j )
    {
      j.Process( this );
    }
            
    public void ForceDisconnect()
    {
      if( m_connection.IsConnected )
      {
        try
        {
          //unregister for disconnection events
          ILiveGroup root = m_connection.RootGroup;
          ILiveGroup stateMachines = null;
          
          stateMachines = (ILiveGroup)Utils.GetNamedChild( root, "StateMachines" );
          if( stateMachines != null )
          {
            // As in DisconnectFromInstanceRequest, a new delegate with the same target and method
            // removes the handler.
            stateMachines.ChildDestroyed -= new EventHandler<LiveGroupEventArgs>( HandleDisconnectedInstance );
          }
        }
        catch
        {
          //this is called on a forced disconnection, don't worry if there is anything un-unregistered.
        }
        m_connection.Disconnect();
      }
      m_bridge.Raise( new DisconnectedEventArgs() );
    }

    public void HandleEvent( object sender, EventArgs e )
    {
      m_bridge.Raise( e );
    }
    
    
    public void HandleDisconnectedInstance( object sender, LiveGroupEventArgs e )
    {
      if( e.Child is ILiveGroup )
      {
        ILiveGroup instance = (ILiveGroup)e.Child;
        // This is a reference comparison: only the group recorded by ConnectToInstanceRequest
        // raises InstanceDisconnected and clears the field.
        if( instance == m_instanceBeingDebugged )
        {
          InstanceDisconnectedEventArgs eArgs = new InstanceDisconnectedEventArgs();
          m_bridge.Raise( eArgs );
          m_instanceBeingDebugged = null;
        }
      }
    }  
  }
}
