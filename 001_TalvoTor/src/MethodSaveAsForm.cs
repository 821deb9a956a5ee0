/*
 * Dialog that wraps a save-as control for a method. The control reports when saving becomes
 * possible, and the form then enables Save unless the chosen name equals Protected on a locked
 * method. Save validates the name, confirms before overwriting an existing file, saves through
 * MethodPanel, and records MethodSaved and FullPath for the caller.
 */
using System;
using System.Windows.Forms;

using Telerik.WinControls.UI;

namespace TalvoTor
{
 public partial class MethodSaveAsForm : Form
 {
  private CenteredLayoutPanel centeredLayoutPanel1;
  private RadButton radButtonSave;
  private RadButton radButtonCancel;
  private MethodSaveAsControl methodSaveAsControl1;
  private System.ComponentModel.IContainer components = null;

  protected override void Dispose(bool disposing)
  {
   if (disposing && components != null)
   {
    components.Dispose();
   }
   base.Dispose(disposing);
  }

  public MethodSaveAsForm()
  {
   InitializeComponent();
   methodSaveAsControl1.EnableSave += new SaveEnabledHandler(methodSaveAsControl1_EnableSave);
  }

  public void SetupMethodFileInfo()
  {
   methodSaveAsControl1.SetupMethodFileInfo();
  }

  public void SetObject(XmlMethod method)
  {
   methodSaveAsControl1.SetObject(method);
  }

  public XmlMethod GetObject()
  {
   return methodSaveAsControl1.GetObject();
  }


  private void MethodSaveAsForm_FormClosing(object sender, FormClosingEventArgs e)
  {
  }

  private void methodSaveAsControl1_EnableSave(bool bEnabled)
  {
   if (bEnabled)
   {
    XmlMethod method = methodSaveAsControl1.GetObject();
    if (method != null)
    {
     string sFullName = method.FullName;
     // Only the full name is trimmed. A null Protected never matches, because CompareTo(null)
     // returns a positive value.
     if ((sFullName.Trim().CompareTo(Protected) == 0) && method.Locked)
      bEnabled = false;
    }
   }
   radButtonSave.Enabled = bEnabled;
  }


  public string Protected { get; set; }

  private string sFullPath;
  public string FullPath
  {
   get { return sFullPath; }
   set { sFullPath = value; }
  }
  private bool methodSaved = false;
  public bool MethodSaved
  {
   get { return methodSaved; }
   set { methodSaved = value; }
  }

  private void radButtonSave_Click(object sender, EventArgs e)
  {
   // Cleared first, so a rejected name or a declined overwrite reports false.
   MethodSaved = false;
   XmlMethod method = methodSaveAsControl1.GetObject();
   if (!MethodPanel.ValidateMethodName(method.UniqueName))
    return;

   string sFullPath = method.FullName;

   bool bExists = System.IO.File.Exists(sFullPath);
   if (bExists)
   {
    DialogResult dlgRes = MessageBox.Show("A method with the same name already exists. If you continue the method file will be overwritten.\n\nDo you want to continue?", "SonoLab 7",
               MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
    if (dlgRes == DialogResult.OK)
    {
     // The dialog returns OK even when SaveMethod returns false; MethodSaved tells the caller
     // whether the file was written.
     DialogResult = DialogResult.OK;
     MethodSaved = MethodPanel.SaveMethod(method);
     Close();
    }
    else
     return;
   }
   else
   {
    DialogResult = DialogResult.OK;
    MethodSaved = MethodPanel.SaveMethod(method);
    Close();
   }
   // Recorded when the method was saved.
   FullPath = sFullPath;
  }

 }
}
