/*
 * Mirrors the Win32 RECT layout for interop, with four 32-bit edges at fixed byte offsets, and
 * converts to and from System.Drawing.Rectangle.
 */
using System.Drawing;
using System.Runtime.InteropServices;

namespace QuasaVan.Tools {
	/// <summary>
	/// Rect interop structure.
	/// </summary>
	[StructLayout(LayoutKind.Explicit)]
	internal struct RECT {
		/// <summary>
		/// Explicit offsets 0, 4, 8 and 12 pin the field order Left, Top, Right, Bottom, giving a
		/// 16-byte block for native calls.
		/// </summary>
		[FieldOffset(0)]
		public int Left;
		[FieldOffset(4)]
		public int Top;
		[FieldOffset(8)]
		public int Right;
		[FieldOffset(12)]
		public int Bottom;

		/// <summary>
		/// Create a new RECT structure.
		/// </summary>
		/// <param name="left">The left.</param>
		/// <param name="top">The top</param>
		/// <param name="right">The right</param>
		/// <param name="bottom">the bottom</param>
		public RECT(int left, int top, int right, int bottom) {
			this.Left = left;
			this.Top = top;
			this.Right = right;
			this.Bottom = bottom;
		}

		/// <summary>
		/// Create a new RECT structure.
		/// </summary>
		/// <param name="rect">A rectangle</param>
		public RECT(System.Drawing.Rectangle rect) {
			// Rectangle.Right and Bottom are X plus Width and Y plus Height, so a rectangle at
			// (10, 20) sized 30 by 40 becomes edges 10, 20, 40, 60.
			this.Left = rect.Left;
			this.Top = rect.Top;
			this.Right = rect.Right;
			this.Bottom = rect.Bottom;
		}

		/// <summary>
		/// Converts the RECT structure to Rectangle structure.
		/// </summary>
		/// <returns>The Rectangle structure equivalent to the RECT.</returns>
		public Rectangle ToRectangle() {
			return new Rectangle(this.Left, this.Top, this.Right - this.Left, this.Bottom - this.Top);
		}


	}
}
