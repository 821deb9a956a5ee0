namespace TalvoTor
{
    partial class PlateControl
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PlateControl));
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuItemAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.menuItemSelect = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemClear = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.menuItemSelectTraversalPattern = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemApplyTraversalPattern = new System.Windows.Forms.ToolStripMenuItem();
            this.tableMain = new System.Windows.Forms.TableLayoutPanel();
            this.panelLegend = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.pictureBoxUntreated = new System.Windows.Forms.PictureBox();
            this.labelCompleted = new System.Windows.Forms.Label();
            this.pictureBoxPaused = new System.Windows.Forms.PictureBox();
            this.labelActive = new System.Windows.Forms.Label();
            this.pictureBoxCompleted = new System.Windows.Forms.PictureBox();
            this.labelPaused = new System.Windows.Forms.Label();
            this.labelUntreated = new System.Windows.Forms.Label();
            this.pictureBoxActive = new System.Windows.Forms.PictureBox();
            this.panelName = new System.Windows.Forms.Panel();
            this.labelPlate = new System.Windows.Forms.Label();
            this.comboBoxPlates = new System.Windows.Forms.ComboBox();
            this.textBoxPlate = new System.Windows.Forms.TextBox();
            this.panelButtons = new System.Windows.Forms.Panel();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.buttonAdd = new System.Windows.Forms.ToolStripButton();
            this.buttonDelete = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.buttonSelect = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.buttonSequence = new System.Windows.Forms.ToolStripButton();
            this.dropDownSelectTraversalPattern = new System.Windows.Forms.ToolStripDropDownButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.buttonShowAll = new System.Windows.Forms.ToolStripButton();
            this.textBoxSamples = new System.Windows.Forms.ToolStripTextBox();
            this.labelSamples = new System.Windows.Forms.ToolStripLabel();
            this.panelPlate = new SelectionPanel();
            this.contextMenuStrip1.SuspendLayout();
            this.tableMain.SuspendLayout();
            this.panelLegend.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxUntreated)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxPaused)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxCompleted)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxActive)).BeginInit();
            this.panelName.SuspendLayout();
            this.panelButtons.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // imageList1
            // 
            this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemAdd,
            this.menuItemDelete,
            this.toolStripSeparator4,
            this.menuItemSelect,
            this.menuItemClear,
            this.toolStripSeparator1,
            this.menuItemSelectTraversalPattern,
            this.menuItemApplyTraversalPattern});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(351, 160);
            // 
            // menuItemAdd
            // 
            this.menuItemAdd.AutoSize = false;
            this.menuItemAdd.Image = global::TalvoTor.Properties.Resources.edit_add_36;
            this.menuItemAdd.Name = "menuItemAdd";
            this.menuItemAdd.Size = new System.Drawing.Size(235, 24);
            this.menuItemAdd.Text = "Add Samples To Selected Steps";
            this.menuItemAdd.Click += new System.EventHandler(this.menuItemAdd_Click);
            // 
            // menuItemDelete
            // 
            this.menuItemDelete.AutoSize = false;
            this.menuItemDelete.Image = global::TalvoTor.Properties.Resources.button_cancel_48;
            this.menuItemDelete.Name = "menuItemDelete";
            this.menuItemDelete.Size = new System.Drawing.Size(235, 24);
            this.menuItemDelete.Text = "Delete Samples From Selected Steps";
            this.menuItemDelete.Click += new System.EventHandler(this.menuItemDelete_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(347, 6);
            // 
            // menuItemSelect
            // 
            this.menuItemSelect.AutoSize = false;
            this.menuItemSelect.Image = global::TalvoTor.Properties.Resources.ball_orange_select;
            this.menuItemSelect.Name = "menuItemSelect";
            this.menuItemSelect.Size = new System.Drawing.Size(235, 24);
            this.menuItemSelect.Text = "Select Existing Samples";
            this.menuItemSelect.Click += new System.EventHandler(this.menuItemSelect_Click);
            // 
            // menuItemClear
            // 
            this.menuItemClear.AutoSize = false;
            this.menuItemClear.Image = global::TalvoTor.Properties.Resources.ball_gray_empty;
            this.menuItemClear.Name = "menuItemClear";
            this.menuItemClear.Size = new System.Drawing.Size(235, 24);
            this.menuItemClear.Text = "Clear Current Selection";
            this.menuItemClear.Click += new System.EventHandler(this.menuItemClear_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(347, 6);
            // 
            // menuItemSelectTraversalPattern
            // 
            this.menuItemSelectTraversalPattern.AutoSize = false;
            this.menuItemSelectTraversalPattern.Image = global::TalvoTor.Properties.Resources.icon_sequence_S_TBRL1;
            this.menuItemSelectTraversalPattern.Name = "menuItemSelectTraversalPattern";
            this.menuItemSelectTraversalPattern.Size = new System.Drawing.Size(235, 24);
            this.menuItemSelectTraversalPattern.Text = "Select Traversal Sequence";
            this.menuItemSelectTraversalPattern.Click += new System.EventHandler(this.menuItemSelectTraversalPattern_Click);
            // 
            // menuItemApplyTraversalPattern
            // 
            this.menuItemApplyTraversalPattern.AutoSize = false;
            this.menuItemApplyTraversalPattern.Image = global::TalvoTor.Properties.Resources.ball_sequence;
            this.menuItemApplyTraversalPattern.Name = "menuItemApplyTraversalPattern";
            this.menuItemApplyTraversalPattern.Size = new System.Drawing.Size(235, 24);
            this.menuItemApplyTraversalPattern.Text = "Apply Traversal Sequence To Selected Samples";
            this.menuItemApplyTraversalPattern.Click += new System.EventHandler(this.menuItemSequence_Click);
            // 
            // tableMain
            // 
            this.tableMain.ColumnCount = 1;
            this.tableMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableMain.Controls.Add(this.panelLegend, 0, 3);
            this.tableMain.Controls.Add(this.panelName, 0, 0);
            this.tableMain.Controls.Add(this.panelButtons, 0, 1);
            this.tableMain.Controls.Add(this.panelPlate, 0, 2);
            this.tableMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableMain.Location = new System.Drawing.Point(0, 0);
            this.tableMain.Margin = new System.Windows.Forms.Padding(0);
            this.tableMain.MinimumSize = new System.Drawing.Size(300, 0);
            this.tableMain.Name = "tableMain";
            this.tableMain.Padding = new System.Windows.Forms.Padding(2);
            this.tableMain.RowCount = 4;
            this.tableMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 60F));
            this.tableMain.Size = new System.Drawing.Size(322, 500);
            this.tableMain.TabIndex = 1;
            // 
            // panelLegend
            // 
            this.panelLegend.Controls.Add(this.label2);
            this.panelLegend.Controls.Add(this.pictureBox2);
            this.panelLegend.Controls.Add(this.pictureBox1);
            this.panelLegend.Controls.Add(this.label1);
            this.panelLegend.Controls.Add(this.pictureBoxUntreated);
            this.panelLegend.Controls.Add(this.labelCompleted);
            this.panelLegend.Controls.Add(this.pictureBoxPaused);
            this.panelLegend.Controls.Add(this.labelActive);
            this.panelLegend.Controls.Add(this.pictureBoxCompleted);
            this.panelLegend.Controls.Add(this.labelPaused);
            this.panelLegend.Controls.Add(this.labelUntreated);
            this.panelLegend.Controls.Add(this.pictureBoxActive);
            this.panelLegend.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelLegend.Location = new System.Drawing.Point(2, 438);
            this.panelLegend.Margin = new System.Windows.Forms.Padding(0);
            this.panelLegend.Name = "panelLegend";
            this.panelLegend.Size = new System.Drawing.Size(318, 60);
            this.panelLegend.TabIndex = 3;
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(217, 35);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(53, 16);
            this.label2.TabIndex = 36;
            this.label2.Text = "Aborted";
            // 
            // pictureBox2
            // 
            this.pictureBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pictureBox2.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox2.BackgroundImage = global::TalvoTor.Properties.Resources.error_icon;
            this.pictureBox2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.pictureBox2.Location = new System.Drawing.Point(196, 33);
            this.pictureBox2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(20, 20);
            this.pictureBox2.TabIndex = 35;
            this.pictureBox2.TabStop = false;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pictureBox1.BackgroundImage")));
            this.pictureBox1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.pictureBox1.Location = new System.Drawing.Point(12, 33);
            this.pictureBox1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(20, 20);
            this.pictureBox1.TabIndex = 33;
            this.pictureBox1.TabStop = false;
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(34, 35);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 16);
            this.label1.TabIndex = 34;
            this.label1.Text = "Treated";
            // 
            // pictureBoxUntreated
            // 
            this.pictureBoxUntreated.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pictureBoxUntreated.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxUntreated.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pictureBoxUntreated.BackgroundImage")));
            this.pictureBoxUntreated.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.pictureBoxUntreated.Location = new System.Drawing.Point(12, 6);
            this.pictureBoxUntreated.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pictureBoxUntreated.Name = "pictureBoxUntreated";
            this.pictureBoxUntreated.Size = new System.Drawing.Size(20, 20);
            this.pictureBoxUntreated.TabIndex = 26;
            this.pictureBoxUntreated.TabStop = false;
            // 
            // labelCompleted
            // 
            this.labelCompleted.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelCompleted.AutoSize = true;
            this.labelCompleted.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelCompleted.Location = new System.Drawing.Point(217, 10);
            this.labelCompleted.Name = "labelCompleted";
            this.labelCompleted.Size = new System.Drawing.Size(69, 16);
            this.labelCompleted.TabIndex = 32;
            this.labelCompleted.Text = "Completed";
            // 
            // pictureBoxPaused
            // 
            this.pictureBoxPaused.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pictureBoxPaused.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxPaused.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pictureBoxPaused.BackgroundImage")));
            this.pictureBoxPaused.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.pictureBoxPaused.Location = new System.Drawing.Point(111, 33);
            this.pictureBoxPaused.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pictureBoxPaused.Name = "pictureBoxPaused";
            this.pictureBoxPaused.Size = new System.Drawing.Size(20, 20);
            this.pictureBoxPaused.TabIndex = 25;
            this.pictureBoxPaused.TabStop = false;
            // 
            // labelActive
            // 
            this.labelActive.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelActive.AutoSize = true;
            this.labelActive.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelActive.Location = new System.Drawing.Point(134, 9);
            this.labelActive.Name = "labelActive";
            this.labelActive.Size = new System.Drawing.Size(42, 16);
            this.labelActive.TabIndex = 31;
            this.labelActive.Text = "Active";
            // 
            // pictureBoxCompleted
            // 
            this.pictureBoxCompleted.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pictureBoxCompleted.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxCompleted.BackgroundImage = global::TalvoTor.Properties.Resources.bolt_blue_checked;
            this.pictureBoxCompleted.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.pictureBoxCompleted.Location = new System.Drawing.Point(196, 8);
            this.pictureBoxCompleted.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pictureBoxCompleted.Name = "pictureBoxCompleted";
            this.pictureBoxCompleted.Size = new System.Drawing.Size(20, 20);
            this.pictureBoxCompleted.TabIndex = 28;
            this.pictureBoxCompleted.TabStop = false;
            // 
            // labelPaused
            // 
            this.labelPaused.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelPaused.AutoSize = true;
            this.labelPaused.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelPaused.Location = new System.Drawing.Point(132, 34);
            this.labelPaused.Name = "labelPaused";
            this.labelPaused.Size = new System.Drawing.Size(49, 16);
            this.labelPaused.TabIndex = 29;
            this.labelPaused.Text = "Paused";
            // 
            // labelUntreated
            // 
            this.labelUntreated.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelUntreated.AutoSize = true;
            this.labelUntreated.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelUntreated.Location = new System.Drawing.Point(34, 9);
            this.labelUntreated.Name = "labelUntreated";
            this.labelUntreated.Size = new System.Drawing.Size(64, 16);
            this.labelUntreated.TabIndex = 30;
            this.labelUntreated.Text = "Untreated";
            // 
            // pictureBoxActive
            // 
            this.pictureBoxActive.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pictureBoxActive.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxActive.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pictureBoxActive.BackgroundImage")));
            this.pictureBoxActive.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.pictureBoxActive.Location = new System.Drawing.Point(111, 7);
            this.pictureBoxActive.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pictureBoxActive.Name = "pictureBoxActive";
            this.pictureBoxActive.Size = new System.Drawing.Size(20, 20);
            this.pictureBoxActive.TabIndex = 27;
            this.pictureBoxActive.TabStop = false;
            // 
            // panelName
            // 
            this.panelName.Controls.Add(this.labelPlate);
            this.panelName.Controls.Add(this.comboBoxPlates);
            this.panelName.Controls.Add(this.textBoxPlate);
            this.panelName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelName.Location = new System.Drawing.Point(2, 2);
            this.panelName.Margin = new System.Windows.Forms.Padding(0);
            this.panelName.Name = "panelName";
            this.panelName.Size = new System.Drawing.Size(318, 25);
            this.panelName.TabIndex = 2;
            // 
            // labelPlate
            // 
            this.labelPlate.Location = new System.Drawing.Point(3, 5);
            this.labelPlate.Name = "labelPlate";
            this.labelPlate.Size = new System.Drawing.Size(36, 16);
            this.labelPlate.TabIndex = 34;
            this.labelPlate.Text = "Plate";
            // 
            // comboBoxPlates
            // 
            this.comboBoxPlates.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxPlates.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxPlates.FormattingEnabled = true;
            this.comboBoxPlates.Items.AddRange(new object[] {
            "Click here to select a plate"});
            this.comboBoxPlates.Location = new System.Drawing.Point(40, 0);
            this.comboBoxPlates.Margin = new System.Windows.Forms.Padding(0);
            this.comboBoxPlates.Name = "comboBoxPlates";
            this.comboBoxPlates.Size = new System.Drawing.Size(278, 24);
            this.comboBoxPlates.TabIndex = 33;
            this.comboBoxPlates.SelectedIndexChanged += new System.EventHandler(this.comboBoxPlates_SelectedIndexChanged);
            // 
            // textBoxPlate
            // 
            this.textBoxPlate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxPlate.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.textBoxPlate.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBoxPlate.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxPlate.Location = new System.Drawing.Point(40, 0);
            this.textBoxPlate.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.textBoxPlate.Name = "textBoxPlate";
            this.textBoxPlate.ReadOnly = true;
            this.textBoxPlate.Size = new System.Drawing.Size(277, 23);
            this.textBoxPlate.TabIndex = 24;
            this.textBoxPlate.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // panelButtons
            // 
            this.panelButtons.Controls.Add(this.toolStrip1);
            this.panelButtons.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelButtons.Location = new System.Drawing.Point(2, 27);
            this.panelButtons.Margin = new System.Windows.Forms.Padding(0);
            this.panelButtons.Name = "panelButtons";
            this.panelButtons.Size = new System.Drawing.Size(318, 40);
            this.panelButtons.TabIndex = 4;
            // 
            // toolStrip1
            // 
            this.toolStrip1.AutoSize = false;
            this.toolStrip1.BackColor = System.Drawing.Color.Transparent;
            this.toolStrip1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolStrip1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(36, 36);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.buttonAdd,
            this.buttonDelete,
            this.toolStripSeparator2,
            this.buttonSelect,
            this.toolStripSeparator5,
            this.buttonSequence,
            this.dropDownSelectTraversalPattern,
            this.toolStripSeparator3,
            this.buttonShowAll,
            this.textBoxSamples,
            this.labelSamples});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.toolStrip1.Size = new System.Drawing.Size(318, 40);
            this.toolStrip1.TabIndex = 0;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // buttonAdd
            // 
            this.buttonAdd.AutoSize = false;
            this.buttonAdd.BackgroundImage = global::TalvoTor.Properties.Resources.edit_add_36;
            this.buttonAdd.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonAdd.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.buttonAdd.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.Size = new System.Drawing.Size(36, 36);
            this.buttonAdd.TextImageRelation = System.Windows.Forms.TextImageRelation.Overlay;
            this.buttonAdd.ToolTipText = "Add Samples to Selected Steps";
            this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
            // 
            // buttonDelete
            // 
            this.buttonDelete.AutoSize = false;
            this.buttonDelete.BackgroundImage = global::TalvoTor.Properties.Resources.button_cancel_48;
            this.buttonDelete.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonDelete.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.buttonDelete.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.buttonDelete.Name = "buttonDelete";
            this.buttonDelete.Size = new System.Drawing.Size(36, 36);
            this.buttonDelete.TextImageRelation = System.Windows.Forms.TextImageRelation.Overlay;
            this.buttonDelete.ToolTipText = "Delete Samples from Selected Steps";
            this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 40);
            // 
            // buttonSelect
            // 
            this.buttonSelect.AutoSize = false;
            this.buttonSelect.BackgroundImage = global::TalvoTor.Properties.Resources.ball_orange_select;
            this.buttonSelect.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonSelect.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.buttonSelect.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.buttonSelect.Name = "buttonSelect";
            this.buttonSelect.Size = new System.Drawing.Size(36, 36);
            this.buttonSelect.TextImageRelation = System.Windows.Forms.TextImageRelation.Overlay;
            this.buttonSelect.ToolTipText = "Select or Deselect Samples";
            this.buttonSelect.Click += new System.EventHandler(this.buttonSelect_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(6, 40);
            // 
            // buttonSequence
            // 
            this.buttonSequence.AutoSize = false;
            this.buttonSequence.BackgroundImage = global::TalvoTor.Properties.Resources.icon_sequence_S_RLTB1;
            this.buttonSequence.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonSequence.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.buttonSequence.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.buttonSequence.Name = "buttonSequence";
            this.buttonSequence.Size = new System.Drawing.Size(36, 36);
            this.buttonSequence.Text = "Apply Motion Traversal Pattern";
            this.buttonSequence.TextImageRelation = System.Windows.Forms.TextImageRelation.Overlay;
            this.buttonSequence.ToolTipText = "Apply Motion Traversal Pattern";
            this.buttonSequence.Click += new System.EventHandler(this.buttonSequence_Click);
            // 
            // dropDownSelectTraversalPattern
            // 
            this.dropDownSelectTraversalPattern.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.None;
            this.dropDownSelectTraversalPattern.Image = ((System.Drawing.Image)(resources.GetObject("dropDownSelectTraversalPattern.Image")));
            this.dropDownSelectTraversalPattern.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.dropDownSelectTraversalPattern.Name = "dropDownSelectTraversalPattern";
            this.dropDownSelectTraversalPattern.Size = new System.Drawing.Size(13, 37);
            this.dropDownSelectTraversalPattern.Text = "Select Motion Traversal Pattern";
            this.dropDownSelectTraversalPattern.Click += new System.EventHandler(this.dropDownSelectTraversalPattern_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 40);
            // 
            // buttonShowAll
            // 
            this.buttonShowAll.AutoSize = false;
            this.buttonShowAll.BackgroundImage = global::TalvoTor.Properties.Resources.ball_show_all;
            this.buttonShowAll.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonShowAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.buttonShowAll.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.buttonShowAll.Name = "buttonShowAll";
            this.buttonShowAll.Size = new System.Drawing.Size(36, 36);
            this.buttonShowAll.Text = "on1";
            this.buttonShowAll.TextImageRelation = System.Windows.Forms.TextImageRelation.Overlay;
            this.buttonShowAll.ToolTipText = "Show Samples For All Steps";
            this.buttonShowAll.Click += new System.EventHandler(this.buttonShowAll_Click);
            // 
            // textBoxSamples
            // 
            this.textBoxSamples.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.textBoxSamples.AutoSize = false;
            this.textBoxSamples.BackColor = System.Drawing.Color.White;
            this.textBoxSamples.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBoxSamples.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxSamples.Name = "textBoxSamples";
            this.textBoxSamples.ReadOnly = true;
            this.textBoxSamples.Size = new System.Drawing.Size(40, 23);
            this.textBoxSamples.Text = "384";
            this.textBoxSamples.TextBoxTextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // labelSamples
            // 
            this.labelSamples.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.labelSamples.AutoSize = false;
            this.labelSamples.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.labelSamples.Name = "labelSamples";
            this.labelSamples.Size = new System.Drawing.Size(60, 37);
            this.labelSamples.Text = "Total\nSamples";
            this.labelSamples.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // panelPlate
            // 
            this.panelPlate.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelPlate.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelPlate.Location = new System.Drawing.Point(2, 67);
            this.panelPlate.Margin = new System.Windows.Forms.Padding(0);
            this.panelPlate.Name = "panelPlate";
            this.panelPlate.Size = new System.Drawing.Size(318, 371);
            this.panelPlate.TabIndex = 5;
            this.panelPlate.Paint += new System.Windows.Forms.PaintEventHandler(this.panelPlate_Paint);
            this.panelPlate.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panelPlate_MouseMove);
            this.panelPlate.MouseClick += new System.Windows.Forms.MouseEventHandler(this.panelPlate_MouseClick);
            this.panelPlate.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panelPlate_MouseDown);
            this.panelPlate.MouseUp += new System.Windows.Forms.MouseEventHandler(this.panelPlate_MouseUp);
            // 
            // PlateControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.tableMain);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MinimumSize = new System.Drawing.Size(322, 400);
            this.Name = "PlateControl";
            this.Size = new System.Drawing.Size(322, 500);
            this.Load += new System.EventHandler(this.PlateControl_Load);
            this.Resize += new System.EventHandler(this.PlateControl_Resize);
            this.contextMenuStrip1.ResumeLayout(false);
            this.tableMain.ResumeLayout(false);
            this.panelLegend.ResumeLayout(false);
            this.panelLegend.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxUntreated)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxPaused)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxCompleted)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxActive)).EndInit();
            this.panelName.ResumeLayout(false);
            this.panelName.PerformLayout();
            this.panelButtons.ResumeLayout(false);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem menuItemAdd;
        private System.Windows.Forms.ToolStripMenuItem menuItemDelete;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem menuItemSelect;
        private System.Windows.Forms.ToolStripMenuItem menuItemClear;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem menuItemApplyTraversalPattern;
        private System.Windows.Forms.ToolStripMenuItem menuItemSelectTraversalPattern;
        private System.Windows.Forms.TableLayoutPanel tableMain;
        private System.Windows.Forms.Panel panelName;
        private System.Windows.Forms.ComboBox comboBoxPlates;
        private System.Windows.Forms.TextBox textBoxPlate;
        private System.Windows.Forms.Panel panelLegend;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.PictureBox pictureBoxUntreated;
        private System.Windows.Forms.Label labelCompleted;
        private System.Windows.Forms.PictureBox pictureBoxPaused;
        private System.Windows.Forms.Label labelActive;
        private System.Windows.Forms.PictureBox pictureBoxCompleted;
        private System.Windows.Forms.Label labelPaused;
        private System.Windows.Forms.Label labelUntreated;
        private System.Windows.Forms.PictureBox pictureBoxActive;
        private System.Windows.Forms.Panel panelButtons;
        private SelectionPanel panelPlate;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton buttonAdd;
        private System.Windows.Forms.ToolStripButton buttonDelete;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton buttonSelect;
        private System.Windows.Forms.ToolStripButton buttonShowAll;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripButton buttonSequence;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripDropDownButton dropDownSelectTraversalPattern;
        private System.Windows.Forms.ToolStripLabel labelSamples;
        private System.Windows.Forms.ToolStripTextBox textBoxSamples;
        private System.Windows.Forms.Label labelPlate;
    }
}
