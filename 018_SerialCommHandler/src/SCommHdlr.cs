/*
 * Wraps a serial port with two background workers, one for sending and one for receiving, that
 * sleep until a caller interrupts them. Public calls such as SendMessage, ReceiveMessage and
 * AtomicSendReceiveMessage put the request into shared fields under reader-writer locks, wake the
 * matching worker, and then poll the flags SendMsgSent and RcvMsgRdy until the worker reports it
 * has finished. Each worker frames or parses traffic for the selected protocol: raw bytes,
 * LF-terminated text, or VSSP1 packets with a checksum, a one-byte ACK or NAK reply and bounded
 * retries. OpenPort must succeed before messages flow. Disconnect stops both workers and marks
 * both directions PORT_CLOSED, which the public methods turn into a PortClosedEvent after clearing
 * _isConnected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.IO.Ports;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using LoggerExtension;
using StringMethods;
using RandomGen;
using Utilities;

namespace SerialCommHandler
{
    /// <summary>
    /// Every constructor queues the two workers on the thread pool. Creating an object therefore
    /// ties up two pool threads, which block until Disconnect sets TerminateThreads and interrupts
    /// them.
    /// </summary>
    public class SCommHdlr : IDisposable
    {
        // C# class to handle communication with serial port.
        // Derived from Visual Basic Comm class
        //
        // Serial port is opened and closed with OpenPort and ClosePort functions
        // Before serial port is opened protocol must be set as eProtocol enumeration type.
        // Protocol can be BINARY, TEXT_LF, or VSSP1.
        // If TEXT_LF protocol is used, the system is expected to send and receive characters in ASCII format.
        // Standard SerialPort WriteLine() function is appends a line feed (LF) character to each string sent
        // and ReadLine() function waits until a LF is detected.
        // The expected reply form the system is simply the ASCII characters followed by a LF 
        //
        // If VSSP1 protocol is used, messages are sent and received using the common
        // protocol "packets" defined by the VSSP1 protocol specification.
        //
        // There are two main methods provide to send data over the serial port: SendMessage and 
        // ReceiveMessage.  Either may be called independently or AtomicSendReceiveMessage may be called to 
        // do both sequentially.
        //
        // A message is send using SendMessage function.
        // If the protocol is VSSP1, a packet is constructed and checksum is calculated.
        // Packet is sent via the serial port, and ACK/NAK waited for.  If a NAK is received, or if no
        // response is received, the packet is resent up to the number of retries specified by Retry
        // parameter.  Function returns the messages ID number and status.
        //
        // ReceiveMessage is called to wait for the next message sent by the connected system.
        // If the protocol is VSSP1, the received packcet is checked for errors
        // and an ACK or NAK is sent out.  The number of retries if error of NAK is sent are determined by
        // the Retry parameter.
        //
        // SCommHdlr has retry, ACK/NAK time out, and incoming reply time out numeric parameters.
        // These have default values and may be set by the user.
        // Retry value sets the number of time a message is resent if an ACK/NAK time out or a NAK is
        // received while sending a message.  The function that calls SendMessage will receive a return
        // value of eCommError.TOO_MANY_RETRIES if the message is not acknowledged after the specified number
        // of retries.
        // ReceiveMessage will request that a message be resent if an error is detected with the received
        // message.  The system is expected to have complied with this request.  If after the specified
        // number of retries a valid message has not been received, the function that called ReceiveMessage
        // will receive a return value of eCommError.TIMEOUT.
        // ACK/NAK timeout is the number of milliseconds to wait for an ACK or NAK in response to a sent message.
        // Reply timeout is the number of mSec to wait for a reply to be received.
        //
        // Whenever SendMessage is called a Message ID number is return to the caller.
        // ReceiveMessage returns the message number of the received message.
        //
        // Receive error status values:
        //     TIMEOUT - No valid message has been received and the retry count has been exceeded
        //     NO_PACKET_START - No packet start character has been detected.  A NAK is sent
        //         which causes the system to resend the message.
        //      CHECKSUM_ERROR - The incoming message contains a checksum error
        //      WRONG_LENGTH - The length of the body of the packet does not equal the length indicated in the packet
        //      WRONG_STARTCHAR - The wrong character was detected at the start of packet
        //      WRONG_ENDCHAR - The wrong character was detected at the end of the packet.
        //
        // Send status values may be accessed via the function SendMessageState.
        //
        // The composition of a packet is 
        //     Start Of Text character 131
        //     Length of the body of the packet, one byte
        //     Message No., a byte counter of each packet.
        //         First packet has Index of zero, second one, third two, etc.
        //     Body of packet as ASCII characters
        //     Checksum--calculated by adding the start, length, no., and text characters
        //     End of Text character 10
        //
        // If any error is detected a NAK is sent in response to the incoming packet.
        //
        // If the packet is received without error, an Ack is sent.

        //
        public class NumParamStruct
        {
            /// <summary>
            /// MinVal and MaxVal are inclusive bounds. ValidateNumParam clamps Value into that
            /// range in place.
            /// </summary>
            public int MinVal;
            public int MaxVal;
            public int Value;
        }

        /// <summary>
        /// This is the caller's logger. When it is non-null, it becomes one sink of _comLogger next
        /// to the per-session file.
        /// </summary>
        public LoggerExtension.threadedCompositeLogger logger;

        private PortClosedHandler _portClosedHandler;
        public event PortClosedHandler PortClosedEvent
        {
            // Synchronized accessors lock on the instance, so concurrent subscriptions are
            // combined one after another and none is lost from the backing delegate.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _portClosedHandler = (PortClosedHandler)System.Delegate.Combine(_portClosedHandler, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _portClosedHandler = (PortClosedHandler)System.Delegate.Remove(_portClosedHandler, value); }
        }

        /// <summary>
        /// The delegate is copied into a local before the null check. A handler removed on another
        /// thread between the check and the call therefore cannot leave a null to invoke.
        /// </summary>
        protected void raise_PortClosedEvent()
        {
            PortClosedHandler l = null;
            l = _portClosedHandler;
            if (!(l == null))
            {
                l();
            }
        }

        /// <summary>
        /// SendMsg sets this to the pool thread that runs it and clears it when its loop ends.
        /// SendMessage and AtomicSendReceiveMessage call Interrupt on it, and Disconnect waits for
        /// both thread fields to return to null.
        /// </summary>
        public Thread SendMsgThr;
        public Thread RcvMsgThr;
        /// <summary>
        /// Every caller-side wait loop and both workers check this flag after each wake-up. Once it
        /// is true, the workers leave their loops and callers stop waiting.
        /// </summary>
        public bool TerminateThreads;

        /// <summary>
        /// ConstructorCommon always creates this; when a parent logger is supplied, every method that
        /// logs writes through it to both the session file and the parent logger.
        /// </summary>
        protected threadedCompositeLogger _comLogger;
        private eProtocol Protocol;
        private System.IO.Ports.SerialPort SPort;
        /// <summary>
        /// These are scratch sums. MakeVSSP1Packet and DecodeVSSP1Packet both write Checksum; only
        /// DecodeVSSP1Packet uses TstChecksum.
        /// </summary>
        private byte Checksum;
        private byte TstChecksum;
        /// <summary>
        /// This is the read timeout in milliseconds used while SendMsg waits for the single ACK/NAK
        /// byte of a VSSP1 packet. SetReplyTimeout and OpenPort always make it twice
        /// ReplyWaitTimeout.
        /// </summary>
        private int AckNakTimeout;
        /// <summary>
        /// This is the read timeout in milliseconds. ReceiveMsg applies it to the port before every
        /// receive, and SendMsg restores it after its ACK/NAK loop.
        /// </summary>
        private int ReplyWaitTimeout;
        private Boolean LogVerbose;          // show byte-by-byte timeout on ReadLine

        /// <summary>
        /// Each worker sets its flag while handling a request and clears it afterwards. If a worker
        /// is woken while its flag is still set, that wake-up is skipped instead of starting a
        /// second run.
        /// </summary>
        private Boolean inSendMsg;
        private Boolean inReceiveMsg;
        /// <summary>
        /// This byte-wide counter goes into the VSSP1 number field. Callers receive it before it is
        /// incremented, and the byte cast wraps it from 255 back to 0.
        /// </summary>
        private byte SendMsgNo;
        /// <summary>
        /// This is the send hand-off slot. Callers write the text and clear SendMsgSent under the
        /// writer lock; the worker sets SendMsgSent back to true when it finishes, whether or not
        /// the send succeeded.
        /// </summary>
        private string SendMsgStr;
        private ReaderWriterLock SendMsgRWLock;
        private Boolean SendMsgSent;
        /// <summary>
        /// Counts VSSP1 resends across all messages. Only ClearSendRetryCounter resets it.
        /// </summary>
        private UInt32 SendRetryCounter;
        /// <summary>
        /// Holds the outcome of the latest send. Every public send or receive method checks it for
        /// PORT_CLOSED before doing any work.
        /// </summary>
        private eCommError SendMsgState;
        /// <summary>
        /// This is the receive hand-off slot. Callers clear RcvMsgRdy and wake ReceiveMsg, which
        /// fills the text and number under the writer lock and sets RcvMsgRdy when done.
        /// </summary>
        private byte RcvMsgNo;
        private string RcvMsgStr;
        private ReaderWriterLock RcvMsgRWLock;
        private Boolean RcvMsgRdy;
        /// <summary>
        /// Counts receive retries across all messages. It is also part of the VSSP1 receive loop
        /// condition, so once it exceeds the retry limit no more receive attempts are made until
        /// ClearRcvRetryCounter resets it.
        /// </summary>
        private UInt32 RcvRetryCounter;
        /// <summary>
        /// Sets how many bytes a BINARY receive reads. Only the three-argument ReceiveMessage sets
        /// it, and the value stays in place for later calls.
        /// </summary>
        private UInt32 RcvMsgExpectedLength;
        private eCommError RcvMsgState;

        /// <summary>
        /// SetRetries clamps this retry limit to 0..5. A value of N allows N+1 attempts per message
        /// in both VSSP1 loops.
        /// </summary>
        private readonly NumParamStruct Retries = new NumParamStruct();

        // test parameters
        private TestParamStruct TParams;
        /// <summary>
        /// Fault-injection state. The counter counts down the bytes sent until the next corrupted
        /// byte, and each corruption draws a new interval between the two test-parameter bounds.
        /// </summary>
        private RandomGenerator RandCorruptSendByteInterval;
        private int CorruptSendByteInterval;
        private int CorruptSendByteIntervalCounter;
        /// <summary>
        /// Records how many outgoing bytes have been corrupted so far.
        /// </summary>
        private int CorruptedSendByteCount;

        /// <summary>
        /// Holds the most recently constructed handler. Each constructor overwrites it.
        /// </summary>
        public static SCommHdlr Instance = null;

        /// <summary>
        /// True from a successful OpenPort until the first time closure is detected. The detecting
        /// path clears it before raising PortClosedEvent, so the polling paths do not announce the
        /// same closure again.
        /// </summary>
        private bool _isConnected;

        /// <summary>
        /// This constructor is for testing. It runs the common setup and then draws the first
        /// corruption interval, so MangleSndPkt has a countdown to use when InduceSendErrors is
        /// set. The workers are already queued by then, but they only read TParams once a send
        /// wakes them.
        /// </summary>
        public SCommHdlr(LoggerExtension.threadedCompositeLogger aLogger, TestParamStruct aTParams)
        {
            ConstructorCommon(aLogger);
            TParams = aTParams;
            
            //random number generators
            RandCorruptSendByteInterval = new RandomGenerator(RandomGen.eDistrType.RNG_UNIFORM);

            // Example: with bounds of 100 and 200, the first corruption falls somewhere between
            // the 100th and 200th byte sent, counted across messages.
            CorruptSendByteInterval = RandCorruptSendByteInterval.GetNextPointMinMax
                ( TParams.MinCorruptSendByteInterval, TParams.MaxCorruptByteInterval );
            CorruptSendByteIntervalCounter = CorruptSendByteInterval;
            CorruptedSendByteCount = 0;
            TerminateThreads = false;

        }

        /// <summary>
        /// This is the normal constructor. Fault injection is off, so MangleSndPkt is never called
        /// and the corruption counters stay at their defaults.
        /// </summary>
        public SCommHdlr( LoggerExtension.threadedCompositeLogger aLogger )
        {
            ConstructorCommon(aLogger);
            TParams = new TestParamStruct();
            TParams.InduceSendErrors = false;
            TerminateThreads = false;
        }

        /// <summary>
        /// Puts both hand-off slots in the idle state, builds the session logger, applies the
        /// defaults (TEXT_LF and zero retries) and starts the workers. The timeouts stay zero until
        /// OpenPort or SetReplyTimeout sets them. Calling this again queues SendMsg and ReceiveMsg
        /// again; they return at once while their thread fields are still set.
        /// </summary>
        public void ConstructorCommon(LoggerExtension.threadedCompositeLogger aLogger)
        {
            string SessionTime_str = null;
            string fn;
            BitFactory.Logging.FileLogger fileLog;

            fileLog = null;
            SendMsgNo = 0;
            SendMsgStr = "";
            // Setting SendMsgSent and RcvMsgRdy to true marks both workers as idle, so the wait
            // loops in the first public call fall straight through.
            SendMsgSent = true;
            SendMsgState = eCommError.NO_ERROR;
            RcvMsgNo = 0;
            RcvMsgStr = "";
            RcvMsgRdy = true;
            RcvMsgState = eCommError.NO_ERROR;
            SPort = null;

            logger = aLogger;
            _comLogger = new threadedCompositeLogger();
            if (aLogger != null)
            {
                string logDir = SystemSettings.Only.LogFilesFolder;
                // The session name is Log followed by the year and then the two-digit month, day,
                // hour, minute and second, separated by underscores, all taken from local time.
                SessionTime_str = String.Format("Log{0}_{1:d2}_{2:d2}_{3:d2}_{4:d2}_{5:d2}",
                    DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day,
                    DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);

                // The file goes in the configured log folder and is named Comm, then the session
                // string, then .log.
                fn = logDir + "\\Comm" + SessionTime_str + ".log";
                fileLog = new BitFactory.Logging.FileLogger(fn);

                _comLogger.AddLogger("fileLog", fileLog);
                _comLogger.AddLogger("parentLog", logger);
                // The DEBUG threshold lets the byte-level traffic traces through to both sinks.
                _comLogger.SeverityThreshold = BitFactory.Logging.LogSeverity.DEBUG;
            }
            LogVerbose = false;

            SendRetryCounter = 0;
            RcvRetryCounter = 0;
            SendMsgRWLock = new System.Threading.ReaderWriterLock();
            RcvMsgRWLock = new System.Threading.ReaderWriterLock();

            // TEXT_LF is used until SetProtocol is called. The workers read Protocol on each
            // request, so a change made between messages applies to the next one.
            Protocol = eProtocol.TEXT_LF;

            // A retry value of 0 means exactly one attempt per VSSP1 message.
            Retries.MinVal = 0;
            Retries.MaxVal = 5;
            Retries.Value = 0;

            Instance = this;
            TerminateThreads = false;
            // The workers are queued last, so the locks and state set up above already exist when
            // either one runs.
            StartThreads();
        }

        /// <summary>
        /// Disposing only shuts down the port and the workers, through Disconnect.
        /// </summary>
        private void DisposeManaged()
        {
            Disconnect();
        }


        /// <summary>
        /// Stores the request and then clamps it. SetRetries(8) leaves 5 and returns false;
        /// SetRetries(-1) leaves 0 and returns false; SetRetries(3) returns true.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool SetRetries( int aRetries )
        {
            Retries.Value = aRetries;
            bool status  = ValidateNumParam( Retries );
            return status;
        }

        public int GetRetries()
        {
            int Retry = Retries.Value;
            return Retry;
        }

        /// <summary>
        /// Always returns true. Any eProtocol value is accepted here; an unsupported one is only
        /// reported later, when SendMsg runs, as an error.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public Boolean SetProtocol( eProtocol aProtocol)
        {
            Protocol = aProtocol;
            _comLogger.LogInfo("SetProtocol: " + Convert.ToString( Protocol));
            Boolean Status = true;
            return Status;
        }

        public eProtocol GetProtocol()
        {
            eProtocol aProtocol = Protocol; 
            return aProtocol;
        }

        public UInt32 GetSendRetryCounter()
        {
            UInt32 retryCount = SendRetryCounter;
            return retryCount;
        }

        public void ClearSendRetryCounter()
        {
            SendRetryCounter = 0;
        }

        public UInt32 GetRcvRetryCounter()
        {
            UInt32 retryCount = RcvRetryCounter;
            return retryCount;
        }

        public void ClearRcvRetryCounter()
        {
            RcvRetryCounter = 0;
        }

        /// <summary>
        /// One value sets both waits: SetReplyTimeout(1500) gives a 1500 ms reply wait and a 3000
        /// ms ACK/NAK wait. The workers apply them to the port on their next request. OpenPort
        /// overwrites both, so a value set before opening is replaced.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public Boolean SetReplyTimeout( int timeOut)
        {
            ReplyWaitTimeout = timeOut;
            AckNakTimeout = timeOut * 2;
            _comLogger.LogInfo("Set Reply Timeout to " + ReplyWaitTimeout);
            _comLogger.LogInfo("Set AckNak Timeout to " + AckNakTimeout);
            Boolean Status = true;
            return Status;
        }

        public int GetReplyTimeout()
        {
            int timeout = ReplyWaitTimeout;
            return timeout;
        }

        /// <summary>
        /// Queues both workers and waits until each has recorded its own thread in SendMsgThr or
        /// RcvMsgThr, so a send straight after construction finds them.
        /// </summary>
        public void StartThreads()
        {
            ThreadPool.QueueUserWorkItem(new WaitCallback(SendMsg));
            ThreadPool.QueueUserWorkItem(new WaitCallback(ReceiveMsg));
            while (SendMsgThr == null || RcvMsgThr == null)
                Thread.Sleep(1);
        }

        /// <summary>
        /// Takes a port the caller has already configured (name, baud rate, timeouts), opens it and
        /// marks the handler as connected. Returns false and logs the exception when Open throws.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public Boolean OpenPort(System.IO.Ports.SerialPort aSPort )
        {
            // Opens connection to serial port
            // Returns TRUE if port is open without error.
            String SuccessStr;

            Boolean bStatus = true;
            Exception E1 = null;

            try
            {
                _comLogger.LogInfo("Connect(): open serial port");
                
                // The port is stored before Open, so the catch block and the final log line can
                // still read its name if opening fails.
                SPort = aSPort;
                SPort.Open();

                // Disable Finalize in a special case. Finalize is issued before 
                // SerialStream object is done being used. 
                // Reenable when closing serial port.
                GC.SuppressFinalize(SPort.BaseStream);

                bStatus = SPort.IsOpen;

                if (bStatus)
                {
                    SuccessStr = "S";
                }
                else
                {
                    SuccessStr = "Uns";
                }
                _comLogger.LogInfo(String.Format("\r\n   {0}uccessfully opened port: {1}\r\n", SuccessStr, SPort.PortName));
                // A successful open clears any PORT_CLOSED left by an earlier failure or
                // Disconnect, so the early-return checks in the public methods pass again.
                SendMsgState = eCommError.NO_ERROR;
                RcvMsgState = eCommError.NO_ERROR;

                // The timeouts come from the port's own ReadTimeout. Example: 2000 gives a 2000 ms
                // reply wait and a 4000 ms ACK/NAK wait. A value of 0 or
                // SerialPort.InfiniteTimeout (-1) falls back to 5000 and 10000.
                if (SPort.ReadTimeout > 0)
                {

                    AckNakTimeout = SPort.ReadTimeout * 2;
                    ReplyWaitTimeout = SPort.ReadTimeout;
                }
                else
                {
                    AckNakTimeout = 10000;
                    ReplyWaitTimeout = 5000;
                }
                _isConnected = true;
            }
            catch (Exception e)
            {
                E1 = e;

                // When opening fails, SPort still refers to the unopened port, _isConnected is
                // false and the timeouts keep their previous values.
                _comLogger.LogError(String.Format("\r\n   Failed to open port: {0}, exception: {1}\r\n", SPort.PortName, E1));
                bStatus = false;
                _isConnected = false;
            }

            _comLogger.LogInfo("OpenPort: " + SPort.PortName + " at " + SPort.BaudRate);
            return bStatus;
        }

        /// <summary>
        /// Lowers DTR, re-registers the base stream for the finalization that OpenPort suppressed,
        /// closes the port and raises PortClosedEvent directly. SPort is set to null in the finally
        /// block even when closing throws, so later calls see no port.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public Boolean ClosePort()
        {  
            Boolean bStatus = true;
            Exception E1 = null;

            // _isConnected is cleared first, so the polling paths that check it do not raise the
            // event again for this closure.
            _isConnected = false;
            try
            {
                if ((SPort != null) && (SPort.IsOpen))
                {
                    // DTR is lowered while the port is still open, because SetDtrEnable does
                    // nothing on a closed port.
                    SetDtrEnable(false);
                    _comLogger.LogDebug("ClosePort(): close serial port");

                    // Re-register Object for Finalize when closing SerialPort
                    GC.ReRegisterForFinalize(SPort.BaseStream);
                    SPort.Close();
                    raise_PortClosedEvent();
                }
            }
            catch (Exception e)
            {
                E1 = e;
                _comLogger.LogError(String.Format("\r\n   Failed to close port, exception: {0}\r\n", E1));
                bStatus = false;
            }
            finally
            {
                SPort = null;
            }
            return bStatus;
        }

        /// <summary>
        /// Only reports the port state. Unlike IsCommPortOpen, it never raises PortClosedEvent.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public Boolean IsPortOpen()
        {
            Boolean bStatus = true;

            if (SPort == null)
            {
                bStatus = false;
            }
            else
            { // if port is open return true
                bStatus = SPort.IsOpen;
            }
            return bStatus;
        }

        /// <summary>
        /// Both flush methods do nothing before OpenPort or after ClosePort, when SPort is null.
        /// </summary>
        public void FlushRxPort()
        {
            if (SPort != null)
            {   // Ignore any existing characters in receive buffer
                SPort.DiscardInBuffer();
            }
        }

        public void FlushTxPort()
        {
            if (SPort != null)
            {   // Discard any existing characters in transmit buffer
                SPort.DiscardOutBuffer();
            }
        }

        /// <summary>
        /// Returns the live port, or null when none is held. Reads and writes made through it
        /// bypass the workers, their locks and the protocol framing.
        /// </summary>
        public System.IO.Ports.SerialPort GetPort()
        {
            return SPort;
        }

        /// <summary>
        /// Returns 0 instead of throwing when there is no open port.
        /// </summary>
        public int NumcharsInRxBuffer()
        {
            int n = 0;
            if (SPort != null )
            { 
                if (SPort.IsOpen)
                {
                    n = SPort.BytesToRead;
                }
            }
            return n;
        }

        /// <summary>
        /// Queues aMsg for the send worker and returns without waiting for it to be sent. The
        /// returned state is the one before sending; use IsSendMessageDone, IsSendMessageSent or
        /// SendMessageState to learn the outcome. aMsgNo receives the current counter, for example
        /// 255 for the 256th message, after which the counter wraps to 0.
        /// </summary>
        public eCommError SendMessage( string aMsg, ref UInt32 aMsgNo)
        {
            int timeout = 500;

            // Waits in 10 ms steps only while both the receive and send workers are busy. The loop
            // ends as soon as either worker is idle or shutdown begins.
            while ((RcvMsgRdy == false) && (SendMsgSent == false) && (TerminateThreads == false))
            {
                Thread current = Thread.CurrentThread;
                Thread.Sleep(10);
                timeout--;
            }

            // On a closed port the call returns PORT_CLOSED at once, without touching the slot or
            // the counter.
            if (SendMsgState == eCommError.PORT_CLOSED)
            {
                return SendMsgState;
            }
            SendMsgState = eCommError.NO_ERROR;
            aMsgNo = SendMsgNo;
            // AcquireWriterLock(-1) waits without limit. The worker holds the same lock for a
            // whole send, so a caller arriving during a send blocks here until that send ends.
            SendMsgRWLock.AcquireWriterLock(-1);
            SendMsgSent = false;
            SendMsgStr = aMsg;
            SendMsgRWLock.ReleaseWriterLock();

            // NOTE: Any exceptions thrown in the second thread will be handled 
            // in the thread and execution proceeds here     
            SendMsgThr.Interrupt();       

            return SendMsgState;
        }

        // Function ReceiveMessage waits for a message and returns the message and its
        // message no when it has been received.
        // The expected length sets the number of characters read by the BINARY protocol.
        public eCommError ReceiveMessage( ref string aMsg, ref UInt32 aMsgNo, UInt32 aExpectedLength)
        {
            // Stores the BINARY byte count under the receive lock and hands over to the
            // two-argument overload. That overload repeats the send wait and PORT_CLOSED checks
            // and does the actual wake-up and wait; its RcvMsgState is returned here.
            RcvMsgState = eCommError.NO_ERROR;

            // Wait until the serial port has opened and there is not a current send message
            // being processed - these are normally resolved in on pass through this loop.
            while (SendMsgSent == false && TerminateThreads == false)
            {
                Thread current = Thread.CurrentThread;
                Thread.Sleep(10);
            };


            // The flag is cleared before the event is raised, so the other polling paths announce
            // the same closure only once.
            if (SendMsgState == eCommError.PORT_CLOSED)
            {
                if (_isConnected)
                {
                    _isConnected = false;
                    raise_PortClosedEvent();
                    _comLogger.LogInfo("ReceiveMessage() line 865: PortClosedEvent invoked");
                }
                return SendMsgState;
            }

            RcvMsgRWLock.AcquireWriterLock(-1);
            // The count persists. Later BINARY receives made through the two-argument overload, or
            // through AtomicSendReceiveMessage, read this same value.
            RcvMsgExpectedLength = aExpectedLength;
            RcvMsgRWLock.ReleaseWriterLock();

            ReceiveMessage(ref aMsg, ref aMsgNo);

            return RcvMsgState;
        }

        /// <summary>
        /// Blocks the caller until the receive worker has produced a message or failed. It waits
        /// for any pending send, clears RcvMsgRdy, wakes ReceiveMsg and polls every 10 ms. A
        /// TEXT_LF or BINARY read timeout gives NO_ERROR with an empty string; a VSSP1 receive that
        /// fails every attempt gives TIMEOUT; an exception in the worker gives PORT_CLOSED.
        /// </summary>
        public eCommError ReceiveMessage( ref string aMsg, ref UInt32 aMsgNo)
        {
            bool waitingForReply;
            RcvMsgState = eCommError.NO_ERROR;
            waitingForReply = true;

            // Wait until the serial port has opened and there is not a current send message
            // being processed - these are normally resolved in on pass through this loop.
            int timeout = 0;
            while ((SendMsgSent == false) && TerminateThreads == false)
            {
                Thread current = Thread.CurrentThread;
                Thread.Sleep(10);
                timeout++;
            };

            if (SendMsgState == eCommError.PORT_CLOSED)
            {
                if (_isConnected)
                {
                    _isConnected = false;
                    raise_PortClosedEvent();
                    _comLogger.LogInfo("ReceiveMessage() line 920: PortClosedEvent invoked");
                }
                return SendMsgState;
            }

            RcvMsgRWLock.AcquireWriterLock(-1);
            // The wait loop below depends on RcvMsgRdy being cleared before the interrupt. The
            // worker sets it back to true on every outcome, including exceptions.
            RcvMsgRdy = false;
            RcvMsgRWLock.ReleaseWriterLock();

            // NOTE: Any exceptions thrown in the second thread will be handled 
            // in the thread and execution proceeds here     
            RcvMsgThr.Interrupt();

            //Wait until that thread has completed before proceeding.
            timeout = 0;
            // waitingForReply is always true, so this loop runs until the worker reports it is
            // done or shutdown begins. It has no limit of its own; the read timeouts the worker
            // applies to the port bound how long one receive takes.
            while ((RcvMsgRdy != waitingForReply) && TerminateThreads == false)
            {
                Thread current = Thread.CurrentThread;
                Thread.Sleep(10);
                timeout++;
            };

            if (RcvMsgState == eCommError.PORT_CLOSED)
            {
                if (_isConnected)
                {
                    _isConnected = false;
                    raise_PortClosedEvent();
                    _comLogger.LogInfo("ReceiveMessage() line 953: PortClosedEvent invoked");
                }
                return RcvMsgState;
            }

            // The result is read under the reader lock, so a worker starting another receive
            // cannot change it while it is being copied.
            RcvMsgRWLock.AcquireReaderLock(-1);
            aMsg = RcvMsgStr;
            aMsgNo = RcvMsgNo;
            RcvMsgRWLock.ReleaseReaderLock();

            return RcvMsgState;
        }


        /// <summary>
        /// Sends sendMsg. When aExpectedLength is non-zero, it waits for the send to finish and
        /// then receives one reply into recvMsg. aExpectedLength only chooses whether to receive; a
        /// BINARY reply still uses the length stored by the last three-argument ReceiveMessage.
        /// With a length of 0 it returns right after waking the send worker, as SendMessage does.
        /// </summary>
        public eCommError AtomicSendReceiveMessage(ref string sendMsg, ref string recvMsg, UInt32 aExpectedLength)  
        {
            // Wait until the serial port has opened and there is not a current send message
            // being processed - these are normally resolved in on pass through this loop.
            int timeout = 500;
            // Unlike SendMessage, this wait gives up after 500 passes of 10 ms, about five
            // seconds, and continues even if both workers are still busy.
            while ((RcvMsgRdy == false) && (SendMsgSent == false) && (TerminateThreads == false))
            {
                Thread current = Thread.CurrentThread;
                Thread.Sleep(10);
                timeout--;
                if (timeout <= 0 ) { break; }
            }

            if (SendMsgState == eCommError.PORT_CLOSED)
            {
                if (_isConnected)
                {
                    _isConnected = false;
                    raise_PortClosedEvent();
                    _comLogger.LogInfo("AtomicSendReceiveMessage() line 710: PortClosedEvent invoked");
                }
                return SendMsgState;
            }

            SendMsgRWLock.AcquireWriterLock(-1);
            // Both states and both ready flags are reset before the send worker is woken, so the
            // wait loops below cannot pick up results from an earlier request.
            SendMsgState = eCommError.NO_ERROR;
            SendMsgSent = false;
            SendMsgStr = sendMsg;
            SendMsgRWLock.ReleaseWriterLock();

            RcvMsgRWLock.AcquireWriterLock(-1);
            RcvMsgRdy = false;
            RcvMsgState = eCommError.NO_ERROR;
            RcvMsgRWLock.ReleaseWriterLock();

            // NOTE: Any exceptions thrown in the second thread will be handled 
            // in the thread and execution proceeds here     
            SendMsgThr.Interrupt();

            // if the expected receive length is required and the send thread 
            // did not return an error
            if ((aExpectedLength != 0) && (SendMsgState == eCommError.NO_ERROR))
            {
                while (SendMsgSent == false && TerminateThreads == false)
                {
                    Thread current = Thread.CurrentThread;
                    Thread.Sleep(10);
                }

                if (SendMsgState == eCommError.PORT_CLOSED)
                {
                    if (_isConnected)
                    {
                        _isConnected = false;
                        raise_PortClosedEvent();
                        _comLogger.LogInfo("AtomicSendReceiveMessage() line 751: PortClosedEvent invoked");
                    }
                    return SendMsgState;
                }

                // A send that ended in TOO_MANY_RETRIES or any other non-closed error returns that
                // state without waking the receive worker.
                if (SendMsgState != eCommError.NO_ERROR)
                {
                    return SendMsgState;
                }

                // The receive worker is woken only after the send is complete. In VSSP1 mode,
                // SendMsg has already consumed the ACK for the request, so the receive starts at
                // the reply packet.
                RcvMsgThr.Interrupt();
                while (RcvMsgRdy == false && TerminateThreads == false)
                {
                    Thread current = Thread.CurrentThread;
                    Thread.Sleep(10);
                }

                if (RcvMsgState == eCommError.PORT_CLOSED)
                {
                    if (_isConnected)
                    {
                        _isConnected = false;
                        raise_PortClosedEvent();
                        _comLogger.LogInfo("AtomicSendReceiveMessage() line 776: PortClosedEvent invoked");
                    }
                    return RcvMsgState;
                }

                RcvMsgRWLock.AcquireReaderLock(-1);
                recvMsg = RcvMsgStr;
                RcvMsgRWLock.ReleaseReaderLock();

                return RcvMsgState;
            }
            else
            {
                return SendMsgState;
            }
        }

        /// <summary>
        /// True only when the worker has finished and the last send ended with NO_ERROR.
        /// IsSendMessageDone reports completion whatever the outcome.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public Boolean IsSendMessageSent()
        {
            int t;
            if ((SendMsgSent == true) && (SendMsgState == eCommError.NO_ERROR))
            {
                t = 1;
            }
            else
            {
                t = 0;
            }
           
            return t != 0;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public Boolean IsSendMessageDone()
        {
            Boolean msgState = SendMsgSent;
            return msgState;
        }        

        public eCommError SendMessageState()
        {
            return SendMsgState;
        }


        /// <summary>
        /// Closes the port, sets TerminateThreads, interrupts each live worker and marks both slots
        /// finished with PORT_CLOSED, so callers blocked in wait loops return. It then waits up to
        /// about two seconds (100 passes of 20 ms) for the workers to clear their thread fields.
        /// Finally it sets both locks to null.
        /// </summary>
        public void Disconnect()
        {
            // TerminateSenReceiverThreads
            _comLogger.LogDebug("Disconnect(): abort send & receive threads");
            
            ClosePort();

            // Threads should exit on next pass through while loop
            TerminateThreads = true;

            if (SendMsgThr != null && SendMsgThr.IsAlive)
            {
                // ReaderWriterLock ownership is per thread. These checks only find locks held by
                // the thread calling Disconnect, not by the workers.
                if (SendMsgRWLock.IsReaderLockHeld)
                {
                    SendMsgRWLock.ReleaseReaderLock();
                }

                if (SendMsgRWLock.IsWriterLockHeld)
                {
                    SendMsgRWLock.ReleaseWriterLock();
                }
                SendMsgThr.Interrupt();
                // Marking the send slot done with PORT_CLOSED releases any caller polling
                // SendMsgSent, and later public calls return early.
                SendMsgSent = true;
                SendMsgState = eCommError.PORT_CLOSED;
            }

            if (RcvMsgThr != null && RcvMsgThr.IsAlive)
            {
                if (RcvMsgRWLock.IsReaderLockHeld)
                {
                    RcvMsgRWLock.ReleaseReaderLock();
                }

                if (RcvMsgRWLock.IsWriterLockHeld)
                {
                    RcvMsgRWLock.ReleaseWriterLock();
                }
                RcvMsgThr.Interrupt();
                RcvMsgRdy = true;
                RcvMsgState = eCommError.PORT_CLOSED;
            }

            // give threads time to terminate.
            int iterations = 100;
            // Each worker sets its thread field to null as its last step. This loop ends when both
            // workers have exited or the 100 passes run out.
            while (SendMsgThr != null || RcvMsgThr != null)
            {
                if (iterations-- <= 0)
                {
                    break;
                }
                Thread.Sleep(20);
            }

            SendMsgRWLock = null;
            RcvMsgRWLock = null;
        }

        /// <summary>
        /// Reads directly, bypassing the receive worker and its lock. Returns 0 when no port is
        /// open; otherwise it behaves as SerialPort.Read does, including its timeout exception.
        /// </summary>
        public int Read(char[]  buffer, int offset, int count)
        {
            int iBytes = 0;
            if ((SPort != null) && (SPort.IsOpen == true))
            { 
                iBytes = SPort.Read(buffer, offset, count);
            }

            return iBytes;
        }


        /// <summary>
        /// Returns an empty string when no port is open. Otherwise it blocks until a newline
        /// arrives or the port's read timeout throws.
        /// </summary>
        public string ReadLine()
        {
            string StrBuff = null;
            StrBuff = "";
            if ((SPort != null) && (SPort.IsOpen == true))
            {
                StrBuff = SPort.ReadLine();
            }
            return StrBuff;
        }


                
        /// <summary>
        /// Changes DTR only on an open port. On a null or closed port the request is ignored
        /// without any error.
        /// </summary>
        public void SetDtrEnable([MarshalAs(UnmanagedType.U1)] Boolean enabled)
        {
            if (SPort != null)
            { 
                if (SPort.IsOpen == true)
                {
                    SPort.DtrEnable = enabled;
                }
            }
        }

        /// <summary>
        /// Reports false whenever there is no open port, whatever DTR was set to before the port
        /// closed.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public Boolean GetDtrEnable()
        {
            Boolean enabled;

            if (SPort != null)
            { 
                if (SPort.IsOpen == true)
                {
                    enabled = SPort.DtrEnable;
                }
                else 
                { 
                    enabled = false;
                }
            }
            else
            {
                enabled = false;
            }
            return enabled;
        }
 
        
        // this function is included to create the ability to detect an unexpected port closure,
        // for example if the person unplugs the USB connector.
        // For some reason, first time SerialPort.IsOpen switches to false after connection unplugged,
        // the send and receive threads catch an exception and exit.  Therefore a subsequent call to
        // this function is required to: (1) notice the port is not open and (2) set _isConnected to false,
        // allowing the PortClosedEvent to be invoked.
        [return: MarshalAs(UnmanagedType.U1)]
        public Boolean IsCommPortOpen()
        {
            // When the port is found closed while still marked connected, the flag is cleared
            // before the event is raised, so repeated polling raises the event once for that
            // closure.
            bool isPortOpen;
            if( SPort != null && SPort.IsOpen)
            { 
                isPortOpen = true;
            }
            else
            {
                if (_isConnected)
                {
                    _isConnected = false;
                    raise_PortClosedEvent();
                    _comLogger.LogInfo("IsCommPortOpen(): PortClosedEvent invoked");
                }
                isPortOpen = false;
            }
            return isPortOpen;    
        }


        /// <summary>
        /// Clamps Value into [MinVal, MaxVal] in place and reports whether any clamping was needed.
        /// With bounds 0 and 5, a Value of 7 becomes 5 and the result is false.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        private Boolean ValidateNumParam( NumParamStruct aNumParam )
        {
            Boolean pass = true;
            if( aNumParam.Value < aNumParam.MinVal )
            {
                aNumParam.Value = aNumParam.MinVal;
                pass = false;
            }
            if( aNumParam.Value > aNumParam.MaxVal )
            {
                aNumParam.Value = aNumParam.MaxVal;
                pass = false;
            }
            return pass;
        }
        
        /// <summary>
        /// This is the send worker. It records its thread and then sleeps until interrupted. Each
        /// wake-up takes the send writer lock, transmits SendMsgStr in the current protocol,
        /// records the outcome in SendMsgState and sets SendMsgSent so waiting callers can
        /// continue. Any exception that escapes a protocol branch is logged and recorded as
        /// PORT_CLOSED.
        /// </summary>
        private void SendMsg(System.Object i)
        {
            byte[] RawPkt = null;
            byte[] StrByteBuf = null;
            UInt32 MsgLength;
            Exception E1 = null;
            TimeoutException TOE = null;
            Exception E2 = null;
            byte[] SndPkt = null;
            // A second start, for example from calling StartThreads again, returns at once, so
            // each handler has only one send worker.
            if (SendMsgThr != null)
            {
                _comLogger.LogDebug(String.Format("\r\n   Thread already started: SendMsg\r\n"));
                return;
            }
            
            SendMsgThr = Thread.CurrentThread;
            
            _comLogger.LogDebug(String.Format("\r\n   Thread started: SendMsg\r\n"));

            while (TerminateThreads == false)
            {
                // Wait here until this thread is interrupted, as happens when the user sends a message
                try
                {
                    // The infinite sleep is the idle state. Thread.Interrupt from a caller or from
                    // Disconnect raises ThreadInterruptedException, and each request is processed
                    // in the catch block below.
                    Thread.Sleep( System.Threading.Timeout.Infinite);
                }
                catch (ThreadInterruptedException)
                {
                    // Shutdown is checked first, so the interrupt sent by Disconnect ends the loop
                    // instead of starting a send.
                    if (TerminateThreads == true)
                    {
                        break;
                    }

                    if (inSendMsg == true)
                    {
                        continue;
                    }
                     
                    inSendMsg = true;

                    try
                    {
                        SendMsgRWLock.AcquireWriterLock(-1);
                        // MsgLength counts characters. The VSSP1 path turns each character into
                        // one byte by a cast, and the BINARY path writes MsgLength bytes of the
                        // converted buffer.
                        MsgLength = (uint) SendMsgStr.Length;

                        _comLogger.LogInfo("SendMsg   : " + SendMsgStr);
                        
                        switch (Protocol)
                        {
                            case eProtocol.BINARY:
                                {
                                    // Send the message ourselves instead of using WriteLine because WriteLine
                                    // may convert which certain byte sequences into CR or LF so that
                                    // the slave doesn't perceive the message we tried to send.
                                    StrByteBuf = StrMethods.StringTocharArray(SendMsgStr);
                                   
                                    // Fault injection may change one byte of the buffer before it
                                    // is written, and the message length counts toward the
                                    // corruption interval.
                                    if (TParams.InduceSendErrors)
                                    { 
                                        StrByteBuf = MangleSndPkt(StrByteBuf, (int)MsgLength, 0, 0);
                                    }
                                    SPort.Write( StrByteBuf, 0, (int)MsgLength);
                                   
                                    break;
                                }

                            // WriteLine appends the port's NewLine. A write failure here is logged
                            // and does not change SendMsgState.
                            case eProtocol.TEXT_LF:
                                {
                                    if (TParams.InduceSendErrors)
                                    {
                                        SndPkt = StrMethods.StringTocharArray(SendMsgStr);
                                        SndPkt = MangleSndPkt(SndPkt, (int)MsgLength, 0, 0);
                                        SendMsgStr = StrMethods.charArrayToString(SndPkt, SendMsgStr);
                                    }
                                    try
                                    {
                                        SPort.WriteLine(SendMsgStr);
                                    }
                                    catch (Exception e)
                                    {
                                        E1 = e;
                                        _comLogger.LogError("Error " + E1.Message + " sending message " + SendMsgStr);
                                    }
                                    break;
                                }

                            case eProtocol.VSSP1:
                                {
                                   
                                    // A packet adds five bytes to the body: start, length, number,
                                    // checksum and end. For example, a 4-character body makes a
                                    // 9-byte packet.
                                    UInt32 PktSize = MsgLength + 5;  //Packet Size of the actual VSSP1 protocol packet

                                    RawPkt = new byte[PktSize];

                                    // If replies are expected wait for ACK or NAK 
                                    if (ReplyWaitTimeout > 0)
                                    {
                                        // The longer ACK/NAK wait applies only when a reply
                                        // timeout is configured. With ReplyWaitTimeout at 0, the
                                        // port keeps its current ReadTimeout.
                                        SPort.ReadTimeout = AckNakTimeout;
                                    }

                                    Boolean Done = false;
                                    int retry = 0;
                                    byte ackNakStatus;
                                    // retry runs from 0 to Retries.Value. With Retries.Value 2, a
                                    // packet is sent at most three times and SendRetryCounter
                                    // grows by up to two.
                                    for( ; retry<= Retries.Value; retry++)
                                    {   
                                        if( retry > 0 )
                                        {
                                            SendRetryCounter++;
                                        }
                                        // The packet is rebuilt on every attempt, so a corruption
                                        // injected into the previous attempt's buffer is not sent
                                        // again.
                                        RawPkt = MakeVSSP1Packet(SendMsgStr, SendMsgNo);
                                        
                                        if (TParams.InduceSendErrors)
                                        {
                                            // RawPkt[2] is passed as the message-number argument;
                                            // only the interval countdown decides which byte
                                            // changes.
                                            RawPkt = MangleSndPkt(RawPkt, (int)PktSize, RawPkt[2], retry);
                                        }

                                        try
                                        {
                                            _comLogger.LogDebug("\t\tSend " + SendMsgStr + " to Instrument");
                                            ackNakStatus = 0;
                                            SPort.Write(RawPkt, 0, (int)PktSize);
                                            // ReadByte blocks for up to AckNakTimeout and throws
                                            // TimeoutException when nothing arrives. The catch
                                            // below counts that as a failed attempt.
                                            ackNakStatus = (Byte)SPort.ReadByte();
                                        
                                            _comLogger.LogDebug("SendMsg got ack char " + ackNakStatus);
                                            // A stray LF (10) or CR (13) is skipped once, by
                                            // reading one more byte before the reply is
                                            // classified.
                                            if (((uint)ackNakStatus == 10) || ((uint)ackNakStatus == 13))
                                            {// unlikely bad read, try once more
                                                _comLogger.LogWarning("Got unexpected character 0x%x looking for ACK/NAK. Try again", ackNakStatus);
                                                ackNakStatus = (Byte)SPort.ReadByte();
                                            }
                                            // Handle received PacketStart start and try to decode whole packet.
                                            if (ackNakStatus == 0x83)
                                            {
                                                // A packet start where an ACK was expected means the
                                                // instrument sent a packet. FindPacketEnd reads the
                                                // rest of it off the port so it does not disturb the
                                                // next attempt. The byte becomes an ACK only when
                                                // the decode reports OK and the decoded text
                                                // contains the message being sent; otherwise the
                                                // attempt is logged as unrecognized and retried.
                                                UInt32 iRecvPktSize = 260;
                                                Byte[] cRcvPkt = new Byte[2];
                                                Byte[] cRawPkt = new Byte[iRecvPktSize];
                                                String sContent  = null; 
                                                UInt32 iMsgNo = 0; 

                                                _comLogger.LogWarning("Got unexpected PacketStart waiting for ACK/NAK");
                                                // Read the remainder of the packet and discard it. 
                                                UInt32 iRecvPktLen  = FindPacketEnd((Byte)ackNakStatus, cRawPkt);
                                                ePacketStatus iStatus = DecodeVSSP1Packet( cRawPkt,iRecvPktLen, ref sContent,ref iMsgNo);
                                                if  (iStatus  == ePacketStatus.OK  && sContent.Contains(SendMsgStr))
                                                {
                                                    ackNakStatus = 0x80;
                                                }
                                                else
                                                {
                                                    cRcvPkt[0] = 0x81;
                                                }
                                            }
                                            else if (ackNakStatus != 0x80)
                                            {
                                                // Any other byte that is not an ACK is treated as
                                                // the start of unwanted data. The rest is drained,
                                                // stopping at LF or at the buffer limit, before the
                                                // next attempt.
                                                FindPacketEnd((Byte)ackNakStatus);
                                            }
                                         
                                            // 0x80 ends the loop as success. 0x81 and 0x82 are
                                            // logged as the two kinds of NAK; like any other byte,
                                            // they lead to a resend while attempts remain.
                                            if ((uint)ackNakStatus == 0x80)
                                            {
                                                Done = true;
                                                break;
                                            }
                                            else if ((uint)ackNakStatus == 0x81)
                                            { 
                                                _comLogger.LogWarning(String.Format("\r\n   SendMsg VSSP1: Received NAK0, Send message: {0,3}, Retry: {1}\r\n",SendMsgNo, retry));
                                            }
                                            else if ((uint)ackNakStatus == 0x82)
                                            {
                                                _comLogger.LogWarning(String.Format("\r\n   SendMsg VSSP1: Received NAK1, Send message: {0,3}, Retry: {1}\r\n", SendMsgNo, retry));
                                            }
                                            else
                                            {
                                                _comLogger.LogWarning(String.Format("\r\n   SendMsg VSSP1: Unrecognized ACK/NAK, Send message: {0,3}, Retry: {1}\r\n", SendMsgNo, retry));
                                            }

                                        }
                                        catch (TimeoutException toException)
                                        {
                                            // A timeout is a failed attempt, not an error; the
                                            // loop just sends the packet again.
                                            TOE = toException;
                                            Done = false;
                                            if ( LogVerbose )
                                            {
                                                _comLogger.LogWarning(String.Format("\r\n   SendMsg VSSP1: ACK/NAK timeout, Retry: {0}:\r\n {1}\r\n", retry, TOE));
                                            }
                                            else
                                            {
                                                _comLogger.LogWarning(String.Format("\r\n   SendMsg VSSP1: ACK/NAK timeout, Retry: {0}:\r\n", retry));
                                            }
                                        }
                                        finally
                                        {
                                            // focus tests and debug tool need a bit more time between commands
                                            if (SendMsgStr.Contains("BT") || SendMsgStr.Contains("EA") || SendMsgStr.Contains("CW")  )
                                            {
                                                // This pause runs after every attempt, whether it
                                                // succeeded or not: 100 ms when the body contains
                                                // BT, EA or CW, and 10 ms otherwise.
                                                Thread.Sleep(100);
                                            }
                                            else
                                            {
                                                Thread.Sleep(10);
                                            }
                                        }
                                    }

                                    // The port goes back to the reply timeout, so a following
                                    // receive is not governed by the longer ACK/NAK wait.
                                    SPort.ReadTimeout = ReplyWaitTimeout;

                                    if (!Done)
                                    {
                                        // retry has already been incremented past the limit here,
                                        // so retry - 1 is the index of the last attempt.
                                        _comLogger.LogError(String.Format("\r\n   SendMsg VSSP1: Exceeded maximum retries, Send message: {0,3}, Retry: {1}\r\n", SendMsgNo, retry - 1));
                                        // Only running out of attempts sets TOO_MANY_RETRIES. A
                                        // success on a later attempt leaves SendMsgState at
                                        // NO_ERROR.
                                        SendMsgState = eCommError.TOO_MANY_RETRIES;
                                    }
                                    break;
                                }
                            default:
                                {
                                    _comLogger.LogError(String.Format("\r\n   SendMsg: Unknown protocol: {0}\r\n", Protocol));
                                    // The exception thrown here is caught by the outer handler,
                                    // which records PORT_CLOSED as the final state.
                                    SendMsgState = eCommError.UNKNOWN_PROTOCOL;
                                    SendMsgSent = true;
                                    throw new Exception("Unknown Protocol");
                                    
                                }
                        } // end switch
                        // The counter advances once per message sent, however many retries it needed.
                        SendMsgNo = (byte)(SendMsgNo + 1);
                        // The lock is released here only on the normal path. When an exception
                        // occurs, the catch below releases it.
                        SendMsgRWLock.ReleaseWriterLock();
                    }
                    catch (Exception e)
                    {
                        E2 = e;
                        _comLogger.LogError("Error: " + E2.Message + " in SendMsg");
                        // Any exception that escapes the protocol branches, such as an IOException
                        // or InvalidOperationException from a port that has gone away, is recorded
                        // as PORT_CLOSED. The public methods then turn that into PortClosedEvent.
                        SendMsgState = eCommError.PORT_CLOSED;
                        
                        // Disconnect may already have set the lock to null, hence the check before
                        // releasing.
                        if (SendMsgRWLock != null)
                        {
                            if (SendMsgRWLock.IsWriterLockHeld)
                            {
                                SendMsgRWLock.ReleaseWriterLock();
                            }

                            if (SendMsgRWLock.IsReaderLockHeld)
                            {
                                SendMsgRWLock.ReleaseReaderLock();
                            }
                        }
                    }

                    // This is set on every path, success or failure, because callers poll it to
                    // learn that the worker has finished.
                    SendMsgSent = true;

                    inSendMsg = false;
                }
            }     // end while
            
            _comLogger.LogDebug(String.Format("\r\n   Thread ended: SendMsg\r\n"));
            SendMsgThr = null;
        }

        /// <summary>
        /// This is the receive worker and mirrors SendMsg. It wakes on an interrupt, holds the
        /// receive writer lock while it reads one message in the current protocol, stores the text,
        /// number and state in the shared receive fields, and then sets RcvMsgRdy. For VSSP1 it
        /// answers each attempt with one ACK or NAK byte and drains leftover input afterwards.
        /// </summary>
        private void ReceiveMsg(System.Object i)
        {
            UInt32 MsgNo = 0;
            UInt32 n;
            byte[] cRawPkt = null;
            UInt32 PktSize;
            byte[] cRcvPkt = new byte[2];
            Boolean Done;
            ePacketStatus Status = ePacketStatus.OK;
            int retry;
            Exception E1 = null;
            InvalidOperationException IOE1 = null;
            System.IO.IOException IOE2 = null;
            TimeoutException TOE = null;
            string DebugString = null;
            InvalidOperationException IOE0 = null;
            System.IO.IOException IOE5 = null;
            TimeoutException TOE0 = null;
            TimeoutException TOE1 = null;
            InvalidOperationException IOE2_0 = null;
            System.IO.IOException IOE3_0 = null;
            InvalidOperationException IOE4_0 = null;
            System.IO.IOException IOE5_0 = null;

            // A second start returns at once, so each handler has only one receive worker.
            if (RcvMsgThr != null)
            {
                _comLogger.LogDebug(String.Format("\r\n   Thread already started: ReceiveMsg\r\n"));
                return;
            }

            RcvMsgThr = Thread.CurrentThread;
            _comLogger.LogDebug(String.Format("\r\n   Thread started: ReceiveMsg\r\n"));

            while (TerminateThreads == false)
            {
                // Wait here until this thread is interrupted, as happens when the user receives a message
                try
                {
                    Thread.Sleep( System.Threading.Timeout.Infinite);
                }
                catch (ThreadInterruptedException)
                {
                    if (TerminateThreads == true)
                    {
                        break;
                    }
                    if (inReceiveMsg == true)
                    {
                        continue;
                    }

                    inReceiveMsg = true;

                    try
                    {
                        RcvMsgRWLock.AcquireWriterLock(-1);
                        // The reply timeout is applied on every request, so a change made by
                        // SetReplyTimeout takes effect on the next receive.
                        SPort.ReadTimeout = ReplyWaitTimeout;
                        switch (Protocol)
                        {
                            case eProtocol.BINARY:
                                {   // Blocking read times out with exception when nothing found within ReceiveTime Out.
                                    try
                                    {
                                        RcvMsgStr = "";
                                        // Reads exactly RcvMsgExpectedLength bytes and widens each
                                        // to a char. With a length of 0 nothing is read and the
                                        // message is empty.
                                        for (n = 0; n < RcvMsgExpectedLength; n++)
                                        {
                                            char ch = (char)(byte)SPort.ReadByte();
                                            RcvMsgStr = RcvMsgStr + ch;
                                        }
                                    }
                                    catch (TimeoutException toException)
                                    {
                                        // On a timeout the partial data is dropped and the input
                                        // buffer is discarded, so the next read starts on fresh
                                        // bytes. RcvMsgState stays NO_ERROR.
                                        TOE = toException;
                                        RcvMsgStr = "";
                                        SPort.DiscardInBuffer();  
                                        if (LogVerbose)
                                        {
                                            _comLogger.LogWarning(String.Format("\r\n   ReceiveMsg BINARY: Receive message timeout:\r\n {0}\r\n", TOE.ToString()));
                                        }
                                        else
                                        {
                                            _comLogger.LogWarning(String.Format("\r\n   ReceiveMsg BINARY: Receive message timeout:\r\n"));
                                        }
                                    }
                                    catch (System.IO.IOException ioException)
                                    {
                                        IOE5 = ioException;
                                        if (LogVerbose)
                                        {
                                            _comLogger.LogWarning(String.Format("\r\n   ReceiveMsg BINARY: Receive message, IOException:\r\n {0}\r\n", IOE5.ToString()));
                                        }
                                        else
                                        {
                                            _comLogger.LogWarning(String.Format("\r\n   ReceiveMsg BINARY: Receive message, IOException:\r\n"));
                                        }
                                        // I/O and invalid-operation errors are logged and followed
                                        // by a one-second pause. They do not change RcvMsgState.
                                        System.Threading.Thread.Sleep( 1000);
                                    }
                                    catch (InvalidOperationException ioe)
                                    {
                                        IOE0 = ioe;
                                        if (LogVerbose)
                                        {
                                            _comLogger.LogWarning(String.Format("\r\n   ReceiveMsg BINARY: Receive message, invalid operation exception:\r\n {0}\r\n", IOE0.ToString()));
                                        }
                                        else
                                        {
                                            _comLogger.LogWarning(String.Format("\r\n   ReceiveMsg BINARY: Receive message, invalid operation exception:\r\n"));
                                        }
                                        System.Threading.Thread.Sleep( 1000);
                                    }
                                    break;
                                }
                            case eProtocol.TEXT_LF:
                                {
                                    // Text messages carry no number, so RcvMsgNo is reported as 0.
                                    RcvMsgNo = 0;
                                    try
                                    {
                                        // ReadLine returns the text without its terminating
                                        // NewLine and throws TimeoutException once
                                        // ReplyWaitTimeout passes without one.
                                        RcvMsgStr = SPort.ReadLine();
                                    }
                                    catch (TimeoutException toException)
                                    {
                                        TOE0 = toException;
                                        RcvMsgStr = "";
                                        SPort.DiscardInBuffer();
                                        if (LogVerbose)
                                        {
                                            _comLogger.LogWarning(String.Format("\r\n   ReceiveMsg TEXT_LF: Receive message timeout:\r\n {0}\r\n", TOE0.ToString()));
                                        }
                                        else
                                        {
                                            _comLogger.LogWarning(String.Format("\r\n   ReceiveMsg TEXT_LF: Receive message timeout:\r\n"));
                                        }
                                    }
                                    catch (System.IO.IOException ioException)
                                    {
                                        IOE2 = ioException;
                                        if (LogVerbose)
                                        {
                                            _comLogger.LogWarning(String.Format("\r\n   ReceiveMsg TEXT_LF: Receive message, IOException:\r\n {0}\r\n", IOE2.ToString()));
                                        }
                                        else
                                        {
                                            _comLogger.LogWarning(String.Format("\r\n   ReceiveMsg TEXT_LF: Receive message, IOException:\r\n"));
                                        }
                                        System.Threading.Thread.Sleep( 1000);
                                    }
                                    catch (InvalidOperationException ioe)
                                    {
                                        IOE1 = ioe;
                                        if (LogVerbose)
                                        {
                                            _comLogger.LogWarning(String.Format("\r\n   ReceiveMsg TEXT_LF: Receive message, invalid operation exception:\r\n {0}\r\n", IOE1.ToString()));
                                        }
                                        else
                                        {
                                            _comLogger.LogWarning(String.Format("\r\n   ReceiveMsg TEXT_LF: Receive message, invalid operation exception:\r\n"));
                                        }
                                        System.Threading.Thread.Sleep( 1000);
                                    }
                                    break;
                                }
                            case eProtocol.VSSP1:
                                {
                                    // 260 bytes hold the largest possible packet: a 255-byte body
                                    // plus five bytes of framing.
                                    PktSize = 260;
                                    cRawPkt = new byte[PktSize];
                                    cRcvPkt = new byte[2];
                                    Done = false;
                                    // Both the attempt index and the cumulative RcvRetryCounter
                                    // must stay within Retries.Value. Example: with a limit of 1
                                    // and the counter already at 1, attempt 0 runs, then attempt 1
                                    // runs and raises the counter to 2. After that, every later
                                    // message gets no attempt at all until ClearRcvRetryCounter is
                                    // called.
                                    for (retry = 0; (retry <= Retries.Value)
                                        && (RcvRetryCounter <= Retries.Value); retry++)
                                    {
                                        if (retry > 0)
                                            RcvRetryCounter++;
                                        // If not reading too fast, the first read returns the Packet start character
                                        _comLogger.LogDebug("The read timeout is " + SPort.ReadTimeout);
                                        try
                                        {
                                            // The first three bytes are the header: start, body
                                            // length and message number.
                                            for (n = 0; n < 3; n++)
                                            {
                                                cRawPkt[n] = (Byte)SPort.ReadByte();
                                            }
                                            // Resynchronisation when the first byte is not a
                                            // packet start. The code first looks for 0x83 among
                                            // the bytes already read. Failing that, it keeps
                                            // reading one byte at a time until a start or LF
                                            // appears, the buffer limit is reached or no input is
                                            // waiting.
                                            if (cRawPkt[0] != 0x83)
                                            {
                                                _comLogger.LogError("ReceiveMsg did not receive PacketStart");
                                                _comLogger.LogError(StrMethods.charArrayToString(cRawPkt));

                                                _comLogger.LogError("Flush Input and retry");
                                                Thread.Sleep(10);//allowing time for the buffer to finish collecting and prevent overwritting
                                                               //if there is a packet star in the buffer store it as the first char 
                                                UInt32 l=0;
                                                while ((++l < n) && (cRawPkt[l] != 0x83))
                                                {
                                                    //Find start of packet 
                                                }
                                                //Check to see if a packet start was find if not move forward.
                                                if (cRawPkt[l] != 0x83)
                                                {
                                                    l--;                                        //allow space for the packet start so that it will be decoded
                                                    while (
                                                        (SPort.BytesToRead > 0)
                                                        && (cRawPkt[l] != 0x83) && (cRawPkt[l] != 0xa)
                                                        && (l < PktSize)
                                                    )
                                                    {
                                                        cRawPkt[++l] = (Byte)SPort.ReadByte();
                                                        //Give the buffer some time to process.
                                                        Thread.Sleep(10);
                                                    }
                                                }
                                                // The bytes collected so far are logged in readable
                                                // form, with header, trailer and control bytes shown
                                                // in hex.
                                                DebugString = PacketToDebugString(cRawPkt, l);
                                                _comLogger.LogError("Got " + DebugString);
                                                //If the packet start has been fond correct the packet form.
                                                if (cRawPkt[l] == 0x83)
                                                {

                                                    UInt32 nRemainingCharsAvailable;
                                                   
                                                    // Copy the remaining characters we have already read from the old to the
                                                    // new start of the buffer.
                                                    if (l < 3)
                                                    {
                                                        // Example: a start found at index 1 leaves 3 - (1 +
                                                        // 1) = 1 header byte already read after it. That
                                                        // byte is copied to index 1 and index 2 is read from
                                                        // the port. A start found at index 2 or later leaves
                                                        // none, so both header bytes are read fresh.
                                                        nRemainingCharsAvailable = (UInt32)(3 - (l + 1));
                                                    }
                                                    else
                                                    {
                                                        nRemainingCharsAvailable = 0;
                                                    }
                                                    cRawPkt[0] = 0x83;
                                                    for (n = 1; (n < 3) && (n < PktSize); n++)
                                                    {
                                                        if (n <= nRemainingCharsAvailable)
                                                        {
                                                            cRawPkt[n] = cRawPkt[n + l];
                                                        }
                                                        else
                                                        {
                                                            cRawPkt[n] = (Byte)SPort.ReadByte();
                                                        }
                                                    }
                                                }
                                                else
                                                {   // Packet start not detected in flushed data.
                                                    // Request a new packet.
                                                    cRcvPkt[0] = 0x81;
                                                    // When no start is found, a single NAK (0x81) asks
                                                    // the instrument to resend. The loop then moves to
                                                    // the next attempt without the normal reply write.
                                                    SPort.Write(cRcvPkt, 0, 1);
                                                    RcvMsgState = eCommError.NO_PACKET_START;
                                                    continue;
                                                }
                                            }
                                            // The length byte drives the rest of the read. A
                                            // length of 4 means 4 + 5 = 9 bytes in all, so bytes 3
                                            // through 8 are read here.
                                            UInt32 RawPktLen = cRawPkt[1];

                                            // Read the remainder of the packet.
                                            UInt32 Rawlength = RawPktLen + 5;
                                            for (n = 3; n < Rawlength; n++)
                                            {
                                                cRawPkt[n] = (Byte)SPort.ReadByte();
                                            }
                                            // The decode checks start, length, end and checksum in
                                            // that order, and the reply byte is chosen from its
                                            // result.
                                            Status = DecodeVSSP1Packet(cRawPkt, Rawlength, ref RcvMsgStr, ref MsgNo);
                                            // Only the low byte of the decoded number is kept;
                                            // DecodeVSSP1Packet takes it from the third byte of
                                            // the packet.
                                            RcvMsgNo = (byte)MsgNo;
                                            if (Status == ePacketStatus.OK)
                                            {
                                                // Packet received without error.  Send ACK
                                                cRcvPkt[0] = 0x80;
                                            }
                                            else
                                            {
                                                cRcvPkt[0] = 0x81;
                                                _comLogger.LogWarning("ReceiveMsg VSSP1: Error " + (ePacketStatus)Status + " in Packet");
                                                _comLogger.LogWarning("Packet was " + cRawPkt);
                                                _comLogger.LogWarning("Receive String " + RcvMsgStr);
                                            }

                                            // The status value minus 0x80 selects the case. 0
                                            // marks the packet done; 1 to 4 record checksum,
                                            // length, start and end errors in RcvMsgState. Any
                                            // other value leaves the state unchanged.
                                            switch ((Int16)Status - 0x80)
                                            {
                                                case 0:
                                                    {
                                                        Done = true;
                                                        break;
                                                    }
                                                case 1:
                                                    {
                                                        _comLogger.LogWarning(String.Format("\r\n   ReceiveMsg VSSP1: Packet checksum error, Receive message: {0,3}, Retry: {1}\r\n", RcvMsgNo, retry));
                                                        RcvMsgState = eCommError.CHECKSUM_ERROR;
                                                        break;
                                                    }
                                                case 2:
                                                    {
                                                        _comLogger.LogWarning(String.Format("\r\n   ReceiveMsg VSSP1: Packet length error, Receive message: {0,3}, Retry: {1}\r\n", RcvMsgNo, retry));
                                                        RcvMsgState = eCommError.WRONG_LENGTH;
                                                        break;
                                                    }
                                                case 3:
                                                    {
                                                        _comLogger.LogWarning(String.Format("\r\n   ReceiveMsg VSSP1: Invalid packet start character, Receive message: {0,3}, Retry: {1}\r\n", RcvMsgNo, retry));
                                                        RcvMsgState = eCommError.WRONG_STARTCHAR;
                                                        break;
                                                    }
                                                case 4:
                                                    {
                                                        _comLogger.LogWarning(String.Format("\r\n   ReceiveMsg VSSP1: Invalid packet end character, Receive message: {0,3}, Retry: {1}\r\n", RcvMsgNo, retry));
                                                        RcvMsgState = eCommError.WRONG_ENDCHAR;
                                                        break;
                                                    }
                                            }
                                        }
                                        catch (TimeoutException toException)
                                        {
                                            TOE1 = toException;
                                            Done = false;
                                            RcvMsgStr = "";
                                            // A timeout while reading the header or body is
                                            // answered with a NAK, so the instrument resends.
                                            cRcvPkt[0] = 0x81;
                                            if (LogVerbose)
                                            {
                                                _comLogger.LogWarning(String.Format("\r\n   ReceiveMsg VSSP1: Receive message timeout, Retry: {0}:\r\n {1}\r\n", retry, TOE1.ToString()));
                                            }
                                            else
                                            {
                                                _comLogger.LogWarning(String.Format("\r\n   ReceiveMsg VSSP1: Receive message timeout, Retry: {0}:\r\n", retry));
                                            }
                                        }
                                        catch (System.IO.IOException ioException)
                                        {
                                            // These errors do not choose a reply byte, so the
                                            // write below sends whatever cRcvPkt[0] already holds.
                                            IOE5_0 = ioException;
                                            if (LogVerbose)
                                            {
                                                _comLogger.LogWarning(String.Format("\r\n   ReceiveMsg VSSP1: Receive message, IOException:\r\n {0}\r\n", IOE5_0.ToString()));
                                            }
                                            else
                                            {
                                                _comLogger.LogWarning(String.Format("\r\n   ReceiveMsg VSSP1: Receive message, IOException:\r\n"));
                                            }
                                            System.Threading.Thread.Sleep( 1000);
                                        }
                                        catch (InvalidOperationException ioe)
                                        {
                                            IOE4_0 = ioe;
                                            if (LogVerbose)
                                            {
                                                _comLogger.LogWarning(String.Format("\r\n   ReceiveMsg VSSP1: Receive message, invalid operation exception:\r\n {0}\r\n", IOE4_0.ToString()));
                                            }
                                            else
                                            {
                                                _comLogger.LogWarning(String.Format("\r\n   ReceiveMsg VSSP1: Receive message, invalid operation exception:\r\n"));
                                            }
                                            System.Threading.Thread.Sleep( 1000);
                                        }
                                       
                                        try
                                        {
                                            // One reply byte is written per attempt: ACK after a
                                            // good packet, NAK after a bad or missing one. Write
                                            // errors are logged and the loop continues.
                                            SPort.Write(cRcvPkt, 0, 1);
                                        }
                                        catch (System.IO.IOException ioException)
                                        {
                                            IOE3_0 = ioException;
                                            if (LogVerbose)
                                            {
                                                _comLogger.LogWarning(String.Format("\r\n   ReceiveMsg VSSP1: Receive message, IOException:\r\n {0}\r\n", IOE3_0.ToString()));
                                            }
                                            else
                                            {
                                                _comLogger.LogWarning(String.Format("\r\n   ReceiveMsg VSSP1: Receive message, IOException:\r\n"));
                                            }
                                            System.Threading.Thread.Sleep( 1000);
                                        }
                                        catch (InvalidOperationException ioe)
                                        {
                                            IOE2_0 = ioe;
                                            if (LogVerbose)
                                            {
                                                _comLogger.LogWarning(String.Format("\r\n   ReceiveMsg VSSP1: Receive message, invalid operation exception:\r\n {0}\r\n", IOE2_0.ToString()));
                                            }
                                            else
                                            {
                                                _comLogger.LogWarning(String.Format("\r\n   ReceiveMsg VSSP1: Receive message, invalid operation exception:\r\n"));
                                            }
                                            System.Threading.Thread.Sleep( 1000);
                                        }

                                        // A good packet stops the attempts. Otherwise the next
                                        // pass expects the instrument's resent packet.
                                        if (Done)
                                        {
                                            break;
                                        }
                                    }

                                    _comLogger.LogDebug("Flush any remaining characters from the input buffer");
                                    // After the attempts, everything still waiting on the port is
                                    // read and thrown away through FindPacketEnd, so the next
                                    // receive starts cleanly at a new packet. A timeout while
                                    // draining is only logged.
                                    Thread.Sleep(5);

                                    while ((SPort.BytesToRead > 0) && (TerminateThreads == false))
                                    {
                                        try
                                        {
                                            // 32 (a space) is the seed byte, so the drain does not
                                            // start by treating index 0 as a packet start or an
                                            // LF.
                                            FindPacketEnd(32);
                                            Thread.Sleep(5);
                                        }
                                        catch (TimeoutException)
                                        {   //while clearing buffer timeout.
                                            _comLogger.LogWarning(String.Format("Timeout while clearing buffer with {0} bytes to read.", SPort.BytesToRead));
                                        }
                                    }                                 

                                    _comLogger.LogDebug("Done Flushing the input buffer");
                                  
                                    if (!Done)
                                    { 
                                        _comLogger.LogError(String.Format("\r\n   ReceiveMsg VSSP1: Exceeded maximum retries, Receive message: {0,3}, Retry: {1}\r\n", RcvMsgNo, retry - 1));
                                        // A failure after all attempts always ends as TIMEOUT,
                                        // replacing the specific packet error recorded on the last
                                        // attempt.
                                        RcvMsgState = eCommError.TIMEOUT;
                                    }
                                    break;
                                }
                            default:
                                {
                                    RcvMsgStr = "";
                                    RcvMsgNo = 0;   // should never get called
                                    break;
                                }
                        } // end switch
                        _comLogger.LogInfo("ReceiveMsg: " + RcvMsgStr);
                        RcvMsgRWLock.ReleaseWriterLock();
                    }   //End Try
                    catch (Exception e)
                    {
                        E1 = e;
                        _comLogger.LogError("Error: " + E1.Message + " in ReceiveMsg");
                        // Any exception not handled inside the protocol branches, for example from
                        // a null SPort, is reported as PORT_CLOSED.
                        RcvMsgState = eCommError.PORT_CLOSED;
                        if (RcvMsgRWLock != null && RcvMsgRWLock.IsWriterLockHeld)
                        {
                            RcvMsgRWLock.ReleaseWriterLock();
                        }
                    }
                    
                    // This is set on every path, so the caller's wait loop always ends.
                    RcvMsgRdy = true;

                    inReceiveMsg = false;
                }     // End catch

            } // end while (TerminateThreads == false)

            _comLogger.LogDebug(String.Format("\r\n   Thread ended: ReceiveMsg\r\n"));
            RcvMsgThr = null;
        }

        /// <summary>
        /// Builds the start byte 131 (0x83), the body length, the low byte of aMsgNo, one byte per
        /// body character, an 8-bit sum of all the preceding bytes, and LF. Example: body "A" with
        /// number 0 gives 131, 1, 0, 65, then (131+1+0+65) mod 256 = 197, then 10. A body of 256
        /// characters would store a length of 0, because the byte cast keeps only the low eight
        /// bits.
        /// </summary>
        private byte[] MakeVSSP1Packet(String aBody,  UInt32 aMsgNo)
        {
            UInt32 n, m;
            byte[] cPkt = null;
            byte[] cPkt0 = null;
            UInt32 VSSP1PktHeaderSize = 3;

            UInt32 StrLength = (UInt32) aBody.Length;
            UInt32 PktSize = StrLength + 5;
            cPkt = new byte[PktSize];

            cPkt[0] = 131; // Packet start character 
            cPkt[1] = (Byte)StrLength;
            cPkt[2] = (Byte)(aMsgNo);

            n = VSSP1PktHeaderSize;
            for (m = 0; m < StrLength; m++)
            {
                cPkt[n] = (Byte)aBody[(int)m];
                n = n + 1;
            }

            // calculate and insert checksum
            Checksum = 0;
            // The byte cast wraps the sum at 256, so only its low eight bits are kept.
            for (n = 0; n < VSSP1PktHeaderSize + StrLength; n++)
            {
                Checksum = (byte)(Checksum + cPkt[n]);
            }
            cPkt[VSSP1PktHeaderSize + StrLength] = Checksum;
            cPkt[VSSP1PktHeaderSize + StrLength + 1] = 10;
            cPkt0 = cPkt;
            return cPkt0;
        }


        /// <summary>
        /// Checks a received packet of aRawPktSize bytes in this order: size at least 5, start byte
        /// 0x83, length byte plus 5 equal to the size, LF at the end, then the checksum. The first
        /// failed check decides the status. aMsgNo is set whenever the size is at least 5, and
        /// aContent is filled once the length matches, even if the end or checksum check then
        /// fails.
        /// </summary>
        private ePacketStatus DecodeVSSP1Packet(byte[] aRawPkt, UInt32 aRawPktSize, ref string aContent, ref UInt32 aMsgNo)
        {
            UInt32 n;
            ePacketStatus Status;
           
            
            UInt32 VSSP1PktHeaderSize = 3;      // size of SOT, length and No fields
            UInt32 PktSize = aRawPktSize;
            UInt32 StrLength;
            byte StartChar;
            byte EndChar;


            aContent = "";

            if (PktSize < 5)
            {
                Status = ePacketStatus.ERR_LENGTH;
            }
            else
            {

                aMsgNo = aRawPkt[2];
                StartChar = aRawPkt[0];
                if (StartChar != 0x83)
                {
                    Status = ePacketStatus.ERR_STARTCHAR;
                }
                else
                {
                    StrLength = (UInt32)aRawPkt[1];
                    if ((StrLength + 5) != PktSize)
                    {
                        Status = ePacketStatus.ERR_LENGTH;
                    }
                    // Only decode if the received data is as large as expected

                    else
                    {
                        for (n = VSSP1PktHeaderSize; n < (PktSize - 2); n++)
                            aContent = aContent + (char)aRawPkt[n];
                        EndChar = aRawPkt[PktSize - 1];
                        if (EndChar != 0xa)
                        {
                            Status = ePacketStatus.ERR_ENDCHAR;
                        }
                        else
                        {
                            Checksum = aRawPkt[PktSize - 2];
                            TstChecksum = 0;
                            for (n = 0; n < (PktSize - 2); n++)
                            {
                                // Each byte is added through an sbyte cast and then cut back to a
                                // byte. Modulo 256 this matches the unsigned sum in
                                // MakeVSSP1Packet: 131 becomes -125, and 0 - 125 cast to a byte is
                                // 131 again, so 131, 1, 0, 65 still sum to 197.
                                TstChecksum = (byte)(TstChecksum + (sbyte)aRawPkt[n]);
                            }
                            if (TstChecksum != Checksum)
                            {
                                Status = ePacketStatus.ERR_CHKSUM;
                            }
                            else
                            {
                                Status = ePacketStatus.OK;
                            }
                        }
                    }
                }
            }
            return Status;
        }

       
       

        /// <summary>
        /// Marks the positions that PacketToDebugString prints in hex: the three header bytes at
        /// the start, and the checksum and LF at end - 2 and end - 1, where end = start + length
        /// byte + 5. Example: a start at 0 with length 4 gives true at indices 0, 1, 2, 7 and 8.
        /// </summary>
        [return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        private bool IsPacketHeaderChar(uint packetStartChar, UInt32 packetSize, UInt32 i)
        {
            UInt32 packetEndChar = packetStartChar + packetSize + 5;  // CharIndex of packet end

            // MaxValue means no start byte has been seen yet, so no position counts as a header
            // byte.
            if (packetStartChar == UInt32.MaxValue)
            {
                return false;  // Valid packets can't start from max_value.
            }

            if ((i == packetStartChar)
                || (i == packetStartChar + 1)
                || (i == packetStartChar + 2))
            {
                return true;
            }
            else if ((i == packetEndChar - 1)
                || (i == packetEndChar - 2))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Turns size bytes into log text. Printable ASCII 32..126 appears as characters; control
        /// bytes, high bytes and header or trailer positions appear as " 0x.." in lowercase hex.
        /// For example, 131, 1, 0, 65, 197, 10 become " 0x83  0x1  0x0 A 0xc5  0xa ".
        /// </summary>
        private string PacketToDebugString(byte[] cPkt, UInt32 size)
        {
            UInt32 i;
            String Output = null;
            UInt32 packetStartChar = UInt32.MaxValue;
            UInt32 packetSize = 0;

            Output = "";
            for (i = 0; i < size; i++)
            {
                if (cPkt[i] == 0x83)
                {
                    packetStartChar = i;
                    // The byte after each 0x83 is taken as that packet's length, and a later 0x83
                    // replaces the earlier one as the reference for header positions.
                    packetSize = cPkt[i+1];
                }

                if (IsPacketHeaderChar(packetStartChar, packetSize, i)
                    || (cPkt[i] < 32)
                    || (cPkt[i] > 126))
                {
                    Output = Output + " 0x" + Convert.ToString(Convert.ToInt32(cPkt[i]), 16) + " ";
                }
                else
                {
                    Output = Output + Convert.ToChar(cPkt[i]);
                }
            }

            return Output;
        }



        /// <summary>
        /// Reads bytes from the port and logs them to skip over the rest of an unwanted packet. The
        /// byte already read (AckNakStatus) is placed at index 0. Before any start byte, reading
        /// stops at LF; after a 0x83 it runs to the packet's declared end instead, since an LF may
        /// appear inside a body. It also stops when no input is waiting or the 260-byte buffer
        /// fills, and it returns the number of bytes held.
        /// </summary>
        private UInt32 FindPacketEnd(Byte AckNakStatus, byte[] aBuff = null)
        {
            byte[] CStrBuff = null;
            UInt32 CRxCharCounter;
            UInt32 RawPktLen;
            string DebugString = null;
            UInt32 PktSize = 260;
            CStrBuff = aBuff ?? new byte[PktSize];
            CRxCharCounter = 0;
            bool lookingForStart = true;
            Boolean SGK_Cmd = false;

            DebugString = "";
            UInt32 PacketStartChar = UInt32.MaxValue;
            uint packetSize = 0;
            UInt32 ChkBufferSize = PktSize;

            CStrBuff[0] = AckNakStatus;
            // The stop conditions are checked before each read: no bytes waiting, the check limit
            // reached, or an LF as the current byte while still looking for a start.
            while ((SPort.BytesToRead > 0) && (CRxCharCounter < ChkBufferSize) && ((lookingForStart == false) || (CStrBuff[CRxCharCounter] != 0xa)))
            {
                if ((CStrBuff[CRxCharCounter] == 0x83) && (SPort.BytesToRead > 0))
                {
                    PacketStartChar = CRxCharCounter;
                    CRxCharCounter++;
                    CStrBuff[CRxCharCounter] = (Byte)(SPort.ReadByte());
                    // Example: a length byte of 4 gives packetSize 9. With the start at index 0,
                    // the limit becomes 8, the index of that packet's LF, so reading stops once
                    // the whole packet is held. A length of 255 gives 260, which does not fit the
                    // buffer, so the limit becomes 259 and LF scanning resumes.
                    packetSize = (uint)(CStrBuff[CRxCharCounter] + 5);
                    if (packetSize >= PktSize)
                    {
                        packetSize = 0;
                        ChkBufferSize = PktSize - 1;
                        lookingForStart = true;
                    }
                    else
                    {
                        ChkBufferSize = PacketStartChar + packetSize - 1;
                        lookingForStart = false;
                    }
                }

                if ((CStrBuff[CRxCharCounter] == 0xa))
                {
                    if ((CRxCharCounter == (PacketStartChar + 2)) || (CRxCharCounter == (PacketStartChar + packetSize - 3)))
                    { SGK_Cmd = true; }
                    else
                    {
                       SGK_Cmd = false;
                     }
                }

                CRxCharCounter++;
                // The 2 ms pause gives the port time to receive the next bytes before BytesToRead
                // is checked again.
                CStrBuff[CRxCharCounter] = (Byte)(SPort.ReadByte());
                System.Threading.Thread.Sleep(2);
                
            }
          

            RawPktLen = CRxCharCounter + 1;
            DebugString = PacketToDebugString(CStrBuff, RawPktLen);
            _comLogger.LogWarning("Remainder of message " + DebugString);
            return RawPktLen;
        }

        /// <summary>
        /// Fault injection with a byte countdown that carries across calls. If the countdown
        /// exceeds this buffer's aPktContentSize, the size is subtracted and nothing is changed.
        /// Otherwise the byte at countdown - 1 is increased by one (255 wraps to 0), a new interval
        /// is drawn and the corruption count rises. At most one byte changes per call, and the
        /// buffer is changed in place and returned.
        /// </summary>
        private byte[] MangleSndPkt(byte[] aSndPkt, int aPktContentSize, byte aSndMsgNo, int aRetry)
        {
            byte[] mangledSndPkt = null;
            int n;

            mangledSndPkt = aSndPkt;

            // Example: a countdown of 150 with 40-byte packets leaves 110, 70 and 30 after three
            // packets. The fourth packet then has its byte at index 29 changed, which is the 150th
            // byte sent in total.
            if (CorruptSendByteIntervalCounter > aPktContentSize)
            {
                CorruptSendByteIntervalCounter = CorruptSendByteIntervalCounter - aPktContentSize;
            }
            else
            {
                n = CorruptSendByteIntervalCounter - 1;
                mangledSndPkt[n] = (byte)((mangledSndPkt[n] + 1) & 0xff);

                CorruptSendByteInterval = RandCorruptSendByteInterval.GetNextPointMinMax
                    ( TParams.MinCorruptSendByteInterval, TParams.MaxCorruptByteInterval );
                CorruptSendByteIntervalCounter = CorruptSendByteInterval;
                CorruptedSendByteCount = CorruptedSendByteCount + 1;
            }

            return mangledSndPkt;
        }


        // Implement IDisposable.
        // Do not make this method virtual.
        // A derived class should not be able to override this method.
        public void Dispose()
        {
            // Disposing runs Disconnect through DisposeManaged, which closes the port and stops
            // both workers.
            Dispose(true); // destructor for MC++ <--> C# interface
            // Take yourself off of the finalization queue 
            // to prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }

        // If disposing equals true, the method has been called directly
        // or indirectly by a user's code and the port and threads are shut down.
        protected virtual void Dispose([MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] Boolean b)
        {
            // Only the disposing path does any work; a call with false does nothing.
            if (b)
            {
                this.DisposeManaged();
            }
        }        
    }
}
