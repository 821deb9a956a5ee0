/*
 * Holds the settings for one scheduled background job: the program to launch, a trigger kind with
 * an hour and minute or an idle wait, whether it is active, and a flag marking that the scheduler
 * needs updating. Fields are public and callers set them directly.
 */
using TaskSchedulerUtil;

namespace TalvoTor
{
    // Defines a Task element that fires of a specific circumstance.
    public class ScheduledTaskInfo
    {
        // Defines a code-friendly name for a task, put in the Node.Tag property.
        public string TaskName;

        // Defines a string containing the filename of the .exe that will be launched.
        public string ExeFileName;

        // Defines an optional string containing comments that the task author can include.
        public string Comment;

        // Defines a Triggering hour the task is to be started - [optional]
        public short TriggerHour;

        // Defines a Triggering minute the task is to be started - [optional]
        public short TriggerMin;

        // Defines the amount of time the computer must be idle before the task is started - [optional]
        public short IdleWaitMinute;

        // Defines the type of trigger to use.
        public TriggerType TriggerMode;

        // Defines if the schedule is to be enabled / active.
        public bool IsEnabled;

        // Used to track if the schedule has changed so we don't touch the task scheduler when not necessary
        public bool ChangeSchedule;

        /// <summary>
        /// A new task has no trigger, is enabled and is marked unchanged; its strings stay null and
        /// its trigger hour and minute stay zero until a caller sets them.
        /// </summary>
        public ScheduledTaskInfo()
        {
            TriggerMode = TriggerType.NONE;
            IdleWaitMinute = 0;
            IsEnabled = true;
            ChangeSchedule = false;
        }
    }
}
