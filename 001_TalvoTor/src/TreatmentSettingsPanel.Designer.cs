using Telerik.WinControls.UI;
using System.Windows.Forms;
using Utilities.CustomerControls;

namespace TalvoTor
{
    public partial class TreatmentSettingsPanel
    {
		private void InitializeComponent()
		{
			this.radGroupBox1 = new RadGroupBox();
			this.radPanel2 = new RadPanel();
			this.lblDutyFactor11 = new Label();
			this.lblDutyFactor10 = new Label();
			this.lblDutyFactor9 = new Label();
			this.lblDutyFactor8 = new Label();
			this.lblDutyFactor7 = new Label();
			this.lblDutyFactor6 = new Label();
			this.lblDutyFactor5 = new Label();
			this.lblDutyFactor4 = new Label();
			this.lblDutyFactor3 = new Label();
			this.lblDutyFactor2 = new Label();
			this.lblDutyFactor1 = new Label();
			this.pictureBoxDutyFactorLow = new PictureBox();
			this.pictureBoxDutyFactorHigh = new PictureBox();
			this.trackBarDutyFactor = new DecimalTrackBar();
			this.radLabel7 = new RadLabel();
			this.radSpinEditorDutyFactor = new RadSpinEditor();
			this.radGroupBox2 = new RadGroupBox();
			this.radLabel5 = new RadLabel();
			this.radPanel3 = new RadPanel();
			this.lblPower11 = new Label();
			this.lblPower10 = new Label();
			this.lblPower9 = new Label();
			this.lblPower8 = new Label();
			this.lblPower7 = new Label();
			this.lblPower6 = new Label();
			this.lblPower5 = new Label();
			this.lblPower4 = new Label();
			this.lblPower3 = new Label();
			this.lblPower1 = new Label();
			this.pictureBoxIntensityLow = new PictureBox();
			this.pictureBoxIntensityHigh = new PictureBox();
			this.trackBarPeakPower = new DecimalTrackBar();
			this.radSpinEditorPeakPower = new RadSpinEditor();
			this.radGroupBox3 = new RadGroupBox();
			this.radLabel4 = new RadLabel();
			this.radPanel4 = new RadPanel();
			this.label34 = new Label();
			this.label33 = new Label();
			this.label32 = new Label();
			this.label31 = new Label();
			this.label30 = new Label();
			this.label29 = new Label();
			this.label28 = new Label();
			this.label27 = new Label();
			this.label26 = new Label();
			this.label25 = new Label();
			this.label24 = new Label();
			this.pictureBoxCyclesperBurstLow = new PictureBox();
			this.pictureBoxCyclesperBurstHigh = new PictureBox();
			this.trackBarCyclesPerBurst = new System.Windows.Forms.TrackBar();
			this.radSpinEditorCyclesPerBurst = new RadSpinEditor();
			this.radGroupBoxDuration = new RadGroupBox();
			this.radSpinEditorDuration = new RadSpinEditor();
			this.radPanel5 = new RadPanel();
			this.label4 = new Label();
			this.label15 = new Label();
			this.label14 = new Label();
			this.label13 = new Label();
			this.label12 = new Label();
			this.label11 = new Label();
			this.label10 = new Label();
			this.label9 = new Label();
			this.label7 = new Label();
			this.label5 = new Label();
			this.label3 = new Label();
			this.label2 = new Label();
			this.label38 = new Label();
			this.pictureBoxDurationLow = new PictureBox();
			this.pictureBoxDurationHigh = new PictureBox();
			this.trackBarDuration = new DecimalTrackBar();
			this.radLabel1 = new RadLabel();
			this.radPanel1 = new RadPanel();
			this.radGroupBox4 = new RadGroupBox();
			this.radPanel6 = new RadPanel();
			this.lblAvgPower10 = new Label();
			this.lblAvgPower9 = new Label();
			this.lblAvgPower8 = new Label();
			this.lblAvgPower7 = new Label();
			this.lblAvgPower6 = new Label();
			this.lblAvgPower5 = new Label();
			this.lblAvgPower4 = new Label();
			this.lblAvgPower3 = new Label();
			this.lblAvgPower2 = new Label();
			this.lblAvgPower1 = new Label();
			this.pictureBox4 = new PictureBox();
			this.radLabel2 = new RadLabel();
			this.lblAvgPower11 = new Label();
			this.pictureBox3 = new PictureBox();
			this.trackBarAveragePower = new CustomTrackBar();
			this.lblAvgPower = new Label();
			this.lblPower2 = new Label();
			this.radLabelDutyFactorPercent = new RadLabel();
			this.radLabelPIPWatts = new RadLabel();
			this.radLabelAIPWats = new RadLabel();
			this.radLabelCyclesPerBurstCount = new RadLabel();
			this.radLabelDurationsSeconds = new RadLabel();
			this.SuspendLayout();
			// 
			// radGroupBox1
			// 
			this.radGroupBox1.Name = "radGroupBox1";
			this.radGroupBox1.Size = new System.Drawing.Size(640, 80);
			this.radGroupBox1.Text = "Duty Factor (%)";
			// 
			// radPanel2
			// 
			this.radPanel2.Name = "radPanel2";
			this.radPanel2.Size = new System.Drawing.Size(420, 50);
			// 
			// lblDutyFactor11
			// 
			this.lblDutyFactor11.Name = "lblDutyFactor11";
			this.lblDutyFactor11.Text = "Duty Factor11";
			// 
			// lblDutyFactor10
			// 
			this.lblDutyFactor10.Name = "lblDutyFactor10";
			this.lblDutyFactor10.Text = "Duty Factor10";
			// 
			// lblDutyFactor9
			// 
			this.lblDutyFactor9.Name = "lblDutyFactor9";
			this.lblDutyFactor9.Text = "Duty Factor9";
			// 
			// lblDutyFactor8
			// 
			this.lblDutyFactor8.Name = "lblDutyFactor8";
			this.lblDutyFactor8.Text = "Duty Factor8";
			// 
			// lblDutyFactor7
			// 
			this.lblDutyFactor7.Name = "lblDutyFactor7";
			this.lblDutyFactor7.Text = "Duty Factor7";
			// 
			// lblDutyFactor6
			// 
			this.lblDutyFactor6.Name = "lblDutyFactor6";
			this.lblDutyFactor6.Text = "Duty Factor6";
			// 
			// lblDutyFactor5
			// 
			this.lblDutyFactor5.Name = "lblDutyFactor5";
			this.lblDutyFactor5.Text = "Duty Factor5";
			// 
			// lblDutyFactor4
			// 
			this.lblDutyFactor4.Name = "lblDutyFactor4";
			this.lblDutyFactor4.Text = "Duty Factor4";
			// 
			// lblDutyFactor3
			// 
			this.lblDutyFactor3.Name = "lblDutyFactor3";
			this.lblDutyFactor3.Text = "Duty Factor3";
			// 
			// lblDutyFactor2
			// 
			this.lblDutyFactor2.Name = "lblDutyFactor2";
			this.lblDutyFactor2.Text = "Duty Factor2";
			// 
			// lblDutyFactor1
			// 
			this.lblDutyFactor1.Name = "lblDutyFactor1";
			this.lblDutyFactor1.Text = "Duty Factor1";
			// 
			// pictureBoxDutyFactorLow
			// 
			this.pictureBoxDutyFactorLow.Name = "pictureBoxDutyFactorLow";
			this.pictureBoxDutyFactorLow.Size = new System.Drawing.Size(24, 24);
			this.pictureBoxDutyFactorLow.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			// 
			// pictureBoxDutyFactorHigh
			// 
			this.pictureBoxDutyFactorHigh.Name = "pictureBoxDutyFactorHigh";
			this.pictureBoxDutyFactorHigh.Size = new System.Drawing.Size(24, 24);
			this.pictureBoxDutyFactorHigh.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			// 
			// trackBarDutyFactor
			// 
			this.trackBarDutyFactor.Name = "trackBarDutyFactor";
			this.trackBarDutyFactor.Size = new System.Drawing.Size(320, 45);
			this.trackBarDutyFactor.Maximum = 50;
			this.trackBarDutyFactor.TickFrequency = 5;
			// 
			// radLabel7
			// 
			this.radLabel7.Name = "radLabel7";
			this.radLabel7.Text = "";
			this.radLabel7.Size = new System.Drawing.Size(50, 20);
			// 
			// radSpinEditorDutyFactor
			// 
			this.radSpinEditorDutyFactor.Name = "radSpinEditorDutyFactor";
			this.radSpinEditorDutyFactor.Size = new System.Drawing.Size(80, 22);
			this.radSpinEditorDutyFactor.DecimalPlaces = 1;
			// 
			// radGroupBox2
			// 
			this.radGroupBox2.Name = "radGroupBox2";
			this.radGroupBox2.Size = new System.Drawing.Size(640, 80);
			this.radGroupBox2.Text = "Peak Incident Power (W)";
			// 
			// radLabel5
			// 
			this.radLabel5.Name = "radLabel5";
			this.radLabel5.Text = "";
			this.radLabel5.Size = new System.Drawing.Size(50, 20);
			// 
			// radPanel3
			// 
			this.radPanel3.Name = "radPanel3";
			this.radPanel3.Size = new System.Drawing.Size(420, 50);
			// 
			// lblPower11
			// 
			this.lblPower11.Name = "lblPower11";
			this.lblPower11.Text = "Power11";
			// 
			// lblPower10
			// 
			this.lblPower10.Name = "lblPower10";
			this.lblPower10.Text = "Power10";
			// 
			// lblPower9
			// 
			this.lblPower9.Name = "lblPower9";
			this.lblPower9.Text = "Power9";
			// 
			// lblPower8
			// 
			this.lblPower8.Name = "lblPower8";
			this.lblPower8.Text = "Power8";
			// 
			// lblPower7
			// 
			this.lblPower7.Name = "lblPower7";
			this.lblPower7.Text = "Power7";
			// 
			// lblPower6
			// 
			this.lblPower6.Name = "lblPower6";
			this.lblPower6.Text = "Power6";
			// 
			// lblPower5
			// 
			this.lblPower5.Name = "lblPower5";
			this.lblPower5.Text = "Power5";
			// 
			// lblPower4
			// 
			this.lblPower4.Name = "lblPower4";
			this.lblPower4.Text = "Power4";
			// 
			// lblPower3
			// 
			this.lblPower3.Name = "lblPower3";
			this.lblPower3.Text = "Power3";
			// 
			// lblPower1
			// 
			this.lblPower1.Name = "lblPower1";
			this.lblPower1.Text = "Power1";
			// 
			// pictureBoxIntensityLow
			// 
			this.pictureBoxIntensityLow.Name = "pictureBoxIntensityLow";
			this.pictureBoxIntensityLow.Size = new System.Drawing.Size(24, 24);
			this.pictureBoxIntensityLow.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			// 
			// pictureBoxIntensityHigh
			// 
			this.pictureBoxIntensityHigh.Name = "pictureBoxIntensityHigh";
			this.pictureBoxIntensityHigh.Size = new System.Drawing.Size(24, 24);
			this.pictureBoxIntensityHigh.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			// 
			// trackBarPeakPower
			// 
			this.trackBarPeakPower.Name = "trackBarPeakPower";
			this.trackBarPeakPower.Size = new System.Drawing.Size(320, 45);
			// 
			// radSpinEditorPeakPower
			// 
			this.radSpinEditorPeakPower.Name = "radSpinEditorPeakPower";
			this.radSpinEditorPeakPower.Size = new System.Drawing.Size(80, 22);
			this.radSpinEditorPeakPower.Maximum = new decimal(new int[] {10000, 0, 0, 0});
			this.radSpinEditorPeakPower.DecimalPlaces = 1;
			// 
			// radGroupBox3
			// 
			this.radGroupBox3.Name = "radGroupBox3";
			this.radGroupBox3.Size = new System.Drawing.Size(640, 80);
			this.radGroupBox3.Text = "Cycles per Burst";
			// 
			// radLabel4
			// 
			this.radLabel4.Name = "radLabel4";
			this.radLabel4.Text = "";
			this.radLabel4.Size = new System.Drawing.Size(50, 20);
			// 
			// radPanel4
			// 
			this.radPanel4.Name = "radPanel4";
			this.radPanel4.Size = new System.Drawing.Size(420, 50);
			// 
			// label34
			// 
			this.label34.Name = "label34";
			this.label34.Text = "";
			// 
			// label33
			// 
			this.label33.Name = "label33";
			this.label33.Text = "";
			// 
			// label32
			// 
			this.label32.Name = "label32";
			this.label32.Text = "";
			// 
			// label31
			// 
			this.label31.Name = "label31";
			this.label31.Text = "";
			// 
			// label30
			// 
			this.label30.Name = "label30";
			this.label30.Text = "";
			// 
			// label29
			// 
			this.label29.Name = "label29";
			this.label29.Text = "";
			// 
			// label28
			// 
			this.label28.Name = "label28";
			this.label28.Text = "";
			// 
			// label27
			// 
			this.label27.Name = "label27";
			this.label27.Text = "";
			// 
			// label26
			// 
			this.label26.Name = "label26";
			this.label26.Text = "";
			// 
			// label25
			// 
			this.label25.Name = "label25";
			this.label25.Text = "";
			// 
			// label24
			// 
			this.label24.Name = "label24";
			this.label24.Text = "";
			// 
			// pictureBoxCyclesperBurstLow
			// 
			this.pictureBoxCyclesperBurstLow.Name = "pictureBoxCyclesperBurstLow";
			this.pictureBoxCyclesperBurstLow.Size = new System.Drawing.Size(24, 24);
			this.pictureBoxCyclesperBurstLow.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			// 
			// pictureBoxCyclesperBurstHigh
			// 
			this.pictureBoxCyclesperBurstHigh.Name = "pictureBoxCyclesperBurstHigh";
			this.pictureBoxCyclesperBurstHigh.Size = new System.Drawing.Size(24, 24);
			this.pictureBoxCyclesperBurstHigh.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			// 
			// trackBarCyclesPerBurst
			// 
			this.trackBarCyclesPerBurst.Name = "trackBarCyclesPerBurst";
			this.trackBarCyclesPerBurst.Size = new System.Drawing.Size(320, 45);
			this.trackBarCyclesPerBurst.Minimum = 50;
			this.trackBarCyclesPerBurst.Maximum = 1000;
			// 
			// radSpinEditorCyclesPerBurst
			// 
			this.radSpinEditorCyclesPerBurst.Name = "radSpinEditorCyclesPerBurst";
			this.radSpinEditorCyclesPerBurst.Size = new System.Drawing.Size(80, 22);
			this.radSpinEditorCyclesPerBurst.Maximum = new decimal(new int[] {10000, 0, 0, 0});
			// 
			// radGroupBoxDuration
			// 
			this.radGroupBoxDuration.Name = "radGroupBoxDuration";
			this.radGroupBoxDuration.Size = new System.Drawing.Size(640, 80);
			this.radGroupBoxDuration.Text = "Treatment Time (s)";
			// 
			// radSpinEditorDuration
			// 
			this.radSpinEditorDuration.Name = "radSpinEditorDuration";
			this.radSpinEditorDuration.Size = new System.Drawing.Size(80, 22);
			this.radSpinEditorDuration.Maximum = new decimal(new int[] {100000, 0, 0, 0});
			// 
			// radPanel5
			// 
			this.radPanel5.Name = "radPanel5";
			this.radPanel5.Size = new System.Drawing.Size(420, 50);
			// 
			// label4
			// 
			this.label4.Name = "label4";
			this.label4.Text = "";
			// 
			// label15
			// 
			this.label15.Name = "label15";
			this.label15.Text = "";
			// 
			// label14
			// 
			this.label14.Name = "label14";
			this.label14.Text = "";
			// 
			// label13
			// 
			this.label13.Name = "label13";
			this.label13.Text = "";
			// 
			// label12
			// 
			this.label12.Name = "label12";
			this.label12.Text = "";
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
			// label7
			// 
			this.label7.Name = "label7";
			this.label7.Text = "";
			// 
			// label5
			// 
			this.label5.Name = "label5";
			this.label5.Text = "";
			// 
			// label3
			// 
			this.label3.Name = "label3";
			this.label3.Text = "";
			// 
			// label2
			// 
			this.label2.Name = "label2";
			this.label2.Text = "";
			// 
			// label38
			// 
			this.label38.Name = "label38";
			this.label38.Text = "";
			// 
			// pictureBoxDurationLow
			// 
			this.pictureBoxDurationLow.Name = "pictureBoxDurationLow";
			this.pictureBoxDurationLow.Size = new System.Drawing.Size(24, 24);
			this.pictureBoxDurationLow.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			// 
			// pictureBoxDurationHigh
			// 
			this.pictureBoxDurationHigh.Name = "pictureBoxDurationHigh";
			this.pictureBoxDurationHigh.Size = new System.Drawing.Size(24, 24);
			this.pictureBoxDurationHigh.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			// 
			// trackBarDuration
			// 
			this.trackBarDuration.Name = "trackBarDuration";
			this.trackBarDuration.Size = new System.Drawing.Size(320, 45);
			this.trackBarDuration.Maximum = 3600;
			this.trackBarDuration.TickFrequency = 360;
			// 
			// radLabel1
			// 
			this.radLabel1.Name = "radLabel1";
			this.radLabel1.Text = "";
			this.radLabel1.Size = new System.Drawing.Size(50, 20);
			// 
			// radPanel1
			// 
			this.radPanel1.Name = "radPanel1";
			this.radPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.radPanel1.AutoScroll = true;
			// 
			// radGroupBox4
			// 
			this.radGroupBox4.Name = "radGroupBox4";
			this.radGroupBox4.Size = new System.Drawing.Size(640, 80);
			this.radGroupBox4.Text = "Average Incident Power (W)";
			// 
			// radPanel6
			// 
			this.radPanel6.Name = "radPanel6";
			this.radPanel6.Size = new System.Drawing.Size(420, 50);
			// 
			// lblAvgPower10
			// 
			this.lblAvgPower10.Name = "lblAvgPower10";
			this.lblAvgPower10.Text = "Avg Power10";
			// 
			// lblAvgPower9
			// 
			this.lblAvgPower9.Name = "lblAvgPower9";
			this.lblAvgPower9.Text = "Avg Power9";
			// 
			// lblAvgPower8
			// 
			this.lblAvgPower8.Name = "lblAvgPower8";
			this.lblAvgPower8.Text = "Avg Power8";
			// 
			// lblAvgPower7
			// 
			this.lblAvgPower7.Name = "lblAvgPower7";
			this.lblAvgPower7.Text = "Avg Power7";
			// 
			// lblAvgPower6
			// 
			this.lblAvgPower6.Name = "lblAvgPower6";
			this.lblAvgPower6.Text = "Avg Power6";
			// 
			// lblAvgPower5
			// 
			this.lblAvgPower5.Name = "lblAvgPower5";
			this.lblAvgPower5.Text = "Avg Power5";
			// 
			// lblAvgPower4
			// 
			this.lblAvgPower4.Name = "lblAvgPower4";
			this.lblAvgPower4.Text = "Avg Power4";
			// 
			// lblAvgPower3
			// 
			this.lblAvgPower3.Name = "lblAvgPower3";
			this.lblAvgPower3.Text = "Avg Power3";
			// 
			// lblAvgPower2
			// 
			this.lblAvgPower2.Name = "lblAvgPower2";
			this.lblAvgPower2.Text = "Avg Power2";
			// 
			// lblAvgPower1
			// 
			this.lblAvgPower1.Name = "lblAvgPower1";
			this.lblAvgPower1.Text = "Avg Power1";
			// 
			// pictureBox4
			// 
			this.pictureBox4.Name = "pictureBox4";
			this.pictureBox4.Size = new System.Drawing.Size(24, 24);
			this.pictureBox4.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			// 
			// radLabel2
			// 
			this.radLabel2.Name = "radLabel2";
			this.radLabel2.Text = "";
			this.radLabel2.Size = new System.Drawing.Size(50, 20);
			// 
			// lblAvgPower11
			// 
			this.lblAvgPower11.Name = "lblAvgPower11";
			this.lblAvgPower11.Text = "Avg Power11";
			// 
			// pictureBox3
			// 
			this.pictureBox3.Name = "pictureBox3";
			this.pictureBox3.Size = new System.Drawing.Size(24, 24);
			this.pictureBox3.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			// 
			// trackBarAveragePower
			// 
			this.trackBarAveragePower.Name = "trackBarAveragePower";
			this.trackBarAveragePower.Size = new System.Drawing.Size(320, 45);
			// 
			// lblAvgPower
			// 
			this.lblAvgPower.Name = "lblAvgPower";
			this.lblAvgPower.Text = "";
			this.lblAvgPower.Size = new System.Drawing.Size(50, 20);
			// 
			// lblPower2
			// 
			this.lblPower2.Name = "lblPower2";
			this.lblPower2.Text = "Power2";
			// 
			// radLabelDutyFactorPercent
			// 
			this.radLabelDutyFactorPercent.Name = "radLabelDutyFactorPercent";
			this.radLabelDutyFactorPercent.Text = "";
			this.radLabelDutyFactorPercent.Size = new System.Drawing.Size(50, 20);
			// 
			// radLabelPIPWatts
			// 
			this.radLabelPIPWatts.Name = "radLabelPIPWatts";
			this.radLabelPIPWatts.Text = "";
			this.radLabelPIPWatts.Size = new System.Drawing.Size(50, 20);
			// 
			// radLabelAIPWats
			// 
			this.radLabelAIPWats.Name = "radLabelAIPWats";
			this.radLabelAIPWats.Text = "";
			this.radLabelAIPWats.Size = new System.Drawing.Size(50, 20);
			// 
			// radLabelCyclesPerBurstCount
			// 
			this.radLabelCyclesPerBurstCount.Name = "radLabelCyclesPerBurstCount";
			this.radLabelCyclesPerBurstCount.Text = "";
			this.radLabelCyclesPerBurstCount.Size = new System.Drawing.Size(50, 20);
			// 
			// radLabelDurationsSeconds
			// 
			this.radLabelDurationsSeconds.Name = "radLabelDurationsSeconds";
			this.radLabelDurationsSeconds.Text = "";
			this.radLabelDurationsSeconds.Size = new System.Drawing.Size(50, 20);
			this.Controls.Add(this.radPanel1);
			this.radGroupBox2.Location = new System.Drawing.Point(6, 6);
			this.radPanel1.Controls.Add(this.radGroupBox2);
			this.radGroupBox1.Location = new System.Drawing.Point(6, 92);
			this.radPanel1.Controls.Add(this.radGroupBox1);
			this.radGroupBox3.Location = new System.Drawing.Point(6, 178);
			this.radPanel1.Controls.Add(this.radGroupBox3);
			this.radGroupBoxDuration.Location = new System.Drawing.Point(6, 264);
			this.radPanel1.Controls.Add(this.radGroupBoxDuration);
			this.radGroupBox4.Location = new System.Drawing.Point(6, 350);
			this.radPanel1.Controls.Add(this.radGroupBox4);
			this.radPanel2.Location = new System.Drawing.Point(6, 20);
			this.radGroupBox1.Controls.Add(this.radPanel2);
			this.radSpinEditorDutyFactor.Location = new System.Drawing.Point(432, 20);
			this.radGroupBox1.Controls.Add(this.radSpinEditorDutyFactor);
			this.radLabelDutyFactorPercent.Location = new System.Drawing.Point(518, 20);
			this.radGroupBox1.Controls.Add(this.radLabelDutyFactorPercent);
			this.radLabel7.Location = new System.Drawing.Point(574, 20);
			this.radGroupBox1.Controls.Add(this.radLabel7);
			this.pictureBoxDutyFactorLow.Location = new System.Drawing.Point(6, 6);
			this.radPanel2.Controls.Add(this.pictureBoxDutyFactorLow);
			this.trackBarDutyFactor.Location = new System.Drawing.Point(36, 6);
			this.radPanel2.Controls.Add(this.trackBarDutyFactor);
			this.pictureBoxDutyFactorHigh.Location = new System.Drawing.Point(362, 6);
			this.radPanel2.Controls.Add(this.pictureBoxDutyFactorHigh);
			this.radPanel3.Location = new System.Drawing.Point(6, 20);
			this.radGroupBox2.Controls.Add(this.radPanel3);
			this.radSpinEditorPeakPower.Location = new System.Drawing.Point(432, 20);
			this.radGroupBox2.Controls.Add(this.radSpinEditorPeakPower);
			this.radLabelPIPWatts.Location = new System.Drawing.Point(518, 20);
			this.radGroupBox2.Controls.Add(this.radLabelPIPWatts);
			this.radLabel5.Location = new System.Drawing.Point(574, 20);
			this.radGroupBox2.Controls.Add(this.radLabel5);
			this.pictureBoxIntensityLow.Location = new System.Drawing.Point(6, 6);
			this.radPanel3.Controls.Add(this.pictureBoxIntensityLow);
			this.trackBarPeakPower.Location = new System.Drawing.Point(36, 6);
			this.radPanel3.Controls.Add(this.trackBarPeakPower);
			this.pictureBoxIntensityHigh.Location = new System.Drawing.Point(362, 6);
			this.radPanel3.Controls.Add(this.pictureBoxIntensityHigh);
			this.radPanel4.Location = new System.Drawing.Point(6, 20);
			this.radGroupBox3.Controls.Add(this.radPanel4);
			this.radSpinEditorCyclesPerBurst.Location = new System.Drawing.Point(432, 20);
			this.radGroupBox3.Controls.Add(this.radSpinEditorCyclesPerBurst);
			this.radLabelCyclesPerBurstCount.Location = new System.Drawing.Point(518, 20);
			this.radGroupBox3.Controls.Add(this.radLabelCyclesPerBurstCount);
			this.radLabel4.Location = new System.Drawing.Point(574, 20);
			this.radGroupBox3.Controls.Add(this.radLabel4);
			this.pictureBoxCyclesperBurstLow.Location = new System.Drawing.Point(6, 6);
			this.radPanel4.Controls.Add(this.pictureBoxCyclesperBurstLow);
			this.trackBarCyclesPerBurst.Location = new System.Drawing.Point(36, 6);
			this.radPanel4.Controls.Add(this.trackBarCyclesPerBurst);
			this.pictureBoxCyclesperBurstHigh.Location = new System.Drawing.Point(362, 6);
			this.radPanel4.Controls.Add(this.pictureBoxCyclesperBurstHigh);
			this.radPanel5.Location = new System.Drawing.Point(6, 20);
			this.radGroupBoxDuration.Controls.Add(this.radPanel5);
			this.radSpinEditorDuration.Location = new System.Drawing.Point(432, 20);
			this.radGroupBoxDuration.Controls.Add(this.radSpinEditorDuration);
			this.radLabelDurationsSeconds.Location = new System.Drawing.Point(518, 20);
			this.radGroupBoxDuration.Controls.Add(this.radLabelDurationsSeconds);
			this.radLabel1.Location = new System.Drawing.Point(574, 20);
			this.radGroupBoxDuration.Controls.Add(this.radLabel1);
			this.pictureBoxDurationLow.Location = new System.Drawing.Point(6, 6);
			this.radPanel5.Controls.Add(this.pictureBoxDurationLow);
			this.trackBarDuration.Location = new System.Drawing.Point(36, 6);
			this.radPanel5.Controls.Add(this.trackBarDuration);
			this.pictureBoxDurationHigh.Location = new System.Drawing.Point(362, 6);
			this.radPanel5.Controls.Add(this.pictureBoxDurationHigh);
			this.radPanel6.Location = new System.Drawing.Point(6, 20);
			this.radGroupBox4.Controls.Add(this.radPanel6);
			this.lblAvgPower.Location = new System.Drawing.Point(432, 20);
			this.radGroupBox4.Controls.Add(this.lblAvgPower);
			this.radLabelAIPWats.Location = new System.Drawing.Point(488, 20);
			this.radGroupBox4.Controls.Add(this.radLabelAIPWats);
			this.radLabel2.Location = new System.Drawing.Point(544, 20);
			this.radGroupBox4.Controls.Add(this.radLabel2);
			this.pictureBox3.Location = new System.Drawing.Point(6, 6);
			this.radPanel6.Controls.Add(this.pictureBox3);
			this.trackBarAveragePower.Location = new System.Drawing.Point(36, 6);
			this.radPanel6.Controls.Add(this.trackBarAveragePower);
			this.pictureBox4.Location = new System.Drawing.Point(362, 6);
			this.radPanel6.Controls.Add(this.pictureBox4);
			this.trackBarDutyFactor.Scroll += this.trackBarDutyFactor_Scroll;
			this.trackBarPeakPower.Scroll += this.trackBarPeakPower_Scroll;
			this.trackBarCyclesPerBurst.Scroll += this.trackBarCyclesPerBurst_Scroll;
			this.trackBarDuration.Scroll += this.trackBarDuration_Scroll;
			this.radSpinEditorDutyFactor.ValueChanged += this.radSpinEditorDutyFactor_ValueChanged;
			this.radSpinEditorPeakPower.ValueChanged += this.radSpinEditorPeakPower_ValueChanged;
			this.radSpinEditorCyclesPerBurst.ValueChanged += this.radSpinEditorCyclesPerBurst_ValueChanged;
			this.radSpinEditorDuration.ValueChanged += this.radSpinEditorDuration_ValueChanged;
			this.pictureBoxCyclesperBurstLow.Click += this.pictureBoxCyclesperBurstLow_Click;
			this.pictureBoxCyclesperBurstHigh.Click += this.pictureBoxCyclesperBurstHigh_Click;
			this.pictureBoxDutyFactorLow.Click += this.pictureBoxDutyFactorLow_Click;
			this.pictureBoxDutyFactorHigh.Click += this.pictureBoxDutyFactorHigh_Click;
			this.pictureBoxIntensityLow.Click += this.pictureBoxIntensityLow_Click;
			this.pictureBoxIntensityHigh.Click += this.pictureBoxIntensityHigh_Click;
			this.pictureBoxDurationLow.Click += this.pictureBoxDurationLow_Click;
			this.pictureBoxDurationHigh.Click += this.pictureBoxDurationHigh_Click;
			this.Size = new System.Drawing.Size(660, 440);
			this.Name = "TreatmentSettingsPanel";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

        private RadGroupBox radGroupBox1;
        private RadPanel radPanel2;
        private Label lblDutyFactor11;
        private Label lblDutyFactor10;
        private Label lblDutyFactor9;
        private Label lblDutyFactor8;
        private Label lblDutyFactor7;
        private Label lblDutyFactor6;
        private Label lblDutyFactor5;
        private Label lblDutyFactor4;
        private Label lblDutyFactor3;
        private Label lblDutyFactor2;
        private Label lblDutyFactor1;
        private PictureBox pictureBoxDutyFactorLow;
        private PictureBox pictureBoxDutyFactorHigh;
        private DecimalTrackBar trackBarDutyFactor;
        private RadLabel radLabel7;
        private RadSpinEditor radSpinEditorDutyFactor;
        private RadGroupBox radGroupBox2;
        private RadLabel radLabel5;
        private RadPanel radPanel3;
        private Label lblPower11;
        private Label lblPower10;
        private Label lblPower9;
        private Label lblPower8;
        private Label lblPower7;
        private Label lblPower6;
        private Label lblPower5;
        private Label lblPower4;
        private Label lblPower3;
        private Label lblPower1;
        private PictureBox pictureBoxIntensityLow;
        private PictureBox pictureBoxIntensityHigh;
        private DecimalTrackBar trackBarPeakPower;
        private RadSpinEditor radSpinEditorPeakPower;
        private RadGroupBox radGroupBox3;
        private RadLabel radLabel4;
        private RadPanel radPanel4;
        private Label label34;
        private Label label33;
        private Label label32;
        private Label label31;
        private Label label30;
        private Label label29;
        private Label label28;
        private Label label27;
        private Label label26;
        private Label label25;
        private Label label24;
        private PictureBox pictureBoxCyclesperBurstLow;
        private PictureBox pictureBoxCyclesperBurstHigh;
        private System.Windows.Forms.TrackBar trackBarCyclesPerBurst;
        private RadSpinEditor radSpinEditorCyclesPerBurst;
        private RadGroupBox radGroupBoxDuration;
        private RadSpinEditor radSpinEditorDuration;
        private RadPanel radPanel5;
        private Label label4;
        private Label label15;
        private Label label14;
        private Label label13;
        private Label label12;
        private Label label11;
        private Label label10;
        private Label label9;
        private Label label7;
        private Label label5;
        private Label label3;
        private Label label2;
        private Label label38;
        private PictureBox pictureBoxDurationLow;
        private PictureBox pictureBoxDurationHigh;
        private DecimalTrackBar trackBarDuration;
        private RadLabel radLabel1;
        private RadPanel radPanel1;
        private RadGroupBox radGroupBox4;
        private RadPanel radPanel6;
        private Label lblAvgPower10;
        private Label lblAvgPower9;
        private Label lblAvgPower8;
        private Label lblAvgPower7;
        private Label lblAvgPower6;
        private Label lblAvgPower5;
        private Label lblAvgPower4;
        private Label lblAvgPower3;
        private Label lblAvgPower2;
        private Label lblAvgPower1;
        private PictureBox pictureBox4;
        private RadLabel radLabel2;
        private Label lblAvgPower11;
        private PictureBox pictureBox3;
        private CustomTrackBar trackBarAveragePower;
        private Label lblAvgPower;
        private Label lblPower2;
        private RadLabel radLabelDutyFactorPercent;
        private RadLabel radLabelPIPWatts;
        private RadLabel radLabelAIPWats;
        private RadLabel radLabelCyclesPerBurstCount;
        private RadLabel radLabelDurationsSeconds;
    }
}
