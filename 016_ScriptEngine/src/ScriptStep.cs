/*
 * Base class for every step of a script. A step parses its text into tokens, renders itself back
 * as text, supplies editing controls, and runs in a given StepMode. Steps are linked to an
 * ancestor, which CheckPoint, WhilePausedAction and CheckForResume forward to, and to a parent,
 * whose PauseAction and ResumeAction are called once and not passed further up. Pause, Abort, the
 * recoverable error, the logger and the indent are static, so every step in the process shares
 * them. SetLogger must run before PauseOnError, because PauseOnError logs through that shared
 * logger.
 */
using System;
using System.Collections;
using System.Linq;
using BitFactory.Logging;
using LoggerExtension;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using Utilities;

namespace ScriptEngine
{
    public abstract partial class ScriptStep
    {
        /// <summary>
        /// Separators for ParseTokens: space, NUL, tab, comma and both parentheses each split
        /// tokens, so move(1, 2) yields move, 1 and 2. The array is public and static, so changing
        /// its contents changes parsing for every step.
        /// </summary>
        public static char[] WhiteSpace = {' ', '\0', '\t', ',','(',')'};
        private Guid _Uuid;
        private StepFamily _Family;
        public Guid UniqueIdentifier { get { return _Uuid;  } set { _Uuid = value; } }
        public StepFamily Family { get { return _Family; } set { _Family = value; } }
        private string _Comment;
        public string Comment { get { return _Comment; } set { _Comment = value; } }
        /// <summary>
        /// These flags are static, so setting Pause or Abort through any step changes the value
        /// every step reads.
        /// </summary>
        private static bool _pause = false;
        private static bool _abort = false;
        public static bool Abort { get { return _abort; } set { _abort = value; } }
        public static bool Pause { get { return _pause; } set { _pause = value; } }
        /// <summary>
        /// Exposes the static _recoverableError, which PauseOnError sets to the error that caused
        /// the pause.
        /// </summary>
        public static genericStepError RecoverableError { get { return _recoverableError; } set { _recoverableError = value; } }

        /// <summary>
        /// A new step has no edit control, display panel, ancestor or parent, and a zero duration.
        /// It gets an icon array of two empty slots. The type string feeds the Type property, while
        /// Command stays null until _cmd is assigned.
        /// </summary>
        public ScriptStep(string type)
        {
            _numIcons = 2;
            _type = type;
            _editControl = null;
            _displayPanel = null;
            _duration = 0;
            _ancestor = null;
            _parent = null;
            _icon = new Image[_numIcons];
            for (int i = 0; i < _icon.Length; i++)
            {
                _icon[i] = null;
            }
        }

        public abstract ScriptStep Create(string Name);
        /// <summary>
        /// The base version always throws, so a step can be built from an initializer only if its
        /// class overrides this.
        /// </summary>
        public virtual ScriptStep Create(Utilities.TaldarixInitializer initValues)
        {
            throw new System.Exception("Create(Initializer) Not Implemented for this class");
        }
        /// <summary>
        /// Equivalent to Run(StepMode.Run); the abstract overload does the work.
        /// </summary>
        public virtual genericStepError Run()
        {
            genericStepError result = Run(StepMode.Run);
            return result; 
        }
        public abstract genericStepError Run( StepMode mode );
        public virtual string Display()
        {
            string result = Display(StepFormat.Text);
            return result;
        }
        /// <summary>
        /// The base rendering is only the comment header from DisplayHeader.
        /// </summary>
        public virtual string Display(StepFormat format)
        {
                string result = DisplayHeader(format);
            return result;
        }
        public virtual string DisplayAsScriptStep(StepFormat format)
        {
            string result ="";

            result = DisplayHeader(format);

            return result;
        }
        /// <summary>
        /// Returns an empty string when Comment is null or the format is UnCommentedText. Otherwise
        /// the comment becomes newline, indent, "// ", the comment, two newlines and the indent
        /// again. For example, Comment "init" with an empty indent gives "\n// init\n\n", so the
        /// text that follows starts on a fresh indented line.
        /// </summary>
        public virtual string DisplayHeader( StepFormat format )
        {
            string description = "";
            if( Comment != null )
            {
                if (format == StepFormat.UnCommentedText) { }
                else
                description += "\n" + _indent + "// " + Comment + "\n\n" + _indent;
            }

            return description;
        }
        public virtual string ParameterList()
        {
            string result = ParameterList(StepFormat.Text);
            return result;
        }
        /// <summary>
        /// Returns placeholder text unless overridden.
        /// </summary>
        public virtual string ParameterList(StepFormat format)
        {
            string str = "Parameter list not implemented";

            return str;
        }
        public abstract uint Edit();
        public virtual TabPage editTab()
        {
            TabPage result = null;
            return result;
        }
        public virtual UserControl editControl()
        {
            UserControl result = _editControl;
            return result;
        }
        public virtual UserControl DisplayPanel()
        {
           UserControl result = _displayPanel;
           return result;
        }
        /// <summary>
        /// Replaces the control that editControl later returns, and always reports NoError.
        /// </summary>
        public virtual genericStepError OverrideEditControl(UserControl newControl)
        {
            _editControl = newControl;
            genericStepError result = StepError.NoError;
            return result;
        }

