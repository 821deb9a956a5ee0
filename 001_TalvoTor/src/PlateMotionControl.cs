/*
 * Drives the plate stage from an operator panel: Home, Load and Move To buttons call the assigned
 * InstrumentControl, and a combo box picks the named point the Move To button goes to. Each click
 * sets Global.Instrument.RunningMode to InMotion, refreshes the buttons, raises the matching
 * public event and then starts the move. The instrument's motion-complete and motion-state events
 * come back through UpdateUI, which re-enables the buttons. Assign Instrument before use: until
 * then the combo box is empty and no events are subscribed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using WelriNia;
using System.ComponentModel;
using System.Drawing.Design;
using ScriptEngine;
using Utilities;
using TaldarixUtilities;
using System.Runtime.InteropServices;

namespace TalvoTor
{
    public class PlateMotionControl : System.Windows.Forms.UserControl
    {
        private System.Windows.Forms.Label labelSample;
        private System.Windows.Forms.Label labelActiveSample;
        private System.Windows.Forms.ComboBox comboBoxPoint;
        private System.Windows.Forms.Button buttonLoad;
        private System.Windows.Forms.Button buttonMove;
        private System.Windows.Forms.Button buttonHome;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button buttonDown;
        private IContainer components = null;
        private RunningMode _runningMode = RunningMode.Idle;
        /// <summary>
        /// Set to false while the Instrument setter refills the combo box, so the selection handler
        /// ignores the fill.
        /// </summary>
        private bool _processEvents = true;
        /// <summary>
        /// Set by UpdateUI when it sees InMotion with a motion-capable instrument, and cleared when
        /// it sees Idle again; the motion-complete handler refreshes only while this is true.
        /// </summary>
        private bool _manualMove = false;
        private InstrumentControl _instrument = null;
        /// <summary>
        /// Makes the motion event subscriptions happen only once, however often Instrument is
        /// assigned.
        /// </summary>
        private bool _handlerAssigned = false;
        private bool _useToolTips = true;
        private ToolTip _homeToolTip = null;
        private ToolTip _loadToolTip = null;
        private ToolTip _moveToolTip = null;
        private ToolTip _goalSelectToolTip = null;

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern UInt32 SendMessage(IntPtr hWnd, UInt32 Msg, UInt32 wParam, UInt32 lParam);

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.labelSample = new System.Windows.Forms.Label();
            this.labelActiveSample = new System.Windows.Forms.Label();
            this.comboBoxPoint = new System.Windows.Forms.ComboBox();
            this.buttonLoad = new System.Windows.Forms.Button();
            this.buttonMove = new System.Windows.Forms.Button();
            this.buttonHome = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.buttonDown = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelSample
            // 
            this.labelSample.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.labelSample.BackColor = System.Drawing.Color.Gainsboro;
            this.labelSample.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labelSample.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelSample.Location = new System.Drawing.Point(113, 6);
            this.labelSample.Name = "labelSample";
            this.labelSample.Size = new System.Drawing.Size(46, 30);
            this.labelSample.TabIndex = 27;
            this.labelSample.Text = "A24";
            this.labelSample.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // labelActiveSample
            // 
            this.labelActiveSample.BackColor = System.Drawing.Color.Gainsboro;
            this.labelActiveSample.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelActiveSample.Location = new System.Drawing.Point(5, 11);
            this.labelActiveSample.Name = "labelActiveSample";
            this.labelActiveSample.Size = new System.Drawing.Size(110, 22);
            this.labelActiveSample.TabIndex = 26;
            this.labelActiveSample.Text = "Active Sample: ";
            this.labelActiveSample.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // comboBoxPoint
            // 
            this.comboBoxPoint.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxPoint.BackColor = System.Drawing.Color.Gainsboro;
            this.comboBoxPoint.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxPoint.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.comboBoxPoint.FormattingEnabled = true;
            this.comboBoxPoint.Items.AddRange(new object[] {
            "Home",
            "Manual Load Position",
            "Service Position",
            "Drip Position",
            "Autoload Position",
            "Center Position"});
            this.comboBoxPoint.Location = new System.Drawing.Point(3, 138);
            this.comboBoxPoint.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.comboBoxPoint.Name = "comboBoxPoint";
            this.comboBoxPoint.Size = new System.Drawing.Size(157, 24);
            this.comboBoxPoint.TabIndex = 25;
            this.comboBoxPoint.SelectedIndexChanged += new System.EventHandler(this.comboBoxPoint_SelectedIndexChanged);
            // 
            // buttonLoad
            // 
            this.buttonLoad.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonLoad.BackColor = System.Drawing.Color.Gainsboro;
            this.buttonLoad.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonLoad.Location = new System.Drawing.Point(3, 98);
            this.buttonLoad.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.buttonLoad.Name = "buttonLoad";
            this.buttonLoad.Size = new System.Drawing.Size(157, 49);
            this.buttonLoad.TabIndex = 24;
            this.buttonLoad.Text = "Load Plate";
            this.buttonLoad.UseVisualStyleBackColor = false;
            this.buttonLoad.Click += new System.EventHandler(this.buttonLoad_Click);
            // 
            // buttonMove
            // 
            this.buttonMove.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonMove.BackColor = System.Drawing.Color.Gainsboro;
            this.buttonMove.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonMove.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonMove.Location = new System.Drawing.Point(3, 151);
            this.buttonMove.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.buttonMove.Name = "buttonMove";
            this.buttonMove.Size = new System.Drawing.Size(135, 49);
            this.buttonMove.TabIndex = 23;
            this.buttonMove.Text = "Move To";
            this.buttonMove.UseVisualStyleBackColor = false;
            this.buttonMove.MouseClick += new System.Windows.Forms.MouseEventHandler(this.buttonMove_MouseClick);
            // 
            // buttonHome
            // 
            this.buttonHome.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonHome.BackColor = System.Drawing.Color.Gainsboro;
            this.buttonHome.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonHome.Location = new System.Drawing.Point(3, 46);
            this.buttonHome.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.buttonHome.Name = "buttonHome";
            this.buttonHome.Size = new System.Drawing.Size(157, 49);
            this.buttonHome.TabIndex = 21;
            this.buttonHome.Text = "Home Stage";
            this.buttonHome.UseVisualStyleBackColor = false;
            this.buttonHome.Click += new System.EventHandler(this.buttonHome_Click);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Gainsboro;
            this.panel1.Controls.Add(this.buttonMove);
            this.panel1.Controls.Add(this.buttonDown);
            this.panel1.Controls.Add(this.labelSample);
            this.panel1.Controls.Add(this.labelActiveSample);
            this.panel1.Controls.Add(this.buttonHome);
            this.panel1.Controls.Add(this.buttonLoad);
            this.panel1.Controls.Add(this.comboBoxPoint);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Margin = new System.Windows.Forms.Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Padding = new System.Windows.Forms.Padding(2);
            this.panel1.Size = new System.Drawing.Size(164, 206);
            this.panel1.TabIndex = 28;
            // 
            // buttonDown
            // 
            this.buttonDown.BackColor = System.Drawing.Color.Gainsboro;
            this.buttonDown.BackgroundImage = global::TalvoTor.Properties.Resources.drop_down;
            this.buttonDown.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.buttonDown.Location = new System.Drawing.Point(138, 151);
            this.buttonDown.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.buttonDown.Name = "buttonDown";
            this.buttonDown.Size = new System.Drawing.Size(23, 49);
            this.buttonDown.TabIndex = 28;
            this.buttonDown.UseVisualStyleBackColor = false;
            this.buttonDown.Click += new System.EventHandler(this.buttonDown_Click);
            // 
            // PlateMotionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.panel1);
            this.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "PlateMotionControl";
            this.Size = new System.Drawing.Size(164, 206);
            this.Resize += new System.EventHandler(this.PlateMotionControl_Resize);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        public event HomeButtonClickedEventHandler HomeButtonClicked;
        public event LoadButtonClickedEventHandler LoadButtonClicked;
        public event MoveButtonClickedEventHandler MoveButtonClicked;

        [ReadOnly(true), Browsable(false)]
        public InstrumentControl Instrument
        {
            get
            {
                return _instrument;
            }
            set
            {
                // The combo box is refilled only when the new instrument has a motion controller;
                // otherwise the old list stays.
                _instrument = value;
                if (_instrument != null && _instrument.MotionController != null)
                {
                    comboBoxPoint.Items.Clear();
                    _processEvents = false;
                    // Without a shuttle, the shuttle open, shuttle close and autoload points are
                    // left out of the list.
                    bool hasShuttle = _instrument.Capabilities.HasShuttle;
                    if (Instrument.MotionController.PointList != null)
                    {
                        // Add MotionController Pts to ComboBox
                        foreach (string key in Instrument.MotionController.PointList.Keys)
                        {
                            if (!hasShuttle
                                && ((key.CompareTo("Open Shuttle") == 0) || (key.CompareTo("Close Shuttle") == 0) || (key.CompareTo("Autoload Position") == 0)))
                            {
                                continue;
                            }

                            comboBoxPoint.Items.Add(key);
                        }

                        if (comboBoxPoint.Items.Count > 0)
                        {
                            // Select the Home position by default
                            if (Instrument.MotionController.PointList.ContainsKey("Home")) comboBoxPoint.SelectedItem = "Home";
                            else comboBoxPoint.SelectedIndex = 0;
                        }
                    }
                    if (!_handlerAssigned)
                    {
                        Instrument.MotionCompleteEvent += new StateChangeHandler(Instrument_MotionCompleteEvent);
                        Instrument.MotionStateChangeEvent += new VoidDelegate(Instrument_MotionStateChangeEvent);
                        _handlerAssigned = true;
                    }
                    _processEvents = true;
                    _manualMove = false;
                    UpdateUI();
                }
            }
        }

        [ReadOnly(true), Browsable(false)]
        public PlateMotionControl()
        {
            // RepositionControls runs once here and then on every Resize.
            InitializeComponent();

            // Move components into their logical places
            RepositionControls();

            // Prepare all the tool tips
            if (_useToolTips)
            {
                _homeToolTip = new ToolTip();
                _loadToolTip = new ToolTip();
                _moveToolTip = new ToolTip();
                _goalSelectToolTip = new ToolTip();


                _homeToolTip.SetToolTip(buttonHome, "Click this to Home the instrument's stages." + Environment.NewLine +
                                                    "Homing must be performed prior to instrument operation");
                _loadToolTip.SetToolTip(buttonLoad, "Click this to Move the instrument to the Load Position");
                _moveToolTip.SetToolTip(buttonMove, "Click this to Move the instrument to" + Environment.NewLine +
                                                    "the location specified by the selector to the right");
                _goalSelectToolTip.SetToolTip(buttonDown, "Click this to select the location " + Environment.NewLine +
                                                          "the MoveTo button moves the instrument to");
            }
        }

        public void SetRunningMode(RunningMode mode)
        {
            _runningMode = mode;
            UpdateUI();
        }

        [ReadOnly(true), Browsable(false)]
        public string Position { get; set; } = null;
        public bool EnableHome { get { return buttonHome.Enabled; } set { buttonHome.Enabled = value; } }
        public bool EnableLoad { get { return buttonLoad.Enabled; } set { buttonLoad.Enabled = value; } }
        public bool EnableMove { get { return buttonMove.Enabled; } set { buttonMove.Enabled = value; } }
        public string ActiveSample { get { return labelSample.Text; } set { labelSample.Text = value; } }
        public string ActiveSampleLabel { get { return labelActiveSample.Text; } set { labelActiveSample.Text = value; } }
        public bool InManualMove
        {
            get
            {
                return _manualMove;
            }
        }

        public void UpdateUI()
        {
            if (this.InvokeRequired)
            {
                // BeginInvoke queues the refresh on the UI thread and returns at once, so a caller
                // on another thread does not wait for it.
                this.BeginInvoke(new VoidDelegate(UpdateUI), null);
                return;
            }

            bool isSafeToMove = false;
            // IsSafeToMove is read only when a motion controller exists; otherwise it stays false,
            // which keeps every motion button disabled.
            if (Instrument != null && Instrument.MotionController != null) isSafeToMove = Instrument.MotionController.IsSafeToMove;
            if (Instrument == null || Instrument.MotionController == null || !Instrument.MotionController.Connected)
            {
                buttonHome.Enabled = false;
                buttonHome.Text = "No Motion Controller";
            }
            else
            {
                // Home is enabled only when the controller is connected, no homing is running,
                // moving is safe and the instrument is idle.
                buttonHome.Enabled = !Global.Instrument.IsHoming && isSafeToMove && Global.Instrument.RunningMode == RunningMode.Idle;
                buttonHome.Text = "Home";
            }

            // The sample label shows the mode: white when idle, aqua while in motion, green-yellow
            // in any other mode.
            if (Global.Instrument.RunningMode == RunningMode.Idle) labelSample.BackColor = Color.White;
            else if (Global.Instrument.RunningMode == RunningMode.InMotion) labelSample.BackColor = Color.Aqua;
            else labelSample.BackColor = Color.GreenYellow;
            if (Global.Instrument.RunningMode == RunningMode.Idle && _manualMove)
            {
                // This catches the case where the Home button was clicked 
                // and the Home button Move Complete was triggered.
                if (Instrument != null && Instrument.HasMotion)
                {
                    _manualMove = false;
                }
            }

            // Setting Enable state of Load button
            if (Instrument != null)
            {
                // Load and Move To also need the stage to have been homed, so after start-up only
                // Home can be used.
                buttonLoad.Enabled = !Global.Instrument.IsMovingToPosition && isSafeToMove && Global.Instrument.RunningMode == RunningMode.Idle
                                        && Instrument.IsHomed;
                buttonMove.Enabled = !Global.Instrument.IsMovingToPosition && isSafeToMove && Global.Instrument.RunningMode == RunningMode.Idle
                                        && Instrument.IsHomed;
            }

            if (Global.Instrument.RunningMode == RunningMode.InMotion)
            {
                if (Instrument != null && Instrument.HasMotion && !_manualMove)
                {
                    _manualMove = true;
                }
            }
        }
        protected genericStepError Instrument_MotionCompleteEvent(genericStepError stateChange)
        {
            if (this.InvokeRequired)
            {
                // Invoke blocks the calling thread until the UI thread has run this handler, and
                // the event value is passed back unchanged.
                this.Invoke(new StateChangeHandler(Instrument_MotionCompleteEvent), new object[] { stateChange });
                return stateChange;
            }
            try
            {
                if (_manualMove)
                    UpdateUI();
            }
            catch (Exception)
            {
            }
            return stateChange;
        }
        private void Instrument_MotionStateChangeEvent()
        {
            if (this.InvokeRequired)
            {
                Invoke(new VoidDelegate(Instrument_MotionStateChangeEvent));
                return;
            }
            try
            {
                UpdateUI();
            }
            catch (Exception)
            {
            }
        }
        private void RepositionControls()
        {
            // This function moves the 4(3) buttons and 
            // the move to combo box in the motion control
            // panel so they are balanced top and bottom
            int controlSpacing = 4;

            int buttonWidthD4 = buttonHome.Location.X;
            // All positions are derived from the designer layout: with the sample label 30 high at
            // Y 11, topY starts at 41.
            int topY = labelActiveSample.Location.Y + labelSample.Height;
            // This placement of the Move To button is replaced at the next assignment further
            // down; only the combo box keeps a bottom-anchored spot.
            buttonMove.Location = new Point(buttonWidthD4, panel1.Height - buttonMove.Height - controlSpacing);
            comboBoxPoint.Location = new Point(buttonWidthD4, panel1.Height - comboBoxPoint.Height - controlSpacing - 4);
            int buttonWidth = buttonMove.Location.X + comboBoxPoint.Width;

            int bottomY = panel1.Height;
            topY += controlSpacing;
            bottomY -= controlSpacing;
            // Three equal rows fill the space between topY and the bottom: with a panel height of
            // 206, topY becomes 45 and bottomY 202, so (202 - 45 - 8) / 3 = 49, which puts Home at
            // Y 45, Load at 98 and Move To at 151.
            int boxHeight = (bottomY - topY - (2) * controlSpacing) / 3;
            buttonHome.Location = new Point(buttonWidthD4, topY);
            buttonHome.Height = boxHeight;
            buttonLoad.Location = new Point(buttonWidthD4, buttonHome.Location.Y + boxHeight + controlSpacing);
            buttonLoad.Height = boxHeight;
            buttonMove.Location = new Point(buttonWidthD4, buttonLoad.Location.Y + boxHeight + controlSpacing);
            buttonMove.Height = boxHeight;
            // The drop-down button sits just right of Move To, at X 3 + 135 = 138, and has the
            // same height.
            buttonDown.Location = new Point(buttonWidthD4 + buttonMove.Width, buttonMove.Location.Y);
            buttonDown.Height = boxHeight;
        }

        private void PlateMotionControl_Resize(object sender, EventArgs e)
        {
            RepositionControls();
            Invalidate(true);
        }

        private void buttonHome_Click(object sender, EventArgs e)
        {
            if (DesignMode || HelpUtility.DesignMode) return;

            if (Instrument != null && Instrument.HasMotion)
            {
                // The mode is switched before the call, so UpdateUI disables the buttons while
                // homing starts.
                Global.Instrument.RunningMode = RunningMode.InMotion;

                UpdateUI();

                if (HomeButtonClicked != null) HomeButtonClicked();
                // If Home returns an error, the mode goes back to Idle and HomeButtonClicked is
                // raised a second time, so subscribers are told again after the mode is reset.
                if (Instrument.Home(true) != MotionError.NoError)
                {
                    Global.Instrument.RunningMode = RunningMode.Idle;
                    UpdateUI();
                    if (HomeButtonClicked != null) HomeButtonClicked();
                }
            }
        }

        private void buttonLoad_Click(object sender, EventArgs e)
        {
            if (DesignMode || HelpUtility.DesignMode) return;

            if (Instrument != null && Instrument.HasMotion)
            {
                if (Instrument.MotionController == null) return;
                // Loading needs a point with exactly this name; without one, the click does
                // nothing.
                if (!Instrument.MotionController.PointList.ContainsKey("Manual Load Position")) return;
                Global.Instrument.RunningMode = RunningMode.InMotion;
                UpdateUI();
                if (LoadButtonClicked != null) LoadButtonClicked();
                Instrument.Move("Manual Load Position", true);
            }
        }

        private void comboBoxPoint_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_processEvents) return;
            // Save the selected point name
            Position = comboBoxPoint.SelectedItem.ToString();
            buttonMove.Text = "Move To\n" + Position;
        }

        private void buttonMove_MouseClick(object sender, MouseEventArgs e)
        {
            if (!DesignMode && !HelpUtility.DesignMode)
            {
                if (Instrument != null && !string.IsNullOrEmpty(Position))
                {
                    if (!Instrument.HasMotion) return;
                    if (Instrument.MotionController == null) return;
                    // A point name that is no longer in the controller's list is ignored rather
                    // than sent to Move.
                    if (!Instrument.MotionController.PointList.ContainsKey(Position)) return;
                    Global.Instrument.RunningMode = RunningMode.InMotion;
                    UpdateUI();
                    if (MoveButtonClicked != null) MoveButtonClicked();
                    Instrument.Move(Position, true);
                }
            }
        }

        private void buttonDown_Click(object sender, EventArgs e)
        {
            // Opens the point list from code, so the combo box's own arrow is not needed to pick a
            // target.
            comboBoxPoint.DroppedDown = true;
        }
    }
}
