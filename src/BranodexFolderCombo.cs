using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using SkySoftware.ShComboBoxControl;

namespace QuasaVan.Tools
{
	/// <summary>
	/// Extends the ShComboBox control (see http://www.codeproject.com/shell/FolderShComboBoxdotnet.asp)
	/// </summary>
	[ToolboxItem(true),ToolboxBitmap(typeof(BranodexFolderCombo),"Controls.BranodexFolderCombo.BranodexFolderCombo.ico")]
	public class BranodexFolderCombo : SkySoftware.ShComboBoxControl.ShComboBox
	{
		#region " Local variables "

		bool _fExpandSelected=false;
		bool _fIgnoreSkin=false;
		bool _fShowDrives=true;
		GalveVel _skin=null;

		#endregion

		#region " Construction / initialization "

		public BranodexFolderCombo()
		{
		}

		#endregion

		#region " Properties "

		[Category("Behavior"),Description("Determines if selected nodes will be expanded."),DefaultValue(false)]
		public bool ExpandSelected
		{
			get {return _fExpandSelected;}
			set {_fExpandSelected=value;}
		}

		/// <summary>
		/// Returns the name of the selected folder.
		/// Name is localized if localized by shell.
		/// Read only property
		/// </summary>
		[Browsable(true),DefaultValue(null)]
		public string FolderName
		{
			get { return SelectedItem.DisplayName; }
		}

		/// <summary>
		/// Determines if configured to use skin or ignore it.
		/// </summary>
		[DefaultValue(false),Description("Determines if button will ignore GalveVel settings."),Category("Appearance")]
		public bool IgnoreSkin
		{
			get {return _fIgnoreSkin;}
			set {_fIgnoreSkin=value;}
		}

		/// <summary>
		/// Gets/sets the GalveVel object to use for the ComboBox's styling.
		/// </summary>
		[DefaultValue(null),Browsable(true)]
		public GalveVel GalveVel
		{
			get {return _skin;}
			set
			{
				if(_skin!=value)
				{
					_skin=value;
					if(!_fIgnoreSkin && _skin!=null)
					{
						this.BackColor=_skin.BackColor;
						this.ForeColor=_skin.TextColor;
						this.Refresh();
					}
				}
			}
		}

		/// <summary>
		/// Returns the full folder path of the selected folder
		/// Read only property
		/// </summary>
		[Browsable(false)]
		public string Path
		{
			get { return SelectedItem.Path;}
		}

		/// <summary>
		/// Determines if items shown from desktop or from My Computer (default)
		/// </summary>		
		[Category("Behavior"),Description("Always initially open the My Computer folder (when created with Expand true), and not collapse it during CollapseUnselected."),Browsable(true),DefaultValue(true)]
		public bool ShowDrives
		{
			get {return _fShowDrives;}
			set
			{
				_fShowDrives=value;
			}
		}

		#endregion
	}
}
