/*
 * Reads the target, arguments, ID list or URL behind a shortcut file through shell COM objects and
 * Windows Installer calls. ResolveShortcut first asks the installer for an installed component's
 * path, and it loads the link through the shell only when that gives nothing.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using SliderDock.externalDLL;

public sealed class ShortcutReader
{
  internal static string ResolveShortcut(string path)
  {
    string target;
    // A null from the installer lookup fails this pattern match, which sends ordinary shortcuts to
    // the shell link branch.
    if (ShortcutReader.GetMsiShortcutTarget(path) is string msiTarget)
    {
      target = msiTarget;
    }
    else
    {
      IShellLinkW shellLinkW = (IShellLinkW) new ShellLink();
      ((IPersistFile) shellLinkW).Load(path, 0U);
      StringBuilder stringBuilder = new StringBuilder(260);
      ShellFindData findData = new ShellFindData();
      shellLinkW.GetPath(stringBuilder, stringBuilder.Capacity, out findData, 2U);
      Marshal.ReleaseComObject(shellLinkW);
      shellLinkW = null;
      target = stringBuilder.ToString();
    }
    return target;
  }

  private static string GetMsiShortcutTarget(string path)
  {
    StringBuilder productCode = new StringBuilder(38);
    StringBuilder featureId = new StringBuilder(38);
    StringBuilder componentCode = new StringBuilder(38);
    NativeMethods.MsiGetShortcutTarget(path, productCode, featureId, componentCode);
    StringBuilder componentPath = new StringBuilder(1024);
    int length = 1024;
    // Only a component reported as InstallState.Local yields its path; any other state returns
    // null, so the caller falls back to the shell.
    return NativeMethods.MsiGetComponentPath(productCode.ToString(), componentCode.ToString(), componentPath, ref length) != NativeMethods.InstallState.Local ? null : componentPath.ToString();
  }

  internal static IntPtr GetShortcutPidl(string path)
  {
    IShellLinkW shellLinkW = (IShellLinkW) new ShellLink();
    ((IPersistFile) shellLinkW).Load(path, 0U);
    IntPtr ppidl;
    shellLinkW.GetIDList(out ppidl);
    return ppidl;
  }

  internal static string GetShortcutArguments(string path)
  {
    IShellLinkW shellLinkW = (IShellLinkW) new ShellLink();
    ((IPersistFile) shellLinkW).Load(path, 0U);
    StringBuilder Arguments = new StringBuilder(260);
    // The arguments are read into a fixed-capacity buffer, and that capacity is passed as the
    // maximum length.
    shellLinkW.GetArguments(Arguments, Arguments.Capacity);
    Marshal.ReleaseComObject(shellLinkW);
    shellLinkW = null;
    return Arguments.ToString();
  }

  internal static string GetInternetShortcutUrl(string path)
  {
    IUniformresourceLocatorW resourceLocatorW = (IUniformresourceLocatorW) new InternetShortcut();
    ((IPersistFile) resourceLocatorW).Load(path, 0U);
    string URL = string.Empty;
    // URL starts empty and is replaced by whatever GetURL writes out.
    resourceLocatorW.GetURL(out URL);
    return URL;
  }
}
