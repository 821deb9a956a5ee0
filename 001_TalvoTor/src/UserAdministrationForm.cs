/*
 * Lets an administrator edit a working copy of the account list that the caller loads with
 * SetUsers and reads back with GetUsers after the dialog closes with OK. The private list users_
 * and the grid are kept in step, and each grid row is matched back to its User by the name in
 * column 0. Add, remove, edit and role-cell edits change the list and set hasChanged_. Saving, or
 * answering Yes to the prompt on an unsaved cancel, is refused while login is enabled and no
 * account holds the Administrator role.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Utilities;


namespace TalvoTor
{
	/// <summary>
	/// Summary description for UserAdministrationForm.
	/// </summary>
	internal partial class UserAdministrationForm : Form
	{
		// users
		private bool hasChanged_;
		/// <summary>
		/// Holds every account passed to SetUsers, including the automation and device accounts
		/// that the grid never shows, so GetUsers hands those back unchanged. It stays null until
		/// SetUsers is called with a non-null array.
		/// </summary>
		private List<User> users_;
		private Telerik.WinControls.UI.RadPanel radPanel2;
		private Telerik.WinControls.UI.RadPanel radPanel3;
		private Telerik.WinControls.UI.RadButton radButtonNewUser;
		private Telerik.WinControls.UI.RadButton radButtonRemoveUser;
		private System.Windows.Forms.DataGridView dataGridView1;
		private CenteredLayoutPanel centeredLayoutPanel1;
		private Telerik.WinControls.UI.RadButton radButtonSave;
		private Telerik.WinControls.UI.RadButton radButtonCancel;
		private System.Windows.Forms.BindingSource roleBindingSource;
		private System.Windows.Forms.BindingSource roleBindingSource1;
		private Telerik.WinControls.UI.RadButton radButtonEditUser;
		private System.Windows.Forms.DataGridViewTextBoxColumn UserName;
		private System.Windows.Forms.DataGridViewTextBoxColumn Password;
		private System.Windows.Forms.DataGridViewTextBoxColumn columnRole;
		private System.Windows.Forms.DataGridViewTextBoxColumn LastLoggedIn;
		private System.Windows.Forms.DataGridViewTextBoxColumn LastEditedOn;
		private System.Windows.Forms.DataGridViewTextBoxColumn LastEditedBy;
		private System.Windows.Forms.DataGridViewTextBoxColumn CreatedOn;
		private System.Windows.Forms.DataGridViewTextBoxColumn CreatedBy;
		private System.Windows.Forms.DataGridViewTextBoxColumn Object;
		/// <summary>
		/// Stays false until the form's Load handler has pumped pending messages, so cell-edit
		/// events raised while the grid first lays out are ignored.
		/// </summary>
		private bool processEvents_;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private System.ComponentModel.IContainer components = null;


		public UserAdministrationForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Needs a prior SetUsers call with a non-null array; otherwise users_ is still null and
		/// this throws.
		/// </summary>
		public User[] GetUsers()
		{
			return users_.ToArray();
		}

		/// <summary>
		/// A null array leaves the list and the grid untouched. Otherwise the list is replaced by
		/// the given accounts and the grid is rebuilt from them.
		/// </summary>
		public void SetUsers(User[] users)
		{
			if (users == null)
				return;

			if (users_ == null)
				users_ = new List<User>();

			users_.Clear();
			users_.AddRange(users);

			dataGridView1.Rows.Clear();

			object[] f;
			foreach (User userItem in users_)
			{
				// don't show automation and device users
				if (!userItem.HasRole(User.Role.Automation) &&
				    !userItem.HasRole(User.Role.AutomationAdmin) &&
					!userItem.HasRole(User.Role.DeviceEmbedded) &&
					!userItem.HasRole(User.Role.DeviceCloudPrimary))
				{
					// Cells follow the grid's column order: name, password, role, last login, last
					// edit, editor, creation time, creator, and the User object itself in the last
					// cell.
					f = new object[9];
					f[0] = userItem.UserName;
					f[1] = SecurityUtils.Decrypt(userItem.EncryptedPassword);
					f[2] = userItem.GetRoleValue();
					// DateTime.MinValue means the account has never logged in. Any other value is
					// shown as the month/day/two-digit-year date, a dash, and the short time.
					if (userItem.LastLoggedIn.CompareTo(DateTime.MinValue) == 0)
						f[3] = SystemSettings.NOT_APPLICABLE;
					else
						f[3] = userItem.LastLoggedIn.ToString("MM/dd/yy") + " - " +
													userItem.LastLoggedIn.ToShortTimeString();

					if (userItem.LastEditedOn.CompareTo(DateTime.MinValue) == 0)
						f[4] = SystemSettings.NOT_APPLICABLE;
					else
						f[4] = userItem.LastEditedOn.ToString("MM/dd/yy") + " - " +
													userItem.LastEditedOn.ToShortTimeString();

					if (String.IsNullOrEmpty(userItem.LastEditedBy))
						f[5] = "N/A";
					else
						f[5] = userItem.LastEditedBy;

					f[6] = userItem.CreatedOn.ToString("MM/dd/yy") + " - " +
												userItem.CreatedOn.ToShortTimeString();

					if (String.IsNullOrEmpty(userItem.CreatedBy))
						f[7] = "N/A";
					else
						f[7] = userItem.CreatedBy;

					f[8] = userItem;
					dataGridView1.Rows.Add(f);
				}
			}
		}

		private void radButtonNewUser_Click(object sender, EventArgs e)
		{
			if (InvokeRequired)
			{
				// When called off the UI thread, the handler re-queues itself on the UI thread and
				// returns at once.
				BeginInvoke(new ClickDelegate(radButtonNewUser_Click));
				return;
			}

			if (sender is Telerik.WinControls.UI.RadButton)
			{
				UserAddForm addUserForm = new UserAddForm();
				DialogResult d = addUserForm.ShowDialog();
				if (d == DialogResult.OK)
				{
					User usr = addUserForm.GetObject();

					// The comparison is case-sensitive, so only the exact name "admin" is refused,
					// and in that case nothing is added to the list or the grid.
					if (usr.UserName.Equals("admin"))
					{
						MessageBox.Show("\"admin\" user already exists");
						return;
					}

					// The account goes into users_ before its row is added, so the list and the
					// grid grow together.
					users_.Add(usr);

					object[] f = new object[9];
					f[0] = usr.UserName;
					f[1] = SecurityUtils.Decrypt(usr.EncryptedPassword);
					f[2] = usr.GetRoleValue();
					f[3] = SystemSettings.NOT_APPLICABLE;
					f[4] = SystemSettings.NOT_APPLICABLE;
					f[5] = SystemSettings.NOT_APPLICABLE;
					f[6] = usr.CreatedOn.ToString("MM/dd/yy") + " - " +
							usr.CreatedOn.ToShortTimeString();

					if (usr.CreatedBy == null)
						f[7] = SystemSettings.NOT_APPLICABLE;
					else
						f[7] = usr.CreatedBy;
					f[8] = usr;

					dataGridView1.Rows.Add(f);
					hasChanged_ = true;
					radButtonSave.Enabled = true;
				}
			}
		}

		private void radButtonRemoveUser_Click(object sender, EventArgs e)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new ClickDelegate(radButtonRemoveUser_Click));
				return;
			}

			if (sender is Telerik.WinControls.UI.RadButton)
			{
				User logged = Global.Instrument.LoggedInUser;
				DataGridViewSelectedRowCollection k = dataGridView1.SelectedRows;
				// Selected rows are walked from last to first, so removing a row from the grid
				// does not shift the entries of the selection that are still to be visited.
				for (int count = k.Count-1; count >= 0; count--)
				{
					string uname = k[count].Cells[0].Value.ToString();

					// don't delete the user we're currently logged in as
					if (logged != null && logged.UserName.CompareTo(uname) == 0)
						continue;

					// don't delete admin user
					if (uname.Equals("admin"))
						continue;

					// Only the first account with a matching name is removed from the list.
					for (int i = 0; i < users_.Count; i++)
					{
						if (users_[i].UserName.Equals(uname))
						{
							users_.RemoveAt(i);
							break;
						}
					}
					dataGridView1.Rows.Remove(k[count]);
					hasChanged_ = true;
					radButtonSave.Enabled = true;
				}
			}
		}

		/// <summary>
		/// The prompt appears only for a cancel-style close (the Cancel button or the window's
		/// close box) made after changes. The Save button sets OK before it closes, so a save skips
		/// the prompt. Yes saves once the administrator check passes, No closes with DialogResult
		/// No, and Cancel keeps the dialog open.
		/// </summary>
		private void UserAdministrationForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (DialogResult == DialogResult.Cancel && hasChanged_)
			{
				DialogResult d = MessageBox.Show("Do you want to save the changes you made?",
					"SonoLab 7", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
				if (d == DialogResult.Yes)
				{
					// The administrator check applies only when login is enabled, so with login
					// off a list without any administrator can be saved.
					if (users_ != null && Global.Instrument.LoginEnabled)
					{
						if (!FindAdminUsers())
						{
							e.Cancel = true; // abort the Closing operation.
							return;          // user canceled OPERATION - do not return to main screen
						}
					}
					DialogResult = DialogResult.OK;
				}
				else if (d == DialogResult.Cancel)
				{
					e.Cancel = true; // abort the Closing operation.
					return;          // user canceled OPERATION - do not return to main screen
				}
				else if (d == DialogResult.No)
				{
					DialogResult = d;
				}
			}
		}

		private void dataGridView1_CellEndEdit_saved(object sender, DataGridViewCellEventArgs e)
		{
			if (!processEvents_)
				return;

			// Only edits to the role column (index 2) are applied. The account is found by the
			// name in column 0, and an empty cell leaves its roles unchanged.
			if (e.RowIndex < dataGridView1.Rows.Count && e.ColumnIndex == 2)
			{
				int findIndex;
				String userName = dataGridView1.Rows[e.RowIndex].Cells[0].Value.ToString();
				findIndex = users_.FindIndex(usr => usr.UserName.Equals(userName));

				if (findIndex >= 0)
				{
					if (dataGridView1.Rows[e.RowIndex].Cells[2].Value != null)
					{
						users_[findIndex].SetRoles(dataGridView1.Rows[e.RowIndex].Cells[2].Value.ToString());

						hasChanged_ = true;
						radButtonSave.Enabled = true;
					}
				}
			}
		}

		/// <summary>
		/// Scans every account, including the ones hidden from the grid, for the Administrator
		/// role. If none has it, an error box is shown and false is returned.
		/// </summary>
		private bool FindAdminUsers()
		{
			bool found = false;
			foreach (User usrItem in users_)
			{
				if (usrItem.HasRole(User.Role.Administrator))
				{
					found = true;
					break;
				}
			}
			if (!found)
			{
				String msg =
					"Sonolab cannot continue!\r\n\r\n" +
					"When User Authentication is enabled Sonolab " +
					"requires a presence of at least one user with administrative rights. " +
					"Currently there are no admin users in the user list.\r\n\r\n" +
					"Sonolab thinks that you are trying to shoot yourself in a foot because " +
					"if you remove all admin users then next time you start Sonolab application with " +
					"User Authentication enabled you would not be able to login as administrator and " +
					"perform essential administrative tasks such as creating or removing users, " +
					"upgrading firmware, editing maintenance settings, etc...";
				MessageBox.Show(msg, "Sonolab 7", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			return found;
		}

		private void radButtonSave_Click(object sender, EventArgs e)
		{
			if (users_ != null && Global.Instrument.LoginEnabled)
			{
				if (!FindAdminUsers())
					return;          // user canceled OPERATION - do not return to main screen
			}
			// Setting OK before Close lets the closing handler skip the unsaved-changes prompt.
			DialogResult = DialogResult.OK;
			Close();
		}

		private void radButtonCancel_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		private void UserAdministrationForm_Load(object sender, EventArgs e)
		{
			if (DesignMode)
				return;

			// Events are muted while the grid repaints and queued messages run, then turned back
			// on for the user's edits.
			processEvents_ = false;
			dataGridView1.Invalidate();
			Application.DoEvents();
			processEvents_ = true;
			CenterToParent();
			dataGridView1.Focus();
			dataGridView1.BringToFront();
			Application.DoEvents();
		}

		private void dataGridView1_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			radButtonEditUser_Click(sender, e);
		}

		private void dataGridView1_SelectionChanged(object sender, EventArgs e)
		{
			UpdateUI();
		}

		/// <summary>
		/// An empty selection returns at once and leaves both buttons as they were.
		/// </summary>
		public void UpdateUI()
		{
			DataGridViewSelectedRowCollection k = dataGridView1.SelectedRows;

			if (k.Count == 0) return;

			List<string> kList = new List<string>();

			bool adminSelected = false;
			for (int count = k.Count - 1; count >= 0; count--)
			{
				string uname = k[count].Cells[0].Value.ToString();

				if (uname.Equals("admin"))
					adminSelected = true;

				kList.Add(uname);
			}

			// Example: a selection of just "admin" disables Remove, while "admin" plus one other
			// account enables it, and the remove loop then skips "admin" and removes only the
			// other account.
			radButtonRemoveUser.Enabled = kList.Count > 0 && (kList.Count != 1 || !adminSelected);
			radButtonEditUser.Enabled = kList.Count == 1;
		}

		private void radButtonEditUser_Click(object sender, EventArgs e)
		{
			DataGridViewSelectedRowCollection k = dataGridView1.SelectedRows;

			// edit one at the time
			if (k.Count != 1)
				return;
			string uname = k[0].Cells[0].Value.ToString();

			User usrFromList = null;
			User usrToEdit = null;

			foreach (User userItem in users_)
			{
				if (userItem.UserName.CompareTo(uname) == 0)
				{
					usrFromList = userItem;
					break;
				}
			}

			// clone
			if (usrFromList != null)
				usrToEdit = new User(ref usrFromList);
			else
				return;

			// The dialog works on a clone, so cancelling it leaves the listed account untouched.
			UserAddForm addUserForm = new UserAddForm();
			addUserForm.SetObject(usrToEdit);
			addUserForm.Text = "Edit User";
			addUserForm.DisableUserName = true;
			if (uname.CompareTo("admin") == 0)
				addUserForm.DisableUserRole = true;

			DialogResult d = addUserForm.ShowDialog();
			if (d == DialogResult.OK)
			{
				usrToEdit = addUserForm.GetObject();

				// When the returned name differs from the selected one, the account is treated as
				// new: creation is stamped now by the logged-in user (or left empty), and the
				// login and edit history is cleared.
				if (usrToEdit.UserName.CompareTo(uname) != 0)
				{
					usrToEdit.CreatedOn = DateTime.Now;
					if (Global.Instrument.LoggedInUser != null)
						usrToEdit.CreatedBy = Global.Instrument.LoggedInUser.UserName;
					else
						usrToEdit.CreatedBy = String.Empty;
					usrToEdit.LastLoggedIn = DateTime.MinValue;
					usrToEdit.LastEditedOn = DateTime.MinValue;
					usrToEdit.LastEditedBy = String.Empty;
				}

				// The edited values are copied into the existing list object, so the reference
				// kept in the row's last cell still points at the current data.
				usrFromList.CopyFrom(ref usrToEdit);

				// update grid view valiues
				k[0].Cells[0].Value = usrFromList.UserName;
				k[0].Cells[1].Value = SecurityUtils.Decrypt(usrFromList.EncryptedPassword);
				k[0].Cells[2].Value = usrFromList.GetRoleValue();

				if (usrFromList.LastLoggedIn.CompareTo(DateTime.MinValue) == 0)
					k[0].Cells[3].Value = SystemSettings.NOT_APPLICABLE;
				else
					k[0].Cells[3].Value = usrFromList.LastLoggedIn.ToString("MM/dd/yy") + " - " +
													usrFromList.LastLoggedIn.ToShortTimeString();

				if (usrFromList.LastEditedOn.CompareTo(DateTime.MinValue) == 0)
					k[0].Cells[4].Value = SystemSettings.NOT_APPLICABLE;
				else
					k[0].Cells[4].Value = usrFromList.LastEditedOn.ToString("MM/dd/yy") + " - " +
													usrFromList.LastEditedOn.ToShortTimeString();

				if (String.IsNullOrEmpty(usrFromList.LastEditedBy))
					k[0].Cells[5].Value = "N/A";
				else
					k[0].Cells[5].Value = usrFromList.LastEditedBy;

				k[0].Cells[6].Value = usrFromList.CreatedOn.ToString("MM/dd/yy") + " - " +
										usrFromList.CreatedOn.ToShortTimeString();

				if (String.IsNullOrEmpty(usrFromList.CreatedBy))
					k[0].Cells[7].Value = "N/A";
				else
					k[0].Cells[7].Value = usrFromList.CreatedBy;

				k[0].Cells[8].Value = usrFromList;

				hasChanged_ = true;
				radButtonSave.Enabled = true;
				UpdateUI();
			}
		}

		/// <summary>
		/// Space opens the same edit dialog as a double-click, and only when exactly one row is
		/// selected.
		/// </summary>
		private void dataGridView1_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Space)
			{
				radButtonEditUser_Click(sender, e);
			}
		}
	}
}
