namespace ScriptEngine
{
    public enum StepState
    {
        Idle = 0,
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
    }
}
