/*
 * Starts the application only when no other process named Sonolab is running; otherwise it brings
 * the existing process's main window back. A first instance creates the main form, shows a splash
 * screen, keeps the computer awake and runs the message loop. Any exception escaping the loop is
 * shown to the user, and the global instrument is disposed if it is set.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;

namespace Sonolab
{
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            Assembly locUtilDll = System.Reflection.Assembly.LoadFrom("StringMethods.dll");
            Process[] _p = Process.GetProcessesByName("Sonolab");
            // The process list includes this process, so a length of one means no other copy is
            // running.
            if (_p.Length <= 1)
            {
                RunProgram.Run(typeof(MainForm), typeof(TalvoTor.SplashScreen));
            }
            else
            {
                Utilities.NativeMethods2.ShowWindowAsync(_p[0].MainWindowHandle, 2);
                Utilities.NativeMethods2.ShowWindowAsync(_p[0].MainWindowHandle, 9);
            }
        }
    }

    public static class RunProgram
    {
        static RunProgram()
        {
            // This runs before Run's first statement, which matters because this setting must be
            // made before any window is created.
            Application.SetCompatibleTextRenderingDefault(false);
        }
        public static void Run(Type mainFormType, Type splashScreenFormType)
        {
            bool createdNew;
            // The mutex asks for initial ownership and is disposed only after Application.Run
            // returns and the using block ends.
            using (System.Threading.Mutex standaloneMutex =
                new System.Threading.Mutex(true, Application.ProductName + "39326085-8729-4B46-A2FD-05D2943C5595", out createdNew))
            {
                bool fIsWindows = Environment.OSVersion.Platform == PlatformID.Win32NT;
                bool fWindowsVistaOrGreater = fIsWindows && Environment.OSVersion.Version.Major >= 6;
                if (fWindowsVistaOrGreater) Utilities.NativeMethods2.SetProcessDPIAware();
                Application.EnableVisualStyles();

                MainForm MainFormInstance = (MainForm)Activator.CreateInstance(mainFormType);

                TalvoTor.Global.CheckScheduledTask();

                Utilities.SplashScreenDisplay.Show(MainFormInstance, splashScreenFormType, TimeSpan.FromSeconds(1));
                SetSystemBusy(true);
                try
                {
                    Application.Run(MainFormInstance);
                }
                catch (Exception err)
                {
                    MessageBox.Show(err.Message);
                    // This is the only path on which the instrument is disposed.
                    if (TalvoTor.Global.Instrument != null)
                        TalvoTor.Global.Instrument.Dispose();
                }
            }
        }

        private static void SetSystemBusy(bool value)
        {
            // Continuous plus system-required keeps the machine awake until a later call clears
            // it, and continuous alone drops that requirement.
            if (value)
                Utilities.SafeNativeMethods.SetThreadExecutionState(Utilities.NativeMethods.ExecutionState.CONTINUOUS | Utilities.NativeMethods.ExecutionState.SYSTEM_REQUIRED);
            else
                Utilities.SafeNativeMethods.SetThreadExecutionState(Utilities.NativeMethods.ExecutionState.CONTINUOUS);
        }
    }
}
