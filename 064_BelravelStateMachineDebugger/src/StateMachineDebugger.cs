/*
 * Connects to a running target through a live connection and mirrors the project's state machine
 * as flattened lists of machines, states and transitions. Callers can then set breakpoints, pause,
 * step and receive decoded state updates. Public calls only enqueue Job objects. A background
 * thread takes one job per loop, hands it to JobProcessor and pumps the connection's Update.
 * Results come back through Raise, which updates shared fields and posts handler calls to the
 * owner synchronization context. Raw state bytes are stored under a lock and decoded later by a
 * timer or by GetLastObservedStateUpdate, which map indices back into the flattened lists. A
 * project must be set before instance or breakpoint calls, because SetProject builds those lists
 * and the breakpoint data.
 */
using System;
using System.IO;
using System.Threading;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Belravel.Live.Client;

namespace Belravel.StateMachine.Debugger
{
	/// <summary>
	/// When a project is set and OnConnected has a subscriber, Raise fills masterMachineInstance
	/// with the flattened machine whose StateMachineRef is the project's master reference.
	/// </summary>
	public class ConnectedEventArgs : EventArgs
	{
		public StateMachineInstance masterMachineInstance;
		
		public ConnectedEventArgs( StateMachineInstance machine )
		{
			this.masterMachineInstance = machine;
		}
	}

	public class DisconnectedEventArgs : EventArgs
	{
		public DisconnectedEventArgs()
		{
		}
	}

	/// <summary>
	/// Carries a raw state buffer. Raise stores it as the latest update data, the same way it
	/// stores live item data.
	/// </summary>
	public class StateFetchedEventArgs : EventArgs
	{
		private byte[] m_data;

		public StateFetchedEventArgs( byte[] data )
		{
			m_data = data;
		}

		/// <summary>
		/// Returns the same array reference that was given to the constructor.
		/// </summary>
		public System.Byte[] Data
		{
			get
			{
				return m_data;
			}
		}
	}

	/// <summary>
	/// One decoded snapshot of the target. The debugger reuses a single instance,
	/// m_lastStateUpdate, and Reset empties it before each decode.
	/// </summary>
	public class StateUpdate
	{
		public List<StateInstance> exitedStates;
		public List<StateInstance> enteredStates;
		public List<StateInstance> activeStates;
		public List<TransitionInstance> transitionsTaken;
		public bool stopped;

		public StateUpdate()
		{
			exitedStates = new List<StateInstance>();
			enteredStates = new List<StateInstance>();
			activeStates = new List<StateInstance>();
			transitionsTaken = new List<TransitionInstance>();
			stopped = false;
		}

		public void Reset()
		{
			exitedStates.Clear();
			enteredStates.Clear();
			activeStates.Clear();
			transitionsTaken.Clear();
			stopped = false;
		}
	};

	/// <summary>
	/// PostBreakpointHit fills this with copies of the update's lists, plus the entered states and
	/// taken transitions that match a current breakpoint entry.
	/// </summary>
	public class BreakpointHitEventArgs
	{
        // references to transitions in this list also appear in stateUpdate.transitionsTaken
        public List<TransitionInstance> breakpointedTransitions;

        // reference to states in this list also appear in stateUpdate.enteredStates
		public List<StateInstance> breakpointedStates;

		public StateUpdate stateUpdate;

		public BreakpointHitEventArgs()
		{
			breakpointedTransitions = new List<TransitionInstance>();
			breakpointedStates = new List<StateInstance>();
			stateUpdate = new StateUpdate();
		}
	}

	public class InstanceDisconnectedEventArgs : EventArgs
	{
		public InstanceDisconnectedEventArgs()
		{
		}
	}

	public class ProjectValidatedEventArgs : EventArgs
	{
		public ProjectValidatedEventArgs()
		{
		}
	}

	/// <summary>
	/// Raise stores these three items as the current instance, the command item used by pause, step
	/// and continue requests, and the breakpoints item used by SetBreakpointRequest.
	/// </summary>
	public class InstanceConnectedEventArgs : EventArgs
	{
		public ILiveItem theInstance;
		public ILiveItem theCommandItem;
		public ILiveItem theBreakpointsItem;

		public InstanceConnectedEventArgs( ILiveItem node, ILiveItem commandItem, ILiveItem breakpointsItem )
		{
			theInstance			= node;
			theCommandItem		= commandItem;
			theBreakpointsItem	= breakpointsItem;
		}
	}

	/// <summary>
	/// Raise does nothing with this except post it to OnInstanceList subscribers.
	/// </summary>
	public class InstanceListEventArgs : EventArgs
	{
		public List<string> instances;
		public List<uint> guids;
		
		public InstanceListEventArgs( List< string > _instances, List< uint > _guids )
		{
			this.instances	= _instances;
			this.guids		= _guids;
		}
	}
	
	public class ErrorEventArgs : EventArgs
	{
		public enum ErrorType
		{
			kErrorTypeGeneric,
			kErrorTypeStaleInstance,
		}

		ErrorType m_type;
		string m_errorMessage;
		public string m_originalErrorMessage; //used only for non-generic events
		
		/// <summary>
		/// The single-argument form always produces a generic error.
		/// </summary>
		public ErrorEventArgs( string err )
		{
			this.m_errorMessage = err;
			this.m_type = ErrorType.kErrorTypeGeneric;
		}

