/*
 * A serial port whose disposal first uses reflection to read the base class's non-public
 * internalSerialStream field and disposes that stream, ignoring any exception it throws, before
 * running the normal SerialPort disposal. The constructors only pass their arguments to the
 * matching base constructors.
 */
namespace Utilities
{
    using System.IO.Ports;
    using System.Reflection;

    public class ExSerialPort : SerialPort
    {
        public ExSerialPort(string name) : base(name) { }
        public ExSerialPort() { }
        public ExSerialPort(string name, int baudRate) : base(name, baudRate) { }
        public ExSerialPort(string name, int baudRate, Parity parity) : base(name, baudRate, parity) { }
        public ExSerialPort(string name, int baudRate, Parity parity, int dataBits) : base(name, baudRate, parity, dataBits) { }
        public ExSerialPort(string name, int baudRate, Parity parity, int dataBits, StopBits stopBits) : base(name, baudRate, parity, dataBits, stopBits) { }

        protected override void Dispose(bool disposing)
        {
            var innerStream = (System.IO.Stream)typeof(SerialPort)
                .GetField("internalSerialStream", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(this);
            // A null field value is skipped; base.Dispose still runs afterward in either case.
            if (innerStream != null)
            {
                try { innerStream.Dispose(); }
                catch { }
            }
            base.Dispose(disposing);
        }
    }
}
