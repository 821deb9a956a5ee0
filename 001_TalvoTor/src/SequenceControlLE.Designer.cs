using System;
using System.Windows.Forms;
using TraversalPattern = TalvoTor.PlateControl.TraversalPattern;

namespace TalvoTor
{
	partial class SequenceControlLE
	{
		private void InitializeComponent()
		{
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.pictureBox3 = new System.Windows.Forms.PictureBox();
			this.pictureBox2 = new System.Windows.Forms.PictureBox();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.imageList1 = new System.Windows.Forms.ImageList();
			this.radGroupBox1 = new Telerik.WinControls.UI.RadGroupBox();
			this.SuspendLayout();
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel1.ColumnCount = 3;
			this.tableLayoutPanel1.RowCount = 1;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.3F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.3F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.3F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			// 
			// pictureBox3
			// 
			this.pictureBox3.Name = "pictureBox3";
			this.pictureBox3.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pictureBox3.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pictureBox3.Image = Properties.Resources.sequence_BT_LE;
			this.pictureBox3.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.pictureBox3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			// 
			// pictureBox2
			// 
			this.pictureBox2.Name = "pictureBox2";
			this.pictureBox2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pictureBox2.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pictureBox2.Image = Properties.Resources.sequence_TB_LE;
			this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.pictureBox2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			// 
			// pictureBox1
			// 
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pictureBox1.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pictureBox1.Image = Properties.Resources.sequence_none_LE;
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.pictureBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			// 
			// imageList1
			// 
			// 
			// radGroupBox1
			// 
			this.radGroupBox1.Name = "radGroupBox1";
			this.radGroupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.radGroupBox1.Text = "Sequence";
			this.Controls.Add(this.radGroupBox1);
			this.radGroupBox1.Controls.Add(this.tableLayoutPanel1);
			this.tableLayoutPanel1.Controls.Add(this.pictureBox1);
			this.tableLayoutPanel1.Controls.Add(this.pictureBox2);
			this.tableLayoutPanel1.Controls.Add(this.pictureBox3);
			this.KeyPress += this.SequenceControlLE_KeyPress;
			this.Size = new System.Drawing.Size(300, 120);
			this.Name = "SequenceControlLE";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
