using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Design;

namespace QuasaVan.Tools
{
	/// <summary>
	/// A docable tab control similar to the Mycrosoft VisualStudio.Net environment. The BranodexTabControl
	/// allows containment of UserControls. 
	/// </summary>
	[Designer(typeof(BranodexTabControl.BranodexTabControlDesigner)),
	DefaultProperty("TabPages"),
	DefaultEvent("SelectionChanged"),
	ToolboxBitmap(typeof(QuasaVan.Tools.BranodexTabControl),"Controls.BranodexTabControls.BranodexTabControl.ico")]
	public class BranodexTabControl : System.Windows.Forms.UserControl, System.ComponentModel.ISupportInitialize
	{
		private BranodexTabBar branodexTabBar1;
		private System.ComponentModel.Container components = null;
		private GalveVel _skin = null;
		private System.Windows.Forms.Panel panelTop;
		private System.Windows.Forms.Panel panelBottom;
		private System.Windows.Forms.Panel panelLeft;
		private System.Windows.Forms.Panel panelRight;

		/// <summary>
		/// Size of the grid to be displayed when containing UserControl is in design mode. Normally,
		/// this property is handled internally.
		/// </summary>
		public Size GridSize = new Size(8,8);

		private TabPage _tabSelected = null;
		private TabPageCollection _tabPages = null;
		private TabPosition _tabPosition = TabPosition.Top;
		
		#region Event Handler Declarations

		/// <summary>
		/// Delegate to handle closing of a tabpage. The user may set <c>e.Disallow = true</c> to 
		/// prevent closure of the tab.
		/// </summary>
		/// <param name="sender">reference to the sender of the event.</param>
		/// <param name="e">TabPageCollectionArgs contains reference to the TabPage to be closed and its index.</param>
		public event TabPageCollectionHandler CloseClick;

		/// <summary>
		/// Event thrown whenever a tabpage is unselected and another tabpage is selected. 
		/// </summary>
		public event EventHandler SelectionChanged;

		/// <summary>
		/// Delegate to handle before drag of tab moves. 
		/// </summary>
		/// <param name="sender">reference to the sender of the event.</param>
		/// <param name="e">DisplaceTabPageArgs contains references to the TabPageS already dragged, 
		/// the displaced tabpage, and a flag to cancel the displacement. Alter e.Disallow=true to cancel the displacement.</param>
		public event TabPageDragHandler BeforeDragMove;

		/// <summary>
		/// Delegate to handle after drag of tab moves. 
		/// </summary>
		/// <param name="sender">reference to the sender of the event.</param>
		/// <param name="e">DisplaceTabPageArgs contains references to the TabPageS already dragged, 
		/// the displaced tabpage.</param>
		public event TabPageDragHandler AfterDragMove;

		/// <summary>
		/// Event to handle the click event of a tabbar's navigation aid button ("<").
		/// </summary>
		public event TabPageCollectionHandler BackClick;

		/// <summary>
		///  Event to handle the click event of a tabbar's navigation aid button (">").
		/// </summary>
		public event TabPageCollectionHandler ForwardClick;

		/// <summary>
		/// Event to handle the click event of a tabbar's pin button ("+").
		/// </summary>
		public event TabPageCollectionHandler PinClick;
		#endregion

		protected override void Dispose(bool disposing)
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

		#region Designer Code

