/*
 * Draws a strip of tabs for the items in a TabItemCollection, next to a right-docked bar with
 * back, forward, pin and close buttons. Collection events and property setters call CalcRects and
 * then paint, which redraws every entry in _drawInfos into an off-screen bitmap and then resets
 * the enabled state of the bar buttons. Selection and hot-tracking are kept as indices into
 * _drawInfos, with a separate index into the collection. Holding the left button on a tab for over
 * 200 ms starts a drag that reorders items while the pointer moves. A message filter turns Alt+key
 * presses into tab selection by mnemonic.
 */
namespace QuasaVan.Tools
{
	#region Namespaces
	using System;
	using System.Collections;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Drawing.Text;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.ComponentModel.Design.Serialization;
	using System.Windows.Forms;
	using System.Windows.Forms.Design;
	using System.Reflection;
	using System.IO;
	#endregion

	#region Attributes

	// The nested designer named here only switches off the design-surface grid.
	[DefaultEvent("SelectionChanged")]
	[DefaultProperty("TabItems")]
	[ToolboxBitmap(typeof(BranodexTabBar), "Controls.BranodexTabControls.BranodexTabBar.ico")]
	[Designer(typeof(BranodexTabBarDesigner))]
	#endregion
	public partial class BranodexTabBar : Control, ISupportInitialize, IMessageFilter
	{
		#region Constants
		/// <summary>
		/// Pixel gaps around tab content; _gapTop and _gapBottom also feed the row height, so a
		/// 13-pixel font gives 13 + 4 + 4 + 1 = 22.
		/// </summary>
		protected const int _gapBottom = 4;
		protected const int _gapFirst = 4;
		protected const int _gapLeft = 3;
		protected const int _gapRight = 3;
		protected const int _gapTop = 4;
		protected const int _gapTotal = 6;
		#endregion

		#region Events
		/// <summary>
		/// CloseClick passes the selected item's index in TabItems, while BackClick, ForwardClick
		/// and PinClick pass its index in _drawInfos.
		/// </summary>
		public event TabItemCollectionHandler CloseClick = null;
		public event EventHandler SelectionChanged = null;
		/// <summary>
		/// A BeforeDragMove handler can set Disallow to veto a reorder; AfterDragMove fires only
		/// after the items have actually moved.
		/// </summary>
		public event TabItemDragHandler AfterDragMove = null;
		public event TabItemDragHandler BeforeDragMove = null;
		public event TabItemCollectionHandler BackClick = null;
		public event TabItemCollectionHandler ForwardClick = null;
		public event TabItemCollectionHandler PinClick = null;
		#endregion

		#region Fields
		System.ComponentModel.Container components = null;
		ImageList images = null;

		/// <summary>
		/// Draw entries for the slots being shown; _diSelectedIdx and _diHighlightIdx index this
		/// list, not TabItems.
		/// </summary>
		ArrayList _drawInfos = new ArrayList(8);
		Color _buttonDisabledColor = SystemColors.GrayText;
		Color _buttonEnabledColor = SystemColors.ControlText;
		/// <summary>
		/// Colour already baked into the bar button images, so SetButtonImages recolours only when
		/// ButtonEnabledColor differs from it.
		/// </summary>
		Color _buttonImageColor = Color.Black;
		Color _highlightBackColor = SystemColors.Highlight;
		Color _highlightTextColor = SystemColors.MenuText;
		Color _inactiveBackColor = SystemColors.Highlight;
		Color _inactiveTextColor = SystemColors.MenuText;
		Color _selectedBackColor = SystemColors.Highlight;
		Color _selectedTextColor = SystemColors.MenuText;

		bool _fAllowDragMove = true;
		bool _fAutoButtonEnable = true;
		/// <summary>
		/// While either _fBeginInit or _fInApplySkin is set, paint(Graphics) returns without
		/// drawing.
		/// </summary>
		bool _fBeginInit = false;
		bool _fBorder = true;
		bool _fButtonStyle = false;
		bool _fHotTrack = false;
		bool _fInApplySkin = false;
		bool _fInCalcRects = false;
		bool _fMultiline = false;
		/// <summary>
		/// Set whenever the selection moves; OnSelectionChanged raises its events only while this
		/// is true and then clears it.
		/// </summary>
		bool _fNewTabSelected = false;
		bool _fSelectionHidden = false;
		bool _fShowArrows = false;
		bool _fShowClose = false;
		bool _fShowPin = false;
		/// <summary>
		/// Raised around the Remove/Insert pair of a drag reorder so that tabItemsRemoved does not
		/// choose a new selection.
		/// </summary>
		bool _fSuspendRemoveReselection = false;
		bool _fUseCustomTabColors = false;

		/// <summary>
		/// Cursor saved when a drag starts and restored by DragEnd.
		/// </summary>
		Cursor _ourCursor = null;
		Cursor _tabDragCursor = null;
		Cursor _tabDragNotCursor = null;
		Font _font = SystemInformation.MenuFont;
		GalveVel _skin = null;

		/// <summary>
		/// A value of -1 in the selection and highlight indices means none; _dragStartTick of 0
		/// means no drag timing is under way.
		/// </summary>
		int _diHighlightIdx = -1;
		int _diSelectedIdx = -1;
		int _dragScrollTick = 0;
		int _dragStartTick = 0;
		/// <summary>
		/// _firstIndex and _lastIndex bound the TabItems indices currently laid out; paint reads
		/// them to decide whether the arrow buttons are enabled.
		/// </summary>
		int _firstIndex = 0;
		int _lastIndex = 0;
		int _rowHeight = 20;
		int _tabItemSelectedIdx = -1;

		/// <summary>
		/// Area the tabs are painted in; when its width is zero or less, paint draws only the
		/// background and border line.
		/// </summary>
		Rectangle _rectTabs;

		MultiMedia _multiMedia = null;
		PopupMenu _pm = null;
		StringFormat _stringFormat = new StringFormat();
		TabStyle _style = TabStyle.Standard;
		TabItem _tabDragged = null;
		TabItem _tabDragReplaced = null;
		TabItem _tabSelected = null;
		TabItemCollection _tabItems = null;
		TabPosition _tabPosition = TabPosition.Top;
		Timer _timerShow = new Timer();

		BranodexButton btnLeft;
		BranodexButton btnRight;
		BranodexButton btnPin;
		BranodexButton btnClose;
		BranodexControlBar ctlBarButtons;
		#endregion

		#region Constructors
		/// <summary>
		/// InitializeComponent must run first because it creates the buttons that the image
		/// assignments and Click subscriptions below use.
		/// </summary>
		public BranodexTabBar()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// The AllowDrop setter ORs in AllowDragMove, so this stays true while drag-moving is
			// allowed.
			AllowDrop = true;

			_tabItems = new TabItemCollection();
			base.Font = _font;
			// Row height is the font height plus the top and bottom gaps plus one; the Font setter
			// repeats this formula.
			_rowHeight = Font.Height + _gapTop + _gapBottom + 1;
			// Shows the '&'-prefixed character underlined, which matches the mnemonic lookup in
			// CheckMnemonic.
			_stringFormat.HotkeyPrefix = HotkeyPrefix.Show;
			images = Methods.LoadImageStrip(
				Type.GetType("QuasaVan.Tools.BranodexTabBar"),
				"QuasaVan.Tools.Resources.ImagesBranodexTabBar.bmp",
				12,
				true,
				Color.Magenta);
			// The strip is indexed by the ButtonImages values; the pin starts on its unpinned
			// image.
			btnClose.Image = images.Images[(int)ButtonImages.Close];
			btnLeft.Image = images.Images[(int)ButtonImages.Left];
			btnPin.Image = images.Images[(int)ButtonImages.Unpinned];
			btnRight.Image = images.Images[(int)ButtonImages.Right];

			// Every change to the collection re-lays out and repaints the strip through these
			// handlers.
			_tabItems.Cleared += new SenderHandler(tabItemsCleared);
			_tabItems.Inserted += new TabItemCollectionHandler(tabItemsInserted);
			_tabItems.Removed += new TabItemCollectionHandler(tabItemsRemoved);
			_tabItems.TabItemChanged += new TabItemCollectionHandler(tabItemsChanged);

			MouseLeave			+= new EventHandler(BranodexTabBar_MouseLeave);
			MouseMove			+= new MouseEventHandler(BranodexTabBar_MouseMove);
			MouseDown			+= new MouseEventHandler(BranodexTabBar_MouseDown);
			Paint				+= new PaintEventHandler(BranodexTabBar_Paint);
			SizeChanged			+= new EventHandler(BranodexTabBar_SizeChanged);
			ctlBarButtons.Paint	+= new PaintEventHandler(ctlBarButtons_Paint);
			btnClose.Click		+= new EventHandler(btnClose_Click);
			btnLeft.Click		+= new EventHandler(btnLeft_Click);
			btnRight.Click		+= new EventHandler(btnRight_Click);
			btnPin.Click		+= new EventHandler(btnPin_Click);
			DragOver			+= new DragEventHandler(BranodexTabBar_DragOver);
			DragDrop			+= new DragEventHandler(BranodexTabBar_DragDrop);
			DragEnter			+= new DragEventHandler(BranodexTabBar_DragEnter);
			QueryContinueDrag	+= new QueryContinueDragEventHandler(BranodexTabBar_QueryContinueDrag);
			GiveFeedback		+= new GiveFeedbackEventHandler(BranodexTabBar_GiveFeedback);
			HandleCreated		+= new EventHandler(BranodexTabBar_HandleCreated);

