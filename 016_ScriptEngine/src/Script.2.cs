namespace ScriptEngine
{
    public partial class Script
    {
        /// <summary>
        /// Logs the step types this script uses.
        /// </summary>
        public void DisplayStepTypes()
        {
            foreach (System.Collections.DictionaryEntry entry in StepTypeList)
            {
                _logger.LogInfo("Script " + _name + " uses step type " + entry.Key);
            }
        }
    }
}
