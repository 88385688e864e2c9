/*
 * Wraps a PopupMenu as a component the designer can place. Every appearance and content property
 * reads and writes the inner popup, and a changed value is announced through PropertyChange. Show
 * raises Popup, resets and places the popup, pulls it back onto the screen, installs this object
 * as a message filter and opens it. While the popup is open, the filter sends keystrokes to the
 * deepest open submenu. The popup reports back through custom messages: a selection is re-posted
 * after a short timer before the chosen command's OnClick runs, and closing removes the filter and
 * raises Closed.
 */
using System;
using QuasaVan.Tools.Win32;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Text;

namespace QuasaVan.Tools
{
	/// <summary>
	/// The IDalriVia members here give fixed answers. The real menu chain starts at the inner
	/// PopupMenu, which PreFilterMessage walks.
	/// </summary>
	[Designer(typeof(BranodexContextMenu.BranodexContextMenuDesigner)), DefaultEvent("Selected"),
	DesignTimeVisible(true), ToolboxItem(true),
	ToolboxBitmap(typeof(BranodexContextMenu), "Controls.DalriVias.BranodexContextMenu.bmp"),
	DefaultProperty("MenuCmds")]
	public class BranodexContextMenu : System.Windows.Forms.Control, System.ComponentModel.ISupportInitialize, IDalriVia, IMessageFilter
	{
		public BranodexContextMenu()
		{
			_pm = new PopupMenu(new Point(0, 0), this);
		}

		public BranodexContextMenu(IContainer container)
		{
			container.Add(this);
			_pm = new PopupMenu(new Point(0, 0), this);
		}

        private void OnClosed()
        {
            if (Closed != null)
            {
                Closed(this);
            }
        }

        private void OnPopup()
        {
            if (Popup != null)
            {
                Popup(this);
            }
        }

		private void OnPropertyChange(MenuProperty mp)
		{
			if (PropertyChange != null)
			{
				PropertyChange(this, mp);
			}
		}

		/// <summary>
		/// For the designer, a color is written to generated code only when it differs from the
		/// system color it is compared with. The text colors are compared with
		/// SystemColors.MenuText.
		/// </summary>
		private bool ShouldSerializeHighlightBackColor()
		{
			return (_pm.HighlightBackColor != SystemColors.Highlight);
		}

		private bool ShouldSerializeHighlightTextColor()
		{
			return (_pm.HighlightTextColor != SystemColors.MenuText);
		}

		public void Show()
		{
			Show(Cursor.Position, false);
		}

		public void Show(Point screenPos)
		{
			Show(screenPos, false);
		}

		/// <summary>
		/// Popup is raised before Reset, so handlers can still change items or appearance for this
		/// showing. Size is read after the location and flags are set.
		/// </summary>
		public void Show(Point p, bool selectFirst)
		{
			OnPopup();
			_pm.Reset();
			_pm.Location = p;
			_pm.SelectFirst = selectFirst;
			_pm.ForceToFg = ForceToFg;
			Size s = _pm.Size;

			// Reading Handle creates this control's window if it does not exist yet. The selection
			// timer later posts to that same handle.
			Screen screen = Screen.FromHandle(this.Handle);
			Rectangle bounds = screen.Bounds;

			bool needsReposition = false;
			// The menu moves above the point only when it runs past the bottom and there is room
			// above. Example: screen 1920x1080, p=(1800,1000), size 200x300. Since 1000+300>1080
			// and 1000>=300, Y becomes 700.
			if (p.Y + s.Height > bounds.Bottom && p.Y - bounds.Top >= s.Height)
			{
				needsReposition = true;
				p.Y = p.Y - s.Height;
			}

			// Continuing the example: 1800+200 exceeds 1920, so X is clamped to 1720 and the menu
			// opens at (1720,700).
			if (p.X + s.Width > bounds.Right)
			{
				p.X = bounds.Right - s.Width;
				needsReposition = true;
			}

			if (needsReposition)
			{
				_pm.Location = p;
			}

			// The filter is removed only when LM_CLOSED reaches WndProc.
			Application.AddMessageFilter(this);
			_pm.CursorHandle = Cursors.Arrow.Handle;
			_pm.Show();
		}

		/// <summary>
		/// Runs the command set through SelectedItem, and does nothing if none was set.
		/// </summary>
		private void OnMenuItemSelected()
		{
			if (_menuSelected != null)
			{
				_menuSelected.OnClick();
			}
		}

		private bool ShouldSerializeSelectedBackColor()
		{
			return (_pm.SelectedBackColor != SystemColors.Highlight);
		}

		private bool ShouldSerializeSelectedTextColor()
		{
			return (_pm.SelectedTextColor != SystemColors.MenuText);
		}

