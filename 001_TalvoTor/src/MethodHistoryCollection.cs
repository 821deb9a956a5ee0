/*
 * Indexes a folder of run-history files and writes the history of the current run. Loading goes
 * from the base collection through AddContent(fio), which preloads a MethodHistory from the file,
 * copies its method, instrument and timing values into the FileInfoObject's Properties, and
 * indexes it in Table and in SortedTable by last-run time. During a run the caller hands the same
 * MethodHistory to SaveInitData first, which names the file and writes its start data, then passes
 * events through the Append methods, and finishes with SaveEndData, which appends the end results
 * and indexes the file. One shared MethodHistoryWriter carries the current history between these
 * calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml.Serialization;
using System.Windows.Forms;
using Utilities;

namespace TalvoTor
{
	public class MethodHistoryCollection : FileInfoCollection
	{



		#region class section

		/// <summary>
		/// Constructor
		/// </summary>
		public MethodHistoryCollection()
			: base("history")
		{
		}

		#endregion

		#region member field section

		/// <summary>
		/// Shared by every save and append call; it holds the history set by the last SaveInitData,
		/// SaveEndData or SaveRunTimeData call, and the Append methods pass straight to it.
		/// </summary>
		private MethodHistoryWriter _writer = new MethodHistoryWriter();

		private string _error = string.Empty;

		#endregion

		#region method section

		/// <summary>
		/// Add content 
		/// </summary>
		/// <param name="h"></param>
		/// <param name="fio"></param>
		/// <returns></returns>
		public bool AddContent(MethodHistory h, FileInfoObject fio)
		{
			if (h == null || fio == null)
				return false;

			XmlMethod method = h.Method;

			if (method != null)
			{
				// Existing properties are cleared first so a reloaded object carries only this
				// history's values.
				fio.Properties.Clear();
				fio.Properties.Add("MethodName", method.Name);
				fio.Properties.Add("Folder", method.FileFolder);
				fio.Properties.Add("CreatedBy", method.CreatedBy);
				fio.Properties.Add("CreatedOn", method.CreatedOn);
				fio.Properties.Add("LastEditedBy", method.LastEditedBy);
				fio.Properties.Add("LastEditedOn", method.LastEditedOn);
				fio.Properties.Add("LastUsedOn", method.LastRunOn);
				fio.Properties.Add("InstrumentModel", h.InstrumentDataInfo.Type);
				fio.Properties.Add("InstrumentID", h.InstrumentDataInfo.ID);
				fio.Properties.Add("InstrumentType", h.InstrumentDataInfo.Type);
				fio.Properties.Add("ComPort", h.InstrumentDataInfo.CommunicationPort);
				fio.Properties.Add("StartTime", h.OperationData.StartTime);

				// In header-only mode only the start-of-run values are stored, and HeaderOnly
				// marks the object so readers know that the end time, totals, status and error are
				// absent.
				if (!PreloadHeadersOnly)
				{
					fio.Properties.Add("EndTime", h.OperationData.EndTime);
					fio.Properties.Add("TotalTreatmentTime", h.OperationData.TotalTreatmentTime);
					fio.Properties.Add("TotalRunTime", h.OperationData.TotalRunTime);
					fio.Properties.Add("Status", h.OperationData.Status);
					fio.Properties.Add("Error", h.OperationData.Error);

					fio.HeaderOnly = false;
				}
				else
					fio.HeaderOnly = true;

				// Histories whose method was never run (LastRunOn still DateTime.MinValue) get
				// their properties but are not indexed, yet the call still returns true.
				// SortedTable holds one entry per run time, so a second history with the same
				// LastRunOn leaves the first entry in place.
				if (method.LastRunOn > DateTime.MinValue)
				{
					if (!Table.ContainsKey(fio.ID))
						Table.Add(fio.ID, fio);

					if (!SortedTable.ContainsKey(method.LastRunOn))
						SortedTable.Add(method.LastRunOn, fio);					
				}

				return true;
			}
			else
				return false;
		}

		/// <summary>
		/// Add content for the history group. 
		/// The info object is the path name for each individual piece of content.
		/// </summary>
		/// <param name="fio"></param>
		/// <returns></returns>
		public override bool AddContent(FileInfoObject fio)
		{
			if (fio == null)
				return false;

			// PreloadHeadersOnly is passed on so the reader can stop after the start data; the
			// same flag then decides which properties AddContent fills.
			MethodHistory _history = MethodHistory.PreloadFromFile(fio.FileInfo, PreloadHeadersOnly);

			return AddContent(_history, fio);
		}

		/// <summary>
		/// The method in last run method for the instrument
		/// </summary>
		public XmlMethod LastRunMethod
		{
			get
			{
				// Returns null when no history with a run time has been indexed.
				if(SortedTable.Count == 0)
					return null;

				// Takes the final entry of SortedTable, which is keyed by LastRunOn, and reads
				// that whole file again with CreateFromFile, because the indexed entry may hold
				// only headers; a file that no longer loads gives null.
				KeyValuePair<DateTime, FileInfoObject> pair = SortedTable.Last();
				FileInfoObject fio = pair.Value;

				if (fio != null)
				{
					MethodHistory history = MethodHistory.CreateFromFile(fio.FileInfo);

					if (history != null)
						return history.Method;
				}

				return null;
			}
		}
		/// <summary>
		/// Method to save init data.  Only called at the start of execution.
		/// </summary>
		/// <param name="method"></param>
		/// <returns></returns>
		public bool SaveInitData(MethodHistory methodHistory)
		{
			if (methodHistory == null)
				return false;

			XmlMethod method = methodHistory.Method;

			if (method == null)
				return false;

			// A method with no run time is refused. The file path is built from the method and
			// kept in FullName so that the later end-data and delete calls find the same file.
			if(method != null && method.LastRunOn > DateTime.MinValue)
			{
				string name = MethodHistory.GetPathFromMethod(ref method);

				methodHistory.FullName = name;
				// The writer keeps this history for the Append calls that follow during the run.
				_writer.History = methodHistory;

				if (_writer.WriteInitDataToFile(name))
					return true;
			}

			return false;
		}

		/// <summary>
		/// Method to post-process the end data status end error strings.
		/// </summary>
		/// <param name="method"></param>
		/// <returns></returns>
		public bool SaveEndData(MethodHistory methodHistory)
		{
			if (methodHistory == null)
				return false;

			_writer.History = methodHistory;

			// The file is indexed only after the end data has been appended, and AddContent then
			// reads it back from disk so the index reflects what was written.
			if (_writer.AppendEndData())
			{
				FileInfo fileInfo = new FileInfo(methodHistory.FullName);

				FileInfoObject fio = new FileInfoObject(fileInfo, "history");

				if (!Table.ContainsKey(methodHistory.FullName))
					Table.Add(methodHistory.FullName, fio);

				AddContent(fio);

				return true;
			}
			else
				return false;
		}

		/// <summary>
		/// Add a single line of run time data to the history file.
		/// </summary>
		/// <param name="runtimeEvent"></param>
		/// <returns></returns>
		public bool AppendRunTimeData(RuntimeDataEventInfo runtimeEvent)
		{
			return _writer.AppendRunTimeData(runtimeEvent);
		}

		/// <summary>
		///  Add a queue of events to the run time data.
		/// </summary>
		/// <param name="eventQueue"></param>
		/// <returns></returns>
		public bool AppendRunTimeData(ref Queue<object> eventQueue)
		{
			return _writer.AppendRunTimeData(eventQueue);
		}

		/// <summary>
		/// Add a dummy entry just to show the end of a log file.
		/// </summary>
		/// <returns></returns>
		public bool AppendRunNotes()
		{
			return _writer.AppendRunNotes();
		}

		/// <summary>
		/// Method to save the run time data to the end of the file
		/// </summary>
		/// <param name="method"></param>
		public bool SaveRunTimeData(MethodHistory methodHistory)
		{
			if (methodHistory == null)
				return false;

			// Writes nothing; it only points the shared writer at this history so that the Append
			// calls act on it.
			_writer.History = methodHistory;

			return true;
		}

		/// <summary>
		/// Add it
		/// </summary>
		/// <param name="method"></param>
		/// <returns></returns>
		public bool Add(MethodHistory methodHistory)
		{
			if (methodHistory == null)
				return false;

			try
			{
				// Any exception from building the FileInfo or from loading the file is swallowed.
				FileInfo fileInfo = new FileInfo(methodHistory.FullName);

				LoadFileObject(fileInfo);
			}
			catch (Exception)
			{
			}

			return false;
		}

		/// <summary>
		/// Method to delete the input script file
		/// </summary>
		/// <param name="method"></param>
		public void Delete(MethodHistory methodHistory)
		{
			if (methodHistory == null)
				return;

			try
			{
				// Index entries are removed before the file, so the collection stops listing the
				// run even if the delete then fails.
				if (Table.ContainsKey(methodHistory.FullName))
					Table.Remove(methodHistory.FullName);

				if (SortedTable.ContainsKey(methodHistory.Method.LastRunOn))
					SortedTable.Remove(methodHistory.Method.LastRunOn);

				FileInfo fileInfo = new FileInfo(methodHistory.FullName);

				if (fileInfo.Exists)
					fileInfo.Delete();
			}
			catch (Exception e)
			{
				// Errors are shown to the user with the stack trace rather than passed back to the
				// caller.
				MessageBox.Show(e.Message + "\n\n" + e.StackTrace, "Method History Error");
			}
		}

		/// <summary>
		/// Clear out the class
		/// </summary>
		public override void Clear()
		{
			Table.Clear();
			SortedTable.Clear();
		}

		/// <summary>
		/// Construt the object
		/// </summary>
		/// <param name="info"></param>
		/// <returns></returns>
		public override FileInfoObject CreateFileInfoObject(object info)
		{
			// Accepts only a MethodHistory whose file exists on disk; the new FileInfoObject takes
			// this collection's ObjectType.
			if (info == null || !(info is MethodHistory))
				return null;

			MethodHistory history = info as MethodHistory;

			FileInfo fileInfo = new FileInfo(history.FullName);

			if (!fileInfo.Exists)
				return null;

			FileInfoObject fio = new FileInfoObject(fileInfo, ObjectType);

			if (fio == null)
				return null;

			if (AddContent(history, fio))
				return fio;
			else
				return null;
		}
		#endregion
	}

}