        /// <summary>
        /// Parse and ParseAsScriptStep both delegate to ParseTokens here, so they differ only where
        /// a subclass overrides one of them.
        /// </summary>
        public virtual genericStepError Parse(String text, TextReader input)
        {
            genericStepError result = ParseTokens(text, input);
            return result;
        }

        public virtual genericStepError ParseAsScriptStep(String text, TextReader input)
        {
            genericStepError result = ParseTokens(text, input);
            return result;
        }

        protected virtual genericStepError ParseTokens(String text, TextReader input)
        {
            // Empty pieces are dropped, so a run of separators counts as one. The result is kept
            // in the protected tokens field for overriding members to read.
            tokens = text.Split(WhiteSpace, StringSplitOptions.RemoveEmptyEntries);

            int i;
            // This pass rejoins quoted phrases that the split broke apart. For example, say "a,
            // b" splits into say, "a and b". The quoted token loses its leading quote, b has its
            // trailing quote trimmed and is joined on with a space, and the result is say, a b.
            // Separators inside quotes therefore collapse to one space.
            if (text.Contains("\""))
            {
                string quotation = "\"";
                string[] converted = new string[tokens.Length];
                int NumTokens = 0;
                for (i = 0; i < tokens.Length; i++)
                {
                    converted[i] = tokens[i];
                }
                for (i = 0; i < tokens.Length; i++)
                {
                    // Counts one output token per iteration. The jump of i after a merge skips as
                    // many slots as the merge absorbed, so the final count equals the number of
                    // tokens after merging.
                    NumTokens += 1;
                    if (converted[i].Contains(quotation))
                    {
                        char[] startQuotation = { '"' };
                        converted[i] = converted[i].TrimStart(startQuotation);
                        bool foundClosingQuote = false;
                        int j;
                        // Scans forward from the opening token and appends each later non-empty
                        // token with a space, until one ends in a quote. Without a closing quote,
                        // every remaining token is absorbed into this one.
                        for (j = i; j < converted.Length && foundClosingQuote == false; j++)
                        {
                            if (string.IsNullOrEmpty(converted[j]))
                            {
                                continue;
                            }
                            if (converted[j].EndsWith(quotation))
                            {
                                char[] endQuotation = { '"' };
                                converted[j] = converted[j].TrimEnd(endQuotation);
                                foundClosingQuote = true;
                            }
                            if (j != i)
                            {
                                converted[i] = converted[i] + " " + converted[j];
                            }
                        }
                        // When tokens were absorbed, this shifts the rest left to sit just after
                        // the merged token, blanks the vacated tail slots, and sets i so the loop
                        // continues at index j.
                        if (j > i + 1)
                        {
                            int r = i + 1;
                            for (int c = j; c < converted.Length; c++)
                            {
                                converted[r] = converted[c];
                                converted[c] = "";
                                r += 1;
                            }
                            i = j - 1;
                        }
                    }
                }
                // Shrinks tokens to the merged count, which drops the blanked tail slots.
                if (NumTokens < tokens.Length)
                {
                    tokens = new string[NumTokens];
                }
                for (i = 0; i < tokens.Length; i++)
                {
                    tokens[i] = converted[i];
                }
            }

            genericStepError result;
            // Text that yields no tokens, such as an empty string or only separators, is a
            // ParseError.
            if (tokens.Length > 0)
            {
                result = StepError.NoError;
            }
            else
            {
                result = StepError.ParseError;
            }
            return result;
        }

        public virtual genericStepError PreRun( StepMode mode )
        {
            genericStepError result = StepError.NoError;
            return result;
        }

        public virtual void PostRun( StepMode mode )
        {
        }

