/*
 * A menu command control that stores its own check, radio, default, enabled, image, side-label,
 * child-command, merge, shortcut, tag, text and visibility state, and announces every change
 * through PropertyChange with a MenuCmdProperty value so whatever owns the menu can react. Setters
 * only store and raise when the value really differs, and Enabled, Tag, Text and Visible also
 * update the base Control. The owner raises Click and Popup through OnClick and OnPopup, children
 * live in a MenuCmdCollection whose size decides IsParent, and commands sort by Text through
 * IComparable. A nested designer shows Name at design time.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace QuasaVan.Tools {
	/// <summary> 
	/// Control that represents a menu command button for use in the a MenuStrip.
	/// </summary>
	[ToolboxItem(false)]
	[ToolboxBitmap(typeof(MenuCmd),"Controls.DalriVias.MenuCmd.ico")]
	[Designer(typeof(MenuCmd.DalriViaCmdDesigner))]
	[DefaultEvent("Click")]
	[DefaultProperty("Text")]
	public class MenuCmd : Control, IComparable {
		/// <summary>
		/// Event that will be raised when the contextmenu or dropdown menu attached to this control is popped up.
		/// </summary>
		public event SenderHandler Popup;

		/// <summary>
		/// Event that is raised whenever a property of this control changes.
		/// </summary>
		public event PropertyChangeHandler PropertyChange;

		/// <summary>
		/// Private variable to hold the state of the control.
		/// </summary>
		private bool _checked=false;

		/// <summary>
		/// Private variable to hold the default state for each of the items in the menu.
		/// </summary>
		private bool _default=false;

		/// <summary>
		/// Private variable to hold the enabled state of this control.
		/// </summary>
		private bool _enabled = true;
		
		/// <summary>
		/// Private variable to hold the image of the control.
		/// </summary>
		private Image _image=null;
		
		/// <summary>
		/// Private variable to hold the image index of the control.
		/// </summary>
		private int _imageIndex=-1;

		/// <summary>
		/// Private variable to hold the imagelist of the control.
		/// </summary>
		private ImageList _imageList=null;

		/// <summary>
		/// Private variable to hold the label background color for this menu element.
		/// </summary>
		private Color _labelBackColor=SystemColors.Menu;
		
		/// <summary>
		/// Private variable to hold the label font for this menu element.
		/// </summary>
		private Font _labelFont=SystemInformation.MenuFont;
		
		/// <summary>
		/// Private variable to hold the label text for this menu element.
		/// </summary>
		private string _labelText="";

		/// <summary>
		/// Private variable to hold the label text color for this menu element.
		/// </summary>
		private Color _labelTextColor=SystemColors.MenuText;

		/// <summary>
		/// Private variable to hold the label text upright? state for this menu element.
		/// </summary>
		private bool _labelTextUpright=true;

		/// <summary>
		/// Private variable to hold a collection of menu items.
		/// </summary>
		private MenuCmdCollection _menuCmds=new MenuCmdCollection();

		/// <summary>
		/// Private variable to hold a value to indicate when this item should be merged into a main menu item.
		/// </summary>
		private int _menuMergeIndex=0;

		/// <summary>
		/// Private variable to hold a value to indicate how this item should be merged into a main menu item.
		/// </summary>
		private MenuMergeType _menuMergeType=MenuMergeType.Add;

		/// <summary>
		/// Private variable to hold the radio state of the control.
		/// </summary>
		private bool _radio=false;

		/// <summary>
		/// Private variable to hold the shortcut of the control.
		/// </summary>
		private Shortcut _shortcut=Shortcut.None;

		/// <summary>
		/// Private variable to hold the tag of the control.
		/// </summary>
		private object _tag=null;

		/// <summary>
		/// Private variable to hold the text of the control.
		/// </summary>
		private string _text="MenuItem";

		/// <summary>
		/// Private variable to hold the visible state of the control.
		/// </summary>
		private bool _visible = true;

		/// <summary>
		/// Create a new DalriViaCmd object.
		/// </summary>
		public MenuCmd(){}

		/// <summary>
		/// Craete a new DalriViaCmd object.
		/// </summary>
		/// <param name="name">The name of the control.</param>
		public MenuCmd(string name) {
			// The text goes straight into the field, so neither base.Text nor PropertyChange is
			// touched; the collection from the field initializer is replaced by a fresh one.
			_text = name;
			_menuCmds= new MenuCmdCollection();
		}

		/// <summary>
		/// Create a new DalriViaCmd object.
		/// </summary>
		/// <param name="name">The name of the control.</param>
		/// <param name="clickHandler">The eventhandler that fires when this control is clicked.</param>
		public MenuCmd(string name, EventHandler clickHandler) {
			_text = name;
			// The handler joins the Click event inherited from Control, so a later OnClick call
			// reaches it.
			this.Click += clickHandler;
			_menuCmds= new MenuCmdCollection();
		}

		/// <summary>
		/// Raises the private Click event.
		/// </summary>
		public new void OnClick() {
			// Lets the owner raise Click from outside, passing an empty EventArgs to
			// Control.OnClick.
			base.OnClick(new EventArgs());
		}

		/// <summary>
		/// Raises the Popup event.
		/// </summary>
		public bool OnPopup(object sender) {
			// Returns true only when at least one Popup handler was attached and called, so the
			// caller can tell whether anyone reacted; sender is passed through unchanged.
			if(Popup!=null){
				Popup(sender);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Fires the PropertyChanged event.
		/// </summary>
		/// <param name="mcp">The MenuCmd property</param>
		private void OnPropertyChange(MenuCmdProperty mcp) {
			if(PropertyChange!=null){
				// Listeners get this command both as sender and in the arguments, along with the
				// property that changed.
				PropertyChange(this,new MenuCmdPropertyChangeArgs(this,mcp));
			}
		}

		/// <summary>Determines if this MenuCmd is in a checked or unchecked state.</summary>
		[DefaultValue(false)]
		public bool Checked {
			get{
				return _checked;
			}
			set{
				// Checked and Radio are stored separately; setting one never changes the other
				// here.
				if(_checked!=value){
					_checked=value;
					OnPropertyChange(MenuCmdProperty.Checked);
				}
			}
		}

		/// <summary>Determines whether this MenuCmd is a default menu command.</summary>
		[DefaultValue(false)]
		public bool Default {
			get{
				return _default;
			}
			set{
				if(_default!=value){
					_default=value;
					OnPropertyChange(MenuCmdProperty.Default);
				}
			}
		}

		/// <summary>Determines if this MenuCmd is enabled.</summary>
		[DefaultValue(true)]
		public bool Enabled {
			get{
				return _enabled;
			}
			set{
				if(_enabled!=value){
					_enabled=value;
					// base.Enabled is kept in step, so the underlying control's enabled state
					// matches the stored flag.
					base.Enabled=value;
					OnPropertyChange(MenuCmdProperty.Enabled);
				}
			}
		}

		/// <summary>Determines the image that will appear on this MenuCmd if ImageIndex = -1.</summary>
		[DefaultValue(null)]
		public Image Image {
			get{
				return _image;
			}
			set{
				// While no image is stored, every assignment raises the event, null included;
				// after that, Equals decides.
				if(_image==null || !_image.Equals(value)){
					_image=value;
					OnPropertyChange(MenuCmdProperty.Image);
				}
			}
		}

		/// <summary>Determines the image index of the image that will appear on this MenuCmd.</summary>
		[DefaultValue(-1)]
		public int ImageIndex {
			get{
				return _imageIndex;
			}
			set{
				if(_imageIndex!=value){
					_imageIndex=value;
					OnPropertyChange(MenuCmdProperty.ImageIndex);
				}
			}
		}

		/// <summary>Determines the imagelist for this image that will appear on this MenuCmd if ImageIndex > -1</summary>
		[DefaultValue(null)]
		public ImageList ImageList {
			get{
				return _imageList;
			}
			set{
				// Unlike ImageIndex, this uses the null-or-Equals test, so while no list is stored
				// any assignment, null included, raises the event.
				if(_imageList==null || !_imageList.Equals(value)){
					_imageList=value;
					OnPropertyChange(MenuCmdProperty.ImageList);
				}
			}
		}
		
		/// <summary>Determines if this MenuCmd has a child collection of MenuCmds.</summary>
		[Browsable(false)]
		public bool IsParent{
			get{
				// A command counts as a parent as soon as its child collection has one entry; an
				// empty collection gives false.
				if(_menuCmds.Count>0){
					return true;
				}
				else{
					return false;
				}
			}
		}

		/// <summary>Color that appears in label vertically along side a set of menu items.</summary>
		[Description("Color that appears in label vertically along side a set of menu items.")]
		public Color LabelBackColor {
			get{
				return _labelBackColor;
			}
			set{
				// Color equality also compares whether a color is named, so a named color and an
				// ARGB color with the same channels count as different and raise the event.
				if(_labelBackColor!=value){
					_labelBackColor=value;
					OnPropertyChange(MenuCmdProperty.LabelBackColor);
				}
			}
		}
		
		/// <summary>Font for text that appears vertically along side a siet of menu items.</summary>
		[Description("Font for text that appears vertically along side a siet of menu items.")]
		public Font LabelFont {
			get{
				return _labelFont;
			}
			set{
				// Font.Equals compares the font's attributes, so assigning a new Font with the
				// same family, size and style raises nothing.
				if(!_labelFont.Equals(value)){
					_labelFont=value;
					OnPropertyChange(MenuCmdProperty.LabelFont);
				}
			}
		}

		/// <summary>Text that appears vertically along side a set of menu items.</summary>
		[DefaultValue("")]
		[Description("Text that appears vertically along side a set of menu items.")]
		public string LabelText {
			get{
				return _labelText;
			}
			set{
				// Compared with ordinal string Equals, so a change of case alone still counts.
				if(!_labelText.Equals(value)){
					_labelText=value;
					OnPropertyChange(MenuCmdProperty.LabelText);
				}
			}
		}
		
		/// <summary>Color for text that appears vertically along side a set of menu items.</summary>
		[Description("Color for text that appears vertically along side a set of menu items.")]
		public Color LabelTextColor {
			get{
				return _labelTextColor;
			}
			set{
				if(_labelTextColor!=value){
					_labelTextColor=value;
					OnPropertyChange(MenuCmdProperty.LabelTextColor);
				}
			}
		}

		/// <summary>Set to true if letters will print upright instead of sideways in text along side menu items</summary>
		[DefaultValue(true)]
		[Description("Set to true if letters will print upright instead of sideways in text along side menu items")]
		public bool LabelTextUpright {
			get{
				return _labelTextUpright;
			}
			set{
				if(_labelTextUpright!=value){
					_labelTextUpright=value;
					OnPropertyChange(MenuCmdProperty.LabelTextUpright);
				}
			}
		}
		
		/// <summary>Collection of menu commands that can be accessed via the parent MenuCmd.</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public MenuCmdCollection MenuCmds {
			get{
				return _menuCmds;
			}
			set{
				// Replacing the collection also changes what IsParent reports, since IsParent
				// reads the count of whichever collection is stored.
				if(!_menuCmds.Equals(value)){
					_menuCmds=value;
					OnPropertyChange(MenuCmdProperty.MenuCmds);
				}
			}
		}

		/// <summary>An integer value that indicates when this menuitem will be merged into the main menu.</summary>
		[DefaultValue(0)]
		public int MenuMergeIndex {
			get{
				return _menuMergeIndex;
			}
			set{
				if(_menuMergeIndex!=value){
					_menuMergeIndex=value;
					OnPropertyChange(MenuCmdProperty.MenuMergeIndex);
				}
			}
		}

		/// <summary>A enumeration value that indicates how this menuitem collection will be placed into the main menu.</summary>
		[DefaultValue(MenuMergeType.Add)]
		public MenuMergeType MenuMergeType {
			get{
				return _menuMergeType;
			}
			set{
				if(_menuMergeType!=value){
					_menuMergeType=value;
					OnPropertyChange(MenuCmdProperty.MenuMergeType);
				}
			}
		}

		/// <summary>Determines of this MenuCmd is in a radio checked state or not.</summary>
		[DefaultValue(false)]
		public bool Radio {
			get{
				return _radio;
			}
			set{
				if(_radio!=value){
					_radio=value;
					OnPropertyChange(MenuCmdProperty.Radio);
				}
			}
		}

		/// <summary>Shortcut that can be used when the parent or grandparent window containing this MenuCmd has focus.</summary>
		[DefaultValue(typeof(Shortcut),"None")]
		public Shortcut Shortcut {
			get{
				return _shortcut;
			}
			set{
				if(_shortcut!=value){
					_shortcut=value;
					OnPropertyChange(MenuCmdProperty.Shortcut);
				}
			}
		}

		/// <summary>User defined object that will be saved in this MenuCmd object.</summary>
		[DefaultValue(null)]
		[Category("Misc")]
		[Description("User defined object that will be saved in this MenuCmd object.")]
		public new object Tag{
			get{
				return _tag;
			}
			set{
				// Same null rule as Image; the value is also written to base.Tag, so Control's own
				// Tag agrees.
				if(_tag==null || !_tag.Equals(value)){
					_tag=value;
					base.Tag=value;
					OnPropertyChange(MenuCmdProperty.Tag);
				}
			}
		}
		
		/// <summary>Text that will appear on this MenuItem.</summary>
		[Category("Appearance")]
		[Description("Text that will appear on this MenuItem.")]
		[Localizable(true)]
		[DefaultValue("MenuItem")]
		public new string Text {
			get{
				return _text;
			}
			set{
				// CompareTo sorts by this text, so changing it can change the command's place in a
				// sorted list.
				if(!_text.Equals(value)){
					_text=value;
					base.Text=value;
					OnPropertyChange(MenuCmdProperty.Text);
				}
			}
		}

		/// <summary>Determines if this MenuCmd is visible.</summary>
		[Description("Determines if this MenuCmd is visible.")]
		[Category("Appearance")]
		[DefaultValue(true)]
		public bool Visible {
			get{
				return _visible;
			}
			set{
				if(_visible!=value){
					_visible=value;
					// The stored flag and the base Control visibility change together before
					// listeners are told.
					base.Visible=value;
					OnPropertyChange(MenuCmdProperty.Visible);
				}
			}
		}

		#region IComparable Members

		/// <summary>
		/// To sort items by their text.
		/// </summary>
		/// <param name="obj">Items to compare.</param>
		/// <returns><0 = this item comes before, 0=this item is the same, >0 is this item comes after.</returns>
		public int CompareTo(object obj) {
			// Uses the culture-sensitive string CompareTo on the two texts; for example, "Copy"
			// against "Paste" gives a negative result, so Copy sorts first. A non-MenuCmd argument
			// throws InvalidCastException, and a null argument throws NullReferenceException when
			// its Text is read.
			return Text.CompareTo(((MenuCmd)obj).Text);
		}

		#endregion

		/// <summary> 
		/// DalriViaCmd Designer class.
		/// </summary>
		internal class DalriViaCmdDesigner : ComponentDesigner {
			/// <summary>
			/// Goes through the component's site, so it is only usable while the command is sited
			/// in a designer.
			/// </summary>
			private string Name {
				get {
					return this.Component.Site.Name;
				}
				set {
					this.Component.Site.Name = value;
				}
			}
			
			protected override void PreFilterProperties(System.Collections.IDictionary properties) {
				base.PreFilterProperties (properties);
				//CONVERT THE NAME PROPERTY TO BROWSABLE
				PropertyDescriptor prop = (PropertyDescriptor)properties["Name"];
				// Rebuilds the Name descriptor as one declared on this designer type, so the
				// property grid reads and writes Name through the private property above.
				prop = TypeDescriptor.CreateProperty(typeof(DalriViaCmdDesigner),prop);
				properties["Name"]=prop;
			}
		}	
	}
}
