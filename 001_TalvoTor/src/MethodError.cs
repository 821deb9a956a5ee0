namespace TalvoTor
{
	using System;
	using System.Windows.Forms;
	using Telerik.WinControls.UI;
	using Telerik.WinControls;
	using System.Security.Principal;
	using Utilities;
    using ScriptEngine;

    /// <summary>
    /// Contains all method exceptions.
    /// </summary>
    public class MethodError
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MethodError"/> class.
        /// </summary>
        public MethodError() { }

        /// <summary>
        /// Contains the error for when the minimum temperature is out of range.
        /// </summary>
        public static genericStepError InvalidMinimumTemperature = new genericStepError("Method", 1, "Invalid Minimum Temperature");
        /// <summary>
        /// Contains the error for when the maximum temperature is out of range.
        /// </summary>
        public static genericStepError InvalidMaximumTemperature = new genericStepError("Method", 2, "Invalid Maximum Temperature");
        /// <summary>
        /// Contains the error for when the temperature setpoint is out of range.
        /// </summary>
        public static genericStepError InvalidTemperatureSetpoint = new genericStepError("Method", 3, "Invalid Temperature Setpoint");
        /// <summary>
        /// Contains the error for when the minimum temperature resume is out of range.
        /// </summary>
        public static genericStepError InvalidMinResumeTemperature = new genericStepError("Method", 4, "Invalid Minimum Resume Temperature");
        /// <summary>
        /// Contains the error for when the maximum temperature resume is out of range.
        /// </summary>
        public static genericStepError InvalidMaxResumeTemperature = new genericStepError("Method", 5, "Invalid Maximum Resume Temperature");
        /// <summary>
        /// Contains the error for when the temperature range is out of range.
        /// </summary>
        public static genericStepError InvalidTemperatureRange = new genericStepError("Method", 6, "Invalid Temperature Range");
        /// <summary>
        /// Contains the error for when the resume temperature range is out of range.
        /// </summary>
        public static genericStepError InvalidResumeTemperatureRange = new genericStepError("Method", 7, "Invalid Resume Temperature Range");
    }
}
