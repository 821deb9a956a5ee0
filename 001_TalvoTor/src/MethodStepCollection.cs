/*
 * The step list behind a MethodPanelCollection: steps added to or removed from the panels are
 * added to or removed from the method's list.
 */
namespace TalvoTor
{
    public class MethodStepCollection
    {
        private RunStepList _steps;

        public MethodStepCollection(RunStepList steps)
        {
            _steps = steps;
        }

        public void Add(RunStep step)
        {
            _steps.Add(step);
        }

        public void Remove(RunStep step)
        {
            _steps.Remove(step);
        }
    }
}
