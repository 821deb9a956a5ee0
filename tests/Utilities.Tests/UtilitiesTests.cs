/*
 * Tests the settings round trip and the scheduled file cleaner against one settings file in a
 * temporary folder. The static constructor redirects the application data folder before any
 * settings load. ForgetLoadedSettings clears the singleton by reflection, so each test sees the
 * settings as a newly started program reads them from the file.
 */
using System;
using System.IO;
using System.Reflection;
using Utilities;
using Xunit;

namespace Tests
{
    // Both tests use the one settings file and the SystemSettings singleton: they run in turn.
    public class UtilitiesTests
    {
        static UtilitiesTests()
        {
            // Mono puts ApplicationData under XDG_CONFIG_HOME: keep the settings file in a temporary folder.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", NewFolder());
        }

        private static string NewFolder()
        {
            // A fresh GUID folder, so no earlier run's files are seen.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        // Drops the loaded settings, so the next SystemSettings.Only reads the file as a new program would.
        private static void ForgetLoadedSettings()
        {
            typeof(SystemSettings).GetField("only_", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        }

        private static string OldFile(string folder, string name, int ageDays)
        {
            string path = Path.Combine(folder, name);
            // The content does not matter; only the file's age and extension are tested.
            File.WriteAllText(path, "x");
            // Windows reads the creation time; Mono has none and reports the older last-write time.
            File.SetCreationTime(path, DateTime.Now.AddDays(-ageDays));
            File.SetLastWriteTime(path, DateTime.Now.AddDays(-ageDays));
            return path;
        }

        [Fact]
        public void SettingsWrittenAreReadBack()
        {
            SystemSettings written = new SystemSettings();
            written.LogFilesFolder = NewFolder();
            written.AutoDeleteHistoryFiles = true;
            written.HistoryFilesExpirationWindow = 12;
            written.AutoStopDegasPump = true;
            written.DegasPumpStopTimeTicks = new TimeSpan(18, 45, 0).Ticks;
            written.IsAuthenticationEnabled = true;
            written.UserCommunicationPortType = SystemSettings.CommunicationPortType.Simulation;
            written.CommunicationPortName = "/dev/ttyS3";
            // Written from a separate instance, not from the singleton, so the read back must come
            // from the file.
            Assert.True(written.WriteToFile());

            ForgetLoadedSettings();
            // The flag is expected to be true once settings are loaded from a written file.
            Assert.True(SystemSettings.Only.SettingsHaveBeenSaved);
            Assert.Equal(written, SystemSettings.Only);
            // The stop time is stored as ticks and read back as 18:45.
            Assert.Equal(new TimeSpan(18, 45, 0), SystemSettings.Only.GetDegasPumpStopTime());
        }

        [Fact]
        public void CleanerDeletesOnlyExpiredFilesOfTheEnabledKind()
        {
            SystemSettings settings = new SystemSettings();
            settings.LogFilesFolder = NewFolder();
            settings.HistoryFilesFolder = NewFolder();
            settings.AutoDeleteLogFiles = true;
            // With a 10-day window, the 11-day-old log must go and the 9-day-old log must stay.
            settings.LogFilesExpirationWindow = 10;
            settings.AutoDeleteHistoryFiles = false;
            settings.WriteToFile();

            string oldLog = OldFile(settings.LogFilesFolder, "old.log", 11);
            string newLog = OldFile(settings.LogFilesFolder, "new.log", 9);
            // Same age as old.log but a different extension, and it is expected to survive.
            string oldText = OldFile(settings.LogFilesFolder, "old.txt", 11);
            // 400 days old, but it is kept because auto delete is off for history files.
            string oldHistory = OldFile(settings.HistoryFilesFolder, "old.hst", 400);

            ForgetLoadedSettings();
            // Runs the cleaner's Main in process with no arguments. It reads the settings from the
            // file, which is why the singleton is cleared first.
            Assembly.Load("ScheduledFileCleaner").EntryPoint.Invoke(null, new object[] { new string[0] });

            Assert.False(File.Exists(oldLog));
            Assert.True(File.Exists(newLog));
            Assert.True(File.Exists(oldText));
            Assert.True(File.Exists(oldHistory));
        }
    }
}
