/*
 * Shows the plate definitions stored in the instrument's plate collection and lets users create,
 * edit, save or delete them. On start-up `CreatePlateRecords` fills the list grid. A row map links
 * each grid row to its file record. Picking a row loads that plate from disk into `_selectedPlate`
 * and the property grid. New and Edit switch the same area from the list to the definition editor.
 * Save writes the definition back through the plate collection and reloads the records. `UpdateUI`
 * must run after every state change, because it alone decides which buttons and which view are
 * shown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Utilities;
using System.Diagnostics;

namespace TalvoTor {
	public partial class PlatePanel : UserControl {
		private IContainer components = null;

		private InstrumentControl _instrument = null;
		/// <summary>
		/// While false, row selection events are ignored, so rows added in bulk do not each load a
		/// plate file.
		/// </summary>
		private bool _processSelection = true;
		private object _selectedTab = null;

		/// <summary>
		/// True while the definition editor replaces the plate list.
		/// </summary>
		private bool _editMode = false;
		/// <summary>
		/// True after New, so editor changes are not copied onto the plate that was selected
		/// before.
		/// </summary>
		private bool _newPlate = false;
		/// <summary>
		/// When set, Save asks for the target path in a file dialog instead of using the path built
		/// from the plate name.
		/// </summary>
		private bool _showFileSaveAsDialog = false;

		/// <summary>
		/// Maps a grid row index to that row's file record; it must be rebuilt whenever rows are
		/// reordered.
		/// </summary>
		private Dictionary<int, FileInfoObject> _dicRecordToFio = new Dictionary<int, FileInfoObject>();
		private Plate _selectedPlate = null;
		private VoidDelegate _plateDefinitionSaved;

		#region Designer Helpers

		protected override void Dispose ( bool disposing ) {
			if ( disposing && ( components != null ) ) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Raised after Save has stored a definition and refreshed the list.
		/// </summary>
		public event VoidDelegate PlateDefinitionSaved { add { _plateDefinitionSaved += value; } remove { _plateDefinitionSaved -= value; } }

		[ReadOnly( true )]
		[Browsable( false )]
		public InstrumentControl Instrument {
			get { return _instrument; }
			// The definition editor gets the same instrument, so both controls check roles and
			// data against it.
			set {
				_instrument = value;
				plateDefinitionControl.Instrument = value;
			}
		}

		#endregion

		#region Constructor/destructor

		public PlatePanel ()
			: base() {
			InitializeComponent();

			if (DesignMode || HelpUtility.DesignMode)
				return;

			DoubleBuffered = true;
			// The list and the editor both fill the same panel; `UpdateUI` makes exactly one of
			// them visible.
			gvPlates.Dock = DockStyle.Fill;
			gvPlates.Visible = false;
			plateDefinitionControl.Dock = DockStyle.Fill;
			plateDefinitionControl.Visible = false;
			plateDefinitionControl.DataChanged += OnPlateDefinitionDataChanged;

			// All done here
			UpdateUI();
		}

		/// <summary>
		/// Runs on every editor change. For an existing plate the edit is applied at once to the
		/// in-memory selected plate and its property grid. For a new plate only the buttons are
		/// refreshed.
		/// </summary>
		void OnPlateDefinitionDataChanged () {
			if ( _selectedPlate == null )
				return;
			PlateDefinition def = plateDefinitionControl.GetObject();
			if (def != null) {
				if (_newPlate == false && _selectedPlate != null) {
					_selectedPlate.InitFrom(def);
					FillPlateInfo(_selectedPlate);
				}
				UpdateUI();
			}
		}

		#endregion

		public void Init () {
			if ( DesignMode || HelpUtility.DesignMode ) {
				return;
			}

			try {
				// `Trace.Assert` also fires in release builds. Any load failure is shown in a
				// message box rather than thrown to the caller.
				System.Diagnostics.Trace.Assert( Instrument != null );
				CreatePlateRecords();
			} catch ( Exception exc ) {
				MessageBox.Show( exc.ToString() );
			}
		}

		public void CreatePlateRecords () {
			if (Instrument == null || gvPlates == null)
				return;

			Cursor.Current = Cursors.WaitCursor;
			_processSelection = false;
			gvPlates.SuspendLayout();
			gvPlates.Rows.Clear();
			_dicRecordToFio.Clear();

			// Load plate records
			FileInfoObject[] files = Global.Instrument.PlateCollection.All;
			foreach (FileInfoObject fio in files) {
				// Records with no properties get no row.
				if (fio == null || fio.Properties.Count == 0)
					continue;
				LoadPlateInfo(fio);
			}
			_processSelection = true;

			// Runs after selection handling is turned back on, so the row it selects loads that
			// plate and fills the property grid.
			SortPlateRecords();
			gvPlates.ResumeLayout(true);
			UpdateUI();
			Cursor.Current = Cursors.Default;
		}

		public void RemovePlateRecords () {
			if (gvPlates != null && gvPlates.Rows.Count > 0) {
				gvPlates.Rows.Clear();
			}
		}

		public void LoadPlateInfo ( FileInfoObject fio ) {
			if (fio == null)
				return;

			try {
				// Any missing or non-string property throws. The error is logged and the file is
				// not listed, and loading goes on with the next file.
				string name = (string)fio.Properties["Name"];
				string folder = (string)fio.Properties["Folder"];
				string version = (string)fio.Properties["Version"];
				string rows = (string)fio.Properties["Rows"];
				string cols = (string)fio.Properties["Columns"];

				// Example: Rows "8" and Columns "12" give the Size cell "8 x 12". The file record
				// goes in the hidden DataObject column so it survives sorting.
				object[] plateInfo = new object[5] { name, folder,
													version,
													rows + " x " + cols,
													fio
				};
				int row = gvPlates.Rows.Add(plateInfo);
				if (_dicRecordToFio.ContainsKey(row))
					_dicRecordToFio[row] = fio;
				else {
					_dicRecordToFio.Add(row, fio);
				}
			} catch (Exception exc) {
				Global.Logger.LogError( "PlatePanel.LoadPlateInfo() Exception: " + exc.Message );
			}
		}

		public void SortPlateRecords () {
			if (gvPlates.Rows.Count > 0) {
				_dicRecordToFio.Clear();
				// Sorting by name moves rows, so the row map is cleared first and rebuilt below
				// from the hidden column 4.
				gvPlates.Sort(gvPlates.Columns[0], ListSortDirection.Descending);
				int i = 0;
				int rowPlateSelected = -1;
				foreach (DataGridViewRow row in gvPlates.Rows) {
					FileInfoObject fio = (FileInfoObject)row.Cells[4].Value;
					_dicRecordToFio.Add(i, fio);

					// Selects the row whose file path matches the plate selected before. If none
					// matches, the first row is selected.
					if (rowPlateSelected == -1 && _selectedPlate != null) {
						if (fio.FileInfo.FullName.CompareTo(_selectedPlate.FileInfo.FullName) == 0) {
							gvPlates.Rows[i].Selected = true;
							rowPlateSelected = i;
						}
					}
					i++;
				}
				if (rowPlateSelected == -1)
					gvPlates.Rows[0].Selected = true;
			}
		}

		#region Plate Info

		/// <summary>
		/// Null names or values are shown as empty cells.
		/// </summary>
		private void AddProperty ( string name, string value ) {
			if ( name == null )
				name = "";
			if ( value == null )
				value = "";
			object[] row = new object[2] { name, value };
			gvPlateInfo.Rows.Add( row );
		}

		private void FillPlateInfo ( Plate plate ) {
			gvPlateInfo.Rows.Clear();

			if ( plate == null )
				return;

			// Filling the grid also makes this plate the current selection, which Edit, Delete and
			// Save act on.
			_selectedPlate = plate;

			// `DateTime.MinValue` marks an unset date and is shown blank.
			string created = ( plate.Definition.CreatedOn == DateTime.MinValue ) ? string.Empty : plate.Definition.CreatedOn.ToString();
			string edited = ( plate.Definition.EditedOn == DateTime.MinValue ) ? string.Empty : plate.Definition.EditedOn.ToString();

			AddProperty( "Rows", plate.Rows.ToString() );
			AddProperty( "Columns", plate.Columns.ToString() );
			// Measurements are rounded to three decimals for display; for example, 12.34567 shows
			// as 12.346.
			AddProperty( "Row Pitch", Math.Round( plate.Definition.RowPitch, 3 ).ToString() );
			AddProperty( "Column Pitch", Math.Round( plate.Definition.ColumnPitch, 3 ).ToString() );
			AddProperty( "Maximum PIP", plate.Definition.MaxPIP.ToString() );
			AddProperty( "Maximum AIP", plate.Definition.MaxAIP.ToString() );
			AddProperty( "X min", Math.Round( plate.Xmin, 3 ).ToString() );
			AddProperty( "X max", Math.Round( plate.Xmax, 3 ).ToString() );
			AddProperty( "Y min", Math.Round( plate.Ymin, 3 ).ToString() );
			AddProperty( "Y max", Math.Round( plate.Ymax, 3 ).ToString() );
			AddProperty( "Z Dithering max", Math.Round( plate.Zdithmax, 3 ).ToString() );
			AddProperty( "VZ Dithering max", Math.Round( plate.VZdithmax, 3 ).ToString() );
			AddProperty( "R Dithering max", Math.Round( plate.Rdithmax, 3 ).ToString() );
			AddProperty( "VR Dithering max", Math.Round( plate.VRdithmax, 3 ).ToString() );
			AddProperty( "Z offset", Math.Round( plate.Zoffset, 3 ).ToString() );
			AddProperty( "Z' offset", Math.Round( plate.ZPoffset, 3 ).ToString() );
			AddProperty( "Row Labels Format", plate.RowLabels.Format );
			AddProperty( "Column Labels Format", plate.ColLabels.Format );
			AddProperty( "Show Row Labels", plate.RowLabels.Show ? "Yes" : "No" );
			AddProperty( "Show Column Labels", plate.ColLabels.Show ? "Yes" : "No" );
			AddProperty( "Reverse Row Labels", plate.RowLabels.Reverse ? "Yes" : "No" );
			AddProperty( "Reverse Column Labels", plate.ColLabels.Reverse ? "Yes" : "No" );
			AddProperty( "Created By", plate.Definition.CreatedBy );
			AddProperty( "Created On", created );
			AddProperty( "Edited By", plate.Definition.EditedBy );
			AddProperty( "Edited On", edited );
		}

		private void FillPlateInfo ( FileInfoObject fio ) {
			if ( fio == null || fio.FileInfo == null )
				return;
			// The plate is read from disk on every selection. If the file gives no file path, the
			// record's path is set, because Delete and Save compare against it.
			Plate plate = Plate.CreateFromFile( fio.FileInfo );
			if ( plate != null ) {
				FillPlateInfo( plate );
				if (plate.FileInfo == null)
					plate.FileInfo = fio.FileInfo;
			}
		}

		#endregion

		#region Event Handlers

		private void gvPlates_SelectionChanged ( object sender, EventArgs e ) {
			if ( _processSelection == false )
				return;

			// Calls from another thread are re-posted to the UI thread.
			if ( this.InvokeRequired ) {
				BeginInvoke( new SelectionChangedDelegate( gvPlates_SelectionChanged ) );
			} else {
				if ( sender is DataGridView ) {
					Cursor.Current = Cursors.WaitCursor;
					DataGridView gv = sender as DataGridView;

					DataGridViewSelectedRowCollection rows = gv.SelectedRows;
					// Only a single selected row with a name loads a plate. With no selection or
					// several selected rows, the previous plate stays selected.
					if ( rows.Count == 1 ) {
						DataGridViewRow row = rows[0];
						if ( row.Cells.Count > 0 && row.Cells["PlateName"].Value != null ) {
							FileInfoObject fio = (FileInfoObject)row.Cells["DataObject"].Value;
							if ( fio != null )
								FillPlateInfo( fio );
						}
					}

					UpdateUI();
					Cursor.Current = Cursors.Default;
				}
			}
		}

		public void UpdateUI () {
			if ( DesignMode || HelpUtility.DesignMode )
				return;
			if ( _instrument == null )
				return;

			bool isOperator = _instrument.IsUserInRole( User.Role.Operator );
			bool isAdmin = _instrument.IsUserInRole( User.Role.Administrator );

			// Edit and Delete need the operator role and a selected plate. Factory plates can be
			// deleted only by an administrator.
			bool isEditEnabled = isOperator && _selectedPlate != null;
			bool isDeleteEnabled = isOperator && _selectedPlate != null;
			if ( isAdmin == false && _selectedPlate != null && _selectedPlate.Definition.IsFactoryCreated )
				isDeleteEnabled = false;

			centeredPanel1.Visible = isOperator;
			// In edit mode only Save and Cancel stay visible. An administrator may always save.
			// Others may save only when `CanSavePlate` allows the target name.
			if ( _editMode ) {
				buttonNew.Visible = false;
				buttonEdit.Visible = false;
				buttonDelete.Visible = false;
				buttonSave.Visible = true;
				buttonSave.Enabled = isAdmin || CanSavePlate();
				buttonSaveAs.Visible = false;
				buttonSaveAs.Enabled = isAdmin || CanSavePlate();
				buttonCancel.Visible = true;
				gvPlates.Visible = false;
				plateDefinitionControl.Visible = true;
			} else {
				buttonNew.Visible = true;
				buttonNew.Enabled = isOperator;
				buttonEdit.Visible = true;
				buttonEdit.Enabled = isEditEnabled;
				buttonDelete.Visible = true;
				buttonDelete.Enabled = isDeleteEnabled;
				buttonSave.Visible = false;
				buttonSaveAs.Visible = false;
				buttonCancel.Visible = false;
				plateDefinitionControl.Visible = false;
				gvPlates.Visible = true;
			}
		}

		/// <summary>
		/// Builds the target path from the trimmed editor name, e.g. " Foo " becomes the plate
		/// folder, "\Foo" and the plate extension. It returns true when no such file exists, the
		/// file cannot be read as a plate, or the plate is not factory-created. It returns false
		/// for an invalid file name, a factory plate, or any exception.
		/// </summary>
		private bool CanSavePlate () {
			string plateName = plateDefinitionControl.PlateName.Trim();
			bool isValid = !string.IsNullOrEmpty( plateName );
			string platePath = SystemSettings.Only.PlateFilesFolder + "\\" + plateName + SystemSettings.FILE_EXTENSION.PLATE_FILE_EXTENSION;
			string retMessage = string.Empty;
			if (Global.IsValidFilename(platePath, out retMessage) == false)
				return false;

			try {
				FileInfo fiPlate = new FileInfo( platePath );
				if (fiPlate.Exists == false)
					return true;
				Plate plate = Plate.CreateFromFile( platePath );
				if (plate == null)
					return true;
				if (plate.Definition.IsFactoryCreated == false)
					return true;
			} catch (Exception) { }

			return false;
		}

		#endregion

		#region Button Handlers

		private void buttonNew_Click ( object sender, EventArgs e ) {
			_editMode = true;
			_newPlate = true;
			// The editor is cleared and given a generated name and the logged-in user as creator;
			// with no one logged in the creator is empty.
			plateDefinitionControl.Reset();
			plateDefinitionControl.PlateName = Plate.CreateNewPlateName();
			plateDefinitionControl.CreatedBy = ( _instrument != null && _instrument.IsUserLoggedIn ) ? _instrument.LoggedInUser.UserName : string.Empty;
			UpdateUI();
		}

		private void buttonEdit_Click ( object sender, EventArgs e ) {
			_editMode = true;
			_newPlate = false;
			if ( _selectedPlate != null ) {
				// Loads a copy of the selected definition into the editor along with the plate's
				// name.
				plateDefinitionControl.CopyFrom( _selectedPlate.Definition );
				plateDefinitionControl.PlateName = _selectedPlate.Name;
			}
			UpdateUI();
		}

		private void buttonDelete_Click ( object sender, EventArgs e ) {
			if ( _selectedPlate != null ) {
				string platePath = _selectedPlate.FileInfo.FullName;
				// Deletion needs the file to exist and a Yes answer; the list is then reloaded.
				if ( File.Exists( platePath ) ) {
					DialogResult result = MessageBox.Show( "Are you sure you want to delete selected plate definition?", "Sonolab 7", MessageBoxButtons.YesNo );
					if ( result == DialogResult.Yes ) {
						Global.Instrument.PlateCollection.Delete( _selectedPlate );
						CreatePlateRecords();
					}
				}
			}
		}

		private void buttonSave_Click ( object sender, EventArgs e ) {
			PlateDefinition def = plateDefinitionControl.GetObject();
			string plateFilePath = SystemSettings.Only.PlateFilesFolder + Path.DirectorySeparatorChar + plateDefinitionControl.PlateName.Trim() + SystemSettings.FILE_EXTENSION.PLATE_FILE_EXTENSION;
			string userName = ( _instrument != null && _instrument.IsUserLoggedIn ) ? _instrument.LoggedInUser.UserName : string.Empty;
			bool fileExists = File.Exists( plateFilePath );
			// Overwriting asks for confirmation only when the target file exists and is not the
			// selected plate's own file.
			bool isOriginal = ( fileExists && _selectedPlate != null && _selectedPlate.FileInfo.FullName.CompareTo( plateFilePath ) == 0 );
			if ( fileExists && !isOriginal ) {
				DialogResult result = MessageBox.Show( "The plate file with the same name exists. Do you want to overwrite it?", "Sonolab 7", MessageBoxButtons.YesNo );
				if ( result == DialogResult.No )
					return;
			}

			// A new file gets fresh creation data, no edit data, and a new plate object. An
			// existing file keeps its creation data and gets the current editor and time. A
			// missing creator is filled from the edit data.
			if ( !fileExists ) {
				def.CreatedOn = DateTime.Now;
				def.CreatedBy = userName;
				def.EditedOn = DateTime.MinValue;
				def.EditedBy = string.Empty;

				_selectedPlate = new Plate();
			} else {
				def.EditedOn = DateTime.Now;
				def.EditedBy = userName;
				if ( def.CreatedOn == DateTime.MinValue )
					def.CreatedOn = def.EditedOn;
				if ( string.IsNullOrEmpty( def.CreatedBy ) )
					def.CreatedBy = def.EditedBy;
			}
			_selectedPlate.Name = plateDefinitionControl.PlateName.Trim();
			_selectedPlate.InitFrom( def );

			if ( _showFileSaveAsDialog ) {
				saveFileDialog1.FileName = SystemSettings.Only.PlateFilesFolder + "\\" + _selectedPlate.Name + SystemSettings.FILE_EXTENSION.PLATE_FILE_EXTENSION;
				saveFileDialog1.Filter = "Plate Definition Files (*.plt)|*.plt|All Files|*.*";
				saveFileDialog1.InitialDirectory = SystemSettings.Only.PlateFilesFolder;
				saveFileDialog1.Title = "Save Taldarix Plate Definition File";
				// If the dialog is cancelled, the path built from the plate name is kept.
				if ( saveFileDialog1.ShowDialog() == DialogResult.OK )
					plateFilePath = saveFileDialog1.FileName;
			}
			_selectedPlate.FileInfo = new FileInfo( plateFilePath );

			// The collection stores the plate; then edit mode ends and listeners are told of the
			// save.
			Global.Instrument.PlateCollection.Save( _selectedPlate );


			CreatePlateRecords();
			_editMode = false;
			_newPlate = false;
			UpdateUI();

			if ( _plateDefinitionSaved != null )
				_plateDefinitionSaved();
		}

		/// <summary>
		/// Leaves edit mode without writing anything to disk.
		/// </summary>
		private void buttonCancel_Click ( object sender, EventArgs e ) {
			_editMode = false;
			_newPlate = false;
			UpdateUI();
		}
		#endregion
	}
}
