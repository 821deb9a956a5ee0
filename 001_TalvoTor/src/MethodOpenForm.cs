/*
 * Dialog that lists the current instrument's saved methods in a grid and groups them by creator
 * and by folder. On load it fills the grid from the instrument's method collection and sorts it by
 * last run date, newest first by default. It then selects the row of the method currently loaded.
 * Every button, key and click only hides the form, so the same instance and its filled grid stay
 * alive to be shown again.
 */
namespace TalvoTor {
	using System;
	using System.ComponentModel;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Windows.Forms;
	using System.IO;

	/// <summary>
	/// Class encapsulates a form used to select a saved method from a set of methods.
	/// </summary>
	public class MethodOpenForm : Form {
		#region Constructor and Destructor

		/// <summary>
		/// Constructor
		/// </summary>
		public MethodOpenForm(){
			InitializeComponent();

			_activePage = tabPageAll;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing && components != null ) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Windows Form Designer generated code

		private void InitializeComponent() {
			this.buttonClose = new Button();
			this.buttonSelect = new Button();
			this.tabControl1 = new TabControl();
			this.tabPageAll = new TabPage();
			this._savedMethodsDataGrid = new DataGridView();
			this.MethodName = new DataGridViewTextBoxColumn();
			this.Folder = new DataGridViewTextBoxColumn();
			this.LastRunOn = new DataGridViewTextBoxColumn();
			this.CreatedBy = new DataGridViewTextBoxColumn();
			this.CreatedOn = new DataGridViewTextBoxColumn();
			this.tabPageByUser = new TabPage();
			this.methodsByUser = new MethodSaveAsControl();
			this.tabPageBrowseFolders = new TabPage();
			this.methodsByFoldler = new MethodSaveAsControl();
			this.tabControl1.SuspendLayout();
			this.tabPageAll.SuspendLayout();
			((ISupportInitialize)(this._savedMethodsDataGrid)).BeginInit();
			this.tabPageByUser.SuspendLayout();
			this.tabPageBrowseFolders.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonClose
			// 
			this.buttonClose.Location = new Point( 683, 442 );
			this.buttonClose.Margin = new Padding( 3, 4, 3, 4 );
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new Size( 87, 28 );
			this.buttonClose.TabIndex = 1;
			this.buttonClose.Text = "&Close";
			this.buttonClose.UseVisualStyleBackColor = true;
			this.buttonClose.Click += new EventHandler( this.buttonClose_Click );
			// 
			// buttonSelect
			// 
			this.buttonSelect.Location = new Point( 5, 442 );
			this.buttonSelect.Name = "buttonSelect";
			this.buttonSelect.Size = new Size( 119, 28 );
			this.buttonSelect.TabIndex = 2;
			this.buttonSelect.Text = "&Select Method";
			this.buttonSelect.UseVisualStyleBackColor = true;
			this.buttonSelect.Click += new EventHandler( this.buttonSelect_Click );
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.Add( this.tabPageAll );
			this.tabControl1.Controls.Add( this.tabPageByUser );
			this.tabControl1.Controls.Add( this.tabPageBrowseFolders );
			this.tabControl1.Location = new Point( 8, 8 );
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new Size( 762, 428 );
			this.tabControl1.TabIndex = 4;
			// 
			// tabPageAll
			// 
			this.tabPageAll.Controls.Add( this._savedMethodsDataGrid );
			this.tabPageAll.Location = new Point( 4, 25 );
			this.tabPageAll.Name = "tabPageAll";
			this.tabPageAll.Padding = new Padding( 3 );
			this.tabPageAll.Size = new Size( 754, 399 );
			this.tabPageAll.TabIndex = 0;
			this.tabPageAll.Text = " All Methods ";
			this.tabPageAll.UseVisualStyleBackColor = true;
			// 
			// _savedMethodsDataGrid
			// 
			this._savedMethodsDataGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this._savedMethodsDataGrid.Columns.AddRange( new DataGridViewColumn[] {
				this.MethodName,
				this.Folder,
				this.LastRunOn,
				this.CreatedBy,
				this.CreatedOn} );
			this._savedMethodsDataGrid.Dock = DockStyle.Fill;
			this._savedMethodsDataGrid.Location = new Point( 3, 3 );
			this._savedMethodsDataGrid.Margin = new Padding( 3, 4, 3, 4 );
			this._savedMethodsDataGrid.MultiSelect = false;
			this._savedMethodsDataGrid.Name = "_savedMethodsDataGrid";
			this._savedMethodsDataGrid.ReadOnly = true;
			this._savedMethodsDataGrid.RowHeadersVisible = false;
			this._savedMethodsDataGrid.Size = new Size( 748, 393 );
			this._savedMethodsDataGrid.StandardTab = true;
			this._savedMethodsDataGrid.TabIndex = 2;
			this._savedMethodsDataGrid.MouseClick += new MouseEventHandler( this._savedMethodsDataGrid_MouseClick );
			this._savedMethodsDataGrid.KeyDown += new KeyEventHandler( this._savedMethodsDataGrid_KeyDown );
			// 
			// MethodName
			// 
			this.MethodName.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			this.MethodName.HeaderText = "Method Name";
			this.MethodName.Name = "MethodName";
			this.MethodName.ReadOnly = true;
			// 
			// Folder
			// 
			this.Folder.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			this.Folder.HeaderText = "Folder";
			this.Folder.Name = "Folder";
			this.Folder.ReadOnly = true;
			// 
			// LastRunOn
			// 
			this.LastRunOn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			this.LastRunOn.HeaderText = "Last Run On";
			this.LastRunOn.Name = "LastRunOn";
			this.LastRunOn.ReadOnly = true;
			// 
			// CreatedBy
			// 
			this.CreatedBy.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			this.CreatedBy.HeaderText = "Created By";
			this.CreatedBy.Name = "CreatedBy";
			this.CreatedBy.ReadOnly = true;
			// 
			// CreatedOn
			// 
			this.CreatedOn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			this.CreatedOn.HeaderText = "Created On";
			this.CreatedOn.Name = "CreatedOn";
			this.CreatedOn.ReadOnly = true;
			// 
			// tabPageByUser
			// 
			this.tabPageByUser.Controls.Add( this.methodsByUser );
			this.tabPageByUser.Location = new Point( 4, 25 );
			this.tabPageByUser.Name = "tabPageByUser";
			this.tabPageByUser.Padding = new Padding( 3 );
			this.tabPageByUser.Size = new Size( 754, 399 );
			this.tabPageByUser.TabIndex = 2;
			this.tabPageByUser.Text = " Created By... ";
			this.tabPageByUser.UseVisualStyleBackColor = true;
			// 
			// methodsByUser
			// 
			this.methodsByUser.BackColor = Color.FromArgb( 241, 240, 238 );
			this.methodsByUser.Dock = DockStyle.Fill;
			this.methodsByUser.Font = new Font( "Tahoma", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)) );
			this.methodsByUser.Location = new Point( 3, 3 );
			this.methodsByUser.Margin = new Padding( 9, 10, 9, 10 );
			this.methodsByUser.Name = "methodsByUser";
			this.methodsByUser.SaveMode = false;
			this.methodsByUser.Size = new Size( 748, 393 );
			this.methodsByUser.SortByUser = true;
			this.methodsByUser.TabIndex = 0;
			// 
			// tabPageBrowseFolders
			// 
			this.tabPageBrowseFolders.Controls.Add( this.methodsByFoldler );
			this.tabPageBrowseFolders.Location = new Point( 4, 25 );
			this.tabPageBrowseFolders.Name = "tabPageBrowseFolders";
			this.tabPageBrowseFolders.Padding = new Padding( 3 );
			this.tabPageBrowseFolders.Size = new Size( 754, 399 );
			this.tabPageBrowseFolders.TabIndex = 1;
			this.tabPageBrowseFolders.Text = " Browse Folders... ";
			this.tabPageBrowseFolders.UseVisualStyleBackColor = true;
			// 
			// methodsByFoldler
			// 
			this.methodsByFoldler.BackColor = Color.FromArgb( 241, 240, 238 );
			this.methodsByFoldler.Dock = DockStyle.Fill;
			this.methodsByFoldler.Font = new Font( "Tahoma", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)) );
			this.methodsByFoldler.Location = new Point( 3, 3 );
			this.methodsByFoldler.Margin = new Padding( 9, 10, 9, 10 );
			this.methodsByFoldler.Name = "methodsByFoldler";
			this.methodsByFoldler.SaveMode = false;
			this.methodsByFoldler.Size = new Size( 748, 393 );
			this.methodsByFoldler.SortByUser = false;
			this.methodsByFoldler.TabIndex = 0;
			// 
			// MethodOpenForm
			// 
			this.AutoScaleMode = AutoScaleMode.None;
			this.ClientSize = new Size( 776, 473 );
			this.Controls.Add( this.tabControl1 );
			this.Controls.Add( this.buttonSelect );
			this.Controls.Add( this.buttonClose );
			this.Font = new Font( "Tahoma", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)) );
			this.FormBorderStyle = FormBorderStyle.None;
			this.Margin = new Padding( 3, 4, 3, 4 );
			this.Name = "MethodOpenForm";
			this.Text = "Open Method";
			this.Load += new EventHandler( this.MethodOpenForm_Load );
			this.KeyDown += new KeyEventHandler( this.MethodOpenForm_KeyDown );
			this.tabControl1.ResumeLayout( false );
			this.tabPageAll.ResumeLayout( false );
			((ISupportInitialize)(this._savedMethodsDataGrid)).EndInit();
			this.tabPageByUser.ResumeLayout( false );
			this.tabPageBrowseFolders.ResumeLayout( false );
			this.ResumeLayout( false );
		}
		#endregion

		#region Implementation

		#region Implementation (Event Handlers)

		private void buttonSelect_Click( object sender, EventArgs e ) {
			// Hiding rather than closing keeps the form and its data for reuse.
			this.Hide();
		}

		private void buttonClose_Click( object sender, EventArgs e ) {

			this.Hide();

		}

		/// <summary>
		/// Loads this form and populates the list of 
		/// existing saved methods for the current 
        /// <see cref="Instrument"/>.
		/// </summary>
		private void MethodOpenForm_Load( object sender, EventArgs e ) {
			PreloadExistingMethods();
		}

		/// <summary>
		/// Hides this form when the escape or enter key is hit.
		/// </summary>
		private void MethodOpenForm_KeyDown( object sender,
			KeyEventArgs e ) {

			// Escape and Enter both hide the form in the same way; neither one sets any result.
			if( e.KeyCode == Keys.Escape ) {
				this.Hide();
			}
			else if( e.KeyCode == Keys.Enter ||
				e.KeyCode == Keys.Return ) {
				this.Hide();
			}
		}

		private void _savedMethodsDataGrid_KeyDown( object sender, KeyEventArgs e ) {
			if( e.KeyCode == Keys.Enter ||
				e.KeyCode == Keys.Return ) {
				this.Hide();
			}
		}

		private void _savedMethodsDataGrid_MouseClick( object sender, MouseEventArgs e ) {
			// Any mouse click on the grid hides the form, including a click on a header or on an
			// empty area.
			this.Hide();
		}
		#endregion


		/// <summary>
		/// Preloads the existing method into this form based on 
		/// the last instrument to which this application
		/// successfully connected.
		/// </summary>
		/// <seealso cref="TaldarixLibrary.MethodCollection.Preload"/>
		public void PreloadExistingMethods() {


			// The collection is preloaded only when it is empty, so a later call reuses whatever
			// was loaded earlier.
			if(Global.Instrument.MethodCollection.Count == 0)
				Global.Instrument.MethodCollection.Preload();
			int mc = Global.Instrument.MethodCollection.Count;

			// The rows are cleared first so that calling this again does not list each method
			// twice.
			if(_savedMethodsDataGrid != null)
				_savedMethodsDataGrid.Rows.Clear();
			_methodsByUser.Clear();
			_methodsByFolder.Clear();

			if(mc > 0){
				_instrumentModel = Global.Instrument.InstrumentModel;
				// GetAll is filtered by the instrument model saved in _instrumentModel.
				FileInfoObject[] methods = Global.Instrument.MethodCollection.GetAll( _instrumentModel );
				foreach(FileInfoObject fio in methods){
					FileInfoObject fileInfoObject = fio;
					int index = _savedMethodsDataGrid.Rows.Add();
					
					// The casts require each property to hold the stated type; a DateTime property
					// that holds null or another type throws here.
					string name = (string)fileInfoObject.Properties["Name"];
					string folder = (string)fileInfoObject.Properties["Folder"];
					DateTime lastUsedOn = (DateTime)fileInfoObject.Properties["LastUsedOn"];
					string createdBy = (string)fileInfoObject.Properties["CreatedBy"];
					DateTime createdOn = (DateTime)fileInfoObject.Properties["CreatedOn"];

					_savedMethodsDataGrid.Rows[index].Selected = false;
					_savedMethodsDataGrid.Rows[index].Cells[0].Value = name;
					_savedMethodsDataGrid.Rows[index].Cells[1].Value = folder;

					// DateTime.MinValue marks a date that was never set, so the cell is left empty
					// instead of showing that date.
					if(lastUsedOn == System.DateTime.MinValue)
						_savedMethodsDataGrid.Rows[index].Cells[2].Value = null;
					else
						_savedMethodsDataGrid.Rows[index].Cells[2].Value = lastUsedOn;

					_savedMethodsDataGrid.Rows[index].Cells[3].Value = createdBy;

					if(createdOn == System.DateTime.MinValue)
						_savedMethodsDataGrid.Rows[index].Cells[4].Value = null;
					else
						_savedMethodsDataGrid.Rows[index].Cells[4].Value = createdOn;

					// The Tag keeps the FileInfoObject so that the loaded method can be matched to
					// its row after sorting.
					_savedMethodsDataGrid.Rows[index].Tag = fileInfoObject;
					// The placeholder applies only to the grouping key; the grid cell above
					// already received the original, possibly empty, name.
					if (string.IsNullOrEmpty(createdBy))
                        createdBy = "---";

                    if (_methodsByFolder.ContainsKey(folder))
						_methodsByFolder[folder].Add(fileInfoObject);
					else
						_methodsByFolder.Add(folder, new List<FileInfoObject>() { fileInfoObject });

					if (_methodsByUser.ContainsKey(createdBy))
						_methodsByUser[createdBy].Add(fileInfoObject);
					else
						_methodsByUser.Add(createdBy, new List<FileInfoObject>() { fileInfoObject });
				}

				if(Global.Instrument.MethodCollection.Sorted.Length > 0)
					_savedMethodsDataGrid.Columns["LastRunOn"].Width = 200;

				DataGridViewColumn column = _savedMethodsDataGrid.Columns[_sortedColumnIndex];
				ListSortDirection direction = _sortOrder == SortOrder.Descending ? ListSortDirection.Descending : ListSortDirection.Ascending;
				_savedMethodsDataGrid.Sort( column, direction );

				
				// Selection runs after Sort so that it lands on the row the method now occupies.
				// Only the first row whose file path equals the loaded method's full path is
				// selected.
				if(Global.Instrument.LoadedMethod != null){
					_savedMethodsDataGrid.ClearSelection();

					foreach ( DataGridViewRow dgr in _savedMethodsDataGrid.Rows ){
						FileInfoObject fio = (FileInfoObject)dgr.Tag;
						if ( fio == null )
							continue;
						else {
							string fileName = fio.FileInfo.FullName;
							if( Global.Instrument.LoadedMethod.FullName.CompareTo( fileName ) == 0 ) {
								dgr.Selected = true;
								break;
							}
						}
					}
				}
				
				_savedMethodsDataGrid.Visible = true;

				// The creator groups are passed by reference to the Created By tab's control.
				methodsByUser.InitByUser(ref _methodsByUser);
				methodsByFoldler.InitByUser(ref _methodsByFolder);
			
			}
			else {
				// With no methods the grid is hidden instead of showing an empty table.
				if ( _savedMethodsDataGrid != null )
					_savedMethodsDataGrid.Visible = false;
			}
		}
		#endregion

		private IContainer components = null;

		private string _instrumentModel = string.Empty;
		/// <summary>
		/// Index into the grid's columns; 2 is LastRunOn in the order the columns were added.
		/// </summary>
		private int _sortedColumnIndex = 2;
		private SortOrder _sortOrder = SortOrder.Descending;

		/// <summary>
		/// Groups keyed by creator name, using "---" for methods that have no creator.
		/// </summary>
		Dictionary<string, List<FileInfoObject>> _methodsByUser = new Dictionary<string, List<FileInfoObject>>();
		/// <summary>
		/// Groups keyed by folder name, filled in the same loop as _methodsByUser.
		/// </summary>
		Dictionary<string, List<FileInfoObject>> _methodsByFolder = new Dictionary<string, List<FileInfoObject>>();

		private Button buttonClose;
		private TabPage _activePage = null;
		private Button buttonSelect;
		private TabControl tabControl1;
		private TabPage tabPageAll;
		private TabPage tabPageBrowseFolders;
		private DataGridView _savedMethodsDataGrid;
		private DataGridViewTextBoxColumn MethodName;
		private DataGridViewTextBoxColumn Folder;
		private DataGridViewTextBoxColumn LastRunOn;
		private DataGridViewTextBoxColumn CreatedBy;
		private DataGridViewTextBoxColumn CreatedOn;
		private MethodSaveAsControl methodsByFoldler;
		private TabPage tabPageByUser;
		private MethodSaveAsControl methodsByUser;
	}
}
