/*
 * Chooses the image folder: a PluginData folder beside the running executable when the current
 * panel holds plugin data, otherwise the stored image folder, then logs it.
 */
using System.Diagnostics;
using System.IO;
using SliderDock;

internal sealed partial class TraceLabeler
{
    private string GetImageFolder(RotatingPanel rotatingPanel)
    {
        string folder;
        if (this.currentPanel.IsPluginData)
        {
            // The path ends with a backslash so a file name can be appended directly.
            folder = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName) + "\\PluginData\\";
        }
        else
        {
            folder = this.imageFolder;
        }
        Trace.WriteLine("show_image_in_folder: " + folder);
        return folder;
    }
}
