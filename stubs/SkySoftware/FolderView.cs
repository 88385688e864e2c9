// Stand-in for SkySoftware.FolderViewControl.FolderView, written for this project from its callers:
// a lazily filled TreeView of real folders that drives a linked FileView. Like the shell's tree it
// starts on a selected virtual "My Computer" node, which has no file-system path ("").
using System;
using System.IO;
using System.Windows.Forms;

namespace SkySoftware.FolderViewControl
{
	[Flags] public enum NodeAttributes { Folder = 1, Directory = 2 }

	public delegate void AfterSelectHandler(object sender, FolderViewEventArgs e);

	public class FolderViewEventArgs : EventArgs
	{
		public readonly FOVTreeNode Node;
		public FolderViewEventArgs(FOVTreeNode node) { Node = node; }
	}

	public class FOVTreeNode : TreeNode
	{
		public readonly string Path;
		internal bool Filled;

		internal FOVTreeNode(string path)
		{
			Path = path;
			string name = System.IO.Path.GetFileName(path);
			Text = name != "" ? name : path != "" ? path : "My Computer";
			try { if (Directory.GetDirectories(path).Length > 0) Nodes.Add(""); } catch (Exception) { }
		}

		public string DisplayName { get { return Text; } }

		public NodeAttributes GetAttributes(NodeAttributes mask)
		{
			return Directory.Exists(Path) ? (NodeAttributes.Folder | NodeAttributes.Directory) & mask : 0;
		}

		public NodeAttributes get_Attributes(NodeAttributes mask) { return GetAttributes(mask); }

		internal void Fill()
		{
			if (Filled) return;
			Filled = true;
			Nodes.Clear();
			try
			{
				string[] dirs = Directory.GetDirectories(Path);
				Array.Sort(dirs, StringComparer.OrdinalIgnoreCase);
				foreach (string d in dirs) Nodes.Add(new FOVTreeNode(d));
			}
			catch (UnauthorizedAccessException) { }
			catch (IOException) { }
		}
	}

	public class FolderView : TreeView
	{
		public new event AfterSelectHandler AfterSelect;

		public FolderView()
		{
			HideSelection = false;
			FOVTreeNode computer = new FOVTreeNode("");
			computer.Filled = true;
			computer.Nodes.Add(new FOVTreeNode(Path.GetPathRoot(Environment.GetFolderPath(Environment.SpecialFolder.Personal))));
			Nodes.Add(computer);
			SelectedNode = computer;
			computer.Expand();
		}

		/// <summary>The view whose folder follows this tree's selection.</summary>
		public SkySoftware.FileViewControl.FileView FileView { get; set; }

		/// <summary>Kept for the callers; selections apply at once.</summary>
		public int SelectionDelay { get; set; }

		public new FOVTreeNode SelectedNode
		{
			get { return base.SelectedNode as FOVTreeNode; }
			set { base.SelectedNode = value; }
		}

		/// <summary>Opens the tree down to path (searching under start, or the drives) and selects it;
		/// a path that doesn't exist here is ignored.</summary>
		public void SelectNode(string path, FOVTreeNode start, bool expand)
		{
			if (string.IsNullOrEmpty(path) || !Directory.Exists(path)) return;
			DirectoryInfo target = new DirectoryInfo(path);
			TreeNodeCollection nodes = start == null ? Nodes[0].Nodes : start.Nodes;
			FOVTreeNode found = null;
			for (bool more = true; more; )
			{
				more = false;
				foreach (FOVTreeNode n in nodes)
				{
					if (!IsSameOrAncestor(n.Path, target)) continue;
					found = n;
					if (SamePath(n.Path, target.FullName)) break;
					n.Fill();
					nodes = n.Nodes;
					more = true;
					break;
				}
			}
			if (found == null || !SamePath(found.Path, target.FullName)) return;
			SelectedNode = found;
			found.EnsureVisible();
			if (expand) found.Expand();
		}

		protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
		{
			base.OnBeforeExpand(e);
			((FOVTreeNode)e.Node).Fill();
		}

		protected override void OnAfterSelect(TreeViewEventArgs e)
		{
			base.OnAfterSelect(e);
			FOVTreeNode node = e.Node as FOVTreeNode;
			if (node == null) return;
			if (FileView != null) FileView.CurrentFolder = node.Path;
			if (AfterSelect != null) AfterSelect(this, new FolderViewEventArgs(node));
		}

		static bool IsSameOrAncestor(string path, DirectoryInfo target)
		{
			for (DirectoryInfo d = target; d != null; d = d.Parent)
				if (SamePath(path, d.FullName)) return true;
			return false;
		}

		static bool SamePath(string a, string b)
		{
			char sep = Path.DirectorySeparatorChar;
			return string.Equals(a.Length > 1 ? a.TrimEnd(sep) : a, b.Length > 1 ? b.TrimEnd(sep) : b);
		}
	}
}
