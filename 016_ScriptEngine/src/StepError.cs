/*
 * Defines the error value that steps return, plus the predefined shared instances in StepError. An
 * error carries a module name, an id taken from a static counter when built from scratch, a
 * numeric code, a message and optional extra content. Equality compares only name, code and
 * message, so copies and errors with added content still match their source. The + operator and
 * op_AdditionAssignment combine errors by ORing codes and joining texts. NoError, recognised by
 * code 0 with message "No Errors", acts as the neutral element.
 */
using System;
using BitFactory.Logging;
using LoggerExtension;

namespace ScriptEngine
{
    public class genericStepError
    {
        // Constructors
        public genericStepError(genericStepError srcError, string extraContent)
        {
            // Copies module id, name, code and message from srcError but replaces the extra
            // content. For example, new genericStepError(StepError.CannotReadFile,
            // "a.txt").Message is "Error Reading File: a.txt".
            _thisModuleId = srcError._thisModuleId;
            _thisErrorCode = srcError._thisErrorCode;
            _moduleName = srcError._moduleName;
            _messageText = srcError._messageText;
            _extraContent = extraContent;
        }
        public genericStepError(genericStepError srcError)
        {
            _thisModuleId = srcError._thisModuleId;
            _thisErrorCode = srcError._thisErrorCode;
            _moduleName = srcError._moduleName;
            _messageText = srcError._messageText;
            _extraContent = srcError._extraContent;
        }
        public genericStepError(string moduleName, uint errorCode, string errorMessage)
        {
            // Errors built this way take the next id from the shared counter, which starts at
            // 1000; copies keep their source's id.
            _thisModuleId = NextModuleId();
            _thisErrorCode = errorCode;
            _moduleName = moduleName;
            _messageText = errorMessage;
            _extraContent = null;
        }

        public genericStepError()
        {
            // The Constructor must be Overriden to Ensure Uniuqe error codes for THIS error
            _thisModuleId = NextModuleId();
            _moduleName = "";
            _thisErrorCode = 0;
            _messageText = "";
            _extraContent = null;
        }

        public string ModuleName
        {
            get { return _moduleName; }
        }
        public uint ModuleId
        {
            get { return _thisModuleId; }
        }

        public uint ErrorNumber
        {
            get { return _thisErrorCode; }
        }
        /// <summary>
        /// Non-empty extra content is appended after a colon and a space.
        /// </summary>
        public string Message
        {
            get
            {
                if (string.IsNullOrEmpty(_extraContent))
                {
                    return _messageText;
                }
                return _messageText + ": " + _extraContent;
            }
        }

        /// <summary>
        /// Overwrites any earlier extra content rather than appending to it. Called on a StepError
        /// static instance, it changes that shared object for everyone who holds it.
        /// </summary>
        public void AddContent(string extra)
        {
            _extraContent = extra;
        }

        /// <summary>
        /// An ordinary method that C# does not use for assignment. It returns an independent copy
        /// of rhs, or null for null.
        /// </summary>
        public genericStepError op_Assign(genericStepError rhs)
        {
            if ((object)rhs == null)
            {
                return null;
            }
            genericStepError result = new genericStepError(rhs);
            return result;
        }

        /// <summary>
        /// True when every bit of errorMask is set in this code, so a mask of 0 is always
        /// contained. StepError codes run from 0 to 8 as plain numbers, not single bits, so
        /// WrongCommand (3) contains both Abort (1) and ParseError (2).
        /// </summary>
        public bool Contains(uint errorMask)
        {
            return (_thisErrorCode & errorMask) == errorMask;
        }
        /// <summary>
        /// Uses rhs's code as the mask. Null is never contained, and NoError (code 0) is contained
        /// in every error.
        /// </summary>
        public bool Contains(genericStepError rhs)
        {
            if ((object)rhs == null)
            {
                return false;
            }
            uint mask = rhs._thisErrorCode;
            return (_thisErrorCode & mask) == mask;
        }

        /// <summary>
        /// The casts to object keep the null checks from calling this operator again. Module id and
        /// extra content are ignored, so a copy of StepError.NoError compares equal to it.
        /// </summary>
        public static bool operator ==(genericStepError lhs, genericStepError rhs)
        {
            bool result = false;
            try
            {
                if ((object)lhs == null && (object)rhs == null)
                {
                    // AKA both null, so they are obviously equal
                    return true;
                }
                if ((object)lhs == null || (object)rhs == null)
                {
                    result = false;
                    return result;
                }
                if (lhs._moduleName == rhs._moduleName)
                {
                    if (lhs._thisErrorCode == rhs._thisErrorCode)
                    {
                        if (lhs._messageText == rhs._messageText)
                        {
                            result = true;
                            return result;
                        }
                    }
                }
                result = false;
                return result;
            }
            catch (Exception)
            {
            }
            return result;
        }

