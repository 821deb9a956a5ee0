/*
 * Checks method and plate files on the simulated instrument: saving, listing, reloading and
 * deleting a full method; the GoodToRun limit check; plate definitions and well coordinates; and
 * importing an older XML method format. TestMethods.Full builds a four-step method: a treatment, a
 * delay, a prompt and a repeating group that holds a process step. The round-trip test checks each
 * step type and value after reloading. Names come from TestMethods.UniqueName so that files from
 * different tests do not collide.
 */
using System.IO;
using System.Linq;
using Utilities;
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
            XmlMethod method = TestMethods.Full(TestMethods.UniqueName("Saved"));

            inst.SaveMethod(method);
            // After saving, the instrument's method list must contain a matching .pro file.
            Assert.Contains(inst.Methods, f => f.FileInfo.Name == method.Name + ".pro");

            // LoadMethod takes a name and a folder argument, and the result is read back from
            // LoadedMethod.
            Assert.True(inst.LoadMethod(method.Name, ""));
            XmlMethod back = inst.LoadedMethod;
            Assert.Equal(4, back.Steps.Count);
            TreatmentRunStep t = Assert.IsType<TreatmentRunStep>(back.Steps[0]);
            // Intensity and duty factor are decimals, so 2.5 and 10 must come back exactly.
            Assert.Equal(new[] { 2.5M, 10M }, new[] { t.Intensity, t.DutyFactor });
            Assert.Equal(200, t.CyclesPerBurst);
            Assert.Equal(15, Assert.IsType<DelayRunStep>(back.Steps[1]).Duration);
            Assert.Equal("Add buffer", Assert.IsType<MessagePromptRunStep>(back.Steps[2]).Message);
            GroupRunStep repeat = Assert.IsType<GroupRunStep>(back.Steps[3]);
            Assert.Equal(3, repeat.Iterations);
            ProcessRunStep process = Assert.IsType<ProcessRunStep>(repeat.Steps[0]);
            // The process step's samples are written back as a comma-separated well list.
            Assert.Equal("A1,A2", process.Samples.ToString());
            Assert.Equal(1.5M, Assert.IsType<TreatmentRunStep>(process.Steps[0]).Intensity);
            // IsTheSame must also find the saved and reloaded methods equal, in addition to the
            // field checks above.
            Assert.True(method.IsTheSame(back));

            // Deleting must remove the method from the list and its file from disk.
            inst.DeleteMethod(back);
            Assert.DoesNotContain(inst.Methods, f => f.FileInfo.Name == method.Name + ".pro");
            Assert.False(File.Exists(method.FullName));
        }
    

        [Fact]
        public void GoodToRunAcceptsMethodWithinTheModelLimits()
        {
            string errors = string.Empty;
            // errors is passed as the assertion message, so a refusal shows its reason.
            Assert.True(_sim.Instrument.GoodToRun(TestMethods.Full("Fits"), ref errors), errors);
        }

        [Fact]
        public void GoodToRunRefusesPowerOrTemperatureOutOfLimitsWithTheReason()
        {
            XmlMethod tooStrong = TestMethods.Full("TooStrong");
            // Adds a fifth step at intensity 20 and duty factor 50. GoodToRun must refuse the
            // method and fill in errors.
            tooStrong.Steps.Add(TestMethods.Treatment(20M, 50M, 200, 10));
            string errors = string.Empty;
            Assert.False(_sim.Instrument.GoodToRun(tooStrong, ref errors));
            Assert.NotEmpty(errors);

            XmlMethod tooHot = TestMethods.Full("TooHot");
            // A maximum temperature of 95 must be refused, and the reason must quote that value.
            tooHot.MaxTemperature = 95M;
            errors = string.Empty;
            Assert.False(_sim.Instrument.GoodToRun(tooHot, ref errors));
            Assert.Contains("Maximum temperature 95", errors);
        }

        [Fact]
        public void PlateDefinitionIsSavedListedReopenedAndGivesWells()
        {
            JalreNo inst = _sim.Instrument;
            // With the plates collection on, adding a plate to PlateCollection must list it and
            // write a file that CreateFromFile can read back.
            inst.UsePlatesCollection = true;
            string name = TestMethods.UniqueName("Plate");
            PlateDefinition def = new PlateDefinition(name);
            def.Rows = 8; def.Columns = 12;
            // An 8 x 12 plate whose wells span x 0 to 63 and y 0 to 99 with a 9 mm pitch.
            def.Xmin = 0M; def.Xmax = 63M; def.Ymin = 0M; def.Ymax = 99M;
            def.RowPitch = 9M; def.ColumnPitch = 9M; def.MaxPIP = 300M; def.MaxAIP = 60M;
            Plate plate = new Plate();
            plate.Name = name;
            plate.InitFrom(def);
            plate.FileInfo = new FileInfo(Path.Combine(SystemSettings.Only.PlateFilesFolder, name + ".plt"));

            inst.PlateCollection.Add(plate);
            Assert.Contains(inst.Plates, f => f.FileInfo.Name == name + ".plt");

            Plate back = Plate.CreateFromFile(name, "");
            Assert.Equal(new[] { 8, 12 }, new[] { back.Rows, back.Columns });
            Assert.Equal(300M, back.Definition.MaxPIP);
            // ToWell(2, 1) gives "b3". The second index 1 becomes letter b and the first index 2
            // becomes number 3, so both are zero-based.
            Assert.Equal("b3", back.ToWell(2, 1));
            WelriNia.MotionPoint well = back.Offset("b3");
            // Well b3 is two column pitches and one row pitch in from the maximum corner: x = 63 -
            // 2*9 = 45 and y = 99 - 1*9 = 90, checked to six places.
            Assert.Equal(63.0 - 2 * 9.0, well[0], 6);
            Assert.Equal(99.0 - 1 * 9.0, well[1], 6);
        }

        [Fact]
        public void LegacyLabViewMethodIsImported()
        {
            JalreNo inst = _sim.Instrument;
            // Registered as on motion models (AddMotionStepSupport)
            ScriptEngine.ScriptFactory.Add(new SampleProcessingStep(inst));
            string path = Path.Combine(Path.GetTempPath(), TestMethods.UniqueName("Legacy") + ".xml");
            // The legacy file goes into the temp folder and is loaded by its full path, not by
            // name.
            File.WriteAllText(path, LegacyXml);

            Assert.True(inst.LoadMethod(path));
            XmlMethod method = inst.LoadedMethod;
            // Each of the two cells becomes a process step whose first child is a treatment with
            // that cell's values. The first cell gives intensity 2.5 for 30, and the second gives
            // intensity 4.
            Assert.Equal(2, method.Steps.Count);
            ProcessRunStep first = Assert.IsType<ProcessRunStep>(method.Steps[0]);
            TreatmentRunStep treatment = Assert.IsType<TreatmentRunStep>(first.Steps[0]);
            Assert.Equal(2.5M, treatment.Intensity);
            Assert.Equal(30, treatment.Duration);
            Assert.Equal(4M, Assert.IsType<TreatmentRunStep>(((ProcessRunStep)method.Steps[1]).Steps[0]).Intensity);
        }

        /// <summary>
        /// An older XML method export: a Method cluster with a plate name and an array of two
        /// cells, each holding an index, row, column and processing parameters.
        /// </summary>
        const string LegacyXml = @"<?xml version='1.0' standalone='yes' ?>
