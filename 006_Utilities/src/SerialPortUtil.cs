/*
 * Wraps one SerialPort with send and read helpers. Most sends, reads, opens and closes serialize
 * on one static lock shared by all instances. A typical exchange clears pending input, writes,
 * then sleeps or polls until a line ends or a limit passes. Most errors are swallowed and show up
 * only as an empty, partial or null reply. OpenPort suppresses finalization of the base stream and
 * ClosePort re-registers it, and an optional file logger is built at construction.
 */
using System;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.IO.Ports;
using System.Threading;
using BitFactory.Logging;
using LoggerExtension;

namespace Utilities
{
    public class SerialPortUtil : IDisposable
    {
        protected SerialPort comPort_ = null;            
        protected int baudRate_;
        private const int DefaultBaudRate = 9600;
        /// <summary>
        /// Static, so every instance, even on different ports, waits on the same lock; Monitor is
        /// reentrant, so SendCmd can call GetReply(true) while already holding it.
        /// </summary>
        protected static object _connectedLock = new object();
        /// <summary>
        /// Incremented right after each acquire and each release of the lock.
        /// </summary>
        protected static uint _enterLockCount = 0;
        protected static uint _exitLockCount = 0;
        /// <summary>
        /// Static retry depth for the four-argument SendCmd, shared by all instances.
        /// </summary>
        protected static int _sendTries = 0;

        protected CompositeLogger logger = null;

        public SerialPortUtil(int baudRate, string logFilePath)
        {
            // This constructor doesn't open the port; setting ComPort does.
            comPort_ = new SerialPort();
            comPort_.BaudRate = baudRate;
            baudRate_ = baudRate;
            if (!String.IsNullOrEmpty(logFilePath))
                CreateLogFile(logFilePath);           
        }

        public SerialPortUtil(string portName, int baudRate, string logFilePath)
        {
            comPort_ = new SerialPort(portName, baudRate);
            baudRate_ = baudRate;
            if (!String.IsNullOrEmpty(logFilePath)) CreateLogFile(logFilePath);
            // A failed open isn't reported here; check IsConnected afterwards.
            OpenPort(portName);
        }

        public SerialPortUtil(int baudRate) : this(baudRate, null) { }
        public SerialPortUtil(string portName, int baudRate) : this(portName, baudRate, null) { }

        //Create a logger file
        private void CreateLogFile(string logPath)
        {
            // Any failure leaves logger null, so users of Logger must check for null.
            try
            {
                string fileName = String.Format("Log_{0}.txt", HelpUtility.TimeFormat(DateTime.Now));
                // The file goes into a log subfolder of logPath, named from the current time.
                string filePath = String.Format(@"{0}\log\{1}", logPath, fileName);
                Logger fileLog = new FileLogger(filePath);

                logger = new threadedCompositeLogger();

                logger.AddLogger("logFile", fileLog);
                // Messages below Info are dropped.
                logger.SeverityThreshold = LogSeverity.Info;

                logger.LogInfo("\n\nStart Service App on " + DateTime.Now);
            }
            catch (System.Exception)
            {
                //could not create the log        
            }
        }
        #region IDisposable Members

        public void Dispose()
        {
            ClosePort();
            // The finalizer also closes the port; suppressing it here keeps the close from running
            // twice.
            GC.SuppressFinalize(this);
        }

        ~SerialPortUtil()
        {
            ClosePort();
        }


        #endregion

        public void SetHandShake(System.IO.Ports.Handshake handshake)
        {
            if (comPort_ != null)
                comPort_.Handshake = handshake;
        }

