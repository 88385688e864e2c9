using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using QuasaVan.Tools;
using Xunit;

public class PickerTests
{
	// Shows a dialog modally, lets act drive it once it is on screen, and returns its result.
	internal static DialogResult RunModal(Form f, Action act)
	{
		Exception err = null;
		f.Shown += delegate
		{
			f.BeginInvoke((MethodInvoker)delegate
			{
				try { act(); }
				catch (Exception ex) { err = ex; }
				if (f.Visible) f.Close();
			});
		};
		DialogResult r = f.ShowDialog();
		if (err != null) throw new Exception("while driving " + f.GetType().Name, err);
		return r;
	}

	internal static T Find<T>(Form f, string name) where T : Control
	{
		return (T)f.Controls.Find(name, true)[0];
	}

	// Raises a protected OnXxx of a control, as the control does for a mouse or key event.
	internal static void Raise(Control c, string method, EventArgs e)
	{
		c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { e.GetType() }, null).Invoke(c, new object[] { e });
	}

	internal static void Click(Control c, int x, int y)
	{
		MouseEventArgs m = new MouseEventArgs(MouseButtons.Left, 1, x, y, 0);
		Raise(c, "OnMouseDown", m);
		Raise(c, "OnMouseUp", m);
	}

	internal static void Key(Control c, Keys k)
	{
		Raise(c, "OnKeyDown", new KeyEventArgs(k));
	}

	[Fact]
	public void ColorPickerReturnsSwatchRgbAndCustomColors()
	{
		BranodexColorPicker cp = new BranodexColorPicker();
		DialogResult r = RunModal(cp, delegate
		{
			Find<ComboBox>(cp, "cbxSortOrder").SelectedIndex = 2;    // sort by name: Aqua first
			Click(Find<Control>(cp, "pictColorSwatches"), 10, 10);
			Assert.Equal(Color.Aqua, cp.Color);
			Find<BranodexButton>(cp, "btnAddCustom").PerformClick();
			Find<TextBox>(cp, "textBoxRed").Text = "10";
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
			Find<ComboBox>(fp, "cbxFontStyle").SelectedIndex = 2;
			Find<ComboBox>(fp, "cbxFontSize").Text = "12";
			Find<CheckBox>(fp, "chkBoxStrikeout").Checked = true;
			Find<CheckBox>(fp, "chkBoxUnderline").Checked = true;
			Find<ComboBox>(fp, "cbxFGColor").SelectedIndex = 9;
			Find<ComboBox>(fp, "cbxBGColor").SelectedIndex = 11;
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
	public void CharacterPickerReturnsTheCellClickedThenMovedByKeys()
	{
		BranodexCharacterPicker chp = new BranodexCharacterPicker();
		DialogResult r = RunModal(chp, delegate
		{
			Control grid = Find<Control>(chp, "frameChars");
			Click(grid, 2 * 28 + 5, 3 * 24 + 5);                     // row 3, col 2: (3+2)*16+2 = 'R'
			Key(grid, Keys.Right);
			Raise(grid, "OnDoubleClick", EventArgs.Empty);
		});
		Assert.Equal(DialogResult.OK, r);
		Assert.Equal('S', chp.Character);
	}
}
