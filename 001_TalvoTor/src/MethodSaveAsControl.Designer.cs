namespace TalvoTor
{
    partial class MethodSaveAsControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelFolders;
        private System.Windows.Forms.TreeView treeViewFolders;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelFiles;
        private Telerik.WinControls.UI.RadLabel radLabelMethodName;
        private Telerik.WinControls.UI.RadTextBox radTextBoxMethodName;
        private Telerik.WinControls.UI.RadPanel radPanelToolbar;
        private Telerik.WinControls.UI.RadButton radButtonNewFolder;
        private System.Windows.Forms.DataGridView dataGridViewMethodFiles;
        private Telerik.WinControls.UI.RadSplitContainer radSplitContainer1;
        private Telerik.WinControls.UI.SplitPanel splitPanel1;
        private Telerik.WinControls.UI.SplitPanel splitPanel2;
        private Telerik.WinControls.UI.RadLabel radLabelFolders;
        private Telerik.WinControls.UI.RadLabel radLabelFiles;
        private Telerik.WinControls.UI.RadButton radButtonDelete;
        private System.Windows.Forms.DataGridViewTextBoxColumn XmlMethod;
        private System.Windows.Forms.DataGridViewTextBoxColumn MethodName;
        private System.Windows.Forms.DataGridViewTextBoxColumn LastRunOn;
        private System.Windows.Forms.DataGridViewTextBoxColumn UnitType;
        private System.Windows.Forms.DataGridViewTextBoxColumn Locked;
        private System.Windows.Forms.DataGridViewTextBoxColumn CreatedBy;
        private System.Windows.Forms.DataGridViewTextBoxColumn CreatedOn;
        private System.Windows.Forms.DataGridViewTextBoxColumn Method;
    }
}
