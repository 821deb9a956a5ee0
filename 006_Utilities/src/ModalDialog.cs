using System;
using System.Windows.Forms;
using System.Drawing;

namespace Utilities
{
    //************
    //  This provides a Modal Dialog Form to allow a user control to show itself
    //************
    public class ModalDialog : Form
    {
        /// <summary>
        /// Creates an empty dialog.
        /// </summary>
        public ModalDialog()
        {
            // do nothing
        }
        /// <summary>
        /// This .ctor() shows the user control 
        /// </summary>
        /// <param name="theControl"></param>
        public ModalDialog(UserControl theControl)
        {
            this.Controls.Add(theControl);

            // create buttons
            Button b = new Button();
            b.Text = "Save";
            int x = (int)(theControl.Width / 2.0 - b.Width - 15.0);
            int y = (int)(theControl.Height + b.Height);
            Point p = new Point(x, y);
            b.Location = p;
            b.Click += new EventHandler(OnSaveButton);
            this.Controls.Add(b);

            Button c = new Button();
            c.Text = "Cancel";
            x = (int)((theControl.Width / 2.0 + c.Width + 15.0));
            y = (int)(theControl.Height + c.Height);
            p = new Point(x, y);
            c.Location = p;
            c.Click += new EventHandler(OnCancelButton);
            this.Controls.Add(c);

            // set size
            this.Height = (int)(theControl.Height + 5 * b.Height);
            this.Width = theControl.Width;

            // set title
            this.Text = theControl.Name;
        }
        /// <summary>
        /// Events to be fired when the save button is pressed.
        /// </summary>
        private void OnSaveButton(object sender, EventArgs e)
        {
            // the save button was pressed.
            if (SaveButton_Pressed != null)
            {
                SaveButton_Pressed(sender, e);
            }
            // close the dialog box.
            this.Close();
        }
        /// <summary>
        /// Events to be fired when the cancel button is pressed.
        /// </summary>
        private void OnCancelButton(object sender, EventArgs e)
        {
            // the cancel button was pressed.
            if (CancelButton_Pressed != null)
            {
                CancelButton_Pressed(sender, e);
            }
            // close the dialog box.
            this.Close();
        }
        // events
        public event EventHandler SaveButton_Pressed;
        public event EventHandler CancelButton_Pressed;
    }
}
