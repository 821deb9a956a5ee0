using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO.Ports;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Utilities
{
    /// <summary>
    /// Small helpers shared by the program's parts.
    /// </summary>
    public static class HelpUtility
    {
        /// <summary>
        /// True while the code runs inside a forms designer rather than the program.
        /// </summary>
        public static bool DesignMode
        {
            get
            {
                return LicenseManager.UsageMode == LicenseUsageMode.Designtime ||
                    Process.GetCurrentProcess().ProcessName == "devenv";
            }
        }

        /// <summary>
        /// The serial port names, sorted by name and port number (COM2 before COM10);
        /// descending puts the highest number first.
        /// </summary>
        public static List<string> GetAndSortPortList(bool descending)
        {
            List<string> ports = new List<string>(SerialPort.GetPortNames());
            ports.Sort(delegate(string a, string b)
            {
                string na = Regex.Match(a, @"\d*$").Value, nb = Regex.Match(b, @"\d*$").Value;
                int c = string.Compare(a.Substring(0, a.Length - na.Length), b.Substring(0, b.Length - nb.Length), StringComparison.OrdinalIgnoreCase);
                if (c == 0)
                    c = (na.Length == 0 ? -1 : long.Parse(na)).CompareTo(nb.Length == 0 ? -1 : long.Parse(nb));
                return descending ? -c : c;
            });
            return ports;
        }

        /// <summary>
        /// A time stamp for file names, e.g. 20240131_235959.
        /// </summary>
        public static string TimeFormat(DateTime time)
        {
            return time.ToString("yyyyMMdd_HHmmss");
        }

        /// <summary>
        /// A span as hh:mm:ss (hours not limited to a day); without roundToSeconds a fraction
        /// of a second is kept, e.g. 00:01:15.5. Both forms read back with TimeSpan.Parse.
        /// </summary>
        public static string TimeFormat(TimeSpan span, bool roundToSeconds)
        {
            string sign = span < TimeSpan.Zero ? "-" : "";
            if (span < TimeSpan.Zero)
                span = span == TimeSpan.MinValue ? TimeSpan.MaxValue : span.Negate();
            string text = string.Format("{0}{1:00}:{2:00}:{3:00}", sign, (long)span.TotalHours, span.Minutes, span.Seconds);
            if (!roundToSeconds && span.Milliseconds > 0)
                text += "." + span.Milliseconds.ToString("000").TrimEnd('0');
            return text;
        }

        /// <summary>
        /// A number of seconds as TimeFormat(TimeSpan, bool).
        /// </summary>
        public static string TimeFormat(int seconds, bool roundToSeconds)
        {
            return TimeFormat(TimeSpan.FromSeconds(seconds), roundToSeconds);
        }

        public static T Clamp<T>(T value, T min, T max) where T : IComparable<T>
        {
            if (value.CompareTo(min) < 0)
                return min;
            if (value.CompareTo(max) > 0)
                return max;
            return value;
        }

        public static T Max<T>(T a, T b) where T : IComparable<T>
        {
            return a.CompareTo(b) >= 0 ? a : b;
        }

        /// <summary>
        /// Converts a plot value (already shifted by the minimums) to a pixel in plotRectangle:
        /// x grows right from the left edge, y grows up from the bottom edge.
        /// </summary>
        public static PointF PointToScreen(PointF point, RectangleF plotRectangle, float horizontalGapSize, float verticalGapSize)
        {
            return new PointF(plotRectangle.X + point.X * horizontalGapSize,
                plotRectangle.Bottom - point.Y * verticalGapSize);
        }

        /// <summary>
        /// Appends text to the box on its own thread and scrolls to it.
        /// </summary>
        public static void AppendText(RichTextBox box, string text)
        {
            if (box.InvokeRequired)
            {
                box.Invoke(new Action<RichTextBox, string>(AppendText), box, text);
                return;
            }
            box.AppendText(text);
            box.ScrollToCaret();
        }

        /// <summary>
        /// Runs a program and waits for it; timeout in ms, -1 waits without end.
        /// </summary>
        /// <returns>The exit code, or -1 if it could not start or did not end in time.</returns>
        public static int StartProcessAndWaitExit(string path, string arguments, bool showWindow, int timeout)
        {
            try
            {
                ProcessStartInfo info = new ProcessStartInfo(path, arguments);
                info.UseShellExecute = false;
                info.CreateNoWindow = !showWindow;
                using (Process process = Process.Start(info))
                {
                    if (!process.WaitForExit(timeout))
                        return -1;
                    return process.ExitCode;
                }
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// Splits one line of a delimited text file into its fields.
        /// </summary>
        public static string[] ParseLine(string line, string separator)
        {
            return line.Split(new string[] { separator }, StringSplitOptions.None);
        }
    }
}
