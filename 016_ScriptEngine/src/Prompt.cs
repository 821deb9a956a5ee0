/*
 * Script step that shows a message and waits for the user. By default it shows a message box with
 * OK and Cancel, where Cancel turns into an Abort error. If SetForm has supplied a form, that form
 * is shown as a dialog instead and its result is not examined. The message text is set by a
 * constructor, by Parse from the rest of the step's line, or by Edit from a static text box that
 * all prompts share.
 */
using System;
using System.Windows.Forms;
using BitFactory.Logging;
namespace ScriptEngine
{
	public class Prompt : ScriptStep
	{
		/// <summary>
		/// Copies only the message text. Init then clears any form set on the source.
		/// </summary>
		public Prompt(Prompt msgBox) : base("Prompt")
		{
			Content = msgBox.Content;
			Init();
		}

		public Prompt(string content) : base("Prompt")
		{
			Content = content;
			Init();
		}
		public Prompt() : base("Prompt")
		{
			Content = "";
			Init();
		}

		public void Init()
		{
			_cmd        = "Prompt";
			Family      = StepFamily.InputOutput;
			_editControl = _messageBoxEditControl;
			_msgForm = null;

			// The edit page and its text box are static and built only once, so all prompts edit
			// through the same controls.
			if (MessageBoxEditPage == null)
			{
				MessageBoxEditPage = new TabPage();
				MsgBoxText = new TextBox();
				MsgBoxTextLabel = new Label();
				MessageBoxEditPage.SuspendLayout();
				// 
				// MessageBoxEditPage
				// 
				MessageBoxEditPage.Controls.Add(MsgBoxText);
				MessageBoxEditPage.Controls.Add(MsgBoxTextLabel);
				MessageBoxEditPage.Location = new System.Drawing.Point(4, 22);
				MessageBoxEditPage.Name = "MessageBoxEditPage";
				MessageBoxEditPage.Padding = new System.Windows.Forms.Padding(3);
				MessageBoxEditPage.Size = new System.Drawing.Size(361, 201);
				MessageBoxEditPage.TabIndex = 1;
				MessageBoxEditPage.Text = "Message Box";
				MessageBoxEditPage.UseVisualStyleBackColor = true;
				// 
				// MsgBoxText
				// 
				MsgBoxText.Location = new System.Drawing.Point(31, 67);
				MsgBoxText.Multiline = true;
				MsgBoxText.Name = "MsgBoxText";
				MsgBoxText.ScrollBars = System.Windows.Forms.ScrollBars.Horizontal;
				MsgBoxText.Size = new System.Drawing.Size(283, 64);
				MsgBoxText.TabIndex = 1;
				MsgBoxText.Text = "Enter a message here";
				// 
				// MsgBoxTextLabel
				// 
				MsgBoxTextLabel.AutoSize = true;
				MsgBoxTextLabel.Location = new System.Drawing.Point(28, 42);
				MsgBoxTextLabel.Name = "MsgBoxTextLabel";
				MsgBoxTextLabel.Size = new System.Drawing.Size(90, 13);
				MsgBoxTextLabel.TabIndex = 0;
				MsgBoxTextLabel.Text = "Message Content";
				MessageBoxEditPage.ResumeLayout(false);
				MessageBoxEditPage.PerformLayout();
			}
		}

		public override ScriptStep Create(string Name)
		{
			ScriptStep  newStep = new Prompt();
			
			return newStep;
		}

		public override genericStepError Run(StepMode mode)
		{
			genericStepError err = StepError.NoError;

			err = CheckForPauseOrAbort();
			if(err != StepError.NoError)
				return err;


			// Show the message; Cancel aborts the script
			_logger.LogInfo(Display());
			DialogResult result;
			// With a custom form, whatever dialog result it returns leaves the error at NoError.
			if(_msgForm != null)
			{
				result = _msgForm.ShowDialog();
			}
			else
			{
				result = MessageBox.Show(Content,"ScriptEngine", MessageBoxButtons.OKCancel);
				// Only Cancel is mapped. OK returns NoError, and the script goes on.
				if(result == DialogResult.Cancel)
					err = StepError.Abort;
			}
			
			return err;
		}

		public override string Display(StepFormat format)
		{
			string content = base.Display(format);
			// Adds the command and text to the base display, for example "Prompt(Press OK)" and a
			// line feed.
			content += this._cmd + "(" + this.Content + ")\n";
			return content;
		}

		public override uint Edit()
		{
			// Takes the text from the shared text box, so it is whatever was last typed there.
			this.Content = MsgBoxText.Text;
			uint result = 0;
			return result;
		}

		public override TabPage editTab()
		{
			TabPage page = MessageBoxEditPage;
			return page;
		}

		public override genericStepError OverrideEditControl(UserControl newControl)
		{
			_messageBoxEditControl = newControl;
			genericStepError err = StepError.NoError;
			return err;
		}

		public override genericStepError Parse(string text, System.IO.TextReader input)
		{
			genericStepError err = StepError.ParseError;

			// The base parse fills tokens. Tokens "Prompt", "Press", "OK" give the content "Press
			// OK". A line whose first token is not Prompt leaves the content as it was and still
			// returns NoError.
			err = base.Parse(text, input);
			if(err == StepError.NoError)
			{
				// Parse the added elements
				if(tokens[0] == _cmd)
				{
					Content = string.Join(" ", tokens, 1, tokens.Length-1);
				}
			}
			return err;
		}

		/// <summary>
		/// Sets a form shown in place of the message box. Passing null brings back the message box.
		/// </summary>
		public virtual uint SetForm(Form theForm)
		{
			this._msgForm = theForm;
			uint code = 0;
			return code;
		}
		// Type specific elements
		private string _content;
		static private TabPage MessageBoxEditPage = null;
		static private TextBox MsgBoxText;
		static private Label MsgBoxTextLabel;
		static private UserControl _messageBoxEditControl = null;
		/// <summary>
		/// Per instance and reset by Init, so each new or copied prompt starts without a custom
		/// form.
		/// </summary>
		private  Form _msgForm;

		// Editable public elements
   		public string Content
		{
			get
			{
				string result = _content;
				return result;
			}
			set
			{
				_content = value;
			}
		}
	}
}