		public ErrorEventArgs( string err, ErrorType type )
		{
			this.m_errorMessage = err;
			this.m_type = type;
		}

		public ErrorType Type
		{
			get
			{
				return m_type;
			}
		}
	}

	/// <summary>
	/// Only the first count entries of the fixed array are meaningful. The add methods append at
	/// count and the remove methods shift later entries down, so the used entries stay packed at
	/// the front. A fresh instance has count 0, which DisconnectFromInstance sends to empty the
	/// target's list.
	/// </summary>
	public class BreakpointData
	{
		public UInt16 count;
		public BreakpointEntry[] breakpoints;

		public BreakpointData()
		{
			// The array is sized once to MaxBreakpoints (32). Adding beyond that throws
			// ArgumentOutOfRangeException instead of growing the array.
			breakpoints = new BreakpointEntry[StateMachineDebugger.MaxBreakpoints];
			count = 0;
		}
	}

	public class StateMachineDebugger : IStateMachineDebugger, IDisposable, IEventBridge
	{
		public const int MaxBreakpoints = 32;
		public const int BreakpointDataSize = 130;
		/// <summary>
		/// GetTransitionIndex and GetStateIndex return this when the object is not in the flattened
		/// list.
		/// </summary>
		public const UInt16 InvalidIndex = 0xFF;
		/// <summary>
		/// These bounds clamp SetUpdateFrequency: 10 Hz gives 100 ms between timer ticks and 0.1 Hz
		/// gives 10000 ms.
		/// </summary>
		public const float MaxUpdateFrequency = 10f; // hz
		public const float MinUpdateFrequency = 0.1f; // hz

        /// <summary>
        /// Shared between caller threads, which enqueue, and the worker thread, which dequeues.
        /// Both sides lock on the queue object itself.
        /// </summary>
        Queue<Job> m_jobQueue;
        JobProcessor m_jobProcessor;

        /// <summary>
        /// Every event handler is invoked through Post on this context, so handlers run on the
        /// owner's context rather than on the worker or timer thread.
        /// </summary>
        ISynchronizationContext m_ownerContext;

        Thread m_thread;
        /// <summary>
        /// Volatile so the worker loop sees the false written by StopThread from another thread.
        /// </summary>
        volatile bool threadStayAlive = true;

        ILiveConnection m_liveConnection;

        /// <summary>
        /// The timer period in milliseconds, 100 by default. It is only read when an instance
        /// connects, so a new frequency takes effect on the next instance connection.
        /// </summary>
        int m_millisecondsBetweenUpdateEvents;

        IStmProject m_project;

		//master list of state machines
        List<StateMachineInstance> m_stateMachines; 

		//master list of states
        List<StateInstance> m_states;

		//master list of transitions
        List<TransitionInstance> m_transitions;

		//last state update
        StateUpdate m_lastStateUpdate;

		/// <summary>
		/// Gates the Connected and Disconnected branches of Raise, so each event fires once per
		/// change of connection state.
		/// </summary>
		bool m_connected;
        ILiveItem m_currentInstanceBeingDebugged;
        ILiveItem m_currentInstanceCommandItem;
        ILiveItem m_currentInstanceBreakpointsItem;

        /// <summary>
        /// Null until SetProject runs. The breakpoint methods and PostBreakpointHit dereference it.
        /// </summary>
        BreakpointData m_currentInstanceBreakpointData;

        /// <summary>
        /// m_lastStateUpdateData and m_newStateAvailable are written by Raise on the worker thread
        /// and read by the timer callback and GetLastObservedStateUpdate, so they are accessed
        /// under m_stateUpdateLock.
        /// </summary>
        byte[] m_lastStateUpdateData;
        bool m_newStateAvailable;
        Timer m_stateUpdateDeliveryTimer;
        readonly object m_stateUpdateLock = new object();

		#region CTor
        /// <summary>
        /// Must run after m_liveConnection is assigned, because JobProcessor receives it here. If
        /// the worker thread cannot start, Dispose is called before the exception is rethrown.
        /// </summary>
        void CommonConstructor()
        {
            m_stateMachines = new List< StateMachineInstance >();
            m_states = new List< StateInstance >();
            m_transitions = new List< TransitionInstance >();
            m_thread = new Thread( ThreadProc );
            m_jobQueue = new Queue< Job >();
			m_jobProcessor = new JobProcessor( m_liveConnection, this );
			m_millisecondsBetweenUpdateEvents = 100;
			m_project = null;
			m_currentInstanceBeingDebugged = null;
			m_currentInstanceCommandItem = null;
			m_currentInstanceBreakpointsItem = null;
			m_currentInstanceBreakpointData = null;
			m_connected = false;
			m_lastStateUpdateData = new byte[0];
			m_lastStateUpdate = new StateUpdate();
			m_newStateAvailable = false;
			// Due time and period of -1 are Timeout.Infinite, so the timer exists but stays idle
			// until an instance connects.
			m_stateUpdateDeliveryTimer = new Timer( StateUpdateTimerCallback, null, -1, -1 );

            try
            {
                StartThread();
            }
            catch( Exception ex )
            {
                Dispose();
                throw ex;
            }
        }

