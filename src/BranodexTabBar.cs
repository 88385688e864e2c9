/*
 * Lays out and paints a strip of tabs held in a TabItemCollection, keeping a parallel list of
 * DrawInfo layout entries that CalcRects rebuilds whenever items, size, font, style or position
 * change. CalcRects measures visible tabs from _firstIndex, cuts or wraps rows, stacks rows so the
 * selected tab's row meets the border, and creates a child button per tab in button styles. paint
 * renders through an off-screen bitmap and updates the bar buttons. Mouse, mnemonic and drag
 * handlers change the selection or reorder TabItems, then lay out again. Selection lives in
 * _tabSelected, _tabItemSelectedIdx and _diSelectedIdx, and SelectionChanged fires only after
 * _fNewTabSelected is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.IO;

using System.Windows.Forms; 
using System.Windows.Forms.Design;
using System.Reflection;
namespace QuasaVan.Tools
{
  /// <summary>
  /// Summary description for BranodexTabBar.
  /// </summary>  
  
  [ System.ComponentModel.Designer(typeof(BranodexTabBar.BranodexTabBarDesigner)), DefaultEvent("SelectionChanged"), ToolboxBitmap(typeof(BranodexTabBar),"Controls.BranodexTabControls.BranodexTabBar.ico"), DefaultProperty("TabItems")]
  public class BranodexTabBar : System.Windows.Forms.Control, ISupportInitialize, IMessageFilter
  {    
    /// <summary>
    /// Pixel spacing used in layout: _gapLeft and _gapRight pad the text inside each tab (together
    /// _gapTotal), _gapTop and _gapBottom pad the row height, and _gapFirst separates an image
    /// placed above or below the text. For a font height of 13 a row is 13 + 4 + 4 + 1 = 22 pixels.
    /// </summary>
    protected const int _gapBottom = 4;
    protected const int _gapFirst = 4;
    protected const int _gapLeft = 3;
    protected const int _gapRight = 3;
    protected const int _gapTop = 4;     
    protected const int _gapTotal = _gapLeft + _gapRight;

    /// <summary>
    /// Backing delegates for the public events below; the events use explicit add and remove
    /// accessors that only combine and remove handlers here, and the On... methods invoke these
    /// fields after a null check.
    /// </summary>
    private TabItemCollectionHandler                  _closeClick;
    private EventHandler                              _selectionChanged;     
    private TabItemDragHandler                        _afterDragMove;     
    private TabItemDragHandler                        _beforeDragMove;     
    private TabItemCollectionHandler                  _backClick;     
    private TabItemCollectionHandler                  _forwardClick;     
    private TabItemCollectionHandler                  _pinClick;
    
   public event TabItemCollectionHandler                CloseClick       { add{_closeClick += value;} remove{_closeClick -= value;} } 
   public event EventHandler                            SelectionChanged { add{_selectionChanged += value;} remove{_selectionChanged -= value;} } 
   public event TabItemDragHandler                      AfterDragMove    { add{_afterDragMove += value;} remove{_afterDragMove -= value;} } 
   /// <summary>
   /// The BeforeDragMove Event is raised after a TabItem has been selected with LeftMouseDown, and has been moved into a new TabItem location, but has not yet been redrawn.
   /// </summary> 
   public event TabItemDragHandler                      BeforeDragMove   { add{_beforeDragMove += value;} remove{_beforeDragMove -= value;} } 
   /// <summary>
   /// BackClick, ForwardClick and PinClick fire after the tab bar has already scrolled or toggled
   /// the pin state, so handlers see the updated layout.
   /// </summary>
   public event TabItemCollectionHandler                BackClick        {add{_backClick += value;}  remove{_backClick -= value;}}
   public event TabItemCollectionHandler                ForwardClick     {add{_forwardClick += value;}  remove{_forwardClick -= value;}}
   public event TabItemCollectionHandler                PinClick         {add{_pinClick += value;}  remove{_pinClick -= value;}}
    
    /// <value>Private member for ButtonImageColor</value>
    private Color                                      _buttonImageColor   = Color.Black;
    /// <value>Private member for ButtonDisabledColor</value>
    private Color                                      _buttonDisabledColor= SystemColors.GrayText;
    /// <value>Private member for ButtonEnabledColor</value>
    private Color                                      _buttonEnabledColor = SystemColors.ControlText;
    /// <value>Private member for HighlightBackColor</value>
    private Color                                      _highlightBackColor = SystemColors.Highlight;
    /// <value>Private member for HighlightTextColor</value>
    private Color                                      _highlightTextColor = SystemColors.MenuText;
    /// <value>Private member for InactiveBackColor</value>
    private Color                                      _inactiveBackColor  = SystemColors.Highlight;
    /// <value>Private member for InactiveTextColor</value>
    private Color                                      _inactiveTextColor  = SystemColors.MenuText;
    /// <value>Private member for _selectedBackColor</value>
    private Color                                      _selectedBackColor    = SystemColors.Highlight;
    /// <value>Private member for _selectedTextColor</value>
    private Color                                      _selectedTextColor  = SystemColors.MenuText;
    /// <value>Private member for Font</value>
    private Font                                       _font               = System.Windows.Forms.SystemInformation.MenuFont;
    /// <value>Private member for HotTrack</value>
    private bool                                       _fHotTrack; 
    /// <value>Private member for AllowDragMove</value>
    private bool                                       _fAllowDragMove            = true;
    /// <value>Private member for AutoButtonEnable</value>
    private bool                                       _fAutoButtonEnable         = true;
    /// <value>Private member for Border</value>
    private bool                                       _fBorder                   = true; 
    /// <value>Private member for ShowArrows</value>
    private bool                                       _fShowArrows;
    /// <value>Private member for ShowClose</value>
    private bool                                       _fShowClose; 
    /// <value>Private member for ShowPin</value>
    private bool                                       _fShowPin; 
    /// <value>Private member for UseCustomTabColors</value>
    private bool                                       _fUseCustomTabColors;
    // internal state variables
    // these are grouped between the style vars and color vars,
    // for the sake of readability and expediance
    /// <value>True between BeginInit and EndInit</value>
    private bool                                       _fBeginInit; 
    /// <value>True if _style is any sort of button style</value>
    private bool                                       _fButtonStyle; 
    /// <value>True if calculating Rects</value>
    private bool                                       _fInCalcRects; 
    /// <value>True if Applying a skin to the TabBar</value>
    private bool                                       _fInApplySkin; 
    /// <value>Whether the selected tab should not show</value>
    private bool                                       _fSelectionHidden; 
    /// <value>True if displaying TabItems in multiple rows</value>
    private bool                                       _fMultiline;
    /// <value>True if a new tab is selected</value>
    private bool                                       _fNewTabSelected;
    /// <value>True if removal should not change a TabItem</value>
    private bool                                       _fSuspendRemoveReselection;
    /// <summary>
    /// Stopped and followed by showing _pm in timerShowTick.
    /// </summary>
    private System.Windows.Forms.Timer                       _timerShow                 = new System.Windows.Forms.Timer();
    // display infomation
    /// <value>Holds display-related infomation for TabItems</value>
    private ArrayList                                  _drawInfos                 = new ArrayList(8);
    /// <value>Cursor to be shown when dragging a TabItem normally</value>
    private Cursor                                     _tabDragCursor;
    /// <value>Cursor to be shown when dragging a TabItem past the end of the TabItems</value>
    private Cursor                                     _tabDragNotCursor;
    /// <value>A copy of the user cursor when dragging</value>
    private Cursor                                     _ourCursor;
    /// <value>The skin used to draw the TabItems</value>
    private GalveVel                                   _skin;
    /// <value>All images that may be drawn on TabItems need to be in this list</value>
    private ImageList                                  images;
    /// <value>General purpose multimedia object that may be attached to a TabBar</value>
    private MultiMedia                                 _multiMedia;
    /// <value>Contains any drop menu items of the TabBar</value> 
    private PopupMenu                                  _pm;
    // index of the first TabItem
    // varies across TabItems if _fMultiline == false
    // otherwise, zero
    /// <value>Index of the first TabItem to be displayed</value>
    private int                                        _firstIndex;
    /// <summary>
    /// Index in TabItems of the last tab that the latest CalcRects laid out; together with
    /// _firstIndex it bounds the visible range used by EnsureVisible, SelectedItem and the
    /// arrow-button enable checks in paint.
    /// </summary>
    private int                                        _lastIndex;               
    /// <value>The index of the highlighted TabItem</value>
    private int                                        _diHighlightIdx            = -1;
    /// <value>The index of the selected TabItem</value>
    private int                                        _diSelectedIdx             = -1; 
    /// <summary>
    /// Height of one row without images, recomputed from the font in the constructor and the Font
    /// setter; CalcRects grows individual rows when a tab has an image above or below its text.
    /// </summary>
    private int                                        _rowHeight                 = 20;
    /// <summary>
    /// Tick count of the last scroll done while dragging outside the tabs; QueryContinueDrag
    /// compares against it so drag-scrolling happens at most once every 500 ms.
    /// </summary>
    private int                                        _dragScrollTick; 
    /// <summary>
    /// Tick count of the first mouse move with the left button held over a tab, or zero when no
    /// drag is pending; MouseMove starts the real drag once more than 200 ms have passed since
    /// then, and DragEnd resets it.
    /// </summary>
    private int                                        _dragStartTick;
    /// <value>Contains the bounds of the portion to be used to display TabItems</value>
    private Rectangle                                  _rectTabs; 
    /// <value>The TabItem which is being dragged, if any</value>
    private TabItem                                    _tabDragged;
    /// <value>The TabItem the _tabDragged has displaced, if any</value>
    private TabItem                                    _tabDragReplaced; 
    /// <value>The selected TabItem</value>
    private TabItem                                    _tabSelected; 
    /// <value>The index of the selected TabItem, or -1 if no tab is selected</value>
    private int                                        _tabItemSelectedIdx        = -1;
    /// <value>The collection of TabItems managed by this TabBar</value>
    private TabItemCollection                          _tabItems; 
    /// <value>Position of the TabBar, top or bottom</value>
    private TabPosition                                _tabPosition;
    /// <value>Format used to draw the text of the TabItems</value>
    private StringFormat                               _stringFormat              = new StringFormat();           
    /// <value>Style of the TabBar</value>
    private TabStyle                                   _style                     = TabStyle.Standard;
    /// <remarks>Required designer variable.</remarks>
    private System.ComponentModel.Container            components                 = null;
    /// <value>Displays close, arrows, and pin</value>
    private BranodexControlBar ctlBarButtons;
    /// <summary>
    /// Child buttons hosted in ctlBarButtons; their Visible flags follow ShowArrows, ShowPin and
    /// ShowClose, and BuildButtonBar re-adds only the shown ones.
    /// </summary>
    private BranodexButton     btnLeft;
        private BranodexButton     btnRight;
        private BranodexButton     btnPin;
        private BranodexButton     btnClose;

    /// <summary>
    /// InitializeComponent runs first so the child buttons exist before their images and click
    /// handlers are attached below; the constructor then wires collection, mouse, paint, size and
    /// drag-drop events and registers the control as an application-wide message filter for
    /// mnemonic keys.
    /// </summary>
    public BranodexTabBar() 
    {
      InitializeComponent();

      AllowDrop = true;

      _tabItems = new TabItemCollection();

      base.Font = _font;
      // Row height follows the font: Font.Height plus the top and bottom gaps plus one pixel.
      _rowHeight = Font.Height + _gapTop + _gapBottom + 1;

      // Show makes an ampersand in tab text render as an underlined mnemonic character, matching
      // what CheckMnemonic tests through Control.IsMnemonic.
      _stringFormat.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
        
      // All button glyphs come from one embedded image strip; ButtonImages gives the position of
      // each glyph, so the strip's order and that enum must agree.
      images = QuasaVan.Tools.Methods.LoadImageStrip(typeof(BranodexTabBar), "QuasaVan.Tools.Resources.ImagesBranodexTabBar.bmp", 12,true,Color.Magenta);

      btnClose.Image				= images.Images[(int) ButtonImages.Close];
      btnLeft.Image					= images.Images[(int) ButtonImages.Left];
      btnPin.Image					= images.Images[(int) ButtonImages.Unpinned];
      btnRight.Image				= images.Images[(int) ButtonImages.Right];

      // Any insert, remove, clear or item change in the collection lays out and repaints the bar
      // again through these handlers.
      _tabItems.Cleared                   += new SenderHandler(tabItemsCleared);
      _tabItems.Inserted                  += new TabItemCollectionHandler(tabItemsInserted);
      _tabItems.Removed                   += new TabItemCollectionHandler(tabItemsRemoved);
      _tabItems.TabItemChanged            += new TabItemCollectionHandler(tabItemsChanged);

      MouseLeave                      += new System.EventHandler(BranodexTabBar_MouseLeave);
      MouseMove                       += new System.Windows.Forms.MouseEventHandler(BranodexTabBar_MouseMove);
      MouseDown                       += new System.Windows.Forms.MouseEventHandler(BranodexTabBar_MouseDown);
      Paint                           += new System.Windows.Forms.PaintEventHandler(BranodexTabBar_Paint);
      SizeChanged                     += new System.EventHandler(BranodexTabBar_SizeChanged);

      ctlBarButtons.Paint             += new PaintEventHandler(ctlBarButtons_Paint);

      btnClose.Click                  += new System.EventHandler(btnClose_Click);
      btnLeft.Click                   += new System.EventHandler(btnLeft_Click);
      btnRight.Click                  += new System.EventHandler(btnRight_Click);
      btnPin.Click                    += new System.EventHandler(btnPin_Click);
      
      DragOver                        += new DragEventHandler(BranodexTabBar_DragOver);
      DragDrop                        += new DragEventHandler(BranodexTabBar_DragDrop);
      DragEnter                       += new DragEventHandler(BranodexTabBar_DragEnter);
      
      QueryContinueDrag               += new QueryContinueDragEventHandler(BranodexTabBar_QueryContinueDrag);
      GiveFeedback                    += new GiveFeedbackEventHandler(BranodexTabBar_GiveFeedback);

      HandleCreated                   += new EventHandler(BranodexTabBar_HandleCreated);
      
      // Registers PreFilterMessage for every message of the application's message loop, not only
      // those sent to this control.
      Application.AddMessageFilter(this);

      // init mouse cursors
      Assembly a = Assembly.GetAssembly(typeof(BranodexTabBar));
      // Drag cursors are read from embedded resources; _tabDragCursor is shown while over a tab
      // and _tabDragNotCursor when the pointer is past either end of the tabs.
      System.IO.Stream s = a.GetManifestResourceStream("QuasaVan.Tools.Resources.TabDrag.cur");			
      _tabDragCursor= new Cursor(s);
      s = a.GetManifestResourceStream("QuasaVan.Tools.Resources.TabDragNot.cur");			
      _tabDragNotCursor = new Cursor(s);
        }

        protected override void Dispose(bool disposing)
    {
      // Removes the message filter and disposes the designer component container only when
      // called with disposing true, then defers to the base Control.
      if( disposing )
      {
        Application.RemoveMessageFilter(this);
        if(components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(BranodexTabBar));
            this.ctlBarButtons = new QuasaVan.Tools.BranodexControlBar();
            this.btnLeft = new QuasaVan.Tools.BranodexButton();
            this.btnRight = new QuasaVan.Tools.BranodexButton();
            this.btnPin = new QuasaVan.Tools.BranodexButton();
            this.btnClose = new QuasaVan.Tools.BranodexButton();
            ((System.ComponentModel.ISupportInitialize)(this.ctlBarButtons)).BeginInit();
            this.ctlBarButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // ctlBarButtons
            // 
            this.ctlBarButtons.AutoPosition = true;
            this.ctlBarButtons.AutoSize = false;
            this.ctlBarButtons.ControlGap = 1;
            this.ctlBarButtons.Controls.Add(this.btnLeft);
            this.ctlBarButtons.Controls.Add(this.btnRight);
            this.ctlBarButtons.Controls.Add(this.btnPin);
            this.ctlBarButtons.Controls.Add(this.btnClose);
            this.ctlBarButtons.Dock = System.Windows.Forms.DockStyle.Right;
            this.ctlBarButtons.DropArrowImage = null;
            this.ctlBarButtons.DropMenuIfNeeded = false;
            this.ctlBarButtons.IgnoreSkin = true;
            this.ctlBarButtons.Location = new System.Drawing.Point(257, 0);
            this.ctlBarButtons.Name = "ctlBarButtons";
            this.ctlBarButtons.Size = new System.Drawing.Size(67, 32);
            this.ctlBarButtons.TabIndex = 0;
            // 
            // btnLeft
            // 
            this.btnLeft.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnLeft.BorderColor = System.Drawing.Color.Black;
            this.btnLeft.DisabledColor = System.Drawing.Color.FromArgb(((int)(((byte)(180)))), ((int)(((byte)(177)))), ((int)(((byte)(163)))));
            this.btnLeft.DropArrowImage = ((System.Drawing.Image)(resources.GetObject("btnLeft.DropArrowImage")));
            this.btnLeft.Enabled = false;
            this.btnLeft.FlatStyle = QuasaVan.Tools.BranodexFlatStyle.Popup;
            this.btnLeft.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F);
            this.btnLeft.HighlightColor = System.Drawing.Color.LightGray;
            this.btnLeft.IgnoreDefault = true;
            this.btnLeft.IgnoreSkin = true;
            this.btnLeft.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btnLeft.Location = new System.Drawing.Point(0, 8);
            this.btnLeft.Name = "btnLeft";
            this.btnLeft.Orientation = QuasaVan.Tools.Orientation.Vertical;
            this.btnLeft.Size = new System.Drawing.Size(16, 16);
            this.btnLeft.Style = QuasaVan.Tools.BranodexButtonStyle.PushButton;
            this.btnLeft.TabIndex = 0;
            this.btnLeft.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btnLeft.TextPadding.Bottom = 0;
            this.btnLeft.TextPadding.Left = 0;
            this.btnLeft.TextPadding.Right = 0;
            this.btnLeft.TextPadding.Top = 0;
            this.btnLeft.ToolTipText = "Show one more tab to the left";
            // 
            // btnRight
            // 
            this.btnRight.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnRight.BorderColor = System.Drawing.Color.Black;
            this.btnRight.DisabledColor = System.Drawing.Color.FromArgb(((int)(((byte)(180)))), ((int)(((byte)(177)))), ((int)(((byte)(163)))));
            this.btnRight.DropArrowImage = ((System.Drawing.Image)(resources.GetObject("btnRight.DropArrowImage")));
            this.btnRight.Enabled = false;
            this.btnRight.FlatStyle = QuasaVan.Tools.BranodexFlatStyle.Popup;
            this.btnRight.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F);
            this.btnRight.HighlightColor = System.Drawing.Color.LightGray;
            this.btnRight.IgnoreDefault = true;
            this.btnRight.IgnoreSkin = true;
            this.btnRight.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btnRight.Location = new System.Drawing.Point(17, 8);
            this.btnRight.Name = "btnRight";
            this.btnRight.Orientation = QuasaVan.Tools.Orientation.Vertical;
            this.btnRight.Size = new System.Drawing.Size(16, 16);
            this.btnRight.Style = QuasaVan.Tools.BranodexButtonStyle.PushButton;
            this.btnRight.TabIndex = 1;
            this.btnRight.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btnRight.TextPadding.Bottom = 0;
            this.btnRight.TextPadding.Left = 0;
            this.btnRight.TextPadding.Right = 0;
            this.btnRight.TextPadding.Top = 0;
            this.btnRight.ToolTipText = "Show one more tab to the right";
            // 
            // btnPin
            // 
            this.btnPin.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnPin.BorderColor = System.Drawing.Color.Black;
            this.btnPin.DisabledColor = System.Drawing.Color.FromArgb(((int)(((byte)(180)))), ((int)(((byte)(177)))), ((int)(((byte)(163)))));
            this.btnPin.DropArrowImage = ((System.Drawing.Image)(resources.GetObject("btnPin.DropArrowImage")));
            this.btnPin.FlatStyle = QuasaVan.Tools.BranodexFlatStyle.Popup;
            this.btnPin.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F);
            this.btnPin.HighlightColor = System.Drawing.Color.LightGray;
            this.btnPin.IgnoreDefault = true;
            this.btnPin.IgnoreSkin = true;
            this.btnPin.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btnPin.Location = new System.Drawing.Point(34, 8);
            this.btnPin.Name = "btnPin";
            this.btnPin.Orientation = QuasaVan.Tools.Orientation.Vertical;
            this.btnPin.Size = new System.Drawing.Size(16, 16);
            this.btnPin.Style = QuasaVan.Tools.BranodexButtonStyle.PushButton;
            this.btnPin.TabIndex = 2;
            this.btnPin.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btnPin.TextPadding.Bottom = 0;
            this.btnPin.TextPadding.Left = 0;
            this.btnPin.TextPadding.Right = 0;
            this.btnPin.TextPadding.Top = 0;
            this.btnPin.ToolTipText = "Upright is pinned; Sideways is unpinned.";
            // 
            // btnClose
            // 
            this.btnClose.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnClose.BorderColor = System.Drawing.Color.Black;
            this.btnClose.DisabledColor = System.Drawing.Color.FromArgb(((int)(((byte)(180)))), ((int)(((byte)(177)))), ((int)(((byte)(163)))));
            this.btnClose.DropArrowImage = ((System.Drawing.Image)(resources.GetObject("btnClose.DropArrowImage")));
            this.btnClose.Enabled = false;
            this.btnClose.FlatStyle = QuasaVan.Tools.BranodexFlatStyle.Popup;
            this.btnClose.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F);
            this.btnClose.HighlightColor = System.Drawing.Color.LightGray;
            this.btnClose.IgnoreDefault = true;
            this.btnClose.IgnoreSkin = true;
            this.btnClose.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btnClose.Location = new System.Drawing.Point(51, 8);
            this.btnClose.Name = "btnClose";
            this.btnClose.Orientation = QuasaVan.Tools.Orientation.Vertical;
            this.btnClose.Size = new System.Drawing.Size(16, 16);
            this.btnClose.Style = QuasaVan.Tools.BranodexButtonStyle.PushButton;
            this.btnClose.TabIndex = 3;
            this.btnClose.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btnClose.TextPadding.Bottom = 0;
            this.btnClose.TextPadding.Left = 0;
            this.btnClose.TextPadding.Right = 0;
            this.btnClose.TextPadding.Top = 0;
            this.btnClose.ToolTipText = "Close this tab";
            // 
            // BranodexTabBar
            // 
            this.Controls.Add(this.ctlBarButtons);
            this.Name = "BranodexTabBar";
            this.Size = new System.Drawing.Size(324, 32);
            ((System.ComponentModel.ISupportInitialize)(this.ctlBarButtons)).EndInit();
            this.ctlBarButtons.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    #endregion
    #region Properties
    /// <summary>
    /// Default size of the BranodexTabBar control
    /// </summary>
    protected override Size DefaultSize
    {
        // Default width is 100 pixels; the height comes from the base control, and CalcRects later
        // overwrites Height from the row heights.
        get { return new Size(100, base.DefaultSize.Height); }
    }

    /// <value>True if TabItems may be moved by draging. If true, forces AllowDrop to be true.</value>
    [Description("True if TabItems may be moved by draging. If true, forces AllowDrop to be true.")]
    [DefaultValue(true)]
    public bool AllowDragMove
    {
      get{return _fAllowDragMove;} 
      set
      {
        // Turning drag-move on forces AllowDrop on, because reordering uses the control's own
        // drag-drop events; turning it off leaves AllowDrop as it is.
        _fAllowDragMove = value;
        if(_fAllowDragMove)
          AllowDrop = true;
      }
    }

    /// <value>True if drag drop operations allowed</value>
    [DefaultValue(true)]
    [Description("True if drag drop operations are allowed.")]
    public override bool AllowDrop
    {
      get{return base.AllowDrop;}
      // AllowDrop cannot be false while AllowDragMove is true: assigning false in that state still
      // stores true in the base property.
      set{base.AllowDrop = value || AllowDragMove;}
    }

    /// <value>True if button enable state handled automatically.</value>
    [Description("True if button enable state handled automatically.")]
    [DefaultValue(true)]
    public bool AutoButtonEnable
    {
      get{return _fAutoButtonEnable;} 
      set
      {
        // When true, every paint recomputes the Enabled state of the arrow, pin and close buttons,
        // overwriting values set through EnableButton.
        _fAutoButtonEnable = value;
      }
    }

    /// <value>Color for a buttons when disabled</value>
    [Category("Appearance")]
    [Description("Color for a buttons when disabled.")]
    public Color ButtonDisabledColor
    {
      get{return _buttonDisabledColor;}
      set
      {
        if(value != _buttonDisabledColor)
        {
          _buttonDisabledColor = value;

          // All four buttons share one disabled color, pushed to them here rather than read at
          // draw time.
          btnLeft.DisabledColor = btnRight.DisabledColor = btnPin.DisabledColor = btnClose.DisabledColor = ButtonDisabledColor;
          paint();
        }
      }
    }

    /// <value>Color for a buttons when enabled</value>
    [Category("Appearance")]
    [Description("Color for a buttons when enabled.")]
    public Color ButtonEnabledColor
    {
      get{return _buttonEnabledColor;}
      set
      {
        if(value != _buttonEnabledColor)
        {
          _buttonEnabledColor = value;
          // Recolors the glyph bitmaps in the image strip, since the enabled color is baked into
          // the images rather than applied when drawing.
          SetButtonImages();
          paint();
        }
      }
    }

    /// <value>Show a border at the edge of the TabBar that would be next to other controls (like TabPages)</value>
    [Category("Appearance")]
    [Description("Show a border at the edge of the TabBar that would be next to other controls (like TabPages)")]
    [DefaultValue(true)]
    public bool Border
    {
      get{return _fBorder;}
      set
      {
        if(_fBorder != value)
        {
          _fBorder = value;
          // The border adds a pixel row to Height and shifts tabs, so layout must be recalculated,
          // and the button bar repaints its own continuation of the border line.
          CalcRects();
          paint();

          if(ctlBarButtons.Visible)
            ctlBarButtons.Invalidate();       
        }
      }
    }

    /// <value>Font to be used for text on TabItems</value>
    [Category("Appearance")]
    [Description("Font to be used for text on TabItems")]
    public override Font Font
    {
      get{return base.Font;}
      set
      {
        if(value != base.Font)
        {
          _font = value;
          base.Font = value;
          // Keeps _rowHeight in step with the new font before the new layout; a font Height of 16
          // gives 16 + 4 + 4 + 1 = 25.
          _rowHeight = _font.Height + _gapTop + _gapBottom + 1;
          CalcRects();
          paint();
        }
      }
    }

    [DefaultValue(null)]
    public GalveVel GalveVel
    {
      get{return _skin;}
      set
      {
        if(_skin != value)
        {
          // CalcRects applies the new skin through ApplySkin before measuring, so assigning a skin
          // updates colors, font and button glyphs in one step.
          _skin = value;
          CalcRects();
          paint();
        }
      }
    }
    
    /// <value>Determines if the appearance of tabs will change when the mouse moves over a tab.</value>
    [Category("Appearance")]
    [Description("Determines if the appearance of tabs will change when the mouse moves over a tab.")]
    [DefaultValue(false)]
    public virtual bool HotTrack
    {
      get{return _fHotTrack;}
      set
      {
        if(_fHotTrack != value)
        {
          _fHotTrack = value;
          // Clears any current highlight when hot tracking is toggled so no tab stays drawn as
          // highlighted; the guard avoids indexing _drawInfos with -1.
          if( _diHighlightIdx >= 0 )
          {
            ((DrawInfo)_drawInfos[_diHighlightIdx]).Highlight = false;
            _diHighlightIdx = -1;
          }
          
          paint();
        }
      }
    }

    /// <value>Determines whether the selected tab will be drawn differently than the other tabs.</value>
    [Browsable(false)]
    public bool HideSelection
    {
      get{ return _fSelectionHidden; }
      set
      {
        if(_fSelectionHidden == value)
          return;
        
        // Only drawing changes: a hidden selection is drawn with inactive or highlight colors
        // while the selected tab stays selected.
        _fSelectionHidden = value;
        paint();
      }
    }

    /// <value>Background color that will be used when the mouse moves over a TabItem and HotTrack is true.</value>
    /// <remarks>_highlightBackColor defaults to SystemColors.Highlight, on init</remarks>
    [Description("Background color that will be used when the mouse moves over a non-button style TabItem and HotTrack is true")]
    [Category("Appearance")]
    public Color HighlightBackColor
    {
      get{return _highlightBackColor;}
      set
      {
        if(value != _highlightBackColor)
        {
          _highlightBackColor = value;
          paint();
        }
      }
    }

    /// <value>Text color that will be used when the mouse moves over a TabItem and HotTrack is true.</value>
    /// <remarks>_highlightTextColor defaults to System.Windows.Forms.SystemColors.MenuText, on init</remarks>
    [Category("Appearance")]
    [Description("Text color that will be used when the mouse moves over a non-button style TabItem and HotTrack is true")]
    public Color HighlightTextColor
    {
      get{return _highlightTextColor;}
      set
      {
        if(value != _highlightTextColor)
        {
          _highlightTextColor = value;
          paint();
        }
      }
    }

    /// <value>Background color that will be used when on non-selected, non-highlighted TabItems.</value>
    [Category("Appearance")]
    [Description("Background color that will be used when on non-selected, non-highlighted TabItems.")]
    public Color InactiveBackColor
    {
      get{return _inactiveBackColor;}
      set
      {
        if(value != _inactiveBackColor)
        {
          _inactiveBackColor = value;
          paint();
        }
      }
    }

    /// <value>Text color that will be used when on non-selected, non-highlighted TabItems.</value>
    [Category("Appearance")]
    [Description("Text color that will be used when on non-selected, non-highlighted TabItems.")]
    public Color InactiveTextColor
    {
      get{return _inactiveTextColor;}
      set
      {
        if(value != _inactiveTextColor)
        {
          _inactiveTextColor = value;
          paint();
        }
      }
    }

    [Category("Behavior")]
    [Description("The collection of TabItems assigned to this TabBar. TabItems may be used in other TabBars")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public TabItemCollection TabItems
    {
      get{ return _tabItems; }
      set{ _tabItems = value; } 
    }

    [Category("Appearance")]
    [DefaultValue(false)]
    public bool MultiLine
    {
      get{return _fMultiline;}
      set
      {
        if(_fMultiline != value)
        {
          _fMultiline = value;
          // Arrows only scroll a single row, so they are hidden in multiline mode where every
          // visible tab is laid out.
          btnLeft.Visible = btnRight.Visible = _fShowArrows && !_fMultiline;
          CalcRects();
          paint();
        }
      }
    }

    /// <summary>
    /// Gets or sets the selected TabItem
    /// </summary>
    [Browsable(false)]
    [DefaultValue(null)]
    public TabItem SelectedItem
    {
      get{return _tabSelected;}
      set
      {
        if(_tabItems.IndexOf( value )<0)
          return;
        
        // An invisible or disabled tab is ignored, so assigning one leaves the current selection
        // as it is.
        if( !value.Visible || !value.Enabled )
          return;
        
        if( _tabSelected != value )
        {
          // Redraws the border line first so the gap that the old selected tab cut into it is
          // closed before that tab is redrawn unselected.
          DrawBorderLine();
          
          if( _tabSelected != null )
          {
            if( _diSelectedIdx >= 0 )
            {
              // unselect the old selected tabitem
              ((DrawInfo)_drawInfos[_diSelectedIdx]).Selected = false;
              // draw it to reflect the change
              DrawTab(_diSelectedIdx);
              _diSelectedIdx = -1;
            }
          }
          
          // assign the new selected tabitem
          _tabSelected = value;
          _tabItemSelectedIdx = _tabItems.IndexOf(_tabSelected);
          
          // if the selected tabitem is shown in the tabbar
          // then act on it
          // otherwise, show it
          if( _tabItemSelectedIdx >= _firstIndex && _tabItemSelectedIdx <= _lastIndex )
          {
            foreach( DrawInfo di in _drawInfos )
            {
              if(_tabSelected == di.TabItem)
              {
                di.Selected = true;
                di.Highlight = false;
                _diSelectedIdx = _drawInfos.IndexOf( di );
                // In multiline mode a selected tab on any row but row 0 must have its row moved
                // next to the border, which takes a full CalcRects; on row 0 a single redraw is
                // enough.
                if(_fMultiline && di.Row!= 0)
                {
                  CalcRects();
                  paint();
                  break;
                }
                else
                {
                  DrawTab(di);
                  break;
                }
              }
            }
          }
          else
          {
            EnsureVisible(_tabSelected);
          }

          // _fNewTabSelected must be set before OnSelectionChanged, which fires TabItem.OnClick
          // and SelectionChanged only when this flag is true and then clears it.
          _fNewTabSelected=true;
          OnSelectionChanged();
        }
      }
    }

    /// <summary>
    /// Gets or sets a MultiMedia object that can be used to play music, video, etc. while the GUI is active.
    /// </summary>
    /// <remarks>
    /// The BranodexTabBar offers this object as a device to propagate MultiMedia objects to other controls.
    /// No BranodexTabBar controls use this barring the user code.
    /// </remarks>
    [Browsable(false)]
    [DefaultValue(null)]
    public MultiMedia MultiMedia
    {
      get{return _multiMedia;}
      set{_multiMedia = value;}
    }

    /// <value>Tooltip shown when the mouse is over the pin button</value>
    [Category("Misc")]
    [Description("The tooltip shown when the mouse is over the pin button.")]
    [DefaultValue("Upright is pinned; Sideways is unpinned.")]
    public string PinTooltip
    {
      get{return btnPin.ToolTipText;}
      set{btnPin.ToolTipText = value;}
    }
      
    /// <value>Background color that will be used on selected TabItems.</value>
    /// <remarks>_selectedBackColor defaults to SystemColors.Highlight on init</remarks>
    [Category("Appearance")]
    [Description("Background color that will be used on selected TabItems.")]
    public Color SelectedBackColor
    {
      get{return _selectedBackColor;}
      set
      {
        if(value != _selectedBackColor)
        {
          _selectedBackColor = value;
          paint();
        }
      }
    }

    /// <value>Text color that will be used on selected TabItems. </value>
    /// <remarks>_selectedTextColor defaults to System.Windows.Forms.SystemColors.MenuText on init</remarks>
    [Category("Appearance")]
    [Description("Text color that will be used on selected TabItems.")]
    public Color SelectedTextColor
    {
      get{return _selectedTextColor;}
      set
      {
        if(value != _selectedTextColor)
        {
          _selectedTextColor = value;
          paint();
        }
      }
    }
    
    /// <value>Determines whether scroll arrows will be displayed and available.</value>
    [Category("Appearance")]
    [Description("Determines whether scroll arrows will be displayed and available.")]
    [DefaultValue(false)]
    public bool ShowArrows
    {
      get{return _fShowArrows;}
      set
      {
        if(_fShowArrows != value)
        {
          _fShowArrows = value;
          // Rebuilds the button bar because its width depends on which buttons are shown, and that
          // width is taken from the space available to tabs.
          btnLeft.Visible = btnRight.Visible = _fShowArrows && !_fMultiline;
          BuildButtonBar();
          CalcRects();
          paint();
        }
      }
    }
    
    /// <value>Determines whether the close button will be displayed and available.</value>
    [Category("Appearance")]
    [Description("Determines whether the close button (\"X\") will be displayed and available.")]
    [DefaultValue(false)]
    public bool ShowClose
    {
      get{return _fShowClose;}
      set
      {
        if(_fShowClose != value)
        {
          _fShowClose = value;
          btnClose.Visible = _fShowClose;
          BuildButtonBar();
          CalcRects();
          paint();
        }
      }
    }
      
    /// <value>Determines whether the pin button will be displayed and available.</value>
    [Category("Appearance")]
    [Description("Determines whether the pin button will be displayed and available.")]
    [DefaultValue(false)]
    public bool ShowPin
    {
      get{return _fShowPin;}
      set
      {
        if(_fShowPin != value)
        {
          _fShowPin = value;
          btnPin.Visible = _fShowPin;
          BuildButtonBar();
          CalcRects();
          paint();
        }
      }
    }

    /// <summary>
    /// Gets or sets the style of the tabs
    /// </summary>
    [Category("Appearance")]
    [Description("Style of the tabs for this TabBar")]
    [DefaultValue(TabStyle.Standard)]
    public TabStyle Style
    {
      get{return _style;}
      set
      {
        if( _style != value )
        {
          // Switching between painted and button styles changes whether CalcRects creates child
          // buttons, so a new layout is needed, not just a repaint.
          _style = value;
          CalcRects();
          paint();
        }
      }
    }

    /// <value>Position of tabs with respect to its surrounding.</value>
    [Category("Appearance")]
    [Description("Position of tabs with respect to its surrounding.")]
    public TabPosition TabPosition
    {
      get{return _tabPosition;}
      set
      {
        if( _tabPosition != value )
        {
          // Position flips which edge the border line and row stacking use, so both the tab layout
          // and the button bar's border line are redrawn.
          _tabPosition = value;
          CalcRects();
          paint();

          if(_fBorder && ctlBarButtons.Visible)
            ctlBarButtons.Invalidate();
        }
      }
    }

    /// <value>Determines whether the colors set in properties will be used as opposed to standard tab colors.</value>
    [Category("Appearance")]
    [Description("Determines whether the colors set in properties will be used as opposed to standard tab colors.")]
    public virtual bool UseCustomTabColors
    {
      get{return _fUseCustomTabColors;}
      set
      {
        if(_fUseCustomTabColors != value)
        {
          _fUseCustomTabColors = value;
          CalcRects();
          paint();
        }
      }
    }
    #endregion
    #region Methods
    /// <summary>Begins the initialize.</summary>
    /// <remarks>
    /// ISupportInitialize interface members
    /// BranodexTabBar offers support for ISupportInitialize members.
    /// This is intended to facilitate visual manipulations of a BranodexTabBar in hand-coded windows.
    /// Between calls to BeginInit and EndInit(), drawing and recalculation will not occur.
    /// </remarks>
    public void BeginInit()
    {
      // Sets the flag that makes CalcRects and paint(Graphics) return early, so property changes
      // are batched until EndInit.
      _fBeginInit = true;
    }
   
    /// <summary>Ends the initialize.</summary>
    /// <remarks>This method only ends the suspension of drawing and recalculation.</remarks>
    public void EndInit()
    {
      _fBeginInit = false;
      CalcRects();
      paint();
    }

    /// Pre-filter a windows message.
    public bool PreFilterMessage(ref System.Windows.Forms.Message msg)
    {
      // Acts only when this control's form is the active form and holds the focus, so only the tab
      // bar of the focused window reacts to mnemonics.
      Form f = FindForm();

      // is the mnemonic intended for it?
      if( f != null && f == Form.ActiveForm )
      {
        if(f.ContainsFocus && Enabled )
        {
          int i = msg.Msg;
          if (i == QuasaVan.Tools.Win32.WinApi.WM_SYSKEYDOWN && Enabled )
          {
            // For this key message WParam carries the key code, cast here to a char for
            // Control.IsMnemonic; returning true consumes the message so it is not dispatched
            // further.
            if(CheckMnemonic((char)((int)msg.WParam)))
            {
              return true;
            }
          }
        }
      }
      return false;
    }
    /// <summary>
    /// Picks the first enabled TabItem, in collection order, whose text marks the character as its
    /// mnemonic; for text "&amp;Files" the F key matches. Selection goes through SelectedItem,
    /// which also rejects invisible tabs, and EnsureVisible then scrolls it into view.
    /// </summary>
    private bool CheckMnemonic(char c)
    {
      foreach( TabItem ti in _tabItems )
      {
        if(ti.Enabled && Control.IsMnemonic(c, ti.Text ))
        {
          SelectedItem = ti;
          EnsureVisible(ti);
          return true;
        }
      }
      return false;
    }

    /// <summary>
    ///   Applies the colors and font of the skin, if any, to the TabBar and its buttons.
    /// </summary>
    private void ApplySkin()
    {
      if(_skin != null)
      {
        // _fInApplySkin stays true while the setters below run, so the Font setter's CalcRects
        // call and every paint() inside return early instead of recursing into layout.
        _fInApplySkin = true;

        BackColor = _skin.TabBackColor;
        // The bar and its buttons get the tab back color here because InitializeComponent sets
        // them to ignore skins themselves.
        btnClose.BackColor = BackColor;
        btnLeft.BackColor = BackColor;
        btnPin.BackColor = BackColor;
        btnRight.BackColor = BackColor;
        ctlBarButtons.BackColor = BackColor;

        Font = _skin.TextFont;
        ForeColor = _skin.MenuTextColor;

        ButtonDisabledColor = _skin.TabButtonDisabledColor;
        ButtonEnabledColor = _skin.TabButtonEnabledColor;
        HighlightBackColor = _skin.TabHighlightBackColor;
        HighlightTextColor = _skin.TabHighlightTextColor;
        InactiveBackColor = _skin.TabInactiveBackColor;
        InactiveTextColor = _skin.TabInactiveTextColor;
        SelectedBackColor = _skin.TabSelectedBackColor;
        SelectedTextColor = _skin.TabSelectedTextColor;

        SetButtonImages();

        _fInApplySkin = false;
      }
    }

    /// <summary>
    /// Builds the child button that stands in for a tab in the button styles, placed exactly on the
    /// tab's RectDraw. The DrawInfo is kept in Tag so BranodexTabBar_Btn_Click can map a click back
    /// to its layout entry.
    /// </summary>
    private BranodexButton CreateButton(DrawInfo di)
    {
      BranodexButton btn = new BranodexButton();

      TabItem ti = di.TabItem;
      btn.GalveVel = GalveVel;
      btn.Text = ti.Text;
      // An explicit Image takes precedence over an ImageList entry.
      if(ti.Image != null)
      {
        btn.Image = ti.Image;
      }
      else if(ti.ImageIndex >= 0 && ti.ImageList != null)
      {
        btn.Image = ti.ImageList.Images[ti.ImageIndex];
      }

      // Each RelativeAlignment puts the image and text on opposite sides; for Before the image
      // sits middle-left and the text middle-right. Any other value keeps the button's own
      // defaults.
      switch(ti.ImageAlign)
      {
        case RelativeAlignment.Below:
          btn.ImageAlign = ContentAlignment.BottomCenter;
          btn.TextAlign = ContentAlignment.TopCenter;
          break;
        case RelativeAlignment.After:
          btn.ImageAlign = ContentAlignment.MiddleRight;
          btn.TextAlign = ContentAlignment.MiddleLeft;
          break;
        case RelativeAlignment.Before:
          btn.ImageAlign = ContentAlignment.MiddleLeft;
          btn.TextAlign = ContentAlignment.MiddleRight;
          break;
        case RelativeAlignment.Above:
          btn.ImageAlign = ContentAlignment.TopCenter;
          btn.TextAlign = ContentAlignment.BottomCenter;
          break;
        case RelativeAlignment.Centered:
          btn.ImageAlign = ContentAlignment.MiddleCenter;
          btn.TextAlign = ContentAlignment.MiddleCenter;
          break;
      }

      btn.Location = new System.Drawing.Point(di.RectDraw.Left, di.RectDraw.Top );
      btn.Size = new Size(di.RectDraw.Width,di.RectDraw.Height);

      btn.Tag = di;

      // Buttons maps to ThreeD, FlatButtons to AlwaysFlat, and every other style, PopupButtons
      // included, to Popup.
      if(_style.Equals(TabStyle.Buttons))
        btn.FlatStyle = BranodexFlatStyle.ThreeD;
      else if(_style.Equals(TabStyle.FlatButtons))
        btn.FlatStyle = BranodexFlatStyle.AlwaysFlat;
      else
        btn.FlatStyle = BranodexFlatStyle.Popup;

      btn.Click += new EventHandler(BranodexTabBar_Btn_Click);

      return btn;
    }

    /// <summary>
    ///   Ends the dragging operation - undraws the current drag, restores the cursor, sets the display start time to zero.
    /// </summary>
    private void DragEnd()
    {
      // Clearing _dragStartTick lets the next left-button move over a tab start new drag timing,
      // and restoring _ourCursor undoes the drag cursor set in MouseMove.
      _dragStartTick = 0;
      _tabDragged = null;
      _tabDragReplaced = null;
      Cursor = _ourCursor;
    }

    /// <summary>
    ///   Draws the solid background the Tabs are drawn onto.
    /// </summary>
    /// <param name="g">
    ///   Object to used to draw.
    /// </param>
    private void DrawBackground(Graphics g)
    {
      // Fills only the tab area; the button bar to the right is a separate child control that
      // paints itself.
      Rectangle r = _rectTabs;
      using(SolidBrush sb = new SolidBrush(BackColor))
      {
        g.FillRectangle(sb,r);
      }
    }
    
    /// <summary>
    ///   Draws the BorderLine at the bounds of the tabs, underlining the selected tab.
    /// </summary>
    private void DrawBorderLine()
    {
      // Draws straight onto the window outside any Paint event, used for incremental updates when
      // the selection or highlight changes.
      Graphics g = Graphics.FromHwnd(Handle);
      DrawBorderLine(g);

      g.Dispose();
    }

    /// <summary>
    ///   Draws the BorderLine at the bounds of the tabs, underlining the selected tab.
    /// </summary>
    /// <param name="g">
    ///   Object to be used to draw.
    /// </param>
    private void DrawBorderLine(Graphics g)
    {
      if(_fBorder)
      {
        Rectangle r = _rectTabs;
        
        Color backColor = BackColor;
        // With custom colors the line takes a darkened selected color so it matches the selected
        // tab that meets it.
        if(_fUseCustomTabColors)
          backColor = SelectedBackColor;                

        Pen pDark = new Pen(ControlPaint.DarkDark(backColor));

        // For tabs on top the line runs along the bottom pixel row of the tab area, next to the
        // content below; for tabs at the bottom it runs along the top row.
        if(_tabPosition.Equals(TabPosition.Top))
        {
          g.DrawLine(pDark,r.Left,r.Bottom-1,r.Right-1,r.Bottom-1);
        }
        else
        {
          g.DrawLine(pDark,r.Left,r.Top,r.Right-1,r.Top);
        }
        pDark.Dispose();
      }
    }

    /// <summary>
    ///   Draws the border of the TabItem indexed by DrawInfo when TabStyle is flat.
    /// </summary>
    /// <param name="g">
    ///   Object to be used to draw.
    /// </param>
    /// <param name="di">
    ///   DrawInfo containing info on the TabItem to be drawn on.
    /// </param>
    /// <param name="bgColor">
    ///   "Default" background color.
    /// </param>
    private void DrawBorderFlat(Graphics g, DrawInfo di, Color bgColor)
    {
      // Flat tabs have no outline, only a vertical separator on their right edge; its color
      // depends on custom colors, selection and HideSelection, and bgColor is not used.
      Color cHighlight= SystemColors.ControlLight;
      if(_fUseCustomTabColors)
      {
        if(_fSelectionHidden)
          cHighlight = this.InactiveTextColor;
        else
          cHighlight = di.Selected?ControlPaint.DarkDark(SelectedBackColor):this.InactiveTextColor;
      }
      else
      {
        if(di.Selected && !_fSelectionHidden)
          cHighlight = SystemColors.ControlDark;
      }

      Pen p = new Pen(cHighlight);
      
      Rectangle r = di.RectDraw;

      // Unselected separators stop two pixels short of the bottom; selected ones reach it.
      int gap = di.Selected ? 0 : 2;
      g.DrawLine(p,r.Right-1,r.Top,r.Right-1,r.Bottom-gap);

      p.Dispose();
    }
    
    /// <summary>
    ///   Draws the border of the TabItem indexed by DrawInfo when TabStyle is standard.
    /// </summary>
    /// <param name="g">
    ///   Object to be used to draw.
    /// </param>
    /// <param name="di">
    ///   DrawInfo containing info on the TabItem to be drawn on.
    /// </param>
    /// <param name="bgColor">
    ///   "Default" background color.
    /// </param>
    private void DrawBorderStandard(Graphics g, DrawInfo di, Color bgColor)
    {
      // Draws a raised outline with light and dark edges computed from the tab's effective back
      // color, with the top corner cut by a short step.
      Color backColor = BackColor;
      if(_fUseCustomTabColors)
      {
        if(_fSelectionHidden)
          backColor = di.Highlight?_highlightBackColor:_inactiveBackColor;
        else
          backColor = di.Selected?_selectedBackColor:di.Highlight?_highlightBackColor:_inactiveBackColor;
      }

      SolidBrush sb = new SolidBrush(BackColor);

      Pen pLight = new Pen(ControlPaint.LightLight(backColor));
      Pen pDark = new Pen(ControlPaint.Dark(backColor));
      Pen pDarker = new Pen(ControlPaint.DarkDark(backColor));
      
      bool fFirst = di.Col == 0;

      Rectangle r = di.RectDraw;
      
      if(_tabPosition.Equals(TabPosition.Top))
			{
        // tilt lowers an unselected tab's top edge by one pixel, so the selected tab looks taller;
        // sel of -2 carries the selected tab's right edges down to r.Bottom+1 instead of
        // r.Bottom-1.
        int tilt = di.Selected ? 0 : 1;
        int sel = di.Selected ? -2 : 0;
        Rectangle r2 = new Rectangle(r.Left,r.Top,r.Width,di.Selected?2:3);
        g.FillRectangle(sb,r2);

        Pen pTilt = fFirst?pDark:pLight;
        g.DrawLine(pTilt,r.Left,r.Bottom-1,r.Left,r.Top+tilt+2);
        g.DrawLine(pTilt,r.Left+1,r.Top+tilt+1,r.Left+2,r.Top+tilt+1);
        
        g.DrawLine(pLight,r.Left+2,r.Top+tilt,r.Right-2,r.Top+tilt);
        g.DrawLine(pDark,r.Left+3,r.Top+tilt+1,r.Right-2,r.Top+tilt+1);
        
        g.DrawLine(pDark,r.Right-3,r.Top+tilt,r.Right-2,r.Top+tilt);
        
        g.DrawLine(pDarker,r.Right,r.Bottom-(sel)-1,r.Right,r.Top+2);
        g.DrawLine(pDark,r.Right-1,r.Bottom-(sel)-1,r.Right-1,r.Top+1);

        // A selected tab erases the border line beneath it with its own background color, so it
        // appears joined to the content below.
        if(di.Selected && _fBorder)
        {
          Rectangle rClient = ClientRectangle;
          
          using(Pen p = new Pen(bgColor))
          {
            g.DrawLine(p,
              rClient.Left+r.Left+1,
              rClient.Bottom-1,
              rClient.Left+r.Right-2,
              rClient.Bottom-1);
          }
        }
      }
      else
      {
        {
          // Tabs at the bottom get the same shape mirrored: the cut corner is at the bottom, gap
          // raises an unselected tab's bottom edge by one pixel, and a selected tab erases the top
          // border line.
          int gap = di.Selected ? 0 : -1;
          int sel = di.Selected ? 2 : 0;
          int fill = di.Selected ? 0 : 2;
          Rectangle r2 = new Rectangle(r.Left,r.Bottom-(fill),r.Width-1,di.Selected?2:3);
          g.FillRectangle(sb,r2);

          Pen pTilt = fFirst?pDark:pLight;
          g.DrawLine(pTilt,r.Left,r.Top,r.Left,r.Bottom+(gap)-2);
          g.DrawLine(pTilt,r.Left+1,r.Bottom+(gap)-1,r.Left+2,r.Bottom+gap-1);
        
          g.DrawLine(pLight,r.Left+2,r.Bottom+gap,r.Right-2,r.Bottom+gap);
          g.DrawLine(pDark,r.Left+3,r.Bottom+gap-1,r.Right-2,r.Bottom+gap-1);
        
          g.DrawLine(pDark,r.Right-3,r.Bottom+gap,r.Right-2,r.Bottom+gap);
        
          g.DrawLine(pDarker,r.Right,r.Top-(sel),r.Right,r.Bottom-2);
          g.DrawLine(pDark,r.Right-1,r.Top-(sel),r.Right-1,r.Bottom-1);
          if(di.Selected && _fBorder)
          {
            Rectangle rClient = ClientRectangle;
          
            using(Pen p = new Pen(bgColor))
            {
              g.DrawLine(p,
                rClient.Left+r.Left+1,
                rClient.Top,
                rClient.Left+r.Right-2,
                rClient.Top);
            }
          }
        }
      }
      sb.Dispose();

      pLight.Dispose();
      pDark.Dispose();
      pDarker.Dispose();
    }

    /// <summary>
    ///   Draws the tab indexed by DrawInfo.
    /// </summary>
    /// <param name="di">
    ///   DrawInfo containing info on the TabItem to be drawn on.
    /// </param>
    private void DrawTab(DrawInfo di)
    {
      // Redraws one tab outside of Paint: the tab is rendered into a bitmap of its own size and
      // then copied onto the window at its real position.
      Bitmap bmp;
      Graphics g;
      Rectangle oldRect;
      
      Rectangle r = di.RectDraw;

      // create the alpha channel bitmap
      bmp = new Bitmap(r.Width,di.RectDraw.Height);
      g = Graphics.FromImage(bmp);
      try
      {
        oldRect = di.RectDraw;
        // RectDraw is moved to the origin because the drawing routines draw at RectDraw, and it is
        // restored before the copy because DrawImageUnscaled uses the real X and Y.
        di.RectDraw = new Rectangle(0,0,di.RectDraw.Width,di.RectDraw.Height);
        
        DrawTab(g,di);

        di.RectDraw = oldRect;
      }
      finally
      {
        g.Dispose();
      }

      // draw the alpha channel onto the control
      Graphics g2 = Graphics.FromHwnd(Handle);
      g2.DrawImageUnscaled(bmp,di.RectDraw.X,di.RectDraw.Y);
      g2.Dispose();
      bmp.Dispose();
    }

    /// <summary>
    ///   Draws the tab indexed by DrawInfo.
    /// </summary>
    /// <param name="diIdx">
    ///   The index in <c>_drawInfos</c> of the Draw info for the TabItem you wish to draw.
    /// </param>
    private void DrawTab(int diIdx)
    {
      DrawInfo di = (DrawInfo)_drawInfos[diIdx];
      DrawTab(di);
    }

    /// <summary>
    ///   Draws the tab indexed by DrawInfo.
    /// </summary>
    /// <param name="g">
    ///   Object to be used to draw.
    /// </param>
    /// <param name="di">
    ///   DrawInfo containing info on the TabItem to be drawn on.
    /// </param>
    private void DrawTab(Graphics g, DrawInfo di)
    {
      Font f;
      
      // Button-style tabs are child controls, so only their colors and font are updated and the
      // control shown; painted tabs are drawn into g.
      if(di.Button != null )
      {
        if( HideSelection )
        {
          di.Button.BackColor = _inactiveBackColor;
          di.Button.ForeColor = _inactiveTextColor;
        }
        else
        {
          di.Button.BackColor = (di.Selected?_selectedBackColor:_inactiveBackColor);
          di.Button.ForeColor = (di.Selected?_selectedTextColor:_inactiveTextColor);
        }

        f = Font;
        // Pinned tabs are marked by an underlined font, in both the button and painted paths.
        if(di.TabItem.Pinned)
        {
          Font cur = di.Button.Font;
          if(cur.Name == f.Name && cur.Size == f.Size && cur.Style == (f.Style|FontStyle.Underline))
            f = cur;
          else
            f = new Font(f,f.Style|FontStyle.Underline);
        }

        di.Button.Font = f;
        di.Button.Show();
      }
      else
      {
        TabItem ti = di.TabItem;

        if(ti == null || !ti.Visible)
          return;
        
        // Fill color: the selected color when selected and the selection is not hidden, else the
        // highlight color when hot-tracked, else the inactive color; without custom colors it is
        // the control's BackColor.
        Color backColor = BackColor;
        if(_fUseCustomTabColors)
        {
          if(_fSelectionHidden)
            backColor = di.Highlight?_highlightBackColor:_inactiveBackColor;
          else
            backColor = di.Selected?_selectedBackColor:di.Highlight?_highlightBackColor:_inactiveBackColor;
        }

        SolidBrush sb = new SolidBrush(backColor);        
        g.FillRectangle(sb,di.RectDraw);
        sb.Dispose();

        // Only Standard and Flat draw borders; other styles leave the fill without an outline.
        switch(_style)
        {
          case TabStyle.Standard:
            DrawBorderStandard(g,di,backColor);
            break;
          case TabStyle.Flat:
            DrawBorderFlat(g,di,backColor);
            break;
        }
        
        DrawTabImage(g,ti,di.RectDraw);

        DrawTabString(g,ti,di);
      }
    }

    /// <summary>
    ///   Draws the image for the <c>TabItem</c> indexed in the DrawInfo.
    /// </summary>
    /// <param name="g">
    ///   Object to be used to draw.
    /// </param>
    /// <param name="ti">
    ///   TabItem containing info on the TabItem to be drawn on.
    /// </param>
    /// <param name="r">
    ///   Rectangle representing the bounds of the window being drawn in.
    /// </param>
    private void DrawTabImage(Graphics g, TabItem ti, Rectangle r)
    {
      // Works on a new Bitmap built from the source so graying a disabled tab never changes the
      // TabItem's own image; an out-of-range ImageIndex draws nothing.
      Bitmap bmp = null;
      
      if(ti.Image != null)
      {
        bmp = new Bitmap(ti.Image);
      }
      else if(ti.ImageList != null)
      {
        if(ti.ImageIndex >= 0 && ti.ImageIndex < ti.ImageList.Images.Count)
        {
          bmp = new Bitmap(ti.ImageList.Images[ti.ImageIndex]);
        }
      }
      
      if(bmp == null)
        return;

      // Disabled tabs have every pixel that differs from fully transparent black painted one fixed
      // color, giving a flat silhouette; this is a per-pixel GetPixel/SetPixel pass.
      if(!ti.Enabled)
      {
        Color fore = Color.FromArgb(180,177,163);
        Color trans = Color.FromArgb(0,0,0,0);

        for(int x = 0; x < bmp.Width; x++)
        {
          for(int y = 0; y < bmp.Height; y++)
          {
            if(bmp.GetPixel(x,y) != trans)
              bmp.SetPixel(x,y,fore);
          }
        }
      }

      int x1=0;
      int y1=0;

      // Position within r: Above is centered and 4 pixels from the top, Below 4 pixels from the
      // bottom, Before and After 3 pixels from the left or right edge and vertically centered. For
      // a 60 by 22 rectangle and a 16 by 16 image Before, x1 = r.X + 3 and y1 = r.Y + 3.
      switch(ti.ImageAlign)
      {
        case RelativeAlignment.Above:
          x1 = r.X+(r.Width - bmp.Width)/2;
          y1 = r.Y+4;
          break;
        case RelativeAlignment.After:
          x1 = r.Right - bmp.Width - 3;
          y1 = r.Y+(r.Height-bmp.Height)/2;
          break;
        case RelativeAlignment.Before:
          x1 = r.X+3;
          y1 = r.Y+(r.Height-bmp.Height)/2;
          break;
        case RelativeAlignment.Below:
          x1 = r.X+(r.Width-bmp.Width)/2;
          y1 = r.Bottom-bmp.Height-4;
          break;
        case RelativeAlignment.Centered:
          x1 = r.X+(r.Width - bmp.Width)/2;
          y1 = r.Y+(r.Height-bmp.Height)/2;
          break;
      }

      g.DrawImageUnscaled(bmp,x1,y1,bmp.Width,bmp.Height);
      bmp.Dispose();
    }

    /// <summary>
    ///   Draws the string for the <c>TabItem</c> indexed in the DrawInfo.
    /// </summary>
    /// <param name="g">
    ///   Object to be used to draw.
    /// </param>
    /// <param name="ti">
    ///   TabItem containing info on the TabItem to be drawn on.
    /// </param>
    /// <param name="di">
    ///   DrawInfo containing info on the TabItem to be drawn on.
    /// </param>
    private void DrawTabString(Graphics g, TabItem ti, DrawInfo di)
    {
      if(ti.Text.Equals(""))
        return;

      SizeF sSize = g.MeasureString(ti.Text,Font);
      Size size = sSize.ToSize();

      Rectangle r = di.RectDraw;
      
      // A present image takes part of the rectangle before the text is centered in the rest:
      // Before with a 16-pixel image moves the left edge right by 19 and narrows it by 19, and
      // Above moves the top down by _gapFirst plus the image height. Centered leaves the full
      // rectangle.
      if(di.ImageSize.Width>0)
      {
        switch(ti.ImageAlign)
        {
          case RelativeAlignment.Above:
            r = new Rectangle(r.Left,r.Top+_gapFirst+di.ImageSize.Height,r.Width,r.Height-_gapFirst-di.ImageSize.Height);
            break;
          case RelativeAlignment.After:
            r = new Rectangle(r.Left,r.Y,r.Width-3-di.ImageSize.Width,r.Height);
            break;
          case RelativeAlignment.Before:
            r = new Rectangle(r.Left+3+di.ImageSize.Width,r.Y,r.Width-3-di.ImageSize.Width,r.Height);
            break;
          case RelativeAlignment.Below:
            r = new Rectangle(r.Left,r.Top,r.Width,r.Height-_gapFirst-di.ImageSize.Height);
            break;
        }
      }

      // Centers the measured text in what is left; a 40-pixel string in a 47-pixel-wide area at X
      // 4 starts at 4 + 3 = 7.
      int x = r.X+(r.Width-size.Width)/2;
      int y = r.Y+(r.Height-size.Height)/2;

      Point l = new Point(x,y);

      Font f = Font;
      if(di.TabItem.Pinned)
        f = new Font(f,f.Style|FontStyle.Underline);

      // Text color order: highlight first, then selected unless HideSelection is on, then
      // inactive.
      if(Enabled && ti.Enabled)
      {
        if(di.Highlight)
        {
          SolidBrush sb = new SolidBrush(_highlightTextColor);
          g.DrawString(ti.Text,f,sb,l,_stringFormat);
          sb.Dispose();
        }
        else
        {
          if(di.Selected && !_fSelectionHidden)
          {
            SolidBrush sb = new SolidBrush(_selectedTextColor);
            g.DrawString(ti.Text,f,sb,l,_stringFormat);
            sb.Dispose();
          }
          else
          {
            SolidBrush sb = new SolidBrush(this.InactiveTextColor);
            g.DrawString(ti.Text,f,sb,l,_stringFormat);
            sb.Dispose();
          }
        }
      }
      else
      {
        // Disabled text, or any text while the whole control is disabled, is drawn twice for an
        // engraved look: a light copy one pixel down and right, then a dark copy at the real
        // position.
        l.Offset(1,1);
        SolidBrush sb = new SolidBrush(ControlPaint.LightLight(this.InactiveTextColor));
        g.DrawString(ti.Text,f,sb,l,_stringFormat);
        sb.Dispose();
        l.Offset(-1,-1);
        sb = new SolidBrush (ControlPaint.Dark(this.InactiveTextColor));
        g.DrawString(ti.Text,f,sb,l,_stringFormat);
        sb.Dispose();
      }
    }
    
    /// <summary>
    /// Sets a bar button's Enabled state directly; when AutoButtonEnable is true the next paint
    /// recomputes the arrow, pin and close states and may override this.
    /// </summary>
    public void EnableButton(TabBarButtons tbb, bool state)
    {
      switch(tbb)
      {
        case TabBarButtons.Close:
          btnClose.Enabled = state;
          break;
        case TabBarButtons.Back:
          btnLeft.Enabled = state;
          break;
        case TabBarButtons.Forward:
          btnRight.Enabled = state;
          break;
        case TabBarButtons.Pin:
          btnPin.Enabled = state;
          break;
      }
    }

    public void EnsureVisible(TabItem ti)
    {
      // Invisible tabs and tabs not in TabItems are ignored, and a tab already within _firstIndex
      // to _lastIndex causes no work.
      if(!ti.Visible)
        return;

      int idx = _tabItems.IndexOf(ti);

      if(idx < 0)
        return;

      if(idx >= _firstIndex && idx <= _lastIndex)
        return;
      
      // Restarts from the first tab and advances _firstIndex one at a time, running the full
      // layout each step until the tab falls in range; with four equal tabs fitting and idx 7, the
      // loop stops once _firstIndex reaches 4 and _lastIndex becomes 7. Each step measures every
      // laid-out tab again.
      _firstIndex = 0;
      while(true)
      {
        CalcRects();
        if( idx >= _firstIndex && idx <= _lastIndex )
        {
          paint();
          break;
        }
        else
        {
          _firstIndex++;
        }
      }
    }

    /// <summary>
    ///   Builds the sub-bar where buttons needed for the TabBar will be placed.
    /// </summary>
    private void BuildButtonBar()
    {
      // Re-adds the buttons to show in a fixed order, arrows, pin, close, and sizes the bar to the
      // right edge of the last one plus ControlGap; with none shown xMax stays 0, and CalcRects
      // hides the bar then.
      int xMax = 0;
      
      ctlBarButtons.Controls.Clear();

      if(_fShowArrows)
      {
        ctlBarButtons.AddAtEnd(btnLeft);
        ctlBarButtons.AddAtEnd(btnRight);
        xMax = btnRight.Right;
      }
      if(_fShowPin)
      {
        ctlBarButtons.AddAtEnd(btnPin);
        xMax = btnPin.Right;
      }
      if(_fShowClose)
      {
        ctlBarButtons.AddAtEnd(btnClose);
        xMax = btnClose.Right;
      }

      ctlBarButtons.Width = xMax+ctlBarButtons.ControlGap;

    }

    /// <summary>
    ///   Forces an immediate recalculation of the child <c>Rectangle</c>s that are components of this control.
    /// </summary>
    /// <remarks>
    ///   Does not return if called between BeginInit and EndInit.
    /// </remarks>
    protected void CalcRects()
    {
      // Returns at once between BeginInit and EndInit, while already running, or while a skin is
      // applied; the middle guard matters because setting Height below raises SizeChanged, whose
      // handler calls CalcRects again.
      if(_fBeginInit || _fInCalcRects || _fInApplySkin)
        return;

      ApplySkin();

      // _fButtonStyle also decides in MouseMove whether painted-tab hot tracking and drag handling
      // run at all.
      _fButtonStyle = _style.Equals(TabStyle.Buttons) || _style.Equals(TabStyle.PopupButtons) || _style.Equals(TabStyle.FlatButtons);
      _fInCalcRects = true;

      bool fButtons = _fShowArrows || _fShowClose || _fShowPin;
      ctlBarButtons.Visible = fButtons;

      // Child buttons from the last layout are removed and disposed before the DrawInfo list is
      // cleared, since each layout creates fresh buttons.
      foreach(DrawInfo dib in _drawInfos)
      {
        if(dib.Button != null)
        {
          Controls.Remove(dib.Button);
          dib.Button.Hide();
          dib.Button.Dispose();
        }
      }
      
      _drawInfos.Clear();
      // With no width or no tabs nothing is laid out; _rectTabs still covers the area left of the
      // button bar so paint can fill the background and border.
      if(Width <=0 || _tabItems.Count == 0)
      {
        _fInCalcRects = false;
        _rectTabs = new Rectangle(0,0,fButtons?Width-ctlBarButtons.Width:Width,Height);
        
        return;
      }

      bool fSelected = false; // whether the Selected was changed

      // When nothing is selected, the first visible tab becomes selected and _firstIndex moves to
      // it; if that tab is disabled the loop stops without a selection. fSelected makes the method
      // raise SelectionChanged at the end, after layout.
      if(_tabSelected == null)
      {
        foreach(TabItem ti in _tabItems)
        {
          if(ti.Visible)
          {
            _firstIndex = _tabItems.IndexOf(ti);
            if(!ti.Enabled)
              break;

            _tabSelected = ti;
            _tabItemSelectedIdx = _firstIndex;

            fSelected = true;
            _fNewTabSelected = true;
            break;
          }
        }
      }

      // With no selected tab the whole control is disabled, which also makes DrawTabString draw
      // every tab's text in the engraved style.
      if(_tabSelected == null)
        Enabled = false;
      
      // now, calculate:
      // 1) The string sizes of the TabItems
      // 2) The locations of the Tabs
      int cx = Width;     // width to be used for tabs
      int cy = 0;         // height to be used for tabs

      if(ctlBarButtons.Visible)
        cx-=ctlBarButtons.Width;

      // Per-row heights for multiline mode; a row is as tall as its tallest tab.
      int[] rowHeights = new int[100];
      int rowHeight = _rowHeight;

      _diSelectedIdx = -1;
      int row = 0;
      int col = 0;
      int x = 4;
      int w = 0;
      int y = _rowHeight;
      int h = _rowHeight;

      // yt shifts tabs down by one pixel when the border line sits at the top of the bar, that is
      // when tabs are at the bottom.
      int yt = _fBorder&&_tabPosition.Equals(TabPosition.Bottom)?1:0;

      Screen s = Screen.FromHandle(Handle);
      Rectangle sr = s.Bounds;

      if(_fMultiline)
        _firstIndex = 0;

      Graphics g = Graphics.FromHwnd(Handle);
      try
      {

        // The screen size is the measuring limit so ordinary tab text is measured on a single
        // line.
        SizeF pageSize = new SizeF(sr.Width,sr.Height);
        bool fFirstShown=false;
        
        for(int idx = _firstIndex; idx < _tabItems.Count; idx++)
        {
          TabItem ti = _tabItems[idx];

          if(!ti.Visible)
            continue;
          
          // _firstIndex is moved forward to the first visible tab at or after it, so hidden tabs
          // at the start never count as shown.
          if(!fFirstShown)
          {
            _firstIndex = idx;
            fFirstShown = true;
          }
          
          // 1) calculate tabitem size
          SizeF textSize = g.MeasureString(ti.Text,Font,pageSize,_stringFormat);
            // Tab width is the measured text plus one pixel plus the left and right gaps: text 40
            // pixels wide gives 40 + 1 + 3 + 3 = 47.
            w = ((int)textSize.Width + 1) + _gapLeft + _gapRight;
            h = _rowHeight;

          Image img = null;
          if(ti.Image != null)
          {
            img = new Bitmap(ti.Image);
          }
          else if(ti.ImageList != null && ti.ImageIndex >= 0 && ti.ImageIndex < ti.ImageList.Images.Count)
          {
            img = new Bitmap(ti.ImageList.Images[ti.ImageIndex]);
          }
          // Images above or below add their height plus _gapFirst to the tab height; images before
          // or after add their width plus _gapLeft to the width, so a 16-pixel image Before makes
          // the 47-pixel tab 66 wide.
          if(img != null)
          {
            switch(ti.ImageAlign)
            {
              case RelativeAlignment.Above:
              case RelativeAlignment.Below:
                h += img.Height + _gapFirst;
                break;
              case RelativeAlignment.Before:
              case RelativeAlignment.After:
                w += img.Width + _gapLeft;
                break;
            }
          }

          // The Y given here is provisional; the placement passes below replace it for every
          // DrawInfo.
          Rectangle rect = new Rectangle(x,y*row+yt,w,_rowHeight);
          // After x advances, the tab counts as overflowing when x passes cx, but only from the
          // second column on, so one over-wide tab still gets a row. In single-line mode the
          // overflowing tab is dropped and the loop ends, leaving _lastIndex on the previous tab.
          x += w;
          col++;
    
          // if we've overflowed
          if(x > cx && col > 1)
          {
            // if we're not multiline, the remaining tabs are not shown
            if(!_fMultiline)
              break;
            
            // set row heights
            rowHeights[row] = rowHeight;
            // Wrapping closes the current row: its height is stored, the tab moves to X 4 of the
            // next row as column 1, and x continues from its right edge. For cx 200 and 47-wide
            // tabs starting at 4, the fifth tab ends at 239, so it starts row 1.
            cy += rowHeight;
            row++;
            col = 1;
            x = w + 4;
            rect.X = 4;
            rowHeight = h;
          }
      
          if(rowHeight < h)
            rowHeight = h;
      
          // build drawinfo
          DrawInfo dr = new DrawInfo(rect,ti);
          // Col counts from 1 within each row and Row from 0.
          dr.Col = col;
          dr.Row = row;

          if(img != null)
          {
            dr.ImageSize = new Size(img.Width,img.Height);
            img.Dispose();
          }
      
          _drawInfos.Add(dr);
      
          // if the current draw info's tab item is selected, select the draw info
          if(ti == _tabSelected)
          {
            // _diSelectedIdx is rebuilt here; it stays -1 when the selected tab is not among the
            // laid-out tabs.
            dr.Selected = true;
            _diSelectedIdx = _drawInfos.IndexOf(dr);
          }
          _lastIndex = idx;
        }
      }
      finally
      {
        g.Dispose();
      }

      rowHeights[row] = rowHeight;
      cy += rowHeight;
      // The control resizes itself to the stacked rows plus one pixel for the border, and the
      // _fInCalcRects guard ignores the resulting SizeChanged. Two rows of 22 with a border give
      // Height 45.
      Height = cy + (_fBorder?1:0);
          
      _rectTabs = new Rectangle(0,0,cx,Height);

      int yy;
      int rowFirst;
      int height;

      if(_fMultiline)
      {
        // In multiline mode the row holding the selected tab is placed next to the border and the
        // other rows are stacked away from it in row order.
        rowFirst = _diSelectedIdx < 0 ? 0 //selected is not shown
                                        : ((DrawInfo)(_drawInfos[_diSelectedIdx])).Row; //selected that is shown
        // Top tabs start at the bottom of the tab area less the first row's height and the border
        // pixel: with Height 45, two rows of 22 and a border, the selected row sits at Y 22 and
        // the other at Y 0. Bottom tabs start at yt.
        yy = _tabPosition==TabPosition.Bottom? _rectTabs.Top+yt : _rectTabs.Bottom - rowHeights[0]-(_fBorder?1:0);

        foreach( DrawInfo di in _drawInfos )
        {
          if( di.Row == rowFirst )
          {
            di.RectDraw = new Rectangle(di.RectDraw.X,yy,di.RectDraw.Width,rowHeights[rowFirst]);
            
            if(_fButtonStyle)
            {
              di.Button = CreateButton(di);
              Controls.Add(di.Button);
            }
            else
              di.Button = null;
          }
          else if(di.Row > rowFirst)
            break;
        }
    
        // height holds the height of the row placed last, so each new row moves yy by exactly that
        // amount, up for top tabs and down for bottom tabs. The break in the loop above relies on
        // _drawInfos being in row order.
        height = rowHeights[rowFirst];
        row = -1;
        foreach( DrawInfo di in _drawInfos )
        {
          if( di.Row == rowFirst )
            continue;
          
          if(di.Row != row)
          {
            if(_tabPosition == TabPosition.Bottom)
              yy += height;
            else
              yy -= height;
            row = di.Row;
            height = rowHeights[row];
          }    

          di.RectDraw = new Rectangle(di.RectDraw.X,yy,di.RectDraw.Width,rowHeights[row]);

          if(_fButtonStyle)
          {
            di.Button = CreateButton(di);
            Controls.Add(di.Button);
          }
          else
            di.Button = null;
        }
      }
      else
      {
        // Single-line: every tab gets the same Y and the first row's height, which is the tallest
        // tab's.
        yy = _tabPosition==TabPosition.Bottom? _rectTabs.Top+yt : _rectTabs.Bottom - rowHeights[0]-(_fBorder?1:0);
        foreach( DrawInfo di in _drawInfos )
        {
          di.RectDraw = new Rectangle(di.RectDraw.X,yy,di.RectDraw.Width,rowHeights[0]);
            
          if(_fButtonStyle)
          {
            di.Button = CreateButton(di);
            Controls.Add(di.Button);
          }
          else
            di.Button = null;
        }
      }

      _fInCalcRects = false;

      // SelectionChanged for an automatic selection is raised only after layout has finished and
      // _fInCalcRects is cleared.
      if(fSelected)
        OnSelectionChanged();
    }

    /// <summary>
    ///   Gets the index in <c>_drawInfos</c> of the tab at the given client location.
    /// </summary>
    /// <returns>
    ///   The index of the DrawInfo containing the point, or -1 if there is none.
    /// </returns>
    private int IndexFromPoint(int x, int y)
    {
      // Returns the position in _drawInfos, not in TabItems; since _drawInfos starts at
      // _firstIndex and skips invisible tabs, the two differ whenever tabs are scrolled or hidden.
      int idx = 0;
      foreach(DrawInfo di in _drawInfos)
      {
        if(di.TabItem != null || di.Chevron)
        {
          if(di.RectDraw.Contains(x,y))
            return idx;
        }
        idx++;
      }
      return -1;
    }

    /// <summary>
    ///   Centralized checking for non-paintable state.
    /// </summary>
    /// <returns>
    ///   True if the control can't be painted to meaningfully (Width<=0 || Height<=0).
    /// </returns>
    private bool NoRoom()
    {
      return !(Width > 0 && Height > 0);
    }

    /// <summary>
    ///   Raises the <c>AfterDragMove</c> event.
    /// </summary>
    /// <param name="tiDragged">
    ///   TabItem being dragged.
    /// </param>
    /// <param name="tiDisplaced">
    ///   TabItem being replaced by <c>tiDragged</c>.
    /// </param>
    protected void OnAfterDragMove(TabItem tiDragged, TabItem tiDisplaced)
    {
      if(_afterDragMove != null)
      {
        TabItemDragArgs tida = new TabItemDragArgs(tiDragged,tiDisplaced);
        _afterDragMove(this,tida);
      }
    }

    /// <summary>
    ///   Raises the <c>BeforeDragMove</c> event.
    /// </summary>
    /// <param name="tiDragged">
    ///   TabItem being dragged.
    /// </param>
    /// <param name="tiDisplaced">
    ///   TabItem being replaced by <c>tiDragged</c>.
    /// </param>
    protected bool OnBeforeDragMove(TabItem tiDragged, TabItem tiDisplaced)
    {
      // Returns false only when a handler set Disallow; with no handlers the move is always
      // allowed.
      if(_beforeDragMove != null)
      {
        TabItemDragArgs tida = new TabItemDragArgs(tiDragged,tiDisplaced);
        _beforeDragMove(this,tida);
        return !tida.Disallow;
      }
      return true;
    }
    
    /// <summary>
    ///   Raises the <c>CloseClick</c> event.
    /// </summary>
    protected void OnCloseClick()
    {
      // Does nothing while the close button is disabled. Handlers receive the selected tab's index
      // in TabItems; the tab is not removed here.
      if(!btnClose.Enabled)
        return;

      if(_closeClick != null)
      {
        TabItemCollectionArgs tica = new TabItemCollectionArgs(_tabItemSelectedIdx,_tabSelected);
        _closeClick(this,tica);
      }
    }

    /// <summary>
    ///   Raises the <c>Forward</c> event.
    /// </summary>
    protected void OnForwardClick()
    {
      if(!btnRight.Enabled)
        return;

      // Moves the start forward by one; CalcRects then skips ahead to the next visible tab itself.
      // Handlers get _diSelectedIdx, an index into the new layout, or -1 if the selected tab
      // scrolled out.
      _firstIndex++;
      CalcRects();
      paint();

      if(_forwardClick != null)
      {
        TabItemCollectionArgs tica = new TabItemCollectionArgs(_diSelectedIdx,_tabSelected);
        _forwardClick(this,tica);
      }
    }
    
    /// <summary>
    ///   Raises the <c>Back</c> event.
    /// </summary>
    protected void OnBackClick()
    {
      if(!btnLeft.Enabled)
        return;

      TabItemCollectionArgs tica;

      // Steps back to the previous visible tab, relying on btnLeft being enabled only when a
      // visible tab exists before _firstIndex, which paint sets up when AutoButtonEnable is true.
      do
      {
        _firstIndex--;
      }
      while(!_tabItems[_firstIndex].Visible);
      
      CalcRects();
      paint();

      if(_backClick != null)
      {
        tica = new TabItemCollectionArgs(_diSelectedIdx,_tabSelected);
        _backClick(this,tica);
      }
    }

    /// <summary>
    ///   Raises the <c>PinClick</c> event.
    /// </summary>
    protected void OnPinClick()
    {
      if(!btnPin.Enabled)
        return;

      // Toggles the pinned flag on the selected tab and redraws just that tab, whose pinned text
      // is underlined, when it is in view; the pin glyph is updated on the next paint.
      _tabSelected.Pinned = !_tabSelected.Pinned;
      
      if(_diSelectedIdx >= 0)
        DrawTab(_diSelectedIdx);

      if(_pinClick != null)
      {
        TabItemCollectionArgs tica = new TabItemCollectionArgs(_diSelectedIdx,_tabSelected);
        _pinClick(this,tica);
      }
    }

    /// <summary>
    ///   Raises the <c>SelectionChanged</c> event.
    /// </summary>
    private void OnSelectionChanged()
    {
      // Enables the close button when it is shown and, only for a new selection, updates the pin
      // glyph, calls the TabItem's OnClick and raises SelectionChanged. Clearing _fNewTabSelected
      // afterwards makes repeated calls for the same selection silent.
      if(_tabSelected != null)
      {
        if(_fShowClose)
          btnClose.Enabled = true;
        
        if(_fNewTabSelected)
        {
          if(_fShowPin)
            btnPin.Image = images.Images[_tabSelected.Pinned?(int)ButtonImages.Pinned:(int)ButtonImages.Unpinned];

          _tabSelected.OnClick();

          if(_selectionChanged != null)
            _selectionChanged(this,new EventArgs());
        }      

        _fNewTabSelected = false;
      }
    }

    /// <summary>
    ///   Updates display information on both old and new tabs for a new selection made interactively.
    /// </summary>
    /// <param name="di">
    ///   DrawInfo containing info on the TabItem to be drawn on.
    /// </param>
    private void ProcessNewTabSelected(DrawInfo di)
    {
      // Moves the selected mark from the old DrawInfo to the new one and updates all three
      // selection fields, then redraws as little as possible: the border line and the two tabs in
      // single-line mode or when both share a row, otherwise a full layout so the new row moves
      // next to the border. Callers raise SelectionChanged through OnSelectionChanged.
      int idx = _drawInfos.IndexOf(di);
      DrawInfo old = null;

      if(_diSelectedIdx >= 0)
      {
        ((DrawInfo)_drawInfos[_diSelectedIdx]).Selected = false;
        old = (DrawInfo)_drawInfos[_diSelectedIdx];
      }

      di.Selected = true;

      int oldIdx = _diSelectedIdx;
      _diSelectedIdx = idx;

      _tabSelected = di.TabItem;
      _tabItemSelectedIdx = _tabItems.IndexOf(_tabSelected);

      _fNewTabSelected = true;

      if(_fMultiline)
      {
        if(old != null && di.Row == old.Row)
        {
          DrawBorderLine();
          DrawTab(oldIdx);
          DrawTab(_diSelectedIdx);
          return;
        }
        CalcRects();
        paint();
      }
      else
      {
        DrawBorderLine();
        if(oldIdx >= 0)
          DrawTab(oldIdx);
        DrawTab(_diSelectedIdx);
      }
    }
    
    /// <summary>
    ///   Scroll the BranodexTabBar left.
    /// </summary>
    /// <remarks>
    ///   If the BranodexTabBar can't scroll left, nothing will happen.
    /// </remarks>
    public void ScrollLeft()
    {
      // Also used by the drag handler to scroll while the pointer is past the left end.
      if(_fShowArrows && btnLeft.Enabled)
        OnBackClick();
    }
    
    /// <summary>
    ///   Scroll the BranodexTabBar right.
    /// </summary>
    /// <remarks>
    ///   If the BranodexTabBar can't scroll right, nothing will happen.
    /// </remarks>
    public void ScrollRight()
    {
      if(_fShowArrows && btnRight.Enabled)
        OnForwardClick();
    }

    /// <summary>
    ///   Colors the button images with the enabled button color.
    /// </summary>
    /// <remarks>
    /// Set image color for buttons based on enabled/disabled button color setting
    /// called from set for button's color property and ApplySkin
    /// </remarks>
    private void SetButtonImages()
    {
      // _buttonImageColor remembers the color last baked into the glyphs, so this recolors only
      // when the enabled color changed. Each glyph is recolored, stored back into the image list
      // and assigned to its button; the pin button's glyph is picked from the list later by paint
      // and OnSelectionChanged.
      if(_buttonImageColor != _buttonEnabledColor)
      {
        _buttonImageColor = _buttonEnabledColor; 

        Bitmap temp;
        
        temp = (Bitmap)images.Images[(int) ButtonImages.Close];
        SetImageColor(temp,_buttonImageColor);
        images.Images[(int) ButtonImages.Close] = temp;
        btnClose.Image = temp;
        _buttonImageColor = _buttonEnabledColor; 
        
        temp = (Bitmap)images.Images[(int) ButtonImages.Left];
        SetImageColor(temp,_buttonImageColor);
        images.Images[(int) ButtonImages.Left] = temp;
        btnLeft.Image = temp;
        _buttonImageColor = _buttonEnabledColor; 
        
        temp = (Bitmap)images.Images[(int) ButtonImages.Pinned];
        SetImageColor(temp,_buttonImageColor);
        images.Images[(int) ButtonImages.Pinned] = temp;
        _buttonImageColor = _buttonEnabledColor; 
        
        temp = (Bitmap)images.Images[(int) ButtonImages.Right];
        SetImageColor(temp,_buttonImageColor);
        images.Images[(int) ButtonImages.Right] = temp;
        btnRight.Image = temp;
        _buttonImageColor = _buttonEnabledColor; 
        
        temp = (Bitmap)images.Images[(int) ButtonImages.Unpinned];
        SetImageColor(temp,_buttonImageColor);
        images.Images[(int)ButtonImages.Unpinned] = temp; 
      }
    }
    
    /// <summary>
    /// Paints every pixel with any opacity in the single color c and leaves fully transparent
    /// pixels alone, so a glyph keeps its shape but loses shading.
    /// </summary>
    private void SetImageColor(Bitmap bmp, Color c)
    {
      int cy = bmp.Height;
      int cx = bmp.Width;

      for(int x = 0; x < cx; x++)
      {
        for(int y = 0; y < cy; y++)
        {
          if(bmp.GetPixel(x,y).A != 0)
            bmp.SetPixel(x,y,c);
        }
      }
    }

    /// <summary>
    ///   Determines whether the "HighlightBackColor" property should be persisted.
    /// </summary>
    /// <returns>
    ///   True if the value should be persisted.
    /// </returns>
    private bool ShouldSerializeHighlightBackColor()
    {
      // Windows Forms designers call ShouldSerialize methods by property name to decide whether to
      // persist a value; here a color is written only when it differs from its default system
      // color.
      return _highlightBackColor != SystemColors.Highlight;
    }
    
    /// <summary>
    ///   Determines whether the "HighlightTextColor" property should be persisted.
    /// </summary>
    /// <returns>
    ///   True if the value should be persisted.
    /// </returns>
    private bool ShouldSerializeHighlightTextColor()
    {
      return _highlightTextColor != SystemColors.MenuText;
    }
    
    /// <summary>
    ///   Determines whether the "SelectedBackColor" property should be persisted.
    /// </summary>
    /// <returns>
    ///   True if the value should be persisted.
    /// </returns>
    private bool ShouldSerializeSelectedBackColor()
    {
      return _selectedBackColor != SystemColors.Highlight;
    }
    
    /// <summary>
    ///   Determines whether the "SelectedTextColor" property should be persisted.
    /// </summary>
    /// <returns>
    ///   True if the value should be persisted.
    /// </returns>
    private bool ShouldSerializeSelectedTextColor()
    {
      return _selectedTextColor != SystemColors.MenuText;
    }

    /// <summary>
    ///   Gets the TabItem at the given location on the screen, if any.
    /// </summary>
    /// <param name="p">
    ///   Point in screen coordinates.
    /// </param>
    /// <returns>
    ///   TabItem at the location given, if none exists, returns null.
    /// </returns>
    public TabItem TabItemFromPoint(Point p)
    {
      // Converts from screen to client coordinates; a disabled tab under the point yields null
      // just like empty space.
      p = PointToClient(p);
      int idx;
      idx = IndexFromPoint(p.X,p.Y);

      if(idx >= 0)
      {
        DrawInfo di = (DrawInfo)_drawInfos[idx];

        if(di.TabItem != null && di.TabItem.Enabled)
          return di.TabItem;
      }

      return null;
    }
    #endregion

    #region Event Handlers
        private void btnClose_Click(object sender, System.EventArgs e)
    {
      OnCloseClick();
    }

    private void btnLeft_Click(object sender, System.EventArgs e)
    {
      OnBackClick();
    }

    private void btnRight_Click(object sender, System.EventArgs e)
    {
      OnForwardClick();
    }

    private void btnPin_Click(object sender, System.EventArgs e)
    {
      OnPinClick();
    }

    /// <summary>
    ///   Determines how the control bar area to the right will be drawn.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void ctlBarButtons_Paint(object sender, PaintEventArgs e)
    {
      // Continues the border line across the button bar with the same color and edge as
      // DrawBorderLine, so the line spans the full control width.
      if(_fBorder)
      {
        Rectangle r = ctlBarButtons.ClientRectangle;
        
        Color backColor = BackColor;
        if(_fUseCustomTabColors)
          backColor = SelectedBackColor;                

        Pen pDark = new Pen(ControlPaint.DarkDark(backColor));

        if(_tabPosition.Equals(TabPosition.Top))
        {
          e.Graphics.DrawLine(pDark,r.Left,r.Bottom-1,r.Right-1,r.Bottom-1);
        }
        else
        {
          e.Graphics.DrawLine(pDark,r.Left,r.Top,r.Right-1,r.Top);
        }
        pDark.Dispose();
      }
    }

        /// <summary>
        ///   Determines behaviors of a TabItem button when its clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BranodexTabBar_Btn_Click(object sender, EventArgs e)
        {
            // The clicked button's Tag holds its DrawInfo; comparing its index with _diSelectedIdx
            // makes a click on the already selected tab do nothing.
            BranodexButton btn = ((BranodexButton)sender);
            DrawInfo di = (DrawInfo)btn.Tag;

            int idx = _drawInfos.IndexOf(di);
            
            // if a different tab is clicked
            if(idx != _diSelectedIdx)
            {
                ProcessNewTabSelected(di);
                _fNewTabSelected = true;
                OnSelectionChanged();          
            }
        }

    private void BranodexTabBar_DragDrop(object sender, DragEventArgs e)
    {
      DragEnd();
    }
    
    /// <summary>
    ///   Determines behaviors of the tabbar when a TabItem is dragged over the tabbar.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void BranodexTabBar_DragEnter(object sender, DragEventArgs e)
    {
    }
    
    /// <summary>
    ///   Determines whether a drag should handled by the tabbar. Moves tabs as appropriate.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void BranodexTabBar_DragOver(object sender, DragEventArgs e)
    {
      // Reorders tabs live while a tab from this bar is dragged; drags that did not start here,
      // and multiline mode, are ignored.
      if(_tabDragged == null || _fMultiline)
        return;

      Point p = PointToClient(new Point(e.X,e.Y));
      
      int idx = IndexFromPoint(p.X,p.Y);
      if(idx >= 0)
      {
        DrawInfo di = (DrawInfo)_drawInfos[idx];

        TabItem ti = di.TabItem;

        // Hovering the dragged tab itself clears _tabDragReplaced so moving back onto a neighbor
        // triggers a new move.
        if(ti == _tabDragged)
        {
          _tabDragReplaced = null;
          return;
        }

        // A BeforeDragMove handler can veto the move; the drop effect then shows no drop.
        if(!OnBeforeDragMove(_tabDragged,ti))
        {
          e.Effect = DragDropEffects.None;
          return;
        }

        if(_tabDragReplaced != ti)
        {
          // The target index is taken before removal, so dragging A over C in A B C D gives B C A
          // D, and dragging D over B gives A D B C. _fSuspendRemoveReselection stops
          // tabItemsRemoved from choosing a new selection during the temporary removal.
          int idxTabItem = _tabItems.IndexOf(ti);

          _fSuspendRemoveReselection = true;
          _tabItems.Remove(_tabDragged);
          _tabItems.Insert(idxTabItem,_tabDragged);
          _fSuspendRemoveReselection = false;
                    
          // Recording the displaced tab stops the move from repeating on every DragOver while the
          // pointer stays over it.
          _tabDragReplaced = ti;
          e.Effect = DragDropEffects.Move;

          CalcRects();
          paint();

          OnAfterDragMove(_tabDragged,ti);
        }
      }
    }
    
    /// <summary>
    ///   Ensures a proper appearence for the cursor while a drag is occuring.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void BranodexTabBar_GiveFeedback(object sender, System.Windows.Forms.GiveFeedbackEventArgs e)
    {
      // Turning off default cursors keeps the cursors set in MouseMove and QueryContinueDrag
      // visible during the drag.
      e.UseDefaultCursors = false;
    }
    
    /// <summary>
    ///   Determine whether the mouse should change a tab's apprearence or start a drag.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void BranodexTabBar_MouseDown(object sender, MouseEventArgs e)
    {
      // Left clicks on enabled tabs select them. Clicking the already selected tab only matters
      // while HideSelection is on: the bar repaints and SelectionChanged is raised again.
      if(e.Button != MouseButtons.Left)
        return;
      _dragStartTick = 0;
      
      int idx = IndexFromPoint(e.X,e.Y);
      
      if( idx < 0 )
        return;

      // if (x,y) makes a point within the boundaries of any tab
      if( ((DrawInfo)_drawInfos[idx]).TabItem.Enabled )
      {
        if(idx == _diSelectedIdx)
        {
          if(_fSelectionHidden)
          {
            paint();
            _fNewTabSelected = true;
            OnSelectionChanged();
            _tabDragged = null;
            return;
          }
          return;
        }
        else
        {
          DrawInfo di = (DrawInfo)_drawInfos[idx];
          // ProcessNewTabSelected sets _fNewTabSelected, so OnSelectionChanged here fires the
          // TabItem's OnClick and SelectionChanged.
          ProcessNewTabSelected(di);
          if(_fNewTabSelected)
            OnSelectionChanged();
          _tabDragged = null;
        }
      }
    }

    private void BranodexTabBar_HandleCreated(object sender, EventArgs e)
    {
      // Double buffering with all painting done in the paint message cuts flicker from the Refresh
      // calls made by paint().
      SetStyle(ControlStyles.DoubleBuffer, true);
      SetStyle(ControlStyles.UserPaint, true);
      SetStyle(ControlStyles.AllPaintingInWmPaint, true);
      UpdateStyles();
    }

    /// <summary>
    ///   Makes sure the appearance of tabs reflects when the mouse leaves the area the tabbar occupies.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void BranodexTabBar_MouseLeave(object sender, System.EventArgs e)
    {
      // Removes hot-track highlighting when the pointer leaves the control.
      if(_diHighlightIdx >= 0)
      {
        ((DrawInfo)_drawInfos[_diHighlightIdx]).Highlight = false;
        _diHighlightIdx = -1;
        paint();
      }
    }
    
    /// <summary>
    ///   Determines where the mouse is on the tabbar while not in a dragging state.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void BranodexTabBar_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
    {
      // Button styles handle their own hover and clicks, so this handler only works on painted
      // tabs.
      if(_fButtonStyle)
        return;

      int idx = IndexFromPoint(e.X,e.Y);

      if(e.Button == MouseButtons.Left)
      {
        if( idx >= 0 )
        {
          if(_fMultiline || !_fAllowDragMove)
            return;

          // The first move with the left button held over a tab records the time and the tab; a
          // later move more than 200 ms after that saves the cursor for DragEnd and starts the
          // drag-drop loop with the drag cursor. DoDragDrop returns only when the drag ends.
          if(_dragStartTick == 0)
          {
            _dragStartTick = Environment.TickCount;
            _tabDragged = ((DrawInfo)_drawInfos[idx]).TabItem;
          }
          else if(Environment.TickCount - _dragStartTick > 200)
          {
            // the left button has been held long enough: start the drag
            _ourCursor = Cursor;
            Cursor = _tabDragCursor;
            DoDragDrop(((DrawInfo)_drawInfos[idx]).TabItem,DragDropEffects.Move);
          }
        }
      }
      else if(e.Button == MouseButtons.None)
      {
        // Hot tracking redraws only what changed: the border line, the previously highlighted tab,
        // the new one, and the selected tab last so its border-joining line stays intact.
        if(_fHotTrack && idx != _diHighlightIdx)
        {
          DrawBorderLine();
          // the mouse has left a tab that has highlighting
          if( _diHighlightIdx >= 0 )
          {
            // set highlight off the old highlight'd tabitem and redraw it to be unhighlighted
            ((DrawInfo)_drawInfos[_diHighlightIdx]).Highlight = false;
            DrawTab(_diHighlightIdx);
          }

          // if the new tabitem doesn't exist, idx = -1
          if(idx >= 0)
            ((DrawInfo)_drawInfos[idx]).Highlight = true;

          _diHighlightIdx = idx;
  
          if(_diHighlightIdx >= 0)
            DrawTab(_diHighlightIdx);

          if(_diSelectedIdx >= 0 &&_diSelectedIdx != _diHighlightIdx)
            DrawTab(_diSelectedIdx);
        }
      }
    }
    
    /// <summary>
    ///   Determines whether a drag operation is valid and carries it out.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void BranodexTabBar_QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
    {
      // Releasing the left button cancels the drag and resets drag state; any reordering already
      // happened in DragOver.
      if((Control.MouseButtons & MouseButtons.Left) != MouseButtons.Left)
      {
        DragEnd();
        e.Action = DragAction.Cancel;
        return;
      }

      Point p = Control.MousePosition;
      p = PointToClient(p);
            // rx is the right edge of the last laid-out tab; the pointer counts as outside the
            // tabs left of X 0 or right of rx.
            int rx = ((DrawInfo)_drawInfos[_drawInfos.Count-1]).RectDraw.Right;
      if(IndexFromPoint(p.X,p.Y) >= 0)
      {
                Cursor = _tabDragCursor;
                e.Action = DragAction.Continue;
      }
            else if (p.X < 0 || p.X > rx)
            {
                _tabDragReplaced = null;
        
                int tick = Environment.TickCount;

                // Outside the tabs the bar scrolls toward the pointer's side at most once per 500
                // ms and shows the no-drop drag cursor.
                if(tick - _dragScrollTick > 500)
                {
                    if (p.X < 0)
                    {
                        ScrollLeft();
                    }
                    else
                    {
                        ScrollRight();
                    }
                    _dragScrollTick = tick;
                }
                Cursor = _tabDragNotCursor;
                e.Action = DragAction.Continue;
            }
        }
        
        private void BranodexTabBar_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
    {  
      paint(e.Graphics);

    }

    private void BranodexTabBar_SizeChanged(object sender, System.EventArgs e)
    {
      // Skips layout when the control has no area, then lays out again, repaints and repaints the
      // button bar's border line.
      if(NoRoom())
        return;
      
      CalcRects();
      paint();
      ctlBarButtons.Invalidate();
    }
    #endregion
    
    #region Paint
    private void paint()
    {
      // Refresh invalidates and repaints at once, so every paint() call runs BranodexTabBar_Paint
      // and paint(Graphics) synchronously.
      this.Refresh();
    }

    private void paint(Graphics g)
    {
      // Skipped during BeginInit/EndInit and while a skin is applied.
      if(_fBeginInit || _fInApplySkin)
        return;

      // With no laid-out area, background and border are drawn directly; otherwise the whole tab
      // area is composed in an off-screen bitmap and copied in one draw.
      if(_rectTabs.Width <= 0)
      {
        DrawBackground(g);
        DrawBorderLine(g);
      }
      else
      {
        Bitmap b = new Bitmap(_rectTabs.Width,_rectTabs.Height);
        
        using(Graphics gb = Graphics.FromImage(b))
        {
          DrawBackground(gb);
          DrawBorderLine(gb);
        
          foreach(DrawInfo di in _drawInfos)
            DrawTab(gb,di);

          g.DrawImageUnscaled(b,0,0);
        }
        b.Dispose();
      }

      // check button state
      if( _fAutoButtonEnable )
      {
        // The left arrow is enabled when any visible tab lies before _firstIndex, the right arrow
        // when any visible tab lies after _lastIndex; OnBackClick relies on the first rule.
        if(_fShowArrows)
        {
          // enable state of left button
          // basically scroll through items left of the first shown
          // and if we find a visible tab, then we can scroll back to it.
          bool en=false;
          for( int i = 0; i < _firstIndex; i++ )
            if( _tabItems[i].Visible )
            {
              en=true;
              break;
            }
          
          btnLeft.Enabled = en;
          
          // enable state of right button
          // scroll through tabitems right of the last shown
          // and find a visible tab so we can scroll to it
          en = false;
          for( int i = _lastIndex + 1; i < _tabItems.Count; i++ )
            if( _tabItems[i].Visible )
            {
              en=true;
              break;
            }
          btnRight.Enabled = en;
        }
        
        // set image and enable state of pin button
        if(_fShowPin)
        {
          // The pin glyph shows the selected tab's pinned state; with no selection the pin button
          // is disabled.
          if(_tabSelected != null)
          {
            btnPin.Image = images.Images[_tabSelected.Pinned?(int)ButtonImages.Pinned:(int)ButtonImages.Unpinned];
            btnPin.Enabled = true;
          }
          else
          {
            btnPin.Image = images.Images[(int)ButtonImages.Unpinned];
            btnPin.Enabled = false;
          }
        }
        
        // set enable state of close button
        if(_fShowClose)
        {
          // Close is enabled exactly when a tab is selected.
          bool fVis = _tabSelected != null;
          
          btnClose.Enabled = fVis;
        }
      }
    }
    #endregion

    #region Delegates
    private void tabItemsCleared(object sender)
    {
      // Resets the scroll start and the selection before laying out the now empty collection.
      _firstIndex=0;
      _tabItemSelectedIdx = -1;
      _tabSelected = null;
      CalcRects();
      paint();
    }
    
    private void tabItemsChanged(object sender, TabItemCollectionArgs e)
    {
      CalcRects();
      paint();
    }

    private void tabItemsInserted(object sender, TabItemCollectionArgs e)
    {
      CalcRects();
      paint();
    }
    
    private void tabItemsRemoved(object sender, TabItemCollectionArgs e)
    {
      // Skipped while DragOver moves a tab, since that removal is followed by an insert of the
      // same tab.
      if(_fSuspendRemoveReselection)
        return;
      
      // if the selectedTabItem was removed, select the next visible TabItem
      // if none exist, select none
      int idx;
      // If the selected tab was removed, the tab that took its index becomes selected, or the last
      // tab if it was at the end, walking back past invisible tabs; with five tabs and the last
      // one selected and removed, index 4 becomes 3. If no visible tab remains at or before it,
      // nothing is selected.
      if( (idx = _tabItems.IndexOf( _tabSelected )) < 0 )
      {
        if(_tabItemSelectedIdx >= _tabItems.Count)
          _tabItemSelectedIdx--;
        
        while(_tabItemSelectedIdx >= 0 && !_tabItems[_tabItemSelectedIdx].Visible)
          _tabItemSelectedIdx--;
        
        if(_tabItemSelectedIdx < 0)
          _tabSelected = null;
        else
          _tabSelected = _tabItems[_tabItemSelectedIdx];
        
        _fNewTabSelected = true;
        OnSelectionChanged();
      }
      else
      {
        // Otherwise only the cached index is refreshed, since removing an earlier tab shifts it.
        _tabItemSelectedIdx = idx;
      }
      
      CalcRects();
      // The old highlight index refers to the previous layout, so it is dropped.
      _diHighlightIdx = -1;
      paint();
    }

    private void timerShowTick(object sender, EventArgs e)
    {
      // Stops the timer so the popup menu is shown once per start.
      _timerShow.Stop();
      _pm.Show();
    }
    #endregion

    /// <summary>
    ///   Designer for the BranodexTabBar; hides the design-time grid.
    /// </summary>
    internal class BranodexTabBarDesigner : ParentControlDesigner
    {
      /// <summary>
      /// Hides the design-time grid the parent designer would otherwise draw over the tab bar.
      /// </summary>
      protected override bool DrawGrid
      {
        get{return false;}
      }
    }

    /// <summary>
    ///   Indexes of the button images in the image strip.
    /// </summary>
    private enum ButtonImages : int
    {
      /// <summary>
      /// Positions in the loaded image strip; the constructor, SetButtonImages, paint and
      /// OnSelectionChanged index it with these values.
      /// </summary>
      Left = 0,
      Right = 1,
      Close = 2,
      Pinned = 3,
      Unpinned = 4,
    }
    
  }
}
