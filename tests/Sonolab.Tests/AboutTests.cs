/*
 * Tests AboutPanel against the simulated instrument that the "Instrument" collection fixture
 * provides. Private labels and the private click handler are reached by reflection. Log files get
 * last-write times years ahead, so they outrank any real log when the newest one is chosen. The
 * service report test stands in a recording explorer.exe on PATH and a desktop folder named in
 * user-dirs.dirs, then checks the text report and the zip contents.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using TalvoTor;
using Utilities;
using Xunit;

namespace Sonolab.Tests
{
    /// <summary>
    /// Joining the "Instrument" collection gives this class the collection's SimInstrument through
    /// its constructor, and xUnit never runs tests of one collection in parallel.
    /// </summary>
    [Collection("Instrument")]
    public class AboutTests
    {
        readonly SimInstrument _sim;
        public AboutTests(SimInstrument sim) { _sim = sim; }

        static object Field(AboutPanel panel, string name)
        {
            // A wrong field name makes GetField return null, so GetValue then throws
            // NullReferenceException.
            return typeof(AboutPanel).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(panel);
        }

        [Fact]
        public void SetObjectsShowsTheSimulatedInstrumentAndTheVersion()
        {
            JalreNo inst = _sim.Instrument;
            using (AboutPanel panel = new AboutPanel())
            {
                panel.SetObjects();
                Assert.Equal("S220", ((Control)Field(panel, "lblUnitType")).Text);
                Assert.Equal("Simulation", ((Control)Field(panel, "lblSerialNumber")).Text);
                Assert.Equal(inst.ControllerBoardSerialNumber, ((Control)Field(panel, "lblControllerBoardSerialNo")).Text);
                Assert.Equal(inst.TransducerSerialNumber, ((Control)Field(panel, "lblTransducerSerialNo")).Text);
                // The label is expected to show the frequency divided by 1000, formatted with the
                // current culture.
                Assert.Equal((inst.TransducerFrequency / 1000.0).ToString(), ((Control)Field(panel, "lblTransducerFrequency")).Text);
                Version v = new Version(Application.ProductVersion);
                Assert.Equal("Version " + v.Major + "." + v.Minor + "." + v.Build + "." + v.Revision, panel.SoftwareVersion);
            }
        }

        /// <summary>
        /// Writes a small log named name into the log folder and sets its last write time, which is
        /// what decides the newest log.
        /// </summary>
        static string Log(string name, DateTime written)
        {
            string path = Path.Combine(SystemSettings.Only.LogFilesFolder, name);
            File.WriteAllText(path, name);
            File.SetLastWriteTime(path, written);
            return path;
        }

        [Fact]
        public void FindLatestLogFilesPicksTheNewestAppLog()
        {
            // One and two years ahead puts both files after any real log, and the two-year file
            // must win.
            string older = Log("AppLog_about_1.log", DateTime.Now.AddYears(1));
            string newer = Log("AppLog_about_2.log", DateTime.Now.AddYears(2));
            try
            {
                Assert.Equal(newer, AboutPanel.FindLatestLogFiles()["AppLog"]);
            }
            finally { File.Delete(older); File.Delete(newer); }
        }

        [Fact]
        public void ServiceReportZipHoldsTheReportSettingsAndNewestLog()
        {
            // The desktop (XDG user dir) and a stand-in explorer.exe that records its arguments.
            string desktop = Path.Combine(SimInstrument.DataRoot, "Desktop"), bin = Path.Combine(SimInstrument.DataRoot, "bin");
            Directory.CreateDirectory(desktop);
            Directory.CreateDirectory(bin);
            // This file names the desktop folder, so the report should be written into it.
            File.WriteAllText(Path.Combine(SimInstrument.DataRoot, "user-dirs.dirs"), "XDG_DESKTOP_DIR=\"" + desktop + "\"\n");
            string explorer = Path.Combine(bin, "explorer.exe");
            // The fake explorer writes all its arguments, joined by spaces, to bin/args.
            File.WriteAllText(explorer, "#!/bin/sh\nprintf %s \"$*\" > " + bin + "/args\n");
            Process.Start("chmod", "+x " + explorer).WaitForExit();
            // Putting bin first on PATH makes this script the explorer.exe that gets run.
            Environment.SetEnvironmentVariable("PATH", bin + ":" + Environment.GetEnvironmentVariable("PATH"));
            // Three years ahead makes this file the newest AppLog, ahead of any log from the other
            // test.
            string log = Log("AppLog_about_3.log", DateTime.Now.AddYears(3));
            try
            {
                // A failure shows a message box; the timer closes it so the test fails instead of hanging.
                using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 5000, Enabled = true })
                using (AboutPanel panel = new AboutPanel())
                {
                    // OpenForms is copied to a list first because closing a form removes it from
                    // that collection.
                    timer.Tick += (s, e) => { foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) f.Close(); };
                    typeof(AboutPanel).GetMethod("radButtonServiceInformation_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(panel, new object[] { null, EventArgs.Empty });
                }

                string zip = Path.Combine(desktop, "Status.zip");
                // The args file appears only once explorer has run, which comes after the zip is
                // written.
                Wait.For(() => File.Exists(Path.Combine(bin, "args")));
                // Explorer is asked to select the zip (Mono's argument parsing drops the backslash).
                Assert.Equal("/select," + desktop + "Status.zip", File.ReadAllText(Path.Combine(bin, "args")));
                Assert.Contains("COMPUTER INFORMATION", File.ReadAllText(Path.Combine(desktop, "Status.txt")));
                List<string> entries;
                using (Package package = Package.Open(zip, FileMode.Open, FileAccess.Read))
                    entries = package.GetParts().Select(p => p.Uri.OriginalString.Split('/', '\\').Last()).ToList();
                Assert.Contains("Status.txt", entries);
                Assert.Contains("AppLog_about_3.log", entries);
                // Besides the report and the newest log, the zip must hold the users file and the
                // program's config.
                Assert.Contains("Users.dat", entries);
                Assert.Contains("Sonolab.exe.config", entries);
            }
            finally { File.Delete(log); }
        }
    }
}
