/*
 * Lets the user pick a folder, or a user, in a tree, see that node's methods in a grid, type a
 * method name, and delete selected methods when not in save mode. The caller builds the tree with
 * SetupMethodFileInfo or InitByUser and hands over the method with SetObject; the Load handler
 * then fills in the name and raises EnableSave. Selecting a tree node refills the grid, selecting
 * a grid row copies its name into the text box, and a text change selects the matching row. Each
 * of these paths updates the working copy through GetObject and reports CanSave through
 * EnableSave. _processEvents, _loading and _nodeClick stop these handlers from reacting to each
 * other's programmatic changes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

using Utilities;

namespace TalvoTor
{
    // Custom events

    // EnableSave
    public delegate void SaveEnabledHandler(bool enabled);

    internal partial class MethodSaveAsControl : UserControl
    {
        /// <summary>
        /// Raised with the result of CanSave, or with false for an empty name, whenever the name,
        /// the folder or the selected row changes.
        /// </summary>
        public event SaveEnabledHandler EnableSave;

        /// <summary>
        /// Working copy made by SetObject. GetObject writes the typed name and the chosen folder
        /// into it, so the caller's own method object is never modified here.
        /// </summary>
        XmlMethod _loadedMethod                                = null;

        /// <summary>
        /// Cleared while the grid or the text box is being filled by code, so the TextChanged and
        /// SelectionChanged handlers don't rerun the save check or reselect rows in the middle of
        /// an update.
        /// </summary>
        bool _processEvents                                    = true;
        bool _saveMode                                         = true;
        bool _sortByUser                                       = false;

        /// <summary>
        /// Map from user name to methods, kept from InitByUser; each user's tree node also carries
        /// its list in Tag.
        /// </summary>
        Dictionary<string, List<FileInfoObject>> _methodsByUser = null;
        Dictionary<string, List<FileInfoObject>> _methodsByFolder = null;

        // flags to determine if user clicked from a UI control
        bool _nodeClick                                        = false;
        bool _fileClick                                        = false;

        /// <summary>
        /// Name and path of the method as passed to SetObject. Load puts the name back in the text
        /// box and checks saving against this original path.
        /// </summary>
        string _originalMethodName                             = string.Empty;
        string _originalMethodPath                             = string.Empty;

        /// <summary>
        /// Set only while MethodSaveAsControl_Load runs, so grid selection changes caused by
        /// AutoSelectMethodRow are ignored.
        /// </summary>
        bool _loading                                          = false;

        public MethodSaveAsControl()
        {
            InitializeComponent();

            // One folder icon serves every node, which is why SetFolderNode always uses image
            // index 0.
            ImageList imgs = new ImageList();
            imgs.Images.Add(Properties.Resources.folder);

            treeViewFolders.ImageList = imgs;
        }

        /// <summary>
        /// Adds dirInfo as a node, at the top level when parent is null, and recurses into each
        /// subdirectory. The tree therefore mirrors the whole directory tree depth-first, with each
        /// node showing only the directory name.
        /// </summary>
        public void SetFolderNode(TreeNode parent, DirectoryInfo dirInfo)
        {
            string name = dirInfo.Name;
            TreeNode node = new TreeNode(name);
            node.ImageIndex = 0;

            if (parent == null)
                treeViewFolders.Nodes.Add(node);
            else
                parent.Nodes.Add(node);

            DirectoryInfo[] subdirs = dirInfo.GetDirectories();
            foreach (DirectoryInfo dir in subdirs)
                SetFolderNode(node, dir);
        }

        public void SetupMethodFileInfo()
        {
            // The method data path becomes the single root node; Refresh makes DirectoryInfo read
            // the directory's current state before it is walked.
            string methodRootDir = Global.Instrument.MethodCollection.DataPath;
            DirectoryInfo rootInfo = new DirectoryInfo(methodRootDir);
            rootInfo.Refresh();

            SetFolderNode(null, rootInfo);
        }

        /// <summary>
        /// Lists one node per user instead of folders, putting the logged-in user's node first.
        /// With nobody logged in, the key looked up is the empty string. Selecting node 0 raises
        /// AfterSelect, which fills the grid.
        /// </summary>
        public void InitByUser(ref Dictionary<string, List<FileInfoObject>> dic)
        {
            _methodsByUser = dic;

            treeViewFolders.Nodes.Clear();
            dataGridViewMethodFiles.Rows.Clear();

            Utilities.User user = Global.Instrument.LoggedInUser;
            string username = user == null ? string.Empty : user.UserName;

            TreeNode loggedInUserNode = null;

            if (dic.ContainsKey(username))
            {
                loggedInUserNode = new TreeNode(username);
                loggedInUserNode.Tag = dic[username];
                treeViewFolders.Nodes.Add(loggedInUserNode);
            }

            TreeNode node;
            foreach (KeyValuePair<string, List<FileInfoObject>> kvp in dic)
            {
                // Skip the logged-in user here, since that node was already added at the top.
                if (kvp.Key.CompareTo(username) == 0)
                    continue;

                node = new TreeNode(kvp.Key);
                node.Tag = kvp.Value;
                treeViewFolders.Nodes.Add(node);
            }

            if (treeViewFolders.Nodes.Count > 0)
            {
                treeViewFolders.ExpandAll();
                treeViewFolders.SelectedNode = treeViewFolders.Nodes[0];
            }
        }


        /// <summary>
        /// Decides whether the method at filename may be overwritten. Example: login is enabled,
        /// the file is locked and was created by a user whose highest role index is 1, and another
        /// user with index 2 is logged in. Since 2 &gt; 1, saving is allowed; with index 1 it would
        /// be refused. A missing or unreadable file counts as a new name and is allowed.
        /// </summary>
        private bool CanSave(string filename)
        {
            if (string.IsNullOrEmpty(filename))
                return false;

            TreeNode node = treeViewFolders.SelectedNode;
            if (node == null)
                return false;

            string folder = node.Text;

            // Any node with one of these three texts blocks saving, whatever the file is.
            if (folder.CompareTo("Chromatin Shearing for M220") == 0 ||
                folder.CompareTo("DNA Shearing for M220") == 0 ||
                folder.CompareTo("Ion Torrent for M220") == 0)
            {
                // disable editing of the default methods
                return false;  
            }

            bool bret = true;
            bool isLoginEnabled = Global.Instrument.LoginManager.LoginEnabled;
            bool isLoggedIn = (Global.Instrument.LoginManager.LoggedInUser != null);

            // isFactoryMethod and isMethodLocked stay false unless login is enabled. When both are
            // true, the final check refuses saving even if the lock check passed.
            bool isFactoryMethod = false;
            bool isMethodLocked = false;
            bool isSavedByLoggedInUser = false;

            int userRoleIndex = -1;
            int methodRoleIndex = -1;

            string username = string.Empty;
            if (isLoggedIn)
                username = Global.Instrument.LoginManager.LoggedInUser.UserName;

            if (File.Exists(filename))
            {
                XmlMethod method = TalvoTor.XmlMethod.CreateFromFile (filename);

                if (method != null)
                {
                    // With login disabled, the lock and factory flags are never read, so the
                    // factory rule at the end can't block saving.
                    if (isLoginEnabled == false)
                        bret = true;
                    else
                    {
                        User loggedInUser = Global.Instrument.LoginManager.LoggedInUser;
                        User otherUser = Global.Instrument.LoginManager.GetUser(method.CreatedBy);

                        isFactoryMethod = method.CreatedBy.CompareTo("factory") == 0;
                        isMethodLocked = method.Locked;

                        // If both users are known, they are matched by name. If neither is known,
                        // for example nobody is logged in and the creator is unknown, they count
                        // as the same owner, so the lock alone doesn't block saving.
                        if (otherUser != null &&  loggedInUser != null)
                            isSavedByLoggedInUser = loggedInUser.UserName.CompareTo(otherUser.UserName) == 0;
                        else if (otherUser == null && loggedInUser == null)
                            isSavedByLoggedInUser = true;

                        // With nobody logged in, the user's role index is 0. A creator the login
                        // manager doesn't know is ranked at 2, so only role indexes above 2
                        // outrank such a method.
                        userRoleIndex = loggedInUser != null ? loggedInUser.GetHighestRoleIndex() : 0;
                        methodRoleIndex = otherUser != null ? otherUser.GetHighestRoleIndex() : 2;

                        if (method.Locked)
                            bret = isSavedByLoggedInUser || userRoleIndex > methodRoleIndex;
                        else
                            bret = true;
                    }

                }
                else
                    bret = true;
            }
            else
                bret = true;

            // disable save button for factory method
            if (bret)
                bret = !isFactoryMethod || !isMethodLocked;

            return bret;
        }

        public void SetMethodName(string name)
        {
            radTextBoxMethodName.Text = name;
        }

        /// <summary>
        /// Returns the same working copy after updating it, or null before SetObject. Example: a
        /// selected node path of Methods\DNA\Short becomes FileFolder DNA\Short, because everything
        /// up to the first backslash (the TreeView's default path separator) is dropped. The root
        /// node gives an empty folder, and with no node selected the folder is left unchanged.
        /// </summary>
        public XmlMethod GetObject()
        {
            if (_loadedMethod == null)
                return null;

            _loadedMethod.Name = radTextBoxMethodName.Text;

            TreeNode node = this.treeViewFolders.SelectedNode;
            if (node != null)
            {
                if (node.Parent == null)
                    _loadedMethod.FileFolder = string.Empty;
                else
                {
                    string path = node.FullPath;

                    int j = path.IndexOf(@"\");

                    _loadedMethod.FileFolder = path.Substring(j + 1);
                }
            }

            return _loadedMethod;
        }

        /// <summary>
        /// Looks only at direct children of the first root node and compares whole texts with
        /// string.CompareTo. A nested folder such as A\B is therefore not found and null is
        /// returned; an empty name returns the root itself.
        /// </summary>
        private TreeNode FindFolderNode(string folderName)
        {
            if (treeViewFolders.Nodes.Count == 0)
                return null;

            TreeNode parent = treeViewFolders.Nodes[0];

            if (string.IsNullOrEmpty(folderName))
                return parent;

            bool folderFound = false;
            int i = 0;
            TreeNode folderNode = null;
            while (i < parent.Nodes.Count && !folderFound)
            {
                folderNode = parent.Nodes[i];
                if (folderNode.Text.CompareTo(folderName) == 0)
                    folderFound = true;
                else
                    i++;
            }

            if (folderFound)
                return folderNode;
            else
                return null;
        }

        /// <summary>
        /// Selects and scrolls to the first row whose MethodName equals methodName; if no row
        /// matches, the current selection stays as it is.
        /// </summary>
        private void AutoSelectMethodRow(string methodName)
        {
            int i = 0;
            bool fileFound = false;
            string foundMethodName = string.Empty;
            while (i < dataGridViewMethodFiles.Rows.Count && !fileFound)
            {
                foundMethodName = (string)dataGridViewMethodFiles.Rows[i].Cells["MethodName"].Value;

                if (foundMethodName.CompareTo(methodName) == 0)
                {
                    fileFound = true;

                    dataGridViewMethodFiles.ClearSelection();

                    dataGridViewMethodFiles.Rows[i].Selected = true;

                    dataGridViewMethodFiles.FirstDisplayedScrollingRowIndex = i;
                    dataGridViewMethodFiles.Invalidate(true);

                    // DoEvents processes pending messages so the new selection and scroll position
                    // are painted before this method returns.
                    Application.DoEvents();
                }
                else
                    i++;
            }
        }

        /// <summary>
        /// Rebuilds the grid from the methods in the selected node's folder path. _processEvents is
        /// off while rows are added, so SelectionChanged doesn't copy names into the text box.
        /// </summary>
        private void treeViewFolders_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new AfterSelectDelegate(treeViewFolders_AfterSelect));
            }
            else
            {
                _processEvents = false;

                FileInfoObject[] methodFiles = null;
                int selectedMethodRow = -1;

                TreeNode node = treeViewFolders.SelectedNode;
                methodFiles = Global.Instrument.MethodCollection.GetMethodsInFolder(node.FullPath.Replace('\\', Path.DirectorySeparatorChar));

                dataGridViewMethodFiles.Rows.Clear();

                if (methodFiles != null)
                {
                    string selMethodName = radTextBoxMethodName.Text;

                    foreach (FileInfoObject file in methodFiles)
                    {
                        string model = (string)file.Properties["InstrumentModel"];
                        
                        DateTime date = (DateTime)file.Properties["LastUsedOn"];
                        string lastRunOn = date.ToString();
                        // DateTime.MinValue marks a date that was never set, and it is shown as a
                        // blank cell.
                        if (date == DateTime.MinValue)
                            lastRunOn = "";

                        DateTime creationDate = (DateTime)file.Properties["CreatedOn"];
                        string creationDateStr = creationDate.ToString();
                        if (creationDate == DateTime.MinValue)
                            creationDateStr = "";
                        
                        // The FileInfoObject goes in the last cell; DeleteSelectedMethod reads it
                        // back from the Method cell.
                        object[] cellValues = new object[]{
                                        (string)file.Properties["Name"],
                                        lastRunOn,
                                        model,
                                        ((bool)file.Properties["Locked"]) ? "Locked" : string.Empty,
                                        ((string)file.Properties["CreatedBy"]),
                                        creationDateStr,
                                        file};

                        int rowIndex = dataGridViewMethodFiles.Rows.Add(cellValues);

                        // Tag the object to the row
                        dataGridViewMethodFiles.Rows[rowIndex].Tag = file;

                        string methodName = (string)file.Properties["Name"];

                        // select the row if method name matches the method name in UI control
                        if (selectedMethodRow == -1)
                        {
                            if (methodName.CompareTo(selMethodName) == 0)
                                selectedMethodRow = rowIndex;
                        }
                    }
                }

                // After a rebuild no row is selected, not even one that matches the typed name.
                dataGridViewMethodFiles.ClearSelection();

                // The save check is rerun, and the flag consumed, only when _nodeClick was set by
                // a click on a node.
                if (_nodeClick)
                {
                    _nodeClick = false;

                    GetObject();
                    if (_loadedMethod != null)
                        EnableSave(CanSave(_loadedMethod.FullName));

                }


                _processEvents = true;
            }
        }

        /// <summary>
        /// Copies the picked row's name into the text box, which raises TextChanged when the name
        /// differs, then reruns the save check. The handler acts only on a row picked with the
        /// mouse: not during Load, while events are suppressed, or while a node click is pending.
        /// </summary>
        private void dataGridViewMethodFiles_SelectionChanged(object sender, EventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new SelectionChangedDelegate(dataGridViewMethodFiles_SelectionChanged));
            }
            else
            {
                if (_loading)
                    return;

                if (_processEvents == false || _nodeClick == true || _fileClick == false)
                    return;

                DataGridView dg = sender as DataGridView;

                DataGridViewSelectedRowCollection rows = dg.SelectedRows;

                if (rows.Count > 0)
                {
                    DataGridViewRow row = rows[0];

                    if (row.Cells.Count > 0 && row.Cells["MethodName"].Value != null)
                        radTextBoxMethodName.Text = (string)row.Cells["MethodName"].Value;

                    GetObject();
                    if (_loadedMethod != null)
                        EnableSave(CanSave(_loadedMethod.FullName));
                }
            }
        }

        /// <summary>
        /// An empty name always disables saving. Otherwise the save check is rerun for the new name
        /// and the first row with exactly that name is selected.
        /// </summary>
        private void radTextBoxMethodName_TextChanged(object sender, EventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new TextChangedDelegate(radTextBoxMethodName_TextChanged));
            }
            else
            {
            if (_processEvents == false)
                return;

            if (EnableSave != null)
            {
                if (radTextBoxMethodName.Text.Length == 0)
                    EnableSave(false);
                else
                {
                    GetObject();
                    if (_loadedMethod != null)
                        EnableSave(CanSave(_loadedMethod.FullName));

                    AutoSelectMethodRow(radTextBoxMethodName.Text);
                }
            }
            }
        }

        /// <summary>
        /// Adds the named folder only as a child node of the selected node; nothing here creates a
        /// directory. Selecting the new node raises AfterSelect, which lists that folder's methods.
        /// </summary>
        private void radButtonNewFolder_Click(object sender, EventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new ClickDelegate(radButtonNewFolder_Click));
            }
            else
            {
            using (NewFolderForm dlg = new NewFolderForm())
            {
                DialogResult ret = dlg.ShowDialog();
                if (ret == DialogResult.OK)
                {
                    string folderName = dlg.FolderName;

                    TreeNode selNode = treeViewFolders.SelectedNode;
                    TreeNode node = selNode.Nodes.Add(folderName);

                    treeViewFolders.ExpandAll();
                    treeViewFolders.SelectedNode = node;
                }
            }
            }
        }

        /// <summary>
        /// Works only after a confirmation whose default button is Cancel. When login is enabled,
        /// a locked file is skipped if nobody is logged in, or if its creator is a known user
        /// other than the logged-in one. Example: a locked file whose creator the login manager
        /// doesn't know is deleted for any logged-in user.
        /// </summary>
        private void DeleteSelectedMethod()
        {
            DialogResult ret = MessageBox.Show("Are you sure you want to delete selected methods?", "Sonolab 7", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
            if (ret == DialogResult.Cancel)
                return;

            int deleted = 0;

            DataGridViewSelectedRowCollection rows = dataGridViewMethodFiles.SelectedRows;
            if (rows != null && rows.Count > 0)
            {
                 bool isLoginEnabled = Global.Instrument.LoginManager.LoginEnabled;
 
                 User loggedInUser = Global.Instrument.LoginManager.IsUserLoggedIn ? Global.Instrument.LoginManager.LoggedInUser : null;

                for (int i = rows.Count - 1; i >= 0; i--)
                {
                    DataGridViewRow row = rows[i];
                    FileInfoObject file = (FileInfoObject) row.Cells["Method"].Value;
                    if (file == null)
                        continue;

                    string userName = (string)file.Properties["CreatedBy"];
                    bool bLocked = (bool)file.Properties["Locked"];

                    bool isValidUser = Global.Instrument.LoginManager.GetUser(userName) != null;

                    if (bLocked)
                    {
                        if (isLoginEnabled)
                        {

                            if (loggedInUser == null)
                                continue;

                            if (loggedInUser.UserName.CompareTo(userName) != 0 && isValidUser)
                                continue;
                        }
                    }

                    // The row, the collection entry and the file on disk are removed only when
                    // MethodPanel.ValidateMethodName accepts the path.
                    if (file != null && MethodPanel.ValidateMethodName(file.FileInfo.FullName))
                    {
                        dataGridViewMethodFiles.Rows.Remove(row);
                        Global.Instrument.MethodCollection.Delete(file);
                        if (File.Exists(file.FileInfo.FullName))
                            File.Delete(file.FileInfo.FullName);
                    }
                    deleted++;
                }

                // After any removal, the first remaining row is selected and the method collection
                // is preloaded again.
                if (deleted > 0)
                {
                    if (dataGridViewMethodFiles.Rows.Count > 0)
                        dataGridViewMethodFiles.Rows[0].Selected = true;

                    Global.Instrument.MethodCollection.Preload();
                }
            }
        }

        private void DeleteSelectedFolder()
        {
            if (_saveMode)
            { }
        }

        private void radButtonDelete_Click(object sender, EventArgs e)
        {
            DeleteSelectedMethod();
        }

        private void dataGridViewMethodFiles_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
                DeleteSelectedMethod();
        }

        private void treeViewFolders_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
                DeleteSelectedFolder();
        }

        /// <summary>
        /// Returns empty for null or a top-level node. Otherwise it joins the texts of the node and
        /// of each ancestor below the root, starting with the node itself and adding no separator.
        /// </summary>
        public string GetMethodFolder(TreeNode node)
        { 
            string folderName = string.Empty;
            if (node != null)
            {
                if (node.Parent != null)
                {
                    while (node.Parent != null)
                    {
                        folderName = folderName + node.Text;
                        node = node.Parent;
                    }
                }
            }

            return folderName;
        }

        /// <summary>
        /// Marks the next AfterSelect as coming from the mouse and holds off SelectionChanged until
        /// AfterSelect clears the flag.
        /// </summary>
        private void treeViewFolders_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            _nodeClick = true;
        }

        /// <summary>
        /// Shows the toolbar in a 32-pixel second row, or hides it and collapses that row to 0.
        /// </summary>
        public void SetSaveMode(bool saveMode)
        {
            if (saveMode)
            {
                this.radPanelToolbar.Visible = true;
                this.tableLayoutPanelFolders.RowStyles[1].Height = 32;
            }
            else
            {
                this.radPanelToolbar.Visible = false;
                this.tableLayoutPanelFolders.RowStyles[1].Height = 0;
            }
        }

        /// <summary>
        /// Changes only the two captions; the tree contents come from whichever of
        /// SetupMethodFileInfo or InitByUser the caller ran.
        /// </summary>
        public void SetSortByUserMode(bool sortByUser)
        {
            if (sortByUser)
            {
                this.radLabelFolders.Text = "Users";
                this.radLabelFiles.Text = "Methods";
            }
            else
            {
                this.radLabelFolders.Text = "Folders";
                this.radLabelFiles.Text = "Files";
            }
        }

        /// <summary>
        /// Shows or hides the name and folder toolbar.
        /// </summary>
        public bool SaveMode 
        { 
            get { return _saveMode; }

            set
            {
                _saveMode = value;
                SetSaveMode(_saveMode);
            }
        }

        public bool SortByUser
        {
            get { return _sortByUser; }

            set
            {
                _sortByUser = value;
                SetSortByUserMode(_sortByUser);
            }
        }

        /// <summary>
        /// Keeps a copy of method and remembers its name and path for Load; null leaves everything
        /// as it was. Selecting the matching folder node raises AfterSelect, which fills the grid.
        /// If the folder isn't a direct child of the root, the selection stays unchanged.
        /// </summary>
        public void SetObject(XmlMethod method)
        {
            if (method != null)
            {
                _loadedMethod = new XmlMethod(method);

                _originalMethodName = method.Name;
                _originalMethodPath = method.FullName;

                TreeNode node = FindFolderNode(method.FileFolder);
                if (node != null)
                    this.treeViewFolders.SelectedNode = node;
            }
        }

        /// <summary>
        /// Requires SetObject to have supplied a method, because this handler writes into
        /// _loadedMethod. With events off, it restores the original name, selects its row and
        /// reports CanSave for the original path, not for a path rebuilt by GetObject.
        /// </summary>
        private void MethodSaveAsControl_Load(object sender, EventArgs e)
        {
            _processEvents = false;

            _loading = true;

            radTextBoxMethodName.Text = _originalMethodName;

            AutoSelectMethodRow(radTextBoxMethodName.Text);

            _loadedMethod.Name = _originalMethodName;

            if (EnableSave != null)
            {
                if (radTextBoxMethodName.Text.Length == 0)
                    EnableSave(false);
                else
                    EnableSave(CanSave(_originalMethodPath));
            }


            treeViewFolders.ExpandAll();

            _processEvents = true;

            _loading = false;
        }

        private void dataGridViewMethodFiles_MouseDown(object sender, MouseEventArgs e)
        {
            _fileClick = true;
        }

        private void dataGridViewMethodFiles_MouseUp(object sender, MouseEventArgs e)
        {
            _fileClick = false;
        }

    }
}
