/*
 * Tests BranodexGridView, built as designer code builds it: BeginInit, columns, EndInit, then rows
 * added through Items. Grid row 0 is the header, so item i sits at grid row i + 1, and events and
 * SelectedIndex report item indexes. The tests follow that mapping through clicks, selection,
 * moves, removal, rebuilds and IndexOf. Other tests cover header and cell styles, the editor each
 * column kind shares across its cells, and the design-time columns editor and type converter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Windows.Forms;
using QuasaVan.Tools;
using QuasaVan.Tools.Win32;
using Xunit;

public class GridTests
{
	/// <summary>
	/// Win32 mouse message numbers, sent straight to the grid's handle to stand in for real clicks.
	/// </summary>
	const int WM_LBUTTONDOWN = 0x201, WM_LBUTTONUP = 0x202, WM_LBUTTONDBLCLK = 0x203;

	/// <summary>
	/// The fixed width of 70 is what the click helper sums to find each column's x position.
	/// </summary>
	static BranodexGridColumn Col(string text, ColumnType type)
	{
		BranodexGridColumn c = new BranodexGridColumn();
		c.Text = text;
		c.ColumnType = type;
		c.Width = 70;
		return c;
	}

	/// <summary>A grid with one column of each kind, built as designer code builds it, and two rows.</summary>
	static BranodexGridView MakeGrid()
	{
		BranodexGridView grid = new BranodexGridView();
		grid.Size = new Size(420, 200);
		grid.BeginInit();
		// No blank rows before the items, so item 0 is grid row 1.
		grid.InitialDataRows = 0;
		BranodexGridColumn combo = Col("Kind", ColumnType.ComboBox), num = Col("Count", ColumnType.NumericUpDown);
		combo.ComboBoxItems = new string[] { "Fruit", "Nut" };
		num.Maximum = 50;
		num.DecimalPlaces = 1;
		grid.Columns.AddRange(new BranodexGridColumn[] { Col("Name", ColumnType.Text), combo,
			Col("Date", ColumnType.DateTimePicker), num, Col("Time", ColumnType.TimePicker) });
		grid.EndInit();
		DateTime d = new DateTime(2024, 5, 6, 7, 8, 0);
		// The first item fills all five cells with typed values; the second gives only Name and
		// Kind, so its later cells start with no value.
		grid.Items.Add(new BranodexGridItem(new object[] { "apple", "Fruit", d, 3m, d }));
		grid.Items.Add(new BranodexGridItem(new string[] { "Almond", "Nut" }));
		return grid;
	}

	/// <summary>
	/// Packs a point into an lParam as mouse messages carry it, y in the high 16 bits and x in the
	/// low: (75, 43) gives 43 * 65536 + 75 = 2818123.
	/// </summary>
	static int Lp(Point p) { return (p.Y << 16) | p.X; }

	[Fact]
	public void GridOnFormEditsSelectsAndDoubleClicks()
	{
		BranodexGridView grid = MakeGrid();
		Form form = new Form();
		form.ClientSize = grid.Size;
		form.Controls.Add(grid);
		List<string> seen = new List<string>();
		grid.SelectionChanged += delegate(object s, SelectionChangedEventArgs e) { seen.Add("sel " + e.StartRow); };
		grid.SubItemChanged += delegate(object s, SubItemChangedEventArgs e) { seen.Add("changed " + e.Row + "," + e.Column + " " + e.OldValue); };
		grid.SubItemDoubleClick += delegate(object s, SubItemDoubleClickEventArgs e) { seen.Add("dbl " + e.Row + "," + e.Column); };
		Exception error = null;
		DateTime d2 = new DateTime(2025, 1, 2, 3, 4, 0);
		// The clicks run in Shown so the grid has a handle inside Application.Run's loop. Any
		// exception is kept and rethrown after Run returns, and Close always ends the loop.
		form.Shown += delegate
		{
			try
			{
				// Click each cell of the second row: the row is selected once and each cell's
				// editor is laid over it; a new value in the editor changes the sub item.
				int rowH = grid.Font.Height + 6;
				BranodexGridColumnCollection c = grid.Columns;
				// Aims 5 px into column col and 3 px into row: with a font height of 13 (rowH 19),
				// row 2, column 2 gives x = 5 + 70 + 70 = 145 and y = 41. wParam is 1 (left button
				// down) except on button-up.
				Action<int, int, int> send = delegate(int msg, int row, int col)
				{
					int x = 5;
					for (int i = 0; i < col; i++) x += c[i].Width;
					WinApi.SendMessage(grid.Handle, msg, msg == WM_LBUTTONUP ? 0 : 1, Lp(new Point(x, rowH * row + 3)));
				};
				Action<int, int> click = delegate(int row, int col) { send(WM_LBUTTONDOWN, row, col); send(WM_LBUTTONUP, row, col); };
				click(2, 0);
				// The first click on a cell lays the column's text editor over it.
				Assert.True(c[0].TextEditor.Control.Visible);
				c[0].TextEditor.Control.Text = "pear";
				click(2, 1);
				c[1].ComboBoxEditor.Control.SelectedIndex = 0;
				click(2, 2);
				c[2].DateTimeEditor.Control.Value = d2;
				click(2, 3);
				c[3].NumericUpDownEditor.Control.Value = 12.5m;
				click(2, 4);
				c[4].TimeEditor.Control.Value = d2;
				// A double-click on the first row's Name cell.
				click(1, 0);
				// A down, up, double-click, up sequence, as the window system delivers a
				// double-click.
				send(WM_LBUTTONDBLCLK, 1, 0);
				send(WM_LBUTTONUP, 1, 0);
			}
			catch (Exception ex) { error = ex; }
			form.Close();
		};
		Application.Run(form);
		if (error != null) throw error;
		// Selecting grid row 2 reports item 1. Each cell edit then reports its old value, which is
		// empty for the three cells the second item never set. Clicking row 1 selects item 0, and
		// the double-click reports item 0, column 0.
		Assert.Equal(new[] { "sel 1", "changed 1,0 Almond", "changed 1,1 Nut", "changed 1,2 ", "changed 1,3 ",
			"changed 1,4 ", "sel 0", "dbl 0,0" }, seen);
		Assert.Equal(new object[] { "pear", "Fruit", d2, 12.5m, d2 }, grid.Items[1].SubItems.Values);
		// Choosing index 0 in the combo editor is also stored on the sub item as its selected
		// index.
		Assert.Equal(0, grid.Items[1].SubItems[1].SelectedIndex);
		Assert.Equal(0, grid.SelectedIndex);
		Assert.Same(grid.Items[0], grid.SelectedItem);
		form.Dispose();
	}

	[Fact]
	public void RowsFollowItemsThroughInsertRemoveMoveAndRebuild()
	{
		BranodexGridView grid = MakeGrid();
		grid.Items.Add(new BranodexGridItem(new string[] { "cherry" }));
		// Lists column 0 from grid row 1 on, marking with "!" any item whose Index no longer
		// equals its position, so a stale index after a move shows as "apple! Almond".
		Func<string> rows = delegate
		{
			string s = "";
			for (int r = 1; r < grid.RowsCount; r++) s += grid[r, 0].Value + (grid.Items[r - 1].Index == r - 1 ? " " : "! ");
			return s.Trim();
		};
		Assert.Equal("apple Almond cherry", rows());
		int selections = 0;
		grid.SelectionChanged += delegate { selections++; };
		// Grid row 3 is item 2 (cherry).
		grid.Selection.SelectRow(3, true);
		Assert.Equal(1, selections);
		Assert.Equal(2, grid.SelectedIndex);

		// Cherry moves from item 2 to item 1 and the selection follows it, to grid row 2.
		Assert.True(grid.Items[2].MoveUp());
		Assert.Equal("apple cherry Almond", rows());
		Assert.Equal(1, grid.SelectedIndex);
		Assert.True(grid.Selection.IsSelectedRow(2));
		// The last item can't move down, so MoveDown returns false and nothing changes.
		Assert.False(grid.Items[2].MoveDown());
		Assert.True(grid.Items[0].MoveDown());
		Assert.Equal("cherry apple Almond", rows());
		Assert.True(grid.Selection.IsSelectedRow(1));
		Assert.Equal(0, grid.SelectedIndex);

		// With "cherry apple Almond" this removes apple, so the number is taken as an item index.
		grid.RemoveRow(1);
		Assert.Equal("cherry Almond", rows());
		grid.Items[1].SubItems[0].Text = "walnut";
		Assert.Equal("walnut", grid[2, 0].Value);
		// Values shorter than the row sets the first cells and leaves the rest.
		grid.Items[1].SubItems.Values = new object[] { "pecan" };
		Assert.Equal("pecan", grid[2, 0].Value);
		Assert.Equal("Nut", grid[2, 1].Value);
		grid.Items[1].SubItems[0].Text = "walnut";
		grid.RemoveRow(grid.Items[0]);
		Assert.Equal("walnut", rows());
		// The selected item (cherry) was removed, leaving nothing selected.
		Assert.Equal(-1, grid.SelectedIndex);

		// Rebuilding the grid (Clear, new columns, EndInit) starts again from the initial blank rows.
		grid.Clear();
		grid.InitialDataRows = 2;
		grid.Columns.Add(Col("Only", ColumnType.Text));
		grid.EndInit();
		grid.Items.Add(new BranodexGridItem(new string[] { "fig" }));
		Assert.Equal(3, grid.Items.Count);
		// The header, the two initial blank rows and fig; the blank rows count as items, which
		// puts fig at index 2. Their empty values fall away when rows() trims its result.
		Assert.Equal(4, grid.RowsCount);
		Assert.Equal("fig", rows());
		Assert.Equal(2, grid.IndexOf("fig"));
		selections = 0;
		// Selecting a blank initial row still raises SelectionChanged once.
		grid.Selection.SelectRow(1, true);
		Assert.Equal(1, selections);
	}

	[Fact]
	public void IndexOfMatchesCaseAndSubItemAndReadsTheCells()
	{
		BranodexGridView grid = MakeGrid();
		// The one-argument form searches column 0 and matches case.
		Assert.Equal(1, grid.IndexOf("Almond"));
		Assert.Equal(-1, grid.IndexOf("almond"));
		// With false, case is ignored and ALMOND finds Almond; with true it does not.
		Assert.Equal(1, grid.IndexOf("ALMOND", 0, false));
		Assert.Equal(-1, grid.IndexOf("ALMOND", 0, true));
		// The column argument moves the search to Kind, where nut matches Nut.
		Assert.Equal(1, grid.IndexOf("nut", 1, false));
		Assert.Equal(-1, grid.IndexOf("apple", 1, false));
		// Setting the cell directly is enough for IndexOf to find the new text, since it reads the
		// cells themselves.
		grid[1, 0].Value = "banana";
		Assert.Equal(0, grid.IndexOf("banana"));
		Assert.Equal(-1, grid.IndexOf("apple"));

		// EnsureVisible scrolls to the found item's row, below the header.
		for (int i = 0; i < 20; i++) grid.Items.Add(new BranodexGridItem(new string[] { "n" + i }));
		Assert.False(grid.IsCellVisible(new SourceGrid.Position(22, 0), false));
		grid.EnsureVisible(grid.Items[grid.IndexOf("n19")]);
		Assert.True(grid.IsCellVisible(new SourceGrid.Position(22, 0), false));
		Assert.False(grid.IsCellVisible(new SourceGrid.Position(1, 0), true));
	}

	[Fact]
	public void StylesReachHeaderAndCellViews()
	{
		BranodexGridView grid = new BranodexGridView();
		grid.BeginInit();
		grid.RowBackColor = Color.Honeydew;
		grid.Columns.Add(Col("A", ColumnType.Text));
		grid.Columns.Add(Col("B", ColumnType.ComboBox));
		grid.EndInit();
		// No items were added, so this row and grid row 2 are the grid's default initial blank
		// rows, styled by RowBackColor set during init.
		Assert.Equal(Color.Honeydew, grid[1, 0].View.BackColor);
		grid.HeaderBackColor = Color.Red;
		grid.HeaderForeColor = Color.Blue;
		// The header cell's view is a ColumnHeader, whose background object carries the header
		// colour.
		SourceGrid.Cells.Views.ColumnHeader header = (SourceGrid.Cells.Views.ColumnHeader)grid[0, 1].View;
		Assert.Equal(Color.Red, header.Background.BackColor);
		Assert.Equal(Color.Blue, header.ForeColor);
		// A row's own colour gives its cells views of their own, of the same kind as before.
		grid.Items[0].BackColor = Color.Yellow;
		Assert.Equal(Color.Yellow, grid.Items[0].SubItems[0].BackColor);
		Assert.IsType<SourceGrid.Cells.Views.ComboBox>(grid[1, 1].View);
		Assert.Equal(Color.Yellow, grid[1, 1].View.BackColor);
		// The other rows keep the grid-wide colour.
		Assert.Equal(Color.Honeydew, grid[2, 0].View.BackColor);
		// Returns the cell to the grid's shared row view, dropping the row's own colour.
		grid.Items[0].SubItems[0].SetDefaultView();
		Assert.Equal(Color.Honeydew, grid[1, 0].View.BackColor);
		// A row styled before it joins the grid takes its styles along.
		BranodexGridItem styled = new BranodexGridItem(new string[] { "s", "t" });
		styled.BackColor = Color.Pink;
		styled.ForeColor = Color.Navy;
		grid.Items.Add(styled);
		Assert.Equal(Color.Pink, styled.SubItems[0].Cell.View.BackColor);
		Assert.Equal(Color.Navy, styled.SubItems[1].Cell.View.ForeColor);
	}

	[Fact]
	public void EachColumnKindGetsItsEditorWithTheColumnSettings()
	{
		BranodexGridView grid = MakeGrid();
		BranodexGridColumnCollection c = grid.Columns;
		// Editors belong to the column and are shared by every cell in it, hence the same
		// instance.
		Assert.Same(c[0].TextEditor, grid[1, 0].Editor);
		Assert.Same(c[1].ComboBoxEditor, grid[1, 1].Editor);
		Assert.Same(c[2].DateTimeEditor, grid[1, 2].Editor);
		Assert.Same(c[3].NumericUpDownEditor, grid[1, 3].Editor);
		Assert.Same(c[4].TimeEditor, grid[1, 4].Editor);
		Assert.Equal(ComboBoxStyle.DropDownList, c[1].ComboBoxEditor.Control.DropDownStyle);
		Assert.Equal(2, c[1].ComboBoxEditor.Control.Items.Count);
		// Nut is entry 1 of Kind's items; a text column reports -1.
		Assert.Equal(1, grid.Items[1].SubItems[1].SelectedIndex);
		Assert.Equal(-1, grid.Items[1].SubItems[0].SelectedIndex);
		Assert.Equal(DateTimePickerFormat.Time, c[4].TimeEditor.Control.Format);
		NumericUpDown upDown = c[3].NumericUpDownEditor.Control;
		Assert.Equal(50m, upDown.Maximum);
		Assert.Equal(1, upDown.DecimalPlaces);
		Assert.Equal(3m, grid.Items[0].SubItems[3].Value);

		// Settings changed after the grid is built reach the editors; a value left in the editor by
		// an earlier edit and outside the new range is pulled in without touching any row.
		upDown.Value = 40m;
		c[3].Maximum = 20;
		c[3].Hexadecimal = true;
		Assert.Equal(20m, upDown.Value);
		Assert.True(upDown.Hexadecimal);
		c[1].AllowComboBoxEdit = true;
		c[1].ComboBoxItems = new string[] { "Fruit", "Nut", "Seed" };
		Assert.Equal(ComboBoxStyle.DropDown, c[1].ComboBoxEditor.Control.DropDownStyle);
		Assert.Equal(3, c[1].ComboBoxEditor.Control.Items.Count);
		Assert.Equal(3m, grid.Items[0].SubItems[3].Value);

		// A read-only text column gets no editor.
		grid.Clear();
		BranodexGridColumn ro = Col("Fixed", ColumnType.Text);
		ro.ReadOnly = true;
		grid.Columns.Add(ro);
		grid.EndInit();
		grid.Items.Add(new BranodexGridItem(new string[] { "x" }));
		Assert.Null(grid[1, 0].Editor);
	}

	[Fact]
	public void SelectionSetsSelectedItemsAndSkipsTheHeader()
	{
		BranodexGridView grid = MakeGrid();
		List<int> rows = new List<int>();
		grid.SelectionChanged += delegate(object s, SelectionChangedEventArgs e) { rows.Add(e.StartRow); };
		grid.Selection.SelectRow(2, true);
		// Selecting grid row 2 reports item 1 as StartRow.
		Assert.Equal(new[] { 1 }, rows);
		Assert.Same(grid.Items[1], grid.SelectedItem);
		Assert.Equal(1, grid.SelectedItems.Count);
		Assert.Same(grid.Items[1], grid.SelectedItems[0]);
		Assert.Same(grid, grid.SelectedItems.Parent);
		Assert.Same(grid, new BranodexSelectedGridSubItemCollection(grid).Parent);
		grid.Selection.SelectRow(1, true);
		Assert.Equal(new[] { 1, 0 }, rows);
		Assert.Same(grid.Items[0], grid.SelectedItems[0]);
		// Unselecting alone raises nothing and leaves the item collection as it was.
		grid.Selection.ResetSelection();
		Assert.Equal(2, rows.Count);
		grid.SelectedIndex = 1;
		Assert.Equal(1, grid.SelectedIndex);
		// Item 5 does not exist with two items, so the assignment is ignored and the index stays
		// 1.
		grid.SelectedIndex = 5;
		Assert.Equal(1, grid.SelectedIndex);
	}

	/// <summary>
	/// Opens the base editor's protected CreateInstance and SetItems to the test.
	/// </summary>
	class ColumnsEditor : BranodexGridColumnsEditor
	{
		public object Make() { return CreateInstance(CollectionItemType); }
		public object Set(object c, object[] items) { return SetItems(c, items); }
	}

	[Fact]
	public void DesignTimeEditorAndConverterMakeColumns()
	{
		object made = new ColumnsEditor().Make();
		Assert.IsType<BranodexGridColumn>(made);
		TypeConverter conv = TypeDescriptor.GetConverter(typeof(BranodexGridColumn));
		Assert.True(conv.CanConvertTo(typeof(InstanceDescriptor)));
		InstanceDescriptor d = (InstanceDescriptor)conv.ConvertTo(made, typeof(InstanceDescriptor));
		Assert.IsType<BranodexGridColumn>(d.Invoke());
		// IsComplete false means the descriptor's constructor call alone does not rebuild the
		// column, so designer code must also write its properties.
		Assert.False(d.IsComplete);
		// The editor puts its columns in through IList.Add.
		BranodexGridView grid = new BranodexGridView();
		ColumnsEditor ed = new ColumnsEditor();
		// Both columns go into the grid's collection, which numbers them and sets their grid.
		ed.Set(grid.Columns, new object[] { made, ed.Make() });
		Assert.Equal(1, grid.Columns[1].Index);
		Assert.Same(grid, grid.Columns[1].BranodexGridView);
	}
}
