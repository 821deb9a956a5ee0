/*
 * Modal dialog that shows a run's results in a hosted panel until the user closes it. The caller
 * reaches the panel through ResultsPanel to fill it. Both the Close button and any other way of
 * closing hide the form and pump pending messages first, so the screen behind repaints before the
 * dialog returns.
 */
using System;
using System.Windows.Forms;

using Telerik.WinControls.UI;

namespace TalvoTor
{
    public partial class RunResultsForm : Form
    {
        private RunResultsPanel runResultsPanel1;
        private CenteredLayoutPanel centeredLayoutPanel1;
        private RadButton radButtonClose;
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        public RunResultsForm()
        {
         InitializeComponent();
        }
        /// <summary>
        /// Returns the panel created by InitializeComponent; the form puts no data into it itself.
        /// </summary>
        public RunResultsPanel ResultsPanel
        {
            get {return runResultsPanel1;}
        }

        protected override void OnLoad(EventArgs e)
        {
         base.OnLoad(e);
        }

        private void radButtonClose_Click(object sender, EventArgs e)
        {
            // Must do this, because when OK returns everything seems to freeze up
            // until the dialog box is closed
            this.Visible = false;
            Application.DoEvents();
            // Setting DialogResult on a modal form closes it, which also raises FormClosing and
            // repeats the hide and message pump there.
            DialogResult = DialogResult.OK;
        }

        private void RunResultsForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Must do this, because when OK returns everything seems to freeze up
            // until the dialog box is closed
            this.Visible = false;
            Application.DoEvents();
        }
    }
}