		protected override void WndProc(ref Message m)
		{
			switch (m.Msg)
			{
				// The selection is not handled here. A one-shot 20 ms timer posts
				// LM_POSTITEMSELECTION, so OnClick runs from a later message rather than inside
				// this notification.
				case LM_ITEMSELECTED:
					Timer tm = new Timer();
					tm.Interval = 20;
					tm.Tick += new EventHandler(tm_Tick);
					tm.Start();
					m.Result = IntPtr.Zero;
					break;

				case LM_POSTITEMSELECTION:
					OnMenuItemSelected();
					m.Result = IntPtr.Zero;
					break;

				// Pairs with AddMessageFilter in Show. Closed is raised before base processing.
				case LM_CLOSED:
					Application.RemoveMessageFilter(this);
					OnClosed();
					m.Result = IntPtr.Zero;
					base.WndProc(ref m);
					break;

				default:
					base.WndProc(ref m);
					break;
			}
		}

		/// <summary>
		/// Fires once: the timer stops and disposes itself after posting, so each selection creates
		/// and frees its own timer.
		/// </summary>
		private void tm_Tick(object sender, EventArgs e)
		{
			WinApi.PostMessage(this.Handle, LM_POSTITEMSELECTION, (uint)0, (uint)0);
			((Timer)sender).Stop();
			((Timer)sender).Dispose();
		}

		// Properties
		[Category("Appearance"), Description("Background color of the BranodexContextMenu")]
		public override Color BackColor
		{
			get
			{
				return _pm.BackColor;
			}
			set
			{
				// Setters raise PropertyChange only when the value changes. GalveVel and MenuCmds
				// always raise it, and Location never does.
				if (value != _pm.BackColor)
				{
					_pm.BackColor = value;
					OnPropertyChange(MenuProperty.BackColor);
				}
			}
		}

		[Category("Appearance")]
		public override Font Font
		{
			get
			{
				return _pm.Font;
			}
			set
			{
				if (value != _pm.Font)
				{
					_pm.Font = value;
					OnPropertyChange(MenuProperty.Font);
				}
			}
		}

		[Category("Behavior"), DefaultValue(false)]
		public bool ForceToFg
		{
			get
			{
				return _fForceToFg;
			}
			set
			{
				if (_fForceToFg != value)
				{
					_fForceToFg = value;
					OnPropertyChange(MenuProperty.ForceToFg);
				}
			}
		}

		[Category("Appearance")]
		public override Color ForeColor
		{
			get
			{
				return _pm.ForeColor;
			}
			set
			{
				if (value != _pm.ForeColor)
				{
					_pm.ForeColor = value;
					OnPropertyChange(MenuProperty.ForeColor);
				}
			}
		}

		[Category("Appearance"), DefaultValue((string)null)]
		public GalveVel GalveVel
		{
			get
			{
				return _pm.GalveVel;
			}
			set
			{
				_pm.GalveVel = value;
				OnPropertyChange(MenuProperty.GalveVel);
			}
		}

		[Category("Appearance")]
		public Color HighlightBackColor
		{
			get
			{
				return _pm.HighlightBackColor;
			}
			set
			{
				if (value != _pm.HighlightBackColor)
				{
					_pm.HighlightBackColor = value;
					OnPropertyChange(MenuProperty.HighlightBackColor);
				}
			}
		}

		[Category("Appearance")]
		public Color HighlightTextColor
		{
			get
			{
				return _pm.HighlightTextColor;
			}
			set
			{
				if (value != _pm.HighlightTextColor)
				{
					_pm.HighlightTextColor = value;
					OnPropertyChange(MenuProperty.HighlightTextColor);
				}
			}
		}

		[Browsable(false)]
		public Point Location
		{
			get
			{
				return _pm.Location;
			}
			set
			{
				if (_pm.Location != value)
				{
					_pm.Location = value;
				}
			}
		}

