/*
 * Draws and runs a pop-up menu as its own top-level window. The caller fills the command
 * collection and colours, then Show lays out the rows (CalcMenuRects), creates a topmost window
 * that does not take activation, and the window captures the mouse when shown. WndProc turns mouse
 * and key messages into changes of two indexes into the row list: the highlighted row and the row
 * whose submenu is open. Every change repaints through a double-buffered paint. Opening a submenu
 * creates a child PopupMenu with this menu as its parent and shows it on a short timer. A chosen
 * command travels up the parent chain through SelectedItem and SELECT_MENU_ITEM, and the root
 * closes itself before calling the command's OnClick.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using QuasaVan.Tools.Win32;

namespace QuasaVan.Tools
{
	/// <summary>
	/// Children and parents talk only through IDalriVia calls and window messages, so a parent may
	/// be a popup or a menu bar; the check and caret bitmaps and the sound player are static and
	/// shared by every instance.
	/// </summary>
	public class PopupMenu : NativeWindow, IDalriVia
	{
		#region Constants
		/// <summary>
		/// _gapBottom is added to every row height, both in CalcMenuRects and in the Font setter.
		/// </summary>
		protected const int _gapBottom = 4;
		protected const int _gapLeft = 3;
		protected const int _gapRight = 3;
		protected const int _gapTop = 3;
		protected const int _gapTotal = 6;
		/// <summary>
		/// _heightSeparator is the height of a separator row, the top offset of text inside a
		/// normal row, and part of every row height.
		/// </summary>
		protected const int _heightSeparator = 3;
		protected const int _widthChevron = 12;
		/// <summary>
		/// Width of the submenu caret column at the right edge; in Standard style the check column
		/// is also this wide.
		/// </summary>
		protected const int _widthSubmenu = 16;
		protected const int _widthSep = 15;
		#endregion

		#region Members
		/// <summary>
		/// Loaded once, by the first instance constructed, and shared by all menus; yellow pixels
		/// are made transparent.
		/// </summary>
		private static Bitmap bmpCheck;
		private static Bitmap bmpCheckHighlit;
		private static Bitmap bmpChevron;
		private static Bitmap bmpMore;
		private static Bitmap bmpRadio;
		private static Bitmap bmpRadioHighlit;
		private static Bitmap bmpSubmenu;
		private static Bitmap bmpSubmenuHighlit;
		/// <summary>
		/// Rebuilt by CalcMenuRects with one entry per visible command, one per "-" separator and
		/// at most one trailing chevron; _menuHighlightIdx and _menuOpenIdx are indexes into this
		/// list, and -1 means none.
		/// </summary>
		private ArrayList _drawInfos = new ArrayList(8);		// CDrawInfo structures for all commands
		private Bitmap _bmpVShadow;
		/// <summary>
		/// While true, CalcMenuRects returns at once, so property setters called before Show or
		/// before Size is read do no layout; Reset sets it again.
		/// </summary>
		private bool _fBeginInit = true;
		/// <summary>
		/// Lets Show skip layout when a setter or the Size getter has already computed it.
		/// </summary>
		private bool _fCalcsDone = false;
		/// <summary>
		/// _fDown, _fRight and _fVertical come from the owner through Down, Right and Vertical;
		/// DrawBackground uses them to choose which edge segment to paint over where the menu meets
		/// a menu bar.
		/// </summary>
		private bool _fDown = true;
		/// <summary>
		/// True once TrackMouseEvent has been armed; hover, leave and CloseChild clear it so that
		/// the next mouse move arms tracking again.
		/// </summary>
		private bool _fFirstMouseOver = false;
		private bool _fForceToFg = false;
		/// <summary>
		/// Set by arrow-key navigation and cleared by the next mouse move, so one stray move
		/// outside the menu after a key press does not drop the keyboard highlight.
		/// </summary>
		private bool _fIgnoreExternalMouseMove = false;
		/// <summary>
		/// Lets OnMouseLButtonUp act only after a left press inside this menu, so a release left
		/// over from the click that opened it selects nothing.
		/// </summary>
		private bool _fLButtonClicked = false;
		private bool _fRight = true;
		private bool _fSelectFirst = false;
		/// <summary>
		/// False until the first paint has drawn the shadow and captured the vertical strip; later
		/// paints leave the shadow alone.
		/// </summary>
		private bool _fShadowDrawn = false;
		private bool _fVertical = false;
		protected bool _labelTextUpright = true;
		private Brush _labelBackBrush;
		private Brush _labelTextBrush;
		protected Color _backColor = SystemColors.Menu;
		protected Color _foreColor = SystemColors.MenuText;
		protected Color _highlightBackColor = SystemColors.Highlight;
		protected Color _highlightTextColor = SystemColors.MenuText;
		protected Color _labelBackColor = SystemColors.Menu;
		protected Color _labelTextColor = SystemColors.MenuText;
		protected Color _selectedBackColor = SystemColors.Highlight;
		protected Color _selectedTextColor = SystemColors.MenuText;
		/// <summary>
		/// Black at alpha 32 of 255, so the shadow only darkens what lies under it.
		/// </summary>
		private Color _shadowColor = Color.FromArgb(32, Color.Black);
		protected GalveVel _skin;
		private IntPtr _hCursor = IntPtr.Zero;
		protected Font _font = SystemInformation.MenuFont;
		protected Font _labelFont = SystemInformation.MenuFont;
		/// <summary>
		/// Both shadow sizes are reset by CalcMenuRects: 4 in OfficeXP style, 0 in Standard style.
		/// </summary>
		private int _heightShadow = 4;
		private int _menuHighlightIdx = -1;				// index of highlighted CDrawInfo
		private int _menuOpenIdx = -1;					// index of opened CDrawInfo
		/// <summary>
		/// Start value only; CalcMenuRects replaces it with a measured height.
		/// </summary>
		private int _rowHeight = 20;
		private int _widthCheck = 28;
		private int _widthLabel = 24;
		private int _widthShadow = 4;
		protected MenuCmdCollection _menuCmds = new MenuCmdCollection();
		protected MenuStyle _style = MenuStyle.OfficeXP;
		private IDalriVia _curChildMenu = null;
		private IDalriVia _parentMenu = null;
		private int _heightMenu;
		private int _leftCheck;
		private int _leftShortcut;
		private int _leftSubmenu;
		private int _leftText;
		private int _widthMenu;
		private int _widthShortcut;
		private MenuCmd _menuSelected;					// remembers menu item selected, if any
		/// <summary>
		/// The parent's screen rectangle in this menu's client coordinates, set in DrawBackground
		/// and used by DrawShadow to leave out the part where the parent overlaps.
		/// </summary>
		private Rectangle _parentRect = new Rectangle(0, 0, 0, 0);
		protected object _tag;
		protected Point _location;
		/// <summary>
		/// Static, so setting MultiMedia on any menu changes the sound player for every menu.
		/// </summary>
		protected static MultiMedia _multiMedia;
        protected string _labelText = "";
		/// <summary>
		/// The most recently created child; timerShowTick shows it.
		/// </summary>
		private PopupMenu _pm = null;
		/// <summary>
		/// _rectScreen, _rectWnd and _rectClient are set in Show. _rectScreen is the window's
		/// screen position, _rectWnd the whole window including the shadow, and _rectClient the
		/// menu face without the shadow.
		/// </summary>
		private Rectangle _rectClient;
		private Rectangle _rectHShadow;
		private Rectangle _rectVShadow;
		private Rectangle _rectScreen;
		private Rectangle _rectWnd;
		private StringFormat _stringFormat = new StringFormat();
		private StringFormat _shortcutFormat = new StringFormat();
		/// <summary>
		/// Delays showing a new child until OpenSubmenu has finished and this menu has repainted.
		/// </summary>
		private System.Windows.Forms.Timer _timerShow = new System.Windows.Forms.Timer();
		#endregion Members
			
		#region Constructors
		/// <summary>
		/// Builds a root menu with no parent at the screen origin; set Location before Show.
		/// </summary>
		public PopupMenu()
		{
			InternalConstructor(new Point(0,0), null);
		}
		public PopupMenu(Point location, IDalriVia parent)
		{
			// A non-null parent makes this a submenu that reports selection and closing to that
			// parent.
			InternalConstructor(location, parent);
		}

		private void InternalConstructor(Point location, IDalriVia parent)
		{
			_parentMenu = parent;
			_location = location;
			// Shows the ampersand-marked mnemonic underline in item text.
			_stringFormat.HotkeyPrefix = HotkeyPrefix.Show;
			_shortcutFormat.LineAlignment = StringAlignment.Far;
			// Only the first instance loads the shared bitmaps; later instances reuse them.
			if (bmpCheck == null)
			{
				Assembly myAssembly = Assembly.GetAssembly(typeof(PopupMenu));
				Stream myStream;
				myStream = myAssembly.GetManifestResourceStream("QuasaVan.Tools.Resources.MenuCheck.bmp");
				bmpCheck = new Bitmap(myStream);
				bmpCheck.MakeTransparent(Color.Yellow);
				myStream = myAssembly.GetManifestResourceStream("QuasaVan.Tools.Resources.MenuCheckHighlit.bmp");
				bmpCheckHighlit = new Bitmap(myStream);
				bmpCheckHighlit.MakeTransparent(Color.Yellow);
				myStream = myAssembly.GetManifestResourceStream("QuasaVan.Tools.Resources.MenuMore.bmp");
				bmpMore = new Bitmap(myStream);
				bmpMore.MakeTransparent(Color.Yellow);
				myStream = myAssembly.GetManifestResourceStream("QuasaVan.Tools.Resources.MenuRadio.bmp");
				bmpRadio = new Bitmap(myStream);
				bmpRadio.MakeTransparent(Color.Yellow);
				myStream = myAssembly.GetManifestResourceStream("QuasaVan.Tools.Resources.MenuRadioHighlit.bmp");
				bmpRadioHighlit = new Bitmap(myStream);
				bmpRadioHighlit.MakeTransparent(Color.Yellow);
				myStream = myAssembly.GetManifestResourceStream("QuasaVan.Tools.Resources.MenuSubmenu.bmp");
				bmpSubmenu = new Bitmap(myStream);
				bmpSubmenu.MakeTransparent(Color.Yellow);
				myStream = myAssembly.GetManifestResourceStream("QuasaVan.Tools.Resources.MenuSubmenuHighlit.bmp");
				bmpSubmenuHighlit = new Bitmap(myStream);
				bmpSubmenuHighlit.MakeTransparent(Color.Yellow);
				myStream =  myAssembly.GetManifestResourceStream("QuasaVan.Tools.Resources.Chevron.ico");
				bmpChevron = new Bitmap(myStream);
			}
			// Each instance keeps one handler for its own timer, so the timer can be restarted for
			// every submenu opened.
			_timerShow.Tick += new EventHandler(timerShowTick);
		}			
		#endregion

        #region Public Methods
        /// <summary>
		/// Reset menu to base
		/// </summary>
		public void Reset()
		{
			// Returns the menu to its state before Show, so layout waits again for Show or Size;
			// the row list and colours are left as they are.
			_fBeginInit = true;
			_fCalcsDone = false;
			_fDown = true;
			_fFirstMouseOver = false;
			_fIgnoreExternalMouseMove = false;
			_fShadowDrawn = false;
			_fVertical = false;

			_fLButtonClicked = false;
			_curChildMenu = null;
			_menuHighlightIdx = -1;
			_menuOpenIdx = -1;
			_menuSelected = null;
		}
		#endregion

		private string ShortcutToString(Shortcut shortcut)
		{
			// The low 16 bits hold the key code and the high bits the modifiers. Digit codes are
			// written out by hand, so Ctrl+D1 becomes "Ctrl+1"; modifiers are always written in
			// the order Shift, Ctrl, Alt.
			char c = (char) ((int) shortcut & 0x0ffff);
			if (c >= '0' && c <= '9')
			{
				string prefix = "";
				int mods = (int) ((int) shortcut & ~0x0ffff);
				if ((mods & (int) Keys.Shift) != 0)
					prefix += "Shift+";
				if ((mods & (int) Keys.Control) != 0)
					prefix += "Ctrl+";
				if ((mods & (int) Keys.Alt) != 0)
					prefix += "Alt+";

				return prefix + c;
			}
			// Other keys use the framework's Keys converter text.
			TypeConverter converter = TypeDescriptor.GetConverter(typeof(Keys));
			return converter.ConvertToString((Keys) shortcut);
		}
		
		/// <summary>
		/// Separators and disabled items are ignored. A submenu hands the choice to its parent and
		/// posts SELECT_MENU_ITEM so the parent passes it on, then closes itself; a menu with no
		/// parent closes and then runs the command's OnClick.
		/// </summary>
		private void SelectMenu(int idx)
		{
			DrawInfo di = (DrawInfo) _drawInfos[idx];
			if (di.Separator)
				return;

			MenuCmd menuCmd = di.MenuCmd;
			if (!menuCmd.Enabled)
				return;

			if (_parentMenu != null)
			{
				_parentMenu.SelectedItem = menuCmd;
				WinApi.PostMessage(_parentMenu.Handle, MM.SELECT_MENU_ITEM, 0, 0);
			}

			_menuSelected = menuCmd;
			DestroyMe();
			if (_parentMenu == null)
				menuCmd.OnClick();
		}
		public void Show()
		{
			// A frameless WS_POPUP window with no owner; the tool-window and topmost styles keep
			// it out of the taskbar and above other windows.
			CreateParams cp = new CreateParams();
			cp.Caption = "BranodexPopupMenu";
			cp.X = _location.X;
			cp.Y = _location.Y;
			cp.Parent = IntPtr.Zero;
			cp.Style = unchecked((int) WindowStyles.WS_POPUP);
			cp.ExStyle = unchecked((int)(WindowStylesEx.WS_EX_TOOLWINDOW | WindowStylesEx.WS_EX_TOPMOST));
			// Show enables layout, so setters called afterwards lay the menu out again at once.
			_fBeginInit = false;
			if (!_fCalcsDone)
				CalcMenuRects();
			cp.Width = _widthMenu;
			cp.Height = _heightMenu;

			// Example in OfficeXP style with a 172 by 80 layout: the window is 176 by 84, the
			// client 172 by 80, the vertical shadow (172,4,4,80) and the horizontal shadow
			// (4,80,168,4); both strips are offset by the shadow size, so the menu seems lit from
			// the top left.
			_rectScreen = new Rectangle(cp.X, cp.Y, _widthMenu, _heightMenu);
			_rectWnd = new Rectangle(0, 0, _widthMenu, _heightMenu);
			_rectClient = new Rectangle(0, 0, _widthMenu - _widthShadow, _heightMenu - _heightShadow);

			if (_widthShadow > 0)
				_rectVShadow = new Rectangle(_rectClient.Width, _heightShadow, _widthShadow, _rectWnd.Height - _heightShadow);
			if (_heightShadow > 0)
				_rectHShadow = new Rectangle(_widthShadow, _rectClient.Height, _rectWnd.Width - 2 * _widthShadow, _heightShadow);

			// Generate mouse tracking message for window under mouse to avoid mouse capture
			// confusion if we came as the result of a keypress in a window that didn't
			// capture mouse.
			IntPtr hWnd;
			Point ptCursor = Cursor.Position;
			hWnd = WinApi.WindowFromPoint(ptCursor.X, Cursor.Position.Y);
			if (hWnd != IntPtr.Zero)
			{
				WinApi.SendMessage(hWnd, WM.NCMOUSELEAVE, 0, 0);
				WinApi.SendMessage(hWnd, WM.MOUSELEAVE, 0, 0);
			}

			// The handle exists only from here, so PointToScreen and paint work only after Show.
			CreateHandle(cp);
			// SW_SHOWNOACTIVATE keeps focus in the owner window; WM_SHOWWINDOW then makes this
			// window capture the mouse.
			WinApi.ShowWindow(Handle, ShowWindowStyles.SW_SHOWNOACTIVATE);
			if (_fSelectFirst)				// usable as a context popup only
				WinApi.PostMessage(this.Handle, WM.KEYDOWN, (int) Keys.Down, 0);		// step into menu
			if (_multiMedia != null)
				_multiMedia.Play(SystemSound.MenuPopup);
			if (_fForceToFg)
				WinApi.SetForegroundWindow(this.Handle);

			if (!_hCursor.Equals(IntPtr.Zero))
				WinApi.SetCursor(_hCursor);
		}

		/// <summary>
		/// Measures all visible commands and lays out the columns and rows. Columns, left to right:
		/// label strip, check or icon, text, shortcut, submenu caret. Rows stack from y = 1 and
		/// each row takes the full width minus 2.
		/// </summary>
		private void CalcMenuRects()
		{
			if (_fBeginInit)
				return;

			_drawInfos.Clear();
			int widthTemp = 0;
			_widthShortcut = 0;

			Font boldFont = new Font(_font, FontStyle.Bold);
			using (Graphics g = Graphics.FromHwnd(Handle))
			{
				// Determine the height of a typical row
				SizeF size;

				// Assumption:  menu will be tallest character that exists in font
				size = g.MeasureString("Qp", _font);
				// Example: if "Qp" measures 15.3 pixels high, each row is 16 + 3 + 4 = 23 pixels.
				_rowHeight = (int) (size.Height + 1) + _heightSeparator + _gapBottom;
				SizeF rectLimit = new SizeF(600, 600);

				// Determine maximum text width for top level
				Font f;
				foreach (MenuCmd mc in _menuCmds)
				{
					f =  mc.Default ? boldFont : _font;
					if (mc.Visible)
					{
						int w1 = 0;
						int w2 = 0;
						// A "-" entry is a separator and reserves a fixed 21 pixels of text width.
						if (mc.Text.Equals("-"))
							w1 = 21;			// pseudo-Separator
						else
						{
							size = g.MeasureString(mc.Text, f, rectLimit, _stringFormat);
							// Text and shortcut widths are each padded by 1 plus 6 pixels; the
							// widest text and the widest shortcut set their columns.
							w1 = (int) (size.Width + 1) + 6;

							if (!mc.Shortcut.Equals(Shortcut.None))
							{
								size = g.MeasureString(ShortcutToString(mc.Shortcut), f, rectLimit, _stringFormat);
								w2 = (int) (size.Width + 1) + 6;
							}
						}
						if (widthTemp < w1)
							widthTemp = w1;
						if (_widthShortcut < w2)
							_widthShortcut = w2;
					}
				}

				_widthLabel = 0;
				// Standard style narrows the check column to 16 pixels and never draws the label
				// strip.
				if (_style.Equals(MenuStyle.Standard))
					_widthCheck = _widthSubmenu;
				else
				{
					_widthCheck = 28;
					if (!_labelText.Equals(""))
					{
						// Upright text is stacked one character per line, so the strip only needs
						// the width of one character; rotated text needs the height of one line.
						if (_labelTextUpright)
						{
							size = g.MeasureString("Q", _labelFont);
							_widthLabel = (int) (size.Width + 1) + 6;
						}
						else
						{
							size = g.MeasureString(_labelText, _labelFont);
							_widthLabel = (int) (size.Height + 1) + 6;
						}
					}
				}

				// Example: label 0, check 28, text 80, shortcut 40 give _leftCheck 1, _leftText
				// 32, _leftShortcut 115, _leftSubmenu 155 and a width of 0+28+6+80+40+16+2 = 172,
				// or 176 once the OfficeXP shadow is added.
				_leftCheck = 1 + _widthLabel;
				_leftText = _leftCheck + _widthCheck + 3;
				_leftShortcut = _leftText + widthTemp + 3;
				_leftSubmenu = _leftShortcut + _widthShortcut;
				_widthMenu = _widthLabel + _widthCheck + 6 + widthTemp + _widthShortcut + _widthSubmenu + 2;
				
				// cumulate menuitem y sizes
				int y = 1;
				_heightMenu = 2;

				IntPtr hWnd = IntPtr.Zero;
				if (_parentMenu != null)
					hWnd = _parentMenu.Handle;
				else
				{
					// Before Show there is no handle, so the menu is measured against the primary
					// screen.
					if (this.Handle != IntPtr.Zero)
						hWnd = this.Handle;
				}
				
				Rectangle rect;
				if (hWnd != IntPtr.Zero)
				{
					Screen sc = Screen.FromPoint(_location);
					rect = sc.Bounds;
				}
				else
					rect = Screen.PrimaryScreen.Bounds;
				foreach (MenuCmd mc in _menuCmds)
				{
					if (mc.Visible)
					{
						MenuCmd mc2;
						MenuCmdCollection mcc;	// This whole bit is to convert a MenuCmd collection to MenuCmdCollection
				

						// If we run out of room, put chevron in and give submenu remainder of items
						if ((_heightMenu + (2 * _rowHeight)) > rect.Height)
						{
							mc2 = new MenuCmd();
							mcc = new MenuCmdCollection();
							for (int j = _menuCmds.IndexOf(mc); j < _menuCmds.Count; j++)
								mcc.Add(_menuCmds[j]);
							mc2.MenuCmds = mcc;
							Rectangle rect2 = new Rectangle(0, y, _widthMenu - 2, _rowHeight);
							DrawInfo di = new DrawInfo(rect2, mc2);
							di.Chevron = true;
							_drawInfos.Add(di);
							_heightMenu += _rowHeight;
							break;
						}
						
						// turn line separators into pseudo-separators
						bool sep = false;
						Rectangle rectItem;
						// Separator rows are only 3 pixels high but still take a row entry, so
						// IndexFromPoint can return them.
						if (mc.Text.Equals("-"))
						{
							rectItem = new Rectangle(0, y, _widthMenu - 2, _heightSeparator);
							y += _heightSeparator;
							_heightMenu += _heightSeparator;
							sep = true;

						}
						else
						{
							rectItem = new Rectangle(0, y, _widthMenu - 2, _rowHeight);
							y += _rowHeight;
							_heightMenu += _rowHeight;
						}
						_drawInfos.Add(new DrawInfo(rectItem, mc, sep));
					}
				}

				// The shadow is added to the window size here, after the rows have been placed, so
				// the rows use only the client part.
				if (_style.Equals(MenuStyle.OfficeXP))
				{
					_widthShadow = 4;
					_heightShadow = 4;
					_widthMenu += _widthShadow;
					_heightMenu += _heightShadow;
				}
				else
				{
					_widthShadow = 0;
					_heightShadow = 0;
				}
			}
			boldFont.Dispose();
			_fCalcsDone = true;
		}

		/// <summary>
		/// Copies the vertical shadow strip from the buffer into a new bitmap for OnNcPaint to
		/// restore later; if BitBlt fails the bitmap is set to null and OnNcPaint skips its redraw.
		/// </summary>
		private void CaptureBitmap(Graphics g, ref Bitmap bmp, Rectangle rect)
		{
			bmp = new Bitmap(rect.Width, rect.Height);

			Graphics imgVShadow = Graphics.FromImage(bmp);
			IntPtr hdcVShadow = imgVShadow.GetHdc();
			IntPtr hdcSource = g.GetHdc();

			bool status = WinApi.BitBlt(
				hdcVShadow, 0, 0, _rectVShadow.Width, _rectVShadow.Height,
				hdcSource, _rectVShadow.X, _rectVShadow.Y, PatBltTypes.SRCCOPY);

			// Both device contexts are released before the bitmap can be used; a Graphics whose
			// HDC is held cannot be drawn on.
			g.ReleaseHdc(hdcSource);
			imgVShadow.ReleaseHdc(hdcVShadow);
			imgVShadow.Dispose();

			if (!status)
				bmp = null;
		}
		
		/// <summary>
		/// Order parent (if any) to close its menus
		/// </summary>
		private void DestroyMe()
		{
			// notify parent that we destroyed child (us).
			if (_parentMenu != null)
				WinApi.SendMessage(_parentMenu.Handle, MM.RESET_PARENT_MENU, 0, 0);
			// Sends RESET_PARENT_MENU to the parent before the window is destroyed, while the
			// parent handle can still be reached synchronously.
			DestroyHandle();
		}

		/// <summary>
		/// Lets go of the handle before the window is destroyed, as Windows does on WM_NCDESTROY.
		/// </summary>
		public override void DestroyHandle()
		{
			IntPtr hWnd = Handle;
			ReleaseHandle();
			WinApi.DestroyWindow(hWnd);
		}
		
		/// <summary>
		/// Paints the face and the grey border. In OfficeXP style it also paints the label strip,
		/// the check column in the control colour and, for a submenu of a menu bar, a line over the
		/// border where the menu meets the bar.
		/// </summary>
		private void DrawBackground(Graphics g, Rectangle rect)
		{
			SolidBrush brush = new SolidBrush(_backColor);
			g.FillRectangle(brush, rect);
			Pen pen = new Pen(SystemColors.ControlDark);
			g.DrawRectangle(pen, rect.Left, rect.Top, rect.Width - 1, rect.Height - 1);
			pen.Dispose();
			if (_style.Equals(MenuStyle.OfficeXP))
			{
				// fill in label
				if (!_labelText.Equals(""))
				{
					brush.Dispose();
					brush = new SolidBrush(_labelBackColor);
					Rectangle rect2 = new Rectangle(rect.Left+1, rect.Top + 1, _widthLabel, rect.Height - 2);
					g.FillRectangle(brush, rect2);
					brush.Dispose();
					brush = new SolidBrush(_labelTextColor);
					if (_labelTextUpright)
					{
						DrawUprightString(g, _labelText, _labelFont, rect2, brush, new StringFormat());
					}
					else
					{
						rect2.Height = rect2.Height - 3;
						StringFormat strFormat = new StringFormat();
						strFormat.FormatFlags = StringFormatFlags.DirectionVertical;
						GraphicsContainer gc = g.BeginContainer();
						// Translating by twice the strip's corner plus its size and then turning
						// 180 degrees maps the strip onto itself about its centre, so the vertical
						// text reads from bottom to top inside the same rectangle.
						g.TranslateTransform(rect2.Left * 2 + rect2.Width, rect2.Top * 2 + rect2.Height);
						g.RotateTransform(180);
						g.DrawString(_labelText, _labelFont, brush, rect2, strFormat);
						g.EndContainer(gc);
					}
				}

				// fill in where check marks are
				brush.Dispose();
				brush = new SolidBrush(SystemColors.Control);
				g.FillRectangle(brush, _leftCheck, rect.Top + 1, _widthCheck, rect.Height - 2);

				if (_parentMenu != null)
				{
					// The parent reports its screen rectangle; converted to client coordinates, it
					// lets DrawShadow leave out the overlap.
					_parentRect = _parentMenu.DrawOverlapBorder(g, rect);
					_parentRect = RectangleToClient(_parentRect);
					if (_parentMenu.IsDalriViaBar)
					{
						Pen pen2 = null;
						if (_fVertical)
						{
							if (_fRight)
							{
								if (_labelText.Equals(""))
									pen2 = new Pen(SystemColors.Control);
								else
									pen2 = new Pen(_labelBackColor);
								g.DrawLine(pen2, rect.Left, _parentRect.Y + 3, rect.Left, _parentRect.Bottom - 3);
							}

							else
							{
								pen2 = new Pen(this.BackColor);
								g.DrawLine(pen2, rect.Right - 1, _parentRect.Y + 3, rect.Right - 1, _parentRect.Bottom - 3);
							}
						}
						else
						{
							pen2 = new Pen(_backColor);
							// For a menu that drops below the bar the top border is covered; for
							// one that opens upward the bottom border is.
							int y = _fDown ? rect.Top + 1 : rect.Bottom - 2;
							g.DrawLine(pen2, _leftCheck, y, _leftCheck + _widthCheck, y);
						}
						pen2.Dispose();
					}
				}

			}
			brush.Dispose();
		}

		/// <summary>
		/// Draws one row. A separator is a light line from the text column to the right edge. A
		/// chevron row draws only its highlight and a centred chevron. Other rows draw the
		/// highlight, text, shortcut, then the check, radio or icon, then the submenu caret.
		/// </summary>
		private void DrawCmd(Graphics g, DrawInfo di)
		{
			MenuCmd mc = di.MenuCmd;

			if (di.Separator)
			{
				Pen pen = new Pen(ControlPaint.LightLight(_foreColor));
				g.DrawLine(pen, _leftText, di.RectDraw.Y + 1, di.RectDraw.Right, di.RectDraw.Y + 1);
				pen.Dispose();
				return;
			}

			int dx = di.RectDraw.X;
			int dy = di.RectDraw.Y;

			if (di.Chevron)
			{
				if (di.Highlight || di.Selected)
				{
					Pen penSelect = new Pen(ControlPaint.Dark(this.BackColor));
					SolidBrush brushback = new SolidBrush(_highlightBackColor);
					Rectangle rectSelFace = new Rectangle(
						di.RectDraw.Left + _leftCheck, di.RectDraw.Top + 1,
						di.RectDraw.Width - _widthLabel - 3, di.RectDraw.Height - 3);
					// OfficeXP highlights get a darker outline; Standard highlights are a plain
					// fill.
					if (_style == MenuStyle.OfficeXP)
					{
						g.FillRectangle(brushback, rectSelFace);
						g.DrawRectangle(penSelect, rectSelFace);
					}
					else
						g.FillRectangle(brushback, rectSelFace);

					penSelect.Dispose();
					brushback.Dispose();
				}

				Rectangle rectCH = new Rectangle(di.RectDraw.Left  + _leftText,
					di.RectDraw.Top, di.RectDraw.Width - _leftText,
					di.RectDraw.Height);
				rectCH = Methods.CenteredRect(rectCH, bmpChevron.Width, bmpChevron.Height);
				g.DrawImageUnscaled(bmpChevron, rectCH);
				return;
			}

			Rectangle rectCheck = new Rectangle(di.RectDraw.Left + _leftCheck, di.RectDraw.Top,
				_widthCheck, di.RectDraw.Height);
			Pen penBorder =  new Pen(ControlPaint.Dark(this.BackColor));

			// Disabled items are never given a highlight fill, even under the mouse.
			if (di.Highlight || di.Selected)
			{
				if (mc.Enabled)
				{
					SolidBrush brushback = new SolidBrush(_highlightBackColor);
				
					if (_style == MenuStyle.OfficeXP)
					{
						Rectangle rectSelFace = new Rectangle(
							di.RectDraw.Left + _leftCheck, di.RectDraw.Top + 1,
							di.RectDraw.Width - _widthLabel - 3, di.RectDraw.Height - 3);
						g.FillRectangle(brushback, rectSelFace);
						g.DrawRectangle(penBorder, rectSelFace);
					}
					else
					{
						Rectangle rectSelFace = new Rectangle(
							di.RectDraw.Left + _leftCheck + 1, di.RectDraw.Top + 1,
							di.RectDraw.Width - 2, di.RectDraw.Height - 2);
						g.FillRectangle(brushback, rectSelFace);
					}
					brushback.Dispose();
				}
			}

			PointF ptText = new PointF(di.RectDraw.Left + _leftText, di.RectDraw.Top + _heightSeparator);
			RectangleF rectShortcut = new RectangleF(0f, 0f, 0f, 0f);
			Font f = mc.Default ? new Font(_font, FontStyle.Bold) : _font;
			string sh = "";

			if (!mc.Shortcut.Equals(Shortcut.None))
			{
				sh = ShortcutToString(mc.Shortcut);
				SizeF size = g.MeasureString(sh, f);
				// The shortcut is right-aligned in its column: its left edge is the column's right
				// edge minus the measured text width.
				rectShortcut = new RectangleF(di.RectDraw.Left + _leftShortcut + _widthShortcut - size.Width - 0,
					di.RectDraw.Top + _heightSeparator, size.Width, _font.Height);
			}

			// draw text for menu item and, if there, shortcut
			Brush br;
			if (mc.Enabled)
			{
				// Standard style draws enabled highlighted text in the highlight text colour and
				// other enabled text in the fore colour; OfficeXP always uses the fore colour.
				if (!di.Highlight || _style.Equals(MenuStyle.OfficeXP))
					br = new SolidBrush(_foreColor);
				else
					br = new SolidBrush(_highlightTextColor);
			}
			else
				br = new SolidBrush(SystemColors.GrayText);
			// Disabled Standard items get a white copy offset by one pixel under the grey text,
			// which gives an embossed look.
			if (!mc.Enabled && ((int)_style == (int) MenuStyle.Standard))
			{
				PointF ptText2 = new PointF(ptText.X + 1, ptText.Y + 1);
				g.DrawString(mc.Text, f, Brushes.White, ptText2, _stringFormat);
				if (!mc.Shortcut.Equals(Shortcut.None))
				{
					RectangleF rectShortcut2 = rectShortcut;
					rectShortcut2.Offset(1f, 1f);
					g.DrawString(sh, f, Brushes.White, rectShortcut2);
				}
			}
			g.DrawString(mc.Text, f, br, ptText, _stringFormat);
			if (!mc.Shortcut.Equals(Shortcut.None))
				g.DrawString(sh, f, br, rectShortcut);
			br.Dispose();
			if (mc.Default)
				f.Dispose();

			if (mc.Checked)
			{
				Bitmap bm;
				if (di.Highlight || di.Selected)
				{
					// The highlit bitmaps appear only in Standard style on an enabled highlighted
					// row; OfficeXP keeps the plain mark and adds a 20 by 18 frame.
					if ((_style.Equals(MenuStyle.Standard)) && mc.Enabled)
					{
						if (mc.Radio)
							bm = bmpRadioHighlit;
						else
							bm = bmpCheckHighlit;
					}
					else
					{
						if (mc.Radio)
							bm = bmpRadio;
						else
							bm = bmpCheck;
					}
				}
				else
				{
					if (mc.Radio)
						bm = bmpRadio;
					else
						bm = bmpCheck;
				}
				Rectangle rect = Methods.CenteredRect(rectCheck, bm.Width, bm.Height);
				g.DrawImageUnscaled(bm, rect);
				if (_style.Equals(MenuStyle.OfficeXP))
				{
					if (mc.Enabled)
						g.DrawRectangle(penBorder, Methods.CenteredRect(rectCheck, 20, 18));
					else
						g.DrawRectangle(new Pen(SystemColors.GrayText), Methods.CenteredRect(rectCheck, 20, 18));
				}
			}
			else
			{
				Image img = null;
				// Image takes priority over ImageList; any exception while fetching the image
				// means no image is drawn.
				try
				{
					if (mc.Image != null)
						img = mc.Image;
					else if (mc.ImageList != null && mc.ImageIndex >= 0)
						img = mc.ImageList.Images[mc.ImageIndex];
				}
				catch (Exception)
				{
					img = null;
				}
				if (img != null)
				{
					// True when the image fits inside the check cell; only fitting images are
					// drawn unscaled, the rest are scaled into their centred rectangle.
					bool fFitsCheck = ((img.Width <= rectCheck.Width) && !(img.Height > rectCheck.Height));
					Bitmap bm = new Bitmap(img);
					Rectangle rect = Methods.CenteredRect(rectCheck, bm.Width, bm.Height);
					if (mc.Enabled)
					{
						// OfficeXP style calls for image if highlighted to be overlaid
						// with outlined bitmap (using MediumGray) and to be moved up and
						// to the left 1 pixel.
						if (di.Highlight && !mc.Checked && (_style.Equals(MenuStyle.OfficeXP)))
						{
							Bitmap bm2 = new Bitmap((Bitmap) img);
							Color med = Color.FromArgb(154, 156, 146);
							Color transp = Color.FromArgb(0, 0, 0, 0);
							for (int i = 0; i < img.Width; i++)
								for (int j = 0; j < img.Height; j++)
									if (!(bm2.GetPixel(i, j).A == transp.A))
										bm2.SetPixel(i,j, med);
							
							// The grey silhouette goes one pixel down and right of the centred
							// spot and the colour image one pixel up and left, so the icon seems
							// lifted with a shadow under it.
							if (fFitsCheck)
							{
								rect.Offset(1, 1);
								g.DrawImageUnscaled(bm2, rect);
								rect.Offset(-2, -2);
								g.DrawImageUnscaled(img, rect);
							}
							else
								g.DrawImage(bm, rect);
							bm2.Dispose();
						}
						else if (_style.Equals(MenuStyle.OfficeXP))
						{
							// lighten all non-transparent pixels
							Bitmap bm2 = new Bitmap(img);
							Color transp = Color.FromArgb(0, 0, 0, 0);
							for (int i = 0; i < bm2.Width; i++)
								for (int j = 0; j < bm2.Height; j++)
								{
									Color c = bm2.GetPixel(i, j);
									if (!(c.A == transp.A))
									{
										// Each channel becomes c + 76 - ((c + 32) / 64) * 19 with
										// integer division, which keeps results between 76 and
										// 255: 0 becomes 76, 128 becomes 166, 255 stays 255.
										Color c2 = Color.FromArgb(c.R + 76 - ((c.R + 32) / 64 * 19),
											c.G + 76 - ((c.G + 32) / 64 * 19), c.B + 76 - ((c.B + 32) / 64 * 19));
										bm2.SetPixel(i, j, c2);
									}
								}
							if (fFitsCheck)
								g.DrawImageUnscaled(bm2, rect);
							else
								g.DrawImage(bm2, rect);
							bm2.Dispose();
						}
						else if (fFitsCheck)
							g.DrawImageUnscaled(bm, rect);
						else
							g.DrawImage(bm, rect);
					}
					else			// disabled
						ControlPaint.DrawImageDisabled(g, img, rect.Left, rect.Top, SystemColors.HighlightText);
					bm.Dispose();
				}
			}

			// Draw  little caret for menus with submenu
			if (mc.MenuCmds.Count != 0)
			{
				// Get bitmap appropriate to state
				Bitmap bm = null;
				Rectangle rect = new Rectangle(di.RectDraw.X + _leftSubmenu,
					di.RectDraw.Top, _widthSubmenu, di.RectDraw.Height);
				// As with check marks, the highlit caret appears only in Standard style on an
				// enabled row.
				if (di.Highlight || di.Selected)
				{
					if ((_style.Equals(MenuStyle.Standard)) && mc.Enabled)
						bm = bmpSubmenuHighlit;
					else
						bm = bmpSubmenu;
				}
				else
					bm = bmpSubmenu;

				rect = Methods.CenteredRect(rect, bm.Width, bm.Height);
				if (mc.Enabled)
					g.DrawImageUnscaled(bm, rect);
				else
					ControlPaint.DrawImageDisabled(g, bm, rect.Left, rect.Top, SystemColors.HighlightText);
			}

			penBorder.Dispose();
		}

		/// <summary>
		/// Draw text straight up.
		/// </summary>
		/// <param name="g"></param>
		/// <param name="drawText"></param>
		/// <param name="drawFont"></param>
		/// <param name="drawRect"></param>
		/// <param name="drawBrush"></param>
		/// <param name="drawFormat"></param>
		public void DrawUprightString(Graphics g, string drawText, Font drawFont, Rectangle drawRect,
			Brush drawBrush, StringFormat drawFormat)
		{
			// Writes one character per line, one font height each, starting 3 pixels down. The
			// loop stops once the next line would extend past the rectangle; with a height of 50
			// and a 15-pixel font only 3 characters appear. The alignment and flags are written
			// into the StringFormat passed in, so the caller's object is changed.
			Rectangle rect = drawRect;
			rect.Height = drawFont.Height;
			rect.Y += 3;
			drawFormat.LineAlignment = StringAlignment.Center;
			drawFormat.Alignment = StringAlignment.Center;
			drawFormat.FormatFlags = drawFormat.FormatFlags | StringFormatFlags.DirectionRightToLeft;
			drawFormat.FormatFlags = drawFormat.FormatFlags & ~(StringFormatFlags.DirectionVertical);
			for (int i = 0; i < drawText.Length; i++)
			{
				g.DrawString(drawText.Substring(i, 1), drawFont, drawBrush, rect, drawFormat);
				rect.Y += drawFont.Height;
				if (rect.Bottom > drawRect.Bottom)
					return;
			}
		}

		/// <summary>
		/// Returns the first row containing the point, separators included, or -1. Points left of
		/// the check column, in the label strip, never hit a row.
		/// </summary>
		private int IndexFromPoint(int x, int y)
		{
			int i = 0;
			foreach (DrawInfo di in _drawInfos)
			{
				if (((di.MenuCmd != null) || di.Chevron) &&
					di.RectDraw.Contains(x, y) && (x >= _leftCheck))
					return i;
				i++;
			}
			return -1;
		}
		
		/// <summary>
		/// Process window message MM.RESET_CHILD_MENU
		/// </summary>
		private void OnDestroyYourself()
		{
			// Runs on RESET_CHILD_MENU and passes it to the parent only when that parent is
			// exactly PopupMenu, so one outside click closes the whole chain of popups up to the
			// menu bar.
			DestroyMe();			//		order the parent (if any) to close menus
			if ((_parentMenu != null) && (_parentMenu.GetType().Equals(typeof(PopupMenu))))
				WinApi.SendMessage(_parentMenu.Handle, MM.RESET_CHILD_MENU, 0, 0);
			
			// if the parent is a CDalriViaBar, reset all our flags
			if ((_parentMenu != null) && _parentMenu.IsDalriViaBar)
				_parentMenu.DeselectAll();
		}

		/// <summary>
		/// Process window message WM_KEYDOWN
		/// </summary>
		/// <returns></returns>
		private bool OnKeyDown(Message msg)
		{
			// Returns true when the key was used. Up and Down skip separators and disabled rows
			// and stop at the ends without wrapping. Keys that fall out of the switch are offered
			// to the parent's ProcessReflectedKey; a PopupMenu parent always declines them.
			Keys keyCode = (Keys) (int) msg.WParam;
			switch (keyCode)
			{
				case Keys.Down :
					for (int i = _menuHighlightIdx + 1; i < _drawInfos.Count; i++)
					{
						DrawInfo di = (DrawInfo) _drawInfos[i];
						if (((di.MenuCmd != null) && !di.Separator) && di.MenuCmd.Enabled)
						{
							this.DeselectAll();
							di.Highlight = true;
							_menuHighlightIdx = i;
							_fIgnoreExternalMouseMove = true;
							paint();
							return true;
						}
					}
					return false;
				case Keys.Up:
					for (int i = _menuHighlightIdx - 1; i >= 0; i--)
					{
						DrawInfo di = (DrawInfo) _drawInfos[i];
						if (((di.MenuCmd != null) && !di.Separator) && di.MenuCmd.Enabled)
						{
							this.DeselectAll();
							di.Highlight = true;
							_menuHighlightIdx = i;
							_fIgnoreExternalMouseMove = true;
							paint();
							return true;
						}
					}
					return false;
				case Keys.Right:
					if (_menuHighlightIdx >= 0)
					{
						DrawInfo di = (DrawInfo) _drawInfos[_menuHighlightIdx];
						if ((di.MenuCmd != null) && (di.MenuCmd.MenuCmds.Count > 0))
						{
							OpenSubmenu(di);
							// The child posts itself a Down when the timer shows it, so it
							// highlights its first enabled item.
							_pm.SelectFirst = true;		// step into submenu
							return true;
						}
					}
					break;
				case Keys.Left:
					// Left closes this menu only when its parent is a popup; under a menu bar the
					// key goes on to the bar.
					if ((_parentMenu != null) && _parentMenu.IsPopupMenu)
					{
						_parentMenu.CloseChild();
						return true;
					}
					break;
				case Keys.Return:
					if (_menuHighlightIdx >= 0)
					{
						DrawInfo di = (DrawInfo) _drawInfos[_menuHighlightIdx];
						if ((di.MenuCmd != null) && (di.MenuCmd.MenuCmds.Count > 0) && di.MenuCmd.Enabled)
							OpenSubmenu(di);
						else
							SelectMenu(this._menuHighlightIdx);
					}
					break;
				case Keys.Escape:
					if (_parentMenu != null)
						_parentMenu.CloseChild();
					break;
				default:
					// Any other key is tried as a mnemonic; if none matches, a beep plays and the
					// key is reported as unused.
					if (this.CheckMnemonic(keyCode))
						return true;
					if (_multiMedia != null)
						_multiMedia.Play(SystemSound.Beep);
					return false;
			}
			return ((_parentMenu != null) && _parentMenu.ProcessReflectedKey(keyCode));
		}

		/// <summary>
		/// Process window message MM.SELECT_MENU_ITEM
		/// </summary>
		private void OnMenuItemSelected()
		{
			// Runs on SELECT_MENU_ITEM. A child forwards the choice one level up. The root closes
			// first and only then runs OnClick, so the handler runs with no menu on screen.
			if (_parentMenu != null)
			{
				_parentMenu.SelectedItem = _menuSelected;
				WinApi.PostMessage(_parentMenu.Handle, MM.SELECT_MENU_ITEM, 0, 0);
				DestroyMe();
			}
			else
			{
				DestroyMe();
				if (_menuSelected != null)
					_menuSelected.OnClick();
			}
		}
		
		/// <summary>
		/// Process window messages WM_LBUTTONDOWN, WM_MBUTTONDOWN, WM_RBUTTONDOWN, 
		/// WM_XBUTTONDOWN (both types of X button)
		/// </summary>
		/// <returns></returns>
		private bool OnMouseButtonDown(MouseButtons mb, Message m)
		{
			// The low and high words of LParam are client coordinates; sign-extending them keeps
			// clicks left of or above the window negative.
			int x = (int) m.LParam & 0x0ffff;
			x = Methods.SignExtend(x);

			int y = ((int) m.LParam) >> 16;
			y = Methods.SignExtend(y);

			if (!_rectClient.Contains(x,y))
			{
				// First, let reflect messages to parent(s) the chance to take over.  Returns true if
				//	is going to be swallowing message
				if ((mb == MouseButtons.Left) && (_parentMenu != null) &&
					_parentMenu.ProcessReflectedLeftMouseClick(this.PointToScreen(new Point(x,y))) )
						return true;

				this.DestroyMe();
				// The parent checks use screen coordinates, so the client point is shifted by the
				// window's screen position.
				x = x + _rectScreen.Left;
				y = y + _rectScreen.Top;

				// Deselect a parent CDalriViaBar's items if the click was outside of it.
				if ((_parentMenu != null) && _parentMenu.IsDalriViaBar &&
					!_parentMenu.ContainsPoint(x, y))
						_parentMenu.DeselectAll();
				
				if ((_parentMenu != null) && _parentMenu.GetType().Equals(typeof(PopupMenu)) )
					WinApi.SendMessage(_parentMenu.Handle, MM.RESET_CHILD_MENU, 0, 0);
				// False makes WndProc return 1 for a click outside the menu.
				return false;
			}

			if (mb == MouseButtons.Left)
			{
				_fLButtonClicked = true;
				int idx = IndexFromPoint(x, y);
				// A left press opens a submenu at once; leaf items are chosen on release in
				// OnMouseLButtonUp.
				if (idx >= 0)
				{
					DrawInfo di = (DrawInfo) _drawInfos[idx];
					if (idx != _menuOpenIdx)
					{
						MenuCmd mc = di.MenuCmd;
						if ((mc != null) && (mc.MenuCmds.Count > 0) && mc.Enabled)
							OpenSubmenu(di);
					}
				}
			}
			return true;		// swallow message so that system doesn't send to other windows
		}
		
		/// <summary>
		/// Process window message WM_MOUSEHOVER
		/// </summary>
		/// <param name="m"></param>
		private void OnMouseHover(Message m)
		{
			// Hover tracking fires once per TrackMouseEvent call, so clearing the flag makes the
			// next mouse move arm it again.
			_fFirstMouseOver = false;
			int x = (int) m.LParam & 0x0ffff;
			x = Methods.SignExtend(x);
			int y = ((int) m.LParam) >> 16;
			y = Methods.SignExtend(y);

			if (_rectClient.Contains(x,y))
			{
				int idx = IndexFromPoint(x, y);
				if (idx < 0)
					return;
				if (idx != _menuOpenIdx)
				{
					DrawInfo di = (DrawInfo) _drawInfos[idx];
					MenuCmd mc = di.MenuCmd;
					if ((mc != null) && (mc.MenuCmds.Count > 0) && mc.Enabled)
						OpenSubmenu(di);
				}
			}
		}

		/// <summary>
		/// Process window message WM_LBUTTONUP
		/// </summary>
		/// <param name="m"></param>
		private void OnMouseLButtonUp(Message m)
		{
			// don't want to handle left mouse button up unless a left mouse button down
			// occurred inside the menu.
			if (!_fLButtonClicked)
				return;
			int x = (int) m.LParam & 0x0ffff;
			x = Methods.SignExtend(x);
			int y = ((int) m.LParam) >> 16;
			y = Methods.SignExtend(y);

			if (!_rectClient.Contains(x,y))
				return;
			int idx = IndexFromPoint(x, y);
			if (idx < 0)
				return;
			DrawInfo drawInfo1 = (DrawInfo) _drawInfos[idx];
			// Rows with submenus, including the chevron, are not chosen on release; they open on
			// press or hover.
			if (drawInfo1.MenuCmd.MenuCmds.Count > 0)
				return;
			SelectMenu(idx);
		}
		
		/// <summary>
		/// Process window message WM_MOUSEMOVE
		/// </summary>
		/// <param name="m"></param>
		private void OnMouseMove(Message m)
		{
			int x = (int) m.LParam & 0x0ffff;
			x = Methods.SignExtend(x);
			int y = ((int) m.LParam) >> 16;
			y = Methods.SignExtend(y);

			// Does mouse event take place within my window?  If it's outside
			// my window, need to tell if outsider event took place
			if (!_rectClient.Contains(x,y))
			{
				// After keyboard navigation, a move outside is dropped before the highlight is
				// touched whenever the parent does not take it.
				if (_fIgnoreExternalMouseMove && (_parentMenu != null) &&
					!_parentMenu.ProcessReflectedMouseMove(_rectScreen.X + x, _rectScreen.Y + y))
						return;

				if (_menuHighlightIdx >= 0)
				{
					DrawInfo di = (DrawInfo) _drawInfos[_menuHighlightIdx];
					di.Highlight = false;
				}

				// Test to see if mouse moved outside parent menu also
				if ((_parentMenu != null) &&
					_parentMenu.ProcessReflectedMouseMove(this._rectScreen.X + x, this._rectScreen.Y + y))
				{
					this._fIgnoreExternalMouseMove = false;
					return;
				}
			}
			_fIgnoreExternalMouseMove = false;

			if (!_fFirstMouseOver)
			{
				TRACKMOUSEEVENT tme = new TRACKMOUSEEVENT();
				// dwHoverTime of all ones asks for the system default hover delay; TME_LEAVE
				// brings the WM_MOUSELEAVE that clears _fFirstMouseOver.
				tme.cbSize = (uint)System.Runtime.InteropServices.Marshal.SizeOf(tme);
				tme.dwFlags = TrackEventFlags.TME_HOVER | TrackEventFlags.TME_LEAVE;
				tme.hWnd = Handle;
				tme.dwHoverTime = unchecked((uint)-1);

				WinApi.TrackMouseEvent(ref tme);
				_fFirstMouseOver = true;
			}

			int idx = IndexFromPoint(x, y);

			// Repaints only when the row under the mouse changes, so moves within one row cost
			// nothing.
			if (idx != _menuHighlightIdx)
			{
				if (_menuHighlightIdx >= 0)
				{
					DrawInfo di = (DrawInfo) _drawInfos[_menuHighlightIdx];
					di.Highlight = false;
				}
				if (idx >= 0)
				{
					DrawInfo di = (DrawInfo) _drawInfos[idx];
					di.Highlight = true;
				}
				_menuHighlightIdx = idx;
				paint();
			}
		}

		/// <summary>
		/// Process WM_NCPAINT to overpaint shadows
		/// </summary>
		private void OnNcPaint()
		{
			// Puts back the vertical shadow strip captured on the first paint and shades it again,
			// so frame painting does not wipe out the shadow.
			Graphics g = Graphics.FromHwnd(Handle);
			if (this._bmpVShadow != null)
			{
				g.DrawImageUnscaled(_bmpVShadow, _rectVShadow);
				DrawShadow(g, _rectVShadow, false);
			}
			g.Dispose();
		}
		
		/// <summary>
		/// Opens the submenu of a row: clears another row's highlight, disposes any open child,
		/// marks this row selected, and builds a child at the row's right edge. The child is placed
		/// using its measured Size and is shown by the timer a few milliseconds later.
		/// </summary>
		private void OpenSubmenu(DrawInfo di)
		{
			int idx = _drawInfos.IndexOf(di);
			if ((idx != _menuHighlightIdx) && (_menuHighlightIdx >= 0))
			{
				DrawInfo di2 = (DrawInfo) _drawInfos[_menuHighlightIdx];
				di2.Highlight = false;
				_menuHighlightIdx = -1;
			}
			if (_menuOpenIdx >= 0)
			{
				this._curChildMenu.Dispose();
				DrawInfo di2 = (DrawInfo) _drawInfos[_menuOpenIdx];
				di2.Selected = false;
				_menuOpenIdx = -1;
			}

			di.Selected = true;
			di.Highlight = false;
			_menuOpenIdx = idx;
			MenuCmd mc = di.MenuCmd;
			// The row is marked open before this check, so a row without a submenu still becomes
			// the open row without a child.
			if ((mc == null) || (mc.MenuCmds.Count == 0))
				return;

			// Give menu item chance to decorate itself before painting
			mc.OnPopup(this);

			int x;
			// Standard submenus overlap this menu by 3 pixels; OfficeXP submenus start 1 pixel
			// past the row's right edge.
			if (!_style.Equals(MenuStyle.OfficeXP))
				x = di.RectDraw.Right - 3;
			else
				x = di.RectDraw.Right + 1;
			Point pt =  new Point(x,  di.RectDraw.Top);
			pt = this.PointToScreen(pt);
			_pm = new PopupMenu(pt, this);
			_pm.MenuCmds = mc.MenuCmds;
			if (_skin != null)
				_pm.GalveVel = this._skin;
			else
			{
				_pm.BackColor = this.BackColor;
				_pm.ForeColor = this.ForeColor;
				_pm.HighlightBackColor = this._highlightBackColor;
				_pm.HighlightTextColor = this._highlightTextColor;
				_pm.SelectedBackColor = this._selectedBackColor;
				_pm.SelectedTextColor = this._selectedTextColor;
				_pm.Font = _font;
			}
			// Label settings come from the command that owns the submenu, not from this menu.
			_pm.LabelBackColor = mc.LabelBackColor;
			_pm.LabelFont = mc.LabelFont;
			_pm.LabelText = mc.LabelText;
			_pm.LabelTextColor = mc.LabelTextColor;
			_pm.LabelTextUpright = mc.LabelTextUpright;
			_pm.Style = _style;
			_curChildMenu = _pm;
			
			// If popup menu it too big to hang off bottom horizontally, invert
			Size s = _pm.Size;
			Screen screen = Screen.FromRectangle(_rectScreen);
			Rectangle rect = screen.Bounds;
			bool fMove = false;
			
			// if hanging off bottom, push up
			if ((pt.Y + s.Height) > rect.Bottom)
			{
				if ((pt.Y + di.RectDraw.Height - rect.Top) >= s.Height)
				{
					_pm.Down = false;
					fMove = true;
					// Flipping up lines the child's bottom up with the row's bottom; the first
					// check makes sure there is room above for it.
					pt.Y = pt.Y - s.Height + di.RectDraw.Height;
				}
			}
			
			// if hanging off right, push left
			if ((pt.X + s.Width) > (rect.Right))
			{
				int j = _style.Equals(MenuStyle.OfficeXP)
					? _rectScreen.Left + 1 + _widthShadow 
					: _rectScreen.Left + 3; 
				// Pushed left so the child ends at this menu's left edge, with an OfficeXP
				// allowance for the shadow; the label width is added back.
				pt.X = j - s.Width + _widthLabel;
				fMove = true;
			}


			// is there a move?  If so move within client region (don't
			// call wnd.move().
			if (fMove)
				_pm.Location = pt;
			paint();
			_timerShow.Interval = 5;
			_timerShow.Start();
		}

		/// <summary>
		/// These conversions use the position saved by Show, not the window's live position, so
		/// they are valid only after Show.
		/// </summary>
		public Point PointToClient(Point p)
		{
			return new Point(p.X - _rectScreen.X, p.Y - _rectScreen.Y);
		}

		public Point PointToScreen(Point p)
		{
			return new Point(p.X + _rectScreen.X, p.Y + _rectScreen.Y);
		}

		public Rectangle RectangleToClient(Rectangle r)
		{
			Point pt = PointToClient(new Point(r.X, r.Y));
			return new Rectangle(pt, new Size(r.Width, r.Height));
		}

		public void ReleaseMouseCapture()
		{
			WinApi.ReleaseCapture();
		}

 
		/// <summary>
		/// Override to window message processing
		/// </summary>
		/// <param name="m"></param>
		protected override void WndProc(ref Message m)
		{
			int msg = m.Msg;
            switch (msg)
			{
				case WM.NCPAINT:
					OnNcPaint();
					m.Result = IntPtr.Zero;
					break;
				case WM.PAINT:
					paint();
					m.Result = IntPtr.Zero;
					break;
				case WM.ERASEBKGND:
					// Returning 1 skips the default erase, because paint covers the whole window
					// and erasing first would flicker.
					m.Result = (IntPtr) 1;
					break;
				case WM.MOUSEMOVE:
					OnMouseMove(m);
					m.Result = IntPtr.Zero;
					break;
				case WM.LBUTTONDOWN:
					if (OnMouseButtonDown(MouseButtons.Left, m))
						m.Result = IntPtr.Zero;
					else
						m.Result = (IntPtr) 1;
					break;
				case WM.RBUTTONDOWN:
					if (OnMouseButtonDown(MouseButtons.Right, m))
						m.Result = IntPtr.Zero;
					else
						m.Result = (IntPtr) 1;
					break;
				case WM.MBUTTONDOWN:
					if (OnMouseButtonDown(MouseButtons.Middle, m))
						m.Result = IntPtr.Zero;
					else
						m.Result = (IntPtr) 1;
					break;
				case WM.LBUTTONUP:
					OnMouseLButtonUp(m);
					m.Result = IntPtr.Zero;
					break;
				case WM.KEYDOWN:
					if (OnKeyDown(m))
						m.Result = IntPtr.Zero;
					// Keys this menu does not use leave Result unchanged and are not passed to the
					// default procedure.
					break;
				case WinApi.WM_ONKEY:
					if (OnKeyDown(m))
						m.Result = IntPtr.Zero;
					break;
				case MM.SELECT_MENU_ITEM:
					OnMenuItemSelected();
					m.Result = IntPtr.Zero;
					break;
				case MM.RESET_CHILD_MENU:
					OnDestroyYourself();
					m.Result = IntPtr.Zero;
					break;
				case WM.MOUSEHOVER:
					OnMouseHover(m);
					m.Result = IntPtr.Zero;
					break;
				case WM.MOUSELEAVE:
					 _fFirstMouseOver = false;
					m.Result = IntPtr.Zero;
					break;
				case WM.XBUTTONDOWN:
					if (((int) m.WParam & MK.XBUTTON1) > 0)
					{
						if (OnMouseButtonDown(MouseButtons.XButton1, m))
							m.Result = IntPtr.Zero;
						else
							m.Result = (IntPtr) 1;
					}
					else if (((int) m.WParam & MK.XBUTTON2) > 0)
					{
						if (OnMouseButtonDown(MouseButtons.XButton2, m))
							m.Result = IntPtr.Zero;
						else
							m.Result = (IntPtr) 1;
					}
					break;
				case WM.SHOWWINDOW:
					// Capturing on show sends clicks outside the window here, which
					// OnMouseButtonDown needs in order to close menus on an outside click.
					WinApi.SetCapture(Handle);
					break;
				case WM.MOUSEACTIVATE:
					m.Result = (IntPtr) 3;		// MA_NOACTIVATE
					break;
				default:
					base.WndProc(ref m);
					break;
			}
		}

		/// <summary>
		/// This hijacks painting directly on what is normally the device context.
		/// </summary>
		protected void paint()
		{
            // BeginPaint and EndPaint bracket the drawing so Windows treats the update region as
            // painted; everything is drawn into a bitmap the size of the whole window and copied
            // onto the window in one step.
            PAINTSTRUCT ps = new PAINTSTRUCT();
			WinApi.BeginPaint(Handle, ref ps);

            // Set up to do double buffer drawing
			Bitmap bmpImage = new Bitmap(_rectWnd.Width, _rectWnd.Height);
			using (Graphics g = Graphics.FromImage(bmpImage))
			{
				// rect  is the rect wanted to paint into
				DrawBackground(g, _rectClient);

				// paint the shadow
				if (_widthShadow > 0)
				{
					// On later paints the shadow strips are filled with a fully transparent
					// colour, so the buffer copy adds nothing over the shadow already on the
					// window.
					if (_fShadowDrawn)
					{
						DrawShadow(g, _rectVShadow, true);
						DrawShadow(g, _rectHShadow, true);
					}
					else
					{
						DrawShadow(g, _rectVShadow, false);
						CaptureBitmap(g, ref _bmpVShadow, _rectVShadow);
						DrawShadow(g, _rectHShadow, false);
					}
				}

				// check if work around needed
				if (_drawInfos.Count == 0)
				{
					// With no rows, painting ends without copying the buffer onto the window.
					WinApi.EndPaint(Handle, ref ps);
					g.Dispose();
					bmpImage.Dispose();
					return;
				}

				// paint command items
				foreach (DrawInfo di in _drawInfos)
				{
					DrawCmd(g, di);
				}
			}
			using (Graphics g = Graphics.FromHwnd(Handle))
			{
				g.DrawImageUnscaled(bmpImage, 0, 0);
				_fShadowDrawn = true;
				WinApi.EndPaint(Handle, ref ps);
			}
			bmpImage.Dispose();
		}

		private void timerShowTick(object sender, EventArgs e)
		{
			// Stopped first so the child is shown only once per OpenSubmenu.
			_timerShow.Stop();
			_pm.Show();
		}

		public Color BackColor
		{
			get {return _backColor;}
			set{ if (value != _backColor) _backColor = value;}
		}

		public IntPtr CursorHandle
		{
			set {_hCursor = value;}
			get {return _hCursor;}
		}

		public bool Down
		{
			set{_fDown = value;}
		}

		public Font Font
		{
			get{return _font;}
			set
			{
				if (value != _font)
					{
					_font = value;
					// Uses the font's own height for the row height; once layout is enabled,
					// CalcMenuRects replaces it with a measured value.
					_rowHeight = _font.Height + _heightSeparator + _gapBottom;
					CalcMenuRects();
				}
			}
		}

		[DefaultValue(false)]
		public bool ForceToFg
		{
			get{return _fForceToFg;}
			set{_fForceToFg = value;}
		}

		public Color ForeColor
		{
			get { return _foreColor; }
			set { if (value != _foreColor) _foreColor = value; }
		}

		public GalveVel GalveVel
		{
			get {return _skin;}
			set
			{
				// Each value goes through its setter, so the font change also updates the row
				// height and layout.
				_skin = value;
				if (_skin != null)
				{
					Font = _skin.TextFont;
					BackColor = _skin.MenuPopupBackColor;
					ForeColor = _skin.MenuPopupTextColor;
					HighlightBackColor = _skin.MenuHighlightBackColor;
					HighlightTextColor = _skin.MenuHighlightTextColor;
					SelectedBackColor = _skin.MenuSelectedBackColor;
					SelectedTextColor = _skin.MenuSelectedTextColor;
				}
			}
		}

		public Color HighlightBackColor
		{
			get { return _highlightBackColor; }
			set { if (value != _highlightBackColor) _highlightBackColor = value; }
		}

		public Color HighlightTextColor
		{
			get { return _highlightTextColor; }
			set { if (value != _highlightTextColor) _highlightTextColor = value; }
		}

		public Brush LabelBackBrush
		{
			get{return _labelBackBrush;}
			set{_labelBackBrush = value;}
		}

		public Color LabelBackColor
		{
			get{return _labelBackColor;}
			set{_labelBackColor = value;}
		}

		public Font LabelFont
		{
			get{return _labelFont;}
			// Label settings change the label strip width, so these setters lay the menu out
			// again.
			set{_labelFont = value; CalcMenuRects();}
		}

		public string LabelText
		{
			get { return _labelText; }
			set { _labelText = value; CalcMenuRects(); }
		}

		public Brush LabelTextBrush
		{
			get{return _labelTextBrush;}
			set{_labelTextBrush = value;}
		}

		public Color LabelTextColor
		{
			get{return _labelTextColor;}
			set{_labelTextColor = value;}
		}

		public bool LabelTextUpright
		{
			get{return _labelTextUpright;}
			set{_labelTextUpright = value; CalcMenuRects();}
		}

		public Point Location
		{
			set
			{
				if (_location != value)
				{
					_location = value;
					CalcMenuRects();
				}
			}
			get {return _location;}
		}

		public MenuCmdCollection MenuCmds
		{
			get {return _menuCmds;}
			set
			{
				_menuCmds = value;
				CalcMenuRects();
			}
		}

		public MultiMedia MultiMedia
		{
			get {return _multiMedia;}
			set {_multiMedia = value;}
		}

		public Color SelectedBackColor
		{
			get { return _selectedBackColor; }
			set { if (value != _selectedBackColor) _selectedBackColor = value; }
		}

		public bool Right
		{
			set {_fRight = value;}
		}

		/// <summary>
		/// Gets and sets the item which user selected.
		/// </summary>
		public MenuCmd SelectedItem
		{
			get{return _menuSelected;}
			set{_menuSelected = value;}
		}

		public Color SelectedTextColor
		{
			get { return _selectedTextColor; }
			set { if (value != _selectedTextColor) _selectedTextColor = value; }
		}

		public bool SelectFirst
		{
			get{return _fSelectFirst;}
			set{_fSelectFirst = value;}
		}
		
		public Size Size
		{
			get
			{
				// Reading Size enables layout for good and measures again on every read.
				_fBeginInit = false;
				CalcMenuRects();
				return new Size(this._widthMenu, this._heightMenu);
			}
		}

		public bool Sorted
		{
			get {return MenuCmds.Sorted;}
			set {MenuCmds.Sorted = value;}
		}
		
		public MenuStyle Style
		{
			get{return _style;}
			set
			{
				if (_style != value)
				{
					_style = value;
					CalcMenuRects();
				}
			}
		}

		public object Tag
		{
			get { return _tag; }
			set { if (_tag != value) _tag = value; }
		}

		public bool Vertical
		{
			set{_fVertical = value;}
		}

		#region IDalriVia Members

		/// <summary>
		/// Null when no submenu is open; CloseChild and DeselectAll clear it.
		/// </summary>
		public IDalriVia ChildMenu
		{
			get { return _curChildMenu; }
		}

		public bool IsDalriViaBar
		{
			get { return false; }
		}

		public bool IsPopupMenu
		{
			get { return true; }
		}

		public IDalriVia ParentMenu
		{
			get { return _parentMenu; }
		}

		/// <summary>
		/// Disposes the open child and moves the highlight back to the row that opened it. It
		/// captures the mouse again and arms hover tracking afresh so this menu gets the mouse
		/// again.
		/// </summary>
		public void CloseChild()
		{
			if (_menuOpenIdx >= 0)
			{
				_curChildMenu.Dispose();
				_timerShow.Stop();
				_curChildMenu = null;
				DrawInfo di = (DrawInfo) _drawInfos[_menuOpenIdx];
				di.Selected = false;
				di.Highlight = true;
				_menuHighlightIdx = _menuOpenIdx;
				_menuOpenIdx = -1;
				_fFirstMouseOver = false;
				WinApi.SetCapture(Handle);
				paint();
			}
		}

		/// <summary>
		/// Search my CDrawInfo items for a shortcut with this key, exec if found.
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		private bool CheckMnemonic(Keys key)
		{
			// Only the first enabled row whose text marks this key with an ampersand is used; a
			// leaf is chosen and a submenu row is opened.
			foreach (DrawInfo di in _drawInfos)
			{
				if (((di.MenuCmd != null) && !di.Separator) && (di.MenuCmd.Enabled)
					&& (Control.IsMnemonic((char) key, di.MenuCmd.Text)))
				{
					if (di.MenuCmd.MenuCmds.Count == 0)
						SelectMenu(_drawInfos.IndexOf(di));
					else
						OpenSubmenu(di);
					return true;
				}
			}
			return false;
		}

		public bool ContainsPoint(int x, int y)
		{
			return _rectScreen.Contains(x, y);
		}

		/// <summary>
		/// Clears both indexes and drops the child reference without disposing the child, and
		/// repaints only if something changed.
		/// </summary>
		public void DeselectAll()
		{
			bool fInvalidate = false;
			if (_menuOpenIdx >= 0)
			{
				((DrawInfo) _drawInfos[_menuOpenIdx]).Selected = false;
				_menuOpenIdx = -1;
				fInvalidate = true;
			}
			if (_menuHighlightIdx >= 0)
			{
				((DrawInfo) _drawInfos[_menuHighlightIdx]).Highlight = false;
				_menuHighlightIdx = -1;
				fInvalidate = true;
			}
			_curChildMenu = null;
			if (fInvalidate)
				paint();
		}

		/// <summary>
		/// A child calls this while painting to learn this menu's screen rectangle; the arguments
		/// are not used.
		/// </summary>
		public System.Drawing.Rectangle DrawOverlapBorder(Graphics g, Rectangle r)
		{
			return _rectScreen;
		}
		
		private void DrawShadow(Graphics g, Rectangle r, bool transparent)
		{
			Brush b = null;

			if (transparent)
			{
				b = new SolidBrush(Color.FromArgb(0, 0, 0, 0));
				g.FillRectangle(b, r);
			}
			else
			{
				b = new SolidBrush(_shadowColor);
				// Shadow is left out where the parent overlaps. Example: a strip from x 4 to 116
				// over a parent area from 50 to 100 is filled from 4 to 49 and from 101 to 116.
				Rectangle rectDest = Rectangle.Intersect(r, _parentRect);
				if (rectDest.Width != 0)
				{
					if (r.Left < rectDest.Left)
						g.FillRectangle(b, r.Left,r.Top, rectDest.Left - r.Left, r.Height);
					if (r.Right > rectDest.Right)
						g.FillRectangle(b, rectDest.Right + 1, r.Top, r.Right - rectDest.Right, r.Height);
				}
				else
					g.FillRectangle(b, r);
			}
			b.Dispose();
		}

		/// <summary>
		/// Check if selection from child is in parent
		/// </summary>
		/// <param name="key"></param>
		/// <returns>false if not handled</returns>
		public bool ProcessReflectedKey(Keys key)
		{
			// Popup parents never take keys passed up from a child.
			return false;
		}
		
		public bool ProcessReflectedLeftMouseClick(Point p)
		{
			Point pt = PointToClient(new Point(p.X, p.Y));
			int idx = IndexFromPoint(pt.X, pt.Y);
			// True only for a click on the row whose submenu is open, which keeps that child open.
			if ((idx >= 0) && (idx == _menuOpenIdx))
				return true;
			return false;
		}
		
		/// <summary>
		/// Called when a child submenu detects a WM_MOUSEMOVE outside its active area.
		/// Determines if the child can handle the mousemove, and deselects menu items
		/// as needed otherwise.
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <returns></returns>
		public bool ProcessReflectedMouseMove(int x, int y)
		{
			// With a child open, a move outside this menu is passed further up; a move onto
			// another of this menu's rows closes the child, and CloseChild then highlights the
			// opening row.
			if (_curChildMenu != null)
			{
				if (!_rectScreen.Contains(x, y))
					return ((_parentMenu != null) && _parentMenu.ProcessReflectedMouseMove(x, y));
				
				// check if on top level items... if so, we can handle it
				Point pt = PointToClient(new Point(x, y));
				int idx = IndexFromPoint(pt.X, pt.Y);
				if ((idx >= 0) && (idx != _menuOpenIdx))
				{
					CloseChild();
				}
			}

			return true;	// in case a submenu still hasn't notified a parent it's going away
		}
		#endregion

		/// <summary>
		/// Children are disposed first, so the whole chain below closes; then the window is hidden
		/// and destroyed, which sends RESET_PARENT_MENU to the parent.
		/// </summary>
		public void Dispose()
		{
			_timerShow.Stop();
			if (_curChildMenu != null)
				_curChildMenu.Dispose();
			WinApi.ShowWindow(Handle, ShowWindowStyles.SW_HIDE);
			DestroyMe();
		}
	}
}
