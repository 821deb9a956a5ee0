/*
 * A Windows Forms control lets the user pick a well traversal order by clicking one of three
 * pictures. Each picture's Tag holds its TraversalPattern, and one shared click handler stores
 * that value in Sequence, then raises SelectionChanged with the clicked picture as sender. A key
 * handler closes the parent form when Escape is pressed.
 */
using System;
using System.Windows.Forms;
using TraversalPattern = TalvoTor.PlateControl.TraversalPattern;

namespace TalvoTor
{
    internal partial class SequenceControlLE : UserControl
    {
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.PictureBox pictureBox3;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.ImageList imageList1;
        private Telerik.WinControls.UI.RadGroupBox radGroupBox1;
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        public event SelectionChangedDelegate SelectionChanged;

        private TraversalPattern _sequencePattern;
        public TraversalPattern Sequence 
        { 
            get { return _sequencePattern; } 
            set { _sequencePattern = value; } 
        }

		public SequenceControlLE()
		{
            InitializeComponent();

            // set the tags
            pictureBox1.Tag = TraversalPattern.None;
            // The tags must be set before any click, because the handler unboxes Tag straight to
            // TraversalPattern.
            pictureBox2.Tag = TraversalPattern.ZLRTB;
            pictureBox3.Tag = TraversalPattern.ZLRBT;

            // pass to the click event below
            pictureBox1.Click += pictureBox_Click;
            pictureBox2.Click += pictureBox_Click;
            pictureBox3.Click += pictureBox_Click;
        }

        private void pictureBox_Click(object sender, EventArgs e)
        {
            if (sender is PictureBox)
            {
                PictureBox box = sender as PictureBox;
                // Sequence is updated before the event is raised, so subscribers reading Sequence
                // see the new choice.
                Sequence = (TraversalPattern)box.Tag;

                // call the player function
                if (SelectionChanged != null)
                    SelectionChanged(box, e);
            }
        }

        private void SequenceControlLE_KeyPress(object sender, KeyPressEventArgs e)
        {
            // 27 is the Escape character. Marking the key handled stops further default processing
            // of it before the containing form is closed.
            if (e.KeyChar == 27)
            {
                // don't write character apparently, just don't do esc stuff
                e.Handled = true;
                this.ParentForm.Close();
            }
        }
    }
}