		/// <summary>
		/// Matches breakpoints by object identity. Each state breakpoint's m_targetIndex is looked
		/// up in m_states and compared by reference with each entered state; transitions are
		/// matched the same way. For example, with an entry {kState, 3}, if m_states[3] is among
		/// the entered states it is added. Two entries that resolve to the same state add that
		/// state twice. Both callers run this while holding m_stateUpdateLock.
		/// </summary>
		public void PostBreakpointHit( StateUpdate currentState )
		{
                if ( this.OnBreakpointHit != null && currentState != null )
                {
                    BreakpointHitEventArgs bhea = new BreakpointHitEventArgs();
                    bhea.stateUpdate.stopped = currentState.stopped;
                    // The lists are copied from the StateUpdate that was passed in, so the handler
                    // keeps this update's data when the debugger reuses its lists for the next decode.
                    bhea.stateUpdate.enteredStates = new List<StateInstance>( currentState.enteredStates );
                    bhea.stateUpdate.exitedStates = new List<StateInstance>( currentState.exitedStates );
                    bhea.stateUpdate.transitionsTaken = new List<TransitionInstance>( currentState.transitionsTaken );
                    bhea.stateUpdate.activeStates = new List<StateInstance>( currentState.activeStates );

                    foreach ( StateInstance stateEntered in bhea.stateUpdate.enteredStates )
                    {
                        for ( int i = 0; i < m_currentInstanceBreakpointData.count; i++ )
                        {
                            if ( m_currentInstanceBreakpointData.breakpoints[i].m_targetType == (byte)BreakpointTargetType.kState
                                && ReferenceEquals( m_states[ m_currentInstanceBreakpointData.breakpoints[i].m_targetIndex ], stateEntered ) )
                            {
                                bhea.breakpointedStates.Add( stateEntered );
                            }
                        }
                    }

                    foreach ( TransitionInstance transitionTaken in bhea.stateUpdate.transitionsTaken )
                    {
                        for ( int i = 0; i < m_currentInstanceBreakpointData.count; i++ )
                        {
                            if ( m_currentInstanceBreakpointData.breakpoints[i].m_targetType == (byte)BreakpointTargetType.kTransition
                                && ReferenceEquals( m_transitions[ m_currentInstanceBreakpointData.breakpoints[i].m_targetIndex ], transitionTaken ) )
                            {
                                bhea.breakpointedTransitions.Add( transitionTaken );
                            }
                        }
                    }

                    // The args object is captured by the delegate and delivered later on the owner
                    // context, so the handler never runs on the timer thread.
                    m_ownerContext.Post( delegate( object e )
                    {
                        this.OnBreakpointHit( this, bhea );
                    },null );
                }
        }

        /// <summary>
        /// Runs on a thread-pool thread at the configured period. The first ushort of the buffer is
        /// the stopped flag, the same value GenerateStateUpdateFromData reads first. Only a nonzero
        /// flag leads to a decode and a breakpoint event. When the flag is zero, the buffer stays
        /// marked as new so GetLastObservedStateUpdate can still consume it.
        /// </summary>
        public void StateUpdateTimerCallback( object state )
        {
            lock ( m_stateUpdateLock )
            {
                if ( m_newStateAvailable )
                {
					try
					{
						// A big-endian server means each 16-bit value must have its bytes swapped
						// before it is read on this side.
						bool serverEndianNeedsSwap	= (m_liveConnection.ConnectionInfo.ServerEndian == Belravel.Live.Client.Endian.Big );
						bool stateMachineBreakpoint	= (Utils.GetUint16( m_lastStateUpdateData, 0, serverEndianNeedsSwap ) > 0 );

                        if ( stateMachineBreakpoint == true )
						{                
							StateUpdate newState = GenerateStateUpdateFromData( m_lastStateUpdateData );
							PostBreakpointHit( newState );
							m_newStateAvailable = false;
						}
					}
					catch ( IndexOutOfRangeException )
					{
						m_newStateAvailable = false;
					}
					catch ( ArgumentOutOfRangeException )
					{
						m_newStateAvailable = false;
					}
                }
            }
        }

		/// <summary>
		/// Polling path. It returns true only when an unconsumed buffer existed and decoding
		/// succeeded, and it clears the flag so each buffer is handed out once. The returned object
		/// is the shared m_lastStateUpdate, which the next decode resets and refills. If the buffer
		/// is marked stopped, a breakpoint event is also posted.
		/// </summary>
		public bool GetLastObservedStateUpdate( out StateUpdate lastState )
		{
			bool ok			= false;
			lastState		= null;

			lock ( m_stateUpdateLock )
			{
				if ( m_newStateAvailable )
				{
					try
					{
						lastState = GenerateStateUpdateFromData( m_lastStateUpdateData );
						m_newStateAvailable = false;
					
						bool serverEndianNeedsSwap	= ( m_liveConnection.ConnectionInfo.ServerEndian == Belravel.Live.Client.Endian.Big );
						bool stateMachineBreakpoint	= ( Utils.GetUint16( m_lastStateUpdateData, 0, serverEndianNeedsSwap ) > 0 );
						if ( stateMachineBreakpoint == true )
						{                
							PostBreakpointHit( lastState );
							m_newStateAvailable = false;
						}

						ok = true;
					}
					catch {}
				}
			}

			return ok;
		}

