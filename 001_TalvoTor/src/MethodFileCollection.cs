/*
 * Keeps a catalogue of method files, reading each file's details into a property table and keeping
 * that table, the date-sorted table and the on-disk cache in step whenever a method is added,
 * saved, deleted or run. ReadProperties fills the entries, and Add, Save, Delete and
 * UpdateLastRunOn change both the files and the tables before calling SaveCacheFile.
 * CreateNewFilename and Get build full paths the way the table keys them. IsCompatible decides
 * whether two instrument model strings match.
 */
using BitFactory.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Utilities;

namespace TalvoTor
{
	public class MethodFileCollection : FileInfoCollection
	{
		protected XmlMethod _loadedMethod = null;

		/// <summary>
		/// Passes "method" to the base class and turns on ReadSubfolders, so method files in
		/// subfolders are catalogued as well.
		/// </summary>
		public MethodFileCollection()
			: base("method")
		{
			ReadSubfolders = true;
		}

		/// <summary>
		/// Forwards to the static serializer on XmlMethod, so setting it here changes the
		/// serializer for every XmlMethod.
		/// </summary>
		public override XmlSerializer XmlSerializer
		{
			get { return XmlMethod.XmlSerializer; }
			set { XmlMethod.XmlSerializer = value; }
		}


		/// <summary>
		/// Returns false with no log entry when fio is null, and logs only when the file cannot be
		/// preloaded.
		/// </summary>
		public override bool ReadProperties(FileInfoObject fio)
		{
			if (fio != null)
			{
				XmlMethod method = XmlMethod.PreloadFromFile(fio.FileInfo);
				{
					if (method != null)
					{
						// Old properties are cleared first so a re-read leaves exactly these nine
						// keys; "LastUsedOn" and "Folder" are the keys that UpdateLastRunOn and
						// GetAllMethodFolders read back.
						fio.Properties.Clear();
						fio.Properties.Add("Name", method.Name);
						fio.Properties.Add("Folder", method.FileFolder);
						fio.Properties.Add("CreatedBy", method.CreatedBy);
						fio.Properties.Add("CreatedOn", method.CreatedOn);
						fio.Properties.Add("LastEditedBy", method.LastEditedBy);
						fio.Properties.Add("LastEditedOn", method.LastEditedOn);
						fio.Properties.Add("LastUsedOn", method.LastRunOn);
						fio.Properties.Add("InstrumentModel", method.InstrumentModel);
						fio.Properties.Add("Locked", method.Locked);

						return true;
					}
					else
					{
						string msg = "Can't read " + fio.FileInfo.FullName;
						Global.Logger.LogError(msg);
					}
				}
			}
			return false;
		}

		public override bool AddContent(FileInfoObject fio)
		{
			return ReadProperties(fio);
		}

		public override bool Add(object o)
		{
			if (o == null || (o is XmlMethod) == false)
				return false;

			XmlMethod method = o as XmlMethod;
			FileInfo fi = new FileInfo(method.FullName);
			bool addStatus = false;
			// The file is written before LoadFileObject is called, so that call finds it on disk.
			method.WriteToFile();
			addStatus = LoadFileObject(fi);

			SaveCacheFile();

			return addStatus;
		}

		public override bool Save(object o)
		{
			if (o == null || (o is XmlMethod) == false)
				return false;

			XmlMethod method = o as XmlMethod;

			bool saveStatus = false;

			// A path not yet in the table goes through Add, which writes the file and saves the
			// cache itself; the cache is then saved once more below.
			if (!Table.ContainsKey(method.FullName))
				saveStatus = Add(method);
			else
				saveStatus = method.WriteToFile();


			SaveCacheFile();

			return saveStatus;
		}


		public override bool Delete(object o)
		{
			if (o == null || (o is XmlMethod) == false)
				return false;

			XmlMethod method = o as XmlMethod;

			bool status = false;
			try
			{
				// The table is keyed by full path, but the sorted table is keyed by the last-run
				// date.
				if (Table.ContainsKey(method.FullName))
					Table.Remove(method.FullName);

				if (SortedTable.ContainsKey(method.LastRunOn))
					SortedTable.Remove(method.LastRunOn);

				FileInfo fi = new FileInfo(method.FullName);
				if (fi.Exists)
					fi.Delete();
				//Delete Corresponding Script File
				String methodName = method.Name;
				// The script file shares the method's name and sits in the script data folder.
				string scriptfullname = SystemSettings.GetScriptDataPath() + Path.DirectorySeparatorChar + methodName +
								SystemSettings.FILE_EXTENSION.SCRIPT_FILE_EXTENSION;
				FileInfo finfo = new FileInfo(scriptfullname);
				if (finfo.Exists)
					finfo.Delete();

				fi.Refresh();
				finfo.Refresh();
				// Succeeds only if neither the method file nor its script file exists afterwards;
				// any exception is logged and leaves the result false.
				status = !fi.Exists && !finfo.Exists;
			}
			catch (Exception e)
			{
				Global.Logger.LogError(e.Message);
			}

			SaveCacheFile();

			return status;
		}

		/// <summary>
		/// This method is called when a method is run
		/// </summary>
		public void UpdateLastRunOn(DateTime lastRunOn, XmlMethod method)
		{
			// DateTime.MinValue counts as no run date, and then nothing changes.
			if (method != null && lastRunOn != DateTime.MinValue)
			{
				if (Table.ContainsKey(method.FullName))
				{
					Table[method.FullName].Properties["LastUsedOn"] = lastRunOn;

					// Since the LastRunOn property has changed,
					// so we must also update the SortedTable.
					// Since the SortedTable object is a range of references
					// to the objects in the Table, we have to update both!
					// first remove it from the SortedTable
					RemoveEntryFromSortedTable(new FileInfoObject(new FileInfo(method.FullName), ObjectType));
					// Then add it back in.
					SortedTable.Add(lastRunOn, Table[method.FullName]);
				}
				// This runs even when the method is missing from the table, and Save then adds it.
				method.LastRunOn = lastRunOn;
				Save(method);
			}
		}

