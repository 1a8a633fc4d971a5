/*
 * Defines the debugger's work items: each Job subclass stores its inputs and, in Process, acts on
 * the JobProcessor's shared connection, event bridge and instance field. Results leave only as
 * EventArgs raised on the bridge, either directly or through HandleEvent. The connect jobs open
 * the connection and hook ChildDestroyed on the StateMachines group so that a vanished instance
 * gets reported. Listing, validation and attach read that group, while the control and breakpoint
 * jobs write into items passed to them. Apart from the two connect jobs, failures end in
 * ForceDisconnect, which also raises DisconnectedEventArgs.
 */
using System;
using System.Collections.Generic;
using Belravel.Live.Client;

namespace Belravel.StateMachine.Debugger
{
	/// <summary>
	/// Base for every request; subclasses keep their arguments as fields so the job object carries
	/// everything Process needs.
	/// </summary>
	public abstract class Job
	{
		public abstract void Process( JobProcessor processor );
	}

	public class ConnectRequest : Job
	{
		private string hostname;
		private int port;

		public ConnectRequest( string _hostname, int _port )
		{
			hostname = _hostname;
			port = _port;
		}

		public override void Process (JobProcessor processor)
		{
			 // A failed connect returns after its error event, so the debugger check below is
			 // skipped.
			 try
      { 
        processor.m_connection.Connect( hostname, port );
        // Connected is raised before the StateMachines check, so a target without the runtime
        // debugger produces Connected followed by an error event.
        processor.m_bridge.Raise( new ConnectedEventArgs(null) );                     
      }
      catch ( Exception e )
      {
        ErrorEventArgs errorEvent = new ErrorEventArgs( "Error attempting to connect to server" );
        errorEvent.m_originalErrorMessage = e.Message;
        processor.m_bridge.Raise( errorEvent );
        return;
      }  
      
      //check if the remote debugger exists
      ILiveGroup root = processor.m_connection.RootGroup;
      
      // Null when root has no child named StateMachines; casting null to ILiveGroup gives null
      // rather than throwing.
      ILiveGroup stateMachines = (ILiveGroup)Utils.GetNamedChild( root, "StateMachines" );
      
      if( stateMachines != null )
      {
        // This subscription is what lets HandleDisconnectedInstance run when an instance group is
        // destroyed; ForceDisconnect removes it again.
        stateMachines.ChildDestroyed += new EventHandler<LiveGroupEventArgs>( processor.HandleDisconnectedInstance );
      }
      else
      {
        ErrorEventArgs errorEvent = new ErrorEventArgs( "No StateMachine runtime debugger found on target" );
        errorEvent.m_originalErrorMessage = "No StateMachine runtime debugger found on target";
        processor.m_bridge.Raise( errorEvent );
      } 
		}
	}


	/// <summary>
	/// Follows the same flow as ConnectRequest, but connects through an IVitaTarget built from a
	/// name instead of a host and port.
	/// </summary>
	public class ConnectToVitaRequest : Job
	{
		private IVitaTarget m_target;

		public ConnectToVitaRequest( string name )
		{
      // The target object is created when the job is constructed, not when it is processed.
      m_target = LiveFactory.CreateVitaTarget();
      m_target.Name = name;
		}

