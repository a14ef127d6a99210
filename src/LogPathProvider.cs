internal sealed partial class LogPathProvider
{
    private string GetPath()
    {
        // When this.dn.sn is true, the path is the running executable's folder plus a resource
        // suffix; otherwise this.dq is used.
        string path = this.dn.sn
          ? System.IO.Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName) + TextResources.ez(733549345)
          : this.dq;
        // Traces the chosen path before returning it.
        System.Diagnostics.Trace.WriteLine(TextResources.ez(733549336) + path);
        return path;
    }
}