        public string ComPort
        {
            get
            {
                return comPort_.PortName;
            }
            set
            {
                // An empty or null name closes the port and keeps the old PortName; any other name
                // goes to OpenPort, which reopens only if the name differs.
                if (comPort_ != null && String.IsNullOrEmpty(value))
                {
                    ClosePort();
                    return;
                }
                OpenPort(value);
            }
        }
        public int BaudRate
        {
            get { return comPort_.BaudRate; }
            set
            {
                // Only the live port changes; baudRate_ keeps the constructor value, and OpenPort
                // reapplies it on a later open.
                if (comPort_.BaudRate != value)
                    comPort_.BaudRate = value;
            }
        }
        public SerialPort SerialPortObj
        {
            get
            {
                return comPort_;
            }
        }
        public bool IsConnected
        {
            get
            {
                if (comPort_ == null) return false;
                return comPort_.IsOpen;
            }
        }
        public object ConnectedLock { get { return _connectedLock; } }
        public CompositeLogger Logger { get { return logger; } }

        /// <summary>
        /// Makes up to six one-second attempts with 20 ms pauses between them, so a caller can wait
        /// about six seconds before getting false. On true the caller must call Monitor.Exit.
        /// </summary>
        protected bool getLock()
        {
            bool gotLock = false;
            int retryCount = 5;
            while (!(gotLock = Monitor.TryEnter(_connectedLock, 1000)) && retryCount > 0)
            {
                retryCount--;
                Thread.Sleep(20);
            }
            return gotLock;
        }


        /// <summary>
        /// Returns null when not connected and "" when the lock can't be had; otherwise it flushes,
        /// writes, sleeps delay ms and returns whatever printable bytes have arrived.
        /// </summary>
        public string SendCmd(string cmd, int delay)
        {
            string reply = "";
            if (comPort_ == null || !IsConnected) return null;
            if (!getLock()) return reply;
            _enterLockCount++;
            try
            {
                Flush();
                comPort_.Write(cmd);
                Thread.Sleep(delay);
                reply = GetReply(true);
            }
            catch (Exception e)
            {
                //unexpected error - could not send the message
            }
            finally
            {
                Monitor.Exit(_connectedLock);
                _exitLockCount++;
            }
            return reply;
        }

        /// <summary>
        /// Same flow as the string overload, but waits for the lock with no time limit.
        /// </summary>
        public string SendCmd(byte[] data, int delay)
        {
            string reply = "";
            if (comPort_ == null || !IsConnected) return null;
            Monitor.Enter(_connectedLock);
            _enterLockCount++;
            try
            {
                Flush();
                comPort_.Write(data, 0, data.Length);
                Thread.Sleep(delay);
                reply = GetReply(true);
            }
            catch (Exception e)
            {
                //unexpected error - could not send the message
            }
            finally
            {
                Monitor.Exit(_connectedLock);
                _exitLockCount++;
            }
            return reply;
        }

        public string SendCmd(Char[] data, int delay)
        {
            string reply = "";
            if (comPort_ == null || !IsConnected) return null;
            Monitor.Enter(_connectedLock);
            _enterLockCount++;
            try
            {
                Flush();
                comPort_.Write(data, 0, data.Length);
                Thread.Sleep(delay);
                reply = GetReply(true);
            }
            catch (Exception e)
            {
                //unexpected error - could not send the message
            }
            finally
            {
                Monitor.Exit(_connectedLock);
                _exitLockCount++;
            }
            return reply;
        }

        /// <summary>
        /// WriteLine appends the port's NewLine; there is no connection check, and any exception,
        /// including a null port, is swallowed.
        /// </summary>
        public void SendRawCommand(string cmd)
        {
            Monitor.Enter(_connectedLock);
            _enterLockCount++;
            try
            {
                comPort_.WriteLine(cmd);
            }
            catch (Exception e)
            {
                //unexpected error - could not send the message
            }
            finally
            {
                Monitor.Exit(_connectedLock);
                _exitLockCount++;
            }
        }
        

