namespace TalvoTor
{
    partial class MethodSaveAsControl
    {
		private void InitializeComponent()
		{
			this.tableLayoutPanelFolders = new System.Windows.Forms.TableLayoutPanel();
			this.treeViewFolders = new System.Windows.Forms.TreeView();
			this.tableLayoutPanelFiles = new System.Windows.Forms.TableLayoutPanel();
			this.radLabelMethodName = new Telerik.WinControls.UI.RadLabel();
			this.radTextBoxMethodName = new Telerik.WinControls.UI.RadTextBox();
			this.radPanelToolbar = new Telerik.WinControls.UI.RadPanel();
			this.radButtonNewFolder = new Telerik.WinControls.UI.RadButton();
			this.dataGridViewMethodFiles = new System.Windows.Forms.DataGridView();
			this.radSplitContainer1 = new Telerik.WinControls.UI.RadSplitContainer();
			this.splitPanel1 = new Telerik.WinControls.UI.SplitPanel();
			this.splitPanel2 = new Telerik.WinControls.UI.SplitPanel();
			this.radLabelFolders = new Telerik.WinControls.UI.RadLabel();
			this.radLabelFiles = new Telerik.WinControls.UI.RadLabel();
			this.radButtonDelete = new Telerik.WinControls.UI.RadButton();
			this.XmlMethod = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.MethodName = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.LastRunOn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.UnitType = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Locked = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.CreatedBy = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.CreatedOn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Method = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.SuspendLayout();
			// 
			// tableLayoutPanelFolders
			// 
			this.tableLayoutPanelFolders.Name = "tableLayoutPanelFolders";
			this.tableLayoutPanelFolders.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanelFolders.ColumnCount = 1;
			this.tableLayoutPanelFolders.RowCount = 2;
			this.tableLayoutPanelFolders.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			this.tableLayoutPanelFolders.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			// 
			// treeViewFolders
			// 
			this.treeViewFolders.Name = "treeViewFolders";
			this.treeViewFolders.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeViewFolders.HideSelection = false;
			// 
			// tableLayoutPanelFiles
			// 
			this.tableLayoutPanelFiles.Name = "tableLayoutPanelFiles";
			this.tableLayoutPanelFiles.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanelFiles.ColumnCount = 1;
			this.tableLayoutPanelFiles.RowCount = 2;
			this.tableLayoutPanelFiles.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			this.tableLayoutPanelFiles.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			// 
			// radLabelMethodName
			// 
			this.radLabelMethodName.Name = "radLabelMethodName";
			this.radLabelMethodName.Text = "Method Name:";
			this.radLabelMethodName.Size = new System.Drawing.Size(100, 22);
			// 
			// radTextBoxMethodName
			// 
			this.radTextBoxMethodName.Name = "radTextBoxMethodName";
			this.radTextBoxMethodName.Size = new System.Drawing.Size(260, 22);
			// 
			// radPanelToolbar
			// 
			this.radPanelToolbar.Name = "radPanelToolbar";
			this.radPanelToolbar.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.radPanelToolbar.Height = 40;
			// 
			// radButtonNewFolder
			// 
			this.radButtonNewFolder.Name = "radButtonNewFolder";
			this.radButtonNewFolder.Text = "New Folder";
			// 
			// dataGridViewMethodFiles
			// 
			this.dataGridViewMethodFiles.Name = "dataGridViewMethodFiles";
			this.dataGridViewMethodFiles.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dataGridViewMethodFiles.AllowUserToAddRows = false;
			this.dataGridViewMethodFiles.AllowUserToDeleteRows = false;
			this.dataGridViewMethodFiles.ReadOnly = true;
			this.dataGridViewMethodFiles.RowHeadersVisible = false;
			this.dataGridViewMethodFiles.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dataGridViewMethodFiles.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
			// 
			// radSplitContainer1
			// 
			this.radSplitContainer1.Name = "radSplitContainer1";
			this.radSplitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			// 
			// splitPanel1
			// 
			this.splitPanel1.Name = "splitPanel1";
			// 
			// splitPanel2
			// 
			this.splitPanel2.Name = "splitPanel2";
			this.splitPanel2.SizeInfo.AutoSizeScale = new System.Drawing.SizeF(1F, 0F);
			// 
			// radLabelFolders
			// 
			this.radLabelFolders.Name = "radLabelFolders";
			this.radLabelFolders.Text = "Folders";
			// 
			// radLabelFiles
			// 
			this.radLabelFiles.Name = "radLabelFiles";
			this.radLabelFiles.Text = "Methods";
			// 
			// radButtonDelete
			// 
			this.radButtonDelete.Name = "radButtonDelete";
			this.radButtonDelete.Text = "Delete";
			// 
			// XmlMethod
			// 
			this.XmlMethod.Name = "XmlMethod";
			this.XmlMethod.HeaderText = "XmlMethod";
			this.XmlMethod.Visible = false;
			// 
			// MethodName
			// 
			this.MethodName.Name = "MethodName";
			this.MethodName.HeaderText = "Name";
			// 
			// LastRunOn
			// 
			this.LastRunOn.Name = "LastRunOn";
			this.LastRunOn.HeaderText = "Last Run On";
			// 
			// UnitType
			// 
			this.UnitType.Name = "UnitType";
			this.UnitType.HeaderText = "Unit Type";
			// 
			// Locked
			// 
			this.Locked.Name = "Locked";
			this.Locked.HeaderText = "Locked";
			// 
			// CreatedBy
			// 
			this.CreatedBy.Name = "CreatedBy";
			this.CreatedBy.HeaderText = "Created By";
			// 
			// CreatedOn
			// 
			this.CreatedOn.Name = "CreatedOn";
			this.CreatedOn.HeaderText = "Created On";
			// 
			// Method
			// 
			this.Method.Name = "Method";
			this.Method.HeaderText = "Method";
			this.Method.Visible = false;
			this.Controls.Add(this.radSplitContainer1);
			this.Controls.Add(this.radPanelToolbar);
			this.splitPanel1.Size = new System.Drawing.Size(420, 200);
			this.splitPanel1.Location = new System.Drawing.Point(6, 6);
			this.radSplitContainer1.Controls.Add(this.splitPanel1);
			this.splitPanel2.Size = new System.Drawing.Size(420, 200);
			this.splitPanel2.Location = new System.Drawing.Point(432, 6);
			this.radSplitContainer1.Controls.Add(this.splitPanel2);
			this.splitPanel1.Controls.Add(this.tableLayoutPanelFolders);
			this.splitPanel2.Controls.Add(this.tableLayoutPanelFiles);
			this.tableLayoutPanelFolders.Controls.Add(this.radLabelFolders);
			this.tableLayoutPanelFolders.Controls.Add(this.treeViewFolders);
			this.tableLayoutPanelFiles.Controls.Add(this.radLabelFiles);
			this.tableLayoutPanelFiles.Controls.Add(this.dataGridViewMethodFiles);
			this.radLabelMethodName.Location = new System.Drawing.Point(6, 6);
			this.radPanelToolbar.Controls.Add(this.radLabelMethodName);
			this.radTextBoxMethodName.Location = new System.Drawing.Point(112, 6);
			this.radPanelToolbar.Controls.Add(this.radTextBoxMethodName);
			this.radButtonNewFolder.Size = new System.Drawing.Size(100, 28);
			this.radButtonNewFolder.Location = new System.Drawing.Point(378, 6);
			this.radPanelToolbar.Controls.Add(this.radButtonNewFolder);
			this.radButtonDelete.Size = new System.Drawing.Size(100, 28);
			this.radButtonDelete.Location = new System.Drawing.Point(484, 6);
			this.radPanelToolbar.Controls.Add(this.radButtonDelete);
			this.dataGridViewMethodFiles.Columns.Add(this.MethodName);
			this.dataGridViewMethodFiles.Columns.Add(this.LastRunOn);
			this.dataGridViewMethodFiles.Columns.Add(this.UnitType);
			this.dataGridViewMethodFiles.Columns.Add(this.Locked);
			this.dataGridViewMethodFiles.Columns.Add(this.CreatedBy);
			this.dataGridViewMethodFiles.Columns.Add(this.CreatedOn);
			this.dataGridViewMethodFiles.Columns.Add(this.Method);
			this.dataGridViewMethodFiles.Columns.Add(this.XmlMethod);
			this.treeViewFolders.AfterSelect += this.treeViewFolders_AfterSelect;
			this.dataGridViewMethodFiles.SelectionChanged += this.dataGridViewMethodFiles_SelectionChanged;
			this.radTextBoxMethodName.TextChanged += this.radTextBoxMethodName_TextChanged;
			this.radButtonNewFolder.Click += this.radButtonNewFolder_Click;
			this.radButtonDelete.Click += this.radButtonDelete_Click;
			this.dataGridViewMethodFiles.KeyDown += this.dataGridViewMethodFiles_KeyDown;
			this.treeViewFolders.KeyDown += this.treeViewFolders_KeyDown;
			this.treeViewFolders.NodeMouseClick += this.treeViewFolders_NodeMouseClick;
			this.Load += this.MethodSaveAsControl_Load;
			this.dataGridViewMethodFiles.MouseDown += this.dataGridViewMethodFiles_MouseDown;
			this.dataGridViewMethodFiles.MouseUp += this.dataGridViewMethodFiles_MouseUp;
			this.Size = new System.Drawing.Size(740, 420);
			this.Name = "MethodSaveAsControl";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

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
