/*
 * Small dialogs of the login and user screens: UserAuthenticationForm asks for a user name and
 * password; UserAddForm edits one user's name, password and roles.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Utilities;

namespace TalvoTor
{
    /// <summary>
    /// Only collects the two texts and checks nothing itself: OK (button or Enter) closes with OK,
    /// Cancel (button or Esc) closes with Cancel. UserLoginManager.Login(bool, out, out) shows it,
    /// and on OK it passes UserName and Password to Login(string, string, bool).
    /// </summary>
    public class UserAuthenticationForm : Form
    {
        private TextBox textBoxUserName = new TextBox { Location = new Point(110, 12), Width = 180 };
        private TextBox textBoxPassword = new TextBox { Location = new Point(110, 42), Width = 180, UseSystemPasswordChar = true };

        public UserAuthenticationForm()
        {
            Text = "Log In";
            ClientSize = new Size(310, 120);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(130, 80) };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(215, 80) };
            Controls.AddRange(new Control[] { new Label { Text = "User name:", Location = new Point(10, 15), AutoSize = true }, textBoxUserName,
                new Label { Text = "Password:", Location = new Point(10, 45), AutoSize = true }, textBoxPassword, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>
        /// Returns the raw text, untrimmed, so leading or trailing spaces become part of the name
        /// being checked. UserAddForm.GetObject trims its name instead.
        /// </summary>
        public string UserName { get { return textBoxUserName.Text; } }
        public string Password { get { return textBoxPassword.Text; } }
    }

    /// <summary>
    /// Edits a private User rather than the caller's object. SetObject loads a user into _user and
    /// the controls, and GetObject builds a new User from _user plus the edited name, password and
    /// checked roles.
    /// </summary>
    public class UserAddForm : Form
    {
        private TextBox textBoxUserName = new TextBox { Location = new Point(110, 12), Width = 200 };
        private TextBox textBoxPassword = new TextBox { Location = new Point(110, 42), Width = 200, UseSystemPasswordChar = true };
        private CheckedListBox listRoles = new CheckedListBox { Location = new Point(110, 72), Size = new Size(200, 150), CheckOnClick = true };
        /// <summary>
        /// For a new entry this default user carries the creation stamp set in the constructor.
        /// GetObject starts from _user, so that stamp reaches the result; SetObject replaces it.
        /// </summary>
        private User _user = new User();

        public UserAddForm()
        {
            Text = "Add User";
            _user.CreatedOn = DateTime.Now;
            // CreatedBy is set only when an instrument exists and someone is logged in; otherwise
            // it keeps whatever the User constructor gives.
            if (Global.Instrument != null && Global.Instrument.LoggedInUser != null) _user.CreatedBy = Global.Instrument.LoggedInUser.UserName;
            ClientSize = new Size(330, 270);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            // Adds one item per User.Role value in enum order. The items are the boxed enum
            // values, which SetObject and GetObject cast back to User.Role.
            foreach (User.Role role in Enum.GetValues(typeof(User.Role)))
                listRoles.Items.Add(role);
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(150, 232) };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(235, 232) };
            Controls.AddRange(new Control[] { new Label { Text = "User name:", Location = new Point(10, 15), AutoSize = true }, textBoxUserName,
                new Label { Text = "Password:", Location = new Point(10, 45), AutoSize = true }, textBoxPassword,
                new Label { Text = "Roles:", Location = new Point(10, 75), AutoSize = true }, listRoles, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>
        /// Only a setter: true disables the control, but GetObject still reads its current text or
        /// checks.
        /// </summary>
        public bool DisableUserName { set { textBoxUserName.Enabled = !value; } }
        public bool DisableUserRole { set { listRoles.Enabled = !value; } }

        public void SetObject(User user)
        {
            // Keeps its own User built from the given one, so fields the dialog does not edit,
            // such as creation and edit stamps and last login, carry over into GetObject.
            _user = new User(ref user);
            textBoxUserName.Text = user.UserName;
            // Shows the stored password in plain form inside the masked box; GetObject encrypts
            // whatever the box then holds.
            textBoxPassword.Text = SecurityUtils.Decrypt(user.EncryptedPassword);
            // Each role item is checked exactly when the user has that role, so a previous check
            // state never survives.
            for (int i = 0; i < listRoles.Items.Count; i++)
                listRoles.SetItemChecked(i, user.HasRole((User.Role)listRoles.Items[i]));
        }

        public User GetObject()
        {
            // Starts from _user through the same constructor SetObject uses, then overwrites only
            // the name, password and roles.
            User user = new User(ref _user);
            // Trims the name, so "  bob " is stored as "bob"; the password is taken untrimmed.
            user.UserName = textBoxUserName.Text.Trim();
            user.EncryptedPassword = SecurityUtils.Encrypt(textBoxPassword.Text);
            // Replaces the roles wholesale with the checked items in list order; if nothing is
            // checked, the user has no roles.
            user.UserRoles.Clear();
            foreach (object role in listRoles.CheckedItems)
                user.UserRoles.Add((User.Role)role);
            return user;
        }
    }

    /// <summary>
    /// Asks for the name of a new folder.
    /// </summary>
    public class NewFolderForm : Form
    {
        private TextBox textBoxName = new TextBox { Location = new Point(100, 12), Width = 200 };

        public NewFolderForm()
        {
            Text = "New Folder";
            ClientSize = new Size(320, 80);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(140, 45) };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(225, 45) };
            Controls.AddRange(new Control[] { new Label { Text = "Folder name:", Location = new Point(10, 15), AutoSize = true }, textBoxName, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>
        /// Trimmed, so input made only of spaces gives an empty string, which the caller must
        /// reject itself.
        /// </summary>
        public string FolderName { get { return textBoxName.Text.Trim(); } }
    }

    /// <summary>
    /// Picks the order in which the selected wells are treated.
    /// </summary>
    public class SequenceForm : Form
    {
        private ListBox listPatterns = new ListBox { Dock = DockStyle.Fill };

        public SequenceForm()
        {
            Text = "Sequence";
            ClientSize = new Size(240, 200);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            StartPosition = FormStartPosition.Manual;
            foreach (PlateControl.TraversalPattern p in Enum.GetValues(typeof(PlateControl.TraversalPattern)))
                listPatterns.Items.Add(p);
            // The form has no buttons: a click that leaves an item selected closes it with OK, and
            // a click with no selection does nothing.
            listPatterns.Click += (s, e) => { if (listPatterns.SelectedItem != null) DialogResult = DialogResult.OK; };
            Controls.Add(listPatterns);
        }

        public PlateControl.TraversalPattern Sequence
        {
            // With no selection this returns the enum's zero value, which looks the same as a real
            // choice of that value.
            get { return listPatterns.SelectedItem == null ? default(PlateControl.TraversalPattern) : (PlateControl.TraversalPattern)listPatterns.SelectedItem; }
            // Selects the list item equal to the given value; boxed enum values compare by value.
            set { listPatterns.SelectedItem = value; }
        }
    }

    /// <summary>
    /// The LE form: SequenceControlLE's three pictures.
    /// </summary>
    public class SequenceFormLE : Form
    {
        private SequenceControlLE sequenceControl = new SequenceControlLE { Dock = DockStyle.Fill };

        public SequenceFormLE()
        {
            Text = "Sequence";
            ClientSize = new Size(300, 120);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            StartPosition = FormStartPosition.Manual;
            Controls.Add(sequenceControl);
            // Any selection change in the control closes the dialog with OK; Sequence then reads
            // the choice back from the control.
            sequenceControl.SelectionChanged += (s, e) => DialogResult = DialogResult.OK;
        }

        public PlateControl.TraversalPattern Sequence
        {
            get { return sequenceControl.Sequence; }
            set { sequenceControl.Sequence = value; }
        }
    }
}
