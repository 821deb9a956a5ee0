/*
 * Members of InstrumentControl that JalreNo overrides: the generic command send, value clipping,
 * the fault minimum temperature and the power board's analog ports.
 */
using System;

namespace TalvoTor
{
    public partial class InstrumentControl
    {
        // Backing fields of the motion events
        private Utilities.DialogDelegate _motionPromptEvent;
        private StateChangeHandler _motionCompleteEvent;
        private Utilities.VoidDelegate _motionStartedEvent;
        private Utilities.VoidDelegate _motionStateChangeEvent;

        protected virtual string SendCommand(string cmd)
        {
            return SendCommand72(cmd);
        }

        /// <summary>
        /// Sends the command; when simulating, defaultVal stands for the reply.
        /// </summary>
        protected virtual object SendCommand(string cmd, object defaultVal)
        {
            return SimulateInstrument ? defaultVal : SendCommand72(cmd);
        }

        protected virtual double Clip(double value, double min, double max)
        {
            return Math.Min(max, Math.Max(min, value));
        }

        protected virtual int Clip(int value, int min, int max)
        {
            return Math.Min(max, Math.Max(min, value));
        }

        public virtual double TemperatureControlFaultMinTemperature
        {
            get { return _tempController.FaultMinimumTemperature; }
            set { _tempController.FaultMinimumTemperature = value; }
        }

        public virtual double this[PowerBoardAnalogPort port]
        {
            get { return 0.0; }
            set { }
        }
    }
}
