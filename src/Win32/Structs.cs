/*
 * The Win32 structures, enums, interfaces and constants that WinApi and its callers name, as the
 * Windows SDK defines them (only the members the library uses).
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace QuasaVan.Tools.Win32
{
	public partial class WinApi
	{
		// Tooltip window and SetWindowPos constants, for AlraTro.
		public const uint WS_POPUP = 0x80000000;
		/// <summary>
		/// Tooltip control styles, combined with WS_POPUP when the tooltip window is created;
		/// TTS_BALLOON draws a balloon instead of a rectangle.
		/// </summary>
		public const uint TTS_ALWAYSTIP = 0x01;
		public const uint TTS_NOPREFIX = 0x02;
		public const uint TTS_BALLOON = 0x40;
		/// <summary>
		/// Flags for TOOLINFO.uFlags; TTF_SUBCLASS makes the tooltip subclass the tool window so it
		/// sees that window's mouse messages itself.
		/// </summary>
		public const uint TTF_SUBCLASS = 0x0010;
		public const uint TTF_TRANSPARENT = 0x0100;
		/// <summary>
		/// Used together, these make SetWindowPos change only the z-order, without moving, resizing
		/// or activating the window.
		/// </summary>
		public const uint SWP_NOSIZE = 0x0001;
		public const uint SWP_NOMOVE = 0x0002;
		public const uint SWP_NOACTIVATE = 0x0010;
		/// <summary>
		/// WM_USER + 3; sent with wParam set to TTDT_INITIAL, it sets the delay before the tip
		/// appears to the milliseconds given in lParam.
		/// </summary>
		public const int TTM_SETDELAYTIME = 0x0403;
		public const int TTDT_INITIAL = 3;
	}

	/// <summary>
	/// Declares no methods, so a reference can be held and passed as this COM type but no method
	/// can be called through it.
	/// </summary>
	[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("000214E6-0000-0000-C000-000000000046")]
	public interface IShellFolder
	{
	}

	/// <summary>
	/// The method order must match the COM vtable after IUnknown's three slots; PreserveSig hands
	/// back raw return values instead of turning HRESULTs into exceptions.
	/// </summary>
	[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("00000002-0000-0000-C000-000000000046")]
	public interface IMalloc
	{
		[PreserveSig] IntPtr Alloc(int cb);
		[PreserveSig] IntPtr Realloc(IntPtr pv, int cb);
		[PreserveSig] void Free(IntPtr pv);
	}

	[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("00000000-0000-0000-C000-000000000046")]
	public interface IUnknown
	{
		[PreserveSig] IntPtr QueryInterface(ref Guid riid, out IntPtr pVoid);
		[PreserveSig] IntPtr AddRef();
		[PreserveSig] IntPtr Release();
	}

	/// <summary>
	/// CharSet.Auto makes both strings inline TCHAR buffers of 260 and 80 characters; field order
	/// and sizes must match what SHGetFileInfo writes.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
	public struct SHFILEINFO
	{
		public IntPtr hIcon;
		public int iIcon;
		public uint dwAttributes;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
		public string szDisplayName;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
		public string szTypeName;
	}

	[Flags]
	public enum ShellFileInfoFlags : uint
	{
		/// <summary>
		/// Zero, so it cannot be tested as a set bit; the large icon is what SHGetFileInfo returns
		/// when SHGFI_SMALLICON is absent.
		/// </summary>
		SHGFI_LARGEICON = 0x000000000,
		SHGFI_SMALLICON = 0x000000001,
		SHGFI_PIDL = 0x000000008,
		/// <summary>
		/// Makes SHGetFileInfo answer from the path and dwFileAttributes alone, so the file does
		/// not need to exist.
		/// </summary>
		SHGFI_USEFILEATTRIBUTES = 0x000000010,
		SHGFI_ICON = 0x000000100,
		SHGFI_DISPLAYNAME = 0x000000200
	}

	public enum ShellSpecialFolders
	{
		CSIDL_DESKTOP = 0x0000
	}

	[Flags]
	public enum TrackEventFlags : uint
	{
		TME_HOVER = 0x00000001,
		TME_LEAVE = 0x00000002
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct TRACKMOUSEEVENT
	{
		/// <summary>
		/// Must be set to Marshal.SizeOf(typeof(TRACKMOUSEEVENT)) before TrackMouseEvent is called.
		/// </summary>
		public uint cbSize;
		public TrackEventFlags dwFlags;
		public IntPtr hWnd;
		public uint dwHoverTime;
	}

	public enum PatBltTypes
	{
		SRCCOPY = 0x00CC0020
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct PAINTSTRUCT
	{
		public IntPtr hdc;
		public int fErase;
		/// <summary>
		/// A Win32 RECT laid out as four ints, so Rectangle's Width and Height hold the right and
		/// bottom coordinates, not sizes.
		/// </summary>
		public Rectangle rcPaint;
		public int fRestore;
		public int fIncUpdate;
		/// <summary>
		/// Eight ints fill the 32-byte reserved area so the struct has the size BeginPaint writes.
		/// </summary>
		public int Reserved1, Reserved2, Reserved3, Reserved4, Reserved5, Reserved6, Reserved7, Reserved8;
	}

	public enum ShowWindowStyles : short
	{
		SW_HIDE = 0,
		SW_SHOWNOACTIVATE = 4
	}

	[Flags]
	public enum WindowStyles : uint
	{
		WS_POPUP = 0x80000000
	}

	[Flags]
	public enum WindowStylesEx : uint
	{
		WS_EX_TOPMOST = 0x00000008,
		WS_EX_TOOLWINDOW = 0x00000080
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
	public struct TOOLINFO
	{
		public int cbSize;
		public int uFlags;
		public IntPtr hwnd;
		public IntPtr uId;
		/// <summary>
		/// Same RECT layout as PAINTSTRUCT.rcPaint: Width and Height carry right and bottom.
		/// </summary>
		public Rectangle rect;
		public IntPtr hinst;
		[MarshalAs(UnmanagedType.LPTStr)]
		public string lpszText;
		public IntPtr lParam;
	}

	public enum TreeViewMessages
	{
		/// <summary>
		/// Tree-view messages are numbered TV_FIRST plus an offset.
		/// </summary>
		TV_FIRST = 0x1100
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
	public struct TVITEM
	{
		public uint mask;
		public IntPtr hItem;
		public uint state;
		public uint stateMask;
		public IntPtr pszText;
		public int cchTextMax;
		public int iImage;
		public int iSelectedImage;
		public int cChildren;
		public IntPtr lParam;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct TVSORTCB
	{
		public IntPtr hParent;
		/// <summary>
		/// Marshalled as a function pointer; the delegate must stay referenced until the sort call
		/// returns, or the pointer can be collected.
		/// </summary>
		public WinApi.CompareFunc lpfnCompare;
		public IntPtr lParam;
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
	public struct LVCOLUMN
	{
		public uint mask;
		public int fmt;
		public int cx;
		public IntPtr pszText;
		public int cchTextMax;
		public int iSubItem;
		public int iImage;
		public int iOrder;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct IMAGELISTDRAWPARAMS
	{
		/// <summary>
		/// Must be set to the struct's marshalled size before the draw call.
		/// </summary>
		public int cbSize;
		public IntPtr himl;
		public int i;
		public IntPtr hdcDst;
		public int x;
		public int y;
		public int cx;
		public int cy;
		public int xBitmap;
		public int yBitmap;
		public int rgbBk;
		public int rgbFg;
		public int fStyle;
		public int dwRop;
		public int fState;
		public int Frame;
		public int crEffect;
	}
}
