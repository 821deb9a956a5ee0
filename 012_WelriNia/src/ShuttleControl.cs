/*
 * Holds a motion controller reference and protected state flags, and defines the command, I/O bit,
 * error and exit-status enumerations. Command checks shuttle presence, then the side door, and
 * returns a shuttleError value as an int. The one-argument overload and ClearError both route
 * through it. Most status properties return constants here and are virtual, so a subclass can
 * override them, for example to read the protected fields.
 */
using Utilities;
using System;

namespace WelriNia
{

    /// <summary>
    /// Base class for all shuttle controls
    /// </summary>
    public class ShuttleControl
    {
        #region Constructors

        public ShuttleControl()
        {            
        }


        public ShuttleControl( MotionController theMotionController )
        {
            // When HelpUtility.DesignMode is true the controller is not stored, so
            // _theMotionController stays null.
            if ( HelpUtility.DesignMode) return;
            _theMotionController = theMotionController;     
        }

        #endregion

        #region  Base Methods
        /// <summary>
        /// Commands the with or without a blocking point.
        /// </summary>
        /// <param name="cmd">The cmd.</param>
        /// <param name="blocking">if set to <c>true</c> [blocking].</param>
        /// <exception cref="System.Exception">Robotic Shuttle is Not Present</exception>
        public virtual int Command( shuttleCmd cmd, bool blocking)
        {
            // A missing shuttle throws before the door is checked, so callers get an exception
            // rather than a code. If HasShuttle is false, it throws. If HasShuttle is true and
            // SideDoorOpened is false, it returns 2 (SideDoorClosed). Since SideDoorOpened is
            // always false in this class, 2 is returned unless a subclass overrides it. The
            // blocking flag is not read here.
            if (!HasShuttle)
            {
                throw new System.Exception("Robotic Shuttle is Not Present");
            }
            if ( !SideDoorOpened )
            {
                //Shuttle Operator Door Closed
                return (int)ShuttleControl.shuttleError.SideDoorClosed;
            }
           return (int)ShuttleControl.shuttleError.NoError;
        }
        #endregion

        /// <summary>
        /// Commands with blocking.
        /// </summary>
        /// <param name="cmd">The cmd.</param>
        /// <exception cref="System.Exception">Robotic Shuttle is Not Present</exception>
        public virtual int Command( shuttleCmd cmd )
        {
            // Blocking defaults to true.
            return Command( cmd, true);
        }

        public virtual bool CommandComplete()
        {
            return false;
        }

        /// <summary>
        /// Clears the error.
        /// </summary>
        public virtual void ClearError()
        {
            // The returned code is discarded, and this can still throw when HasShuttle is false.
            Command( shuttleCmd.ClearError );
        }

        /// <summary>
        /// Fake acknowledge in the client not used
        /// </summary>
        public virtual void Acknowledge()
        {
        }

        public virtual bool Error
        {
            get { return true; }
        }

        public virtual bool Idle
        {
            get { return true; }
        }

        /// <summary>
        /// Reads _isOpened, while Opened below returns a constant false.
        /// </summary>
        public virtual bool IsOpened
        {
            get { return _isOpened; }
        }

        public virtual bool Opened
        {
            get { return false; }
        }

        public virtual bool SideDoorOpened
        {
            get { return false; }
        }

        public virtual bool HasShuttle
        {
            get { return _hasShuttle; }
        }

        public bool ShuttleMoving
        {
            get { return _shuttleMoving; }
        }

        /// <summary>
        /// Several names alias the same value; for example OPEN, shOpen and Open all equal 1.
        /// </summary>
        public enum shuttleCmd : int
        {
            Home = 0,
            Open = 1,
            Close = 2,
            ClearError = 3,
            JogUp = 4,
            JogDown = 5,
            LearnOpen = 6,
            LearnClose = 7,
            HOME = Home, OPEN = Open, CLOSE = Close, CLEAR = ClearError,
            shHome = Home, shOpen = Open, shClose = Close, shClearError = ClearError,
            shSetOpen = LearnOpen, shSetClosed = LearnClose, shJogPositive = JogUp, shJogNegative = JogDown,
            // No three-bit code is left for these two; only the low three bits reach the outputs.
            STOP = 8,
            CLEAROPEN = 9
        }

        /// <summary>
        /// Each exit status reuses a shuttleError value; for example CellPresenceFault equals
        /// SideDoorClosed, which is 2.
        /// </summary>
        public enum ExitStatus : int
        {
            Passed = (int)shuttleError.NoError,
            GeneralFault = (int)shuttleError.ControllerError,
            CellPresenceFault = (int)shuttleError.SideDoorClosed,
            DockingAbortFault = (int)shuttleError.NotDocked,
            GenericNetworkFault = (int)shuttleError.NoInstrument
        }

        /// <summary>
        /// Values repeat across names, so Exec_Command_Bit and Ready_Bit are both 1, and
        /// Command_Bit_0 and Error_Bit are both 2.
        /// </summary>
        public enum shuttleIo : int
        {
            Exec_Command_Bit = 1,
            Command_Bit_0 = 2,
            Command_Bit_1 = 3,
            Command_Bit_2 = 4,
            Ready_Bit = 1,
            Error_Bit = 2,
            Open_Bit = 3,
            SideDoorOpen_Bit = 5,
            Have_Shuttle_Bit = 7
        }

        /// <summary>
        /// The values are distinct powers of two, so they can be OR-ed together; for example
        /// SideDoorClosed | NotDocked gives 6.
        /// </summary>
        public enum shuttleError : int
        {
            NoError = 0,
            ControllerError = 1,
            SideDoorClosed = 2,
            NotDocked = 4,
            NoInstrument = 8
        }
        #region protected members

        /// <summary>
        /// Stays null after the parameterless constructor or a design-mode construction.
        /// </summary>
        protected MotionController _theMotionController;
        protected bool _hasShuttle = false;
        protected bool _checkHdw = false;
        protected bool _shuttleMoving = false;

        protected bool _isOpened = false;
        #endregion
    }
}