		/// <summary>
		/// Creates its own connection. Its Disconnected handler throws LiveException. If that
		/// propagates out of ProcessJob or Update on the worker thread, ThreadProc's catch empties
		/// the queue and raises DisconnectedEventArgs.
		/// </summary>
		public StateMachineDebugger( ISynchronizationContext context )
		{
            m_ownerContext = context;
            m_liveConnection = LiveFactory.CreateLiveConnection();
            m_liveConnection.Disconnected += delegate 
            {
                throw new LiveException( "Disconnected" );
            };

            CommonConstructor();
		}

        /// <summary>
        /// Same as the other constructor, but uses a connection supplied by the caller.
        /// </summary>
        public StateMachineDebugger( ILiveConnection liveClient, ISynchronizationContext context )
		{
            m_ownerContext = context;
            m_liveConnection = liveClient;
            m_liveConnection.Disconnected += delegate
            {
                throw new LiveException( "Disconnected" );
            };

            CommonConstructor();
		}
		#endregion

		#region Public Interface
		/// <summary>
		/// Closes the connection to the running client and cleans up
		/// </summary>
		public void Dispose()
        {
            try
            {
				// DisconnectFromTarget only enqueues jobs. The 500 ms sleep gives the worker time
				// to process them before StopThread ends the loop. Jobs still queued at that point
				// are never processed.
				DisconnectFromTarget();
				System.Threading.Thread.Sleep( 500 ); // wait for disconnect to process.
				StopThread();
			}
			catch ( Exception ex )
			{
				throw ex;
			}
        }

        /// <summary>
        /// Returns immediately; the job runs later on the worker thread, in the order jobs were
        /// enqueued.
        /// </summary>
        private void EnqueueJob( Job jobToQueue )
        {
            lock ( m_jobQueue )
            {
                m_jobQueue.Enqueue( jobToQueue );
            }
        }

		/// <summary>
		/// SetProject runs first and throws InvalidOperationException while an instance is being
		/// debugged. It rebuilds the flattened lists and discards existing breakpoints.
		/// </summary>
		public void ConnectToTarget( string hostID, int port, IStmProject project )
        {
			SetProject( project );
            EnqueueJob( new ConnectRequest( hostID, port ) );
        }

        /// <summary>
        /// Keeps whatever project, and breakpoint data, was set before.
        /// </summary>
        public void ConnectToTarget( string hostID, int port )
        {
            EnqueueJob( new ConnectRequest( hostID, port ) );
        }

		public void ConnectToVitaTarget( string name )
		{
			EnqueueJob( new ConnectToVitaRequest( name ) );
		}

		public void ConnectToVitaTarget( string name, IStmProject project )
		{
			SetProject( project );
			EnqueueJob( new ConnectToVitaRequest( name ) );
		}

        /// <summary>
        /// Because the queue is first-in first-out, the instance's breakpoint clear, continue and
        /// disconnect jobs are processed before the target disconnect.
        /// </summary>
        public void DisconnectFromTarget()
        {
            if ( m_currentInstanceBeingDebugged != null )
            {
                DisconnectFromInstance();
            }
            EnqueueJob( new DisconnectRequest() );
        }

		/// <summary>
		/// Example: 4 Hz gives (int)(1000/4) = 250 ms. A value of 20 is clamped to 10 and gives 100
		/// ms. A value of 0.05 is clamped to 0.1 and gives 10000 ms.
		/// </summary>
		public void SetUpdateFrequency( float hz )
		{
			if ( hz > MaxUpdateFrequency )
			{
				hz = MaxUpdateFrequency;
			}

			if ( hz < MinUpdateFrequency )
			{
				hz = MinUpdateFrequency;
			}

			m_millisecondsBetweenUpdateEvents = (int)(1000f / hz);
		}

		/// <summary>
		/// The request carries the project's Guid and Timestamp, so a project is required.
		/// </summary>
		public void GetInstanceList()
		{
			if ( m_project == null )
			{
				throw new System.InvalidOperationException();
			}
			
			EnqueueJob( new GetInstanceListRequest( m_project.Guid, m_project.Timestamp ) );
		}

		public void ValidateProject()
		{
			if( m_project == null )
			{
				throw new System.InvalidOperationException();
			}

			EnqueueJob( new ValidateProjectRequest( m_project.Guid, m_project.Timestamp ) );
		}

		/// <summary>
		/// Passes Guid.Empty and 0 in place of project values, so it works without a project.
		/// </summary>
		public void GetUnfilteredInstanceList()
		{
			EnqueueJob( new GetInstanceListRequest( System.Guid.Empty, 0 ) );
		}

		/// <summary>
		/// Requires a project because the instance-connected handling in Raise sends
		/// m_currentInstanceBreakpointData, which SetProject creates.
		/// </summary>
		public void ConnectToInstance( string instanceName )
		{
			if ( m_project == null )
			{
				throw new System.InvalidOperationException();
			}
			
			EnqueueJob( new ConnectToInstanceRequest( instanceName ) );
		}

