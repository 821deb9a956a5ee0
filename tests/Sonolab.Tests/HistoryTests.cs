/*
 * Checks the history page against real runs on the shared simulated instrument. Run saves, loads
 * and runs a one-step treatment method with history saving on, and the tests then build a
 * HistoryLayoutControl, initialize it, and read its private list views and plot point lists by
 * reflection to compare them with the stored MethodHistory. The first test makes two runs so it
 * can check their order. The second gives the control one history file twice and checks that it is
 * listed once.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using TalvoTor;
using Xunit;

namespace Sonolab.Tests
{
    /// <summary>
    /// Being in the "Instrument" collection means xUnit runs this class one test at a time with the
    /// other instrument classes and passes in the same SimInstrument fixture.
    /// </summary>
    [Collection("Instrument")]
    public class HistoryTests
    {
        readonly SimInstrument _sim;
        public HistoryTests(SimInstrument sim) { _sim = sim; }

        /// <summary>
        /// Reads a private instance field by name. If the field is renamed, GetField returns null
        /// and the GetValue call throws, so the test fails instead of reading nothing.
        /// </summary>
        static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        /// <summary>
        /// Saves a single-treatment method under a fresh unique name and makes it the loaded
        /// method. It turns history saving on, runs the method to its end and asserts that no error
        /// came back. The seconds argument is passed as the treatment's last argument. The returned
        /// name is what the history list and lookups show.
        /// </summary>
        string Run(int seconds)
        {
            XmlMethod method = new XmlMethod();
            method.Name = TestMethods.UniqueName("Hist");
            method.Steps.Add(TestMethods.Treatment(2M, 10M, 200, seconds));
            _sim.Instrument.SaveMethod(method);
            _sim.Instrument.LoadedMethod = method;
            _sim.Instrument.SaveMethodHistory = true;
            TreatmentStep.UserAction = "Run";
            Assert.Equal(ScriptEngine.StepError.NoError, _sim.Instrument.RunMethodAndWait(false));
            return method.Name;
        }

        [Fact]
        public void TwoRunsAreListedNewestFirstAndTheSelectedRunIsShownAndPlotted()
        {
            // The second run starts only after the first has finished, so its history entry is the
            // newer one.
            string first = Run(1), second = Run(2);
            using (Form form = new Form())
            {
                HistoryLayoutControl control = new HistoryLayoutControl { Dock = DockStyle.Fill };
                form.Controls.Add(control);
                form.Show();
                control.Initialize();   // as MainForm's InitHistoryPage
                ListView list = Field<ListView>(control, "listViewHistory");
                List<string> names = list.Items.Cast<ListViewItem>().Select(i => i.Text).ToList();
                // Both names must be present, and the second run must come before the first. If
                // first is missing, its IndexOf is -1, the second comparison fails and so does the
                // test.
                Assert.True(names.IndexOf(second) >= 0 && names.IndexOf(second) < names.IndexOf(first));

                ListViewItem item = list.Items[names.IndexOf(second)];
                // The third column holds the run status. A run that returned NoError is recorded
                // as "Success".
                Assert.Equal("Success", item.SubItems[2].Text);
                item.Selected = true;   // raises the list's SelectedIndexChanged

                MethodHistory history = (MethodHistory)item.Tag;
                Assert.NotEmpty(history.RuntimeDataEvents);
                object panel = Field<object>(control, "treatmentInfoPanel");   // internal TreatmentInfoPanel
                // The power and temperature plots are reached through public properties of the
                // internal panel type, and their private point lists are then read by field name.
                List<PointF> power = Field<List<PointF>>(panel.GetType().GetProperty("PowerPlotControl").GetValue(panel), "_plotPoints");
                List<PointF> temperature = Field<List<PointF>>(panel.GetType().GetProperty("TemperaturePlotControl").GetValue(panel), "_plotPoints");
                // Each plotted Y value must equal the recorded sample at the same position. The
                // plot therefore has one point per runtime event, in the same order.
                Assert.Equal(history.RuntimeDataEvents.Select(r => r.PowerWatts), power.Select(p => p.Y));
                Assert.Equal(history.RuntimeDataEvents.Select(r => r.TemperatureCelsius), temperature.Select(p => p.Y));
                // Rules out a flat plot of zeros, which would still match a run that recorded no
                // power.
                Assert.Contains(power, p => p.Y > 0);
                // The steps list shows the selected run's method, whose only step is a treatment.
                Assert.Equal("Treatment", Field<ListView>(control, "listViewSteps").Items[0].Text);
            }
        }

        [Fact]
        public void AFileTheWatcherReportsTwiceIsListedOnce()
        {
            string name = Run(1);
            // No form is shown here. Initialize and LoadHistoryMethodInfo are called on the bare
            // control.
            using (HistoryLayoutControl control = new HistoryLayoutControl())
            {
                control.Initialize();
                // Full path of the history file the run just wrote. Loading it twice repeats what
                // happens when the file watcher reports one write twice.
                string path = _sim.Instrument.GetMethodHistory(name, "").FullName;
                control.LoadHistoryMethodInfo(path);   // as MainForm's historyFileWatcher_Changed
                control.LoadHistoryMethodInfo(path);
                // Assert.Single with a predicate fails on zero or on several matches, so neither
                // reload may add a second entry for this name.
                Assert.Single(Field<ListView>(control, "listViewHistory").Items.Cast<ListViewItem>(), i => i.Text == name);
            }
        }
    }
}
