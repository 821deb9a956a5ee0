namespace TalvoTor
{
    partial class AboutPanel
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.linkLabel = new System.Windows.Forms.LinkLabel();
            this.richTextBoxCompanyInfo = new System.Windows.Forms.RichTextBox();
            this.lblVersionNumber = new Telerik.WinControls.UI.RadLabel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblTransducerImpedance = new Telerik.WinControls.UI.RadLabel();
            this.radLabel12 = new Telerik.WinControls.UI.RadLabel();
            this.lblTransducerFrequency = new Telerik.WinControls.UI.RadLabel();
            this.radLabel10 = new Telerik.WinControls.UI.RadLabel();
            this.lblTransducerSerialNo = new Telerik.WinControls.UI.RadLabel();
            this.radLabel8 = new Telerik.WinControls.UI.RadLabel();
            this.lblPowerBoardSerialNo = new Telerik.WinControls.UI.RadLabel();
            this.radLabel7 = new Telerik.WinControls.UI.RadLabel();
            this.lblControllerBoardSerialNo = new Telerik.WinControls.UI.RadLabel();
            this.radLabel6 = new Telerik.WinControls.UI.RadLabel();
            this.lblPowerBoardVersion = new Telerik.WinControls.UI.RadLabel();
            this.lblControllerBoardVersion = new Telerik.WinControls.UI.RadLabel();
            this.lblUnitType = new Telerik.WinControls.UI.RadLabel();
            this.lblSerialNumber = new Telerik.WinControls.UI.RadLabel();
            this.radLabel4 = new Telerik.WinControls.UI.RadLabel();
            this.radLabel3 = new Telerik.WinControls.UI.RadLabel();
            this.radLabel2 = new Telerik.WinControls.UI.RadLabel();
            this.radLabel1 = new Telerik.WinControls.UI.RadLabel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.centeredPanel1 = new CenteredPanel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.centeredPanel2 = new CenteredPanel();
            this.radButtonHelp = new Telerik.WinControls.UI.RadButton();
            this.radButtonServiceInformation = new Telerik.WinControls.UI.RadButton();
            ((System.ComponentModel.ISupportInitialize)(this.lblVersionNumber)).BeginInit();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lblTransducerImpedance)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radLabel12)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblTransducerFrequency)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radLabel10)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblTransducerSerialNo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radLabel8)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblPowerBoardSerialNo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radLabel7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblControllerBoardSerialNo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radLabel6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblPowerBoardVersion)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblControllerBoardVersion)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblUnitType)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSerialNumber)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radLabel4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radLabel3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radLabel2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radLabel1)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.centeredPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panel2.SuspendLayout();
            this.centeredPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.radButtonHelp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radButtonServiceInformation)).BeginInit();
            this.SuspendLayout();
            // 
            // linkLabel
            // 
            this.linkLabel.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.linkLabel.Location = new System.Drawing.Point(0, 77);
            this.linkLabel.Margin = new System.Windows.Forms.Padding(0);
            this.linkLabel.Name = "linkLabel";
            this.linkLabel.Size = new System.Drawing.Size(163, 18);
            this.linkLabel.TabIndex = 37;
            this.linkLabel.TabStop = true;
            this.linkLabel.Text = "http://www.instrument-vendor.example";
            this.linkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
            // 
            // richTextBoxCompanyInfo
            // 
            this.richTextBoxCompanyInfo.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.richTextBoxCompanyInfo.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.richTextBoxCompanyInfo.Cursor = System.Windows.Forms.Cursors.No;
            this.richTextBoxCompanyInfo.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.richTextBoxCompanyInfo.Location = new System.Drawing.Point(3, 3);
            this.richTextBoxCompanyInfo.Name = "richTextBoxCompanyInfo";
            this.richTextBoxCompanyInfo.ReadOnly = true;
            this.richTextBoxCompanyInfo.Size = new System.Drawing.Size(207, 71);
            this.richTextBoxCompanyInfo.TabIndex = 36;
            this.richTextBoxCompanyInfo.Text = "";
            // 
            // lblVersionNumber
            // 
            this.lblVersionNumber.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblVersionNumber.Location = new System.Drawing.Point(274, 90);
            this.lblVersionNumber.Name = "lblVersionNumber";
            this.lblVersionNumber.Size = new System.Drawing.Size(62, 23);
            this.lblVersionNumber.TabIndex = 33;
            this.lblVersionNumber.Text = "Version";
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(230)))), ((int)(((byte)(230)))));
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.lblTransducerImpedance);
            this.panel1.Controls.Add(this.radLabel12);
            this.panel1.Controls.Add(this.lblTransducerFrequency);
            this.panel1.Controls.Add(this.radLabel10);
            this.panel1.Controls.Add(this.lblTransducerSerialNo);
            this.panel1.Controls.Add(this.radLabel8);
            this.panel1.Controls.Add(this.lblPowerBoardSerialNo);
            this.panel1.Controls.Add(this.radLabel7);
            this.panel1.Controls.Add(this.lblControllerBoardSerialNo);
            this.panel1.Controls.Add(this.radLabel6);
            this.panel1.Controls.Add(this.lblPowerBoardVersion);
            this.panel1.Controls.Add(this.lblControllerBoardVersion);
            this.panel1.Controls.Add(this.lblUnitType);
            this.panel1.Controls.Add(this.lblSerialNumber);
            this.panel1.Controls.Add(this.radLabel4);
            this.panel1.Controls.Add(this.radLabel3);
            this.panel1.Controls.Add(this.radLabel2);
            this.panel1.Controls.Add(this.radLabel1);
            this.panel1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.panel1.Location = new System.Drawing.Point(68, 123);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(475, 210);
            this.panel1.TabIndex = 34;
            // 
            // lblTransducerImpedance
            // 
            this.lblTransducerImpedance.Location = new System.Drawing.Point(233, 179);
            this.lblTransducerImpedance.Name = "lblTransducerImpedance";
            this.lblTransducerImpedance.Size = new System.Drawing.Size(65, 19);
            this.lblTransducerImpedance.TabIndex = 17;
            this.lblTransducerImpedance.Text = "radLabel5";
            // 
            // radLabel12
            // 
            this.radLabel12.Location = new System.Drawing.Point(13, 179);
            this.radLabel12.Name = "radLabel12";
            this.radLabel12.Size = new System.Drawing.Size(148, 19);
            this.radLabel12.TabIndex = 16;
            this.radLabel12.Text = "Transducer Impedance:";
            // 
            // lblTransducerFrequency
            // 
            this.lblTransducerFrequency.Location = new System.Drawing.Point(233, 158);
            this.lblTransducerFrequency.Name = "lblTransducerFrequency";
            this.lblTransducerFrequency.Size = new System.Drawing.Size(65, 19);
            this.lblTransducerFrequency.TabIndex = 15;
            this.lblTransducerFrequency.Text = "radLabel5";
            // 
            // radLabel10
            // 
            this.radLabel10.Location = new System.Drawing.Point(13, 158);
            this.radLabel10.Name = "radLabel10";
            this.radLabel10.Size = new System.Drawing.Size(222, 19);
            this.radLabel10.TabIndex = 14;
            this.radLabel10.Text = "Transducer Center Frequency (kHz):";
            // 
            // lblTransducerSerialNo
            // 
            this.lblTransducerSerialNo.Location = new System.Drawing.Point(233, 137);
            this.lblTransducerSerialNo.Name = "lblTransducerSerialNo";
            this.lblTransducerSerialNo.Size = new System.Drawing.Size(65, 19);
            this.lblTransducerSerialNo.TabIndex = 13;
            this.lblTransducerSerialNo.Text = "radLabel5";
            // 
            // radLabel8
            // 
            this.radLabel8.Location = new System.Drawing.Point(13, 137);
            this.radLabel8.Name = "radLabel8";
            this.radLabel8.Size = new System.Drawing.Size(165, 19);
            this.radLabel8.TabIndex = 12;
            this.radLabel8.Text = "Transducer Serial Number:";
            // 
            // lblPowerBoardSerialNo
            // 
            this.lblPowerBoardSerialNo.Location = new System.Drawing.Point(233, 95);
            this.lblPowerBoardSerialNo.Name = "lblPowerBoardSerialNo";
            this.lblPowerBoardSerialNo.Size = new System.Drawing.Size(65, 19);
            this.lblPowerBoardSerialNo.TabIndex = 11;
            this.lblPowerBoardSerialNo.Text = "radLabel5";
            // 
            // radLabel7
            // 
            this.radLabel7.Location = new System.Drawing.Point(13, 95);
            this.radLabel7.Name = "radLabel7";
            this.radLabel7.Size = new System.Drawing.Size(174, 19);
            this.radLabel7.TabIndex = 10;
            this.radLabel7.Text = "Power Board Serial Number:";
            // 
            // lblControllerBoardSerialNo
            // 
            this.lblControllerBoardSerialNo.Location = new System.Drawing.Point(233, 53);
            this.lblControllerBoardSerialNo.Name = "lblControllerBoardSerialNo";
            this.lblControllerBoardSerialNo.Size = new System.Drawing.Size(65, 19);
            this.lblControllerBoardSerialNo.TabIndex = 9;
            this.lblControllerBoardSerialNo.Text = "radLabel5";
            // 
            // radLabel6
            // 
            this.radLabel6.Location = new System.Drawing.Point(13, 53);
            this.radLabel6.Name = "radLabel6";
            this.radLabel6.Size = new System.Drawing.Size(195, 19);
            this.radLabel6.TabIndex = 8;
            this.radLabel6.Text = "Controller Board Serial Number:";
            // 
            // lblPowerBoardVersion
            // 
            this.lblPowerBoardVersion.Location = new System.Drawing.Point(233, 116);
            this.lblPowerBoardVersion.Name = "lblPowerBoardVersion";
            this.lblPowerBoardVersion.Size = new System.Drawing.Size(65, 19);
            this.lblPowerBoardVersion.TabIndex = 7;
            this.lblPowerBoardVersion.Text = "radLabel5";
            // 
            // lblControllerBoardVersion
            // 
            this.lblControllerBoardVersion.Location = new System.Drawing.Point(233, 74);
            this.lblControllerBoardVersion.Name = "lblControllerBoardVersion";
            this.lblControllerBoardVersion.Size = new System.Drawing.Size(65, 19);
            this.lblControllerBoardVersion.TabIndex = 6;
            this.lblControllerBoardVersion.Text = "radLabel5";
            // 
            // lblUnitType
            // 
            this.lblUnitType.Location = new System.Drawing.Point(233, 11);
            this.lblUnitType.Name = "lblUnitType";
            this.lblUnitType.Size = new System.Drawing.Size(65, 19);
            this.lblUnitType.TabIndex = 5;
            this.lblUnitType.Text = "radLabel5";
            // 
            // lblSerialNumber
            // 
            this.lblSerialNumber.Location = new System.Drawing.Point(233, 32);
            this.lblSerialNumber.Name = "lblSerialNumber";
            this.lblSerialNumber.Size = new System.Drawing.Size(65, 19);
            this.lblSerialNumber.TabIndex = 4;
            this.lblSerialNumber.Text = "radLabel5";
            // 
            // radLabel4
            // 
            this.radLabel4.Location = new System.Drawing.Point(13, 116);
            this.radLabel4.Name = "radLabel4";
            this.radLabel4.Size = new System.Drawing.Size(134, 19);
            this.radLabel4.TabIndex = 3;
            this.radLabel4.Text = "Power Board Version:";
            // 
            // radLabel3
            // 
            this.radLabel3.Location = new System.Drawing.Point(13, 74);
            this.radLabel3.Name = "radLabel3";
            this.radLabel3.Size = new System.Drawing.Size(155, 19);
            this.radLabel3.TabIndex = 2;
            this.radLabel3.Text = "Controller Board Version:";
            // 
            // radLabel2
            // 
            this.radLabel2.Location = new System.Drawing.Point(13, 11);
            this.radLabel2.Name = "radLabel2";
            this.radLabel2.Size = new System.Drawing.Size(68, 19);
            this.radLabel2.TabIndex = 1;
            this.radLabel2.Text = "Unit Type:";
            // 
            // radLabel1
            // 
            this.radLabel1.Location = new System.Drawing.Point(13, 32);
            this.radLabel1.Name = "radLabel1";
            this.radLabel1.Size = new System.Drawing.Size(95, 19);
            this.radLabel1.TabIndex = 0;
            this.radLabel1.Text = "Serial Number:";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.centeredPanel1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.centeredPanel2, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(617, 517);
            this.tableLayoutPanel1.TabIndex = 1;
            // 
            // centeredPanel1
            // 
            this.centeredPanel1.Controls.Add(this.pictureBox1);
            this.centeredPanel1.Controls.Add(this.lblVersionNumber);
            this.centeredPanel1.Controls.Add(this.panel1);
            this.centeredPanel1.Controls.Add(this.panel2);
            this.centeredPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.centeredPanel1.Gap = 10;
            this.centeredPanel1.Location = new System.Drawing.Point(3, 3);
            this.centeredPanel1.Name = "centeredPanel1";
            this.centeredPanel1.Orientation = System.Windows.Forms.Orientation.Vertical;
            this.centeredPanel1.Size = new System.Drawing.Size(611, 461);
            this.centeredPanel1.TabIndex = 0;
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackgroundImage = global::TalvoTor.Properties.Resources.AboutBox;
            this.pictureBox1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pictureBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureBox1.Location = new System.Drawing.Point(69, 19);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(473, 61);
            this.pictureBox1.TabIndex = 31;
            this.pictureBox1.TabStop = false;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.linkLabel);
            this.panel2.Controls.Add(this.richTextBoxCompanyInfo);
            this.panel2.Location = new System.Drawing.Point(194, 343);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(222, 99);
            this.panel2.TabIndex = 2;
            // 
            // centeredPanel2
            // 
            this.centeredPanel2.Controls.Add(this.radButtonHelp);
            this.centeredPanel2.Controls.Add(this.radButtonServiceInformation);
            this.centeredPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.centeredPanel2.Gap = 20;
            this.centeredPanel2.Location = new System.Drawing.Point(3, 470);
            this.centeredPanel2.Name = "centeredPanel2";
            this.centeredPanel2.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.centeredPanel2.Size = new System.Drawing.Size(611, 44);
            this.centeredPanel2.TabIndex = 1;
            // 
            // radButtonHelp
            // 
            this.radButtonHelp.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.radButtonHelp.ForeColor = System.Drawing.Color.Black;
            this.radButtonHelp.Location = new System.Drawing.Point(159, 10);
            this.radButtonHelp.Name = "radButtonHelp";
            this.radButtonHelp.RootElement.ForeColor = System.Drawing.Color.Black;
            this.radButtonHelp.Size = new System.Drawing.Size(130, 24);
            this.radButtonHelp.TabIndex = 1;
            this.radButtonHelp.Text = "View Help";
            this.radButtonHelp.Click += new System.EventHandler(this.radButtonHelp_Click);
            // 
            // radButtonServiceInformation
            // 
            this.radButtonServiceInformation.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.radButtonServiceInformation.ForeColor = System.Drawing.Color.Black;
            this.radButtonServiceInformation.Location = new System.Drawing.Point(309, 10);
            this.radButtonServiceInformation.Name = "radButtonServiceInformation";
            this.radButtonServiceInformation.RootElement.ForeColor = System.Drawing.Color.Black;
            this.radButtonServiceInformation.Size = new System.Drawing.Size(142, 24);
            this.radButtonServiceInformation.TabIndex = 0;
            this.radButtonServiceInformation.Text = "Service Information";
            this.radButtonServiceInformation.Click += new System.EventHandler(this.radButtonServiceInformation_Click);
            // 
            // AboutPanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "AboutPanel";
            this.Size = new System.Drawing.Size(617, 517);
            this.Load += new System.EventHandler(this.AboutPanel_Load);
            ((System.ComponentModel.ISupportInitialize)(this.lblVersionNumber)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lblTransducerImpedance)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radLabel12)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblTransducerFrequency)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radLabel10)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblTransducerSerialNo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radLabel8)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblPowerBoardSerialNo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radLabel7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblControllerBoardSerialNo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radLabel6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblPowerBoardVersion)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblControllerBoardVersion)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblUnitType)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSerialNumber)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radLabel4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radLabel3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radLabel2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radLabel1)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.centeredPanel1.ResumeLayout(false);
            this.centeredPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panel2.ResumeLayout(false);
            this.centeredPanel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.radButtonHelp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radButtonServiceInformation)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private Telerik.WinControls.UI.RadLabel lblPowerBoardVersion;
        private Telerik.WinControls.UI.RadLabel lblControllerBoardVersion;
        private Telerik.WinControls.UI.RadLabel lblUnitType;
        private Telerik.WinControls.UI.RadLabel lblSerialNumber;
        private Telerik.WinControls.UI.RadLabel radLabel4;
        private Telerik.WinControls.UI.RadLabel radLabel3;
        private Telerik.WinControls.UI.RadLabel radLabel2;
        private Telerik.WinControls.UI.RadLabel radLabel1;
        private System.Windows.Forms.PictureBox pictureBox1;
        private Telerik.WinControls.UI.RadLabel lblVersionNumber;
        private Telerik.WinControls.UI.RadLabel lblPowerBoardSerialNo;
        private Telerik.WinControls.UI.RadLabel radLabel7;
        private Telerik.WinControls.UI.RadLabel lblControllerBoardSerialNo;
        private Telerik.WinControls.UI.RadLabel radLabel6;
        private Telerik.WinControls.UI.RadLabel lblTransducerImpedance;
        private Telerik.WinControls.UI.RadLabel radLabel12;
        private Telerik.WinControls.UI.RadLabel lblTransducerFrequency;
        private Telerik.WinControls.UI.RadLabel radLabel10;
        private Telerik.WinControls.UI.RadLabel lblTransducerSerialNo;
        private Telerik.WinControls.UI.RadLabel radLabel8;
        private System.Windows.Forms.RichTextBox richTextBoxCompanyInfo;
        private System.Windows.Forms.LinkLabel linkLabel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private CenteredPanel centeredPanel1;
        private CenteredPanel centeredPanel2;
        private Telerik.WinControls.UI.RadButton radButtonServiceInformation;
        private System.Windows.Forms.Panel panel2;
        private Telerik.WinControls.UI.RadButton radButtonHelp;
    }
}
