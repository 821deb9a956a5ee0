using System;
using BitFactory.Logging;
using System.Windows.Forms;


namespace LoggerExtension
{
	public class textBoxLogger : Logger
	{
        public delegate void oneStringArg(string s);

        private TextBox theBox;

        /// <summary>
        /// default constructor
        /// </summary>
		public textBoxLogger()
		{
			theBox=null;
			
			
		}
        
        /// <summary>
        /// constructor that takes a reference to the textbox this logger appends messages to
        /// </summary>
        /// <param name="txtBox">the textBox to which this logger appends messages</param>
		public textBoxLogger(TextBox txtBox)
		{
		
            theBox=txtBox;
			
		}

        /// <summary>
        /// overrides WriteToLog in base class Logger to make it cross-thread-friendly
        /// </summary>
        public override bool WriteToLog(string aString)
        {
            oneStringArg logIt;
            if (theBox != null)
            {
                
                try
                {
                    
                    if (theBox.InvokeRequired)
                    {
                        logIt = new oneStringArg(theBox.AppendText);
                        theBox.Invoke(logIt, new string[] { aString + "\r\n" });
                        return true;
                        
                    }
                    theBox.AppendText(aString + "\r\n");
                    return true;
                }
                catch (System.InvalidOperationException)
                {
                    logIt = new oneStringArg(theBox.AppendText);
                    theBox.Invoke(logIt, new string[] { aString + "\r\n" });
                    throw;
                }
                catch
                {
                    throw;
                }
              
            }
            return false;
            
        }
		
	}
}
