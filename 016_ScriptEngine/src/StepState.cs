/*
 * Defines the states a script and its steps move through, plus alias names that share those same
 * values.
 */
namespace ScriptEngine
{
    public enum StepState
    {
        Idle = 0,
        /// <summary>
        /// Values count up from Idle, so EnterScript is 1 and ElapsedTimeUpdate is 12; inserting a
        /// member shifts every later value.
        /// </summary>
        EnterScript,
        EnterStep,
        PauseStep,
        ResumeStep,
        ExitStep,
        PauseScript,
        ResumeScript,
        ExitScript,
        Error,
        Aborted,
        Paused,
        ElapsedTimeUpdate,
        /// <summary>
        /// Each alias is equal to its target, so Started == EnterStep, and ToString may return
        /// either name.
        /// </summary>
        Started = EnterStep,
        Completed = ExitStep,
        Running = ElapsedTimeUpdate,
        EndStepCommands = ElapsedTimeUpdate,
        Abort = Aborted,
        SS_Aborted = Aborted,
        SS_Error = Error,
        ErrorInScript = Error,
        SS_Paused = Paused,
        PauseOnError = Paused,
        SS_Resumed = ResumeStep,
    }
}
