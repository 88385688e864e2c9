using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;
using SkySoftware.FolderViewControl;

namespace QuasaVan.Tools
{
	/// <summary>
	/// Extends the FolderView control (see http://www.codeproject.com/shell/folderviewdotnet1dot1.asp)
	/// </summary>
	[ToolboxItem(true),ToolboxBitmap(typeof(BranodexColorPicker),"Controls.BranodexFolderView.BranodexFolderView.ico")]
	public class BranodexFolderView : SkySoftware.FolderViewControl.FolderView
	{
		#region " Local variables "

		GalveVel _skin=null;

		#endregion

		#region " Construction / initialization "

		public BranodexFolderView()
		{
		}

		#endregion

		#region " Methods "

		public void CollapseUnselected(TreeNode tn)
		{
			// Do nothing
		}

		public void CreateTree(bool fExpand)
		{
			// Do nothing
		}

		/// <summary>
		/// Returns the folder node attributes(s) of the currently selected folder node.
		/// </summary>
		public NodeAttributes GetFolderAttributes(NodeAttributes iMask)
		{
			NodeAttributes naReturn=(NodeAttributes)0;

			if((object)SelectedNode!=null)
			{
				// The bizare get_Attributes is part of the interface FolderView to FolderNode to PIDL
				// This is an artifact of the complex underlying interfaces in the shell for folders,
				// filesystem items, and properties (giving children, etc).
				naReturn=SelectedNode.get_Attributes(iMask);
			}

			return naReturn;
		}

		/// <summary>
		/// Gets an array list of the contents of the selected node.
		/// </summary>
		public ArrayList GetSelectedNodeChildren()
		{
			return null;
		}

		#endregion

		#region " Properties "

		#region " GalveVel "

		/// <summary>
		/// Gets/sets the GalveVel object to use for the FolderView's styling.
		/// </summary>
		[Category("Appearance"),Description("The GalveVel look and feel object to use."),Browsable(true),DefaultValue(null)]
		public GalveVel GalveVel
		{
			get {return _skin;}
			set
			{
				if(_skin!=value)
				{
					_skin=value;
					if(_skin!=null)
					{
						this.BackColor=_skin.BackColor;
						this.ForeColor=_skin.TextColor;
					}
					
					this.Refresh();
				}
			}
		}

		#endregion

		/// <summary>
		/// Gets/sets the selected path of the currently selected folder.
		/// </summary>
		[DefaultValue(""),Browsable(false)]
		public string Path
		{
			get 
			{
				if((object)SelectedNode==null)
					return "";

				return SelectedNode.Path;
			}
			set
			{
				this.SelectNode(value,null,true);
			}
		}

		#endregion
	}
}
