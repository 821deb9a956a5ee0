/*
 * The method editor: the method's name, creation notes, temperature limits and its tree of steps,
 * with add, insert, edit, remove and move up/down of steps through MethodStepForm
 * (MotionMethodStepForm on models with motion; MethodStepForm also adds and edits the instrument's
 * own steps such as SampleProcessingStep), and Save / Save As through MethodSaveAsForm. Saving goes
 * through MethodPanel.SaveMethod, which loads the saved method into the Run tab's method panel.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace TalvoTor
{
    /// <summary>
    /// A dialog that holds one MethodEditControl, and that control does all the editing on
    /// CurrentMethod. Its step buttons change the method's RunStepLists in place and then rebuild
    /// the whole tree, reselecting the step they touched. Notes and temperatures go back into the
    /// method only when Save runs, which saves either in place through MethodPanel or through
    /// MethodSaveAsForm; after Save As the control reloads whatever the dialog returns. OK (after a
    /// successful save) and Cancel both raise the control's Closed event, and the form turns the
    /// control's Saved flag into its own DialogResult and closes. Instance refers to the most
    /// recently constructed control.
    /// </summary>
    public class MethodEditForm : Form
    {
        private MethodEditControl methodEditControl1 = new MethodEditControl { Dock = DockStyle.Fill };

        /// <summary>
        /// A null method makes the main constructor start from CreateNewMethod.
        /// </summary>
        public MethodEditForm() : this(null)
        {
        }

        public MethodEditForm(XmlMethod method)
        {
            Text = "Method Editor";
            ClientSize = new Size(900, 600);
            StartPosition = FormStartPosition.CenterParent;
            Controls.Add(methodEditControl1);
            // The control gets a new XmlMethod built from the caller's method, or a freshly
            // created one when none is given.
            methodEditControl1.SetObject(method == null ? MethodEditControl.CreateNewMethod() : new XmlMethod(method));
            // Cancel does not touch Saved, so a successful Save followed by Cancel still closes
            // the form with DialogResult.OK.
            methodEditControl1.Closed += (s, e) => { DialogResult = methodEditControl1.Saved ? DialogResult.OK : DialogResult.Cancel; Close(); };
        }
    }

    public class MethodEditControl : UserControl
    {
        /// <summary>
        /// Set to whichever control was constructed last.
        /// </summary>
        public static MethodEditControl Instance = null;
        /// <summary>
        /// The method being edited; step edits change its step lists directly, while notes and
        /// temperatures are copied into it only in Save.
        /// </summary>
        public XmlMethod CurrentMethod = null;
        /// <summary>
        /// Result of the last in-place save through MethodPanel.SaveMethod, or true after a
        /// completed Save As; MethodEditForm reads it when Closed fires.
        /// </summary>
        public bool Saved = false;
        /// <summary>
        /// Raised by Close for the OK and Cancel buttons; MethodEditForm handles it by closing
        /// itself.
        /// </summary>
        public event EventHandler Closed;

        private TextBox textBoxName = new TextBox { Location = new Point(110, 8), Width = 400 };
        private TextBox textBoxNotes = new TextBox { Location = new Point(110, 36), Size = new Size(400, 50), Multiline = true };
        /// <summary>
        /// SetObject writes the method's temperatures straight into Value, so they have to lie
        /// within -10 to 100; the three boxes share that range and one decimal place.
        /// </summary>
        private NumericUpDown upDownMinTemp = new NumericUpDown { Location = new Point(110, 94), Width = 70, DecimalPlaces = 1, Minimum = -10, Maximum = 100 };
        private NumericUpDown upDownSetpoint = new NumericUpDown { Location = new Point(260, 94), Width = 70, DecimalPlaces = 1, Minimum = -10, Maximum = 100 };
        private NumericUpDown upDownMaxTemp = new NumericUpDown { Location = new Point(410, 94), Width = 70, DecimalPlaces = 1, Minimum = -10, Maximum = 100 };
        /// <summary>
        /// Entry i of the combo shows the Name property of the plate whose full path is
        /// _plateFiles[i]; both are filled together in the constructor and only on motion models,
        /// so elsewhere they stay empty.
        /// </summary>
        private ComboBox comboPlate = new ComboBox { Location = new Point(545, 94), Width = 180, DropDownStyle = ComboBoxStyle.DropDownList };
        private List<string> _plateFiles = new List<string>();
        /// <summary>
        /// HideSelection is off so the selected step stays highlighted while a button has focus.
        /// </summary>
        private TreeView treeSteps = new TreeView { Dock = DockStyle.Fill, HideSelection = false, FullRowSelect = true };
        private FlowLayoutPanel panelButtons = new FlowLayoutPanel { Dock = DockStyle.Right, Width = 170, FlowDirection = FlowDirection.TopDown };

        public MethodEditControl()
        {
            Instance = this;
            Panel panelTop = new Panel { Dock = DockStyle.Top, Height = 124 };
            panelTop.Controls.AddRange(new Control[] { new Label { Text = "Name:", Location = new Point(10, 11), AutoSize = true }, textBoxName,
                new Label { Text = "Notes:", Location = new Point(10, 39), AutoSize = true }, textBoxNotes,
                new Label { Text = "Min. temp.:", Location = new Point(10, 97), AutoSize = true }, upDownMinTemp,
                new Label { Text = "Setpoint:", Location = new Point(190, 97), AutoSize = true }, upDownSetpoint,
                new Label { Text = "Max. temp.:", Location = new Point(340, 97), AutoSize = true }, upDownMaxTemp });
            // Docked controls are laid out starting from the last one added, so panelTop takes the
            // top strip and panelButtons the right edge before treeSteps fills what remains.
            Controls.AddRange(new Control[] { treeSteps, panelButtons, panelTop });
            // HasMotion reads Global.Instrument at construction time; with no instrument the plate
            // combo and the sample processing button are left out.
            if (HasMotion)
            {
                // The method's plate, which the process steps take when the method is saved.
                panelTop.Controls.AddRange(new Control[] { new Label { Text = "Plate:", Location = new Point(500, 97), AutoSize = true }, comboPlate });
                foreach (FileInfoObject fio in Global.Instrument.PlateCollection.Table.Values)
                {
                    _plateFiles.Add(fio.FileInfo.FullName);
                    comboPlate.Items.Add(fio.Properties["Name"]);
                }
                // SelectedIndex is -1 when SetObject finds no matching plate, and the guard skips
                // that case; any real choice stores that plate's path on the method.
                comboPlate.SelectedIndexChanged += (s, e) => { if (comboPlate.SelectedIndex >= 0) CurrentMethod.PlateFilename = _plateFiles[comboPlate.SelectedIndex]; };
            }
            AddButton("Add Step", (s, e) => EditStep(false, false));
            AddButton("Insert Step", (s, e) => EditStep(false, true));
            AddButton("Edit Step", (s, e) => EditStep(true, false));
            AddButton("Remove Step", (s, e) => RemoveStep());
            AddButton("Move Up", (s, e) => MoveStep(-1));
            AddButton("Move Down", (s, e) => MoveStep(1));
            if (HasMotion)
                AddButton("Add Sample Processing", (s, e) => AddInstrumentStep());
            AddButton("Save", (s, e) => Save(false));
            AddButton("Save As...", (s, e) => Save(true));
            // OK closes only when Save reports success, so a declined or failed save keeps the
            // editor open.
            AddButton("OK", (s, e) => { if (Save(false)) Close(); });
            AddButton("Cancel", (s, e) => Close());
            treeSteps.DoubleClick += (s, e) => EditStep(true, false);
        }

        /// <summary>
        /// Fills in the instrument model and the logged-in user name only when Global.Instrument
        /// and its user exist; CreatedOn is the local time of the call.
        /// </summary>
        public static XmlMethod CreateNewMethod()
        {
            XmlMethod method = new XmlMethod();
            if (Global.Instrument != null)
            {
                method.InstrumentModel = Global.Instrument.InstrumentModel;
                if (Global.Instrument.LoggedInUser != null)
                    method.CreatedBy = Global.Instrument.LoggedInUser.UserName;
            }
            method.CreatedOn = DateTime.Now;
            return new XmlMethod(method);
        }

        void AddButton(string text, EventHandler click)
        {
            Button button = new Button { Text = text, Width = 160, Height = 30 };
            button.Click += click;
            panelButtons.Controls.Add(button);
        }

        static Capabilities Caps
        {
            // Null when no instrument is set, and MethodStepForm then receives that null.
            get { return Global.Instrument != null ? Global.Instrument.Capabilities : null; }
        }

        static bool HasMotion
        {
            get { return Caps != null && Caps.HasMotion; }
        }

        RunStep SelectedStep
        {
            // Each node's Tag holds its RunStep, set by AddNodes.
            get { return treeSteps.SelectedNode == null ? null : (RunStep)treeSteps.SelectedNode.Tag; }
        }

        RunStep SelectedParent
        {
            // Null both with no selection and for a top-level node; ListOf maps null to the
            // method's top-level list.
            get { return treeSteps.SelectedNode == null || treeSteps.SelectedNode.Parent == null ? null : (RunStep)treeSteps.SelectedNode.Parent.Tag; }
        }

        RunStepList ListOf(RunStep parent)
        {
            return parent == null ? CurrentMethod.GroupSteps.Steps : parent.Steps;
        }

        static bool IsContainer(RunStep step)
        {
            // ProcessRunStep is excluded even when it is also a GroupRunStep, so Add with a
            // process step selected places the new step beside it, not inside it.
            return step != null && step is GroupRunStep && !(step is ProcessRunStep);
        }

        public void SetObject(XmlMethod method)
        {
            // CurrentMethod is assigned before the combo's SelectedIndex changes, because the
            // combo's handler writes into CurrentMethod.
            CurrentMethod = method;
            textBoxName.Text = method.Name;
            textBoxNotes.Text = method.CreationNotes;
            upDownMinTemp.Value = method.MinTemperature;
            upDownSetpoint.Value = method.TemperatureSetpoint;
            upDownMaxTemp.Value = method.MaxTemperature;
            comboPlate.SelectedIndex = _plateFiles.IndexOf(method.PlateFilename);
            FillSteps(null);
        }

        void FillSteps(RunStep select)
        {
            // The tree is discarded and rebuilt on every change; BeginUpdate and EndUpdate keep it
            // from repainting for each node.
            treeSteps.BeginUpdate();
            treeSteps.Nodes.Clear();
            AddNodes(treeSteps.Nodes, CurrentMethod.GroupSteps.Steps, select);
            treeSteps.ExpandAll();
            treeSteps.EndUpdate();
        }

        void AddNodes(TreeNodeCollection nodes, RunStepList steps, RunStep select)
        {
            foreach (RunStep step in steps)
            {
                // After the TypeString, steps of type Other show their Parameter and every other
                // type shows its GetPropertiesString text.
                TreeNode node = nodes.Add(step.TypeString + " " + (step.Type == RunStep.RunStepType.Other ? step.Parameter : step.GetPropertiesString()));
                node.Tag = step;
                // Reselects the node for the step passed to FillSteps, so the same step stays
                // selected after an edit or move.
                if (step == select)
                    treeSteps.SelectedNode = node;
                // Recurses into any GroupRunStep, process steps included, so child steps sit under
                // their parent node.
                if (step is GroupRunStep)
                    AddNodes(node.Nodes, step.Steps, select);
            }
        }

        /// <summary>
        /// Add puts the new step at the end of the selected group (or of the selected step's list);
        /// Insert puts it before or after the selected step; Edit replaces the selected step.
        /// </summary>
        void EditStep(bool edit, bool insert)
        {
            RunStep selected = SelectedStep;
            // Edit and Insert need a selected step; Add also works with nothing selected.
            if ((edit || insert) && selected == null)
                return;
            // Add with a container selected appends inside that container; every other case uses
            // the selected step's parent, which is null at top level. For example, Add with a
            // group selected lands at the end of that group, Add with a step inside that group
            // selected also lands at the group's end, and Add with nothing selected lands at the
            // end of the method.
            RunStep parent = (!edit && !insert && IsContainer(selected)) ? selected : SelectedParent;
            // Editing an Other step, or putting a step into a parent of type Other, counts as an
            // instrument step and takes the MethodStepForm path even on motion models; the check
            // above guarantees selected is non-null whenever edit is true.
            bool instrumentStep = (edit && selected.Type == RunStep.RunStepType.Other) || (parent != null && parent.Type == RunStep.RunStepType.Other);
            RunStep step = null;
            bool before = false;
            if (HasMotion && !instrumentStep)
            {
                // The motion form receives the method's top-level steps and, when the plate file
                // exists, the method's plate.
                using (MotionMethodStepForm form = new MotionMethodStepForm(CurrentMethod.GroupSteps.Steps))
                {
                    form.CurrentMethod = CurrentMethod;
                    if (File.Exists(CurrentMethod.PlateFilename))
                        form.CurrentPlate = Plate.CreateFromFile(CurrentMethod.PlateFilename);
                    if (edit)
                    {
                        // In edit mode the form gets the selected step as its only selection, is
                        // loaded with it, and hides its insert controls because the position is
                        // fixed.
                        form.SelectedSteps = new RunStepList { selected };
                        form.SetObject(selected);
                        form.SetEditMode();
                        form.ShowInsertControls(false);
                    }
                    else
                        form.SetInsertMode(insert);
                    // Any result other than OK leaves the method untouched.
                    if (form.ShowDialog(this) != DialogResult.OK)
                        return;
                    step = form.GetObject();
                    before = form.GetInsertBefore();
                }
            }
            else
            {
                // This form also gets the target parent, which is null at top level.
                using (MethodStepForm form = new MethodStepForm(Caps, parent))
                {
                    if (edit)
                    {
                        form.SetObject(selected);
                        form.SetEditMode();
                        form.ShowInsertControls(false);
                    }
                    else
                        form.SetInsertMode(insert);
                    if (form.ShowDialog(this) != DialogResult.OK)
                        return;
                    step = form.GetObject();
                    before = form.GetInsertBefore();
                }
            }
            // Edit and Insert position the step relative to the selected step; Add passes null so
            // PutStep appends to the parent's list.
            PutStep(step, edit ? selected : (insert ? selected : null), parent, edit, before);
        }

        /// <summary>
        /// On motion models: a new instrument step (SampleProcessingStep) at the top level.
        /// </summary>
        void AddInstrumentStep()
        {
            // Uses the one-argument MethodStepForm and appends the result to the top-level list.
            using (MethodStepForm form = new MethodStepForm(Caps))
            {
                form.SetInsertMode(false);
                if (form.ShowDialog(this) == DialogResult.OK)
                    PutStep(form.GetObject(), null, null, false, false);
            }
        }

        void PutStep(RunStep step, RunStep at, RunStep parent, bool replace, bool before)
        {
            if (step == null)
                return;
            RunStepList list = ListOf(parent);
            // Example for the list [A, B, C] with at = B (index 1): replace and before give 1, so
            // replace overwrites B and insert gives [A, new, B, C]; after gives 2, giving [A, B,
            // new, C]; at = null gives 3, which appends.
            int index = at == null ? list.Count : list.IndexOf(at) + (replace || before ? 0 : 1);
            if (replace)
                list[index] = step;
            else
                list.Insert(index, step);
            // A newly put process step whose plate is in the list selects that plate in the combo,
            // and the combo's handler then stores it on the method.
            ProcessRunStep process = step as ProcessRunStep;
            if (process != null && _plateFiles.Contains(process.PlateFilename))
                comboPlate.SelectedIndex = _plateFiles.IndexOf(process.PlateFilename);
            // The total duration is recomputed after the list change and before the tree is
            // redrawn.
            CurrentMethod.GroupSteps.UpdateTotalDuration();
            FillSteps(step);
        }

        void RemoveStep()
        {
            RunStep selected = SelectedStep;
            if (selected == null)
                return;
            // Removing a group also removes its child steps, because they live in its own Steps
            // list.
            ListOf(SelectedParent).Remove(selected);
            // Selection is cleared because the removed step no longer has a node.
            FillSteps(null);
        }

        void MoveStep(int offset)
        {
            RunStep selected = SelectedStep;
            if (selected == null)
                return;
            RunStepList list = ListOf(SelectedParent);
            int index = list.IndexOf(selected);
            // Steps move only within their own list and never across group bounds, and a move past
            // either end does nothing. For [A, B, C], Move Up on C takes index 2 to 1 and gives
            // [A, C, B].
            if (index + offset < 0 || index + offset >= list.Count)
                return;
            list.RemoveAt(index);
            list.Insert(index + offset, selected);
            FillSteps(selected);
        }

        /// <summary>
        /// Saves over the method's own file when it has one and the name is unchanged; otherwise
        /// (and for Save As) the save-as dialog picks the folder and name.
        /// </summary>
        bool Save(bool saveAs)
        {
            // Notes, temperatures and last-edit data go into CurrentMethod on every save; the name
            // goes only into the copy made for Save As below.
            CurrentMethod.CreationNotes = textBoxNotes.Text;
            CurrentMethod.MinTemperature = upDownMinTemp.Value;
            CurrentMethod.TemperatureSetpoint = upDownSetpoint.Value;
            CurrentMethod.MaxTemperature = upDownMaxTemp.Value;
            CurrentMethod.LastEditedOn = DateTime.Now;
            if (Global.Instrument != null && Global.Instrument.LoggedInUser != null)
                CurrentMethod.LastEditedBy = Global.Instrument.LoggedInUser.UserName;
            // Saves in place only when this is not Save As, the name box still equals the method's
            // name and its file exists; otherwise control falls through to the dialog.
            if (!saveAs && textBoxName.Text == CurrentMethod.Name && File.Exists(CurrentMethod.FullName))
            {
                // A rejected name stops here without changing Saved.
                if (!MethodPanel.ValidateMethodName(CurrentMethod.FullName))
                    return false;
                Saved = MethodPanel.SaveMethod(CurrentMethod);
                return Saved;
            }
            // The dialog works on a new XmlMethod that carries the trimmed name from the box and
            // the current folder.
            XmlMethod method = new XmlMethod(CurrentMethod);
            method.Name = textBoxName.Text.Trim();
            method.FileFolder = CurrentMethod.FileFolder;
            using (MethodSaveAsForm form = new MethodSaveAsForm())
            {
                form.SetupMethodFileInfo();
                form.SetObject(method);
                // Cancelling the dialog, or closing it without it saving, returns false and leaves
                // Saved as it was.
                if (form.ShowDialog(this) != DialogResult.OK || !form.MethodSaved)
                    return false;
                // The editor reloads the method the dialog returns, so a later plain Save works on
                // that method's name and file; the tree is rebuilt with nothing selected.
                SetObject(form.GetObject());
            }
            Saved = true;
            return true;
        }

        void Close()
        {
            // With no subscriber, as when the control is not hosted by MethodEditForm, nothing
            // happens.
            if (Closed != null)
                Closed(this, EventArgs.Empty);
        }
    }
}