		public override void Process (JobProcessor processor)
		{
			 try
      { 
        processor.m_connection.Connect( m_target );
        processor.m_bridge.Raise( new ConnectedEventArgs(null) );                     
      }
      catch ( Exception e )
      {
        ErrorEventArgs errorEvent = new ErrorEventArgs( "Error attempting to connect to server" );
        errorEvent.m_originalErrorMessage = e.Message;
        processor.m_bridge.Raise( errorEvent );
        return;
      }  
      
      //check if the remote debugger exists
      ILiveGroup root = processor.m_connection.RootGroup;
      
      ILiveGroup stateMachines = (ILiveGroup)Utils.GetNamedChild( root, "StateMachines" );
      
      if( stateMachines != null )
      {
        stateMachines.ChildDestroyed += new EventHandler<LiveGroupEventArgs>( processor.HandleDisconnectedInstance );
      }
      else
      {
        ErrorEventArgs errorEvent = new ErrorEventArgs( "No StateMachine runtime debugger found on target" );
        errorEvent.m_originalErrorMessage = "No StateMachine runtime debugger found on target";
        processor.m_bridge.Raise( errorEvent );
      } 
		}
	}

    
	/// <summary>
	/// Goes through ForceDisconnect, so DisconnectedEventArgs is raised even when no connection was
	/// open.
	/// </summary>
	public class DisconnectRequest : Job
	{
		public override void Process (JobProcessor processor)
		{
			processor.ForceDisconnect();
		}
	}	

    
	
	/// <summary>
	/// Lists the instance groups under StateMachines together with their numeric IDs, optionally
	/// narrowed to one definition.
	/// </summary>
	public class GetInstanceListRequest : Job
	{
		public Guid m_guidFilter;
		public uint m_timeStamp;

		public GetInstanceListRequest( Guid guidFilter, uint timestamp )
		{
			m_guidFilter = guidFilter;
			m_timeStamp = timestamp;
		}

		public override void Process (JobProcessor processor)
		{
			try
      {
        ILiveGroup root = processor.m_connection.RootGroup;
        root.GetChildren();
        
        //get all instances of all state machines in the process
        List<string> instanceNames = new List<string>();
        List<UInt32> instanceIDs = new List<UInt32>();

        ILiveNode stateMachines = null;
        //loop to get the statemachines folder
        byte[] guidFilterBytes = m_guidFilter.ToByteArray();
        stateMachines = Utils.GetNamedChild( root, "StateMachines" );
              
        if( stateMachines != null )
        {    
          //now iterate the instances              
          IList<ILiveNode> statemachines = ( (ILiveGroup)stateMachines ).GetChildren();   
          foreach( ILiveNode instance in statemachines )
          {            
            ILiveGroup instanceGroup = (ILiveGroup)instance;
            ILiveItem instanceGuid = (ILiveItem)Utils.GetNamedChild( instanceGroup, "InstanceGuid" );   
            
            ILiveItem defGuid = (ILiveItem)Utils.GetNamedChild( instanceGroup, "DefGuid" );   
            
            byte[] defGuidBytes = Utils.GetGuid( defGuid );
            byte[] timestampBytes = Utils.GetTimestamp( defGuid );
            // The timestamp is converted straight from the raw bytes, without the server-endian
            // reversal GetUInt applies, and compared with m_timeStamp in that form.
            UInt32 timestamp = BitConverter.ToUInt32( timestampBytes, 0 );
            // InstanceGuid is read as a single 32-bit value, giving the ID that is paired with the
            // instance name.
            UInt32 instanceID = Utils.GetUInt( instanceGuid );
                        
            //filter based on what the client sends
            if( m_guidFilter != Guid.Empty )
            {
              // Guid.Empty means no filter; otherwise both GUID and timestamp must match, so a
              // GUID match with a different timestamp is left out. ValidateProjectRequest reports
              // that same case as stale.
              if( Utils.CompareGuids( guidFilterBytes, defGuidBytes ) && ( timestamp == m_timeStamp ) )
              {
                instanceNames.Add( instance.Name );
                instanceIDs.Add( instanceID );
              }
            }
            else
            {
              instanceNames.Add( instance.Name );
              instanceIDs.Add( instanceID );
            }            
          }
        }

        // The two lists stay index-aligned, so names[i] belongs to IDs[i]; with no StateMachines
        // group both are empty, but the event is still raised.
        InstanceListEventArgs e = new InstanceListEventArgs( instanceNames, instanceIDs );
        processor.m_bridge.Raise( e );       
      }
      catch
      {
        // Any exception, such as a child that is not the expected group or item type, drops the
        // whole connection instead of raising an error event.
        processor.ForceDisconnect();
      }
		}
	}
	


