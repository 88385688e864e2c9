using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using SkySoftware.FileViewControl;

namespace QuasaVan.Tools
{
	/// <summary>
	/// Extends the FileView control (see http://www.codeproject.com/shell/folderviewdotnet1dot1.asp)
	/// </summary> 
	[ToolboxItem(true),ToolboxBitmap(typeof(BranodexColorPicker),"Controls.BranodexFileView.BranodexFileView.ico")]
	public class BranodexFileView : SkySoftware.FileViewControl.FileView
	{
		#region " Local variables "

		GalveVel _skin=null;

		#endregion

		#region " Construction / initialization "

		public BranodexFileView()
		{
		}

		#endregion

		#region " Properties "

		/// <summary>
		/// Gets/sets the GalveVel object to use for the FileView's styling.
		/// </summary>
		[DefaultValue(null),Description("The GalveVel look and feel object to use."),Category("Appearance"),Browsable(true)]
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

		/// <summary>
		/// Returns the full path of the first selected item
		/// Read only property
		/// </summary>
		[Browsable(false),DefaultValue("")]
		public string Path
		{
			get { return FirstSelectedItem.Path;}
		}

		#endregion
	}
}
