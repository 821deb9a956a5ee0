/*
 * Gives an operator eight buttons that send commands to an attached shuttle, or that run named
 * moves through a motion controller when one is set. The shuttle reference is the shared state. It
 * comes either straight from the Shuttle property or from the motion controller's Shuttle, and it
 * decides whether all the buttons are enabled together. Each click handler checks for a null
 * reference before it acts.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WelriNia;

namespace TalvoTor
{
	public class PlateShuttleControl : UserControl
	{
		private Button                  clearError;
		private Button                  setClosed;
		private Button                  setOpen;
		private Button                  jogNegative;
		private Button                  jogPositive;
		private Button                  closeShuttle;
		private Button                  homeShuttle;
		private Button                  openShuttle;
		private Label                   labelShuttle;

		MotionController                m_theMotionController = null;
		/// <summary>
		/// Either setter may assign this, and the last setter called decides which shuttle the
		/// buttons drive.
		/// </summary>
		ShuttleControl                  m_theShuttle = null;

		private IContainer              components = null;

		public PlateShuttleControl()
		{
			InitializeComponent();

			// No shuttle exists yet, so every button starts disabled until one of the setters
			// attaches a shuttle.
			EnableShuttleCommands(false);
		}

		[Browsable(false), ReadOnly(true)]
		public ShuttleControl Shuttle
		{
			get
			{
				return (m_theShuttle);
			}
			set
			{
				m_theShuttle = value;
				EnableShuttleCommands((m_theShuttle == null) ? false : true);
			}
		}

		[Browsable(false), ReadOnly(true)]
		public MotionController MotionController
		{
			get
			{
				return (m_theMotionController);
			}
			set
			{
				// Assigning null stores the null controller but leaves the current shuttle
				// reference and the button states as they were.
				m_theMotionController = value;
				if (m_theMotionController != null)
				{
					// This replaces any shuttle set earlier through the Shuttle property with the
					// one the controller owns, which may be null.
					m_theShuttle = m_theMotionController.Shuttle;

					EnableShuttleCommands((m_theShuttle == null) ? false : true);
				}
			}
		}

		public string Label
		{
			get
			{
				return (labelShuttle.Text);
			}
			set
			{
				labelShuttle.Text = value;
			}
		}

		private void homeShuttle_Click(object sender, EventArgs e)
		{
			if (m_theShuttle != null) m_theShuttle.Command(ShuttleControl.shuttleCmd.shHome);
		}

		private void openShuttle_Click(object sender, EventArgs e)
		{
			// With a controller set, the named move runs synchronously and no confirmation is
			// asked, because the dialog appears only on the shuttle-only path.
			if (m_theMotionController != null)
				m_theMotionController.Move("Open Shuttle", ExecutionMode.modeSynchronous);
			else if (m_theShuttle != null)
			{
				string msg = "Are you sure you wouldn't damage the instrument by opening the shuttle arm?";
				// The Open command is sent only when the operator answers Yes, and a No does
				// nothing.
				if (MessageBox.Show(msg, "Operator Approval Needed", MessageBoxButtons.YesNo,
						MessageBoxIcon.Exclamation) == DialogResult.Yes)
					m_theShuttle.Command(ShuttleControl.shuttleCmd.shOpen);
			}
		}

		private void closeShuttle_Click(object sender, EventArgs e)
		{
			// This mirrors the open handler: the controller's named move runs without a prompt,
			// and otherwise the Close command waits for a Yes.
			if (m_theMotionController != null)
				m_theMotionController.Move("Close Shuttle", ExecutionMode.modeSynchronous);
			else if (m_theShuttle != null)
			{
				string msg = "Are you sure you wouldn't damage the instrument by closing the shuttle arm?";
				if (MessageBox.Show(msg, "Operator Approval Needed", MessageBoxButtons.YesNo,
						MessageBoxIcon.Exclamation) == DialogResult.Yes)
					m_theShuttle.Command(ShuttleControl.shuttleCmd.shClose);
			}
		}

		private void clearError_Click(object sender, EventArgs e)
		{
			if (m_theShuttle != null) m_theShuttle.Command(ShuttleControl.shuttleCmd.shClearError);
		}

		private void setClosed_Click(object sender, EventArgs e)
		{
			if (m_theShuttle != null)
				m_theShuttle.Command(ShuttleControl.shuttleCmd.shSetClosed);
		}

		private void setOpen_Click(object sender, EventArgs e)
		{
			if (m_theShuttle != null)
				m_theShuttle.Command(ShuttleControl.shuttleCmd.shSetOpen);
		}

		private void jogPositive_Click(object sender, EventArgs e)
		{
			if (m_theShuttle != null)
				m_theShuttle.Command(ShuttleControl.shuttleCmd.shJogPositive);
		}

		private void jogNegative_Click(object sender, EventArgs e)
		{
			if (m_theShuttle != null)
				m_theShuttle.Command(ShuttleControl.shuttleCmd.shJogNegative);
		}

		public void EnableShuttleCommands(bool onOff)
		{
			// A true request still disables the buttons when no shuttle is attached, so callers
			// can't enable commands that would have nothing to act on.
			onOff = (onOff && (m_theShuttle != null)) ? true : false;
			
				openShuttle.Enabled = onOff;
				closeShuttle.Enabled = onOff;
				homeShuttle.Enabled = onOff;
				clearError.Enabled = onOff;
				setOpen.Enabled = onOff;
				setClosed.Enabled = onOff;
				jogNegative.Enabled = onOff;
				jogPositive.Enabled = onOff;

		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			// The base class is disposed on both paths, including finalizer calls where disposing
			// is false.
			base.Dispose(disposing);
		}

		/// <summary>
		/// Lays the buttons out as two rows of 117 by 43, spaced 123 pixels apart, under a
		/// full-width title label.
		/// </summary>
		private void InitializeComponent()
		{
			this.clearError = new Button();
			this.setClosed = new Button();
			this.setOpen = new Button();
			this.jogNegative = new Button();
			this.jogPositive = new Button();
			this.closeShuttle = new Button();
			this.homeShuttle = new Button();
			this.openShuttle = new Button();
			this.labelShuttle = new Label();
			this.SuspendLayout();
			//
			// clearError
			//
			this.clearError.ForeColor = SystemColors.ControlText;
			this.clearError.Location = new Point(371, 40);
			this.clearError.Name = "clearError";
			this.clearError.Size = new Size(117, 43);
			this.clearError.TabIndex = 56;
			this.clearError.Text = "Clear Error";
			this.clearError.UseVisualStyleBackColor = true;
			this.clearError.Click += new EventHandler(this.clearError_Click);
			//
			// setClosed
			//
			this.setClosed.ForeColor = SystemColors.ControlText;
			this.setClosed.Location = new Point(371, 90);
			this.setClosed.Name = "setClosed";
			this.setClosed.Size = new Size(117, 43);
			this.setClosed.TabIndex = 55;
			this.setClosed.Text = "Learn Close Position";
			this.setClosed.UseVisualStyleBackColor = true;
			this.setClosed.Click += new EventHandler(this.setClosed_Click);
			//
			// setOpen
			//
			this.setOpen.ForeColor = SystemColors.ControlText;
			this.setOpen.Location = new Point(248, 90);
			this.setOpen.Name = "setOpen";
			this.setOpen.Size = new Size(117, 43);
			this.setOpen.TabIndex = 54;
			this.setOpen.Text = "Learn Open Position";
			this.setOpen.UseVisualStyleBackColor = true;
			this.setOpen.Click += new EventHandler(this.setOpen_Click);
			//
			// jogNegative
			//
			this.jogNegative.ForeColor = SystemColors.ControlText;
			this.jogNegative.Location = new Point(3, 90);
			this.jogNegative.Name = "jogNegative";
			this.jogNegative.Size = new Size(117, 43);
			this.jogNegative.TabIndex = 53;
			this.jogNegative.Text = "Jog -";
			this.jogNegative.UseVisualStyleBackColor = true;
			this.jogNegative.Click += new EventHandler(this.jogNegative_Click);
			//
			// jogPositive
			//
			this.jogPositive.ForeColor = SystemColors.ControlText;
			this.jogPositive.Location = new Point(126, 90);
			this.jogPositive.Name = "jogPositive";
			this.jogPositive.Size = new Size(117, 43);
			this.jogPositive.TabIndex = 52;
			this.jogPositive.Text = "Jog +";
			this.jogPositive.UseVisualStyleBackColor = true;
			this.jogPositive.Click += new EventHandler(this.jogPositive_Click);
			//
			// closeShuttle
			//
			this.closeShuttle.ForeColor = SystemColors.ControlText;
			this.closeShuttle.Location = new Point(248, 40);
			this.closeShuttle.Name = "closeShuttle";
			this.closeShuttle.Size = new Size(117, 43);
			this.closeShuttle.TabIndex = 51;
			this.closeShuttle.Text = "Close";
			this.closeShuttle.UseVisualStyleBackColor = true;
			this.closeShuttle.Click += new EventHandler(this.closeShuttle_Click);
			//
			// homeShuttle
			//
			this.homeShuttle.ForeColor = SystemColors.ControlText;
			this.homeShuttle.Location = new Point(3, 40);
			this.homeShuttle.Name = "homeShuttle";
			this.homeShuttle.Size = new Size(117, 43);
			this.homeShuttle.TabIndex = 49;
			this.homeShuttle.Text = "Home";
			this.homeShuttle.UseVisualStyleBackColor = true;
			this.homeShuttle.Click += new EventHandler(this.homeShuttle_Click);
			//
			// openShuttle
			//
			this.openShuttle.ForeColor = SystemColors.ControlText;
			this.openShuttle.Location = new Point(126, 40);
			this.openShuttle.Name = "openShuttle";
			this.openShuttle.Size = new Size(117, 43);
			this.openShuttle.TabIndex = 50;
			this.openShuttle.Text = "Open";
			this.openShuttle.UseVisualStyleBackColor = true;
			this.openShuttle.Click += new EventHandler(this.openShuttle_Click);
			//
			// labelShuttle
			//
			this.labelShuttle.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.labelShuttle.Location = new Point(3, 10);
			this.labelShuttle.Name = "labelShuttle";
			this.labelShuttle.Size = new Size(484, 23);
			this.labelShuttle.TabIndex = 57;
			this.labelShuttle.Text = "Shuttle Controls";
			//
			// PlateShuttleControl
			//
			this.AutoScaleDimensions = new SizeF(7F, 14F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.labelShuttle);
			this.Controls.Add(this.clearError);
			this.Controls.Add(this.setClosed);
			this.Controls.Add(this.setOpen);
			this.Controls.Add(this.jogNegative);
			this.Controls.Add(this.jogPositive);
			this.Controls.Add(this.closeShuttle);
			this.Controls.Add(this.homeShuttle);
			this.Controls.Add(this.openShuttle);
			this.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.Name = "PlateShuttleControl";
			this.Size = new Size(495, 138);
			this.ResumeLayout(false);
		}
	}
}
