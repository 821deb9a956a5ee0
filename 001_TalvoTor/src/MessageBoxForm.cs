/*
 * Modal message box with a caption, a message and one button per Buttons entry. Instance is the
 * last one created, so status and run screens can update or hide an open box.
 */
using System.Drawing;
using System.Windows.Forms;

namespace TalvoTor
{
    public class MessageBoxForm : Form
    {
        public static MessageBoxForm Instance = null;
        private Label labelMessage = new Label();
        private FlowLayoutPanel panelButtons = new FlowLayoutPanel();
        private string[] _buttons = new string[] { "&OK" };

        public MessageBoxForm(Form owner)
        {
            Owner = owner;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(420, 160);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            labelMessage.Dock = DockStyle.Fill;
            labelMessage.TextAlign = ContentAlignment.MiddleCenter;
            panelButtons.Dock = DockStyle.Bottom;
            panelButtons.Height = 40;
            panelButtons.FlowDirection = FlowDirection.RightToLeft;
            Controls.Add(labelMessage);
            Controls.Add(panelButtons);
            Buttons = _buttons;
            Instance = this;
        }

        public string Message
        {
            get { return labelMessage.Text; }
            set { labelMessage.Text = value; }
        }

        /// <summary>
        /// One button per entry; the first closes the box with OK, the others with Cancel.
        /// </summary>
        public string[] Buttons
        {
            get { return _buttons; }
            set
            {
                _buttons = value;
                panelButtons.Controls.Clear();
                for (int i = _buttons.Length - 1; i >= 0; i--)
                    panelButtons.Controls.Add(new Button { Text = _buttons[i], DialogResult = i == 0 ? DialogResult.OK : DialogResult.Cancel });
            }
        }
    }
}
