/*
 * A tab descriptor control that keeps its own copies of text, image, image alignment, pin, tag,
 * enabled and visible state, and announces each effective change through PropertyChange with a
 * TabItemProperty value naming the property. Each setter compares the new value with its backing
 * field and does nothing when they match, so listeners see one event per real change. Enabled,
 * Text, Tag and Visible also write through to the base Control members they hide, while the image
 * and pin settings are held only here. A nested designer re-routes the Name property to the
 * component's site.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections;
using System.Drawing;
using System.Drawing.Design;
using System.Resources;
using System.Windows.Forms;
using System.Windows.Forms.Design;
namespace QuasaVan.Tools
{
	/// <summary>
	/// Hidden from the toolbox; the Designer attribute attaches the nested designer below so that
	/// editing Name in the designer goes through the site.
	/// </summary>
	[ToolboxItem(false),DefaultProperty("Text"),DefaultEvent("Click"),ToolboxBitmap(typeof(TabItem),"Controls.BranodexTabControls.TabItem.ico"),Designer(typeof(TabItem.BranodexTabItemDesigner))]
	public class TabItem : System.Windows.Forms.Control
	{
		/// <summary>
		/// Raised by OnPropertyChange with this item as sender and a TabItemPropertyChangeArgs
		/// naming the changed property; TabItemCollection hooks it to relay changes.
		/// </summary>
		public event PropertyChangeHandler PropertyChange;

		/// <summary>
		/// Backing fields start at the same values that the DefaultValue attributes on the matching
		/// properties declare, so a fresh item reads as unmodified in the property grid.
		/// </summary>
		bool _enabled = true;
		bool _pinned = false;
		bool _visible = true;
		Image _image = null;
		ImageList _imageList = null;
		int _imageIndex = -1;
		RelativeAlignment _imageAlign = RelativeAlignment.Before;
		object _tag = null;
		string _text = "TabItem";
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// PreFilterProperties swaps the component's Name descriptor for one built on the Name
		/// property here, whose getter and setter go to Component.Site.Name.
		/// </summary>
		internal class BranodexTabItemDesigner : System.ComponentModel.Design.ComponentDesigner
		{
			string Name
			{
				// Assumes the component is sited; with no Site, both accessors throw
				// NullReferenceException.
				set{Component.Site.Name = value;}
				get{return Component.Site.Name;}
			}
			
			protected override void PreFilterProperties(IDictionary properties)
			{
				// The base call runs first so that the dictionary already holds the component's
				// own Name descriptor, which CreateProperty copies.
				base.PreFilterProperties(properties);
				
				PropertyDescriptor prop = (PropertyDescriptor)properties["Name"];
				prop = TypeDescriptor.CreateProperty(typeof(BranodexTabItemDesigner), prop);
				properties["Name"] = prop;
			}
		}

		/// <summary>
		/// Adds the item to the given container before initializing, so that the container disposes
		/// it along with its other components.
		/// </summary>
		public TabItem(System.ComponentModel.IContainer container)
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			container.Add(this);
			InitializeComponent();
		}

		public TabItem()
		{
			///
			/// This call is required by the Windows.Forms Designer.
			///
			InitializeComponent();
		}

		/// <summary>
		/// Sets only the backing field, so construction raises no PropertyChange and the Text
		/// getter returns the given text at once.
		/// </summary>
		public TabItem(string text)
		{
			///
			/// This call is required by the Windows.Forms Designer.
			///
			InitializeComponent();

			_text = text;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed parts are released only on an explicit Dispose; finalizer calls skip them.
			if( disposing )
			{
				if (components != null) 
				{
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
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		#endregion

		/// <summary>
		/// Public entry that raises the control's Click event with empty EventArgs, so code outside
		/// the control can fire Click.
		/// </summary>
		public void OnClick()
		{
			base.OnClick(new EventArgs());
		}

		/// <summary>
		/// The null check skips the work when nobody subscribed; each setter calls this after
		/// storing its new value, so handlers read the updated state.
		/// </summary>
		private void OnPropertyChange(TabItemProperty tip)
		{
			if(PropertyChange != null)
			{
				PropertyChange(this, new TabItemPropertyChangeArgs(this, tip));
			}
		}

		#region Properties
		[Category("Behavior"),Description("Determines whether this TabItem is enabled and selectable."),DefaultValue(true)]
		public new bool Enabled
		{
			set
			{
				if(_enabled != value) {
					// The chained assignment keeps the hidden base.Enabled in step with the field
					// that the getter returns.
					base.Enabled = _enabled = value;
					OnPropertyChange(TabItemProperty.Enabled);
				}
			}
			get
			{
				return _enabled;
			}
		}

		[Category("Appearance"),Description("Image to be displayed on this TabItem. This takes precedence over an ImageList selection."),DefaultValue(null)]
		public Image Image
		{
			set
			{
				// object.Equals treats two nulls as equal and otherwise calls the stored image's
				// Equals.
				if(!object.Equals(_image, value))
				{
					_image = value;
					OnPropertyChange(TabItemProperty.Image);
				}
			}
			get
			{
				return _image;
			}
		}

		[Category("Appearance"),Description("Relative alignment of TabItem image to the TabItem text."),DefaultValue(RelativeAlignment.Before)]
		public RelativeAlignment ImageAlign
		{
			set
			{
				if(_imageAlign != value) {
					_imageAlign = value;
					OnPropertyChange(TabItemProperty.ImageAlign);
				}
			}
			get
			{
				return _imageAlign;
			}
		}

		[Category("Appearance"),Description("Index (0-based) within ImageList for the image to appear on this TabItem."),DefaultValue(-1)]
		public int ImageIndex
		{
			set
			{
				if(_imageIndex != value)
				{
					_imageIndex = value;
					OnPropertyChange(TabItemProperty.ImageIndex);
				}
			}
			get
			{
				return _imageIndex;
			}
		}
		
		[Category("Appearance"),Description("ImageList from which the image for this TabItem will be found if ImageIndex is > -1 and the Image property is None."),DefaultValue(null)]
		public ImageList ImageList
		{
			set
			{
				if(_imageList != value)
				{
					_imageList = value;
					OnPropertyChange(TabItemProperty.ImageList);
				}
			}
			get
			{
				return _imageList;
			}
		}

		[Category("Appearance"),Description("Determines if the Pin button will be down for this TabItem and the Font will be underlined."),DefaultValue(false)]
		public bool Pinned
		{
			set
			{
				if(_pinned != value)
				{
					_pinned = value;
					OnPropertyChange(TabItemProperty.Pinned);
				}
			}
			get
			{
				return _pinned;
			}
		}
		
		[Category("Misc"),Description("User defined object that will be saved in this TabItem object."),DefaultValue(null)]
		public new object Tag
		{
			set
			{
				// While the stored tag is null, any assignment, null included, counts as a change
				// and raises the event; otherwise the stored object's Equals decides.
				if(_tag == null || !_tag.Equals(value)) 
				{
					base.Tag = _tag = value;
					OnPropertyChange(TabItemProperty.Tag);
				}
			}
			get
			{
				return _tag;
			}
		}

		[Category("Appearance"),Description("Text that will appear on this TabItem."),DefaultValue("TabItem"),Localizable(true)]
		public new string Text
		{
			set
			{
				// Static string.Equals is null-safe and ordinal, so a change in letter case alone
				// counts as a change.
				if(!string.Equals(_text, value))
				{
					base.Text = _text = value;
					OnPropertyChange(TabItemProperty.Text);
				}
			}
			get
			{
				return _text;
			}
		}

		[Category("Appearance"),Description("Determines if this TabItem is visible."),DefaultValue(true)]
		public new bool Visible
		{
			set
			{
				if(_visible != value)
				{
					// Writing base.Visible also shows or hides the underlying control, not just
					// the flag.
					base.Visible = _visible = value;
					OnPropertyChange(TabItemProperty.Visible);
				}
			}
			get
			{
				return _visible;
			}
		}
		#endregion
	}
}
