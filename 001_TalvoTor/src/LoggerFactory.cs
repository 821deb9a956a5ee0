/*
 * Builds the application logger: a file logger named from the current time, in the configured log
 * folder, wrapped in a threaded composite logger under the key "AppLog".
 */
using TaldarixUtilities;
using LoggerExtension;
using System;
using System.Xml.Serialization;

namespace TalvoTor
{
    public class LoggerFactory
    {
        public static threadedCompositeLogger CreateLogger()
        {

            // Each call gives a new time-stamped file name, so every run writes to its own log
            // file.
            string appLogFileName = string.Format(@"AppLog{0}.log", Utilities.HelpUtility.TimeFormat(DateTime.Now));
            var theAppLogger = new BitFactory.Logging.FileLogger(
                string.Format(@"{0}\{1}", Utilities.SystemSettings.Only.LogFilesFolder, appLogFileName));

            var compositeLogger = new threadedCompositeLogger();

            compositeLogger.AddLogger("AppLog", theAppLogger);

            return compositeLogger;
        }

    }
}
