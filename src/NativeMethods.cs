/*
 * Declares platform calls into user32, kernel32 and msi for window lookup, showing and style bits,
 * cursor position, icon destruction, working set sizing, and resolving installer shortcuts to file
 * paths. There is no managed logic here, so callers pass raw handles and must check each return
 * value themselves.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

public sealed partial class NativeMethods
{
	public enum InstallState
	{
		/// <summary>
		/// The value MsiGetComponentPath returns when the component is installed locally; other
		/// states arrive as unnamed enum values.
		/// </summary>
		Local = 3
	}

	[DllImport("User32.dll")]
	public static extern int DestroyIcon(IntPtr pIcon);

	[DllImport("User32.dll")]
	public static extern IntPtr SetForegroundWindow(int hWnd);

	[DllImport("User32.dll")]
	internal static extern bool SetCursorPos(int xpos, int ypos);

	[StructLayout(LayoutKind.Sequential)]
	public struct ScreenPoint
	{
		public int X;
		public int Y;
	}

	[DllImport("User32.dll", CharSet = CharSet.Auto)]
	public static extern bool GetCursorPos(out NativeMethods.ScreenPoint lpPoint);

	[DllImport("kernel32.dll")]
	internal static extern bool SetProcessWorkingSetSize(IntPtr pProcess, IntPtr dwMinimumWorkingSetSize, IntPtr dwMaximumWorkingSetSize);

	[DllImport("user32", CharSet = CharSet.Auto)]
	internal static extern uint GetWindowLong(IntPtr hwnd, int nIndex);

	[DllImport("user32", CharSet = CharSet.Auto)]
	internal static extern int SetWindowLong(IntPtr hwnd, int nIndex, uint attr);

	[DllImport("User32.dll")]
	public static extern IntPtr FindWindow(string className, string WindowName);

	/// <summary>
	/// WindowName is a pointer so IntPtr.Zero can be passed to match windows with any title.
	/// </summary>
	[DllImport("User32.dll", SetLastError = true)]
	public static extern IntPtr FindWindowEx(IntPtr hwndParent, IntPtr hwndChildAfter, string className, IntPtr WindowName);

	[DllImport("User32.dll")]
	public static extern bool ShowWindow(IntPtr hwnd, int nCmdShow);

	[DllImport("msi.dll", CharSet = CharSet.Unicode)]
	public static extern int MsiGetShortcutTargetW([MarshalAs(UnmanagedType.LPWStr)] string szShortcutPath, [Out] System.Text.StringBuilder szProductCode, [Out] System.Text.StringBuilder szFeatureId, [Out] System.Text.StringBuilder szComponentCode);

	[DllImport("msi.dll", CharSet = CharSet.Auto)]
	public static extern int MsiGetShortcutTarget(string szShortcutPath, StringBuilder szProductCode, StringBuilder szFeatureId, StringBuilder szComponentCode);

	/// <summary>
	/// pcchBuffer carries the buffer capacity in characters on input and the path length on return.
	/// </summary>
	[DllImport("msi.dll", CharSet = CharSet.Auto)]
	public static extern NativeMethods.InstallState MsiGetComponentPath(string szProductCode, string szComponentCode, StringBuilder szBuffer, ref int pcchBuffer);
}
