/*
 * Wraps four user32 and kernel32 functions behind public static methods spread over three classes.
 * Each public method calls its private DllImport twin and catches only EntryPointNotFoundException
 * and DllNotFoundException, turning a missing library or export into that function's failure value
 * (IntPtr.Zero, false or 0). Any other exception still propagates to the caller. ExecutionState
 * supplies the flags that SafeNativeMethods passes to SetThreadExecutionState.
 */
using System;
using System.Runtime.InteropServices;

namespace Utilities
{
    /// <summary>
    /// user32/kernel32 calls. Where the Windows call is not there (Mono on Linux), each wrapper
    /// returns its failure value instead of throwing.
    /// </summary>
    public static class NativeMethods
    {
        /// <summary>
        /// Flags lets the bits be OR-ed, e.g. SYSTEM_REQUIRED | CONTINUOUS is 0x80000001; uint
        /// matches the native parameter and holds the top bit.
        /// </summary>
        [Flags]
        public enum ExecutionState : uint
        {
            SYSTEM_REQUIRED = 0x00000001,
            CONTINUOUS = 0x80000000
        }

        /// <summary>
        /// EntryPoint binds the private extern to the real export name, so the public wrapper can
        /// reuse that name.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern IntPtr SendMessageNative(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        /// <returns>The window's result, or IntPtr.Zero where user32 is missing.</returns>
        public static IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
        {
            try
            {
                return SendMessageNative(hWnd, msg, wParam, lParam);
            }
            catch (Exception e) when (e is EntryPointNotFoundException || e is DllNotFoundException)
            {
                return IntPtr.Zero;
            }
        }
    }

    /// <summary>
    /// Same pattern as NativeMethods: a false result can mean either that the call failed or that
    /// it could not be made at all.
    /// </summary>
    public static class NativeMethods2
    {
        [DllImport("user32.dll", EntryPoint = "ShowWindowAsync")]
        private static extern bool ShowWindowAsyncNative(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll", EntryPoint = "SetProcessDPIAware")]
        private static extern bool SetProcessDPIAwareNative();

        public static bool ShowWindowAsync(IntPtr hWnd, int nCmdShow)
        {
            try
            {
                return ShowWindowAsyncNative(hWnd, nCmdShow);
            }
            catch (Exception e) when (e is EntryPointNotFoundException || e is DllNotFoundException)
            {
                return false;
            }
        }

        public static bool SetProcessDPIAware()
        {
            try
            {
                return SetProcessDPIAwareNative();
            }
            catch (Exception e) when (e is EntryPointNotFoundException || e is DllNotFoundException)
            {
                return false;
            }
        }
    }

    public static class SafeNativeMethods
    {
        [DllImport("kernel32.dll", EntryPoint = "SetThreadExecutionState")]
        private static extern NativeMethods.ExecutionState SetThreadExecutionStateNative(NativeMethods.ExecutionState esFlags);

        /// <returns>The previous state, or 0 where kernel32 is missing.</returns>
        public static NativeMethods.ExecutionState SetThreadExecutionState(NativeMethods.ExecutionState esFlags)
        {
            try
            {
                return SetThreadExecutionStateNative(esFlags);
            }
            catch (Exception e) when (e is EntryPointNotFoundException || e is DllNotFoundException)
            {
                // The native function also returns 0 when it fails, so a caller cannot tell a
                // missing kernel32 from a failed call.
                return 0;
            }
        }
    }
}
