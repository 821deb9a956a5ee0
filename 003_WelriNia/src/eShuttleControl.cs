/*
 * Controls the E-Series robotic shuttle through digital I/O on the motion controller. Command
 * writes a three-bit command code to outputs 2-4 and raises output 1 as a strobe. It then either
 * returns at once or polls CommandComplete until input 1 (idle) or input 2 (error) is set, and
 * drops the strobe with Acknowledge. Input 3 reports the shuttle as open, and input 7, read once,
 * reports whether a shuttle is fitted. A static lock lets only one command run at a time across
 * all instances.
 */
using System;
using System.Linq;
using System.Threading;
using TalvoTor;
using ScriptEngine;
using Utilities;

namespace WelriNia {
    /// <summary>
    /// Realization of the shuttle control interface class for an E-Series
    /// </summary>
    /// 
    public class eShuttleControl : ShuttleControl {
        /// <summary>
        /// Static, so only one shuttle command runs at a time even across controllers; every return
        /// path after Monitor.Enter exits it.
        /// </summary>
        protected static Object _shuttleCmdMonitor = new Object();
        protected InstrumentControl _theInstrument = null;

        public eShuttleControl() {
        }

        public eShuttleControl(MotionController theMotionController, InstrumentControl theInstrument)
            : base(theMotionController) {
            if (HelpUtility.DesignMode) return;
            _theInstrument = theInstrument;
        }

        /// <summary>
        /// Preconditions are checked before locking: a missing shuttle throws, while a closed side
        /// door, no instrument or undocked automation each return a fault code. It then waits up to
        /// 10 × 100 ms for the controller to be idle, and proceeds either way.
        /// </summary>
        public override int Command(shuttleCmd cmd, bool blocking) {
            if (!HasShuttle) {
                throw new Exception("Robotic Shuttle is Not Present");
            }
            if (!SideDoorOpened) {
                return (int)(ExitStatus.CellPresenceFault);
            }
            if (_theInstrument == null) return (int)ExitStatus.GenericNetworkFault;

            if (!_theInstrument.AutomationIsDocked) return (int)ExitStatus.DockingAbortFault;
            
            Monitor.Enter(_shuttleCmdMonitor);

            int timeout = 10; // 1s
            while (!_theMotionController.ReadDigitalInput(1) && timeout > 0) {
                Thread.Sleep(100);
                timeout--;
            }

            int c = (int)cmd;
            bool bit;
            // Bits 0-2 of the command value drive outputs 2-4; a value of 5 sets output 2, clears
            // output 3 and sets output 4.
            for (int i = 0; i < 3; i++) {
                bit = ((c & (0x1 << i)) == (0x1 << i));
                _theMotionController.WriteDigitalOutput(i + 2, bit);
            }
            _theMotionController.WriteDigitalOutput(1, true);
            // Waits up to 1 s for the shuttle to leave idle, which shows it accepted the command,
            // or to signal an error.
            timeout = 10;
            while (Idle && !Error && timeout > 0) {
                Thread.Sleep(100);
                timeout--;

            }

            if (Error) {
                Acknowledge();
                ClearError();
                Monitor.Exit(_shuttleCmdMonitor);
                return (int)ExitStatus.GeneralFault;
            }

            // Clear and stop commands do not start motion, so only the other commands mark the
            // shuttle as moving.
            switch (cmd) {
                case shuttleCmd.CLEAR:
                    break;
                case shuttleCmd.CLEAROPEN:
                    break;
                case shuttleCmd.STOP:
                    break;
                default:
                    _shuttleMoving = true;
                    break;
            }
            if (!blocking) {
                Monitor.Exit(_shuttleCmdMonitor);
                return (int)ExitStatus.Passed;
            }
            timeout = 600;
            while (!CommandComplete()) {
                Thread.Sleep(100);
            }

            Acknowledge();
            Monitor.Exit(_shuttleCmdMonitor);
            return (int)ExitStatus.Passed;
        }
        /// <summary>
        /// The command is done when input 1 (idle) or input 2 (error) is high. Each call also
        /// refreshes the cached open state, clears a reported error and resets the moving flag once
        /// the command has finished.
        /// </summary>
        public override bool CommandComplete() {
            bool idle = _theMotionController.ReadDigitalInput(1);
            bool error = _theMotionController.ReadDigitalInput(2);

            _isOpened = Opened;

            if (error) ClearError();

            if (_shuttleMoving && (idle || error)) _shuttleMoving = false;

            return (idle || error);
        }

        public override void Acknowledge() {
            _theMotionController.WriteDigitalOutput(1, false);
        }

        public override bool Error {
            get {
                return _theMotionController.ReadDigitalInput(2);
            }
        }
        public override bool Idle {
            get {
                return _theMotionController.ReadDigitalInput(1);
            }
        }

        public override bool Opened {
            get {
                return _theMotionController.ReadDigitalInput(3);
            }
        }

        /// <summary>
        /// For E220-type controllers this returns the flag cached by InstrumentStatusCheck, so it
        /// is only as current as the last status check; other controllers report open, so Command
        /// is not blocked.
        /// </summary>
        public override bool SideDoorOpened {
            get {
                if (_theMotionController.ObjectType.Contains("E220")) {
                    // This code is for 220 instruments only
                    return ((E220_Motion) _theMotionController).SideDoorOpened;
                }
                else return true;

            }
        }

        /// <summary>
        /// Input 7 low means a shuttle is fitted; the answer is read once and then cached.
        /// </summary>
        public override bool HasShuttle {
            get {
                if (!_checkHdw) {
                    _hasShuttle = !_theMotionController.ReadDigitalInput(7); // has a shuttle
                    _checkHdw = true;
                }
                return _hasShuttle;
            }
        }

        public void SetInstrument(Object theInstrument) {
            _theInstrument = (InstrumentControl)theInstrument;
        }
    }
}
