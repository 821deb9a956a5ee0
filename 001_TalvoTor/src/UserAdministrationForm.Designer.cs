using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Utilities;

namespace TalvoTor
{
	partial class UserAdministrationForm
	{
		private void InitializeComponent()
		{
			this.radPanel2 = new Telerik.WinControls.UI.RadPanel();
			this.radPanel3 = new Telerik.WinControls.UI.RadPanel();
			this.radButtonNewUser = new Telerik.WinControls.UI.RadButton();
			this.radButtonRemoveUser = new Telerik.WinControls.UI.RadButton();
			this.dataGridView1 = new System.Windows.Forms.DataGridView();
			this.centeredLayoutPanel1 = new CenteredLayoutPanel();
			this.radButtonSave = new Telerik.WinControls.UI.RadButton();
			this.radButtonCancel = new Telerik.WinControls.UI.RadButton();
			this.roleBindingSource = new System.Windows.Forms.BindingSource();
			this.roleBindingSource1 = new System.Windows.Forms.BindingSource();
			this.radButtonEditUser = new Telerik.WinControls.UI.RadButton();
			this.UserName = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Password = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.columnRole = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.LastLoggedIn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.LastEditedOn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.LastEditedBy = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.CreatedOn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.CreatedBy = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Object = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.SuspendLayout();
			// 
			// radPanel2
			// 
			this.radPanel2.Name = "radPanel2";
			this.radPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
			// 
			// radPanel3
			// 
			this.radPanel3.Name = "radPanel3";
			this.radPanel3.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.radPanel3.Height = 44;
			// 
			// radButtonNewUser
			// 
			this.radButtonNewUser.Name = "radButtonNewUser";
			this.radButtonNewUser.Text = "New";
			// 
			// radButtonRemoveUser
			// 
			this.radButtonRemoveUser.Name = "radButtonRemoveUser";
			this.radButtonRemoveUser.Text = "Remove";
			// 
			// dataGridView1
			// 
			this.dataGridView1.Name = "dataGridView1";
			this.dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dataGridView1.AllowUserToAddRows = false;
			this.dataGridView1.RowHeadersVisible = false;
			this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dataGridView1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
			// 
			// centeredLayoutPanel1
			// 
			this.centeredLayoutPanel1.Name = "centeredLayoutPanel1";
			this.centeredLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Right;
			this.centeredLayoutPanel1.Width = 230;
			// 
			// radButtonSave
			// 
			this.radButtonSave.Name = "radButtonSave";
			this.radButtonSave.Text = "Save";
			this.radButtonSave.Enabled = false;
			// 
			// radButtonCancel
			// 
			this.radButtonCancel.Name = "radButtonCancel";
			this.radButtonCancel.Text = "Cancel";
			// 
			// roleBindingSource
			// 
			// 
			// roleBindingSource1
			// 
			// 
			// radButtonEditUser
			// 
			this.radButtonEditUser.Name = "radButtonEditUser";
			this.radButtonEditUser.Text = "Edit";
			// 
			// UserName
			// 
			this.UserName.Name = "UserName";
			this.UserName.HeaderText = "User Name";
			// 
			// Password
			// 
			this.Password.Name = "Password";
			this.Password.HeaderText = "Password";
			// 
			// columnRole
			// 
			this.columnRole.Name = "columnRole";
			this.columnRole.HeaderText = "Role";
			// 
			// LastLoggedIn
			// 
			this.LastLoggedIn.Name = "LastLoggedIn";
			this.LastLoggedIn.HeaderText = "Last Logged In";
			// 
			// LastEditedOn
			// 
			this.LastEditedOn.Name = "LastEditedOn";
			this.LastEditedOn.HeaderText = "Last Edited On";
			// 
			// LastEditedBy
			// 
			this.LastEditedBy.Name = "LastEditedBy";
			this.LastEditedBy.HeaderText = "Last Edited By";
			// 
			// CreatedOn
			// 
			this.CreatedOn.Name = "CreatedOn";
			this.CreatedOn.HeaderText = "Created On";
			// 
			// CreatedBy
			// 
			this.CreatedBy.Name = "CreatedBy";
			this.CreatedBy.HeaderText = "Created By";
			// 
			// Object
			// 
			this.Object.Name = "Object";
			this.Object.HeaderText = "Object";
			this.Object.Visible = false;
			this.Controls.Add(this.radPanel2);
			this.Controls.Add(this.radPanel3);
			this.radPanel2.Controls.Add(this.dataGridView1);
			this.radButtonNewUser.Size = new System.Drawing.Size(100, 28);
			this.radButtonNewUser.Location = new System.Drawing.Point(6, 6);
			this.radPanel3.Controls.Add(this.radButtonNewUser);
			this.radButtonEditUser.Size = new System.Drawing.Size(100, 28);
			this.radButtonEditUser.Location = new System.Drawing.Point(112, 6);
			this.radPanel3.Controls.Add(this.radButtonEditUser);
			this.radButtonRemoveUser.Size = new System.Drawing.Size(100, 28);
			this.radButtonRemoveUser.Location = new System.Drawing.Point(218, 6);
			this.radPanel3.Controls.Add(this.radButtonRemoveUser);
			this.radPanel3.Controls.Add(this.centeredLayoutPanel1);
			this.radButtonSave.Size = new System.Drawing.Size(100, 28);
			this.radButtonSave.Location = new System.Drawing.Point(6, 6);
			this.centeredLayoutPanel1.Controls.Add(this.radButtonSave);
			this.radButtonCancel.Size = new System.Drawing.Size(100, 28);
			this.radButtonCancel.Location = new System.Drawing.Point(112, 6);
			this.centeredLayoutPanel1.Controls.Add(this.radButtonCancel);
			this.dataGridView1.Columns.Add(this.UserName);
			this.dataGridView1.Columns.Add(this.Password);
			this.dataGridView1.Columns.Add(this.columnRole);
			this.dataGridView1.Columns.Add(this.LastLoggedIn);
			this.dataGridView1.Columns.Add(this.LastEditedOn);
			this.dataGridView1.Columns.Add(this.LastEditedBy);
			this.dataGridView1.Columns.Add(this.CreatedOn);
			this.dataGridView1.Columns.Add(this.CreatedBy);
			this.dataGridView1.Columns.Add(this.Object);
			this.radButtonNewUser.Click += this.radButtonNewUser_Click;
			this.radButtonRemoveUser.Click += this.radButtonRemoveUser_Click;
			this.FormClosing += this.UserAdministrationForm_FormClosing;
			this.radButtonSave.Click += this.radButtonSave_Click;
			this.radButtonCancel.Click += this.radButtonCancel_Click;
			this.Load += this.UserAdministrationForm_Load;
			this.dataGridView1.CellDoubleClick += this.dataGridView1_CellDoubleClick;
			this.dataGridView1.SelectionChanged += this.dataGridView1_SelectionChanged;
			this.radButtonEditUser.Click += this.radButtonEditUser_Click;
			this.dataGridView1.KeyDown += this.dataGridView1_KeyDown;
			this.ClientSize = new System.Drawing.Size(900, 420);
			this.Text = "User Administration";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Name = "UserAdministrationForm";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
