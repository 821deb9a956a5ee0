/*
 * Holds the dialog and reflection helpers and the Setup panel tests. Dialogs.Answer runs an action
 * that opens modal dialogs; a form timer polls for the top modal form and hands each new one to
 * the next answer in the list. Get and Call reach private fields and click handlers, and Restart
 * drops the loaded settings. Each SetupTests test builds the panel as MainForm does, edits its
 * private controls, calls its private handlers, then checks SystemSettings or the user store,
 * restoring settings in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using TalvoTor;
using Telerik.WinControls.UI;
using Utilities;
using Xunit;

namespace Sonolab.Tests
{
    /// <summary>
    /// Answers, in order, the dialogs an action opens: each answer gets the next form that
    /// comes on top. Private members are reached by name.
    /// </summary>
    static class Dialogs
    {
        /// <summary>
        /// The timer is a Windows Forms timer, so it ticks only while the calling thread pumps
        /// messages, which a modal dialog opened by the action does. The action must therefore run
        /// on the UI thread.
        /// </summary>
        public static void Answer(Action action, params Action<Form>[] answers)
        {
            // next counts the answers handed out. last is the form answered most recently, so a
            // dialog that stays open is not answered twice.
            int next = 0;
            Form last = null;
            // Only the first failure is kept; later ones are dropped.
            Exception failure = null;
            System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
            Timer timer = new Timer { Interval = 150 };
            timer.Tick += delegate
            {
                // LastOrDefault takes the most recently opened visible modal form in OpenForms
                // order.
                Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.Modal);
                // A dialog nobody answers is closed after 20 s, so a wrong path fails instead of hanging.
                if (top != null && watch.Elapsed.TotalSeconds > 20) { failure = failure ?? new TimeoutException(top.Text); top.Close(); }
                // A form that comes back on top after its child closes differs from last, so it is
                // answered again. The user administration test relies on this.
                if (next >= answers.Length || top == null || top == last) return;
                last = top;
                Action<Form> answer = answers[next++];
                // Run after the tick, so a dialog the answer opens does not stop the timer.
                top.BeginInvoke((MethodInvoker)delegate
                {
                    try { answer(top); }
                    catch (Exception e) { failure = failure ?? e; top.Close(); }
                });
            };
            timer.Start();
            // The timer is disposed even if the action throws, so it cannot tick into a later
            // test.
            try { action(); } finally { timer.Dispose(); }
            if (failure != null) throw failure;
            // Fails when fewer dialogs appeared than answers were given. For example, with two
            // answers and one dialog, next ends at 1.
            Assert.Equal(answers.Length, next);
        }

        public static void Click(Control parent, string text)
        {
            Button button = Find(parent, text);
            if (button == null) throw new InvalidOperationException("no button " + text);
            button.PerformClick();
        }

        /// <summary>
        /// Searches depth first in control order and returns the first match. Mnemonic ampersands
        /// are dropped, so "&amp;OK" matches "OK".
        /// </summary>
        static Button Find(Control parent, string text)
        {
            foreach (Control c in parent.Controls)
            {
                Button found = c is Button && c.Text.Replace("&", "") == text ? (Button)c : Find(c, text);
                if (found != null) return found;
            }
            return null;
        }

        public static T Get<T>(object o, string name)
        {
            // GetField returns null for a missing or misspelt name, so GetValue then throws a
            // NullReferenceException.
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        public static void Call(object o, string handler, object sender)
        {
            // Exceptions thrown by the handler reach the caller wrapped in a
            // TargetInvocationException.
            o.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, new object[] { sender, EventArgs.Empty });
        }

        public static void Restart()
        {
            // The next SystemSettings.Only reads the settings file again, as at program start.
            typeof(SystemSettings).GetField("only_", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }
    }

    [Collection("Instrument")]
    public class SetupTests
    {
        readonly SimInstrument _sim;
        /// <summary>
        /// LoginEnabled is set on the shared instrument, and each test class sets it again in its
        /// own constructor.
        /// </summary>
        public SetupTests(SimInstrument sim) { _sim = sim; _sim.Instrument.LoginEnabled = false; }

        // The Setup tab as MainForm loads it on its first click.
        static SystemSettingsPanel Panel()
        {
            SystemSettingsPanel panel = new SystemSettingsPanel();
            panel.Initialize();
            return panel;
        }

        [Fact]
        public void SavedHistoryFolderAndWindowAreKeptAfterARestart()
        {
            SystemSettings saved = new SystemSettings();
            saved.Clone(SystemSettings.Only);
            string folder = Path.Combine(SimInstrument.DataRoot, "OtherHistory");
            SystemSettingsPanel panel = Panel();
            Dialogs.Get<RadTextBox>(panel, "radTextBoxHistoryFilesFolder").Text = folder;
            Dialogs.Get<RadSpinEditor>(panel, "radSpinEditorHistoryFilesExpirationWindow").Value = 90;
            try
            {
                // The save here is answered with one OK message and no login.
                Dialogs.Answer(() => Dialogs.Call(panel, "radButtonSaveChanges_Click", null), f => Dialogs.Click(f, "OK"));
                // After the restart, the values can only come from the file, so the asserts prove
                // that the save wrote them.
                Dialogs.Restart();
                Assert.Equal(folder, SystemSettings.Only.HistoryFilesFolder);
                Assert.Equal(90, SystemSettings.Only.HistoryFilesExpirationWindow);
            }
            finally
            {
                // Restores the copy and writes it back, so later tests read the original file.
                SystemSettings.Only.Clone(saved);
                SystemSettings.Only.WriteToFile();
            }
        }

        [Fact]
        public void DiscardShowsTheSavedValuesAndRestoreTheDefaults()
        {
            SystemSettings saved = new SystemSettings();
            saved.Clone(SystemSettings.Only);
            SystemSettingsPanel panel = Panel();
            RadButton sender = Dialogs.Get<RadButton>(panel, "radButtonDiscardChanges");
            RadTextBox folder = Dialogs.Get<RadTextBox>(panel, "radTextBoxHistoryFilesFolder");
            RadSpinEditor window = Dialogs.Get<RadSpinEditor>(panel, "radSpinEditorHistoryFilesExpirationWindow");
            try
            {
                // Only the in-memory singleton is changed. The asserts expect Discard to show
                // these values, not the file's.
                SystemSettings.Only.HistoryFilesFolder = "saved";
                SystemSettings.Only.HistoryFilesExpirationWindow = 45;
                folder.Text = "edited";
                window.Value = 7;
                Dialogs.Call(panel, "radButtonDiscardChanges_Click", sender);
                Assert.Equal("saved", folder.Text);
                Assert.Equal(45, window.Value);

                Dialogs.Call(panel, "radButtonRestoreDefaults_Click", sender);
                // The folder default is taken from a fresh SystemSettings, while the window
                // default is expected to be 365.
                Assert.Equal(new SystemSettings().HistoryFilesFolder, folder.Text);
                Assert.Equal(365, window.Value);
            }
            finally { SystemSettings.Only.Clone(saved); }
        }

        [Fact]
        public void UserAdministrationAddsEditsAndRemovesUsersKeptAcrossARestart()
        {
            JalreNo inst = _sim.Instrument;
            string changed = TestMethods.UniqueName("chg"), added = TestMethods.UniqueName("add"), removed = TestMethods.UniqueName("rem");
            inst.CreateUser(changed, "first", User.Role.Operator);
            inst.CreateUser(removed, "pw", User.Role.Operator);
            SystemSettingsPanel panel = Panel();
            bool saveEnabledAfterEdit = false;
            // Clears the grid selection, then selects the row whose first cell equals the name;
            // First throws if there is no such row.
            Action<Form, string> select = (f, name) =>
            {
                DataGridView grid = Dialogs.Get<DataGridView>(f, "dataGridView1");
                grid.ClearSelection();
                grid.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells[0].Value == name).Selected = true;
            };
            // Also ticks the Specialist role, so both the edited user and the added user end up
            // with that role.
            Action<Form, string, string> fill = (f, name, password) =>
            {
                Dialogs.Get<TextBox>(f, "textBoxUserName").Text = name;
                Dialogs.Get<TextBox>(f, "textBoxPassword").Text = password;
                CheckedListBox roles = Dialogs.Get<CheckedListBox>(f, "listRoles");
                roles.SetItemChecked(roles.Items.IndexOf(User.Role.Specialist), true);
                Dialogs.Click(f, "OK");
            };
            try
            {
                // The five answers go, in order, to the administration form (Edit), the edit
                // dialog, the administration form again (New), the new-user dialog and the
                // administration form (Remove and Save).
                Dialogs.Answer(() => Dialogs.Call(panel, "radButtonUserAdministration_Click", Dialogs.Get<RadButton>(panel, "radButtonUserAdministration")),
                    f => { select(f, changed); Dialogs.Click(f, "Edit"); },
                    f => fill(f, changed, "second"),
                    f => { saveEnabledAfterEdit = Dialogs.Get<RadButton>(f, "radButtonSave").Enabled; Dialogs.Click(f, "New"); },
                    f => fill(f, added, "pw3"),
                    f => { select(f, removed); Dialogs.Click(f, "Remove"); Dialogs.Click(f, "Save"); });

                Assert.True(saveEnabledAfterEdit);
                // A new UserLoginManager reads the stored users afresh, as after a restart.
                UserLoginManager restarted = new UserLoginManager();
                Assert.Null(restarted.GetUser(removed));
                Assert.True(restarted.Login(changed, "second", true));
                Assert.True(restarted.Login(added, "pw3", true));
                // The role check applies to the user logged in last, which is the added user.
                Assert.True(restarted.IsUserInRole(User.Role.Specialist));
            }
            finally
            {
                inst.DeleteUser(changed);
                inst.DeleteUser(added);
                inst.DeleteUser(removed);
            }
        }
    }
}
