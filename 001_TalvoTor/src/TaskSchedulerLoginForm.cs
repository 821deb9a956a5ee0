/*
 * Login dialog for the scheduled tasks. Its caller sets Tasks and shows it modally; it takes the
 * account name and password the tasks run under and, on OK, applies each task of the table through
 * TaskSchedulerUtil as its ScheduledTaskInfo says: a disabled task is deleted, a missing enabled one
 * is created with its program, comment, idle wait and a daily trigger at its hour and minute, and an
 * existing one marked ChangeSchedule gets its trigger time changed. Cancel leaves the scheduler as it is.
 */
namespace TalvoTor
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using TaskSchedulerUtil;

    public class TaskSchedulerLoginForm : Form
    {
        private TextBox textBoxUserName;
        private TextBox textBoxPassword;

        /// <summary>
        /// The task table to apply, keyed by task name; set before ShowDialog.
        /// </summary>
        public Dictionary<string, ScheduledTaskInfo> Tasks { get; set; }

        public TaskSchedulerLoginForm()
        {
            Text = "Task Scheduler Login";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(300, 110);
            textBoxUserName = new TextBox { Name = "textBoxUserName", Location = new Point(100, 12), Width = 185 };
            textBoxPassword = new TextBox { Name = "textBoxPassword", Location = new Point(100, 42), Width = 185, UseSystemPasswordChar = true };
            Button buttonOK = new Button { Name = "buttonOK", Text = "OK", Location = new Point(129, 75) };
            Button buttonCancel = new Button { Name = "buttonCancel", Text = "Cancel", Location = new Point(210, 75), DialogResult = DialogResult.Cancel };
            buttonOK.Click += new EventHandler(buttonOK_Click);
            Controls.AddRange(new Control[] {
                new Label { Text = "Account name:", Location = new Point(12, 15), AutoSize = true },
                new Label { Text = "Password:", Location = new Point(12, 45), AutoSize = true },
                textBoxUserName, textBoxPassword, buttonOK, buttonCancel });
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
        }

        /// <summary>
        /// Applies the table; TaskSchedulerUtil shows any failure, and the dialog then stays open.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            foreach (ScheduledTaskInfo info in Tasks.Values)
            {
                bool exists = TaskScheduler.IsTaskExists(info.TaskName);
                if (!info.IsEnabled)
                {
                    if (exists)
                        TaskScheduler.DeleteTask(info.TaskName);
                    continue;
                }
                if (exists && !info.ChangeSchedule)
                    continue;
                using (TaskScheduler task = new TaskScheduler(info.TaskName))
                {
                    task.UserAccountInfo(textBoxUserName.Text, textBoxPassword.Text);
                    if (exists)
                    {
                        if (!task.ChangeTriggerTime(info.TriggerHour, info.TriggerMin))
                            return;
                    }
                    else
                    {
                        task.ApplicationName = info.ExeFileName;
                        task.Comment = info.Comment;
                        task.IdleWaitMinute = info.IdleWaitMinute;
                        task.AddDailyTrigger(info.TriggerHour, info.TriggerMin);
                        if (!task.SaveTask())
                            return;
                    }
                }
                info.ChangeSchedule = false;
            }
            DialogResult = DialogResult.OK;
        }
    }
}
