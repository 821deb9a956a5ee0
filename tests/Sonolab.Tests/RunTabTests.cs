/*
 * Drives the Run tab on the shared simulated instrument. The constructor turns the instrument's
 * own history saving off and clears any leftover recoverable error before each test. Run saves the
 * method and shows the tab in a form. It loads the method into the tab's panel, starts a 100 ms
 * timer that answers the results dialog, clicks Run, calls the test's during action, and waits
 * until results exist and the tab is idle. Each test then checks the results line, the plotted
 * point count and the operation history file the tab wrote.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using TalvoTor;
using Xunit;

namespace Sonolab.Tests
{
    /// <summary>
    /// The Run tab as MainForm hosts it, driven through its own button handlers on the simulated
    /// instrument; the results dialog is answered with a note and closed as the operator does.
    /// </summary>
    [Collection("Instrument")]
    public class RunTabTests
    {
        readonly SimInstrument _sim;
        public RunTabTests(SimInstrument sim)
        {
            _sim = sim;
            _sim.Instrument.SaveMethodHistory = false;   // as MainForm: the Run tab writes the history
            ScriptEngine.ScriptStep.RecoverableError = null;   // the engine keeps the last fault after it clears
        }

        /// <summary>
        /// Reads a private instance field by reflection. An unknown name makes GetValue throw.
        /// </summary>
        static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        /// <summary>
        /// Calls a private click handler with null as the sender, as a button click would.
        /// </summary>
        static void Click(object o, string handler)
        {
            o.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, new object[] { null, EventArgs.Empty });
        }

        /// <summary>
        /// Runs the method from the Run button to the closed results dialog; during() acts while it
        /// runs. Returns the results line; plotted power points are counted when the dialog opens.
        /// </summary>
        string Run(XmlMethod method, Action<RunFullLayoutControl> during, out RunFullLayoutControl tab, out int powerPoints)
        {
            // Replaces the caller's method name, so every run saves to a new file.
            method.Name = TestMethods.UniqueName("Tab");
            _sim.Instrument.SaveMethod(method);
            // results stays null until the dialog handler sets it, and the wait below treats that
            // as the end signal.
            string results = null;
            int points = 0;
            using (Form form = new Form())
            using (Timer answer = new Timer { Interval = 100 })
            {
                tab = new RunFullLayoutControl { Dock = DockStyle.Fill };
                form.Controls.Add(tab);
                form.Show();
                tab.Initialize();   // as MainForm's InitRunPage
                Field<MethodPanel>(tab, "methodPanel1").LoadStepsFromMethod(XmlMethod.CreateFromFile(method.FullName));   // a pick from the drop-down
                // A local copy of the tab, because a lambda cannot capture an out parameter.
                RunFullLayoutControl t = tab;
                // This is a Windows Forms timer, so its ticks run on the UI thread and may touch
                // the dialog and the tab directly. Nothing happens until a visible results dialog
                // exists. Then the handler records the plotted power count and the results line,
                // appends a note and closes the dialog.
                answer.Tick += (s, e) =>
                {
                    RunResultsForm dialog = Application.OpenForms.OfType<RunResultsForm>().FirstOrDefault(f => f.Visible);
                    if (dialog == null) return;
                    object plot = Field<object>(Field<OperationMonitorControl>(t, "operationMonitorControl1"), "runningPlotControlPower");
                    points = Field<List<PointF>>(plot, "_plotPoints").Count;
                    results = dialog.ResultsPanel.OverallResults;
                    // The appended " checked" note is what the tests later look for in the history
                    // file.
                    dialog.ResultsPanel.MethodRunNotes += " checked";
                    // Closes through the dialog's own handler, as an operator's click would.
                    Click(dialog, "radButtonClose_Click");
                };
                answer.Start();
                Click(tab, "radButtonRun_Click");
                // Clicking Run must put the tab into Run mode at once.
                Assert.Equal(RunningMode.Run, tab.RunningMode);
                try
                {
                    during(tab);
                    // Both conditions are needed. Results are set when the dialog is seen, and the
                    // tab must also have returned to Idle.
                    Wait.For(() => results != null && t.RunningMode == RunningMode.Idle);
                }
                finally { tab.Instrument = null; }   // the closed tab lets go of the shared instrument's events
            }
            // Copied to the out parameter only after the form is disposed, because the lambda
            // could write only the local.
            powerPoints = points;
            return results;
        }

        [Fact]
        public void RunGoesToItsEndWithPlotsResultsAndHistory()
        {
            XmlMethod method = new XmlMethod();
            method.Steps.Add(TestMethods.Treatment(2M, 10M, 200, 2));
            method.Steps.Add(TestMethods.Delay(1));
            RunFullLayoutControl tab;
            int powerPoints;
            // While running, the Run button's text must read "Abort".
            string results = Run(method, t => Assert.Equal("Abort", Field<Control>(t, "radButtonRun").Text), out tab, out powerPoints);

            Assert.EndsWith("completed successfully", results);
            Assert.True(powerPoints > 0);
            string history = File.ReadAllText(tab.OperationHistory.FullName);
            Assert.Contains("End Treatment", history);
            Assert.Contains("End Delay", history);
            Assert.Contains("checked", history);
            // A finished run stores LastRunOn in the saved method file.
            Assert.True(XmlMethod.CreateFromFile(method.FullName).LastRunOn > DateTime.MinValue);
            Assert.Equal("Run", Field<Control>(tab, "radButtonRun").Text);
        }

        [Fact]
        public void PauseHoldsTheRunAndResumeFinishesIt()
        {
            XmlMethod method = new XmlMethod();
            method.Steps.Add(TestMethods.Treatment(2M, 10M, 200, 2));
            RunFullLayoutControl tab;
            int powerPoints;
            bool held = false;
            string results = Run(method, t =>
            {
                // The pause is clicked only once acoustics are on, so it lands inside the
                // treatment.
                Wait.For(() => _sim.Instrument.AcousticsOn);
                Click(t, "radButtonPause_Click");
                Assert.Equal("Resume", Field<Control>(t, "radButtonPause").Text);
                // Holds for three seconds, longer than the two-second treatment, so a run that
                // ignored the pause would already have ended.
                DateTime until = DateTime.Now.AddSeconds(3);
                Wait.For(() => DateTime.Now > until);
                // Counted as held only if the tab is still paused and acoustics are off after the
                // wait. A second click on the same button then resumes.
                held = t.RunningMode == RunningMode.Pause && !_sim.Instrument.AcousticsOn;
                Click(t, "radButtonPause_Click");
                Assert.Equal(RunningMode.Run, t.RunningMode);
            }, out tab, out powerPoints);

            Assert.True(held);
            Assert.EndsWith("completed successfully", results);
            string history = File.ReadAllText(tab.OperationHistory.FullName);
            Assert.Contains("paused", history);
            Assert.Contains("resumed", history);
        }

        [Fact]
        public void FaultPausesTheRunAndItResumesOnItsOwnWhenTheFaultClears()
        {
            JalreNo inst = _sim.Instrument;
            XmlMethod method = new XmlMethod();
            method.Steps.Add(TestMethods.Treatment(2M, 10M, 200, 3));
            RunFullLayoutControl tab;
            int powerPoints;
            // The running mode at the moment the fault message box is first seen. Idle means it
            // has not been seen yet.
            RunningMode modeWithMessage = RunningMode.Idle;
            string results;
            using (Timer clear = new Timer { Interval = 100 })
            {
                clear.Tick += (s, e) =>
                {
                    // Returns early once a mode has been recorded, and also while no message box
                    // is visible.
                    if (modeWithMessage != RunningMode.Idle || MessageBoxForm.Instance == null || !MessageBoxForm.Instance.Visible) return;
                    modeWithMessage = inst.RunningMode;
                    // Dropping the bath temperature clears the fault. The run must then resume
                    // without a click.
                    File.WriteAllText(inst.RunTimeDataFile, "BathTemperature = 20\n");   // the water cools down
                };
                clear.Start();
                try
                {
                    results = Run(method, t =>
                    {
                        Wait.For(() => inst.AcousticsOn);
                        // With simulated data on, a bath temperature of 30 raises the temperature
                        // fault during the treatment.
                        File.WriteAllText(inst.RunTimeDataFile, "BathTemperature = 30\n");
                        inst.SimulateRunTimeData = true;
                    }, out tab, out powerPoints);
                }
                finally
                {
                    // Simulation is switched off and the file removed even if the run fails, so
                    // later tests see a healthy instrument.
                    inst.SimulateRunTimeData = false;
                    File.Delete(inst.RunTimeDataFile);
                }
            }

            // The message box must have appeared while the run was paused, not after it ended.
            Assert.Equal(RunningMode.Pause, modeWithMessage);
            Assert.EndsWith("completed successfully", results);
            // The fault message box must have closed by itself once the fault cleared.
            Assert.False(MessageBoxForm.Instance.Visible);
            string history = File.ReadAllText(tab.OperationHistory.FullName);
            Assert.Contains("paused", history);
            Assert.Contains("resumed", history);
        }

        [Fact]
        public void AbortStopsTheRunEarly()
        {
            XmlMethod method = new XmlMethod();
            method.Steps.Add(TestMethods.Treatment(2M, 10M, 200, 30));
            RunFullLayoutControl tab;
            int powerPoints;
            DateTime start = DateTime.Now;
            string results = Run(method, t =>
            {
                Wait.For(() => _sim.Instrument.AcousticsOn);
                // A second click on the Run button while running is the Abort action.
                Click(t, "radButtonRun_Click");
            }, out tab, out powerPoints);

            Assert.EndsWith("was aborted by operator", results);
            // A 30-second treatment must end well within 15 seconds of the start.
            Assert.True((DateTime.Now - start).TotalSeconds < 15);
            Assert.False(_sim.Instrument.AcousticsOn);
            // The run notes must read "Aborted" followed by the note the dialog handler appended.
            Assert.Contains("run notes,Aborted checked", File.ReadAllText(tab.OperationHistory.FullName).Replace("\r", ""));
        }
    }
}
