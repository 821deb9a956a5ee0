/*
 * Static helpers that write an object to an XML file with XmlSerializer and read it back,
 * optionally with extra known types or a DOCTYPE line. Every overload except the plain
 * SerializeToFile passes a failure to DumpException and then rethrows it. DumpException builds a
 * report of the exception and its inner chain, and shows it only when DebugXML_Serialization is
 * set.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Windows.Forms;


namespace Utilities
{
	public class XmlUtils
	{
		public static void SerializeToFile(object obj, string filepath)
		{
			try
			{
				XmlSerializerNamespaces Xns = new XmlSerializerNamespaces();
				// Mapping the empty prefix to the empty namespace stops the serializer from adding
				// the default xsi and xsd namespace declarations to the root element.
				Xns.Add( "", "" );
				XmlSerializer ser = new XmlSerializer(obj.GetType());
				using( StreamWriter writer = new StreamWriter( filepath ))
				{
					ser.Serialize(writer, obj, Xns);
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Off by default, so DumpException builds its report but shows nothing.
		/// </summary>
		public static bool DebugXML_Serialization = false;

		public static void SerializeToFile(object obj, string filepath, Type[] XMLtypes)
		{
			try
			{
				string separators = "\\//";
				char[] chSep = separators.ToCharArray();
				//
				// If we need to create the directory do so.
				//
				int index = filepath.LastIndexOfAny(chSep);
				// Keeps the trailing separator; for example, "C:\data\cfg.xml" gives "C:\data\",
				// and that folder is created if it is missing.
				string dirPath = filepath.Substring(0, index + 1);
				DirectoryInfo di = new DirectoryInfo(dirPath);
				if (!di.Exists)
					di.Create();

				XmlSerializerNamespaces Xns = new XmlSerializerNamespaces();
				Xns.Add("", "");
				// The extra types let the serializer write derived types that are stored in
				// members declared with a base type.
				XmlSerializer ser = new XmlSerializer(obj.GetType(), XMLtypes);
				using( StreamWriter writer = new StreamWriter( filepath ))
				{
					ser.Serialize(writer, obj, Xns);
				}
			}
			catch (Exception ex)
			{
				DumpException(ex);
				throw ex;
			}
		}

		

		public static void SerializeToFile(object obj, string filepath, string dtd)
		{
			try
			{
				XmlSerializerNamespaces Xns = new XmlSerializerNamespaces();
				Xns.Add( "", "" );
				XmlSerializer ser = new XmlSerializer(obj.GetType());
				XmlWriter xr = XmlWriter.Create(filepath);
				// Writes a DOCTYPE named ArraySetFile, with dtd as its system identifier, before
				// the root element.
				xr.WriteDocType("ArraySetFile", null, dtd, null);
				ser.Serialize(xr, obj, Xns);
				xr.Close();
			}
			catch (Exception ex)
			{
				DumpException (ex);
				throw ex;
			}
		}


		public static object DeserializeFromFile(Type type, string filepath, Type[] XMLtypes)
		{
			try
			{
				// The extra types should match the ones used when writing so that derived-type
				// elements can be read back.
				XmlSerializer ser = new XmlSerializer(type, XMLtypes);
				using( StreamReader reader = new StreamReader( filepath ))
				{
					return ser.Deserialize(reader);
				}
			}
			catch (Exception ex)
			{
				DumpException(ex);
				throw ex;
			}
		}

		public static object DeserializeFromFile(Type type, string filepath)
		{
			try
			{
				XmlSerializer ser = new XmlSerializer(type);
				using( StreamReader reader = new StreamReader( filepath ))
				{
					return ser.Deserialize(reader);
				}
			}
			catch (Exception ex)
			{
				DumpException(ex);
				throw ex;
			}
		}

		public static void DumpException(Exception ex)
		{
			string msg = "--------- Outer Exception Data ---------\n";
			msg += WriteExceptionInfo(ex);

			// Follows the InnerException chain until it reaches null, adding one block of text per
			// level.
			ex = ex.InnerException;

			while( null != ex )
			{
				msg += "--------- Inner Exception Data ---------\n";
				msg += WriteExceptionInfo( ex );
				ex = ex.InnerException;
			}

			if( DebugXML_Serialization )
			{
				MessageBox.Show(msg);
			}
		}


		public static string WriteExceptionInfo(Exception ex)
		{
			// A null exception gives only a newline; otherwise each field goes on its own line.
			string ret = "\n";
			if (ex != null)
			{
				ret += string.Format( "Message: {0}\n", ex.Message );

				Type type = ex.GetType();
				if (type != null)
					ret += string.Format( "Exception Type: {0}\n", ex.GetType().FullName );
				else
					ret += "Unknown Exception Type\n";

				ret += string.Format( "Source: {0}\n", ex.Source );
				ret += string.Format( "StrackTrace: {0}\n", ex.StackTrace );
				ret += string.Format( "TargetSite: {0}\n", ex.TargetSite );
			}

			return ret;
		}
	}
}
