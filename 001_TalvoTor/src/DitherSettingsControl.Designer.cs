using System.Windows.Forms;
using Telerik.WinControls.UI;
using Label = System.Windows.Forms.Label;

namespace TalvoTor
{
	partial class DitherSettingsControl
	{
		private void InitializeComponent()
		{
			this.radGroupBoxDithering = new RadGroupBox();
			this.zDwellMax = new RadButton();
			this.zDitherSpeedMax = new RadButton();
			this.zDwellMin = new RadButton();
			this.zDitherSpeedMin = new RadButton();
			this.zDitherMax = new RadButton();
			this.zDitherMin = new RadButton();
			this.xyDwellMax = new RadButton();
			this.xyDwellMin = new RadButton();
			this.xyDitherSpeedMax = new RadButton();
			this.yDitherMax = new RadButton();
			this.xyDitherSpeedMin = new RadButton();
			this.yDitherMin = new RadButton();
			this.xDitherMax = new RadButton();
			this.xDitherMin = new RadButton();
			this.upDown_zDwellTime = new RadSpinEditor();
			this.upDown_zDitherSpeed = new RadSpinEditor();
			this.upDown_zDitherOffset = new RadSpinEditor();
			this.upDown_xyDwellTime = new RadSpinEditor();
			this.upDown_xyDitherSpeed = new RadSpinEditor();
			this.upDown_yDitherOffset = new RadSpinEditor();
			this.upDown_xDitherOffset = new RadSpinEditor();
			this.label8 = new Label();
			this.label12 = new Label();
			this.label7 = new Label();
			this.label6 = new Label();
			this.label11 = new Label();
			this.label10 = new Label();
			this.label9 = new Label();
			this.radGroupBox1 = new RadGroupBox();
			this.SuspendLayout();
			// 
			// radGroupBoxDithering
			// 
			this.radGroupBoxDithering.Name = "radGroupBoxDithering";
			this.radGroupBoxDithering.Dock = System.Windows.Forms.DockStyle.Fill;
			this.radGroupBoxDithering.Text = "Dithering";
			// 
			// zDwellMax
			// 
			this.zDwellMax.Name = "zDwellMax";
			this.zDwellMax.Text = "z Dwell Max";
			// 
			// zDitherSpeedMax
			// 
			this.zDitherSpeedMax.Name = "zDitherSpeedMax";
			this.zDitherSpeedMax.Text = "z Dither Speed Max";
			// 
			// zDwellMin
			// 
			this.zDwellMin.Name = "zDwellMin";
			this.zDwellMin.Text = "z Dwell Min";
			// 
			// zDitherSpeedMin
			// 
			this.zDitherSpeedMin.Name = "zDitherSpeedMin";
			this.zDitherSpeedMin.Text = "z Dither Speed Min";
			// 
			// zDitherMax
			// 
			this.zDitherMax.Name = "zDitherMax";
			this.zDitherMax.Text = "z Dither Max";
			// 
			// zDitherMin
			// 
			this.zDitherMin.Name = "zDitherMin";
			this.zDitherMin.Text = "z Dither Min";
			// 
			// xyDwellMax
			// 
			this.xyDwellMax.Name = "xyDwellMax";
			this.xyDwellMax.Text = "xy Dwell Max";
			// 
			// xyDwellMin
			// 
			this.xyDwellMin.Name = "xyDwellMin";
			this.xyDwellMin.Text = "xy Dwell Min";
			// 
			// xyDitherSpeedMax
			// 
			this.xyDitherSpeedMax.Name = "xyDitherSpeedMax";
			this.xyDitherSpeedMax.Text = "xy Dither Speed Max";
			// 
			// yDitherMax
			// 
			this.yDitherMax.Name = "yDitherMax";
			this.yDitherMax.Text = "y Dither Max";
			// 
			// xyDitherSpeedMin
			// 
			this.xyDitherSpeedMin.Name = "xyDitherSpeedMin";
			this.xyDitherSpeedMin.Text = "xy Dither Speed Min";
			// 
			// yDitherMin
			// 
			this.yDitherMin.Name = "yDitherMin";
			this.yDitherMin.Text = "y Dither Min";
			// 
			// xDitherMax
			// 
			this.xDitherMax.Name = "xDitherMax";
			this.xDitherMax.Text = "x Dither Max";
			// 
			// xDitherMin
			// 
			this.xDitherMin.Name = "xDitherMin";
			this.xDitherMin.Text = "x Dither Min";
			// 
			// upDown_zDwellTime
			// 
			this.upDown_zDwellTime.Name = "upDown_zDwellTime";
			// 
			// upDown_zDitherSpeed
			// 
			this.upDown_zDitherSpeed.Name = "upDown_zDitherSpeed";
			// 
			// upDown_zDitherOffset
			// 
			this.upDown_zDitherOffset.Name = "upDown_zDitherOffset";
			// 
			// upDown_xyDwellTime
			// 
			this.upDown_xyDwellTime.Name = "upDown_xyDwellTime";
			// 
			// upDown_xyDitherSpeed
			// 
			this.upDown_xyDitherSpeed.Name = "upDown_xyDitherSpeed";
			// 
			// upDown_yDitherOffset
			// 
			this.upDown_yDitherOffset.Name = "upDown_yDitherOffset";
			// 
			// upDown_xDitherOffset
			// 
			this.upDown_xDitherOffset.Name = "upDown_xDitherOffset";
			// 
			// label8
			// 
			this.label8.Name = "label8";
			this.label8.Text = "";
			// 
			// label12
			// 
			this.label12.Name = "label12";
			this.label12.Text = "";
			// 
			// label7
			// 
			this.label7.Name = "label7";
			this.label7.Text = "";
			// 
			// label6
			// 
			this.label6.Name = "label6";
			this.label6.Text = "";
			// 
			// label11
			// 
			this.label11.Name = "label11";
			this.label11.Text = "";
			// 
			// label10
			// 
			this.label10.Name = "label10";
			this.label10.Text = "";
			// 
			// label9
			// 
			this.label9.Name = "label9";
			this.label9.Text = "";
			// 
			// radGroupBox1
			// 
			this.radGroupBox1.Name = "radGroupBox1";
			this.radGroupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.radGroupBox1.Text = "";
			this.Controls.Add(this.radGroupBoxDithering);
			this.radGroupBoxDithering.Controls.Add(this.radGroupBox1);
			this.zDwellMax.Size = new System.Drawing.Size(100, 28);
			this.zDwellMax.Location = new System.Drawing.Point(6, 6);
			this.radGroupBox1.Controls.Add(this.zDwellMax);
			this.zDitherSpeedMax.Size = new System.Drawing.Size(100, 28);
			this.zDitherSpeedMax.Location = new System.Drawing.Point(112, 6);
			this.radGroupBox1.Controls.Add(this.zDitherSpeedMax);
			this.zDwellMin.Size = new System.Drawing.Size(100, 28);
			this.zDwellMin.Location = new System.Drawing.Point(218, 6);
			this.radGroupBox1.Controls.Add(this.zDwellMin);
			this.zDitherSpeedMin.Size = new System.Drawing.Size(100, 28);
			this.zDitherSpeedMin.Location = new System.Drawing.Point(6, 40);
			this.radGroupBox1.Controls.Add(this.zDitherSpeedMin);
			this.zDitherMax.Size = new System.Drawing.Size(100, 28);
			this.zDitherMax.Location = new System.Drawing.Point(112, 40);
			this.radGroupBox1.Controls.Add(this.zDitherMax);
			this.zDitherMin.Size = new System.Drawing.Size(100, 28);
			this.zDitherMin.Location = new System.Drawing.Point(218, 40);
			this.radGroupBox1.Controls.Add(this.zDitherMin);
			this.xyDwellMax.Size = new System.Drawing.Size(100, 28);
			this.xyDwellMax.Location = new System.Drawing.Point(6, 74);
			this.radGroupBox1.Controls.Add(this.xyDwellMax);
			this.xyDwellMin.Size = new System.Drawing.Size(100, 28);
			this.xyDwellMin.Location = new System.Drawing.Point(112, 74);
			this.radGroupBox1.Controls.Add(this.xyDwellMin);
			this.xyDitherSpeedMax.Size = new System.Drawing.Size(100, 28);
			this.xyDitherSpeedMax.Location = new System.Drawing.Point(218, 74);
			this.radGroupBox1.Controls.Add(this.xyDitherSpeedMax);
			this.yDitherMax.Size = new System.Drawing.Size(100, 28);
			this.yDitherMax.Location = new System.Drawing.Point(6, 108);
			this.radGroupBox1.Controls.Add(this.yDitherMax);
			this.xyDitherSpeedMin.Size = new System.Drawing.Size(100, 28);
			this.xyDitherSpeedMin.Location = new System.Drawing.Point(112, 108);
			this.radGroupBox1.Controls.Add(this.xyDitherSpeedMin);
			this.yDitherMin.Size = new System.Drawing.Size(100, 28);
			this.yDitherMin.Location = new System.Drawing.Point(218, 108);
			this.radGroupBox1.Controls.Add(this.yDitherMin);
			this.xDitherMax.Size = new System.Drawing.Size(100, 28);
			this.xDitherMax.Location = new System.Drawing.Point(6, 142);
			this.radGroupBox1.Controls.Add(this.xDitherMax);
			this.xDitherMin.Size = new System.Drawing.Size(100, 28);
			this.xDitherMin.Location = new System.Drawing.Point(112, 142);
			this.radGroupBox1.Controls.Add(this.xDitherMin);
			this.upDown_zDwellTime.Size = new System.Drawing.Size(80, 22);
			this.upDown_zDwellTime.Location = new System.Drawing.Point(218, 142);
			this.radGroupBox1.Controls.Add(this.upDown_zDwellTime);
			this.upDown_zDitherSpeed.Size = new System.Drawing.Size(80, 22);
			this.upDown_zDitherSpeed.Location = new System.Drawing.Point(304, 142);
			this.radGroupBox1.Controls.Add(this.upDown_zDitherSpeed);
			this.upDown_zDitherOffset.Size = new System.Drawing.Size(80, 22);
			this.upDown_zDitherOffset.Location = new System.Drawing.Point(6, 176);
			this.radGroupBox1.Controls.Add(this.upDown_zDitherOffset);
			this.upDown_xyDwellTime.Size = new System.Drawing.Size(80, 22);
			this.upDown_xyDwellTime.Location = new System.Drawing.Point(92, 176);
			this.radGroupBox1.Controls.Add(this.upDown_xyDwellTime);
			this.upDown_xyDitherSpeed.Size = new System.Drawing.Size(80, 22);
			this.upDown_xyDitherSpeed.Location = new System.Drawing.Point(178, 176);
			this.radGroupBox1.Controls.Add(this.upDown_xyDitherSpeed);
			this.upDown_yDitherOffset.Size = new System.Drawing.Size(80, 22);
			this.upDown_yDitherOffset.Location = new System.Drawing.Point(264, 176);
			this.radGroupBox1.Controls.Add(this.upDown_yDitherOffset);
			this.upDown_xDitherOffset.Size = new System.Drawing.Size(80, 22);
			this.upDown_xDitherOffset.Location = new System.Drawing.Point(6, 204);
			this.radGroupBox1.Controls.Add(this.upDown_xDitherOffset);
			this.label8.Size = new System.Drawing.Size(140, 20);
			this.label8.Location = new System.Drawing.Point(92, 204);
			this.radGroupBox1.Controls.Add(this.label8);
			this.label12.Size = new System.Drawing.Size(140, 20);
			this.label12.Location = new System.Drawing.Point(238, 204);
			this.radGroupBox1.Controls.Add(this.label12);
			this.label7.Size = new System.Drawing.Size(140, 20);
			this.label7.Location = new System.Drawing.Point(6, 232);
			this.radGroupBox1.Controls.Add(this.label7);
			this.label6.Size = new System.Drawing.Size(140, 20);
			this.label6.Location = new System.Drawing.Point(152, 232);
			this.radGroupBox1.Controls.Add(this.label6);
			this.label11.Size = new System.Drawing.Size(140, 20);
			this.label11.Location = new System.Drawing.Point(6, 258);
			this.radGroupBox1.Controls.Add(this.label11);
			this.label10.Size = new System.Drawing.Size(140, 20);
			this.label10.Location = new System.Drawing.Point(152, 258);
			this.radGroupBox1.Controls.Add(this.label10);
			this.label9.Size = new System.Drawing.Size(140, 20);
			this.label9.Location = new System.Drawing.Point(6, 284);
			this.radGroupBox1.Controls.Add(this.label9);
			this.Size = new System.Drawing.Size(440, 260);
			this.Name = "DitherSettingsControl";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
