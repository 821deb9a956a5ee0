/*
 * Holds the controls for position dithering: spin editors for the X, Y and Z dither offsets, the
 * XY and Z dither speeds, and the XY and Z dwell times. Each of these seven settings has a
 * matching pair of min and max buttons, for fourteen buttons in all. Seven plain labels and two
 * group boxes complete the layout. The constructor only calls InitializeComponent, so every
 * control must exist once it returns.
 */
namespace TalvoTor
{
	using System.Windows.Forms;

	using Telerik.WinControls.UI;

	using Label = System.Windows.Forms.Label;

	partial class DitherSettingsControl : UserControl
	{
		#region Private Members

		private RadGroupBox radGroupBoxDithering;
		/// <summary>
		/// Min and max buttons follow a name pattern of axis, setting, then Min or Max.
		/// </summary>
		private RadButton zDwellMax;
		private RadButton zDitherSpeedMax;
		private RadButton zDwellMin;
		private RadButton zDitherSpeedMin;
		private RadButton zDitherMax;
		private RadButton zDitherMin;
		private RadButton xyDwellMax;
		private RadButton xyDwellMin;
		private RadButton xyDitherSpeedMax;
		private RadButton yDitherMax;
		private RadButton xyDitherSpeedMin;
		private RadButton yDitherMin;
		private RadButton xDitherMax;
		private RadButton xDitherMin;
		/// <summary>
		/// Spin editors use the upDown_ prefix with the same axis and setting names as their
		/// buttons.
		/// </summary>
		private RadSpinEditor upDown_zDwellTime;
		private RadSpinEditor upDown_zDitherSpeed;
		private RadSpinEditor upDown_zDitherOffset;
		private RadSpinEditor upDown_xyDwellTime;
		private RadSpinEditor upDown_xyDitherSpeed;
		private RadSpinEditor upDown_yDitherOffset;
		private RadSpinEditor upDown_xDitherOffset;
		private Label label8;
		private Label label12;
		private Label label7;
		private Label label6;
		private Label label11;
		private Label label10;
		private Label label9;
		private RadGroupBox radGroupBox1;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// The container is released only on explicit disposal.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private System.ComponentModel.IContainer components = null;

		#endregion

		#region Constructors/Destructors

		public DitherSettingsControl()
		{
			// This call is required by the Windows.Forms Designer.
			this.InitializeComponent();
		}

		#endregion
	}
}
