/*
 * A Windows Forms panel that drives a MotionController. Jog buttons send a relative move on one
 * axis, sized by the step picked in that axis's increment box. Home starts non-blocking homing,
 * Move sends the four numeric boxes as a point, and Learn copies the controller's live position
 * into the selected stored point. Every command disables the controls, and they are re-enabled
 * from the controller's PositionUpdateEvent once its status reaches Done or shows the stage
 * unhomed. The static _editorActive flag gates that re-enabling.
 */
using System;
using System.Windows.Forms;

namespace WelriNia
{
    public class MotionJogEditor : System.Windows.Forms.UserControl
	{
        /// <summary>
        /// Raised through BeginInvoke on each accepted position update and after Stop, so
        /// subscribers run later on the UI thread.
        /// </summary>
        public  event Utilities.VoidDelegate		JogPositionUpdate;
        /// <summary>
        /// Receives the inverse of EnableControls' argument: true while commands are locked out,
        /// false when they are usable again.
        /// </summary>
        public  event Utilities.BooleanDelegate     JogButtonPressed;
        private System.Windows.Forms.Button		stopButton;
        private System.Windows.Forms.Panel		JogDialog;
        private System.Windows.Forms.Button		xMinusButton;
        private System.Windows.Forms.Label		label3;
        private System.Windows.Forms.Button		xPlusButton;
        private System.Windows.Forms.ComboBox	zPrimeIncrementSelect;
        private System.Windows.Forms.ComboBox	xIncrementSelect;
        private System.Windows.Forms.Button		zPrimePlusButton;
        private System.Windows.Forms.Button		yMinusButton;
        private System.Windows.Forms.Button		zPrimeMinusButton;
        private System.Windows.Forms.Button		yPlusButton;
        private System.Windows.Forms.ComboBox	zIncrementSelect;
        private System.Windows.Forms.ComboBox	yIncrementSelect;
        private System.Windows.Forms.Button		zPlusButton;
        private System.Windows.Forms.Button		zMinusButton;
        private System.Windows.Forms.ComboBox	unitsSelector;
        private System.Windows.Forms.ComboBox	motionTypeSelect;
        private System.Windows.Forms.Label		label10;
        private System.Windows.Forms.Label		label11;
        private System.Windows.Forms.Button		moveButton;
        private System.Windows.Forms.Button		HomeButton;
        private System.Windows.Forms.Button		learnButton;
        private System.Windows.Forms.NumericUpDown	zPrimePositionCommand;
        private System.Windows.Forms.NumericUpDown	zPositionCommand;
        private System.Windows.Forms.NumericUpDown	yPositionCommand;
        private System.Windows.Forms.NumericUpDown	xPositionCommand;
        private System.Windows.Forms.Label		label7;
        private System.Windows.Forms.Label		label6;
        private System.Windows.Forms.Label		yPosLabel;
        private System.Windows.Forms.Label		label4;
        private System.Windows.Forms.ComboBox	pointListSelect;
        private System.Windows.Forms.Button		pointSelectButton;
        private System.ComponentModel.IContainer components = null;

        private MotionController _theMotionController = null;
        /// <summary>
        /// When true and the stage is homed, the move button stays enabled during motion and
        /// becomes a Pause/Resume toggle.
        /// </summary>
        private bool _supportPause = false;
        /// <summary>
        /// The learn button can only be enabled while this is true.
        /// </summary>
        private bool _learnEnabled = false;
        /// <summary>
        /// Static, so all instances share it: setting EditorActive on one editor turns
        /// position-driven re-enabling on or off for every editor.
        /// </summary>
        public  static bool _editorActive = false;

