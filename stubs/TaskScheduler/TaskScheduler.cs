// Stand-in for the old Windows task scheduler COM wrapper library (namespace TaskScheduler; no registry
// serves it and this machine has no Windows Task Scheduler): a small working replacement with only the
// members TaskSchedulerUtil calls. Each task is kept as a text file <name>.task in one folder,
// <ApplicationData>/TaskScheduler, so tasks persist across runs. Nothing runs the tasks, any account is
// accepted and its password is not kept.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace TaskScheduler
{
    [Flags]
    public enum TaskFlags
    {
        Disabled = 0x4, StartOnlyIfIdle = 0x10, KillOnIdleEnd = 0x20, RestartOnIdleResume = 0x800,
        SystemRequired = 0x1000, RunOnlyIfLoggedOn = 0x2000,
    }

    [Flags]
    public enum DaysOfTheWeek : short { }

    public enum TaskStatus { Ready, Disabled }

    public class ScheduledTasks : IDisposable
    {
        internal static string PathOf(string name)
        {
            return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TaskScheduler"), name + ".task");
        }

        /// <summary>Returns the stored task, or null when there is none of that name.</summary>
        public Task OpenTask(string name)
        {
            return File.Exists(PathOf(name)) ? new Task(name, File.ReadAllLines(PathOf(name))) : null;
        }

        /// <summary>Returns a new task, stored only when it is saved.</summary>
        public Task CreateTask(string name)
        {
            if (File.Exists(PathOf(name)))
                throw new ArgumentException("The task already exists: " + name);
            return new Task(name, new string[0]);
        }

        public bool DeleteTask(string name)
        {
            if (!File.Exists(PathOf(name)))
                return false;
            File.Delete(PathOf(name));
            return true;
        }

        public void Dispose() { }
    }

    public class Task
    {
        readonly string name_;
        string account_;
        public string ApplicationName { get; set; }
        public string Comment { get; set; }
        public short IdleWaitMinutes { get; set; }
        public TaskFlags Flags { get; set; }
        public TimeSpan MaxRunTime { get; set; }
        public ProcessPriorityClass Priority { get; set; }
        public readonly List<Trigger> Triggers = new List<Trigger>();

        public TaskStatus Status
        {
            get { return (Flags & TaskFlags.Disabled) != 0 ? TaskStatus.Disabled : TaskStatus.Ready; }
        }

        // Reads the lines Save writes: a key, a tab, the value (a trigger: kind, hour, minute, disabled, days).
        internal Task(string name, string[] lines)
        {
            name_ = name;
            foreach (string line in lines)
            {
                string[] f = line.Split('\t');
                switch (f[0])
                {
                    case "Application": ApplicationName = f[1]; break;
                    case "Comment": Comment = f[1]; break;
                    case "Account": account_ = f[1]; break;
                    case "IdleWaitMinutes": IdleWaitMinutes = short.Parse(f[1]); break;
                    case "Flags": Flags = (TaskFlags)int.Parse(f[1]); break;
                    case "Trigger":
                        short hour = short.Parse(f[2]), min = short.Parse(f[3]);
                        StartableTrigger t = f[1] == "DailyTrigger" ? new DailyTrigger(hour, min)
                            : f[1] == "WeeklyTrigger" ? (StartableTrigger)new WeeklyTrigger(hour, min, (DaysOfTheWeek)short.Parse(f[5]))
                            : new MonthlyTrigger(hour, min, Array.ConvertAll(f[5].Split(','), int.Parse));
                        t.Disabled = bool.Parse(f[4]);
                        Triggers.Add(t);
                        break;
                }
            }
        }

        public void SetAccountInformation(string accountName, string password)
        {
            account_ = accountName;
        }

        public void Save()
        {
            List<string> lines = new List<string> { "Application\t" + ApplicationName, "Comment\t" + Comment, "Account\t" + account_,
                "IdleWaitMinutes\t" + IdleWaitMinutes, "Flags\t" + (int)Flags };
            foreach (StartableTrigger t in Triggers)
                lines.Add(string.Join("\t", "Trigger", t.GetType().Name, t.StartHour, t.StartMinute, t.Disabled,
                    t is WeeklyTrigger ? ((short)((WeeklyTrigger)t).WeekDays).ToString() : t is MonthlyTrigger ? string.Join(",", ((MonthlyTrigger)t).Days) : ""));
            Directory.CreateDirectory(Path.GetDirectoryName(ScheduledTasks.PathOf(name_)));
            File.WriteAllLines(ScheduledTasks.PathOf(name_), lines.ToArray());
        }

        public void Close() { }
    }

    public abstract class Trigger
    {
        public bool Disabled;
    }

    public abstract class StartableTrigger : Trigger
    {
        public short StartHour;
        public short StartMinute;
    }

    public class DailyTrigger : StartableTrigger
    {
        public DailyTrigger(short hour, short minutes)
        {
            StartHour = hour;
            StartMinute = minutes;
        }
    }

    public class WeeklyTrigger : StartableTrigger
    {
        public DaysOfTheWeek WeekDays;
        public WeeklyTrigger(short hour, short minutes, DaysOfTheWeek daysOfTheWeek)
        {
            StartHour = hour;
            StartMinute = minutes;
            WeekDays = daysOfTheWeek;
        }
    }

    public class MonthlyTrigger : StartableTrigger
    {
        public int[] Days;
        public MonthlyTrigger(short hour, short minutes, int[] daysOfMonth)
        {
            StartHour = hour;
            StartMinute = minutes;
            Days = daysOfMonth;
        }
    }
}
