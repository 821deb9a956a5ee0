/*
 * Sends text commands to an instrument over its serial link, turns the replies into typed values,
 * and folds the instrument's error bits into warnings and safety decisions for the rest of the
 * controller. The bool ReadCommand sends a command and retries up to two times if the reply is
 * empty, then strips the echoed command and parses what remains. Its fault and no-echo retries are
 * nested recursive calls limited by a static counter shared by every JalreNo instance. The typed
 * ReadCommand, WriteCommand and *AndIgnoreHandling overloads put dry-run and simulation checks and
 * exception swallowing on top of this path. getInstrumentError polls "IE", caches the result in
 * the _last* fields and fires a state-change event only when the error bits change, and the
 * SafeTo* properties mask that error code against configuration flags.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using BitFactory.Logging;
using LoggerExtension;
using SerialCommHandler;
using TaskSchedulerUtil;
using StringMethods;
using ScriptEngine;
using Telerik.WinControls.UI;

namespace TalvoTor
{
    public sealed partial class JalreNo : InstrumentControl
    {
        /// <summary>
        /// Upper bound on nested retries of ReadCommand after a command fault or a reply with no
        /// echo; the messages report attempts as this value minus the current counter.
        /// </summary>
        private const int maxRecursiveReadCmdCount = 2;
        /// <summary>
        /// Static countdown of the nested retries still allowed. Each retry decrements it before
        /// recursing and increments it after the retry returns, so it is back at 2 once the
        /// outermost call finishes. At 0 the next fault throws instead of retrying. Because it is
        /// static, all instances and threads share one budget.
        /// </summary>
        private static int recursiveReadCmdCount = maxRecursiveReadCmdCount;

        /// <summary>
        /// Number of ForceCommunicationErrors calls before the forced error bit is first applied.
        /// After each reset it restarts at 50, not 25.
        /// </summary>
        private static int _forcedErrorCountdown = 25;
        /// <summary>
        /// Error bits that ForceCommunicationErrors ORs into the reported error number once the
        /// countdown reaches zero. It is 0 until the first reset switches it to RfError.
        /// </summary>
        private static uint _forcedError = 0;

        /// <summary>
        /// Write boolean value to instrument.
        /// If writeValue is true send string formed by concatenating the command with the value
        /// If writeValue is false the just send the command.
        /// </summary>
        /// <param name="cmd">Command string </param>
        /// <param name="value">Boolean value to write/read</param>
        /// <param name="stripCmd">retry the command if the reply does not contain the command</param>
        /// <param name="writeValue">write the value to the instrument if true</param>
        protected bool ReadCommand(string cmd,
                            ref bool value,
                            bool stripCmd,
                            bool writeValue)
        {
            // Stays null if sending throws a non-IO exception. The parse below then fails on null
            // and yields false.
            string res = null;
            string fullCmd = cmd;

            // No I/O happens in dry-run or simulation modes, so the caller's value comes back
            // unchanged.
            if (InstrumentMode == InstrumentModeOption.InstrumentModeDryRun ||
                InstrumentMode == InstrumentModeOption.InstrumentModeSimulation ||
                _simulateInstrument)
                return value;

            // Boxed copy of the value, used for its runtime type code when formatting the command
            // and converting the reply.
            object vobj = value;
            try
            {
                if (writeValue)
                {
                    // A bool is appended as a single digit with no separator. For example, cmd
                    // "PO" with value true sends "PO1".
                    if (Type.GetTypeCode(vobj.GetType()) == TypeCode.Boolean)
                    {
                        string txt;
                        if (value)
                            txt = "1";
                        else
                            txt = "0";
                        fullCmd = fullCmd + txt;
                    }
                    else
                    {
                        fullCmd = fullCmd + " " + Convert.ToString(value);
                    }

                }
            }
            catch (Exception outer)
            {
                Logger.LogError("Exception in ReadCommand: " + outer.Message + " writing a command");
            }
            // Sends up to maxAttempts times, repeating only while the reply is empty. A non-empty
            // reply ends the loop even if it is a fault or has no echo.
            try
            {
                string reply = "";
                const int maxAttempts = 2;
                int numAttempts = 0;
                do
                {
                    numAttempts++;
                    // The WrapStar protocol sends the command as given, while the other protocol
                    // appends "\n\r" and may need the receive buffer drained.
                    if (_rtProtocol == eProtocol.WrapStarControllerCommands)
                    {
                        reply = SendCommand(fullCmd);
                    }
                    else
                    {
                        reply = SendCommand(fullCmd + "\n\r");
                        // An empty reply may still have data arriving, so after a 10 ms pause each
                        // line in the receive buffer is appended, with another 10 ms between
                        // reads, until the buffer is empty.
                        if (reply.Length == 0 || String.IsNullOrEmpty(reply))
                        {
                            Thread.Sleep(10);
                            while (_instrumentComm.NumcharsInRxBuffer() > 0)
                            {
                                Thread.Sleep(10);
                                reply = reply + _instrumentComm.ReadLine();
                            }
                        }
                    }
                }
                while (reply.Length == 0 && numAttempts < maxAttempts);
                // A reply shorter than the command cannot hold its echo. The code pauses 20 ms
                // here but does not read again, so the reply is still used as received.
                if (reply.Length < cmd.Length)
                {
                    Thread.Sleep(20);
                }
                // If the reply has no echo and stripCmd is false, the whole raw reply is what gets
                // parsed below.
                res = reply;
                // Everything up to and including each occurrence of the command text is removed.
                // For example, cmd "IE" with reply "IEIE12" becomes "IE12" and then "12".
                if (reply.Contains(cmd))
                {
                    res = reply.Remove(0, reply.IndexOf(cmd) + cmd.Length);
                    // Data sent from the instrument comes back with an echo back of the command sent, followed by the response
                    while (res.Contains(cmd))
                    {
                        res = res.Remove(0, res.IndexOf(cmd) + cmd.Length);
                    }
                    // TrimStart with an empty char array removes leading white space, so a space
                    // after the echo does not stop the number from parsing.
                    char[] cga = new char[0];
                    res = res.TrimStart(cga);
                }
                else if (reply.Contains("CF"))
                {
                    // The fault code is the reply's third character taken as a byte. A reply of
                    // two characters or fewer has no code, so '?' is reported instead.
                    byte cf = 0;
                    if (reply.Length > 2)
                    {
                        cf = (byte)reply.ToCharArray()[2];
                    }
                    else
                        cf = 0x3f; // '?'

                    Logger.LogError("ReadCommand: Command Fault " + cf);

                    // While the retry budget lasts, the command is sent again in a nested call,
                    // and that call's result replaces value. The counter is restored afterwards so
                    // that later calls get the full budget.
                    if (recursiveReadCmdCount > 0)
                    {
                        // The watch dog leaves the instrument in an error state that cannot be cleared
                        // until a reset is performed.
                        if (cf == 0x80)
                        {
                            Logger.LogInfo("ReadCommand: Clearing watchdog error.");
                            ClearError();
                        }
                        --recursiveReadCmdCount;
                        Logger.LogInfo("ReadCommand: Retrying after command fault. Attempt: " + (maxRecursiveReadCmdCount - recursiveReadCmdCount));
                        value = ReadCommand(cmd, ref value, stripCmd, writeValue);
                        ++recursiveReadCmdCount;
                    }
                    else if (recursiveReadCmdCount == 0)
                    {
                        // Once the budget is used up, a fault becomes an IOException. The
                        // IOException catch below passes it to the caller.
                        throw (new System.IO.IOException("ReadCommand: Failed to send " + cmd + " command due to command fault. Fault number: " + cf));
                    }
                    // The fault path returns here, so a faulted reply is never parsed as data.
                    return value;
                }
                else if (stripCmd)
                {
                    Logger.LogError("Error " + reply + " Sending " + cmd + " to Instrument. Thread " + Thread.CurrentThread.Name);
                    if (recursiveReadCmdCount > 0)
                    {
                        --recursiveReadCmdCount;
                        value = ReadCommand(cmd, ref value, stripCmd, writeValue);
                        // This message is logged only at the last allowed nesting depth, after the
                        // deepest retry has returned a value.
                        if (recursiveReadCmdCount < 1)
                        {
                            Logger.LogInfo("ReadCommand: Successfully read reply to " + cmd + " after " + (maxRecursiveReadCmdCount - recursiveReadCmdCount) + " tries");
                        }
                        ++recursiveReadCmdCount;
                    }
                    else
                    {
                        throw new System.IO.IOException("ReadCommand: Exceeded " + maxRecursiveReadCmdCount + " tries to read reply to command " + cmd);
                    }
                    return value;
                }
            }
            catch (System.IO.IOException)
            {
                throw; // relay this to the caller
            }
            catch (Exception outer)
            {
                Logger.LogError("Exception " + outer.Message + " in ReadCommand(" + cmd + ")");
            }
            bool tobj = value;
            try
            {
                Type tt = vobj.GetType();
                // A reply of "-1" is mapped to "4095" before parsing, so for a bool it reads as
                // true.
                if (res == "-1")
                {
                    res = Convert.ToString(4095);
                }
                if (Type.GetTypeCode(vobj.GetType()) == TypeCode.Boolean)
                {
                    int i;
                    // The text is tried as an int first and then as a double truncated toward
                    // zero, falling back to 0. For example, "2.7" gives 2 (true), "0.4" gives 0
                    // (false), and unparsable text gives false with a warning.
                    if (!int.TryParse(res, out i))
                    {
                        double dd;
                        if (double.TryParse(res, out dd))
                        {
                            i = (int)dd;
                        }
                        else
                        {
                            Logger.LogWarning("ReadCommand: Could not parse an int or double from reply value. Defaulting to '0'");
                            i = 0;
                        }
                    }
                    bool b;
                    if (i != 0) b = true; else b = false;
                    tobj = (bool)Convert.ChangeType(b, tt);
                }
                else
                    tobj = (bool)Convert.ChangeType(res, tt);
            }
            catch (Exception outer)
            {
                // If conversion fails, the value the caller passed in is returned rather than a
                // partial result.
                Logger.LogError("Error " + outer.Message + " converting " + res + " to Type " + vobj.GetType());
                return value;
            }
            return tobj;
        }


        /// <summary>
        /// This method Does not log
        /// </summary>
        protected double ReadCommand(string cmd,
                            ref double value)
        {
            // Only dry-run and _simulateInstrument skip the read here; InstrumentModeSimulation is
            // not checked in this wrapper. The four-argument overload is called with stripCmd
            // true, so a reply without the echo is retried, and with writeValue false, so the
            // command goes out bare.
            if (InstrumentMode == InstrumentModeOption.InstrumentModeDryRun || _simulateInstrument)
            {
                return value;
            }
            return ReadCommand(cmd, ref value, true, false);
        }

        /// <summary>
        /// Same bare read as the double overload, for an unsigned result. getInstrumentError uses
        /// it to poll "IE".
        /// </summary>
        protected uint ReadCommand(string cmd,
                            ref uint value)
        {
            if (InstrumentMode == InstrumentModeOption.InstrumentModeDryRun || _simulateInstrument)
            {
                return value;
            }
            return ReadCommand(cmd, ref value, true, false);
        }

        /// <summary>
        /// Same bare read for a string result. getInstrumentError uses it to fetch the "GS" text.
        /// </summary>
        protected string ReadCommand(string cmd,
                            ref string value)
        {
            if (InstrumentMode == InstrumentModeOption.InstrumentModeDryRun || _simulateInstrument)
            {
                return value;
            }
            return ReadCommand(cmd, ref value, true, false);
        }

        /// <summary>
        /// Reaches the bool overload above, which also returns value unchanged in
        /// InstrumentModeSimulation.
        /// </summary>
        protected bool ReadCommand(string cmd,
                            ref bool value)
        {
            if (InstrumentMode == InstrumentModeOption.InstrumentModeDryRun || _simulateInstrument)
            {
                return value;
            }
            return ReadCommand(cmd, ref value, true, false);
        }

        /// <summary>
        /// Wrap each read in an exception handler.
        /// </summary>
        protected uint ReadCmdAndIgnoreHandling(string cmd,
                            ref uint value)
        {
            // Every exception is caught, including the IOException thrown when retries are
            // exhausted. The caller then gets value as it stands in the ref argument, so a failed
            // read looks like no change.
            try
            {
                return ReadCommand(cmd, ref value);
            }
            catch (Exception outer)
            {
                Logger.LogError("Exception " + outer.Message + " in ReadCmdAndIgnoreHandling reading " + cmd + " command");
            }
            return value;
        }

        /// <summary>
        /// Same catch-and-log fallback for string reads. On failure the caller's string comes back.
        /// </summary>
        protected string ReadCmdAndIgnoreHandling(string cmd,
                            ref string value)
        {
            try
            {
                return ReadCommand(cmd, ref value);
            }
            catch (Exception outer)
            {
                Logger.LogError("Exception " + outer.Message + " in ReadCmdAndIgnoreHandling reading " + cmd + " command");
            }
            return value;
        }

        /// <summary>
        /// Same catch-and-log fallback for double reads.
        /// </summary>
        protected double ReadCmdAndIgnoreHandling(string cmd,
                            ref double value)
        {
            try
            {
                return ReadCommand(cmd, ref value);
            }
            catch (Exception outer)
            {
                Logger.LogError("Exception " + outer.Message + " in ReadCmdAndIgnoreHandling reading " + cmd + " command");
            }
            return value;
        }

        /// <summary>
        /// Same catch-and-log fallback for bool reads.
        /// </summary>
        protected bool ReadCmdAndIgnoreHandling(string cmd,
                            ref bool value)
        {
            try
            {
                return ReadCommand(cmd, ref value);
            }
            catch (Exception outer)
            {
                Logger.LogError("Exception " + outer.Message + " in ReadCmdAndIgnoreHandling reading " + cmd + " command");
            }
            return value;
        }


        /// <summary>
        /// Writes send the command followed by the value, and they are skipped in dry-run,
        /// simulation mode or _simulateInstrument, where value is returned as the assumed result.
        /// Otherwise the parsed reply is returned.
        /// </summary>
        protected double WriteCommand(string cmd,
                            double value)
        {
            if (InstrumentMode == InstrumentModeOption.InstrumentModeDryRun ||
                    InstrumentMode == InstrumentModeOption.InstrumentModeSimulation ||
                    _simulateInstrument)
            {
                return value;
            }
            return ReadCommand(cmd, ref value, true, true);
        }

        /// <summary>
        /// String form of the write. It has the same mode checks and delegates with stripCmd and
        /// writeValue both true.
        /// </summary>
        protected string WriteCommand(string cmd,
                            string value)
        {
            if (InstrumentMode == InstrumentModeOption.InstrumentModeDryRun ||
                    InstrumentMode == InstrumentModeOption.InstrumentModeSimulation ||
                    _simulateInstrument)
            {
                return value;
            }
            return ReadCommand(cmd, ref value, true, true);
        }

        /// <summary>
        /// Bool form of the write. The value is appended as "1" or "0" by the bool ReadCommand.
        /// </summary>
        protected bool WriteCommand(string cmd,
                            bool value)
        {
            if (InstrumentMode == InstrumentModeOption.InstrumentModeDryRun ||
                    InstrumentMode == InstrumentModeOption.InstrumentModeSimulation ||
                    _simulateInstrument)
            {
                return value;
            }
            return ReadCommand(cmd, ref value, true, true);
        }

        protected string WriteCmdAndIgnoreHandling(string cmd,
                            string value)
        {
            // Any exception from the write is logged and the requested value is returned as though
            // it had been accepted.
            try
            {
                return WriteCommand(cmd, value);
            }
            catch (Exception outer)
            {
                Logger.LogError("Exception " + outer.Message + " in ReadCmdAndIgnoreHandling reading " + cmd + " command");
            }
            return value;
        }

        /// <summary>
        /// Same catch-and-log fallback for double writes.
        /// </summary>
        protected double WriteCmdAndIgnoreHandling(string cmd,
                            double value)
        {
            try
            {
                return WriteCommand(cmd, value);
            }
            catch (Exception outer)
            {
                Logger.LogError("Exception " + outer.Message + " in ReadCmdAndIgnoreHandling reading " + cmd + " command");
            }
            return value;
        }

        /// <summary>
        /// Same catch-and-log fallback for bool writes.
        /// </summary>
        protected bool WriteCmdAndIgnoreHandling(string cmd,
                            bool value)
        {
            try
            {
                return WriteCommand(cmd, value);
            }
            catch (Exception outer)
            {
                Logger.LogError("Exception " + outer.Message + " in ReadCmdAndIgnoreHandling reading " + cmd + " command");
            }
            return value;
        }


        protected override sealed string WriteInstrumentModel(string newModel)
        {
            //   in this instance WriteCommand returns the string written to the instrument
            string reply = WriteCmdAndIgnoreHandling("SU", newModel);
            // Because the write goes through the ignore-handling wrapper, a failed "SU" write
            // yields newModel itself rather than an exception.
            return reply;
        }

        /// <summary>
        /// Injects a simulated error into an error number on a countdown. The first 25 calls
        /// decrement the static countdown, and at zero the call ORs in _forcedError, which is still
        /// 0. That same call resets the countdown to 50, switches _forcedError to RfError and picks
        /// an RF board error. After 50 more calls, RfError is ORed in on every call until
        /// _clearSimErrorCount is set. That clears the bit and restarts the 50-call countdown,
        /// keeping the same RF board error.
        /// </summary>
        protected uint ForceCommunicationErrors(uint currentInstrumentErrorNumber)
        {
            if (_forcedErrorCountdown > 0)
                --_forcedErrorCountdown;
            if (_forcedErrorCountdown == 0)
                currentInstrumentErrorNumber |= _forcedError;
            if (_clearSimErrorCount || (_forcedError == 0 && _forcedErrorCountdown == 0))
            {
                _clearSimErrorCount = false;
                _forcedErrorCountdown = 50;
                // Runs after the OR above, so on a reset call the forced bits are taken out of the
                // value returned.
                currentInstrumentErrorNumber &= ~_forcedError;
                if (_forcedError != (uint)InstrumentErrorNumber.RfError)
                {
                    _forcedError = (uint)InstrumentErrorNumber.RfError;
                    //Choose an RF board error to produce 
                    int choice;
                    Random rand = new Random();
                    // Random.Next has an exclusive upper bound, so choice is 1, 2 or 3 and one of
                    // the three cases always applies.
                    choice = rand.Next(1, 4);
                    switch (choice)
                    {
                        case 1:
                            _rfBoardError = 0x2;
                            break;
                        case 2:
                            _rfBoardError = 0x2000;
                            break;
                        case 3:
                            _rfBoardError = 0x4000;
                            break;
                    }
                }
                else
                {
                    _forcedError = (uint)InstrumentErrorNumber.RfError;
                }
            }
            return currentInstrumentErrorNumber;
        }

        protected sealed override genericStepError getInstrumentError()
        {
            string WarningMessage = "";
            uint newInstrumentError = 0;
            uint MotionError = 0;
            try
            {

                Logger.LogDebug("Enter getInstrumentError");
                // A latch left over from an earlier poll is released through ClearLatchedInputs
                // before the instrument is read again.
                if (_latchedInstrumentError != 0)
                {
                    Logger.LogInfo("A prior latched controller board error was received.");
                    Logger.LogInfo("Clear the latch");
                    ClearLatchedInputs();
                }
                // Under simulation only the DegasOff bit is set, from _degasPumpOn, and the
                // instrument is not read.
                if (SimulateInstrument)
                {
                    if (_degasPumpOn)
                        newInstrumentError &= ~(uint)InstrumentErrorNumber.DegasOff;
                    else
                        newInstrumentError |= (uint)InstrumentErrorNumber.DegasOff;
                }
                else
                {
                    if (InstrumentMode == InstrumentModeOption.InstrumentModeDryRun)
                    {
                        // Dry-run returns the cached error without updating any state or firing an
                        // event.
                        return _lastInstrumentError;
                    }
                    // The previous error number is the fallback value, so a failed "IE" read
                    // returns the old number and then hits the unchanged path below.
                    newInstrumentError = ReadCmdAndIgnoreHandling("IE", ref _lastInstrumentErrorNumber);

                    MotionError = GetMotionErrorNumber();
                    if (MotionError != 0)
                    {
                        newInstrumentError |= (uint)InstrumentErrorNumber.MotionError;
                    }
                    // The side-door bit is set only when the instrument has both motion and a
                    // shuttle and the door is open. In every other case it is cleared, even if the
                    // firmware reported it.
                    if (_caps.HasMotion && _caps.HasShuttle && SideDoorOpened)
                    {
                        newInstrumentError |= (uint)InstrumentErrorNumber.SideDoorError;
                    }
                    else
                    {
                        newInstrumentError &= ~(uint)InstrumentErrorNumber.SideDoorError;
                    }
                    // Records the firmware and motion view before the simulated run-time override
                    // and FixInstrumentErrorNumber adjust it.
                    _firmwareErrorNumber = newInstrumentError;

                }

                if (_simulateRunTimeData)
                {
                    // Simulated run-time data replaces the whole error number, including the
                    // motion and side-door bits.
                    newInstrumentError = ReadRunTimeError();
                }
                // latched inputs are cleared when the condition is no longer present
                if (_latchedInstrumentError != 0 && (newInstrumentError & _latchedInstrumentError) == 0)
                    _latchedInstrumentError = 0;
                // fix the instrument errors
                newInstrumentError = FixInstrumentErrorNumber(newInstrumentError);
            }
            catch (Exception outer)
            {

                // A failure anywhere above becomes a CommError result with the number set to
                // 0x8000. It returns before the change check, so no state-change event fires for
                // it.
                string msg = "Exception " + outer.Message + "\r\n" + (outer.InnerException != null ? outer.InnerException.Message : "") + "\r\nRequesting Instrument Error Code";
                Logger.LogError(msg);
                _lastInstrumentError = new genericStepError(InstrumentErrorClass.CommError, msg);
                _lastInstrumentErrorNumber = 0x8000;
                _lastInstrumentErrorEnum = (InstrumentErrorNumber)_lastInstrumentErrorNumber;
                return _lastInstrumentError;
            }

            // return final list
            // =============================
            if ((newInstrumentError == _lastInstrumentErrorNumber) && (MotionError == _lastMotionErrorNumber))
            {
                Logger.LogDebug("Exit getInstrumentError");
                return _lastInstrumentError;
            }
            // The previous number is saved before being overwritten, so the old and new sets stay
            // available in the _prev* and _last* fields.
            _prevInstrumentErrorNumber = _lastInstrumentErrorNumber;
            _prevInstrumentErrorEnum = (InstrumentErrorNumber)_prevInstrumentErrorNumber;
            _lastInstrumentErrorNumber = (uint)newInstrumentError;
            _lastInstrumentErrorEnum = (InstrumentErrorNumber)_lastInstrumentErrorNumber;
            // With no error bits set, WarningMessage stays empty and only the empty result below
            // is built.
            if (_lastInstrumentErrorNumber != 0)
            {
                // DegasOff warns only when degassing is required and the pump state is not being
                // ignored. It also forces the cached pump flag off to match the instrument.
                if (Capabilities.RequiresDegas && !_ignoreDegasPumpState && ((_lastInstrumentErrorEnum & InstrumentErrorNumber.DegasOff) == InstrumentErrorNumber.DegasOff))
                {
                    WarningMessage += InstrumentErrorClass.DegasIsOff.Message + "\r\n";
                    if (_degasPumpOn)
                        _degasPumpOn = false;
                }
                // Water-tank, low-water, stop-switch and temperature faults are added to the
                // latch, so the next poll starts by clearing that latch through
                // ClearLatchedInputs.
                if ((_lastInstrumentErrorEnum & InstrumentErrorNumber.WaterTank1Fault) == InstrumentErrorNumber.WaterTank1Fault)
                {
                    WarningMessage += InstrumentErrorClass.WaterTank1Fault.Message + "\r\n";
                    _latchedInstrumentError |= (uint)InstrumentErrorNumber.WaterTank1Fault;
                    Logger.LogWarning("Water Tank 1 Fault detected");
                }
                if ((_lastInstrumentErrorEnum & InstrumentErrorNumber.WaterTank2Fault) == InstrumentErrorNumber.WaterTank2Fault)
                {
                    WarningMessage += InstrumentErrorClass.WaterTank2Fault.Message + "\r\n";
                    _latchedInstrumentError |= (uint)InstrumentErrorNumber.WaterTank2Fault;
                    Logger.LogWarning("Water Tank 2 Fault detected");
                }
                if ((_lastInstrumentErrorEnum & InstrumentErrorNumber.InterlockFault) == InstrumentErrorNumber.InterlockFault)
                {
                    WarningMessage += InstrumentErrorClass.InterlockFault.Message + "\r\n";
                }
                if ((_lastInstrumentErrorEnum & InstrumentErrorNumber.Door1Fault) == InstrumentErrorNumber.Door1Fault)
                {
                    WarningMessage += InstrumentErrorClass.DoorOpenFault.Message + "\r\n";
                }
                if ((_lastInstrumentErrorEnum & InstrumentErrorNumber.BelowMinWaterLevel) == InstrumentErrorNumber.BelowMinWaterLevel)
                {
                    WarningMessage += InstrumentErrorClass.LowWaterLevel.Message + "\r\n";
                    _latchedInstrumentError |= (uint)InstrumentErrorNumber.BelowMinWaterLevel;
                    Logger.LogWarning("Low Water Level detected");
                }
                if ((_lastInstrumentErrorEnum & InstrumentErrorNumber.StopSwitch) == InstrumentErrorNumber.StopSwitch)
                {
                    // The stop switch marks the step as paused and calls Pause only when no method
                    // is running. Its warning text is added only for instruments with motion.
                    TreatmentStep.UserAction = "Paused";
                    if (!MethodRunning)
                        Pause();
                    Logger.LogWarning("Stop Button Was Pressed");
                    _latchedInstrumentError |= (uint)InstrumentErrorNumber.StopSwitch;
                    if (Capabilities.HasMotion)
                        WarningMessage += InstrumentErrorClass.StopSwitchPressed.Message + "\r\n";
                }
                if ((_lastInstrumentErrorEnum & InstrumentErrorNumber.WaterNotDegassed) == InstrumentErrorNumber.WaterNotDegassed)
                {
                    Logger.LogWarning("The Water is not Degassed");
                    if (Capabilities.RequiresDegas)
                        WarningMessage += InstrumentErrorClass.WaterNotDegassed.Message + "\r\n";
                }
                if ((_lastInstrumentErrorEnum & InstrumentErrorNumber.CommError) == InstrumentErrorNumber.CommError)
                {
                    Logger.LogWarning("Communications Error");
                    WarningMessage += InstrumentErrorClass.CommError.Message + "\r\n";

                }
                // Low temperature is reported and latched only when temperature control is
                // required or a minimum check is on. Otherwise the bit is left out silently.
                if ((_lastInstrumentErrorEnum & InstrumentErrorNumber.MinTempNotReached) == InstrumentErrorNumber.MinTempNotReached)
                {
                    if (Capabilities.RequiresTemperatureControl || _checkMinTemperature)
                    {
                        Logger.LogWarning("Temperature is too low");
                        WarningMessage += InstrumentErrorClass.WaterTempTooLow.Message + "\r\n";
                        _latchedInstrumentError |= (uint)InstrumentErrorNumber.MinTempNotReached;
                    }
                }
                if ((_lastInstrumentErrorEnum & InstrumentErrorNumber.MaxTempExceeded) == InstrumentErrorNumber.MaxTempExceeded)
                {
                    Logger.LogWarning("Temperature is too high");
                    WarningMessage += InstrumentErrorClass.WaterTempTooHigh.Message + "\r\n";
                    _latchedInstrumentError |= (uint)InstrumentErrorNumber.MaxTempExceeded;
                }
                if ((_lastInstrumentErrorEnum & InstrumentErrorNumber.TempNotRegulated) == InstrumentErrorNumber.TempNotRegulated)
                {
                    Logger.LogWarning("Temperature is not regulated");
                    WarningMessage += InstrumentErrorClass.TempUnregulated.Message + "\r\n";
                    _latchedInstrumentError |= (uint)InstrumentErrorNumber.TempNotRegulated;
                }
                if ((_lastInstrumentErrorEnum & InstrumentErrorNumber.TempControllerFault) == InstrumentErrorNumber.TempControllerFault)
                {
                    Logger.LogWarning("Temperature Controller Fault");
                    WarningMessage += InstrumentErrorClass.TempControlFault.Message + "\r\n";
                    _latchedInstrumentError |= (uint)InstrumentErrorNumber.TempControllerFault;
                }
                if ((_lastInstrumentErrorEnum & InstrumentErrorNumber.RfError) == InstrumentErrorNumber.RfError)
                {
                    WarningMessage += InstrumentErrorClass.RfError.Message + "\r\n";
                    uint RfError = (uint)RfBoardErrorNumber;
                    // A reflected-power trip or reflected-object door-open RF condition replaces,
                    // with =, all warnings gathered so far with a fixed explanation block. The RF
                    // number and the "GS" status string are then appended.
                    if ((RfError & (uint)TalvoTor.RfBoardErrorNumber.ReflectedPowerTrip) > 0 || (RfError & (uint)TalvoTor.RfBoardErrorNumber.ReflectObjDoorOpen) > 0)
                    {
                        WarningMessage = "Reflected Acoustic Power Exceeds Limits\r\n";
                        WarningMessage += "InstrumentMethod Stopped to Protect Instrument\r\n";
                        WarningMessage += "Suggested InstrumentMethod Changes:\r\n";
                        WarningMessage += "     -Completely fill sample vessel\r\n";
                        WarningMessage += "     -Reduce Peak Incident Power and/or cycles per burst\r\n\r\n";
                    }
                    string errStr = "";
                    // The empty string is the fallback value, so a failed "GS" read leaves errStr
                    // empty rather than throwing.
                    errStr = ReadCmdAndIgnoreHandling("GS", ref errStr);
                    WarningMessage += RfError + ": " + errStr + "\r\n";
                    Logger.LogError("Error String is " + WarningMessage);
                    _latchedInstrumentError |= (uint)InstrumentErrorNumber.RfError;
                }
                else
                {
                    // The RfError latch is released as soon as the RF bit is absent, without
                    // waiting for the start-of-poll release.
                    if ((_latchedInstrumentError & (uint)InstrumentErrorNumber.RfError) == (uint)InstrumentErrorNumber.RfError)
                        _latchedInstrumentError &= ~(uint)InstrumentErrorNumber.RfError;
                }

                if ((_lastInstrumentErrorEnum & InstrumentErrorNumber.MotorsDisabled) == InstrumentErrorNumber.MotorsDisabled)
                {
                    if (Capabilities.HasMotion)
                        WarningMessage += InstrumentErrorClass.MotorsDisabled.Message + "\r\n";
                }
                // The side-door warning needs all three of SideDoorError, motion capability and
                // WaterTank2Fault.
                if ((_lastInstrumentErrorEnum & InstrumentErrorNumber.SideDoorError) == InstrumentErrorNumber.SideDoorError &&
                            Capabilities.HasMotion && ((_lastInstrumentErrorEnum & InstrumentErrorNumber.WaterTank2Fault) == InstrumentErrorNumber.WaterTank2Fault))
                    WarningMessage += InstrumentErrorClass.SideDoorError.Message + "\r\n";


                // A motion warning is added only when the motion error is nonzero and differs from
                // the last poll, so an unchanged motion fault does not warn again alongside other
                // changes.
                if ((MotionError != _lastMotionErrorNumber) && MotionError != 0)
                {
                    WarningMessage += InstrumentErrorClass.MotionError.Message + "\r\n";
                }
                Logger.LogWarning(WarningMessage);
            }
            // The new result and the motion number are cached so that the next poll's change check
            // compares against them.
            genericStepError lastInstrumentError = new genericStepError("JalreNo", _lastInstrumentErrorNumber, WarningMessage);
            _lastInstrumentError = lastInstrumentError;
            _lastMotionErrorNumber = MotionError;

            // The state-change event is raised only while instrument control is active and events
            // are enabled, and only for a changed error set.
            if (_instrumentControlActive && _sendInstrumentStateChange)
                FireInstrumentStateChangeEvent(_lastInstrumentError, true);
            Logger.LogDebug("Exit getInstrumentError");
            return _lastInstrumentError;
        }


        public sealed override bool IsSafeToEnableRun(InstrumentErrorNumber errorNum)
        {
            // Dry-run never allows enabling a run.
            if (InstrumentMode == InstrumentModeOption.InstrumentModeDryRun)
                return false;

            // Bits for conditions the configuration does not enforce are masked out first.
            // Clearing _checkDegasTimer here also changes how IsSafeToRun treats WaterNotDegassed
            // afterwards.
            if (!_requireDegasPumpOnToRun || !Capabilities.RequiresDegas)
            {
                errorNum = errorNum & ~InstrumentErrorNumber.DegasOff;
                _checkDegasTimer = false;
            }
            if (!_requireWaterLevelToRun)
                errorNum = errorNum & ~InstrumentErrorNumber.BelowMinWaterLevel;
            if ((errorNum & InstrumentErrorNumber.MaxTempExceeded) == InstrumentErrorNumber.MaxTempExceeded)
            {
                // When temperature control is required, the min and max temperature bits are
                // always ignored here, whatever the check flags say.
                if (!_checkMaxTemperature || Capabilities.RequiresTemperatureControl)
                {
                    errorNum = errorNum & ~InstrumentErrorNumber.MaxTempExceeded;
                }
            }
            if ((errorNum & InstrumentErrorNumber.MinTempNotReached) == InstrumentErrorNumber.MinTempNotReached)
            {
                if (!_checkMinTemperature || Capabilities.RequiresTemperatureControl)
                {
                    errorNum = errorNum & ~InstrumentErrorNumber.MinTempNotReached;
                }
            }
            // TempNotRegulated is ignored only when both the min and max checks are off.
            if ((errorNum & InstrumentErrorNumber.TempNotRegulated) == InstrumentErrorNumber.TempNotRegulated)
            {
                if (!_checkMinTemperature && !_checkMaxTemperature)
                {
                    errorNum = errorNum & ~InstrumentErrorNumber.TempNotRegulated;
                }
            }
            // The result is true only if every remaining bit lies within the mask chosen for the
            // temperature-control capability, and false as soon as any bit outside it is left.
            if (Capabilities.RequiresTemperatureControl)
            {
                return ((errorNum & ~InstrumentErrorNumber.Run_Not_Allowed_If_Temp_Control) == 0);
            }
            else
            {
                return ((errorNum & ~InstrumentErrorNumber.Safe_To_Run_Missing_Temp_Control) == 0);
            }
        }

        public sealed override bool IsSafeToRun(InstrumentErrorNumber errorNum)
        {
            // Dry-run never allows running.
            if (InstrumentMode == InstrumentModeOption.InstrumentModeDryRun)
                return false;
            // this test assumes that all temperatures are checked and none are required.
            if (!_requireDegasPumpOnToRun || !Capabilities.RequiresDegas)
            {
                errorNum = errorNum & ~InstrumentErrorNumber.DegasOff;
                _checkDegasTimer = false;
            }
            if (!_requireWaterLevelToRun)
                errorNum = errorNum & ~InstrumentErrorNumber.BelowMinWaterLevel;
            // WaterNotDegassed is dropped unless the degas timer is being checked.
            // IsSafeToEnableRun, or the degas mask above, may already have turned that check off.
            if ((errorNum & InstrumentErrorNumber.WaterNotDegassed) == InstrumentErrorNumber.WaterNotDegassed)
            {
                if (!_checkDegasTimer)
                {
                    errorNum = errorNum & ~InstrumentErrorNumber.WaterNotDegassed;
                }
            }
            if ((errorNum & InstrumentErrorNumber.MaxTempExceeded) == InstrumentErrorNumber.MaxTempExceeded)
            {
                if (!_checkMaxTemperature)
                {
                    errorNum = errorNum & ~InstrumentErrorNumber.MaxTempExceeded;
                }
            }
            if ((errorNum & InstrumentErrorNumber.MinTempNotReached) == InstrumentErrorNumber.MinTempNotReached)
            {
                if (!_checkMinTemperature)
                {
                    errorNum = errorNum & ~InstrumentErrorNumber.MinTempNotReached;
                }
            }
            // TempNotRegulated is forgiven when a method is loaded and the bath is within its
            // resume limits for each enabled check. For example, with the max check on, a resume
            // value of 40 and a bath at 42, maxLimit is true and the bit stays. With no method
            // loaded, the bit is never dropped.
            if ((errorNum & InstrumentErrorNumber.TempNotRegulated) == InstrumentErrorNumber.TempNotRegulated)
            {
                if (_currentMethod != null)
                {
                    bool maxLimit = _checkMaxTemperature && (_bathTemperature > _currentMethod.MaxTemperatureResumeValue);
                    bool minLimit = _checkMinTemperature && (_bathTemperature < _currentMethod.MinTemperatureResumeValue);
                    bool tempLimits = !maxLimit && !minLimit;
                    if (tempLimits)
                    {
                        errorNum = errorNum & ~InstrumentErrorNumber.TempNotRegulated;
                    }
                }
            }
            // WaterNotDegassed and MotionError are taken out of the allowed mask, so either one
            // still set makes the result false.
            return ((errorNum & ~(InstrumentErrorNumber.Safe_To_Run_Missing_Temp_Control & ~(InstrumentErrorNumber.WaterNotDegassed | InstrumentErrorNumber.MotionError))) == 0);
        }

        public override bool SafeToEnableRun
        {
            get
            {
                InstrumentErrorNumber InstErrorNum;
                // Reads the current error code and applies the enable rules. This can reset
                // _checkDegasTimer as a side effect.
                InstErrorNum = InstrumentErrorCode;
                return IsSafeToEnableRun(InstErrorNum);
            }
        }

        /// <summary>
        /// Checks for the allowablity of method execution.
        /// To set up for a safe start, the pump must be on, and all tempertures must be regulating.
        /// Max and Min temperatures do not need to be checked 
        /// </summary>
        public override bool SafeToRun
        {

            get
            {
                InstrumentErrorNumber InstErrorNum;
                // Reads the current error code and applies the run rules, which are stricter about
                // degassing, motion and unregulated temperature than the enable rules.
                InstErrorNum = InstrumentErrorCode;
                return IsSafeToRun(InstErrorNum);
            }
        }


        public override bool SafeToTurnDegasOn
        {
            get
            {
                bool retVal = true;

                if (InstrumentMode == InstrumentModeOption.InstrumentModeDryRun)
                    return false;

                InstrumentErrorNumber errorNum = InstrumentErrorCode;
                // The listed conditions do not block turning degassing on. Any other bit still set
                // does, and instruments with motion must also be homed.
                errorNum = errorNum & ~(InstrumentErrorNumber.Run_Not_Allowed_If_Temp_Control |
                                        InstrumentErrorNumber.Door1Fault |
                                        InstrumentErrorNumber.WaterTank2Fault |
                                        InstrumentErrorNumber.DegasOff |
                                        InstrumentErrorNumber.RfError |
                                        InstrumentErrorNumber.MinTempNotReached |
                                        InstrumentErrorNumber.MaxTempExceeded);
                retVal = (errorNum == InstrumentErrorNumber.NoError);
                if (HasMotion)
                {
                    retVal = (retVal && IsHomed);
                }

                // The result is cached on every read. Because the getter recomputes it each time,
                // a value given to the setter lasts only until the next read.
                _safeToTurnDegasOn = retVal;

                return retVal;
            }
            set
            {
                _safeToTurnDegasOn = value;
            }
        }


        public override string InstrumentModel
        {
            get
            {
                return _instrumentModel;
            }
            set
            {
                // Changing the model needs factory service rights, unless the instrument is
                // simulated.
                if (!UserHasFactoryServiceRights() && (!SimulateInstrument))
                    return;

                if (string.IsNullOrEmpty(value))
                {
                    return;
                }
                if (_instrumentModel.CompareTo(value) == 0)
                {
                    return;
                }
                // Development rights allow a model name that IsSupported rejects.
                bool inListOfValidModels = IsSupported(value) || UserHasDevelopmentRights();
                // The disconnected, unknown and simulation placeholder names are stored locally
                // without sending anything to the instrument.
                bool invalidName = (string.IsNullOrEmpty(value) || value.CompareTo(_disconnected) == 0 || value.CompareTo(_unknown) == 0 || value.CompareTo(_simulation) == 0);
                if (invalidName)
                {
                    _instrumentModel = value;
                }
                else if (inListOfValidModels)
                {
                    // A valid model is written with "SU", and the stored name comes from the write
                    // result, which is the requested value itself if the write failed. A name that
                    // is neither a placeholder nor allowed is ignored.
                    _instrumentModel = WriteCmdAndIgnoreHandling("SU", value);
                }
            }
        }

        public override string InstrumentSerialNumber
        {
            get
            {
                return _instrumentSerialNumber;
            }
            set
            {
                if (!UserHasFactoryServiceRights())
                    return;
                // Write failures are only logged. The stored serial number is then read back from
                // the instrument rather than copied from value.
                WriteCmdAndIgnoreHandling("SN", value);
                _instrumentSerialNumber = ReadInstrumentSerialNumber();
            }
        }

        public override string ControllerFirmwareRevision
        {
            get
            {
                // Returns the cached firmware revision; this getter does not query the instrument.
                return _controllerFirmwareRevision;
            }
        }
    }
}
