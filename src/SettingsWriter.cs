/*
 * Persists the dock's settings: the constructor starts with an empty SliderDockSettings and
 * derives a folder under local application data, and Save copies the window's current state into
 * that object and writes it as indented XAML. Two values are passed to ConfigStore before the XML
 * is written. The path helpers convert between full paths and paths relative to the program,
 * passing any string that contains "http" through unchanged.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Markup;
using System.Xml;
using SliderDock;

internal sealed partial class SettingsWriter
{
  private Window1 window;
  public SliderDockSettings Settings;
  private string settingsFolder;

  public SettingsWriter(Window1 window)
  {
    this.window = window;
    this.Settings = new SliderDockSettings();
    // A trailing backslash is ensured before a folder name built from two literals is appended,
    // and that name also ends in a backslash, so file names can be added directly.
    string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
    if (!folderPath.EndsWith("\\"))
      folderPath += "\\";
    this.settingsFolder = folderPath + "PopupDoc" + "ker\\";
  }

  internal void Save()
  {
    XmlWriterSettings settings = new XmlWriterSettings();
    settings.Indent = true;
    settings.NewLineOnAttributes = true;
    ConfigStore.bh(StringResources.dk(-623664591), StringResources.dk(-623664638), this.window.sp.ToString());
    ConfigStore.bh(StringResources.dk(-623664591), StringResources.dk(-623664616), this.window.vl().ToString());
    // The two ConfigStore calls run before this block, so an exception from them propagates and no
    // XML is written.
    using (XmlWriter writer = XmlWriter.Create(this.ub(), settings))
    {
      try
      {
        this.Settings.rp.IconScale = this.window.ta.qg;
        this.Settings.rp.RingRadius = this.window.ta.qi;
        this.Settings.rp.IconsRotationSpeed = this.window.sa;
        this.Settings.rp.DescriptionBoxTextColor = this.window.tb.uj();
        this.Settings.rp.RotationAnimationFPS = this.window.ta.qt();
        this.Settings.rp.Font = this.window.rv.ToString();
        this.Settings.rp.PositionLocked = this.window.vk();
        // Only the icon background is stored relative to the program's folder. The seeker and ID
        // box images below keep their OriginalString, and a missing URI is saved as null.
        if (this.window.ta.ql.UriSource != null)
          this.Settings.rq.IconBackgroundURI = this.GetRelativePath(this.window.ta.ql.UriSource);
        else
          this.Settings.rq.IconBackgroundURI = null;
        if (this.window.ta.qn.ic != null)
          this.Settings.rq.IconSeekerBackgroundURI = this.window.ta.qn.ic.OriginalString;
        else
          this.Settings.rq.IconSeekerBackgroundURI = null;
        if (this.window.ta.qn.id != null)
          this.Settings.rq.IconSeekerForegroundURI = this.window.ta.qn.id.OriginalString;
        else
          this.Settings.rq.IconSeekerForegroundURI = null;
        if (this.window.tb.ki != null)
          this.Settings.rq.IDBoxURI = this.window.tb.ki.OriginalString;
        else
          this.Settings.rq.IDBoxURI = null;
        this.Settings.rp.DescriptionBoxStatus = (byte) this.window.tb.kh;
        this.Settings.rp.Effect = RotatingIcon.uo();
        this.Settings.rp.EventDuringUnhiding = this.window.vg();
        this.Settings.rr.lm.lx(this.window.sh);
        this.Settings.rr.ln.lx(this.window.si);
        this.Settings.rr.lo.lx(this.window.sj);
        this.Settings.rr.lp.lx(this.window.sg);
        this.Settings.rr.lq.lx(this.window.sl);
        this.Settings.rr.lr.lx(this.window.sk);
        this.Settings.rp.StartHidden = this.window.rw;
        this.Settings.rp.AutoHide = this.window.rx;
        this.Settings.rp.AlwaysOnTop = this.window.vh();
        this.Settings.rp.ReverseMouseRotation = this.window.rz;
        this.Settings.rp.ScreenPosition = new System.Windows.Point(this.window.Left, this.window.Top);
        this.Settings.rp.SoundEffect = this.window.sn;
        this.Settings.rp.LowPriorityDuringInitialization = this.window.so;
        // Serialization runs only after every field has been copied, so a failure in any copy step
        // skips it; the exception is logged, not rethrown.
        XamlWriter.Save(this.Settings, writer);
      }
      catch (Exception ex)
      {
        Logger.WriteErrorLog("exception", ex.ToString());
      }
      finally
      {
        writer.Flush();
        writer.Close();
      }
    }
  }

  private bool ResourceExists(string path)
  {
    string fullPath;
    // A path containing "http" anywhere is used as it is, and any other path is joined with a
    // backslash to the folder of the running executable.
    if (!path.Contains("http"))
      fullPath = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName) + "\\" + path;
    else
      fullPath = path;
    return File.Exists(fullPath);
  }

  private string GetRelativePath(Uri uri)
  {
    // With base "C:\App\" and URI "C:\App\img\bg.png", the result is "img\bg.png". A path outside
    // the base returns the URI's original string, and GetFullPath first resolves a relative URI
    // against the current directory.
    string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
    string fullPath = Path.GetFullPath(uri.OriginalString);
    return !fullPath.StartsWith(baseDirectory) ? uri.OriginalString : fullPath.Remove(0, baseDirectory.Length);
  }

  private string GetAbsolutePath(string path)
  {
    string absolutePath;
    // This follows ResourceExists but joins the path to the app domain's base directory rather
    // than to the executable's folder.
    if (!path.Contains("http"))
      absolutePath = AppDomain.CurrentDomain.BaseDirectory + "\\" + path;
    else
      absolutePath = path;
    return absolutePath;
  }
}
