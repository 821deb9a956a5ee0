/*
 * A fixed-size dialog, centred on screen, whose only content is a WebBrowswerHelpControl docked to
 * fill the client area. Its minimize and maximize buttons are off.
 */
namespace TalvoTor
{
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;



	class WebBrowswerHelpForm : Form
	{
		#region Private Members

		private WebBrowswerHelpControl helpControl1;
		private System.ComponentModel.IContainer components = null;

		#endregion

		public WebBrowswerHelpForm()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// The container is disposed only on an explicit Dispose call, not during finalization.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.helpControl1 = new WebBrowswerHelpControl();
			this.SuspendLayout();

			this.helpControl1.Dock = DockStyle.Fill;
			this.helpControl1.Location = new System.Drawing.Point(0, 0);
			this.helpControl1.Name = "helpControl1";
			this.helpControl1.Size = new System.Drawing.Size(825, 491);
			this.helpControl1.TabIndex = 0;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.ClientSize = new System.Drawing.Size(825, 491);
			this.Controls.Add(this.helpControl1);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "HelpForm";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "TalvoTor Control Help";
			this.ResumeLayout(false);
		}
	}
}
