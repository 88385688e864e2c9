using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using QuasaVan.Tools;
using QuasaVan.Tools.Win32;
using Xunit;

public class TabTests
{
	static Form Host(Control c)
	{
		Form f = new Form();
		f.ClientSize = new Size(300, 200);
		f.Controls.Add(c);
		f.Show();
		Application.DoEvents();
		return f;
	}

	[System.Runtime.InteropServices.DllImport("libX11.so.6")] static extern IntPtr XOpenDisplay(IntPtr name);
	[System.Runtime.InteropServices.DllImport("libX11.so.6")] static extern int XSetInputFocus(IntPtr d, IntPtr w, int revert, IntPtr time);
	[System.Runtime.InteropServices.DllImport("libX11.so.6")] static extern int XCloseDisplay(IntPtr d);

	// Xvfb has no window manager: give the form the X input focus as one would, so that
	// Form.ActiveForm (read by Mono from the X focus) is the form.
	static void Focus(Form f)
	{
		IntPtr d = XOpenDisplay(IntPtr.Zero);
		XSetInputFocus(d, f.Handle, 2, IntPtr.Zero);
		XCloseDisplay(d);
		System.Threading.Thread.Sleep(50);
		Application.DoEvents();
	}

	static void Click(Control c, Point p)
	{
		int lp = (p.Y << 16) | (p.X & 0xFFFF);
		WinApi.SendMessage(c.Handle, 0x200, 0, lp);
		WinApi.SendMessage(c.Handle, 0x201, 1, lp);
		WinApi.SendMessage(c.Handle, 0x202, 0, lp);
		Application.DoEvents();
	}

	static void Click(Control c) { Click(c, new Point(c.Width / 2, c.Height / 2)); }

	static Point Center(BranodexTabBar bar, TabItem ti)
	{
		for (int x = 0; x < bar.Width; x += 2)
			for (int y = 0; y < bar.Height; y += 2)
				if (bar.TabItemFromPoint(bar.PointToScreen(new Point(x, y))) == ti)
					return new Point(x + 4, y + 4);
		throw new Exception("tab not shown: " + ti.Text);
	}

	static Control Find(Control c, string name) { return c.Controls.Find(name, true)[0]; }

	static string S(BranodexTabBar bar) { return bar.SelectedItem == null ? "null" : bar.SelectedItem.Text; }

	[Fact]
	public void Explore()
	{
		BranodexTabBar bar = new BranodexTabBar();
		bar.Dock = DockStyle.Top;
		Form f = Host(bar);
		int changes = 0;
		string log = "";
		bar.SelectionChanged += delegate { changes++; };
		bar.CloseClick += delegate(object s, TabItemCollectionArgs e) { log += "close " + e.Index + e.TabItem.Text + ";"; };
		bar.PinClick += delegate(object s, TabItemCollectionArgs e) { log += "pin " + e.Index + e.TabItem.Text + e.TabItem.Pinned + ";"; };
		bar.BackClick += delegate(object s, TabItemCollectionArgs e) { log += "back " + e.Index + ";"; };
		bar.ForwardClick += delegate(object s, TabItemCollectionArgs e) { log += "fwd " + e.Index + ";"; };
		TabItem a = bar.TabItems.Add(new TabItem("&Alpha"));
		TabItem b = bar.TabItems.Add(new TabItem("&Beta"));
		Application.DoEvents();
		Console.WriteLine("sel " + S(bar) + " changes " + changes);
		Click(bar, Center(bar, b));
		Console.WriteLine("sel " + S(bar) + " changes " + changes);
		bar.ShowClose = true; bar.ShowPin = true; bar.ShowArrows = true;
		Application.DoEvents();
		Control close = Find(bar, "btnClose"), pin = Find(bar, "btnPin"), left = Find(bar, "btnLeft"), right = Find(bar, "btnRight");
		Console.WriteLine("close " + close.Visible + close.Enabled + close.Bounds + " pin " + pin.Enabled + " left " + left.Enabled + " right " + right.Enabled);
		foreach (Control c in new Control[] { close, pin, left, right }) ((BranodexButton)c).ToolTipText = "";
		Click(close); Click(pin);
		Console.WriteLine(log);
		for (int i = 0; i < 10; i++) bar.TabItems.Add(new TabItem("Tab number " + i));
		Application.DoEvents();
		Console.WriteLine("left " + left.Enabled + " right " + right.Enabled);
		Click(right); Click(right); Click(left);
		Console.WriteLine(log);
		bar.EnsureVisible(bar.TabItems[11]);
		Console.WriteLine("left " + left.Enabled + " right " + right.Enabled + " sel " + S(bar));
		bar.SelectedItem = bar.TabItems[0];
		Console.WriteLine("left " + left.Enabled + " right " + right.Enabled + " sel " + S(bar));
		// mnemonic
		Focus(f); bar.Focus(); Application.DoEvents();
		Console.WriteLine("active " + (Form.ActiveForm == f) + " focus " + f.ContainsFocus);
		WinApi.PostMessage(bar.Handle, 0x104, (uint)'B', 0);
		Application.DoEvents();
		Console.WriteLine("after alt-b sel " + S(bar));
		bar.MultiLine = true;
		Application.DoEvents();
		Console.WriteLine("multiline h " + bar.Height);
		bar.SelectedItem = bar.TabItems[11];
		Application.DoEvents();
		bar.Style = TabStyle.Buttons;
		Application.DoEvents();
		Console.WriteLine("buttons " + bar.Controls.Count);
		bar.TabPosition = TabPosition.Bottom;
		bar.MultiLine = false;
		Application.DoEvents();
		bar.TabItems.Remove(bar.SelectedItem);
		Console.WriteLine("after remove sel " + S(bar));
		bar.TabItems.Clear();
		Console.WriteLine("after clear sel " + S(bar));
		TabItem z = bar.TabItems.Add(new TabItem("Zed"));
		Application.DoEvents();
		Console.WriteLine("after add sel " + S(bar));
		bar.SelectedItem = z;
		Console.WriteLine("after set sel " + S(bar));
		f.Close();
	}

