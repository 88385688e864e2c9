/*
 * Static P/Invoke entry points into comctl32, kernel32, gdi32, ole32, user32, shell32 and
 * winspool. Small bit helpers split packed message parameters, build image-list masks and test
 * HRESULTs. The class cannot be instantiated and is used only through its type name. Callers check
 * return values themselves, and SHFreeMalloc hands shell memory back to the shell allocator.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Drawing;
using System.Security;

namespace QuasaVan.Tools.Win32
{
	public partial class WinApi
	{
		public delegate int CompareFunc(IntPtr param1, IntPtr param2, IntPtr sortParam);

		public const UInt32 HOVER_DEFAULT = 0xFFFFFFFF;

		/// <summary>
		/// Handles -1 and -2 are passed as hWndInsertAfter to SetWindowPos to move a window into or
		/// out of the topmost band.
		/// </summary>
		public static IntPtr CON_HWNDTOPMOST = new IntPtr(-1);
		public static IntPtr CON_HWNDNOTOPMOST = new IntPtr(-2);

		// ImageList
		[DllImport("comctl32.dll")]
		public static extern int ImageList_DrawIndirect(ref IMAGELISTDRAWPARAMS pimldp);
		[DllImport("comctl32.dll")]
		public static extern int ImageList_GetIconSize(IntPtr himl, ref int cx, ref int cy);
		[DllImport("comctl32.dll")]
		public static extern IntPtr ImageList_GetIcon(IntPtr himl, int i, int flags);
		[DllImport("comctl32.dll")]
		public static extern int ImageList_GetImageCount(IntPtr himl);
		[DllImport("comctl32.dll")]
		public static extern int ImageList_SetImageCount(IntPtr himl, uint count);
		[DllImport("comctl32.dll")]
		public static extern bool ImageList_SetOverlayImage(IntPtr himl, int iImage, int iOverlay);

		// kernel32
		[DllImport("kernel32.dll")]
		public static extern int GetDriveType(string rootPathName);

		// gdi32
		[DllImport("gdi32.dll")]
		public static extern bool BitBlt(IntPtr hDCDest, int XOriginDest, int YOriginDest,
						  int WidthDest, int HeightDest, IntPtr hDCSrc,
						  int XOriginScr, int YOriginSrc, PatBltTypes flags);
		[DllImport("gdi32.dll")]
		public static extern bool PatBlt(IntPtr hDC, int XLeft, int YLeft, int Width, int Height, int Rop);

		// ole32
		[DllImport("ole32.dll", CharSet = CharSet.Auto)]
		public static extern IntPtr CoTaskMemAlloc(ulong count);
		[DllImport("ole32.dll", CharSet = CharSet.Auto)]
		public static extern void CoTaskMemFree(IntPtr pMemory);

		// user32
		[DllImport("User32.dll", CharSet = CharSet.Auto)]
		public static extern IntPtr BeginPaint(IntPtr hWnd, ref PAINTSTRUCT ps);
		[DllImport("User32.dll", CharSet = CharSet.Auto)]
		public static extern bool EndPaint(IntPtr hWnd, ref PAINTSTRUCT ps);
		/// <summary>
		/// With no CharSet, this binds the ANSI entry point, which matches the LPStr marshalling of
		/// both strings. A null argument matches any class or title.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern IntPtr FindWindow([MarshalAs(UnmanagedType.LPStr)] string wndClass, [MarshalAs(UnmanagedType.LPStr)]  string wndTitle);
		/// <summary>
		/// A RECT is written into the four ints of a Rectangle, so Width and Height receive the
		/// right and bottom edges. A client rectangle starts at 0,0, so these equal its size.
		/// </summary>
		[DllImport("User32", SetLastError = true)]
		public static extern int GetClientRect(IntPtr hWnd, ref System.Drawing.Rectangle lpRect);
		/// <summary>
		/// The result is negative, because its high bit is set, while the key is down. The low bit
		/// holds the toggle state.
		/// </summary>
		[DllImport("User32.dll", CharSet = CharSet.Auto)]
		public static extern short GetKeyState(int virtKey);
		[DllImport("user32.dll")]
		public static extern bool IsWindow(IntPtr hWnd);
		[DllImport("user32.dll")]
		public static extern bool DestroyWindow(IntPtr hWnd);
		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern bool ReleaseCapture();
		[DllImport("User32.dll", CharSet = CharSet.Auto)]
		public static extern void mouse_event(UInt32 dwFlags, UInt32 dwX, UInt32 dwY, UInt32 dwData, IntPtr ulExtraInfo);
		/// <summary>
		/// Queues the message and returns at once. BranodexContextMenu uses it for its deferred
		/// selection and its forwarded keys.
		/// </summary>
		[DllImport("User32.dll", CharSet = CharSet.Auto)]
		public static extern IntPtr PostMessage(IntPtr hWnd, int Msg, uint wParam, uint lParam);
		/// <summary>
		/// These SendMessage overloads share one entry point. The compiler picks one by argument
		/// types, which decides how wParam and lParam are marshalled, including by-ref tree-view
		/// and list-view structures.
		/// </summary>
		[DllImport("User32.dll", CharSet = CharSet.Auto)]
		public static extern uint SendMessage(IntPtr hWnd, int Msg, uint wParam, uint lParam);
		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern int SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);
		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern int SendMessage(IntPtr hWnd, int msg, int wParam, IntPtr lParam);
		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern void SendMessage(IntPtr hWnd, TreeViewMessages msg, int wParam, ref TVITEM lParam);
		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern void SendMessage(IntPtr hWnd, TreeViewMessages msg, int wParam, ref TVSORTCB lParam);
		[DllImport("User32", CharSet = CharSet.Auto)]
		public static extern IntPtr SendMessage(IntPtr hWnd, uint msg, uint wParam, ref LVCOLUMN lParam);
		[DllImport("User32.dll", CharSet = CharSet.Auto)]
		public static extern IntPtr SetCapture(IntPtr hWnd);
		[DllImport("User32.dll", CharSet = CharSet.Auto)]
		public static extern IntPtr SetCursor(IntPtr hCursor);

		[DllImport("user32.dll")]
		public static extern IntPtr SetForegroundWindow(IntPtr hWnd);

		[DllImport("user32.dll")]
		public static extern IntPtr SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, UInt32 x, UInt32 y, UInt32 cx, UInt32 cy, UInt32 wFlags);

		// Shows a Window
		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern bool ShowWindow(IntPtr hWnd, ShowWindowStyles State);

		[DllImport("User32.dll", CharSet = CharSet.Auto)]
		public static extern bool TrackMouseEvent(ref TRACKMOUSEEVENT tme);

		[DllImport("User32.dll", CharSet = CharSet.Auto)]
		public static extern IntPtr WindowFromPoint(int x, int y);

		// shell32
		[DllImport("Shell32.dll", CharSet = CharSet.Auto)]
		public static extern int SHBindToParent(IntPtr idl, [MarshalAs(UnmanagedType.LPStruct)] Guid g, out IntPtr ppv, ref IntPtr ppidlLast);
		[DllImport("Shell32.dll", CharSet = CharSet.Auto)]
		public static extern int SHGetDesktopFolder(out IShellFolder folder);
		[DllImport("Shell32.dll", CharSet = CharSet.Auto)]
		public static extern IntPtr SHGetFileInfo(
						 IntPtr idl,
						 int fileAttributes,
						 out SHFILEINFO fileInfo,
						 int countBytesFileInfo,
						 ShellFileInfoFlags flags);
		[DllImport("Shell32.dll", CharSet = CharSet.Auto)]
		public static extern IntPtr SHGetFileInfo(
						 [MarshalAs(UnmanagedType.LPTStr)] string strFile,
						 int fileAttributes,
						 out SHFILEINFO fileInfo,
						 int countBytesFileInfo,
						 ShellFileInfoFlags flags);
		[DllImport("Shell32.dll", CharSet = CharSet.Auto)]
		public static extern int SHGetFolderLocation(
						 IntPtr hwndOwner, ShellSpecialFolders folder, IntPtr hToken,
						 uint Reserved, out IntPtr idl);
		[DllImport("Shell32.dll", CharSet = CharSet.Auto)]
		public static extern int SHGetMalloc(out IMalloc alloc);
		/// <summary>
		/// The StringBuilder must already have enough capacity, because its capacity is the buffer
		/// the marshaller passes.
		/// </summary>
		[DllImport("Shell32.dll", CharSet = CharSet.Auto)]
		public static extern int SHGetPathFromIDList(IntPtr idl, StringBuilder path);
		[DllImport("Shell32.dll", CharSet = CharSet.Auto)]
		public static extern int SHGetSpecialFolderLocation(IntPtr hwndOwner,
											 ShellSpecialFolders folder, out IntPtr idl);
		[DllImport("Shell32.dll", CharSet = CharSet.Auto)]
		public static extern int SHGetSpecialFolderPath(IntPtr hwndOwner,
									 StringBuilder path, ShellSpecialFolders folder, bool fCreate);

		//winspool.drv
		[DllImport("winspool.Drv", EntryPoint = "GetDefaultPrinter")]
		public static extern bool GetDefaultPrinter(StringBuilder strPrinter, ref int szStrPrinter);

		// helper methods to make WinApi calls easier
		private WinApi()
		{
		}
		/// <summary>
		/// Every failure is caught and discarded, including SHGetMalloc leaving malloc null. This
		/// method never throws and returns nothing.
		/// </summary>
		public static void SHFreeMalloc(IntPtr handle)
		{
			// We need to:
			//  a) Cast rather than use "as" to ensure we get an exception if this fails!
			//  b) Must call Release on the results via an IUnknown* interface because the
			//     object returned will be a Runtime Callable Wrapper, and calling Marshal.Release
			//     just decrements the wrapper's refcount rather than the object in the shell's
			//     memory allocator.

			IMalloc malloc = null;
			try
			{
				SHGetMalloc(out malloc);
				malloc.Free(handle);

				// We need to remove the wrapper!
				IUnknown pUnk = (IUnknown)malloc;
				pUnk.Release();
			}
			catch
			{
			}
		}
		/// <summary>
		/// Takes the low word only, so X is always 0..65535. Example: lParam 0x00C80064 gives X 100
		/// and Y 200.
		/// </summary>
		public static int X_LPARAM(int lParam)
		{
			return (lParam & 0xFFFF);
		}
		/// <summary>
		/// Uses an arithmetic shift, so a high word with its top bit set gives a negative Y.
		/// </summary>
		public static int Y_LPARAM(int lParam)
		{
			return (lParam >> 16);
		}
		public static Point GetPointFromLPARAM(int lParam)
		{
			return new Point(WinApi.X_LPARAM(lParam), WinApi.Y_LPARAM(lParam));
		}
		/// <summary>
		/// Same split as X_LPARAM and Y_LPARAM, for any packed int.
		/// </summary>
		public static int LOW_ORDER(int param)
		{
			return ((param) & 0xFFFF);
		}
		public static int HIGH_ORDER(int param)
		{
			return ((param) >> 16);
		}
		/// <summary>
		/// Puts the overlay index at bit 8: index 2 becomes 512, and OVERLAYMASKTOINDEX(512)
		/// returns 2.
		/// </summary>
		public static int INDEXTOOVERLAYMASK(int index)
		{
			return index << 8;
		}
		public static int OVERLAYMASKTOINDEX(int index)
		{
			// The uint cast makes the shift logical, so a value with its top bit set gives a large
			// positive result.
			return (int)((uint)index >> 8);
		}
		/// <summary>
		/// Puts the state image index at bit 12: index 1 becomes 4096, and
		/// STATEIMAGEMASKTOINDEX(4096) returns 1.
		/// </summary>
		public static int INDEXTOSTATEIMAGEMASK(int i)
		{
			return i << 12;
		}
		public static int STATEIMAGEMASKTOINDEX(int i)
		{
			return (int)((uint)i >> 12);
		}
		/// <summary>
		/// Keeps the low 16 bits as a short, so codes from 0x8000 up turn negative. Example:
		/// 0x8007ABCD gives -21555.
		/// </summary>
		public static short HRESULT_CODE(int hr)
		{
			return (short)(hr & 0xFFFF);
		}
		/// <summary>
		/// Zero and every positive status count as success.
		/// </summary>
		public static bool SUCCEEDED(int status)
		{
			return status >= 0;
		}
		public static bool FAILED(int status)
		{
			return status < 0;
		}
		/// <summary>
		/// Keeps only the low 16 bits. Example: 0x12345 gives 0x2345.
		/// </summary>
		public static int MAKEINTRESOURCE(int res)
		{
			return 0xFFFF & res;
		}

	}
}
