/*
 * A Panel that keeps its own tab text and mirrors it onto a linked TabItem, so the item shows the
 * page's title.
 */
using System.ComponentModel;
using System.Resources;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace QuasaVan.Tools
{
	[ToolboxItem(false)]
	public class TabPage : System.Windows.Forms.Panel
	{
		private string _text = "";
		private TabItem _tabItem = null;

		public TabPage()
		{
		}

		[BrowsableAttribute(false)]
		public TabItem TabItem
		{
			set
			{
				// Linking a non-null item overwrites that item's Text with the page's text.
				_tabItem = value;
				if(_tabItem != null)
				{
					_tabItem.Text = _text;
				}
			}
			get
			{
				return _tabItem;
			}
		}

		[Localizable(true),Category("Appearance"),Description("Text that will appear on the tab for this TabPage."),DefaultValue("")]
		public new string Text
		{
			set
			{
				_text = value;
				if(_tabItem != null) {
					_tabItem.Text = value;
				}
			}
			get
			{
				return _text;
			}
		}
	}
}
