// Stand-in for the BitFactory.Logging library (not served by any registry here): a small working
// replacement written from this tree's callers, with only the members they use.
using System;
using System.Collections;
using System.IO;

namespace BitFactory.Logging
{
    public enum LogSeverity
    {
        Debug = 0,
        Info = 1,
        Status = 2,
        Warning = 3,
        Error = 4,
        Critical = 5,
        Fatal = 6,
        DEBUG = Debug,
        LS_INFO = Info,
        LS_ERROR = Error,
    }

    public class LogEntry
    {
        public LogEntry(LogSeverity severity, object category, object message)
        {
            Severity = severity;
            Category = category;
            Message = message;
            Date = DateTime.Now;
        }

        public LogSeverity Severity { get; private set; }
        public object Category { get; private set; }
        public object Message { get; private set; }
        public DateTime Date { get; private set; }

        public override string ToString()
        {
            string category = Category == null ? "" : "[" + Category + "] ";
            return string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} {1}: {2}{3}", Date, Severity, category, Message);
        }
    }

    public abstract class Logger
    {
        public LogSeverity SeverityThreshold { get; set; }

        public bool LogDebug(object item) { return LogItem(LogSeverity.Debug, null, item); }
        public bool LogDebug(object category, object item) { return LogItem(LogSeverity.Debug, category, item); }
        public bool LogInfo(object item) { return LogItem(LogSeverity.Info, null, item); }
        public bool LogInfo(object category, object item) { return LogItem(LogSeverity.Info, category, item); }
        public bool LogStatus(object item) { return LogItem(LogSeverity.Status, null, item); }
        public bool LogStatus(object category, object item) { return LogItem(LogSeverity.Status, category, item); }
        public bool LogWarning(object item) { return LogItem(LogSeverity.Warning, null, item); }
        public bool LogWarning(object category, object item) { return LogItem(LogSeverity.Warning, category, item); }
        public bool LogError(object item) { return LogItem(LogSeverity.Error, null, item); }
        public bool LogError(object category, object item) { return LogItem(LogSeverity.Error, category, item); }
        public bool LogCritical(object item) { return LogItem(LogSeverity.Critical, null, item); }
        public bool LogCritical(object category, object item) { return LogItem(LogSeverity.Critical, category, item); }
        public bool LogFatal(object item) { return LogItem(LogSeverity.Fatal, null, item); }
        public bool LogFatal(object category, object item) { return LogItem(LogSeverity.Fatal, category, item); }

        private bool LogItem(LogSeverity severity, object category, object item)
        {
            return Log(new LogEntry(severity, category, item));
        }

        /// <summary>Writes the entry when its severity reaches the threshold.</summary>
        protected internal virtual bool Log(LogEntry aLogEntry)
        {
            if (aLogEntry.Severity < SeverityThreshold)
                return true;
            return WriteToLog(aLogEntry.ToString());
        }

        public virtual bool WriteToLog(string aString)
        {
            return true;
        }
    }

    public class CompositeLogger : Logger
    {
        private readonly Hashtable _loggers = Hashtable.Synchronized(new Hashtable());

        public IDictionary Loggers
        {
            get { return _loggers; }
        }

        public void AddLogger(string name, Logger logger)
        {
            _loggers.Add(name, logger);
        }

        protected internal override bool Log(LogEntry aLogEntry)
        {
            if (aLogEntry.Severity < SeverityThreshold)
                return true;
            bool result = true;
            foreach (Logger logger in new ArrayList(_loggers.Values))
                result &= logger.Log(aLogEntry);
            return result;
        }
    }

    public class FileLogger : Logger
    {
        private readonly object _lock = new object();

        public FileLogger(string fileName)
        {
            FileName = fileName;
        }

        public string FileName { get; private set; }

        public override bool WriteToLog(string aString)
        {
            lock (_lock)
            {
                string folder = Path.GetDirectoryName(FileName);
                if (!string.IsNullOrEmpty(folder) && !Directory.Exists(folder))
                    Directory.CreateDirectory(folder);
                File.AppendAllText(FileName, aString + Environment.NewLine);
            }
            return true;
        }
    }

    public class TextWriterLogger : Logger
    {
        private readonly TextWriter _writer;

        public TextWriterLogger(TextWriter writer)
        {
            _writer = writer;
        }

        public override bool WriteToLog(string aString)
        {
            lock (_writer)
            {
                _writer.WriteLine(aString);
                _writer.Flush();
            }
            return true;
        }
    }
}
