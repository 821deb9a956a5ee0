/*
 * Live view during a treatment: a power plot and a temperature plot above a properties grid.
 * Setting Duration widens the panel and both plots and re-centres the grid. Clicks on either plot
 * are forwarded to public delegate fields, marshalled onto the UI thread when needed. Clear tears
 * down the children and then the panel itself.
 */
namespace TalvoTor
{
	using System.Windows.Forms;
	using System.Drawing;


	using Telerik.WinControls.UI;

	using Utilities;

	internal partial class TreatmentInfoPanel : UserControl
	{
		#region Private Member Variables

		/// <summary>
		/// Upper width, in pixels, passed to the clamp in Duration.
		/// </summary>
		private const int maxWidth = 650;
		private const int step = 5;
		/// <summary>
		/// Public fields, not events, so any holder can replace or call them; each is invoked only
		/// when non-null.
		/// </summary>
		public MouseDownDelegate PowerPlotMouseClickedEvent;
		public MouseDownDelegate TempPlotMouseClickedEvent;
		private Telerik.WinControls.UI.RadPanel radPanelBack;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private Telerik.WinControls.UI.RadPanel radPanelPower;
		private RunningPlotControl runningPlotControlPower;
		private Telerik.WinControls.UI.RadPanel radPanelTemp;
		private RunningPlotControl runningPlotControlTemperature;
		private Telerik.WinControls.UI.RadPanel radPanel1;
		private Telerik.WinControls.UI.RadPanel radPanel2;
		private PropertiesGridPanel propertiesGridPanel1;
		private CenteredLayoutPanel centeredLayoutPanel1;

		private System.ComponentModel.IContainer components = null;

		#endregion

		#region Constructors/Destructors

		public TreatmentInfoPanel()
		{
			// This call is required by the Windows.Forms Designer.
			this.InitializeComponent();
		}

		#endregion

		#region Methods

		/// <summary>
		/// Children are disposed before the panel itself. The panel cannot be used after this call.
		/// </summary>
		public void Clear()
		{
			this.runningPlotControlTemperature.Dispose();
			this.runningPlotControlPower.Dispose();
			propertiesGridPanel1.Dispose();
			this.Dispose(true);
		}

		#endregion

		#region Properties

		public int Duration
		{
			set
			{
				// Passes 5 pixels per Duration unit, the current Width and maxWidth to
				// HelpUtility.Clamp.
				int nWidth = HelpUtility.Clamp(5 * value, Width, maxWidth);

				Width = nWidth;
				// Both plots stay 10 pixels narrower than the panel. For example, a width of 600
				// makes each plot 590 wide.
				this.runningPlotControlPower.Width = nWidth - 10;
				this.runningPlotControlTemperature.Width = nWidth - 10;
				// Centres the grid horizontally and keeps its Y position. With Location.X 0, Width
				// 600 and a grid 400 wide, the grid's X becomes 100.
				this.propertiesGridPanel1.Location = new Point(Location.X + (Width - this.propertiesGridPanel1.Width) / 2, this.propertiesGridPanel1.Location.Y);
			}
		}

		public RunningPlotControl PowerPlotControl
		{
			get { return this.runningPlotControlPower; }
		}

		public RunningPlotControl TemperaturePlotControl
		{
			get { return this.runningPlotControlTemperature; }
		}

		public PropertiesGridPanel InfoPropertiesPanel
		{
			get { return this.propertiesGridPanel1; }
		}

		#endregion

		#region Events

		private void runningPlotControlTemperature_MouseClick(object sender, MouseEventArgs e)
		{
			if (this.TempPlotMouseClickedEvent != null)
			{
				// BeginInvoke queues the handler on the UI thread without waiting; otherwise it
				// runs at once on the calling thread.
				if (this.InvokeRequired)
					this.BeginInvoke(this.TempPlotMouseClickedEvent, new object[] { sender, e });
				else
					this.TempPlotMouseClickedEvent(sender, e);
			}
		}

		private void runningPlotControlPower_MouseClick(object sender, MouseEventArgs e)
		{
			if (this.PowerPlotMouseClickedEvent != null)
			{
				// Same marshalling as the temperature click: queued from other threads, run
				// directly on the UI thread.
				if (this.InvokeRequired)
					this.BeginInvoke(this.PowerPlotMouseClickedEvent, new object[] { sender, e });
				else
					this.PowerPlotMouseClickedEvent(sender, e);
			}
		}

		#endregion

		#region Miscellaneous Methods

		/// <summary>
		/// The components container is released only when disposing is true.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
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

	}
}
