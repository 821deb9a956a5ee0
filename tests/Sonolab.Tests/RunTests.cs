/*
 * Runs methods straight through the instrument API, without the Run tab, with the instrument's own
 * history saving on. Load saves a method made of the given steps, makes it the loaded method and
 * sets the treatment step's user action to "Run". Each test then blocks in RunMethodAndWait on the
 * test thread while a second thread waits for acoustics and pauses, aborts or injects a fault.
 * TreatmentStep.UserAction and ScriptStep.Abort are static, which is why Load sets UserAction on
 * every call and the abort test clears Abort afterwards.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using ScriptEngine;
using TalvoTor;
using Xunit;

namespace Sonolab.Tests
{
    [Collection("Instrument")]
    public class RunTests
    {
        readonly SimInstrument _sim;
        public RunTests(SimInstrument sim)
        {
            _sim = sim;
            // Here the instrument writes the history file itself, and the tests read it back
            // through GetMethodHistory.
            _sim.Instrument.SaveMethodHistory = true;
        }

        XmlMethod Load(params RunStep[] steps)
        {
            XmlMethod method = new XmlMethod();
            method.Name = TestMethods.UniqueName("Run");
            foreach (RunStep step in steps) method.Steps.Add(step);
            _sim.Instrument.SaveMethod(method);
            _sim.Instrument.LoadedMethod = method;
            TreatmentStep.UserAction = "Run";   // as the run screen's run button
            return method;
        }

        [Fact]
        public void MethodRunsToItsEndAndItsHistoryReadsBack()
        {
            JalreNo inst = _sim.Instrument;
            List<double> intensities = new List<double>();
            int acousticsOn = 0;
            // Records the intensity and the acoustics state on every treatment update. It is
            // removed in the finally block so later runs do not call it.
            TreatmentRuntimeHandler sample = f => { intensities.Add(inst.Intensity); if (inst.AcousticsOn) acousticsOn++; return StepError.NoError; };
            Treatment.TreatmentUpdate += sample;
            XmlMethod method = Load(TestMethods.Treatment(2M, 10M, 200, 1), TestMethods.Delay(1), TestMethods.Treatment(3M, 20M, 100, 1));
            try
            {
                Assert.Equal(StepError.NoError, inst.RunMethodAndWait(false));
            }
            finally { Treatment.TreatmentUpdate -= sample; }

            // Both treatments' intensities must have been seen in at least one update.
            Assert.Contains(2.0, intensities);
            Assert.Contains(3.0, intensities);
            Assert.True(acousticsOn > 0);
            Assert.False(inst.AcousticsOn);
            Assert.True(XmlMethod.CreateFromFile(method.FullName).LastRunOn > System.DateTime.MinValue);

            MethodHistory history = inst.GetMethodHistory(method.Name, "");
            Assert.NotNull(history);
            // Both paths are normalized through FileInfo before comparing, so differences in path
            // form do not matter.
            Assert.Contains(inst.History, f => f.FileInfo.FullName == new FileInfo(history.FullName).FullName);
            Assert.Equal("Success", history.OperationData.Status);
            Assert.Equal(3, history.Method.Steps.Count);
            Assert.Equal(3M, ((TreatmentRunStep)history.Method.Steps[2]).Intensity);
            // Runtime events carry the step's unique identifier as text, which ties each sample to
            // its step.
            Assert.Contains(history.RuntimeDataEvents, e => e.StepID == method.Steps[0].UniqueIdentifier.ToString());
        }

        [Fact]
        public void PauseHoldsTheRunWithAcousticsOffAndResumeFinishesIt()
        {
            JalreNo inst = _sim.Instrument;
            Load(TestMethods.Treatment(2M, 10M, 200, 2));
            bool pausedWithAcousticsOff = false;
            Thread control = new Thread(() =>
            {
                Wait.For(() => inst.AcousticsOn);
                TreatmentStep.UserAction = "Paused";   // as the run screen's pause button
                inst.PauseMethod();
                // Gives the pause half a second to take effect before the state is sampled.
                Thread.Sleep(500);
                pausedWithAcousticsOff = !inst.AcousticsOn && inst.RunningMode == RunningMode.Pause;
                TreatmentStep.UserAction = "Run";
                inst.ResumeMethod();
            });
            control.Start();
            // RunMethodAndWait blocks this thread, so pause and resume have to come from the
            // control thread.
            Assert.Equal(StepError.NoError, inst.RunMethodAndWait(false));
            control.Join();
            Assert.True(pausedWithAcousticsOff);
            Assert.Equal("Success", inst.GetMethodHistory(inst.LoadedMethod.Name, "").OperationData.Status);
        }

        [Fact]
        public void AbortEndsTheRunEarlyAndIsRecorded()
        {
            JalreNo inst = _sim.Instrument;
            Load(TestMethods.Treatment(2M, 10M, 200, 30), TestMethods.Delay(30));
            // Sets UserAction to "Aborted" before AbortMethod is called.
            Thread control = new Thread(() => { Wait.For(() => inst.AcousticsOn); TreatmentStep.UserAction = "Aborted"; inst.AbortMethod(); });
            control.Start();
            System.DateTime start = System.DateTime.Now;
            // An aborted run returns StepError.Abort instead of NoError.
            Assert.Equal(StepError.Abort, inst.RunMethodAndWait(false));
            control.Join();
            // ScriptStep.Abort is static and is cleared here before any later run.
            ScriptStep.Abort = false;
            // A 30-second treatment followed by a 30-second delay must end within 20 seconds.
            Assert.True((System.DateTime.Now - start).TotalSeconds < 20);
            Assert.False(inst.AcousticsOn);
            Assert.Equal("Aborted", inst.GetMethodHistory(inst.LoadedMethod.Name, "").OperationData.Status);
        }

        [Fact]
        public void InstrumentFaultPausesTheRunAndClearingItResumes()
        {
            JalreNo inst = _sim.Instrument;
            Load(TestMethods.Treatment(2M, 10M, 200, 2));
            string message = null;
            Thread control = new Thread(() =>
            {
                Wait.For(() => inst.AcousticsOn);
                File.WriteAllText(inst.RunTimeDataFile, "BathTemperature = 30\n");
                inst.SimulateRunTimeData = true;
                // The engine reports the fault by setting ScriptStep.Pause. The message is read
                // then, before the fault is cleared.
                Wait.For(() => ScriptStep.Pause);
                message = ScriptStep.RecoverableError.Message;
                // Dropping to 20 clears the fault, and the run resumes by itself.
                File.WriteAllText(inst.RunTimeDataFile, "BathTemperature = 20\n");
            });
            control.Start();
            try
            {
                Assert.Equal(StepError.NoError, inst.RunMethodAndWait(false));
            }
            finally
            {
                // Joining first means the thread's last file write cannot land after the file is
                // deleted.
                control.Join();
                inst.SimulateRunTimeData = false;
                File.Delete(inst.RunTimeDataFile);
            }
            Assert.Equal(InstrumentErrorClass.WaterTempTooHigh.Message, message);
        }
    }
}
