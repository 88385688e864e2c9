/*
 * Wraps a PopupMenu in a Windows Forms control so it can be placed on a form, set up in the
 * designer and shown on demand as a context menu. Most properties read and write the wrapped menu
 * directly, and most setters raise PropertyChange only when the value really differs. Show raises
 * Popup, resets the menu, keeps it on screen, registers this control as an application message
 * filter and then displays the menu. While the filter is registered, key-down messages are
 * redirected to the deepest open submenu. An incoming WM_USER is deferred 20 ms by a timer that
 * posts WM_USER + 5, which runs the stored SelectedItem's OnClick, and WM_USER + 3 removes the
 * filter.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Drawing;
using QuasaVan.Tools.Win32;


namespace QuasaVan.Tools
{
    /// <summary>
    /// Class to display a BranodexContextMenu programmatically
    /// </summary>
    [ToolboxBitmap(typeof(BranodexContextMenu), "Controls.DalriVias.BranodexContextMenu.bmp")]
    [Designer(typeof(BranodexContextMenu.BranodexContextMenuDesigner))]
    [DefaultProperty("MenuCmds")]
    [ToolboxItem(true)]
    [DesignTimeVisible(true)]
    [DefaultEvent("Selected")]
    public class BranodexContextMenu : Control, ISupportInitialize, IDalriVia, IMessageFilter
    {
        /// <summary>
        /// The wrapped menu that holds colours, font, items, location and the window; both
        /// constructors create it at (0,0), so property accessors can use it straight away.
        /// </summary>
        private PopupMenu _pm = null;

        /// <summary>
        /// Raised with the MenuProperty that changed, after the new value has been stored in _pm.
        /// </summary>
        public event PropertyChangeHandler PropertyChange;
        /// <summary>
        /// Raised first thing in Show, before the menu is reset, so handlers can update item state
        /// for this display.
        /// </summary>
        public event SenderHandler Popup;

        /// <summary>
        /// Kept here rather than in _pm and copied into _pm on every Show, so a change only takes
        /// effect the next time the menu opens.
        /// </summary>
        private bool _fForceToFg = false;
        
        /// <summary>
        /// The item whose OnClick runs when WM_USER + 5 arrives; it is only assigned through
        /// SelectedItem.
        /// </summary>
        private MenuCmd _menuSelected = null;
        
        /// <summary>
        /// Constructs a new BranodexContextMenu
        /// </summary>
        public BranodexContextMenu()
        {
            _pm = new PopupMenu(new System.Drawing.Point(0,0), this);
        }

        /// <summary>
        /// Constructs a new BranodexContextMenu and adds it to the container
        /// </summary>
        /// <param name="container">Handle to the container object</param>
        public BranodexContextMenu(IContainer container)
        {
            // The container is used before _pm exists, so a null container throws
            // NullReferenceException and no menu is created.
            container.Add(this);
            _pm = new PopupMenu(new System.Drawing.Point(0,0), this);
        }

        private void OnPopup()
        {
            if(Popup!=null)
                Popup(this);
        }

        /// <summary>
        /// Called whenever when a property is changed
        /// </summary>
        /// <param name="mp">The Property that was changed</param>
        private void OnPropertyChange(MenuProperty mp)
        {
            if(PropertyChange!=null)
                PropertyChange(this, mp);
        }


        /// <summary>
        /// Designer convention: the property is written to generated code only when it differs from
        /// its default, here SystemColors.Highlight.
        /// </summary>
        private bool ShouldSerializeHighlightBackColor()
        {
            return(_pm.HighlightBackColor != SystemColors.Highlight);
        }

        private bool ShouldSerializeHighlightTextColor()
        {
            return(_pm.HighlightTextColor != SystemColors.MenuText);
        }

        public void Show()
        {
            // Control.MousePosition is in screen coordinates, which is what Show expects; the
            // first item is not pre-highlighted.
            Show(MousePosition, false);
        }

        public void Show(Point screenPos)
        {
            Show(screenPos, false);
        }

        /// <summary>
        /// Show the BranodexContextMenu at the specified point
        /// </summary>
        /// <param name="p">Point at which to show the menu</param>
        /// <param name="selectFirst">Set to true so the first selectable item will be highlighted</param>
        public void Show(Point p, bool selectFirst)
        {
            // fire event so any selected flags can be updated
            OnPopup();
            
            // reset to clean state
            _pm.Reset();
            _pm.Location = p;
            _pm.SelectFirst = selectFirst;
            _pm.ForceToFg = _fForceToFg;
            
            // check if it shows off the screen
            Size cmSize = _pm.Size;
            // Reading Handle creates this control's window if needed; the screen chosen is the one
            // holding this control, not necessarily the one containing p.
            Screen scr = Screen.FromHandle(this.Handle);
            Rectangle rScreen = scr.Bounds;
          
            bool fChanged = false;
            
            // Flips the menu upward only when it overflows the bottom and there is room above.
            // Example: screen 0–1080, menu height 200, p.Y 1000 gives 1200 > 1080 and 1000 >= 200,
            // so Y becomes 800. With height 1000 and p.Y 500, 500 < 1000, so the menu stays at
            // 500.
            if(p.Y + cmSize.Height > rScreen.Bottom
                && p.Y - rScreen.Top >= cmSize.Height)
            {
                fChanged = true;
                p.Y -= cmSize.Height;
            }

            // Horizontally the menu is clamped rather than flipped. Example: right edge 1920,
            // width 300, p.X 1800 gives 2100 > 1920, so X becomes 1620.
            if(p.X + cmSize.Width > rScreen.Right)
            {
                p.X = rScreen.Right - cmSize.Width;
                fChanged = true;
            }

            // Point is a value type, so the adjusted p only reaches the menu through this
            // reassignment.
            if(fChanged)
                _pm.Location = p;

            // The filter stays registered until the WM_USER + 3 case below removes it, so key
            // forwarding lasts only while the menu is open.
            Application.AddMessageFilter(this);

            _pm.CursorHandle = Cursors.Arrow.Handle;
            _pm.Show();
        }

        private void OnMenuItemSelected()
        {
            // With no item selected nothing happens.
            if(_menuSelected != null)
                _menuSelected.OnClick();
        }

            
        /// <summary>
        /// Default for SelectedBackColor is SystemColors.Highlight.
        /// </summary>
        private bool ShouldSerializeSelectedBackColor()
        {
            return(_pm.SelectedBackColor != SystemColors.Highlight);
        }

        private bool ShouldSerializeSelectedTextColor()
        {
            // Default for SelectedTextColor is SystemColors.MenuText.
            return(_pm.SelectedTextColor != SystemColors.MenuText);
        }

        protected override void WndProc(ref Message m)
        {
            switch(m.Msg)
            {
                case WinMsg.WM_USER:
                    // The click is not run here. A new 20 ms timer fires once and posts WM_USER +
                    // 5, so OnClick runs later from the message queue, after this message has
                    // returned.
                    Timer timer = new Timer();
                    timer.Interval = 20;
                    timer.Tick += new EventHandler(tm_Tick);
                    timer.Start();
                    m.Result = IntPtr.Zero;
                    break;

                case WinMsg.WM_USER + 5:
                    OnMenuItemSelected();
                    m.Result = IntPtr.Zero;
                    break;

                case WinMsg.WM_USER + 3:
                    // _popupMenu has closed
                    Application.RemoveMessageFilter(this);
                    m.Result = IntPtr.Zero;
                    // Passed to the base handler after the filter is removed and the result set.
                    base.WndProc(ref m);
                    break;

                case WinMsg.WM_USER + 4:
                    base.WndProc(ref m);
                    break;

                default:
                    base.WndProc(ref m);
                    break;
            }
        }

        // stop timer and post a message to send BranodexContextMenu
        private void tm_Tick(object sender, EventArgs e)
        {
            // Posted rather than sent, so the click is queued; stopping and disposing the timer on
            // its first tick makes each timer one-shot.
            WinApi.PostMessage(this.Handle, WinMsg.WM_USER + 5, 0, 0);
            ((Timer)sender).Stop();
            ((Timer)sender).Dispose();
        }

        [Category("Appearance")]
            [Description("Background color of the BranodexContextMenu")]
        public override Color BackColor
        {
            get
            {
                return(_pm.BackColor);
            }
            set
            {
                // Color equality also compares the colour's name, so Color.Red and
                // Color.FromArgb(255,0,0) count as different and still raise the event.
                if(value != _pm.BackColor)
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
                return(_pm.Font);
            }
            set
            {
                if(value != _pm.Font)
                {
                    _pm.Font = value;
                    OnPropertyChange(MenuProperty.Font);
                }
            }
        }

        [Category("Behavior")]
            [DefaultValue(false)]
        public bool ForceToFg
        {
            get
            {
                return(_fForceToFg);
            }
            set
            {
                // Only stored; Show copies the value into the menu.
                if(_fForceToFg != value)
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
                return(_pm.ForeColor);
            }
            set
            {
                if(value != _pm.ForeColor)
                {
                    _pm.ForeColor = value;
                    OnPropertyChange(MenuProperty.ForeColor);
                }
            }
        }

        [Category("Appearance")]
            [DefaultValue(null)]
        public GalveVel GalveVel
        {
            get
            {
                return(_pm.GalveVel);
            }
            set
            {
                // Unlike most setters this raises PropertyChange even when the same value is
                // assigned again.
                _pm.GalveVel = value;
                OnPropertyChange(MenuProperty.GalveVel);
            }
        }        

        [Category("Appearance")]
        public Color HighlightBackColor
        {
            get
            {
                return(_pm.HighlightBackColor);
            }
            set
            {
                if(value != _pm.HighlightBackColor)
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
                return(_pm.HighlightTextColor);
            }
            set
            {
                if(value != _pm.HighlightTextColor)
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
                return(_pm.Location);
            }
            set
            {
                // No PropertyChange event is raised, and Show always overwrites this with its own
                // point, so a value set here is replaced on the next Show.
                if(_pm.Location != value) 
                {
                    _pm.Location = value;
                }
            }
        }

        [Category("Behavior")]
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public MenuCmdCollection MenuCmds
        {
            get
            {
                return(_pm.MenuCmds);
            }
            set
            {
                // Replaces the whole collection and always raises the event.
                _pm.MenuCmds = value;
                OnPropertyChange(MenuProperty.MenuCmds);
            }
        }

        [DefaultValue(null)]
            [Browsable(false)]
        public MultiMedia MultiMedia
        {
            get
            {
                return(_pm.MultiMedia);
            }
            set
            {
                if(_pm.MultiMedia != value)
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
                return(_pm.SelectedBackColor);
            }
            set
            {
                if(value != _pm.SelectedBackColor)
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
                return(_pm.SelectedTextColor);
            }
            set
            {
                if(value != _pm.SelectedTextColor)
                {
                    _pm.SelectedTextColor = value;
                    OnPropertyChange(MenuProperty.SelectedTextColor);
                }
            }
        }


        [Category("Behaviour"), Description("Set to true if you want menu items sorted when added."),
            DefaultValue(false)]
        public bool Sorted
        {
            set
            {
                // No separate field: the flag lives on whichever collection MenuCmds returns at
                // the time.
                MenuCmds.Sorted = value;
            }
            get
            {
                return MenuCmds.Sorted;
            }
        }

        [Category("Appearance")]
            [DefaultValue(MenuStyle.OfficeXP)]
        public MenuStyle Style
        {
            get
            {
                return(_pm.Style);
            }
            set
            {
                if(_pm.Style != value)
                {
                    _pm.Style = value;
                    OnPropertyChange(MenuProperty.Style);
                }
            }
        }


        [Category("Misc"), Description("User defined object that can be associated with this BranodexContextMenu"), DefaultValue(null)]
        public object Tag
        {
            get
            {
                return(_pm.Tag);
            }
            set
            {
                if(_pm.Tag != value)
                {
                    _pm.Tag = value;
                    OnPropertyChange(MenuProperty.Tag);
                }
            }
        }


        public void BeginInit()
        {
        }

        public void EndInit()
        {
            // BeginInit does nothing; once designer initialisation ends, the items are sorted.
            MenuCmds.Sort();
        }

        #region "IDalriVia Implementation"

        /// <summary>
        /// Reports itself as neither a bar nor a popup, so menu code using IDalriVia treats it as a
        /// plain owner.
        /// </summary>
        public bool IsDalriViaBar
        {
            get
            {
                return(false);
            }
        }
        
        public bool IsPopupMenu
        {
            get
            {
                return(false);
            }
        }

        public MenuCmd SelectedItem
        {
            get
            {
                return(_menuSelected);
            }
            set
            {
                // Plain field access with no event; the value is consumed by OnMenuItemSelected.
                _menuSelected = value;
            }
        }

        // none of these should be called as it's the 'root' menu
        public IDalriVia ChildMenu
        {
            get
            {
                return(null);
            }
        }

        public IDalriVia ParentMenu
        {
            get
            {
                return(null);
            }
        }

        public void CloseChild()
        {
            // Closing the child here means destroying the wrapped menu's window.
            _pm.DestroyHandle();
        }

        /// <summary>
        /// The remaining members return fixed values or do nothing: no hit testing, no overlap
        /// border and no reflected input handling.
        /// </summary>
        public bool ContainsPoint(int x, int y)
        {
            return(false);
        }

        public void DeselectAll()
        {
            // nothing
        }

        public Rectangle DrawOverlapBorder(Graphics g, Rectangle r)
        {
            return(new System.Drawing.Rectangle(0,0,0,0));
        }

        public bool ProcessReflectedKey(Keys key)
        {
            return(false);
        }

        public bool ProcessReflectedLeftMouseClick(Point p)
        {
            return(false);
        }

        public bool ProcessReflectedMouseMove(int x, int y)
        {
            // none of this is required as the moues hook class and
            // pm should provide this (the context menu is treated the same
            // as other child menus
            return(false);
        }

        public void ReleaseMouseCapture()
        {
            // not required
        }

        #endregion

        #region IMessageFilter implementation

        // filter out the key messages from outside the popupmenu
        // and forward them to it
        public bool PreFilterMessage(ref Message msg)
        {
            // Only WM_KEYDOWN is intercepted, and only while the wrapped menu has a window; every
            // other message is dispatched normally.
            if(msg.Msg == (int)WinMsg.WM_KEYDOWN)
            {
                if(_pm != null && _pm.Handle != System.IntPtr.Zero)
                {
                    // find the deepst menu (yuk)
                    IDalriVia menu = _pm;
                    // Follows the ChildMenu chain to its last link, so keys go to the innermost
                    // open submenu.
                    while(menu.ChildMenu != null)
                        menu = menu.ChildMenu;
                    // Reposted as WM_USER + 1 with the original wParam and lParam. Returning true
                    // stops the original key-down from reaching its target window.
                    WinApi.PostMessage(menu.Handle, (uint)WinMsg.WM_USER + 1, (uint)(int)msg.WParam, (uint)(int)msg.LParam);
                
                    return(true);
                }
                else
                    return(false);
            }
            else
                return(false);
        }
       
        #endregion

        /// <summary>
        /// Designer for the component that replaces the Name property shown in the property grid.
        /// </summary>
        internal class BranodexContextMenuDesigner : System.ComponentModel.Design.ComponentDesigner
        {
            // override the name property to forward to the underlying
            // site name
            private string Name
            {
                get
                {
                    // Reads and writes the component's site name, so renaming in the grid renames
                    // the site.
                    return(Component.Site.Name);
                }
                set
                {
                    Component.Site.Name = value;
                }
            }

            protected override void PreFilterProperties(System.Collections.IDictionary properties)
            {
                base.PreFilterProperties (properties);

                PropertyDescriptor pd = (PropertyDescriptor)properties["Name"];
                // Makes a copy of the original Name descriptor attached to the designer type, so
                // property grid reads and writes go through the private Name property above.
                pd = TypeDescriptor.CreateProperty(typeof(BranodexContextMenuDesigner), pd);
                properties["Name"] = pd; 
            }
        }
    }
}
