/*
 * Tests the TaskSchedulerUtil wrapper. Each test creates a uniquely named daily task, reads it
 * back through the library's ScheduledTasks, and deletes the task in a finally block.
 */
namespace Tests
{
    using System;
    using global::TaskScheduler;
    using TaskSchedulerUtil;
    using Xunit;

    public class TaskSchedulerUtilTests
    {
        // Creates a task the way the scheduler login form does, with a daily trigger at hour:min.
        private static string CreateDailyTask(string program, short hour, short min)
        {
            // A GUID name keeps test tasks apart from real tasks and from tasks left by earlier
            // runs.
            string name = "Test_" + Guid.NewGuid().ToString("N");
            using (TaskScheduler ts = new TaskScheduler(name))
            {
                ts.ApplicationName = program;
                ts.Comment = "test task";
                ts.AddDailyTrigger(hour, min);
                // The task must be saved before the wrapper is disposed, or nothing is stored.
                Assert.True(ts.SaveTask());
            }
            return name;
        }

        private static StartableTrigger StoredTrigger(string name, out string program)
        {
            using (ScheduledTasks st = new ScheduledTasks())
            {
                Task task = st.OpenTask(name);
                program = task.ApplicationName;
                // Assert.Single fails unless exactly one trigger is stored.
                return (StartableTrigger)Assert.Single(task.Triggers);
            }
        }

        [Fact]
        public void CreatedTaskIsStoredWithItsProgramAndDailyTime()
        {
            string name = CreateDailyTask(@"C:\Sonolab\ScheduledFileCleaner.exe", 19, 0);
            try
            {
                Assert.True(TaskScheduler.IsTaskExists(name));
                using (TaskScheduler ts = new TaskScheduler(name))
                    Assert.Equal("test task", ts.Comment);
                string program;
                StartableTrigger trigger = StoredTrigger(name, out program);
                Assert.Equal(@"C:\Sonolab\ScheduledFileCleaner.exe", program);
                Assert.Equal(19, trigger.StartHour);
                Assert.Equal(0, trigger.StartMinute);
            }
            finally
            {
                TaskScheduler.DeleteTask(name);
            }
            // Checked after the delete, to prove that DeleteTask removed the stored task.
            Assert.False(TaskScheduler.IsTaskExists(name));
        }

        [Fact]
        public void ChangedStartTimeUpdatesTheStoredTrigger()
        {
            string name = CreateDailyTask(@"C:\Sonolab\AutoStartDegasPump.bat", 7, 30);
            try
            {
                using (TaskScheduler ts = new TaskScheduler(name))
                    Assert.True(ts.ChangeTriggerTime(8, 45));
                string program;
                StartableTrigger trigger = StoredTrigger(name, out program);
                Assert.Equal(8, trigger.StartHour);
                Assert.Equal(45, trigger.StartMinute);
            }
            finally
            {
                TaskScheduler.DeleteTask(name);
            }
        }
    }
}
