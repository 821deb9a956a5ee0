using System.Windows.Forms;

namespace Utilities.CustomerControls
{
    partial class CustomWizard
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CustomWizard));
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.tblTitle_ = new System.Windows.Forms.TableLayoutPanel();
            this.lblTitle_ = new System.Windows.Forms.Label();
            this.cmdBack_ = new System.Windows.Forms.Button();
            this.cmdNext_ = new System.Windows.Forms.Button();
            this.wizard_ = new Utilities.CustomerControls.StackedControlContainer();
            this.txtInfo_ = new Utilities.CustomerControls.CustomMultilineLcd();

            this.tblTitle_.SuspendLayout();
            this.SuspendLayout();
            
            resources.ApplyResources(this.tblTitle_, "tblTitle_");
            this.tblTitle_.Controls.Add(this.lblTitle_, 0, 0);
            this.tblTitle_.Name = "tblTitle_";

            resources.ApplyResources(this.lblTitle_, "lblTitle_");
            this.lblTitle_.Name = "lblTitle_";
            
            resources.ApplyResources(this.cmdBack_, "cmdBack_");
            this.cmdBack_.Name = "cmdBack_";
            this.toolTip1.SetToolTip(this.cmdBack_, resources.GetString("cmdBack_.ToolTip"));
            this.cmdBack_.UseVisualStyleBackColor = true;
            this.cmdBack_.Click += new System.EventHandler(this.OnBackClick);
            
            resources.ApplyResources(this.cmdNext_, "cmdNext_");
            this.cmdNext_.Name = "cmdNext_";
            this.toolTip1.SetToolTip(this.cmdNext_, resources.GetString("cmdNext_.ToolTip"));
            this.cmdNext_.UseVisualStyleBackColor = true;
            this.cmdNext_.Click += new System.EventHandler(this.OnForwardClick);
            
            resources.ApplyResources(this.wizard_, "wizard_");
            this.wizard_.Name = "wizard_";
            
            resources.ApplyResources(this.txtInfo_, "txtInfo_");
            this.txtInfo_.Name = "txtInfo_";

            this.Controls.Add(this.tblTitle_);
            this.Controls.Add(this.cmdBack_);
            this.Controls.Add(this.cmdNext_);
            this.Controls.Add(this.wizard_);
            this.Controls.Add(this.txtInfo_);
            this.Name = "CustomWizard";
            resources.ApplyResources(this, "$this");
            this.tblTitle_.ResumeLayout(false);
            this.tblTitle_.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        internal Button cmdBack_;
        internal Button cmdNext_;
        private StackedControlContainer wizard_;
        private CustomMultilineLcd txtInfo_;
        private System.Windows.Forms.ToolTip toolTip1;
        private Label lblTitle_;
        private TableLayoutPanel tblTitle_;
    }
}
