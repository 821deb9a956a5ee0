/*
 * The method editor: the method's name, creation notes and steps, with add, insert, edit, remove
 * and move up/down of steps through MethodStepForm (MotionMethodStepForm on models with motion),
 * and Save As through MethodSaveAsForm. A saved method is loaded into the Run tab's method panel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TalvoTor
{
    public class MethodEditForm : Form
    {
        private MethodEditControl methodEditControl1 = new MethodEditControl { Dock = DockStyle.Fill };

        public MethodEditForm() : this(new XmlMethod())
        {
        }

        public MethodEditForm(XmlMethod method)
        {
            Text = "Method Editor";
            ClientSize = new Size(900, 600);
            StartPosition = FormStartPosition.CenterParent;
            methodEditControl1.SetObject(new XmlMethod(method));
            Controls.Add(methodEditControl1);
            methodEditControl1.Closed += (s, e) => Close();
        }
    }

    public class MethodEditControl : UserControl
    {
        public static MethodEditControl Instance = null;
        public XmlMethod CurrentMethod = null;
        public event EventHandler Closed;

        private TextBox textBoxName = new TextBox { Location = new Point(110, 10), Width = 400 };
        private TextBox textBoxNotes = new TextBox { Location = new Point(110, 40), Size = new Size(400, 60), Multiline = true };
        private ListBox listBoxSteps = new ListBox { Location = new Point(10, 110), Size = new Size(600, 400), Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right };
        private FlowLayoutPanel panelButtons = new FlowLayoutPanel { Dock = DockStyle.Right, Width = 130, FlowDirection = FlowDirection.TopDown };

        public MethodEditControl()
        {
            Instance = this;
            Controls.Add(new Label { Text = "Name:", Location = new Point(10, 13), AutoSize = true });
            Controls.Add(new Label { Text = "Notes:", Location = new Point(10, 43), AutoSize = true });
            Controls.AddRange(new Control[] { textBoxName, textBoxNotes, listBoxSteps, panelButtons });
            AddButton("Add Step", (s, e) => EditStep(false, false));
            AddButton("Insert Step", (s, e) => EditStep(false, true));
            AddButton("Edit Step", (s, e) => EditStep(true, false));
            AddButton("Remove Step", (s, e) => { if (SelectedStep != null) { Steps.Remove(SelectedStep); FillSteps(); } });
            AddButton("Move Up", (s, e) => MoveStep(-1));
            AddButton("Move Down", (s, e) => MoveStep(1));
            AddButton("Save As...", (s, e) => SaveAs());
            AddButton("Close", (s, e) => { if (Closed != null) Closed(this, e); });
            listBoxSteps.DoubleClick += (s, e) => EditStep(true, false);
        }

        void AddButton(string text, EventHandler click)
        {
            Button button = new Button { Text = text, Width = 120 };
            button.Click += click;
            panelButtons.Controls.Add(button);
        }

        RunStepList Steps
        {
            get { return CurrentMethod.GroupSteps.Steps; }
        }

        RunStep SelectedStep
        {
            get { return listBoxSteps.SelectedIndex < 0 ? null : Steps[listBoxSteps.SelectedIndex]; }
        }

        public void SetObject(XmlMethod method)
        {
            CurrentMethod = method;
            textBoxName.Text = method.Name;
            textBoxNotes.Text = method.CreationNotes;
            FillSteps();
        }

        void FillSteps()
        {
            int index = listBoxSteps.SelectedIndex;
            listBoxSteps.Items.Clear();
            foreach (RunStep step in Steps)
                listBoxSteps.Items.Add(step.TypeString + " " + step.GetPropertiesString());
            if (index < listBoxSteps.Items.Count)
                listBoxSteps.SelectedIndex = index;
        }

        void EditStep(bool edit, bool insert)
        {
            RunStep selected = SelectedStep;
            if (edit && selected == null)
                return;
            Capabilities caps = Global.Instrument != null ? Global.Instrument.Capabilities : null;
            using (MethodStepForm form = new MethodStepForm(caps))
            {
                if (edit)
                {
                    form.SetObject(selected);
                    form.SetEditMode();
                }
                if (form.ShowDialog(this) != DialogResult.OK)
                    return;
                RunStep step = form.GetObject();
                if (step == null)
                    return;
                int index = listBoxSteps.SelectedIndex;
                if (edit)
                    selected.CopyProperties(step);
                else if (insert && index >= 0)
                    Steps.Insert(index, step);
                else
                    Steps.Add(step);
            }
            FillSteps();
        }

        void MoveStep(int offset)
        {
            int index = listBoxSteps.SelectedIndex;
            if (index < 0 || index + offset < 0 || index + offset >= Steps.Count)
                return;
            RunStep step = Steps[index];
            Steps.RemoveAt(index);
            Steps.Insert(index + offset, step);
            FillSteps();
            listBoxSteps.SelectedIndex = index + offset;
        }

        void SaveAs()
        {
            CurrentMethod.Name = textBoxName.Text;
            CurrentMethod.CreationNotes = textBoxNotes.Text;
            using (MethodSaveAsForm form = new MethodSaveAsForm())
            {
                form.SetObject(CurrentMethod);
                form.ShowDialog(this);
            }
        }
    }
}
