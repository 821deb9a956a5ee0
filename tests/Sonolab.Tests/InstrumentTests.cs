using System.Threading;
using TalvoTor;
using Xunit;

namespace Sonolab.Tests
{
    [Collection("Instrument")]
    public class InstrumentTests
    {
        readonly SimInstrument _sim;
        public InstrumentTests(SimInstrument sim) { _sim = sim; }

        [Fact]
        public void SimulatedConnectSetsModelCapabilitiesLimitsAndMonitors()
        {
            JalreNo inst = _sim.Instrument;
            int updates = 0;
            inst.InstrumentUpdate += f => { updates++; return ScriptEngine.StepError.NoError; };
            Thread.Sleep(500);

            Assert.Equal(1, _sim.ConnectedEvents);
            Assert.Same(inst, Global.Instrument);
            Assert.Equal("S220", inst.InstrumentModel);
            Assert.Equal(inst.Capabilities.MaxPeakIncidentPower, inst.PeakIncidentPowerMaxValue);
            Assert.True(inst.TemperatureControlMaxTemperature > 0);
            Assert.True(updates > 0);
        }
    }
}
