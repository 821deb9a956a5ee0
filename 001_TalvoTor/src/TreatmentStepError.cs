namespace TalvoTor
{
	using System.Windows.Forms;
	using Telerik.WinControls.UI;
	using Telerik.WinControls;
	using System.Security.Principal;
	using Utilities;
    using ScriptEngine;

    /// <summary>
    /// Contains all Treatment exceptions.
    /// </summary>
    public class TreatmentStepError
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TreatmentStepError"/> class.
        /// </summary>
        public TreatmentStepError() { }

        /// <summary>
        /// Contains the error for when the treatment fails.
        /// </summary>
        public static genericStepError TreatmentError = new genericStepError("TreatmentStep", 1, "Error running Treatment");
        /// <summary>
        /// Contains the error for the degas pump going off.
        /// </summary>
        public static genericStepError DegasPumpOff = new genericStepError("TreatmentStep", 2, "Degas Pump is Off");
        /// <summary>
        /// Contains the error for the acoustics going off.
        /// </summary>
        public static genericStepError AcousticsOff = new genericStepError("TreatmentStep", 3, "Acoustics Off");
        /// <summary>
        /// Contains the error for when the acoustics could not be enabled.
        /// </summary>
        public static genericStepError AcousticsFail = new genericStepError("TreatmentStep", 4, "Unable to turn Acoustics On");
        /// <summary>
        /// Contains the error for RS232 error.
        /// </summary>
        public static genericStepError CommunicationsError = new genericStepError("TreatmentStep", 5, "Communications Error");
        /// <summary>
        /// Contains the error for premature completion of the treatment.
        /// </summary>
        public static genericStepError PrematureTreatmentEnd = new genericStepError("TreatmentStep", 6, "Premature End of Treatment Received");
    }
}
