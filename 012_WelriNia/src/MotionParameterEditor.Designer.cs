namespace WelriNia
{
    partial class MotionParameterEditor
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
            this.motionParameterView = new System.Windows.Forms.DataGridView();
            this.Axis1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Axis2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Axis3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Axis4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.motionParameterView)).BeginInit();
            this.SuspendLayout();
            // 
            // motionParameterView
            // 
            this.motionParameterView.AllowUserToAddRows = false;
            this.motionParameterView.AllowUserToDeleteRows = false;
            this.motionParameterView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.motionParameterView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Axis1,
            this.Axis2,
            this.Axis3,
            this.Axis4});
            this.motionParameterView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.motionParameterView.Location = new System.Drawing.Point(0, 0);
            this.motionParameterView.Margin = new System.Windows.Forms.Padding(0);
            this.motionParameterView.Name = "motionParameterView";
            this.motionParameterView.Size = new System.Drawing.Size(468, 70);
            this.motionParameterView.TabIndex = 17;
            this.motionParameterView.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.motionParameterView_CellBeginEdit);
            this.motionParameterView.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.motionParameterView_CellEndEdit);
            this.motionParameterView.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.motionParameterView_CellContentClick);
            // 
            // Axis1
            // 
            this.Axis1.HeaderText = "Axis X";
            this.Axis1.Name = "Axis1";
            // 
            // Axis2
            // 
            this.Axis2.HeaderText = "Axis Y";
            this.Axis2.Name = "Axis2";
            // 
            // Axis3
            // 
            this.Axis3.HeaderText = "Axis Z";
            this.Axis3.Name = "Axis3";
            // 
            // Axis4
            // 
            this.Axis4.HeaderText = "Axis Z Prime";
            this.Axis4.Name = "Axis4";
            // 
            // MotionParameterEditor
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoScroll = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.motionParameterView);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "MotionParameterEditor";
            this.Size = new System.Drawing.Size(468, 70);
            ((System.ComponentModel.ISupportInitialize)(this.motionParameterView)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