		public void DisconnectFromInstance()
		{
            // Clear breakpoints when we disconnect so that we don't end up with stale breakpoint data
            // next time the debugger connects to an instance.
            EnqueueJob( new SetBreakpointRequest( m_currentInstanceBreakpointsItem, new BreakpointData() ) ); // clear breakpointData
            UnpauseBehavior();
			EnqueueJob( new DisconnectFromInstanceRequest( m_currentInstanceBeingDebugged ) );
		}

		/// <summary>
		/// Pause, step and continue all target the command item received on instance connect. It is
		/// null before an instance connects and again after it disconnects.
		/// </summary>
		public void PauseBehavior()
		{
			EnqueueJob( new PauseRequest( m_currentInstanceCommandItem ) );
		}

		public void StepBehaviorOneFrame()
		{
			EnqueueJob( new StepOneFrameRequest( m_currentInstanceCommandItem ) );
		}

		public void StepBehaviorOneTransition()
		{
			EnqueueJob( new StepNextTransitionRequest( m_currentInstanceCommandItem ) );
		}

		public void UnpauseBehavior()
		{
			EnqueueJob( new ContinueRequest( m_currentInstanceCommandItem ) );
		}
	
		/// <summary>
		/// Appends an entry at position count and then sends the whole breakpoint list. Duplicates
		/// are not checked, so the same transition added twice produces two entries. A transition
		/// missing from the flattened list gets InvalidIndex. At 32 entries it throws
		/// ArgumentOutOfRangeException and sends nothing.
		/// </summary>
		public void SetTransitionBreakpoint( TransitionInstance t )
		{
			if ( m_project == null )
			{
				throw new System.InvalidOperationException();
			}

			if ( m_currentInstanceBreakpointData.count < MaxBreakpoints )
            {
                m_currentInstanceBreakpointData.breakpoints[m_currentInstanceBreakpointData.count].m_targetIndex = GetTransitionIndex( t );
                m_currentInstanceBreakpointData.breakpoints[m_currentInstanceBreakpointData.count].m_targetType = (byte)BreakpointTargetType.kTransition;
                m_currentInstanceBreakpointData.breakpoints[m_currentInstanceBreakpointData.count].m_actionType = (byte)BreakpointActionType.kTake;
                m_currentInstanceBreakpointData.count++;

                EnqueueJob( new SetBreakpointRequest( m_currentInstanceBreakpointsItem, m_currentInstanceBreakpointData ) );
            }
            else
            {
                throw new ArgumentOutOfRangeException();
            }
		}

		/// <summary>
		/// Same as the transition version, but records a kState target with kEnter action and looks
		/// the index up in the state list.
		/// </summary>
		public void SetStateBreakpoint( StateInstance s )
		{
			if ( m_project == null )
			{
				throw new System.InvalidOperationException();
			}

			if ( m_currentInstanceBreakpointData.count < MaxBreakpoints )
            {
                m_currentInstanceBreakpointData.breakpoints[m_currentInstanceBreakpointData.count].m_targetIndex = GetStateIndex( s );
                m_currentInstanceBreakpointData.breakpoints[m_currentInstanceBreakpointData.count].m_targetType = (byte)BreakpointTargetType.kState;
                m_currentInstanceBreakpointData.breakpoints[m_currentInstanceBreakpointData.count].m_actionType = (byte)BreakpointActionType.kEnter;
                m_currentInstanceBreakpointData.count++;

                EnqueueJob( new SetBreakpointRequest( m_currentInstanceBreakpointsItem, m_currentInstanceBreakpointData ) );
            }
            else
            {
                throw new ArgumentOutOfRangeException();
            }
		}

		/// <summary>
		/// Removes only the first matching entry and closes the gap. Example: entries [A, B, C],
		/// removing B. At i=1 the match is found. At i=2, C is copied into slot 1. count drops from
		/// 3 to 2, leaving [A, C]. When no entry matches, nothing is sent.
		/// </summary>
		public void RemoveTransitionBreakpoint( TransitionInstance t )
		{
			if ( m_project == null )
			{
				throw new System.InvalidOperationException();
			}

            UInt16 index = GetTransitionIndex( t );

            bool breakpointFound = false;
            for ( int i = 0; i < m_currentInstanceBreakpointData.count; i++ )
            {
                if ( breakpointFound == true )
                {
                    m_currentInstanceBreakpointData.breakpoints[i - 1] = m_currentInstanceBreakpointData.breakpoints[i];
                }
                else if ( m_currentInstanceBreakpointData.breakpoints[i].m_targetType == (byte)BreakpointTargetType.kTransition && m_currentInstanceBreakpointData.breakpoints[i].m_targetIndex == index )
                {
                    breakpointFound = true;
                }
            }

            if ( breakpointFound == true )
            {
                m_currentInstanceBreakpointData.count--;

                EnqueueJob( new SetBreakpointRequest( m_currentInstanceBreakpointsItem, m_currentInstanceBreakpointData ) );
            }
		}

