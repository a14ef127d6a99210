/*
 * Declares the structures, COM interfaces and shell32/comctl32 entry points used to get file
 * information and icons from the Windows shell. A path or item ID list goes to SHGetFileInfoW or
 * to IShellFolder, whose StrRet results need conversion to text. Icons come from the system image
 * list, reached either as IImageList or as a raw handle for ImageList_GetIcon. Item ID lists are
 * native allocations joined with ILCombine and released with ILFree.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;

public sealed class ShellApi
{
	/// <summary>
	/// Field order and sizes must match the native wide shell file info record. The two strings are
	/// fixed inline buffers of 260 and 80 wide characters, so the size passed as cbFileInfo must be
	/// Marshal.SizeOf of this struct.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct ShellFileInfo
	{
		/// <summary>
		/// Holds a new icon handle only when an icon was requested; the caller owns it and releases
		/// it with NativeMethods.DestroyIcon.
		/// </summary>
		public IntPtr Icon;

		public int IconIndex;

		public uint Attributes;

		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
		public string DisplayName;

		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
		public string TypeName;
	}

	/// <summary>
	/// Four ints in left, top, right, bottom order matching the native rectangle; the fields are
	/// private, so only native calls such as GetImageRect fill it.
	/// </summary>
	public struct BoundsRectangle
	{
		private int left;

		private int top;

		private int right;

		private int bottom;
	}

	public struct ImageListEntryInfo
	{
		public IntPtr ImageBitmap;

		public IntPtr MaskBitmap;

		public int Reserved1;

		public int Reserved2;

		public ShellApi.BoundsRectangle Bounds;
	}

	public struct ImageListDrawParams
	{
		/// <summary>
		/// Set to Marshal.SizeOf of this struct before calling Draw, since the native side uses it
		/// to recognise the record layout.
		/// </summary>
		public int Size;

		public IntPtr ImageList;

		public int ImageIndex;

		public IntPtr DestinationDc;

		public int X;

		public int Y;

		public int Width;

		public int Height;

		public int XBitmap;

		public int YBitmap;

		public int BackgroundColor;

		public int ForegroundColor;

		public int Style;

		public int RasterOp;

		public int State;

		public int Frame;

		public int EffectColor;
	}

	/// <summary>
	/// Methods must stay in native vtable order after IUnknown, because calls go by slot position;
	/// reordering or inserting a member calls the wrong native method. PreserveSig returns the raw
	/// HRESULT, so negative values mean failure and nothing is thrown.
	/// </summary>
	[ComImport]
	[Guid("46EB5926-582E-4017-9FDF-E8998DAA0950")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IImageList
	{
		[PreserveSig]
		int Add(IntPtr hbmImage, IntPtr hbmMask, ref int pi);

		[PreserveSig]
		int ReplaceIcon(int i, IntPtr hicon, ref int pi);

		[PreserveSig]
		int SetOverlayImage(int iImage, int iOverlay);

		[PreserveSig]
		int Replace(int i, IntPtr hbmImage, IntPtr hbmMask);

		[PreserveSig]
		int AddMasked(IntPtr hbmImage, int crMask, ref int pi);

		[PreserveSig]
		int Draw(ref ShellApi.ImageListDrawParams pimldp);

		[PreserveSig]
		int Remove(int i);

		[PreserveSig]
		int GetIcon(int index, int flags, ref IntPtr picon);

		[PreserveSig]
		int GetImageInfo(int i, ref ShellApi.ImageListEntryInfo pImageInfo);

		[PreserveSig]
		int Copy(int iDst, ShellApi.IImageList punkSrc, int iSrc, int uFlags);

		[PreserveSig]
		int Merge(int i1, ShellApi.IImageList punk2, int i2, int dx, int dy, ref Guid riid, ref IntPtr ppv);

		[PreserveSig]
		int Clone(ref Guid riid, ref IntPtr ppv);

		[PreserveSig]
		int GetImageRect(int i, ref ShellApi.BoundsRectangle prc);

		[PreserveSig]
		int GetIconSize(ref int cx, ref int cy);

		[PreserveSig]
		int SetIconSize(int cx, int cy);

		[PreserveSig]
		int GetImageCount(ref int pi);

		[PreserveSig]
		int SetImageCount(int uNewCount);

		[PreserveSig]
		int SetBkColor(int clrBk, ref int pclr);

		[PreserveSig]
		int GetBkColor(ref int pclr);

		[PreserveSig]
		int BeginDrag(int iTrack, int dxHotspot, int dyHotspot);

		[PreserveSig]
		int EndDrag();

		[PreserveSig]
		int DragEnter(IntPtr hwndLock, int x, int y);

		[PreserveSig]
		int DragLeave(IntPtr hwndLock);

		[PreserveSig]
		int DragMove(int x, int y);

		[PreserveSig]
		int SetDragCursorImage(ShellApi.IImageList punk, int iDrag, int dxHotspot, int dyHotspot);

		[PreserveSig]
		int DragShowNolock(int fShow);

		[PreserveSig]
		int GetDragImage(ref Point ppt, ref Point pptHotspot, ref Guid riid, ref IntPtr ppv);

		[PreserveSig]
		int GetItemFlags(int i, ref int dwFlags);

		[PreserveSig]
		int GetOverlayImage(int iOverlay, ref int piIndex);
	}
	/// <summary>
	/// A union: all three fields share offset 0 and StrRet.Type tells which is valid; the explicit
	/// size leaves room for the inline string form, which has no named field.
	/// </summary>
	[StructLayout(LayoutKind.Explicit, Size = 520)]
	public struct StrRetData
	{
		[FieldOffset(0)]
		public IntPtr OleStringPointer;

		[FieldOffset(0)]
		public IntPtr StringPointer;

		[FieldOffset(0)]
		public uint Offset;
	}

	/// <summary>
	/// Output of GetDisplayNameOf; StrRetToBuf in ShellFolderInterop reads Type to decide how Data
	/// becomes text.
	/// </summary>
	public struct StrRet
	{
		public uint Type;

		public ShellApi.StrRetData Data;
	}

	internal struct ShellDataFormat
	{
		public uint Flags;

		public Guid Identifier;
	}
	/// <summary>
	/// Same interface ID as ShellFolderInterop.IShellFolder but with raw integer flags, so both
	/// declarations must keep identical member order.
	/// </summary>
	[ComImport]
	[Guid("000214E6-0000-0000-C000-000000000046")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	internal interface IShellFolder
	{
		[PreserveSig]
		int ParseDisplayName(IntPtr hwnd, IntPtr pbc, [MarshalAs(UnmanagedType.LPWStr)] string pszDisplayName, ref uint pchEaten, out IntPtr ppidl, ref uint pdwAttributes);

		[PreserveSig]
		int EnumObjects(IntPtr hwnd, int grfFlags, out IntPtr ppenumIDList);

		[PreserveSig]
		int BindToObject(IntPtr pidl, IntPtr pbc, ref Guid riid, out IntPtr ppv);

		[PreserveSig]
		int BindToStorage(IntPtr pidl, IntPtr pbc, ref Guid riid, out IntPtr ppv);

		[PreserveSig]
		int CompareIDs(int lParam, IntPtr pidl1, IntPtr pidl2);

		[PreserveSig]
		int CreateViewObject(IntPtr hwndOwner, ref Guid riid, out IntPtr ppv);

		[PreserveSig]
		int GetAttributesOf(uint cidl, [MarshalAs(UnmanagedType.LPArray, SizeConst = 0)] IntPtr[] apidl, ref uint rgfInOut);

		[PreserveSig]
		int GetUIObjectOf(IntPtr hwndOwner, uint cidl, IntPtr[] apidl, ref Guid riid, ref uint rgfReserved, out IntPtr ppv);

		[PreserveSig]
		int GetDisplayNameOf(IntPtr pidl, uint uFlags, out ShellApi.StrRet pName);

		[PreserveSig]
		int SetNameOf(IntPtr hwnd, IntPtr pidl, [MarshalAs(UnmanagedType.LPWStr)] string pszName, uint uFlags, out IntPtr ppidlOut);
	}
	[DllImport("Shell32.dll")]
	internal static extern IntPtr SHGetFileInfoW([MarshalAs(UnmanagedType.LPWStr)] string pszPath, uint dwFileAttributes, ref ShellApi.ShellFileInfo psfi, uint cbFileInfo, uint uFlags);

	/// <summary>
	/// Takes the path as a pointer so an item ID list can be passed in place of a string.
	/// </summary>
	[DllImport("Shell32.dll")]
	internal static extern IntPtr SHGetFileInfoW(IntPtr pszPath, uint dwFileAttributes, ref ShellApi.ShellFileInfo psfi, uint cbFileInfo, uint uFlags);

	[DllImport("Shell32.dll", CharSet = CharSet.Auto)]
	internal static extern int SHGetDesktopFolder(out IntPtr ppshf);

	[DllImport("Shell32.dll", CharSet = CharSet.Auto)]
	internal static extern int SHGetDataFromIDList(ShellApi.IShellFolder psf, IntPtr pidl, int nFormat, out ShellApi.ShellDataFormat pv, int cb);

	[DllImport("Shell32.dll")]
	internal static extern bool SHGetPathFromIDListW(IntPtr pidl, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszPath);

	/// <summary>
	/// PreserveSig false turns a failing HRESULT into an exception; ppidlLast points into the given
	/// pidl, so it is not freed on its own.
	/// </summary>
	[DllImport("Shell32.dll", ExactSpelling = true, PreserveSig = false)]
	internal static extern void SHBindToParent(IntPtr pidl, [In][MarshalAs(UnmanagedType.LPStruct)] Guid riid, out IntPtr ppv, out IntPtr ppidlLast);

	/// <summary>
	/// Returns a new list that the caller frees with ILFree; the inputs stay owned by the caller.
	/// </summary>
	[DllImport("Shell32.dll")]
	internal static extern IntPtr ILCombine(IntPtr pidl1, IntPtr pidl2);

	[DllImport("Shell32.dll")]
	internal static extern void ILFree(IntPtr pidl);

	/// <summary>
	/// Exported only by ordinal 727; the two overloads differ in whether the list arrives as the
	/// IImageList wrapper or as a raw pointer.
	/// </summary>
	[DllImport("Shell32.dll", EntryPoint = "#727")]
	internal static extern int GetSystemImageList(int iImageList, ref Guid riid, ref ShellApi.IImageList ppv);

	[DllImport("Shell32.dll", EntryPoint = "#727")]
	internal static extern int GetSystemImageList(int iImageList, ref Guid riid, ref IntPtr ppv);

	/// <summary>
	/// Returns a new icon handle owned by the caller, to be released with DestroyIcon.
	/// </summary>
	[DllImport("comctl32")]
	internal static extern IntPtr ImageList_GetIcon(IntPtr himl, int i, int flags);

	[DllImport("comctl32")]
	internal static extern int ImageList_GetIconSize(IntPtr himl, ref int cx, ref int cy);
}
