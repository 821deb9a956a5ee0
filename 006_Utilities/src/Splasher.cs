/*
 * Shows a splash form on its own UI thread and closes it once both a display timer has run out and
 * the parent form has been shown, then reactivates the parent; it also defines records for
 * power-board settings and raw measurement rows and reads and writes them, with calibration gains
 * and offsets, as comma-separated text. The SplashScreenDisplay constructor starts the thread,
 * which creates the form, starts a Windows Forms timer and runs a message loop. The parent's Shown
 * handler waits until the splash form has a handle, then marshals onto the splash thread, where
 * the timer tick also runs, so both flags are set and checked on one thread. The file loader scans
 * lines with a small state machine keyed on header words, buffers raw and calibration rows, then
 * parses them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Globalization;
using System.Diagnostics;
using Utilities;
using System.Threading;

namespace Utilities
{
    public class SplashScreenDisplay
    {
        /// <summary>
        /// How long the splash stays up at least; also bounded by the parent being shown.
        /// </summary>
        private TimeSpan timeSpan_;
        private Type splashType_;
        private Form parentForm_;
        private Form splashForm_;
        private CultureInfo culture_;
        /// <summary>
        /// Set on the splash thread when the parent form has been shown or Close was called.
        /// </summary>
        private bool shown_;
        /// <summary>
        /// Set on the splash thread by the timer tick.
        /// </summary>
        private bool timerExpired_;
        /// <summary>
        /// Signalled when the splash form's handle exists; BeginInvoke on a control needs a handle,
        /// so callers wait on this first.
        /// </summary>
        private ManualResetEvent splashHandleCreated_ = new ManualResetEvent(false);

        public SplashScreenDisplay(Form parentForm, Type splashType, TimeSpan timeSpan)
        {
            parentForm_ = parentForm;
            splashType_ = splashType;
            timeSpan_ = timeSpan;
            // Captured on the creating thread and applied to the splash thread so the splash form
            // formats and localises like the caller.
            culture_ = CultureInfo.CurrentCulture;
            if (parentForm != null)
                parentForm.Shown += OnParentShown;

            // A new Thread is a foreground thread by default, so the process stays alive until the
            // splash message loop ends.
            Thread splashThread = new Thread(SplashThread);
            splashThread.Start();
        }

        #region Fields
        /// <summary>
        /// Set by Show to the latest display; SplashScreen is set from the splash thread once the
        /// form is created.
        /// </summary>
        public static SplashScreenDisplay Instance = null;
        public static Form SplashScreen = null;
        #endregion

        public Form ParentForm
        {
            get { return parentForm_; }
            // Moves the Shown subscription from the old parent to the new one; a null value fails
            // at the subscription.
            set
            {
                if (parentForm_ != null)
                    parentForm_.Shown -= OnParentShown;
                parentForm_ = value;
                parentForm_.Shown += OnParentShown;
            }
        }

        public Form SplashForm
        {
            get { return splashForm_; }
        }


        private void SplashThread()
        {
            // Both cultures must be set before the form is created for resources and formatting to
            // use them.
            Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture = culture_;

            // Create an instance of the Splash Form
            splashForm_ = (Form)Activator.CreateInstance(splashType_);
            SplashScreen = splashForm_;

            if (splashForm_ != null)
            {
                try
                {
                    // Position the Splash Screen
                    splashForm_.TopMost = false;
                    splashForm_.ShowInTaskbar = false;
                    splashForm_.FormBorderStyle = FormBorderStyle.None;
                    // Centres over a manually placed parent; parent at (100, 50) sized 800×600
                    // with a 400×300 splash gives (300, 200).
                    if (parentForm_ != null && parentForm_.StartPosition == FormStartPosition.Manual)
                    {
                        splashForm_.StartPosition = FormStartPosition.Manual;
                        splashForm_.Location = new System.Drawing.Point(parentForm_.Location.X + (parentForm_.Width - splashForm_.Width) / 2, parentForm_.Location.Y + (parentForm_.Height - splashForm_.Height) / 2);
                    }
                    else
                        splashForm_.StartPosition = FormStartPosition.CenterScreen;

                    // Lets OnParentShown on the main thread stop waiting once this thread has
                    // created the handle.
                    splashForm_.HandleCreated += ((s, e) => splashHandleCreated_.Set());
                    using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer())
                    {
                        // Total milliseconds truncated to int; Timer.Interval throws for values
                        // below 1, which the catch below turns into a message box.
                        timer.Interval = (int)timeSpan_.TotalMilliseconds;
                        timer.Tick += ((s, e) =>
                        {
                            timerExpired_ = true;
                            MaybeClose();
                        });
                        timer.Start();
                        // Blocks this thread in the splash form's message loop until the form
                        // closes; the timer ticks on this thread and is disposed afterwards.
                        Application.Run(splashForm_);
                    }
                }
                catch (Exception e)
                {
                    // Any failure while setting up or running the splash is reported on this
                    // thread rather than reaching the caller.
                    MessageBox.Show(e.Message + "\n\n" + e.StackTrace);
                }
            }
            else
            {
                MessageBox.Show("Cannot create a splash screen");
            }
        }

        /// <summary>
        /// Closes only when both the timer has fired and the parent has been shown, whichever comes
        /// last; runs on the splash thread.
        /// </summary>
        private void MaybeClose()
        {
            if (timerExpired_ && shown_)
            {
                try
                {
                    // Activation is posted to the parent's own thread; BeginInvoke throws
                    // InvalidOperationException when the parent has no handle, which is ignored so
                    // the splash still closes.
                    if (parentForm_ != null)
                        parentForm_.BeginInvoke((MethodInvoker)(() =>
                        {
                            parentForm_.Activate();
                        }));
                }
                catch (InvalidOperationException)
                {
                }
                // Closing the form ends Application.Run on the splash thread; the wait handle is
                // released afterwards since no further waits are expected.
                splashForm_.Close();
                splashHandleCreated_.Close();
            }
        }

        private void OnParentShown()
        {
            shown_ = true;
            MaybeClose();
        }

        /// <summary>
        /// Unsubscribes first so it runs once, then blocks the main thread until the splash handle
        /// exists so the BeginInvoke below has a target.
        /// </summary>
        private void OnParentShown(object sender, EventArgs e)
        {
            parentForm_.Shown -= OnParentShown;
            splashHandleCreated_.WaitOne();
            splashForm_.BeginInvoke(new MethodInvoker(OnParentShown));
        }

        /// <summary>
        /// Marks the parent as shown through the same path, so the splash still closes only after
        /// the timer has also expired.
        /// </summary>
        public void Close()
        {
            splashForm_.BeginInvoke(new MethodInvoker(OnParentShown));
        }

        /// <summary>
        /// Show a splash screen
        /// </summary>
        /// <param name="splashType">Type of form derived from the splash form.</param>
        /// <param name="time">Time to display.</param>
        public static void Show(Form parentForm, Type splashType, TimeSpan time)
        {
            // Keeps only the newest display in Instance; each call starts another splash thread.
            Instance = new SplashScreenDisplay(parentForm, splashType, time);
        }
    }

    /// <summary>
    /// Values from the file's board row plus the calibration gain/offset list; a default instance
    /// has a null CalibData.
    /// </summary>
    public struct BoardSettings
    {
        public string UnitType;
        public string SerialNumber;
        public int TransducerFrequency;
        public double TransducerImpedance;
        public double CalibrationImpedance;
        public double AcousticEfficiency;
        public List<CalibStruct> CalibData;
        public BoardSettings(string unitType, string serialNo, int transducerFreq, double transducerImp, double calibImp, double acoustEff, List<CalibStruct> calibData)
        {
            this.UnitType = unitType;
            this.SerialNumber = serialNo;
            this.TransducerFrequency = transducerFreq;
            this.TransducerImpedance = transducerImp;
            this.CalibrationImpedance = calibImp;
            this.AcousticEfficiency = acoustEff;
            this.CalibData = calibData;
        }
    }

    /// <summary>
    /// One raw measurement row, in the column order of the raw section of the file.
    /// </summary>
    public struct RawDataInfo
    {
        public int Frequency;
        public int AdjSupplyVolts;
        public double AdjPowerAdc;
        public double InstPowerAdc;
        public double CumPowerAdc;
        public double MeterVolts;
        public double MeterPower;

        public RawDataInfo(int freq, int adjSupplyVolts, double adjPowerAdc, double instPowerAdc, double cumPowerAdc,
            double meterVolts, double meterPower)
        {
            Frequency = freq; AdjSupplyVolts = adjSupplyVolts; AdjPowerAdc = adjPowerAdc;
            InstPowerAdc = instPowerAdc; CumPowerAdc = cumPowerAdc; MeterPower = meterPower;
            MeterVolts = meterVolts;
        }
    }

    public class PowerBoardSettings
    {
        /// <summary>
        /// Needs at least 8 comma fields; field 0 is skipped, field 1 is the tester and 2–7 fill
        /// the board values, where an unparseable number leaves the previous value.
        /// </summary>
        private static bool ParseFirstPart(string line, ref string tester, ref BoardSettings boardSetting)
        {
            string[] strings = HelpUtility.ParseLine(line, ",");

            if (strings.Length < 8)
                return false;
            else
            {
                int ival = -1; double val = 0;
                if (strings.Length < 8)
                    return false;
                else
                {
                    tester = strings[1];
                    boardSetting.UnitType = strings[2];
                    boardSetting.SerialNumber = strings[3];
                    if (int.TryParse(strings[4], out ival)) boardSetting.TransducerFrequency = ival;
                    if (double.TryParse(strings[5], out val)) boardSetting.TransducerImpedance = val;
                    if (double.TryParse(strings[6], out val)) boardSetting.CalibrationImpedance = val;
                    if (double.TryParse(strings[7], out val)) boardSetting.AcousticEfficiency = val;
                }
                return true;
            }
        }

        /// <summary>
        /// Column 0 is skipped; a row with any unparseable number is dropped, while a row with
        /// fewer than 8 fields stops parsing and returns false, keeping rows already added.
        /// </summary>
        private static bool ParseRawDataSettings(List<string> rawDataStrings, ref List<RawDataInfo> rawDataSetting)
        {
            foreach (string line in rawDataStrings)
            {
                RawDataInfo rawData = new RawDataInfo();
                string[] strings = HelpUtility.ParseLine(line, ",");
                if (strings.Length < 8)
                    return false;

                int ival = -1; bool err = false; double val = 0;
                if (int.TryParse(strings[1], out ival)) rawData.Frequency = ival; else err = true; 
                if (int.TryParse(strings[2], out ival)) rawData.AdjSupplyVolts = ival; else err = true; 
                if (double.TryParse(strings[3], out val)) rawData.AdjPowerAdc = val; else err = true; 
                if (double.TryParse(strings[4], out val)) rawData.InstPowerAdc = val; else err = true; 
                if (double.TryParse(strings[5], out val)) rawData.CumPowerAdc = val; else err = true; 
                if (double.TryParse(strings[6], out val)) rawData.MeterVolts = val; else err = true; 
                if (double.TryParse(strings[7], out val)) rawData.MeterPower = val; else err = true;
                if (!err)
                    rawDataSetting.Add(rawData);
            }

            return true;
        }

        /// <summary>
        /// Each row is title, gain, offset; rows with a bad number are dropped and a row with fewer
        /// than 3 fields stops parsing and returns false.
        /// </summary>
        private static bool ParseCalibDataSettings(List<string> calibDataStrings, ref List<CalibStruct> CalibDataList)
        {
            foreach (string line in calibDataStrings)
            {
                bool fail = false;
                string[] strings = HelpUtility.ParseLine(line, ",");
                if (strings.Length < 3)
                    return false;

                CalibStruct calibData = new CalibStruct();
                calibData.Title = strings[0];
                double val = 0;
                if (double.TryParse(strings[1], out val)) calibData.Gain = val; else fail = true;
                if (double.TryParse(strings[2], out val)) calibData.Offset = val; else fail = true;
                if (!fail) CalibDataList.Add(calibData);
            }

            return true;
        }
        // The file has the format
        /*
         * Date,Tester Name,Unit Type,Serial Number,Transducer Frequency,Transducer Impedance,Calibration Impedance,Acoustic Efficiency
         * 9/4/2007 12:23:21 PM,,PWRA-15W,C700,40000,125,82,0.3
         * 
         *     ,Frequency,Adj Supply Volts,Adj Power Adc,Inst Power Adc,Cum Power Adc,Meter Volts,Meter Power

         *     ,43000,20,0,5520.228,14.18427,0,0
         *      ...
         *         ,48000,20,0,4267.701,10.98185,0,0
         *         ,,,,,,,,
        
         *     ,Gain,Offset
         *         Voltage,1.001,3.485
         *         Power,0.000973,7.122
         *         Current,0.001085,3.96
         *         Cum Power,0.972498,4.514
        */
        public static string LoadCalibrationDataFromFile(string filename, out string tester, out List<RawDataInfo> rawDataSetting, out BoardSettings boardSetting)
        {
            // Returns an empty string on success, else an error message; outputs are initialised
            // first so callers get empty values on failure.
            tester = "";
            rawDataSetting = new List<RawDataInfo>();
            boardSetting = new BoardSettings();
            // The struct's default CalibData is null, and it is filled by reference below.
            boardSetting.CalibData = new List<CalibStruct>();
            if (string.IsNullOrEmpty(filename))
                return "Invalid file name";
            
            System.IO.FileStream fstream = null;
            System.IO.StreamReader sReader = null;
            bool firstPart = false, readRawData = false, readCalibData = false;
            List<string> rawDataStrings = new List<string>();
            List<string> calibDataStrings = new List<string>();
            try
            {
                // Open using FileStream.
                fstream = System.IO.File.OpenRead(filename);
                // Open the FileStream with a StreamReader
                sReader = new System.IO.StreamReader(fstream);
                // A "Date" line marks the next line as the board row; "Adj Supply" starts raw
                // rows; "Offset" ends them and starts calibration rows; other lines go to
                // whichever section is active.
                while (!sReader.EndOfStream)
                {
                    // Read a line from file.
                    string text = sReader.ReadLine();

                    // Analyze the data
                    if (text.Contains("Date"))
                        firstPart = true;
                    else if (firstPart)
                    {
                        ParseFirstPart(text, ref tester, ref boardSetting);
                        firstPart = false;
                    }
                    else if (text.Contains("Adj Supply"))
                        readRawData = true;
                    else if (text.Contains("Offset"))
                    {
                        readRawData = false;
                        readCalibData = true;
                    }
                    else if (readRawData)
                        rawDataStrings.Add(text);
                    else if (readCalibData)
                    {
                        calibDataStrings.Add(text);
                    }
                }
                ParseRawDataSettings(rawDataStrings, ref rawDataSetting);
                // Loading fails unless at least one calibration row parses; a failed raw-data
                // parse does not fail the load.
                if (!ParseCalibDataSettings(calibDataStrings, ref boardSetting.CalibData) || boardSetting.CalibData.Count == 0)
                    return string.Format("Failed to read file {0}: no calibration data", filename);
            }
            catch (Exception ex)
            {
                return string.Format("Failed to read file {0}: {1}", filename, ex.Message);
            }
            finally
            {
                // Closing the reader also closes its stream, so the second Close is a no-op.
                if (sReader != null)
                    sReader.Close();
                if (fstream != null)
                    fstream.Close();
            }
            return "";
        }


        /*
         * Date,Tester Name,Unit Type,Serial Number,Transducer Frequency,Transducer Impedance,Calibration Impedance,Acoustic Efficiency
         * 9/4/2007 12:23:21 PM,,PWRA-15W,C700,40000,125,82,0.3
         * 
         *     ,Frequency,Adj Supply Volts,Adj Power Adc,Inst Power Adc,Cum Power Adc,Meter Volts,Meter Power

         *     ,43000,20,0,5520.228,14.18427,0,0
         *      ...
         *         ,48000,20,0,4267.701,10.98185,0,0
         *         ,,,,,,,,
        
         *     ,Gain,Offset
         *         Voltage,1.001,3.485
         *         Power,0.000973,7.122
         *         Current,0.001085,3.96
         *         Cum Power,0.972498,4.514
        */
        public static string SaveCalibrationDataToFile(string filename, string tester, List<RawDataInfo> rawDataSetting, BoardSettings boardSetting)
        {
            // Writes the layout the loader reads, including the "Date", "Adj Supply" and "Offset"
            // header words it keys on; the date is the save time, not a value from boardSetting.
            System.IO.FileStream fstream = null;
            System.IO.StreamWriter sWriter = null;
            try
            {
                // Open using FileStream.
                fstream = System.IO.File.Create(filename);
                // Open the FileStream with a StreamWriter
                sWriter = new System.IO.StreamWriter(fstream);
                // Write First Part                
                string text = "Date" + "," + "Tester Name" + "," + "Unit Type" + "," + "Serial Number" + "," + "Transducer Frequency" + "," +
                    "Transducer Impedance" + "," + "Calibration Impedance" + "," + "Acoustic Efficiency";

                sWriter.WriteLine(text);

                text = string.Format("{0},{1},{2},{3},{4},{5},{6},{7}", DateTime.Now.ToString(), tester, boardSetting.UnitType, boardSetting.SerialNumber,
                    boardSetting.TransducerFrequency, boardSetting.TransducerImpedance, boardSetting.CalibrationImpedance, boardSetting.AcousticEfficiency);
                sWriter.WriteLine(text);

                // Write Raw Data Settings
                text = "," + "Frequency" + "," + "Adj Supply Volts" + "," + "Adj Power Adc" + "," + "Inst Power Adc" + "," +
                    "Cum Power Adc" + "," + "Meter Volts" + "," + "Meter Power";
                sWriter.WriteLine(text);

                foreach (RawDataInfo data in rawDataSetting)
                {
                    text = string.Format(",{0},{1},{2},{3},{4},{5},{6}", data.Frequency, data.AdjSupplyVolts,
                    data.AdjPowerAdc, data.InstPowerAdc, data.CumPowerAdc, data.MeterVolts, data.MeterPower);
                    sWriter.WriteLine(text);
                }

                // Empty separator row; on reading it falls inside the raw section and is handled
                // by the raw-row parser.
                sWriter.WriteLine(",,,,,,,,");

                // Write Calibration Data
                sWriter.WriteLine(",Gain,Offset");
                foreach (CalibStruct data in boardSetting.CalibData)
                {
                    text = string.Format("{0},{1},{2}", data.Title, data.Gain, data.Offset);
                    sWriter.WriteLine(text);
                }

            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            finally
            {
                // Closing the writer flushes buffered text and closes the file stream with it.
                if (sWriter != null)
                    sWriter.Close();
            }

            // Empty string signals success, matching the loader's convention.
            return "";
        }


    }
}
