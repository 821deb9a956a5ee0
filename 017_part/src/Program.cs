using System;
using System.IO.Ports;

// Pieces SerialBootloader names that did not come with it: the progress-cursor counter and
// the host kinds it reads from the "id" reply.
public static class Module1
{
    public static int o;
}

public enum hostType { }

public enum CovBootloader { RF_CONTROLLER = 1, RF_PA, CONTROLLER, BOOTLOADER }

public static class Program
{
    // SystemMaintainPanel runs: -n -p PORT -c|-r -v REV [-z]; exit code 0 means success.
    public static int Main(string[] args)
    {
        SerialPort port = new SerialPort();
        SerialBootloader loader = new SerialBootloader(port, null, false);
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "-p": port.PortName = args[++i]; break;
                case "-c": loader.UpdatePowerBoard(false); break;
                case "-r": loader.UpdatePowerBoard(true); break;
                case "-v": loader.FirmwareVersion(args[++i]); break;
                case "-z": loader.DowngradeVersion(true); break;
            }
        }
        try
        {
            port.Open();
        }
        catch (Exception e)
        {
            Console.WriteLine("Unable to open " + port.PortName + ": " + e.Message);
            return -1;
        }
        int ret = loader.UpdateBootloader();
        port.Close();
        return ret;
    }
}