		public MotionJogEditor()
		{
			Init(null);
		}
		public MotionJogEditor(MotionController theMotionController)
		{
			Init(theMotionController);
		}
		/// <summary>
		/// InitializeComponent must run first because every later line touches the controls it
		/// creates. Index 0 of each increment box is the "0.1" step.
		/// </summary>
		protected void Init(MotionController theMotionController)
		{
			InitializeComponent();
			xIncrementSelect.SelectedIndex      = 0;
			yIncrementSelect.SelectedIndex      = 0;
			zIncrementSelect.SelectedIndex      = 0;
			zPrimeIncrementSelect.SelectedIndex = 0;
            xPositionCommand.Hide();
            yPositionCommand.Hide();
            zPositionCommand.Hide();
            zPrimePositionCommand.Hide();
            unitsSelector.Hide();
            label11.Hide();
			// Setting the units item fires unitDisplaySelector_SelectedIndexChanged, but the
			// controller field is still null here, so that handler returns without changing
			// FeedbackMode.
			motionTypeSelect.SelectedItem       = "Absolute";
			unitsSelector.SelectedItem          = "millimeters";
            _theMotionController                = theMotionController;
            // Only a controller passed in here gets the position-update subscription, which is
            // what re-enables the controls after a move.
            if (_theMotionController != null)
                _theMotionController.PositionUpdateEvent += new PositionUpdateDelegate(_theMotionController_PositionUpdateEvent);
            // Selecting the first point inside UpdatePointList loads that point's values into the
            // hidden numeric boxes before the controls are enabled.
            UpdatePointList();
			EnableControls(true);
		}
		private void _theMotionController_PositionUpdateEvent(object sender, MotionEventArgs coords)
		{
            // Controller events can arrive on another thread, so the call is re-run synchronously
            // on the UI thread before any control is touched.
            if (InvokeRequired)
			{
				PositionUpdateDelegate function = new PositionUpdateDelegate(_theMotionController_PositionUpdateEvent);
				this.Invoke(function, new object[] { sender, coords } );
				return; 
			}
            if (_editorActive == false) return;
            if (JogPositionUpdate != null) BeginInvoke(JogPositionUpdate);
            // Controls unlock when motion is Done, or when the stage reports NotHomed, so a failed
            // or aborted home does not leave the panel locked.
            if ((_theMotionController.Status == WelriNia.MotionStatus.Done) ||
                 ((!_theMotionController.IsHomed) && (_theMotionController.Status == MotionStatus.NotHomed)))
                EnableControls(true);
		
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.stopButton                     = new System.Windows.Forms.Button();
            this.JogDialog                      = new System.Windows.Forms.Panel();
            this.xMinusButton                   = new System.Windows.Forms.Button();
            this.zPrimePositionCommand          = new System.Windows.Forms.NumericUpDown();
            this.label7                         = new System.Windows.Forms.Label();
            this.label6                         = new System.Windows.Forms.Label();
            this.label3                         = new System.Windows.Forms.Label();
            this.yPosLabel                      = new System.Windows.Forms.Label();
            this.xPlusButton                    = new System.Windows.Forms.Button();
            this.label4                         = new System.Windows.Forms.Label();
            this.zPositionCommand               = new System.Windows.Forms.NumericUpDown();
            this.zPrimeIncrementSelect          = new System.Windows.Forms.ComboBox();
            this.xIncrementSelect               = new System.Windows.Forms.ComboBox();
            this.xPositionCommand               = new System.Windows.Forms.NumericUpDown();
            this.yPositionCommand               = new System.Windows.Forms.NumericUpDown();
            this.zPrimePlusButton               = new System.Windows.Forms.Button();
            this.yMinusButton                   = new System.Windows.Forms.Button();
            this.zPrimeMinusButton              = new System.Windows.Forms.Button();
            this.yPlusButton                    = new System.Windows.Forms.Button();
            this.zIncrementSelect               = new System.Windows.Forms.ComboBox();
            this.yIncrementSelect               = new System.Windows.Forms.ComboBox();
            this.zPlusButton                    = new System.Windows.Forms.Button();
            this.zMinusButton                   = new System.Windows.Forms.Button();
            this.unitsSelector                  = new System.Windows.Forms.ComboBox();
            this.motionTypeSelect               = new System.Windows.Forms.ComboBox();
            this.label10                        = new System.Windows.Forms.Label();
            this.label11                        = new System.Windows.Forms.Label();
            this.moveButton                     = new System.Windows.Forms.Button();
            this.HomeButton                     = new System.Windows.Forms.Button();
            this.learnButton                    = new System.Windows.Forms.Button();
            this.pointListSelect                = new System.Windows.Forms.ComboBox();
            this.pointSelectButton              = new System.Windows.Forms.Button();
            this.JogDialog.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.zPrimePositionCommand)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.zPositionCommand)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xPositionCommand)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.yPositionCommand)).BeginInit();
            this.SuspendLayout();
            // 
            // stopButton
            // 
            this.stopButton.BackColor           = System.Drawing.Color.Red;
            this.stopButton.Location            = new System.Drawing.Point(71, 8);
            this.stopButton.Name                = "stopButton";
            this.stopButton.Size                = new System.Drawing.Size(125, 50);
            this.stopButton.TabIndex            = 22;
            this.stopButton.Text                = "STOP";
            this.stopButton.UseVisualStyleBackColor = false;
            this.stopButton.Click               += new System.EventHandler(this.stopButton_Click);
            // 
            // JogDialog
            // 
            this.JogDialog.Controls.Add(this.xMinusButton);
            this.JogDialog.Controls.Add(this.zPrimePositionCommand);
            this.JogDialog.Controls.Add(this.label7);
            this.JogDialog.Controls.Add(this.label6);
            this.JogDialog.Controls.Add(this.label3);
            this.JogDialog.Controls.Add(this.yPosLabel);
            this.JogDialog.Controls.Add(this.xPlusButton);
            this.JogDialog.Controls.Add(this.label4);
            this.JogDialog.Controls.Add(this.zPositionCommand);
            this.JogDialog.Controls.Add(this.zPrimeIncrementSelect);
            this.JogDialog.Controls.Add(this.xIncrementSelect);
            this.JogDialog.Controls.Add(this.xPositionCommand);
            this.JogDialog.Controls.Add(this.yPositionCommand);
            this.JogDialog.Controls.Add(this.zPrimePlusButton);
            this.JogDialog.Controls.Add(this.yMinusButton);
            this.JogDialog.Controls.Add(this.zPrimeMinusButton);
            this.JogDialog.Controls.Add(this.yPlusButton);
            this.JogDialog.Controls.Add(this.zIncrementSelect);
            this.JogDialog.Controls.Add(this.yIncrementSelect);
            this.JogDialog.Controls.Add(this.zPlusButton);
            this.JogDialog.Controls.Add(this.zMinusButton);
            this.JogDialog.Location             = new System.Drawing.Point(11, 255);
            this.JogDialog.Name                 = "JogDialog";
            this.JogDialog.Size                 = new System.Drawing.Size(240, 134);
            this.JogDialog.TabIndex             = 33;
            // 
            // xMinusButton
            // 
            this.xMinusButton.Font              = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.xMinusButton.Location          = new System.Drawing.Point(32, 19);
            this.xMinusButton.Name              = "xMinusButton";
            this.xMinusButton.Size              = new System.Drawing.Size(47, 23);
            this.xMinusButton.TabIndex          = 18;
            this.xMinusButton.Text              = "X -";
            this.xMinusButton.UseVisualStyleBackColor = true;
            this.xMinusButton.Click             += new System.EventHandler(this.xMinusButton_Click);
            // 
            // zPrimePositionCommand
            // 
            this.zPrimePositionCommand.DecimalPlaces = 2;
            this.zPrimePositionCommand.Location = new System.Drawing.Point(108, 107);
            this.zPrimePositionCommand.Maximum  = new decimal(new int[] { 500000, 0, 0, 0 });
            this.zPrimePositionCommand.Minimum  = new decimal(new int[] { 500000, 0, 0, -2147483648 });
            this.zPrimePositionCommand.Name     = "zPrimePositionCommand";
            this.zPrimePositionCommand.Size     = new System.Drawing.Size(54, 20);
            this.zPrimePositionCommand.TabIndex = 55;
            // 
            // label7
            // 
            this.label7.AutoSize                = true;
            this.label7.Font                    = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label7.Location                = new System.Drawing.Point(11, 109);
            this.label7.Name                    = "label7";
            this.label7.Size                    = new System.Drawing.Size(18, 13);
            this.label7.TabIndex                = 56;
            this.label7.Text                    = "Z\'";
            // 
            // label6
            // 
            this.label6.AutoSize                = true;
            this.label6.Font                    = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label6.Location                = new System.Drawing.Point(11, 82);
            this.label6.Name                    = "label6";
            this.label6.Size                    = new System.Drawing.Size(15, 13);
            this.label6.TabIndex                = 54;
            this.label6.Text                    = "Z";
            // 
            // label3
            // 
            this.label3.AutoSize                = true;
            this.label3.Location                = new System.Drawing.Point(88, 5);
            this.label3.Name                    = "label3";
            this.label3.Size                    = new System.Drawing.Size(74, 13);
            this.label3.TabIndex                = 31;
            this.label3.Text                    = "Jog Increment";
            // 
            // yPosLabel
            // 
            this.yPosLabel.AutoSize             = true;
            this.yPosLabel.Font                 = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.yPosLabel.Location             = new System.Drawing.Point(11, 53);
            this.yPosLabel.Name                 = "yPosLabel";
            this.yPosLabel.Size                 = new System.Drawing.Size(15, 13);
            this.yPosLabel.TabIndex             = 52;
            this.yPosLabel.Text                 = "Y";
            // 
            // xPlusButton
            // 
            this.xPlusButton.Font               = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.xPlusButton.Location           = new System.Drawing.Point(168, 19);
            this.xPlusButton.Name               = "xPlusButton";
            this.xPlusButton.Size               = new System.Drawing.Size(47, 23);
            this.xPlusButton.TabIndex           = 19;
            this.xPlusButton.Text               = "X +";
            this.xPlusButton.UseVisualStyleBackColor = true;
            this.xPlusButton.Click              += new System.EventHandler(this.xPlusButton_Click);
            // 
            // label4
            // 
            this.label4.AutoSize                = true;
            this.label4.Font                    = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location                = new System.Drawing.Point(11, 24);
            this.label4.Name                    = "label4";
            this.label4.Size                    = new System.Drawing.Size(15, 13);
            this.label4.TabIndex                = 50;
            this.label4.Text                    = "X";
            // 
            // zPositionCommand
            // 
            this.zPositionCommand.DecimalPlaces = 2;
            this.zPositionCommand.Location      = new System.Drawing.Point(108, 80);
            this.zPositionCommand.Maximum       = new decimal(new int[] { 500000, 0, 0, 0 });
            this.zPositionCommand.Minimum       = new decimal(new int[] { 500000, 0, 0, -2147483648 });
            this.zPositionCommand.Name          = "zPositionCommand";
            this.zPositionCommand.Size          = new System.Drawing.Size(54, 20);
            this.zPositionCommand.TabIndex      = 53;
            // 
            // zPrimeIncrementSelect
            // 
            this.zPrimeIncrementSelect.DisplayMember = "1";
            this.zPrimeIncrementSelect.FormattingEnabled = true;
            this.zPrimeIncrementSelect.Items.AddRange(new object[] {
            "0.1",
            "1",
            "2",
            "5",
            "10",
            "25",
            "50",
            "100"});
            this.zPrimeIncrementSelect.Location = new System.Drawing.Point(93, 106);
            this.zPrimeIncrementSelect.Name     = "zPrimeIncrementSelect";
            this.zPrimeIncrementSelect.Size     = new System.Drawing.Size(47, 21);
            this.zPrimeIncrementSelect.TabIndex = 30;
            // 
            // xIncrementSelect
            // 
            this.xIncrementSelect.DisplayMember = "1";
            this.xIncrementSelect.FormattingEnabled = true;
            this.xIncrementSelect.Items.AddRange(new object[] {
            "0.1",
            "1",
            "2",
            "5",
            "10",
            "25",
            "50",
            "100"});
            this.xIncrementSelect.Location      = new System.Drawing.Point(93, 21);
            this.xIncrementSelect.Name          = "xIncrementSelect";
            this.xIncrementSelect.Size          = new System.Drawing.Size(47, 21);
            this.xIncrementSelect.TabIndex      = 20;
            // 
            // xPositionCommand
            // 
            this.xPositionCommand.DecimalPlaces = 2;
            this.xPositionCommand.Location      = new System.Drawing.Point(108, 22);
            this.xPositionCommand.Maximum       = new decimal(new int[] { 500000, 0, 0, 0 });
            this.xPositionCommand.Minimum       = new decimal(new int[] { 500000, 0, 0, -2147483648 });
            this.xPositionCommand.Name          = "xPositionCommand";
            this.xPositionCommand.Size          = new System.Drawing.Size(54, 20);
            this.xPositionCommand.TabIndex      = 49;
            // 
            // yPositionCommand
            // 
            this.yPositionCommand.DecimalPlaces = 2;
            this.yPositionCommand.Location      = new System.Drawing.Point(108, 51);
            this.yPositionCommand.Maximum       = new decimal(new int[] { 500000, 0, 0, 0 });
            this.yPositionCommand.Minimum       = new decimal(new int[] { 500000, 0, 0, -2147483648 });
            this.yPositionCommand.Name          = "yPositionCommand";
            this.yPositionCommand.Size          = new System.Drawing.Size(54, 20);
            this.yPositionCommand.TabIndex      = 51;
            // 
            // zPrimePlusButton
            // 
            this.zPrimePlusButton.Font          = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.zPrimePlusButton.Location      = new System.Drawing.Point(168, 104);
            this.zPrimePlusButton.Name          = "zPrimePlusButton";
            this.zPrimePlusButton.Size          = new System.Drawing.Size(47, 23);
            this.zPrimePlusButton.TabIndex      = 29;
            this.zPrimePlusButton.Text          = "Z\' +";
            this.zPrimePlusButton.UseVisualStyleBackColor = true;
            this.zPrimePlusButton.Click         += new System.EventHandler(this.zPrimePlusButton_Click);
            // 
            // yMinusButton
            // 
            this.yMinusButton.Font              = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.yMinusButton.Location          = new System.Drawing.Point(32, 48);
            this.yMinusButton.Name              = "yMinusButton";
            this.yMinusButton.Size              = new System.Drawing.Size(47, 23);
            this.yMinusButton.TabIndex          = 22;
            this.yMinusButton.Text              = "Y -";
            this.yMinusButton.UseVisualStyleBackColor = true;
            this.yMinusButton.Click             += new System.EventHandler(this.yMinusButton_Click);
            // 
            // zPrimeMinusButton
            // 
            this.zPrimeMinusButton.Font         = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.zPrimeMinusButton.Location     = new System.Drawing.Point(32, 104);
            this.zPrimeMinusButton.Name         = "zPrimeMinusButton";
            this.zPrimeMinusButton.Size         = new System.Drawing.Size(47, 23);
            this.zPrimeMinusButton.TabIndex     = 28;
            this.zPrimeMinusButton.Text         = "Z\' -";
            this.zPrimeMinusButton.UseVisualStyleBackColor = true;
            this.zPrimeMinusButton.Click        += new System.EventHandler(this.zPrimeMinusButton_Click);
            // 
            // yPlusButton
            // 
            this.yPlusButton.Font               = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.yPlusButton.Location           = new System.Drawing.Point(168, 48);
            this.yPlusButton.Name               = "yPlusButton";
            this.yPlusButton.Size               = new System.Drawing.Size(47, 23);
            this.yPlusButton.TabIndex           = 23;
            this.yPlusButton.Text               = "Y +";
            this.yPlusButton.UseVisualStyleBackColor = true;
            this.yPlusButton.Click              += new System.EventHandler(this.yPlusButton_Click);
            // 
            // zIncrementSelect
            // 
            this.zIncrementSelect.DisplayMember = "1";
            this.zIncrementSelect.FormattingEnabled = true;
            this.zIncrementSelect.Items.AddRange(new object[] {
            "0.1",
            "1",
            "2",
            "5",
            "10",
            "25",
            "50",
            "100"});
            this.zIncrementSelect.Location      = new System.Drawing.Point(93, 79);
            this.zIncrementSelect.Name          = "zIncrementSelect";
            this.zIncrementSelect.Size          = new System.Drawing.Size(47, 21);
            this.zIncrementSelect.TabIndex      = 27;
            // 
            // yIncrementSelect
            // 
            this.yIncrementSelect.DisplayMember = "1";
            this.yIncrementSelect.FormattingEnabled = true;
            this.yIncrementSelect.Items.AddRange(new object[] {
            "0.1",
            "1",
            "2",
            "5",
            "10",
            "25",
            "50",
            "100"});
            this.yIncrementSelect.Location      = new System.Drawing.Point(93, 50);
            this.yIncrementSelect.Name          = "yIncrementSelect";
            this.yIncrementSelect.Size          = new System.Drawing.Size(47, 21);
            this.yIncrementSelect.TabIndex      = 24;
            // 
            // zPlusButton
            // 
            this.zPlusButton.Font               = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.zPlusButton.Location           = new System.Drawing.Point(168, 77);
            this.zPlusButton.Name               = "zPlusButton";
            this.zPlusButton.Size               = new System.Drawing.Size(47, 23);
            this.zPlusButton.TabIndex           = 26;
            this.zPlusButton.Text               = "Z +";
            this.zPlusButton.UseVisualStyleBackColor = true;
            this.zPlusButton.Click              += new System.EventHandler(this.zPlusButton_Click);
            // 
            // zMinusButton
            // 
            this.zMinusButton.Font              = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.zMinusButton.Location          = new System.Drawing.Point(32, 77);
            this.zMinusButton.Name              = "zMinusButton";
            this.zMinusButton.Size              = new System.Drawing.Size(47, 23);
            this.zMinusButton.TabIndex          = 25;
            this.zMinusButton.Text              = "Z -";
            this.zMinusButton.UseVisualStyleBackColor = true;
            this.zMinusButton.Click             += new System.EventHandler(this.zMinusButton_Click);
            // 
            // unitsSelector
            // 
            this.unitsSelector.DisplayMember    = "millimeters";
            this.unitsSelector.FormattingEnabled = true;
            this.unitsSelector.Items.AddRange(new object[] {
            "millimeters",
            "inches",
            "motor steps",
            "encoder counts"});
            this.unitsSelector.Location         = new System.Drawing.Point(139, 226);
            this.unitsSelector.Name             = "unitsSelector";
            this.unitsSelector.Size             = new System.Drawing.Size(97, 21);
            this.unitsSelector.TabIndex         = 44;
            this.unitsSelector.SelectedIndexChanged += new System.EventHandler(this.unitDisplaySelector_SelectedIndexChanged);
            // 
            // motionTypeSelect
            // 
            this.motionTypeSelect.DisplayMember = "Absolute";
            this.motionTypeSelect.FormattingEnabled = true;
            this.motionTypeSelect.Items.AddRange(new object[] {
            "Absolute",
            "Relative",
            "Jog"});
            this.motionTypeSelect.Location      = new System.Drawing.Point(115, 199);
            this.motionTypeSelect.Name          = "motionTypeSelect";
            this.motionTypeSelect.Size          = new System.Drawing.Size(121, 21);
            this.motionTypeSelect.TabIndex      = 43;
            this.motionTypeSelect.ValueMember   = "Absolute";
            // 
            // label10
            // 
            this.label10.AutoSize               = true;
            this.label10.Location               = new System.Drawing.Point(24, 202);
            this.label10.Name                   = "label10";
            this.label10.Size                   = new System.Drawing.Size(66, 13);
            this.label10.TabIndex               = 41;
            this.label10.Text                   = "Motion Type";
            // 
            // label11
            // 
            this.label11.AutoSize               = true;
            this.label11.Location               = new System.Drawing.Point(25, 229);
            this.label11.Name                   = "label11";
            this.label11.Size                   = new System.Drawing.Size(31, 13);
            this.label11.TabIndex               = 42;
            this.label11.Text                   = "Units";
            // 
            // moveButton
            // 
            this.moveButton.Location            = new System.Drawing.Point(71, 103);
            this.moveButton.Name                = "moveButton";
            this.moveButton.Size                = new System.Drawing.Size(125, 45);
            this.moveButton.TabIndex            = 46;
            this.moveButton.Text                = "Move To";
            this.moveButton.UseVisualStyleBackColor = true;
            this.moveButton.Click               += new System.EventHandler(this.moveButton_Click);
            // 
            // HomeButton
            // 
            this.HomeButton.Location            = new System.Drawing.Point(71, 58);
            this.HomeButton.Name                = "HomeButton";
            this.HomeButton.Size                = new System.Drawing.Size(125, 45);
            this.HomeButton.TabIndex            = 47;
            this.HomeButton.Text                = "Home";
            this.HomeButton.UseVisualStyleBackColor = true;
            this.HomeButton.Click               += new System.EventHandler(this.HomeButton_Click);
            // 
            // learnButton
            // 
            this.learnButton.Location           = new System.Drawing.Point(71, 148);
            this.learnButton.Name               = "learnButton";
            this.learnButton.Size               = new System.Drawing.Size(125, 45);
            this.learnButton.TabIndex           = 48;
            this.learnButton.Text               = "Learn";
            this.learnButton.UseVisualStyleBackColor = true;
            this.learnButton.Click              += new System.EventHandler(this.learnButton_Click);
            // 
            // pointListSelect
            // 
            this.pointListSelect.BackColor      = System.Drawing.SystemColors.Window;
            this.pointListSelect.DropDownWidth  = 250;
            this.pointListSelect.FlatStyle      = System.Windows.Forms.FlatStyle.Popup;
            this.pointListSelect.Font           = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pointListSelect.FormattingEnabled = true;
            this.pointListSelect.ItemHeight     = 16;
            this.pointListSelect.Location       = new System.Drawing.Point(86, 124);
            this.pointListSelect.Name           = "pointListSelect";
            this.pointListSelect.Size           = new System.Drawing.Size(20, 24);
            this.pointListSelect.TabIndex       = 57;
            this.pointListSelect.Visible        = false;
            this.pointListSelect.SelectedIndexChanged += new System.EventHandler(this.pointListSelect_SelectedIndexChanged);
            // 
            // pointSelectButton
            // 
            this.pointSelectButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.pointSelectButton.Image        = global::WelriNia.Properties.Resources.drop_down;
            this.pointSelectButton.Location     = new System.Drawing.Point(195, 103);
            this.pointSelectButton.Name         = "pointSelectButton";
            this.pointSelectButton.Size         = new System.Drawing.Size(20, 45);
            this.pointSelectButton.TabIndex     = 58;
            this.pointSelectButton.UseVisualStyleBackColor = true;
            this.pointSelectButton.Click        += new System.EventHandler(this.pointSelectButton_Click);
            // 
            // MotionJogEditor
            // 
            this.AutoScaleDimensions            = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode                  = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pointSelectButton);
            this.Controls.Add(this.pointListSelect);
            this.Controls.Add(this.learnButton);
            this.Controls.Add(this.HomeButton);
            this.Controls.Add(this.moveButton);
            this.Controls.Add(this.unitsSelector);
            this.Controls.Add(this.motionTypeSelect);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.JogDialog);
            this.Controls.Add(this.stopButton);
            this.Name                           = "MotionJogEditor";
            this.Size                           = new System.Drawing.Size(265, 400);
            this.JogDialog.ResumeLayout(false);
            this.JogDialog.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.zPrimePositionCommand)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.zPositionCommand)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xPositionCommand)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.yPositionCommand)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        /// <summary>
        /// Rebuilds the hidden list from the controller's PointList keys. If the list is empty,
        /// nothing is selected and the numeric boxes keep their previous values.
        /// </summary>
        private void UpdatePointList()
        {
            if (_theMotionController == null) return;
            pointListSelect.Items.Clear();
            foreach (string str in _theMotionController.PointList.Keys)
            {
                pointListSelect.Items.Add(str);
            }
            if (pointListSelect.Items.Count > 0)
            {
                // Fires pointListSelect_SelectedIndexChanged, which copies this point into the
                // command boxes and retitles the Move and Learn buttons.
                pointListSelect.SelectedIndex = 0;

            }
        }
		/// <summary>
		/// Jog and Home buttons always follow onOff. Move, Learn, point choice and motion type are
		/// usable only once the stage is homed, and Learn also needs EditEnabled.
		/// </summary>
		private void EnableControls(bool onOff)
		{
            if (_theMotionController == null) return;
            if (JogButtonPressed != null) JogButtonPressed(!onOff);
			xMinusButton.Enabled			= onOff;
			yMinusButton.Enabled			= onOff;
			zMinusButton.Enabled			= onOff;
			zPrimeMinusButton.Enabled		= onOff;
			xPlusButton.Enabled				= onOff;
			yPlusButton.Enabled				= onOff;
			zPlusButton.Enabled				= onOff;
			zPrimePlusButton.Enabled		= onOff;
            HomeButton.Enabled              = onOff;
            if (_theMotionController.IsHomed == true)
            {
                if (_supportPause == true)
                {
                    moveButton.Enabled = true;
                    // With pause support, reading SelectedItem needs a stored point to be
                    // selected; while busy, the same button reads "Pause".
                    if (onOff == true)
                        moveButton.Text = "Move To" + Environment.NewLine + pointListSelect.SelectedItem.ToString();
                    else moveButton.Text = "Pause";
                }
                else moveButton.Enabled = onOff;
                learnButton.Enabled             = (_learnEnabled == false) ? false : onOff;
                pointSelectButton.Enabled       = onOff;
                motionTypeSelect.Enabled        = onOff;
            }
            else
            {
                learnButton.Enabled = false;
                pointSelectButton.Enabled = false;
                moveButton.Enabled = false;
                motionTypeSelect.Enabled = false;
            }
 
       }
        /// <summary>
        /// A change takes effect at the next EnableControls call.
        /// </summary>
        public bool EditEnabled
        {
            get
            {
                return _learnEnabled;
            }
            set
            {
                _learnEnabled = value;
            }
        }
        /// <summary>
        /// Setting true unlocks the controls at once.
        /// </summary>
        public bool EditorActive
        {
            get
            {
                return _editorActive;
            }
            set
            {
                _editorActive = value;
                if (_editorActive == true) EnableControls(true);
            }
        }
        /// <summary>
        /// Blocks the caller until MoveComplete is set, pumping messages with DoEvents and
        /// notifying JogPositionUpdate listeners every 100 ms, with the controls disabled
        /// throughout.
        /// </summary>
        private void WhileInMotion()
        {
            if (_theMotionController == null) return;
            EnableControls(false);
            while (_theMotionController.MoveComplete == false)
            {
                Application.DoEvents();
                if (JogPositionUpdate != null) BeginInvoke(JogPositionUpdate);
                System.Threading.Thread.Sleep(100);
            }
            EnableControls(true);
        }
		/// <summary>
		/// Builds a vector that is zero except on one axis and sends it as a relative, non-blocking
		/// move. The matching command box is shifted by the same distance.
		/// </summary>
		private void Move_Selected_Axis(int axis, double distance)
		{
            double[] move = new double[_theMotionController.Axes.Length];
			if (axis < 0 || axis > _theMotionController.Axes.Length) return;

			try 
			{
				EnableControls(false);

				// Writes indexes 0 to 3, so the controller must report at least four axes.
				move[0]			= move[1] = move[3] = move[2] = 0.0;
				move[axis]		= distance;
				if(_theMotionController.Move(move, MotionType.Relative, ExecutionMode.NonBlocking) != MotionError.NoError)
				{
					MessageBox.Show("Failed to Move to Goal with error\n" + _theMotionController.LastError);
				}
				// The command box is updated even when Move returned an error. Example: X+ with
				// step "0.1" and an X box at 10.00 leaves the box at 10.10.
				switch(axis)
				{
					// A result outside ±500000 makes the Value setter throw; the catch below wraps
					// that exception.
					case 0:		xPositionCommand.Value		= Convert.ToDecimal(Convert.ToDouble(xPositionCommand.Value) + distance); break;
					case 1:		yPositionCommand.Value		= Convert.ToDecimal(Convert.ToDouble(yPositionCommand.Value) + distance); break;
					case 2:		zPositionCommand.Value		= Convert.ToDecimal(Convert.ToDouble(zPositionCommand.Value) + distance); break;
					case 3:		zPrimePositionCommand.Value = Convert.ToDecimal(Convert.ToDouble(zPrimePositionCommand.Value) + distance); break;
					default:	break;
				}
			} 
			catch (Exception e)
			{
				// Any failure is wrapped and rethrown to the click handler, and the controls stay
				// disabled.
				Exception actionException = new Exception("Unable to issue move", e);
				throw actionException;
			}
		}
		/// <summary>
		/// direction is +1 or -1. A null goalText still issues a zero-length move. Non-numeric text
		/// throws FormatException here, before any move or lockout.
		/// </summary>
		private void Move_Selected_Axis(int axis, int direction, string goalText)
		{
            double moveVal = 0.0;
			if(goalText!=null)
			{
				moveVal = direction * Convert.ToDouble(goalText);
			}
            Move_Selected_Axis(axis, moveVal);
		}

		private void xPlusButton_Click(object sender, System.EventArgs e)
		{
			Move_Selected_Axis( 0,  1,  xIncrementSelect.Text);
		}
		private void xMinusButton_Click(object sender, System.EventArgs e)
		{
            Move_Selected_Axis( 0, -1, xIncrementSelect.Text);
		}
		/// <summary>
		/// Abort does not re-enable controls itself; that happens when a later position update
		/// reports Done.
		/// </summary>
		private void stopButton_Click(object sender, System.EventArgs e)
		{
			_theMotionController.Abort();
            if (JogPositionUpdate != null) BeginInvoke(JogPositionUpdate);
		}
		private void yPlusButton_Click(object sender, System.EventArgs e)
		{
            Move_Selected_Axis( 1,  1,  yIncrementSelect.Text);
		}
		private void zPlusButton_Click(object sender, System.EventArgs e)
		{
            Move_Selected_Axis(2, 1, zIncrementSelect.Text);
		}
		private void zPrimePlusButton_Click(object sender, System.EventArgs e)
		{
            Move_Selected_Axis(3, 1, zPrimeIncrementSelect.Text);
		}
		private void yMinusButton_Click(object sender, System.EventArgs e)
		{
            Move_Selected_Axis(1, -1, yIncrementSelect.Text);
		}
		private void zMinusButton_Click(object sender, System.EventArgs e)
		{
            Move_Selected_Axis(2, -1, zIncrementSelect.Text);
		}
		private void zPrimeMinusButton_Click(object sender, System.EventArgs e)
		{
            Move_Selected_Axis(3, -1, zPrimeIncrementSelect.Text);
		}

        /// <summary>
        /// The controls are locked here and come back when a position update reports Done or
        /// NotHomed.
        /// </summary>
        private void HomeButton_Click(object sender, System.EventArgs e)
        {
            if(_theMotionController != null)
            {
                EnableControls(false);
                _theMotionController.Home(ExecutionMode.NonBlocking);
            }
        }

        /// <summary>
        /// Status is tested as flags, so one button acts as Pause while Moving, Resume while
        /// Paused, and otherwise sends a new move.
        /// </summary>
        private void moveButton_Click(object sender, System.EventArgs e)
        {
            MotionPoint point;
            try
            {
                if ((_theMotionController.Status & MotionStatus.Moving) == MotionStatus.Moving)
                {
                    _theMotionController.Pause();
                    moveButton.Text = "Resume";
                    return;
                }
                if ((_theMotionController.Status & MotionStatus.Paused) == MotionStatus.Paused)
                {
                    _theMotionController.Resume();
                    moveButton.Text = "Pause";
                    return;
                }
                else
                {
                    EnableControls(false);
                    // The point is built on the fly under a fixed name and is not added to
                    // PointList.
                    string name = "temp";
                
                    // Exactly four coordinates, in X, Y, Z, Z' order.
                    double[] values = new double[4];
                    values[0] = Convert.ToDouble(xPositionCommand.Value);
                    values[1] = Convert.ToDouble(yPositionCommand.Value);
                    values[2] = Convert.ToDouble(zPositionCommand.Value);
                    values[3] = Convert.ToDouble(zPrimePositionCommand.Value);
                    // Units and motion type come from the combo texts. Unrecognised text falls
                    // back to StepCount and Absolute respectively.
                    point = new MotionPoint(name, values, StringToUnits(unitsSelector.Text), StringToMotionType(motionTypeSelect.Text));
                    if (_theMotionController.Move(point, ExecutionMode.NonBlocking) != MotionError.NoError)
                    {
                        MessageBox.Show("Unable to move to goal. Received Error\n" + _theMotionController.LastError);
                    }
                }
            }

            catch (Exception exc)
            {
                Exception actionException = new Exception("Unable to move to goal", exc);
                throw actionException;
            }   
        }

        private void pointListSelect_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (_theMotionController == null) return;
            if (this.InvokeRequired == true)
            {
                EventHandler function = new EventHandler(pointListSelect_SelectedIndexChanged);
                this.Invoke(function, new object[] { sender, e });
                return;
            }
            // The selected text must match a key exactly; otherwise the boxes and button titles
            // are left unchanged.
            if (_theMotionController.PointList.ContainsKey(pointListSelect.Text))
            {
                MotionPoint point = _theMotionController.PointList[pointListSelect.Text];
                if (point != null)
                {
                    // Changing the units item fires unitDisplaySelector_SelectedIndexChanged,
                    // which sets the controller's FeedbackMode to match.
                    unitsSelector.SelectedItem = UnitsToString(point.Units);
                    motionTypeSelect.SelectedItem = MotionTypeToString(point.Type);
                    // Convert.ToDecimal followed by the Value setter throws if a stored coordinate
                    // lies outside ±500000.
                    xPositionCommand.Value = Convert.ToDecimal(point[0]);
                    yPositionCommand.Value = Convert.ToDecimal(point[1]);
                    zPositionCommand.Value = Convert.ToDecimal(point[2]);
                    zPrimePositionCommand.Value = Convert.ToDecimal(point[3]);
                }
                moveButton.Text = "Move To " + Environment.NewLine + pointListSelect.Text;
                learnButton.Text = "Learn " + Environment.NewLine + pointListSelect.Text;
            }
        }

        /// <summary>
        /// Maps the units text onto the controller's FeedbackMode. Any text that matches no case
        /// label sets StepCount.
        /// </summary>
        private void unitDisplaySelector_SelectedIndexChanged(object sender, System.EventArgs e)
		{
            if (_theMotionController == null) return;
            switch(unitsSelector.Text)
			{
				case "Motor Steps":		_theMotionController.FeedbackMode = PositionFeedbackUnits.StepCount;        break;
				case "Encoder Counts":	_theMotionController.FeedbackMode = PositionFeedbackUnits.Encoder;           break;
				case "Millimeters":		_theMotionController.FeedbackMode = PositionFeedbackUnits.Units_mm;         break;
				case "Inches":			_theMotionController.FeedbackMode = PositionFeedbackUnits.Units_inch;       break;
				default:				_theMotionController.FeedbackMode = PositionFeedbackUnits.StepCount;        break;
			}
        }

        /// <summary>
        /// Returns StepCount for any text that matches no label.
        /// </summary>
        private PositionFeedbackUnits StringToUnits(string unitString)
        {
            switch (unitString)
            {
                case "millimeters": return PositionFeedbackUnits.Units_mm;      
                case "inches": return PositionFeedbackUnits.Units_inch;      
                case "Motor Steps": return PositionFeedbackUnits.StepCount;
                case "Encoder Counts": return PositionFeedbackUnits.Encoder;
            }
            return PositionFeedbackUnits.StepCount;
        }
        /// <summary>
        /// Returns Absolute for any unrecognised name.
        /// </summary>
        private MotionType StringToMotionType(string moTypeName)
        {
            switch (moTypeName)
            {
                case "Absolute": return MotionType.Absolute;
                case "Relative": return MotionType.Relative;
                case "Jog": return MotionType.Jog;
            }
            return MotionType.Absolute;
        }
        private string UnitsToString(PositionFeedbackUnits units)
        {
            switch (units)
            {
                case PositionFeedbackUnits.Encoder:
                    return "Encoder Counts";
                case PositionFeedbackUnits.StepCount:
                    return "Motor Steps";
                case PositionFeedbackUnits.Units_inch:
                    return "inches";
                case PositionFeedbackUnits.Units_mm:
                    return "millimeters";
                default:
                    return "millimeters";
            }
        }
        /// <summary>
        /// For Absolute, Relative and Jog, the enum name equals the motionTypeSelect item text, so
        /// SelectedItem matches.
        /// </summary>
        private string MotionTypeToString(MotionType type)
        {
            return type.ToString();
        }

		/// <summary>
		/// The setter refreshes the point list but does not subscribe to the new controller's
		/// PositionUpdateEvent.
		/// </summary>
		public MotionController MotionController
		{ 
			get 
			{
				return _theMotionController; 
			} 
			set 
			{
				_theMotionController = value; 
                UpdatePointList();
			} 
		}

        public PositionFeedbackUnits Units
        {
            get
            {
                // Throws if no units item is selected.
                return StringToUnits(unitsSelector.SelectedItem.ToString());
            }
            set
            {
                unitsSelector.SelectedItem = UnitsToString(value);
            }
        }
        /// <summary>
        /// Read by EnableControls, so a change shows at its next call.
        /// </summary>
        public bool SupportPause
        {
            get { return _supportPause; }
            set { _supportPause = value; }
        }
        /// <summary>
        /// Overwrites, in place, each coordinate of the stored point named by the current selection
        /// with the controller's current Position. The numeric boxes are not refreshed.
        /// </summary>
        private void learnButton_Click(object sender, EventArgs e)
        {
            if (_theMotionController == null) return;
            if(_theMotionController.PointList.ContainsKey(pointListSelect.Text))
            {
                for(int i=0; i<_theMotionController.Position.Length; i++)
                    _theMotionController.PointList[pointListSelect.Text][i] = _theMotionController.Position[i];
            }
        }

        private void pointSelectButton_Click(object sender, EventArgs e)
        {
            // Opens the hidden list; choosing an entry fires pointListSelect_SelectedIndexChanged.
            pointListSelect.DroppedDown=true;
        }
	}
}
