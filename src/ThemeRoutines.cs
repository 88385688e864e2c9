/*
 * Declares P/Invoke entry points into uxtheme.dll, the Windows visual-styles library, for drawing
 * in the active theme. A caller checks IsThemeActive, then opens a theme handle for a class list
 * with OpenThemeData. It passes that handle with a device context to the DrawTheme calls and
 * finally releases it with CloseThemeData.
 */
using System;
using System.Runtime.InteropServices;

namespace QuasaVan.Tools
{
	internal sealed class ThemeRoutines
	{
		[DllImport("uxtheme.dll")]
		public static extern int IsThemeActive ();

		/// <summary>
		/// Returns IntPtr.Zero when no theme data matches the class list, so the handle must be
		/// tested before drawing.
		/// </summary>
		[DllImport("uxtheme.dll", CharSet=CharSet.Unicode)]
		public static extern IntPtr OpenThemeData (IntPtr hWnd, [MarshalAs(UnmanagedType.LPTStr)] String classList );

		[DllImport("uxtheme.dll", CharSet=CharSet.Unicode)]
		public static extern void CloseThemeData (IntPtr hTheme );

		[DllImport("uxtheme.dll", CharSet=CharSet.Unicode)]
		public static extern void DrawThemeBackground ( IntPtr hTheme, IntPtr hDC, int partId, int stateId, ref RECT rect, ref RECT clipRect);
		
		[DllImport("uxtheme.dll", CharSet=CharSet.Unicode)]
		public static extern void DrawThemeEdge ( IntPtr hTheme, IntPtr hDC, int partId, int stateId, ref RECT destRect, uint edge, uint flags, ref RECT contentRect);

		[DllImport("uxtheme.dll", CharSet=CharSet.Unicode)]
		public static extern void DrawThemeIcon ( IntPtr hTheme, IntPtr hDC, int partId, int stateId, ref RECT rect, IntPtr hIml, int imageIndex);

		[DllImport("uxtheme.dll", CharSet=CharSet.Unicode)]
		public static extern void DrawThemeText ( IntPtr hTheme, IntPtr hDC, int partId, int stateId, [MarshalAs(UnmanagedType.LPTStr)] string text, int charCount, uint textFlags, uint textFlags2, ref RECT rect);
				
		[DllImport("uxtheme.dll", CharSet=CharSet.Unicode)]
		public static extern void DrawThemeParentBackground ( IntPtr hWnd, IntPtr hDC, ref RECT rect);

		/// <summary>
		/// Changes which theme a window uses rather than drawing anything; the Unicode charset
		/// marshals both names as wide strings.
		/// </summary>
		[DllImport("uxtheme.dll", CharSet=CharSet.Unicode)]
		public static extern void SetWindowTheme ( IntPtr hWnd, string subAppName, string subIdList);
	}

}