        /// <summary>
        /// The inverse of ==, written out with the same checks.
        /// </summary>
        public static bool operator !=(genericStepError lhs, genericStepError rhs)
        {
            bool result = false;
            try
            {
                if ((object)lhs == null && (object)rhs == null)
                {
                    // AKA both null, so they are obviously equal -- so result is false
                    return false;
                }
                if ((object)lhs == null || (object)rhs == null)
                {
                    result = true;
                    return result;
                }
                if (lhs._moduleName == rhs._moduleName)
                {
                    if (lhs._thisErrorCode == rhs._thisErrorCode)
                    {
                        if (lhs._messageText == rhs._messageText)
                        {
                            result = false;
                            return result;
                        }
                    }
                }
                result = true;
                return result;
            }
            catch (Exception)
            {
            }
            return result;
        }

        /// <summary>
        /// Null on both sides gives null, and null or NoError on one side gives a copy of the
        /// other. Otherwise the result keeps lhs's name and id, ORs the codes, and joins messages
        /// and extra content with a space. For example, Abort + ParseError gives code 3 and the
        /// message "Abort Step Error Parsing Script".
        /// </summary>
        public static genericStepError operator +(genericStepError lhs, genericStepError rhs)
        {
            try
            {
                if ((object)lhs == null && (object)rhs == null)
                {
                    return null;
                }
                if ((object)lhs == null)
                {
                    return new genericStepError(rhs);
                }
                if ((object)rhs == null)
                {
                    return new genericStepError(lhs);
                }
                if (rhs._thisErrorCode == 0 && rhs._messageText == "No Errors")
                {
                    return new genericStepError(lhs);
                }
                if (lhs._thisErrorCode == 0 && lhs._messageText == "No Errors")
                {
                    return new genericStepError(rhs);
                }
                genericStepError result = new genericStepError(lhs);
                result._moduleName = lhs._moduleName;
                result._thisModuleId = lhs._thisModuleId;
                result._thisErrorCode = lhs._thisErrorCode | rhs._thisErrorCode;
                result._messageText = lhs._messageText + " " + rhs._messageText;
                result._extraContent = lhs._extraContent + " " + rhs._extraContent;
                return result;
            }
            catch (Exception)
            {
            }

            return null;
        }

        /// <summary>
        /// Declared as an ordinary static method despite its name. When both arguments hold real
        /// errors it changes lhs in place, so every reference to that object sees the merged code
        /// and text.
        /// </summary>
        public static void op_AdditionAssignment(genericStepError lhs, genericStepError rhs)
        {
            try
            {
                if ((object)rhs == null || (rhs._thisErrorCode == 0 && rhs._messageText == "No Errors"))
                {
                    return;
                }
                if ((object)lhs == null || (lhs._thisErrorCode == 0 && lhs._messageText == "No Errors"))
                {
                    lhs = new genericStepError(rhs);
                    return;
                }
                lhs._moduleName = lhs._moduleName;
                lhs._thisModuleId = lhs._thisModuleId;
                lhs._thisErrorCode = lhs._thisErrorCode | rhs._thisErrorCode;
                lhs._messageText = lhs._messageText + " " + rhs._messageText;
                lhs._extraContent = lhs._extraContent + " " + rhs._extraContent;

                return;
            }
            catch (Exception)
            {
            }
            return;
        }

        // Helper Methods
        protected static uint NextModuleId()
        {
            // Returns the current counter value, then advances it.
            return _moduleId++;
        }

        // Members

        protected static uint _moduleId = 1000;
        protected uint _thisModuleId;
        protected uint _thisErrorCode;
        protected string _moduleName;
        protected string _messageText;
        protected string _extraContent;
    }

    /// <summary>
    /// Predefined errors shared by all steps, all under the module name ScriptStep; results are
    /// compared against them with ==.
    /// </summary>
    public class StepError
    {
        public static genericStepError NoError = new genericStepError("ScriptStep", 0, "No Errors");
        public static genericStepError Abort = new genericStepError("ScriptStep", 1, "Abort Step");
        public static genericStepError ParseError = new genericStepError("ScriptStep", 2, "Error Parsing Script");
        public static genericStepError WrongCommand = new genericStepError("ScriptStep", 3, "Parameters Do Not Match Command");
        public static genericStepError CannotWriteFile = new genericStepError("ScriptStep", 4, "Error Saving Script");
        public static genericStepError CannotReadFile = new genericStepError("ScriptStep", 5, "Error Reading File");
        public static genericStepError ScriptLoadError = new genericStepError("ScriptStep", 6, "Error Loading Script");
        public static genericStepError ApplicationError = new genericStepError("ScriptStep", 7, "Error in Application Step");
        public static genericStepError InvalidStep = new genericStepError("ScriptStep", 8, "Error, Invalid Step");
    }
}
