using System;
using System.Threading;

namespace ScriptEngine
{
    public abstract partial class ScriptStep
    {
        /// <summary>
        /// Abort gives StepError.Abort. While Pause is set the pause actions run, the step waits
        /// calling WhilePausedAction, then the resume actions run (not when aborted while paused).
        /// </summary>
        protected genericStepError CheckForPauseOrAbort()
        {
            genericStepError result = StepError.NoError;
            if (Pause && !Abort)
            {
                ScriptContainer container = (this as ScriptContainer) ?? (_parent as ScriptContainer);
                DateTime pausedAt = DateTime.Now;
                PauseAction();
                if (container != null)
                {
                    if (_recoverableError != null)
                        container.raiseRecoverableError();
                    container.OnPauseStep();
                }
                while (Pause && !Abort)
                {
                    WhilePausedAction();
                    Thread.Sleep(100);
                }
                if (_pauseElapsed == null)
                    PauseInit();
                _pauseElapsed = (TimeSpan)_pauseElapsed + (DateTime.Now - pausedAt);
                if (!Abort)
                {
                    result = ResumeAction();
                    if (container != null)
                        container.OnResumeStep();
                }
            }
            if (Abort)
            {
                AbortAction();
                result = StepError.Abort;
            }
            return result;
        }

        /// <summary>
        /// Starts the time this step has spent paused from zero.
        /// </summary>
        public void PauseInit()
        {
            _pauseElapsed = TimeSpan.Zero;
        }
    }
}
