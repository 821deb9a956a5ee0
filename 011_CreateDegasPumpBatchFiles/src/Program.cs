/*
 * Writes two one-line batch files into the folder given as the first argument, which run the same
 * executable with "on" and "off".
 */
using System.IO;


namespace CreateDegasPumpBatchFiles
{
	class Program
	{
		static void Main(string[] args)
		{
			string s_Path = string.Empty;
			// With no argument, no files are written.
			if (args.Length == 0)
				return;
			s_Path = args[0];
			// Plain concatenation, so the argument needs its trailing separator: "C:\Tools\" gives
			// "C:\Tools\AutoStartDegasPump.bat".
			string OnBatchFile = s_Path + "AutoStartDegasPump.bat";
			string OffBatchFile = s_Path + "AutoStopDegasPump.bat";
			// Quoting keeps a path with spaces as one token.
			string OnCommand = "\"" + s_Path + "AutoStartDegasPump.exe\" on";
			string OffCommand = "\"" + s_Path + "AutoStartDegasPump.exe\" off";
			using (StreamWriter text = new StreamWriter(OnBatchFile))
			{
				text.WriteLine(OnCommand);
				text.Close();
			}

			using (StreamWriter text = new StreamWriter(OffBatchFile))
			{
				text.WriteLine(OffCommand);
				text.Close();
			}
		}
	}
}
