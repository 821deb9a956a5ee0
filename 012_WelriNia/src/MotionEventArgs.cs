/*
 * Carries a point, a status and an error to position-update and error handlers. Each constructor
 * fills in what it is given and leaves the rest at null or Unknown, so a handler can tell an unset
 * field from NoError or Idle. All three values stay writable after construction.
 */
using System;

namespace WelriNia
{
    /// <summary>
    /// This object is passed during a motion event (PositionUpdate) and allows
    /// current motion information to be provided in asynchronous calls.
    /// </summary>
    public class MotionEventArgs : EventArgs
    {
        /// <summary>
        /// The point is stored by reference; this class makes no copy of it.
        /// </summary>
        protected MotionPoint _position;
        protected MotionError _error;
        protected MotionStatus _status;

        public MotionEventArgs()
        {
            _position = null;
            _status = MotionStatus.Unknown;
            _error = MotionError.Unknown;
        }

        public MotionEventArgs(MotionPoint position)
        {
            _position = position;
            _status = MotionStatus.Unknown;
            _error = MotionError.Unknown;
        }

        public MotionEventArgs(MotionStatus status)
        {
            _position = null;
            _status = status;
            _error = MotionError.Unknown;
        }

        public MotionEventArgs(MotionError error)
        {
            _position = null;
            _status = MotionStatus.Unknown;
            _error = error;
        }

        public MotionEventArgs(MotionStatus status, MotionError error)
        {
            _position = null;
            _status = status;
            _error = error;
        }

        /// <summary>
        /// Simulator uses this form for position updates, pairing the point with Moving or Error.
        /// </summary>
        public MotionEventArgs(MotionPoint position, MotionStatus status, MotionError error)
        {
            _position = position;
            _status = status;
            _error = error;
        }

        public MotionPoint Position
        {
            get { return _position; }
            set { _position = value; }
        }

        public MotionError Error
        {
            get 
            { 
                return _error; 
            }
            set
            {
                _error = value;
            }
        }

        public MotionStatus Status
        {
            get { return _status; }
            set { _status = value; }
        }
    }

}
