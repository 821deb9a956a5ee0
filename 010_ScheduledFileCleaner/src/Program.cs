/*
 * Deletes expired log and history files, each kind gated by its own SystemSettings.Only flag,
 * folder and day window, by calling DeleteOldFiles once per enabled kind.
 */
using System;
using System.IO;
using Utilities;

namespace ScheduledFileCleaner
{
    class Program
    {
        static void Main(string[] args)
        {
            if (SystemSettings.Only.AutoDeleteLogFiles)
            {
                string path = SystemSettings.Only.LogFilesFolder;               
                DeleteOldFiles(path, "log", SystemSettings.Only.LogFilesExpirationWindow);
            }

            if (SystemSettings.Only.AutoDeleteHistoryFiles)
            {
                string path = SystemSettings.Only.HistoryFilesFolder;         
                DeleteOldFiles(path, "hst", SystemSettings.Only.HistoryFilesExpirationWindow);
            }
        }

        private static void DeleteOldFiles(string filePath, string extension, int days)
        {
            // A missing folder is skipped silently.
            if (Directory.Exists(filePath))
            {
                // With days = 7 at noon on the 10th, files created at or before noon on the 3rd
                // are deleted.
                DateTime expirationDate = DateTime.Now.AddDays(-1 * days);
                DirectoryInfo directory = new DirectoryInfo(filePath);
                // Subfolders are not searched.
                FileInfo[] files = directory.GetFiles(string.Format("*.{0}", extension), SearchOption.TopDirectoryOnly);
                foreach (FileInfo file in files)
                {
                    // Age is judged by creation time, not last write time.
                    if (file.CreationTime <= expirationDate) file.Delete();
                }
            }
        }
    }

}
