/*
 * Drives BranodexButton instances on a modal form with mouse messages, posted keys and
 * PerformClick, and records every Click and DropClick in a shared log whose order is compared with
 * an expected list. Button builds and wires each button, Click sends the mouse sequence, and
 * timers on the form's thread finish and bound the modal loop. A second test checks that a
 * subclass outside the control's assembly still loads the static drop arrow.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Threading;
using Timer = System.Windows.Forms.Timer;
using System.Windows.Forms;
using QuasaVan.Tools;
using QuasaVan.Tools.Win32;
using Xunit;

public class ButtonTests
{
	/// <summary>
	/// Packs coordinates into one message argument, with x in the low 16 bits and y in the high 16;
	/// XY(30, 12) is (12 &lt;&lt; 16) | 30 = 786462. Masking x keeps a negative x from spilling
	/// into y.
	/// </summary>
	static int XY(int x, int y) { return (y << 16) | (x & 0xffff); }

	// A click as the window system delivers it: move over, press, release.
	static void Click(Control c, int x, int y)
	{
		// SendMessage runs each step synchronously, so every handler has run and logged before the
		// next Click call begins.
		WinApi.SendMessage(c.Handle, 0x200, 0, XY(x, y));
		WinApi.SendMessage(c.Handle, 0x201, 1, XY(x, y));
		WinApi.SendMessage(c.Handle, 0x202, 0, XY(x, y));
		WinApi.SendMessage(c.Handle, 0x2A3, 0, 0);		// and leave
	}

	static BranodexButton Button(Form f, string text, BranodexButtonStyle style, int x, List<string> log)
	{
		BranodexButton b = new BranodexButton();
		b.Text = text;
		b.Style = style;
		// Every button is 24 high at y 10; drop arrows are 15 wide and the rest 60, so on the
		// 60-wide combo x 10 lands on the main piece and x 52 on the drop piece.
		b.Bounds = new Rectangle(x, 10, style == BranodexButtonStyle.DropArrow ? 15 : 60, 24);
		// Each entry starts with the button's text, mnemonic ampersand included, so the expected
		// list reads "&Push click" and "&OK click".
		b.Click += (s, e) => log.Add(text + " click");
		b.DropClick += (s, e) => log.Add(text + " drop");
		f.Controls.Add(b);
		return b;
	}

	[Fact]
	public void ButtonsOnAModalFormClickDropToggleAndCloseItWithTheirDialogResult()
	{
		List<string> log = new List<string>();
		List<Exception> mono = new List<Exception>();
		// Exceptions raised in handlers on the UI thread are collected here so the last assertion
		// can require that there were none.
		ThreadExceptionEventHandler h = (s, e) => mono.Add(e.Exception);
		Application.ThreadException += h;
		using (Form form = new Form())
		{
			form.ClientSize = new Size(400, 100);
			BranodexButton push = Button(form, "&Push", BranodexButtonStyle.PushButton, 0, log);
			BranodexButton toggle = Button(form, "Toggle", BranodexButtonStyle.Toggle, 70, log);
			BranodexButton combo = Button(form, "Combo", BranodexButtonStyle.DropCombo, 140, log);
			BranodexButton arrow = Button(form, "Arrow", BranodexButtonStyle.DropArrow, 210, log);
			BranodexButton sep = Button(form, "Sep", BranodexButtonStyle.Separator, 240, log);
			BranodexButton ok = Button(form, "&OK", BranodexButtonStyle.PushButton, 310, log);
			ok.DialogResult = DialogResult.OK;
			BranodexContextMenu drop = new BranodexContextMenu();
			drop.MenuCmds.Add(new MenuCmd("&Item", (s, e) => log.Add("item")));
			drop.Popup += s => log.Add("drop menu");
			drop.Closed += s => log.Add("drop closed");
			form.Shown += (s, e) =>
			{
				Click(push, 30, 12);
				Click(toggle, 30, 12);
				log.Add("pushed " + toggle.Pushed);
				Click(toggle, 30, 12);
				log.Add("pushed " + toggle.Pushed);
				Click(combo, 10, 12);				// main piece
				Click(combo, 52, 12);				// drop piece, no menu: DropClick on release
				Click(arrow, 7, 12);
				Click(sep, 30, 12);					// a separator does nothing
				push.PerformClick();				// no DialogResult: the form stays
				combo.ContextMenuDrop = drop;		// now the drop piece shows the menu on press
				Click(combo, 52, 12);
				// Posted, not sent: these keys are queued behind the press that opened the menu,
				// and the expected log shows them choosing its one item, with the close logged
				// before the item's handler.
				WinApi.PostMessage(form.Handle, 0x100, (uint)Keys.Down, 0);
				WinApi.PostMessage(form.Handle, 0x100, (uint)Keys.Return, 0);
				// The 'o' is posted 200 ms later, after the menu is done, and the result assertion
				// reads it as Alt+O on the OK button.
				Timer t = new Timer();
				t.Interval = 200;
				t.Tick += (s2, e2) => { t.Stop(); WinApi.PostMessage(form.Handle, 0x106, 'o', 0); };
				t.Start();
			};
			Timer guard = new Timer();				// never leave the dialog open
			guard.Interval = 5000;
			guard.Tick += (s, e) => { guard.Stop(); form.Close(); };
			guard.Start();
			// Returns once OK closes the form, or once the guard closes it after 5 s, which fails
			// the result assertion.
			DialogResult r = form.ShowDialog();
			guard.Stop();
			Assert.Equal(new[] { "&Push click", "Toggle click", "pushed True", "Toggle click", "pushed False", "Combo click", "Combo drop",
				"Arrow drop", "&Push click", "Combo drop", "drop menu", "drop closed", "item", "&OK click" }, log);
			Assert.Equal(DialogResult.OK, r);		// Alt+O: the mnemonic clicked OK, which closed it
			Assert.Equal(15, arrow.Width);
			Assert.Equal(IntPtr.Zero, MenuTests.Popup(drop).Handle);	// the drop menu is destroyed
			Assert.Empty(mono);
		}
		Application.ThreadException -= h;
	}

	/// <summary>
	/// Declared in the test assembly, so its type lives outside the assembly that defines
	/// BranodexButton.
	/// </summary>
	class ToolButton : BranodexButton { }

	[Fact]
	public void AButtonSubclassFromAnotherAssemblyFindsItsDropArrow()
	{
		// The arrow is read by the first button built; clear it so this one reads it.
		FieldInfo arrow = typeof(BranodexButton).GetField("dropArrow", BindingFlags.NonPublic | BindingFlags.Static);
		// Nulling the private static field makes the next construction load the arrow again.
		arrow.SetValue(null, null);
		using (ToolButton b = new ToolButton())
			Assert.NotNull(arrow.GetValue(null));
	}
}
