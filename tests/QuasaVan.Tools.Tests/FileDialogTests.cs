/*
 * Tests the file picker, folder picker and new-folder form against a temporary tree holding a.txt,
 * b.log, e.md and a "sub" folder with c.txt and d.log. xUnit builds a new instance for each test,
 * so each test gets its own tree, and Dispose removes it. Run shows a dialog modally, runs the
 * test's steps once it is shown, answers any other modal form with its accept button, and closes
 * everything after 8 s. Assertions made inside the dialog are caught and rethrown after ShowDialog
 * returns. Controls are reached by name through Find.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using QuasaVan.Tools;
using Xunit;

public class FileDialogTests : IDisposable
{
	/// <summary>
	/// The "N" format gives 32 hex digits with no hyphens, so every instance works in a fresh
	/// folder.
	/// </summary>
	readonly string _dir = Path.Combine(Path.GetTempPath(), "qvfd" + Guid.NewGuid().ToString("N"));
	readonly string _sub;

	public FileDialogTests()
	{
		_sub = Path.Combine(_dir, "sub");
		Directory.CreateDirectory(_sub);
		File.WriteAllText(Path.Combine(_dir, "a.txt"), "a");
		File.WriteAllText(Path.Combine(_dir, "b.log"), "b");
		File.WriteAllText(Path.Combine(_dir, "e.md"), "e");
		File.WriteAllText(Path.Combine(_sub, "c.txt"), "c");
		File.WriteAllText(Path.Combine(_sub, "d.log"), "d");
	}

	/// <summary>
	/// Recursive, so it also removes folders a test creates, such as "New Folder".
	/// </summary>
	public void Dispose() { Directory.Delete(_dir, true); }

	/// <summary>Shows dlg modally and runs act once it is shown; any other form that opens meanwhile
	/// (a message box, a name prompt) is answered by pressing its accept button. Rethrows act's failure.</summary>
	internal static DialogResult Run(Form dlg, Action act)
	{
		Exception failure = null;
		Timer answer = new Timer { Interval = 50 };
		answer.Tick += (s, e) =>
		{
			// ToArray takes a snapshot because pressing an accept button closes forms and changes
			// OpenForms during the loop.
			foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
				if (f != dlg && f.Modal)
				{
					// A modal form without an accept button is closed instead, so a prompt cannot
					// stall the test.
					if (f.AcceptButton != null) f.AcceptButton.PerformClick(); else f.Close();
				}
		};
		Timer guard = new Timer { Interval = 8000 };
		// The ?? keeps a failure already recorded in place of the timeout.
		guard.Tick += (s, e) => { guard.Stop(); failure = failure ?? new TimeoutException(); dlg.Close(); };
		dlg.Shown += (s, e) =>
		{
			// Catching here keeps an assertion failure from being thrown inside the modal loop;
			// the dialog is then closed only if the steps have not closed it already.
			try { act(); } catch (Exception ex) { failure = ex; }
			if (failure != null && dlg.Visible) dlg.Close();
		};
		answer.Start(); guard.Start();
		DialogResult result = dlg.ShowDialog();
		// Disposing the timers stops them from ticking into later tests on the same thread.
		answer.Dispose(); guard.Dispose();
		if (failure != null) throw new Exception("in the dialog", failure);
		return result;
	}

	/// <summary>
	/// Searches all nested controls; an unknown name throws on [0] and a wrong type throws on the
	/// cast.
	/// </summary>
	internal static T Find<T>(Form f, string name) where T : Control { return (T)f.Controls.Find(name, true)[0]; }

	/// <summary>
	/// Returns the item texts in the order the view lists them.
	/// </summary>
	static string[] Names(ListView view) { return view.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray(); }

	[Fact]
	public void FilePickerOpensAFileAfterNavigating()
	{
		BranodexFilePicker picker = new BranodexFilePicker();
		picker.Filter = "Text (*.txt)|*.txt|Logs (*.log)|*.log";
		picker.FilterIndex = 1;
		picker.InitialDirectory = _dir;
		picker.CheckFileExists = true;
		DialogResult result = Run(picker, () =>
		{
			BranodexFileView view = Find<BranodexFileView>(picker, "branodexFileView1");
			// FilterIndex counts from zero here: index 1 is the "*.log" pattern, so only b.log is
			// listed beside the folder.
			Assert.Equal(new[] { "sub", "b.log" }, Names(view));
			view.CurrentFolder = _sub;                      // as a double click on "sub" does
			Find<BranodexButton>(picker, "btnUpLevel").PerformClick();
			Assert.Equal(_dir, view.CurrentFolder);
			Find<BranodexButton>(picker, "btnBack").PerformClick();
			// Back returns to sub, and Path ends with the separator.
			Assert.Equal(_sub + Path.DirectorySeparatorChar, picker.Path);
			Find<BranodexButton>(picker, "btnNewFolder").PerformClick();   // the prompt is answered "New Folder"
			Assert.True(Directory.Exists(Path.Combine(_sub, "New Folder")));
			// With the "*.log" filter and CheckFileExists on, "d" resolves to the existing d.log.
			picker.FileName = "d";
			Find<BranodexButton>(picker, "btnOpen").PerformClick();
		});
		Assert.Equal(DialogResult.OK, result);
		Assert.Equal(Path.Combine(_sub, "d.log"), picker.FileName);
		Assert.Equal("d.log", picker.DisplayName);
		picker.CheckFileExists = false;
		Timer again = new Timer { Interval = 100 };     // shown again, it starts in InitialDirectory
		// No Run here: a bare timer does the steps on the second showing, with no answering and no
		// guard.
		again.Tick += (s, e) =>
		{
			again.Stop();
			Find<BranodexFileView>(picker, "branodexFileView1").CurrentFolder = _sub;
			picker.FileName = "c";
			Find<BranodexButton>(picker, "btnOpen").PerformClick();
		};
		again.Start();
		Assert.Equal(DialogResult.OK, picker.ShowDialog());
		// CheckFileExists is off and the filter is still "*.log", so "c" becomes c.log even though
		// c.txt exists.
		Assert.Equal(Path.Combine(_sub, "c.log"), picker.FileName);
		again.Dispose();
		picker.Dispose();
	}

	[Fact]
	public void FilePickerAddsExtensionsAndRefusesMissingFiles()
	{
		BranodexFilePicker picker = new BranodexFilePicker();
		// The space after the semicolon must be tolerated: the view below lists a.txt and b.log.
		picker.Filter = "Docs (*.txt;*.log)|*.txt; *.log|All (*.*)|*.*";
		// The leading space is trimmed, as "x" later becoming x.md shows.
		picker.DefaultExt = " .md";
		picker.FileName = Path.Combine(_dir, "a");       // splits into InitialDirectory and the name box
		picker.Multiselect = true;
		picker.GalveVel = null;                          // no skin: the form's own colours
		string a = Path.Combine(_dir, "a.txt"), b = Path.Combine(_dir, "b.log");
		DialogResult result = Run(picker, () =>
		{
			BranodexFileView view = Find<BranodexFileView>(picker, "branodexFileView1");
			// The combo shows only the descriptions, not the patterns.
			Assert.Equal(new[] { "Docs (*.txt;*.log)", "All (*.*)" }, Find<ComboBox>(picker, "cbxFileType").Items.Cast<string>());
			Assert.Equal(new[] { "sub", "a.txt", "b.log" }, Names(view));
			Assert.Equal(a, picker.FileName);
			picker.FileName = "b";
			Assert.Equal(Path.Combine(_dir, "b.txt"), picker.FileName);   // first pattern, unchecked
			picker.CheckFileExists = true;
			Assert.Equal(b, picker.FileName);                             // the pattern whose file exists
			picker.FileName = "\"a\" \"c\" \"x.y\"";
			// "a" finds a.txt, "c" matches no file of either pattern and falls back to DefaultExt,
			// and "x.y" keeps its own extension.
			Assert.Equal(new[] { a, Path.Combine(_dir, "c.md"), Path.Combine(_dir, "x.y") }, picker.FileNames);
			picker.AddExtension = false;
			picker.FileName = "b";
			Assert.Equal(Path.Combine(_dir, "b"), picker.FileName);
			Find<BranodexButton>(picker, "btnOpen").PerformClick();       // missing: a message, stays open
			Assert.True(picker.Visible);
			// Index 1 is "All (*.*)", so e.md joins the list.
			picker.FilterIndex = 1;
			Assert.Equal(new[] { "sub", "a.txt", "b.log", "e.md" }, Names(view));
			picker.AddExtension = true;
			picker.CheckFileExists = false;
			picker.FileName = "x";
			Assert.Equal(Path.Combine(_dir, "x.md"), picker.FileName);     // not "x.*" from the "*.*" pattern
			picker.CheckFileExists = true;
			// Both quoted names exist, so Open accepts and FileNames keeps their order.
			picker.FileName = "\"a.txt\" \"b.log\"";
			Find<BranodexButton>(picker, "btnOpen").PerformClick();
		});
		Assert.Equal(DialogResult.OK, result);
		Assert.Equal(new[] { a, b }, picker.FileNames);
		picker.Dispose();
	}

	[Fact]
	public void FolderPickerReturnsTheChosenFolder()
	{
		BranodexFolderPicker picker = new BranodexFolderPicker();
		picker.Path = _dir;
		DialogResult result = Run(picker, () =>
		{
			BranodexFolderView tree = Find<BranodexFolderView>(picker, "branodexFolderView1");
			Assert.Equal(_dir, tree.Path);
			// The folder picker's file pane lists every file, with no filter.
			Assert.Equal(new[] { "sub", "a.txt", "b.log", "e.md" }, Names(Find<BranodexFileView>(picker, "branodexFileView1")));
			tree.Path = _sub;
			// The box shows only the last part of the path.
			Assert.Equal("sub", Find<TextBox>(picker, "textBoxFolder").Text);
			Find<BranodexButton>(picker, "btnOk").PerformClick();
		});
		Assert.Equal(DialogResult.OK, result);
		Assert.Equal(_sub, picker.Path);
		picker.Dispose();
	}

	[Fact]
	public void FolderPickerRefusesExcludedAndPathlessFolders()
	{
		// Each pass builds a new picker, once with CheckValidPath on and once off.
		foreach (bool check in new[] { true, false })
		{
			BranodexFolderPicker picker = new BranodexFolderPicker();
			picker.Path = _sub;
			// Upper-casing the excluded path checks that the comparison ignores case.
			picker.ExcludePath = _dir.ToUpper();
			picker.CheckValidPath = check;
			DialogResult result = Run(picker, () =>
			{
				BranodexFolderView tree = Find<BranodexFolderView>(picker, "branodexFolderView1");
				BranodexButton ok = Find<BranodexButton>(picker, "btnOk");
				tree.Path = _dir;
				ok.PerformClick();                               // excluded, case ignored: a message
				Assert.True(picker.Visible);
				tree.SelectedNode = (SkySoftware.FolderViewControl.FOVTreeNode)tree.Nodes[0];   // "My Computer"
				Assert.Equal("", tree.Path);
				ok.PerformClick();                               // refused only when checked
				Assert.Equal(check, picker.Visible);
				if (check) Find<BranodexButton>(picker, "btnCancel").PerformClick();
			});
			Assert.Equal(check ? DialogResult.Cancel : DialogResult.OK, result);
			// Path is "" in both passes, even after Cancel, because selecting the root cleared it.
			Assert.Equal("", picker.Path);
			picker.Dispose();
		}
	}

	[Fact]
	public void FolderPickerRefusesAnExcludedFolderPickedInTheFilePane()
	{
		BranodexFolderPicker picker = new BranodexFolderPicker();
		picker.Path = _dir;
		picker.ExcludePath = _sub;
		DialogResult result = Run(picker, () =>
		{
			// Selecting a folder in the file pane sets Path, as the next assertion shows.
			Find<BranodexFileView>(picker, "branodexFileView1").GetItemFromName("sub").Selected = true;
			Assert.Equal(_sub, picker.Path);
			Find<BranodexButton>(picker, "btnOk").PerformClick();         // excluded: a message, stays open
			Assert.True(picker.Visible);
			Find<BranodexButton>(picker, "btnCancel").PerformClick();
		});
		Assert.Equal(DialogResult.Cancel, result);
		picker.Dispose();
	}

	[Fact]
	public void NewFolderFormAsksForAName()
	{
		GalveVel skin = new GalveVel();
		// Accept and cancel both run: the trimmed name and the skin are checked either way.
		foreach (bool accept in new[] { true, false })
		{
			FormNewFolder form = new FormNewFolder();
			form.Folder = "  Reports  ";
			form.Shown += (s, e) => (accept ? form.AcceptButton : form.CancelButton).PerformClick();
			// Methods.ShowDialog is given the skin, and the form keeps that same instance.
			Assert.Equal(accept ? DialogResult.OK : DialogResult.Cancel, Methods.ShowDialog(form, skin));
			Assert.Equal("Reports", form.Folder);
			Assert.Same(skin, form.GalveVel);
			form.Dispose();
		}
	}
}
