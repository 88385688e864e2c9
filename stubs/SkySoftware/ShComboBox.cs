// Stand-in for SkySoftware.ShComboBoxControl.ShComboBox, written for this project from its callers:
// a combo of the linked FileView's folder and its ancestors; picking one moves the view there.
using System;
using System.IO;
using System.Windows.Forms;
using SkySoftware.FileViewControl;

namespace SkySoftware.ShComboBoxControl
{
	[Flags] public enum ItemAttributes { FileSystem = 1, Folder = 2, HasSubFolder = 4 }

	public delegate void SelectionChangedHandler(object sender, EventArgs e);

	public class ComboBoxItem
	{
		public readonly string Path;
		public ComboBoxItem(string path) { Path = path; }

		public string DisplayName
		{
			get { string name = System.IO.Path.GetFileName(Path); return name == "" ? Path : name; }
		}

		public ItemAttributes GetAttributes(ItemAttributes mask)
		{
			if (!Directory.Exists(Path)) return 0;
			ItemAttributes a = ItemAttributes.FileSystem | ItemAttributes.Folder;
			try { if (Directory.GetDirectories(Path).Length > 0) a |= ItemAttributes.HasSubFolder; } catch (Exception) { }
			return a & mask;
		}

		public override string ToString() { return DisplayName; }
	}

	public class ShComboBox : ComboBox
	{
		FileView _view;
		bool _filling;

		public event SelectionChangedHandler SelectionChanged;

		public ShComboBox() { DropDownStyle = ComboBoxStyle.DropDownList; }

		/// <summary>The view whose folder this combo shows and moves.</summary>
		public FileView FileView
		{
			get { return _view; }
			set
			{
				if (_view != null) _view.CurrentFolderChanged -= ViewFolderChanged;
				_view = value;
				if (_view != null) { _view.CurrentFolderChanged += ViewFolderChanged; Fill(); }
			}
		}

		public new ComboBoxItem SelectedItem { get { return base.SelectedItem as ComboBoxItem; } }

		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			base.OnSelectedIndexChanged(e);
			ComboBoxItem item = SelectedItem;
			if (!_filling && item != null && _view != null && item.Path != _view.CurrentFolder)
				_view.CurrentFolder = item.Path;
		}

		void ViewFolderChanged(object sender, EventArgs e) { Fill(); }

		// Lists the root first and the view's folder last, selects the latter, then raises SelectionChanged.
		void Fill()
		{
			_filling = true;
			BeginUpdate();
			Items.Clear();
			for (DirectoryInfo d = new DirectoryInfo(_view.CurrentFolder); d != null; d = d.Parent)
				Items.Insert(0, new ComboBoxItem(d.FullName));
			SelectedIndex = Items.Count - 1;
			EndUpdate();
			_filling = false;
			if (SelectionChanged != null) SelectionChanged(this, EventArgs.Empty);
		}
	}
}
