using System;

namespace Utilities
{
    /// <summary>
    /// simply holds a string so that event arguments for event handlers can encapsulate it.
    /// </summary>
    public class StringEventArg : EventArgs
    {
        #region Declarations

        protected string _string;

        #endregion

        #region Constructors and Deconstructors
        public StringEventArg()
        {
            _string = null;
        }
        public StringEventArg(string theString)
        {
            _string = theString;
        }

        #endregion

        /// <summary>
        /// The string that is being stored
        /// </summary>
        public string String
        {
            get
            {
                return _string;
            }
            set
            {
                _string = value;
            }
        }
    }
}
