/*
 * A yellow, bordered panel made of three stacked rows, each held in its own CenteredLayoutPanel: a
 * "Water Degassed In" caption docked to the top, a countdown display filling the middle, and a
 * "Run when degassed" checkbox docked to the bottom. The fill panel is added to Controls first, so
 * it sits last in docking order and takes only the height the top and bottom panels leave. The
 * control has no logic of its own.
 */
namespace TalvoTor
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

	using Telerik.WinControls.UI;

	using Container = System.ComponentModel.Container;
	using Label = System.Windows.Forms.Label;

	class DegasTimerControl : UserControl
	{
		#region Private Members

		private System.Windows.Forms.CheckBox checkBoxRunWhenDegassed;
		/// <summary>
		/// Set up as a timer rather than a clock, with zero start, stop and run times and
		/// placeholder digits 88:88:88.
		/// </summary>
		private DigitalDisplayControl degasTimer;
		private System.Windows.Forms.Label degasTimerLabel;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#endregion

		#region Contructor/Destructors

		public DegasTimerControl()
		{
			// This call is required by the Windows.Forms Designer.
			this.InitializeComponent();
		}
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Managed cleanup runs only when disposing is true; the base call always runs.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Windows Form Designer generated code

		private CenteredLayoutPanel centeredLayoutPanel1;
		private CenteredLayoutPanel centeredLayoutPanel2;
		private CenteredLayoutPanel centeredLayoutPanel3;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.checkBoxRunWhenDegassed = new System.Windows.Forms.CheckBox();
			this.degasTimer = new TalvoTor.DigitalDisplayControl();
			this.degasTimerLabel = new System.Windows.Forms.Label();
			this.centeredLayoutPanel1 = new CenteredLayoutPanel();
			this.centeredLayoutPanel2 = new CenteredLayoutPanel();
			this.centeredLayoutPanel3 = new CenteredLayoutPanel();
			((ISupportInitialize)(this.centeredLayoutPanel1)).BeginInit();
			this.centeredLayoutPanel1.SuspendLayout();
			((ISupportInitialize)(this.centeredLayoutPanel2)).BeginInit();
			this.centeredLayoutPanel2.SuspendLayout();
			((ISupportInitialize)(this.centeredLayoutPanel3)).BeginInit();
			this.centeredLayoutPanel3.SuspendLayout();
			this.SuspendLayout();
			// 
			// checkBoxRunWhenDegassed
			// 
			this.checkBoxRunWhenDegassed.BackColor = System.Drawing.Color.Yellow;
			this.checkBoxRunWhenDegassed.FlatAppearance.BorderColor = System.Drawing.Color.Black;
			this.checkBoxRunWhenDegassed.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.checkBoxRunWhenDegassed.Location = new System.Drawing.Point(75, 3);
			this.checkBoxRunWhenDegassed.Margin = new System.Windows.Forms.Padding(0);
			this.checkBoxRunWhenDegassed.Name = "checkBoxRunWhenDegassed";
			this.checkBoxRunWhenDegassed.Padding = new System.Windows.Forms.Padding(6, 0, 0, 0);
			this.checkBoxRunWhenDegassed.Size = new System.Drawing.Size(164, 20);
			this.checkBoxRunWhenDegassed.TabIndex = 10;
			this.checkBoxRunWhenDegassed.Text = "Run when degassed";
			this.checkBoxRunWhenDegassed.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.checkBoxRunWhenDegassed.UseVisualStyleBackColor = false;
			// 
			// degasTimer
			// 
			this.degasTimer.BackColor = System.Drawing.Color.Yellow;
			this.degasTimer.DigitColor = System.Drawing.Color.DarkGreen;
			this.degasTimer.DigitText = "88:88:88";
			this.degasTimer.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.degasTimer.ForeColor = System.Drawing.Color.Black;
			this.degasTimer.IsClock = false;
			this.degasTimer.IsTimer = true;
			this.degasTimer.Location = new System.Drawing.Point(75, 41);
			this.degasTimer.Name = "degasTimer";
			this.degasTimer.Size = new System.Drawing.Size(164, 30);
			this.degasTimer.StartTime = new System.DateTime(((long)(0)));
			this.degasTimer.StopTime = new System.DateTime(((long)(0)));
			this.degasTimer.TabIndex = 9;
			this.degasTimer.TimeToRun = System.TimeSpan.Parse("00:00:00");
			// 
			// degasTimerLabel
			// 
			this.degasTimerLabel.BackColor = System.Drawing.Color.Yellow;
			this.degasTimerLabel.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.degasTimerLabel.ForeColor = System.Drawing.Color.Black;
			this.degasTimerLabel.Location = new System.Drawing.Point(75, 3);
			this.degasTimerLabel.Name = "degasTimerLabel";
			this.degasTimerLabel.Size = new System.Drawing.Size(164, 20);
			this.degasTimerLabel.TabIndex = 8;
			this.degasTimerLabel.Text = "Water Degassed In";
			this.degasTimerLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// centeredLayoutPanel1
			// 
			this.centeredLayoutPanel1.Controls.Add(this.checkBoxRunWhenDegassed);
			this.centeredLayoutPanel1.Dock = DockStyle.Bottom;
			this.centeredLayoutPanel1.Location = new System.Drawing.Point(0, 139);
			this.centeredLayoutPanel1.Name = "centeredLayoutPanel1";
			this.centeredLayoutPanel1.Size = new System.Drawing.Size(314, 26);
			this.centeredLayoutPanel1.Spacing = 5;
			this.centeredLayoutPanel1.TabIndex = 11;
			// 
			// centeredLayoutPanel2
			// 
			this.centeredLayoutPanel2.Controls.Add(this.degasTimerLabel);
			this.centeredLayoutPanel2.Dock = DockStyle.Top;
			this.centeredLayoutPanel2.Location = new System.Drawing.Point(0, 0);
			this.centeredLayoutPanel2.Name = "centeredLayoutPanel2";
			this.centeredLayoutPanel2.Size = new System.Drawing.Size(314, 26);
			this.centeredLayoutPanel2.Spacing = 5;
			this.centeredLayoutPanel2.TabIndex = 12;
			// 
			// centeredLayoutPanel3
			// 
			this.centeredLayoutPanel3.Controls.Add(this.degasTimer);
			this.centeredLayoutPanel3.Dock = DockStyle.Fill;
			this.centeredLayoutPanel3.Location = new System.Drawing.Point(0, 26);
			this.centeredLayoutPanel3.Name = "centeredLayoutPanel3";
			this.centeredLayoutPanel3.Size = new System.Drawing.Size(314, 113);
			this.centeredLayoutPanel3.Spacing = 5;
			this.centeredLayoutPanel3.TabIndex = 13;
			// 
			// DegasTimerControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.Color.Yellow;
			this.BorderStyle = BorderStyle.FixedSingle;
			this.Controls.Add(this.centeredLayoutPanel3);
			this.Controls.Add(this.centeredLayoutPanel2);
			this.Controls.Add(this.centeredLayoutPanel1);
			this.Name = "DegasTimerControl";
			this.Size = new System.Drawing.Size(314, 165);
			((ISupportInitialize)(this.centeredLayoutPanel1)).EndInit();
			this.centeredLayoutPanel1.ResumeLayout(false);
			((ISupportInitialize)(this.centeredLayoutPanel2)).EndInit();
			this.centeredLayoutPanel2.ResumeLayout(false);
			((ISupportInitialize)(this.centeredLayoutPanel3)).EndInit();
			this.centeredLayoutPanel3.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
