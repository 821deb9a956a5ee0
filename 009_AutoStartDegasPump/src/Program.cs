/*
 * Ensures Sonolab is running, launching it if needed, then sends each instance's main window a
 * message turning the degas pump on or off according to the first command-line argument.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using Utilities;

namespace AutoStartDegasPump
{
    class Program
    {
        private const int DegasPumpOnMessage = 41251;
        private const int DegasPumpOffMessage = 41252;

        static void Main(string[] args)
        {
            string process_name = "Sonolab";
            string app_path = string.Format("{0}\\{1}.exe", Application.StartupPath, process_name);
            Process[] procedures = Process.GetProcessesByName(process_name);
            int message;

            if (0 == procedures.Length)
            {
                Process.Start(Application.StartupPath + "\\" + process_name);
                // The 30-second wait lets the launched process create its main window before the
                // process list is read again.
                System.Threading.Thread.Sleep(30*1000);
                procedures = Process.GetProcessesByName(process_name);
            }
            if (0 < procedures.Length) 
            {
                string action = "";
                if (0 < args.Length)
                    action = args[0];
                // Only "on", in any letter case, selects the on message; any other argument, or
                // none, sends off.
                if (action.ToLower().Equals("on"))
                    message = DegasPumpOnMessage;
                else
                    message = DegasPumpOffMessage;
                foreach (Process process in procedures)
                {
                    NativeMethods.SendMessage(process.MainWindowHandle, message, IntPtr.Zero, IntPtr.Zero);
                }
            }
        }
    }
}
