// One form that hosts the library's controls as a program would: a menu bar whose commands open
// each dialog, a tab control with a grid and a bar of buttons, a progress bar and a picture box,
// all in one GalveVel theme. What a dialog returns is written to the console.
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using QuasaVan.Tools;
using TabPage = QuasaVan.Tools.TabPage;

/// <summary>
/// Builds every control in the constructor, wires menu commands and button clicks to anonymous
/// delegates, then docks the controls and themes the form. Each dialog command goes through Show,
/// which names the property holding the dialog's answer as a string and reads it back by
/// reflection. The one GalveVel instance is passed to every dialog, the message box and the
/// preview, so they share the form's colours.
/// </summary>
class ExampleForm : Form
{
	GalveVel skin = new GalveVel();
	DalriViaBar menuBar = new DalriViaBar();
	BranodexTabControl tabs = new BranodexTabControl();
	BranodexGridView grid = new BranodexGridView();
	BranodexControlBar buttons = new BranodexControlBar();
	BranodexProgressBar progress = new BranodexProgressBar();
	BranodexPictureBox picture = new BranodexPictureBox();

	ExampleForm()
	{
		Text = "QuasaVan.Tools example";
		ClientSize = new Size(560, 380);
		skin.BackColor = Color.FromArgb(236, 240, 248);
		skin.TabBackColor = Color.FromArgb(200, 214, 240);
		skin.TabInactiveTextColor = Color.Black;

		menuBar.Dock = DockStyle.Top;
		menuBar.MenuCmds.Add(new MenuCmd("&File...", delegate { Show(new BranodexFilePicker(), "FileName"); }));
		menuBar.MenuCmds.Add(new MenuCmd("F&older...", delegate { Show(new BranodexFolderPicker(), "Path"); }));
		menuBar.MenuCmds.Add(new MenuCmd("&New folder...", delegate { Show(new FormNewFolder(), "Folder"); }));
		menuBar.MenuCmds.Add(new MenuCmd("Fo&nt...", delegate { Show(new BranodexFontPicker(), "SelectedFont"); }));
		menuBar.MenuCmds.Add(new MenuCmd("&Colour...", delegate { Show(new BranodexColorPicker(), "Color"); }));
		menuBar.MenuCmds.Add(new MenuCmd("C&haracter...", delegate { Show(new BranodexCharacterPicker(), "Character"); }));
		menuBar.MenuCmds.Add(new MenuCmd("&Message", delegate {
			Console.WriteLine("Message box: " + Methods.MessageBox("Keep the changes?", "Example", MessageBoxButtons.YesNo, MessageBoxIcon.Question, skin));
		}));
		menuBar.MenuCmds.Add(new MenuCmd("&Preview...", delegate { Preview(); }));

		grid.Dock = DockStyle.Fill;
		grid.Size = new Size(556, 320);
		// Columns are set up between BeginInit and EndInit, and rows are added only after EndInit.
		grid.BeginInit();
		grid.InitialDataRows = 0;
		BranodexGridColumn name = new BranodexGridColumn(), kind = new BranodexGridColumn(), count = new BranodexGridColumn();
		name.Text = "Name";
		kind.Text = "Kind";
		kind.ColumnType = ColumnType.ComboBox;
		kind.ComboBoxItems = new string[] { "Fruit", "Nut" };
		count.Text = "Count";
		count.ColumnType = ColumnType.NumericUpDown;
		grid.Columns.AddRange(new BranodexGridColumn[] { name, kind, count });
		grid.EndInit();
		// Each item lands on the grid row after its index, below the header: Apple at index 0 is
		// row 1, Almond at index 1 is row 2.
		grid.Items.Add(new BranodexGridItem(new object[] { "Apple", "Fruit", 3m }));
		grid.Items.Add(new BranodexGridItem(new object[] { "Almond", "Nut", 12m }));
		grid.SubItemChanged += delegate(object s, SubItemChangedEventArgs e) {
			Console.WriteLine("Row " + e.Row + ", column " + e.Column + " was " + e.OldValue);
		};

		buttons.Dock = DockStyle.Top;
		buttons.Size = new Size(556, 30);
		buttons.DropMenuIfNeeded = true;
		BranodexButton step = new BranodexButton(), drop = new BranodexButton();
		// The chained assignment gives both buttons the same 70 by 24 size.
		step.Size = drop.Size = new Size(70, 24);
		step.Text = "&Step";
		step.Click += delegate { progress.PerformStep(); };
		drop.Text = "&Reset";
		drop.Style = BranodexButtonStyle.DropCombo;
		// A click on the button resets the bar, while the drop-down's Fill command sets it to the
		// maximum.
		drop.Click += delegate { progress.Value = progress.Minimum; };
		drop.ContextMenuDrop = new BranodexContextMenu();
		drop.ContextMenuDrop.MenuCmds.Add(new MenuCmd("Fill", delegate { progress.Value = progress.Maximum; }));
		buttons.AddAtEnd(step);
		buttons.AddAtEnd(drop);

		progress.Dock = DockStyle.Bottom;
		progress.Step = 10;
		picture.Dock = DockStyle.Fill;
		picture.BorderStyle = BorderStyle.Fixed3D;
		picture.Image = SystemIcons.Information.ToBitmap();
		picture.ToolTipText = "An image inside its border";

		TabPage data = new TabPage(), tools = new TabPage();
		data.Text = "&Data";
		data.Controls.Add(grid);
		tools.Text = "&Tools";
		tools.Controls.Add(picture);
		tools.Controls.Add(progress);
		// Docked controls are laid out from the last added back to the first, so the buttons take
		// the top and the progress bar the bottom before the picture fills the rest.
		tools.Controls.Add(buttons);
		tabs.Dock = DockStyle.Fill;
		tabs.TabPages.AddRange(new TabPage[] { data, tools });

		Controls.Add(tabs);
		// Added after the tabs, so the menu bar docks first and the tabs fill the area below it.
		Controls.Add(menuBar);
		// Called once the whole control tree is built.
		Methods.PropogateSkin(this, skin);
	}

	// Shows a dialog in the theme and writes the property that holds its answer.
	void Show(Form dialog, string answer)
	{
		DialogResult result = Methods.ShowDialog(dialog, skin);
		// The answer name must match a public property of the dialog exactly, since GetProperty
		// returns null for any other name and GetValue would then throw.
		Console.WriteLine(dialog.GetType().Name + ": " + result + ", " + answer + " = " + dialog.GetType().GetProperty(answer).GetValue(dialog, null));
	}

	// Previews a two-page document.
	void Preview()
	{
		PrintDocument doc = new PrintDocument();
		int page = 0;
		// Resetting the counter here restarts the numbering each time the document is rendered
		// again.
		doc.BeginPrint += delegate { page = 0; };
		doc.PrintPage += delegate(object s, PrintPageEventArgs e) {
			e.Graphics.DrawString("Page " + (++page), Font, Brushes.Black, e.MarginBounds.Location);
			// The first call draws "Page 1" and leaves page at 1, so more pages follow, and the
			// second draws "Page 2" and stops.
			e.HasMorePages = page < 2;
		};
		BranodexPrintPreviewDialog dialog = new BranodexPrintPreviewDialog();
		dialog.Document = doc;
		Methods.ShowDialog(dialog, skin);
	}

	/// <summary>
	/// Windows Forms and its common dialogs need a single-threaded apartment on the UI thread.
	/// </summary>
	[STAThread]
	static void Main()
	{
		Application.Run(new ExampleForm());
	}
}
