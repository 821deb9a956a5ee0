/*
 * Static registry of prototype steps, keyed by each step's Command. Add and Remove keep at most
 * one prototype per command. Create looks up the prototype and asks it to build a new step. All
 * registrations live in one static Hashtable that every caller shares.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Utilities;

namespace ScriptEngine
{
	public class ScriptFactory
	{
		public ScriptFactory()
		{
		}
		/// <summary>
		/// Add ScriptStep 'type' to the dictionary
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public static bool Add(ScriptStep type)
		{
			bool result = false;

			// A command that is already registered is refused and returns false, so the first
			// prototype stays.
			if(type != null && !_ScriptStepTable.Contains(type.Command))
			{
				_ScriptStepTable.Add(type.Command, type);
				result = true;
			}

			return result;
		}

		/// <summary>
		/// Remove a step type from the factory
		/// </summary>
		/// <param name="type">the step type to remove</param>
		/// <returns>was the step type removed</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public static bool Remove(ScriptStep type)
		{
			bool result = false;

			if(type != null && _ScriptStepTable.Contains(type.Command))
			{
				_ScriptStepTable.Remove(type.Command);
				result = true;
			}

			return result;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static bool Clear()
		{
			_ScriptStepTable.Clear();
			bool result = true;
			return result;
		}

		public static ScriptStep Create(string Type, TaldarixInitializer initValues)
		{
			if (Type == null)
				return null;
            		
			ScriptStep result = null;

			try
			{
				// An unknown type finds null, and the call on it throws. That exception, or any
				// thrown by the prototype's own Create, is swallowed, so the caller gets null.
				result = ((ScriptStep)_ScriptStepTable[Type]).Create(initValues);
			}
			catch(Exception) { }

			return result;
		}

		public static ScriptStep Create(string Type, string Name)
		{
			if (Type == null)
				return null;

			ScriptStep result = null;

			try
			{
				result = ((ScriptStep)_ScriptStepTable[Type]).Create(Name);
			}
			catch(Exception) { }

			return result;
		}

		public static ScriptStep Create(string Type)
		{
			// Passes no name, which lets each step type choose one. For example, a Script becomes
			// ScriptUnnamedN.
			ScriptStep result = Create(Type, (string)null);
			return result;
		}


		/// <summary>
		/// Builds a new list on each read, in the Hashtable's unspecified order.
		/// </summary>
		public static List<string> StepTypeList
		{
			get
			{
				List<string> StepNames = new List<string>();
				foreach (DictionaryEntry entry in _ScriptStepTable)
					StepNames.Add((string)entry.Key);

				return StepNames;
			}
		}

		static protected Hashtable _ScriptStepTable = new Hashtable();
	}
}