		private void InitializeComponent()
		{
			this.branodexTabBar1 = new QuasaVan.Tools.BranodexTabBar();
			this.panelTop = new System.Windows.Forms.Panel();
			this.panelBottom = new System.Windows.Forms.Panel();
			this.panelLeft = new System.Windows.Forms.Panel();
			this.panelRight = new System.Windows.Forms.Panel();
			((System.ComponentModel.ISupportInitialize)(this.branodexTabBar1)).BeginInit();
			this.SuspendLayout();
			// 
			// branodexTabBar1
			// 
			this.branodexTabBar1.Dock = System.Windows.Forms.DockStyle.Top;
			this.branodexTabBar1.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
			this.branodexTabBar1.InactiveBackColor = System.Drawing.SystemColors.Highlight;
			this.branodexTabBar1.InactiveTextColor = System.Drawing.SystemColors.MenuText;
			this.branodexTabBar1.Location = new System.Drawing.Point(2, 2);
			this.branodexTabBar1.Name = "branodexTabBar1";
			this.branodexTabBar1.Size = new System.Drawing.Size(146, 32);
			this.branodexTabBar1.TabIndex = 0;
			this.branodexTabBar1.TabPosition = QuasaVan.Tools.TabPosition.Top;
			this.branodexTabBar1.UseCustomTabColors = true;
			// 
			// panelTop
			// 
			this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelTop.Location = new System.Drawing.Point(0, 0);
			this.panelTop.Name = "panelTop";
			this.panelTop.Size = new System.Drawing.Size(150, 2);
			this.panelTop.TabIndex = 1;
			this.panelTop.Visible = false;
			// 
			// panelBottom
			// 
			this.panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelBottom.Location = new System.Drawing.Point(0, 148);
			this.panelBottom.Name = "panelBottom";
			this.panelBottom.Size = new System.Drawing.Size(150, 2);
			this.panelBottom.TabIndex = 2;
			// 
			// panelLeft
			// 
			this.panelLeft.Dock = System.Windows.Forms.DockStyle.Left;
			this.panelLeft.Location = new System.Drawing.Point(0, 2);
			this.panelLeft.Name = "panelLeft";
			this.panelLeft.Size = new System.Drawing.Size(2, 146);
			this.panelLeft.TabIndex = 3;
			// 
			// panelRight
			// 
			this.panelRight.Dock = System.Windows.Forms.DockStyle.Right;
			this.panelRight.Location = new System.Drawing.Point(148, 2);
			this.panelRight.Name = "panelRight";
			this.panelRight.Size = new System.Drawing.Size(2, 146);
			this.panelRight.TabIndex = 4;
			// 
			// BranodexTabControl
			// 
			this.Controls.Add(this.branodexTabBar1);
			this.Controls.Add(this.panelRight);
			this.Controls.Add(this.panelLeft);
			this.Controls.Add(this.panelBottom);
			this.Controls.Add(this.panelTop);
			this.Name = "BranodexTabControl";
			((System.ComponentModel.ISupportInitialize)(this.branodexTabBar1)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#region Skin
		private void ApplySkin()
		{
			if(_skin!=null) 
			{
				this.BackColor = _skin.TabBackColor;
				this.Font = _skin.TextFont;
				this.ForeColor = _skin.MenuTextColor;
			}
			this.branodexTabBar1.GalveVel = _skin;
		}

		private void DrawFrame()
		{
			Pen Highlite = new Pen(ControlPaint.Light(this.BackColor));
			Pen LightPen = new Pen(ControlPaint.LightLight(this.BackColor));
			Pen ShadowPen = new Pen(ControlPaint.Dark(this.BackColor));
			Pen DarkPen = new Pen(ControlPaint.DarkDark(this.BackColor));
			SolidBrush myBrush = new SolidBrush(this.BackColor);

			if(_tabPosition == TabPosition.Top)
			{
				// draw bottom frame
				Rectangle recBottom = panelBottom.ClientRectangle;
				Graphics gBottom = System.Drawing.Graphics.FromHwnd(panelBottom.Handle);
				gBottom.DrawLine(LightPen,
					recBottom.Left, recBottom.Top,
					recBottom.Left + 1, recBottom.Top);
				gBottom.DrawLine(ShadowPen,
					recBottom.Left + 1, recBottom.Top,
					recBottom.Right - 2, recBottom.Top);
				gBottom.DrawLine(DarkPen, recBottom.Right - 1, recBottom.Top,
					recBottom.Right - 1, recBottom.Bottom - 1);
				gBottom.DrawLine(DarkPen,
					recBottom.Left, recBottom.Bottom - 1,
					recBottom.Right - 1, recBottom.Bottom - 1);
				gBottom.Dispose();

				// draw left frame
				Rectangle recLeft = panelLeft.ClientRectangle;
				Graphics gLeft = System.Drawing.Graphics.FromHwnd(this.panelLeft.Handle);
				gLeft.FillRectangle(myBrush, this.panelLeft.ClientRectangle);
				gLeft.DrawLine(DarkPen,
					recLeft.Left, recLeft.Top + this.branodexTabBar1.Height - 1,
					recLeft.Left + 1, recLeft.Top + this.branodexTabBar1.Height - 1);
				gLeft.DrawLine(LightPen,
					recLeft.Left, recLeft.Top + this.branodexTabBar1.Height - 1,
					recLeft.Left, recLeft.Bottom - 1);
				gLeft.DrawLine(Highlite, recLeft.Left + 1, recLeft.Top + this.branodexTabBar1.Height,
					recLeft.Left + 1, recLeft.Bottom - 1);
				gLeft.Dispose();

				// draw right frame
				Rectangle recRight = panelLeft.ClientRectangle;
				Graphics gRight = System.Drawing.Graphics.FromHwnd(this.panelRight.Handle);
				gRight.FillRectangle(myBrush, this.panelRight.ClientRectangle);
				gRight.DrawLine(ShadowPen,
					recRight.Left, recRight.Top + this.branodexTabBar1.Height,
					recRight.Left, recRight.Bottom - 1);
				gRight.DrawLine(DarkPen, recRight.Left + 1,
					recRight.Top + this.branodexTabBar1.Height,
					recRight.Left + 1, recRight.Bottom - 1);
				gRight.DrawLine(DarkPen,
					recRight.Left, recRight.Top + this.branodexTabBar1.Height - 1,
					recRight.Left + 1, recRight.Top + this.branodexTabBar1.Height - 1);

				gRight.Dispose();
			}
				// Bottom Mode
			else
			{
				// draw top frame
				Rectangle recTop = panelTop.ClientRectangle;
				Graphics gTop = System.Drawing.Graphics.FromHwnd(panelTop.Handle);
				gTop.DrawLine(LightPen,
					recTop.Left, recTop.Top + 1,
					recTop.Left + 1, recTop.Top + 1);
				gTop.DrawLine(ShadowPen,
					recTop.Left + 1, recTop.Top + 1,
					recTop.Right - 2, recTop.Top + 1);
				gTop.DrawLine(DarkPen, recTop.Right - 1, recTop.Top,
					recTop.Right - 1, recTop.Top + 1);
				gTop.DrawLine(DarkPen,
					recTop.Left, recTop.Top,
					recTop.Right - 1, recTop.Top);
				gTop.Dispose();

				// draw left frame
				Rectangle recLeft = panelLeft.ClientRectangle;
				Graphics gLeft = System.Drawing.Graphics.FromHwnd(this.panelLeft.Handle);
				gLeft.FillRectangle(myBrush, this.panelLeft.ClientRectangle);
				gLeft.DrawLine(DarkPen,
					recLeft.Left, recLeft.Bottom - this.branodexTabBar1.Height,
					recLeft.Left + 1, recLeft.Bottom - this.branodexTabBar1.Height);
				gLeft.DrawLine(LightPen,
					recLeft.Left, recLeft.Top,
					recLeft.Left, recLeft.Bottom - this.branodexTabBar1.Height);
				gLeft.DrawLine(Highlite, recLeft.Left + 1, recLeft.Top,
					recLeft.Left + 1, recLeft.Bottom - this.branodexTabBar1.Height - 1);
				gLeft.Dispose();

				// draw right frame
				Rectangle recRight = panelLeft.ClientRectangle;
				Graphics gRight = System.Drawing.Graphics.FromHwnd(this.panelRight.Handle);
				gRight.FillRectangle(myBrush, this.panelRight.ClientRectangle);
				gRight.DrawLine(ShadowPen,
					recRight.Left, recRight.Top,
					recRight.Left, recRight.Bottom - this.branodexTabBar1.Height);
				gRight.DrawLine(DarkPen, recRight.Left + 1,
					recRight.Top,
					recRight.Left + 1, recRight.Bottom - this.branodexTabBar1.Height);
				gRight.DrawLine(DarkPen,
					recRight.Left, recRight.Bottom - this.branodexTabBar1.Height,
					recRight.Left + 1, recRight.Bottom - this.branodexTabBar1.Height);
				gRight.Dispose();
			}
			myBrush.Dispose();
			Highlite.Dispose();
			LightPen.Dispose();
			ShadowPen.Dispose();
			DarkPen.Dispose();
		}
		#endregion
		#region Navigation Buttons

		/// <summary>
		/// Method to enable or disable a navigation button on the BranodexTabBar.
		/// </summary>
		/// <param name="tbb">TabBarButton to be altered.</param>
		/// <param name="state">true to enable, false to disable.</param>
		public void EnableButton(TabBarButtons tbb, bool state)
		{
			this.branodexTabBar1.EnableButton(tbb, state);
		}
		#endregion

		private void OnSelectionChanged()
		{
			if(this._tabSelected!=null && SelectionChanged!=null) 
			{
				// Invoke event
				SelectionChanged(this, new EventArgs());
			}
		}

		private void BranodexTabControl_Paint(object sender, PaintEventArgs e)
		{
			ApplySkin();
			DrawFrame();
		}

		#region Properties

		/// <summary>
		/// True if TabPages may be moved by draging. If true, forces AllowDrop to be true.
		/// </summary>
		[DefaultValue(true),
		Description("True if TabPages may be moved by draging. If true, forces AllowDrop to be true.")]
		public bool AllowDragMove 
		{
			set 
			{
				this.branodexTabBar1.AllowDragMove = value;
			}
			get
			{
				return this.branodexTabBar1.AllowDragMove;
			}
		}

		/// <summary>
		/// True if drag drop operations are allowed.
		/// </summary>
		[DefaultValue(true),
		Description("True if drag drop operations are allowed.")]
		public override bool AllowDrop
		{
			set 
			{
				this.branodexTabBar1.AllowDrop = value;
			}
			get
			{
				return this.branodexTabBar1.AllowDrop;
			}
		}

		/// <summary>
		/// True if button enable state handled automatically.
		/// </summary>
		[DefaultValue(true),
		Description("True if button enable state handled automatically.")]
		public bool AutoButtonEnable
		{
			set 
			{
				this.branodexTabBar1.AutoButtonEnable = value;
			}
			get
			{
				return this.branodexTabBar1.AutoButtonEnable;
			}
		}

		/// <summary>
		/// Color for buttons when disabled.
		/// </summary>
		[Description("Color for buttons when disabled."),
		Category("Appearance")]
		public Color ButtonDisabledColor
		{
			set 
			{
				this.branodexTabBar1.ButtonDisabledColor = value;
			}
			get
			{
				return this.branodexTabBar1.ButtonDisabledColor;
			}
		}

		/// <summary>
		/// Color for buttons when enabled.
		/// </summary>
		[Description("Color for buttons when enabled."),
		Category("Appearance")]
		public Color ButtonEnabledColor
		{
			set 
			{
				this.branodexTabBar1.ButtonEnabledColor = value;
			}
			get
			{
				return this.branodexTabBar1.ButtonEnabledColor;
			}
		}
		
		[Description("Font to be used for text on TabPage labels"),
		Category("Appearance")]
		public override Font Font
		{
			set
			{
				if(value != this.Font )
				{
					base.Font = value;
					this.branodexTabBar1.Font = value;
				}
			}
			get
			{
				return base.Font;
			}
		}

		[DefaultValue(null)]
		public GalveVel GalveVel
		{
			get {return _skin;}
			set 
			{
				if(_skin != value) 
				{
					_skin = value;
					ApplySkin();
				}
			}
		}

		/// <summary>
		/// Determines if the appearance of tabs will change when the mouse moves over a tab.
		/// </summary>
		[Description("Determines if the appearance of tabs will change when the mouse moves over a tab."),
		Category("Appearance"),DefaultValue(false)]
		public virtual bool HotTrack
		{
			set 
			{
				this.branodexTabBar1.HotTrack = value;
			}
			get
			{
				return this.branodexTabBar1.HotTrack;
			}
		}

		/// <summary>
		/// Background color that will be used when the mouse moves over a non-button style TabPage and
		/// HotTrack is true
		/// </summary>
		[Description("Background color that will be used when the mouse moves over a non-button style TabPage and HotTrack is true"),
		Category("Appearance")]
		public Color HighlightBackColor
		{
			set
			{
				this.branodexTabBar1.HighlightBackColor = value;
			}
			get
			{
				return this.branodexTabBar1.HighlightBackColor;
			}
		}

		/// <summary>
		/// Text color that will be used when the mouse moves over a non-button style TabPage and
		/// HotTrack is true
		/// </summary>
		[Description("Text color that will be used when the mouse moves over a non-button style TabPage and HotTrack is true"),
		Category("Appearance")]
		public Color HighlightTextColor
		{
			set
			{
				this.branodexTabBar1.HighlightTextColor = value;
			}
			get
			{
				return this.branodexTabBar1.HighlightTextColor;
			}
		}

		/// <summary>
		/// Background color that will be used when on non-selected,
		/// non-highlighted TabPages.
		/// </summary>
		[Description("Background color that will be used when on non-selected, non-highlighted TabPages."),
		Category("Appearance")]
		public Color InactiveBackColor
		{
			set
			{
				this.branodexTabBar1.InactiveBackColor = value;
			}
			get
			{
				return this.branodexTabBar1.InactiveBackColor;
			}
		}

		/// <summary>
		/// Text color that will be used when on non-selected,
		/// non-highlighted TabPages.
		/// </summary>
		[Description("Text color that will be used when on non-selected, non-highlighted TabPages."),
		Category("Appearance")]
		public Color InactiveTextColor
		{
			set
			{
				this.branodexTabBar1.InactiveTextColor = value;
			}
			get
			{
				return this.branodexTabBar1.InactiveTextColor;
			}
		}

		/// <summary>
		/// True if TabPage labels should simulate MultiLine behavior
		/// </summary>
		[Category("Appearance"), DefaultValue(false)]
		public bool MultiLine
		{
			set
			{
				this.branodexTabBar1.MultiLine = value;
			}
			get
			{
				return this.branodexTabBar1.MultiLine;
			}
		}

		/// <summary>
		/// MultiMedia object for the tabbar's associated SoundPlayer object.
		/// </summary>
		[DefaultValue(null),
		Browsable(false)]
		public MultiMedia  MultiMedia
		{
			set 
			{
				this.branodexTabBar1.MultiMedia = value;
			}
			get
			{
				return this.branodexTabBar1.MultiMedia;
			}
		}

		/// <summary>
		/// Background color that will be used on selected
		/// TabPages.
		/// </summary>
		[Description("Background color that will be used on selected TabPages."),
		Category("Appearance")]
		public Color SelectedBackColor
		{
			set
			{
				this.branodexTabBar1.SelectedBackColor = value;
			}
			get
			{
				return this.branodexTabBar1.SelectedBackColor;
			}
		}

		/// <summary>
		/// Text color that will be used on selected
		/// TabPages.
		/// </summary>
		[Description("Text color that will be used on selected TabPages."),
		Category("Appearance")]
		public Color SelectedTextColor
		{
			set
			{
				this.branodexTabBar1.SelectedTextColor = value;
			}
			get
			{
				return this.branodexTabBar1.SelectedTextColor;
			}
		}

		/// <summary>
		/// Currently selected TabPage.
		/// </summary>
		[DefaultValue(null),
		Browsable(false)]
		public TabPage SelectedItem
		{
			set 
			{
				if(value != null)
					this.branodexTabBar1.SelectedItem = value.TabItem;
				else
					this._tabSelected = value;
			}
			get 
			{
				return this._tabSelected;
			}
		}

		/// <summary>
		/// Determines whether scroll arrows will be displayed and available.
		/// </summary>
		[Description("Determines whether scroll arrows will be displayed and available."),
		DefaultValue(false),
		Category("Appearance")]
		public bool ShowArrows
		{
			set
			{
				this.branodexTabBar1.ShowArrows = value;
			}
			get
			{
				return this.branodexTabBar1.ShowArrows;
			}
		}

		/// <summary>
		/// Determines whether the close button ("X") will be displayed and available.
		/// </summary>
		[Description("Determines whether the close button (\"X\") will be displayed and available."),
		DefaultValue(false),
		Category("Appearance")]
		public bool ShowClose
		{
			set 
			{
				this.branodexTabBar1.ShowClose = value;
			}
			get
			{
				return this.branodexTabBar1.ShowClose;
			}
		}

		/// <summary>
		/// Determines whether the pin button ("+") will be displayed and available.
		/// </summary>
		[Description("Determines whether the pin button will be displayed and available."),
		DefaultValue(false),
		Category("Appearance")]
		public bool ShowPin
		{
			set 
			{
				this.branodexTabBar1.ShowPin = value;
			}
			get
			{	
				return this.branodexTabBar1.ShowPin;
			}
		}

		/// <summary>
		/// Style of the tabs for this BranodexTabControl
		/// </summary>
		[Description("Style of the tabs for this BranodexTabControl"),
		DefaultValue(TabStyle.Standard),
		Category("Appearance")]
		public TabStyle Style
		{
			set 
			{
				this.branodexTabBar1.Style = value;
			}
			get
			{
				return this.branodexTabBar1.Style; 			}

		}

		/// <summary>
		/// The collection of TabPages assigned to this BranodexTabControl. TabPages may be used in other 
		/// TabControls
		/// </summary>
		[Description("The collection of TabPages assigned to this BranodexTabControl. TabPages may be used in other TabControls"),
		Category("Behavior"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public TabPageCollection TabPages
		{
			set
			{
				this._tabPages = value;
			}
			get
			{
				return this._tabPages;
			}
		}

		/// <summary>
		/// Position of tabs with respect to its surrounding.
		/// </summary>
		[Description("Position of tabs with respect to its surrounding."),
		Category("Appearance"),
		DefaultValue(TabPosition.Top)]
		public TabPosition TabPosition
		{
			set 
			{
				if(_tabPosition != value) 
				{
					_tabPosition = value;
					if(_tabPosition == TabPosition.Top) 
					{
						this.panelTop.Visible = false;
						this.panelBottom.Visible = true;
						this.branodexTabBar1.Dock = DockStyle.Top;
					}
					else
					{
						this.panelTop.Visible = true;
						this.panelBottom.Visible = false;
						this.branodexTabBar1.Dock = DockStyle.Bottom;
					}
					this.branodexTabBar1.TabPosition = _tabPosition;
					DrawFrame();
				}

			}
			get 
			{
				return this._tabPosition;
			}
		}
		#endregion

		#region ISupportInitialize
		public void BeginInit()
		{}

		public void EndInit()
		{
			if(this.branodexTabBar1.SelectedItem!=null) 
			{
				branodexTabBar1_SelectionChanged(this.branodexTabBar1, new EventArgs());
			}
			ApplySkin();
		}

		#endregion

		#region Events
		private void branodexTabBar1_AfterDragMove(object sender, TabItemDragArgs e)
		{
			if(this.AfterDragMove!=null) 
			{
				TabPageDragArgs tpda = new TabPageDragArgs((TabPage)e.TabItemDragged.Tag,(TabPage)e.TabItemDisplaced.Tag);
				AfterDragMove(this, tpda);
			}
		}

		private void branodexTabBar1_BackClick(object sender, TabItemCollectionArgs e)
		{
			if(this.BackClick!=null) 
			{
				TabPageCollectionArgs tpca = new TabPageCollectionArgs();
				if(e.TabItem!=null) 
				{
					tpca.Index = e.Index;
					tpca.TabPage = (TabPage)e.TabItem.Tag;
				}

				this.BackClick(this, tpca);
			}
		}

		private void branodexTabBar1_BeforeDragMove(object sender, TabItemDragArgs e)
		{
			if(this.BeforeDragMove!=null) 
			{
				TabPageDragArgs tpda = new TabPageDragArgs((TabPage)e.TabItemDragged.Tag,(TabPage)e.TabItemDisplaced.Tag);
				BeforeDragMove(this, tpda);
				e.Disallow = tpda.Disallow;
			} 
		}
		
		private void branodexTabBar1_CloseClick(object sender, QuasaVan.Tools.TabItemCollectionArgs e)
		{
			if(this.CloseClick!=null) 
			{
				TabPageCollectionArgs tpca = new TabPageCollectionArgs();
				if(e.TabItem!=null) 
				{
					tpca.Index = e.Index;
					tpca.TabPage = (TabPage)e.TabItem.Tag;		
				}

				this.CloseClick(this, tpca);
			}	
		}
		
		private void branodexTabBar1_ForwardClick(object sender, TabItemCollectionArgs e)
		{
			if(this.ForwardClick!=null) 
			{
				TabPageCollectionArgs tpca = new TabPageCollectionArgs();
				if(e.TabItem!=null) 
				{
					tpca.Index = e.Index;
					tpca.TabPage = (TabPage)e.TabItem.Tag;
				}

				this.ForwardClick(this, tpca);
			}
		}

		private void branodexTabBar1_PinClick(object sender, TabItemCollectionArgs e)
		{
			if(this.PinClick!=null) 
			{
				TabPageCollectionArgs tpca = new TabPageCollectionArgs();
				if(e.TabItem!=null) 
				{
					tpca.Index = e.Index;
					tpca.TabPage = (TabPage)e.TabItem.Tag;
				}

				this.PinClick(this, tpca);
			}
		}

		private void branodexTabBar1_SelectionChanged(object sender, System.EventArgs e)
		{
			// Get a reference to the selected TabItem
			TabItem tshown = this.branodexTabBar1.SelectedItem;

			// Hide the currently selected TabPage
			if(this._tabSelected!=null) 
			{
				this._tabSelected.Visible = false;
				this._tabSelected = null;
			}

			// Get a reference to the TabPage corresponding to the selected TabItem
			this._tabSelected =(TabPage)tshown.Tag;
            
			// Show the newly selected page.
			this._tabSelected.Visible = true;
	
			if(this.DesignMode) 
			{
				Graphics g = System.Drawing.Graphics.FromHwnd(this._tabSelected.Handle);
				ControlPaint.DrawGrid(g, this._tabSelected.ClientRectangle, this.GridSize, this.BackColor);
				g.Dispose();
			}

			// Redraw the frame
			this.DrawFrame();

			// propagate the event
			this.OnSelectionChanged();
		}

		private void tabPagePaint(object sender, PaintEventArgs e)
		{
			Graphics g = System.Drawing.Graphics.FromHwnd(this._tabSelected.Handle);
			ControlPaint.DrawGrid(e.Graphics, e.ClipRectangle, this.GridSize, this.BackColor);
			g.Dispose();
		}

		#region TabPages Collection Events

		private void tabPagesCleared(object sender)
		{
            _tabSelected = null;
		}

		private void tabPagesChanged(object sender, TabPageCollectionArgs e)
		{
		}

		private void tabPagesInserted(object sender, TabPageCollectionArgs e)
		{
			TabPage tpNew = e.TabPage;
			TabItem tiNew = new TabItem();
			tiNew.Tag = tpNew;
			tpNew.TabItem = tiNew;

			tpNew.Text = tpNew.Name;

			this.branodexTabBar1.TabItems.Add(tiNew);

			// Set all attributes of the tabpage.
			this.Controls.SetChildIndex(tpNew, 0);
			tpNew.Dock = DockStyle.Fill;
			tpNew.Visible = false;

			if(this.DesignMode) 
			{
				tpNew.Paint +=new PaintEventHandler(tabPagePaint);
			}

		}

		private void tabPagesRemoved(object sender, TabPageCollectionArgs e)
		{
			TabPage tp = e.TabPage;

			this.branodexTabBar1.TabItems.Remove(tp.TabItem);

			tp.Dispose();
		}
	
		#endregion

		#endregion

		/// <summary>
		/// Internal Class implements ControlDesigner for BranodexTabControl inside design environment
		/// </summary>
		internal class BranodexTabControlDesigner : System.Windows.Forms.Design.ParentControlDesigner
		{
			TabItem _tabSelected = null;
			private System.ComponentModel.Design.ISelectionService _selectionService = null;


			public System.ComponentModel.Design.ISelectionService SelectionService
			{
				get 
				{
					if(this._selectionService == null) 
					{
						this._selectionService = (System.ComponentModel.Design.ISelectionService)
							GetService(typeof(System.ComponentModel.Design.ISelectionService));
					}
					return this._selectionService;
				}
			}
			protected override bool DrawGrid
			{
				get {return false;}
			}

			protected override void WndProc(ref Message msg) 
			{
				if(msg.Msg == 0x201) 
				{
					BranodexTabControl ltc = this.SelectionService.PrimarySelection as BranodexTabControl;

					if(ltc!=null) 
					{
						// Get the location of the cursor
						int nLParam = msg.LParam.ToInt32();
						int x = (short)(nLParam & 0xFFFF);
						int y = (short)((nLParam & (~0xFFFF)) >> 16);
						Point pt = ltc.PointToScreen(new Point(x,y));

						TabItem hit = ltc.branodexTabBar1.TabItemFromPoint(pt);
						if(hit != null) 
						{
							// Pass the gridsize back to the BranodexTabControl
							ltc.GridSize = this.GridSize;

							if(_tabSelected != null) 
							{
								// Hide the currently selected page.
								((TabPage)_tabSelected.Tag).Visible = false;
							}
							else 
							{
								// There hasn't been a selected page yet. Invalidate to cause show
								ltc.branodexTabBar1.Invalidate();
							}
							_tabSelected = hit;
							ltc.branodexTabBar1.SelectedItem = hit;

						}
						else 
						{
							_tabSelected = null;
							this.DrawGrid = false;
						}
					}
				}
				base.WndProc (ref msg);
			}
		}

	}
}
