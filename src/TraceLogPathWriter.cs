/*
 * Chooses the log path, either the executable's folder plus a looked-up suffix or the custom path,
 * and writes it to the trace output before returning it.
 */
using System.Diagnostics;
using System.IO;

internal sealed partial class TraceLogPathWriter
{
    private string ResolveLogPath(SliderDock.RotatingPanel panel)
    {
        string logPath;
        if (settings.UseApplicationFolder)
            logPath = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName) + StringTable.Get(-1660203080);
        else
            logPath = customLogPath;

        string message = StringTable.Get(-1660203062);
        Trace.WriteLine(message + logPath);
        return logPath;
    }
}
