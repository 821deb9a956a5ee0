using System.IO;
using System.Linq;
using TalvoTor;
using Xunit;

namespace Sonolab.Tests
{
    [Collection("Instrument")]
    public class MethodTests
    {
        readonly SimInstrument _sim;
        public MethodTests(SimInstrument sim) { _sim = sim; }

        [Fact]
        public void MethodIsSavedListedReopenedAndDeleted()
        {
            JalreNo inst = _sim.Instrument;
            inst.UseMethodsCollection = true;
            XmlMethod method = TestMethods.Full(TestMethods.UniqueName("Saved"));

            inst.SaveMethod(method);
            Assert.Contains(inst.Methods, f => f.FileInfo.Name == method.Name + ".pro");

            Assert.True(inst.LoadMethod(method.Name, ""));
            XmlMethod back = inst.LoadedMethod;
            Assert.Equal(4, back.Steps.Count);
            TreatmentRunStep t = Assert.IsType<TreatmentRunStep>(back.Steps[0]);
            Assert.Equal(new[] { 2.5M, 10M }, new[] { t.Intensity, t.DutyFactor });
            Assert.Equal(200, t.CyclesPerBurst);
            Assert.Equal(15, Assert.IsType<DelayRunStep>(back.Steps[1]).Duration);
            Assert.Equal("Add buffer", Assert.IsType<MessagePromptRunStep>(back.Steps[2]).Message);
            GroupRunStep repeat = Assert.IsType<GroupRunStep>(back.Steps[3]);
            Assert.Equal(3, repeat.Iterations);
            ProcessRunStep process = Assert.IsType<ProcessRunStep>(repeat.Steps[0]);
            Assert.Equal("A1,A2", process.Samples.ToString());
            Assert.Equal(1.5M, Assert.IsType<TreatmentRunStep>(process.Steps[0]).Intensity);
            Assert.True(method.IsTheSame(back));

            inst.DeleteMethod(back);
            Assert.DoesNotContain(inst.Methods, f => f.FileInfo.Name == method.Name + ".pro");
            Assert.False(File.Exists(method.FullName));
        }
    }
}