        /// <summary>
        /// Stores the given step's own ancestor rather than the step itself. A null argument leaves
        /// the current ancestor unchanged.
        /// </summary>
        public void SetAncestor(ScriptStep ancestor)
        {
            if (ancestor != null)
            {
                _ancestor = ancestor._ancestor;
            }
        }

        /// <summary>
        /// Null is ignored and any earlier parent is kept.
        /// </summary>
        public void SetParent(ScriptStep parent)
        {
            if (parent != null)
            {
                _parent = parent;
            }
        }

        /// <summary>
        /// Forwards to the ancestor, passing this step. The walk stops at a step with no ancestor
        /// or one that is its own ancestor, which prevents endless recursion into itself.
        /// </summary>
        public virtual genericStepError CheckPoint(ScriptStep step)
        {
            genericStepError result = StepError.NoError;
            if (_ancestor != null && _ancestor != this)
            {
                result = _ancestor.CheckPoint(this);
            }
            return result;
        }

        public string Type
        { get { return _type; } }
        public string Command
        { get { return _cmd; } }

        protected string _type;
        protected string _cmd;
        protected ScriptStep _ancestor;
        protected ScriptStep _parent;

        /// <summary>
        /// Logs through the static _logger, so SetLogger must have run first. It records the error
        /// as the shared RecoverableError and calls PauseInit only while _pauseElapsed is still
        /// null. It then sets the static Pause flag that every step reads.
        /// </summary>
        public virtual void PauseOnError( genericStepError theError )
        {
            _logger.LogWarning("PauseOnError called with Error " + theError.Message);
            _recoverableError = theError;
            if (_pauseElapsed == null)
            {
                PauseInit();
            }
            Pause = true;
        }
        /// <summary>
        /// Delegates to the ancestor, so the base version requires _ancestor to be set.
        /// </summary>
        public virtual genericStepError CheckForResume()
        {
            genericStepError result = _ancestor.CheckForResume();
            return result;
        }

        protected static genericStepError _recoverableError = null;
        protected static threadedCompositeLogger _logger = null;

        protected virtual genericStepError PauseAction()
        {
            genericStepError result = StepError.NoError;
            return result;
        }

        /// <summary>
        /// Calls the parent's PauseAction once. A missing parent, or a step that is its own parent,
        /// yields NoError.
        /// </summary>
        protected genericStepError PauseParent()
        {
            genericStepError result;
            if (_parent == null || _parent == this)
            {
                result  = StepError.NoError; 
            }
            else
            {
                result = _parent.PauseAction();
            }
            return result;
        }

        /// <summary>
        /// Walks up the ancestor chain with the same stop rule as CheckPoint.
        /// </summary>
        protected virtual genericStepError WhilePausedAction()
        {
            genericStepError result = StepError.NoError;
            if (_ancestor != null && _ancestor != this)
            {
               result = _ancestor.WhilePausedAction();
            }
            return result;
        }

        protected virtual genericStepError ResumeAction()
        {
            genericStepError result = StepError.NoError;
            return result;
        }

        protected virtual genericStepError AbortAction()
        {
            genericStepError result = StepError.NoError;
            return result;
        }

        /// <summary>
        /// Same as PauseParent, but calls ResumeAction.
        /// </summary>
        protected genericStepError ResumeParent()
        {
            genericStepError result;
            if (_parent == null || _parent == this)
            {
                result = StepError.NoError;
            }
            else
            {
                result = _parent.ResumeAction();
            }
            return result;
        }

        public static void SetLogger( threadedCompositeLogger logger )
        {
            _logger = logger;
        }

        /// <summary>
        /// Typed as ValueType so it can hold a boxed value or null. PauseOnError uses null to
        /// decide whether PauseInit still has to run.
        /// </summary>
        protected System.ValueType _pauseElapsed;
        protected Hashtable _paramList;
        protected UserControl _editControl; 
        protected UserControl _displayPanel;
        protected double _duration;
        protected int _numIcons;
        protected Image[] _icon;
        /// <summary>
        /// Static, so the indentation DisplayHeader writes is shared by every step.
        /// </summary>
        protected static string _indent = "";
        protected string[] tokens; 

        public virtual void CopyFrom(object obj) { }

        public virtual void CopyTo(object obj) {  }


        public virtual double Duration { get { return _duration; } set { _duration = value; } }
        public virtual Image[] Icon { get { return _icon; } set { _icon = value; } }
    }
}
