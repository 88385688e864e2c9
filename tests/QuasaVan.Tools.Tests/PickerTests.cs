/*
 * Drives the library's colour, font and character pickers as real modal dialogs and checks what
 * each hands back, along with the HSB and RGB conversions in Methods. RunModal shows a dialog and
 * runs a test's steps from inside its own message loop. Find reaches named child controls at any
 * depth, and Raise, Click and Key call a control's protected input handlers by reflection so the
 * dialog reacts as to real input. WhenOpen polls the open forms with a timer so a test can drive a
 * picker that another picker opens modally, passing any failure back through the static
 * nestedError. The well and cell sizes of the pickers' grids are read straight from the click
 * coordinates the tests use.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using QuasaVan.Tools;
using QuasaVan.Tools.Win32;
using Xunit;

public class PickerTests
{
	// Shows a dialog modally, lets act drive it once it is on screen, and returns its result.
	internal static DialogResult RunModal(Form f, Action act)
	{
		// The steps run inside ShowDialog's loop, where a failed assertion would not surface as
		// this call's failure, so it is kept here and rethrown once the dialog has closed.
		Exception err = null;
		f.Shown += delegate
		{
			// BeginInvoke queues the steps behind the messages already waiting, so they start
			// after every Shown handler has run and the dialog is live. Messages posted by a Shown
			// handler added before this call are handled first.
			f.BeginInvoke((MethodInvoker)delegate
			{
				try { act(); }
				catch (Exception ex) { err = ex; }
				// Closing a dialog the steps left open lets ShowDialog return; a modal form closed
				// this way reports Cancel.
				if (f.Visible) f.Close();
			});
		};
		DialogResult r = f.ShowDialog();
		// The dialog's type name tells which picker failed, and the assertion itself stays as the
		// inner exception.
		if (err != null) throw new Exception("while driving " + f.GetType().Name, err);
		return r;
	}

	/// <summary>
	/// Searches all nested children by name; a name that matches nothing throws on the [0] index
	/// rather than giving null, and the cast throws if the control is of another type.
	/// </summary>
	internal static T Find<T>(Form f, string name) where T : Control
	{
		return (T)f.Controls.Find(name, true)[0];
	}

	// Raises a protected OnXxx of a control, as the control does for a mouse or key event.
	internal static void Raise(Control c, string method, EventArgs e)
	{
		// The overload is chosen by the exact runtime type of e, so a MouseEventArgs finds
		// OnMouseDown(MouseEventArgs) and EventArgs.Empty finds OnDoubleClick(EventArgs); with no
		// such overload GetMethod returns null and the call throws.
		c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { e.GetType() }, null).Invoke(c, new object[] { e });
	}

	internal static void Click(Control c, int x, int y)
	{
		// One left press with a click count of 1 serves as both the down and the up, so the
		// control sees a press and release at the same point.
		MouseEventArgs m = new MouseEventArgs(MouseButtons.Left, 1, x, y, 0);
		Raise(c, "OnMouseDown", m);
		Raise(c, "OnMouseUp", m);
	}

	internal static void Key(Control c, Keys k)
	{
		// Only the key-down handler runs: no key-up or key-press follows, and the form's own key
		// processing is not involved.
		Raise(c, "OnKeyDown", new KeyEventArgs(k));
	}

	[Fact]
	public void ColorPickerReturnsSwatchRgbAndCustomColors()
	{
		BranodexColorPicker cp = new BranodexColorPicker();
		DialogResult r = RunModal(cp, delegate
		{
			Find<ComboBox>(cp, "cbxSortOrder").SelectedIndex = 2;    // sort by name: Aqua first
			// The well at (10,10) is the first one, which in name order holds Aqua.
			Click(Find<Control>(cp, "pictColorSwatches"), 10, 10);
			Assert.Equal(Color.Aqua, cp.Color);
			// Add stores the current colour, Aqua, as the first custom colour.
			Find<BranodexButton>(cp, "btnAddCustom").PerformClick();
			Find<TextBox>(cp, "textBoxRed").Text = "10";
			// The red box is read back only when the children are validated; it replaces red
			// alone, so Aqua (0,255,255) becomes (10,255,255).
			cp.ValidateChildren();
			Find<BranodexButton>(cp, "btnOK").PerformClick();
		});
		Assert.Equal(DialogResult.OK, r);
		Assert.Equal(Color.FromArgb(10, 255, 255).ToArgb(), cp.Color.ToArgb());
		Assert.Equal(Color.Aqua, cp.CustomColors[0]);
		Assert.Equal(ColorSortOrder.Name, cp.ColorSortOrder);
	}

	[Fact]
	public void FontPickerReturnsTheBuiltFontAndColours()
	{
		BranodexFontPicker fp = new BranodexFontPicker();
		string family = FontFamily.Families[0].Name;
		DialogResult r = RunModal(fp, delegate
		{
			Find<ComboBox>(fp, "cbxFontName").SelectedIndex = 0;
			// Style index 2 reads back as Bold, foreground index 9 as Red and background index 11
			// as Yellow; the two checkboxes add Strikeout and Underline to the style.
			Find<ComboBox>(fp, "cbxFontStyle").SelectedIndex = 2;
			Find<ComboBox>(fp, "cbxFontSize").Text = "12";
			Find<CheckBox>(fp, "chkBoxStrikeout").Checked = true;
			Find<CheckBox>(fp, "chkBoxUnderline").Checked = true;
			Find<ComboBox>(fp, "cbxFGColor").SelectedIndex = 9;
			Find<ComboBox>(fp, "cbxBGColor").SelectedIndex = 11;
			// The sample box follows each choice while the dialog is still open, before OK.
			TextBox sample = Find<TextBox>(fp, "textBoxSample");
			Assert.Equal(12f, sample.Font.Size);
			Assert.Equal(Color.Red, sample.ForeColor);
			Assert.Equal(Color.Yellow, sample.BackColor);
			Find<BranodexButton>(fp, "btnOK").PerformClick();
		});
		Assert.Equal(DialogResult.OK, r);
		Assert.Equal(family, fp.SelectedFont.FontFamily.Name);
		Assert.Equal(FontStyle.Bold | FontStyle.Strikeout | FontStyle.Underline, fp.SelectedFont.Style);
		Assert.Equal(12f, fp.SelectedFont.Size);
		Assert.Equal(Color.Red, fp.TextFGColor);
		Assert.Equal(Color.Yellow, fp.TextBGColor);
	}

	[Fact]
	public void FontPickerKeepsAnUnlistedSizeAndTakesTheChosenPosition()
	{
		BranodexFontPicker fp = new BranodexFontPicker();
		// 11 points is not among the listed sizes, so the size box has to keep the value as typed
		// text for OK to return it unchanged.
		fp.SelectedFont = new Font(FontFamily.Families[0].Name, 11f);
		fp.ShowPosition = true;
		RunModal(fp, delegate
		{
			Find<RadioButton>(fp, "radioBtnSuperscript").Checked = true;
			Find<BranodexButton>(fp, "btnOK").PerformClick();
		});
		Assert.Equal(11f, fp.SelectedFont.Size);
		Assert.Equal(PositionType.Superscript, fp.PositionType);
	}

	[Fact]
	public void CharacterPickerReturnsTheCellClickedThenMovedByKeys()
	{
		BranodexCharacterPicker chp = new BranodexCharacterPicker();
		DialogResult r = RunModal(chp, delegate
		{
			// Cells are 28 pixels wide and 24 high, sixteen to a row, with row 0 starting at 0x20,
			// so a point (x, y) picks (y/24 + 2) × 16 + x/28.
			Control grid = Find<Control>(chp, "frameChars");
			Click(grid, 2 * 28 + 5, 3 * 24 + 5);                     // row 3, col 2: (3+2)*16+2 = 'R'
			// Right moves one cell on, from 'R' (82) to 'S' (83), and the double-click accepts it
			// with OK.
			Key(grid, Keys.Right);
			Raise(grid, "OnDoubleClick", EventArgs.Empty);
		});
		Assert.Equal(DialogResult.OK, r);
		Assert.Equal('S', chp.Character);
	}

	[Fact]
	public void CharacterPickerShowsItsWholeGridAndTakesRealArrowKeys()
	{
		BranodexCharacterPicker chp = new BranodexCharacterPicker();
		// 'A' is 65, row 2 column 1; Right gives 66 and Down adds a row of 16, giving 82, 'R'.
		chp.Character = 'A';
		Control grid = Find<Control>(chp, "frameChars");
		chp.Shown += delegate
		{
			// These go through the message queue rather than OnKeyDown, so the arrows have to get
			// past the dialog's own key handling to reach the grid. They are posted before
			// RunModal's Shown handler queues the checks, so both keys are handled first.
			WinApi.PostMessage(grid.Handle, 0x100, (uint)Keys.Right, 0);          // WM_KEYDOWN, through the dialog's loop
			WinApi.PostMessage(grid.Handle, 0x100, (uint)Keys.Down, 0);
		};
		RunModal(chp, delegate
		{
			// Fourteen rows of 24 cover the 224 codes from 0x20 to 0xFF, and a Cancel button lying
			// inside the client area shows the dialog is sized to show all of it.
			Assert.True(grid.Height > 14 * 24, "rows 0x20-0xFF");
			Assert.True(chp.ClientRectangle.Contains(Find<Control>(chp, "btnCancel").Bounds));
			Assert.Equal('R', chp.Character);
		});
	}

	// Runs act on the first visible T that opens (a dialog opened modally by the one under test).
	static Exception nestedError;
	static void WhenOpen<T>(Action<T> act) where T : Form
	{
		// A Windows Forms timer ticks on the UI thread, so it keeps firing inside the nested
		// dialog's modal loop while the outer button click is blocked in ShowDialog; it must be
		// started before that click.
		Timer t = new Timer();
		t.Interval = 20;
		t.Tick += delegate
		{
			foreach (Form f in Application.OpenForms)
				if (f is T && f.Visible)
				{
					// Stopped before the steps run, so no later tick drives a second dialog. An
					// exception is kept in nestedError because it cannot travel back through the
					// nested ShowDialog and the outer click.
					t.Stop();
					try { act((T)f); }
					catch (Exception ex) { nestedError = ex; }
					if (f.Visible) f.Close();
					return;
				}
		};
		t.Start();
	}

	static void ClickWell(BranodexColorPicker cp, int idx, int cols, int width, int height)
	{
		// Aims at the centre of well idx in a grid of cols columns: idx 139 with 14 columns of 16
		// by 16 is row 9, column 13, so the click lands at (216,152).
		Click(Find<Control>(cp, "pictColorSwatches"), (idx % cols) * width + width / 2, (idx / cols) * height + height / 2);
	}

	[Fact]
	public void HsbRgbConversionsRoundAndWrap()
	{
		int h, s, l, r, g, b;
		// Red is the largest part, so hue is 60 × (0 − 128)/255 ≈ −30.1, wrapped by 360 to 329.9
		// and rounded to 330; the minimum of 0 gives saturation 100 and the maximum of 255 gives
		// brightness 100.
		Methods.RgbToHsbInt(255, 0, 128, out h, out s, out l);
		Assert.Equal(new[] { 330, 100, 100 }, new[] { h, s, l });
		Methods.RgbToHsbInt(0, 0, 255, out h, out s, out l);
		Assert.Equal(new[] { 240, 100, 100 }, new[] { h, s, l });
		// Grey has no saturation, so hue is 0, and 128/255 is 50.2 per cent, rounded to 50.
		Methods.RgbToHsbInt(128, 128, 128, out h, out s, out l);
		Assert.Equal(new[] { 0, 0, 50 }, new[] { h, s, l });
		// Halfway from red to yellow, green is 0.5 × 255 = 127.5, which rounds up to 128; blue at
		// brightness 50 below rounds the same way.
		Methods.HsbToRgb(30, 100, 100, out r, out g, out b);
		Assert.Equal(new[] { 255, 128, 0 }, new[] { r, g, b });
		Methods.HsbToRgb(360, 100, 100, out r, out g, out b);               // hue 360 folds to red
		Assert.Equal(new[] { 255, 0, 0 }, new[] { r, g, b });
		Methods.HsbToRgb(240, 100, 50, out r, out g, out b);
		Assert.Equal(new[] { 0, 0, 128 }, new[] { r, g, b });
		// At zero saturation the hue of 200 has no effect, and the result is the 50 per cent grey.
		Assert.Equal(Color.FromArgb(128, 128, 128).ToArgb(), Methods.HsbToColor(200, 0, 50).ToArgb());
		foreach (Color c in new[] { Color.SaddleBrown, Color.SeaGreen, Color.Plum, Color.DeepSkyBlue, Color.Gold, Color.Indigo })
		{
			float fh, fs, fl;
			// The float form gives each part from 0 to 1, so hue is scaled to degrees and the
			// others to per cent before converting back; each colour must come back exactly.
			Methods.RgbToHsb(c.R, c.G, c.B, out fh, out fs, out fl);
			Assert.Equal(c.ToArgb(), Methods.HsbToColor(fh * 360, fs * 100, fl * 100).ToArgb());
		}
	}

	[Fact]
	public void FieldStripPointerKeysAndRgbBoxesSetTheColourAndConvertSnapsToTheNearestSwatch()
	{
		BranodexColorPicker cp = new BranodexColorPicker();
		RunModal(cp, delegate
		{
			TextBox red = Find<TextBox>(cp, "textBoxRed"), green = Find<TextBox>(cp, "textBoxGreen"), blue = Find<TextBox>(cp, "textBoxBlue");
			Click(Find<Control>(cp, "pictColors"), 0, 199);                     // hue 0, saturation 100
			Click(Find<Control>(cp, "pictShades"), 5, 0);                       // brightness 100
			Assert.Equal(Color.Red.ToArgb(), cp.Color.ToArgb());
			Assert.Equal("255 0 0", red.Text + " " + green.Text + " " + blue.Text);
			Click(Find<Control>(cp, "pictPointer"), 4, 108);                    // brightness 50
			Assert.Equal(Color.FromArgb(128, 0, 0).ToArgb(), cp.Color.ToArgb());
			Key(Find<Control>(cp, "pictColors"), Keys.Up);                      // saturation 99
			Key(Find<Control>(cp, "pictShades"), Keys.Up);
			Key(Find<Control>(cp, "pictShades"), Keys.Up);                      // brightness 51
			// For hue 0, saturation 99 and brightness 51, the largest part is 0.51 × 255 = 130.05,
			// kept as 130, and the others are 130.05 × 0.01 ≈ 1.3, kept as 1.
			Assert.Equal(Color.FromArgb(130, 1, 1).ToArgb(), cp.Color.ToArgb());
			red.Text = "130"; green.Text = "10"; blue.Text = "10";
			cp.ValidateChildren();
			Assert.Equal(Color.FromArgb(130, 10, 10).ToArgb(), cp.Color.ToArgb());
			// Convert replaces the colour with the nearest palette swatch, (130,10,10) becoming
			// Maroon (128,0,0), and rewrites the boxes.
			Find<BranodexButton>(cp, "branodexBtnConvertColor").PerformClick();
			Assert.Equal(Color.Maroon, cp.Color);
			Assert.Equal("128 0 0", red.Text + " " + green.Text + " " + blue.Text);
			// In the web palette sorted by name DarkRed (139,0,0) comes before Maroon and is as near.
			Find<RadioButton>(cp, "radioButton2").Checked = true;
			Find<ComboBox>(cp, "cbxSortOrder").SelectedIndex = 2;
			// Blue keeps the 0 written by the conversion, so this converts (130,10,0).
			red.Text = "130"; green.Text = "10";
			cp.ValidateChildren();
			Find<BranodexButton>(cp, "branodexBtnConvertColor").PerformClick();
			Assert.Equal(Color.DarkRed, cp.Color);
		});
	}

	[Fact]
	public void SwatchesFollowEachSortOrderAndTheWebGrid()
	{
		BranodexColorPicker cp = new BranodexColorPicker();
		cp.ColorSortOrder = ColorSortOrder.Unknown;
		Assert.Equal(ColorSortOrder.Hue, cp.ColorSortOrder);
		RunModal(cp, delegate
		{
			// By the keys below, combo index 0 orders by brightness, then hue, then saturation; 1
			// by hue, saturation, brightness; 2 by name; 3 by saturation, hue, brightness.
			for (int order = 0; order < 4; order++)
			{
				Find<ComboBox>(cp, "cbxSortOrder").SelectedIndex = order;
				int[] prev = null;
				string prevName = "";
				for (int i = 0; i < 40; i++)
				{
					// Reads the first 40 wells in order, in an 8-column grid of 27 by 30 wells.
					ClickWell(cp, i, 8, 27, 30);
					Color c = cp.Color;
					int h, s, l;
					Methods.RgbToHsbInt(c.R, c.G, c.B, out h, out s, out l);
					int[][] keys = { new[] { l, h, s }, new[] { h, s, l }, new[] { 0 }, new[] { s, h, l } };
					int[] key = keys[order];
					if (prev != null)
					{
						// Compares the keys left to right past equal leading parts, so only the
						// first differing part, or else the last, must be in order. The name order
						// has a one-part key of 0 and is checked by name on the next line instead.
						int k = 0;
						while (k < key.Length - 1 && prev[k] == key[k]) k++;
						Assert.True(prev[k] <= key[k], "order " + order + " well " + i + " " + c.Name);
					}
					Assert.True(order != 2 || String.Compare(prevName, c.Name) <= 0, c.Name);
					prev = key;
					prevName = c.Name;
				}
			}
			Find<RadioButton>(cp, "radioButton2").Checked = true;               // sorted by saturation
			Find<ComboBox>(cp, "cbxSortOrder").SelectedIndex = 2;
			// The web palette has 14 columns of 16-pixel wells; by name it starts at AliceBlue,
			// and well 139 holds YellowGreen.
			ClickWell(cp, 0, 14, 16, 16);
			Assert.Equal(Color.AliceBlue, cp.Color);
			ClickWell(cp, 139, 14, 16, 16);
			Assert.Equal(Color.YellowGreen, cp.Color);
		});
	}

	[Fact]
	public void CustomColorsArePaddedChosenRemovedAndRefilled()
	{
		BranodexColorPicker cp = new BranodexColorPicker();
		// Three colours are given, and the picker pads the list to 16 with White.
		cp.CustomColors = new[] { Color.Red, Color.Green, Color.Blue };
		RunModal(cp, delegate
		{
			Control wells = Find<Control>(cp, "pictCustomSwatches");
			BranodexButton add = Find<BranodexButton>(cp, "btnAddCustom"), remove = Find<BranodexButton>(cp, "btnRemoveCustom");
			Assert.Equal(16, cp.CustomColors.Length);
			Assert.Equal(Color.White, cp.CustomColors[15]);
			// Custom slots are 25 pixels apart, so x = 35 is the second slot, Green; a filled slot
			// turns Remove on and Add off.
			Click(wells, 25 + 10, 10);
			Assert.Equal(Color.Green, cp.Color);
			Assert.True(remove.Enabled);
			Assert.False(add.Enabled);
			remove.PerformClick();
			// Removing leaves White in slot 1, and Add then fills that same slot with the current
			// colour, Aqua.
			Assert.Equal(Color.White, cp.CustomColors[1]);
			Assert.True(add.Enabled);
			Find<ComboBox>(cp, "cbxSortOrder").SelectedIndex = 2;
			ClickWell(cp, 0, 8, 27, 30);                                         // Aqua
			add.PerformClick();
			Assert.Equal(Color.Aqua, cp.CustomColors[1]);
			Click(wells, 10, 20 + 10);                                           // an empty slot
			// y = 30 is the second row of 20-pixel slots, and an empty slot leaves Remove off.
			Assert.False(remove.Enabled);
			Key(wells, Keys.Up);                                                 // back to the first slot
			Assert.Equal(Color.Red, cp.Color);
		});
	}

	[Fact]
	public void APressAloneSelectsAWellAndLetsGoOfThePointer()
	{
		// Under Mono the Enter handlers' BorderStyle change recreates the window during the press,
		// so the release can be lost.
		BranodexColorPicker cp = new BranodexColorPicker();
		cp.CustomColors = new[] { Color.Red, Color.Green };
		RunModal(cp, delegate
		{
			Find<ComboBox>(cp, "cbxSortOrder").SelectedIndex = 2;               // sort by name: Aqua first
			Control[] wells = { Find<Control>(cp, "pictColorSwatches"), Find<Control>(cp, "pictCustomSwatches") };
			Color[] colors = { Color.Aqua, Color.Green };
			// x = 10 lands in the first swatch well and x = 35 in the second custom slot, matching
			// Aqua and Green.
			for (int i = 0; i < 2; i++)
			{
				wells[i].Capture = true;                                         // as the press does
				Raise(wells[i], "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 10 + 25 * i, 10, 0));
				Assert.Equal(colors[i], cp.Color);
				// No release follows, so the press handler itself has to let go of the capture.
				Assert.False(wells[i].Capture);
			}
		});
	}

	[Fact]
	public void FontPickerLoadsTheGivenFontAndTakesOtherColoursFromTheColorPicker()
	{
		BranodexFontPicker fp = new BranodexFontPicker();
		string family = FontFamily.Families[0].Name;
		fp.SelectedFont = new Font(family, 14f, FontStyle.Italic | FontStyle.Underline);
		fp.TextFGColor = Color.FromArgb(1, 2, 3);
		// nestedError is static and shared between tests, so it is cleared before this run.
		nestedError = null;
		Color shown = Color.Empty;
		RunModal(fp, delegate
		{
			ComboBox fg = Find<ComboBox>(fp, "cbxFGColor");
			// Style index 1 is Italic, and Underline comes back through its checkbox.
			Assert.Equal(1, Find<ComboBox>(fp, "cbxFontStyle").SelectedIndex);
			Assert.True(Find<CheckBox>(fp, "chkBoxUnderline").Checked);
			Assert.Equal("14", Find<ComboBox>(fp, "cbxFontSize").Text);
			Assert.Equal(17, fg.Items.Count);                                     // the custom colour is "Other"
			Assert.Equal(16, fg.SelectedIndex);
			// Set up before each Other button click, which blocks until the nested picker closes.
			// The nested picker opens on the current custom foreground colour, which is captured
			// in shown and checked after the outer dialog returns.
			WhenOpen<BranodexColorPicker>(delegate(BranodexColorPicker cp)
			{
				shown = cp.Color;
				Find<ComboBox>(cp, "cbxSortOrder").SelectedIndex = 2;
				ClickWell(cp, 0, 8, 27, 30);
				Find<BranodexButton>(cp, "btnOK").PerformClick();
			});
			Find<BranodexButton>(fp, "btnOtherFG").PerformClick();
			// Choosing a listed colour drops the Other entry from the list again.
			Assert.Equal(Color.Aqua, fp.TextFGColor);                             // a basic colour again
			Assert.Equal(16, fg.Items.Count);
			Assert.Equal(Color.Aqua, Find<TextBox>(fp, "textBoxSample").ForeColor);
			WhenOpen<BranodexColorPicker>(delegate(BranodexColorPicker cp)
			{
				Find<BranodexButton>(cp, "btnCancel").PerformClick();
			});
			Find<BranodexButton>(fp, "btnOtherBG").PerformClick();
			Assert.Equal(Color.White, fp.TextBGColor);
			Find<BranodexButton>(fp, "btnOK").PerformClick();
		});
		Assert.Null(nestedError);
		Assert.Equal(Color.FromArgb(1, 2, 3).ToArgb(), shown.ToArgb());
		Assert.Equal(FontStyle.Italic | FontStyle.Underline, fp.SelectedFont.Style);
		Assert.Equal(14f, fp.SelectedFont.Size);
	}

	[Fact]
	public void CharacterGridKeysStopAtEdgesDragFollowsAndCancelReturnsCancel()
	{
		BranodexCharacterPicker chp = new BranodexCharacterPicker();
		chp.Character = 'A';                                                     // row 2, column 1
		DialogResult r = RunModal(chp, delegate
		{
			Control grid = Find<Control>(chp, "frameChars");
			// Three Ups from row 2 stop at row 0, and two Lefts from column 1 stop at column 0,
			// leaving code 32, a space.
			Keys[] keys = { Keys.Up, Keys.Up, Keys.Up, Keys.Left, Keys.Left };
			foreach (Keys k in keys) Key(grid, k);
			Assert.Equal(' ', chp.Character);
			// A press at (5,5) followed by a drag to column 15, row 13 gives (13 + 2) × 16 + 15 =
			// 255, and the code label follows the drag.
			Raise(grid, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
			Raise(grid, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 15 * 28 + 5, 13 * 24 + 5, 0));
			Assert.Equal((char)255, chp.Character);
			Assert.Equal("Character code: 255 (0xFF)", Find<Label>(chp, "labelCharCode").Text);
			Raise(grid, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 448, 336, 0));   // the frame's last pixel column and row
			Assert.Equal((char)255, chp.Character);
			// A move past the right edge, the release and a move with no button all leave 255;
			// Down and Right then stop at the last cell.
			Raise(grid, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 500, 5, 0));
			Raise(grid, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
			Raise(grid, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, 5, 5, 0));
			Assert.Equal((char)255, chp.Character);
			Key(grid, Keys.Down);
			Key(grid, Keys.Right);
			Assert.Equal((char)255, chp.Character);
			ComboBox fonts = Find<ComboBox>(chp, "cbxFonts");
			// A font chosen in the box is read back as FontName.
			fonts.SelectedIndex = fonts.Items.Count - 1;
			Assert.Equal(fonts.SelectedItem, chp.FontName);
			Find<BranodexButton>(chp, "btnCancel").PerformClick();
		});
		Assert.Equal(DialogResult.Cancel, r);
	}
}