		/// <summary>
		/// Same shift-down removal as RemoveTransitionBreakpoint, applied to kState entries.
		/// </summary>
		public void RemoveStateBreakpoint( StateInstance s )
		{
			if ( m_project == null )
			{
				throw new System.InvalidOperationException();
			}

            UInt16 index = GetStateIndex( s );

            bool breakpointFound = false;
            for ( int i = 0; i < m_currentInstanceBreakpointData.count; i++ )
            {
                if ( breakpointFound == true )
                {
                    m_currentInstanceBreakpointData.breakpoints[i - 1] = m_currentInstanceBreakpointData.breakpoints[i];
                }
                else if ( m_currentInstanceBreakpointData.breakpoints[i].m_targetType == (byte)BreakpointTargetType.kState && m_currentInstanceBreakpointData.breakpoints[i].m_targetIndex == index )
                {
                    breakpointFound = true;
                }
            }

            if ( breakpointFound == true )
            {
                m_currentInstanceBreakpointData.count--;

                EnqueueJob( new SetBreakpointRequest( m_currentInstanceBreakpointsItem, m_currentInstanceBreakpointData ) );
            }
		}

		public void RemoveAllBreakpoints()
		{
            // Only count is reset. Old entries stay in the array, but they are ignored because
            // everything reads just the first count entries.
            m_currentInstanceBreakpointData.count = 0;
            lock ( m_jobQueue )
            {
                m_jobQueue.Enqueue( new SetBreakpointRequest( m_currentInstanceBreakpointsItem, m_currentInstanceBreakpointData ) );
            }
		}
		#endregion

		#region Events
		public event ConnectedHandler OnConnected;

        public event DisconnectedHandler OnDisconnected;
		
		public event ProjectValidatedHandler OnProjectValidated;

        public event BreakpointHitHandler OnBreakpointHit;

        public event InstanceDisconnectedHandler OnInstanceDisconnected;

        public event InstanceConnectedHandler OnInstanceConnected;

        public event InstanceListHandler OnInstanceList;

        public event ErrorHandler OnError;

		#endregion
		
		/// <summary>
		/// Linear search by reference identity. The returned position in the pre-order flattened
		/// list is the same index space GenerateStateUpdateFromData uses to map target indices back
		/// to objects.
		/// </summary>
		ushort GetTransitionIndex( TransitionInstance t )
        {
            for ( UInt16 i = 0; i < m_transitions.Count; i++ )
            {
                if ( ReferenceEquals( m_transitions[i], t ) )
                {
                    return i;
                }
            }
            return InvalidIndex;
        }

		ushort GetStateIndex( StateInstance s )
        {
            for ( UInt16 i = 0; i < m_states.Count; i++ )
            {
                if ( ReferenceEquals( m_states[i], s ) )
                {
                    return i;
                }
            }
            return InvalidIndex;
        }

        /// <summary>
        /// Instantiates the master state machine and flattens it in pre-order into the three master
        /// lists, which fixes the indices used for breakpoints and state decoding. The script,
        /// template parameter and undefined symbol lists are filled but not kept. A new
        /// BreakpointData replaces the old one, dropping all breakpoints.
        /// </summary>
        void SetProject( IStmProject project )
		{
			if ( m_currentInstanceBeingDebugged != null )
			{
				throw new System.InvalidOperationException();
			}

			m_project = project;
			m_stateMachines.Clear();
			m_states.Clear();
			m_transitions.Clear();

			List< IScriptReference >	scriptInfo	= new List< IScriptReference >();
			List< PropertyInstance >	templateParameters = new	List< PropertyInstance >();
			List< string >				undefinedSym = new List< string >();

			StateMachineInstance		instanceRoot =	( StateMachineInstance )InstanceUtils.InstantiateStateMachine(project.MasterStateMachineReference );
			
			InstanceUtils.FlattenInstancesPreOrder( 
				instanceRoot, 
				m_stateMachines, 
				m_states, 
				m_transitions,
				scriptInfo,
				undefinedSym,
				templateParameters );
			
            m_currentInstanceBreakpointData = new BreakpointData();
        }

		void StartThread()
		{
			// Create a new thread
			try
			{
				// Set before Start so the loop's first check does not exit immediately.
				threadStayAlive = true;
				m_thread.Start();
                do // block until m_thread reports alive as mono threads don't block at Thread::Start
                {

                } while ( !m_thread.IsAlive );
			}
			catch ( ThreadStartException tsEx )
			{
				throw tsEx;
			}
			catch ( ThreadStateException tsEx )
			{
				throw tsEx;
			}
		}

		void StopThread()
		{
			try
			{
				// Clearing the flag lets the loop exit by itself. Abort then interrupts a thread
				// that is sleeping or inside a job, and Join waits until it has ended.
				threadStayAlive = false;
				m_thread.Abort();
				m_thread.Join();
			}
			catch ( Exception ex )
			{
				throw ex;
			}
		}

		/// <summary>
		/// Each pass checks the stop flag, processes at most one job, and sleeps 16 ms when the
		/// queue is empty. It then pumps the connection. Any exception from a job or from Update
		/// empties the queue and raises a disconnect, so jobs queued before the failure are
		/// discarded. Raise calls made from here run on this thread.
		/// </summary>
		void ThreadProc( )
        {

			while ( true )
			{
				if (!threadStayAlive) { return; }

				#region Consume Requests
				Job jobToProcess = null;
				lock ( m_jobQueue ) { 
					if ( m_jobQueue.Count > 0 ) 
					{ 
						jobToProcess = m_jobQueue.Dequeue(); 
					}
				}
				if ( jobToProcess == null )
				{
					System.Threading.Thread.Sleep( 16 ); // Wait for message
				}
				else
				{
					try
					{
						m_jobProcessor.ProcessJob( jobToProcess );
					} catch ( System.Exception ) 
					{
						m_jobQueue.Clear();
						Raise( new DisconnectedEventArgs() );
					}
				}
				#endregion

				if ( m_liveConnection != null ) 
				{
					try
					{
						m_liveConnection.Update();
					} catch ( System.Exception ) { m_jobQueue.Clear(); Raise( new DisconnectedEventArgs() ); }
				}
			}
		}

