using System;
using System.Threading;

namespace TalvoTor
{
    public sealed partial class JalreNo : InstrumentControl
    {
        /// <summary>
        /// The status poll run by the monitor thread: every MonitorSampleRate ms it reads the
        /// instrument's error word (raising InstrumentStateChange when it changes) and its
        /// run-time readings (raising InstrumentUpdate). It idles while monitoring is off or
        /// paused, and ends when the control is cleaned up.
        /// </summary>
        protected override void MonitorControllerStatus()
        {
            Thread.CurrentThread.IsBackground = true;
            while (_instrumentControlActive && !_isDisposing)
            {
                if (!_useMonitorThread || _pauseMonitorThread)
                {
                    _monitorThreadPaused = _pauseMonitorThread;
                }
                else if (Monitor.TryEnter(_monitorThreadBusy, 50))
                {
                    _monitorThreadPaused = false;
                    _monitorThreadActive = true;
                    try
                    {
                        getInstrumentError();
                        IssueRTCommand();
                    }
                    catch (Exception ex)
                    {
                        Logger.LogError("MonitorControllerStatus(): " + ex.Message);
                    }
                    finally
                    {
                        _monitorThreadActive = false;
                        Monitor.Exit(_monitorThreadBusy);
                    }
                }
                Thread.Sleep((int)Math.Max(10, _monitorSampleRate));
            }
            _monitorThread = null;
        }
    }
}
