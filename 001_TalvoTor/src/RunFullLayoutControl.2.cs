/*
 * Run and Pause button states by running mode: Run becomes Abort while a method runs or is
 * paused, Pause becomes Resume while paused.
 */
namespace TalvoTor
{
    public partial class RunFullLayoutControl
    {
        void SetRunButton(RunningMode mode)
        {
            bool running = mode == RunningMode.Run || mode == RunningMode.Pause || mode == RunningMode.Resume || mode == RunningMode.InMotion;
            radButtonRun.Text = running ? "Abort" : "Run";
            radButtonRun.Enabled = mode != RunningMode.Abort;
        }

        void SetPauseButton(RunningMode mode)
        {
            radButtonPause.Text = mode == RunningMode.Pause ? "Resume" : "Pause";
            radButtonPause.Enabled = mode == RunningMode.Run || mode == RunningMode.Pause || mode == RunningMode.Resume || mode == RunningMode.InMotion;
        }
    }
}