        /// <summary>
        /// Reads one line ended by recvEndOfLine within readTimeOut ms and returns it with that
        /// ending added back; NewLine and ReadTimeout are restored in finally.
        /// </summary>
        public string SendCmd(string cmd, string sendEndOfLine, string recvEndOfLine, int readTimeOut)
        {
            string reply = "";
            if (comPort_ == null || !IsConnected) return null;
            if (!getLock()) return reply;
            _enterLockCount++;
            string oldRecvEndOfLine = comPort_.NewLine;
            int oldPortTimeOut = comPort_.ReadTimeout;
            try
            {
                comPort_.Write(cmd + sendEndOfLine);
                comPort_.NewLine = "\n";
                comPort_.ReadTimeout = readTimeOut;
                comPort_.NewLine = recvEndOfLine;
                reply = comPort_.ReadLine() + recvEndOfLine;
            }
            catch (Exception e)
            {
                // While the static counter is below 3, a failure makes a nested call to this
                // method, which takes the reentrant lock again.
                if (_sendTries < 3)//retries 3 times before log the problem
                {
                    _sendTries++;
                    string retryReply = SendCmd(cmd, sendEndOfLine, recvEndOfLine, readTimeOut);
                    if (retryReply != null)
                        reply = retryReply;
                    _sendTries--;
                }
                else
                {
                    _sendTries = 0;
                    //unexpected error - could not send the message                    
                }
            }
            finally
            {

                comPort_.ReadTimeout = oldPortTimeOut;
                comPort_.NewLine = oldRecvEndOfLine;
                //release lock
                Monitor.Exit(_connectedLock);
                _exitLockCount++;
            }
            return reply;
        }

        /// <summary>
        /// Collects whole lines or single characters until a CR or LF is read or about a second
        /// passes with no bytes. Example: "OK\r\n" arriving at once is 4 bytes, so ReadLine returns
        /// "OK\r", "\n" is added, and the loop ends.
        /// </summary>
        public string SendCmd(string cmd, string endOfLine)
        {
            string reply = "";
            if (comPort_ == null || !IsConnected) return null;
            if (!getLock()) return reply;
            _enterLockCount++;
            try
            {
                comPort_.Write(cmd + endOfLine);
                string oldrecvEndofLine = comPort_.NewLine;
                comPort_.NewLine = "\n";
                string addReply; //temporary reply buffer
                char lastCharRecvd = '0';
                // Caps idle polling at 100 waits of 10 ms when nothing arrives.
                uint maxLoop = 100;
                do
                {
                    if (comPort_.BytesToRead == 0)
                    {
                        //if we don't get any data back, we don't need to receive that long
                        Thread.Sleep(10);
                        maxLoop--;
                    }
                    else if (comPort_.BytesToRead > 2) //Receive Response.
                    {
                        addReply = comPort_.ReadLine() + "\n";
                        reply += addReply;
                        maxLoop = 0;//reply may not come fast
                    }
                    else if (comPort_.BytesToRead > 0)//Receive Response.
                    {
                        lastCharRecvd = (char)comPort_.ReadChar();
                        addReply = new string(lastCharRecvd, 1);
                        reply += addReply;
                    }
                } while ((comPort_.BytesToRead > 0) || ((lastCharRecvd != '\n') && (lastCharRecvd != '\r') && (maxLoop != 0)));
                // Reached only on success; an exception leaves NewLine set to "\n".
                comPort_.NewLine = oldrecvEndofLine;
            }
            catch (Exception e)
            {
                //unexpected error - could not send the message
            }
            finally
            {
                //release lock
                Monitor.Exit(_connectedLock);
                _exitLockCount++;
            }
            return reply;
        }
        
        public string SendCmd(string cmd)
        {
            return SendCmd(cmd, "\n");
        }

        public string GetReply()
        {
            return GetReply("\n");
        }

        /// <summary>
        /// With true, reads every pending byte and keeps only printable ASCII 32 to 126, so bytes
        /// 'O','K',13,10 give "OK"; with false, reads one "\n"-terminated line.
        /// </summary>
        public string GetReply(bool returnAll)
        {
            string reply = "";
            if (returnAll)
            {
                if (!getLock()) return reply;
                _enterLockCount++;
                try
                {
                    if (comPort_.Handshake == Handshake.RequestToSend)
                        comPort_.DtrEnable = true;
                    int numBytes = comPort_.BytesToRead;
                    byte[] data = new byte[numBytes];

                    if (numBytes > 0)
                    {
                        comPort_.Read(data, 0, numBytes);
                        for (int i = 0; i < data.Length; i++)
                        {
                            if (data[i] >= 32 && data[i] <= 126)
                                reply += new string((char)data[i], 1);
                        }
                    }
                }
                catch (Exception e)
                {
                    //Unexpected error - cannot read from the port      
                }
                finally
                {
                    //release lock
                    Monitor.Exit(_connectedLock);
                    _exitLockCount++;
                }
            }
            else
                reply = GetReply();
            return reply;
        }

