/*
 * Shows a sample-processing step's plate name and processing pattern in two text boxes. The
 * constructor keeps the step, and the Load event copies its values into the boxes once, when the
 * panel first loads.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace TalvoTor
{
    public class SampleProcessingPanel : System.Windows.Forms.UserControl
    {        
        private System.Windows.Forms.TextBox plateNameTextBox;
        private System.Windows.Forms.TextBox processingModeTextBox;
        /// <summary>
        /// Step the values are read from; only the constructor taking a step sets it, and the Load
        /// handler needs it.
        /// </summary>
        SampleProcessingStep _parent;


        /// <summary>
        /// Disposes the components container only on an explicit Dispose, not from a finalizer,
        /// then lets the base dispose the child text boxes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.plateNameTextBox = new System.Windows.Forms.TextBox();
            this.processingModeTextBox = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // plateNameTextBox
            // 
            this.plateNameTextBox.Location = new System.Drawing.Point(194, 3);
            this.plateNameTextBox.Name = "plateNameTextBox";
            this.plateNameTextBox.Size = new System.Drawing.Size(100, 20);
            this.plateNameTextBox.TabIndex = 0;
            // 
            // processingModeTextBox
            // 
            this.processingModeTextBox.Location = new System.Drawing.Point(300, 3);
            this.processingModeTextBox.Name = "processingModeTextBox";
            this.processingModeTextBox.Size = new System.Drawing.Size(100, 20);
            this.processingModeTextBox.TabIndex = 1;
            // 
            // SampleProcessingPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.processingModeTextBox);
            this.Controls.Add(this.plateNameTextBox);
            this.Name = "SampleProcessingPanel";
            this.Size = new System.Drawing.Size(552, 30);
            this.Load += new System.EventHandler(this.SampleProcessingPanel_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        private System.ComponentModel.IContainer components = null;


        public SampleProcessingPanel()
        {
            InitializeComponent();
        }

        public SampleProcessingPanel(SampleProcessingStep parent)
        {
            InitializeComponent();
            _parent = parent;
            
        }

        /// <summary>
        /// Runs once when the control first loads, so the boxes hold the step's values from that
        /// moment.
        /// </summary>
        private void SampleProcessingPanel_Load(object sender, EventArgs e)
        {
            plateNameTextBox.Text = _parent.PlateName;
            processingModeTextBox.Text = _parent.ProcessingPattern.ToString();
        }


    }

}
