using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using QuasaVan.Tools;
using QuasaVan.Tools.Win32;
using Xunit;

// The menu bar, its popups, the context menu and MenuCmdCollection. A popup is a bare NativeWindow
// that Mono shows, routes and destroys through the Win32 stand-in. The tests record what reaches
// Application.ThreadException, which must stay empty.
public class MenuTests
{
	[DllImport("libX11.so.6")] static extern IntPtr XOpenDisplay(IntPtr name);
	[DllImport("libX11.so.6")] static extern int XSetInputFocus(IntPtr d, IntPtr w, int revert, IntPtr time);
	[DllImport("libX11.so.6")] static extern int XCloseDisplay(IntPtr d);
	[DllImport("libX11.so.6")] static extern int XFlush(IntPtr d);
	[DllImport("libXtst.so.6")] static extern int XTestFakeMotionEvent(IntPtr d, int screen, int x, int y, IntPtr delay);
	[DllImport("libXtst.so.6")] static extern int XTestFakeButtonEvent(IntPtr d, int button, bool press, IntPtr delay);

	const int WM_KEYDOWN = 0x100, WM_KEYUP = 0x101, WM_SYSKEYDOWN = 0x104;

	static bool Pump(Func<bool> done, int ms)
	{
		Stopwatch sw = Stopwatch.StartNew();
		while (!done() && sw.ElapsedMilliseconds < ms) { Application.DoEvents(); Thread.Sleep(5); }
		return done();
	}

	static int XY(int x, int y) { return (y << 16) | (x & 0xffff); }

	// A click as the window system delivers it: move over, press, release.
	static void Click(IntPtr h, int x, int y)
	{
		WinApi.SendMessage(h, 0x200, 0, XY(x, y));
		WinApi.SendMessage(h, 0x201, 1, XY(x, y));
		WinApi.SendMessage(h, 0x202, 0, XY(x, y));
	}

	// Xvfb runs no window manager: give the form the X input focus, as a click would.
	static void Focus(Form f)
	{
		IntPtr d = XOpenDisplay(IntPtr.Zero);
		XSetInputFocus(d, f.Handle, 2, IntPtr.Zero);
		XCloseDisplay(d);
		Pump(() => Form.ActiveForm == f, 500);
	}

	// The real pointer (XTest): moves to a screen point, then presses and releases a button there,
	// as a hand does, with the events between handled; button 0 only moves.
	static void Pointer(Point p, int button)
	{
		IntPtr d = XOpenDisplay(IntPtr.Zero);
		XTestFakeMotionEvent(d, -1, p.X, p.Y, IntPtr.Zero);
		XFlush(d);
		Pump(() => false, 100);
		for (int i = 0; button > 0 && i < 2; i++)
		{
			XTestFakeButtonEvent(d, button, i == 0, IntPtr.Zero);
			XFlush(d);
			Pump(() => false, 100);
		}
		XCloseDisplay(d);
	}

	static void Key(Control c, int msg, Keys key)
	{
		WinApi.PostMessage(c.Handle, msg, (uint)key, 0);
		Application.DoEvents();
	}

	static MenuCmd Cmd(string text, List<string> log)
	{
		return new MenuCmd(text, (s, e) => log.Add(text.Replace("&", "")));
	}

	static DalriViaBar Bar(Form form, int width, params MenuCmd[] cmds)
	{
		DalriViaBar bar = new DalriViaBar();
		bar.Width = width;
		form.Controls.Add(bar);
		bar.MenuCmds.AddRange(cmds);
		form.Show();
		Application.DoEvents();
		return bar;
	}