		#region IEventBridge Members
		/// <summary>
		/// Dispatches on the exact runtime type, so a class derived from one of these args types
		/// matches no branch and is ignored.
		/// </summary>
		public void Raise( System.EventArgs erg )
		{
			if ( erg.GetType() == typeof( ConnectedEventArgs ) )
            {
                if ( !m_connected )
                {
                    if ( this.OnConnected != null )
                    {
						if ( m_project != null )
						{ 
							foreach( StateMachineInstance stateMachineInstance in m_stateMachines )
							{
								if ( ReferenceEquals( stateMachineInstance.StateMachineRef, 
									m_project.MasterStateMachineReference ) )
								{
									( ( ConnectedEventArgs )erg ).masterMachineInstance = stateMachineInstance;
									break;
								}
							}
						}
                        m_ownerContext.Post( delegate( object e )
                        {
                            this.OnConnected( this, ( ConnectedEventArgs )erg );
                        }, null );
                    }
                    // Marked connected even when there is no subscriber, so a later disconnect is
                    // still reported.
                    m_connected = true;
                }
            }
            else if ( erg.GetType() == typeof( DisconnectedEventArgs ) )
            {
                if ( m_connected )
                {
                    // Stops the timer and clears the instance items and any pending buffer, so
                    // nothing stale is decoded after the target is gone.
                    m_stateUpdateDeliveryTimer.Change(-1, -1);
                    m_currentInstanceBeingDebugged = null;
                    m_currentInstanceCommandItem = null;
                    m_currentInstanceBreakpointsItem = null;
                    m_newStateAvailable = false;
                    m_connected = false;
                    if ( this.OnDisconnected != null )
                    {
                        m_ownerContext.Post( delegate( object e )
                        {
                            this.OnDisconnected( this, ( DisconnectedEventArgs )erg );
                        }, null );
                    }
                }
            }
			else if ( erg.GetType() == typeof( InstanceConnectedEventArgs ) )
            {
                m_currentInstanceBeingDebugged = ( ( InstanceConnectedEventArgs )erg ).theInstance;
                m_currentInstanceCommandItem = ( ( InstanceConnectedEventArgs )erg ).theCommandItem;
                m_currentInstanceBreakpointsItem = ( ( InstanceConnectedEventArgs )erg ).theBreakpointsItem;

                if ( this.OnInstanceConnected != null )
                {
                    m_ownerContext.Post( delegate( object e )
                    {
                        this.OnInstanceConnected( this, ( InstanceConnectedEventArgs )erg );
                    }, null );
                }
				
				m_newStateAvailable = false;
				// Due time 0 makes the first tick immediate, then ticks repeat every
				// m_millisecondsBetweenUpdateEvents.
				m_stateUpdateDeliveryTimer.Change( 0, m_millisecondsBetweenUpdateEvents );
                
				EnqueueJob( new FetchCurrentStateRequest( m_currentInstanceBeingDebugged ) );
                // Resends the locally kept breakpoint list. DisconnectFromInstance clears only the
                // target's copy, so breakpoints set earlier are restored on the newly connected
                // instance.
                EnqueueJob( new SetBreakpointRequest( m_currentInstanceBreakpointsItem, m_currentInstanceBreakpointData ) );    
            }
            else if ( erg.GetType() == typeof( InstanceDisconnectedEventArgs ) )
            {
                if ( this.OnInstanceDisconnected != null )
                {
                    m_ownerContext.Post( delegate( object e )
                    {
                        this.OnInstanceDisconnected( this, ( InstanceDisconnectedEventArgs )erg );
                    }, null );
                }
                
				m_currentInstanceBeingDebugged = null;
                m_currentInstanceCommandItem = null;
                m_currentInstanceBreakpointsItem = null;
                m_newStateAvailable = false;
                // Stopping the timer also halts breakpoint delivery until the next instance
                // connects.
                m_stateUpdateDeliveryTimer.Change(-1, -1);
			}
            else if ( erg.GetType() == typeof( InstanceListEventArgs ) )
            {
                if ( this.OnInstanceList != null )
                {
                    m_ownerContext.Post( delegate(object e )
                    {
                        this.OnInstanceList( this, (InstanceListEventArgs)erg );
                    }, null );
                }
            }
            else if ( erg.GetType() == typeof( ErrorEventArgs ) )
            {
                if ( this.OnError != null )
                {
                    m_ownerContext.Post( delegate( object e )
                    { 
                        // Checked again when the posted delegate runs, because subscribers may
                        // have been removed between the Post and the delegate's execution.
                        if( OnError != null )
                        {
                            this.OnError( this, ( ErrorEventArgs )erg );
                        }
                    }, null );
                }
            }
            else if ( erg.GetType() == typeof( LiveItemEventArgs ) )
            {
                // Only the newest buffer is kept. A buffer that no consumer read before the next
                // one arrived is overwritten.
                lock ( m_stateUpdateLock )
                {
                    m_lastStateUpdateData = ( ( LiveItemEventArgs )erg ).Data;
                    m_newStateAvailable = true;
                }
            }
            else if ( erg.GetType() == typeof( StateFetchedEventArgs ) )
            {
                lock ( m_stateUpdateLock )
                {
                    m_lastStateUpdateData = ( ( StateFetchedEventArgs )erg ).Data;
                    m_newStateAvailable = true;
                }
            }
			else if ( erg.GetType() == typeof( ProjectValidatedEventArgs ) )
			{
				if ( this.OnProjectValidated != null )
				{
					m_ownerContext.Post( delegate(object e )
					{
						this.OnProjectValidated( this, (ProjectValidatedEventArgs)erg );
					}, null );
				}
			}
		}
		#endregion

