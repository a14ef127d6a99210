/*
 * Appends an entry to errorlog.txt in the application base folder. A new file first gets a header
 * with the OS platform and version; each entry then holds the timestamp, program version, the
 * caller's label and the error text.
 */
using System;
using System.IO;

static class Logger
{
	internal static void WriteErrorLog(string strtrace, string exc)
	{
		string logPath = AppDomain.CurrentDomain.BaseDirectory + "errorlog.txt";
		TextWriter tw;
		if (!File.Exists(logPath))
		{
			tw = new StreamWriter(logPath, true);
			tw.WriteLine(Environment.OSVersion.Platform
				 + " " + Environment.OSVersion);
			tw.WriteLine("");
			tw.WriteLine("");
		}
		else
		{
			tw = new StreamWriter(logPath, true);
		}
		tw.WriteLine(DateTime.Now);
		tw.WriteLine("SliderDock Ver. " + SliderDock.Window1.PriVars().version.ToString());
		tw.WriteLine(strtrace);
		tw.WriteLine(exc);
		tw.WriteLine("");
		tw.Close();
	}
}