        //Poll for the matching criteria within the specified amount of time
        private string GetReply(string criteria, int timeDelay)
        {
            string reply = "";
            int incrementalTime = 0;
            while (!reply.Contains(criteria) && incrementalTime <= timeDelay)
            {
                reply += GetReply(true);
                Thread.Sleep(500);
                incrementalTime += 500;
            }
            return reply;
        }

        public string GetReply(string endOfLineChar)
        {
            // "No Reply" is returned when the lock fails, the terminator is null, or nothing is
            // waiting.
            string reply = "No Reply";
            if (!getLock()) return reply;
            _enterLockCount++;
            string oldrecvEndOfLine = comPort_.NewLine;
            bool restoreEndOfLine = false;
            if (endOfLineChar == null)
            {
                Monitor.Exit(_connectedLock);
                return reply;
            }
            try
            {
                if (comPort_.NewLine != endOfLineChar)
                {
                    comPort_.NewLine = endOfLineChar;
                    restoreEndOfLine = true;
                }
                if (comPort_.BytesToRead > 0)
                    reply = comPort_.ReadLine();
                if (restoreEndOfLine)
                    comPort_.NewLine = oldrecvEndOfLine;
            }
            catch (Exception e)
            {

            }
            finally
            {
                //release lock
                Monitor.Exit(_connectedLock);
                _exitLockCount++;
            }
            return reply;
        }

        public bool ReplyAvailable { get { return (comPort_.BytesToRead > 0); } }

        /// <summary>
        /// Discards buffered input, then waits 50 ms; it doesn't take the lock and is called from
        /// inside locked sends.
        /// </summary>
        public void Flush()
        {
            try
            {
                comPort_.ReadExisting();
            }
            catch (Exception e)
            {
            }
            Thread.Sleep(50);
        }

        /// <summary>
        /// If the port is already open under the same name, returns true unchanged; a different
        /// name closes it first through the reentrant lock, then renames, applies baudRate_ and
        /// opens.
        /// </summary>
        protected bool OpenPort(string portName)
        {
            bool retVal = false;
            if (!getLock()) return false;
            _enterLockCount++;
            if (comPort_ != null && comPort_.IsOpen)
            {
                if (portName != comPort_.PortName) ClosePort();
                else
                {
                    //release lock
                    Monitor.Exit(_connectedLock);
                    _exitLockCount++;
                    return true;
                }
            }


            if (comPort_ == null) comPort_ = new SerialPort();
            comPort_.PortName = portName;
            comPort_.BaudRate = baudRate_;
            try
            {
                comPort_.Open();
                // The base stream's finalizer stays suppressed while open; ClosePort re-registers
                // it before Close.
                GC.SuppressFinalize(comPort_.BaseStream);
                retVal = true;
            }
            catch (Exception e)
            {
                //could not open the port
                retVal = false;
            }
            finally
            {
                //release lock
                Monitor.Exit(_connectedLock);
                _exitLockCount++;
            }
            return retVal;
        }

        public void ClosePort()
        {
            if (comPort_ == null) return;
            if (!getLock()) return;
            _enterLockCount++;
            try
            {
                if (comPort_.IsOpen)
                {
                    GC.ReRegisterForFinalize(comPort_.BaseStream);
                    comPort_.Close();

                }
            }
            catch (Exception e)
            {
                //could not close the port
            }
            finally
            {
                //release lock
                Monitor.Exit(_connectedLock);
                _exitLockCount++;
            }
            // Each close that got the lock then waits 500 ms, after the lock is released.
            Thread.Sleep(500);
        }
    }
}
