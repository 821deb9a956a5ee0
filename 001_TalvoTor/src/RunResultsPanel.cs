/*
 * Shows the outcome of a run. Callers set the overall result and the start, end and total times as
 * ready-made strings, and this panel copies them straight into labels. SetupMethodNotes builds the
 * run-info and creation-info panel text from an XmlMethod's notes, dates and authors. The notes
 * text properties read and write the text boxes directly.
 */
namespace TalvoTor
{
	using System;
	using System.Windows.Forms;

	using Telerik.WinControls.UI;

	using Timer = System.Windows.Forms.Timer;


	public partial class RunResultsPanel : UserControl
	{
		#region Private Member Variables

		private RadPanel radPanel1;
		private RadLabel radLabel1;
		private RadLabel radLabelResults;
		private RadLabel radLabel4;
		private RadLabel radLabel3;
		private RadLabel radLabel7;
		private RadLabel radLabel8;
		private RadLabel radLabelTotalOperationTime;
		private RadLabel radLabelMethodEndTime;
		private RadLabel radLabelMethodStartTime;
		private RadTabStrip radTabStripNotes;
		private TabItem tabItemRunNotes;
		private RadPanel radPanelRunInfo;
		private RadTextBox radTextBoxRunNotes;
		private TabItem tabItemCreationNotes;
		private RadPanel radPanelCreationInfo;
		private RadTextBox radTextBoxCreationNotes;
		private System.Windows.Forms.TextBox textBoxRunNotes;

		/// <summary>
		/// Clean up any resources being used.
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

		private System.ComponentModel.IContainer components = null;

		#endregion

		#region Constructors/Destructors

		public RunResultsPanel()
		{
			// This call is required by the Windows.Forms Designer.
			this.InitializeComponent();
		}

		#endregion

		#region Properties

		/// <summary>
		/// Puts focus in the run-notes box once the panel is loaded, so the user can start typing
		/// at once.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			this.radTextBoxRunNotes.Focus();
		}

		public string OverallResults
		{
			get { return radLabelResults.Text; }
			set { radLabelResults.Text = value; }
		}

		/// <summary>
		/// Replaces the run-info text, then appends to it. Creation info is appended to whatever
		/// text that panel already holds.
		/// </summary>
		public void SetupMethodNotes(XmlMethod method)
		{
			this.radPanelRunInfo.Text = method.RunNotes;

			// The line break goes in only when there are notes, so the "Last Run" line never
			// starts after an empty line. For example, notes "Rinse first" with an unset run date
			// give "Rinse first", a line break, then "Last Run: Not Run Yet".
			if (!string.IsNullOrEmpty(this.radPanelRunInfo.Text))
				this.radPanelRunInfo.Text += "\r\n";

			// DateTime.MinValue marks a method that has never run.
			if (method.LastRunOn == DateTime.MinValue)
				this.radPanelRunInfo.Text += "Last Run: Not Run Yet";
			else
				this.radPanelRunInfo.Text += "Last Run: " + method.LastRunOn.ToString("MM/dd/yy");

			this.radPanelCreationInfo.Text += "Created: " + method.CreatedOn.ToString("MM/dd/yy");

			// " by" and the name are added only when CreatedBy is non-empty.
			if (method.CreatedBy.Length > 0)
				this.radPanelCreationInfo.Text += "  by " + method.CreatedBy;

			// The edit date goes on the run-info line, not the creation line, and only when it is
			// later than DateTime.MinValue.
			if (method.LastEditedOn.CompareTo(DateTime.MinValue) > 0)
				this.radPanelRunInfo.Text += "  | Last Edited: " + method.LastEditedOn.ToString("MM/dd/yy");

			// The editor's name is checked apart from the edit date, so it can appear even when no
			// edit date was shown.
			if (method.LastEditedBy.Length > 0)
				this.radPanelRunInfo.Text += "  by " + method.LastEditedBy;
		}

		/// <summary>
		/// Pass-through to the label; callers supply already-formatted text.
		/// </summary>
		public string MethodStartTime
		{
			get { return radLabelMethodStartTime.Text; }
			set { radLabelMethodStartTime.Text = value; }
		}

		public string MethodEndTime
		{
			get { return radLabelMethodEndTime.Text; }
			set { radLabelMethodEndTime.Text = value; }
		}

		public string TotalOperationTime
		{
			get { return radLabelTotalOperationTime.Text; }
			set { radLabelTotalOperationTime.Text = value; }
		}

		public string MethodCreationNotes
		{
			get { return this.radTextBoxCreationNotes.Text; }
			set { this.radTextBoxCreationNotes.Text = value; }
		}

		/// <summary>
		/// Reads and writes textBoxRunNotes, not the radTextBoxRunNotes box that gets focus on
		/// load.
		/// </summary>
		public string MethodRunNotes
		{
			get { return this.textBoxRunNotes.Text; }
			set { this.textBoxRunNotes.Text = value; }
		}

		#endregion
	}
}
