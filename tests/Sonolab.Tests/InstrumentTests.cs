/*
 * Checks the simulated instrument's connection state, its handling of an injected fault, and the
 * per-model capability table. The fault test writes an error line into the runtime data file,
 * turns simulated runtime data on, and waits until the instrument both reports the door fault and
 * stops being safe to run. Its finally block deletes the file and waits for SafeToRun before
 * turning simulation off, so the next test in the shared collection starts from a healthy
 * instrument. The last test builds Capabilities straight from model names and does not use the
 * fixture.
 */
using System;
using System.IO;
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
            // Counts InstrumentUpdate callbacks raised during the half-second sleep below. At
            // least one is expected.
            inst.InstrumentUpdate += f => { updates++; return ScriptEngine.StepError.NoError; };
            Thread.Sleep(500);

            // ConnectedEvents is counted by the fixture, and exactly one connection is expected.
            Assert.Equal(1, _sim.ConnectedEvents);
            Assert.Same(inst, Global.Instrument);
            Assert.Equal("S220", inst.InstrumentModel);
            // The peak power limit the instrument exposes must equal the value in its model's
            // capability table.
            Assert.Equal(inst.Capabilities.MaxPeakIncidentPower, inst.PeakIncidentPowerMaxValue);
            Assert.True(inst.TemperatureControlMaxTemperature > 0);
            Assert.True(updates > 0);
        }

        [Fact]
        public void InjectedFaultGivesItsMessageAndMakesRunsUnsafe()
        {
            JalreNo inst = _sim.Instrument;
            bool doorReported = false;
            // ErrorNumber is a bit mask. The handler ORs in whether the door-open bit is set, so
            // once seen the flag stays true even if later changes clear the bit. The event is
            // returned unchanged.
            StateChangeHandler onChange = e => { doorReported |= (e.ErrorNumber & (uint)InstrumentErrorNumber.DOOR_OPEN_FAULT) != 0; return e; };
            inst.InstrumentStateChange += onChange;
            // The fault line is written before simulation starts, so the first simulated read
            // already contains it.
            File.WriteAllText(inst.RunTimeDataFile, "InstrumentError=DOOR_OPEN_FAULT\n");
            inst.SimulateRunTimeData = true;
            try
            {
                Wait.For(() => !inst.SafeToRun);
                Wait.For(() => doorReported);
                Assert.Contains(InstrumentErrorClass.DoorOpenFault.Message, inst.GetInstrumentErrorMessage(inst.LastErrorCodeNumber));
            }
            finally
            {
                // Deleting the file clears the injected fault. Waiting for SafeToRun before
                // simulation goes off leaves the shared instrument healthy.
                File.Delete(inst.RunTimeDataFile);
                Wait.For(() => inst.SafeToRun);
                inst.SimulateRunTimeData = false;
                inst.InstrumentStateChange -= onChange;
            }
        }

        [Fact]
        public void ModelGivesItsPowerAndDutyLimits()
        {
            // Capabilities are looked up by model name alone. The asserted limits are what the
            // table gives for M220 and F220.
            Capabilities m220 = new Capabilities("M220");
            Assert.Equal(75, m220.MaxPeakIncidentPower);
            Assert.Equal(20, m220.MaxAverageIncidentPower);
            Assert.Equal(75, new Capabilities("F220").MaxDutyFactor);
        }
    }
}
