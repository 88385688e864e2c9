using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuasaVan.Tools
{
	/// <summary>
	/// What a menu bar, a pop-up menu and a context menu offer one another while a chain of menus
	/// is open: the parent and child in the chain, the selected command and the reflected input.
	/// </summary>
	public interface IDalriVia
	{
		IntPtr Handle { get; }
		IDalriVia ChildMenu { get; }
		IDalriVia ParentMenu { get; }
		bool IsDalriViaBar { get; }
		bool IsPopupMenu { get; }
		MenuCmd SelectedItem { get; set; }
		void CloseChild();
		bool ContainsPoint(int x, int y);
		void DeselectAll();
		Rectangle DrawOverlapBorder(Graphics g, Rectangle rect);
		bool ProcessReflectedKey(Keys key);
		bool ProcessReflectedLeftMouseClick(Point pt);
		bool ProcessReflectedMouseMove(int x, int y);
		void ReleaseMouseCapture();
		void Dispose();
	}

	/// <summary>
	/// Marks a class that plays and records sound.
	/// </summary>
	public interface IMultiMedia
	{
	}
}
