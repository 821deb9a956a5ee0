/*
 * Wraps one named task from the TaskScheduler library behind members that tolerate a missing task.
 * The constructor opens the task or creates it, and that held task is the shared state for all
 * other members. Setters, account info and the Add*Trigger methods change it in memory. Only
 * SaveTask, ChangeTriggerTime and the Enable setter write it back through Save, and SaveTask also
 * forces a one-hour run limit, normal priority and the SystemRequired flag. Dispose closes the
 * held task, while the static helpers open and close their own handle on each call.
 */
using System;
using TaskScheduler;
namespace TaskSchedulerUtil
{
    public class TaskScheduler:IDisposable
    {
        /// <summary>
        /// Stays null when the constructor gets a null or empty name, and every member then does
        /// nothing or returns a default.
        /// </summary>
        Task task_ = null;
        public TaskScheduler(string taskName)
        {
            if (!string.IsNullOrEmpty(taskName))
            {
                ScheduledTasks st = new ScheduledTasks();
                task_ = st.OpenTask(taskName);
                // Creating is the fallback when opening finds nothing, so an existing task is
                // reused with its current triggers and settings.
                if (task_ == null)
                    task_ = st.CreateTask(taskName);
                
            }
        }

        public static bool IsTaskExists(string taskName)
        {
            bool ret_val = false;
            using (ScheduledTasks st = new ScheduledTasks())
            {
                Task tmp = st.OpenTask(taskName);
                if (tmp != null)
                {
                    ret_val = true;
                    // Only the task's presence matters here, so the opened handle is closed at
                    // once.
                    tmp.Close();
                }
            }
            return ret_val;
        }

        public static bool DeleteTask(string taskName)
        {
            using (ScheduledTasks st = new ScheduledTasks())
            {
                Task tmp = st.OpenTask(taskName);
                if (tmp != null)
                {
                    // The handle is closed before deleting by name; the method returns false when
                    // no task of that name was found.
                    tmp.Close();
                    return st.DeleteTask(taskName);
                }
            }
            return false;
        }

        public string ApplicationName
        {
            set
            {
                // Null or empty values are ignored, which leaves the earlier application name in
                // place.
                if ((task_ != null) && ( !string.IsNullOrEmpty(value)))
                    task_.ApplicationName = value;
            }
        }

        public void UserAccountInfo(string userName, string password)
        {
            if ((task_ != null) && (!string.IsNullOrEmpty(userName)))
                task_.SetAccountInformation(userName, password);
        }

        public string Comment
        {
            get { return (task_ != null) ? task_.Comment : null; }
            set
            {
                if ((task_ != null) && ( !string.IsNullOrEmpty(value)))
                    task_.Comment = value;
            }
        }
        public Int16 IdleWaitMinute
        {
            get { return (task_ != null) ? task_.IdleWaitMinutes : ((Int16)0); }
            set 
            { 
                if (task_ != null)
                {
                    task_.IdleWaitMinutes = value;
                    // A positive wait adds the three idle flags, while zero or a negative value
                    // sets the minutes but never clears flags set earlier.
                    if(value > 0)
                    {
                        task_.Flags |= TaskFlags.StartOnlyIfIdle | TaskFlags.KillOnIdleEnd | TaskFlags.RestartOnIdleResume;
                    }
                }
            }
        }
        public void AddWeeklyTrigger(Int16 hour, Int16 min, DaysOfTheWeek date)
        {
            if (task_ != null)
                task_.Triggers.Add(new WeeklyTrigger(hour, min, date));
        }
        public void AddDailyTrigger(Int16 hour, Int16 min)
        {
            if (task_ != null)
                task_.Triggers.Add(new DailyTrigger(hour, min));
        }
        public bool ChangeTriggerTime(Int16 hour, Int16 min)
        {
            try
            {
                if (task_ != null)
                {
                    // Every startable trigger gets the same hour and minute, so daily, weekly and
                    // monthly triggers all move to one time; other triggers are left unchanged.
                    foreach (Trigger tr in task_.Triggers)
                    {
                        if (tr is StartableTrigger)
                        {
                            (tr as StartableTrigger).StartHour = hour;
                            (tr as StartableTrigger).StartMinute = min;
                        }
                    }
                    task_.Save();
                }
            }
            catch(Exception e)
            {
                // On failure the error is shown in a message box and false is returned; true is
                // also returned when no task is held.
                System.Windows.Forms.MessageBox.Show("Failed to change the task time: " + e.Message, "Task Scheduler",
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                return false;
            }
            return true;
        }

        public void AddMonthlyTrigger(Int16 hour, Int16 min, int[] days)
        {
            if (task_ != null)
                task_.Triggers.Add(new MonthlyTrigger(hour, min, days));
        }

        public bool RunOnlyIfLoggedon
        {
            set
            {
                if (task_ != null)
                {
                    // Only true adds the flag; false leaves the flags as they were.
                    if (value == true)
                        task_.Flags |= TaskFlags.RunOnlyIfLoggedOn;
                }
            }
        }
        public bool SaveTask()
        {
            try
            {
                if (task_ != null)
                {
                    // These values are written on every save, replacing whatever run limit,
                    // priority or SystemRequired state was set before.
                    task_.MaxRunTime = new TimeSpan(1, 0, 0);
                    task_.Priority = System.Diagnostics.ProcessPriorityClass.Normal;
                    task_.Flags |= TaskFlags.SystemRequired;
                    task_.Save();
                }
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show("Failed to save the scheduled task into TaskScheduler: " + e.Message, "Task Scheduler",
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                return false;
            }
            return true;
        }
        public bool Enable
        {
            get
            {
                // Reads as enabled only when the status is Ready, so a running task reports false.
                return (task_ != null) ? (task_.Status == TaskStatus.Ready) : false;
            }
            set
            {
                if(task_ != null)
                {
                    foreach(Trigger tr in task_.Triggers)
                    {
                        // Both each trigger's Disabled state and the task-level Disabled flag are
                        // switched, then the task is saved in one step.
                        tr.Disabled = !value;
                    }
                    task_.Flags = value ? (task_.Flags & ~TaskFlags.Disabled) : (task_.Flags | TaskFlags.Disabled);
                    task_.Save();
                }
            }
        }
        public void Dispose()
        {
            if (task_ != null)
            {
                task_.Close();
            }
        }
    }
    /// <summary>
    /// Names the daily, weekly and monthly trigger kinds, with NONE as -1.
    /// </summary>
    public enum TriggerType : int
    {
        Daily = 0, Weekly = 1, Monthly = 2,
        NONE = -1,
    }
}