	/// <summary>
	/// Checks that the target's instances of the filtered definition carry the timestamp the front
	/// end expects.
	/// </summary>
	public class ValidateProjectRequest : Job
	{
		public Guid m_guidFilter;
		public uint m_timeStamp;

		public ValidateProjectRequest( Guid guidFilter, uint timestamp )
		{
			m_guidFilter = guidFilter;
			m_timeStamp = timestamp;
		}

		public override void Process (JobProcessor processor)
		{
			try
      {
        ILiveGroup root = processor.m_connection.RootGroup;
        root.GetChildren();

        ILiveNode stateMachines = null;
        //loop to get the statemachines folder
        byte[] guidFilterBytes = m_guidFilter.ToByteArray();
        stateMachines = Utils.GetNamedChild( root, "StateMachines" );
              
        if( stateMachines != null )
        {    
          //now iterate the instances              
          IList<ILiveNode> statemachines = ( (ILiveGroup)stateMachines ).GetChildren();   
          foreach( ILiveNode instance in statemachines )
          {            
            ILiveGroup instanceGroup = (ILiveGroup)instance;
            ILiveItem instanceGuid = (ILiveItem)Utils.GetNamedChild( instanceGroup, "InstanceGuid" );                        
            ILiveItem defGuid = (ILiveItem)Utils.GetNamedChild( instanceGroup, "DefGuid" );                        
            byte[] defGuidBytes = Utils.GetGuid( defGuid );
            byte[] timestampBytes = Utils.GetTimestamp( defGuid );
            UInt32 timestamp = BitConverter.ToUInt32( timestampBytes, 0 );
            UInt32 instanceID = Utils.GetUInt( instanceGuid );
                        
            //filter based on what the client sends
            if( m_guidFilter != Guid.Empty )
            {
              // This is the inverse of the listing filter: a GUID match with a different timestamp
              // is the failing case. With Guid.Empty as the filter, no instance is checked at all.
              if( Utils.CompareGuids( guidFilterBytes, defGuidBytes ) && ( timestamp != m_timeStamp ) ) 
              {
                //abort- front end timestamp doesn't match debuggee timstamp
                processor.HandleEvent( this, new ErrorEventArgs( "Stale Instances Detected", ErrorEventArgs.ErrorType.kErrorTypeStaleInstance ) );
                // Returning here skips the ProjectValidated event at the end, so the front end
                // sees only the stale-instance error.
                return;
              }
            }
          }
        }
      }
      catch
      {
        processor.ForceDisconnect();
      }
      processor.HandleEvent( this, new ProjectValidatedEventArgs() );
		}
	}


	/// <summary>
	/// Attaches to one instance by name and reports its CurrentState, ExternalCommand and
	/// ActiveBreakpoints items.
	/// </summary>
	public class ConnectToInstanceRequest : Job
	{
		public string m_instanceName;

		public ConnectToInstanceRequest( string name )
		{
			m_instanceName = name;
		}

