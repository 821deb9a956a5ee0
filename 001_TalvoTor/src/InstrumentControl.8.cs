/*
 * Wraps a motion controller in a Windows Forms control. Home and Move check and set the shared
 * _homing and _movingToPosition flags, may ask the user through the prompt event, then either
 * simulate a one-second move or start the controller and raise the start event. For blocking calls
 * the finally blocks clear the flags, turn the door light back on and raise the completion event;
 * otherwise the status-change handler or StopMotion does that later. The capability setters throw
 * UserAuthenticationException when the user lacks the needed rights. Two small data classes carry
 * treatment feedback and script event records.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using LoggerExtension;
using Utilities;
using System.IO.Ports;
using System.Collections;
using ScriptEngine;
using SerialCommHandler;
using System.Threading;
using System.Runtime.InteropServices;
using System.Management;
using WelriNia;

namespace TalvoTor
{
	public partial class InstrumentControl : UserControl
    {
      #region Class Variables
		protected static string[]          _deviceID                   = { "#vid_0403+pid_d49a",
                                                                         "#vid_0403+pid_d49b",
                                                                         "#vid_24c3+pid_2001",
                                                                         "#vid_24c3+pid_2002",                                                                         
                                                                         "&0&1&1" };
		protected static Guid              _guid                       = new Guid( "4d36e978-e325-11ce-bfc1-08002be10318" );
		protected static string            _voltageDacScaling          = "Voltage DAC Scaling";
		protected static string            _voltageAdcScaling          = "Voltage ADC Scaling";
      protected static string            _rfPowerAdcScaling          = "RF Power ADC Scaling";
      protected static string            _intensityScaling           = "Intensity Scaling";
      protected static string            _simulation                 = "Simulation";
      protected static string            _disconnected               = "Disconnected";
      protected static string            _unknown                    = "Unknown";
      /// <summary>
      /// Message carried by every UserAuthenticationException thrown from the rights-checked
      /// setters below.
      /// </summary>
      protected static string            _noRights                   = "You do not have the rights to perform this operation.";
      protected static string            _deviceName                 = System.String.Empty;
      protected static Utilities.PlugAndPlayManager _pnpManager = null;
      protected static Hashtable _LegacyCommandTable = new Hashtable();

      #endregion

      #region Methods

      public MotionError Home( bool blocking )
      {
         // A Home requested while a home or move is already running returns NoError at once and
         // leaves the running operation alone.
         if ( _homing || _movingToPosition ) return ( MotionError.NoError );
         // Both flags are set so that Move's own guard also turns calls away while homing.
         _homing = true;
         _movingToPosition = true;
         // Stays MotionNotAllowed if an exception is thrown before any branch assigns a result.
         MotionError result = MotionError.MotionNotAllowed;
         // The degas state is captured up front so the finally block can restore it after a
         // successful blocking home.
         bool degas = this.DegasPump;
         bool disclaimerResult = true;

         // The controller is created on first use.
         if ( _theMotionController == null ) InitializeMotion();

         try
         {
            if ( _motionPromptEvent != null )
            {
               DialogResult theDialogResult = System.Windows.Forms.DialogResult.Yes;
               _motionPromptEvent(
                  "The instrument is about to be homed." + Environment.NewLine +
                  "If there is a rack in the sample holder please remove it." + Environment.NewLine + Environment.NewLine +
                  "Press Yes to home the instrument," + Environment.NewLine +
                  "Press No to continue without homing," + Environment.NewLine + 
                  "and Press Cancel to Canel",
                  out theDialogResult );

                  // Only Yes proceeds; No and Cancel both lead to UserAbort.
                  disclaimerResult = ( theDialogResult == System.Windows.Forms.DialogResult.Yes );
               // Lets the form process pending messages after the dialog closes and before a
               // possibly long blocking home.
               System.Windows.Forms.Application.DoEvents();
            }

            if ( disclaimerResult )
            {
               // The pump is switched off only when the instrument is not already homed.
               if ( IsHomed == false && degas == true ) this.DegasPump = false;

               // Simulation waits one second and marks the controller homed, without raising the
               // start event or touching the door light.
               if ( _simulateInstrument )
               {
                  System.Threading.Thread.Sleep( 1000 );
                  _theMotionController.IsHomed = true;
                  result = MotionError.NoError;
               }
               else
               {
                  _theMotionController.StartMonitorThread();
                  // Set before the start event is raised, so handlers that read
                  // CurrentMovePosition see "Home".
                  _currentMovePosition = "Home";
                  RaiseMotionStartEvent();
                  // The light stays off for the duration of motion and is turned back on when the
                  // motion is reported complete or is stopped.
                  this.DoorLight = false;
                  result = _theMotionController.Home( blocking ? ExecutionMode.Blocking : ExecutionMode.NonBlocking );
               }
            }
            else
            {
               result = MotionError.UserAbort;
            }
         }
         catch ( Exception exc )
         {
            // The exception is logged and not rethrown; the caller gets whatever result was last
            // assigned.
            _logger.LogError( "Home() Exception: " + exc.Message );
         }
         finally
         {
            // Only blocking calls tidy up here; non-blocking calls leave the flags set for
            // StopMotion or the status-change handler to clear.
            if ( blocking )
            {
               // Degas is restored only after a successful home.
               if ( result == MotionError.NoError && degas == true ) this.DegasPump = true;
               _homing = false;
               _movingToPosition = false;
               // Completion is reported when the user declined, in simulation, or when the
               // controller reports the move complete, and never while the control is being
               // disposed. Example: the user presses No, so the result is UserAbort, both flags
               // are cleared, the light comes on and completion handlers get StepError.NoError.
               if ( !_isDisposing &&
                    ( !disclaimerResult ||
                    _simulateInstrument ||
                    _theMotionController.MoveComplete ) )
               {
                  this.DoorLight = true;
                  if ( _motionCompleteEvent != null )
                     _motionCompleteEvent( StepError.NoError );
               }
            }
         }

         return ( result );
      }

		public bool IsHoming
		{
			get { return ( _homing ); }
		}

		public bool IsMovingToPosition
		{
			get { return ( _movingToPosition ); }
		}

      /// <summary>
      /// Returns 0 when there is no controller, otherwise the controller's error cast to uint.
      /// </summary>
      public uint GetMotionErrorNumber()
      {
         if ( _theMotionController == null ) return ( 0 );
         return ( (uint) _theMotionController.Error );
      }

      public string CurrentMovePosition
      {
         get { return ( _currentMovePosition ); }
         set { _currentMovePosition = value; }
      }

      public MotionError Move( string location, bool blocking )
      {
         // Only _movingToPosition is checked, but Home sets it too, so a Move during homing also
         // returns NoError without moving.
         if ( _movingToPosition ) return ( MotionError.NoError );
         _movingToPosition = true;
         MotionError result = MotionError.NoError;
         bool disclaimerResult = true;
         if ( !HasMotion || MotionController == null )
         {
            // Both precondition failures clear the flag again because it was set just above.
            _movingToPosition = false;
            return ( MotionError.MotionNotAllowed ); // Don't have motion
         }
         if ( !IsHomed )
         {
            _movingToPosition = false;
            return ( MotionError.NotHomed ); // Not homed
         }

         try
         {
            // Only locations whose name contains "Service" prompt the user; any other location
            // moves directly. Example: "Service Position" prompts, "Load" does not.
            if ( location.Contains( "Service" ) )
            {
               if ( _motionPromptEvent != null )
               {
                  DialogResult theDialogResult = System.Windows.Forms.DialogResult.Yes;
                  _motionPromptEvent(
                     "Do you wish to move the instrument to the " + location + "?" + Environment.NewLine +
                     "If there is a rack in the sample holder please remove it first." + Environment.NewLine + Environment.NewLine +
                     "Press Yes to move the instrument to the " + location + "," + Environment.NewLine +
                     "Press No to continue without moving the Instrument",
                     out theDialogResult );

                  disclaimerResult = ( theDialogResult == System.Windows.Forms.DialogResult.Yes );

                  if ( disclaimerResult == true )
                  {
                     // Degas is switched off only once the user has agreed to the service move.
                     if ( this.DegasPump == true ) this.DegasPump = false;
                  }
               }
            }

            if ( disclaimerResult == true )
            {
               if ( _simulateInstrument )
               {
                  // Simulation does not update _currentMovePosition or raise the start event.
                  System.Threading.Thread.Sleep( 1000 );
                  result = MotionError.NoError;
               }
               else
               {
                  _currentMovePosition = location;
                  RaiseMotionStartEvent();
                  this.DoorLight = false;
                  // Kept in a field so the status-change handler knows whether a finished move was
                  // non-blocking and must clear the flags itself.
                  _executionMode = blocking ? ExecutionMode.Blocking : ExecutionMode.NonBlocking;
                  result = _theMotionController.Move( location, _executionMode );
               }
            }
         }
         catch ( Exception exc )
         {
            _logger.LogError( "Move() Exception: " + exc.Message );
         }
         finally
         {
            if ( blocking )
            {
               // Clears _homing as well, so the homing flag never survives a blocking move.
               _homing = false;
               _movingToPosition = false;
               if ( !_isDisposing &&
                    ( !disclaimerResult ||
                    _simulateInstrument || 
                    _theMotionController.MoveComplete ) )
               {
                  this.DoorLight = true;
                  if ( _motionCompleteEvent != null )
                     _motionCompleteEvent( StepError.NoError );
               }
            }
         }

         return ( result );  
      }

      public MotionError StopMotion()
      {
         MotionError result = MotionError.NoError;

         if ( _theMotionController == null ) return ( MotionError.MotionNotAllowed );

         // Abort is sent only while moving, homing or paused; in any other state the flags are
         // still cleared and completion is still raised, with result NoError.
         if ( ( _theMotionController.Status & MotionStatus.Moving ) == MotionStatus.Moving ||
              ( _theMotionController.Status & MotionStatus.Homing ) == MotionStatus.Homing ||
                  ( _theMotionController.Status & MotionStatus.MovePaused ) == MotionStatus.MovePaused 
)
         {
            result = _theMotionController.Abort();
         }
         _homing = false;
         _movingToPosition = false;
         // No door light change or completion event while the control is being disposed.
         if ( !_isDisposing )
         {
            this.DoorLight = true;
            if ( _motionCompleteEvent != null )
               _motionCompleteEvent( StepError.NoError );
         }
         return ( result );
      }

      public MotionError AbortMotion()
      {
         // Same behaviour as StopMotion in every case.
         return ( StopMotion() );
      }

      public MotionError PauseMotion()
      {
         if ( _theMotionController == null ) return ( MotionError.MotionNotAllowed );

         // Pause is requested only while moving or homing; an idle or already paused controller
         // gets NoError back.
         if ( ( _theMotionController.Status & MotionStatus.Moving ) == MotionStatus.Moving ||
              ( _theMotionController.Status & MotionStatus.Homing ) == MotionStatus.Homing )
            return ( _theMotionController.Pause() );

         return( MotionError.NoError );
      }

      public MotionError ResumeMotion( ExecutionMode mode )
      {
         return( _theMotionController.Resume( mode ) );
      }

      // Delegate to prompt the user with information about to occur during a Home or move operation
      public event DialogDelegate MotionPromptEvent
      {
         // Adds and removes run under a lock on the control, so concurrent subscriptions from
         // different threads do not lose handlers.
         add
         {
            lock ( this )
            {
               _motionPromptEvent = (DialogDelegate) Delegate.Combine( 
                  _motionPromptEvent, value );
            }
         }
         remove
         {
            lock ( this )
            {
               _motionPromptEvent = (DialogDelegate) Delegate.Remove( 
                  _motionPromptEvent, value );
            }
         }
      }

      // Delegate to notify user when a Home or move operation has completed
      public event StateChangeHandler MotionCompleteEvent
      {
         // In this class, completion handlers always receive StepError.NoError, including after an
         // abort or a declined prompt.
         add
         {
            lock ( this )
            {
               _motionCompleteEvent = (StateChangeHandler)Delegate.Combine(
                  _motionCompleteEvent, value );
            }
         }
         remove
         {
            lock ( this )
            {
               _motionCompleteEvent = (StateChangeHandler)Delegate.Remove(
                  _motionCompleteEvent, value );
            }
         }
      }

      // Delegate to notify user when a move or homing operation has was started
      public event VoidDelegate MotionStartedEvent
      {
         add
         {
            lock ( this )
            {
               _motionStartedEvent = (VoidDelegate)Delegate.Combine(
                  _motionStartedEvent, value );
            }
         }
         remove
         {
            lock ( this )
            {
               _motionStartedEvent = (VoidDelegate)Delegate.Remove(
                  _motionStartedEvent, value );
            }
         }
      }

      // Delegate to notify user when a move or homing operation state has changed
      public event VoidDelegate MotionStateChangeEvent
      {
         add
         {
            lock ( this )
            {
               _motionStateChangeEvent = (VoidDelegate)Delegate.Combine(
                  _motionStateChangeEvent, value );
            }
         }
         remove
         {
            lock ( this )
            {
               _motionStateChangeEvent = (VoidDelegate)Delegate.Remove(
                  _motionStateChangeEvent, value );
            }
         }
      }

      protected void OnMotionEvent( object sender, MotionEventArgs coords )
      {
         if ( this.InvokeRequired )
         {
            this.Invoke( new PositionUpdateDelegate( OnMotionEvent ), new object[] { coords } );
            return;
         }
      }

      public void RaiseMotionStartEvent()
      {
         if ( this.InvokeRequired )
         {
            // BeginInvoke queues the call to the UI thread and returns immediately, so the moving
            // thread does not wait for start handlers.
            this.BeginInvoke( new VoidDelegate( RaiseMotionStartEvent ) );
            return;
         }
         if ( _motionStartedEvent != null ) _motionStartedEvent();
      }

      public void RaiseMotionCompleteEvent()
      {
         if ( this.InvokeRequired )
         {
            // Queued asynchronously to the UI thread, as with the start event.
            this.BeginInvoke( new VoidDelegate( RaiseMotionCompleteEvent ) );
            return;
         }
         if ( _motionCompleteEvent != null ) _motionCompleteEvent( StepError.NoError );
      }

      void _theMotionController_MotionStatusChangeEvent( object sender, MotionEventArgs coords )
      {
         if ( this.InvokeRequired )
         {
            // Invoke blocks the raising thread until the handler has run on the UI thread.
            this.Invoke( new PositionUpdateDelegate( _theMotionController_MotionStatusChangeEvent ), new object[] { coords } );
            return;
         }

         try
         {
            // The first status with the Moving or Homing bit arms the handler, and the next Idle
            // disarms it. Example: a non-blocking move reports Moving (armed, state-change event
            // raised), then Idle (flags cleared, completion raised, and the state-change event
            // skipped by the early return).
            if ( _motionCompleteEvent != null && _movingArmed )
            {
               if ( coords.Status == MotionStatus.Idle )
               {
                  _movingArmed = false;
                  // For blocking calls Home or Move already cleared the flags and raised
                  // completion, so here only the state-change event follows.
                  if ( _executionMode == ExecutionMode.NonBlocking )
                  {
                     _movingToPosition = false;
                     _homing = false;
                     _motionCompleteEvent( StepError.NoError );
                     return;
                  }
               }
            }
            else
               _movingArmed = ( ( ( coords.Status & MotionStatus.Moving ) == MotionStatus.Moving ) ||
                                ( ( coords.Status & MotionStatus.Homing ) == MotionStatus.Homing ) );

            if ( _motionStateChangeEvent != null ) _motionStateChangeEvent();
         }
         catch ( Exception exc )
         {
            // Handler exceptions are logged as fatal and swallowed.
            _logger.LogFatal(  "Exception " + exc.Message + " in MotionCompleteEvent" );
         }
      }

      public bool IsHomed
      {
         get
         {
            bool result = false;
            // Reports false when no controller exists yet.
            if ( _theMotionController != null )
               result = _theMotionController.IsHomed;
            
            return ( result );
         }
         set
         {
            // Throws unless the instrument is simulated or the user has development rights.
            if ( !SimulateInstrument && !UserHasDevelopmentRights() )
               throw new UserAuthenticationException( _noRights );
         }
      }

		public bool HasMotion
		{
			// True if the capability, the locally set flag or IncludeMotionSupport says so.
			get { return ( Capabilities.HasMotion || _hasMotion || _includeMotionSupport ); }
			set
			{
				// The rights check comes first, so an unauthorised call leaves _hasMotion
				// unchanged.
				if ( !UserHasDevelopmentRights() ) throw new UserAuthenticationException( _noRights );
				_hasMotion = value;
			}
		}

      public bool MotionIsPaused
      {
         get
         {
            return ( ( _theMotionController.Status & MotionStatus.MovePaused ) == MotionStatus.MovePaused );
         }
      }

		public bool HasShuttle
		{
			get
			{
				// When a shuttle object exists, its answer takes precedence over both the
				// capability and the local flag.
				if ( _theShuttle != null ) return ( _theShuttle.HasShuttle );
				return ( Capabilities.HasShuttle || _hasShuttle ); 
			}
			set
			{
				if ( !UserHasDevelopmentRights() ) throw new UserAuthenticationException( _noRights );
				_hasShuttle = value;
			}
		}

		public TransducerTypeEnum TransducerType
		{
			get { return ( _transducerType ); }
			set
			{
				// Needs field service rights, unlike the development rights that the motion and
				// shuttle setters need.
				if ( !UserHasFieldServiceRights() ) throw new UserAuthenticationException( _noRights );
				_transducerType = value;
			}
		}

		public bool SideDoorOpened
		{
			get
			{
				if ( _theShuttle != null && _theShuttle.HasShuttle )
				{
                     return ( _theShuttle.SideDoorOpened );
				}
				// OK if there is no shuttle. Give user chance to load a rack.
				return ( false ); 
			}
		}

      public bool AutomationIsDocked
      {
         get
         {
            // Reported as docked whenever the WaterTank2Fault property is false.
            return ( !WaterTank2Fault );
         }
      }

		public static string DeviceName
		{
			get { return ( _deviceName ); }
		}

		#endregion

		#region Public Methods


      public bool IncludeMotionSupport
      {
         get { return ( _includeMotionSupport ); }
         set { _includeMotionSupport = value; }
      }

      public void SetMotionController( MotionController theController )
      {
         // Replaces the controller used by Home, Move, StopMotion, PauseMotion and ResumeMotion; a
         // non-null controller also makes Home skip InitializeMotion.
         _theMotionController = theController;
      }

      public MotionController MotionController
      {
         get { return ( _theMotionController ); }
         set { _theMotionController = value; }
      }

      #endregion
   }

    /// <summary>
    /// Plain data record with no validation; any values may be assigned.
    /// </summary>
    public class TreatmentFeedback
    {
        private DateTime _time;
        private double _power;
        private double _temperature;
        private uint _status;
        public TreatmentFeedback() { }

        public DateTime Time
        {
            get { return _time; }
            set { _time = value; }
        }

        public double Power
        {
            get { return _power; }
            set {_power = value; }
        }

        public double BathTemperature
        {
            get { return _temperature; }
            set { _temperature = value; }
        }

        public uint Status
        {
            get { return _status; }
            set { _status = value; }
        }
    };

    /// <summary>
    /// Public fields are filled once by the constructor and stay writable afterwards.
    /// </summary>
    public class ScriptEvent
    {
        public string Event;
        public StepState State;
        public string Description;

        public ScriptEvent(string eventId, StepState stepState, string description)
        {
            Event = eventId;
            State = stepState;
            Description = description;
        }
    };
}
