/*
 * Makes sure a settings file exists. It builds a Temp folder path under the local application data
 * folder and creates that folder when main.IsCurrentSlider is false. It then creates an empty file
 * at the path from SliderXmlStoragePath(main.temp) if none is there. Any exception goes to the
 * error log.
 */
using System;
using System.IO;

internal sealed partial class LogFileInitializer
{
	internal LogFileInitializer(SliderDock.Window1 main)
	{
		string localdata = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
		if (!localdata.EndsWith("\\"))
			localdata += "\\";
		sliderpath = localdata + "Temp\\";
		try
		{
			string SliderSettingPath = SliderXmlStoragePath(main.temp);
			// Path.GetDirectoryName on a path ending in a separator returns the folder itself, so
			// this tests and creates Temp rather than its parent.
			if (!main.IsCurrentSlider && !Directory.Exists(Path.GetDirectoryName(sliderpath)))
				Directory.CreateDirectory(Path.GetDirectoryName(sliderpath));
			if (!File.Exists(SliderSettingPath))
			{
				// Opening with Create and closing at once leaves an empty file behind; the stream
				// serves no other purpose.
				fs = new FileStream(SliderSettingPath, FileMode.Create);
				fs.Close();
			}
		}
		catch (Exception ex)
		{
			Logger.WriteErrorLog("Autostart setting", ex.ToString());
		}
	}

	private FileStream fs = null;
	string sliderpath = string.Empty;
}
