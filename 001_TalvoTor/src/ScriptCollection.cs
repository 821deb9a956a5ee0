/*
 * Indexes script files, including those in subfolders, and keeps them in step with the files on
 * disk. The base collection calls AddContent for each file it finds, which loads the file as an
 * InstrumentMethod and records its name. Add, Save and Delete create, rewrite and remove script
 * files and their Table entries, all keyed by the method's Name. CreateNewFilename proposes an
 * unused script path for a new script.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Utilities;
using ScriptEngine;
using BitFactory.Logging;

namespace TalvoTor
{
	public class ScriptCollection : FileInfoCollection
	{
		#region member fields section

		protected InstrumentMethod _loadedMethod = null;
			
		#endregion

		#region add'l properties section
		/// <summary>
		/// Property to override the xml serializer for the method
		/// </summary>
		public override XmlSerializer XmlSerializer
		{
			// Reads and writes go to XmlMethod's static serializer, so setting the value here
			// changes it for every user of XmlMethod.
			get { return XmlMethod.XmlSerializer;}
			set	{ XmlMethod.XmlSerializer = value;}
		}
		#endregion

		#region class section

		/// <summary>
		/// Constructor
		/// </summary>
		public ScriptCollection()
			: base("script")
		{
			ReadSubfolders = true;
		}

		#endregion

		#region method section

		/// <summary>
		/// Add content for the script group. 
		/// The info object is the path name for each individual piece of content.
		/// </summary>
		/// <param name="fio"></param>
		/// <returns></returns>
		public override bool AddContent(FileInfoObject fio)
		{
			if (fio != null)
			{
				// The file is loaded by its bare name, without the folder. A file that loads as
				// null is logged and skipped rather than failing the whole scan.
				InstrumentMethod method = (InstrumentMethod)new InstrumentMethod().Load(fio.FileInfo.Name);

				if (method != null)
				{
					fio.Properties.Clear();
					fio.Properties.Add("Name", method.Name);

					return true;
				}
				else
				{
					// A null method or exception means that the file can't be loaded for whatever reason (e.g. invalid XML file)
					// This is a neccesary warning for debugging and techs to find out problems...
					string message = "Can't read " + fio.FileInfo.Name;
					Global.Logger.LogError(message);
				}
			}

			return false;
		}

		/// <summary>
		/// Add it
		/// </summary>
		/// <param name="method"></param>
		/// <returns></returns>
		public bool Add(InstrumentMethod method)
		{
			if (method == null)
				return false;

			// A name already in Table is refused. An existing file is not overwritten: only a
			// missing one is written before it is loaded into the collection.
			if (!Table.ContainsKey(method.Name))
			{
				FileInfo fileInfo = new FileInfo(method.Name);

				if(!fileInfo.Exists)
					method.Save(method.Name);

				return LoadFileObject(fileInfo);
			}
			else
				return false;
		}

		/// <summary>
		/// Save it
		/// </summary>
		/// <param name="method"></param>
		/// <returns></returns>
		public bool Save(InstrumentMethod method)
		{
			if (method == null)
				return false;

			// A script not yet indexed goes through Add, so an existing file of that name is
			// indexed as it stands rather than rewritten.
			if (!Table.ContainsKey(method.Name))
				return Add(method);
			else
				if (method.Save(method.Name) == StepError.NoError)
					return true;

			return false;
		}

		/// <summary>
		/// Method to delete the input script file
		/// </summary>
		/// <param name="method"></param>
		public void Delete(InstrumentMethod method)
		{
			if (method == null)
				return;

			try
			{
				if (Table.ContainsKey(method.Name))
					Table.Remove(method.Name);

				FileInfo fileInfo = new FileInfo(method.Name);

				if (fileInfo.Exists)
					fileInfo.Delete();

				// Besides the path in Name, the file built from the script data folder, the name
				// and the script extension is also removed; any error is logged, not thrown.
				string methodName = method.Name;

				// We have to delete the actual method file....
				string name = SystemSettings.GetScriptDataPath() +
					Path.DirectorySeparatorChar + methodName + SystemSettings.FILE_EXTENSION.SCRIPT_FILE_EXTENSION;

				fileInfo = new FileInfo(name);

				if (fileInfo.Exists)
					fileInfo.Delete();
			}
			catch (Exception e)
			{
				Global.Logger.LogError(e.Message);
			}
		}

		/// <summary>
		/// Method to craete a new file name for a new scrpt.
		/// </summary>
		/// <param name="methods"></param>
		/// <param name="baseName"></param>
		/// <returns></returns>
		public static string CreateNewFilename(ref ScriptCollection methods, string baseName)
		{
			if (string.IsNullOrEmpty(baseName) || !Global.IsValidFilename(baseName))
				baseName = "Script";

			string name = baseName;
			int i = 1;
			// k caps the search at a million tries; past that, the last candidate is returned even
			// though it is already in use.
			int k = 1000000;

			while (true)
			{
				// Candidates are numbered from 1. With Script1 and Script2 already in Table, the
				// loop returns the full path ending in Script3 plus the script extension.
				name = SystemSettings.GetScriptDataPath() + Path.DirectorySeparatorChar + baseName + Convert.ToString(i) +
					SystemSettings.FILE_EXTENSION.SCRIPT_FILE_EXTENSION;

				i++;
				k--;

				if (!methods.Table.ContainsKey(name) || k < 0)
				{
					break;
				}
			}

			return name;
		}

		/// <summary>
		/// Clear out everything
		/// </summary>
		public void Clear()
		{
			// Drops the loaded method along with both tables.
			Table.Clear();
			SortedTable.Clear();
			_loadedMethod = null;
		}
		#endregion
	}
}
