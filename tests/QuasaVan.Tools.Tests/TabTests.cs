/*
 * These xUnit tests drive the tab bar and tab control through real window messages inside shown
 * forms under Mono on Xvfb. The helpers host a control in a 300×200 form, locate a tab by
 * hit-testing, and send mouse, Alt-key and drag input the way the window system would. Each test
 * appends event names to a string so that the expected order can be checked in one assertion. Each
 * test creates its own form and closes it at the end.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using QuasaVan.Tools;
using QuasaVan.Tools.Win32;
using Xunit;
using TabPage = QuasaVan.Tools.TabPage;

public class TabTests
{
	/// <summary>
	/// Xlib entry points; only Focus uses them, to hand a form the X input focus.
	/// </summary>
	[System.Runtime.InteropServices.DllImport("libX11.so.6")] static extern IntPtr XOpenDisplay(IntPtr name);
	[System.Runtime.InteropServices.DllImport("libX11.so.6")] static extern int XSetInputFocus(IntPtr d, IntPtr w, int revert, IntPtr time);
	[System.Runtime.InteropServices.DllImport("libX11.so.6")] static extern int XCloseDisplay(IntPtr d);

	static Form Host(Control c)
	{
		Form f = new Form();
		f.ClientSize = new Size(300, 200);
		f.Controls.Add(c);
		f.Show();
		// Pumps pending messages so the form has handles and a layout before any hit-testing.
		Application.DoEvents();
		return f;
	}

	// Xvfb runs no window manager: give the form the X input focus as one would on a click, since
	// Mono reads Form.ActiveForm from it.
	static void Focus(Form f)
	{
		IntPtr d = XOpenDisplay(IntPtr.Zero);
		XSetInputFocus(d, f.Handle, 2, IntPtr.Zero);
		XCloseDisplay(d);
		// The short wait followed by DoEvents lets the focus change reach the message queue before
		// the caller goes on.
		System.Threading.Thread.Sleep(50);
		Application.DoEvents();
	}

	// A mouse click as the window system delivers it: move over, press, release.
	static void Click(Control c, Point p)
	{
		// Packs the point as the message's lParam, with Y in the high 16 bits and X in the low 16;
		// for example, (10, 20) becomes 20<<16 | 10 = 1310730.
		int lp = (p.Y << 16) | (p.X & 0xFFFF);
		WinApi.SendMessage(c.Handle, 0x200, 0, lp);
		// The wParam of 1 on the press marks the left button as down; the move and the release
		// send 0.
		WinApi.SendMessage(c.Handle, 0x201, 1, lp);
		WinApi.SendMessage(c.Handle, 0x202, 0, lp);
		Application.DoEvents();
	}

	static void Click(Control c) { Click(c, new Point(c.Width / 2, c.Height / 2)); }

	static void AltKey(Form f, Control c, char key)
	{
		Focus(f);
		// Form focus comes first and control focus second, so the key arrives at the focused
		// control of the active form.
		c.Focus();
		// PostMessage only queues the key with the Alt flag's message, and the DoEvents that
		// follows dispatches it.
		WinApi.PostMessage(c.Handle, 0x104, key, 0);
		Application.DoEvents();
	}

	// Client point inside the tab, or Point.Empty when the tab is not shown.
	static Point Center(BranodexTabBar bar, TabItem ti)
	{
		// Scans every odd coordinate and returns the first hit, nudged 3 px inward. Because x and
		// y start at 1, a hit is never (0, 0), so Point.Empty can safely mean "not shown".
		for (int y = 1; y < bar.Height; y += 2)
			for (int x = 1; x < bar.Width; x += 2)
				if (bar.TabItemFromPoint(bar.PointToScreen(new Point(x, y))) == ti)
					return new Point(x + 3, y + 3);
		return Point.Empty;
	}

	// The bar's scroll, pin and close buttons. Their tooltips are cleared: under Mono the first
	// mouse move over a button with a tooltip builds an AlraTro window, whose CreateHandle throws
	// (null CreateParams.Caption).
	static BranodexButton Button(Control bar, string name)
	{
		// Searches all descendants; if no control has that name, indexing [0] throws.
		BranodexButton b = (BranodexButton)bar.Controls.Find(name, true)[0];
		b.ToolTipText = "";
		return b;
	}

	static BranodexTabBar BarOf(Control c)
	{
		// Only direct children are checked, so a bar nested deeper returns null.
		foreach (Control x in c.Controls)
			if (x is BranodexTabBar)
				return (BranodexTabBar)x;
		return null;
	}

	static BranodexTabBar NewBar(out Form f, params string[] texts)
	{
		BranodexTabBar bar = new BranodexTabBar();
		bar.Dock = DockStyle.Top;
		f = Host(bar);
		// Items are added after the form is shown, so they go into a bar that already has a handle
		// and a size.
		foreach (string t in texts)
			bar.TabItems.Add(new TabItem(t));
		Application.DoEvents();
		return bar;
	}

	[Fact]
	public void TabBarSelectsTabsAndReportsItsButtons()
	{
		Form f;
		BranodexTabBar bar = NewBar(out f);
		string log = "";
		// The first item added is selected on its own, which is why the expected log begins with
		// "sel &Alpha".
		bar.SelectionChanged += delegate { log += "sel " + bar.SelectedItem.Text + ";"; };
		bar.CloseClick += delegate(object s, TabItemCollectionArgs e) { log += "close " + e.Index + e.TabItem.Text + ";"; };
		bar.PinClick += delegate(object s, TabItemCollectionArgs e) { log += "pin " + e.TabItem.Pinned + ";"; };
		bar.ForwardClick += delegate { log += "fwd;"; };
		bar.BackClick += delegate { log += "back;"; };
		TabItem a = bar.TabItems.Add(new TabItem("&Alpha"));
		TabItem b = bar.TabItems.Add(new TabItem("&Beta"));
		// Gamma goes in before Beta, so Beta's index becomes 2, and the close event reports
		// "2&Beta".
		bar.TabItems.Insert(1, new TabItem("Gamma"));
		Click(bar, Center(bar, b));
		Assert.Same(b, bar.SelectedItem);
		bar.ShowClose = bar.ShowPin = bar.ShowArrows = true;
		Application.DoEvents();
		// The close button only raises CloseClick for the selected tab; Beta stays in the
		// collection.
		Click(Button(bar, "btnClose"));
		Click(Button(bar, "btnPin"));
		Assert.True(b.Pinned);
		// Eight more tabs overflow the 300 px bar, so the arrow buttons have something to scroll.
		for (int i = 0; i < 8; i++)
			bar.TabItems.Add(new TabItem("Another tab " + i));
		Application.DoEvents();
		Click(Button(bar, "btnRight"));
		Assert.Equal(Point.Empty, Center(bar, a));
		Click(Button(bar, "btnLeft"));
		Assert.NotEqual(Point.Empty, Center(bar, a));
		AltKey(f, bar, 'A');
		Assert.Same(a, bar.SelectedItem);
		Assert.Equal("sel &Alpha;sel &Beta;close 2&Beta;pin True;fwd;back;sel &Alpha;", log);
		// In Buttons style each tab becomes a BranodexButton child whose Text is the tab text, and
		// the loop below finds Beta's button that way.
		bar.Style = TabStyle.Buttons;
		bar.TabPosition = TabPosition.Bottom;
		Application.DoEvents();
		BranodexButton tabButton = null;
		foreach (Control c in bar.Controls)
			if (c is BranodexButton && c.Text == "&Beta")
				tabButton = (BranodexButton)c;
		Click(tabButton);
		Assert.Same(b, bar.SelectedItem);
		f.Close();
	}

	[Fact]
	public void TabControlAddsPagesAsTheDesignerAndCodeDoAndSwitchesThem()
	{
		// As InitializeComponent does it: pages are children first, then TabPages.AddRange.
		BranodexTabControl tc = new BranodexTabControl();
		TabPage p1 = new TabPage(), p2 = new TabPage();
		((System.ComponentModel.ISupportInitialize)tc).BeginInit();
		tc.SuspendLayout();
		tc.Controls.Add(p1);
		tc.Controls.Add(p2);
		tc.Dock = DockStyle.Fill;
		tc.TabPages.AddRange(new TabPage[] { p1, p2 });
		p1.Name = "tabPage1";
		p1.Text = "First";
		p2.Name = "tabPage2";
		p2.Text = "Second";
		Form f = new Form();
		f.ClientSize = new Size(300, 200);
		f.Controls.Add(tc);
		((System.ComponentModel.ISupportInitialize)tc).EndInit();
		tc.ResumeLayout(false);
		f.Show();
		Application.DoEvents();
		string log = "";
		tc.SelectionChanged += delegate { log += tc.SelectedItem.Text + ";"; };
		BranodexTabBar bar = BarOf(tc);
		Assert.Equal("First", bar.TabItems[0].Text);
		Assert.True(p1.Visible && !p2.Visible);
		Assert.True(p1.Top >= bar.Bottom && p1.Height > 100);
		Click(bar, Center(bar, p2.TabItem));
		Assert.True(p2.Visible && !p1.Visible);

		TabPage p0 = new TabPage();
		p0.Text = "Zero";
		// Inserting a page also parents it and puts its tab item at the same index in the bar.
		tc.TabPages.Insert(0, p0);
		Assert.Same(tc, p0.Parent);
		Assert.Equal("Zero", bar.TabItems[0].Text);
		tc.SelectedItem = p0;
		Assert.True(p0.Visible && !p2.Visible);
		// Removing the selected Zero moves the selection to First, which now holds index 0; this
		// is the "First" entry in the log.
		tc.TabPages.Remove(p0);
		Assert.Same(p1, tc.SelectedItem);
		Assert.True(p1.Visible);
		// Clear leaves no selection and hides the page that was shown, and it adds nothing to the
		// log.
		tc.TabPages.Clear();
		Assert.Equal(0, bar.TabItems.Count);
		Assert.Null(tc.SelectedItem);
		Assert.False(p1.Visible);
		TabPage p3 = new TabPage();
		p3.Text = "Third";
		tc.TabPages.Add(p3);
		Application.DoEvents();
		Assert.True(p3.Visible);
		Assert.Equal("Second;Zero;First;Third;", log);
		f.Close();
	}

	[Fact]
	public void TabControlTurnsBarEventsIntoPageEvents()
	{
		BranodexTabControl tc = new BranodexTabControl();
		tc.Dock = DockStyle.Fill;
		Form f = Host(tc);
		TabPage p1 = new TabPage(), p2 = new TabPage();
		p1.Text = "One";
		p2.Text = "Two";
		tc.TabPages.AddRange(new TabPage[] { p1, p2 });
		tc.ShowClose = tc.ShowPin = true;
		string log = "";
		// The handler removes the page itself; the bar only reports the click. Removing the
		// selected page is what moves the selection to p2.
		tc.CloseClick += delegate(object s, TabPageCollectionArgs e) { log += "close " + e.Index + e.TabPage.Text + ";"; tc.TabPages.Remove(e.TabPage); };
		tc.PinClick += delegate(object s, TabPageCollectionArgs e) { log += "pin " + e.TabPage.Text + ";"; };
		Application.DoEvents();
		BranodexTabBar bar = BarOf(tc);
		Click(Button(bar, "btnPin"));
		Click(Button(bar, "btnClose"));
		Assert.Equal("pin One;close 0One;", log);
		Assert.Same(p2, tc.SelectedItem);
		Assert.True(p2.Visible);
		f.Close();
	}

	[Fact]
	public void SelectionFollowsRemovalAndClearAndRefusesTabsItCannotShow()
	{
		Form f;
		BranodexTabBar bar = NewBar(out f, "A", "B", "C", "D");
		TabItemCollection items = bar.TabItems;
		TabItem a = items[0], b = items[1], c = items[2], d = items[3];
		Assert.Same(a, bar.SelectedItem);
		bar.SelectedItem = b;
		// The tab that takes the removed selected tab's place is selected: C, now at index 1.
		items.Remove(b);
		Assert.Same(c, bar.SelectedItem);
		items.Remove(a);
		Assert.Same(c, bar.SelectedItem);
		bar.SelectedItem = d;
		// D was last, so the selection falls back to C before it.
		items.Remove(d);
		Assert.Same(c, bar.SelectedItem);
		// An item outside the collection is ignored, and C stays selected.
		bar.SelectedItem = new TabItem("Stranger");
		d.Enabled = false;
		items.Add(d);
		bar.SelectedItem = d;
		Assert.Same(c, bar.SelectedItem);
		items.Remove(c);
		Assert.Same(d, bar.SelectedItem);
		items.Clear();
		Assert.Null(bar.SelectedItem);
		TabItem e1 = items.Add(new TabItem("E")), e2 = items.Add(new TabItem("F"));
		Assert.Same(e1, bar.SelectedItem);
		bar.SelectedItem = e2;
		Assert.Same(e2, bar.SelectedItem);
		items.Clear();
		TabItem off = new TabItem("Off");
		off.Enabled = false;
		// A collection holding only a disabled tab ends up with no selection.
		items.Add(off);
		Assert.Null(bar.SelectedItem);
		TabItem on = items.Add(new TabItem("On"));
		bar.SelectedItem = on;
		Assert.Same(on, bar.SelectedItem);
		f.Close();
	}

	[Fact]
	public void ScrollingAndEnsureVisibleMoveTheFirstShownTab()
	{
		Form f;
		BranodexTabBar bar = NewBar(out f);
		bar.ShowArrows = true;
		for (int i = 0; i < 12; i++)
			bar.TabItems.Add(new TabItem("Tab number " + i));
		Application.DoEvents();
		TabItemCollection items = bar.TabItems;
		BranodexButton left = Button(bar, "btnLeft"), right = Button(bar, "btnRight");
		Assert.True(right.Enabled && !left.Enabled);
		// One step right hides tab 0 and makes tab 1 the first shown tab.
		bar.ScrollRight();
		Assert.Equal(Point.Empty, Center(bar, items[0]));
		Assert.NotEqual(Point.Empty, Center(bar, items[1]));
		// With tab 0 hidden, no hidden tab remains to the left of the first shown one, so the left
		// arrow turns off.
		items[0].Visible = false;
		Application.DoEvents();
		Assert.False(left.Enabled);
		items[0].Visible = true;
		bar.EnsureVisible(items[11]);
		Assert.NotEqual(Point.Empty, Center(bar, items[11]));
		Assert.True(left.Enabled && !right.Enabled);
		// Selecting tab 1 scrolls the bar back to the start, where tab 0 is also shown.
		bar.SelectedItem = items[1];
		Assert.NotEqual(Point.Empty, Center(bar, items[0]));
		Assert.False(left.Enabled);
		bar.ScrollRight();
		bar.ScrollRight();
		bar.ScrollLeft();
		Assert.Equal(Point.Empty, Center(bar, items[0]));
		Assert.NotEqual(Point.Empty, Center(bar, items[1]));
		bar.ShowPin = true;
		bar.ScrollRight();
		bar.ScrollRight();
		Assert.Equal(Point.Empty, Center(bar, items[1]));
		Click(Button(bar, "btnPin"));						// pins the selected tab out of view
		Assert.True(items[1].Pinned);
		bar.Dock = DockStyle.None;
		bar.Width = 20;									// narrower than its buttons
		Application.DoEvents();
		// No assertion follows: the test passes as long as layout and painting at this width do
		// not throw.
		bar.Refresh();
		f.Close();
	}

	static DragDropEffects DragOver(BranodexTabBar bar, TabItem over)
	{
		Point p = bar.PointToScreen(Center(bar, over));
		// The starting Effect is Copy, so a returned Move or None shows that the bar set it.
		DragEventArgs e = new DragEventArgs(null, 1, p.X, p.Y, DragDropEffects.Move, DragDropEffects.Copy);
		// OnDragOver is protected, so reflection calls it; virtual dispatch reaches the bar's
		// override.
		typeof(Control).GetMethod("OnDragOver", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(bar, new object[] { e });
		return e.Effect;
	}

	// Mono's X11 drag loop (X11Dnd.StartDrag) waits for real pointer events, so DoDragDrop never
	// returns under Xvfb: the drag is started by a left-button move over the tab (which picks the
	// dragged tab) and the DragOver that Mono's loop would deliver is raised directly.
	[Fact]
	public void DraggingATabReordersUnlessVetoed()
	{
		Form f;
		BranodexTabBar bar = NewBar(out f, "A", "B", "C", "D");
		TabItemCollection items = bar.TabItems;
		TabItem a = items[0], b = items[1], c = items[2], d = items[3];
		string log = "";
		bar.AfterDragMove += delegate(object s, TabItemDragArgs e) { log += e.TabItemDragged.Text + e.TabItemDisplaced.Text + ";"; };
		Point pa = Center(bar, a);
		// A move with the left button down (wParam 1) over A picks A as the dragged tab.
		WinApi.SendMessage(bar.Handle, 0x200, 1, (pa.Y << 16) | pa.X);
		// Dropping A onto C's slot moves A to index 2, giving BCAD, and logs "AC;". The selection
		// does not change.
		Assert.Equal(DragDropEffects.Move, DragOver(bar, c));
		Assert.Equal("BCAD", items[0].Text + items[1].Text + items[2].Text + items[3].Text);
		Assert.Same(a, bar.SelectedItem);
		a.Text = "A long name now";
		// The longer text widens A's tab, which pushes D more than 60 px to the right.
		Assert.True(Center(bar, d).X > Center(bar, a).X + 60);
		bar.BeforeDragMove += delegate(object s, TabItemDragArgs e) { e.Disallow = e.TabItemDisplaced == d; };
		// The veto returns None and leaves the order untouched.
		Assert.Equal(DragDropEffects.None, DragOver(bar, d));
		Assert.Same(a, items[2]);
		DragOver(bar, b);
		Assert.Same(a, items[0]);
		Assert.Equal("AC;A long name nowB;", log);
		// With AllowDragMove off, a left-button move picks no tab to drag.
		bar.AllowDragMove = false;
		typeof(Control).GetMethod("OnDragDrop", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(bar,
			new object[] { new DragEventArgs(null, 0, 0, 0, DragDropEffects.Move, DragDropEffects.Move) });
		Point pc = Center(bar, c);
		WinApi.SendMessage(bar.Handle, 0x200, 1, (pc.Y << 16) | pc.X);
		DragOver(bar, b);
		Assert.Same(b, items[1]);
		f.Close();
	}

	[Fact]
	public void AltMnemonicPicksTheFirstEnabledMatchingTab()
	{
		Form f;
		// The mnemonic is the letter after the &, so 'O' matches F&older rather than &File, and
		// "View" has none.
		BranodexTabBar bar = NewBar(out f, "&File", "F&older", "&Edit", "&Help", "View");
		TabItemCollection items = bar.TabItems;
		AltKey(f, bar, 'E');
		Assert.Same(items[2], bar.SelectedItem);
		AltKey(f, bar, 'O');
		Assert.Same(items[1], bar.SelectedItem);
		AltKey(f, bar, 'V');
		Assert.Same(items[1], bar.SelectedItem);
		items[3].Enabled = false;
		AltKey(f, bar, 'H');
		Assert.Same(items[1], bar.SelectedItem);
		f.Close();
	}

	[Fact]
	public void MultiLineStacksRowsAndBringsTheSelectedRowToTheBorder()
	{
		Form f;
		BranodexTabBar bar = NewBar(out f);
		for (int i = 0; i < 12; i++)
			bar.TabItems.Add(new TabItem("Tab number " + i));
		int oneRow = bar.Height;
		bar.MultiLine = true;
		Application.DoEvents();
		TabItemCollection items = bar.TabItems;
		// The twelve tabs need at least three rows; the -1 allows a one-pixel overlap between
		// rows.
		Assert.True(bar.Height >= 3 * (oneRow - 1));
		// With tabs on top, the row holding the selected tab 0 sits lowest, next to the page
		// border.
		Assert.True(Center(bar, items[0]).Y > Center(bar, items[11]).Y);
		bar.SelectedItem = items[11];
		Assert.True(Center(bar, items[11]).Y > Center(bar, items[0]).Y);
		bar.TabPosition = TabPosition.Bottom;
		// With tabs on the bottom the border is at the top, so the selected row moves above the
		// others.
		Assert.True(Center(bar, items[11]).Y < Center(bar, items[0]).Y);
		items[11].Visible = false;							// laid out without the selected tab
		Application.DoEvents();
		Assert.NotEqual(Point.Empty, Center(bar, items[0]));
		f.Close();
	}
}
