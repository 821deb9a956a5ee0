using System;
using System.Collections.Generic;
using Telerik.WinControls;
using Telerik.WinControls.UI;
using BitFactory.Logging;
using System.Threading;
using Excel = Microsoft.Office.Interop.Excel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using SerialCommHandler;
using System.IO;
using Telerik.WinControls.Primitives;
using System.Linq;

namespace TalvoTor
{
    public sealed partial class JalreNo : InstrumentControl
    {
        // Retry counters shared by all instances, one per reply type
        private static int _iRetries = 2;
        private static int _siRetries = 2;
        private static int _iiRetries = 2;

        // Code that is instrument specific is in these functions here

        protected override string SendBinaryCommand(string cmd, uint replySize)
        {
            string nullStr = "No Reply"; //String that is returned when there is no reply obtained
            string replyString = nullStr;

            if (this.InvokeRequired)
            {
                return nullStr;
            }

            // Local routine logic.
            // This function exists so we can intercept and handle exceptions in the logic.

            try
            {
                uint wordCount = 0;
                uint wordsInWindow = 0;
                uint timeOut;
                String breply;
                System.Char[] cBuffer;
                String ret;
                uint getCnt;
                uint lastCount;
                SerialCommHandler.eProtocol protSetting;
                SerialCommHandler.eProtocol rcvProtSetting;
                int cntdown = 100;
                bool mlock = false;

                if (InstrumentMode == InstrumentModeOption.Simulator || InstrumentMode == InstrumentModeOption.Offline)
                {
                    return (nullStr);
                }
                if (_instrumentComm == null || _instrumentPort == null)
                {
                    return (nullStr);
                }

                do
                {
                    mlock = Monitor.TryEnter(_sendInProgress, 20);
                    if (!mlock)
                    {
                        System.Windows.Forms.Application.DoEvents();
                        cntdown--;
                    }
                } while (!mlock && cntdown != 0);

                if (!mlock)
                {
                    _logger.LogError("SendBinaryCommand: Cannot get Monitor. Give Up! Cmd = " + cmd);
                    return nullStr;
                }

                try
                {
                    if (_instrumentComm == null)
                    {
                        Monitor.Exit(_sendInProgress);
                        return (nullStr);
                    }
                    _instrumentComm.ClearRcvRetryCounter();

                    if (_instrumentComm.NumcharsInRxBuffer() > 0)
                    {
                        _instrumentComm.FlushRxPort();
                    }

                    rcvProtSetting = _instrumentComm.GetProtocol(); // Save current protocol and set it back at the end
                }
                catch (Exception cerr)
                {
                    _logger.LogError("SendBinaryCommand: Unexpected Exception " + cerr.Message);
                    Monitor.Exit(_sendInProgress);
                    return (nullStr);
                }

                if (_useProtocol)
                {
                    // If we are using a protocol, use atomic Send and Rcv
                    try
                    {
                        // Send the command and get the reply in one atomic operation
                        SerialCommHandler.eCommError aret = _instrumentComm.AtomicSendReceiveMessage(ref cmd, ref replyString, replySize);
                        // If this was a B, T change status to an error
                        if (cmd.Contains("BT"))
                            if (aret != eCommError.none)
                                replyString = "ERROR";

                    }
                    catch (Exception werr)
                    {
                        string thrdname;
                        if (System.Threading.Thread.CurrentThread.Name != null)
                            thrdname = System.Threading.Thread.CurrentThread.Name;
                        else
                            thrdname = "unnamed thread";
                        _logger.LogError("SendBinaryCommand: Execption " + werr.Message + " in AtomicSendReceive of " + cmd + " in thread " + thrdname);
                    }

                    Monitor.Exit(_sendInProgress);
                    return (replyString);
                }
                // We are not using the protocol
                // replyString is an out type
                // Use non-atomic send and receive.  The InstrumentComm thread will handle this to 
                // avoid conurrance issues.  Should only be one of those with async io.
                try
                {
                    timeOut = 2000;
                    // Disable and overide the current protocol setting so set if we call this directly and ignore protocol true or false
                    if (_useProtocol == false)
                    {
                        _instrumentComm.FlushRxPort(); // Flush what ever we have
                        _instrumentComm.SetProtocol(_rtProtocol); // Overide the current setting
                    }
                    if (_instrumentComm.SendMessage(cmd, ref wordCount) != eCommError.none)
                    {
                        string thrdname;
                        if (System.Threading.Thread.CurrentThread.Name != null)
                            thrdname = System.Threading.Thread.CurrentThread.Name;
                        else
                            thrdname = "unnamed thread";
                        _logger.LogDebug("        " + "SendBinaryCommand: Error sending command" + " - cmd " + cmd + " - thread " + thrdname);
                        throw new Exception("SendBinaryCommand: Error " + Convert.ToString(_instrumentComm.SendMessageState()) + " Sending Message to Instrument");
                    }
                    while (!_instrumentComm.IsSendMessageDone() && timeOut != 0)
                    {
                        Thread.Sleep(1);
                        System.Windows.Forms.Application.DoEvents();
                        timeOut--;
                    }
                    if (!_instrumentComm.IsSendMessageSent())
                    {
                        throw new Exception("SendBinaryCommand: Error " + Convert.ToString(_instrumentComm.SendMessageState()) + " Sending Message to Instrument");
                    }
                    if (timeOut == 0)
                    {
                        _instrumentComm.SetDtrEnable(false); // Try poking the port - let it error out on the next write
                        Exception err = new Exception("Time Out in SendBinaryCommand " + System.Threading.Thread.CurrentThread.Name);
                        throw err;
                    }
                }
                catch (Exception werr)
                {
                    string thrdname;
                    if (System.Threading.Thread.CurrentThread.Name != null)
                        thrdname = System.Threading.Thread.CurrentThread.Name;
                    else
                        thrdname = "unnamed thread";
                    _logger.LogDebug("        " + "SendBinaryCommand: Exception " + werr.Message + " Sending command." + " - cmd " + cmd + " - thread " + thrdname);
                    Monitor.Exit(_sendInProgress);
                    return (nullStr);
                }

                // Lets see what we can get back - whenever we are using the non-atomic forms we have to wait for a reply
                try
                {
                    if (_useProtocol)
                    {
                        if (replySize > 0)
                        {
                            wordsInWindow = 0;
                            eCommError rret = _instrumentComm.ReceiveMessage(ref replyString, ref wordsInWindow);
                            if (rret != eCommError.none)
                                _logger.LogError("SendBinaryCommand: Error " + Convert.ToString(rret) + " sending command " + cmd);
                        }
                    }
                    else
                    {
                        // Set the protocol setting back to what it was.
                        _instrumentComm.SetProtocol(rcvProtSetting);
                        // Get the protocol setting
                        protSetting = _instrumentComm.GetProtocol();
                        //in the case that the instrument doesn't know what it is the reply size becomes the string "-terminated"
                        if (replySize == _terminatedMessage)
                        {
                            if (protSetting != eProtocol.terminated)
                            {
                                _instrumentComm.SetProtocol(eProtocol.terminated);
                            }
                            // Using a terminator  - get the response (but we don't care what it is)
                            _instrumentComm.ReceiveMessage(ref replyString, ref wordsInWindow);
                            // If we got anything that didn't have a terminator - catch the tail
                            if (!replyString.Contains("\n") && !replyString.Contains("\r"))
                            {
                                string thrdname;
                                if (System.Threading.Thread.CurrentThread.Name != null)
                                    thrdname = System.Threading.Thread.CurrentThread.Name;
                                else
                                    thrdname = "unnamed thread";
                                _logger.LogDebug("        " + "SendBinaryCommand: Did not get terminator " + " - cmd " + cmd + " - thread " + thrdname);
                                // Dump some more
                                while ((getCnt = (uint)_instrumentComm.NumcharsInRxBuffer()) > 0)
                                {
                                    cBuffer = new char[getCnt];
                                    _instrumentComm.Read(cBuffer, 0, (int)getCnt);
                                    breply = new string(cBuffer);
                                    replyString += breply;
                                }
                            }
                        }
                        else // if (replySize != _terminator) - In this case we are using a defined buffer size
                        {
                            if (replySize > 0) // If we don't expect any response then we dont' try and grab it
                            {
                                _instrumentComm.SetProtocol(eProtocol.Simple);
                                _instrumentComm.ReceiveMessage(ref replyString, ref wordsInWindow, replySize);
                                // Hopefully we got our message - if not try and grab any leftovers
                                wordCount = (uint)replyString.Length;

                                {
                                    string thrdname;
                                    if (System.Threading.Thread.CurrentThread.Name != null)
                                        thrdname = System.Threading.Thread.CurrentThread.Name;
                                    else
                                        thrdname = "unnamed thread";
                                    _logger.LogDebug("        " + "SendBinaryCommand: Expected " + replySize + " Characters - Got " + wordCount + " characters " + " - cmd " + cmd + " - thread " + thrdname);
                                }

                                if (wordCount < replySize)
                                {
                                    string thrdname;
                                    if (System.Threading.Thread.CurrentThread.Name != null)
                                        thrdname = System.Threading.Thread.CurrentThread.Name;
                                    else
                                        thrdname = "unnamed thread";
                                    _logger.LogDebug("        " + "SendBinaryCommand: Attempt to read extra characters " + " - cmd " + cmd + " - thread " + thrdname);
                                    // Give it a moment to catch up
                                    Thread.Sleep(50);
                                    // Try and grab anything that didn't get picked up
                                    while (wordCount < replySize)
                                    {

                                        lastCount = (uint)_instrumentComm.NumcharsInRxBuffer();
                                        if (lastCount <= 0)
                                            break;
                                        uint moreCount = replySize - wordCount;
                                        if (lastCount > moreCount)
                                            lastCount = moreCount;
                                        cBuffer = new char[lastCount];
                                        _instrumentComm.Read(cBuffer, 0, (int)lastCount);
                                        ret = new string(cBuffer);
                                        replyString += ret;
                                        wordCount += (uint)ret.Length;
                                    }
                                }
                            }
                        }
                        _instrumentComm.SetProtocol(protSetting); // Return the protocol setting
                    }
                    if (System.Threading.Thread.CurrentThread.Name == null)
                        _logger.LogInfo("SendBinaryCommand: Command " + cmd + " Receive reply " + replyString + "  in Unnamed Thread");
                    else
                        _logger.LogInfo("SendBinaryCommand: Command " + cmd + " Receive reply " + replyString + "  " +
                                                                                System.Threading.Thread.CurrentThread.Name);
                }
                catch (Exception werr)
                {
                    if (werr.Message.Contains("Time Out"))
                        _instrumentComm.SetDtrEnable(false); // Try poking the port - let it error out on the next write
                    string thrdname;
                    if (System.Threading.Thread.CurrentThread.Name != null)
                        thrdname = System.Threading.Thread.CurrentThread.Name;
                    else
                        thrdname = "unnamed thread";
                    _logger.LogDebug("        " + "} SendBinaryCommand: Exception sending command to Instrument! " + werr.Message + " - cmd " + cmd + " - thread " + thrdname);
                }

                Monitor.Exit(_sendInProgress);
                return (replyString); // return the reply we got out - may be null.
            }
            // We had a exception in the code
            catch (Exception err)
            {
                _logger.LogError("Unexpected Exception in SendBinaryCommand " + err.Message);
                Monitor.Exit(_sendInProgress);
                return (replyString);
            }
        }
        // new functions that fully generalizes functions that write or read commands
        protected override object SendCommand(string cmd, object defaultVal)
        {
            if (InstrumentMode == InstrumentModeOption.Offline || InstrumentMode == InstrumentModeOption.Simulator)
                return defaultVal;

            return SendBinaryCommand(cmd, _terminatedMessage);
        }
        // Converts output from the SendBinaryCommand to a string
        protected override string SendCommand(string cmd)
        {
            return SendBinaryCommand(cmd, _terminatedMessage);
        }


