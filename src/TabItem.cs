/*
 * A tab button control that keeps its own copies of its display state and, whenever one of them
 * changes, raises PropertyChange with a TabItemProperty value naming that property, so the owner
 * listening to it can react. Setters compare the new value with the stored one and do nothing when
 * they match, except that Image and Tag raise on every assignment while no value is stored.
 * Enabled, Tag, Text and Visible are also passed to the base Control, so the control and the
 * stored copies agree. A nested component designer makes the Name property show at design time.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace QuasaVan.Tools {
	/// <summary> 
	/// Control that represents a Tab button.
	/// </summary>
	[ToolboxItem(false)]
	[Designer(typeof(TabItem.BranodexTabItemDesigner))]
	[ToolboxBitmap(typeof(TabItem),"Controls.BranodexTabControls.TabItem.ico")]
	[DefaultEvent("Click")]
	[DefaultProperty("Text")]
	public class TabItem : Control {
		/// <summary>
		/// Delegate that will be run when the PropertyChanged event is raised.
		/// </summary>
		public event PropertyChangeHandler PropertyChange;
		
		/// <summary>
		/// Private variable to hold the enabled state of this control.
		/// </summary>
		private bool _enabled=true;

		/// <summary>
		/// Private variable to hold the image for this TabItem.
		/// </summary>
		private Image _image=null;

		/// <summary>
		/// Private variable to hold the image index for this TabItem.
		/// </summary>
		private int _imageIndex=-1;

		/// <summary>
		/// Private variable to hold the imagelist for the image for this TabItem if the image index is > -1.
		/// </summary>
		private ImageList _imageList=null;

		/// <summary>
		/// Private variable to hold the relative alignment of the text and image for this TabItem.
		/// </summary>
		private RelativeAlignment _imageAlign = RelativeAlignment.Before;
        		
		/// <summary>
		/// Private variable to hold the state of whether the TabItem is a pinned TabItem.
		/// </summary>
		private bool _pinned=false;

		/// <summary>
		/// Private variable to hold the text of this TabItem.
		/// </summary>
		private string _text="TabItem";

		/// <summary>
		/// Private variable to hold information custom to the user of this control.
		/// </summary>
		private object _tag=null;
		
		/// <summary>
		/// Private variable to hold the visible state of the control.
		/// </summary>
		private bool _visible = true;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Create a new TabItem.
		/// </summary>
		public TabItem(IContainer container)
		{
			///
			/// Required to support the Windows.Forms Class Composition Designer support
			/// 
			container.Add(this);

			// The instance is registered with the container before its own components are created;
			// a null container throws NullReferenceException at the Add call.
			InitializeComponent();
		}
		
		/// <summary>
		/// Create a new TabItem.
		/// </summary>
		public TabItem()
		{
			///
			/// Required to support the Windows.Forms Class Composition Designer support
			/// 
			InitializeComponent();						
		}

		/// <summary>
		/// Create a new TabItem.
		/// </summary>
		/// <param name="text">The text that is to appear on the TabItem.</param>
		public TabItem(string text){
			///
			/// Required to support the Windows.Forms Class Composition Designer support
			/// 
			InitializeComponent();
			// Written to the field only, after InitializeComponent, so base.Text is left unchanged
			// and no PropertyChange is raised during construction.
			_text=text;
		}
		
		/// <summary>
		/// Releases the resources used by the BranodexTabItem.
		/// </summary>
		/// <param name="disposing">Determines whether unmanaged resources are to be released.</param>
		protected override void Dispose( bool disposing ){
			if( disposing ){
				if(components != null){
					// Releases the components container created in InitializeComponent before the
					// base control is disposed.
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
		}
		#endregion

		/// <summary>
		/// Raises the private Click event.
		/// </summary>
		public void OnClick() {
			// Public so code holding the tab can raise Click for it, passing an empty EventArgs to
			// the protected Control.OnClick.
			base.OnClick(new EventArgs());
		}
			
		/// <summary>
		/// Fires the PropertyChanged event.
		/// </summary>
		/// <param name="tip">The TabItem property</param>
		private void OnPropertyChange(TabItemProperty tip){
			//if someone is listeneing, tell them that we are changed
			if(PropertyChange!=null){
				// Handlers receive the tab both as sender and inside the arguments, together with
				// which property changed.
				PropertyChange(this,new TabItemPropertyChangeArgs(this,tip));
			}
		}

		/// <summary>Determines whether this TabItem is enabled and selectable.</summary>
		[DefaultValue(true)]
		[Category("Behavior")]
		[Description("Determines whether this TabItem is enabled and selectable.")]
		public bool Enabled{
			get{
				return _enabled;
			}
			set{
				if(_enabled!=value){
					_enabled=value;
					// The stored flag is what the getter returns; the base Control is updated too,
					// so the control's own enabled state matches.
					base.Enabled=value;
					OnPropertyChange(TabItemProperty.Enabled);
				}
			}
		}

		/// <summary>Image to be displayed on this TabItem. This takes precedence over an ImageList selection.</summary>
		[DefaultValue(null)]
		[Category("Appearance")]
		[Description("Image to be displayed on this TabItem. This takes precedence over an ImageList selection.")]
		public Image Image{
			get{
				return _image;
			}
			set{
				// While no image is stored, every assignment raises the event, even assigning
				// null; once an image is stored, Equals decides whether the new value counts as a
				// change.
				if(_image==null || !_image.Equals(value)){
					_image=value;
					OnPropertyChange(TabItemProperty.Image);
				}
			}
		}

		/// <summary>Relative alignment of TabItem image to the TabItem text.</summary>
		[DefaultValue(RelativeAlignment.Before)]
		[Category("Appearance")]
		[Description("Relative alignment of TabItem image to the TabItem text.")]
		public RelativeAlignment ImageAlign{
			get{
				return _imageAlign;
			}
			set{
				if(_imageAlign!=value){
					_imageAlign=value;
					OnPropertyChange(TabItemProperty.ImageAlign);
				}
			}
		}
		/// <summary>Index (0-based) within ImageList for the image to appear on this TabItem. Default is -1, no image.</summary>
		[DefaultValue(-1)]
		[Category("Appearance")]
		[Description("Index (0-based) within ImageList for the image to appear on this TabItem.")]
		public int ImageIndex{
			get{
				return _imageIndex;
			}
			set{
				if(_imageIndex!=value){
					_imageIndex=value;
					OnPropertyChange(TabItemProperty.ImageIndex);
				}
			}
		}

		/// <summary>ImageList from which the image for this TabItem will be found if ImageIndex is > -1 and the Image property is None.</summary>
		[DefaultValue(null)]
		[Category("Appearance")]
		[Description("ImageList from which the image for this TabItem will be found if ImageIndex is > -1 and the Image property is None.")]
		public ImageList ImageList{
			get{
				return _imageList;
			}
			set{
				// ImageList has no equality operator of its own, so this compares references: a
				// different ImageList instance with the same images still counts as a change.
				if(_imageList!=value){
					_imageList=value;
					OnPropertyChange(TabItemProperty.ImageList);
				}
			}
		}

		/// <summary>Determines if the Pin button will be down for this TabItem and the Font will be underlined.</summary>
		[Category("Appearance")]
		[Description("Determines if the Pin button will be down for this TabItem and the Font will be underlined.")]
		[DefaultValue(false)]
		public bool Pinned{
			get{
				return _pinned;
			}
			set{
				if(_pinned!=value){
					_pinned=value;
					// Only a real switch between pinned and unpinned reaches listeners.
					OnPropertyChange(TabItemProperty.Pinned);
				}
			}
		}

		/// <summary>User defined object that will be saved in this TabItem object.</summary>
		[DefaultValue(null)]
		[Category("Misc")]
		[Description("User defined object that will be saved in this TabItem object.")]
		public new object Tag{
			get{
				return _tag;
			}
			set{
				// Same null rule as Image: while no tag is stored, every assignment raises. The
				// value is copied to base.Tag, so code reading the tag through Control sees it
				// too.
				if(_tag==null || !_tag.Equals(value)){
					_tag=value;
					base.Tag=value;
					OnPropertyChange(TabItemProperty.Tag);
				}
			}
		}
		
		/// <summary>Text that will appear on this TabItem.</summary>
		[Category("Appearance")]
		[Localizable(true)]
		[DefaultValue("TabItem")]
		[Description("Text that will appear on this TabItem.")]
		public new string Text{
			get{
				return _text;
			}
			set{
				// String Equals is ordinal, so a change of case alone counts as new text and
				// raises the event.
				if(!string.Equals(_text,value)){
					_text=value;
					base.Text=value;
					OnPropertyChange(TabItemProperty.Text);
				}
			}
		}

		/// <summary>Determines if this TabItem is visible.</summary>
		[DefaultValue(true)]
		[Category("Appearance")]
		[Description("Determines if this TabItem is visible.")]
		public bool Visible{
			get{
				return _visible;
			}
			set{
				if(_visible!=value){
					_visible=value;
					// The stored flag and the base Control visibility change together before
					// listeners hear of it.
					base.Visible=value;
					OnPropertyChange(TabItemProperty.Visible);
				}
			}
		}

		/// <summary> 
		/// TabItem Designer class.
		/// </summary>
		internal class BranodexTabItemDesigner : ComponentDesigner 
		{
			/// <summary>
			/// Reads and writes the site's name, so it only works while the component is sited.
			/// </summary>
			private string Name 
			{
				get 
				{
					return this.Component.Site.Name;
				}

				set 
				{
					this.Component.Site.Name = value;
				}
			}
			
			protected override void PreFilterProperties(System.Collections.IDictionary properties) 
			{
				base.PreFilterProperties (properties);
				//CONVERT THE NAME PROPERTY TO BROWSABLE
				PropertyDescriptor prop = (PropertyDescriptor)properties["Name"];
				// Rebuilds the Name descriptor as one declared on this designer type, so the
				// property grid goes through the private Name property above to the component's
				// site name.
				prop = TypeDescriptor.CreateProperty(typeof(BranodexTabItemDesigner),prop);
				properties["Name"]=prop;
			}

		}	
	}
}
