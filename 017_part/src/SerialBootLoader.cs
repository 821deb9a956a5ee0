/*
 * Drives a firmware update over one serial port. It finds the instrument by sending "id" and
 * switching between 9600 and 115200 baud. It then puts the device into download mode with a
 * command chosen from the device's identity, streams a hex file to it line by line while checking
 * the replies, and restarts it with "g". UpdateBootloader chains these steps: enter download mode,
 * load an updater image if the device is not already running it, load the main image, re-enter to
 * check the identity and version, then exit. Every protocol method shares _instrumentPort and
 * changes its BaudRate and ReadTimeout as it goes, so Init must supply an open port before any of
 * them runs.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.IO;
using System.IO.Ports;
using System.Threading;

public class SerialBootloader
{
    /// <summary>
    /// Optional log sink. When null, messages reach only the console, and only when _debugLevel
    /// allows it.
    /// </summary>
    protected StreamWriter _logFile;
    protected System.IO.Ports.SerialPort _instrumentPort;
    /// <summary>
    /// _debugMode adds command/response logging. _debugLevel is a separate console threshold; it
    /// starts at 0, so only level-0 messages are echoed until DebugLevel(n) raises it.
    /// </summary>
    protected bool _debugMode;
    protected int _debugLevel;
    /// <summary>
    /// When set, EnterDownloadMode sends "UR" instead of "UF" to an "RF Controller" host, and
    /// ReadFromInstrument waits up to 15 s per line.
    /// </summary>
    protected bool _updatePowerBoard;
    /// <summary>
    /// Set by EnterDownloadMode so that the next UpdateCursor call restarts the progress count.
    /// Init does not touch it, so a new object starts with false.
    /// </summary>
    protected bool _resetIndex;
    /// <summary>
    /// When true, UpdateBootloader skips the check that rejects a bootloader older than
    /// _firmwareVersion.
    /// </summary>
    protected bool _downgradeVersion;

    /// <summary>
    /// Used twice: as the folder name under _firmwarePath that holds the hex files, and, parsed
    /// with Convert.ToInt32, as the lowest bootloader version accepted. It must therefore stay
    /// numeric.
    /// </summary>
    protected string _firmwareVersion;
    /// <summary>
    /// Static, so it is shared by every instance; each Init recomputes it.
    /// </summary>
    protected static string _firmwarePath;

// Object constructors

    public SerialBootloader(System.IO.Ports.SerialPort instrumentPort, StreamWriter logFile, [MarshalAs(UnmanagedType.U1)] bool debug)
    {
        Init(instrumentPort, logFile, debug);
    }

    public SerialBootloader()
    {
        // Leaves the port null. Only DownloadHexfile checks for that, so Init must be called again
        // with a port before any other method that talks to the device.
        Init(null, null, false);
    }

    public void Init(System.IO.Ports.SerialPort instrumentPort, StreamWriter logFile, [MarshalAs(UnmanagedType.U1)] bool debug)
    {
        _logFile = logFile;
        _instrumentPort = instrumentPort;
        _debugMode = debug;
        _debugLevel = 0;
        _updatePowerBoard = false;
        _downgradeVersion = false;
        _firmwareVersion = "6637";
        // Derived from the executable's location; see setFirmwarePath.
        _firmwarePath = setFirmwarePath();
    }

    /// <summary>
    /// The log file, when present, receives every message. The console receives one only when
    /// _debugLevel is at least level, so level 0 always prints and higher levels need a higher
    /// DebugLevel setting.
    /// </summary>
    public void LogMessage(string msg, int level)
    {
        if (_logFile != null)
        {
            _logFile.WriteLine(msg);
        }
        if (_debugLevel >= level)
        {
            Console.WriteLine(msg);
        }
    }

    /// <summary>
    /// Behaves like LogMessage(msg, 1).
    /// </summary>
    public void LogMessage(string msg)
    {
        if (_logFile != null)
        {
            _logFile.WriteLine(msg);
        }
        if (_debugLevel >= 1)
        {
            Console.WriteLine(msg);
        }
    }

    /// <summary>
    /// Treats each character as its offset from '0' and weights the first by 16. For example, '1'
    /// and '2' give 1*16 + 2 = 18.
    /// </summary>
    public int hexToValue([MarshalAs(UnmanagedType.U2)] char hex1, [MarshalAs(UnmanagedType.U2)] char hex2)
    {
        int ret;
        int t;
        int val1;
        int val2;

        val1 = System.Convert.ToChar(hex1) - System.Convert.ToChar('0');
        val2 = System.Convert.ToChar(hex2) - System.Convert.ToChar('0');
        t = val1 * 16 + val2;
        ret = t;
        return ret;
    }

    /// <summary>
    /// which == 1 prints progress dots for DownloadHexfile. Any other value draws a spinner that
    /// redraws in place.
    /// </summary>
    public void UpdateCursor(int which)
    {
        // The first call after EnterDownloadMode restarts the count at 0, so each download's dots
        // start on a fresh count.
        if (_resetIndex)
        {
            Module1.o = 0;
            _resetIndex = false;
        }

        // Prints one dot every 20 calls, and on every 1580th call a dot plus a newline. That gives
        // 1580 / 20 = 79 dots per console line.
        if (which == 1)
        {
            Module1.o++;
            if ((Module1.o % 1580) == 0)
            {
                Console.WriteLine(".");
            }
            else if ((Module1.o % 20) == 0)
            {
                Console.Write(".");
            }
        }
        else
        {
            char t = new char();

            // Counter values 0–7 map twice onto the four spinner characters. Any other value
            // prints a blank and restarts at 0.
            switch (Module1.o)
            {
                case (0):
                case (4):
                    t = '-';
                    break;
                case (1):
                case (5):
                    t = '\\';
                    break;
                case (2):
                case (6):
                    t = '|';
                    break;
                case (3):
                case (7):
                    t = '/';
                    break;
                default:
                    t = ' ';
                    Module1.o = 0;
                    break;
            }
            // Wrapping at 8 keeps the next call inside the 0–7 cases.
            Module1.o++;
            if (Module1.o >= 8)
            {
                Module1.o = 0;
            }
            Console.Write(t);
            // The carriage return moves the caret back, so the next spinner character overwrites
            // this one.
            Console.Write("\r");
        }
    }


    /// <summary>
    /// The parameters hide the fields of the same names, so the port and flag passed in are the
    /// ones used; LogMessage still reads the field _debugLevel. Any exception, typically a read
    /// timeout, switches the baud rate between 9600 and 115200 and reopens the port. The sixth
    /// exception returns ret and leaves the port closed.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public bool TryInstrumentPort(System.IO.Ports.SerialPort _instrumentPort, [MarshalAs(UnmanagedType.U1)] bool _debugMode)
    {
        bool ret;
        String str = null;
        int tries;
        bool ret2;
        System.Exception e = null;

        str = "";
        tries = 0;
        ret = false;

        do
        {
            try
            {
                do
                {
                    _instrumentPort.WriteLine("id");
                    _instrumentPort.ReadTimeout = 500;
                    // The 500 ms ReadTimeout set above makes a silent device throw here, which
                    // triggers the baud switch in the catch block.
                    str = _instrumentPort.ReadLine();
                    if (str.Length > 1)
                    {
                        // ret becomes true on any reply longer than one character, but the inner
                        // loop keeps sending "id" until a reply contains the expected text.
                        ret = true; 
                        LogMessage("Connected to Instrument at " + _instrumentPort.BaudRate + " baud");
                    }
                } while (!str.Contains("Taldarix"));
            }
            catch (System.Exception exc_1)
            {
                e = exc_1;
                if (_debugMode)
                {
                    LogMessage("Timeout trying to communicate with instrument at " + _instrumentPort.BaudRate + " baud - " + e.Message);
                }
                if(_instrumentPort.BaudRate == 9600)
                {
                    _instrumentPort.BaudRate = 115200;
                }
                else
                {
                    _instrumentPort.BaudRate = 9600;
                }
                LogMessage("Try baud rate " + _instrumentPort.BaudRate + "\n", 2);
                tries++;
                // The port is closed before the retry limit is checked, so a false return leaves
                // it closed and the caller must reopen it.
                _instrumentPort.Close();
                if ( tries > 5)
                {
                    return ret;
                }
                _instrumentPort.Open();
            }

        } while (ret != true);
        if (_debugMode && ret == true)
        {
            LogMessage("Command - id --- Response - " + str);
        }
        ret2 = ret;

        return ret2;
    }

    /// <summary>
    /// Collects everything the device has sent. While bytes are waiting and no timeout has
    /// occurred, each ReadLine result is appended without its line ending. Otherwise, waiting bytes
    /// are read one at a time: codes 48–127 and space are kept as characters, and all others become
    /// their decimal value. For example, "1.2" becomes "1 46 2". If a ReadLine throws, the
    /// exception message is returned instead of the data read.
    /// </summary>
    public string ReadFromInstrument()
    {
        String readStr = null;
        String ret = null;
        int temp_integer;
        int bytesRead;
        System.Exception e = null;

        readStr = "";
        ret = null;

        bool gotTimeout = false;
        string ret2;

        // Saved so that the 15 s power-board timeout, or any timeout set here, is undone before
        // returning.
        int _prevTimeout = _instrumentPort.ReadTimeout;

        if (_updatePowerBoard)
        {
            _instrumentPort.ReadTimeout = (15000);
        }
        // The 30 ms pause gives the device time to start answering. If nothing is waiting, one
        // empty pass and a 10 ms sleep give it a second chance before an empty string is returned.
        System.Threading.Thread.Sleep(30);
        bytesRead = _instrumentPort.BytesToRead;
        do
        {
            if (bytesRead > 0 && gotTimeout == false)
            {
                try
                {
                    readStr = readStr + _instrumentPort.ReadLine();

                }
                catch (System.Exception exc_1)
                {
                    e = exc_1;

                    // Timeouts are expected at the end of a reply and are not logged. Either way,
                    // gotTimeout sends every later pass through the byte-by-byte branch.
                    if (e.Message.Contains("Timeout") == false)
                    {
                        LogMessage("Received Error " + e.Message);
                    }
                    gotTimeout = true;
                    ret = e.Message;
                }
            }
            else
            {
                for (int i = 0; i < bytesRead; i++)
                {
                    temp_integer = _instrumentPort.ReadByte();
                    if (temp_integer >= 48 && temp_integer < 128 || temp_integer == 32)
                    {
                        readStr = readStr + Convert.ToChar(temp_integer);
                    }
                    else
                    {
                        readStr = readStr + " " + temp_integer + " ";
                    }
                }
                LogMessage("Response is - " + readStr, 3);

                // Any accumulated text containing "failed" becomes the result, even if a ReadLine
                // error message was stored earlier.
                if (readStr.Contains("failed"))
                {
                    ret = readStr;
                }
                Thread.Sleep(10);
            }
            bytesRead = _instrumentPort.BytesToRead;
        } while (bytesRead > 0);

        if (ret == null)
        {
            ret = readStr;
        }

        _instrumentPort.ReadTimeout = _prevTimeout;
        ret2 = ret;

        return ret2;
    }

    /// <summary>
    /// Repeats ReadFromInstrument, pausing 120 ms between calls, until no bytes are waiting. It
    /// returns the total length of the text read; because non-printable bytes are rendered as
    /// decimal numbers, this can exceed the number of bytes received.
    /// </summary>
    public int FlushInputPort()
    {
        int ifl;
        String s = null;

        ifl = 0;
        while (_instrumentPort.BytesToRead != 0)
        {
            s = this.ReadFromInstrument();
            ifl = ifl + s.Length;
            LogMessage("Flush following from instrument", 2);
            LogMessage(s, 2);
            Thread.Sleep(120);
        }
        int ret = ifl;

        return ret;
    }

    /// <summary>
    /// Sends "v" and returns 0 when the reply lacks "Revision". Otherwise the number starts 10
    /// characters after the start of "Revision" and ends one character before the last '$'. For
    /// example, in "Revision: 1234 $" it starts at index 10 and ends at index 14, giving "1234". A
    /// number that cannot be parsed is logged, and 0 is returned.
    /// </summary>
    public int GetBootloaderVersion()
    {
        /* Determine Bootloader Version */

        String reply_str = null;
        String s = null;
        int start, stop, ret = default;
        System.Exception e = null;

        _instrumentPort.WriteLine("v");

        reply_str = ReadFromInstrument();
        int ret2;

        if (reply_str.Contains("Revision") == false)
        {
            ret = 0;
        }
        else
        {
            start = reply_str.IndexOf("Revision") + 10;
            int len;
            var tempPctSignStr = reply_str.LastIndexOf("$") - 1;
            len = tempPctSignStr - start;
            s = reply_str.Substring(start, len);
            try
            {
                ret = System.Convert.ToInt32(s);

            }
            catch (System.Exception exc_1)
            {
                e = exc_1;
                LogMessage("Cannot convert " + s + " to Integer");
                LogMessage(e.Message);
            }
        }

        ret2 = ret;
        return ret2;
    }

    /// <summary>
    /// Returns 0 when the device is in download mode and answering again. It returns -9 when the
    /// reconnect after switching to 115200 fails, and -3 on any exception, including an
    /// unidentified host after four "id" attempts.
    /// </summary>
    public int EnterDownloadMode()
    {
        string reply; ;
        String cmd = null;
        reply = null;
        int tries;
        hostType host = default;
        int ret;
        System.Exception e = null;

        ret = 0;
        host = (hostType)0;

        // The pause and flush discard leftover output, so the "id" reply is read on its own.
        System.Threading.Thread.Sleep(500);
        FlushInputPort();

        try
        {
            cmd = "UF";
            tries = 4;

            do
            {
                ret = 0;
                _instrumentPort.WriteLine("id");
                reply = ReadFromInstrument();
                // The order of checks matters: a reply naming both "Bootloader" and another host
                // matches the earlier branch, and "Bootloader Updater" falls to the last branch
                // with "uf".
                if (reply.Contains("RF Controller"))
                {
                    host = (hostType)CovBootloader.RF_CONTROLLER;
                    if (_updatePowerBoard == true)
                    {
                        cmd = "UR";
                    }
                    else
                    {
                        cmd = "UF";
                    }
                }
                else if (reply.Contains("RF Power Board"))
                {
                    host = (hostType)CovBootloader.RF_PA;
                    cmd = "uf";
                }
                else if (reply.Contains("Template"))
                {
                    host = (hostType)CovBootloader.CONTROLLER;
                    cmd = "U";
                }
                else if (reply.Contains("Bootloader"))
                {
                    host = (hostType)CovBootloader.BOOTLOADER;
                    cmd = "uf";
                }
                else
                {
                    host = 0;
                    if (string.IsNullOrEmpty(reply) == false)
                    {
                        LogMessage("Bad Reply to ID request " + reply);
                    }
                    ret = -99;
                }
                tries = tries - 1;
            } while ((int)host == 0 && tries > 0);

            // The loop only ends with host 0 once tries reaches 0, so this always throws here, and
            // the catch turns that into -3.
            if ((int)host == 0 && tries == 0)
            {
                throw new System.Exception("Unknown Host");
            }
            FlushInputPort();
            tries = 3;
            do
            {
                // Up to three sends, each followed by a 750 ms wait. Execution continues even if
                // no reply contains "UF"; that case is only logged, in debug mode.
                _instrumentPort.WriteLine(cmd);

                System.Threading.Thread.Sleep(750);

                reply = ReadFromInstrument();

                if (_debugMode)
                {
                    LogMessage("Command - " + cmd + " --- Response - " + reply);
                }

                tries = tries - 1;
                // A "CF" reply causes the RF board and controller error values to be read and
                // logged. The "CW" reply is discarded, and the command is sent once more within
                // the same attempt.
                if (reply.Contains("CF"))
                {
                    _instrumentPort.WriteLine("GR");
                    reply = ReadFromInstrument();
                    LogMessage("RF Board Error Number - " + reply);

                    _instrumentPort.WriteLine("GS");
                    reply = ReadFromInstrument();
                    LogMessage("RF Board Error String - " + reply);

                    _instrumentPort.WriteLine("CN");
                    reply = ReadFromInstrument();
                    LogMessage("Controller Board Error Number- " + reply);

                    _instrumentPort.WriteLine("CW");
                    reply = ReadFromInstrument();

                    _instrumentPort.WriteLine(cmd);
                    reply = ReadFromInstrument();
                }

            } while ((reply.Contains("UF") == false) && tries > 0);

            if ((reply.Contains("UF") == false) && _debugMode == true)
            {
                LogMessage("Response to " + cmd + " did not contain UF");
            }
            FlushInputPort();
            // Download mode is expected at 115200. TryInstrumentPort may still settle on 9600 if
            // probing at this rate fails.
            _instrumentPort.BaudRate = (115200);
            System.Threading.Thread.Sleep(1000);
            if (!(TryInstrumentPort(_instrumentPort, _debugMode)))
            {
                LogMessage("Unable to connect to instrument " + _instrumentPort.PortName + " after entering update firmware mode");
                ret = -9;
            }
        }
        catch (System.Exception exc_1)
        {
            e = exc_1;
            LogMessage("No reply to ID request " + e.Message);
            ret = -3;
        }
        _resetIndex = true;
        int ret2 = ret;

        return ret2;
    }

    /// <summary>
    /// When the file cannot be opened, the error text is returned. That text contains neither "UF"
    /// nor "UF 0", so UpdateBootloader treats it as a failed download.
    /// </summary>
    public string DownloadHexfile(String fileName)
    {
        System.Exception e;
        StreamReader hexFile = null;

        e = null;
        hexFile = null;
        LogMessage("", 0);
        LogMessage("\n\rDownload Hex File " + fileName, 0);

        string ret, ret2;

        try
        {
            hexFile = new StreamReader(fileName);
        }
        catch (System.Exception exc_1)
        {
            e = exc_1;
            LogMessage("Unable to open Hex File " + fileName + " " + e.Message);
            ret2 = ("Unable to open Hex File " + fileName + " ") + e.Message;
            return ret2;
        }
        ret = DownloadHexfile(hexFile);
        return ret;
    }

    /// <summary>
    /// Sends "l" and requires a reply containing "Start downloading" or "SD". It then writes the
    /// file one line at a time, reading one acknowledgement byte after each line. When more than
    /// one further byte is waiting, the rest is read as a full response, which must contain "UF 0"
    /// ("UF Complete" counts as "UF 0"); otherwise the same line is resent, for at most three sends
    /// in all. The method returns the last full response, or "" if none arrived.
    /// </summary>
    public string DownloadHexfile(StreamReader _hexFile)
    {
        String returnStr = null;
        String readStr = null;
        String errStr = "";
        bool finished = false;
        int retryCount;

        readStr = null;
        int error;
        String ret = null;

        char chr;
        string ret2;

        if (_instrumentPort == null || _hexFile == null)
        {
            ret2 = ("Error in call arguments");
        }
        else
        {
            _instrumentPort.WriteLine("l");
            Thread.Sleep(200);
            readStr = this.ReadFromInstrument();
            if ((readStr.Contains("Start downloading") == false) && readStr.Contains("SD") == false)
            {
                errStr = "Unable to start download. Got " + readStr;
                LogMessage(errStr);
                ret2 = (errStr);
            }
            else
            {
                // Flush Port prior to loading firmware.
                do
                {
                    // Drains the port in 1 s steps until nothing is waiting. DoEvents keeps a
                    // Windows Forms message loop responsive during the waits.
                    Thread.Sleep(1000);
                    System.Windows.Forms.Application.DoEvents();
                    ReadFromInstrument();
                    Thread.Sleep(50);
                    System.Windows.Forms.Application.DoEvents();

                } while (_instrumentPort.BytesToRead > 0);
                // A very long timeout makes ReadByte wait for each line's acknowledgement. It is
                // not restored here; ExitDownloadMode later sets its own timeout.
                _instrumentPort.ReadTimeout = (2000000);
                LogMessage("Begin Downloading File to Port " + _instrumentPort.PortName);
                do
                {
                    readStr = _hexFile.ReadLine();
                    retryCount = 3;
                    do
                    {
                        error = 0;
                        if (_debugLevel > 5)
                        {
                            Console.WriteLine(readStr);
                        }
                        else
                        {
                            UpdateCursor(1);
                        }
                        _instrumentPort.WriteLine(readStr);
                        System.Windows.Forms.Application.DoEvents();
                        chr = (char)_instrumentPort.ReadByte();
                        if ((_instrumentPort.BytesToRead) > 1)
                        {
                            LogMessage("", 0);
                            // The acknowledgement byte is kept when it is alphanumeric, so a
                            // response such as "UF 0" is not shortened to "F 0".
                            if (char.IsLetterOrDigit(chr))
                            {
                                returnStr = new string(chr, 1);
                            }
                            else
                            {
                                returnStr = "";
                            }

                            returnStr = returnStr + ReadFromInstrument();
                            if (returnStr.Contains("UF Complete"))
                            {
                                returnStr = "UF 0";
                            }
                            if (returnStr.Contains("UF 0") == false)
                            {
                                error = 1;
                                LogMessage("Error " + returnStr + " received. Retry count = " + retryCount);
                            }
                            errStr = returnStr;
                        }

                        retryCount = retryCount - 1;
                    } while ((error == 1) && retryCount > 0);
                } while ((error == 0) && !(_hexFile.EndOfStream));

                LogMessage("");
                LogMessage(errStr, 2);

                // error is 1 only when all three sends of one line got a bad response; the outer
                // loop stops there and leaves the rest of the file unsent.
                if (error == 1)
                {
                    LogMessage("Error " + errStr + " Downloading File to Port " + _instrumentPort.PortName);
                    _instrumentPort.WriteLine(":00000001ff"); // Return Port to normal application state
                }
                else
                {
                    LogMessage("Done Downloading File to Port " + _instrumentPort.PortName);
                }
                LogMessage("");

                // An empty result means no line ever produced a full response, including the last
                // line, which normally carries the completion text.
                if (errStr.Length == 0)
                {
                    LogMessage("Did not get a UF complete from bootloader", 0);
                    this.FlushInputPort();
                }
                ret2 = errStr;
            }
        }
        return ret2;
    }


    /// <summary>
    /// Sends "g" and waits up to 10 s for one reply line, returning 0 if it arrives. If no line
    /// comes, it waits 6 s and returns -1. Either way, it then drains whatever else the device
    /// sends.
    /// </summary>
    public int ExitDownloadMode()
    {
        String readStr = null;
        int instrumentExit;
        System.Exception e = null;

        instrumentExit = 0;
        _instrumentPort.WriteLine("g");

        try
        {
            _instrumentPort.ReadTimeout = (10000);
            readStr = _instrumentPort.ReadLine();
            if (_debugMode)
            {
                LogMessage("Received reply " + readStr + " from remote system");
            }
        }
        catch (System.Exception exc_1)
        {
            e = exc_1;
            LogMessage("No response to g command. " + e.Message);
            Thread.Sleep(6000);
            instrumentExit = -1;
        }
        while (_instrumentPort.BytesToRead != 0)
        {
            readStr = this.ReadFromInstrument();
            LogMessage("Flush following from instrument", 2);
            LogMessage(readStr, 2);
        }
        int ret = instrumentExit;
        return ret;
    }

    /// <summary>
    /// Return values: 0 on success; EnterDownloadMode's nonzero code unchanged; -2 if the updater
    /// download reply lacks "UF"; -8 if the downloaded updater cannot be restarted; -3 if the
    /// updater is not running afterwards; -5 if the main image reply lacks "UF 0"; -6 if the device
    /// does not then identify as the bootloader alone; -7 if its version is too low.
    /// </summary>
    public int UpdateBootloader()
    {
        int ret;
        String readStr;
        String returnStr = null;
        int exitDone;
        int download;
        int oldVersion;
        String updaterHexFile = null;
        String hexFileName = null;
        System.Exception e = null;

        StreamReader fd = null;
        readStr = null;
        returnStr = null;
        e = null;

        // Both images are read from firmware/<_firmwareVersion>/, so changing FirmwareVersion
        // changes which files are loaded.
        updaterHexFile = System.IO.Path.Combine(_firmwarePath, System.IO.Path.Combine(_firmwareVersion, "220030.hex"));
        hexFileName = System.IO.Path.Combine(_firmwarePath, System.IO.Path.Combine(_firmwareVersion, "220024.hex"));

        fd = null;
        ret = 0;

        try
        {
            ret = this.EnterDownloadMode();
            // These early returns skip the ExitDownloadMode call at the end of the method.
            if (ret != 0)
            {
                oldVersion = ret;
                return oldVersion;
            }

            _instrumentPort.WriteLine("id");
            readStr = this.ReadFromInstrument();
            if (readStr.Contains("Bootloader Updater") == false)
            {
                returnStr = DownloadHexfile(updaterHexFile);
                // The updater step accepts any reply containing "UF", while the main image below
                // requires "UF 0".
                if (returnStr.Contains("UF"))
                {
                    download = 3;
                    // While the device still names itself "Bootloader" and "g" gets no reply,
                    // ExitDownloadMode is retried, up to three times. Any reply without
                    // "Bootloader" counts as restarted.
                    do
                    {
                        _instrumentPort.WriteLine("id");
                        readStr = ReadFromInstrument();
                        if (readStr.Contains("Bootloader"))
                        {
                            exitDone = ExitDownloadMode();
                            download = download - 1;
                        }
                        else
                        {
                            exitDone = 0;
                        }
                    } while ((exitDone != 0) && download > 0);
                    if (exitDone != 0)
                    {
                        ret = -8;
                        throw new System.Exception("Unable to restart downloaded program");
                    }
                    LogMessage("Finished Downloading " + updaterHexFile);
                }
                else
                {
                    ret = -2;
                    throw new System.Exception("Error: " + returnStr);
                }
                ret = this.EnterDownloadMode();
                if (ret != 0)
                {
                    oldVersion = ret;
                    return oldVersion;
                }
                _instrumentPort.WriteLine("id");
                readStr = ReadFromInstrument();
                if (readStr.Contains("Bootloader Updater") == false)
                {
                    ret = -3;
                    throw new System.Exception("Failed to load Bootloader Updater! Got " + readStr);
                }
            }

            returnStr = this.DownloadHexfile(hexFileName);
            if (returnStr.Contains("UF 0"))
            {
                this.ExitDownloadMode();
                LogMessage("Finished Downloading " + hexFileName);
            }
            else
            {
                ret = -5;
                throw new System.Exception("Error: " + returnStr);
            }

            ret = this.EnterDownloadMode();
            if (ret != 0)
            {
                oldVersion = ret;
                return oldVersion;
            }
            _instrumentPort.WriteLine("id");
            readStr = this.ReadFromInstrument();
            // The reply must name the bootloader but not the updater, which confirms that the main
            // image, not the updater, is now running.
            if ((readStr.Contains("Bootloader") == false) || (readStr.Contains("Updater") == true))
            {
                ret = -6;
                throw new System.Exception("Failed to load Bootloader! Got " + readStr);
            }

            oldVersion = GetBootloaderVersion();
            // A numeric comparison. For example, with _firmwareVersion "100" and a reported 99,
            // the result is -7. Because an unparsable version reads as 0, it also fails unless
            // downgrades are allowed.
            if (!_downgradeVersion && oldVersion < System.Convert.ToInt32(_firmwareVersion))
            {
                ret = -7;
                throw new System.Exception("Failed to load correct Bootloader version! Got " + oldVersion);
            }
        }
        catch (System.Exception exc_1)
        {
            e = exc_1;
            LogMessage("UpdateBootloader failed with the following error", 0);
            LogMessage(e.Message, 0);
        }


        // Runs after success and after any thrown error. Its own result is ignored, so ret is not
        // affected by a failed exit.
        this.ExitDownloadMode();
        LogMessage("");
        // oldVersion here carries the status code, not a version.
        oldVersion = ret;

        return oldVersion;
    }

    // Properties

    public void UpdatePowerBoard([MarshalAs(UnmanagedType.U1)] bool update)
    {
        // Must be set before EnterDownloadMode for the "UR" command and the longer read timeout to
        // take effect.
        _updatePowerBoard = update;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public bool UpdatePowerBoard()
    {
        bool ret = _updatePowerBoard;
        return ret;
    }

    public void DebugLevel(int level)
    {
        _debugLevel = level;
    }

    public int DebugLevel()
    {
        int ret = _debugLevel;
        return ret;
    }

    public void DowngradeVersion([MarshalAs(UnmanagedType.U1)] bool downgrade)
    {
        _downgradeVersion = downgrade;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public bool DowngradeVersion()
    {
        bool ret = _downgradeVersion;
        return ret;
    }

    public void FirmwareVersion(string version)
    {
        // Also changes the file folder and the minimum version accepted by UpdateBootloader.
        _firmwareVersion = version;
    }

    public string FirmwareVersion()
    {
        string ret = _firmwareVersion;
        return ret;
    }

    /// <summary>
    /// Computed on demand only if no instance has run Init yet, since Init always assigns it.
    /// </summary>
    public static String FirmwarePath
    {
        get
        {
            if (_firmwarePath == null)
            {
                _firmwarePath = setFirmwarePath();
            }
            string ret = _firmwarePath;
            return ret;
        }
    }

    /// <summary>
    /// Drops the last folder of the startup path and appends "firmware". For example, C:\A\B\bin
    /// becomes C:\A\B\firmware.
    /// </summary>
    protected static String setFirmwarePath()
    {
        String ret = null;
        int i;
        String[] path = null;

        ret = System.Windows.Forms.Application.StartupPath;
        path = ret.Split(System.IO.Path.DirectorySeparatorChar);
        // The separator is appended to the first part because Path.Combine("C:", "A") gives the
        // drive-relative "C:A" rather than "C:\A".
        ret = path[0] + System.IO.Path.DirectorySeparatorChar;
        for (i = 1; i < path.Length - 1; i++)
        {
            ret = System.IO.Path.Combine(ret, path[i]);
        }
        ret = System.IO.Path.Combine(ret, "firmware");
        String ret2 = ret;
        return ret2;
    }

}
