using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace QuasaVan.Tools
{
	/// <summary>
	/// Basic Control Bar container.
	/// </summary> 
	[ToolboxItem(true),ToolboxBitmap(typeof(BranodexControlBar),"Controls.BranodexControlBar.BranodexControlBar.ico")]
	public class BranodexControlBar : System.Windows.Forms.Panel, ISupportInitialize
	{
		#region " Local variables "

		BranodexContextMenu dropCtxMenu;
		BranodexButton dropArrow;

		bool autoSize=false;
		bool autoPosition=true;
		bool _fIgnoreSkin=false;
		bool fInBeginInit=false;
		bool dropMenuIfNeeded=false;
		bool fLayoutOccured=false;
		bool fInResizeEvt=false;
		HAlign _hAlign=HAlign.Center;
		QuasaVan.Tools.Orientation _orientation=Orientation.Horizontal;
		GalveVel _skin=null;
		Image dropImage=null;
		int _gap=2;
		int[] idx=null;
		VAlign _vAlign=VAlign.Middle;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		#endregion

		#region " Construction / initialization "

		public BranodexControlBar()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			this.ControlAdded+=new ControlEventHandler(this.controlAdded);
			this.ControlRemoved+=new ControlEventHandler(this.BranodexControlBar_ControlRemoved);
			this.Layout+=new LayoutEventHandler(this.redrawChildControlsEvent);
			this.SizeChanged+=new EventHandler(BranodexControlBar_SizeChanged);

			// Create context menu
			dropCtxMenu=new BranodexContextMenu();

			// Create drop arrow
			dropArrow=new BranodexButton();
			dropArrow.ContextMenuDrop=dropCtxMenu;
			dropArrow.FlatStyle=BranodexFlatStyle.ThreeD;
			dropArrow.Style=BranodexButtonStyle.DropArrow;
			dropArrow.Width=11;
			dropArrow.ToolTipText="More buttons";
			dropArrow.Tag=-1; // Placehold for location in idx array
		}

		#endregion

		#region " Methods "

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region " Component Designer generated code "
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// BranodexControlBar
			// 
			this.Name="BranodexControlBar";
			this.Size=new System.Drawing.Size(356, 30);
			this.ResumeLayout(false);
		}
		#endregion

		// Just an add routine that makes sure all controls line up
		public void AddAtEnd(Control c)
		{
			Control cOld=null;

			if(_orientation.Equals(Orientation.Horizontal))
			{
				int x=-1;
				for(int i=0;i<this.Controls.Count;i++) 
				{
					if(this.Controls[i].Location.X > x)
					{
						cOld=this.Controls[i];
						x=cOld.Location.X;
					}
				}
				if(x>=0) c.Location=new Point(x+cOld.Width,c.Location.Y);
			}
			else
			{
				int y=-1;
				for(int i=0;i<this.Controls.Count;i++) 
				{
					if(this.Controls[i].Location.Y > y)
					{
						cOld=this.Controls[i];
						y=cOld.Location.Y;
					}
				}
				if(y>=0) c.Location=new Point(c.Location.X, cOld.Height+y);
			}
			this.Controls.Add(c);
		}

		// Just an add routine that makes sure all controls line up
		public void AddBefore(Control cOld, Control cNew)
		{
			if(!autoPosition)
			{
				this.Controls.Add(cNew);
				return;
			}

			int i=this.Controls.GetChildIndex(cOld,false);
			if(i<0)
			{
				AddAtEnd(cNew);
				return;
			}

			// Need to prevent a recursive call to redraw eventually
			autoPosition=false;

			// Set new control's position
			cNew.Location=_orientation.Equals(Orientation.Horizontal) ? new Point(cOld.Location.X,cNew.Location.Y) : new Point(cNew.Location.X,cOld.Location.Y);

			// Update old control - assume it's just to the right or bottom of it's previous position
			if(_orientation.Equals(Orientation.Horizontal))
			{
				cOld.Location=new Point(cOld.Location.X+1, cOld.Location.Y);
			}
			else
			{
				cOld.Location=new Point(cOld.Location.X, cOld.Location.Y+1);
			}

			// Reenable autoposition
			autoPosition=true;

			// Now add the new control
			this.Controls.Add(cNew);
		}

		private void ApplySkin()
		{
			if(_skin!=null && !_fIgnoreSkin)
			{
				this.BackColor=_skin.BackColor;
			}
		}

		// Called when children controls have been layed out
		private void redrawChildControlsEvent(object o, LayoutEventArgs e)
		{
			fLayoutOccured=true;
			redrawControls();
		}

		// Called when a control is added
		private void controlAdded(object o, ControlEventArgs e)
		{
			// Get size right
			if(autoSize)
			{
				if(_orientation.Equals(Orientation.Horizontal))
				{
					e.Control.Height=this.ClientRectangle.Height;
					if(e.Control.Height <= this.ClientRectangle.Height)
					{
						e.Control.Top=(this.ClientRectangle.Height-e.Control.Height)/2;
					}
				}
				else
				{
					e.Control.Width=this.ClientRectangle.Width;
					if(e.Control.Width <= this.ClientRectangle.Width)
					{
						e.Control.Left=(this.ClientRectangle.Width-e.Control.Width)/2;
					}
				}
			}

			if(!fInBeginInit)
			{
				// Sort collection incase controls have been dragged out of order
				SortControls();

				// Force a check to see if controls need to be dropped
				// Will call redrawControls for us
				BranodexControlBar_SizeChanged(o, e);
			}
		}

		// Screen out any bad values
		private bool NoRoom()
		{
			return (this.Width <= 0 || this.Height <= 0);
		}

		// Rearrange the control's positions
		private void redrawControls()
		{
			if(NoRoom())
				return;

			if(fInBeginInit)
				return;

			// Apply our skin
			ApplySkin();

			if(this.Controls.Count == 0)
				return;

			if(!fLayoutOccured)
				return;  // layout not settled so we don't have valid entries

			int i=0;

			// Make sure children collection correctly sorted
			SortControls();

			// See if we're redrawing this based on the autoposition off
			if(!this.autoPosition)
				return;

			this.SuspendLayout();
			if(_orientation.Equals(Orientation.Horizontal))
			{
				int yTop, yBottom, xNext;
				yTop=0;
				yBottom=this.ClientRectangle.Height;
				xNext=0;
			
				for(i=0; i<idx.Length;i++)
				{
					Control c=this.Controls[idx[i]];

					// Horizontal - default layout
					c.Left=xNext;
					xNext += c.Width + _gap;

					// Vertical
					if(_vAlign==VAlign.Top)
					{
						c.Top=yTop;
					}
					else if(_vAlign==VAlign.Middle)
					{
						int y=((this.ClientRectangle.Height-(2*yTop))-c.Height)/2;
						if(y>=0)
							c.Top=yTop+y;
						else
							c.Top=yTop;
					}
					else if(_vAlign==VAlign.Bottom)
					{
						int y=yBottom-c.Height;
						if(y<yTop)
							y=yTop;

						c.Top=y;
					}
		
					// This forces the next calculation of child.left 
					c.Location=new Point(c.Left,c.Top);
				}
			}
			else
			{
				int xLeft, xRight, yNext;
				xLeft=0;
				xRight=this.ClientRectangle.Width;
				yNext=0;
			
				for(i=0; i<idx.Length;i++) 
				{
					Control c=this.Controls[idx[i]];

					// Vertical - default layout
					c.Top=yNext;
					yNext += c.Height + _gap;

					// Horizontal
					if(_hAlign==HAlign.Left)
					{
						c.Left=xLeft;
					}
					else if(_hAlign==HAlign.Center)
					{
						int x=((this.ClientRectangle.Width-(2*xLeft))-c.Width)/2;
						if(x>=0)
							c.Left=xLeft+x;
						else
							c.Left=xLeft;
					}
					else if(_hAlign==HAlign.Right)
					{
						int x=xRight-c.Width;
						if(x<xLeft)
							x=xLeft;

						c.Left=x;
					}
		
					// This forces the next calculation of child.left 
					c.Location=new Point(c.Left,c.Top);
				}
			}
			this.ResumeLayout();
		}

		// Change the size of the child controls to match bar
		private void ResizeControls()
		{
			if(!autoSize)
				return;

			foreach(Control c in this.Controls)
			{
				if(_orientation.Equals(Orientation.Horizontal))
				{
					c.Height=this.ClientRectangle.Height;
				}
				else
				{
					c.Width=this.ClientRectangle.Width;
				}
			}

			redrawControls();
		}

		// Called in controlAdded to sort controls so that they're left to right or top to bottom
		private void SortControls()
		{
			// Sort the array index to correspond to control's positions
			// This force a subsequent redraw sequentially of the children
			// While it was confusing,  a sort of the child controls address space simply
			// messes up it's tab order.
			int i,j,tmp;
 			int imax=this.Controls.Count;

			idx=new int[imax];

			// For safety, rebuild index table
			for(i=0;i<imax;i++)
			{
				idx[i]=i;
			}

			if(imax < 2)
				return;

			for(i=0; i<imax-1; i++)
			{
				for(j=i+1; j<imax;j++) 
				{
					if(_orientation.Equals(Orientation.Horizontal))
					{
						// Horizontal - default layout
						if(this.Controls[idx[i]].Location.X > this.Controls[idx[j]].Location.X)
						{
							// Make sure children still end up being drawn
							tmp=idx[i];
							idx[i]=idx[j];
							idx[j]=tmp;
						}
					}
					else
					{
						// Vertical
						if(this.Controls[idx[i]].Location.Y > this.Controls[idx[j]].Location.Y)
						{
							// Make sure children still end up being drawn
							tmp=idx[i];
							idx[i]=idx[j];
							idx[j]=tmp;
						}
					}
				}
			}
		}

		#endregion

		#region " Properties "

		/// <summary>
		/// Determines if the control bar will automatically position children next to one another 
		/// with ControlGap pixels between.
		/// </summary>
		[Category("Appearance"),Description("Determines if the control bar will automatically position children next to one another with ControlGap pixels between.")]
		public bool AutoPosition
		{
			get {return autoPosition;}
			set
			{
				autoPosition=value;
				redrawControls();
			}
		}

		/// <summary>
		/// Determines if the control bar will automatically resize dropped controls to fit within vertical
		/// dimension of the bar.
		/// </summary>
		[Category("Appearance"),Description("Determines if the control bar will automatically resize dropped controls to fit within vertical dimension of the bar.")]
		public bool AutoSize
		{
			get {return autoSize;}
			set {autoSize=value;}
		}

		/// <summary>
		/// Border Style property
		/// </summary>
		[Category("Appearance"),Description("Style for border around this Control Bar.")]
		public new BorderStyle BorderStyle
		{
			get {return base.BorderStyle;}
			set
			{
				base.BorderStyle=value;
				ResizeControls();
			}
		}

		/// <summary>
		/// Number of horizontal pixels between controls if AutoPosition is on.
		/// </summary>
		[Category("Appearance"),Description("Number of horizontal pixels between controls if AutoPosition is on.")]
		public int ControlGap
		{
			get {return _gap;}
			set
			{
				_gap=value;
				redrawControls();
			}
		}

		/// <summary>
		/// Image to be used on the drop arrow.
		/// </summary>
		[RefreshProperties(RefreshProperties.Repaint),DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),Category("Appearance"),Description("Image to be used on the drop arrow."),Browsable(true)]
		public Image DropArrowImage
		{
			get {return dropImage;}
			set
			{
				dropImage=value;
				if(!fInBeginInit) dropArrow.DropArrowImage=dropImage;
			}
		}

		/// <summary>
		/// Determines if controls that don't fit are moved to a drop menu.
		/// </summary>
		[Description("Determines if the control bar will automatically resize dropped controls to fit within vertical dimension of the bar."),Category("Appearance")]
		public bool DropMenuIfNeeded
		{
			get {return dropMenuIfNeeded;}
			set {dropMenuIfNeeded=value;}
		}

		/// <summary>
		/// Horizontal alignment for controls within bar when Orientation is Vertical.
		/// </summary>
		[DefaultValue(HAlign.Center),Description("Horizontal alignment for controls within bar when Orientation is Vertical."),Category("Appearance")]
		public HAlign HAlignment
		{
			get {return _hAlign;}
			set
			{
				if (this._hAlign!=value)
				{
					this._hAlign = value;
					redrawControls();
				}
			}
		}

		/// <summary>
		/// Gets/sets the GalveVel object to use for the ControlBar's styling.
		/// </summary>
		[DefaultValue(null)]
		public GalveVel GalveVel
		{
			get {return _skin;}
			set
			{
				if(_skin!=value)
				{
					_skin=value;
					ApplySkin();
				}
			}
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
		/// Determines if controls are aligned horizonatally (default) or vertically.
		/// </summary>
		[DefaultValue(Orientation.Horizontal),Description("Determines if controls are aligned horizonatally (default) or vertically."),Category("Appearance")]
		public QuasaVan.Tools.Orientation Orientation
		{
			get {return _orientation;}
			set
			{
				if (this._orientation!=value)
				{
					this._orientation = value;
					redrawControls();
				}
			}
		}

		/// <summary>
		/// Vertical alignment for controls within bar when Orientation is Horizontal.
		/// </summary>
		[DefaultValue(VAlign.Middle),Description("Vertical alignment for controls within bar when Orientation is Horizontal."),Category("Appearance")]
		public VAlign VAlignment
		{
			get {return _vAlign;}
			set
			{
				_vAlign=value;
				redrawControls();
			}
		}

		#endregion

		private void BranodexControlBar_SizeChanged(object sender, EventArgs e)
		{
			if(NoRoom())
				return;

			// Do nothing if this is still being initialized
			// Do nothing if control not added to something
			if(fInBeginInit || DesignMode || !dropMenuIfNeeded)
				return;

			// Prevent recursion
			if(fInResizeEvt)
				return;
			fInResizeEvt=true;

			// Remove the drop arrow
			if((int)dropArrow.Tag != -1)
			{
				this.Controls.Remove(dropArrow);
			}

			int i;
			int iWidth=this.ClientRectangle.Width;
			int iHeight=this.ClientRectangle.Height;

			// Need to make sure all controls are now visible
			int iCount=this.Controls.Count;
			if(iCount==0 || iCount != idx.Length)
			{
				fInResizeEvt=false;
				return;
			}

			// Figure out what we need to drop
			int idxDrop=-1;
			for(i=0;i<iCount;i++)
			{
				Control c=this.Controls[idx[i]];
				if(_orientation.Equals(Orientation.Horizontal) ? c.Right>iWidth : c.Bottom>iHeight)
				{
					idxDrop=i;
					break;
				}
			}

			// If we need to drop, create a menu
			if(idxDrop>=0)
			{
				if(_orientation.Equals(Orientation.Horizontal))
				{
					// Add room for the drop arrow itself
					// while making sure the last visible item is bumped off if needed
					while(idxDrop>0)
					{
						Control c=this.Controls[idx[idxDrop-1]];
						if(c.Right + 11 + ControlGap < iWidth)
						{
							break;
						}
						idxDrop--;
					}
				}
				else
				{
					while(idxDrop>0)
					{
						Control c=this.Controls[idx[idxDrop-1]];
						if(c.Bottom + 16 + ControlGap < iHeight)
						{
							break;
						}
						idxDrop--;
					}
				}

				// Build the new menu
				dropCtxMenu.MenuCmds.Clear();
				for(i=idxDrop;i<iCount;i++)
				{
					Control c=this.Controls[idx[i]];
					c.Visible=false;

					// Check the assumption we made
					if(c.GetType().Equals(typeof(BranodexButton)))
					{
						BranodexButton btn=(BranodexButton)c;
						if(btn.Style != BranodexButtonStyle.Separator 
							&& btn.Style != BranodexButtonStyle.DropArrow)
						{
							// This is currently not smart enough to handle
							// checked items.
				
							// This can actually be called directly as it raises the event
							// in a safe manner.  We only need a delegate to make it easy
							// to hook up with the menu item click...
							EventHandler newEvent=new EventHandler(btn.OnClick);
							MenuCmd cmd=new MenuCmd(btn.ToolTipText,newEvent);
							if(btn.Image!=null)
							{
								cmd.Image=btn.Image;
							}
							dropCtxMenu.MenuCmds.Add(cmd);
						}
					}
				}

			}
			else
			{
				dropCtxMenu.MenuCmds.Clear();

				// Make sure the drop arrow is nuked
				this.Controls.Remove(dropArrow);
				dropArrow.Tag=-1;
			}

			// The drop arrow should live at idxDrop location
			// Everything allowed to show should be made visible
			int iLastVisible = (idxDrop==-1) ? iCount : idxDrop;
			for(i=0;i<iLastVisible;i++)
			{
				Control c=this.Controls[idx[i]];
				c.Visible=true;
			}

			// Add the drop arrow to the right spot
			if(idxDrop>=0)
			{
				this.AddBefore(this.Controls[idx[idxDrop]],dropArrow);
				dropArrow.Tag=idxDrop;
			}

			// Event handler cleanup
			fInResizeEvt=false;

			return;
		}

		private void BranodexControlBar_ControlRemoved(object sender, ControlEventArgs e)
		{
			// Recalc in case we had to remove drop arrow
			BranodexControlBar_SizeChanged(sender,e);
		}

		#region " ISupportInitialize implementation "

		public void BeginInit()
		{
			this.fInBeginInit=true;
		}

		public void EndInit()
		{
			this.fInBeginInit=false;
			ResizeControls();
			SortControls();
			BranodexControlBar_SizeChanged(this,new EventArgs());
			if(dropImage!=null) dropArrow.DropArrowImage=dropImage;
		}

		#endregion
	}
}