		public override void Process (JobProcessor processor)
		{
			try
      {
        ILiveGroup root = processor.m_connection.RootGroup;
        IList<ILiveNode> children = root.GetChildren();

        ILiveNode statemachines = null;
        // Scans all children without stopping, so if names repeat, the last StateMachines node
        // wins, whereas GetNamedChild takes the first.
        foreach( ILiveNode child in children )
        {
          //loop to get the statemachines folder
          if( child.Name == "StateMachines" )
          {
            statemachines = child;
          }
        }

        //get connection to the requested state machine instance
        if( statemachines != null )
        {
          IList<ILiveNode> stateMachines = ((ILiveGroup)statemachines).GetChildren();
          ILiveItem curState = null;
          ILiveItem commandItem = null;
          ILiveItem breakpointItem = null;
          
          // Again there is no break, so the last instance with the requested name is the one kept.
          foreach( ILiveNode instance in stateMachines )
          {
            if( instance.Name == m_instanceName )
            {
              // Set as soon as the name matches, before the items are checked, so
              // HandleDisconnectedInstance tracks this group even if no connected event follows.
              processor.m_instanceBeingDebugged = (ILiveGroup)instance; 
              curState = (ILiveItem)Utils.GetNamedChild( (ILiveGroup)instance, "CurrentState" );
              commandItem = (ILiveItem)Utils.GetNamedChild( (ILiveGroup)instance, "ExternalCommand" );
              breakpointItem = (ILiveItem)Utils.GetNamedChild( (ILiveGroup)instance, "ActiveBreakpoints" );
            }
          }
          
          //report success if we were able to connect
          if( curState != null && commandItem != null )
          {
            //register for events
            curState.ItemDirtiedWithData += new EventHandler<LiveItemEventArgs>( processor.HandleEvent );
            // Only CurrentState and ExternalCommand are required, and breakpointItem may be null
            // in the event. A missing required item, or no name match, ends the job with no event
            // at all. From here on, CurrentState changes reach the bridge through HandleEvent.
            InstanceConnectedEventArgs e = new InstanceConnectedEventArgs( curState, commandItem, breakpointItem );
            processor.m_bridge.Raise( e );
          }
        }
      }
      catch
      {
        processor.ForceDisconnect();
      }
		}
	}


	public class DisconnectFromInstanceRequest : Job
	{
		public ILiveItem m_currentInstanceBeingDebugged;

		public DisconnectFromInstanceRequest( ILiveItem currentInstanceBeingDebugged )
		{
			m_currentInstanceBeingDebugged = currentInstanceBeingDebugged;
		}

		public override void Process (JobProcessor processor)
		{
			 try
      {
        // A new delegate removes the earlier handler because delegates compare equal by target and
        // method. This has an effect only when the item is the CurrentState item that
        // ConnectToInstanceRequest subscribed. A null item throws here and ends in
        // ForceDisconnect.
        m_currentInstanceBeingDebugged.ItemDirtiedWithData -= new EventHandler<LiveItemEventArgs>( processor.HandleEvent );
        processor.m_instanceBeingDebugged = null;
        InstanceDisconnectedEventArgs e = new InstanceDisconnectedEventArgs();
        processor.m_bridge.Raise(e);
      }
      catch
      {
        processor.ForceDisconnect();
      }
		}
	}


	/// <summary>
	/// Reads the whole current-state item once, from offset 0 for its full Size.
	/// </summary>
	public class FetchCurrentStateRequest : Job
	{
		public ILiveItem m_currentInstanceBeingDebugged;

		public FetchCurrentStateRequest( ILiveItem currentInstanceBeingDebugged )
		{
			m_currentInstanceBeingDebugged = currentInstanceBeingDebugged;
		}

		public override void Process (JobProcessor processor)
		{
			 try
      {
        byte[] data = new byte[m_currentInstanceBeingDebugged.Size];
        m_currentInstanceBeingDebugged.ReceiveData(0, data, m_currentInstanceBeingDebugged.Size );
        StateFetchedEventArgs e = new StateFetchedEventArgs( data );
        // HandleEvent just raises the args on the bridge, so this behaves the same as a direct
        // Raise.
        processor.HandleEvent( this, e );
      }
      catch
      {
        processor.ForceDisconnect();
      }     
		}
	}


	public class PauseRequest : Job
	{
		public ILiveItem m_controlItem;

		public PauseRequest( ILiveItem controlItem )
		{
			m_controlItem = controlItem;
		}

		public override void Process (JobProcessor processor)
		{
			try
      {
        byte[] command;
        byte[] cmdArray = new byte[4];
        // The command is a four-byte word with the code in byte 0 (kPause is 2). On a
        // little-endian server the array is reversed, so {2,0,0,0} is sent as {0,0,0,2}.
        cmdArray[0] = (byte)JobProcessor.ControlCommand.kPause;      
        command = cmdArray;
        if( m_controlItem.Connection.ConnectionInfo.ServerEndian == Endian.kLittleEndian )
        {
          System.Array.Reverse( command );
        }
        m_controlItem.SendData( 0, command, 4, true );
      }
      catch
      {
        processor.ForceDisconnect();
      }
		}
	}


