namespace TalvoTor
{
    partial class AnimationControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnimationControl));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.pictureAnimation = new Utilities.CustomerControls.AnimatedPicture();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.pictureAnimation, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(340, 351);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // pictureAnimation
            // 
            this.pictureAnimation.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pictureAnimation.BaseImage = global::TalvoTor.Properties.Resources.s_machine1;
            this.pictureAnimation.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureAnimation.Interval = 25;
            this.pictureAnimation.IsRunning = false;
            this.pictureAnimation.Items = ((System.Collections.Generic.List<System.Drawing.Image>)(resources.GetObject("pictureAnimation.Items")));
            this.pictureAnimation.Location = new System.Drawing.Point(3, 3);
            this.pictureAnimation.Name = "pictureAnimation";
            this.pictureAnimation.Size = new System.Drawing.Size(334, 345);
            this.pictureAnimation.TabIndex = 1;
            // 
            // AnimationControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.DoubleBuffered = true;
            this.Name = "SonolabAnimationControl";
            this.Size = new System.Drawing.Size(340, 351);
            this.Load += new System.EventHandler(this.SonolabAnimationControl_Load);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private Utilities.CustomerControls.AnimatedPicture pictureAnimation;
    }
}
