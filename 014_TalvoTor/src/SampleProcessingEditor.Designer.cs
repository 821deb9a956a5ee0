namespace TalvoTor
{
    partial class SampleProcessingEditor
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            this.label1 = new System.Windows.Forms.Label();
            this.plateSelection = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.processingMode = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.traversalMode = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.gridView = new System.Windows.Forms.GroupBox();
            this.label22 = new System.Windows.Forms.Label();
            this.stopWell = new System.Windows.Forms.TextBox();
            this.stopRow = new System.Windows.Forms.ComboBox();
            this.stopColumn = new System.Windows.Forms.ComboBox();
            this.label23 = new System.Windows.Forms.Label();
            this.label24 = new System.Windows.Forms.Label();
            this.label19 = new System.Windows.Forms.Label();
            this.startWell = new System.Windows.Forms.TextBox();
            this.strtRow = new System.Windows.Forms.ComboBox();
            this.strtColumn = new System.Windows.Forms.ComboBox();
            this.label20 = new System.Windows.Forms.Label();
            this.label21 = new System.Windows.Forms.Label();
            this.zOffsetSelect = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.zDwellTime = new System.Windows.Forms.NumericUpDown();
            this.zDitherOffset = new System.Windows.Forms.NumericUpDown();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.zDitherSpeed = new System.Windows.Forms.NumericUpDown();
            this.label12 = new System.Windows.Forms.Label();
            this.xyDitherSpeed = new System.Windows.Forms.NumericUpDown();
            this.label11 = new System.Windows.Forms.Label();
            this.yDitherOffset = new System.Windows.Forms.NumericUpDown();
            this.label10 = new System.Windows.Forms.Label();
            this.xyDwellTime = new System.Windows.Forms.NumericUpDown();
            this.xDitherOffset = new System.Windows.Forms.NumericUpDown();
            this.label8 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.gridView.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.zDwellTime)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.zDitherOffset)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.zDitherSpeed)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xyDitherSpeed)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.yDitherOffset)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xyDwellTime)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xDitherOffset)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(217, 11);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(238, 24);
            this.label1.TabIndex = 0;
            this.label1.Text = "Sample Processing Step";
            // 
            // plateSelection
            // 
            this.plateSelection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.plateSelection.FormattingEnabled = true;
            this.plateSelection.Location = new System.Drawing.Point(20, 62);
            this.plateSelection.Name = "plateSelection";
            this.plateSelection.Size = new System.Drawing.Size(256, 21);
            this.plateSelection.TabIndex = 1;
            this.plateSelection.SelectedIndexChanged += new System.EventHandler(this.plateSelection_SelectedIndexChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(26, 46);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(78, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Plate Selection";
            // 
            // processingMode
            // 
            this.processingMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.processingMode.FormattingEnabled = true;
            this.processingMode.Location = new System.Drawing.Point(20, 108);
            this.processingMode.Name = "processingMode";
            this.processingMode.Size = new System.Drawing.Size(256, 21);
            this.processingMode.TabIndex = 3;
            this.processingMode.SelectedIndexChanged += new System.EventHandler(this.processingMode_SelectedIndexChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(26, 92);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(89, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "Processing Mode";
            // 
            // traversalMode
            // 
            this.traversalMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.traversalMode.FormattingEnabled = true;
            this.traversalMode.Location = new System.Drawing.Point(34, 45);
            this.traversalMode.Name = "traversalMode";
            this.traversalMode.Size = new System.Drawing.Size(190, 21);
            this.traversalMode.TabIndex = 5;
            this.traversalMode.SelectedIndexChanged += new System.EventHandler(this.traversalMode_SelectedIndexChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(40, 29);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(81, 13);
            this.label4.TabIndex = 6;
            this.label4.Text = "Traversal Mode";
            // 
            // gridView
            // 
            this.gridView.Controls.Add(this.label22);
            this.gridView.Controls.Add(this.label4);
            this.gridView.Controls.Add(this.stopWell);
            this.gridView.Controls.Add(this.traversalMode);
            this.gridView.Controls.Add(this.stopRow);
            this.gridView.Controls.Add(this.stopColumn);
            this.gridView.Controls.Add(this.label23);
            this.gridView.Controls.Add(this.label24);
            this.gridView.Controls.Add(this.label19);
            this.gridView.Controls.Add(this.startWell);
            this.gridView.Controls.Add(this.strtRow);
            this.gridView.Controls.Add(this.strtColumn);
            this.gridView.Controls.Add(this.label20);
            this.gridView.Controls.Add(this.label21);
            this.gridView.Location = new System.Drawing.Point(20, 137);
            this.gridView.Name = "gridView";
            this.gridView.Size = new System.Drawing.Size(256, 178);
            this.gridView.TabIndex = 7;
            this.gridView.TabStop = false;
            this.gridView.Text = "Grid View Settings";
            // 
            // label22
            // 
            this.label22.AutoSize = true;
            this.label22.Location = new System.Drawing.Point(180, 123);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(28, 13);
            this.label22.TabIndex = 44;
            this.label22.Text = "Well";
            // 
            // stopWell
            // 
            this.stopWell.Location = new System.Drawing.Point(162, 139);
            this.stopWell.Name = "stopWell";
            this.stopWell.ReadOnly = true;
            this.stopWell.Size = new System.Drawing.Size(62, 20);
            this.stopWell.TabIndex = 43;
            // 
            // stopRow
            // 
            this.stopRow.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.stopRow.Enabled = false;
            this.stopRow.FormattingEnabled = true;
            this.stopRow.Location = new System.Drawing.Point(34, 138);
            this.stopRow.Name = "stopRow";
            this.stopRow.Size = new System.Drawing.Size(58, 21);
            this.stopRow.TabIndex = 39;
            this.stopRow.SelectedIndexChanged += new System.EventHandler(this.stopRow_SelectedIndexChanged);
            // 
            // stopColumn
            // 
            this.stopColumn.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.stopColumn.Enabled = false;
            this.stopColumn.FormattingEnabled = true;
            this.stopColumn.Location = new System.Drawing.Point(98, 138);
            this.stopColumn.Name = "stopColumn";
            this.stopColumn.Size = new System.Drawing.Size(58, 21);
            this.stopColumn.TabIndex = 40;
            this.stopColumn.SelectedIndexChanged += new System.EventHandler(this.stopColumn_SelectedIndexChanged);
            // 
            // label23
            // 
            this.label23.AutoSize = true;
            this.label23.Location = new System.Drawing.Point(95, 123);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(67, 13);
            this.label23.TabIndex = 42;
            this.label23.Text = "Stop Column";
            // 
            // label24
            // 
            this.label24.AutoSize = true;
            this.label24.Location = new System.Drawing.Point(38, 122);
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size(54, 13);
            this.label24.TabIndex = 41;
            this.label24.Text = "Stop Row";
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(180, 80);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(28, 13);
            this.label19.TabIndex = 38;
            this.label19.Text = "Well";
            // 
            // startWell
            // 
            this.startWell.Location = new System.Drawing.Point(162, 96);
            this.startWell.Name = "startWell";
            this.startWell.ReadOnly = true;
            this.startWell.Size = new System.Drawing.Size(62, 20);
            this.startWell.TabIndex = 37;
            // 
            // strtRow
            // 
            this.strtRow.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.strtRow.Enabled = false;
            this.strtRow.FormattingEnabled = true;
            this.strtRow.Location = new System.Drawing.Point(34, 95);
            this.strtRow.Name = "strtRow";
            this.strtRow.Size = new System.Drawing.Size(58, 21);
            this.strtRow.TabIndex = 33;
            this.strtRow.SelectedIndexChanged += new System.EventHandler(this.strtRow_SelectedIndexChanged);
            // 
            // strtColumn
            // 
            this.strtColumn.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.strtColumn.Enabled = false;
            this.strtColumn.FormattingEnabled = true;
            this.strtColumn.Location = new System.Drawing.Point(98, 95);
            this.strtColumn.Name = "strtColumn";
            this.strtColumn.Size = new System.Drawing.Size(58, 21);
            this.strtColumn.TabIndex = 34;
            this.strtColumn.SelectedIndexChanged += new System.EventHandler(this.strtColumn_SelectedIndexChanged);
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Location = new System.Drawing.Point(95, 80);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(67, 13);
            this.label20.TabIndex = 36;
            this.label20.Text = "Start Column";
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.Location = new System.Drawing.Point(38, 79);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(54, 13);
            this.label21.TabIndex = 35;
            this.label21.Text = "Start Row";
            // 
            // zOffsetSelect
            // 
            this.zOffsetSelect.FormattingEnabled = true;
            this.zOffsetSelect.ImeMode = System.Windows.Forms.ImeMode.Alpha;
            this.zOffsetSelect.Location = new System.Drawing.Point(20, 341);
            this.zOffsetSelect.Name = "zOffsetSelect";
            this.zOffsetSelect.Size = new System.Drawing.Size(121, 21);
            this.zOffsetSelect.TabIndex = 9;
            this.zOffsetSelect.SelectedIndexChanged += new System.EventHandler(this.zOffsetSelect_SelectedIndexChanged);
            this.zOffsetSelect.TextUpdate += new System.EventHandler(this.zOffsetSelect_TextUpdate);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(26, 325);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(67, 13);
            this.label5.TabIndex = 10;
            this.label5.Text = "Z Offset(mm)";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(23, 132);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(70, 13);
            this.label6.TabIndex = 11;
            this.label6.Text = "Z Dither (mm)";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(155, 132);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(69, 13);
            this.label7.TabIndex = 13;
            this.label7.Text = "Z Dwell (sec)";
            // 
            // zDwellTime
            // 
            this.zDwellTime.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.zDwellTime.Location = new System.Drawing.Point(153, 149);
            this.zDwellTime.Maximum = new decimal(new int[] {
            100,
            0,
            0,
            65536});
            this.zDwellTime.Name = "zDwellTime";
            this.zDwellTime.Size = new System.Drawing.Size(120, 20);
            this.zDwellTime.TabIndex = 14;
            this.zDwellTime.ValueChanged += new System.EventHandler(this.zDwellTime_ValueChanged);
            // 
            // zDitherOffset
            // 
            this.zDitherOffset.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.zDitherOffset.Location = new System.Drawing.Point(17, 149);
            this.zDitherOffset.Maximum = new decimal(new int[] {
            100,
            0,
            0,
            65536});
            this.zDitherOffset.Name = "zDitherOffset";
            this.zDitherOffset.Size = new System.Drawing.Size(120, 20);
            this.zDitherOffset.TabIndex = 15;
            this.zDitherOffset.ValueChanged += new System.EventHandler(this.zDitherOffset_ValueChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.zDitherSpeed);
            this.groupBox1.Controls.Add(this.label12);
            this.groupBox1.Controls.Add(this.xyDitherSpeed);
            this.groupBox1.Controls.Add(this.label11);
            this.groupBox1.Controls.Add(this.yDitherOffset);
            this.groupBox1.Controls.Add(this.label10);
            this.groupBox1.Controls.Add(this.xyDwellTime);
            this.groupBox1.Controls.Add(this.xDitherOffset);
            this.groupBox1.Controls.Add(this.label8);
            this.groupBox1.Controls.Add(this.label9);
            this.groupBox1.Controls.Add(this.zDwellTime);
            this.groupBox1.Controls.Add(this.zDitherOffset);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Location = new System.Drawing.Point(299, 121);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(301, 241);
            this.groupBox1.TabIndex = 16;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Dither Control";
            // 
            // zDitherSpeed
            // 
            this.zDitherSpeed.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.zDitherSpeed.Location = new System.Drawing.Point(17, 203);
            this.zDitherSpeed.Maximum = new decimal(new int[] {
            500,
            0,
            0,
            65536});
            this.zDitherSpeed.Name = "zDitherSpeed";
            this.zDitherSpeed.Size = new System.Drawing.Size(120, 20);
            this.zDitherSpeed.TabIndex = 25;
            this.zDitherSpeed.ValueChanged += new System.EventHandler(this.zDitherSpeed_ValueChanged);
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(23, 186);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(126, 13);
            this.label12.TabIndex = 24;
            this.label12.Text = "Z Dither Speed (mm/sec)";
            // 
            // xyDitherSpeed
            // 
            this.xyDitherSpeed.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.xyDitherSpeed.Location = new System.Drawing.Point(153, 100);
            this.xyDitherSpeed.Maximum = new decimal(new int[] {
            500,
            0,
            0,
            65536});
            this.xyDitherSpeed.Name = "xyDitherSpeed";
            this.xyDitherSpeed.Size = new System.Drawing.Size(120, 20);
            this.xyDitherSpeed.TabIndex = 23;
            this.xyDitherSpeed.ValueChanged += new System.EventHandler(this.ditherXYSpeed_ValueChanged);
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(155, 83);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(136, 13);
            this.label11.TabIndex = 22;
            this.label11.Text = "X-Y Dither Speed (mm/sec)";
            // 
            // yDitherOffset
            // 
            this.yDitherOffset.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.yDitherOffset.Location = new System.Drawing.Point(17, 100);
            this.yDitherOffset.Maximum = new decimal(new int[] {
            100,
            0,
            0,
            65536});
            this.yDitherOffset.Name = "yDitherOffset";
            this.yDitherOffset.Size = new System.Drawing.Size(120, 20);
            this.yDitherOffset.TabIndex = 21;
            this.yDitherOffset.ValueChanged += new System.EventHandler(this.yDitherOffset_ValueChanged);
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(23, 83);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(70, 13);
            this.label10.TabIndex = 20;
            this.label10.Text = "Y Dither (mm)";
            // 
            // xyDwellTime
            // 
            this.xyDwellTime.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.xyDwellTime.Location = new System.Drawing.Point(153, 46);
            this.xyDwellTime.Maximum = new decimal(new int[] {
            100,
            0,
            0,
            65536});
            this.xyDwellTime.Name = "xyDwellTime";
            this.xyDwellTime.Size = new System.Drawing.Size(120, 20);
            this.xyDwellTime.TabIndex = 18;
            this.xyDwellTime.ValueChanged += new System.EventHandler(this.xyDitherDwell_ValueChanged);
            // 
            // xDitherOffset
            // 
            this.xDitherOffset.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.xDitherOffset.Location = new System.Drawing.Point(17, 46);
            this.xDitherOffset.Maximum = new decimal(new int[] {
            100,
            0,
            0,
            65536});
            this.xDitherOffset.Name = "xDitherOffset";
            this.xDitherOffset.Size = new System.Drawing.Size(120, 20);
            this.xDitherOffset.TabIndex = 19;
            this.xDitherOffset.ValueChanged += new System.EventHandler(this.xDitherOffset_ValueChanged);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(23, 29);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(70, 13);
            this.label8.TabIndex = 16;
            this.label8.Text = "X Dither (mm)";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(155, 29);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(79, 13);
            this.label9.TabIndex = 17;
            this.label9.Text = "X-Y Dwell (sec)";
            // 
            // SampleProcessingEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.zOffsetSelect);
            this.Controls.Add(this.gridView);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.processingMode);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.plateSelection);
            this.Controls.Add(this.label1);
            this.Name = "SampleProcessingEditor";
            this.Size = new System.Drawing.Size(759, 511);
            this.gridView.ResumeLayout(false);
            this.gridView.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.zDwellTime)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.zDitherOffset)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.zDitherSpeed)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xyDitherSpeed)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.yDitherOffset)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xyDwellTime)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xDitherOffset)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox plateSelection;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox processingMode;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox traversalMode;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.GroupBox gridView;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.TextBox stopWell;
        private System.Windows.Forms.ComboBox stopRow;
        private System.Windows.Forms.ComboBox stopColumn;
        private System.Windows.Forms.Label label23;
        private System.Windows.Forms.Label label24;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.TextBox startWell;
        private System.Windows.Forms.ComboBox strtRow;
        private System.Windows.Forms.ComboBox strtColumn;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.ComboBox zOffsetSelect;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.NumericUpDown zDwellTime;
        private System.Windows.Forms.NumericUpDown zDitherOffset;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.NumericUpDown yDitherOffset;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.NumericUpDown xyDwellTime;
        private System.Windows.Forms.NumericUpDown xDitherOffset;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.NumericUpDown xyDitherSpeed;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.NumericUpDown zDitherSpeed;
        private System.Windows.Forms.Label label12;


    }
}
