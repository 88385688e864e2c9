/*
 * A panel that serves as the page for a TabItem and keeps the tab's caption in step with its own
 * Text.
 */
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace QuasaVan.Tools {
	/// <summary> 
	/// Control that represents a tabpage for use with a TabItem.
	/// </summary>
	[ToolboxItem(false)]
	public class TabPage : Panel {
		private TabItem _tabItem;
		private string _text="";

		/// <summary>
		/// Create new BranodexTabPage object.
		/// </summary>
		public TabPage() {
		}			
	
		/// <summary>
		/// TabItem that this tabpage is mapped to.
		/// </summary>
		[Browsable(false)]
		public TabItem TabItem {
			get{
				return _tabItem;
			}
			set{
				_tabItem=value;
				// Attaching a tab copies the page's stored text onto it, so the page's text
				// replaces whatever the tab showed; assigning null just detaches.
				if(_tabItem!=null){
					_tabItem.Text=_text;
				}
			}
		}	

		/// <summary>The text string that will appear on the TabItem for this tabpage.</summary>
		[Localizable(true)]
		[DefaultValue("")]
		[Category("Appearance")]
		[Description("Text that will appear on the tab for this TabPage.")]
		public string Text{
			get{
				return _text;
			}
			set{
				_text=value;
				if(_tabItem!=null){
					// Text changes reach the attached tab at once; with no tab attached, the text
					// is only stored until one is assigned.
					_tabItem.Text=value;
				}
			}
		}
	}
}