        // new functions that read commands of different value types
        // for double type
        protected double ReadCommand(System.String cmd, ref double value, [MarshalAs(UnmanagedType.U1)] bool stripCmd, [MarshalAs(UnmanagedType.U1)] bool writeValue)
        {
            const int iMaxRetries = 2 - 2 + 2;

            string reply;
            string retval = null;
            string valueCmd = cmd;

            if (InstrumentMode == InstrumentModeOption.Offline || InstrumentMode == InstrumentModeOption.Simulator || _simulateInstrument)
                return value;

            object original = value;

            try
            {
                if (writeValue)
                {
                    if (System.Type.GetTypeCode(original.GetType()) == System.TypeCode.Boolean)
                    {
                        string mystring;
                        if (value != 0)
                            mystring = "1";
                        else
                            mystring = "0";
                        valueCmd = valueCmd + mystring;
                    }
                    else
                        valueCmd = valueCmd + " " + Convert.ToString(value);
                }
            }
            catch (Exception excp)
            {
                Logger.LogError("Exception in ReadCommand: " + excp.Message + " writing a command");
            }

            try
            {
                reply = "";

                // sometimes the instrument does not respond to our first command
                // retry just once
                int ncnt = 0;
                do
                {
                    ncnt++;
                    if (_rtProtocol == SerialCommHandler.eProtocol.Protocol)
                        reply = SendCommand(valueCmd);
                    else
                    {
                        reply = SendCommand(valueCmd + "\n\r"); // Send for a carriage return
                        if (reply.Length == 0 || string.IsNullOrEmpty(reply)) // But in case for some reasone it comes up terminated
                        {
                            System.Threading.Thread.Sleep(10);
                            while (_instrumentComm.NumcharsInRxBuffer() > 0)
                            {
                                System.Threading.Thread.Sleep(10);
                                reply += _instrumentComm.ReadLine();
                            }
                        }
                    }
                } while (reply.Length == 0 && ncnt < 2);

                // this replay should be at least as long as the command we sent
                // (since it sould echo it back.)
                // if not, the sleep a little and try to read again to pick up
                // slow respondes.
                if (reply.Length < cmd.Length)
                    System.Threading.Thread.Sleep(20); // Short command - may have not been ready for us - so sleep some and try again

                // if we find the command return the remainder of the string
                retval = reply;
                if (reply.Contains(cmd))
                {
                    retval = reply.Remove(0, (reply.IndexOf(cmd) + cmd.Length));

                    // while we find more copies of the original command
                    // move to the end of it and continue trying
                    while (retval.Contains(cmd))
                        retval = retval.Remove(0, (retval.IndexOf(cmd) + cmd.Length));
                    retval = retval.TrimStart(new char[] { });
                }

                // if we have a command fault, return the error
                else if (reply.Contains("CF"))
                {
                    byte cfNumber;
                    if (reply.Length > 2)
                        cfNumber = (byte)reply.ToCharArray()[2];
                    else
                        cfNumber = (byte)'?';

                    Logger.LogError("ReadCommand: Command Fault " + cfNumber);
                    if (_iRetries > 0)
                    {
                        //The BS command is the clear error command and it releases the watchdog
                        if (cfNumber == 128)
                        {
                            Logger.LogInfo("ReadCommand: Clearing watchdog error.");
                            ClearError();
                        }
                        _iRetries--;
                        Logger.LogInfo("ReadCommand: Retrying after command fault. Attempt: " + (iMaxRetries - _iRetries));
                        value = this.ReadCommand(cmd, ref value, stripCmd, writeValue);
                        _iRetries++;
                    }
                    else if (_iRetries == 0)
                    {
                        throw new System.IO.IOException("ReadCommand: Failed to send " + cmd + " command due to command fault. Fault number: " + cfNumber);
                    }

                    return value;
                }
                else if (stripCmd)
                {
                    // Command not found response - try again
                    Logger.LogError("Error " + reply + " Sending " + cmd + " to Instrument. Thread " + System.Threading.Thread.CurrentThread.Name);

                    if (_iRetries > 0)
                    {
                        _iRetries--; // Yes this is kind of an infinite loop - aborting ends it
                        value = this.ReadCommand(cmd, ref value, stripCmd, writeValue);
                        if (_iRetries < 1)
                            Logger.LogInfo("ReadCommand: Successfully read reply to " + cmd + " after " + (iMaxRetries - _iRetries) + " tries");
                        _iRetries++;
                    }
                    else
                    {
                        throw new System.IO.IOException("ReadCommand: Exceeded " + iMaxRetries + " tries to read reply to command " + cmd);
                    }
                    return value;
                }
            }
            // if our exception was a command fault, don't keep retrying
            catch (System.IO.IOException)
            {
                throw;
            }
            // otherwise hide the exception and return the original value
            catch (Exception excp)
            {
                Logger.LogError("Exception " + excp.Message + " in ReadCommand(" + cmd + ")");
            }


            //convert output
            double valueOut = value;
            try
            {
                Type type = original.GetType();

                //special case of -1 to handle overloads
                if (retval == "-1")
                    retval = Convert.ToString(0xfff);


                if (System.Type.GetTypeCode(original.GetType()) == System.TypeCode.Boolean)
                {
                    int iVal;
                    double dVal;

                    if (!int.TryParse(retval, out iVal))
                    {
                        if (!double.TryParse(retval, out dVal))
                        {
                            Logger.LogWarning("ReadCommand: Could not parse an int or double from reply value. Defaulting to '0'");
                            iVal = 0;
                        }
                        else
                        {
                            iVal = (int)dVal;
                        }
                    }


                    //any non-zero value should be treated as true
                    bool boolVal;
                    if (iVal != 0) boolVal = true;
                    else boolVal = false;

                    valueOut = (double)Convert.ChangeType(boolVal, type);
                }
                else
                {
                    valueOut = (double)Convert.ChangeType(retval, type);
                }
            }
            catch (Exception excp)
            {
                Logger.LogError("Error " + excp.Message + " converting " + retval +" to Type " + original.GetType() );
                return value; //return original value;
            }

            return valueOut;
        }
        // new functions that read commands of different value types
        // for string type
        protected string ReadCommand(System.String cmd, ref System.String value, [MarshalAs(UnmanagedType.U1)] bool stripCmd, [MarshalAs(UnmanagedType.U1)] bool writeValue)
        {
            const int iMaxRetries = 2 - 2 + 2;

            string reply;
            string retval = null;
            string valueCmd = cmd;

            if (InstrumentMode == InstrumentModeOption.Offline || InstrumentMode == InstrumentModeOption.Simulator || _simulateInstrument)
                return value;

            object original = value;

            try
            {
                if (writeValue)
                {
                    if (System.Type.GetTypeCode(original.GetType()) == System.TypeCode.Boolean)
                    {
                        string mystring;
                        if (value != null)
                            mystring = "1";
                        else
                            mystring = "0";
                        valueCmd = valueCmd + mystring;
                    }
                    else
                        valueCmd = valueCmd + " " + Convert.ToString(value);
                }
            }
            catch (Exception excp)
            {
                Logger.LogError("Exception in ReadCommand: " + excp.Message + " writing a command");
            }

            try
            {
                reply = "";

                // sometimes the instrument does not respond to our first command
                // retry just once
                int ncnt = 0;
                do
                {
                    ncnt++;
                    if (_rtProtocol == SerialCommHandler.eProtocol.Protocol)
                        reply = SendCommand(valueCmd);
                    else
                    {
                        reply = SendCommand(valueCmd + "\n\r"); // Send for a carriage return
                        if (reply.Length == 0 || string.IsNullOrEmpty(reply)) // But in case for some reasone it comes up terminated
                        {
                            System.Threading.Thread.Sleep(10);
                            while (_instrumentComm.NumcharsInRxBuffer() > 0)
                            {
                                System.Threading.Thread.Sleep(10);
                                reply += _instrumentComm.ReadLine();
                            }
                        }
                    }
                } while (reply.Length == 0 && ncnt < 2);

                // this replay should be at least as long as the command we sent
                // (since it sould echo it back.)
                // if not, the sleep a little and try to read again to pick up
                // slow respondes.
                if (reply.Length < cmd.Length)
                    System.Threading.Thread.Sleep(20); // Short command - may have not been ready for us - so sleep some and try again

                // if we find the command return the remainder of the string
                retval = reply;
                if (reply.Contains(cmd))
                {
                    retval = reply.Remove(0, (reply.IndexOf(cmd) + cmd.Length));

                    // while we find more copies of the original command
                    // move to the end of it and continue trying
                    while (retval.Contains(cmd))
                        retval = retval.Remove(0, (retval.IndexOf(cmd) + cmd.Length));
                    retval = retval.TrimStart(new char[] { });
                }

                // if we have a command fault, return the error
                else if (reply.Contains("CF"))
                {
                    byte cfNumber;
                    if (reply.Length > 2)
                        cfNumber = (byte)reply.ToCharArray()[2];
                    else
                        cfNumber = (byte)'?';

                    Logger.LogError("ReadCommand: Command Fault " + cfNumber);
                    if (_siRetries > 0)
                    {
                        //The BS command is the clear error command and it releases the watchdog
                        if (cfNumber == 128)
                        {
                            Logger.LogInfo("ReadCommand: Clearing watchdog error.");
                            ClearError();
                        }
                        _siRetries--;
                        Logger.LogInfo("ReadCommand: Retrying after command fault. Attempt: " + (iMaxRetries - _siRetries));
                        value = this.ReadCommand(cmd, ref value, stripCmd, writeValue);
                        _siRetries++;
                    }
                    else if (_siRetries == 0)
                    {
                        throw new System.IO.IOException("ReadCommand: Failed to send " + cmd + " command due to command fault. Fault number: " + cfNumber);
                    }

                    return value;
                }
                else if (stripCmd)
                {
                    // Command not found response - try again
                    Logger.LogError("Error " + reply + " Sending " + cmd + " to Instrument. Thread " + System.Threading.Thread.CurrentThread.Name);

                    if (_siRetries > 0)
                    {
                        _siRetries--; // Yes this is kind of an infinite loop - aborting ends it
                        value = this.ReadCommand(cmd, ref value, stripCmd, writeValue);
                        if (_siRetries < 1)
                            Logger.LogInfo("ReadCommand: Successfully read reply to " + cmd + " after " + (iMaxRetries - _siRetries) + " tries");
                        _siRetries++;
                    }
                    else
                    {
                        throw new System.IO.IOException("ReadCommand: Exceeded " + iMaxRetries + " tries to read reply to command " + cmd);
                    }
                    return value;
                }
            }
            // if our exception was a command fault, don't keep retrying
            catch (System.IO.IOException)
            {
                throw;
            }
            // otherwise hide the exception and return the original value
            catch (Exception excp)
            {
                Logger.LogError("Exception " + excp.Message + " in ReadCommand(" + cmd + ")");
            }


            //convert output
            string valueOut = value;
            try
            {
                Type type = original.GetType();

                //special case of -1 to handle overloads
                if (retval == "-1")
                    retval = Convert.ToString(0xfff);


                if (System.Type.GetTypeCode(original.GetType()) == System.TypeCode.Boolean)
                {
                    int iVal;
                    double dVal;

                    if (!int.TryParse(retval, out iVal))
                    {
                        if (!double.TryParse(retval, out dVal))
                        {
                            Logger.LogWarning("ReadCommand: Could not parse an int or double from reply value. Defaulting to '0'");
                            iVal = 0;
                        }
                        else
                        {
                            iVal = (int)dVal;
                        }
                    }


                    //any non-zero value should be treated as true
                    bool boolVal;
                    if (iVal != 0) boolVal = true;
                    else boolVal = false;

                    valueOut = (string)Convert.ChangeType(boolVal, type);
                }
                else
                {
                    valueOut = (string)Convert.ChangeType(retval, type);
                }
            }
            catch (Exception excp)
            {
                Logger.LogError("Error " + excp.Message + " converting " + retval + " to Type " + original.GetType());
                return value; //return original value;
            }

            return valueOut;
        }
        // new functions that read commands of different value types
        // for unsigned int type
        protected uint ReadCommand(System.String cmd, ref uint value, [MarshalAs(UnmanagedType.U1)] bool stripCmd, [MarshalAs(UnmanagedType.U1)] bool writeValue)
        {
            const int iMaxRetries = 2 - 2 + 2;

            string reply;
            string retval = null;
            string valueCmd = cmd;

            if (InstrumentMode == InstrumentModeOption.Offline || InstrumentMode == InstrumentModeOption.Simulator || _simulateInstrument)
                return value;

            object original = value;

            try
            {
                if (writeValue)
                {
                    if (System.Type.GetTypeCode(original.GetType()) == System.TypeCode.Boolean)
                    {
                        string mystring;
                        if (value != 0)
                            mystring = "1";
                        else
                            mystring = "0";
                        valueCmd = valueCmd + mystring;
                    }
                    else
                        valueCmd = valueCmd + " " + Convert.ToString(value);
                }
            }
            catch (Exception excp)
            {
                Logger.LogError("Exception in ReadCommand: " + excp.Message + " writing a command");
            }

            try
            {
                reply = "";

                // sometimes the instrument does not respond to our first command
                // retry just once
                int ncnt = 0;
                do
                {
                    ncnt++;
                    if (_rtProtocol == SerialCommHandler.eProtocol.Protocol)
                        reply = SendCommand(valueCmd);
                    else
                    {
                        reply = SendCommand(valueCmd + "\n\r"); // Send for a carriage return
                        if (reply.Length == 0 || string.IsNullOrEmpty(reply)) // But in case for some reasone it comes up terminated
                        {
                            System.Threading.Thread.Sleep(10);
                            while (_instrumentComm.NumcharsInRxBuffer() > 0)
                            {
                                System.Threading.Thread.Sleep(10);
                                reply += _instrumentComm.ReadLine();
                            }
                        }
                    }
                } while (reply.Length == 0 && ncnt < 2);

                // this replay should be at least as long as the command we sent
                // (since it sould echo it back.)
                // if not, the sleep a little and try to read again to pick up
                // slow respondes.
                if (reply.Length < cmd.Length)
                    System.Threading.Thread.Sleep(20); // Short command - may have not been ready for us - so sleep some and try again

                // if we find the command return the remainder of the string
                retval = reply;
                if (reply.Contains(cmd))
                {
                    retval = reply.Remove(0, (reply.IndexOf(cmd) + cmd.Length));

                    // while we find more copies of the original command
                    // move to the end of it and continue trying
                    while (retval.Contains(cmd))
                        retval = retval.Remove(0, (retval.IndexOf(cmd) + cmd.Length));
                    retval = retval.TrimStart(new char[] { });
                }

                // if we have a command fault, return the error
                else if (reply.Contains("CF"))
                {
                    byte cfNumber;
                    if (reply.Length > 2)
                        cfNumber = (byte)reply.ToCharArray()[2];
                    else
                        cfNumber = (byte)'?';

                    Logger.LogError("ReadCommand: Command Fault " + cfNumber);
                    if (_iiRetries > 0)
                    {
                        //The BS command is the clear error command and it releases the watchdog
                        if (cfNumber == 128)
                        {
                            Logger.LogInfo("ReadCommand: Clearing watchdog error.");
                            ClearError();
                        }
                        _iiRetries--;
                        Logger.LogInfo("ReadCommand: Retrying after command fault. Attempt: " + (iMaxRetries - _iiRetries));
                        value = this.ReadCommand(cmd, ref value, stripCmd, writeValue);
                        _iiRetries++;
                    }
                    else if (_iiRetries == 0)
                    {
                        throw new System.IO.IOException("ReadCommand: Failed to send " + cmd + " command due to command fault. Fault number: " + cfNumber);
                    }

                    return value;
                }
                else if (stripCmd)
                {
                    // Command not found response - try again
                    Logger.LogError("Error " + reply + " Sending " + cmd + " to Instrument. Thread " + System.Threading.Thread.CurrentThread.Name);

                    if (_iiRetries > 0)
                    {
                        _iiRetries--; // Yes this is kind of an infinite loop - aborting ends it
                        value = this.ReadCommand(cmd, ref value, stripCmd, writeValue);
                        if (_iiRetries < 1)
                            Logger.LogInfo("ReadCommand: Successfully read reply to " + cmd + " after " + (iMaxRetries - _iiRetries) + " tries");
                        _iiRetries++;
                    }
                    else
                    {
                        throw new System.IO.IOException("ReadCommand: Exceeded " + iMaxRetries + " tries to read reply to command " + cmd);
                    }
                    return value;
                }
            }
            // if our exception was a command fault, don't keep retrying
            catch (System.IO.IOException)
            {
                throw;
            }
            // otherwise hide the exception and return the original value
            catch (Exception excp)
            {
                Logger.LogError("Exception " + excp.Message + " in ReadCommand(" + cmd + ")");
            }


            //convert output
            uint valueOut = value;
            try
            {
                Type type = original.GetType();

                //special case of -1 to handle overloads
                if (retval == "-1")
                    retval = Convert.ToString(0xfff);


                if (System.Type.GetTypeCode(original.GetType()) == System.TypeCode.Boolean)
                {
                    int iVal;
                    double dVal;

                    if (!int.TryParse(retval, out iVal))
                    {
                        if (!double.TryParse(retval, out dVal))
                        {
                            Logger.LogWarning("ReadCommand: Could not parse an int or double from reply value. Defaulting to '0'");
                            iVal = 0;
                        }
                        else
                        {
                            iVal = (int)dVal;
                        }
                    }


                    //any non-zero value should be treated as true
                    bool boolVal;
                    if (iVal != 0) boolVal = true;
                    else boolVal = false;

                    valueOut = (uint)Convert.ChangeType(boolVal, type);
                }
                else
                {
                    valueOut = (uint)Convert.ChangeType(retval, type);
                }
            }
            catch (Exception excp)
            {
                Logger.LogError("Error " + excp.Message + " converting " + retval + " to Type " + original.GetType());
                return value; //return original value;
            }

            return valueOut;
        }
    }
}