		[Category("Behavior"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public MenuCmdCollection MenuCmds
		{
			get
			{
				return _pm.MenuCmds;
			}
			set
			{
				_pm.MenuCmds = value;
				OnPropertyChange(MenuProperty.MenuCmds);
			}
		}

		[Browsable(false), DefaultValue((string)null)]
		public MultiMedia MultiMedia
		{
			get
			{
				return _pm.MultiMedia;
			}
			set
			{
				if (_pm.MultiMedia != value)
				{
					_pm.MultiMedia = value;
					OnPropertyChange(MenuProperty.MultiMedia);
				}
			}
		}

		[Category("Appearance")]
		public Color SelectedBackColor
		{
			get
			{
				return _pm.SelectedBackColor;
			}
			set
			{
				if (value != _pm.SelectedBackColor)
				{
					_pm.SelectedBackColor = value;
					OnPropertyChange(MenuProperty.SelectedBackColor);
				}
			}
		}

		[Category("Appearance")]
		public Color SelectedTextColor
		{
			get
			{
				return _pm.SelectedTextColor;
			}
			set
			{
				if (value != _pm.SelectedTextColor)
				{
					_pm.SelectedTextColor = value;
					OnPropertyChange(MenuProperty.SelectedTextColor);
				}
			}
		}

		/// <summary>
		/// The flag lives on the command collection, so assigning a new MenuCmds also replaces this
		/// setting.
		/// </summary>
		[Category("Behaviour"), DefaultValue(false), Description("Set to true if you want menu items sorted when added.")]
		public bool Sorted
		{
			get
			{
				return MenuCmds.Sorted;
			}
			set
			{
				MenuCmds.Sorted = value;
			}
		}

		[Category("Appearance"), DefaultValue(MenuStyle.OfficeXP)]
		public MenuStyle Style
		{
			get
			{
				return _pm.Style;
			}
			set
			{
				if (_pm.Style != value)
				{
					_pm.Style = value;
					OnPropertyChange(MenuProperty.Style);
				}
			}
		}

		[Category("Misc"), DefaultValue((string)null), Description("User defined object that can be associated with this BranodexContextMenu")]
		public object Tag
		{
			get
			{
				return _pm.Tag;
			}
			set
			{
				if (_pm.Tag != value)
				{
					_pm.Tag = value;
					OnPropertyChange(MenuProperty.Tag);
				}
			}
		}

		public void BeginInit()
		{
		}

		/// <summary>
		/// Sorting after initialization lets the designer add every command first. Sort is called
		/// whatever Sorted holds.
		/// </summary>
		public void EndInit()
		{
			MenuCmds.Sort();
		}

		public bool IsDalriViaBar
		{
			get { return false; }
		}

		public bool IsPopupMenu
		{
			get { return false; }
		}

		public MenuCmd SelectedItem
		{
			get { return _menuSelected; }
			set { _menuSelected = value; }
		}

		public IDalriVia ChildMenu
		{
			get { return null; }
		}

		public IDalriVia ParentMenu
		{
			get { return null; }
		}

		public void CloseChild()
		{
			_pm.Dispose();
		}

		public bool ContainsPoint(int x, int y)
		{
			return false;
		}

		public void DeselectAll()
		{
		}

		public Rectangle DrawOverlapBorder(Graphics g, Rectangle r)
		{
			return new Rectangle(0, 0, 0, 0);
		}

		public bool ProcessReflectedKey(Keys key)
		{
			return false;
		}

		public bool ProcessReflectedLeftMouseClick(Point p)
		{
			return false;
		}

		public bool ProcessReflectedMouseMove(int x, int y)
		{
			return false;
		}

		public void ReleaseMouseCapture()
		{
		}

		/// <summary>
		/// Only WM_KEYDOWN is taken, and only while the popup has a handle. It follows ChildMenu
		/// links to the deepest open submenu and posts the key there with the original wParam and
		/// lParam. Returning true stops the application from dispatching the key anywhere else.
		/// </summary>
		public bool PreFilterMessage(ref Message msg)
		{
			if (msg.Msg == WM.KEYDOWN && _pm != null && _pm.Handle != IntPtr.Zero)
			{
				IDalriVia popUp = _pm;
				while (popUp.ChildMenu != null)
				{
					popUp = popUp.ChildMenu;
				}
				WinApi.PostMessage(popUp.Handle, LM_TRANSLATEACCELERATOR, (uint)msg.WParam, (uint)msg.LParam);
				return true;
			}
			else
			{
				return false;
			}
		}

		// Designer
		internal class BranodexContextMenuDesigner : System.ComponentModel.Design.ComponentDesigner
		{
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

			/// <summary>
			/// Swaps the Name descriptor for one declared on this designer that keeps pd's
			/// attributes. The Properties window then edits Name through the private property
			/// above, which reads and writes the site name.
			/// </summary>
			protected override void PreFilterProperties(IDictionary properties)
			{
				base.PreFilterProperties(properties);

				PropertyDescriptor pd = (PropertyDescriptor)properties["Name"];
				pd = TypeDescriptor.CreateProperty(typeof(BranodexContextMenuDesigner), pd);
				properties["Name"] = pd;
			}
		}

		/// <summary>
		/// ITEMSELECTED and CLOSED arrive in WndProc. TRANSLATEACCELERATOR is posted to the popup.
		/// POSTITEMSELECTION is posted back to this control by the timer.
		/// </summary>
		private const int LM_ITEMSELECTED = 1088;
		private const int LM_TRANSLATEACCELERATOR = 1089;
		private const int LM_CLOSED = 1091;
		private const int LM_POSTITEMSELECTION = 1093;

		private bool _fForceToFg;
		private PopupMenu _pm;
		/// <summary>
		/// Written through SelectedItem and read when the deferred selection message arrives.
		/// </summary>
		private MenuCmd _menuSelected;
		public event PropertyChangeHandler PropertyChange;
		public event SenderHandler Popup;
		public event SenderHandler Closed;
	}
}
