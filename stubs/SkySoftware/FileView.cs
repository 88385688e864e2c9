// Stand-in for SkySoftware.FileViewControl.FileView, written for this project from its callers:
// a ListView of a real folder's sub-folders and files (a PIDL here just wraps a path).
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace SkySoftware.FileViewControl
{
	public enum ViewStyles { LargeView, Icons, SmallIcons, List, Detailed }
	public enum SortOrders { Ascending, Descending }
	[Flags] public enum ItemStates { None = 0, Focused = 1, Selected = 2 }
	public enum SpecialFolders { Desktop, MyDocuments, MyComputer, NetworkNeighborhood }
	public enum ShellIconTypes { Large, Small }
	public enum DisplayNameFlags { Normal }
	[Flags] public enum ItemAttributes { FileSystem = 1, Folder = 2, Directory = 4, HasSubFolder = 8, Stream = 16 }

	public delegate void CurrentFolderChangedEventHandler(object sender, EventArgs e);
	public delegate void AfterSelectionChangeEventHandler(object sender, FileViewEventArgs e);
	public delegate void ItemClickEventHandler(object sender, FileViewEventArgs e);
	public delegate void ItemDblClickEventHandler(object sender, FileViewCancelEventArgs e);
	public delegate void BeforeColumnAddEventHandler(object sender, ColumnAddEventArgs e);

	public class FileViewEventArgs : EventArgs
	{
		public readonly ListItem Item;
		public FileViewEventArgs(ListItem item) { Item = item; }
	}

	public class FileViewCancelEventArgs : FileViewEventArgs
	{
		public bool Cancel;
		public FileViewCancelEventArgs(ListItem item) : base(item) { }
	}

	public class ColumnAddEventArgs : EventArgs
	{
		public readonly string ColumnName;
		public bool Cancel;
		public ColumnAddEventArgs(string name) { ColumnName = name; }
	}

	/// <summary>Names a folder by its path; LPI is zero only for a file-system root.</summary>
	public class PIDL
	{
		public readonly string Path;
		public PIDL(string path) { Path = path; }
		public IntPtr LPI { get { return System.IO.Path.GetPathRoot(Path) == Path ? IntPtr.Zero : (IntPtr)1; } }
	}

	public class ListItem : ListViewItem
	{
		public readonly string Path;
		internal readonly bool IsFolder;
		internal long Size;
		internal DateTime Modified;

		internal ListItem(FileSystemInfo fi)
		{
			Path = fi.FullName; Text = fi.Name; Modified = fi.LastWriteTime;
			IsFolder = fi is DirectoryInfo;
			if (!IsFolder) Size = ((FileInfo)fi).Length;
		}

		public string DisplayName { get { return Text; } }

		public ItemStates State
		{
			get { return (Focused ? ItemStates.Focused : 0) | (Selected ? ItemStates.Selected : 0); }
			set { Focused = (value & ItemStates.Focused) != 0; Selected = (value & ItemStates.Selected) != 0; }
		}

		public ItemAttributes GetAttributes(ItemAttributes mask)
		{
			ItemAttributes a = ItemAttributes.FileSystem;
			if (!IsFolder) a |= ItemAttributes.Stream;
			else
			{
				a |= ItemAttributes.Folder | ItemAttributes.Directory;
				try { if (Directory.GetDirectories(Path).Length > 0) a |= ItemAttributes.HasSubFolder; } catch (Exception) { }
			}
			return a & mask;
		}
	}

	/// <summary>Path helpers that the callers reach through FileView.Utilities.</summary>
	public class Utilities
	{
		public PIDL GetSpecialFolderPIDL(SpecialFolders folder)
		{
			string home = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			// My Computer falls through to the root of the home folder's drive, and Network
			// Neighborhood to that root or its mnt folder, while in the Windows shell both are
			// virtual folders that have no file-system path.
			string root = Path.GetPathRoot(home), path = root;
			if (folder == SpecialFolders.Desktop)
				path = Directory.Exists(Path.Combine(home, "Desktop")) ? Path.Combine(home, "Desktop") : home;
			else if (folder == SpecialFolders.MyDocuments)
				path = home;
			else if (folder == SpecialFolders.NetworkNeighborhood && Directory.Exists(Path.Combine(root, "mnt")))
				path = Path.Combine(root, "mnt");
			return new PIDL(path);
		}

		public string GetDisplayNameFromPIDL(PIDL pidl, DisplayNameFlags flags)
		{
			string name = Path.GetFileName(pidl.Path);
			return name == "" ? pidl.Path : name;
		}

		/// <summary>No shell icons here: gives null, as the shell does on failure.</summary>
		public Icon GetShellIconFromPIDL(PIDL pidl, ShellIconTypes type) { return null; }
		public PIDL PIDLCopy(PIDL pidl) { return new PIDL(pidl.Path); }
		/// <summary>
		/// This does nothing, as a PIDL here only wraps a path, unlike a shell item ID list, which
		/// is memory that has to be freed.
		/// </summary>
		public void PIDLFree(PIDL pidl) { }
	}

	public class FileView : ListView
	{
		static readonly string[] ColumnNames = { "Name", "Size", "Date Modified" };
		string _folder, _pattern = "*.*", _sortColumn = "Name";
		SortOrders _sortOrder;
		bool _columnsAdded;
		int _nextSelected;
		Utilities _utilities = new Utilities();

		public event CurrentFolderChangedEventHandler CurrentFolderChanged;
		public event AfterSelectionChangeEventHandler AfterSelectionChange;
		public event ItemClickEventHandler ItemClick;
		public event ItemDblClickEventHandler ItemDblClick;
		public event BeforeColumnAddEventHandler BeforeColumnAdd;

		public FileView()
		{
			MultiSelect = false;
			ListViewItemSorter = new Sorter(this);
			_folder = _utilities.GetSpecialFolderPIDL(SpecialFolders.Desktop).Path;
			Fill();
		}

		public Utilities Utilities { get { return _utilities; } }
		public bool AllowFileExecution { get; set; }
		public bool AllowZipFolders { get; set; }
		public bool AllowMultipleSelection { get { return MultiSelect; } set { MultiSelect = value; } }

		public ViewStyles ViewStyle
		{
			get
			{
				switch (View)
				{
					case View.Details: return ViewStyles.Detailed;
					case View.List: return ViewStyles.List;
					case View.SmallIcon: return ViewStyles.SmallIcons;
					default: return ViewStyles.Icons;
				}
			}
			set
			{
				View = value == ViewStyles.Detailed ? View.Details : value == ViewStyles.List ? View.List
					: value == ViewStyles.SmallIcons ? View.SmallIcon : View.LargeIcon;
			}
		}

		/// <summary>Patterns such as "*.bmp;*.jpg", matched case-insensitively; folders always show.</summary>
		public string FilePattern
		{
			get { return _pattern; }
			set { _pattern = value; Fill(); }
		}

		/// <summary>Setting a folder that doesn't exist is ignored.</summary>
		public string CurrentFolder
		{
			get { return _folder; }
			set
			{
				if (string.IsNullOrEmpty(value) || !Directory.Exists(value)) return;
				string full = Path.GetFullPath(value);
				if (full.Length > Path.GetPathRoot(full).Length) full = full.TrimEnd(Path.DirectorySeparatorChar);
				_folder = full;
				Fill();
				if (CurrentFolderChanged != null) CurrentFolderChanged(this, EventArgs.Empty);
			}
		}

		public PIDL CurrentPIDL
		{
			get { return new PIDL(_folder); }
			set { CurrentFolder = value.Path; }
		}

		public void SetToSpecialFolder(SpecialFolders folder) { CurrentPIDL = _utilities.GetSpecialFolderPIDL(folder); }

		public void GoUp()
		{
			DirectoryInfo parent = Directory.GetParent(_folder);
			if (parent != null) CurrentFolder = parent.FullName;
		}

		public void RefreshView() { Fill(); }

		public int ItemCount { get { return Items.Count; } }
		public int SelectedCount { get { return SelectedItems.Count; } }

		public ListItem FirstSelectedItem
		{
			get { _nextSelected = 0; return NextSelectedItem; }
		}

		public ListItem NextSelectedItem
		{
			get { return _nextSelected < SelectedItems.Count ? (ListItem)SelectedItems[_nextSelected++] : null; }
		}

		public ListItem GetItemFromName(string name)
		{
			foreach (ListItem li in Items)
				if (string.Equals(li.DisplayName, name, StringComparison.OrdinalIgnoreCase)) return li;
			return null;
		}

		public int ColumnCount { get { return Columns.Count; } }
		public string GetColumnName(string name, int index) { return Column(name, index).Text; }
		public int GetColumnWidth(string name, int index) { return Column(name, index).Width; }
		public void SetColumnWidth(string name, int index, int width) { Column(name, index).Width = width; }

		/// <summary>Sorts by the named column (or the one at index when name is empty), folders first.</summary>
		public void SortByColumn(string name, int index, SortOrders order)
		{
			ColumnHeader c = Column(name, index);
			_sortColumn = c == null ? name : c.Text;
			_sortOrder = order;
			Sort();
		}

		/// <summary>Asks for a name (or uses "New Folder"), creates that sub-folder and shows it.</summary>
		public void CreateNewFolder(bool askName)
		{
			string name = askName ? AskNewFolderName() : "New Folder";
			if (string.IsNullOrEmpty(name)) return;
			string path = Path.Combine(_folder, name);
			try { Directory.CreateDirectory(path); }
			catch (Exception ex) { MessageBox.Show(ex.Message, "New Folder"); return; }
			Fill();
			ListItem li = GetItemFromName(Path.GetFileName(path));
			if (li != null) { li.Selected = true; li.EnsureVisible(); }
		}

		/// <summary>The name dialog; gives null when cancelled.</summary>
		protected virtual string AskNewFolderName()
		{
			using (Form f = new Form())
			{
				TextBox box = new TextBox { Text = "New Folder", Bounds = new Rectangle(8, 8, 264, 20) };
				Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Bounds = new Rectangle(116, 40, 75, 24) };
				Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Bounds = new Rectangle(197, 40, 75, 24) };
				f.Text = "New Folder";
				f.FormBorderStyle = FormBorderStyle.FixedDialog;
				f.StartPosition = FormStartPosition.CenterParent;
				f.ClientSize = new Size(280, 72);
				f.Controls.AddRange(new Control[] { box, ok, cancel });
				f.AcceptButton = ok; f.CancelButton = cancel;
				return f.ShowDialog(this) == DialogResult.OK ? box.Text.Trim() : null;
			}
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			Fill();
		}

		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			base.OnSelectedIndexChanged(e);
			if (AfterSelectionChange != null) AfterSelectionChange(this, new FileViewEventArgs(SelectedItems.Count > 0 ? (ListItem)SelectedItems[0] : null));
		}

		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
			if (ItemClick != null) ItemClick(this, new FileViewEventArgs(FocusedItem as ListItem));
		}

		/// <summary>Raises ItemDblClick, then opens a folder unless cancelled; files are never run.</summary>
		protected override void OnDoubleClick(EventArgs e)
		{
			base.OnDoubleClick(e);
			ListItem li = FocusedItem as ListItem ?? FirstSelectedItem;
			if (li == null) return;
			FileViewCancelEventArgs args = new FileViewCancelEventArgs(li);
			if (ItemDblClick != null) ItemDblClick(this, args);
			if (!args.Cancel && li.IsFolder) CurrentFolder = li.Path;
		}

		ColumnHeader Column(string name, int index)
		{
			foreach (ColumnHeader c in Columns)
				if (name != "" && string.Equals(c.Text, name, StringComparison.OrdinalIgnoreCase)) return c;
			return index >= 0 && index < Columns.Count ? Columns[index] : null;
		}

		// Columns are announced once the handle exists, so that callers' BeforeColumnAdd handlers see them.
		void Fill()
		{
			if (IsHandleCreated && !_columnsAdded)
			{
				_columnsAdded = true;
				foreach (string name in ColumnNames)
				{
					ColumnAddEventArgs args = new ColumnAddEventArgs(name);
					if (BeforeColumnAdd != null) BeforeColumnAdd(this, args);
					if (!args.Cancel) Columns.Add(name, name == "Name" ? 200 : 100);
				}
			}
			ArrayList list = new ArrayList();
			try
			{
				DirectoryInfo dir = new DirectoryInfo(_folder);
				list.AddRange(dir.GetDirectories());
				foreach (FileInfo fi in dir.GetFiles())
					if (Matches(fi.Name)) list.Add(fi);
			}
			catch (UnauthorizedAccessException) { }
			catch (IOException) { }
			BeginUpdate();
			Items.Clear();
			foreach (FileSystemInfo fi in list)
			{
				ListItem li = new ListItem(fi);
				for (int c = 1; c < Columns.Count; c++)
					li.SubItems.Add(Columns[c].Text == "Size" ? (li.IsFolder ? "" : (li.Size + 1023) / 1024 + " KB")
						: Columns[c].Text == "Date Modified" ? li.Modified.ToString("g") : "");
				Items.Add(li);
			}
			Sort();
			EndUpdate();
		}

		bool Matches(string name)
		{
			if (_pattern.Trim() == "") return true;
			foreach (string p in _pattern.Split(';'))
			{
				string pat = p.Trim();
				if (pat == "*.*" || pat == "*") return true;
				string rx = "^" + Regex.Escape(pat).Replace(@"\*", ".*").Replace(@"\?", ".") + "$";
				if (Regex.IsMatch(name, rx, RegexOptions.IgnoreCase)) return true;
			}
			return false;
		}

		class Sorter : IComparer
		{
			readonly FileView _view;
			public Sorter(FileView view) { _view = view; }

			public int Compare(object x, object y)
			{
				ListItem a = (ListItem)x, b = (ListItem)y;
				if (a.IsFolder != b.IsFolder) return a.IsFolder ? -1 : 1;
				int r = _view._sortColumn == "Size" ? a.Size.CompareTo(b.Size)
					: _view._sortColumn == "Date Modified" ? a.Modified.CompareTo(b.Modified)
					: 0;
				if (r == 0) r = string.Compare(a.Text, b.Text, StringComparison.OrdinalIgnoreCase);
				return _view._sortOrder == SortOrders.Descending ? -r : r;
			}
		}
	}
}
