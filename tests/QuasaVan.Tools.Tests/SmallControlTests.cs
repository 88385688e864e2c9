/*
 * Checks the library's smaller controls: the progress bar's range arithmetic and drawing, the
 * picture box's border and tooltip, the control bar's layout and overflow menu, and the lifetime
 * of the AlraTro tooltip window. Host puts controls on a shown form and pumps pending messages so
 * that handles and layout exist. Shot paints a control into a bitmap so its pixels can be read,
 * and Count tallies the pixels of one colour in a band of columns. Buttons and DropArrow build and
 * look up the control bar's children, and PickerTests.Raise reaches protected mouse handlers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using QuasaVan.Tools;
using Xunit;

public class SmallControlTests
{
	// Shows the control on a form at (0,0) and paints it into a bitmap through its own paint code.
	static Bitmap Shot(Control c)
	{
		Bitmap bmp = new Bitmap(c.Width, c.Height);
		c.DrawToBitmap(bmp, new Rectangle(0, 0, c.Width, c.Height));
		return bmp;
	}

	static Form Host(params Control[] controls)
	{
		Form f = new Form();
		f.ClientSize = new Size(400, 300);
		f.Controls.AddRange(controls);
		// Showing the form creates the handles, and DoEvents runs the layout and paint messages
		// this queues before a test measures anything.
		f.Show();
		Application.DoEvents();
		return f;
	}

	static int Count(Bitmap b, Color c, int x0, int x1)
	{
		int n = 0;
		// Counts columns x0 up to but not including x1, over the full height, by exact ARGB match.
		for (int x = x0; x < x1; x++)
			for (int y = 0; y < b.Height; y++)
				if (b.GetPixel(x, y).ToArgb() == c.ToArgb()) n++;
		return n;
	}

	[Fact]
	public void ProgressBarStepsAndFillsItsShare()
	{
		BranodexProgressBar bar = new BranodexProgressBar();
		bar.BackColor = Color.White;
		bar.DisplayPercent = false;
		Form f = Host(bar);
		// With range 20 to 80 and step 20, 30 steps to 50, then 70, then 90 held at 80; an
		// increment of −100 stops at 20, and +15 gives 35.
		bar.Minimum = 20;
		bar.Maximum = 80;
		bar.Step = 20;
		bar.Value = 30;
		bar.PerformStep();
		Assert.Equal(50, bar.Value);
		bar.PerformStep();
		bar.PerformStep();
		Assert.Equal(80, bar.Value);
		bar.Increment(-100);
		Assert.Equal(20, bar.Value);
		bar.Increment(15);
		// 15 of 60 on the 96-pixel inner width of a Fixed3D border: 24 pixels of bar from x = 2.
		Bitmap b = Shot(bar);
		Assert.Equal(Color.Blue.ToArgb(), b.GetPixel(2, 10).ToArgb());
		Assert.Equal(Color.Blue.ToArgb(), b.GetPixel(25, 10).ToArgb());
		Assert.Equal(Color.White.ToArgb(), b.GetPixel(26, 10).ToArgb());
		Assert.Equal(Color.White.ToArgb(), b.GetPixel(97, 10).ToArgb());
		// Half of a range in the tens of millions, as for a file's bytes: 48 pixels of bar.
		bar.Maximum = 50000020;
		bar.Value = 25000020;
		b = Shot(bar);
		Assert.Equal(Color.Blue.ToArgb(), b.GetPixel(49, 10).ToArgb());
		Assert.Equal(Color.White.ToArgb(), b.GetPixel(50, 10).ToArgb());
		f.Close();
	}

	[Fact]
	public void ProgressBarBoundsAndPercentText()
	{
		BranodexProgressBar a = new BranodexProgressBar(), same = new BranodexProgressBar(), other = new BranodexProgressBar();
		Form f = Host(a, same, other);
		// Bounds stay apart and pull Value along.
		a.Maximum = 100;
		a.Value = 90;
		// A minimum above the maximum is held at Maximum − 1, 99, and Value is pulled up to it; a
		// maximum below the minimum becomes Minimum + 1, 100.
		a.Minimum = 150;
		Assert.Equal(99, a.Minimum);
		Assert.Equal(99, a.Value);
		a.Maximum = 10;
		Assert.Equal(100, a.Maximum);
		a.Minimum = 20;
		a.Maximum = 80;
		// A value below the minimum is raised to it.
		a.Value = 5;
		Assert.Equal(20, a.Value);
		a.Value = 35;
		// The percent text: 15 of 60 reads as 25 of 100; 26 of 100 draws other text over the same bar.
		same.Value = 25;
		other.Value = 26;
		Bitmap ba = Shot(a), bs = Shot(same), bo = Shot(other);
		bool equal = true, differ = false;
		// All three bars share the default size, so they are compared pixel by pixel.
		for (int x = 0; x < ba.Width; x++)
			for (int y = 0; y < ba.Height; y++)
			{
				equal &= ba.GetPixel(x, y) == bs.GetPixel(x, y);
				differ |= ba.GetPixel(x, y) != bo.GetPixel(x, y);
			}
		Assert.True(equal);
		Assert.True(differ);
		// The text takes ForeColor beside the bar, ReverseForeColor once the bar runs under all of it,
		// and is left out when it doesn't fit or DisplayPercent is off.
		a.ForeColor = Color.Black;
		a.ReverseForeColor = Color.Yellow;
		a.BackColor = Color.White;
		// At 35 the bar covers a quarter, left of the centred text in columns 30 to 70; at 80 it
		// covers the whole width.
		Bitmap quarter = Shot(a);
		a.Value = 80;
		Bitmap full = Shot(a);
		Assert.True(Count(quarter, Color.Black, 30, 70) > 0);
		Assert.Equal(0, Count(quarter, Color.Yellow, 0, 100));
		Assert.True(Count(full, Color.Yellow, 30, 70) > 0);
		Assert.Equal(0, Count(full, Color.Black, 0, 100));
		a.DisplayPercent = false;
		Assert.Equal(0, Count(Shot(a), Color.Yellow, 0, 100));
		a.DisplayPercent = true;
		// Eight pixels is too low for the text, so even a full bar shows no Yellow.
		a.Height = 8;
		Assert.Equal(0, Count(Shot(a), Color.Yellow, 0, 100));
		f.Close();
	}

	[Fact]
	public void PictureBoxDrawsImageInsideItsBorder()
	{
		Bitmap image = new Bitmap(10, 10);
		using (Graphics g = Graphics.FromImage(image))
			g.Clear(Color.Red);
		BranodexPictureBox box = new BranodexPictureBox();
		box.Size = new Size(50, 40);
		box.BackColor = Color.Lime;
		box.Image = image;
		box.ToolTipText = "picture";
		Form f = Host(box);
		box.BorderStyle = BorderStyle.Fixed3D;
		Bitmap b = Shot(box);
		// Fixed3D takes 2 pixels on each side, so the unstretched 10 by 10 image covers 2 to 11
		// and the back colour fills the rest.
		Assert.Equal(SystemColors.ControlDark.ToArgb(), b.GetPixel(0, 0).ToArgb());
		Assert.Equal(Color.Red.ToArgb(), b.GetPixel(2, 2).ToArgb());
		Assert.Equal(Color.Red.ToArgb(), b.GetPixel(11, 11).ToArgb());
		Assert.Equal(Color.Lime.ToArgb(), b.GetPixel(12, 5).ToArgb());
		Assert.Equal(Color.Lime.ToArgb(), b.GetPixel(5, 12).ToArgb());
		Assert.Equal(Color.Lime.ToArgb(), b.GetPixel(47, 37).ToArgb());
		box.BorderStyle = BorderStyle.FixedSingle;
		b = Shot(box);
		// FixedSingle takes 1 pixel, so the image covers 1 to 10.
		Assert.Equal(Color.Black.ToArgb(), b.GetPixel(0, 0).ToArgb());
		Assert.Equal(Color.Red.ToArgb(), b.GetPixel(10, 10).ToArgb());
		Assert.Equal(Color.Lime.ToArgb(), b.GetPixel(11, 11).ToArgb());
		Assert.Equal(Color.Lime.ToArgb(), b.GetPixel(48, 38).ToArgb());
		Assert.Equal("picture", box.ToolTipText);
		// The tooltip object is private, so it is read by reflection after a mouse move over the
		// box.
		FieldInfo tip = typeof(BranodexPictureBox).GetField("_alraTro", BindingFlags.NonPublic | BindingFlags.Instance);
		PickerTests.Raise(box, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, 5, 5, 0));
		Assert.Equal("picture", ((AlraTro)tip.GetValue(box)).ToolTip);
		box.ToolTipText = "changed";				// a changed text gives a tooltip with it
		PickerTests.Raise(box, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, 6, 6, 0));
		Assert.Equal("changed", ((AlraTro)tip.GetValue(box)).ToolTip);
		f.Close();
	}

	static List<BranodexButton> Buttons(BranodexControlBar bar, int n, int w, int h)
	{
		List<BranodexButton> list = new List<BranodexButton>();
		for (int i = 0; i < n; i++)
		{
			BranodexButton b = new BranodexButton();
			b.Size = new Size(w, h);
			b.ToolTipText = "tip" + i;
			bar.AddAtEnd(b);
			list.Add(b);
		}
		// DoEvents after the loop lets the bar lay out all the buttons it was given.
		Application.DoEvents();
		return list;
	}

	static BranodexButton DropArrow(BranodexControlBar bar)
	{
		// Finds the drop arrow among the bar's children by its style; null means the bar has none.
		foreach (Control c in bar.Controls)
			if (c is BranodexButton && ((BranodexButton)c).Style == BranodexButtonStyle.DropArrow)
				return (BranodexButton)c;
		return null;
	}

	[Fact]
	public void ControlBarMovesWhatDoesNotFitToItsDropMenu()
	{
		BranodexControlBar bar = new BranodexControlBar();
		bar.Size = new Size(200, 30);
		bar.DropMenuIfNeeded = true;
		Form f = Host(bar);
		List<BranodexButton> b = Buttons(bar, 6, 40, 28);
		int clicked = -1;
		b[4].Click += delegate { clicked = 4; };
		// The default gap is 2, so 40-pixel buttons start every 42 pixels: four end at 166, and a
		// fifth would end at 208, past the 200-pixel bar.
		for (int i = 0; i < 4; i++)
		{
			Assert.Equal(42 * i, b[i].Left);
			Assert.True(b[i].Visible);
		}
		Assert.False(b[4].Visible);
		Assert.False(b[5].Visible);
		BranodexButton arrow = DropArrow(bar);
		Assert.True(arrow.Visible);
		Assert.True(arrow.Left > b[3].Right && arrow.Right <= bar.Width);
		// There is one command per hidden button, labelled with its tooltip text, and the first
		// command clicks b[4].
		MenuCmdCollection cmds = arrow.ContextMenuDrop.MenuCmds;
		Assert.Equal(2, cmds.Count);
		Assert.Equal("tip5", cmds[1].Text);
		cmds[0].OnClick();
		Assert.Equal(4, clicked);

		// At 300 pixels all six fit, b[5] at 5 × 42 = 210, and the arrow is removed.
		bar.Width = 300;
		Application.DoEvents();
		Assert.Null(DropArrow(bar));
		Assert.True(b[4].Visible && b[5].Visible);
		Assert.Equal(210, b[5].Left);
		f.Close();
	}

	[Fact]
	public void ControlBarLayoutFollowsOrientationAlignmentAndGap()
	{
		BranodexControlBar h = new BranodexControlBar(), v = new BranodexControlBar();
		h.Size = new Size(300, 30);
		v.Bounds = new Rectangle(0, 40, 60, 100);
		v.Orientation = QuasaVan.Tools.Orientation.Vertical;
		v.DropMenuIfNeeded = true;
		Form f = Host(h, v);
		List<BranodexButton> hb = Buttons(h, 3, 40, 20);
		// Bottom alignment in a 30-pixel bar puts 20-pixel buttons at y = 10, and a gap of 5 moves
		// the second to x = 45 and the third to 90.
		h.VAlignment = VAlign.Bottom;
		h.ControlGap = 5;
		Assert.Equal(new Point(45, 10), hb[1].Location);
		h.VAlignment = VAlign.Top;
		Assert.Equal(0, hb[2].Top);
		Assert.Equal(90, hb[2].Left);
		BranodexButton first = new BranodexButton();
		first.Size = new Size(20, 20);
		// AddBefore puts the 20-pixel button at the front, shifting hb[0] to 20 + 5 = 25.
		h.AddBefore(hb[0], first);
		Application.DoEvents();
		Assert.Equal(0, first.Left);
		Assert.Equal(25, hb[0].Left);

		// Vertical: stacked with the gap, right-aligned; those below the bottom are dropped, and the
		// last one whose bottom leaves no 16 pixels for the drop arrow goes with them.
		List<BranodexButton> vb = Buttons(v, 6, 40, 20);
		v.HAlignment = HAlign.Right;
		Application.DoEvents();
		// Right alignment in a 60-pixel bar puts 40-pixel buttons at x = 20, and the default gap
		// of 2 starts rows at 0, 22, 44, 66 and 88. vb[3] would end at 86, leaving 14 of the 100
		// pixels, under the 16 the arrow needs, so it goes with vb[4] and vb[5] for three
		// commands.
		Assert.Equal(new Point(20, 22), vb[1].Location);
		Assert.True(vb[2].Visible);
		Assert.False(vb[3].Visible);
		Assert.Equal(3, DropArrow(v).ContextMenuDrop.MenuCmds.Count);
		BranodexButton second = new BranodexButton();
		second.Bounds = new Rectangle(0, 60, 40, 20);
		v.AddBefore(vb[1], second);					// takes vb[1]'s row, not its own
		Application.DoEvents();
		Assert.Equal(0, vb[0].Top);
		Assert.Equal(22, second.Top);
		f.Close();
	}

	[Fact]
	public void AlraTroBuildsAWindowForTextAndDestroysItWhenTheTextOrStyleChanges()
	{
		Button target = new Button();
		Form f = Host(target);
		// Made with empty text, so no window exists yet, and a style change alone creates none.
		AlraTro tip = new AlraTro(target, "", true);
		Assert.False(tip.IsValid);
		Assert.Equal(IntPtr.Zero, tip.Handle);
		tip.UseBalloon = false;
		Assert.Equal(IntPtr.Zero, tip.Handle);
		tip.ToolTip = "tip";						// builds the window and adds the control as its tool
		Assert.True(tip.IsValid);
		IntPtr first = tip.Handle;
		Assert.NotEqual(IntPtr.Zero, first);
		tip.ToolTip = "other";						// a new window in place of the old
		IntPtr second = tip.Handle;
		Assert.NotEqual(first, second);
		// No NativeWindow is tied to the old handle any more, so the old window is let go rather
		// than left beside the new one.
		Assert.Null(NativeWindow.FromHandle(first));
		tip.UseBalloon = true;						// and for a new style
		Assert.NotEqual(second, tip.Handle);
		Assert.Null(NativeWindow.FromHandle(second));
		tip.ToolTip = "";
		Assert.Equal(IntPtr.Zero, tip.Handle);
		tip.ToolTip = "again";
		tip.ToolTip = null;							// as empty: no window
		Assert.Equal(IntPtr.Zero, tip.Handle);
		// Null is stored as empty text.
		Assert.Equal("", tip.ToolTip);
		f.Close();
	}
}