	static BranodexTabBar BarOf(Control c) { foreach (Control x in c.Controls) if (x is BranodexTabBar) return (BranodexTabBar)x; return null; }

	[Fact]
	public void ExploreControl()
	{
		// as InitializeComponent does
		BranodexTabControl tc = new BranodexTabControl();
		QuasaVan.Tools.TabPage p1 = new QuasaVan.Tools.TabPage(), p2 = new QuasaVan.Tools.TabPage();
		((System.ComponentModel.ISupportInitialize)tc).BeginInit();
		tc.SuspendLayout();
		tc.Controls.Add(p1); tc.Controls.Add(p2);
		tc.Dock = DockStyle.Fill;
		tc.TabPages.AddRange(new QuasaVan.Tools.TabPage[] { p1, p2 });
		p1.Name = "p1"; p1.Text = "First"; p2.Name = "p2"; p2.Text = "Second";
		Form f = new Form(); f.ClientSize = new Size(300, 200);
		f.Controls.Add(tc);
		((System.ComponentModel.ISupportInitialize)tc).EndInit();
		tc.ResumeLayout(false);
		f.Show(); Application.DoEvents();
		string log = "";
		tc.SelectionChanged += delegate { log += "sel " + tc.SelectedItem.Text + ";"; };
		BranodexTabBar bar = BarOf(tc);
		Console.WriteLine("items " + bar.TabItems.Count + " " + bar.TabItems[0].Text + " sel " + (tc.SelectedItem == null ? "null" : tc.SelectedItem.Text) + " vis " + p1.Visible + p2.Visible + " p1 " + p1.Bounds + " bar " + bar.Bounds);
		Click(bar, Center(bar, p2.TabItem));
		Console.WriteLine(log + " vis " + p1.Visible + p2.Visible + " p2 " + p2.Bounds);
		QuasaVan.Tools.TabPage p0 = new QuasaVan.Tools.TabPage(); p0.Text = "Zero";
		tc.TabPages.Insert(0, p0);
		Application.DoEvents();
		Console.WriteLine("items " + bar.TabItems.Count + " " + bar.TabItems[0].Text + " " + p0.Parent + " " + p0.Bounds);
		tc.SelectedItem = p0;
		Console.WriteLine(log + " vis " + p0.Visible + p1.Visible + p2.Visible);
		tc.TabPages.Remove(p0);
		Console.WriteLine(log + " vis " + p1.Visible + p2.Visible + " sel " + tc.SelectedItem.Text);
		tc.TabPages.Clear();
		Application.DoEvents();
		Console.WriteLine(log + " items " + bar.TabItems.Count + " vis " + p1.Visible + p2.Visible + " sel " + tc.SelectedItem);
		QuasaVan.Tools.TabPage p3 = new QuasaVan.Tools.TabPage(); p3.Text = "Third";
		tc.TabPages.Add(p3);
		Application.DoEvents();
		Console.WriteLine(log + " items " + bar.TabItems.Count + " vis " + p3.Visible + " sel " + tc.SelectedItem);
		f.Close();
		BranodexTabControl t2 = new BranodexTabControl(); t2.Dock = DockStyle.Fill;
		Form f2 = Host(t2);
		QuasaVan.Tools.TabPage q1 = new QuasaVan.Tools.TabPage(); q1.Text = "One";
		QuasaVan.Tools.TabPage q2 = new QuasaVan.Tools.TabPage(); q2.Text = "Two";
		t2.TabPages.Add(q1); t2.TabPages.Add(q2);
		Application.DoEvents();
		Console.WriteLine("code: sel " + t2.SelectedItem.Text + " vis " + q1.Visible + q2.Visible + q1.Bounds + " idx " + t2.Controls.GetChildIndex(q1));
		f2.Close();
	}
}
