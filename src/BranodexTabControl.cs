/*
 * Hosts a set of tab pages under a tab bar, frames them with four thin panels and shows only the
 * page whose tab is selected. Each page added to TabPages is paired with a new TabItem whose Tag
 * points back at the page. The tab bar's selection, drag and button events are turned into
 * page-level events through that Tag. Painting reapplies the skin and draws a bevelled frame
 * straight onto the edge panels in shades of BackColor. A nested designer turns design-time clicks
 * on a tab into a tab selection, and EndInit replays the selection once designer initialisation
 * has finished.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;
using System.ComponentModel.Design;
using System.Drawing.Drawing2D;

namespace QuasaVan.Tools
{
  /// <summary>
  /// Summary description for BranodexTabControl.
  /// </summary>
  [ToolboxBitmap(typeof(BranodexTabControl), @"Controls.BranodexTabControls.BranodexTabControl.ico")]
  [Designer(typeof(BranodexTabControl.BranodexTabControlDesigner))]
  [DefaultProperty("TabPages")]
  [DefaultEvent("SelectionChanged")]
  public class BranodexTabControl : UserControl, ISupportInitialize
  {
    /// <summary>
    /// Design-time helper: a left click on a tab selects that tab and hides the page chosen before,
    /// and then the normal designer click handling runs.
    /// </summary>
    internal class BranodexTabControlDesigner : System.Windows.Forms.Design.ParentControlDesigner
    {
      /// <summary>
      /// Tab last chosen by a design-time click; null until the first such click, and reset by a
      /// click that misses the tabs.
      /// </summary>
      private TabItem _tabSelected = null;
      private System.ComponentModel.Design.ISelectionService _selectionService;
      public System.ComponentModel.Design.ISelectionService SelectionService
      {
        get
        {
          // Fetched from the design host on first use and cached after that.
          if (_selectionService == null)
          {
            _selectionService = (System.ComponentModel.Design.ISelectionService)GetService(typeof(System.ComponentModel.Design.ISelectionService));
          }
          return _selectionService;
        }
      }
      protected override bool DrawGrid
      {
        get { return false; }
      }
      protected override void WndProc(ref Message msg)
      {
        const int WM_LBUTTONDOWN = 0x201;
        if (msg.Msg == WM_LBUTTONDOWN)
        {
          BranodexTabControl ltc = SelectionService.PrimarySelection as BranodexTabControl;
          if (ltc != null)
          {
            // LParam packs client x in the low word and y in the high word; the cast to short
            // keeps coordinates left of or above the window negative, so 0x0014000A gives (10, 20)
            // and a low word of 0xFFF6 gives x = -10.
            int x = (short)(((int)msg.LParam) & 0xFFFF);
            int y = (short)(((int)msg.LParam & unchecked((int)0xFFFF0000)) >> 16);
            // TabItemFromPoint is given screen coordinates, so the client point is converted
            // first.
            Point p = ltc.PointToScreen(new Point(x, y));
            TabItem tabItem = ltc.branodexTabBar1.TabItemFromPoint(p);
            if (tabItem != null)
            {
              // Copies the designer's grid spacing so the grid painted on pages matches the
              // form's.
              ltc.GridSize = GridSize;
              // Hides the page of the previous design-time choice; on the first choice the tab bar
              // is repainted instead.
              if (_tabSelected != null)
              {
                ((TabPage)_tabSelected.Tag).Visible = false;
              }
              else
              {
                ltc.branodexTabBar1.Invalidate();
              }
              _tabSelected = tabItem;
              ltc.branodexTabBar1.SelectedItem = tabItem;
            }
            else
            {
              _tabSelected = null;
              DrawGrid = false;
            }
          }
        }
        // The message is always passed on, so the designer still selects and moves components as
        // usual.
        base.WndProc(ref msg);
      }
    }
    /// <summary>
    /// Raised when the tab bar reports a close click; the arguments carry the page's index and
    /// TabPage when a tab was involved.
    /// </summary>
    public event TabPageCollectionHandler CloseClick;

    /// <summary>
    /// Raised only while a page is selected; see OnSelectionChanged.
    /// </summary>
    public event EventHandler SelectionChanged;

    /// <summary>
    /// Handlers can set Disallow on the arguments to stop the move; the flag is copied back to the
    /// tab bar.
    /// </summary>
    public event TabPageDragHandler BeforeDragMove;

    public event TabPageDragHandler AfterDragMove;

    public event TabPageCollectionHandler BackClick;

    public event TabPageCollectionHandler ForwardClick;

    public event TabPageCollectionHandler PinClick;

    /// <summary>
    /// Spacing of the design-time grid drawn on pages; the designer overwrites it with its own
    /// GridSize when a tab is clicked.
    /// </summary>
    public Size GridSize = new Size(8, 8);

    private GalveVel _skin = null;

    /// <summary>
    /// Page currently shown; at most one page is visible, because the selection handler hides this
    /// one before it shows the next.
    /// </summary>
    private TabPage _tabSelected = null;
    private TabPageCollection _tabPages = null;
    private TabPosition _tabPosition = TabPosition.Top;

    #region Controls and Components
    private QuasaVan.Tools.BranodexTabBar branodexTabBar1;
    #endregion

    /// <summary>
    /// Two-pixel panels docked on each edge form the frame that DrawFrame paints; panelTop starts
    /// hidden because the tabs start on top, and TabPosition swaps it with panelBottom.
    /// </summary>
    private System.Windows.Forms.Panel panelTop;
    private System.Windows.Forms.Panel panelBottom;
    private System.Windows.Forms.Panel panelLeft;
    private System.Windows.Forms.Panel panelRight;
    private System.ComponentModel.Container components;


    public BranodexTabControl()
    {
      // This call is required by the Windows.Forms Designer.
      InitializeComponent();

      // The AllowDrop override forwards to the tab bar, so base is used to set this control's own
      // flag.
      base.AllowDrop = true;

      // Collection events keep the tab bar's items and the page controls in step with TabPages.
      _tabPages = new TabPageCollection();
      _tabPages.Cleared += new SenderHandler(tabPagesCleared);
      _tabPages.Inserted += new TabPageCollectionHandler(tabPagesInserted);
      _tabPages.Removed += new TabPageCollectionHandler(tabPagesRemoved);
      _tabPages.TabPageChanged += new TabPageCollectionHandler(tabPagesChanged);

      // Tab bar events are turned into the page-level events declared above.
      branodexTabBar1.SelectionChanged += new EventHandler(branodexTabBar1_SelectionChanged);
      branodexTabBar1.AfterDragMove += new TabItemDragHandler(branodexTabBar1_AfterDragMove);
      branodexTabBar1.BackClick += new TabItemCollectionHandler(branodexTabBar1_BackClick);
      branodexTabBar1.BeforeDragMove += new TabItemDragHandler(branodexTabBar1_BeforeDragMove);
      branodexTabBar1.CloseClick += new TabItemCollectionHandler(branodexTabBar1_CloseClick);
      branodexTabBar1.ForwardClick += new TabItemCollectionHandler(branodexTabBar1_ForwardClick);
      branodexTabBar1.PinClick += new TabItemCollectionHandler(branodexTabBar1_PinClick);
      // Skin and frame are applied again on every paint of the control.
      Paint += new PaintEventHandler(BranodexTabControl_Paint);
    }
    #region Dispose
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }
    #endregion Dispose

    #region Component Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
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
    #endregion Component Designer generated code

    #region Methods
    /// <summary>
    /// Copies the skin's colours and font onto the control only when a skin is set, but always
    /// passes the skin, even null, on to the tab bar; with null the control keeps its last colours.
    /// </summary>
    private void ApplySkin()
    {
      if (_skin!=null)
      {
        BackColor = _skin.TabBackColor;
        Font = _skin.TextFont;
        ForeColor = _skin.MenuTextColor;
      }
      branodexTabBar1.GalveVel = _skin;
    }
    private void DrawFrame()
    {
      // Four shades of BackColor give the bevel: light and lightest for the lit edges, dark and
      // darkest for the shadowed ones.
      Color color = ControlPaint.Light(BackColor);
      Color color2 = ControlPaint.LightLight(BackColor);
      Color color3 = ControlPaint.Dark(BackColor);
      Color color4 = ControlPaint.DarkDark(BackColor);
      Pen pen = new Pen(color);
      Pen pen2 = new Pen(color2);
      Pen pen3 = new Pen(color3);
      Pen pen4 = new Pen(color4);
      SolidBrush brush = new SolidBrush(BackColor);

      // Tabs on top: the bottom panel gets the closing edge, and the side panels' lines start at
      // the tab bar's height so the bevel begins under the tabs; with a 32-pixel bar the left
      // highlight runs from y = 31 to the panel's bottom.
      if (_tabPosition == TabPosition.Top)
      {
        Rectangle rect = panelBottom.ClientRectangle;
        // Drawing goes straight to the panel's window instead of through its Paint event, so it
        // lasts only until the panel repaints; the control's Paint handler draws it again.
        Graphics g6 = Graphics.FromHwnd(panelBottom.Handle);
        g6.DrawLine(pen2, rect.Left, rect.Top, rect.Left + 1, rect.Top); 
        g6.DrawLine(pen3, rect.Left + 1, rect.Top, rect.Right - 2, rect.Top); 
        g6.DrawLine(pen4, rect.Right - 1, rect.Top, rect.Right - 1, rect.Bottom - 1);
        g6.DrawLine(pen4, rect.Left, rect.Bottom - 1, rect.Right - 1, rect.Bottom - 1);
        g6.Dispose();
        rect = panelLeft.ClientRectangle;
        g6 = Graphics.FromHwnd(panelLeft.Handle);
        // Filling first wipes lines left over from the other tab position.
        g6.FillRectangle(brush, panelLeft.ClientRectangle);
        g6.DrawLine(pen4, rect.Left, rect.Top + branodexTabBar1.Height - 1, rect.Left + 1, rect.Top + branodexTabBar1.Height - 1);
        g6.DrawLine(pen2, rect.Left, rect.Top + branodexTabBar1.Height - 1, rect.Left, rect.Bottom - 1); 
        g6.DrawLine(pen, rect.Left + 1, rect.Top + branodexTabBar1.Height, rect.Left + 1, rect.Bottom - 1); 
        g6.Dispose();
        rect = panelLeft.ClientRectangle;
        g6 = Graphics.FromHwnd(panelRight.Handle);
        g6.FillRectangle(brush, panelRight.ClientRectangle);
        g6.DrawLine(pen3, rect.Left, rect.Top + branodexTabBar1.Height, rect.Left, rect.Bottom - 1);
        g6.DrawLine(pen4, rect.Left + 1, rect.Top + branodexTabBar1.Height, rect.Left + 1, rect.Bottom - 1);
        g6.DrawLine(pen4, rect.Left, rect.Top + branodexTabBar1.Height - 1, rect.Left + 1, rect.Top + branodexTabBar1.Height - 1);
        g6.Dispose();
      }
      else
      {
        // Every other position (Bottom, Left, Right) is drawn as tabs at the bottom: the top panel
        // closes the frame and the side lines stop at Bottom minus the bar's height, for example
        // 146 - 32 = 114.
        Rectangle rect = panelTop.ClientRectangle;
        Graphics g6 = Graphics.FromHwnd(panelTop.Handle);
        g6.DrawLine(pen2, rect.Left, rect.Top + 1, rect.Left + 1, rect.Top + 1);
        g6.DrawLine(pen3, rect.Left + 1, rect.Top + 1, rect.Right - 2, rect.Top + 1); 
        g6.DrawLine(pen4, rect.Right - 1, rect.Top, rect.Right - 1, rect.Top + 1);
        g6.DrawLine(pen4, rect.Left, rect.Top, rect.Right - 1, rect.Top); 
        g6.Dispose();
        rect = panelLeft.ClientRectangle;
        g6 = Graphics.FromHwnd(panelLeft.Handle);
        g6.FillRectangle(brush, panelLeft.ClientRectangle);
        g6.DrawLine(pen4, rect.Left, rect.Bottom - branodexTabBar1.Height, rect.Left + 1, rect.Bottom - branodexTabBar1.Height); 
        g6.DrawLine(pen2, rect.Left, rect.Top, rect.Left, rect.Bottom - branodexTabBar1.Height);
        g6.DrawLine(pen, rect.Left + 1, rect.Top, rect.Left + 1, rect.Bottom - branodexTabBar1.Height - 1); 
        g6.Dispose();
        rect = panelLeft.ClientRectangle;
        g6 = Graphics.FromHwnd(panelRight.Handle);
        g6.FillRectangle(brush, panelRight.ClientRectangle);
        g6.DrawLine(pen3, rect.Left, rect.Top, rect.Left, rect.Bottom - branodexTabBar1.Height); 
        g6.DrawLine(pen4, rect.Left + 1, rect.Top, rect.Left + 1, rect.Bottom - branodexTabBar1.Height);
        g6.DrawLine(pen4, rect.Left, rect.Bottom - branodexTabBar1.Height, rect.Left + 1, rect.Bottom - branodexTabBar1.Height);
        g6.Dispose();
      }

      brush.Dispose();
      pen.Dispose();
      pen2.Dispose();
      pen3.Dispose();
      pen4.Dispose();
    }
    public void EnableButton(TabBarButtons tbb, bool state)
    {
      branodexTabBar1.EnableButton(tbb, state);
    }
    /// <summary>
    /// Does nothing when no page is selected, so subscribers can rely on SelectedItem being
    /// non-null.
    /// </summary>
    private void OnSelectionChanged()
    {
      if (_tabSelected!=null)
      {
        if (SelectionChanged != null)
        {
          SelectionChanged(this, new EventArgs());
        }
      }
    }
    #endregion Methods

    #region Event Handlers
    /// <summary>
    /// Runs on every paint, so changes made inside the skin object show up on the next repaint.
    /// </summary>
    private void BranodexTabControl_Paint(object sender, PaintEventArgs e)
    {
      ApplySkin();
      DrawFrame();
    }
    /// <summary>
    /// Both tabs' Tags are cast to TabPage, so each tab must belong to a page added through
    /// TabPages.
    /// </summary>
    private void branodexTabBar1_AfterDragMove(object sender, TabItemDragArgs e)
    {
      if (AfterDragMove != null)
      {
        TabPageDragArgs t = new TabPageDragArgs((TabPage)e.TabItemDragged.Tag, (TabPage)e.TabItemDisplaced.Tag);
        AfterDragMove(this, t);
      }
    }
    private void branodexTabBar1_BackClick(object sender, TabItemCollectionArgs e)
    {
      if (BackClick!=null)
      {
        TabPageCollectionArgs a = new TabPageCollectionArgs();
        // When the tab bar reports no tab, Index and TabPage are left at their defaults.
        if (e.TabItem != null)
        {
          a.Index = e.Index;
          a.TabPage = (TabPage)e.TabItem.Tag;
        }
        BackClick(this, a);
      }
    }
    private void branodexTabBar1_BeforeDragMove(object sender, TabItemDragArgs e)
    {
      if (BeforeDragMove != null)
      {
        TabPageDragArgs t = new TabPageDragArgs((TabPage)e.TabItemDragged.Tag, (TabPage)e.TabItemDisplaced.Tag);
        BeforeDragMove(this, t);
        // Copying Disallow back lets a subscriber veto the move; with no subscriber the tab bar's
        // own value stands.
        e.Disallow = t.Disallow;
      }
    }
    private void branodexTabBar1_CloseClick(object sender, TabItemCollectionArgs e)
    {
      if (CloseClick != null)
      {
        TabPageCollectionArgs a = new TabPageCollectionArgs();
        if (e.TabItem != null)
        {
          a.Index = e.Index;
          a.TabPage = (TabPage)e.TabItem.Tag;
        }
        CloseClick(this, a);
      }
    }
    private void branodexTabBar1_ForwardClick(object sender, TabItemCollectionArgs e)
    {
      if (ForwardClick != null)
      {
        TabPageCollectionArgs a = new TabPageCollectionArgs();
        if (e.TabItem != null)
        {
          a.Index = e.Index;
          a.TabPage = (TabPage)e.TabItem.Tag;
        }
        ForwardClick(this, a);
      }
    }
    private void branodexTabBar1_PinClick(object sender, TabItemCollectionArgs e)
    {
      if (PinClick != null)
      {
        TabPageCollectionArgs a = new TabPageCollectionArgs();
        if (e.TabItem != null)
        {
          a.Index = e.Index;
          a.TabPage = (TabPage)e.TabItem.Tag;
        }
        PinClick(this, a);
      }
    }
    /// <summary>
    /// Needs a selected item on the tab bar whose Tag is a TabPage; the old page is hidden before
    /// the new one is shown, so only one page is visible.
    /// </summary>
    private void branodexTabBar1_SelectionChanged(object sender, EventArgs e)
    {
      TabItem selectedItem = branodexTabBar1.SelectedItem;
      if (_tabSelected!=null)
      {
        _tabSelected.Visible = false;
        _tabSelected = null;
      }
      _tabSelected = (TabPage)selectedItem.Tag;
      _tabSelected.Visible = true;
      // In the designer the grid is drawn onto the new page at once, using GridSize and BackColor.
      if (DesignMode)
      {
        Graphics g6 = Graphics.FromHwnd(_tabSelected.Handle);
        ControlPaint.DrawGrid(g6,_tabSelected.ClientRectangle, GridSize, BackColor);
        g6.Dispose();
      }
      // The frame is redrawn before subscribers hear of the change.
      DrawFrame();
      OnSelectionChanged();
    }
    /// <summary>
    /// Attached only in design mode; paints the grid over the area being repainted, using the paint
    /// event's Graphics.
    /// </summary>
    private void tabPagePaint(object sender, PaintEventArgs e)
    {
      Graphics g6 = Graphics.FromHwnd(_tabSelected.Handle);
      ControlPaint.DrawGrid(e.Graphics,e.ClipRectangle, GridSize, BackColor);
      g6.Dispose();
    } 
    private void tabPagesCleared(object sender)
    {
      // The shown page is hidden, the remembered selection is dropped and the tabs leave the bar.
      if (_tabSelected != null)
        _tabSelected.Visible = false;
      _tabSelected = null;
      branodexTabBar1.TabItems.Clear();
    }
    private void tabPagesChanged(object sender, TabPageCollectionArgs e)
    {
    }
    private void tabPagesInserted(object sender, TabPageCollectionArgs e)
    {
      // Each new page gets its own TabItem, linked both ways: the item's Tag holds the page and
      // the page's TabItem holds the item; the tab text comes from the page's Text.
      TabPage tabPage = e.TabPage;
      TabItem tabItem = new TabItem();
      tabItem.Tag = tabPage;
      tabPage.TabItem = tabItem;
      // The page is made a child of this control, since SetChildIndex requires one; index 0 puts
      // it in front, so its Fill docking takes only the space left by the tab bar and frame panels.
      Controls.Add(tabPage);
      Controls.SetChildIndex(tabPage, 0);
      tabPage.Dock = DockStyle.Fill;
      // New pages stay hidden until their tab is selected.
      tabPage.Visible = false;
      // The tab is inserted on the bar at the index the page was inserted at, once the page is
      // hidden, so a page the bar selects at once stays shown.
      branodexTabBar1.TabItems.Insert(e.Index, tabItem);
      if (DesignMode)
      {
        tabPage.Paint += new PaintEventHandler(tabPagePaint); 
      }
    }
    private void tabPagesRemoved(object sender, TabPageCollectionArgs e)
    {
      // The control owns the pages in the collection: a removed page loses its tab and is
      // disposed, so it cannot be used again afterwards.
      TabPage tabPage = e.TabPage;
      branodexTabBar1.TabItems.Remove(tabPage.TabItem);
      tabPage.Dispose();
    }
    #endregion Event Handlers

    #region Properties
    [Description("True if TabPages may be moved by draging. If true, forces AllowDrop to be true.")]
    [DefaultValue(true)]
    public bool AllowDragMove
    {
      get { return branodexTabBar1.AllowDragMove; }
      set { branodexTabBar1.AllowDragMove = value; }
    }
    [DefaultValue(true)]
    [Description("True if drag drop operations are allowed.")]
    public override bool AllowDrop
    {
      // Reads and writes the tab bar's flag, not this control's own AllowDrop.
      get { return branodexTabBar1.AllowDrop; }
      set { branodexTabBar1.AllowDrop = value; }
    }
    [Description("True if button enable state handled automatically.")]
    [DefaultValue(true)]
    public bool AutoButtonEnable
    {
      get { return branodexTabBar1.AutoButtonEnable; }
      set { branodexTabBar1.AutoButtonEnable = value; } 
    }
    [Description("Color for buttons when disabled.")]
    [Category("Appearance")]
    public Color ButtonDisabledColor
    {
      get { return branodexTabBar1.ButtonDisabledColor;  }
      set { branodexTabBar1.ButtonDisabledColor = value; }
    }
    [Category("Appearance")]
    [Description("Color for buttons when enabled.")]
    public Color ButtonEnabledColor
    {
      get { return branodexTabBar1.ButtonEnabledColor; }
      set { branodexTabBar1.ButtonEnabledColor = value; }
    }
    [Description("Font to be used for text on TabPage labels")]
    [Category("Appearance")]
    public override Font Font
    {
      get{return base.Font;}
      set 
      {
        // Only a different font is passed on, to the base and the tab bar together.
        if (value != base.Font)
        {
          base.Font = value;
          branodexTabBar1.Font = value;
        }
      }
    }
    [DefaultValue(null)]
    public GalveVel GalveVel
    {
      get { return _skin; }
      set 
      {
        // A new skin is applied at once; assigning the same skin does nothing.
        if (_skin != value)
        {
          _skin = value;
          ApplySkin();
        }
      }
    }
    [Category("Appearance")]
    [Description("Determines if the appearance of tabs will change when the mouse moves over a tab.")]
    [DefaultValue(false)]
    public virtual bool HotTrack
    {
      get { return branodexTabBar1.HotTrack; }
      set { branodexTabBar1.HotTrack = value; }
    }
    [Category("Appearance")]
    [Description("Background color that will be used when the mouse moves over a non-button style TabPage and HotTrack is true")]
    public Color HighlightBackColor
    {
      get { return branodexTabBar1.HighlightBackColor; }
      set { branodexTabBar1.HighlightBackColor = value; }
    }
    [Description("Text color that will be used when the mouse moves over a non-button style TabPage and HotTrack is true")]
    [Category("Appearance")]
    public Color HighlightTextColor
    {
      get { return branodexTabBar1.HighlightTextColor; }
      set { branodexTabBar1.HighlightTextColor = value; }
    }
    [Description("Background color that will be used when on non-selected, non-highlighted TabPages.")]
    [Category("Appearance")]
    public Color InactiveBackColor
    {
      get { return branodexTabBar1.InactiveBackColor; }
      set { branodexTabBar1.InactiveBackColor = value; }
    }
    [Category("Appearance")]
    [Description("Text color that will be used when on non-selected, non-highlighted TabPages.")]
    public Color InactiveTextColor
    {
      get { return branodexTabBar1.InactiveTextColor; }
      set { branodexTabBar1.InactiveTextColor = value; }
    }
    [DefaultValue(false)]
    [Category("Appearance")]
    public bool MultiLine
    {
      get { return branodexTabBar1.MultiLine; }
      set { branodexTabBar1.MultiLine = value; }
    }
    [Browsable(false)]
    [DefaultValue(null)]
    public MultiMedia MultiMedia
    {
      get { return branodexTabBar1.MultiMedia; }
      set { branodexTabBar1.MultiMedia = value; }
    }
    [Category("Appearance")]
    [Description("Background color that will be used on selected TabPages.")]
    public Color SelectedBackColor
    {
      get { return branodexTabBar1.SelectedBackColor; }
      set { branodexTabBar1.SelectedBackColor = value; }
    }
    [Category("Appearance")]
    [Description("Text color that will be used on selected TabPages.")]
    public Color SelectedTextColor
    {
      get { return branodexTabBar1.SelectedTextColor; }
      set { branodexTabBar1.SelectedTextColor = value; }
    }
    [DefaultValue(null)]
    [Browsable(false)]
    public TabPage SelectedItem
    {
      // Setting this selects the page's tab on the tab bar, whose SelectionChanged shows the page.
      get { return _tabSelected; }
      set { branodexTabBar1.SelectedItem = value.TabItem; }
    }
    [DefaultValue(false)]
    [Description("Determines whether scroll arrows will be displayed and available.")]
    [Category("Appearance")]
    public bool ShowArrows
    {
      get { return branodexTabBar1.ShowArrows; }
      set { branodexTabBar1.ShowArrows = value; }
    }
    [Description("Determines whether the close button (\"X\") will be displayed and available.")]
    [Category("Appearance")]
    [DefaultValue(false)]
    public bool ShowClose
    {
      get { return branodexTabBar1.ShowClose; }
      set { branodexTabBar1.ShowClose = value; }
    }
    [Category("Appearance")]
    [DefaultValue(false)]
    [Description("Determines whether the pin button will be displayed and available.")]
    public bool ShowPin
    {
      get { return branodexTabBar1.ShowPin; }
      set { branodexTabBar1.ShowPin = value; }
    }
    [Category("Appearance")]
    [DefaultValue(TabStyle.Standard)]
    [Description("Style of the tabs for this BranodexTabControl")]
    public TabStyle Style
    {
      get { return branodexTabBar1.Style; }
      set { branodexTabBar1.Style = value; }
    }
    /// <summary>
    /// Content serialization makes the designer add pages to the existing collection, which keeps
    /// the handlers wired in the constructor.
    /// </summary>
    [Category("Behavior")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Description("The collection of TabPages assigned to this BranodexTabControl. TabPages may be used in other TabControls")]
    public TabPageCollection TabPages
    {
      get { return _tabPages; }
      set { _tabPages = value; }
    }
    [DefaultValue(TabPosition.Top)]
    [Category("Appearance")]
    [Description("Position of tabs with respect to its surrounding.")]
    public TabPosition TabPosition
    {
      get { return _tabPosition; }
      set 
      {
        // Top hides panelTop and docks the bar at the top; any other value, including Left and
        // Right, docks it at the bottom and shows panelTop instead of panelBottom.
        if (_tabPosition != value)
        {
          _tabPosition = value;
          if (_tabPosition == TabPosition.Top)
          {
            panelTop.Visible = false;
            panelBottom.Visible = true;
            branodexTabBar1.Dock = DockStyle.Top;
          }
          else
          {
            panelTop.Visible = true;
            panelBottom.Visible = false;
            branodexTabBar1.Dock = DockStyle.Bottom;
          }
          branodexTabBar1.TabPosition = _tabPosition;
          // The frame is redrawn at once for the new layout.
          DrawFrame();
        }
      }
    }
    #endregion Properties


    #region ISupportInitialize Members

    public void BeginInit()
    {
    }

    public void EndInit()
    {
      // After designer initialisation, a selection already made on the tab bar is replayed through
      // the selection handler, so its page becomes visible and the frame is drawn.
      if (branodexTabBar1.SelectedItem!=null)
      {
        branodexTabBar1_SelectionChanged(branodexTabBar1,new System.EventArgs());
      }
      // When a skin is set, applying it last overrides the colours and font assigned during
      // initialisation.
      ApplySkin();
    }

    #endregion
  }
}
