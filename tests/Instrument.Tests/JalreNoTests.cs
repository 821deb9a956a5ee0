using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using InstrumentStandIn;
using ScriptEngine;
using TalvoTor;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The stand-in behind a /dev/ttyACM* link (a name Mono's port list holds, sorted after /dev/ttyS0),
    /// named as ComPort in this assembly's .config (SimulateInstrument=False), and a JalreNo created
    /// and connected as MainForm does. The link needs root.
    /// </summary>
    public class SerialInstrument : IDisposable
    {
        public readonly Instrument Device = new Instrument("S220", 6637);
        public readonly List<string> Heard = new List<string>();
        public readonly string Link = "/dev/ttyACM" + Process.GetCurrentProcess().Id;
        readonly string _data = Path.Combine(Path.GetTempPath(), "instrument-tests-" + Process.GetCurrentProcess().Id);
        public readonly JalreNo Jalreno;

        public SerialInstrument()
        {
            // The handler runs on the device thread while tests read the list, so every access
            // locks it.
            Device.Heard += c => { lock (Heard) Heard.Add(c); };
            new Thread(Device.Run) { IsBackground = true }.Start();
            // ln -sf replaces a link left by an earlier run with the same process id.
            Process.Start("ln", "-sf " + Device.PortPath + " " + Link).WaitForExit();
            // The XDG setting points config data at a per-process temp folder, which Dispose
            // deletes.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _data);
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            // Removing before adding leaves exactly one ComPort entry even if the saved config
            // already had one.
            config.AppSettings.Settings.Remove("ComPort");
            config.AppSettings.Settings.Add("ComPort", Link);
            config.Save();
            Jalreno = new JalreNo(false);
            Jalreno.CheckDegasStatus = false;
            Jalreno.Connect();
        }

        public void Dispose()
        {
            Jalreno.Dispose();
            File.Delete(Link);
            // A failed delete of the data folder is ignored so cleanup does not fail the run.
            try { Directory.Delete(_data, true); } catch (IOException) { }
        }
    }

    public class JalreNoTests : IClassFixture<SerialInstrument>
    {
        readonly SerialInstrument _s;
        public JalreNoTests(SerialInstrument s) { _s = s; }

        [Fact]
        public void ConnectThroughTheConfiguredPortReadsTheReportedModel()
        {
            Assert.True(_s.Jalreno.Connected);
            Assert.Equal(_s.Link, _s.Jalreno.ComPort);
            Assert.Equal("S220", _s.Jalreno.InstrumentModel);
            lock (_s.Heard) Assert.Contains("SU", _s.Heard);
        }

        [Fact]
        public void TreatmentStepSendsItsSettingsThenRunsAcousticsWithPowerInTheHistory()
        {
            JalreNo inst = _s.Jalreno;
            XmlMethod method = new XmlMethod();
            // The random 8-character suffix keeps each run's method and its history apart from
            // earlier ones.
            method.Name = "Serial" + Guid.NewGuid().ToString("N").Substring(0, 8);
            method.Steps.Add(new TreatmentRunStep { Intensity = 4M, DutyFactor = 20M, CyclesPerBurst = 500, Duration = 2 });
            inst.SaveMethodHistory = true;
            inst.SaveMethod(method);
            inst.LoadedMethod = method;
            // UserAction is static, so the value set here stays for any later code in this
            // process.
            TreatmentStep.UserAction = "Run";
            // Clearing the log here limits the check below to commands sent by this run.
            lock (_s.Heard) _s.Heard.Clear();

            Assert.Equal(StepError.NoError, inst.RunMethodAndWait(false));

            string[] heard;
            lock (_s.Heard) heard = _s.Heard.ToArray();
            // Only SW-prefixed commands, BT and EA are compared, in the order sent: the four
            // settings 4, 20, 500 and 2 come straight from the step, followed by a bare SWT, BT
            // and EA.
            Assert.Equal(new[] { "SWI 4", "SWD 20", "SWC 500", "SWT 2", "SWT", "BT", "EA" }, heard.Where(c => c.StartsWith("SW") || c == "BT" || c == "EA"));
            MethodHistory history = inst.GetMethodHistory(method.Name, "");
            // One recorded runtime event must show a power within 0.01 W of 40 W.
            Assert.Contains(history.RuntimeDataEvents, e => Math.Abs(e.PowerWatts - 40) < 0.01);
        }
    }
}
