/*
 * Checks that the startup task check and a Setup save create and update three scheduled tasks from
 * the system settings. The constructor copies the settings singleton, then calls Dispose to delete
 * leftover tasks and the cached task table before it turns the schedule options on. Dispose
 * deletes the tasks, clears the change flag, and restores and writes the copied settings. Tests
 * answer the dialogs with Dialogs.Answer and read the stored tasks back through ScheduledTasks.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using global::TaskScheduler;
using TalvoTor;
using Telerik.WinControls.UI;
using Utilities;
using Xunit;

namespace Sonolab.Tests
{
    [Collection("Instrument")]
    public class ScheduleTests : IDisposable
    {
        /// <summary>
        /// Order matters: index 0 is checked against the file cleaner, 1 against the pump start and
        /// 2 against the pump stop.
        /// </summary>
        static readonly string[] Names = { "Sonolab_DeleteFiles_Task", "Sonolab_AutoStartDegasPump_Task", "Sonolab_AutoStopDegasPump_Task" };
        readonly SystemSettings saved = new SystemSettings();

        static void LogIn(Form form)
        {
            Dialogs.Get<TextBox>(form, "textBoxUserName").Text = "operator";
            Dialogs.Click(form, "OK");
        }

        /// <summary>
        /// Matches the program by suffix, so the install folder does not matter; Assert.Single
        /// fails unless the task has exactly one trigger.
        /// </summary>
        static void AssertStored(string name, string program, int hour, int min)
        {
            using (ScheduledTasks st = new ScheduledTasks())
            {
                Task task = st.OpenTask(name);
                Assert.EndsWith(program, task.ApplicationName);
                StartableTrigger trigger = (StartableTrigger)Assert.Single(task.Triggers);
                Assert.Equal(hour, trigger.StartHour);
                Assert.Equal(min, trigger.StartMinute);
            }
        }

        // No tasks and no task table, as at a first start, with auto delete and the pump schedule (7:30-17:15) on.
        public ScheduleTests(SimInstrument sim)
        {
            saved.Clone(SystemSettings.Only);
            // Runs before the settings change, so a task or table left by an earlier run cannot
            // make the startup check see an existing schedule; it also rewrites the file with the
            // copy just taken.
            Dispose();
            SystemSettings.Only.AutoDeleteLogFiles = SystemSettings.Only.AutoStartDegasPump = SystemSettings.Only.AutoStopDegasPump = true;
            SystemSettings.Only.DegasPumpStartTimeTicks = new TimeSpan(7, 30, 0).Ticks;
            SystemSettings.Only.DegasPumpStopTimeTicks = new TimeSpan(17, 15, 0).Ticks;
        }

        public void Dispose()
        {
            using (ScheduledTasks st = new ScheduledTasks())
                foreach (string name in Names) st.DeleteTask(name);
            // Nulls Global's private static tasks_ by reflection, so the next check starts without
            // a loaded task table.
            typeof(Global).GetField("tasks_", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            SystemSettingsPanel.TimeScheduleChanged = false;
            SystemSettings.Only.Clone(saved);
            SystemSettings.Only.WriteToFile();
        }

        [Fact]
        public void AnsweringYesAndLoggingInAtStartCreatesTheThreeTasks()
        {
            Dialogs.Answer(Global.CheckScheduledTask, f => Dialogs.Click(f, "Yes"), LogIn);
            AssertStored(Names[0], "ScheduledFileCleaner.exe", 19, 0);
            AssertStored(Names[1], "AutoStartDegasPump.bat", 7, 30);
            AssertStored(Names[2], "AutoStopDegasPump.bat", 17, 15);
        }

        [Fact]
        public void SavingAChangedPumpStartTimeInSetupChangesTheTrigger()
        {
            Dialogs.Answer(Global.CheckScheduledTask, f => Dialogs.Click(f, "Yes"), LogIn);
            SystemSettingsPanel panel = new SystemSettingsPanel();
            panel.Initialize();
            Dialogs.Get<RadSpinEditor>(panel, "radSpinEditorStartPumpHour").Value = 9;

            // The save raises a login dialog and then a message answered with OK. Only the hour
            // changed, so the start trigger becomes 9:30 and the stop trigger keeps 17:15.
            Dialogs.Answer(() => Dialogs.Call(panel, "radButtonSaveChanges_Click", null), LogIn, f => Dialogs.Click(f, "OK"));
            Assert.True(SystemSettingsPanel.TimeScheduleChanged);
            AssertStored(Names[1], "AutoStartDegasPump.bat", 9, 30);
            AssertStored(Names[2], "AutoStopDegasPump.bat", 17, 15);
        }
    }
}
