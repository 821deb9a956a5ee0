using System;
using BitFactory.Logging;
using System.Threading;

namespace LoggerExtension
{
	public class threadedCompositeLogger : CompositeLogger
	{

        /// <summary>
        /// default constructor
        /// </summary>
		public threadedCompositeLogger()
		{
			
		}


        /// <summary>
        /// passes all logging for the Log method off to another thread
        /// </summary>
        /// <param name="aLogEntry">the entry to log</param>
        protected void LogForThread(object aLogEntry)
        {
            try
            {
                base.Log((LogEntry)aLogEntry);
            }
            catch (System.InvalidOperationException)
            {
            }
            catch
            {
            }
        }

        /// <summary>
        /// overrides base method to call LogOverride from its overridden form
        /// </summary>
        protected override bool Log(LogEntry aLogEntry)
        {
            return LogOverride(aLogEntry);
        }

        /// <summary>
        /// places Logging of the message onto another thread and returns
        /// </summary>
        protected virtual bool LogOverride(LogEntry aLogEntry)
        {
            ThreadPool.QueueUserWorkItem(new WaitCallback(LogForThread), aLogEntry);
            return true;
        }
	

	}
}
