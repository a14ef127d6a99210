/*
 * Handles three separate Win32 and shell interop tasks. UpdateChecker reads a version number from
 * a remote XML document on its own thread and compares it with the running program's version from
 * Window1.PriVars(). It stores the outcome in Status and then calls its completion handlers on
 * that thread. SessionMonitor is a Windows Forms control whose window handle is registered for
 * session notifications, and it turns two message codes into connected and disconnected callbacks.
 * ShellIconProvider asks the shell for file information by path or item-ID pointer and turns the
 * returned icon into a WPF ImageSource, choosing between the plain icon and an image-list icon by
 * the useLargeIcons setting.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml;
using SliderDock;

internal sealed partial class UpdateChecker
{
  /// <summary>
  /// The worker thread writes this just before checkCompleted fires, so handlers can read it; until
  /// a check finishes it holds the enum default, UpToDate.
  /// </summary>
  internal UpdateChecker.UpdateStatus Status;
  private EventHandler checkCompleted;

  internal enum UpdateStatus
  {
    UpToDate,
    UpdateAvailable,
    Unknown
  }

  [DllImport("wininet.dll")]
  private static extern bool InternetGetConnectedState(out int Description, int ReservedValue);

  internal UpdateChecker()
  {
  }

  /// <summary>
  /// Synchronized locks on this instance, so concurrent add and remove calls cannot lose a handler
  /// while the delegate chain is rebuilt.
  /// </summary>
  [MethodImpl(MethodImplOptions.Synchronized)]
  public void AddCheckCompleted(EventHandler handler)
  {
    this.checkCompleted = (EventHandler) Delegate.Combine(this.checkCompleted, handler);
  }

  [MethodImpl(MethodImplOptions.Synchronized)]
  public void RemoveCheckCompleted(EventHandler handler)
  {
    this.checkCompleted = (EventHandler) Delegate.Remove(this.checkCompleted, handler);
  }

  /// <summary>
  /// The thread is not marked as background, so it keeps the process alive until the check returns.
  /// Completion handlers run on this thread, not the caller's, so any UI work they do must be
  /// dispatched.
  /// </summary>
  internal void StartBackgroundCheck()
  {
    Thread thread = new Thread(this.CheckForUpdate);
    thread.SetApartmentState(ApartmentState.STA);
    thread.Start();
  }

  private void CheckForUpdate()
  {
    int Description;
    // With no connection the method returns at once: Status keeps its previous value and no
    // completion handler is called.
    if (UpdateChecker.InternetGetConnectedState(out Description, 0))
    {
      Version remoteVersion = null;
      XmlTextReader xmlTextReader = null;
      try
      {
        xmlTextReader = new XmlTextReader("https://www.dropbox.com/s/1nygckxq54iqtju/Update.xml?dl=1");
        xmlTextReader.DtdProcessing = DtdProcessing.Ignore;
        xmlTextReader.MoveToContent();
        // Holds the name of the most recently opened element, so each text node is attributed to
        // that element.
        string elementName = string.Empty;
        while (xmlTextReader.Read())
        {
          if (xmlTextReader.NodeType == XmlNodeType.Element)
          {
            elementName = xmlTextReader.Name;
          }
          else
          {
            if (xmlTextReader.NodeType == XmlNodeType.Text)
            {
              if (xmlTextReader.HasValue)
              {
                // Each text node read while the last opened element is Version replaces
                // remoteVersion. If parsing throws, the catch logs it and the last good value, or
                // null, is kept.
                if (elementName == "Version")
                  remoteVersion = new Version(xmlTextReader.Value);
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        Logger.WriteErrorLog("exception", ex.Message);
      }
      finally
      {
        if (xmlTextReader != null)
          xmlTextReader.Close();
        // Example: a local 1.2 against a remote 1.3 gives CompareTo -1, so UpdateAvailable. Equal
        // or newer local versions give UpToDate, and a missing or unparsable version gives
        // Unknown.
        if (remoteVersion != null)
          this.Status = !(Window1.PriVars().version.CompareTo(remoteVersion) < 0) ? UpdateChecker.UpdateStatus.UpToDate : UpdateChecker.UpdateStatus.UpdateAvailable;
        else
          this.Status = UpdateChecker.UpdateStatus.Unknown;
        // This runs in finally, so handlers are told even after a download or parse error.
        this.checkCompleted(this, new EventArgs());
      }
    }
  }
}

/// <summary>
/// Sequential layout keeps the fields in declaration order when the class is marshalled to native
/// code.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public sealed class NativeShellInfo
{
  public uint Size;
  public uint Flags;
  public IntPtr Handle;
  public string Path;
}

internal sealed class SessionMonitor : Control
{
  private EventHandler sessionDisconnected;
  private EventHandler sessionConnected;

  [DllImport("WtsApi32.dll", SetLastError = true)]
  private static extern bool WTSRegisterSessionNotification(IntPtr hWnd, [MarshalAs(UnmanagedType.U4)] int dwFlags);

  [DllImport("WtsApi32.dll")]
  internal static extern bool WTSUnRegisterSessionNotification(IntPtr hWnd);

  /// <summary>
  /// Reading Handle forces the control's window to be created so it can be registered. On failure
  /// the last Win32 error is turned into a thrown exception.
  /// </summary>
  public SessionMonitor()
  {
    if (SessionMonitor.WTSRegisterSessionNotification(this.Handle, 0))
      return;
    Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
  }

  [MethodImpl(MethodImplOptions.Synchronized)]
  public void AddSessionDisconnectedHandler(EventHandler handler)
  {
    this.sessionDisconnected = (EventHandler) Delegate.Combine(this.sessionDisconnected, handler);
  }

  [MethodImpl(MethodImplOptions.Synchronized)]
  public void RemoveSessionDisconnectedHandler(EventHandler handler)
  {
    this.sessionDisconnected = (EventHandler) Delegate.Remove(this.sessionDisconnected, handler);
  }

  [MethodImpl(MethodImplOptions.Synchronized)]
  public void AddSessionConnectedHandler(EventHandler handler)
  {
    this.sessionConnected = (EventHandler) Delegate.Combine(this.sessionConnected, handler);
  }

  [MethodImpl(MethodImplOptions.Synchronized)]
  public void RemoveSessionConnectedHandler(EventHandler handler)
  {
    this.sessionConnected = (EventHandler) Delegate.Remove(this.sessionConnected, handler);
  }

  /// <summary>
  /// Unregisters while the handle is still valid, before the base class finishes destroying it.
  /// </summary>
  protected override void OnHandleDestroyed(EventArgs e)
  {
    SessionMonitor.WTSUnRegisterSessionNotification(this.Handle);
    base.OnHandleDestroyed(e);
  }

  /// <summary>
  /// Under the message number checked below, codes 1 and 2 raise the connected and disconnected
  /// callbacks and other codes are ignored. Every message, handled or not, still goes to the base
  /// procedure.
  /// </summary>
  protected override void WndProc(ref Message m)
  {
    if (m.Msg == 689)
    {
      switch (m.WParam.ToInt32())
      {
        case 1:
          this.OnSessionConnected(EventArgs.Empty);
          break;
        case 2:
          this.OnSessionDisconnected(EventArgs.Empty);
          break;
      }
    }
    base.WndProc(ref m);
  }

  protected void OnSessionDisconnected(EventArgs e)
  {
    // Copying the field first means a handler removed on another thread between the null check and
    // the call cannot cause a null invocation.
    EventHandler handler = this.sessionDisconnected;
    if (handler == null)
      return;
    handler(this, e);
  }

  protected void OnSessionConnected(EventArgs e)
  {
    EventHandler handler = this.sessionConnected;
    if (handler == null)
      return;
    handler(this, e);
  }
}

public sealed partial class ShellIconProvider
{
  /// <summary>
  /// The value is ORed into the shell flags in GetIconByHandle; because LargeIcon is zero, 256 | 0
  /// | 8 gives 264, the same value GetPidlIcon passes directly.
  /// </summary>
  internal enum IconFlags
  {
    LargeIcon = 0
  }

  internal static ImageSource GetIconByPath(string path)
  {
    return ShellIconProvider.GetIconByPath(path, ShellIconProvider.IconFlags.LargeIcon);
  }

  internal static ImageSource GetIconByHandle(IntPtr pidl)
  {
    return ShellIconProvider.GetIconByHandle(pidl, ShellIconProvider.IconFlags.LargeIcon);
  }

  /// <summary>
  /// Directories get a different file-attribute value than files. The shell's icon handle is
  /// destroyed after conversion so the call leaves no native icon behind.
  /// </summary>
  private static ImageSource GetIconByPath(string path, ShellIconProvider.IconFlags flags)
  {
    ShellApi.ShellFileInfo psfi = new ShellApi.ShellFileInfo();
    uint dwFileAttributes = 128;
    if (Directory.Exists(path))
      dwFileAttributes = 16U;
    ShellApi.SHGetFileInfoW(path, dwFileAttributes, ref psfi, (uint) Marshal.SizeOf(psfi), 256U);
    ImageSource imageSource = Imaging.CreateBitmapSourceFromHIcon(psfi.Icon, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
    NativeMethods.DestroyIcon(psfi.Icon);
    return imageSource;
  }

  private static ImageSource GetIconByHandle(IntPtr pidl, ShellIconProvider.IconFlags flags)
  {
    ShellApi.ShellFileInfo psfi = new ShellApi.ShellFileInfo();
    ShellApi.SHGetFileInfoW(pidl, 0U, ref psfi, (uint) Marshal.SizeOf(psfi), (uint) (256 | (int) flags | 8));
    ImageSource imageSource = Imaging.CreateBitmapSourceFromHIcon(psfi.Icon, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
    NativeMethods.DestroyIcon(psfi.Icon);
    return imageSource;
  }

  internal static ImageSource GetPidlIcon(IntPtr pidl)
  {
    ShellApi.ShellFileInfo psfi = new ShellApi.ShellFileInfo();
    ShellApi.SHGetFileInfoW(pidl, 0U, ref psfi, (uint) Marshal.SizeOf(psfi), 264U);
    ImageSource imageSource;
    // When useLargeIcons is false, the icon comes from the system image list through the index
    // this call filled in; otherwise the returned icon handle itself is converted.
    if (!Window1.PriVars().useLargeIcons)
      imageSource = ShellIconProvider.GetJumboIcon(psfi);
    else
      imageSource = Imaging.CreateBitmapSourceFromHIcon(psfi.Icon, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
    NativeMethods.DestroyIcon(psfi.Icon);
    return imageSource;
  }

  internal static ImageSource GetPathIcon(string path)
  {
    ShellApi.ShellFileInfo psfi = new ShellApi.ShellFileInfo();
    uint dwFileAttributes = 128;
    if (Directory.Exists(path))
      dwFileAttributes = 16U;
    ImageSource imageSource;
    // Only the false branch fills psfi, so in the other branch the DestroyIcon below receives a
    // zero handle, while GetIconByPath releases its own.
    if (!Window1.PriVars().useLargeIcons)
    {
      ShellApi.SHGetFileInfoW(path, dwFileAttributes, ref psfi, (uint) Marshal.SizeOf(psfi), 16400U);
      imageSource = ShellIconProvider.GetJumboIcon(psfi);
    }
    else
      imageSource = ShellIconProvider.GetIconByPath(path, ShellIconProvider.IconFlags.LargeIcon);
    NativeMethods.DestroyIcon(psfi.Icon);
    return imageSource;
  }

  /// <summary>
  /// Returns null if any image-list call throws. The finally block releases the COM interface, the
  /// extracted icon and the raw list reference whatever happened.
  /// </summary>
  private static ImageSource GetJumboIcon(ShellApi.ShellFileInfo fileInfo)
  {
    ImageSource imageSource = null;
    IntPtr iconHandle = IntPtr.Zero;
    ShellApi.IImageList imageList = null;
    IntPtr imageListHandle = IntPtr.Zero;
    try
    {
      Guid guid = typeof(ShellApi.IImageList).GUID;
      ShellApi.GetSystemImageList(4, ref guid, ref imageList);
      ShellApi.GetSystemImageList(4, ref guid, ref imageListHandle);
      // The icon is picked by the IconIndex that the caller's shell query wrote into fileInfo.
      imageList.GetIcon(fileInfo.IconIndex, 1, ref iconHandle);
      int cx = 0;
      int cy = 0;
      imageList.GetIconSize(ref cx, ref cy);
      imageList.SetIconSize(96, 96);
      imageSource = Imaging.CreateBitmapSourceFromHIcon(iconHandle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
    }
    catch (Exception)
    {
      imageSource = null;
    }
    finally
    {
      if (imageList != null)
        Marshal.ReleaseComObject(imageList);
      NativeMethods.DestroyIcon(iconHandle);
      Marshal.Release(imageListHandle);
    }
    return imageSource;
  }

  /// <summary>
  /// Returns whatever DisplayName the shell wrote into the structure for this item-ID pointer.
  /// </summary>
  internal static string GetPidlDisplayName(IntPtr pidl)
  {
    ShellApi.ShellFileInfo psfi = new ShellApi.ShellFileInfo();
    ShellApi.SHGetFileInfoW(pidl, 0U, ref psfi, (uint) Marshal.SizeOf(psfi), 520U);
    return psfi.DisplayName;
  }
}