        /// <summary>
        /// Splits the buffer into 16-bit values, dropping a trailing odd byte. Example: bytes 01 00
        /// from a little-endian server give 1. Bytes 00 01 from a big-endian server are reversed to
        /// 01 00 and also give 1.
        /// </summary>
        ushort[] ConvertToShortArray( byte[] data )
        {
            Belravel.Live.Client.Endian endian = m_liveConnection.ConnectionInfo.ServerEndian;

            int length = data.Length / 2;
            ushort[] retVal = new ushort[ length ];

            for ( int i = 0; i < length; i++ )
            {
                byte[] temp = new byte[2];
                Array.Copy( data, i * 2, temp, 0, 2 );

                // Debugger runs on little endian only
				// The data we are watching may be in big endian, convert it here for use
                if ( endian == Belravel.Live.Client.Endian.Big )
                {
                    Array.Reverse( temp );
                }

                retVal[ i ] = BitConverter.ToUInt16( temp, 0 );
            }

            return retVal;
        }

		/// <summary>
		/// Reads this layout: [stopped][activeCount]{index,
		/// age}*[transitionCount]{index}*[exitedCount]{index, age}*[enteredCount]{index, age}*.
		/// Example: 1,1,4,10,1,2,0,1,5,0 gives stopped true, active m_states[4], transition
		/// m_transitions[2], no exited states, and entered m_states[5]. Age values are read only to
		/// advance the cursor. A short buffer or an index past the end of a list throws, and the
		/// callers catch it.
		/// </summary>
		StateUpdate GenerateStateUpdateFromData( byte[] data )
        {
            ushort[] shortData = ConvertToShortArray( data );

            m_lastStateUpdate.Reset();

            int index = 0;

            int stopped = shortData[ index++ ];
            m_lastStateUpdate.stopped = ( stopped > 0 );
            
            int activeStatesCount = shortData[ index++ ];
            for ( int i = 0; i < activeStatesCount; i++ )
            {
                int activeStateIndex = shortData[ index++ ];
				int activeStateAgeInFrames = shortData[ index++ ];
                
                m_lastStateUpdate.activeStates.Add( m_states[ activeStateIndex ] );
            }

            int transitionsTakenCount = shortData[ index++ ];
            for ( int i = 0; i < transitionsTakenCount; i++ )
            {
                int transitionTakenIndex = shortData[ index++ ];

                m_lastStateUpdate.transitionsTaken.Add( m_transitions[ transitionTakenIndex ] );
            }

            int exitedStatesCount = shortData[ index++ ];
            for ( int i = 0; i < exitedStatesCount; i++ )
            {
                int exitedStateIndex = shortData[ index++ ];
				int exitedStateAgeInFrames = shortData[ index++ ];
                
				m_lastStateUpdate.exitedStates.Add( m_states[ exitedStateIndex ] );
            }

            int enteredStatesCount = shortData[ index++ ];
            for ( int i = 0; i < enteredStatesCount; i++ )
            {
                int enteredStateIndex = shortData[ index++ ];
				int enteredStateAgeInFrames = shortData[ index++ ];
                
				m_lastStateUpdate.enteredStates.Add( m_states[ enteredStateIndex ] );
            }

            return m_lastStateUpdate;
        }
	}

	#region Exceptions

	/// <summary>
	/// Adapts a System.Threading.SynchronizationContext to ISynchronizationContext by forwarding
	/// Post and Send unchanged.
	/// </summary>
	internal class SynchronizationContextBridge : ISynchronizationContext
	{
		public SynchronizationContextBridge( System.Threading.SynchronizationContext context )
		{
			m_context = context;
		}

		public void Post( System.Threading.SendOrPostCallback callback, System.Object state )
		{
			m_context.Post( callback, state );
		}

		public void Send( System.Threading.SendOrPostCallback callback, System.Object state )
		{
			m_context.Send( callback, state );
		}

		private System.Threading.SynchronizationContext m_context;
	}

	/// <summary>
	/// Carries no message or data of its own; only its type identifies the condition.
	/// </summary>
	public class StaleInstancesDetectedException : System.Exception
	{
		public StaleInstancesDetectedException()
		{
		}
	}

	#endregion
}
