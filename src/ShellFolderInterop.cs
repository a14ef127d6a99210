/*
 * Declares the shell folder interface again with typed uint flag enums in place of raw integers,
 * plus StrRetToBuf for turning a StrRet result into text. The interface ID matches
 * ShellApi.IShellFolder, so an object from either declaration serves the same native methods.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

public sealed partial class ShellFolderInterop
{
	[Flags]
	public enum AttributeFlags : uint
	{
	}

	[Flags]
	public enum EnumFlags : uint
	{
	}

	[Flags]
	public enum NameFlags : uint
	{
	}

	/// <summary>
	/// cchBuf is the capacity of pszBuf in characters; pidl is the item the StrRet came from,
	/// needed when the result is an offset into that item's data.
	/// </summary>
	[DllImport("shlwapi")]
	private static extern int StrRetToBuf(ref ShellApi.StrRet pstr, IntPtr pidl, StringBuilder pszBuf, uint cchBuf);

	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("000214E6-0000-0000-C000-000000000046")]
	public interface IShellFolder
	{
		[PreserveSig]
		int ParseDisplayName(IntPtr hwnd, IntPtr pbc, [MarshalAs(UnmanagedType.LPWStr)] string pszDisplayName, ref uint pchEaten, out IntPtr ppidl, ref AttributeFlags pdwAttributes);

		[PreserveSig]
		int EnumObjects(IntPtr hwnd, EnumFlags grfFlags, out IntPtr enumIDList);

		[PreserveSig]
		int BindToObject(IntPtr pidl, IntPtr pbc, ref Guid riid, out IntPtr ppv);

		[PreserveSig]
		int BindToStorage(IntPtr pidl, IntPtr pbc, ref Guid riid, out IntPtr ppv);

		[PreserveSig]
		int CompareIDs(IntPtr lParam, IntPtr pidl1, IntPtr pidl2);

		[PreserveSig]
		int CreateViewObject(IntPtr hwndOwner, ref Guid riid, out IntPtr ppv);

		[PreserveSig]
		int GetAttributesOf(uint cidl, [MarshalAs(UnmanagedType.LPArray, SizeConst = 0)] IntPtr[] apidl, ref AttributeFlags rgfInOut);

		/// <summary>
		/// rgfReserved is a plain pointer here, so IntPtr.Zero can be passed directly.
		/// </summary>
		[PreserveSig]
		int GetUIObjectOf(IntPtr hwndOwner, uint cidl, [MarshalAs(UnmanagedType.LPArray, SizeConst = 0)] IntPtr[] apidl, ref Guid riid, IntPtr rgfReserved, out IntPtr ppv);

		[PreserveSig]
		int GetDisplayNameOf(IntPtr pidl, NameFlags uFlags, out ShellApi.StrRet pName);

		[PreserveSig]
		int SetNameOf(IntPtr hwnd, IntPtr pidl, [MarshalAs(UnmanagedType.LPWStr)] string pszName, NameFlags uFlags, out IntPtr ppidlOut);
	}
}
