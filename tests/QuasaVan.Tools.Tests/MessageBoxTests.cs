/*
 * Tests the message box form and its wrapper by showing the box modally and driving it from
 * inside. A WinForms timer or the form's Shown event finds the open box, reads its caption, text
 * and buttons, then clicks a button or closes the box so the blocking call returns. Shown gathers
 * the visible buttons in screen order so captions can be compared as a list. The icon test points
 * each system sound's registry entry at a temporary file, then reads the box's private player
 * through reflection to check that a sound started.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using QuasaVan.Tools;
using Xunit;

public class MessageBoxTests
{
	// The message box's own buttons that show, left to right.
	static List<BranodexButton> Shown(Form box)
	{
		List<BranodexButton> list = new List<BranodexButton>();
		// Searches two levels deep because the buttons sit inside a container on the form, not on
		// the form itself; invisible buttons are left out.
		foreach (Control c in box.Controls)
			foreach (Control b in c.Controls)
				if (b is BranodexButton && b.Visible)
					list.Add((BranodexButton)b);
		// Ordering by Left puts the buttons in the order a user sees them.
		list.Sort((x, y) => x.Left - y.Left);
		return list;
	}

	[Fact]
	public void MessageBoxReturnsTheDefaultButtonPressed()
	{
		string title = null, text = null;
		List<BranodexButton> buttons = null;
		// A WinForms timer ticks through the message loop that the modal box pumps, so the handler
		// runs while Methods.MessageBox is still blocked.
		Timer t = new Timer();
		t.Interval = 200;
		t.Tick += delegate
		{
			// Stopped first so that a later tick cannot act on the box again.
			t.Stop();
			foreach (Form box in Application.OpenForms)
				if (box is FormMessageBox)
				{
					title = box.Text;
					text = ((FormMessageBox)box).Message;
					buttons = Shown(box);
					// Enter presses the form's AcceptButton: the default button.
					box.AcceptButton.PerformClick();
					box.Close();
					break;
				}
		};
		t.Start();
		// With YesNoCancel and Button2 as the default, pressing the default button must return No.
		DialogResult r = Methods.MessageBox("Save?\nNow", "Editor", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2, null);
		t.Dispose();
		Assert.Equal(DialogResult.No, r);
		Assert.Equal("Editor", title);
		// The "\n" passed in comes back from Message as "\r\n".
		Assert.Equal("Save?\r\nNow", text);
		Assert.Equal(new[] { "Yes", "No", "Cancel" }, buttons.ConvertAll(b => b.Text).ToArray());
	}

	[Fact]
	public void EachButtonSetShowsItsCaptionsAndResults()
	{
		MessageBoxButtons[] sets = { MessageBoxButtons.OK, MessageBoxButtons.OKCancel, MessageBoxButtons.AbortRetryIgnore, MessageBoxButtons.RetryCancel, MessageBoxButtons.YesNo };
		string[] captions = { "OK", "OK Cancel", "Abort Retry Ignore", "Retry Cancel", "Yes No" };
		// last[i] is the result of the rightmost button of sets[i]; for AbortRetryIgnore that is
		// Ignore.
		DialogResult[] last = { DialogResult.OK, DialogResult.Cancel, DialogResult.Ignore, DialogResult.Cancel, DialogResult.No };
		for (int i = 0; i < sets.Length; i++)
		{
			FormMessageBox box = new FormMessageBox();
			box.MessageBoxButtons = sets[i];
			box.MessageBoxDefaultButton = MessageBoxDefaultButton.Button1;
			string seen = null;
			// Shown fires once the dialog is on screen, so the button layout and AcceptButton are
			// already set.
			box.Shown += delegate
			{
				List<BranodexButton> b = Shown(box);
				seen = string.Join(" ", b.ConvertAll(x => x.Text).ToArray());
				Assert.Same(b[0], box.AcceptButton);
				Assert.True(b[0].Left > 0 && b[b.Count - 1].Right < box.Width);
				// Clicking the rightmost button ends ShowDialog with that button's result.
				b[b.Count - 1].PerformClick();
			};
			Assert.Equal(last[i], box.ShowDialog());
			Assert.Equal(captions[i], seen);
		}
	}

	[Fact]
	public void EachIconShowsItsImageAndAsksForItsSound()
	{
		// MultiMedia finds a system sound through the user's sound scheme in the registry.
		MessageBoxIcon[] icons = { MessageBoxIcon.Hand, MessageBoxIcon.Exclamation, MessageBoxIcon.Asterisk, MessageBoxIcon.Question, MessageBoxIcon.None };
		string[] events = { "SystemHand", "SystemExclamation", "SystemAsterisk", "SystemQuestion", ".Default" };
		string wav = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".wav");
		// The scheme entry only has to name an existing file; its content is 64 zero bytes.
		File.WriteAllBytes(wav, new byte[64]);
		for (int i = 0; i < icons.Length; i++)
		{
			RegistryKey key = Registry.CurrentUser.CreateSubKey(@"AppEvents\Schemes\Apps\.Default\" + events[i] + @"\.Current");
			key.SetValue("", wav);
			FormMessageBox box = new FormMessageBox();
			box.MessageBoxIcon = icons[i];
			bool image = false;
			object state = null;
			box.Shown += delegate
			{
				foreach (Control c in box.Controls)
					if (c is PictureBox)
						image = ((PictureBox)c).Image != null;
				// The player is the private instance field "mm", read through reflection.
				MultiMedia mm = (MultiMedia)typeof(FormMessageBox).GetField("mm", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(box);
				state = mm.PlayState;
				mm.StopPlay();
				box.Close();
			};
			box.ShowDialog();
			// Removes this icon's value before the next icon sets its own.
			key.DeleteValue("");
			key.Close();
			Assert.Equal(icons[i] != MessageBoxIcon.None, image);
			Assert.Equal(ChannelState.Playing, state);
		}
		File.Delete(wav);
	}
}
