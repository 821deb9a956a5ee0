/*
 * Builds a threaded composite logger with one file logger and an Info threshold. It then checks
 * that an Info entry reaches the file and a Debug entry does not.
 */
using System;
using System.IO;
using System.Threading;
using BitFactory.Logging;
using LoggerExtension;
using Xunit;

namespace Tests
{
    public class LoggingTests
    {
        [Fact]
        public void ThreadedLoggerWritesEntriesAtOrAboveItsThreshold()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "AppLog.log");
            var logger = new threadedCompositeLogger();
            var file = new FileLogger(path);
            logger.AddLogger("fileLog", file);
            logger.SeverityThreshold = LogSeverity.Info;

            logger.LogDebug("hidden detail");
            logger.LogInfo("Startup", "instrument connected");

            // Writing happens on another thread, so the test polls up to 50 × 100 ms = 5 s for the
            // file to appear. It then waits 200 ms more so both entries have had time to land.
            for (int i = 0; i < 50 && !File.Exists(path); i++)
                Thread.Sleep(100);
            Thread.Sleep(200);
            string text = File.ReadAllText(path);
            Assert.Contains("instrument connected", text);
            Assert.DoesNotContain("hidden detail", text);
        }
    }
}
