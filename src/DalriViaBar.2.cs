/*
 * Lays out a row or column of top-level menu commands, paints them, and opens popup menus for
 * them, with mouse and keyboard navigation. CalcMenuRects rebuilds _drawInfos, the list of item
 * rectangles, whenever the size, font, direction, style or command collection changes, and paint
 * draws from that list. Two indices into _drawInfos track state: _menuHighlightIdx is the hovered
 * or keyboard-focused item and _menuOpenIdx is the item whose popup is open; -1 means none.
 * OpenMenu builds a PopupMenu, keeps it on the monitor and shows it from a timer tick. Keystrokes
 * reach the bar through the application-wide message filter while its form is active.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;

using QuasaVan.Tools.Win32;

namespace QuasaVan.Tools
{
	/// <summary>
	/// ISupportInitialize lets painting pause during batch setup. IDalriVia lets popups call back
	/// into the bar. IMessageFilter lets the bar see keystrokes before the focused control does.
	/// </summary>
	[ToolboxBitmap(typeof(DalriViaBar), "Controls.DalriVias.DalriViaBar.bmp"),
		DefaultProperty("MenuCmds")]
	public class DalriViaBar : Control, ISupportInitialize, IDalriVia, IMessageFilter
	{
		#region Const (17)

		/// <summary>
		/// Vertical padding around the text; with the font height and one extra pixel it gives
		/// _rowHeight, so a 13-pixel font gives 13 + 4 + 4 + 1 = 22.
		/// </summary>
		protected const int _gapBottom = 4;
		/// <summary>
		/// Left margin before the first item of each row.
		/// </summary>
		protected const int _gapFirst = 4;
		/// <summary>
		/// Horizontal padding added to the measured text width of each item.
		/// </summary>
		protected const int _gapLeft = 3;
		protected const int _gapRight = 3;
		protected const int _gapTop = 4;
		protected const int _gapTotal = 6;
		protected const int _shadowGap = 4;
		protected const int _shadowHeight = 4;
		/// <summary>
		/// Width reserved at the right edge for the overflow chevron when deciding whether an item
		/// still fits.
		/// </summary>
		protected const int _widthChevron = 12;
		/// <summary>
		/// Fixed width of a separator item, whose text is "-".
		/// </summary>
		protected const int _widthSep = 15;

		#endregion

		#region Static Variables (1)

		/// <summary>
		/// Shared by every instance; it is loaded from an embedded resource by the first
		/// constructor call only.
		/// </summary>
		static Bitmap bmpChevron = null;

		#endregion

		#region Variables (29)

		/// <summary>
		/// One DrawInfo per laid-out item, in collection order, plus at most one chevron entry at
		/// the end; the highlight and open indices refer to positions in this list.
		/// </summary>
		ArrayList _drawInfos = new ArrayList(8);
		bool _multiline = false;
		/// <summary>
		/// Set between BeginInit and EndInit; paint(Graphics) does nothing while it is true.
		/// </summary>
		bool _fBeginInit = false;
		bool _fDelayedSelectFirst = false;
		/// <summary>
		/// Records whether the last horizontal popup opened below the bar, so DrawCmd leaves the
		/// open tab's border off on the popup side.
		/// </summary>
		bool _fDown = true;
		/// <summary>
		/// Guards against recursion: ApplySkin sets properties whose setters repaint, and painting
		/// calls ApplySkin.
		/// </summary>
		bool _fInApplySkin = false;
		/// <summary>
		/// Vertical counterpart of _fDown: true when the popup opened to the right of the item.
		/// </summary>
		bool _fRight = true;
		/// <summary>
		/// True while a DelayedOpenMenu request is pending; OpenMenu ignores calls until the timer
		/// clears it.
		/// </summary>
		bool _fWaitForDelayedMenu = false;
		Color _highlightBackColor = SystemColors.Highlight;
		Color _highlightTextColor = SystemColors.MenuText;
		Color _selectedBackColor = SystemColors.Highlight;
		Color _selectedTextColor = SystemColors.MenuText;		
		Orientation _direction = Orientation.Horizontal;
		Font _font = SystemInformation.MenuFont;					
		GalveVel _skin = null;
		IDalriVia _curChildMenu = null;
		IDalriVia _parentMenu = null;
		int _nDelayedMenuIdx = 0;
		/// <summary>
		/// Pixels a horizontal popup was pushed left to fit the monitor; DrawOverlapBorder shifts
		/// its line by the same amount.
		/// </summary>
		int _lShift = 0; 
		int _menuHighlightIdx = -1;
		int _menuOpenIdx = -1;
		int _rowHeight = 20;
		/// <summary>
		/// Pixels a vertical popup was pushed up to fit the monitor.
		/// </summary>
		int _vShift = 0;
		MenuCmd _menuSelected = null;
		MenuCmdCollection _menuCmds = null;
		/// <summary>
		/// Visible commands that did not fit on a single-line horizontal bar; the chevron's popup
		/// lists them.
		/// </summary>
		MenuCmdCollection _menuCmdsMore = new MenuCmdCollection();		
		MenuStyle _style = MenuStyle.OfficeXP;
		MultiMedia _multiMedia = null;	
		/// <summary>
		/// The most recently opened popup, shown by timerShowTick or WM_SHOW_POPUP.
		/// </summary>
		PopupMenu _pm = null;
		StringFormat _stringFormat = new StringFormat();		
		Timer _timerShow = new Timer();
		Timer _timerDelayedOpen = new Timer();

		private System.ComponentModel.Container components = null;
	

		#endregion

		#region Constructor (1)

		public DalriViaBar()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			this.Paint += new PaintEventHandler(DalriViaBar_Paint);
			_menuCmds = new MenuCmdCollection();
			base.Font = _font;
			// The row height follows the font, so it must be computed after base.Font is set.
			_rowHeight = Font.Height + _gapTop + _gapBottom + 1;
			_stringFormat.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
			_menuCmds.Cleared += new SenderHandler(menuCmdsCleared);
			_menuCmds.Inserted += new MenuCmdCollectionHandler(menuCmdsInserted);
			_menuCmds.Removed += new MenuCmdCollectionHandler(menuCmdsRemoved);
			_menuCmds.MenuCmdChanged += new MenuCmdCollectionHandler(menuCmdsChanged);
			this.MouseLeave += new EventHandler(DalriViaBar_MouseLeave);
			this.MouseMove += new MouseEventHandler(DalriViaBar_MouseMove);
			this.MouseDown += new MouseEventHandler(DalriViaBar_MouseDown);
			this.SizeChanged += new EventHandler(DalriViaBar_SizeChanged);
			this.HandleCreated += new EventHandler(DalriViaBar_HandleCreated);
			// The filter stays registered for the control's lifetime; Dispose removes it.
			Application.AddMessageFilter(this);
			_timerShow.Tick += new EventHandler(timerShowTick);
			_timerDelayedOpen.Tick += new EventHandler(_timerDelayedOpen_Tick);
			// The chevron bitmap is static, so only the first instance reads the resource stream.
			if (bmpChevron == null)
			{
				System.Reflection.Assembly thisExe;
				System.IO.Stream file;
				thisExe = System.Reflection.Assembly.GetAssembly(typeof(DalriViaBar));
				file=thisExe.GetManifestResourceStream("QuasaVan.Tools.Resources.Chevron.ico");
				bmpChevron = new Bitmap(file);
			}
		}
		#endregion

		#region Methods (48)

		// Public Methods (19) 

		public void BeginInit()
		{
			// This only suppresses drawing; collection changes still rebuild the layout in the
			// meantime.
			_fBeginInit = true;
		}

		public void EndInit()
		{
			// Clears the flag before the layout and repaint, otherwise the paint would be skipped.
			_fBeginInit = false;
			CalcMenuRects();
			paint();
		}

		public void ReleaseMouseCapture()
		{
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();

				// Without this, the application would keep passing every message to a disposed
				// control.
				Application.RemoveMessageFilter(this);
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
			this.components = new System.ComponentModel.Container();
		}
		#endregion

		/// <summary>
		/// Runs at the start of every paint, so a skin assigned through GalveVel takes effect on
		/// the next paint. The Font assignment rebuilds the layout only when the skin font differs.
		/// </summary>
		private void ApplySkin()
		{
			if (_skin != null)
			{
				_fInApplySkin = true;
				BackColor = _skin.MenuBackColor;
				Font = _skin.TextFont;
				ForeColor = _skin.MenuTextColor;
				HighlightBackColor = _skin.MenuHighlightBackColor;
				HighlightTextColor = _skin.MenuHighlightTextColor;
				SelectedBackColor = _skin.MenuSelectedBackColor;
				SelectedTextColor = _skin.MenuSelectedTextColor;
				_fInApplySkin = false;
			}
		}

		/// <summary>
		/// Rebuilds _drawInfos and _menuCmdsMore from scratch and resizes the control to fit. It
		/// reads Handle, so the window handle is created if it does not exist yet. A width of zero
		/// or less leaves both lists empty. The highlight and open flags are reapplied by position,
		/// so stale indices show on whichever items now occupy those positions.
		/// </summary>
		protected void CalcMenuRects()
		{
			
			bool fOverflowing = false;
			int width = Width;
			_drawInfos.Clear();
			_menuCmdsMore.Clear();
			if (width <= 0)
				return;
			int nRow = 0;
			int nCol = 0;
			int maxWidth = 1;
			int gapX = _gapFirst;
			// Screen bounds serve only as the maximum layout area when measuring text.
			Screen screen = Screen.FromHandle(Handle);
			int cmdIdx = 0;
			Rectangle monitor = screen.Bounds;
			using (Graphics g = Graphics.FromHwnd(Handle))
			{
				Rectangle rect;
				SizeF size = new SizeF(monitor.Width, monitor.Height);
				int itemWidth;
				SizeF textSize;
				foreach (MenuCmd menu in _menuCmds)
				{
					if (menu.Visible)
					{
						// Once overflow starts, every later visible command goes into the chevron
						// list without being measured.
						if (fOverflowing)
						{
							_menuCmdsMore.Add(menu);
						}
						else
						{
							itemWidth = 0;
							if (menu.Text.Equals("-"))
								itemWidth = _widthSep;
							else
							{
								textSize = g.MeasureString(menu.Text, Font, size, _stringFormat);
								// Truncation after adding 1 rounds the width up, plus 6 pixels of
								// padding: a text width of 41.3 gives 42 + 3 + 3 = 48.
								itemWidth = (int)(textSize.Width + 1) + _gapLeft + _gapRight;
							}
							if (itemWidth > maxWidth)
								maxWidth = itemWidth;
							if (_direction == Orientation.Horizontal)
							{
								rect = new Rectangle(gapX, _rowHeight * nRow, itemWidth, _rowHeight);
								gapX += itemWidth;
								nCol++;
								// Overflow needs at least one earlier item on the row. With a
								// width of 200 and items of 60, 70 and 80 pixels, gapX goes 4, 64,
								// 134, 214; at the third item 214 + 12 > 200, so it wraps or
								// overflows.
								if (gapX + _widthChevron > width && nCol > 1)
								{
									// Wrapping moves the current item to the start of the next row
									// and restarts gapX after it.
									if (_multiline)
									{
										nRow++;
										nCol = 1;
										gapX = itemWidth + _gapFirst;
										rect.X = _gapFirst;
										rect.Y += _rowHeight;
									}
									else
									{
										rect.Y = 0;
										// In single-line mode the overflowing item's rectangle
										// becomes an 18-pixel chevron at the right edge (200 - 18
										// = 182 in the example above). The command itself joins
										// the overflow list and is not drawn.
										rect.Width = _widthChevron + _gapFirst + 2;
										rect.X = Width - rect.Width;
										rect.Height = _rowHeight;
										DrawInfo _diChevron = new DrawInfo(rect);
										_diChevron.Chevron = true;
										_drawInfos.Add(_diChevron);
										_menuCmdsMore.Add(menu);
										fOverflowing = true;
										continue;
									}
								}
							}
							else
							{
								rect = new Rectangle(gapX, _rowHeight * nRow, itemWidth, _rowHeight);
								nRow++;
								// In vertical mode, layout stops at the first item that would
								// extend below the control. Those remaining commands go to no
								// list.
								if (rect.Bottom > Height)
									break;
							}
							DrawInfo di = new DrawInfo(rect, menu);
							// cmdIdx counts only the command entries added so far, which equals
							// their position in _drawInfos because the chevron is always appended
							// last.
							if (cmdIdx == _menuHighlightIdx)
								di.Highlight = true;
							if (cmdIdx == _menuOpenIdx)
								di.Selected = true;

							_drawInfos.Add(di);
							cmdIdx++;
						}
					}
				}
			}
			// Setting Height or Width raises SizeChanged, whose handler runs this method again;
			// the second pass computes the same size, so it goes no further.
			if (_direction == Orientation.Horizontal)
				Height = _rowHeight * (nRow + 1);
			else
			{
				// A vertical bar takes the width of its widest item, and every item is stretched
				// to that width at x = 0.
				Width = maxWidth;
				foreach (DrawInfo di in _drawInfos)
				{
					di.RectDraw = new Rectangle(0, di.RectDraw.Top, maxWidth, di.RectDraw.Height);
				}
			}
		}

		/// <summary>
		/// Left and Right move to the nearest entry with an enabled command in that direction,
		/// without wrapping; at either end the key is not handled. With only a highlight, the
		/// highlight moves. With a popup open, that popup is disposed and the neighbour is opened
		/// with its first item selected. Down opens the highlighted item. Modifier bits are masked
		/// off first.
		/// </summary>
		private bool CheckForArrow(Keys keycode)
		{
			keycode &= Keys.KeyCode;
			if (_menuHighlightIdx >= 0 || _menuOpenIdx >= 0)
			{
				int currentMenu = (_menuHighlightIdx >= 0) ? _menuHighlightIdx : _menuOpenIdx;
				if (keycode.Equals(Keys.Right))
				{
					for (int i = currentMenu + 1; i < _drawInfos.Count; i++)
					{
						DrawInfo newFile = (DrawInfo)_drawInfos[i];
						if (newFile.MenuCmd != null && newFile.MenuCmd.Enabled)
						{
							if (_menuHighlightIdx >= 0)
							{
								((DrawInfo)_drawInfos[_menuHighlightIdx]).Highlight = false;
								newFile.Highlight = true;
								_menuHighlightIdx = i;
							}
							else
							{
								if (_curChildMenu != null)
								{
									_curChildMenu.Dispose();
									_curChildMenu = null;
								}
								((DrawInfo)_drawInfos[_menuOpenIdx]).Selected = false;
								OpenMenu(i, true);
							}
							paint();
							return true;
						}
					}
				}
				else if (keycode.Equals(Keys.Left))
				{
					for (int i = currentMenu - 1; i >= 0; i--)
					{
						DrawInfo newFile = (DrawInfo)_drawInfos[i];
						if (newFile.MenuCmd != null && newFile.MenuCmd.Enabled)
						{
							if (_menuHighlightIdx >= 0)
							{
								((DrawInfo)_drawInfos[_menuHighlightIdx]).Highlight = false;
								newFile.Highlight = true;
								_menuHighlightIdx = i;
							}
							else
							{
								if (_curChildMenu != null)
								{
									_curChildMenu.Dispose();
									_curChildMenu = null;
								}
								((DrawInfo)_drawInfos[_menuOpenIdx]).Selected = false;
								OpenMenu(i, true);
							}
							paint();
							return true;
						}
					}
				}
				else if (keycode.Equals(Keys.Down))
				{
					if (_menuHighlightIdx >= 0)
					{
						OpenMenu(_menuHighlightIdx, true);
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// A click outside the bar clears a keyboard highlight; clicks inside are left to the mouse
		/// handlers. The caller ignores the result.
		/// </summary>
		private bool CheckEndFocus(Message msg)
		{
			Point position = PointToClient(Control.MousePosition);
			if (ClientRectangle.Contains(position.X, position.Y)) return false;
			if (_menuHighlightIdx < 0) return false;
			DeselectAll();
			return true;
		}

		/// <summary>
		/// The whole key value is compared, so Enter or Escape with a modifier held does not match.
		/// Enter runs a highlighted leaf command after clearing the bar, or opens its submenu with
		/// the first item selected. Escape drops the highlight.
		/// </summary>
		private bool CheckKeys(Keys keycode)
		{
			switch (keycode)
			{
				case Keys.Enter:
				{
					MenuCmd mc = null;
					if (_menuHighlightIdx >= 0)
					{
						mc = ((DrawInfo)_drawInfos[_menuHighlightIdx]).MenuCmd;
						if (mc.MenuCmds.Count == 0)
						{
							DeselectAll();
							mc.OnClick();
						}
						else
						{
							OpenMenu(_menuHighlightIdx, true);
						}
						return true;
					}
					else
					{
						return false;
					}
				}
				// Only the highlight state is handled here; an open popup receives keys through
				// WM_ONKEY instead.
				case Keys.Escape:
					if (_menuHighlightIdx >= 0)
					{
						DrawInfo diMenu = (DrawInfo)_drawInfos[_menuHighlightIdx];
						diMenu.Selected = false;
						diMenu.Highlight = false;
						_menuHighlightIdx = -1;
						_menuOpenIdx = -1;
						paint();
						return true;
					}
					else
					{
						return false;
					}
			}
			return false;
		}

		/// <summary>
		/// Opens the first enabled, non-separator item whose text marks c as its mnemonic. Callers
		/// pass the virtual-key code, which for letters equals the uppercase character, so pressing
		/// F matches "&amp;File".
		/// </summary>
		private bool CheckMnemonic(char c)
		{
			foreach (DrawInfo di in _drawInfos)
			{
				MenuCmd mc = di.MenuCmd;
				if (mc != null && mc.Enabled && !mc.Text.Equals("-"))
				{
					if (Control.IsMnemonic(c, mc.Text))
					{
						CloseAllChildren();
						DeselectAll();
						OpenMenu(_drawInfos.IndexOf(di), true);
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Depth-first search through the command tree. The first enabled match closes all popups
		/// and runs its click. A disabled command is skipped along with its whole subtree.
		/// </summary>
		private bool CheckShortcut(Shortcut sc, MenuCmdCollection mcc)
		{
			foreach (MenuCmd mc in mcc)
			{
				if (mc.Enabled && !mc.Text.Equals("-"))
				{
					if (mc.Shortcut.Equals(sc))
					{
						CloseAllChildren();
						DeselectAll();
						mc.OnClick();
						return true;
					}
					else if (CheckShortcut(sc, mc.MenuCmds))
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Defers the open to a 1 ms timer tick, so it runs after the current message has been
		/// handled. Until then OpenMenu ignores other requests.
		/// </summary>
		private void DelayedOpenMenu(int menuIdx, bool selectFirst)
		{
			_fWaitForDelayedMenu = true;
			_nDelayedMenuIdx = menuIdx;
			_fDelayedSelectFirst = selectFirst;
			_timerDelayedOpen.Interval = 1;
			_timerDelayedOpen.Start();
		}

		/// <summary>
		/// Paints one entry: first the background for the selected or highlight state, then the
		/// chevron image or the text. Hidden commands and entries without a command are skipped,
		/// except the chevron.
		/// </summary>
		private void DrawCmd(Graphics g, DrawInfo di)
		{
			MenuCmd mc = di.MenuCmd;
			if (di.Chevron == false)
				if (mc == null || !mc.Visible)
					return;
			PointF point = new PointF(di.RectDraw.X + _gapLeft, (float)di.RectDraw.Y + _gapTop);
			// Selected means the item's popup is open or it is being tracked. Disabled selected
			// items get no background.
			if (di.Selected && (di.Chevron || di.MenuCmd.Enabled))
			{
				if (_style == MenuStyle.OfficeXP)
				{
					SolidBrush hlBrush = new SolidBrush(_selectedBackColor);

					// The selected tab is outlined on three sides only, leaving open the side that
					// faces the popup: the bottom when it opened below, the top when it opened
					// above.
					if (Direction.Equals(Orientation.Horizontal))
					{
						Rectangle rCell = new Rectangle(
							di.RectDraw.Left,
							di.RectDraw.Y + 2,
							di.RectDraw.Width - 2, di.RectDraw.Height - 2);
						g.FillRectangle(hlBrush, rCell);
						Pen pen = new Pen(SystemColors.ControlDark);
						if (_fDown)
						{
							g.DrawLine(pen, 
								di.RectDraw.Left, di.RectDraw.Y + 2,
								di.RectDraw.Left, di.RectDraw.Bottom);
							g.DrawLine(pen, 
								di.RectDraw.Right - 2, di.RectDraw.Y + 2,
								di.RectDraw.Right - 2, di.RectDraw.Bottom);
							g.DrawLine(pen, 
								di.RectDraw.Left, di.RectDraw.Y + 2,
								di.RectDraw.Right - 2, di.RectDraw.Y + 2);
						}
						else
						{
							g.DrawLine(pen, 
								di.RectDraw.Left, di.RectDraw.Top,
								di.RectDraw.Left, di.RectDraw.Bottom - 2);
							g.DrawLine(pen, 
								di.RectDraw.Right - 2, di.RectDraw.Top,
								di.RectDraw.Right - 2, di.RectDraw.Bottom - 2);
							g.DrawLine(pen, 
								di.RectDraw.Left, di.RectDraw.Bottom - 2,
								di.RectDraw.Right - 2, di.RectDraw.Bottom - 2);
						}
						pen.Dispose();
						hlBrush.Dispose();
					}
					else
					{
						Pen pen = new Pen(SystemColors.ControlDark);

						// Vertical bars leave open the side facing the popup: the right edge when
						// it opened to the right, the left edge otherwise.
						if (_fRight == true)
						{
							// Right
							Rectangle rCell = new Rectangle(
								di.RectDraw.Left + 2,
								di.RectDraw.Y + 2,
								di.RectDraw.Width - 2, di.RectDraw.Height - 4);
							g.FillRectangle(hlBrush, rCell);
							g.DrawLine(pen, 
								di.RectDraw.Left + 2, di.RectDraw.Y + 2,
								di.RectDraw.Right, di.RectDraw.Y + 2);
							g.DrawLine(pen, 
								di.RectDraw.Left + 2, di.RectDraw.Y + 2,
								di.RectDraw.Left + 2, di.RectDraw.Bottom - 2);
							g.DrawLine(pen, 
								di.RectDraw.Left + 2, di.RectDraw.Bottom - 2,
								di.RectDraw.Right, di.RectDraw.Bottom - 2);
						}
						else
						{
							// Left
							Rectangle rCell = new Rectangle(
								di.RectDraw.Left,
								di.RectDraw.Y + 2,
								di.RectDraw.Width - 2, di.RectDraw.Height - 4);
							g.FillRectangle(hlBrush, rCell);
							g.DrawLine(pen, 
								di.RectDraw.Left, di.RectDraw.Y + 2,
								di.RectDraw.Right - 2, di.RectDraw.Y + 2);
							g.DrawLine(pen, 
								di.RectDraw.Right - 2, di.RectDraw.Y + 2,
								di.RectDraw.Right - 2, di.RectDraw.Bottom - 2);
							g.DrawLine(pen, 
								di.RectDraw.Left, di.RectDraw.Bottom - 2,
								di.RectDraw.Right - 2, di.RectDraw.Bottom - 2);
						}
						pen.Dispose();
						hlBrush.Dispose();
					}
				}
				else
				{
					SolidBrush hlBrush = new SolidBrush(_highlightBackColor);
					g.FillRectangle(hlBrush, di.RectDraw);
					hlBrush.Dispose();
				}
			}
			else if (di.Highlight && (di.Chevron || di.MenuCmd.Enabled))
			{
				SolidBrush hlBrush = new SolidBrush(_highlightBackColor);
				// The highlight state is a filled, outlined cell inset two pixels from the top and
				// bottom, and also from the left on a vertical bar.
				if (_style == MenuStyle.OfficeXP)
				{
					Pen pen = new Pen(ControlPaint.Dark(BackColor));
					Rectangle rCell = new Rectangle(
						di.RectDraw.Left,
						di.RectDraw.Y + 2,
						di.RectDraw.Width - 2, di.RectDraw.Height - 4);
					if (Direction.Equals(Orientation.Vertical))
					{
						rCell.X += 2;
						rCell.Width -= 2;
					}
					g.FillRectangle(hlBrush, rCell);
					g.DrawRectangle(pen, rCell);
					pen.Dispose();
				}
				else
				{
					g.FillRectangle(hlBrush, di.RectDraw);
				}
				hlBrush.Dispose();
			}
			if (di.Chevron)
			{
				g.DrawImageUnscaled(bmpChevron, Methods.CenteredRect(di.RectDraw, bmpChevron.Width, bmpChevron.Height));
			}
			else
			{
				if (base.Enabled && mc.Enabled)
				{
					// Text colour precedence is selected, then highlight, then the normal
					// ForeColor.
					using (SolidBrush textBrush = new SolidBrush(di.Selected ? _selectedTextColor : di.Highlight ? _highlightTextColor : ForeColor))
						g.DrawString(mc.Text, Font, textBrush, point, _stringFormat);
				}
				else
				{
					// Disabled text is drawn twice, white shifted one pixel down and right and
					// then gray on top, which gives an engraved look. The layout rectangle removes
					// the padding so the text stays inside the item.
					RectangleF layoutRect = new RectangleF(point.X, point.Y, 
						di.RectDraw.Width - _gapLeft - _gapRight,
						di.RectDraw.Height - _gapTop - _gapBottom);
					RectangleF ghostRect = layoutRect;
					ghostRect.Offset(1, 1);
					g.DrawString(mc.Text, Font, Brushes.White, ghostRect, _stringFormat);
					SolidBrush grayBrush = new SolidBrush(SystemColors.GrayText);
					try
					{
						g.DrawString(mc.Text, Font, grayBrush, layoutRect, _stringFormat);
					}
					finally
					{
						if (grayBrush != null)
							grayBrush.Dispose();
					}
				}
			}
		}

		/// <summary>
		/// Returns the position in _drawInfos of the first command or chevron entry containing the
		/// client point, or -1 if none does.
		/// </summary>
		private int IndexFromPoint(int x, int y)
		{
			int i = 0;
			foreach (DrawInfo di in _drawInfos)
			{
				if (di.MenuCmd != null || di.Chevron)
				        if (di.RectDraw.Contains(x, y))
				                return i;
				i++;
			}
			return -1;
		}

		private bool NoRoom()
		{
			return !(Width > 0 && Height > 0);
		}

		/// <summary>
		/// Clears the bar's state first, then runs the command stored in SelectedItem, if any.
		/// </summary>
		private void OnMenuItemSelected()
		{
			DeselectAll();
			if (_menuSelected != null)
			{
				_menuSelected.OnClick();
			}
		}
		
		/// <summary>
		/// Forces pending drawing on the bar's window to complete before a popup is created.
		/// </summary>
		private void FlushGdi()
		{
			Graphics grfx = Graphics.FromHwnd(this.Handle);
			grfx.Flush(FlushIntention.Sync);
			grfx.Dispose();
		}

		/// <summary>
		/// Marks item idx as open and clears the highlight. An item with no subcommands is only
		/// marked selected and repainted. Otherwise a PopupMenu is built, coloured, positioned on
		/// the monitor and shown on the next timer tick. The chevron entry opens a popup listing
		/// _menuCmdsMore.
		/// </summary>
		private void OpenMenu(int idx, bool fSelectFirst)
		{
			if (_fWaitForDelayedMenu)
				return;
			FlushGdi();
			_menuOpenIdx = idx;
			_menuHighlightIdx = -1;
			DrawInfo di = (DrawInfo)_drawInfos[idx];
			// In OfficeXP style the popup anchors two pixels up, so it overlaps the bottom of the
			// tab.
			int y = (_style == MenuStyle.OfficeXP) ? 
				di.RectDraw.Bottom - 2 : 
				di.RectDraw.Bottom;
			Point location = new Point(di.RectDraw.Left, y);
			location = PointToScreen(location);
			MenuCmd mc = di.MenuCmd;
			if (!di.Chevron)
				if (mc == null)
					return;
				else if (mc.MenuCmds.Count == 0)
				{
					di.Selected = true;
					di.Highlight = false;
					paint();
					return;
				}

			di.Selected = true;
			di.Highlight = false;
			_pm = new PopupMenu(location, this);
			_pm.SelectFirst = fSelectFirst;
			if (di.Chevron)
			{
				_pm.MenuCmds = _menuCmdsMore;
			}
			else
			{
				// OnPopup runs before the subcommands are read, so handlers can still change them.
				mc.OnPopup(mc); // give 'em a chance to change the menus
				_pm.MenuCmds = mc.MenuCmds;
			}
			if (_skin != null)
			{
				_pm.GalveVel = _skin;
			}
			else
			{
				_pm.BackColor = this.BackColor;
				_pm.ForeColor = this.ForeColor;
				_pm.HighlightBackColor = _highlightBackColor;
				_pm.HighlightTextColor = _highlightTextColor;
				_pm.SelectedBackColor = _selectedBackColor;
				_pm.SelectedTextColor = _selectedTextColor;
				_pm.Font = _font;
			}
			if (!di.Chevron)
			{
				_pm.LabelBackColor = mc.LabelBackColor;
				_pm.LabelFont = mc.LabelFont;
				_pm.LabelText = mc.LabelText;
				_pm.LabelTextColor = mc.LabelTextColor;
				_pm.LabelTextUpright = mc.LabelTextUpright;
			}
			_pm.Style = _style;
			_pm.Vertical =  Direction.Equals(Orientation.Vertical);
			// A MultiMedia already set on the popup is kept; otherwise the bar's own is passed on.
			if (_pm.MultiMedia == null)
				_pm.MultiMedia = _multiMedia;
			_curChildMenu = _pm;

			Size size = _pm.Size;
			Screen screen = Screen.FromHandle(Handle);
			Rectangle monitor = screen.Bounds;
			if (Direction.Equals(Orientation.Horizontal))
			{
				_fDown = true;
				bool Check = false;
				int _y = (_style == MenuStyle.OfficeXP) ?
					di.RectDraw.Top + 2 :
					di.RectDraw.Top;
				Point _location = new Point(di.RectDraw.Left, _y);
				_location = PointToScreen(_location);
				// location is the anchor below the item and _location the one at its top. The
				// popup flips above only when it overflows the monitor bottom and the space above
				// the item is at least its height.
				if (location.Y + size.Height > monitor.Bottom &&
				    _location.Y - monitor.Top >= size.Height)
				{
					_fDown = false;
					Check = true;
					_location.Y -= size.Height;
					if (_style == MenuStyle.OfficeXP)
						_location.Y += 4;
				}
				_lShift = 0;
				if (location.X + size.Width > monitor.Right)
				{
					// Shifts the popup left by the overflow: an anchor at X 1800, a popup 200 wide
					// and a monitor right edge at 1920 give _lShift 80 and X 1720.
					_lShift = location.X + size.Width - monitor.Right;
					location.X -= _lShift;
					_location.X -= _lShift;
					Check = true;
				}
				// The position is reassigned only when it changed; otherwise the popup keeps the
				// location passed to its constructor.
				if (Check)
					_pm.Location = (_fDown) ? location : _location;
				_pm.Down = _fDown;
			}
			else
			{
				_fRight = true;
				int x = (_style == MenuStyle.OfficeXP) ?
					di.RectDraw.Right : 
					di.RectDraw.Right - 2;

				Point _location = new Point(x, di.RectDraw.Top);
				_location = PointToScreen(_location);
				if (_location.X + size.Width > monitor.Right)
				{
					// The popup flips to the left of the item only when there is room left of
					// screen x = 0. The new X subtracts the item width and popup width, less four
					// pixels of overlap.
					if (_location.X - di.RectDraw.Width - size.Width >= 0)
					{
						_fRight = false;
						_location.X = _location.X - (di.RectDraw.Width + size.Width - 4);
					}
				}
				_vShift = 0;
				if (_location.Y + size.Height > monitor.Bottom)
				{
					_vShift = _location.Y + size.Height - monitor.Bottom;
					_location.Y -= _vShift;
				}
				_pm.Location = _location;
				_pm.Right = _fRight;
			}
			paint();
			// Showing from a timer tick lets the repaint above happen before the popup appears.
			_timerShow.Interval = 1;
			_timerShow.Start();
		}
		
		/// <summary>
		/// Designer convention: the colour is written to generated code only when it differs from
		/// its default.
		/// </summary>
		private bool ShouldSerializeHighlightBackColor()
		{
			return !_highlightBackColor.Equals(SystemColors.Highlight);
		}

		private bool ShouldSerializeHighlightTextColor()
		{
			return !_highlightTextColor.Equals(SystemColors.MenuText);
		}

		private bool ShouldSerializeSelectedBackColor()
		{
			return !_selectedBackColor.Equals(SystemColors.Highlight);
		}

		private bool ShouldSerializeSelectedTextColor()
		{
			return !_selectedTextColor.Equals(SystemColors.MenuText);
		}

		protected override void WndProc(ref Message m)
		{
			switch (m.Msg)
			{
				// A popup item click is deferred twice: a 20 ms one-shot timer posts
				// WM_MENU_ITEM_SELECTED, which then runs OnMenuItemSelected.
				case WinApi.WM_POPUP_ITEM_CLICKED:
					Timer tm = new Timer();
					tm.Interval = 20;
					tm.Tick += new EventHandler(tm_Tick);
					tm.Start();
					m.Result = IntPtr.Zero;
					return;

				case WinApi.WM_SHOW_POPUP:
					_pm.Show();
					m.Result = IntPtr.Zero;
					return;

				case WinApi.WM_MENU_ITEM_SELECTED:
					OnMenuItemSelected();
					m.Result = IntPtr.Zero;
					return;

				default:
					base.WndProc(ref m);
					return;
			}
		}

		/// <summary>
		/// Only the left button acts. Clicking an empty area clears the open mark. Clicking the
		/// open item again closes its popup and leaves it highlighted. Clicking another enabled
		/// item opens it without selecting a first entry. Clicking a disabled item does nothing.
		/// </summary>
		private void DalriViaBar_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left)
				return;

			int idx = IndexFromPoint(e.X, e.Y);
			if (idx < 0)
			{
				if (_menuOpenIdx >= 0)
				{
					((DrawInfo)_drawInfos[_menuOpenIdx]).Selected = false;
					_menuOpenIdx = -1;
					paint();
				}
				return;
			}
			DrawInfo di = (DrawInfo)_drawInfos[idx];

			if(idx == _menuOpenIdx)
			{
				if (!di.Chevron && !di.MenuCmd.Enabled)
				{
					di.Selected = false;
					_menuOpenIdx = -1;
					return;
				}
				if (_curChildMenu != null)
				{
					_curChildMenu.Dispose();
					_curChildMenu = null;
				}
				di.Selected = false;
				di.Highlight = true;
				_menuHighlightIdx = idx;
				_menuOpenIdx = -1;
				paint();
			}
			else
			{
				if (!di.Chevron && !di.MenuCmd.Enabled) return;
				OpenMenu(idx, false);
			}
		}

		/// <summary>
		/// Hover highlight is dropped on leave, but an open item stays selected. The bar also posts
		/// WM_KILLFOCUS to itself.
		/// </summary>
		private void DalriViaBar_MouseLeave(object sender, EventArgs e)
		{
			if (_menuHighlightIdx >= 0)
			{
				((DrawInfo)_drawInfos[_menuHighlightIdx]).Highlight = false;
				_menuHighlightIdx = -1;
				paint();
				WinApi.PostMessage(Handle, WinApi.WM_KILLFOCUS, 0, 0);
			}
		}

		/// <summary>
		/// While a popup is open, moving onto another enabled item opens that item instead, and
		/// moving onto a disabled item marks it selected without a popup. Staying on the open item
		/// changes nothing. Otherwise the hover highlight follows the pointer, and the bar repaints
		/// only when an enabled item or the chevron changed state.
		/// </summary>
		private void DalriViaBar_MouseMove(object sender, MouseEventArgs e)
		{
			int previousIdx = -1;
			int idx = IndexFromPoint(e.X, e.Y);
			bool fNeedRepaint = false;
			if (_menuOpenIdx >= 0)
			{
				if (idx != _menuOpenIdx)
				{
					((DrawInfo)_drawInfos[_menuOpenIdx]).Selected = false;
					
					if (((DrawInfo)_drawInfos[_menuOpenIdx]).Chevron || ((DrawInfo)_drawInfos[_menuOpenIdx]).MenuCmd.Enabled == true)
						fNeedRepaint = true;
					previousIdx = _menuOpenIdx;
					_menuOpenIdx = -1;
					if (idx >= 0)
					{
						if (((DrawInfo)_drawInfos[idx]).Chevron || ((DrawInfo)_drawInfos[idx]).MenuCmd.Enabled == true)
						{
							OpenMenu(idx, false);
							fNeedRepaint = true;
							return;
						}
						else if (previousIdx >= 0)
						{
							_menuOpenIdx = idx;
							((DrawInfo)_drawInfos[_menuOpenIdx]).Selected = true;
						}
					}
				}
				else
					return;
			}
				
			// Reached when no popup is open or the pointer left the open item; idx may be -1,
			// which clears the highlight.
			if (idx != _menuHighlightIdx)
			{
				if (_menuHighlightIdx >= 0)
				{
					((DrawInfo)_drawInfos[_menuHighlightIdx]).Highlight = false;
					if (((DrawInfo)_drawInfos[_menuHighlightIdx]).Chevron || ((DrawInfo)_drawInfos[_menuHighlightIdx]).MenuCmd.Enabled == true)
					{
                        fNeedRepaint = true;
					}
				}
				if (idx >= 0)
				{
					((DrawInfo)_drawInfos[idx]).Highlight = true;
					if (((DrawInfo)_drawInfos[idx]).Chevron || ((DrawInfo)_drawInfos[idx]).MenuCmd.Enabled == true)
					{
						fNeedRepaint = true;
					}
				}
				_menuHighlightIdx = idx;
			}
			if (fNeedRepaint) paint();
		}

		private void DalriViaBar_HandleCreated(object sender, EventArgs e)
		{
			// Double buffering and all-user painting are enabled once the window exists, which
			// avoids flicker from Refresh.
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			UpdateStyles();
		}

		private void DalriViaBar_Paint(object sender, PaintEventArgs e)
		{
			paint(e.Graphics);
		}

		private void DalriViaBar_SizeChanged(object sender, EventArgs e)
		{
			if (NoRoom()) return;
			// The open and highlight indices are cleared before rebuilding, because items may move
			// or disappear after a resize.
			DeselectAll();
			CalcMenuRects();
			paint();
		}

		private void menuCmdsCleared(object sender)
		{
			// Every change to the collection rebuilds the whole layout and repaints.
			CalcMenuRects();
			paint();
		}

		private void menuCmdsChanged(object sender, MenuCmdCollectionArgs e)
		{
			CalcMenuRects();
			paint();
		}

		private void menuCmdsInserted(object sender, MenuCmdCollectionArgs e)
		{
			CalcMenuRects();
			paint();
		}

		private void menuCmdsRemoved(object sender, MenuCmdCollectionArgs e)
		{
			CalcMenuRects();
			paint();
		}

		private void paint()
		{
			// Refresh invalidates and redraws right away, so every paint path goes through the
			// Paint event and paint(Graphics).
			Refresh();
		}

		private void paint(Graphics g)
		{
			// Skipped when the control has no area, during initialisation or inside ApplySkin.
			// After the background fill, a null collection leaves the bar empty.
			if (NoRoom()) return;
			if (_fBeginInit || _fInApplySkin) return;
			ApplySkin();
			using (SolidBrush bkBrush = new SolidBrush(BackColor))
				g.FillRectangle(bkBrush, ClientRectangle);
			if (_menuCmds == null)
				return;
			foreach (DrawInfo di in _drawInfos)
			{
				DrawCmd(g, di);
			}
			
		}

		private void timerShowTick(object sender, EventArgs e)
		{
			// Each timer is used one-shot: it is stopped in its own tick.
			_timerShow.Stop();
			_pm.Show();
		}

		private void _timerDelayedOpen_Tick(object sender, EventArgs e)
		{
			_timerDelayedOpen.Stop();
			// The pending flag must be cleared first, or OpenMenu would return at once.
			_fWaitForDelayedMenu = false;
			OpenMenu(_nDelayedMenuIdx, _fDelayedSelectFirst);
		}

		private void tm_Tick(object sender, EventArgs e)
		{
			// This timer is created per click in WndProc, so it is disposed here after posting.
			WinApi.PostMessage(Handle, WinApi.WM_MENU_ITEM_SELECTED, 0, 0);
			((Timer)sender).Stop();
			((Timer)sender).Dispose();
		}

		#endregion

		#region Properties (17)

		/// <summary>
		/// Gets the default size of the <see cref="DalriViaBar"/>.
		/// Default width is 100.
		/// </summary>
		protected override Size DefaultSize
		{
			get
			{
				// Only the width default changes; the height is replaced by CalcMenuRects anyway.
				return new Size(100, base.DefaultSize.Height);
			}
		}

		/// <summary>
		/// Gets or sets the orientation and the direction of menu bar.
		/// Default is <see cref="Orientation.Horizontal"/>.
		/// </summary>
		[Category("Appearance")]
		public Orientation Direction
		{
			get
			{
				return _direction;
			}
			set
			{
				// Switching direction rebuilds the layout, which also resizes the control.
				if (!_direction.Equals(value))
				{
					_direction = value;
					CalcMenuRects();
					paint();
				}
			}
		}

		/// <summary>
		/// Gets or sets the font of the text displayed by the <see cref="DalriViaBar"/>.
		/// </summary>
		[Category("Appearance")]
		public override Font Font {
			get {
				return base.Font;
			}
			set
			{
				// The row height follows the new font before the layout is rebuilt.
				if (!value.Equals(base.Font))
				{
					_font = value;
					base.Font = value;
					_rowHeight = _font.Height + _gapTop + _gapBottom + 1;
					CalcMenuRects();
					paint();
				}
			}
		}

		/// <summary>
		/// Gets or sets <see cref="GalveVel"/>.
		/// </summary>
		[DefaultValue(null)]
		public GalveVel GalveVel
		{
			get
			{
				return _skin;
			}
			set
			{
				// The skin is applied lazily by the next paint through ApplySkin.
				_skin = value;
				paint();
			}
		}

		/// <summary>
		/// Gets or sets the highlight background color.
		/// Default is <see cref="SystemColors.Highlight" />.
		/// </summary>
		[Category("Appearance")]
		public Color HighlightBackColor
		{
			get
			{
				return _highlightBackColor;
			}
			set
			{
				if (!value.Equals(_highlightBackColor))
				{
					_highlightBackColor = value;
					paint();
				}
			}
		}

		/// <summary>
		/// Gets or sets the highlight text color.
		/// Default is <see cref="SystemColors.MenuText" />.
		/// </summary>
		[Category("Appearance")]
		public Color HighlightTextColor
		{
			get
			{
				return _highlightTextColor;
			}
			set
			{
				if (!value.Equals(_highlightTextColor))
				{
					_highlightTextColor = value;
					paint();
				}
			}
		}

		/// <summary>
		/// Gets or sets the <see cref="MenuCmdCollection"/> 
		/// for <see cref="DalriViaBar"/>.
		/// </summary>
		[Category("Behavior")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)] 
		public MenuCmdCollection MenuCmds
		{
			get
			{
				return _menuCmds;
			}
			set
			{
				// The handlers move from the old collection to the new one. Removing with a new
				// delegate instance works because delegates compare by target and method. A null
				// collection leaves the old layout in place.
				if (_menuCmds != null)
				{
					_menuCmds.Cleared -= new SenderHandler(menuCmdsCleared);
					_menuCmds.Inserted -= new MenuCmdCollectionHandler(menuCmdsInserted);
					_menuCmds.Removed -= new MenuCmdCollectionHandler(menuCmdsRemoved);
					_menuCmds.MenuCmdChanged -= new MenuCmdCollectionHandler(menuCmdsChanged);
				}
				_menuCmds = value;
				if (_menuCmds != null)
				{
					_menuCmds.Cleared += new SenderHandler(menuCmdsCleared);
					_menuCmds.Inserted += new MenuCmdCollectionHandler(menuCmdsInserted);
					_menuCmds.Removed += new MenuCmdCollectionHandler(menuCmdsRemoved);
					_menuCmds.MenuCmdChanged += new MenuCmdCollectionHandler(menuCmdsChanged);
					CalcMenuRects();
				}
				paint();
			}
		}

		/// <summary>
		/// Gets or sets a value whether the horizontal orientation
		/// occupies one or more lines.
		/// Default is <c>false</c>.
		/// </summary>
		[DefaultValue(false)]
		[Category("Appearance")]
		public bool MultiLine
		{
			get
			{
				return _multiline;
			}
			set
			{
				if (_multiline != value)
				{
					_multiline = value;
					CalcMenuRects();
					paint();
				}
			}
		}

		/// <summary>
		/// Gets <see cref="MenuCmd"/> that corresponds 
		/// to the currently selected command.
		/// </summary>
		[Browsable(false)] 
		[DefaultValue(null)]
		public MenuCmd SelectedItem
		{
			get
			{
				return _menuSelected;
			}
			set
			{
				// OnMenuItemSelected reads this value when WM_MENU_ITEM_SELECTED arrives.
				_menuSelected = value;
			}
		}

		/// <summary>
		/// Gets the child menu currently opened by the 
		/// <see cref="DalriViaBar"/>.
		/// </summary>
		public IDalriVia ChildMenu
		{
			get
			{
				return _curChildMenu;
			}
		}

		/// <summary>
		/// Gets a value that indicates whether the 
		/// <see cref="DalriViaBar"/> class is the same
		/// class of this object.
		/// </summary>
		public bool IsDalriViaBar
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Gets a value that indicates whether the 
		/// <see cref="DalriViaBar"/> class is the same
		/// class of <see cref="PopupMenu"/>.
		/// </summary>
		public bool IsPopupMenu
		{
			get
			{
				return false;
			}
		}
		
		/// <summary>
		/// Gets or sets <see cref="MultiMedia"/> which can be showing
		/// by current <see cref="DalriViaBar"/>.
		/// </summary>
		[Browsable(false)] 
		[DefaultValue(null)]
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
		/// Gets and sets the background color when command is selected. 
		/// </summary>
		[Category("Appearance")]
		public Color SelectedBackColor
		{
			get
			{
				return _selectedBackColor;
			}
			set
			{
				if (!value.Equals(_selectedBackColor))
				{
					_selectedBackColor = value;
					paint();
				}
			}
		}

		/// <summary>
		/// Gets and sets the text color when command is selected. 
		/// </summary>
		[Category("Appearance")]
		public Color SelectedTextColor
		{
			get
			{
				return _selectedTextColor;
			}
			set
			{
				if (!value.Equals(_selectedTextColor))
				{
					_selectedTextColor = value;
					paint();
				}
			}
		}

		/// <summary>
		/// Gets and sets the <see cref="MenuStyle"/> 
		/// of <see cref="DalriViaBar"/>.
		/// Default is <see cref="MenuStyle.OfficeXP"/>.
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(MenuStyle.OfficeXP)]
		public MenuStyle Style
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
					CalcMenuRects();
					paint();
				}
			}
		}

		#endregion
		
		/// <summary>
		/// Walks down ChildMenu to the deepest open popup, then up ParentMenu, calling CloseChild
		/// on each parent. With bar → popup A → popup B, A closes B, then the bar closes A. The
		/// loop ends at the bar, whose ParentMenu is always null.
		/// </summary>
		private void CloseAllChildren()
		{
			if (_curChildMenu == null)
				return;
			IDalriVia menu = this;
			while (menu.ChildMenu != null)
				menu = menu.ChildMenu;
			menu = menu.ParentMenu;
			while (menu != null)
			{
				menu.CloseChild();
				menu = menu.ParentMenu;
			}
		}

		/// <summary>
		/// Disposes the open popup and turns its item back into the highlighted item, so keyboard
		/// navigation can continue from it.
		/// </summary>
		public void CloseChild()
		{
			if (_menuOpenIdx >= 0)
			{
				_curChildMenu.Dispose();
				_curChildMenu = null;
				DrawInfo diMenu = (DrawInfo)_drawInfos[_menuOpenIdx];
				diMenu.Highlight = true;
				_menuHighlightIdx = _menuOpenIdx;
				diMenu.Selected = false;
				_menuOpenIdx = -1;
				paint();
			}
		}
		
		/// <summary>
		/// x and y are screen coordinates.
		/// </summary>
		public bool ContainsPoint(int x, int y)
		{
			Point p = this.PointToClient(new Point(x, y));
			return ClientRectangle.Contains(p.X, p.Y);	
		}
		
		/// <summary>
		/// The child reference is dropped without disposing the popup.
		/// </summary>
		public void DeselectAll()
		{
			bool fNeedPaint = false;
			if (_menuOpenIdx >= 0)
			{
				((DrawInfo)_drawInfos[_menuOpenIdx]).Selected = false;
				_menuOpenIdx = -1;
				fNeedPaint = true;
			}
			if (_menuHighlightIdx >= 0)
			{
				((DrawInfo)_drawInfos[_menuHighlightIdx]).Highlight = false;
				_menuHighlightIdx = -1;
				fNeedPaint = true;
			}
			_curChildMenu = null;
			if (fNeedPaint) paint();
		}

		public IDalriVia ParentMenu
		{
			get
			{
				return _parentMenu;
			}
		}
		
		/// <summary>
		/// Given the popup's rectangle r, it draws a line in the selected back colour along the
		/// popup edge next to the bar, across the open tab's width, shifted by _lShift. This
		/// happens only for a horizontal OfficeXP bar. It returns the open tab's screen rectangle,
		/// or an empty rectangle when nothing is open.
		/// </summary>
		public Rectangle DrawOverlapBorder(Graphics g, Rectangle r)
		{
			if (_menuOpenIdx < 0)
				return new Rectangle(0, 0, 0, 0);
			
			Rectangle rMenu = ((DrawInfo)_drawInfos[_menuOpenIdx]).RectDraw;
			if (Direction.Equals(Orientation.Horizontal))
			{
				if (!_style.Equals(MenuStyle.OfficeXP))
					return new Rectangle(0, 0, 0, 0);
				Pen pen = new Pen(_selectedBackColor);
				int y = _fDown ? r.Top : r.Bottom - 1;
				g.DrawLine(pen, r.Left + 1 + _lShift, y, r.Left + rMenu.Width - 3 + _lShift, y);
				pen.Dispose();
			}
			return this.RectangleToScreen(rMenu);
		}
		
		/// <summary>
		/// p is in screen coordinates. A click on the open item's tab closes its popup and leaves
		/// the item highlighted; any other point returns false.
		/// </summary>
		public bool ProcessReflectedLeftMouseClick(Point p)
		{
			Point position = this.PointToClient(new Point(p.X, p.Y));
			int idx = IndexFromPoint(position.X, position.Y);
			if (idx >= 0 && idx == _menuOpenIdx)
			{
				_curChildMenu.ReleaseMouseCapture();
				_curChildMenu.Dispose();
				_curChildMenu = null;
				DrawInfo di = (DrawInfo)_drawInfos[idx];
				di.Selected = false;
				di.Highlight = true;
				_menuHighlightIdx = idx;
				_menuOpenIdx = -1;
				paint();
				return true;
			}
			else
			{
				return false;
			}
		}

		public bool ProcessReflectedKey(Keys key)
		{
			return CheckForArrow(key);
		}
		
		/// <summary>
		/// Takes screen coordinates and returns false only when the point is outside the bar.
		/// Moving onto another item disposes the current popup. A disabled item is marked open
		/// without a popup, and an enabled one opens through DelayedOpenMenu.
		/// </summary>
		public bool ProcessReflectedMouseMove(int x, int y)
		{
			bool fNeedPaint = false;
			Point position = this.PointToClient(new Point(x, y));
			if (!this.ClientRectangle.Contains(position))
				return false;

			int idx = IndexFromPoint(position.X, position.Y);
			if (idx >= 0 && idx != _menuOpenIdx)
			{
				if (_curChildMenu != null)
				{
					_curChildMenu.Dispose();
					_curChildMenu = null;
				}
				if (_menuOpenIdx >= 0)
				{
					((DrawInfo)_drawInfos[_menuOpenIdx]).Selected = false;
					fNeedPaint = true;
				}
				if (!((DrawInfo)_drawInfos[idx]).Chevron && !((DrawInfo)_drawInfos[idx]).MenuCmd.Enabled)
				{
					((DrawInfo)_drawInfos[idx]).Selected = true;
					if (fNeedPaint) 
						paint();
					_menuOpenIdx = idx;
					return true;
				}

				DelayedOpenMenu(idx, false);
			}
			return true;
		}			
		
		public bool PreFilterMessage(ref Message msg)
		{
			Form f = this.FindForm();
			// Messages are examined only while the bar's form is the active form, holds the focus
			// and the bar is enabled. Returning true stops the message from reaching its target.
			if (f != null && f == Form.ActiveForm && f.ContainsFocus && this.Enabled)
			{
				switch (msg.Msg)
				{
					case WinApi.WM_LBUTTONDOWN: case WinApi.WM_RBUTTONDOWN:
					case WinApi.WM_MBUTTONDOWN: case WinApi.WM_XBUTTONDOWN:
						// Mouse-down messages are never consumed; they only end a keyboard
						// highlight.
						CheckEndFocus(msg);
						break;


					case WinApi.WM_KEYDOWN: // process local shortcuts
						// While the bar is active, every key press is consumed. With a popup open,
						// the key goes to the deepest one as WM_ONKEY. With none open, the bar
						// tries arrows, then Enter and Escape, then shortcuts, then mnemonics if
						// something is highlighted.
						if (_menuOpenIdx >= 0 || _menuHighlightIdx >= 0)
						{
							if (_curChildMenu != null)
							{
								IDalriVia curPopup = _curChildMenu;
								while (curPopup.ChildMenu != null) curPopup = curPopup.ChildMenu;
								WinApi.PostMessage(curPopup.Handle, WinApi.WM_ONKEY, (uint)(int) msg.WParam, (uint)(int) msg.LParam);
							}
							else
							{
								bool isCtrl = ((WinApi.GetKeyState(WinApi.VK_CONTROL) & WinApi.KEY_PRESSED) != 0);
								bool isShift = ((WinApi.GetKeyState(WinApi.VK_SHIFT) & WinApi.KEY_PRESSED) != 0);
								Keys keyData = (Keys)(int) msg.WParam;
								// The modifier flags lie above the 16-bit key codes, so adding
								// equals OR: Ctrl+S gives 0x53 | 0x20053 = Keys.Control | Keys.S,
								// which is the value of Shortcut.CtrlS.
								keyData |= (((Keys)(int) msg.WParam) + (isCtrl ? (int) Keys.Control : 0) + (isShift ? (int) Keys.Shift : 0));
								bool fArrowNav = CheckForArrow(keyData);
								if (fArrowNav == false && CheckKeys(keyData) == false)
								{
									if (!CheckShortcut((Shortcut) keyData, _menuCmds))
									{
										if (_menuHighlightIdx >= 0)
											CheckMnemonic((char)(int)msg.WParam);
									}
								}
							}
							return true;
						}
						else
						{
							// With the bar inactive, only shortcuts are checked; unmatched keys
							// pass through.
							bool isCtrl = ((WinApi.GetKeyState(WinApi.VK_CONTROL) & WinApi.KEY_PRESSED) != 0);
							bool isShift = ((WinApi.GetKeyState(WinApi.VK_SHIFT) & WinApi.KEY_PRESSED) != 0);
							Keys keyData = (Keys)(int) msg.WParam;
							keyData |= (((Keys)(int) msg.WParam) + (isCtrl ? (int) Keys.Control : 0) + (isShift ? (int) Keys.Shift : 0));
							if (CheckShortcut((Shortcut) keyData, _menuCmds))
								return true;
						}
						break;

					case WinApi.WM_SYSKEYUP:
						// Releasing Alt highlights the first enabled non-separator item when no
						// popup is open, and the message still passes on.
						if ((int) msg.WParam == WinApi.VK_MENU)
						{
							if (_drawInfos.Count > 0)
							{
								if (_menuOpenIdx < 0)
								{
									foreach (DrawInfo di in _drawInfos)
									{
										if (!di.Separator && di.MenuCmd.Enabled == true)
										{
											di.Highlight = true;
											_menuHighlightIdx = _drawInfos.IndexOf(di);
											paint();
											return true;
										}
									}
								}
							}
						}
						return false;

					case WinApi.WM_SYSKEYDOWN:
						if (this.Enabled == true)
						{
							// Pressing Alt alone closes any open popups and passes the message on.
							if ((int) msg.WParam == WinApi.VK_MENU)
							{
								if (_curChildMenu != null)
								{
									CloseAllChildren();
								}
								break;
							}
							// Alt plus a key tries a shortcut with Keys.Alt added, then a
							// mnemonic: for Alt+F, Alt|F first, then the item whose text marks F.
							Shortcut keyData = (Shortcut) ((int) msg.WParam + (int) Keys.Alt);
							if (CheckShortcut(keyData, _menuCmds))
								return true;
							if (CheckMnemonic((char)(int)msg.WParam) == true)
								return true;
						}
						break;
				}
			}
			return false;
		}

	}
}