	[Fact]
	public void MenuBarClicksAndChoosingFromItsDropDownRaiseClick()
	{
		List<string> log = new List<string>();
		List<Exception> mono = new List<Exception>();
		ThreadExceptionEventHandler h = (s, e) => mono.Add(e.Exception);
		Application.ThreadException += h;
		using (Form form = new Form())
		{
			MenuCmd file = Cmd("&File", log);
			file.MenuCmds.AddRange(new MenuCmd[] { Cmd("&New", log), Cmd("-", log), Cmd("&Open", log) });
			DalriViaBar bar = Bar(form, 300, file, Cmd("&Help", log));

			Click(bar.Handle, 60, 5);				// Help has no children: clicked at once
			Assert.Equal(new[] { "Help" }, log);

			Click(bar.Handle, 10, 5);				// File opens its drop-down a timer tick later
			Assert.True(Pump(() => bar.ChildMenu != null && bar.ChildMenu.Handle != IntPtr.Zero, 2000));
			IDalriVia popup = bar.ChildMenu;
			Assert.Same(bar, popup.ParentMenu);
			// Rows: New at y 1, the separator below it, then Open.
			Click(popup.Handle, 40, 32);
			Assert.True(Pump(() => log.Count == 2, 2000));
			Assert.Equal(new[] { "Help", "Open" }, log);
			Assert.Null(bar.ChildMenu);
			Assert.Equal(IntPtr.Zero, popup.Handle);	// destroyed
			Assert.Empty(mono);
		}
		Application.ThreadException -= h;
	}

	[Fact]
	public void MenuBarKeys_AltArrowsEnterEscapeShortcutsAndMnemonics()
	{
		List<string> log = new List<string>();
		List<Exception> mono = new List<Exception>();
		ThreadExceptionEventHandler h = (s, e) => mono.Add(e.Exception);
		Application.ThreadException += h;
		using (Form form = new Form())
		{
			MenuCmd file = Cmd("&File", log);
			file.MenuCmds.Add(Cmd("&Save", log));
			file.MenuCmds[0].Shortcut = Shortcut.F5;
			MenuCmd off = Cmd("&Off", log);
			off.Enabled = false;
			MenuCmd help = Cmd("&Help", log);
			help.Shortcut = Shortcut.AltF2;
			DalriViaBar bar = Bar(form, 300, file, off, help);
			Focus(form);

			Key(bar, WM_KEYUP, Keys.Menu);			// Alt alone (Mono's WM_KEYUP) highlights File
			Key(bar, WM_KEYDOWN, Keys.Right);		// skips the disabled Off
			Key(bar, WM_KEYDOWN, Keys.Return);		// Help has no children: clicked
			Assert.Equal(new[] { "Help" }, log);

			Key(bar, WM_KEYUP, Keys.Menu);
			Key(bar, WM_KEYDOWN, Keys.Escape);		// leaves keyboard mode
			Key(bar, WM_KEYDOWN, Keys.Return);		// so Enter reaches nothing
			Key(bar, WM_KEYDOWN, Keys.F5);			// a child's shortcut from anywhere
			Key(bar, WM_SYSKEYDOWN, Keys.F2);		// Alt+F2
			Key(bar, WM_SYSKEYDOWN, Keys.O);		// the disabled command's mnemonic
			Assert.Equal(new[] { "Help", "Save", "Help" }, log);
			Assert.Null(bar.ChildMenu);

			// Alt+F opens File's drop-down with its first item selected (a WM_KEYDOWN posted to the
			// popup); Enter is forwarded to it as 0x441 and chooses Save.
			Key(bar, WM_SYSKEYDOWN, Keys.F);
			Assert.True(Pump(() => bar.ChildMenu != null && bar.ChildMenu.Handle != IntPtr.Zero, 2000));
			IDalriVia popup = bar.ChildMenu;
			Pump(() => false, 50);
			Key(bar, WM_KEYDOWN, Keys.Return);
			Assert.True(Pump(() => log.Count == 4, 2000));
			Assert.Equal("Save", log[3]);
			Assert.Equal(IntPtr.Zero, popup.Handle);
			Assert.Empty(mono);
		}
		Application.ThreadException -= h;
	}