	/// <summary>
	/// Identical to PauseRequest except that the code is kRun, which is 1.
	/// </summary>
	public class ContinueRequest : Job
	{
		public ILiveItem m_controlItem;

		public ContinueRequest( ILiveItem controlItem )
		{
			m_controlItem = controlItem;
		}

		public override void Process (JobProcessor processor)
		{
			 try
      {
        byte[] command;
        byte[] cmdArray = new byte[4];
        cmdArray[0] = (byte)JobProcessor.ControlCommand.kRun;
        command = cmdArray;
        if( m_controlItem.Connection.ConnectionInfo.ServerEndian == Endian.kLittleEndian )
        {
          System.Array.Reverse( command );
        }   
        m_controlItem.SendData( 0, command, 4, true );
      }
      catch
      {
        processor.ForceDisconnect();
      }
		}
	}


	/// <summary>
	/// Sends the same four-byte word, with kStepFrame (3) as the code.
	/// </summary>
	public class StepOneFrameRequest : Job
	{
		public ILiveItem m_controlItem;

		public StepOneFrameRequest( ILiveItem controlItem )
		{
			m_controlItem = controlItem;
		}

		public override void Process (JobProcessor processor)
		{
			try
      {
        byte[] command;
        byte[] cmdArray = new byte[4];
        cmdArray[0] = (byte)JobProcessor.ControlCommand.kStepFrame;
        command = cmdArray;
        if( m_controlItem.Connection.ConnectionInfo.ServerEndian == Endian.kLittleEndian )
        {
          System.Array.Reverse( command );
        }
        m_controlItem.SendData( 0, command, 4, true );
      }
      catch
      {
        processor.ForceDisconnect();
      }
		}
	}


	/// <summary>
	/// Sends the same four-byte word, with kStepTransition (4) as the code.
	/// </summary>
	public class StepNextTransitionRequest : Job
	{
		public ILiveItem m_controlItem;

		public StepNextTransitionRequest( ILiveItem controlItem )
		{
			m_controlItem = controlItem;
		}

		public override void Process (JobProcessor processor)
		{
			try
      {
        byte[] command;
        byte[] cmdArray = new byte[4];
        cmdArray[0] = (byte)JobProcessor.ControlCommand.kStepTransition;
        command = cmdArray;
        if( m_controlItem.Connection.ConnectionInfo.ServerEndian == Endian.kLittleEndian )
        {
          System.Array.Reverse( command );
        }
        m_controlItem.SendData( 0, command, 4, true );
      }
      catch
      {
        processor.ForceDisconnect();
      }
		}
	}

	
	/// <summary>
	/// Writes the whole breakpoint table to the instance's breakpoint item in a single send.
	/// </summary>
	public class SetBreakpointRequest : Job
	{
		public ILiveItem m_breakpointControlItem;
		public BreakpointData m_breakpointData;

		public SetBreakpointRequest( ILiveItem breakpointControlItem, BreakpointData breakpointData )
		{
			m_breakpointControlItem = breakpointControlItem;
			m_breakpointData = breakpointData;
		}

		public override void Process (JobProcessor processor)
		{
			try
      {
        // swizzle is true for a little-endian server and makes SetUint16 reverse each 16-bit
        // field; the single-byte fields are never reordered.
        bool swizzle = m_breakpointControlItem.Connection.ConnectionInfo.ServerEndian == Endian.kLittleEndian;
        byte[] data = Utils.GetByteArrayFromBreakpointData( m_breakpointData, swizzle );
        m_breakpointControlItem.SendData( 0, data, StateMachineDebugger.BreakpointDataSize, true );
      }
      catch
      {
        processor.ForceDisconnect();
      }
		}
	}


}
