/*
 * Virtual-key codes, standard and private window message numbers, and a user32 PostMessage import,
 * added to the partial WinApi class. The private messages are offsets from WM_USER, so they stay
 * clear of system message numbers and can be posted to a window's queue with PostMessage.
 */
using System;
using System.Runtime.InteropServices;

namespace QuasaVan.Tools.Win32
{
	public partial class WinApi
	{
		#region KEY DEFINES, SHIFT & STATE
		public const int 		VK_SHIFT	= 0x10;
		public const int 		VK_CONTROL	= 0x11;
		public const int 		VK_MENU		= 0x12;
		/// <summary>
		/// High bit of the short that GetKeyState returns, set while the key is held down; test it
		/// as (state &amp; KEY_PRESSED) != 0.
		/// </summary>
		public const int 		KEY_PRESSED	= 0x8000;
		#endregion

		#region WINDOWS MESSAGES
		public const int WM_KILLFOCUS                  = 0x0008;
		public const int WM_KEYDOWN                    = 0x0100;
		public const int WM_SYSKEYDOWN                 = 0x0104;
		public const int WM_SYSKEYUP                   = 0x0105;
		public const int WM_LBUTTONDOWN                = 0x0201;
		public const int WM_RBUTTONDOWN                = 0x0204;
		public const int WM_MBUTTONDOWN                = 0x0207;
		public const int WM_XBUTTONDOWN                = 0x020B;

		public const int WM_USER                       = 0x0400;

		/// <summary>
		/// Each private message is WM_USER plus an offset, so WM_SHOW_POPUP is 0x0400 + 0x42 =
		/// 0x0442.
		/// </summary>
		public const int WM_POPUP_ITEM_CLICKED         = WM_USER + 0x40;
		public const int WM_ONKEY                      = WM_USER + 0x41;
		public const int WM_SHOW_POPUP                 = WM_USER + 0x42;
		public const int WM_MENU_ITEM_SELECTED         = WM_USER + 0x45;
		#endregion

		#region USER32
		/// <summary>
		/// Queues the message and returns at once without waiting for the window to handle it;
		/// false means the message could not be posted.
		/// </summary>
		[DllImport("user32", CharSet=CharSet.Auto)]
		public static extern bool PostMessage(
			IntPtr hWnd, /* handle of destination window */
			uint Msg, /* message to post */
			uint wParam, /* first message parameter */
			uint lParam  /* second message parameter */
			);
		#endregion
	}
}