	[Fact]
	public void ContextMenuShowRaisesPopupThenChoosingClosesItAndClicksInSortedOrder()
	{
		List<string> log = new List<string>();
		List<Exception> mono = new List<Exception>();
		ThreadExceptionEventHandler h = (s, e) => mono.Add(e.Exception);
		Application.ThreadException += h;
		using (Form form = new Form())
		using (BranodexContextMenu menu = new BranodexContextMenu())
		{
			menu.Sorted = true;
			menu.MenuCmds.AddRange(new MenuCmd[] { Cmd("&Paste", log), Cmd("Cu&t", log), Cmd("&Copy", log) });
			menu.Popup += s => log.Add("popup");
			menu.Closed += s => log.Add("closed");
			form.Show();
			Focus(form);
			menu.Show(form.PointToScreen(new Point(10, 10)));
			Key(form, WM_KEYDOWN, Keys.Down);		// forwarded to the popup as 0x441: first row
			Key(form, WM_KEYDOWN, Keys.Return);
			Assert.True(Pump(() => log.Count == 3, 2000));
			// The popup sends 0x443 (Closed) as it closes and has posted 0x440 before, which
			// comes back 20 ms later as 0x445 and clicks.
			Assert.Equal(new[] { "popup", "closed", "Copy" }, log);
			Assert.Equal(IntPtr.Zero, Popup(menu).Handle);
			Key(form, WM_KEYDOWN, Keys.Down);		// the filter has gone with Closed
			Assert.Equal(3, log.Count);
			menu.Show(form.PointToScreen(new Point(10, 10)));	// shows again; Escape closes it
			Key(form, WM_KEYDOWN, Keys.Escape);
			Assert.Equal(new[] { "popup", "closed" }, log.GetRange(3, 2));
			Assert.Equal(IntPtr.Zero, Popup(menu).Handle);
			Key(form, WM_KEYDOWN, Keys.Down);
			Assert.Equal(5, log.Count);
			menu.Show(form.PointToScreen(new Point(10, 10)));	// and shows again
			Key(form, WM_KEYDOWN, Keys.Down);
			Key(form, WM_KEYDOWN, Keys.Down);
			Key(form, WM_KEYDOWN, Keys.Return);
			Assert.True(Pump(() => log.Count == 8, 2000));
			Assert.Equal(new[] { "popup", "closed", "Cut" }, log.GetRange(5, 3));
			Assert.Empty(mono);
		}
		Application.ThreadException -= h;
	}

