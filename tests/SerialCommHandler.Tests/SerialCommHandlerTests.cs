/*
 * Plays the instrument's side of a serial link on the master end of a pty while SCommHdlr owns the
 * slave end. The constructor opens the pty, opens the port with the serial IO protocol and waits
 * for the handler's send and receive threads. Each test then reads the handler's frame from the
 * master and writes back a chosen answer. Dispose closes the handler before the master.
 */
using System;
using System.IO.Ports;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using SerialCommHandler;
using Xunit;

namespace Tests
{
    // The test plays the instrument on the master side of a pty; SCommHdlr opens the slave
    // (/dev/pts/N) as its serial port (Mono needs stubs/ptyshim in LD_PRELOAD for that).
    public class SerialCommHandlerTests : IDisposable
    {
        [DllImport("libc")] static extern int posix_openpt(int flags);
        [DllImport("libc")] static extern int grantpt(int fd);
        [DllImport("libc")] static extern int unlockpt(int fd);
        [DllImport("libc")] static extern IntPtr ptsname(int fd);
        [DllImport("libc")] static extern IntPtr read(int fd, byte[] buf, IntPtr count);
        [DllImport("libc")] static extern IntPtr write(int fd, byte[] buf, IntPtr count);
        [DllImport("libc")] static extern int close(int fd);

        /// <summary>
        /// Because the master is non-blocking, read returns at once when nothing is waiting, which
        /// is why FarEndReads polls.
        /// </summary>
        private readonly int _master = posix_openpt(0x902); // O_RDWR | O_NOCTTY | O_NONBLOCK
        private readonly SCommHdlr _comm = new SCommHdlr(null);

        public SerialCommHandlerTests()
        {
            // grantpt and unlockpt must both run before the slave path from ptsname can be opened.
            grantpt(_master);
            unlockpt(_master);
            Assert.True(_comm.OpenPort(new SerialPort(Marshal.PtrToStringAnsi(ptsname(_master))) { ReadTimeout = 1000 }));
            _comm.SetProtocol(eProtocol.SerialIoProtocol);
            // Both worker threads must exist before a test sends, or the first frame could be
            // missed.
            while (_comm.SendMsgThr == null || _comm.RcvMsgThr == null)
                Thread.Sleep(10);
        }

        public void Dispose()
        {
            _comm.Dispose();
            close(_master);
        }

        /// <summary>
        /// Reads one byte at a time until count bytes arrive or 5 s pass; on timeout the unread
        /// tail stays zero, so a comparison fails rather than hanging.
        /// </summary>
        private byte[] FarEndReads(int count)
        {
            byte[] got = new byte[count], one = new byte[1];
            DateTime end = DateTime.Now.AddSeconds(5);
            for (int n = 0; n < count && DateTime.Now < end; )
            {
                if ((long)read(_master, one, (IntPtr)1) == 1)
                    got[n++] = one[0];
                else
                    Thread.Sleep(5);
            }
            return got;
        }

        private void FarEndWrites(params byte[] bytes)
        {
            write(_master, bytes, (IntPtr)bytes.Length);
        }

        /// <summary>
        /// AtomicSendReceiveMessage blocks until a reply or timeout, so it runs on a task while the
        /// test plays the far end.
        /// </summary>
        private Task<eCommError> SendReceive(string cmd, Action<string> reply)
        {
            return Task.Run(() => { string r = null; eCommError e = _comm.AtomicSendReceiveMessage(ref cmd, ref r, 1); reply(r); return e; });
        }

        [Fact]
        public void CommandGoesOutAsFrameAndReplyBodyComesBack()
        {
            string reply = null;
            Task<eCommError> call = SendReceive("GV", r => reply = r);
            // A 2-character command goes out as 7 bytes: 0x83, 2, 0, the two characters, 0x22 and
            // 0x0A.
            Assert.Equal(new byte[] { 0x83, 2, 0, (byte)'G', (byte)'V', 0x22, 0x0A }, FarEndReads(7));
            // The far end first sends 0x80, then a reply frame whose body is "OK".
            FarEndWrites(0x80, 0x83, 2, 5, (byte)'O', (byte)'K', 0x24, 0x0A);
            Assert.Equal(eCommError.NO_ERROR, call.Result);
            Assert.Equal("OK", reply);
            // After a good reply the handler sends a single 0x80 back.
            Assert.Equal(new byte[] { 0x80 }, FarEndReads(1));
        }

        [Fact]
        public void ReplyWithBadChecksumIsAnsweredWithNak()
        {
            Task<eCommError> call = SendReceive("GV", r => { });
            FarEndReads(7);
            // This frame differs from the good reply only in its checksum byte, 0x25 in place of
            // 0x24.
            FarEndWrites(0x80, 0x83, 2, 5, (byte)'O', (byte)'K', 0x25, 0x0A);
            Assert.Equal(new byte[] { 0x81 }, FarEndReads(1));
            // With the reply rejected, the call ends in TIMEOUT instead of returning a body.
            Assert.Equal(eCommError.TIMEOUT, call.Result);
        }

        [Fact]
        public void EchoedPacketInPlaceOfAckCountsAsAck()
        {
            uint msgNo = 9;
            // SendMessage returns without waiting, so completion is polled below for up to 300 ×
            // 10 ms = 3 s.
            _comm.SendMessage("GV", ref msgNo);
            FarEndReads(7);
            // The far end sends back the very 7 bytes it read, in place of the 0x80 sent in the
            // first test.
            FarEndWrites(0x83, 2, 0, (byte)'G', (byte)'V', 0x22, 0x0A);
            for (int i = 0; i < 300 && !_comm.IsSendMessageDone(); i++)
                Thread.Sleep(10);
            Assert.True(_comm.IsSendMessageSent());
        }
    }
}
