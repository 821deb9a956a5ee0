/*
 * Polls a condition on the calling thread every 20 ms; the first check runs before any wait, so a
 * condition that is already true returns at once.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

namespace Sonolab.Tests
{
    static class Wait
    {
        /// <summary>Waits up to 10 s for the condition, pumping window messages.</summary>
        public static void For(Func<bool> condition)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.Elapsed.TotalSeconds > 10) throw new TimeoutException("condition not met");
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }
    }
}