	// The context menu's inner popup, which it keeps private.
	internal static PopupMenu Popup(BranodexContextMenu menu)
	{
		return (PopupMenu)typeof(BranodexContextMenu).GetField("_pm", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(menu);
	}

	[Fact]
	public void SubmenuOpensOnHoverAndItsCommandIsClicked()
	{
		List<string> log = new List<string>();
		List<Exception> mono = new List<Exception>();
		ThreadExceptionEventHandler h = (s, e) => mono.Add(e.Exception);
		Application.ThreadException += h;
		using (Form form = new Form())
		{
			MenuCmd file = Cmd("&File", log), more = Cmd("&More", log);
			more.MenuCmds.AddRange(new MenuCmd[] { Cmd("&Deep", log), Cmd("D&eeper", log) });
			file.MenuCmds.AddRange(new MenuCmd[] { Cmd("&New", log), more });
			DalriViaBar bar = Bar(form, 300, file);
			Pointer(bar.PointToScreen(new Point(10, 5)), 1);
			Assert.True(Pump(() => bar.ChildMenu != null && bar.ChildMenu.Handle != IntPtr.Zero, 2000));
			PopupMenu popup = (PopupMenu)bar.ChildMenu;
			Point row = popup.PointToScreen(new Point(40, 10));
			Pointer(row, 0);						// rests on New, then on More: hovering
			Pump(() => false, 1000);				// each row is heard afresh
			Pointer(new Point(row.X, row.Y + 20), 0);
			Assert.True(Pump(() => popup.ChildMenu != null && popup.ChildMenu.Handle != IntPtr.Zero, 2000));
			PopupMenu sub = (PopupMenu)popup.ChildMenu;
			Pointer(sub.PointToScreen(new Point(40, 32)), 1);	// Deeper, the second row
			Assert.True(Pump(() => log.Count == 1, 2000));
			Assert.Equal("Deeper", log[0]);
			Assert.Equal(IntPtr.Zero, sub.Handle);
			Assert.True(Pump(() => popup.Handle == IntPtr.Zero, 2000));
			Assert.Empty(mono);
		}
		Application.ThreadException -= h;
	}

	[Fact]
	public void ReturnOnASubmenuRowOpensItAndRightStepsIntoItsFirstRow()
	{
		List<string> log = new List<string>();
		List<Exception> mono = new List<Exception>();
		ThreadExceptionEventHandler h = (s, e) => mono.Add(e.Exception);
		Application.ThreadException += h;
		using (Form form = new Form())
		{
			MenuCmd file = Cmd("&File", log), more = Cmd("&More", log);
			more.MenuCmds.AddRange(new MenuCmd[] { Cmd("&Deep", log), Cmd("D&eeper", log) });
			file.MenuCmds.AddRange(new MenuCmd[] { Cmd("&New", log), more });
			DalriViaBar bar = Bar(form, 300, file);
			Focus(form);
			Key(bar, WM_SYSKEYDOWN, Keys.F);		// File's drop-down, New selected
			Assert.True(Pump(() => bar.ChildMenu != null && bar.ChildMenu.Handle != IntPtr.Zero, 2000));
			IDalriVia popup = bar.ChildMenu;
			Pump(() => false, 50);
			Key(bar, WM_KEYDOWN, Keys.Down);		// More
			Key(bar, WM_KEYDOWN, Keys.Return);		// opens More's submenu, chooses nothing
			Assert.True(Pump(() => popup.ChildMenu != null && popup.ChildMenu.Handle != IntPtr.Zero, 2000));
			Assert.Empty(log);
			Key(bar, WM_KEYDOWN, Keys.Left);		// closes it, More stays highlighted
			Assert.True(Pump(() => popup.ChildMenu == null, 2000));
			Key(bar, WM_KEYDOWN, Keys.Right);		// opens it with Deep selected
			Assert.True(Pump(() => popup.ChildMenu != null && popup.ChildMenu.Handle != IntPtr.Zero, 2000));
			Pump(() => false, 50);
			Key(bar, WM_KEYDOWN, Keys.Return);
			Assert.True(Pump(() => log.Count == 1, 2000));
			Assert.Equal("Deep", log[0]);
			Assert.Empty(mono);
		}
		Application.ThreadException -= h;
	}

	[Fact]
	public void APopupMenuWithNoParentClicksTheChosenCommand()
	{
		List<string> log = new List<string>();
		PopupMenu menu = new PopupMenu();
		menu.MenuCmds.AddRange(new MenuCmd[] { Cmd("&New", log), Cmd("&Open", log) });
		menu.Location = new Point(100, 100);
		menu.Show();
		Click(menu.Handle, 40, 10);				// New, the first row
		Assert.True(Pump(() => log.Count == 1, 2000));
		Assert.Equal("New", log[0]);
		Assert.Equal(IntPtr.Zero, menu.Handle);
	}

	[Fact]
	public void MenuBarHearsACommandCollectionSetInPlaceOfItsOwn()
	{
		List<string> log = new List<string>();
		using (Form form = new Form())
		{
			DalriViaBar bar = Bar(form, 300);
			bar.MenuCmds = new MenuCmdCollection();
			bar.MenuCmds.Add(Cmd("&Help", log));
			Click(bar.Handle, 10, 5);
			Assert.Equal(new[] { "Help" }, log);
		}
	}

	[Fact]
	public void AClickOutsideClosesADropDownAndAContextMenuShownOnMouseUp()
	{
		List<string> log = new List<string>();
		List<Exception> mono = new List<Exception>();
		ThreadExceptionEventHandler h = (s, e) => mono.Add(e.Exception);
		Application.ThreadException += h;
		using (Form form = new Form())
		using (BranodexContextMenu menu = new BranodexContextMenu())
		{
			form.ClientSize = new Size(300, 200);
			MenuCmd file = Cmd("&File", log);
			file.MenuCmds.Add(Cmd("&New", log));
			DalriViaBar bar = Bar(form, 300, file);
			Pointer(bar.PointToScreen(new Point(10, 5)), 1);
			Assert.True(Pump(() => bar.ChildMenu != null && bar.ChildMenu.Handle != IntPtr.Zero, 2000));
			IDalriVia popup = bar.ChildMenu;
			Point outside = form.PointToScreen(new Point(250, 150));
			Pointer(outside, 1);
			Assert.True(Pump(() => popup.Handle == IntPtr.Zero, 2000));
			Assert.Null(bar.ChildMenu);

			// As programs do, a right button's release shows the menu; the control that had the
			// mouse lets go of it after that, and the menu keeps it.
			menu.MenuCmds.Add(Cmd("&Copy", log));
			menu.Closed += s => log.Add("closed");
			form.MouseUp += (s, e) => { if (e.Button == MouseButtons.Right) menu.Show(Cursor.Position); };
			Pointer(form.PointToScreen(new Point(100, 100)), 3);
			Assert.True(Pump(() => Popup(menu).Handle != IntPtr.Zero, 2000));
			Pointer(outside, 1);
			Assert.True(Pump(() => Popup(menu).Handle == IntPtr.Zero, 2000));
			Assert.Equal(new[] { "closed" }, log);
			Assert.Empty(mono);
		}
		Application.ThreadException -= h;
	}

	[Fact]
	public void MenuBarLaysOutRowsColumnsAndTheChevron()
	{
		List<string> log = new List<string>();
		List<Exception> mono = new List<Exception>();
		ThreadExceptionEventHandler h = (s, e) => mono.Add(e.Exception);
		Application.ThreadException += h;
		using (Form form = new Form())
		{
			string[] names = { "&File", "&Edit", "&View", "&Tools", "&Window", "&Help" };
			MenuCmd[] cmds = Array.ConvertAll(names, n => Cmd(n, log));
			DalriViaBar bar = Bar(form, 120, cmds);
			int row = bar.Height;

			// The commands that don't fit go behind the chevron at the right edge; hovering and
			// clicking it opens them, and the first row of that drop-down is the first of them.
			Click(bar.Handle, bar.Width - 9, 5);
			Assert.True(Pump(() => bar.ChildMenu != null && bar.ChildMenu.Handle != IntPtr.Zero, 2000));
			Click(bar.ChildMenu.Handle, 40, 10);
			Assert.True(Pump(() => log.Count == 1, 2000));
			int first = Array.IndexOf(names, "&" + log[0]);
			Assert.InRange(first, 1, 4);
			Click(bar.Handle, 6, 5);				// File is on the bar
			Assert.Equal("File", log[1]);
			Assert.Equal(row, bar.Height);

			bar.MultiLine = true;					// no chevron: more rows instead
			Assert.True(bar.Height >= 2 * row);
			Click(bar.Handle, bar.Width - 9, 5);
			Assert.Equal(2, log.Count);

			bar.MultiLine = false;
			bar.Direction = QuasaVan.Tools.Orientation.Vertical;	// one column, as wide as the widest
			bar.Height = 300;
			int w = bar.Width;
			Assert.InRange(w, 20, 119);
			Click(bar.Handle, 5, 5);				// first row: File
			Assert.Equal("File", log[2]);
		}
		Application.ThreadException -= h;
	}

	[Fact]
	public void CollectionSortsIgnoringAmpersandMergesAndRaisesItsEvents()
	{
		List<string> ev = new List<string>();
		MenuCmdCollection c = new MenuCmdCollection();
		c.Inserting += (s, a) => ev.Add("inserting " + a.Index + " " + a.MenuCmd.Text);
		c.Inserted += (s, a) => ev.Add("inserted " + a.Index);
		c.Removing += (s, a) => ev.Add("removing " + a.Index);
		c.Removed += (s, a) => ev.Add("removed " + a.Index);
		c.Clearing += s => ev.Add("clearing " + c.Count);
		c.Cleared += s => ev.Add("cleared " + c.Count);
		c.MenuCmdChanged += (s, a) => ev.Add("changed " + a.Index);
		c.Sorted = true;
		MenuCmd zoo = new MenuCmd("&Zoo"), bar = new MenuCmd("Bar"), bar2 = new MenuCmd("B&ar");
		c.Add(zoo);
		c.Add(bar);				// before Zoo, though '&' sorts before 'B'
		c.Add(new MenuCmd("&Mid"));
		c.Add(bar2);			// equal text after its twin
		Assert.Equal(new[] { "Bar", "B&ar", "&Mid", "&Zoo" }, Texts(c));
		Assert.Equal(new[] { "inserting 0 &Zoo", "inserted 0", "inserting 0 Bar", "inserted 0" }, ev.GetRange(0, 4));
		ev.Clear();
		zoo.Checked = true;
		c.Remove(bar2);
		bar2.Checked = true;	// no longer heard
		Assert.Equal(new[] { "changed 3", "removing 1", "removed 1" }, ev);

		// Merge: Add at its index (past the end appends), Replace swaps, Merge joins children.
		MenuCmdCollection main = new MenuCmdCollection();
		MenuCmd file = new MenuCmd("File"), edit = new MenuCmd("Edit");
		file.MenuCmds.Add(new MenuCmd("Open"));
		main.AddRange(new[] { file, edit, new MenuCmd("Help") });
		MenuCmdCollection other = new MenuCmdCollection();
		other.Add(Merge("Tools", MenuMergeType.Add, 1));
		other.Add(Merge("Last", MenuMergeType.Add, 10));
		other.Add(Merge("Help2", MenuMergeType.Replace, 3));
		MenuCmd file2 = Merge("File", MenuMergeType.Merge, 0);
		file2.MenuCmds.Add(new MenuCmd("Save"));
		other.Add(file2);
		MenuCmd edit2 = Merge("Edit2", MenuMergeType.Merge, 2);
		edit2.MenuCmds.Add(new MenuCmd("Undo"));
		other.Add(edit2);
		main.Merge(other);
		Assert.Equal(new[] { "File", "Tools", "Edit2", "Help2", "Last" }, Texts(main));
		Assert.Equal(new[] { "Save", "Open" }, Texts(file.MenuCmds));	// Save: Add at 0
		Assert.Equal(new[] { "Undo", "Edit" }, Texts(main[2].MenuCmds));	// Undo: Add at 0
		Assert.Same(edit, main[2].MenuCmds[1]);

		ev.Clear();
		c.Clear();
		Assert.Equal(new[] { "clearing 3", "cleared 0" }, ev);
	}

	[Fact]
	public void SortedCollectionRaisesOneChangePerEditAfterSort()
	{
		MenuCmdCollection c = new MenuCmdCollection();
		c.Sorted = true;
		MenuCmd b = new MenuCmd("B");
		c.AddRange(new[] { b, new MenuCmd("A") });
		c.Sort();
		int n = 0;
		c.MenuCmdChanged += (s, a) => n++;
		b.Checked = true;
		Assert.Equal(1, n);
	}

	static MenuCmd Merge(string text, MenuMergeType type, int index)
	{
		MenuCmd mc = new MenuCmd(text);
		mc.MenuMergeType = type;
		mc.MenuMergeIndex = index;
		return mc;
	}

	static string[] Texts(MenuCmdCollection c)
	{
		List<string> l = new List<string>();
		foreach (MenuCmd mc in c) l.Add(mc.Text);
		return l.ToArray();
	}
}
