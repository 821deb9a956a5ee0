// Stand-in for the instrument device (RF controller, power board and their bootloader), which this
// machine lacks. It opens a pseudo-terminal, prints its path (and links it to the -link name, e.g.
// /dev/ttyUSB0, which Mono's SerialPort.GetPortNames lists) and answers there as far as this project's
// code asks: VSSP1 frames (018 SCommHdlr, 002 JalreNo) and the plain-text bootloader dialogue (017).
//   mono InstrumentStandIn.exe [-link /dev/ttyUSB0] [-model S220] [-rev 6637] [-fault 0x2000]
// A line "fault 0x..." on its standard input sets the fault bits of the status word (IE); "fault 0" clears them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace InstrumentStandIn
{
    public class Instrument
    {
        [StructLayout(LayoutKind.Sequential)] struct PollFd { public int fd; public short events, revents; }
        [DllImport("libc")] static extern int posix_openpt(int flags);
        [DllImport("libc")] static extern int grantpt(int fd);
        [DllImport("libc")] static extern int unlockpt(int fd);
        [DllImport("libc")] static extern IntPtr ptsname(int fd);
        [DllImport("libc")] static extern int poll(ref PollFd fds, uint n, int timeout);
        [DllImport("libc")] static extern IntPtr read(int fd, byte[] buf, IntPtr count);
        [DllImport("libc")] static extern IntPtr write(int fd, byte[] buf, IntPtr count);
        [DllImport("libc")] static extern int symlink(string target, string path);
        [DllImport("libc")] static extern int unlink(string path);

        static readonly Encoding Latin1 = Encoding.GetEncoding(28591);
        readonly int _fd = posix_openpt(0x102); // O_RDWR | O_NOCTTY
        public readonly string PortPath;
        public uint Fault;
        public event Action<string> Heard; // each command as received (hex lines aside)

        // Settings as last written (a read of a name never written gives "0").
        readonly Dictionary<string, string> _v = new Dictionary<string, string> {
            { "SVR", "1" }, { "SWI", "2" }, { "SWD", "10" }, { "SWC", "1000" }, { "SWT", "10" }, { "SD", "50" }, { "SF", "50" },
            { "TCS", "20" }, { "TCN", "4" }, { "TCH", "30" }, { "SN", "IN-1001" }, { "SVB", "CB-1001" }, { "SVD", "DP-1001" },
            { "BSss", "PB-1001" }, { "BSst", "TR-1001" }, { "BSsm", "T220" }, { "BSvq", "500" }, { "BSae", "1" }, { "vs", "0.5" } };
        readonly int[] _rev = new int[2]; // firmware revision of the controller board (ID) and the power board (IR)
        int _boot, _board, _stage; // bootloader revision; board being updated; 0 application, 1 bootloader, 2 bootloader updater
        bool _downloading, _loaded, _on, _degas, _fountain;
        readonly StringBuilder _image = new StringBuilder();
        double _temp = 22, _gp, _gt;
        DateTime _t0, _last = DateTime.Now;
        byte[] _reply;
        readonly byte[] _buf = new byte[512];
        int _n, _i;

        public Instrument(string model, int rev)
        {
            grantpt(_fd);
            unlockpt(_fd);
            PortPath = Marshal.PtrToStringAnsi(ptsname(_fd));
            _v["SU"] = model;
            _rev[0] = _rev[1] = _boot = rev;
        }

        public static void Main(string[] args)
        {
            Func<string, string, string> arg = (k, d) => { int i = Array.IndexOf(args, k); return i >= 0 && i + 1 < args.Length ? args[i + 1] : d; };
            Func<string, uint> num = s => Convert.ToUInt32(s.Trim(), s.Contains("x") ? 16 : 10);
            Instrument dev = new Instrument(arg("-model", "S220"), int.Parse(arg("-rev", "6637")));
            dev.Fault = num(arg("-fault", "0"));
            string link = arg("-link", null);
            if (link != null)
            {
                unlink(link);
                if (symlink(dev.PortPath, link) != 0)
                    Console.Error.WriteLine("cannot link " + link);
                Console.CancelKeyPress += (s, e) => unlink(link);
            }
            Console.WriteLine(dev.PortPath);
            dev.Heard += Console.WriteLine;
            new Thread(dev.Run) { IsBackground = true }.Start();
            for (string l; (l = Console.ReadLine()) != null; )
                if (l.StartsWith("fault "))
                    dev.Fault = num(l.Substring(6));
            Thread.Sleep(Timeout.Infinite);
        }

        int Next(int ms)
        {
            if (_i < _n)
                return _buf[_i++];
            PollFd p = new PollFd { fd = _fd, events = 1 };
            if (poll(ref p, 1, ms) <= 0)
                return -1;
            _n = (int)read(_fd, _buf, (IntPtr)_buf.Length);
            _i = 0;
            if (_n > 0)
                return _buf[_i++];
            Thread.Sleep(50); // no one has the port open
            return -1;
        }

        void Send(byte[] b) { write(_fd, b, (IntPtr)b.Length); }

        public void Run()
        {
            StringBuilder line = new StringBuilder();
            for (;;)
            {
                int b = Next(line.Length > 0 ? 100 : 1000);
                if (b == 0x83 && line.Length == 0)
                    Frame();
                else if ((b == 0x81 || b == 0x82) && _reply != null)
                    Send(_reply); // the host NAKed the reply: send it again
                else if (b >= 0x20 && b < 0x80)
                    line.Append((char)b);
                else if (line.Length > 0 && b != 0x80) // end of line, or a pause after "id" sent without one
                {
                    Send(Latin1.GetBytes(Text(line.ToString()) + "\r\n"));
                    line.Clear();
                }
            }
        }

        // VSSP1: 0x83, length, number, body, 8-bit sum of all before, LF. A good frame is ACKed (0x80) and
        // answered with a frame echoing the command (pump switches and counter resets get the ACK alone);
        // a bad one is NAKed (0x81).
        void Frame()
        {
            int len = Next(500), no = Next(500), sum = 0x83 + len + no, c = 0;
            StringBuilder body = new StringBuilder();
            for (int k = 0; k < len && c >= 0; k++, sum += c)
                body.Append((char)(c = Next(500)));
            if (len < 0 || no < 0 || c < 0 || Next(500) != (sum & 0xFF) | Next(500) != 10)
            {
                Send(new byte[] { 0x81 });
                return;
            }
            Heard?.Invoke(body.ToString().Trim());
            string r = Answer(body.ToString().Trim());
            if (r == "RP" || r == "HP" || r == "CP" || r == "CO") // the ACK alone: JalreNo reads no reply to these
            {
                Send(new byte[] { 0x80 });
                return;
            }
            _reply = new byte[r.Length + 5];
            _reply[0] = 0x83;
            _reply[1] = (byte)r.Length;
            _reply[2] = (byte)no;
            Latin1.GetBytes(r, 0, r.Length, _reply, 3);
            _reply[r.Length + 3] = (byte)_reply.Take(r.Length + 3).Sum(x => x);
            _reply[r.Length + 4] = 10;
            Send(new byte[] { 0x80 }.Concat(_reply).ToArray());
        }

        string Text(string cmd)
        {
            if (_downloading && cmd.StartsWith(":"))
                return HexLine(cmd);
            _downloading = false; // any other line ends a download
            Heard?.Invoke(cmd);
            if (cmd == "UF" || cmd == "UR" || cmd == "uf")
            {
                if (_stage == 0)
                    _board = cmd == "UR" ? 1 : 0;
                _stage = Math.Max(_stage, 1);
                return "UF Ready";
            }
            if (cmd == "id")
                return "Taldarix " + (_stage == 0 ? "RF Controller" : _stage == 1 ? "Bootloader" : "Bootloader Updater") + " $Revision: " + (_stage == 0 ? _rev[0] : _boot) + " $";
            if (_stage == 0)
                return Answer(cmd);
            if (cmd == "v")
                return "$Revision: " + _boot + " $";
            if (cmd == "l")
            {
                _downloading = true;
                _loaded = false;
                _image.Clear();
                return "Start downloading";
            }
            if (cmd != "g")
                return "?";
            // g runs what was loaded: the bootloader starts the downloaded updater; the updater, having
            // written the new bootloader, restarts the application.
            _stage = _stage == 1 && _loaded ? 2 : 0;
            _loaded = false;
            return "Go";
        }

        // One Intel hex record per line; the end record completes the download.
        string HexLine(string l)
        {
            byte[] b;
            try { b = Enumerable.Range(0, (l.Length - 1) / 2).Select(k => Convert.ToByte(l.Substring(1 + 2 * k, 2), 16)).ToArray(); }
            catch (FormatException) { return "UF 1"; }
            if (b.Length < 5 || b.Length != b[0] + 5 || b.Sum(x => x) % 256 != 0)
                return "UF 1";
            if (b[3] == 0)
                _image.Append(Latin1.GetString(b, 4, b[0]));
            if (b[3] != 1)
                return "UF 0";
            _downloading = false;
            _loaded = true;
            Match m = Regex.Match(_image.ToString(), @"\$Revision: (\d+) \$");
            if (_stage == 2 && m.Success)
                _boot = _rev[_board] = int.Parse(m.Groups[1].Value);
            return "UF Complete";
        }

        double D(string key)
        {
            double d;
            return double.TryParse(Reading(key), NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
        }

        bool Done => _on && (DateTime.Now - _t0).TotalSeconds >= D("SWT");

        // Average incident power 50 W per intensity unit times the duty factor, while acoustics run.
        double Power => _on && !Done ? 50 * D("SWI") * D("SWD") / 100 : 0;

        string Reading(string key)
        {
            Func<double, string> f = d => Math.Round(d, 2).ToString(CultureInfo.InvariantCulture);
            string v;
            switch (key)
            {
                case "RW": return f(Power);
                case "RB": case "TCB": return f(_temp);
                case "GD": return f(_degas ? D("SD") : 0);
                case "GF": return f(_fountain ? D("SF") : 0);
                case "GA": return Done ? "4" : "0";
                case "IE": return ((_degas ? 0u : 8u) | Fault).ToString(); // 8: degas pump off
                case "GR": return (Fault & 0x80) != 0 ? "2" : "0";
                case "GS": return (Fault & 0x80) != 0 ? "RF board fault" : "";
                case "GP": return f(_gp);
                case "GT": return f(_gt);
                case "TCA": return Math.Abs(_temp - D("TCS")) < 0.5 ? "1" : "0";
                case "ID": return "Taldarix RF Controller $Revision: " + _rev[0] + " $";
                case "IR": return "Taldarix RF Power Board $Revision: " + _rev[1] + " $";
            }
            return _v.TryGetValue(key, out v) ? v : "0";
        }

        // One command: "NAME", "NAMEvalue" or "NAME value"; power-board (BS...) names run to the space.
        public string Answer(string cmd)
        {
            DateTime now = DateTime.Now;
            double dt = (now - _last).TotalSeconds, d = D("TCS") - _temp;
            _gp += _degas ? dt : 0;
            if (_on) // transducer on-time: the part of [_last, now] inside [_t0, _t0 + duration]
                _gt += Math.Max(0, Math.Min((now - _t0).TotalSeconds, D("SWT")) - Math.Max((_last - _t0).TotalSeconds, 0));
            _temp += Math.Sign(d) * Math.Min(Math.Abs(d), 0.1 * dt); // the bath moves 0.1 °C/s toward the setpoint
            _last = now;

            int sp = cmd.IndexOf(' ');
            string key = sp > 0 ? cmd.Substring(0, sp) : cmd.StartsWith("BS") ? cmd : new string(cmd.TakeWhile(char.IsLetter).ToArray());
            string val = sp > 0 ? cmd.Substring(sp + 1).Trim() : cmd.Substring(key.Length);
            switch (key)
            {
                case "BT": _on = true; _t0 = now; return key;
                case "EA": _on = false; return key;
                case "RP": case "HP": _degas = key == "RP"; return key;
                case "RF": case "HF": _fountain = key == "RF"; return key;
                case "CP": _gp = 0; return key;
                case "CO": _gt = 0; return key;
                case "CW": case "CL": case "WC": case "BSWF": return key;
                case "RS": return "SR" + (char)(Done ? 4 : 0);
            }
            if (val.Length > 0)
                _v[key] = val;
            return key + (key.StartsWith("BS") ? " " : "") + Reading(key);
        }
    }
}