<LVData xmlns=""http://www.ni.com/labview"">
<Version>8.2</Version>
<Cluster><Name>Method</Name><NumElts>2</NumElts>
<String><Name>WellPlate</Name><Val>Standard96</Val></String>
<Array><Name>Cells</Name><Dimsize>2</Dimsize>
<Cluster><Name>Cell</Name><NumElts>4</NumElts>
<I32><Name>IndexRRRCCC</Name><Val>1001</Val></I32>
<String><Name>Row</Name><Val>1</Val></String>
<String><Name>Col</Name><Val>A</Val></String>
<Cluster><Name>CellProcParams</Name><NumElts>6</NumElts>
<DBL><Name>Intensity</Name><Val>2.5</Val></DBL>
<DBL><Name>Duty</Name><Val>10</Val></DBL>
<DBL><Name>Cycles</Name><Val>200</Val></DBL>
<DBL><Name>Time</Name><Val>30</Val></DBL>
<DBL><Name>MinTemp</Name><Val>5</Val></DBL>
<DBL><Name>MaxTemp</Name><Val>25</Val></DBL>
</Cluster></Cluster>
<Cluster><Name>Cell</Name><NumElts>4</NumElts>
<I32><Name>IndexRRRCCC</Name><Val>1002</Val></I32>
<String><Name>Row</Name><Val>1</Val></String>
<String><Name>Col</Name><Val>B</Val></String>
<Cluster><Name>CellProcParams</Name><NumElts>6</NumElts>
<DBL><Name>Intensity</Name><Val>4</Val></DBL>
<DBL><Name>Duty</Name><Val>20</Val></DBL>
<DBL><Name>Cycles</Name><Val>100</Val></DBL>
<DBL><Name>Time</Name><Val>15</Val></DBL>
<DBL><Name>MinTemp</Name><Val>5</Val></DBL>
<DBL><Name>MaxTemp</Name><Val>25</Val></DBL>
</Cluster></Cluster>
</Array>
</Cluster>
</LVData>";
    }
}
