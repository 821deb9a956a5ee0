using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using InstrumentStandIn;
using SerialCommHandler;
using Xunit;

namespace Tests
{
    // The project's serial code against the instrument stand-in on a pty (Mono needs stubs/ptyshim in LD_PRELOAD).
    public class InstrumentTests
    {
        /// <summary>
        /// The model and revision given here are the ones the handshake test expects back in the SU
        /// and ID replies.
        /// </summary>
        private readonly Instrument _dev = new Instrument("S220", 6637);

        public InstrumentTests()
        {
            // A background thread keeps the serving loop from holding the test process open after
            // the tests end.
            new Thread(_dev.Run) { IsBackground = true }.Start();
        }

        [Fact]
        public void HandshakeCommandsComeBackEchoedOverVssp1()
        {
            SCommHdlr comm = new SCommHdlr(null);
            Assert.True(comm.OpenPort(new SerialPort(_dev.PortPath, 9600) { ReadTimeout = 250 }));
            comm.SetProtocol(eProtocol.VSSP1);
            // With no retries, one lost or late reply fails the call at once instead of being
            // resent.
            comm.SetRetries(0);
            comm.SetReplyTimeout(1000);
            // Each command is sent on its own, blocking until its reply, so the replies stay in
            // command order.
            string[] replies = new[] { "CW", "SVR", "SVR5", "SE1", "SU", "ID" }
                .Select(c => { string r = null; comm.AtomicSendReceiveMessage(ref c, ref r, 1); return r; }).ToArray();
            comm.Dispose();
            Assert.Equal(new[] { "CW", "SVR1", "SVR5", "SE1", "SUS220", "IDTaldarix RF Controller $Revision: 6637 $" }, replies);
        }

        [Fact]
        public void BootloaderStagesSucceedAndTheNewRevisionIsReported()
        {
            // The folder name carries the process id, so separate test runs on one machine do not
            // share firmware files.
            string root = Path.Combine(Path.GetTempPath(), "instrument-fw-" + Process.GetCurrentProcess().Id), bin = Path.Combine(root, "bin");
            Directory.CreateDirectory(Path.Combine(root, "firmware", "7000"));
            Directory.CreateDirectory(bin);
            // The loader reads <parent of its folder>/firmware/REV/; the new bootloader image (220024) carries "$Revision: 7000 $".
            File.Copy(Loader, Path.Combine(bin, "SerialBootLoadConsoleApp.exe"), true);
            File.WriteAllText(Path.Combine(root, "firmware", "7000", "220030.hex"), ":070000005570646174657224\n:00000001FF\n");
            File.WriteAllText(Path.Combine(root, "firmware", "7000", "220024.hex"), ":11000000245265766973696F6E3A2037303030202417\n:00000001FF\n");
            // The -c stage runs before -r, and each must exit with 0.
            foreach (string stage in new[] { "-c", "-r" })
                Assert.Equal(0, RunLoader(Path.Combine(bin, "SerialBootLoadConsoleApp.exe"), _dev.PortPath + " " + stage + " -v 7000"));
            Directory.Delete(root, true);
            Assert.EndsWith("$Revision: 7000 $", _dev.Answer("IR"));
        }

        [Fact]
        public void BootloaderFailsWithNoInstrumentOnThePort()
        {
            // A port path with no device behind it must give a nonzero exit code.
            Assert.NotEqual(0, RunLoader(Loader, "/dev/ttyS-none -c -v 7000"));
        }

        /// <summary>
        /// The loader program is the assembly that defines SerialBootloader, so its location is the
        /// executable to run.
        /// </summary>
        private static readonly string Loader = typeof(SerialBootloader).Assembly.Location;

        // As the Maintenance tab runs it: -n -p PORT -c|-r -v REV; the exit code tells success.
        private static int RunLoader(string exe, string args)
        {
            // The fixed -n -p prefix means args must begin with the port, then the stage and -v
            // options.
            Process p = Process.Start(new ProcessStartInfo("mono", exe + " -n -p " + args) { UseShellExecute = false });
            // After two minutes WaitForExit returns false, and the test fails there without
            // reading an exit code.
            Assert.True(p.WaitForExit(120000));
            return p.ExitCode;
        }
    }
}
