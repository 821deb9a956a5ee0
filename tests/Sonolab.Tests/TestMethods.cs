/*
 * Builders for test data: unique names, single treatment and delay steps, and a full method with a
 * nested repeat group.
 */
using System;
using TalvoTor;

namespace Sonolab.Tests
{
    static class TestMethods
    {
        public static string UniqueName(string prefix)
        {
            // Appends the first 8 hex digits of a new GUID; for example, "chg" becomes an
            // 11-character name.
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        /// <summary>
        /// The seconds argument is stored in Duration; no unit conversion is done here.
        /// </summary>
        public static TreatmentRunStep Treatment(decimal intensity, decimal dutyFactor, int cycles, int seconds)
        {
            TreatmentRunStep t = new TreatmentRunStep();
            t.Intensity = intensity;
            t.DutyFactor = dutyFactor;
            t.CyclesPerBurst = cycles;
            t.Duration = seconds;
            return t;
        }

        public static DelayRunStep Delay(int seconds)
        {
            DelayRunStep d = new DelayRunStep();
            d.Duration = seconds;
            return d;
        }

        /// <summary>
        /// A treatment, a delay, a prompt and a repeat group around a process step with samples
        /// A1 and A2 on a plate.
        /// </summary>
        public static XmlMethod Full(string name)
        {
            XmlMethod m = new XmlMethod();
            m.Name = name;
            m.PlateFilename = "Standard96";
            m.Steps.Add(Treatment(2.5M, 10M, 200, 30));
            m.Steps.Add(Delay(15));
            MessagePromptRunStep prompt = new MessagePromptRunStep();
            prompt.Message = "Add buffer";
            m.Steps.Add(prompt);
            // The repeat group, run 3 times, holds one process step. That step has its own
            // samples, its own plate and a smaller treatment.
            GroupRunStep repeat = new GroupRunStep();
            repeat.Iterations = 3;
            ProcessRunStep process = new ProcessRunStep();
            process.PlateFilename = "Standard96";
            process.AddSample(new Sample("A1"));
            process.AddSample(new Sample("A2"));
            process.Steps.Add(Treatment(1.5M, 5M, 100, 10));
            repeat.Steps.Add(process);
            m.Steps.Add(repeat);
            return m;
        }
    }
}
