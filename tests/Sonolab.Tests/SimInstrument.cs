using System;
using System.IO;
using TalvoTor;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Sonolab.Tests
{
    /// <summary>
    /// One simulated instrument for the whole run, created as MainForm creates it
    /// (new JalreNo(false), SimulateInstrument from the .config, which here is the test
    /// assembly's .config) and connected. Application data goes to a fresh folder.
    /// </summary>
    public class SimInstrument : IDisposable
    {
        public static readonly string DataRoot = Path.Combine(Path.GetTempPath(), "sonolab-tests-" + Guid.NewGuid().ToString("N"));
        public JalreNo Instrument;
        public int ConnectedEvents;

        public SimInstrument()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", DataRoot);
            Instrument = new JalreNo(false);
            // The degas override, as the run screen sets it, so runs need not wait out the
            // pump's minimum on time.
            Instrument.CheckDegasStatus = false;
            // The method and history catalogues, as the run and history screens turn them on.
            Instrument.UseMethodsCollection = true;
            Instrument.UseHistoryCollection = true;
            Instrument.OnDeviceConnected += () => ConnectedEvents++;
            Instrument.Connect();
        }

        public void Dispose()
        {
            Instrument.Dispose();
            try { Directory.Delete(DataRoot, true); } catch (IOException) { }
        }
    }

    [CollectionDefinition("Instrument")]
    public class InstrumentCollection : ICollectionFixture<SimInstrument> { }
}
