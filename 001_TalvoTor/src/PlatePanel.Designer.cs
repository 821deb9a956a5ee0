namespace TalvoTor
{
	partial class PlatePanel
	{
		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.radSplitContainer2 = new Telerik.WinControls.UI.RadSplitContainer();
			this.splitPanel3 = new Telerik.WinControls.UI.SplitPanel();
			this.gvPlates = new System.Windows.Forms.DataGridView();
			this.PlateName = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.PlateFolder = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Version = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Dimensions = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.DataObject = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.panel1 = new System.Windows.Forms.Panel();
			this.centeredPanel1 = new TalvoTor.CenteredPanel();
			this.buttonDelete = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonSaveAs = new System.Windows.Forms.Button();
			this.buttonSave = new System.Windows.Forms.Button();
			this.buttonEdit = new System.Windows.Forms.Button();
			this.buttonNew = new System.Windows.Forms.Button();
			this.plateDefinitionControl = new TalvoTor.PlateDefinitionControl();
			this.radSplitContainer1 = new Telerik.WinControls.UI.RadSplitContainer();
			this.splitPanel1 = new Telerik.WinControls.UI.SplitPanel();
			this.gvPlateInfo = new System.Windows.Forms.DataGridView();
			this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.splitPanel2 = new Telerik.WinControls.UI.SplitPanel();
			this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
			((System.ComponentModel.ISupportInitialize)(this.radSplitContainer2)).BeginInit();
			this.radSplitContainer2.SuspendLayout();
			this.splitPanel3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.gvPlates)).BeginInit();
			this.panel1.SuspendLayout();
			this.centeredPanel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.radSplitContainer1)).BeginInit();
			this.radSplitContainer1.SuspendLayout();
			this.splitPanel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.gvPlateInfo)).BeginInit();
			this.SuspendLayout();
			// 
			// radSplitContainer2
			// 
			this.radSplitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.radSplitContainer2.Location = new System.Drawing.Point(0, 0);
			this.radSplitContainer2.Name = "radSplitContainer2";
			// 
			// 
			// 
			this.radSplitContainer2.RootElement.MaxSize = new System.Drawing.Size(0, 0);
			this.radSplitContainer2.RootElement.MinSize = new System.Drawing.Size(0, 0);
			this.radSplitContainer2.Size = new System.Drawing.Size(573, 574);
			this.radSplitContainer2.SplitPanels.AddRange(new Telerik.WinControls.UI.SplitPanel[] {
            this.splitPanel3});
			this.radSplitContainer2.TabIndex = 0;
			// 
			// splitPanel3
			// 
			this.splitPanel3.Controls.Add(this.gvPlates);
			this.splitPanel3.Controls.Add(this.plateDefinitionControl);
			this.splitPanel3.Controls.Add(this.panel1);
			this.splitPanel3.Location = new System.Drawing.Point(0, 0);
			this.splitPanel3.Name = "splitPanel3";
			// 
			// 
			// 
			this.splitPanel3.RootElement.MaxSize = new System.Drawing.Size(0, 0);
			this.splitPanel3.RootElement.MinSize = new System.Drawing.Size(0, 0);
			this.splitPanel3.Size = new System.Drawing.Size(573, 574);
			this.splitPanel3.SizeInfo.AutoSizeScale = new System.Drawing.SizeF(0.31005F, -0.154427F);
			this.splitPanel3.SizeInfo.SplitterCorrection = new System.Drawing.Size(195, 0);
			this.splitPanel3.TabIndex = 0;
			this.splitPanel3.TabStop = false;
			this.splitPanel3.Text = "splitPanel3";
			// 
			// gvPlates
			// 
			this.gvPlates.AllowUserToAddRows = false;
			this.gvPlates.AllowUserToResizeColumns = false;
			this.gvPlates.AllowUserToResizeRows = false;
			this.gvPlates.BackgroundColor = System.Drawing.SystemColors.Window;
			this.gvPlates.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.gvPlates.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.PlateName,
            this.PlateFolder,
            this.Version,
            this.Dimensions,
            this.DataObject});
			this.gvPlates.Location = new System.Drawing.Point(0, 0);
			this.gvPlates.Name = "gvPlates";
			this.gvPlates.ReadOnly = true;
			this.gvPlates.RowHeadersVisible = false;
			this.gvPlates.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.gvPlates.Size = new System.Drawing.Size(269, 400);
			this.gvPlates.TabIndex = 1;
			this.gvPlates.SelectionChanged += new System.EventHandler(this.gvPlates_SelectionChanged);
			// 
			// PlateName
			// 
			this.PlateName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
			this.PlateName.HeaderText = "Name";
			this.PlateName.Name = "PlateName";
			this.PlateName.ReadOnly = true;
			this.PlateName.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.PlateName.Width = 58;
			// 
			// PlateFolder
			// 
			this.PlateFolder.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
			this.PlateFolder.HeaderText = "Folder";
			this.PlateFolder.Name = "PlateFolder";
			this.PlateFolder.ReadOnly = true;
			this.PlateFolder.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.PlateFolder.Width = 42;
			// 
			// Version
			// 
			this.Version.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
			this.Version.HeaderText = "Ver.";
			this.Version.Name = "Version";
			this.Version.ReadOnly = true;
			this.Version.Width = 40;
			// 
			// Dimensions
			// 
			this.Dimensions.HeaderText = "Size";
			this.Dimensions.Name = "Dimensions";
			this.Dimensions.ReadOnly = true;
			this.Dimensions.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.Dimensions.Width = 64;
			// 
			// DataObject
			// 
			this.DataObject.HeaderText = "DataObject";
			this.DataObject.MinimumWidth = 10;
			this.DataObject.Name = "DataObject";
			this.DataObject.ReadOnly = true;
			this.DataObject.Visible = false;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.centeredPanel1);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel1.Location = new System.Drawing.Point(0, 400);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(269, 38);
			this.panel1.TabIndex = 0;
			// 
			// centeredPanel1
			// 
			this.centeredPanel1.Controls.Add(this.buttonDelete);
			this.centeredPanel1.Controls.Add(this.buttonCancel);
			this.centeredPanel1.Controls.Add(this.buttonSaveAs);
			this.centeredPanel1.Controls.Add(this.buttonSave);
			this.centeredPanel1.Controls.Add(this.buttonEdit);
			this.centeredPanel1.Controls.Add(this.buttonNew);
			this.centeredPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.centeredPanel1.Location = new System.Drawing.Point(0, 136);
			this.centeredPanel1.Name = "centeredPanel1";
			this.centeredPanel1.Size = new System.Drawing.Size(269, 38);
			this.centeredPanel1.TabIndex = 0;
			// 
			// buttonDelete
			// 
			this.buttonDelete.FlatAppearance.BorderColor = System.Drawing.Color.Gray;
			this.buttonDelete.FlatAppearance.BorderSize = 0;
			this.buttonDelete.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(234)))), ((int)(((byte)(154)))));
			this.buttonDelete.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(234)))), ((int)(((byte)(154)))));
			this.buttonDelete.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(213)))), ((int)(((byte)(137)))));
			this.buttonDelete.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonDelete.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold);
			this.buttonDelete.Location = new System.Drawing.Point(3, 10);
			this.buttonDelete.Name = "buttonDelete";
			this.buttonDelete.Size = new System.Drawing.Size(58, 28);
			this.buttonDelete.TabIndex = 8;
			this.buttonDelete.Text = "Delete";
			this.buttonDelete.UseVisualStyleBackColor = false;
			this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.FlatAppearance.BorderColor = System.Drawing.Color.Gray;
			this.buttonCancel.FlatAppearance.BorderSize = 0;
			this.buttonCancel.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(234)))), ((int)(((byte)(154)))));
			this.buttonCancel.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(234)))), ((int)(((byte)(154)))));
			this.buttonCancel.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(213)))), ((int)(((byte)(137)))));
			this.buttonCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonCancel.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold);
			this.buttonCancel.Location = new System.Drawing.Point(194, 10);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(58, 28);
			this.buttonCancel.TabIndex = 7;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = false;
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// buttonSaveAs
			// 
			this.buttonSaveAs.FlatAppearance.BorderColor = System.Drawing.Color.Gray;
			this.buttonSaveAs.FlatAppearance.BorderSize = 0;
			this.buttonSaveAs.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(234)))), ((int)(((byte)(154)))));
			this.buttonSaveAs.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(234)))), ((int)(((byte)(154)))));
			this.buttonSaveAs.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(213)))), ((int)(((byte)(137)))));
			this.buttonSaveAs.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonSaveAs.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold);
			this.buttonSaveAs.Location = new System.Drawing.Point(132, 10);
			this.buttonSaveAs.Name = "buttonSaveAs";
			this.buttonSaveAs.Size = new System.Drawing.Size(58, 28);
			this.buttonSaveAs.TabIndex = 6;
			this.buttonSaveAs.Text = "SaveAs";
			this.buttonSaveAs.UseVisualStyleBackColor = false;
			// 
			// buttonSave
			// 
			this.buttonSave.FlatAppearance.BorderColor = System.Drawing.Color.Gray;
			this.buttonSave.FlatAppearance.BorderSize = 0;
			this.buttonSave.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(234)))), ((int)(((byte)(154)))));
			this.buttonSave.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(234)))), ((int)(((byte)(154)))));
			this.buttonSave.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(213)))), ((int)(((byte)(137)))));
			this.buttonSave.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonSave.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold);
			this.buttonSave.Location = new System.Drawing.Point(69, 10);
			this.buttonSave.Name = "buttonSave";
			this.buttonSave.Size = new System.Drawing.Size(58, 28);
			this.buttonSave.TabIndex = 5;
			this.buttonSave.Text = "Save";
			this.buttonSave.UseVisualStyleBackColor = false;
			this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
			// 
			// buttonEdit
			// 
			this.buttonEdit.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonEdit.FlatAppearance.BorderColor = System.Drawing.Color.Gray;
			this.buttonEdit.FlatAppearance.BorderSize = 0;
			this.buttonEdit.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(234)))), ((int)(((byte)(154)))));
			this.buttonEdit.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(234)))), ((int)(((byte)(154)))));
			this.buttonEdit.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(213)))), ((int)(((byte)(137)))));
			this.buttonEdit.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonEdit.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold);
			this.buttonEdit.Location = new System.Drawing.Point(68, 10);
			this.buttonEdit.Name = "buttonEdit";
			this.buttonEdit.Size = new System.Drawing.Size(58, 28);
			this.buttonEdit.TabIndex = 4;
			this.buttonEdit.Text = "Edit";
			this.buttonEdit.UseVisualStyleBackColor = false;
			this.buttonEdit.Click += new System.EventHandler(this.buttonEdit_Click);
			// 
			// buttonNew
			// 
			this.buttonNew.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonNew.FlatAppearance.BorderColor = System.Drawing.Color.Gray;
			this.buttonNew.FlatAppearance.BorderSize = 0;
			this.buttonNew.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(234)))), ((int)(((byte)(154)))));
			this.buttonNew.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(234)))), ((int)(((byte)(154)))));
			this.buttonNew.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(213)))), ((int)(((byte)(137)))));
			this.buttonNew.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonNew.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold);
			this.buttonNew.Location = new System.Drawing.Point(9, 10);
			this.buttonNew.Name = "buttonNew";
			this.buttonNew.Size = new System.Drawing.Size(52, 28);
			this.buttonNew.TabIndex = 3;
			this.buttonNew.Text = "New";
			this.buttonNew.UseVisualStyleBackColor = false;
			this.buttonNew.Click += new System.EventHandler(this.buttonNew_Click);
			// 
			// plateDefinitionControl
			// 
			this.plateDefinitionControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.plateDefinitionControl.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold);
			this.plateDefinitionControl.Location = new System.Drawing.Point(0, 0);
			this.plateDefinitionControl.Name = "plateDefinitionControl";
			this.plateDefinitionControl.Size = new System.Drawing.Size(269, 174);
			this.plateDefinitionControl.TabIndex = 0;
			// 
			// radSplitContainer1
			// 
			this.radSplitContainer1.AutoScaleSize = new System.Drawing.Size(0, 0);
			this.radSplitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.radSplitContainer1.Location = new System.Drawing.Point(0, 0);
			this.radSplitContainer1.Name = "radSplitContainer1";
			// 
			// 
			// 
			this.radSplitContainer1.RootElement.MaxSize = new System.Drawing.Size(0, 0);
			this.radSplitContainer1.RootElement.MinSize = new System.Drawing.Size(0, 0);
			this.radSplitContainer1.Size = new System.Drawing.Size(314, 574);
			this.radSplitContainer1.SplitPanels.AddRange(new Telerik.WinControls.UI.SplitPanel[] {
            this.splitPanel1,
            this.splitPanel2});
			this.radSplitContainer1.TabIndex = 1;
			this.radSplitContainer1.TabStop = false;
			// 
			// splitPanel1
			// 
			this.splitPanel1.BorderBoxStyle = Telerik.WinControls.BorderBoxStyle.SingleBorder;
			this.splitPanel1.BorderWidth = 1;
			this.splitPanel1.Controls.Add(this.gvPlateInfo);
			this.splitPanel1.Location = new System.Drawing.Point(0, 0);
			this.splitPanel1.Name = "splitPanel1";
			// 
			// 
			// 
			this.splitPanel1.RootElement.BorderWidth = 1;
			this.splitPanel1.RootElement.MaxSize = new System.Drawing.Size(0, 0);
			this.splitPanel1.RootElement.MinSize = new System.Drawing.Size(0, 0);
			this.splitPanel1.Size = new System.Drawing.Size(314, 574);
			this.splitPanel1.SizeInfo.AutoSizeScale = new System.Drawing.SizeF(0.1925347F, -0.0375539F);
			this.splitPanel1.SizeInfo.SplitterCorrection = new System.Drawing.Size(-35, 0);
			// 
			// gvPlateInfo
			// 
			this.gvPlateInfo.AllowUserToAddRows = false;
			this.gvPlateInfo.AllowUserToResizeColumns = false;
			this.gvPlateInfo.AllowUserToResizeRows = false;
			this.gvPlateInfo.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
			this.gvPlateInfo.BackgroundColor = System.Drawing.SystemColors.Window;
			this.gvPlateInfo.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleVertical;
			this.gvPlateInfo.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
			this.gvPlateInfo.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
			this.gvPlateInfo.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn1,
            this.dataGridViewTextBoxColumn2});
			this.gvPlateInfo.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gvPlateInfo.Location = new System.Drawing.Point(0, 0);
			this.gvPlateInfo.Name = "gvPlateInfo";
			this.gvPlateInfo.ReadOnly = true;
			this.gvPlateInfo.RowHeadersVisible = false;
			this.gvPlateInfo.Size = new System.Drawing.Size(314, 574);
			this.gvPlateInfo.TabIndex = 1;
			// 
			// dataGridViewTextBoxColumn1
			// 
			this.dataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.dataGridViewTextBoxColumn1.FillWeight = 60F;
			this.dataGridViewTextBoxColumn1.HeaderText = "Property";
			this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
			this.dataGridViewTextBoxColumn1.ReadOnly = true;
			this.dataGridViewTextBoxColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.dataGridViewTextBoxColumn1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			// 
			// dataGridViewTextBoxColumn2
			// 
			this.dataGridViewTextBoxColumn2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.dataGridViewTextBoxColumn2.FillWeight = 140F;
			this.dataGridViewTextBoxColumn2.HeaderText = "Value";
			this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
			this.dataGridViewTextBoxColumn2.ReadOnly = true;
			this.dataGridViewTextBoxColumn2.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.dataGridViewTextBoxColumn2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			// 
			// splitPanel2
			// 
			this.splitPanel2.Controls.Add(this.radSplitContainer2);
			this.splitPanel2.Location = new System.Drawing.Point(0, 0);
			this.splitPanel2.Name = "splitPanel2";
			// 
			// 
			// 
			this.splitPanel2.RootElement.MaxSize = new System.Drawing.Size(0, 0);
			this.splitPanel2.RootElement.MinSize = new System.Drawing.Size(0, 0);
			this.splitPanel2.Size = new System.Drawing.Size(0, 574);
			this.splitPanel2.SizeInfo.AutoSizeScale = new System.Drawing.SizeF(-0.2674129F, -0.2257364F);
			this.splitPanel2.SizeInfo.SplitterCorrection = new System.Drawing.Size(-223, 0);
			this.splitPanel2.TabIndex = 1;
			this.splitPanel2.TabStop = false;
			this.splitPanel2.Text = "splitPanel2";
			// 
			// saveFileDialog1
			// 
			this.saveFileDialog1.Filter = "Plate Definition Files (*.plt)|*.plt|Text Files (*.txt)|*.txt|All Files|*.*";
			this.saveFileDialog1.Title = "Save Taldarix Plate Definition";
			// 
			// PlatePanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.radSplitContainer1);
			this.Name = "PlatePanel";
			this.Size = new System.Drawing.Size(573, 574);
			((System.ComponentModel.ISupportInitialize)(this.radSplitContainer2)).EndInit();
			this.radSplitContainer2.ResumeLayout(false);
			this.splitPanel3.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.gvPlates)).EndInit();
			this.panel1.ResumeLayout(false);
			this.centeredPanel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.radSplitContainer1)).EndInit();
			this.radSplitContainer1.ResumeLayout(false);
			this.splitPanel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.gvPlateInfo)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		private Telerik.WinControls.UI.RadSplitContainer radSplitContainer2;
		private Telerik.WinControls.UI.SplitPanel splitPanel3;
		private System.Windows.Forms.DataGridView gvPlates;
		private Telerik.WinControls.UI.RadSplitContainer radSplitContainer1;
		private Telerik.WinControls.UI.SplitPanel splitPanel1;
		private Telerik.WinControls.UI.SplitPanel splitPanel2;
		private System.Windows.Forms.DataGridView gvPlateInfo;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
		private System.Windows.Forms.DataGridViewTextBoxColumn PlateName;
		private System.Windows.Forms.DataGridViewTextBoxColumn PlateFolder;
		private System.Windows.Forms.DataGridViewTextBoxColumn Version;
		private System.Windows.Forms.DataGridViewTextBoxColumn Dimensions;
		private System.Windows.Forms.DataGridViewTextBoxColumn DataObject;
		private System.Windows.Forms.Panel panel1;
		private CenteredPanel centeredPanel1;
		private PlateDefinitionControl plateDefinitionControl;
		private System.Windows.Forms.Button buttonNew;
		private System.Windows.Forms.Button buttonEdit;
		private System.Windows.Forms.Button buttonSave;
		private System.Windows.Forms.Button buttonSaveAs;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.SaveFileDialog saveFileDialog1;
		private System.Windows.Forms.Button buttonDelete;
	}
}
