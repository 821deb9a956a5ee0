/*
 * Exercises maintenance screens and helpers: calibration CSV save and load, the plate list panel,
 * the jog and shuttle controls on a simulated motion controller, and the system status panel
 * during an injected fault. Button handlers are called directly by reflection with a null sender
 * and empty event args, and child controls are read from private fields by name, so renaming
 * either breaks these tests at run time. The tests that change the shared instrument restore it in
 * finally blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using TalvoTor;
using Utilities;
using WelriNia;
using Xunit;

namespace Sonolab.Tests
{
    [Collection("Instrument")]
    public class MaintenanceTests
    {
        readonly SimInstrument _sim;
        public MaintenanceTests(SimInstrument sim) { _sim = sim; }

        /// <summary>
        /// Calls a private click handler such as buttonSave_Click, with null as the sender and
        /// EventArgs.Empty as the event args.
        /// </summary>
        static void Click(object control, string handler)
        {
            control.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { null, EventArgs.Empty });
        }

        static T Field<T>(object control, string name)
        {
            return (T)control.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(control);
        }

        [Fact]
        public void CalibrationCsvRoundTripsAndAWrongShapeIsRefused()
        {
            string file = Path.Combine(SimInstrument.DataRoot, "calibration.csv");
            // Two calibration entries with different gains and offsets, so a dropped or swapped
            // entry shows up in the comparison after loading.
            BoardSettings bs = new BoardSettings("E220", "SN-1", 500, 50, 45, 0.3,
                new List<CalibStruct> { new CalibStruct { Title = "Voltage", Gain = 1.001, Offset = 3.485 }, new CalibStruct { Title = "Power", Gain = 0.000973, Offset = 7.122 } });
            // An empty return string means success, both here and for the load below.
            Assert.Equal("", PowerBoardSettings.SaveCalibrationDataToFile(file, " ", new List<RawDataInfo>(), bs));

            string tester, message;
            List<RawDataInfo> raw;
            BoardSettings read;
            Assert.Equal("", PowerBoardSettings.LoadCalibrationDataFromFile(file, out tester, out raw, out read));
            // The round trip must bring back the calibration entries and the serial number.
            Assert.Equal(bs.CalibData, read.CalibData);
            Assert.Equal("SN-1", read.SerialNumber);

            // Overwrites the file with well-formed CSV of the wrong shape. Loading it must return
            // a message and give back an empty calibration list.
            File.WriteAllText(file, "Name,Value\nfoo,bar\n");
            message = PowerBoardSettings.LoadCalibrationDataFromFile(file, out tester, out raw, out read);
            Assert.NotEqual("", message);
            Assert.Empty(read.CalibData);
        }

        [Fact]
        public void SavedPlateDefinitionsAreListedAfterEachSave()
        {
            // The panel is used without being shown. CreatePlateRecords fills the grid from the
            // plate folder, which may already hold plates, so rows are counted first.
            PlatePanel panel = new PlatePanel();
            panel.Instrument = _sim.Instrument;
            panel.CreatePlateRecords();
            DataGridView plates = Field<DataGridView>(panel, "gvPlates");
            int before = plates.Rows.Count;
            PlateDefinitionControl editor = Field<PlateDefinitionControl>(panel, "plateDefinitionControl");
            // GUID-based names cannot clash with plate files that are already in the folder.
            string[] names = { "Plate" + Guid.NewGuid().ToString("N"), "Plate" + Guid.NewGuid().ToString("N") };
            foreach (string name in names)
            {
                // New, then the name typed into the editor, then Save, in the same order as an
                // operator; each save must write a file named after the plate.
                Click(panel, "buttonNew_Click");
                editor.PlateName = name;
                Click(panel, "buttonSave_Click");
                Assert.True(File.Exists(Path.Combine(SystemSettings.Only.PlateFilesFolder, name + SystemSettings.FILE_EXTENSION.PLATE_FILE_EXTENSION)));
            }

            // Each save must add exactly one grid row, and each name must appear in the PlateName
            // column.
            Assert.Equal(before + 2, plates.Rows.Count);
            foreach (string name in names)
                Assert.Contains(plates.Rows.Cast<DataGridViewRow>(), r => (string)r.Cells["PlateName"].Value == name);

            // Edit opens the last plate saved, names[1]. Its private definition is changed to 16
            // rows, and saving again must write that value to the plate's file.
            Click(panel, "buttonEdit_Click");
            Field<PlateDefinition>(editor, "_definition").Rows = 16;
            Click(panel, "buttonSave_Click");
            Assert.Equal(16, Plate.CreateFromFile(Path.Combine(SystemSettings.Only.PlateFilesFolder, names[1] + SystemSettings.FILE_EXTENSION.PLATE_FILE_EXTENSION)).Rows);
        }

        [Fact]
        public void ShuttleAndJogCommandsMoveTheSimulatedController()
        {
            // A simulated controller built from its configuration file. It is homed first because
            // the shuttle and jog moves are checked against absolute positions.
            MotionController controller = MotionFactory.Factory.Create("Simulator", "E220_Simulator.cfg");
            MotionJogEditor jog = new MotionJogEditor(controller);
            Click(jog, "HomeButton_Click");
            Assert.True(controller.IsHomed);
            PlateShuttleControl shuttle = new PlateShuttleControl { MotionController = controller };
            Click(shuttle, "openShuttle_Click");
            // The open-shuttle move must end at the x coordinate of the named point, within three
            // decimal places.
            Assert.Equal(controller.PointList["Open Shuttle"][0], controller.Position[0], 3);

            double x = controller.Position[0];
            // The jog step is read from the combo box text, so one plus click with "2" should move
            // x by 2.
            Field<ComboBox>(jog, "xIncrementSelect").Text = "2";
            Click(jog, "xPlusButton_Click");
            // The position is read only after MoveComplete, so the jog has finished before the
            // check.
            Wait.For(() => controller.MoveComplete);
            Assert.Equal(x + 2, controller.Position[0], 3);
        }

        [Fact]
        public void StatusBitsFollowAnInjectedFault()
        {
            JalreNo inst = _sim.Instrument;
            // A fresh user with the Debug role is created and logged in before the panel is built.
            // It is logged out in the finally block.
            string user = "debug" + Guid.NewGuid().ToString("N").Substring(0, 8);
            inst.LoginManager.CreateUser(user, "pw", User.Role.Debug);
            Assert.True(inst.Login(user, "pw"));
            SystemMaintainPanel panel = new SystemMaintainPanel();
            CheckBox simulate = Field<CheckBox>(panel, "checkBoxSimulateRuntimeData");
            // These status checkboxes are named after error bits. The test expects
            // DOOR_OPEN_FAULT_2 to become checked and SAFE_TO_RUN_2 to be unchecked while the door
            // fault is present.
            CheckBox door = Field<CheckBox>(panel, "DOOR_OPEN_FAULT_2");
            File.WriteAllText(inst.RunTimeDataFile, "InstrumentError=DOOR_OPEN_FAULT\n");
            try
            {
                // Checking this box switches simulated runtime data on. The last assertion below
                // relies on unchecking it switching simulation back off.
                simulate.Checked = true;
                // UpdateSystemStatus is called on each poll, so the checkboxes show the latest
                // instrument state when they are read.
                Wait.For(() => { panel.UpdateSystemStatus(); return door.Checked; });
                Assert.False(Field<CheckBox>(panel, "SAFE_TO_RUN_2").Checked);
            }
            finally
            {
                File.Delete(inst.RunTimeDataFile);
                Wait.For(() => inst.SafeToRun);
                simulate.Checked = false;
                inst.LoginManager.Logout();
            }
            Assert.False(inst.SimulateRunTimeData);
        }
    }
}
