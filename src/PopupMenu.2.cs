/*
 * Implements a self-drawn popup menu on a NativeWindow that lays out, paints and handles input for
 * a list of MenuCmd entries, opening nested PopupMenu instances for submenus. CalcMenuRects
 * measures the visible commands and builds one DrawInfo per row (item, separator, or a chevron row
 * when the screen height runs out), and paint draws the background, shadow and every DrawInfo into
 * an off-screen bitmap before copying it to the window. WndProc routes mouse, keyboard and private
 * WM_USER messages; the highlighted row and the row whose submenu is open are tracked as indexes
 * into _drawInfos. A child menu reports a chosen item or a close request to its parent through
 * SelectedItem and posted or sent WM_USER messages, so the root menu ends up running
 * MenuCmd.OnClick. Layout does nothing while _fBeginInit is set; reading Size clears it, so Size
 * must be read before the menu is shown.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using System.Threading;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Resources;
using System.Collections;
using Bass.Net;

using QuasaVan.Tools.Win32;

namespace QuasaVan.Tools {
	public partial class PopupMenu : NativeWindow, IDalriVia {
		
		#region Variables

		/// <summary>
		/// Static, so one instance is shared by every PopupMenu; when it is not null, OnKeyDown
		/// plays a beep for keys that match nothing.
		/// </summary>
		protected static MultiMedia _multiMedia = null;
		
		/// <summary>
		/// Pixel padding around a row's content; _gapTotal is the horizontal padding added to every
		/// measured text width.
		/// </summary>
		protected const int _gapBottom = 4;
		protected const int _gapLeft = 3;
		protected const int _gapRight = 3;
		protected const int _gapTop = 3;
		protected const int _gapTotal = _gapLeft + _gapRight;
		/// <summary>
		/// Height of a separator row, also reused as the inset for upright label text and for the
		/// lines drawn where the menu meets its parent.
		/// </summary>
		protected const int _heightSeparator = 3;
		protected const int _widthChevron = 12;
		/// <summary>
		/// Width of the submenu arrow column; Standard style also uses it as the width of the check
		/// column.
		/// </summary>
		protected const int _widthSubmenu = 16;
		protected const int _widthSep = 15;

		/// <summary>
		/// Standard Win32 message ids handled in WndProc.
		/// </summary>
		private const int WM_PAINT = 0x000F;
		private const int WM_ERASEBKGND = 0x0014;
		private const int WM_SHOWWINDOW = 0x0018;
		private const int WM_MOUSEACTIVATE = 0x0021;
		private const int WM_NCPAINT = 0x0085;
		private const int WM_KEYDOWN = 0x0100;
		private const int WM_MOUSEMOVE = 0x0200;
		private const int WM_LBUTTONDOWN = 0x0201;
		private const int WM_LBUTTONUP = 0x0202;
		private const int WM_RBUTTONDOWN = 0x0204;
		private const int WM_MBUTTONDOWN = 0x0207;
		private const int WM_XBUTTONDOWN = 0x020B;
		private const int WM_MOUSEHOVER = 0x02A1;
		private const int WM_MOUSELEAVE = 0x02A3;
		/// <summary>
		/// Base for this class's private messages: +64 reports a selected item, +65 carries a
		/// forwarded key, +67 is sent to the parent by DestroyMe, and +68 asks a menu to close
		/// itself.
		/// </summary>
		private const int WM_USER = 0x0400;

		/// <summary>
		/// Glyph bitmaps shared by all instances, loaded once from embedded resources by the first
		/// InternalConstructor call; the Highlit variants are drawn only in Standard style.
		/// </summary>
		private static Bitmap bmpCheck = null;
		private static Bitmap bmpCheckHighlit = null;
		private static Bitmap bmpChevron = null;
		private static Bitmap bmpMore = null;
		private static Bitmap bmpRadio = null;
		private static Bitmap bmpRadioHighlit = null;
		private static Bitmap bmpSubmenu = null;
		private static Bitmap bmpSubmenuHighlit = null;
		
		/// <summary>
		/// One DrawInfo per displayed row in top-to-bottom order, rebuilt by CalcMenuRects;
		/// _menuHighlightIdx and _menuOpenIdx index this list, not _menuCmds.
		/// </summary>
		private ArrayList _drawInfos;
		/// <summary>
		/// Copy of the vertical shadow strip taken on the first paint, redrawn by OnNcPaint; stays
		/// null if the copy failed.
		/// </summary>
		private Bitmap _bmpVShadow;

		/// <summary>
		/// While true, CalcMenuRects returns at once; Reset sets it and the Size getter clears it.
		/// </summary>
		private bool _fBeginInit;
		private bool _fCalcsDone;
		/// <summary>
		/// True when this menu opens below its parent; OpenSubmenu clears it on a child it moves
		/// above the row, and DrawBackground uses it to choose the top or bottom edge for the joint
		/// line.
		/// </summary>
		private bool _fDown;
		private bool _fRight;
		private bool _fFirstMouseOver;
		private bool _fForceToFg;
		/// <summary>
		/// Set after keyboard navigation; while set, a mouse move outside the client area that the
		/// parent does not claim leaves the keyboard highlight in place.
		/// </summary>
		private bool _fIgnoreExternalMouseMove;
		/// <summary>
		/// Set only by a left press inside this menu; OnMouseLButtonUp ignores any release that was
		/// not preceded by such a press.
		/// </summary>
		private bool _fLButtonClicked;
		private bool _fSelectFirst;
		private bool _fShadowDrawn;
		private bool _fVertical;
		protected bool _labelTextUpright;
		private Brush _labelBackBrush;
		private Brush _labelTextBrush;
		
		protected Color _backColor;
		protected Color _foreColor;
		protected Color _highlightBackColor;
		protected Color _highlightTextColor;
		protected Color _labelBackColor;
		protected Color _labelTextColor;
		protected Color _selectedBackColor;
		protected Color _selectedTextColor;
		
		private Color _shadowColor;
		private IntPtr _hCursor;
		
		protected Font _font;
		protected Font _labelFont;
		protected GalveVel _skin;

		/// <summary>
		/// The open child menu or null; it is disposed when another submenu opens or when
		/// CloseChild runs.
		/// </summary>
		private IDalriVia _curChildMenu;
		/// <summary>
		/// Null for the root menu; the root runs OnClick itself, while a child hands its selection
		/// to this parent.
		/// </summary>
		private IDalriVia _parentMenu;

		private int _heightMenu;
		private int _heightShadow;
		/// <summary>
		/// Index of the highlighted row, -1 when none.
		/// </summary>
		private int _menuHighlightIdx;
		/// <summary>
		/// Index of the row whose submenu is open, -1 when none.
		/// </summary>
		private int _menuOpenIdx;
		private int _rowHeight;
		/// <summary>
		/// Left x positions of the check, text, shortcut and submenu columns, all set by
		/// CalcMenuRects.
		/// </summary>
		private int _leftCheck;
		private int _leftShortcut;
		private int _leftSubmenu;
		private int _leftText;
		private int _widthMenu;
		private int _widthCheck;
		private int _widthLabel;
		private int _widthShadow;
		private int _widthShortcut;

		private MenuCmd _menuSelected;
		protected MenuCmdCollection _menuCmds;
		protected MenuStyle _style;
		protected object _tag;
		protected Point _location;
		/// <summary>
		/// The child PopupMenu most recently created by OpenSubmenu, shown later by timerShowTick.
		/// </summary>
		private PopupMenu _pm;
		/// <summary>
		/// The parent's rectangle in this menu's client coordinates; DrawShadow leaves the part
		/// that overlaps it unfilled.
		/// </summary>
		private Rectangle _parentRect;
		private Rectangle _rectClient;
		private Rectangle _rectHShadow;
		private Rectangle _rectVShadow;
		/// <summary>
		/// This window's rectangle in screen coordinates, the base of PointToClient and
		/// PointToScreen.
		/// </summary>
		private Rectangle _rectScreen;
		private Rectangle _rectWnd;
		protected string _labelText;
			
		private StringFormat _stringFormat;
		private StringFormat _shortcutFormat;

		/// <summary>
		/// One-shot timer that delays showing a newly created child menu.
		/// </summary>
		private System.Windows.Forms.Timer _timerShow;
		#endregion
		#region Constructors

		/// <summary>
		/// Stores the parent and position, sets up the two string formats, loads the shared glyphs
		/// on first use and hooks the show timer. HotkeyPrefix.Show makes an &amp; in item text
		/// render as an underlined mnemonic.
		/// </summary>
		private void InternalConstructor(Point location, IDalriVia parent) {
			_parentMenu = parent;
			_location = location;
			
			_stringFormat.HotkeyPrefix = HotkeyPrefix.Show;
			_shortcutFormat.LineAlignment = StringAlignment.Far;

			// The bmpCheck null test makes only the first instance load the glyphs; yellow pixels
			// are keyed out as transparent, but the chevron icon is used as loaded.
			if (bmpCheck == null) {
				Assembly a = Assembly.GetAssembly(typeof(PopupMenu));
				System.IO.Stream s = a.GetManifestResourceStream("QuasaVan.Tools.Resources.MenuCheck.bmp");
				bmpCheck = new Bitmap(s);
				bmpCheck.MakeTransparent(Color.Yellow);
				s = a.GetManifestResourceStream("QuasaVan.Tools.Resources.MenuCheckHighlit.bmp");
				bmpCheckHighlit = new Bitmap(s);
				bmpCheckHighlit.MakeTransparent(Color.Yellow);
				s = a.GetManifestResourceStream("QuasaVan.Tools.Resources.MenuMore.bmp");
				bmpMore = new Bitmap(s);
				bmpMore.MakeTransparent(Color.Yellow);
				s = a.GetManifestResourceStream("QuasaVan.Tools.Resources.MenuRadio.bmp");
				bmpRadio = new Bitmap(s);
				bmpRadio.MakeTransparent(Color.Yellow);
				s = a.GetManifestResourceStream("QuasaVan.Tools.Resources.MenuRadioHighlit.bmp");
				bmpRadioHighlit = new Bitmap(s);
				bmpRadioHighlit.MakeTransparent(Color.Yellow);
				s = a.GetManifestResourceStream("QuasaVan.Tools.Resources.MenuSubmenu.bmp");
				bmpSubmenu = new Bitmap(s);
				bmpSubmenu.MakeTransparent(Color.Yellow);
				s = a.GetManifestResourceStream("QuasaVan.Tools.Resources.MenuSubmenuHighlit.bmp");
				bmpSubmenuHighlit = new Bitmap(s);
				bmpSubmenuHighlit.MakeTransparent(Color.Yellow);
				s = a.GetManifestResourceStream("QuasaVan.Tools.Resources.Chevron.ico");
				bmpChevron = new Bitmap(s);
			}
			_timerShow.Tick += new EventHandler(timerShowTick);
		}

		/// <summary>
		/// Puts highlight, open-submenu and selection state back to the start and sets _fBeginInit,
		/// so layout waits until Size is read again.
		/// </summary>
		public void Reset() {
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
		#region Private Methods

		/// <summary>
		/// Ignores separators and disabled items. A child stores the item in the parent's
		/// SelectedItem and posts WM_USER+64; PostMessage queues it, so the parent handles it in
		/// OnMenuItemSelected after this child has destroyed itself, and the item travels up until
		/// the root calls OnClick.
		/// </summary>
		private void SelectMenu(int idx) {
			DrawInfo di = (DrawInfo)_drawInfos[idx];
			if (di.Separator) {
				return;
			}
			MenuCmd menu = di.MenuCmd;
			if (!menu.Enabled) {
				return;
			}
			if (_parentMenu != null) {
				_parentMenu.SelectedItem = menu;
				WinApi.PostMessage(_parentMenu.Handle, WM_USER + 64, 0, 0);
			}
			_menuSelected = menu;
			DestroyMe();
			if (_parentMenu == null) {
				menu.OnClick();
			}
		}
		
		/// <summary>
		/// Builds the layout in two passes over _menuCmds: the first finds the widest item text and
		/// widest shortcut among visible commands, the second stacks rows from y=1 and appends a
		/// DrawInfo for each. Column positions sit between the passes; for example, in Standard
		/// style with no label, widthLongest 80 and no shortcuts, _leftCheck=1,
		/// _leftText=1+16+3=20, _leftShortcut=20+80+3=103, _leftSubmenu=103 and
		/// _widthMenu=16+6+80+0+16+2=120.
		/// </summary>
		private void CalcMenuRects() {
			if (_fBeginInit) {
				return;
			}
			_drawInfos.Clear();
			
			int widthLongest = 0;

			_widthShortcut = 0;
			
			// Default items draw in bold, so their widths are measured with a bold copy of the
			// font.
			Font fBold = new Font(_font, FontStyle.Bold);
			using (Graphics g = Graphics.FromHwnd(Handle)) {
				SizeF size = g.MeasureString("Qp", _font);
				// Row height comes from the measured height of "Qp" plus vertical padding: a
				// height of 15.3 gives (int)16.3=16, plus 3 and 4, so 23 pixels.
				_rowHeight = (int)(size.Height + 1) + _gapTop + _gapBottom;
				SizeF constrain = new SizeF(600.0F, 600.0F);
					
				// calculate the needed width for levels of the popup menu.
				foreach (MenuCmd menu in _menuCmds) {
					Font fUse = (menu.Default) ? fBold : _font;
					if (menu.Visible) {
						int w = 0;
						int wShortcut = 0;
						// An item whose text is exactly "-" is a separator and adds only a fixed
						// width.
						if (menu.Text.Equals("-")) {
							// separator
							w = _widthSep + _gapTotal;
						} else {
							size = g.MeasureString(menu.Text, fUse, constrain, _stringFormat);
							w = (int)(size.Width + 1) + _gapTotal;
							if (!menu.Shortcut.Equals(Shortcut.None)) {
								size = g.MeasureString(ShortcutToString(menu.Shortcut), fUse, constrain, _stringFormat);
								wShortcut = (int)(size.Width + 1) + _gapTotal;
							}
						}
						if (widthLongest < w ) {
							widthLongest = w;
						}
						if (_widthShortcut < wShortcut) {
							_widthShortcut = wShortcut;
						}
					}
				}


				_widthLabel = 0;

				// calculate the menu positions
				if (_style.Equals(MenuStyle.Standard)) {
					_widthCheck = _widthSubmenu;
				} else {
					_widthCheck = 28;
					// An upright label stacks one letter per line, so its strip is as wide as one
					// "Q"; otherwise the text is turned vertical and the strip is as wide as the
					// text is tall.
					if (!_labelText.Equals("")) {
						if (_labelTextUpright) {
							SizeF sizeW = g.MeasureString("Q", _labelFont);
							_widthLabel = (int)(sizeW.Width + 1) + _gapTotal;
						} else {
							SizeF sizeH = g.MeasureString(_labelText, _labelFont);
							_widthLabel = (int)(sizeH.Height + 1) + _gapTotal;
						}
					}
				}
				_leftCheck = 1 + _widthLabel;
				_leftText = _leftCheck + _widthCheck + _gapLeft;
				_leftShortcut = _leftText + widthLongest + _gapLeft;
				_leftSubmenu = _leftShortcut + _widthShortcut;
				_widthMenu = _widthLabel + _widthCheck + _gapTotal +
					widthLongest + _widthShortcut + _widthSubmenu + 2;

				int x = 1;
				_heightMenu = 2; // for border

				// hWndSizer only decides between the screen containing _location and the primary
				// screen.
				IntPtr hWndSizer = IntPtr.Zero;
				if (_parentMenu != null) {
					hWndSizer = _parentMenu.Handle;
				} else if (Handle != IntPtr.Zero) {
					hWndSizer = Handle;
				}
				Rectangle rectScreen;
				if (hWndSizer != IntPtr.Zero) {
					Screen screen = Screen.FromPoint(_location);
					rectScreen = screen.Bounds;
				} else {
					rectScreen = Screen.PrimaryScreen.Bounds;
				}

				foreach (MenuCmd menu in _menuCmds) {
					if (menu.Visible) {
						// check to see if we exceeded the screen height
						// if yes, insert a chevron and hide the rest.
						if (_heightMenu + 2 * _rowHeight > rectScreen.Height) {
							MenuCmd mc = new MenuCmd();
							MenuCmdCollection mcc = new MenuCmdCollection();
							for (int j = _menuCmds.IndexOf(menu); j < _menuCmds.Count; j++) {
								mcc.Add(_menuCmds[j]);
							}
							mc.MenuCmds = mcc;

							Rectangle rect = new Rectangle(0, x,
								_widthMenu - 2, _rowHeight);
							DrawInfo di = new DrawInfo(rect, mc);
							di.Chevron = true;
							_drawInfos.Add(di);
							_heightMenu += _rowHeight;
							break;
						}
						bool fSep = false;
						Rectangle rectSub;
						if (menu.Text.Equals("-")) {
							rectSub = new Rectangle(0, x,
								_widthMenu - 2, _heightSeparator);
							x += _heightSeparator;
							_heightMenu += _heightSeparator;
							fSep = true;
						} else {
							rectSub = new Rectangle(0, x,
								_widthMenu - 2, _rowHeight);
							x += _rowHeight;
							_heightMenu += _rowHeight;
						}
						
						_drawInfos.Add(new DrawInfo(rectSub, menu, fSep));
					}
				}
				// OfficeXP reserves a 4-pixel shadow on the right and bottom, so the reported size
				// includes it.
				if (_style.Equals(MenuStyle.OfficeXP)) {
					_widthShadow = 4;
					_heightShadow = 4;
					_widthMenu += _widthShadow;
					_heightMenu += _heightShadow;
				} else {
					_widthShadow = 0;
					_heightShadow = 0;
				}
			}
			fBold.Dispose();
			_fCalcsDone = true;
		}

		/// <summary>
		/// Creates a bitmap of rect's size and BitBlts into it the area at _rectVShadow from g; if
		/// BitBlt fails, bmp is set to null. Each HDC is released before its Graphics is used again
		/// or disposed.
		/// </summary>
		private void CaptureBitmap(Graphics g, ref Bitmap bmp, Rectangle rect) {
			Image image = bmp = new Bitmap(rect.Width, rect.Height);
			using (Graphics gImage = Graphics.FromImage(image)) {
				IntPtr hDestDc = gImage.GetHdc();
				IntPtr hSrcDc = g.GetHdc();
				bool blReturn = WinApi.BitBlt(hDestDc, 0, 0,
					_rectVShadow.Width, _rectVShadow.Height,
					hSrcDc,
					_rectVShadow.X, _rectVShadow.Y,
					PatBltTypes.SRCCOPY);
				g.ReleaseHdc(hSrcDc);
				gImage.ReleaseHdc(hDestDc);
				if (!blReturn) {
					bmp = null;
				}
			}
		}

		/// <summary>
		/// SendMessage returns only after the parent has handled WM_USER+67, so the parent sees the
		/// message while this window still exists.
		/// </summary>
		private void DestroyMe() {
			if (_parentMenu != null) {
				WinApi.SendMessage(_parentMenu.Handle, WM_USER + 67, 0, 0);
			}
			DestroyHandle();
		}

		/// <summary>
		/// Fills the menu, draws a one-pixel border and, in OfficeXP style, the label strip, the
		/// gray check column and, for a child of a bar, a line that opens the border where the menu
		/// meets the bar.
		/// </summary>
		private void DrawBackground(Graphics g, Rectangle rect) {
			// main rect without border but with Alpha-Shadow
			SolidBrush brush = new SolidBrush(_backColor);
			g.FillRectangle(brush, rect);
			
			Pen pen = new Pen(SystemColors.ControlDark);
			g.DrawRectangle(pen, rect.Left, rect.Top,
				rect.Width - 1, rect.Height - 1);
			pen.Dispose();

			if (_style.Equals(MenuStyle.OfficeXP)) {
				if (!_labelText.Equals("")) {
					brush.Dispose();
					brush = new SolidBrush(_labelBackColor);
					Rectangle labelRect = new Rectangle(rect.Left + 1, rect.Top + 1,
						_widthLabel, rect.Height - 2);
					g.FillRectangle(brush, labelRect);
					brush.Dispose();
					brush = new SolidBrush(_labelTextColor);
					if (_labelTextUpright) {
						DrawUprightString(g, _labelText, _labelFont,
							labelRect, brush, new StringFormat());
					} else {
						// The label rectangle is shortened by the separator height; the transform
						// below maps it onto itself, because each point (x, y) becomes
						// (2·Left+Width−x, 2·Top+Height−y).
						labelRect.Height -= _heightSeparator;
						StringFormat strFormatRev = new StringFormat();
						strFormatRev.FormatFlags = StringFormatFlags.DirectionVertical;
						GraphicsContainer gContainer = g.BeginContainer();
						g.TranslateTransform(labelRect.Left * 2 + labelRect.Width,
							labelRect.Top * 2 + labelRect.Height);
						// A 180-degree turn of vertical text makes the label read from bottom to
						// top inside the same rectangle.
						g.RotateTransform(180f);
						g.DrawString(_labelText, _labelFont, brush, labelRect, strFormatRev);
						g.EndContainer(gContainer);
					}
				}

				brush.Dispose();
				brush = new SolidBrush(SystemColors.Control);
				g.FillRectangle(brush, _leftCheck, rect.Top + 1,
					_widthCheck, rect.Height - 2);

				if (_parentMenu != null) {
					// The parent returns its own screen rectangle, which is converted into this
					// menu's client coordinates for the joint line and DrawShadow.
					_parentRect = _parentMenu.DrawOverlapBorder(g, rect);
					_parentRect = RectangleToClient(_parentRect);
					
					if (_parentMenu.IsDalriViaBar) {
						Pen pen1 = null;
						// The joint line overwrites the border along the stretch shared with the
						// bar, inset by the separator height: on the left edge when opening to the
						// right, on the right edge otherwise, or across the check column at the
						// top or bottom edge for a horizontal bar.
						if (_fVertical) {
							if (_fRight) {
								if (_labelText.Equals("")) {
									pen1 = new Pen(SystemColors.Control);
								} else {
									pen1 = new Pen(_labelBackColor);
								}
								g.DrawLine(pen1, rect.Left,
									_parentRect.Y + _heightSeparator,
									rect.Left,
									(_parentRect.Bottom - _heightSeparator));
							} else {
								pen1 = new Pen(BackColor);
								g.DrawLine(pen1, rect.Right - 1,
									_parentRect.Y + _heightSeparator, rect.Right - 1,
									_parentRect.Bottom - _heightSeparator);
							}
						} else {
							pen1 = new Pen(_backColor);
							int yLine = (_fDown) ? (rect.Top + 1) : (rect.Bottom - 2);
							g.DrawLine(pen1, _leftCheck, yLine, _leftCheck + _widthCheck,
								yLine);
						}
						pen1.Dispose();
					}
				}
			}
			brush.Dispose();
		}
		
		/// <summary>
		/// Paints one row: separators draw a line from the text column to the right edge, and
		/// chevron rows draw an optional highlight box plus the centered chevron glyph. Items get a
		/// highlight box, text, a right-aligned shortcut, a check or radio glyph or the item's
		/// image, and a submenu arrow.
		/// </summary>
		private void DrawCmd(Graphics g, DrawInfo di) {
			MenuCmd menu = di.MenuCmd;
			SolidBrush brush;
			if (di.Separator) {
				Pen pen = new Pen(ControlPaint.LightLight(_foreColor));
				g.DrawLine(
					pen,
					_leftText,
					di.RectDraw.Y + 1,
					di.RectDraw.Right,
					di.RectDraw.Y + 1);
				pen.Dispose();
				return;
			} else if (di.Chevron) {
				if (  di.Highlight || di.Selected) {
					Pen pen = new Pen(ControlPaint.Dark(BackColor));
					brush = new SolidBrush(_highlightBackColor);
					Rectangle rectItem = new Rectangle(
						di.RectDraw.Left + _leftCheck, di.RectDraw.Top + 1,
						di.RectDraw.Width - _widthLabel - _gapRight, di.RectDraw.Height- _gapRight);
					if (_style == MenuStyle.OfficeXP) {
						g.FillRectangle(brush, rectItem);
						g.DrawRectangle(pen, rectItem);
					} else {
						g.FillRectangle(brush, rectItem);
					}
					pen.Dispose();
					brush.Dispose();
				}
				Rectangle rectBmp = new Rectangle(
					di.RectDraw.Left + _leftText, di.RectDraw.Top,
					di.RectDraw.Width - _leftText, di.RectDraw.Height);
				rectBmp = Methods.CenteredRect(rectBmp, bmpChevron.Width, bmpChevron.Height);
				g.DrawImageUnscaled(bmpChevron, rectBmp);
				return;
			}

			// draw check / radio images
			Rectangle rectBmpCheck = new Rectangle(
				di.RectDraw.Left + _leftCheck, di.RectDraw.Top,
				_widthCheck, di.RectDraw.Height);
			Pen penDark = new Pen(ControlPaint.Dark(BackColor));

			if (di.Highlight || di.Selected) {
				if (menu.Enabled) {
					brush = new SolidBrush(_highlightBackColor);
					if (_style == MenuStyle.OfficeXP) {
						Rectangle rectItem = new Rectangle(
							di.RectDraw.Left + _leftCheck, di.RectDraw.Top + 1,
							di.RectDraw.Width -_widthLabel - _gapRight, di.RectDraw.Height - _gapRight);
						g.FillRectangle(brush, rectItem);
						g.DrawRectangle(penDark, rectItem);
					} else {
						Rectangle rectItem = new Rectangle(
							di.RectDraw.Left + _leftCheck + 1, di.RectDraw.Top + 1,
							di.RectDraw.Width - 2, di.RectDraw.Height - 2);
						g.FillRectangle(brush, rectItem);
					}
					brush.Dispose();
				}
			}
			
			// draw menu text
			PointF drawLocation = new PointF(
				di.RectDraw.Left + _leftText, di.RectDraw.Top + _gapTop);
			RectangleF rectTextShortcut = new RectangleF(0, 0, 0 , 0);

			Font font = (menu.Default) ? new Font(_font, FontStyle.Bold) : _font;
			string strShortcut = "";
			if (!menu.Shortcut.Equals(Shortcut.None)) {
				strShortcut = ShortcutToString(menu.Shortcut);
				SizeF size = g.MeasureString(strShortcut, font);
				// The shortcut is right-aligned to the end of its column: with _leftShortcut 103,
				// _widthShortcut 50 and a measured width of 40, it starts at x=113.
				rectTextShortcut = new RectangleF(
					di.RectDraw.Left + _leftShortcut + _widthShortcut - size.Width,
					di.RectDraw.Top + _gapTop, size.Width, _font.Height);
			}

			// Menu text
			if (menu.Enabled) {
				// In OfficeXP style highlighted text keeps the normal text color; only Standard
				// style switches to the highlight text color.
				if (!di.Highlight || _style == MenuStyle.OfficeXP) {
					brush = new SolidBrush(_foreColor);
				} else {
					brush = new SolidBrush(_highlightTextColor);
				}
			} else {
				brush = new SolidBrush(SystemColors.GrayText);
			}

			// Standard style embosses disabled text by drawing it first in white, shifted one
			// pixel right and down.
			if (!menu.Enabled && (int)_style == (int)MenuStyle.Standard) {
				// In Standard style, do the shadow version if disabled.
				PointF offset = new PointF(drawLocation.X + 1, drawLocation.Y + 1);
				g.DrawString(menu.Text, font, Brushes.White, offset, _stringFormat);
				if (!menu.Shortcut.Equals(Shortcut.None)) {
					RectangleF rectTS = rectTextShortcut;
					rectTS.Offset(1, 1);
					g.DrawString(strShortcut, font, Brushes.White, rectTS);
				}
			}
			g.DrawString(menu.Text, font, brush, drawLocation, _stringFormat);
			
			// Shortcut text, if there is one.
			if (!menu.Shortcut.Equals(Shortcut.None)) {
				g.DrawString(strShortcut, font, brush, rectTextShortcut);
			}

			// Now draw the image
			brush.Dispose();
			// Only the bold font created for a Default item is disposed; the shared _font is left
			// alone.
			if (menu.Default) {
				font.Dispose();
			}
			
			if (menu.Checked) {
				// draw check
				Bitmap bmpLoad;
				if (di.Highlight || di.Selected) {
					if (_style.Equals(MenuStyle.Standard) && menu.Enabled) {
						bmpLoad = (menu.Radio) ? bmpRadioHighlit : bmpCheckHighlit;
					} else {
						bmpLoad = (menu.Radio) ? bmpRadio : bmpCheck;
					}
				} else {
					bmpLoad = (menu.Radio) ? bmpRadio : bmpCheck;
				}
				
				g.DrawImageUnscaled(bmpLoad,
					Methods.CenteredRect(rectBmpCheck, bmpLoad.Width, bmpLoad.Height));
				if (_style == MenuStyle.OfficeXP) {
					// draw pressed button border
					if (menu.Enabled) {
						g.DrawRectangle(penDark, Methods.CenteredRect(rectBmpCheck, 20, 18));
					} else {
						g.DrawRectangle(new Pen(SystemColors.GrayText),
							Methods.CenteredRect(rectBmpCheck, 20, 18));
					}
				}
			} else {
				// draw supplied picture
				Image img = null;
				if (menu.Image != null) {
					img = menu.Image;
				} else if (menu.ImageList != null &&
					menu.ImageIndex >= 0) {
					// An image index that the ImageList rejects is treated as no image.
					try {
						img = menu.ImageList.Images[menu.ImageIndex];
					} catch (Exception) {
						img = null;
					}
				}

				if (img != null) {
					// Images that fit within the check column are drawn at their own size; larger
					// ones go through DrawImage.
					bool blUnScaled = (img.Width <= rectBmpCheck.Width) &&
						(!(img.Height > rectBmpCheck.Height));
					Bitmap bmp = new Bitmap(img);
					Rectangle rectBmp = Methods.CenteredRect(rectBmpCheck, bmp.Width, bmp.Height);

					if (menu.Enabled) {
						if (di.Highlight && !menu.Checked &&
							_style.Equals(MenuStyle.OfficeXP)) {
							// draw active state image: image - this way it's all set
							// to the highlight color
							Bitmap bmp2 = new Bitmap((Bitmap)img);
							Color c1 = Color.FromArgb(154, 156, 146);	// highlight color
							Color c2 = Color.FromArgb(0, 0, 0, 0);
							for (int x = 0; x < img.Width; x++) {
								for (int y = 0; y < img.Height; y++) {
									if (bmp2.GetPixel(x, y).A != c2.A) {
										bmp2.SetPixel(x, y, c1);
									}
								}
							}

							if (blUnScaled) {// 16x16 is fine, HighlightContainer*2
								rectBmp.Offset(1, 1);
								g.DrawImageUnscaled(bmp2, rectBmp);
								rectBmp.Offset(-2, -2);
								g.DrawImageUnscaled(img, rectBmp);
							} else {
								g.DrawImage(bmp, rectBmp);
							}
							bmp2.Dispose();
						} else if (_style == MenuStyle.OfficeXP) {
							// make the image lighter for XP style
							Bitmap bmp2 = new Bitmap(img);
							Color cTrans = Color.FromArgb(0, 0, 0, 0);
							for (int x = 0; x < bmp2.Width; x++) {
								for (int y = 0; y < bmp2.Height; y++) {
									Color c = bmp2.GetPixel(x, y);
									if (c.A != cTrans.A) {
										// Lightens each channel: 0 becomes 76, 128 becomes
										// 128+76−2·19=166 and 255 becomes 255+76−4·19=255, so
										// results stay within 0–255.
										Color cNew = Color.FromArgb(
											c.R + 76 - ((c.R + 32) / 64) * 19,
											c.G + 76 - ((c.G + 32) / 64) * 19,
											c.B + 76 - ((c.B + 32) / 64) * 19);
										bmp2.SetPixel(x, y, cNew);
									}
								}
							}
							if (blUnScaled) {
								g.DrawImageUnscaled(bmp2, rectBmp);
							} else {
								g.DrawImage(bmp2, rectBmp);
							}
							bmp2.Dispose();
						} else {
							if (blUnScaled) {
								g.DrawImageUnscaled(bmp, rectBmp);
							} else {
								g.DrawImage(bmp, rectBmp);
							}
						}
					} else {
						ControlPaint.DrawImageDisabled(g, img,
							rectBmp.Left, rectBmp.Top, SystemColors.HighlightText);
					}
					bmp.Dispose();
				}
			}
			
			// Submenu arrow if necessary
			if (menu.MenuCmds.Count != 0) {
				Rectangle rectBmpSubmenu = new Rectangle(
					di.RectDraw.X + _leftSubmenu, di.RectDraw.Top,
					_widthSubmenu, di.RectDraw.Height);
				Bitmap bmpLoad = null;
				if (di.Highlight || di.Selected) {
					if (_style == MenuStyle.Standard && menu.Enabled) {
						bmpLoad = bmpSubmenuHighlit;
					} else {
						bmpLoad = bmpSubmenu;
					}
				} else {
					bmpLoad = bmpSubmenu;
				}

				rectBmpSubmenu = Methods.CenteredRect(rectBmpSubmenu,
					bmpLoad.Width, bmpLoad.Height);

				if (menu.Enabled) {
					g.DrawImageUnscaled(bmpLoad, rectBmpSubmenu);
				} else {
					ControlPaint.DrawImageDisabled(g, bmpLoad,
						rectBmpSubmenu.Left, rectBmpSubmenu.Top, SystemColors.HighlightText);
				}
			}
			penDark.Dispose();
		}
		
		/// <summary>
		/// Draws the text one character per line, each centered, starting a separator height below
		/// the top and stopping once the next line would pass the bottom. With a 13-pixel font in a
		/// 100-pixel rectangle, lines start at 3, 16, … 81, so at most 7 characters appear. It
		/// changes the StringFormat it is given.
		/// </summary>
		public void DrawUprightString(Graphics g, String drawText, Font drawFont,
			Rectangle drawRect, Brush drawBrush, StringFormat drawFormat) {

			Rectangle lineRect = drawRect;
			lineRect.Height = drawFont.Height;
			lineRect.Y += _heightSeparator;
			drawFormat.LineAlignment = StringAlignment.Center;
			drawFormat.Alignment = StringAlignment.Center;
			drawFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
			drawFormat.FormatFlags &= ~StringFormatFlags.DirectionVertical;
			for (int i = 0; i < drawText.Length; i++) {
				g.DrawString(drawText.Substring(i, 1), drawFont,
					drawBrush, lineRect, drawFormat);
				lineRect.Y += drawFont.Height;
				if (lineRect.Bottom > drawRect.Bottom) {
					break;
				}
			}
		}
		
		/// <summary>
		/// Returns the index in _drawInfos of the row under a client point, or -1; points left of
		/// _leftCheck, in the label strip, never hit a row.
		/// </summary>
		private int IndexFromPoint(int x, int y)
		{
			int i = 0;
			foreach (DrawInfo di in _drawInfos) {
				if (di.MenuCmd != null || di.Chevron) {
					if (di.RectDraw.Contains(x, y) && x >= _leftCheck) {
						return i;
					}
				}
				i++;
			}
			return -1;
		}

		/// <summary>
		/// Handles WM_USER+68: closes this menu, passes the request to a parent whose exact type is
		/// PopupMenu so the chain closes upward, and clears the selection on a bar parent.
		/// </summary>
		private void OnDestroyYourself() {
			DestroyMe();
			if (_parentMenu != null && _parentMenu.GetType().Equals(typeof(PopupMenu))) {
				WinApi.SendMessage(_parentMenu.Handle, WM_USER + 68, 0, 0);
			}
			if (_parentMenu != null && _parentMenu.IsDalriViaBar) {
				_parentMenu.DeselectAll();
			}
		}
		
		private bool OnKeyDown(Message msg) {
			bool blControl = !((Convert.ToInt16(WinApi.GetKeyState((int)Keys.ControlKey)) &
				0x8000) == 0);
			bool blShift = !((Convert.ToInt16(WinApi.GetKeyState((int)Keys.ShiftKey)) &
				0x8000) == 0);

			Keys key = (Keys)(int)msg.WParam;

			// A true result marks the key as handled in WndProc; cases that break instead fall
			// through to the parent's ProcessReflectedKey.
			switch (key) {
				case Keys.Down: {
					// Searches down for the next enabled, non-separator row without wrapping;
					// starting from -1 it picks the first such row, and past the last one it
					// returns false.
					for (int i = _menuHighlightIdx + 1; i < _drawInfos.Count; i++) {
						DrawInfo diDown = (DrawInfo)_drawInfos[i];
						if (diDown.MenuCmd != null && !diDown.Separator &&
							diDown.MenuCmd.Enabled) {
							DeselectAll();
							diDown.Highlight = true;
							_menuHighlightIdx = i;
							_fIgnoreExternalMouseMove = true;
							paint();
							return true;
						}
					}
					return false;
				}
				case Keys.Up: {
					for (int i = _menuHighlightIdx - 1; i >= 0; i--) {
						DrawInfo diUp = (DrawInfo)_drawInfos[i];
						if (diUp.MenuCmd != null && !diUp.Separator &&
							diUp.MenuCmd.Enabled) {
							DeselectAll();
							diUp.Highlight = true;
							_menuHighlightIdx = i;
							_fIgnoreExternalMouseMove = true;
							paint();
							return true;
						}
					}
					return false;
				}
				case Keys.Right: {
					if (_menuHighlightIdx >= 0) {
						DrawInfo di = (DrawInfo)_drawInfos[_menuHighlightIdx];
						if (di.MenuCmd != null && di.MenuCmd.MenuCmds.Count > 0) {
							OpenSubmenu(di);
							// The child has just been created in OpenSubmenu and is told to
							// highlight its first item.
							_pm.SelectFirst = true;
							return true;
						}
					}
					break;
				}
				case Keys.Left: {
					if (_parentMenu != null && _parentMenu.IsPopupMenu) {
						_parentMenu.CloseChild();
						return true;
					}
					break;
				}
				case Keys.Enter: {
					if (_menuHighlightIdx >= 0) {
						DrawInfo di = (DrawInfo)_drawInfos[_menuHighlightIdx];
						if (di.MenuCmd != null && di.MenuCmd.MenuCmds.Count > 0 && di.MenuCmd.Enabled) {
							OpenSubmenu(di);
						} else {
							SelectMenu(_menuHighlightIdx);
						}
					}
					break;
				}
				case Keys.Escape: {
					// Escape asks the parent to close this child; CloseChild disposes it and
					// re-highlights the parent's row.
					if (_parentMenu != null) {
						_parentMenu.CloseChild();
					}
					break;
				}
				default: {
					// Try to match a mnemonic or a shortcut
					if (CheckMnemonic(key)) {
						return true;
					}
					if (_multiMedia != null) {
						_multiMedia.Play(SystemSound.Beep);
					}
					return false;
				}
			}
			if (_parentMenu != null) {
				return (_parentMenu.ProcessReflectedKey(key));
			}
			return false;
		}

		/// <summary>
		/// Handles WM_USER+64 from a child whose chosen item is already in _menuSelected: a
		/// non-root menu forwards it upward and closes, while the root closes first and then runs
		/// OnClick.
		/// </summary>
		private void OnMenuItemSelected() {
			if (_parentMenu != null) {
				_parentMenu.SelectedItem = _menuSelected;
				WinApi.PostMessage(_parentMenu.Handle, WM_USER + 64, 0, 0);
				DestroyMe();
				return;
			}
			DestroyMe();
			if (_menuSelected != null) {
				_menuSelected.OnClick();
			}
		}

		/// <summary>
		/// Decodes the signed client coordinates packed in LParam. A press outside the client area
		/// is first offered to the parent, which claims a click on the row that opened this menu;
		/// otherwise the menu closes, a bar parent deselects unless the point is inside it, and a
		/// PopupMenu parent is asked to close too. A false result makes WndProc return 1.
		/// </summary>
		private bool OnMouseButtonDown(MouseButtons mb, Message m) {
			int x = (int)m.LParam & 0xffff;
			x = Methods.SignExtend(x);
			int y = (int)m.LParam >> 16;
			y = Methods.SignExtend(y);
			if (!_rectClient.Contains(x, y)) {
				if (mb == MouseButtons.Left && _parentMenu != null &&
					_parentMenu.ProcessReflectedLeftMouseClick(PointToScreen(new Point(x, y)))) {
					return true;
				}
				DestroyMe();
				// Adding the window's screen origin turns client coordinates into screen
				// coordinates for the parent's ContainsPoint.
				x += _rectScreen.Left;
				y += _rectScreen.Top;
				if (_parentMenu != null && _parentMenu.IsDalriViaBar &&
					!_parentMenu.ContainsPoint(x, y)) {
					_parentMenu.DeselectAll();
				}
				if (_parentMenu != null && _parentMenu.GetType().Equals(typeof(PopupMenu))) {
					WinApi.SendMessage(_parentMenu.Handle, WM_USER + 68, 0, 0);
				}
				return false;
			}
			if (mb == MouseButtons.Left) {
				_fLButtonClicked = true;
				int idx = IndexFromPoint(x, y);
				if (idx >= 0) {
					DrawInfo di = (DrawInfo)_drawInfos[idx];
					if (idx != _menuOpenIdx) {
						MenuCmd menu = di.MenuCmd;
						if (menu != null && menu.MenuCmds.Count > 0 && menu.Enabled) {
							OpenSubmenu(di);
						}
					}
				}
			}
			return true;
		}
		
		/// <summary>
		/// Runs after the hover time: opens the submenu of the hovered row unless it is already
		/// open. Hover tracking ends once WM_MOUSEHOVER arrives, so clearing _fFirstMouseOver makes
		/// the next mouse move request it again.
		/// </summary>
		private void OnMouseHover(Message m) {
			_fFirstMouseOver = false;

			int x = (int)m.LParam & 0xffff;
			x = Methods.SignExtend(x);
			int y = (int)m.LParam >> 16;
			y = Methods.SignExtend(y);
			
			if (!_rectClient.Contains(x, y)) {
				return;
			}
			
			int idx = IndexFromPoint(x, y);
			if (idx < 0) {
				return;
			}
			
			if (idx != _menuOpenIdx) {
				DrawInfo di = (DrawInfo)_drawInfos[idx];
				MenuCmd menu = di.MenuCmd;
				if (menu != null && menu.MenuCmds.Count > 0 && menu.Enabled) {
					OpenSubmenu(di);
				}
			}
		}
		
		/// <summary>
		/// Selects the row under the release point, provided the press was on this menu; rows that
		/// have a submenu are not selected on release.
		/// </summary>
		private void OnMouseLButtonUp(Message m) {
			if (!_fLButtonClicked) {
				// ignore if no mouse down over this menu
				return;
			}
			
			int x = (int)m.LParam & 0xffff;
			x = Methods.SignExtend(x);
			int y = (int)m.LParam >> 16;
			y = Methods.SignExtend(y);
			if (!_rectClient.Contains(x, y)) {
				return;
			}
			
			int idx = IndexFromPoint(x, y);
			if (idx < 0 || ((DrawInfo)_drawInfos[idx]).MenuCmd.MenuCmds.Count > 0) {
				return;
			}

			SelectMenu(idx);
		}
		
		/// <summary>
		/// A move outside the client area clears the highlight and is offered to the parent in
		/// screen coordinates; a move inside asks once for hover and leave tracking, then moves the
		/// highlight to the row under the pointer and repaints only when it changed.
		/// </summary>
		private void OnMouseMove(Message m) {
			int x = (int)m.LParam & 0xffff;
			x = Methods.SignExtend(x);
			int y = (int)m.LParam >> 16;
			y = Methods.SignExtend(y);

			if (!_rectClient.Contains(x, y)) {
				if (_fIgnoreExternalMouseMove && _parentMenu != null &&
					!_parentMenu.ProcessReflectedMouseMove(_rectScreen.X + x, _rectScreen.Y + y)) {
					return;
				}

				if (_menuHighlightIdx >= 0) {
					((DrawInfo)_drawInfos[_menuHighlightIdx]).Highlight = false;
				}
				if (_parentMenu != null && _parentMenu.ProcessReflectedMouseMove(_rectScreen.X + x, _rectScreen.Y + y)) {
					_fIgnoreExternalMouseMove = false;
					return;
				}
			}
			_fIgnoreExternalMouseMove = false;
			
			if (!_fFirstMouseOver) {
				// We need this feature to generate WM_MOUSEHOVERs.
				TRACKMOUSEEVENT tme = new TRACKMOUSEEVENT();
				tme.cbSize = (uint)Marshal.SizeOf(tme);
				tme.dwFlags = TrackEventFlags.TME_HOVER | TrackEventFlags.TME_LEAVE;
				tme.hWnd = Handle;
				// Casting -1 to uint requests the system default hover time.
				tme.dwHoverTime = unchecked((uint)-1);
				WinApi.TrackMouseEvent(ref tme);
				_fFirstMouseOver = true;
			}
			
			int idx = IndexFromPoint(x, y);
			if (idx != _menuHighlightIdx) {
				if (_menuHighlightIdx >= 0) {
					((DrawInfo)_drawInfos[_menuHighlightIdx]).Highlight = false;
				}
				if (idx >= 0) {
					((DrawInfo)_drawInfos[idx]).Highlight = true;
				}
				_menuHighlightIdx = idx;
				paint();
			}
		}
		
		/// <summary>
		/// Redraws the cached vertical shadow strip in the window.
		/// </summary>
		private void OnNcPaint()
		{
			Graphics g = Graphics.FromHwnd(Handle);
			if (_bmpVShadow != null)
			{
				g.DrawImageUnscaled(_bmpVShadow, _rectVShadow);
				DrawShadow(g, _rectVShadow, false);
			}
			g.Dispose();
		}

		/// <summary>
		/// Unhighlights the current row, disposes any open child, marks this row as the open one
		/// and builds a child PopupMenu beside it with copied colors or skin, label settings and
		/// style. Reading Size runs the child's layout before it is positioned. The child is shown
		/// 5 ms later by timerShowTick.
		/// </summary>
		private void OpenSubmenu(DrawInfo di) {
			int idx = _drawInfos.IndexOf(di);
			if (idx != _menuHighlightIdx && _menuHighlightIdx >= 0) {
				((DrawInfo)_drawInfos[_menuHighlightIdx]).Highlight = false;
				_menuHighlightIdx = -1;
			}

			if (_menuOpenIdx >= 0) {
				_curChildMenu.Dispose();
				((DrawInfo)_drawInfos[_menuOpenIdx]).Selected = false;
				_menuOpenIdx = -1;
			}

			// Highlight this item.
			di.Selected = true;
			di.Highlight = false;
			_menuOpenIdx = idx;

			MenuCmd menu = di.MenuCmd;
			if (menu == null || menu.MenuCmds.Count == 0) {
				return;
			}
			menu.OnPopup(this);

			// OfficeXP places the child one pixel past the row's right edge; Standard overlaps it
			// by the right gap.
			int offsetX = (_style.Equals(MenuStyle.OfficeXP)) ?
				di.RectDraw.Right + 1 : di.RectDraw.Right - _gapRight;
			// Show new popup.
			Point ptPopup = new Point(offsetX, di.RectDraw.Top);
			ptPopup = PointToScreen(ptPopup);

			_pm = new PopupMenu(ptPopup, this);
			_pm.MenuCmds = menu.MenuCmds;
			if (_skin != null) {
				// GalveVel
				_pm.GalveVel = _skin;
			} else {
				_pm.BackColor = BackColor;
				_pm.ForeColor = ForeColor;
				_pm.HighlightBackColor = _highlightBackColor;
				_pm.HighlightTextColor = _highlightTextColor;
				_pm.SelectedBackColor = _selectedBackColor;
				_pm.SelectedTextColor = _selectedTextColor;
				_pm.Font = _font;
			}
			_pm.LabelBackColor = menu.LabelBackColor;
			_pm.LabelFont = menu.LabelFont;
			_pm.LabelText = menu.LabelText;
			_pm.LabelTextColor = menu.LabelTextColor;
			_pm.LabelTextUpright = menu.LabelTextUpright;
			_pm.Style = _style;

			_curChildMenu = _pm;
			Size size = _pm.Size;

			Screen screen = Screen.FromHandle(Handle);
			Rectangle rectScreen = screen.Bounds;

			bool fMove = false;
			// If the child would run past the screen bottom but fits above, it is moved up so its
			// bottom meets the row's bottom: at Y=700 with height 200, row 23 and screen bottom
			// 768, 900>768 and 723≥200, so Y becomes 523.
			if (ptPopup.Y + size.Height > rectScreen.Bottom) {
				if (ptPopup.Y + di.RectDraw.Height - rectScreen.Top >= size.Height) {
					_pm.Down = false;
					fMove = true;
					ptPopup.Y = ptPopup.Y - size.Height + di.RectDraw.Height;
				}
			}

			// If the child would pass the right screen edge, it is placed so that it ends at this
			// menu's left edge, allowing for the shadow or gap and the label width.
			if (ptPopup.X + size.Width > rectScreen.Right) {
				int moveLeft = (_style.Equals(MenuStyle.OfficeXP)) ?
					_rectScreen.Left + 1 + _widthShadow :
					_rectScreen.Left + _gapLeft;
				ptPopup.X = moveLeft - size.Width + _widthLabel;
				fMove = true;
			}

			if (fMove) {
				_pm.Location = ptPopup;
			}
			paint();
			_timerShow.Interval = 5;
			_timerShow.Start();
		}

		#endregion
		#region Public Methods

		#region Public Properties

		/// <summary>
		/// The color setters only store the value; nothing is repainted until the next paint.
		/// </summary>
		public Color BackColor {
			get {
				return _backColor;
			}
			set {
				if (value != _backColor) {
					_backColor = value;
				}
			}
		}

		public IntPtr CursorHandle {
			get {
				return _hCursor;
			}
			set {
				_hCursor = value;
			}
		}

		public bool Down {
			set {
				_fDown = value;
			}
		}

		/// <summary>
		/// Setting a different font recomputes row height and layout; once layout runs,
		/// CalcMenuRects replaces _rowHeight with its own measured value.
		/// </summary>
		public Font Font {
			get {
				return _font;
			}
			set {
				if (value != _font) {
					_font = value;
					_rowHeight = _font.Height + _gapTop + _gapBottom;
					CalcMenuRects();
				}
			}
		}
		
		[DefaultValue(false)]
		public bool ForceToFg {
			get {
				return _fForceToFg;
			}
			set {
				_fForceToFg = value;
			}
		}
		
		public Color ForeColor {
			get {
				return _foreColor;
			}
			set {
				if (value != _foreColor) {
					_foreColor = value;
				}
			}
		}

		/// <summary>
		/// A non-null skin sets the font and colors through their setters; setting null keeps the
		/// current values.
		/// </summary>
		public GalveVel GalveVel {
			get {
				return _skin;
			}
			set {
				_skin = value;
				if (_skin != null) {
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

		public Color HighlightBackColor {
			get {
				return _highlightBackColor;
			}
			set {
				if (value != _highlightBackColor) {
					_highlightBackColor = value;
				}
			}
		}

		public Color HighlightTextColor {
			get {
				return _highlightTextColor;
			}
			set {
				if (value != _highlightTextColor) {
					_highlightTextColor = value;
				}
			}
		}

		public Brush LabelBackBrush {
			get {
				return _labelBackBrush;
			}
			set {
				_labelBackBrush = value;
			}
		}
		
		public Color LabelBackColor {
			get {
				return _labelBackColor;
			}
			set {
				_labelBackColor = value;
			}
		}

		/// <summary>
		/// Label and command setters call CalcMenuRects, which does nothing until Size has been
		/// read.
		/// </summary>
		public Font LabelFont {
			get {
				return _labelFont;
			}
			set {
				_labelFont = value;
				CalcMenuRects();
			}
		}

		public string LabelText {
			get {
				return _labelText;
			}
			set {
				_labelText = value;
				CalcMenuRects();
			}
		}
		
		public Brush LabelTextBrush {
			get {
				return _labelTextBrush;
			}
			set {
				_labelTextBrush = value;
			}
		}
		
		public Color LabelTextColor {
			get {
				return _labelTextColor;
			}
			set {
				_labelTextColor = value;
			}
		}

		public bool LabelTextUpright {
			get {
				return _labelTextUpright;
			}
			set {
				_labelTextUpright = value;
				CalcMenuRects();
			}
		}

		public Point Location {
			get {
				return _location;
			}
			set {
				if (_location != value) {
					_location = value;
					CalcMenuRects();
				}
			}
		}

		public MenuCmdCollection MenuCmds {
			get {
				return _menuCmds;
			}
			set {
				_menuCmds = value;
				CalcMenuRects();
			}
		}

		public MultiMedia MultiMedia {
			get {
				return _multiMedia;
			}
			set {
				_multiMedia = value;
			}
		}

		public Color SelectedBackColor {
			get {
				return _selectedBackColor;
			}
			set {
				if (value != _selectedBackColor) {
					_selectedBackColor = value;
				}
			}
		}

		public bool Right {
			set {
				_fRight = value;
			}
		}

		public MenuCmd SelectedItem {
			get {
				return _menuSelected;
			}
			set {
				_menuSelected = value;
			}
		}

		public Color SelectedTextColor {
			get {
				return _selectedTextColor;
			}
			set {
				if (value != _selectedTextColor) {
					_selectedTextColor = value;
				}
			}
		}

		public bool SelectFirst {
			get {
				return _fSelectFirst;
			}
			set {
				_fSelectFirst = value;
			}
		}

		/// <summary>
		/// Clears _fBeginInit, runs the layout and returns the full size including any shadow; the
		/// first read is what enables layout.
		/// </summary>
		public Size Size {
			get { 
				_fBeginInit = false;
				CalcMenuRects();
				return new Size(_widthMenu, _heightMenu);
			}
		}

		/// <summary>
		/// Reads and writes the Sorted flag of MenuCmds, so MenuCmds must be set first.
		/// </summary>
		public bool Sorted {
			get {
				return MenuCmds.Sorted;
			}
			set {
				MenuCmds.Sorted = value;
			}
		}

		public MenuStyle Style {
			get {
				return _style;
			}
			set {
				if (_style != value) {
					_style = value;
					CalcMenuRects();
				}
			}
		}

		public Object Tag {
			get {
				return _tag;
			}
			set {
				if (_tag != value) {
					_tag = value;
				}
			}
		}

		public bool Vertical {
			set {
				_fVertical = value;
			}
		}
		#endregion

		/// <summary>
		/// Converts using the cached _rectScreen rather than asking Windows for the window
		/// position.
		/// </summary>
		public Point PointToClient(Point p) {
			return new Point(p.X - _rectScreen.X, p.Y - _rectScreen.Y);
		}

		public Point PointToScreen(Point p) {
			return new Point(p.X + _rectScreen.X, p.Y + _rectScreen.Y);
		}

		public Rectangle RectangleToClient(Rectangle r) {
			Point pt = PointToClient(new Point(r.X, r.Y));
			return new Rectangle(pt, new Size(r.Width, r.Height));
		}

		public void ReleaseMouseCapture() {
			WinApi.ReleaseCapture();
		}

		/// <summary>
		/// Disposes the open child, stops a pending show, turns the open row back into the
		/// highlighted row and captures the mouse again so this menu receives input.
		/// </summary>
		public void CloseChild() {
			if (_menuOpenIdx >= 0) {
				_curChildMenu.Dispose();
				_timerShow.Stop();
				_curChildMenu = null;
				DrawInfo di = (DrawInfo)_drawInfos[_menuOpenIdx];
				di.Selected = false;
				di.Highlight = true;
				_menuHighlightIdx = _menuOpenIdx;
				_menuOpenIdx = -1;
				_fFirstMouseOver = false;
				// capture the mouse again!
				WinApi.SetCapture(Handle);
				paint();
			}
		}
		
		/// <summary>
		/// Acts on the first enabled item whose mnemonic matches the key: it opens the item's
		/// submenu or selects the item. Keys values for letters and digits equal their uppercase
		/// character codes, which makes the char cast work for them.
		/// </summary>
		private bool CheckMnemonic(Keys key) {
			foreach (DrawInfo diLook in _drawInfos) {
				if (diLook.MenuCmd != null && !diLook.Separator && diLook.MenuCmd.Enabled &&
					Control.IsMnemonic((char)key, diLook.MenuCmd.Text)) {
					if (diLook.MenuCmd.MenuCmds.Count == 0) {
						SelectMenu(_drawInfos.IndexOf(diLook));
					} else {
						OpenSubmenu(diLook);
					}
					return true;
				}
			}
			return false;
		}

		public bool ContainsPoint(int x, int y) {
			return _rectScreen.Contains(x, y);
		}

		/// <summary>
		/// Clears open and highlighted rows and drops the child reference without disposing the
		/// child; it repaints only if something was cleared.
		/// </summary>
		public void DeselectAll() {
			bool blPaint = false;
			if (_menuOpenIdx >= 0) {
				((DrawInfo)_drawInfos[_menuOpenIdx]).Selected = false;
				_menuOpenIdx = -1;
				blPaint = true;
			}
			if (_menuHighlightIdx >= 0) {
				((DrawInfo)_drawInfos[_menuHighlightIdx]).Highlight = false;
				_menuHighlightIdx = -1;
				blPaint = true;
			}
			_curChildMenu = null;
			if (blPaint) {
				paint();
			}
		}

		/// <summary>
		/// Draws nothing and returns this menu's screen rectangle; the child uses it as
		/// _parentRect.
		/// </summary>
		public Rectangle DrawOverlapBorder(Graphics g, Rectangle r) {
			return _rectScreen;
		}

		/// <summary>
		/// The transparent form fills with a fully transparent color. Otherwise it fills r except
		/// the columns it shares with _parentRect: for r spanning x 100–104 and an overlap starting
		/// at 102, only x 100–101 are filled.
		/// </summary>
		private void DrawShadow(Graphics g, Rectangle r, bool transparent) {
			Brush brush = null;
			if (transparent) {
				brush = new SolidBrush(Color.FromArgb(0, 0, 0, 0));
				g.FillRectangle(brush, r);
			} else {
				brush = new SolidBrush(_shadowColor);
				Rectangle rectOverlap = Rectangle.Intersect(r, _parentRect);
				if (rectOverlap.Width != 0) {
					if (r.Left < rectOverlap.Left) {
						g.FillRectangle(brush, r.Left, r.Top,
							rectOverlap.Left - r.Left, r.Height);
					}
					if (r.Right > rectOverlap.Right) {
						g.FillRectangle(brush, rectOverlap.Right + 1, r.Top,
							r.Right - rectOverlap.Right, r.Height);
					}
				} else {
					g.FillRectangle(brush, r);
				}
			}
			brush.Dispose();
		}

		public bool ProcessReflectedKey(Keys key) {
			return false;
		}

		/// <summary>
		/// Treats a click on the row whose submenu is open as handled, so the child keeps that
		/// click from closing the menus.
		/// </summary>
		public bool ProcessReflectedLeftMouseClick(Point p) {
			Point mp = PointToClient(new Point(p.X, p.Y));
			int idx = IndexFromPoint(mp.X, mp.Y);
			if (idx >= 0 && idx == _menuOpenIdx) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// With a child open, a point outside this menu goes to the parent, and a point over a
		/// different row closes the child; all other cases return true.
		/// </summary>
		public bool ProcessReflectedMouseMove(int x, int y) {
			if (_curChildMenu != null) {
				if (!_rectScreen.Contains(x, y)) {
					return (_parentMenu != null &&
						_parentMenu.ProcessReflectedMouseMove(x, y));
				}
				Point mp = PointToClient(new Point(x, y));
				int idx = IndexFromPoint(mp.X, mp.Y);
				if (idx >= 0 && idx != _menuOpenIdx) {
					CloseChild();
				}
			}
			return true;
		}

		#endregion
		#region Destructor

		/// <summary>
		/// Closes this menu and any open child submenus, then hides and destroys the window.
		/// </summary>
		public void Dispose() {
			_timerShow.Stop();
			if (_curChildMenu != null) {
				_curChildMenu.Dispose();
			}
			WinApi.ShowWindow(Handle, ShowWindowStyles.SW_HIDE);
			DestroyMe();
		}
		#endregion
		#region Wndproc

		/// <summary>
		/// Handles painting, capture, activation, mouse, keyboard and the private WM_USER messages;
		/// everything else goes to NativeWindow.
		/// </summary>
		protected override void WndProc(ref Message m) {
			switch (m.Msg) {
				case WM_PAINT: {
					paint();
					m.Result = IntPtr.Zero;
					return;
				}
				case WM_ERASEBKGND: {
					// Returning 1 reports the background as erased; paint covers the whole window
					// anyway.
					m.Result = (IntPtr)1;
					return;
				}
				case WM_SHOWWINDOW: {
					// Capturing the mouse on show routes clicks outside the menu here, where
					// OnMouseButtonDown closes it.
					WinApi.SetCapture(Handle);
					return;
				}
				case WM_MOUSEACTIVATE: {
					// MA_NOACTIVATE: clicking the menu does not activate its window.
					m.Result = (IntPtr)3;
					return;
				}
				case WM_NCPAINT: {
					OnNcPaint();
					m.Result = IntPtr.Zero;
					return;
				}
				case WM_KEYDOWN: {
					if (OnKeyDown(m)) {
						// When OnKeyDown returns false, the message is neither marked handled nor
						// passed to the base handler.
						m.Result = IntPtr.Zero;
					}
					return;
				}
				case WM_MOUSEMOVE: {
					OnMouseMove(m);
					m.Result = IntPtr.Zero;
					return;
				}
				case WM_LBUTTONDOWN: {
					if (OnMouseButtonDown(MouseButtons.Left, m)) {
						m.Result = IntPtr.Zero;
					} else {
						m.Result = (IntPtr)1;
					}
					return;
				}
				case WM_RBUTTONDOWN: {
					if (OnMouseButtonDown(MouseButtons.Right, m)) {
						m.Result = IntPtr.Zero;
					} else {
						m.Result = (IntPtr)1;
					}
					return;
				}
				case WM_MBUTTONDOWN: {
					if (OnMouseButtonDown(MouseButtons.Middle, m)) {
						m.Result = IntPtr.Zero;
					} else {
						m.Result = (IntPtr)1;
					}
					return;
				}
				case WM_XBUTTONDOWN: {
					int buttons = (int)m.WParam;
					// The low word of wParam holds the key-state flags, where 0x20 and 0x40 mark
					// the first and second extra buttons.
					if ((buttons & 0x20) > 0) {
						if (OnMouseButtonDown(MouseButtons.XButton1, m)) {
							m.Result = IntPtr.Zero;
						} else {
							m.Result = (IntPtr)1;
						}
						return;
					}
					if ((buttons & 0x40) > 0) {
						if (OnMouseButtonDown(MouseButtons.XButton2, m)) {
							m.Result = IntPtr.Zero;
						} else {
							m.Result = (IntPtr)1;
						}
					}
					return;
				}
				case WM_LBUTTONUP: {
					OnMouseLButtonUp(m);
					m.Result = IntPtr.Zero;
					return;
				}
				case WM_MOUSEHOVER: {
					OnMouseHover(m);
					m.Result = IntPtr.Zero;
					return;
				}
				case WM_MOUSELEAVE: {
					// Stop this tracking BS
					_fFirstMouseOver = false;
					m.Result = IntPtr.Zero;
					return;
				}
				case WM_USER + 65: {
					// keyboard navigation
					if (OnKeyDown(m)) {
						m.Result = IntPtr.Zero;
					}
					return;
				}
				case WM_USER + 64: {
					OnMenuItemSelected();
					m.Result = IntPtr.Zero;
					return;
				}
				case WM_USER + 68: {
					OnDestroyYourself();
					m.Result = IntPtr.Zero;
					return;
				}
				default: {
					base.WndProc(ref m);
					return;
				}
			}
		}
		#endregion

		/// <summary>
		/// Renders everything into a bitmap the size of the window and copies it to the screen in
		/// one step, inside a BeginPaint/EndPaint pair. The first paint draws the real shadow and
		/// caches the vertical strip; later paints fill the shadow areas with transparent color.
		/// </summary>
		protected void paint() {
			PAINTSTRUCT ps = new PAINTSTRUCT();
			WinApi.BeginPaint(Handle, ref ps);

			// This way, we paint the menu in a bitmap and then draw the image
			// to the normal device context, preventing weird flashes.
			Bitmap bmp = new Bitmap(_rectWnd.Width, _rectWnd.Height);
			using (Graphics g = Graphics.FromImage(bmp)) {
				DrawBackground(g, _rectClient);
				
				// Optimization! We keep the shadow bitmap once we've drawn it once.
				if (_widthShadow > 0) {
					if (_fShadowDrawn) {
						DrawShadow(g, _rectVShadow, true);
						DrawShadow(g, _rectHShadow, true);
					} else {
						DrawShadow(g, _rectVShadow, false);
						CaptureBitmap(g, ref _bmpVShadow, _rectVShadow);
						DrawShadow(g, _rectHShadow, false);
					}
				}

				if (_drawInfos.Count == 0) {
					WinApi.EndPaint(Handle, ref ps);
					g.Dispose();
					bmp.Dispose();
					return;
				}

				foreach (DrawInfo di in _drawInfos) {
					DrawCmd(g, di);
				}
			}
			Graphics g2 = Graphics.FromHwnd(Handle);
			g2.DrawImageUnscaled(bmp, 0, 0);
			g2.Dispose();
			bmp.Dispose();
			_fShadowDrawn = true;
			WinApi.EndPaint(Handle, ref ps);
		}
		
		/// <summary>
		/// Stops the timer first so the child is shown exactly once.
		/// </summary>
		private void timerShowTick(object sender, EventArgs e) {
			_timerShow.Stop();
			_pm.Show();
		}

		#region IDalriVia Members

		#region Public Properties
		IntPtr IDalriVia.Handle {
			get { return base.Handle; }
		}

		public IDalriVia ChildMenu {
			get {
				return _curChildMenu;
			}
		}

		/// <summary>
		/// Parents test these flags to tell a popup parent from a bar parent.
		/// </summary>
		public bool IsDalriViaBar {
			get {
				return false;
			}
		}

		public bool IsPopupMenu {
			get {
				return true;
			}
		}

		public IDalriVia ParentMenu {
			get {
				return _parentMenu;
			}
		}

		#endregion
		#endregion
	}
}