			// Registers an application-wide filter, so PreFilterMessage sees every message in the
			// loop until Dispose removes it.
			Application.AddMessageFilter(this);

			// Both drag cursors come from resources embedded in this assembly; QueryContinueDrag
			// switches between them.
			Assembly containingAssembly = Assembly.GetAssembly(typeof(BranodexTabBar));
			Stream tabDragCursorStream = containingAssembly.GetManifestResourceStream("QuasaVan.Tools.Resources.TabDrag.cur");
			_tabDragCursor = new System.Windows.Forms.Cursor(tabDragCursorStream);
			tabDragCursorStream = containingAssembly.GetManifestResourceStream("QuasaVan.Tools.Resources.TabDragNot.cur");
			_tabDragNotCursor = new System.Windows.Forms.Cursor(tabDragCursorStream);
		}
		#endregion

		#region Methods
		/// <summary>
		/// Removing the message filter here stops the application from calling PreFilterMessage on
		/// this control after disposal.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				Application.RemoveMessageFilter(this);
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Builds the right-docked button bar with four 16x16 buttons at x 0, 17, 34 and 51, one
		/// pixel apart; back, forward and close start disabled.
		/// </summary>
		void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(BranodexTabBar));
			ctlBarButtons = new BranodexControlBar();
			btnLeft = new BranodexButton();
			btnRight = new BranodexButton();
			btnPin = new BranodexButton();
			btnClose = new BranodexButton();
			((ISupportInitialize)ctlBarButtons).BeginInit();
			ctlBarButtons.SuspendLayout();
			SuspendLayout();
			//
			// ctlBarButtons
			//
			ctlBarButtons.AutoPosition = true;
			ctlBarButtons.AutoSize = false;
			ctlBarButtons.ControlGap = 1;
			ctlBarButtons.Controls.Add(btnLeft);
			ctlBarButtons.Controls.Add(btnRight);
			ctlBarButtons.Controls.Add(btnPin);
			ctlBarButtons.Controls.Add(btnClose);
			ctlBarButtons.Dock = DockStyle.Right;
			ctlBarButtons.DropArrowImage = null;
			ctlBarButtons.DropMenuIfNeeded = false;
			ctlBarButtons.IgnoreSkin = true;
			ctlBarButtons.Location = new Point(257, 0);
			ctlBarButtons.Name = "ctlBarButtons";
			ctlBarButtons.Size = new Size(67, 32);
			ctlBarButtons.TabIndex = 0;
			//
			// btnLeft
			//
			btnLeft.AccessibleRole = AccessibleRole.PushButton;
			btnLeft.BorderColor = Color.Black;
			btnLeft.DisabledColor = Color.FromArgb(180, 177, 163);
			btnLeft.DropArrowImage = (Image)resources.GetObject("btnLeft.DropArrowImage");
			btnLeft.Enabled = false;
			btnLeft.FlatStyle = BranodexFlatStyle.Popup;
			btnLeft.Font = new Font("Microsoft Sans Serif", 7.8F);
			btnLeft.HighlightColor = Color.LightGray;
			btnLeft.IgnoreDefault = true;
			btnLeft.IgnoreSkin = true;
			btnLeft.ImageAlign = ContentAlignment.MiddleCenter;
			btnLeft.Location = new Point(0, 8);
			btnLeft.Name = "btnLeft";
			btnLeft.Orientation = Orientation.Vertical;
			btnLeft.Size = new Size(16, 16);
			btnLeft.Style = BranodexButtonStyle.PushButton;
			btnLeft.TabIndex = 0;
			btnLeft.TextAlign = ContentAlignment.MiddleCenter;
			btnLeft.TextPadding.Bottom = 0;
			btnLeft.TextPadding.Left = 0;
			btnLeft.TextPadding.Right = 0;
			btnLeft.TextPadding.Top = 0;
			btnLeft.ToolTipText = "Show one more tab to the left";
			//
			// btnRight
			//
			btnRight.AccessibleRole = AccessibleRole.PushButton;
			btnRight.BorderColor = Color.Black;
			btnRight.DisabledColor = Color.FromArgb(180, 177, 163);
			btnRight.DropArrowImage = (Image)resources.GetObject("btnRight.DropArrowImage");
			btnRight.Enabled = false;
			btnRight.FlatStyle = BranodexFlatStyle.Popup;
			btnRight.Font = new Font("Microsoft Sans Serif", 7.8F);
			btnRight.HighlightColor = Color.LightGray;
			btnRight.IgnoreDefault = true;
			btnRight.IgnoreSkin = true;
			btnRight.ImageAlign = ContentAlignment.MiddleCenter;
			btnRight.Location = new Point(17, 8);
			btnRight.Name = "btnRight";
			btnRight.Orientation = Orientation.Vertical;
			btnRight.Size = new Size(16, 16);
			btnRight.Style = BranodexButtonStyle.PushButton;
			btnRight.TabIndex = 1;
			btnRight.TextAlign = ContentAlignment.MiddleCenter;
			btnRight.TextPadding.Bottom = 0;
			btnRight.TextPadding.Left = 0;
			btnRight.TextPadding.Right = 0;
			btnRight.TextPadding.Top = 0;
			btnRight.ToolTipText = "Show one more tab to the right";
			//
			// btnPin
			//
			btnPin.AccessibleRole = AccessibleRole.PushButton;
			btnPin.BorderColor = Color.Black;
			btnPin.DisabledColor = Color.FromArgb(180, 177, 163);
			btnPin.DropArrowImage = (Image)resources.GetObject("btnPin.DropArrowImage");
			btnPin.FlatStyle = BranodexFlatStyle.Popup;
			btnPin.Font = new Font("Microsoft Sans Serif", 7.8F);
			btnPin.HighlightColor = Color.LightGray;
			btnPin.IgnoreDefault = true;
			btnPin.IgnoreSkin = true;
			btnPin.ImageAlign = ContentAlignment.MiddleCenter;
			btnPin.Location = new Point(34, 8);
			btnPin.Name = "btnPin";
			btnPin.Orientation = Orientation.Vertical;
			btnPin.Size = new Size(16, 16);
			btnPin.Style = BranodexButtonStyle.PushButton;
			btnPin.TabIndex = 2;
			btnPin.TextAlign = ContentAlignment.MiddleCenter;
			btnPin.TextPadding.Bottom = 0;
			btnPin.TextPadding.Left = 0;
			btnPin.TextPadding.Right = 0;
			btnPin.TextPadding.Top = 0;
			btnPin.ToolTipText = "Upright is pinned; Sideways is unpinned.";
			//
			// btnClose
			//
			btnClose.AccessibleRole = AccessibleRole.PushButton;
			btnClose.BorderColor = Color.Black;
			btnClose.DisabledColor = Color.FromArgb(180, 177, 163);
			btnClose.DropArrowImage = (Image)resources.GetObject("btnClose.DropArrowImage");
			btnClose.Enabled = false;
			btnClose.FlatStyle = BranodexFlatStyle.Popup;
			btnClose.Font = new Font("Microsoft Sans Serif", 7.8F);
			btnClose.HighlightColor = Color.LightGray;
			btnClose.IgnoreDefault = true;
			btnClose.IgnoreSkin = true;
			btnClose.ImageAlign = ContentAlignment.MiddleCenter;
			btnClose.Location = new Point(51, 8);
			btnClose.Name = "btnClose";
			btnClose.Orientation = Orientation.Vertical;
			btnClose.Size = new Size(16, 16);
			btnClose.Style = BranodexButtonStyle.PushButton;
			btnClose.TabIndex = 3;
			btnClose.TextAlign = ContentAlignment.MiddleCenter;
			btnClose.TextPadding.Bottom = 0;
			btnClose.TextPadding.Left = 0;
			btnClose.TextPadding.Right = 0;
			btnClose.TextPadding.Top = 0;
			btnClose.ToolTipText = "Close this tab";
			//
			// BranodexTabBar
			//
			Controls.Add(ctlBarButtons);
			Name = "BranodexTabBar";
			Size = new Size(324, 32);
			((ISupportInitialize)ctlBarButtons).EndInit();
			ctlBarButtons.ResumeLayout(false);
			ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Copies the skin's colours and font onto the control and its buttons; _fInApplySkin keeps
		/// each setter's paint call from drawing until all values are set, and SetButtonImages
		/// recolours the glyphs last.
		/// </summary>
		void ApplySkin()
		{
			if (_skin != null)
			{
				_fInApplySkin = true;
				BackColor = _skin.TabBackColor;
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
		/// Refills the button bar in a fixed order (arrows, pin, close), so right ends up at the
		/// Right of the last button added; with nothing shown it stays 0 and the bar is only
		/// ControlGap wide.
		/// </summary>
		void BuildButtonBar()
		{
			int	right = 0;

			// 1. Clear out ControlBar
			ctlBarButtons.Controls.Clear();
			// 2. Add buttons in correct sequence.
			if (_fShowArrows)
			{
				ctlBarButtons.AddAtEnd(btnLeft);
				ctlBarButtons.AddAtEnd(btnRight);
				right = btnRight.Right;
			}
			if (_fShowPin)
			{
				ctlBarButtons.AddAtEnd(btnPin);
				right = btnPin.Right;
			}
			if (_fShowClose)
			{
				ctlBarButtons.AddAtEnd(btnClose);
				right = btnClose.Right;
			}
			// 3. Set width of ControlBar.
			//
			//    NOTE: Due to limitation of ControlBar implementation, it doesn't show the last
			//          a gap in its display. Following line adds that missing gap to the width of the ControlBar.
			//
			ctlBarButtons.Width = right + ctlBarButtons.ControlGap;
		}

		/// <summary>
		/// Scans TabItems in order and selects the first enabled item whose text has c as its
		/// mnemonic; the return value tells PreFilterMessage whether to swallow the key.
		/// </summary>
		bool CheckMnemonic(char c)
		{
			foreach (TabItem ti in _tabItems)
			{
				if (ti.Enabled && Control.IsMnemonic(c, ti.Text))
				{
					SelectedItem = ti;
					EnsureVisible(ti);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Builds a push button that stands in for a draw entry: image from Image or else
		/// ImageList, size and place from RectDraw, and the entry kept in Tag so
		/// BranodexTabBar_Btn_Click can map a click back to it.
		/// </summary>
		BranodexButton CreateButton(DrawInfo di)
		{
			BranodexButton	btn = new BranodexButton();
			TabItem		ti = di.TabItem;

			btn.Text = ti.Text;
			if (ti.Image != null)
			{
				btn.Image = ti.Image;
			}
			else if ((ti.ImageIndex >= 0) && (ti.ImageList != null))
			{
				btn.Image = ti.ImageList.Images[ti.ImageIndex];
			}
			// Text is aligned opposite the image; for example, Above puts the image top-centre and
			// the text bottom-centre.
			switch (ti.ImageAlign)
			{
				case RelativeAlignment.Above:
					btn.ImageAlign = ContentAlignment.TopCenter;
					btn.TextAlign = ContentAlignment.BottomCenter;
					break;
				case RelativeAlignment.After:
					btn.ImageAlign = ContentAlignment.MiddleRight;
					btn.TextAlign = ContentAlignment.MiddleLeft;
					break;
				case RelativeAlignment.Before:
					btn.ImageAlign = ContentAlignment.MiddleLeft;
					btn.TextAlign = ContentAlignment.MiddleRight;
					break;
				case RelativeAlignment.Below:
					btn.ImageAlign = ContentAlignment.BottomCenter;
					btn.TextAlign = ContentAlignment.TopCenter;
					break;
				case RelativeAlignment.Centered:
					btn.ImageAlign = ContentAlignment.MiddleCenter;
					btn.TextAlign = ContentAlignment.MiddleCenter;
					break;
			}
			btn.Location = new Point(di.RectDraw.Left, di.RectDraw.Top);
			btn.Size = new Size(di.RectDraw.Width, di.RectDraw.Height);
			btn.Tag = di;
			// Buttons gets a 3-D look, FlatButtons an always-flat one, and every other style pops
			// up on hover.
			if (_style.Equals(TabStyle.Buttons))
			{
				btn.FlatStyle = BranodexFlatStyle.ThreeD;
			}
			else if(_style.Equals(TabStyle.FlatButtons))
			{
				btn.FlatStyle = BranodexFlatStyle.AlwaysFlat;
			}
			else
			{
				btn.FlatStyle = BranodexFlatStyle.Popup;
			}
			btn.Click += new EventHandler(BranodexTabBar_Btn_Click);
			return btn;
		}

		/// <summary>
		/// Clears all drag state so that the next MouseMove with the left button held starts timing
		/// from scratch.
		/// </summary>
		void DragEnd()
		{
			_dragStartTick = 0;
			_tabDragged = null;
			_tabDragReplaced = null;
			Cursor = _ourCursor;
		}

		/// <summary>
		/// Fills only _rectTabs; the button bar paints its own background.
		/// </summary>
		void DrawBackground(Graphics g)
		{
			Rectangle	r = _rectTabs;

			using (SolidBrush b = new SolidBrush(BackColor))
			{
				g.FillRectangle(b, r);
			}
		}

		/// <summary>
		/// Draws straight onto the window for incremental updates made outside a Paint event.
		/// </summary>
		void DrawBorderLine()
		{
			Graphics g = Graphics.FromHwnd(Handle);
			DrawBorderLine(g);
			g.Dispose();
		}

		/// <summary>
		/// The line runs along the edge that faces the content: the bottom row of _rectTabs when
		/// tabs are on top, otherwise the top row, in DarkDark of BackColor or of SelectedBackColor
		/// under custom colours.
		/// </summary>
		void DrawBorderLine(Graphics g)
		{
			if (_fBorder)
			{
				Rectangle	r = _rectTabs;
				Color		c = BackColor;
				if (_fUseCustomTabColors) {
					c = SelectedBackColor;
				}
				Pen p = new Pen(ControlPaint.DarkDark(c));
				if (_tabPosition.Equals(TabPosition.Top)) {
					g.DrawLine(p, r.Left, r.Bottom - 1, r.Right - 1, r.Bottom - 1);
				} else {
					g.DrawLine(p, r.Left, r.Top, r.Right - 1, r.Top);
				}
				p.Dispose();
			}
		}

		/// <summary>
		/// Flat tabs get only a right-hand separator line; a selected tab's line runs the full
		/// height, and the others stop 2 pixels short of the bottom.
		/// </summary>
		void DrawBorderFlat(Graphics g, DrawInfo di, Color bgColor)
		{
			Color c = SystemColors.ControlLight;

			if (_fUseCustomTabColors)
			{
				if (_fSelectionHidden)
				{
					c = InactiveTextColor;
				}
				else
				{
					c = (di.Selected) ? ControlPaint.DarkDark(SelectedBackColor) : InactiveTextColor;
				}
			}
			else if (di.Selected && !_fSelectionHidden)
			{
				c = SystemColors.ControlDark;
			}
			Pen cPen = new Pen(c);
			Rectangle r = di.RectDraw;
			int bottom = (di.Selected) ? 0 : 2;

			g.DrawLine(cPen, r.Right - 1, r.Top, r.Right - 1, r.Bottom - bottom);

			cPen.Dispose();
		}

		/// <summary>
		/// Draws a 3-D outline from LightLight, Dark and DarkDark shades of the tab background; the
		/// first column uses the dark pen on its left edge so it stands out from the control edge.
		/// </summary>
		void DrawBorderStandard(Graphics g, DrawInfo di, Color bgColor)
		{
			Color	bg = BackColor;

			if (_fUseCustomTabColors)
			{
				if (_fSelectionHidden) {
					bg = (di.Highlight) ? HighlightBackColor : InactiveBackColor;
				} else {
					bg = (di.Selected) ? SelectedBackColor : (di.Highlight) ? HighlightBackColor : InactiveBackColor;
				}
			}
			SolidBrush bBrush = new SolidBrush(BackColor);
			Pen lightPen = new Pen(ControlPaint.LightLight(bg));
			Pen darkPen = new Pen(ControlPaint.Dark(bg));
			Pen darkDarkPen = new Pen(ControlPaint.DarkDark(bg));
			bool firstVisibleCol = di.Col == 0;
			Rectangle r = di.RectDraw;
			if (_tabPosition == TabPosition.Top)
			{
				// A selected top tab starts one pixel higher, and its right edges run 2 pixels
				// further down (bottom -2 makes r.Bottom - bottom - 1 equal r.Bottom + 1).
				int top = (di.Selected) ? 0 : 1;
				int bottom = (di.Selected) ? -2 : 0;
				// Repaints the top 2 or 3 rows in BackColor, so unselected tabs sit lower than the
				// selected one.
				Rectangle rectFloor = new Rectangle(r.Left, r.Top, r.Width, (di.Selected) ? 2 : 3);
				g.FillRectangle(bBrush, rectFloor);
				Pen lPen = (firstVisibleCol) ? darkPen : lightPen;
				//	Vertical Left edge...
				g.DrawLine(lPen, r.Left, r.Bottom - 1, r.Left, r.Top + top + 2);
				//	Left upper corner...
				g.DrawLine(lPen, r.Left + 1, r.Top + top + 1, r.Left + 2, r.Top + top + 1);
				//	Horizontal White
				g.DrawLine(lightPen, r.Left + 2, r.Top + top, r.Right - 2, r.Top + top);
				//	Horizontal Gray
				g.DrawLine(darkPen, r.Left + 3, r.Top + top + 1, r.Right - 2, r.Top + top + 1);
				g.DrawLine(darkPen, r.Right - 3, r.Top + top, r.Left + r.Width - 2, r.Top + top);
				//	Vertical White (...but if it is High then Vertical Right edge should be DarkGray.)
				g.DrawLine(darkDarkPen, r.Right, r.Bottom - bottom - 1, r.Right, r.Top + 2);
				//	Vertical Gray
				g.DrawLine(darkPen, r.Right - 1, r.Bottom - bottom - 1, r.Right - 1, r.Top + 1);
				// Over-draws the border line beneath the selected tab in the tab's own colour, so
				// the selected tab opens into the content.
				if (di.Selected && _fBorder) {
					Rectangle rectClient = ClientRectangle;
					using (Pen p = new Pen(bgColor)) {
						g.DrawLine(p, rectClient.Left + r.Left + 1, rectClient.Bottom - 1, rectClient.Left + r.Right - 2, rectClient.Bottom - 1);
					}
				}
			}
			else
			{
				// Mirror of the top layout: the selected tab reaches 2 pixels higher, and the
				// background strip is filled along the bottom instead.
				int bottom = (di.Selected) ? 0 : -1;
				int top = (di.Selected) ? 2 : 0;
				Rectangle rectFloor = new Rectangle(r.Left, r.Bottom - ((di.Selected) ? 0 : 2), r.Width - 1, (di.Selected) ? 2 : 3);
				g.FillRectangle(bBrush, rectFloor);
				Pen lPen = (firstVisibleCol) ? darkPen : lightPen;
				//	Vertical Left edge...
				g.DrawLine(lPen, r.Left, r.Top, r.Left, r.Bottom + bottom - 2);
				//	Left lower corner...
				g.DrawLine(lPen, r.Left + 1, r.Bottom + bottom - 1, r.Left + 2, r.Bottom + bottom - 1);
				//	Horizontal White
				g.DrawLine(lightPen, r.Left + 2, r.Bottom + bottom, r.Right - 2, r.Bottom + bottom);
				//	Horizontal Gray
				g.DrawLine(darkPen, r.Left + 3, r.Bottom + bottom - 1, r.Right - 2, r.Bottom + bottom - 1);
				g.DrawLine(darkPen, r.Right - 3, r.Bottom + bottom, r.Left + r.Width - 2, r.Bottom + bottom);
				//	Vertical White (...but if it is High then Vertical Right edge should be DarkGray.)
				g.DrawLine(darkDarkPen, r.Right, r.Top - top, r.Right, r.Bottom - 2);
				//	Vertical Gray
				g.DrawLine(darkPen, r.Right - 1, r.Top - top, r.Right - 1, r.Bottom - 1);
				// Erases the border line at the top edge under the selected tab.
				if (di.Selected && _fBorder) {
					Rectangle rectClient = ClientRectangle;
					using (Pen p = new Pen(bgColor)) {
						g.DrawLine(p, rectClient.Left + r.Left + 1, rectClient.Top, rectClient.Left + r.Right - 2, rectClient.Top);
					}
				}
			}
			bBrush.Dispose();
			lightPen.Dispose();
			darkPen.Dispose();
			darkDarkPen.Dispose();
		}

		/// <summary>
		/// Draws one tab into a bitmap of its own size and copies it to the window; RectDraw is
		/// moved to the origin for the draw and then restored. For example, a tab at (40, 2, 60,
		/// 20) is drawn at (0, 0) in a 60x20 bitmap and copied back to (40, 2).
		/// </summary>
		void DrawTab(DrawInfo di)
		{
			Bitmap image = new Bitmap(di.RectDraw.Width, di.RectDraw.Height);
			Graphics g = Graphics.FromImage(image);
			try
			{
				Rectangle oldRect = di.RectDraw;
				di.RectDraw = new Rectangle(0, 0, di.RectDraw.Width, di.RectDraw.Height);
				DrawTab(g, di);
				di.RectDraw = oldRect;
			}
			finally
			{
				if (g != null) ((IDisposable)g).Dispose();
			}
			Graphics win = Graphics.FromHwnd(Handle);
			win.DrawImageUnscaled(image, di.RectDraw.X, di.RectDraw.Y);
			win.Dispose();
			image.Dispose();
		}

		void DrawTab(int diIdx)
		{
			DrawInfo di = (DrawInfo)_drawInfos[diIdx];

			DrawTab(di);
		}

		/// <summary>
		/// Entries backed by a button are only recoloured and shown, and the button paints itself;
		/// other entries are filled, bordered by style, and given an image and text. Styles other
		/// than Standard and Flat get no border here.
		/// </summary>
		void DrawTab(Graphics g, DrawInfo di)
		{
			if (di.Button != null)
			{
				if (HideSelection)
				{
					di.Button.BackColor = _inactiveBackColor;
					di.Button.ForeColor = _inactiveTextColor;
				}
				else
				{
					di.Button.BackColor = (di.Selected) ? _selectedBackColor : _inactiveBackColor;
					di.Button.ForeColor = (di.Selected) ? _selectedTextColor : _inactiveTextColor;
				}
				Font f = Font;
				if (di.TabItem.Pinned)
				{
					Font cur = di.Button.Font;
					// Reuses the button's italic font when it already matches, so a new Font is
					// not built on every paint.
					if (cur.Name == f.Name && cur.Size == f.Size && cur.Style == (f.Style | FontStyle.Italic))
					{
						f = cur;
					}
					else
					{
						f = new Font(f, f.Style | FontStyle.Italic);
					}
				}
				di.Button.Font = f;
				di.Button.Show();
				return;
			}
			TabItem			ti = di.TabItem;
			// Entries with no item, or with a hidden item, draw nothing.
			if ((ti == null) || !ti.Visible) { return; }
			Color			bg = BackColor;

			if (_fUseCustomTabColors)
			{
				if (_fSelectionHidden) {
					bg = (di.Highlight) ? HighlightBackColor : InactiveBackColor;
				} else {
					bg = (di.Selected) ? SelectedBackColor : (di.Highlight) ? HighlightBackColor : InactiveBackColor;
				}
			}
			using (SolidBrush b = new SolidBrush(bg))
			{
				g.FillRectangle(b, di.RectDraw);
			}
			switch(_style)
			{
				case TabStyle.Standard:
					DrawBorderStandard(g, di, bg);
					break;
				case TabStyle.Flat:
					DrawBorderFlat(g, di, bg);
					break;
			}
			DrawTabImage(g, ti, di.RectDraw);
			DrawTabString(g, ti, di);
		}

		/// <summary>
		/// Works on a copy of the item's image, so greying a disabled item never alters the source.
		/// Any pixel other than fully transparent black becomes flat grey.
		/// </summary>
		void DrawTabImage(Graphics g, TabItem ti, Rectangle r)
		{
			Bitmap image = null;

			if (ti.Image != null)
			{
				image = new Bitmap(ti.Image);
			}
			else if ((ti.ImageList != null) && (ti.ImageIndex >= 0) && (ti.ImageIndex < ti.ImageList.Images.Count))
			{
				image = new Bitmap(ti.ImageList.Images[ti.ImageIndex]);
			}
			else
			{
				return;
			}
			if (!ti.Enabled)
			{
				Color disabled = Color.FromArgb(180, 177, 163);
				Color transparent = Color.FromArgb(0, 0, 0, 0);
				for (int x = 0; x < image.Width; x++)
				{
					for (int y = 0; y < image.Height; y++)
					{
						if (image.GetPixel(x, y) != transparent)
						{
							image.SetPixel(x, y, disabled);
						}
					}
				}
			}
			int x0 = 0;
			int y0 = 0;
			// Places the image by ImageAlign; for example, Centered puts a 16x16 image in a 60x20
			// tab at x 40 at (62, y + 2).
			switch(ti.ImageAlign)
			{
				case RelativeAlignment.Above:
					x0 = r.X + (r.Width - image.Width) / 2;
					y0 = r.Y + _gapFirst;
					break;
				case RelativeAlignment.Before:
					x0 = r.X + _gapLeft;
					y0 = r.Y + (r.Height - image.Height) / 2;
					break;
				case RelativeAlignment.Centered:
					x0 = r.X + (r.Width - image.Width) / 2;
					y0 = r.Y + (r.Height - image.Height) / 2;
					break;
				case RelativeAlignment.After:
					x0 = r.Right - image.Width - _gapRight;
					y0 = r.Y + (r.Height - image.Height) / 2;
					break;
				case RelativeAlignment.Below:
					x0 = r.X + (r.Width - image.Width) / 2;
					y0 = r.Bottom - image.Height - _gapBottom;
					break;
			}
			g.DrawImageUnscaled(image, x0, y0, image.Width, image.Height);
			image.Dispose();
		}

		/// <summary>
		/// Removes the image's side from the rectangle, using the entry's ImageSize, and centres
		/// the text in what remains. For example, Before with a 16-wide image in an 80-wide tab at
		/// x 0 leaves x 19, width 61, so 40-pixel text starts at 29.
		/// </summary>
		void DrawTabString(Graphics g, TabItem ti, DrawInfo di)
		{
			if (ti.Text.Equals("")) { return; }

			SizeF				size = g.MeasureString(ti.Text, Font);
			Size				strSize = size.ToSize();
			Rectangle			rectNew = di.RectDraw;

			if (di.ImageSize.Width > 0)
			{
				switch (ti.ImageAlign)
				{
					case RelativeAlignment.Above:
						rectNew = new Rectangle(rectNew.Left, 
							rectNew.Top + _gapTop + di.ImageSize.Height,
							rectNew.Width,
							rectNew.Height - _gapTop - di.ImageSize.Height);
						break;
					case RelativeAlignment.Before:
						rectNew = new Rectangle(rectNew.Left + _gapLeft + di.ImageSize.Width,
							rectNew.Y,
							rectNew.Width - _gapLeft - di.ImageSize.Width,
							rectNew.Height);
						break;
					case RelativeAlignment.After:
						rectNew = new Rectangle(rectNew.Left,
							rectNew.Y,
							rectNew.Width - _gapRight - di.ImageSize.Width,
							rectNew.Height);
						break;
					case RelativeAlignment.Below:
						rectNew = new Rectangle(rectNew.Left,
							rectNew.Top,
							rectNew.Width,
							rectNew.Height - _gapBottom - di.ImageSize.Height);
						break;
				}
			}
			int x0 = rectNew.X + (rectNew.Width - strSize.Width) / 2;
			int y0 = rectNew.Y + (rectNew.Height - strSize.Height) / 2;
			Point p = new Point(x0, y0);
			Font f = Font;
			if (di.TabItem.Pinned)
			{
				f = new Font(f, f.Style | FontStyle.Italic);
			}

			// Highlight wins over selection, and selection counts only while it is not hidden;
			// disabled text is embossed by drawing a light copy offset 1,1 and then a dark copy on
			// top.
			if (Enabled && ti.Enabled)
			{
				SolidBrush br;

				if (di.Highlight)
				{
					br = new SolidBrush(_highlightTextColor);
				}
				else if (di.Selected && !_fSelectionHidden)
				{
					br = new SolidBrush(_selectedTextColor);
				}
				else
				{
					br = new SolidBrush(_inactiveTextColor);
				}
				g.DrawString(ti.Text, f, br, p, _stringFormat);
				br.Dispose();
			}
			else
			{
				p.Offset(1, 1);
				SolidBrush br = new SolidBrush(ControlPaint.LightLight(_inactiveTextColor));
				g.DrawString(ti.Text, f, br, p, _stringFormat);
				br.Dispose();
				p.Offset(-1, -1);
				br = new SolidBrush(ControlPaint.Dark(_inactiveTextColor));
				g.DrawString(ti.Text, f, br, p, _stringFormat);
				br.Dispose();
			}
		}

		/// <summary>
		/// Sets a bar button directly; while AutoButtonEnable is true, the next paint overwrites
		/// the arrow, pin and close states.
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

		/// <summary>
		/// Does nothing for hidden items, items not in TabItems, or items already between
		/// _firstIndex and _lastIndex. Otherwise it restarts from index 0 and steps _firstIndex
		/// forward, laying out each time, until the layout includes the item; the loop ends only
		/// when CalcRects produces such a range.
		/// </summary>
		public void EnsureVisible(TabItem ti)
		{
			if (!ti.Visible) { return; }
			int idx = _tabItems.IndexOf(ti);
			if (idx < 0) { return; }
			if (idx >= _firstIndex && idx <= _lastIndex)
			{
				return;
			}
			_firstIndex = 0;
			while (true)
			{
				CalcRects();
				if (idx >= _firstIndex && idx <= _lastIndex)
				{
					paint();
					return;
				}
				_firstIndex++;
			}
		}

		/// <summary>
		/// Returns the first _drawInfos index whose rectangle holds the point, counting only
		/// entries with an item or a chevron, or -1 when there is no hit.
		/// </summary>
		int IndexFromPoint(int x, int y)
		{
			int				i = 0;

			foreach (DrawInfo di in _drawInfos)
			{
				if ((di.TabItem != null) || di.Chevron)
				{
					if (di.RectDraw.Contains(x, y))
					{
						return i;
					}
				}
				i++;
			}
			return -1;
		}

		/// <summary>
		/// A zero-sized control is not laid out, because SizeChanged returns early.
		/// </summary>
		bool NoRoom()
		{
			return (Width <= 0) || (Height <= 0);
		}

		protected void OnAfterDragMove(TabItem tiDragged, TabItem tiDisplaced)
		{
			if (AfterDragMove != null)
			{
				TabItemDragArgs e = new TabItemDragArgs(tiDragged, tiDisplaced);
				AfterDragMove(this, e);
			}
		}

		/// <summary>
		/// With no subscribers every move is allowed; otherwise the Disallow value left on the
		/// shared args after all handlers decides.
		/// </summary>
		protected bool OnBeforeDragMove(TabItem tiDragged, TabItem tiDisplaced)
		{
			if (BeforeDragMove != null)
			{
				TabItemDragArgs e = new TabItemDragArgs(tiDragged, tiDisplaced);
				BeforeDragMove(this, e);
				return !e.Disallow;
			}
			return true;
		}

		/// <summary>
		/// Only notifies subscribers; removing the item is up to them.
		/// </summary>
		protected void OnCloseClick()
		{
			if (!btnClose.Enabled) { return; }

			if (CloseClick != null)
			{
				TabItemCollectionArgs tica = new TabItemCollectionArgs(_tabItemSelectedIdx, _tabSelected);
				CloseClick(this, tica);
			}
		}

		/// <summary>
		/// Shows one more item on the right by advancing _firstIndex. The guard relies on paint
		/// enabling the button only while a visible item lies past _lastIndex.
		/// </summary>
		protected void OnForwardClick()
		{
			if (!btnRight.Enabled) { return; }

			_firstIndex++;
			CalcRects();
			paint();

			if (ForwardClick != null)
			{
				TabItemCollectionArgs tica = new TabItemCollectionArgs(_diSelectedIdx, _tabSelected);
				ForwardClick(this, tica);
			}
		}

		/// <summary>
		/// Steps _firstIndex back past hidden items to the previous visible one; for example, with
		/// item 1 hidden and item 0 visible, 2 becomes 0. Under AutoButtonEnable, paint enables
		/// this button only when a visible item exists below _firstIndex, and that is what stops
		/// the walk.
		/// </summary>
		protected void OnBackClick()
		{
			if (!btnLeft.Enabled) { return; }

			while (!_tabItems[--_firstIndex].Visible);
			CalcRects();
			paint();
			if (BackClick != null)
			{
				TabItemCollectionArgs tica = new TabItemCollectionArgs(_diSelectedIdx, _tabSelected);
				BackClick(this, tica);
			}
		}

		/// <summary>
		/// Flips Pinned on the selected item and redraws only that tab, so its italic font updates.
		/// Under AutoButtonEnable the button is disabled while nothing is selected.
		/// </summary>
		protected void OnPinClick()
		{
			if (!btnPin.Enabled) { return; }

			_tabSelected.Pinned = !_tabSelected.Pinned;
			if (_diSelectedIdx >= 0)
				DrawTab(_diSelectedIdx);
			if (PinClick != null)
			{
				TabItemCollectionArgs tica = new TabItemCollectionArgs(_diSelectedIdx, _tabSelected);
				PinClick(this, tica);
			}
		}

		/// <summary>
		/// Enables close whenever something is selected; pin image, item OnClick and
		/// SelectionChanged follow only when a change is pending. While nothing is selected the
		/// method returns early and leaves the flag set.
		/// </summary>
		void OnSelectionChanged()
		{
			if (_tabSelected != null)
			{
				if (_fShowClose)
				{
					btnClose.Enabled = true;
				}
				if (_fNewTabSelected)
				{
					if (_fShowPin)
					{
						btnPin.Image = images.Images[(_tabSelected.Pinned) ? (int)ButtonImages.Pinned : (int)ButtonImages.Unpinned];
					}
					_tabSelected.OnClick();
					if (SelectionChanged != null)
					{
						SelectionChanged(this, new EventArgs());
					}
				}
				_fNewTabSelected = false;
			}
		}

		/// <summary>
		/// Moves the Selected mark between entries and updates the selected entry index, item and
		/// collection index. In multiline mode a change of row forces a full re-layout; otherwise
		/// only the border line and the old and new tabs are redrawn. Callers raise
		/// OnSelectionChanged afterwards.
		/// </summary>
		void ProcessNewTabSelected(DrawInfo di)
		{
			int iSelected = _drawInfos.IndexOf(di);
			DrawInfo pdi = null;

			if (_diSelectedIdx >= 0)
			{
				((DrawInfo)_drawInfos[_diSelectedIdx]).Selected = false;
				pdi = (DrawInfo)_drawInfos[_diSelectedIdx];
			}
			di.Selected = true;
			int	old = _diSelectedIdx;
			_diSelectedIdx = iSelected;
			_tabSelected = di.TabItem;
			_tabItemSelectedIdx = _tabItems.IndexOf(_tabSelected);
			_fNewTabSelected = true;
			if (_fMultiline)
			{
				if ((pdi == null) || (di.Row != pdi.Row))
				{
					CalcRects();
					paint();
					return;
				}
			}
			DrawBorderLine();
			if (old >= 0)
			{
				DrawTab(old);
			}
			DrawTab(_diSelectedIdx);
		}

		/// <summary>
		/// Public scrolling, ignored while arrows are hidden or the matching button is disabled.
		/// </summary>
		public void ScrollLeft()
		{
			if (_fShowArrows && btnLeft.Enabled)
			{
				OnBackClick();
			}
		}

		public void ScrollRight()
		{
			if (_fShowArrows && btnRight.Enabled)
			{
				OnForwardClick();
			}
		}

		/// <summary>
		/// Recolours every glyph in the strip to ButtonEnabledColor and puts it back in the image
		/// list. Close and the arrows go straight onto their buttons; the two pin glyphs are stored
		/// only, and paint or OnSelectionChanged picks the right one.
		/// </summary>
		void SetButtonImages()
		{
			if (_buttonImageColor != _buttonEnabledColor)
			{
				_buttonImageColor = _buttonEnabledColor;
				Bitmap im = (Bitmap)images.Images[(int)ButtonImages.Close];
				SetImageColor(im, _buttonImageColor);
				btnClose.Image = images.Images[(int)ButtonImages.Close] = im;
				_buttonImageColor = _buttonEnabledColor;

				im = (Bitmap)images.Images[(int)ButtonImages.Left];
				SetImageColor(im, _buttonImageColor);
				btnLeft.Image = images.Images[(int)ButtonImages.Left] = im;
				_buttonImageColor = _buttonEnabledColor;

				im = (Bitmap)images.Images[(int)ButtonImages.Pinned];
				SetImageColor(im, _buttonImageColor);
				images.Images[(int)ButtonImages.Pinned] = im;
				_buttonImageColor = _buttonEnabledColor;

				im = (Bitmap)images.Images[(int)ButtonImages.Right];
				SetImageColor(im, _buttonImageColor);
				btnRight.Image = images.Images[(int)ButtonImages.Right] = im;
				_buttonImageColor = _buttonEnabledColor;

				im = (Bitmap)images.Images[(int)ButtonImages.Unpinned];
				SetImageColor(im, _buttonImageColor);
				images.Images[(int)ButtonImages.Unpinned] = im;
			}
		}

		/// <summary>
		/// Turns an image into a silhouette: every pixel with non-zero alpha, including partly
		/// transparent ones, takes colour c, alpha included.
		/// </summary>
		void SetImageColor(Bitmap bmp, Color c)
		{
			int h = bmp.Height;
			int w = bmp.Width;
			for (int x = 0; x < w; x++)
			{
				for (int y = 0; y < h; y++)
				{
					if (bmp.GetPixel(x, y).A != 0)
					{
						bmp.SetPixel(x, y, c);
					}
				}
			}
		}

		/// <summary>
		/// WinForms designer hook: the colour is persisted only when it differs from its system
		/// default.
		/// </summary>
		bool ShouldSerializeHighlightBackColor()
		{
			return (_highlightBackColor != SystemColors.Highlight);
		}

		bool ShouldSerializeHighlightTextColor()
		{
			return (_highlightTextColor != SystemColors.MenuText);
		}

		bool ShouldSerializeSelectedBackColor()
		{
			return (_selectedBackColor != SystemColors.Highlight);
		}

		bool ShouldSerializeSelectedTextColor()
		{
			return (_selectedTextColor != SystemColors.MenuText);
		}

		/// <summary>
		/// Takes screen coordinates; returns null for misses, chevrons and disabled items.
		/// </summary>
		public TabItem TabItemFromPoint(Point p)
		{
			p = PointToClient(p);
			int i = IndexFromPoint(p.X, p.Y);
			if (i >= 0)
			{
				DrawInfo di = (DrawInfo)_drawInfos[i];
				if ((di.TabItem != null) && di.TabItem.Enabled)
				{
					return di.TabItem;
				}
			}
			return null;
		}

		#region Event Handlers
		void btnClose_Click(object sender, EventArgs e)
		{
			OnCloseClick();
		}

		void btnLeft_Click(object sender, EventArgs e)
		{
			OnBackClick();
		}

		void btnRight_Click(object sender, EventArgs e)
		{
			OnForwardClick();
		}

		void btnPin_Click(object sender, EventArgs e)
		{
			OnPinClick();
		}

		/// <summary>
		/// Carries the border line across the button bar so it spans the control's full width,
		/// using the same colour rule as DrawBorderLine.
		/// </summary>
		void ctlBarButtons_Paint(object sender, PaintEventArgs e)
		{
			if (_fBorder)
			{
				Rectangle r = ctlBarButtons.ClientRectangle;
				Color bc = BackColor;
				if (_fUseCustomTabColors) {
					bc = SelectedBackColor;
				}
				Pen p = new Pen(ControlPaint.DarkDark(bc));
				if (_tabPosition.Equals(TabPosition.Top)) {
					e.Graphics.DrawLine(p, r.Left, r.Bottom - 1, r.Right - 1, r.Bottom - 1);
				} else {
					e.Graphics.DrawLine(p, r.Left, r.Top, r.Right - 1, r.Top);
				}
				p.Dispose();
			}
		}

		/// <summary>
		/// Clicks on the already-selected button are ignored.
		/// </summary>
		void BranodexTabBar_Btn_Click(object sender, EventArgs e)
		{
			DrawInfo di = (DrawInfo)((BranodexButton)sender).Tag;

			if (_drawInfos.IndexOf(di) != _diSelectedIdx)
			{
				ProcessNewTabSelected(di);
				_fNewTabSelected = true;
				OnSelectionChanged();
			}
		}

		void BranodexTabBar_DragDrop(object sender, DragEventArgs e)
		{
			DragEnd();
		}

		void BranodexTabBar_DragEnter(object sender, DragEventArgs e)
		{
		}

		/// <summary>
		/// Reorders while the pointer moves, and only for drags started here outside multiline
		/// mode. The target index is taken before the removal: dragging B over D in A,B,C,D gives
		/// index 3, then A,C,D and then A,C,D,B. _tabDragReplaced keeps repeated DragOver events on
		/// the same tab from moving it again, and hovering the dragged tab itself clears it.
		/// </summary>
		void BranodexTabBar_DragOver(object sender, DragEventArgs e)
		{
			if ((_tabDragged == null) || (_fMultiline)) { return; }

			Point clientPoint = PointToClient(new Point(e.X, e.Y));
			int i = IndexFromPoint(clientPoint.X, clientPoint.Y);
			if (i >= 0)
			{
				DrawInfo di = (DrawInfo)_drawInfos[i];
				if (di.TabItem == _tabDragged)
				{
					_tabDragReplaced = null;
					return;
				}
				if (!OnBeforeDragMove(_tabDragged, di.TabItem))
				{
					e.Effect = DragDropEffects.None;
					return;
				}
				if (_tabDragReplaced != di.TabItem)
				{
					_tabDragReplaced = di.TabItem;
					int idx = _tabItems.IndexOf(di.TabItem);
					_fSuspendRemoveReselection = true;
					_tabItems.Remove(_tabDragged);
					_tabItems.Insert(idx, _tabDragged);
					_fSuspendRemoveReselection = false;
					e.Effect = DragDropEffects.Move;
					CalcRects();
					paint();
					OnAfterDragMove(_tabDragged, di.TabItem);
				}
			}
		}

		/// <summary>
		/// Turns off the default drag cursors so the ones set in QueryContinueDrag stay visible.
		/// </summary>
		void BranodexTabBar_GiveFeedback(object sender, GiveFeedbackEventArgs e)
		{
			e.UseDefaultCursors = false;
		}

		/// <summary>
		/// Handles the left button only. Resetting _dragStartTick makes each press start fresh drag
		/// timing. Clicking the current tab re-raises the selection only while the selection is
		/// hidden.
		/// </summary>
		void BranodexTabBar_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left)
			{
				return;
			}
			_dragStartTick = 0;
			int i = IndexFromPoint(e.X, e.Y);
			if (i < 0)
			{
				return;
			}
			if (((DrawInfo)_drawInfos[i]).TabItem.Enabled)
			{
				if (i == _diSelectedIdx)
				{
					if (_fSelectionHidden) {
						// Forces the flag so SelectionChanged fires again even though the item is
						// unchanged.
						paint();
						_fNewTabSelected = true;
						OnSelectionChanged();
						_tabDragged = null;
					}
				}
				else
				{
					DrawInfo di = (DrawInfo)_drawInfos[i];
					ProcessNewTabSelected(di);
					if (_fNewTabSelected)
					{
						OnSelectionChanged();
					}
					_tabDragged = null;
				}
			}
		}

		/// <summary>
		/// Turns on double-buffered user painting once the window handle exists.
		/// </summary>
		void BranodexTabBar_HandleCreated(object sender, EventArgs e)
		{
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			UpdateStyles();
		}

		/// <summary>
		/// Clears any hot-track highlight when the pointer leaves the control.
		/// </summary>
		void BranodexTabBar_MouseLeave(object sender, EventArgs e)
		{
			if (_diHighlightIdx >= 0)
			{
				((DrawInfo)_drawInfos[_diHighlightIdx]).Highlight = false;
				_diHighlightIdx = -1;
				paint();
			}
		}

		/// <summary>
		/// With the left button held, the first move over a tab records the time and the tab. A
		/// later move more than 200 ms after that starts DoDragDrop, which does not return until
		/// the drag ends. For example, a first move at tick 1000 starts timing, one at 1150 does
		/// nothing, and one at 1250 drags.
		/// </summary>
		void BranodexTabBar_MouseMove(object sender, MouseEventArgs e)
		{
			if (_fButtonStyle) { return; }

			int i = IndexFromPoint(e.X, e.Y);

			if (e.Button == MouseButtons.Left)
			{
				if ((i < 0) || _fMultiline || !_fAllowDragMove) { return; }
				if (_dragStartTick == 0)
				{
					_dragStartTick = Environment.TickCount;
					_tabDragged = ((DrawInfo)_drawInfos[i]).TabItem;
				}
				else if (Environment.TickCount - _dragStartTick > 200)
				{
					_ourCursor = Cursor;
					Cursor = _tabDragCursor;
					DoDragDrop(((DrawInfo)_drawInfos[i]).TabItem, DragDropEffects.Move);
				}
			}
			else if (e.Button == MouseButtons.None)
			{
				// Hot tracking: moves the highlight from the old entry to the new one, redraws
				// both, and redraws the selected tab so it stays correct.
				if (_fHotTrack && (i != _diHighlightIdx))
				{
					DrawBorderLine();
					if (_diHighlightIdx >= 0)
					{
						((DrawInfo)_drawInfos[_diHighlightIdx]).Highlight = false;
						DrawTab(_diHighlightIdx);
					}
					if (i >= 0)
					{
						((DrawInfo)_drawInfos[i]).Highlight = true;
					}
					_diHighlightIdx = i;
					if (_diHighlightIdx >= 0)
					{
						DrawTab(_diHighlightIdx);
					}
					if ((_diSelectedIdx >= 0) && (_diSelectedIdx != _diHighlightIdx))
					{
						DrawTab(_diSelectedIdx);
					}
				}
			}
		}

		/// <summary>
		/// Releasing the left button cancels the drag, since DragOver has already reordered and
		/// nothing is left to drop. A pointer left of 0 or past the last entry's right edge scrolls
		/// at most once every 500 ms and shows the not-allowed cursor; for example, at x -5, 600 ms
		/// after the last scroll, it calls ScrollLeft.
		/// </summary>
		void BranodexTabBar_QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
		{
			if ((MouseButtons & MouseButtons.Left) != MouseButtons.Left)
			{
				DragEnd();
				e.Action = DragAction.Cancel;
				return;
			}
			Point p = MousePosition;
			p = PointToClient(p);
			int right = ((DrawInfo)_drawInfos[_drawInfos.Count - 1]).RectDraw.Right;
			int i = IndexFromPoint(p.X, p.Y);
			if (i >= 0)
			{
				Cursor = _tabDragCursor;
				e.Action = DragAction.Continue;
			}
			else if ((p.X < 0) || (p.X > right))
			{
				_tabDragReplaced = null;
				int tick = Environment.TickCount;
				if (tick - _dragScrollTick > 500)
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

		void BranodexTabBar_Paint(object sender, PaintEventArgs e)
		{
			paint(e.Graphics);
		}

		/// <summary>
		/// Skips layout at zero size; the button bar is invalidated so its part of the border line
		/// is redrawn.
		/// </summary>
		void BranodexTabBar_SizeChanged(object sender, EventArgs e)
		{
			if (NoRoom()) { return; }
			CalcRects();
			paint();
			ctlBarButtons.Invalidate();
		}
		#endregion

		#region Private Mthod Implementation
		/// <summary>
		/// Refresh invalidates and repaints at once, so this path runs through the Paint handler
		/// into paint(Graphics).
		/// </summary>
		void paint()
		{
			Refresh();
		}

		/// <summary>
		/// Composes background, border and every entry in a bitmap the size of _rectTabs and copies
		/// it to (0, 0). With AutoButtonEnable it then re-derives the button states: left is on if
		/// a visible item lies before _firstIndex, and right if one lies after _lastIndex. For
		/// example, with 10 items, 3 to 6 shown, item 0 visible and 7 to 9 hidden, left is on and
		/// right is off.
		/// </summary>
		void paint(Graphics g)
		{
			if (_fBeginInit || _fInApplySkin) { return; }

			if (_rectTabs.Width <= 0)
			{
				DrawBackground(g);
				DrawBorderLine(g);
			}
			else
			{
				Bitmap image = new Bitmap(_rectTabs.Width, _rectTabs.Height);
				using (Graphics g2 = Graphics.FromImage(image))
				{
					DrawBackground(g2);
					DrawBorderLine(g2);
					foreach (DrawInfo di in _drawInfos)
					{
						DrawTab(g2, di);
					}
					g.DrawImageUnscaled(image, 0, 0);
				}
				image.Dispose();
			}
			if (_fAutoButtonEnable)
			{
				if (_fShowArrows)
				{
					bool	disable = false;

					for (int i = 0; i < _firstIndex; i++)
					{
						if (_tabItems[i].Visible)
						{
							disable = true;
							break;
						}
					}
					btnLeft.Enabled = disable;
					disable = false;
					for (int i = _lastIndex + 1; i < _tabItems.Count; i++)
					{
						if (_tabItems[i].Visible)
						{
							disable = true;
							break;
						}
					}
					btnRight.Enabled = disable;
				}
				if (_fShowPin)
				{
					if (_tabSelected != null)
					{
						btnPin.Image = images.Images[(_tabSelected.Pinned) ? (int)ButtonImages.Pinned : (int)ButtonImages.Unpinned];
						btnPin.Enabled = true;
					}
					else
					{
						btnPin.Image = images.Images[(int)ButtonImages.Unpinned];
						btnPin.Enabled = false;
					}
				}
				if (_fShowClose)
				{
					bool	enabled = (_tabSelected != null);

					btnClose.Enabled = enabled;
				}
			}
		}

		/// <summary>
		/// After a clear, scrolling restarts at the first item and the collection selection index
		/// is reset.
		/// </summary>
		void tabItemsCleared(object sender)
		{
			_firstIndex = 0;
			_tabItemSelectedIdx = -1;
			CalcRects();
			paint();
		}

		void tabItemsChanged(object sender, TabItemCollectionArgs e)
		{
			CalcRects();
			paint();
		}

		void tabItemsInserted(object sender, TabItemCollectionArgs e)
		{
			CalcRects();
			paint();
		}

		/// <summary>
		/// If the selected item survived, only its index is refreshed, since it may have shifted.
		/// Otherwise the old index is clamped to the new count and walked back past hidden items.
		/// For example, removing the selected last item of 5 gives index 3, or 2 if item 3 is
		/// hidden; removing index 1 selects the item that followed it. The highlight is dropped
		/// because draw entries have moved.
		/// </summary>
		void tabItemsRemoved(object sender, TabItemCollectionArgs e)
		{
			if (_fSuspendRemoveReselection) { return; }
			int i = _tabItems.IndexOf(_tabSelected);
			if (i < 0)
			{
				if (_tabItemSelectedIdx >= _tabItems.Count)
				{
					_tabItemSelectedIdx--;
				}
				while (_tabItemSelectedIdx >= 0 && !_tabItems[_tabItemSelectedIdx].Visible)
				{
					_tabItemSelectedIdx--;
				}
				if (_tabItemSelectedIdx < 0) { _tabSelected = null; }
				else { _tabSelected = _tabItems[_tabItemSelectedIdx]; }
				_fNewTabSelected = true;
				OnSelectionChanged();
			}
			else
			{
				_tabItemSelectedIdx = i;
			}
			CalcRects();
			_diHighlightIdx = -1;
			paint();
		}

		/// <summary>
		/// One-shot: stops the timer before showing the popup menu, so the menu opens once per
		/// start.
		/// </summary>
		void timerShowTick(object sender, EventArgs e)
		{
			_timerShow.Stop();
			_pm.Show();
		}
		#endregion
		#endregion

		#region Properties
		/// <summary>
		/// Default width is 100 pixels; the height comes from the base control.
		/// </summary>
		protected override System.Drawing.Size DefaultSize
		{
			get
			{
				return new Size(100, base.DefaultSize.Height);
			}
		}

		#region Public
		/// <summary>
		/// Turning this on forces AllowDrop on; turning it off leaves AllowDrop unchanged.
		/// </summary>
		[DefaultValue(true)]
		[Description("True if TabItems may be moved by draging. If true, forces AllowDrop to be true.")]
		public bool AllowDragMove
		{
			get
			{
				return _fAllowDragMove;
			}
			set
			{
				_fAllowDragMove = value;
				if (_fAllowDragMove)
				{
					AllowDrop = true;
				}
			}
		}

		[Description("True if drag drop operations are allowed.")]
		[DefaultValue(true)]
		public override bool AllowDrop
		{
			get
			{
				return base.AllowDrop;
			}
			// AllowDrop cannot be cleared while AllowDragMove is true, because drag reordering
			// needs drop events.
			set
			{
				base.AllowDrop = (value || AllowDragMove);
			}
		}

		/// <summary>
		/// When false, paint leaves the bar buttons' enabled states to EnableButton.
		/// </summary>
		[Description("True if button enable state handled automatically.")]
		[DefaultValue(true)]
		public bool AutoButtonEnable
		{
			get
			{
				return _fAutoButtonEnable;
			}
			set
			{
				_fAutoButtonEnable = value;
			}
		}

		[Description("Show a border at the edge of the TabBar that would be next to other controls (like TabPages)")]
		[Category("Appearance")]
		[DefaultValue(true)]
		public bool Border
		{
			get
			{
				return _fBorder;
			}
			// The button bar is invalidated too, because it draws its own part of the border line.
			set
			{
				if (_fBorder != value)
				{
					_fBorder = value;
					CalcRects();
					paint();
					if (ctlBarButtons.Visible)
					{
						ctlBarButtons.Invalidate();
					}
				}
			}
		}

		[Category("Appearance")]
		[Description("Color for a buttons when disabled.")]
		public Color ButtonDisabledColor
		{
			get
			{
				return _buttonDisabledColor;
			}
			// Pushes the colour to all four bar buttons.
			set
			{
				if (value != _buttonDisabledColor)
				{
					_buttonDisabledColor = value;
					btnLeft.DisabledColor = btnRight.DisabledColor = btnPin.DisabledColor = btnClose.DisabledColor = ButtonDisabledColor;
					paint();
				}
			}
		}

		[Category("Appearance")]
		[Description("Color for a buttons when enabled.")]
		public Color ButtonEnabledColor
		{
			get
			{
				return _buttonEnabledColor;
			}
			// Recolours the button glyphs before repainting.
			set
			{
				if (value != _buttonEnabledColor)
				{
					_buttonEnabledColor = value;
					SetButtonImages();
					paint();
				}
			}
		}

		[Category("Appearance")]
		[Description("Font to be used for text on TabItems")]
		public override Font Font
		{
			get
			{
				return base.Font;
			}
			// Recomputes the row height with the same formula as the constructor before laying out
			// again.
			set
			{
				if (value != base.Font)
				{
					_font = value;
					base.Font = _font;
					_rowHeight = _font.Height + _gapTop + _gapBottom + 1;
					CalcRects();
					paint();
				}
			}
		}

		[DefaultValue(null)]
		public GalveVel GalveVel
		{
			get
			{
				return _skin;
			}
			// Stores the skin that ApplySkin reads, then lays out and repaints.
			set
			{
				if (_skin != value)
				{
					_skin = value;
					CalcRects();
					paint();
				}
			}
		}

		[Category("Appearance")]
		[Description("Determines if the appearance of tabs will change when the mouse moves over a tab.")]
		[DefaultValue(false)]
		public virtual bool HotTrack
		{
			get
			{
				return _fHotTrack;
			}
			// Any change drops the current highlight, so no tab stays lit after hot tracking is
			// turned off.
			set
			{
				if (_fHotTrack != value)
				{
					_fHotTrack = value;
					if (_diHighlightIdx >= 0)
					{
						((DrawInfo)_drawInfos[_diHighlightIdx]).Highlight = false;
						_diHighlightIdx = -1;
					}
					paint();
				}
			}
		}

		[Browsable(false)]
		public bool HideSelection
		{
			get
			{
				return _fSelectionHidden;
			}
			// While hidden, the selected tab draws like an inactive one, and clicking it raises
			// the selection again.
			set
			{
				if (_fSelectionHidden == value) { return; }
				_fSelectionHidden = value;
				paint();
			}
		}

		[Category("Appearance")]
		[Description("Background color that will be used when the mouse moves over a non-button style TabItem and HotTrack is true")]
		public Color HighlightBackColor
		{
			get
			{
				return _highlightBackColor;
			}
			set
			{
				if (value != _highlightBackColor)
				{
					_highlightBackColor = value;
					paint();
				}
			}
		}

		[Category("Appearance")]
		[Description("Text color that will be used when the mouse moves over a non-button style TabItem and HotTrack is true")]
		public Color HighlightTextColor
		{
			get
			{
				return _highlightTextColor;
			}
			set
			{
				if (value != _highlightTextColor)
				{
					_highlightTextColor = value;
					paint();
				}
			}
		}

		[Category("Appearance")]
		[Description("Background color that will be used when on non-selected, non-highlighted TabItems.")]
		public Color InactiveBackColor
		{
			get
			{
				return _inactiveBackColor;
			}
			set
			{
				if (value != _inactiveBackColor)
				{
					_inactiveBackColor = value;
					paint();
				}
			}
		}

		[Category("Appearance")]
		[Description("Text color that will be used when on non-selected, non-highlighted TabItems.")]
		public Color InactiveTextColor
		{
			get
			{
				return _inactiveTextColor;
			}
			set
			{
				if (value != _inactiveTextColor)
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
			get
			{
				return _tabItems;
			}
			set
			{
				_tabItems = value;
			}
		}

		[Category("Appearance")]
		[DefaultValue(false)]
		public bool MultiLine
		{
			get
			{
				return _fMultiline;
			}
			// Arrows are hidden in multiline mode, and drag reordering is off there as well.
			set
			{
				if (_fMultiline != value)
				{
					_fMultiline = value;
					btnLeft.Visible = btnRight.Visible = (_fShowArrows && !_fMultiline);
					CalcRects();
					paint();
				}
			}
		}

		[Browsable(false)]
		[DefaultValue(null)]
		public TabItem SelectedItem
		{
			get
			{
				return _tabSelected;
			}
			// Items not in TabItems, hidden items and disabled items are ignored. The old entry is
			// unmarked and redrawn. An item inside the current window has its entry marked and
			// redrawn, with a full layout if in multiline mode it sits off the first row; an item
			// outside the window is scrolled in by EnsureVisible. The selection change is raised
			// last.
			set
			{
				if (_tabItems.IndexOf(value) < 0)
				{
					return;
				}
				if (!value.Visible || !value.Enabled)
				{
					return;
				}
				if (_tabSelected != value)
				{
					DrawBorderLine();
					if ((_tabSelected != null) && (_diSelectedIdx >= 0))
					{
						((DrawInfo)_drawInfos[_diSelectedIdx]).Selected = false;
						DrawTab(_diSelectedIdx);
						_diSelectedIdx = -1;
					}
					_tabSelected = value;
					_tabItemSelectedIdx = _tabItems.IndexOf(_tabSelected);
					if (_tabItemSelectedIdx >= _firstIndex && _tabItemSelectedIdx <= _lastIndex)
					{
						foreach (DrawInfo di in _drawInfos)
						{
							if (_tabSelected == di.TabItem)
							{
								di.Selected = true;
								di.Highlight = false;
								_diSelectedIdx = _drawInfos.IndexOf(di);
								if (_fMultiline && di.Row != 0)
								{
									// multiline, but the index we found is beyond 1st row
									// we need to make it a 1st row item now
									CalcRects();
									paint();
									break;
								}
								DrawTab(di);
								break;
							}
						}
					}
					else
					{
						EnsureVisible(_tabSelected);
					}
					_fNewTabSelected = true;
					OnSelectionChanged();
				}
			}
		}

		[DefaultValue(null)]
		[Browsable(false)]
		public MultiMedia MultiMedia
		{
			get
			{
				return _multiMedia;
			}
			set
			{
				_multiMedia = value;
			}
		}

		/// <summary>
		/// Reads and writes the pin button's tooltip directly.
		/// </summary>
		[Description("The tooltip shown when the mouse is over the pin button.")]
		[Category("Misc")]
		[DefaultValue("Upright is pinned; Sideways is unpinned.")]
		public string PinTooltip
		{
			get
			{
				return btnPin.ToolTipText;
			}
			set
			{
				btnPin.ToolTipText = value;
			}
		}

		[Category("Appearance")]
		[Description("Background color that will be used on selected TabItems.")]
		public Color SelectedBackColor
		{
			get
			{
				return _selectedBackColor;
			}
			set
			{
				if (value != _selectedBackColor)
				{
					_selectedBackColor = value;
					paint();
				}
			}
		}

		[Category("Appearance")]
		[Description("Text color that will be used on selected TabItems.")]
		public Color SelectedTextColor
		{
			get
			{
				return _selectedTextColor;
			}
			set
			{
				if (value != _selectedTextColor)
				{
					_selectedTextColor = value;
					paint();
				}
			}
		}

		[Category("Appearance")]
		[Description("Determines whether scroll arrows will be displayed and available.")]
		[DefaultValue(false)]
		public bool ShowArrows
		{
			get
			{
				return _fShowArrows;
			}
			// The button bar is rebuilt before layout so the tabs are laid out against the new set
			// of buttons; ShowClose and ShowPin follow the same order.
			set
			{
				if (_fShowArrows != value)
				{
					_fShowArrows = value;
					btnLeft.Visible = btnRight.Visible = (_fShowArrows && !_fMultiline);
					BuildButtonBar();
					CalcRects();
					paint();
				}
			}
		}

		[Category("Appearance")]
		[Description("Determines whether the close button (\"X\") will be displayed and available.")]
		[DefaultValue(false)]
		public bool ShowClose
		{
			get
			{
				return _fShowClose;
			}
			set
			{
				if (_fShowClose != value)
				{
					_fShowClose = value;
					btnClose.Visible = _fShowClose;
					BuildButtonBar();
					CalcRects();
					paint();
				}
			}
		}

		[Category("Appearance")]
		[Description("Determines whether the pin button will be displayed and available.")]
		[DefaultValue(false)]
		public bool ShowPin
		{
			get
			{
				return _fShowPin;
			}
			set
			{
				if (_fShowPin != value)
				{
					_fShowPin = value;
					btnPin.Visible = _fShowPin;
					BuildButtonBar();
					CalcRects();
					paint();
				}
			}
		}

		[Category("Appearance")]
		[Description("Style of the tabs for this TabBar")]
		[DefaultValue(TabStyle.Standard)]
		public TabStyle Style
		{
			get
			{
				return _style;
			}
			set
			{
				if (_style != value)
				{
					_style = value;
					CalcRects();
					paint();
				}
			}
		}

		[Category("Appearance")]
		[Description("Position of tabs with respect to its surrounding.")]
		public TabPosition TabPosition
		{
			get
			{
				return _tabPosition;
			}
			// Decides which edge gets the border line, and whether the standard tab outline is
			// drawn upright or mirrored.
			set
			{
				if (_tabPosition != value)
				{
					_tabPosition = value;
					CalcRects();
					paint();
					if (_fBorder && ctlBarButtons.Visible)
					{
						ctlBarButtons.Invalidate();
					}
				}
			}
		}

		[Category("Appearance")]
		[Description("Determines whether the colors set in properties will be used as opposed to standard tab colors.")]
		public virtual bool UseCustomTabColors
		{
			get
			{
				return _fUseCustomTabColors;
			}
			set
			{
				if (_fUseCustomTabColors != value)
				{
					_fUseCustomTabColors = value;
					CalcRects();
					paint();
				}
			}
		}
		#endregion
		#endregion

		#region ISupportInitialize Members
		/// <summary>
		/// Paired with EndInit: painting is suppressed until EndInit lays out and paints once.
		/// </summary>
		public void BeginInit()
		{
			_fBeginInit = true;
		}

		public void EndInit()
		{
			_fBeginInit = false;
			CalcRects();
			paint();
		}
		#endregion

		#region IMessageFilter Implmentation
		/// <summary>
		/// Acts only while the owning form is active, holds the focus, and this control is enabled.
		/// On WM_SYSKEYDOWN (an Alt+key press) the virtual-key code in WParam, which for letters
		/// equals the uppercase character, is tried as a mnemonic; returning true swallows the
		/// message.
		/// </summary>
		public bool PreFilterMessage(ref Message msg)
		{
			Form	frm = FindForm();

			if ((frm != null) && (frm == Form.ActiveForm) && frm.ContainsFocus && Enabled)
			{
				switch(msg.Msg)
				{
					case 0x0104:	// WM_SYSKEYDOWN
						if (Enabled)
						{
							if (CheckMnemonic((char)(int)msg.WParam))
							{
								return true;
							}
						}
						break;
					default:
						break;
				}
			}
			return false;
		}
		#endregion

		#region Controls
		/// <summary>
		/// Turns off the grid on the design surface when this control is hosted in the designer.
		/// </summary>
		internal class BranodexTabBarDesigner : ParentControlDesigner
		{
		   protected override bool DrawGrid
		   {
			  get{ return false;}
		   }
		}
		#endregion

		#region Nested Classes
		/// <summary>
		/// Positions of the bar glyphs in the loaded image strip: Left 0, Right 1, Close 2, Pinned
		/// 3, Unpinned 4.
		/// </summary>
		enum ButtonImages { Left = 0, Right, Close, Pinned, Unpinned };
		#endregion
	}
}