		/// <summary>
		/// Tries baseName1, baseName2 and so on in the method files folder and returns the first
		/// full path the table does not hold; for an empty or invalid baseName, "Method1" is tried
		/// first.
		/// </summary>
		public static string CreateNewFilename(ref MethodFileCollection methods, string baseName)
		{
			if (string.IsNullOrEmpty(baseName) || !Global.IsValidFilename(baseName))
				baseName = "Method";
			string result = baseName;

			int nameSuffix = 1;
			int loopBreakCounter = 1000000; // just to be safe if the Methods collection is not 100% accurate.

			while (true)
			{
				result = SystemSettings.Only.MethodFilesFolder + Path.DirectorySeparatorChar + baseName +
					Convert.ToString(nameSuffix) + SystemSettings.FILE_EXTENSION.METHOD_FILE_EXTENSION;
				nameSuffix++;
				loopBreakCounter--;
				// After a million tries the last path built is returned even if it is taken.
				if (!methods.Table.ContainsKey(result) || loopBreakCounter < 0)
					break;
			}
			return result;
		}

		#region Method-specific Properties

		public override void Clear()
		{
			Table.Clear();
			SortedTable.Clear();
			_loadedMethod = null;
		}

		public override bool IsCompatible(string instrumentModel1, string instrumentModel2)
		{
			// When either model is blank, they count as compatible unless the current instrument's
			// model contains "E" or is exactly "Simulation".
			if (string.IsNullOrEmpty(instrumentModel1.Trim()) || string.IsNullOrEmpty(instrumentModel2.Trim()))
			{
				if (Global.Instrument != null)
				{
					string instrumentModel = Global.Instrument.InstrumentModel;
					if (instrumentModel.IndexOf("E") >= 0 || instrumentModel.CompareTo("Simulation") == 0)
						return false;
				}
				return true;
			}

			// A "Simulation" model matches only another "Simulation".
			if (instrumentModel1.CompareTo("Simulation") == 0 && instrumentModel2.CompareTo("Simulation") != 0)
				return false;
			if (instrumentModel1.CompareTo("Simulation") != 0 && instrumentModel2.CompareTo("Simulation") == 0)
				return false;


			try
			{
				// if the instrumentModel is an L--- model the compare the L--- number only.
				int beginIndex1 = 0, beginIndex2 = 0, offsetBeginIndex1 = 0, offsetBeginIndex2 = 0;
				// A model containing "L8" anywhere is compared on its first two characters. One
				// starting with another "L" is compared on the four characters after the "L", so
				// "L1234x" gives "1234". Any other model is compared on its first four characters.
				if (instrumentModel1.IndexOf("L8") >= 0)
					beginIndex1 = 2;
				else
					beginIndex1 = instrumentModel1.IndexOf("L") == 0 ?
						5 : 4;

				if (instrumentModel2.IndexOf("L8") >= 0)
					beginIndex2 = 2;
				else
					beginIndex2 = instrumentModel2.IndexOf("L") == 0 ?
						5 : 4;

				if (beginIndex1 == 5)
				{
					offsetBeginIndex1 = 1;
					beginIndex1 = 4;
				}

				if (beginIndex2 == 5)
				{
					offsetBeginIndex2 = 1;
					beginIndex2 = 4;
				}

				string m1 = instrumentModel1.Substring(offsetBeginIndex1, beginIndex1);
				string m2 = instrumentModel2.Substring(offsetBeginIndex2, beginIndex2);

				return (m1.CompareTo(m2) == 0);
			}
			catch (Exception)
			{
				return false;
			}
		}

		#endregion // #region Method-specific Properties


		#region Special Methods
		public FileInfoObject[] GetMethodsInFolder(string methodFolder)
		{
			// Never returns null: a folder not in the table gives an empty array.
			if (FolderTable.ContainsKey(methodFolder))
				return FolderTable[methodFolder].ToArray();

			return new FileInfoObject[] { }; // no methods
		}

		public XmlMethod Get(string methodName, string methodFolder)
		{
			// DataPath is joined directly to the file name, so it must already end with a
			// separator. Folder "A" and name "B" give DataPath + "A\B" plus the method extension.
			if (string.IsNullOrEmpty(methodFolder))
				methodFolder = DataPath;
			else
				methodFolder = DataPath + methodFolder + Path.DirectorySeparatorChar;

			string fullname = methodFolder + methodName + SystemSettings.FILE_EXTENSION.METHOD_FILE_EXTENSION;
			if (File.Exists(fullname))
				return XmlMethod.CreateFromFile(fullname);
			return null;
		}

		public override FileInfoObject CreateFileInfoObject(object info)
		{
			return base.CreateFileInfoObject(info);
		}

		public string[] GetAllMethodFolders()
		{
			List<string> allMethodFolders = new List<string>();

			// Each distinct "Folder" value is listed once, in the order it is first met.
			foreach (KeyValuePair<string, FileInfoObject> item in Table)
			{
				FileInfoObject fio = item.Value;
				string methodFolder = (string)fio.Properties["Folder"];
				if (!allMethodFolders.Contains(methodFolder))
					allMethodFolders.Add(methodFolder);
			}
			return allMethodFolders.ToArray();
		}

		#endregion
	}
}
