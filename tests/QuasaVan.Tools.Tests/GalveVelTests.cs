/*
 * Tests that a GalveVel skin reaches the controls that draw with it. Methods.PropogateSkin must
 * recolour a form's tab bar, tab control and progress bar. A dialog given a skin must pass it to
 * its own buttons, and a menu bar must draw its text in the skin's font and menu colours. Clone
 * must copy every declared property and give the copy its own colour table. At renders a control
 * off screen to read one pixel, while OnScreen counts bright or dark pixels copied from the
 * screen.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using QuasaVan.Tools;
using Xunit;

public class GalveVelTests
{
	/// <summary>
	/// Renders the whole control into a bitmap of its own size and reads one pixel, so x and y must
	/// lie inside the control or GetPixel throws.
	/// </summary>
	static Color At(Control c, int x, int y)
	{
		using (Bitmap b = new Bitmap(c.Width, c.Height))
		{
			c.DrawToBitmap(b, new Rectangle(0, 0, c.Width, c.Height));
			return b.GetPixel(x, y);
		}
	}

	[Fact]
	public void PropogateSkinRepaintsControlsAndDialogs()
	{
		Form f = new Form();
		f.ClientSize = new Size(300, 200);
		Panel panel = new Panel();
		panel.Dock = DockStyle.Fill;
		BranodexTabBar bar = new BranodexTabBar();
		bar.Dock = DockStyle.Top;
		BranodexTabControl tc = new BranodexTabControl();
		tc.SetBounds(0, 60, 200, 100);
		BranodexProgressBar pb = new BranodexProgressBar();
		pb.SetBounds(210, 60, 80, 20);
		// A full bar makes the centre pixel sampled later fall on the filled part, where the
		// progress colour is drawn.
		pb.Value = pb.Maximum;
		panel.Controls.AddRange(new Control[] { tc, pb, bar });
		f.Controls.Add(panel);
		f.Show();
		bar.TabItems.Add(new TabItem("One"));
		QuasaVan.Tools.TabPage page = new QuasaVan.Tools.TabPage();
		page.Text = "Page";
		tc.TabPages.Add(page);
		Application.DoEvents();

		GalveVel skin = new GalveVel();
		skin.TabBackColor = Color.FromArgb(10, 200, 30);
		skin.ProgressColor = Color.FromArgb(200, 10, 30);
		skin.ButtonColor = Color.FromArgb(40, 50, 160);
		// The pixel must differ before the skin is applied, so the later equality shows
		// PropogateSkin changed it rather than a default colour matching by chance.
		Assert.NotEqual(skin.TabBackColor, At(bar, bar.Width - 20, 2));
		Methods.PropogateSkin(f, skin);
		// Lets the pending repaints run before any pixel is read.
		Application.DoEvents();
		Assert.Equal(skin.TabBackColor.ToArgb(), At(bar, bar.Width - 20, 2).ToArgb());
		Assert.Equal(skin.TabBackColor.ToArgb(), At(tc, tc.Width - 20, 5).ToArgb());
		Color bar2 = At(pb, pb.Width / 2, pb.Height / 2);
		// The test asks only that red exceed green and blue by more than 40, which ProgressColor
		// (200, 10, 30) does, instead of an exact match with ProgressColor.
		Assert.True(bar2.R > bar2.G + 40 && bar2.R > bar2.B + 40, bar2.ToString());
		f.Close();

		// A dialog hands its skin to its own controls when it loads.
		FormNewFolder dlg = new FormNewFolder();
		dlg.GalveVel = skin;
		Color seen = Color.Empty;
		// Runs inside ShowDialog's modal loop: it samples the Cancel button near its lower edge,
		// then clicks it so ShowDialog returns Cancel; without the click the test would never
		// return.
		dlg.Shown += delegate
		{
			// The true argument searches nested containers too; indexing [0] throws if no control
			// is named btnCancel.
			BranodexButton cancel = (BranodexButton)dlg.Controls.Find("btnCancel", true)[0];
			seen = At(cancel, cancel.Width / 2, cancel.Height - 8);
			cancel.PerformClick();
		};
		Assert.Equal(DialogResult.Cancel, dlg.ShowDialog());
		Assert.Equal(skin.ButtonColor.ToArgb(), seen.ToArgb());
	}

	[Fact]
	public void MenuBarShowsItsTextOnScreenInALargerSkinFont()
	{
		Form f = new Form();
		DalriViaBar bar = new DalriViaBar();
		bar.Width = 200;
		f.Controls.Add(bar);
		bar.MenuCmds.Add(new MenuCmd("File"));
		f.Show();
		Application.DoEvents();
		GalveVel skin = new GalveVel();
		skin.TextFont = new Font(FontFamily.GenericSansSerif, 16f);
		bar.GalveVel = skin;
		Application.DoEvents();
		int dark = OnScreen(bar, false);
		Assert.True(dark > 100, dark + " dark pixels");	// "File" in 16 pt: about 180
		skin.MenuBackColor = Color.Black;				// light text on a dark bar
		skin.MenuTextColor = Color.White;
		// The colours were changed on the skin object already assigned, with no setter on the bar
		// involved, so the bar is repainted explicitly before the screen is read.
		bar.Refresh();
		Application.DoEvents();
		int light = OnScreen(bar, true);
		f.Close();
		Assert.True(light > 100, light + " light pixels");
	}

	// Read from the screen: DrawToBitmap would paint again, the skin then in place.
	static int OnScreen(Control c, bool light)
	{
		// CopyFromScreen needs screen coordinates, so the client area is mapped to the screen
		// first.
		Rectangle r = c.RectangleToScreen(c.ClientRectangle);
		int n = 0;
		using (Bitmap b = new Bitmap(r.Width, r.Height))
		{
			// A pixel counts when its brightness is on the asked side of 0.5: white (1.0) counts
			// as light, black (0.0) as dark.
			using (Graphics g = Graphics.FromImage(b)) g.CopyFromScreen(r.Location, Point.Empty, r.Size);
			for (int x = 0; x < r.Width; x++)
				for (int y = 0; y < r.Height; y++)
					if (b.GetPixel(x, y).GetBrightness() >= 0.5f == light) n++;
		}
		return n;
	}

	[Fact]
	public void CloneCopiesEveryValue()
	{
		GalveVel skin = new GalveVel();
		int n = 1;
		// Gives each declared Color property a distinct value from its position n, so a copy that
		// mixed up two properties would fail; the third property gets (3, 6, 9). n counts every
		// property, not only colours, and FromArgb throws once n * 3 passes 255.
		foreach (PropertyInfo p in typeof(GalveVel).GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
		{
			if (p.PropertyType == typeof(Color))
				p.SetValue(skin, Color.FromArgb(n, n * 2, n * 3), null);
			n++;
		}
		skin.TextFont = new Font(FontFamily.GenericSerif, 13f);
		skin.CustomColors = new Color[] { Color.Red };
		GalveVel copy = skin.Clone();
		foreach (PropertyInfo p in typeof(GalveVel).GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
			Assert.Equal(p.GetValue(skin, null), p.GetValue(copy, null));
		Assert.Equal(Color.Red, copy.CustomColors[0]);
		// The expected values show the copy keeps Red in slot 0 yet has at least 16 entries, White
		// in the slots not set.
		Assert.Equal(Color.White, copy.CustomColors[15]);
		copy.CustomColors[1] = Color.Blue;	// the copy's table is its own
		Assert.Equal(Color.White, skin.CustomColors[1]);
	}
}
