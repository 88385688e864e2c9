/*
 * Implements a Windows Forms button that paints itself and turns mouse, keyboard and focus input
 * into a small state machine. Mouse, focus and key handlers choose a DrawState and call
 * DrawButtons. DrawButtons maps that state to up, down or inactive states for the main (left)
 * piece and the drop (right) piece, then forces a repaint. The Paint handler reapplies the skin
 * and calls DrawButton once for each piece in use, inside rectangles that UpdateAppearance
 * rebuilds whenever size, style or orientation changes. A completed click on the main piece raises
 * Click and then closes a modal owning form when DialogResult is set. A press on the drop piece
 * raises DropClick and may show a drop menu.
 */
#region Using directives

using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Reflection;
using System.IO;
#endregion


namespace QuasaVan.Tools
{
    /// <summary>
    /// BranodexButtons may be displayed as a simple push button, drop arrow or drop down combo button.
    /// Left or right buttons (drop arrow button) pieces may be individually disabled.
    /// </summary>
    [Serializable()]
    // Table of Contents.
    // 1. Raised Inner Events - OnClick and OnDropClick.
    // 2. Setters/Getters.
    // 3. Constructor/Destructor.
    // 4. Paint Methods
    // 5. Paint Control Methods
    // 6. Control Events
    // 7. Mouse Events
    // 9. IButtonControl

    // Private Enums: BtnState, DrawState, KeyDownFunction
    #region Attributes.
    [ToolboxBitmap(typeof(BranodexButton), "Controls.BranodexButton.BranodexButton.ico")]
    [DefaultEvent("Click")]
    [DefaultProperty("Text")]
    #endregion
    #region Class Definition.
    public class BranodexButton : Control, IButtonControl, IDisposable
    {
        /// <summary>
        /// Set when a drop menu closes while the pointer is still over the control, so the next
        /// mouse-down is swallowed. That mouse-down, any mouse move or a mouse leave clears it
        /// again.
        /// </summary>
        bool fIgnoreClickAfterCtx = false;
        #region IButtonControl
        /// <summary>
        /// Set by NotifyDefault. When true, the main piece gets a black outer frame, and a focused
        /// Normal or DropCombo button also gets a dotted focus rectangle. It keeps its last value
        /// while IgnoreDefault is true.
        /// </summary>
        bool _isDefaultButton;
        /// <summary>
        /// Guards Dispose(bool), so the tooltip, the components and the base control are released
        /// only on the first call.
        /// </summary>
        bool _fDisposed = false;
        /// <summary>
        /// When true, NotifyDefault and PerformClick return at once, so mnemonics and programmatic
        /// clicks do nothing and the default frame stops following the form.
        /// </summary>
        bool _fIgnoreDefault = false;
        /// <summary>
        /// When true, ApplySkin leaves colors and font as they are.
        /// </summary>
        bool _fIgnoreSkin = false;
        /// <summary>
        /// True for the duration of paint(Graphics), so a nested call made while drawing returns at
        /// once instead of drawing over the same surface.
        /// </summary>
        bool _fInPaint = false;
        #endregion
        #region Member Variables
        #region Button State Member Variables.
        /// <summary>
        /// Read only by the AlwaysFlat branch of DrawButton. It draws the solid border and, while
        /// pressed, a dash-dot inner rectangle instead of repeating the solid border.
        /// </summary>
        bool _flatBorder = true;
        /// <summary>
        /// Whether the main piece exists. The Style setter recomputes it: true for Normal, Toggle,
        /// DropCombo and Separator. When false the control is a drop arrow only, and
        /// UpdateAppearance shrinks its width to DropWidth.
        /// </summary>
        bool fLeftBtnUsed = true;
        /// <summary>
        /// Toggle state of a Toggle-style button. DrawButtons flips it when an Active state follows
        /// LeftDown, and the Pushed setter writes it directly.
        /// </summary>
        bool pushed = false;
        /// <summary>
        /// Which piece the pointer is tracked over. At most one of the two flags is true, and both
        /// are false once the pointer is outside. branodexMouseUp compares them with the release point
        /// to decide whether a press counts.
        /// </summary>
        bool fInRightBtn = false;
        bool fInLeftBtn = false;
        /// <summary>
        /// Pen color of the AlwaysFlat border. ApplySkin overwrites it with the skin's border
        /// color.
        /// </summary>
        Color _colorBorder = System.Drawing.Color.Black;
        /// <summary>
        /// Color painted over every pixel of the image that is not fully transparent while the
        /// control is disabled. ApplySkin overwrites it.
        /// </summary>
        Color _colorDisabled = Color.FromArgb(180, 177, 163);
        /// <summary>
        /// Background of a hovered (Active) piece for the Toggle style and for the AlwaysFlat and
        /// Detent looks.
        /// </summary>
        Color _colorHighlight = System.Drawing.Color.LightGray;
        /// <summary>
        /// Bevel shades derived from the background through ControlPaint.Dark and LightLight by the
        /// BackColor setter and ApplySkin. The defaults apply only until the first color change.
        /// </summary>
        Color _colorThreeDDark = System.Drawing.Color.Gray;
        Color _colorThreeDLight = System.Drawing.Color.White;
        /// <summary>
        /// Per-piece state read by paint(Graphics). Up and Down choose a raised or sunken frame.
        /// Inactive leaves Popup and Detent faces flat.
        /// </summary>
        BtnState lBtnState;
        BtnState rBtnState;
        bool fRightBtnUsed = false;
        /// <summary>
        /// Set to BackColor by the constructor, and again by DrawButtons when an AlwaysFlat or
        /// Detent button returns to Normal.
        /// </summary>
        Color _colorLeft;
        Color _colorRight;
        ContentAlignment _imageAlign = ContentAlignment.MiddleCenter;
        ContentAlignment _textAlign = ContentAlignment.MiddleCenter;
        /// <summary>
        /// Shown by branodexMouseUp on a right-button release over the main piece, at the piece's
        /// bottom-left corner.
        /// </summary>
        BranodexContextMenu _ctxMenuMain = null;
        /// <summary>
        /// Shown on a left press over the drop piece, below its left edge. When this menu is set,
        /// DropClick is raised on the press rather than on the release.
        /// </summary>
        BranodexContextMenu _ctxMenuDrop = null;
        /// <summary>
        /// Width of the drop piece. For example, with the default 15 a control 60 pixels wide gets
        /// a drop piece at x 44, 15 wide, and a main piece 43 wide starting at 0.
        /// </summary>
        int _dropWidth = 15;
        Orientation _orientation;
        /// <summary>
        /// Copied to the owning form by CheckCloseForm. None leaves the form open.
        /// </summary>
        DialogResult _dialogResult = DialogResult.None;
        /// <summary>
        /// Current and previous interaction state. DrawButtons moves the current value into
        /// prevDrawState before storing the new one, so a LeftDown followed by Active is recognised
        /// as a completed press. UpdateAppearance resets the current state to Unknown.
        /// </summary>
        DrawState curDrawState;
        DrawState prevDrawState = DrawState.Unknown;
        GalveVel skin = new GalveVel();
        BranodexFlatStyle _flatStyle;
        BranodexButtonStyle _style = BranodexButtonStyle.Normal;
        Padding _textPadding = new Padding(0,0,0,0);
        /// <summary>
        /// Hit and paint rectangles. These defaults hold until UpdateAppearance or a size change
        /// recomputes them. Only branodexSizeChanged sets _rectTotal, to the client area less one pixel
        /// in each dimension.
        /// </summary>
        Rectangle _rectLeft = new Rectangle(0, 0, 27, 27);
        Rectangle _rectRight = new Rectangle(28, 0, 14, 27);
        Rectangle _rectTotal = new Rectangle(0, 0, 27, 27);
        #endregion
        #region Drop Arrow
        /// <summary>
        /// Drop arrow loaded from assembly resources by the first instance constructed. All later
        /// instances share the same Bitmap.
        /// </summary>
        static Image dropArrow = null;
        /// <summary>
        /// Image drawn centred on the drop piece. It defaults to the shared arrow.
        /// </summary>
        Image _imageRight;
        #endregion
        #region Image
        Image _imageLeft; // for the normal button
        #endregion
        #region StringFormat
        /// <summary>
        /// Shared by every instance. The constructor turns on hotkey prefixes, so an ampersand in
        /// Text is shown as an underline. DrawStringInRect sets Alignment before each draw.
        /// </summary>
        static StringFormat StrFmt = new StringFormat();
        #endregion
        #region Drawing Area Variables
        /// <summary>
        /// Tooltip text and a tooltip created on demand. The tooltip is built on the first mouse
        /// move with non-empty text and discarded whenever the text changes, so the next move
        /// rebuilds it.
        /// </summary>
        string _tooltip = "";
        AlraTro _alraTro = null;
        #endregion
        #region Container
        /// <summary>
        /// Disposed by Dispose(bool) when it is not null.
        /// </summary>
        private System.ComponentModel.Container components = null;
        #endregion
        #endregion
        #region 1. Raised Inner Events - OnClick and OnDropClick.
        /// <summary>
        /// Backing delegate for Click. The Synchronized accessors lock on the instance, so
        /// concurrent subscribe and unsubscribe calls cannot lose a handler.
        /// </summary>
        private EventHandler clickHandler;
        public event EventHandler Click
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                clickHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                clickHandler -= value;
            }
        }
        /// <summary>
        /// Raises Click with this control as the sender. A mouse release, the space key, a mnemonic
        /// and PerformClick all use it. With no subscribers it does nothing.
        /// </summary>
        public void OnClick()
        {
            if (clickHandler != null)
                clickHandler(this, new EventArgs());
        }
        /// <summary>
        /// Passes the given sender and arguments to the Click handlers, so another control's event
        /// can be relayed through this button. It does not apply DialogResult.
        /// </summary>
        public void OnClick(Object o, System.EventArgs e)
        {// for external use.
            if (clickHandler != null)
                clickHandler(o, e);
        }
        /// <summary>
        /// Raised on a drop-piece press when ContextMenuDrop is set. Otherwise it is raised when a
        /// drop-piece press is released over that piece.
        /// </summary>
        private EventHandler dropClickHandler;
        public event EventHandler DropClick
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                dropClickHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                dropClickHandler -= value;
            }
        }
        #endregion
        #region 2. Getters/Setters.
        #region Button Appearance.
        [DefaultValue(true)]
        [Category("Appearance")]
        [Description("Determines if a border will be painted around an AlwaysFlat button.")]
        public bool FlatBorder
        {
            // The setter stores the value and repaints at once through paint().
            get { return _flatBorder; }
            set
            {
                _flatBorder = value;
                paint();
            }
        }

        //PROPERTY
        [Browsable(true)]
        [RefreshProperties(RefreshProperties.All)]
        [Category("Appearance")]
        [Description("Color that will appear as the background on this BranodexButton.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override Color BackColor
        {
            get { return base.BackColor; }
            set
            {
                // Only a real change recomputes the bevel shades and repaints. paint(Graphics)
                // calls ApplySkin, which writes skin.ButtonColor over this value unless IgnoreSkin
                // is set or the skin is null.
                if (value != this.BackColor)
                {
                    base.BackColor = value;
                    _colorThreeDLight = ControlPaint.LightLight(value);
                    _colorThreeDDark = ControlPaint.Dark(value);
                    paint();
                }
            }
        }
        [Category("Appearance")]
        [DefaultValue("Black")]
        [Description("Determines color of border if FlatBorder is true and an AlwaysFlat button.")]
        public Color BorderColor
        {
            get { return _colorBorder; }
            set
            {
                _colorBorder = value;
                // Only the AlwaysFlat look draws a border, so the other looks skip the repaint.
                if(_flatStyle == BranodexFlatStyle.AlwaysFlat)
                    paint();
            }
        }
        
        /// <summary>
        /// The standard ContextMenu stays reachable in code but is hidden from the property grid.
        /// This control shows ContextMenuMain and ContextMenuDrop itself from its mouse handlers.
        /// </summary>
        [Browsable(false)]
        new public ContextMenu ContextMenu
        {
            get { return base.ContextMenu; }
            set { base.ContextMenu = value; }
        }
        [Category("Behavior")]
        [Browsable(true)]
        [DefaultValue(null)]
        [Description("BranodexContextMenu that will be displayed when right click on main, left button.")]
        public BranodexContextMenu ContextMenuMain
        {
            get { return _ctxMenuMain; }
            set { _ctxMenuMain = value; }
        }

        [Category("Behavior")]
        [DefaultValue(null)]
        [Description("BranodexContextMenu that will be displayed when the drop down arrow is pressed.")]
        public BranodexContextMenu ContextMenuDrop
        {
            get { return _ctxMenuDrop; }
            set { _ctxMenuDrop = value; }
        }

        [Description("Dialog result returned if this button is on a Form invoked with ShowDialog. Will call OnClick first for other handlers. Will close form if not DialogResult.None")]
        [Category("Behavior")]
        [Browsable(true)]
        [DefaultValue(System.Windows.Forms.DialogResult.None)]
        public DialogResult DialogResult
        {
            // Read by CheckCloseForm after every click on the main piece, by space key or by
            // PerformClick.
            get { return _dialogResult; }
            set { _dialogResult = value; }
        }

        /// <summary>
        /// The setter does not repaint, so a new value shows on the next paint. ApplySkin replaces
        /// it with skin.ButtonDisabledColor.
        /// </summary>
        [Description("Determines text/image color when button is disabled.")]
        [Browsable(true)]
        [Category("Appearance")]
        public Color DisabledColor
        {
            get { return _colorDisabled; }
            set { _colorDisabled = value; }
        }
        
        [Description("Image to be used on the drop arrow.")]
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(null)]
        [Category("Appearance")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Image DropArrowImage
        {
            // Replaces the shared arrow for this instance only. Null leaves the drop piece with no
            // image.
            get { return _imageRight; }
            set
            {
                _imageRight = value;
                paint();
            }
        }
        
        [Category("Appearance")]
        [DefaultValue(15)]
        [Description("Width in pixels for the drop arrow.")]
        [Browsable(true)]
        [RefreshProperties(RefreshProperties.All)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public int DropWidth
        {
            get { return _dropWidth; }
            set
            {
                // Clamps the width to 11..500, so 5 becomes 11 and 900 becomes 500. The rectangles
                // are not rebuilt here; the new width applies at the next UpdateAppearance, size
                // change or Style change.
                if (value < 11) _dropWidth = 11;
                else if (value > 500) _dropWidth = 500;
                else _dropWidth = value;
            }
        }

        [Description("Always flat may have optional Border. Popup appears with mouseover. Never flat is standard 3D pushbutton.")]
        [Browsable(true)]
        [RefreshProperties(RefreshProperties.All)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("Appearance")]
        public BranodexFlatStyle FlatStyle
        {
            get { return _flatStyle; }
            set
            {
                // In the designer, an AlwaysFlat button has both pieces set Inactive before
                // UpdateAppearance lays out and repaints.
                _flatStyle = value;
                //added isdesignmode to get button to show up with flatStyle in designer.
                if (this.DesignMode && _flatStyle == BranodexFlatStyle.AlwaysFlat)
                {
                    lBtnState = BtnState.Inactive;
                    rBtnState = BtnState.Inactive;
                }
                // The Toggle style does not keep the Popup look; it falls back to AlwaysFlat, the
                // same rule the Style setter applies.
                if (_flatStyle == BranodexFlatStyle.Popup && _style == BranodexButtonStyle.Toggle)
                    _flatStyle = BranodexFlatStyle.AlwaysFlat;
                UpdateAppearance();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("Appearance")]
        [Description("Color that will be used for the text this BranodexButton.")]
        [Browsable(true)]
        [RefreshProperties(RefreshProperties.All)]
        public override Color ForeColor
        {
            get { return base.ForeColor; }
            set
            {
                // Repaints only on a real change.
                if (value != this.ForeColor)
                {
                    base.ForeColor = value;
                    paint();
                }
            }
        }

        /// <summary>
        /// The setter does not repaint. DrawButton reads this color for a hovered piece.
        /// </summary>
        [Category("Appearance")]
        [Description("Determines background color shown when the mouse is over a flat or toggle button.")]
        [Browsable(true)]
        public Color HighlightColor
        {
            get { return _colorHighlight; }
            set { _colorHighlight = value; }
        }

        [DefaultValue(false)]
        [Category("Appearance")]
        [Description("Determines if button will ignore its assignment as a default button.")]
        public bool IgnoreDefault
        {
            get { return _fIgnoreDefault; }
            set
            {
                // Stops or resumes reaction to NotifyDefault and PerformClick. A frame already
                // shown remains until _isDefaultButton changes while this flag is false.
                _fIgnoreDefault = value;
                paint();
            }
        }
        [DefaultValue(false)]
        [Category("Appearance")]
        [Description("Determines if button will ignore GalveVel settings.")]
        public bool IgnoreSkin
        {
            get { return _fIgnoreSkin; }
            set
            {
                // Setting it back to false brings the skin back on the next paint, because
                // paint(Graphics) calls ApplySkin every time. Setting it true keeps the colors the
                // skin last applied.
                _fIgnoreSkin = value;
                paint();
            }
        }
        [Browsable(true)]
        [DefaultValue(null)]
        [Description("Image to be displayed on the button.")]
        [RefreshProperties(RefreshProperties.All)]
        [Category("Appearance")]
        public Image Image
        {
            get { return _imageLeft; }
            set
            {
                // Drawn in the main piece by DrawImageInRect. Null draws no image.
                _imageLeft = value;
                paint();
            }
        }

        [Category("Appearance")]
        [Description("The alignment of the image that will appear on the button.")]
        public ContentAlignment ImageAlign
        {
            get { return _imageAlign; }
            set
            {
                // Used only for the main piece. The drop image is always centred.
                _imageAlign = value;
                paint();
            }
        }

        [Description("The initial state of a toggle button, On being \"button down.\"")]
        [Category("Misc")]
        [DefaultValue(false)]
        public bool Pushed
        {
            get { return pushed; }
            set
            {
                // Sets the toggle state and the main piece state together: Down when true, Up when
                // false. DrawButtons keeps this until a LeftDown followed by Active flips it.
                pushed = value;
                lBtnState = pushed ? BtnState.Down : BtnState.Up;
                paint();
            }
        }
        [DefaultValue(null)]
        public GalveVel GalveVel
        {
            get { return skin; }
            set
            {
                // Applies the new skin at once through ApplySkin. This setter does not call paint
                // itself, and a null skin changes nothing.
                skin = value;
                this.ApplySkin();
            }
        }
        [RefreshProperties(RefreshProperties.All)]
        [Category("Appearance")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("For separators, the orientation of the separator line.")]
        public Orientation Orientation
        {
            get { return _orientation; }
            set
            {
                // Only separators read it. UpdateAppearance recomputes the rectangles and
                // repaints.
                _orientation = value;
                UpdateAppearance();
            }
        }
        [Category("Appearance")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("Button style. Separator is pseudo button as control bar placeholder.")]
        [RefreshProperties(RefreshProperties.All)]
        public BranodexButtonStyle Style
        {
            get { return _style; }
            set
            {
                _style = value;
                // In the designer the width is adjusted to suit the style. A DropArrow becomes
                // exactly DropWidth wide. A DropCombo narrower than DropWidth + 6 (21 by default)
                // widens to DropWidth + 28 (43). Any other non-separator style narrower than 10
                // widens to 28.
                if (this.DesignMode)
                {
                    if (_style == BranodexButtonStyle.DropArrow)
                        this.Width = _dropWidth;
                    else if (_style == BranodexButtonStyle.DropCombo)
                    {
                        if (this.Width < (_dropWidth + 6))
                            this.Width = _dropWidth + 28;
                    }
                    else if(_style != BranodexButtonStyle.Separator)
                    {
                        if (this.Width < 10)
                            this.Width = 28;
                    }
                }
                // Same fallback as the FlatStyle setter: a Toggle button never keeps the Popup
                // look.
                if (_style == BranodexButtonStyle.Toggle && _flatStyle == BranodexFlatStyle.Popup)
                    _flatStyle = BranodexFlatStyle.AlwaysFlat;

                // Decides which pieces the layout, painting and hit tests use. DropCombo uses
                // both, DropArrow only the drop piece, and every other style only the main piece.
                fLeftBtnUsed = (_style == BranodexButtonStyle.DropCombo || _style == BranodexButtonStyle.Normal 
                    || _style == BranodexButtonStyle.Toggle || _style == BranodexButtonStyle.Separator);
                fRightBtnUsed = (_style == BranodexButtonStyle.DropArrow || _style == BranodexButtonStyle.DropCombo);
                UpdateAppearance();
            }
        }
        [Category("Appearance")]
        [Description("The alignment of the text that will appear on the button.")]
        public ContentAlignment TextAlign
        {
            get { return _textAlign; }
            set
            {
                // Used only for the main piece's text. The drop piece draws no text.
                _textAlign = value;
                paint();
            }
        }
        #endregion
        #region Button Tooltips.
        [Category("Misc")]
        [Description("The text to appear as a tooltip for the button.")]
        [DefaultValue("")]
        public string ToolTipText
        {
            get { return _tooltip; }
            set
            {
                // Unchanged text returns early, and in the designer only the text is stored.
                // Otherwise any existing tooltip is disposed and cleared, whether the new text is
                // empty or not. branodexMouseMove then builds a fresh one when the text is not empty.
                if (_tooltip.Equals(value))
                    return;
                _tooltip = value;
                if (this.DesignMode)
                    return;
                if (_tooltip.Equals(""))
                {
                    if (_alraTro != null)
                    {
                        _alraTro.Dispose();
                        _alraTro = null;
                    }
                    return;
                }
                if(_alraTro == null) return;
                _alraTro.Dispose();
                _alraTro = null;
            }
        }
        #endregion
        #region Button Text Border.

        [TypeConverter(typeof(ExpandableObjectConverter))]
        [NotifyParentProperty(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Category("Appearance")]
        [Description("Allows for adjustments of the text position within its alignment.")]
        [Browsable(true)]
        public Padding TextPadding
        {
            get { return _textPadding; }
            set
            {
                // Reduces the area the text is measured in and shifts the drawn text;
                // DrawStringInRect shows how each side enters the position.
                _textPadding = value;
                paint();
            }
        }
        #endregion

        [Browsable(false)]
        public AlraTro AlraTro
        {
            // Assigning a tooltip here makes branodexMouseMove skip building its own. Dispose(bool)
            // disposes whatever tooltip is held.
            get { return _alraTro; }
            set { _alraTro = value; }
        }
        #endregion
        #region 3. Constructor/Destructor.
        //CONSTRUCTOR
        public BranodexButton()
            : base()
        {
            // Runs first, so the size, the paint handler and the mouse handlers are attached
            // before the rest of the setup.
            InitializeComponent();
            this.LostFocus += new System.EventHandler(this.branodexLostFocus);
            this.HandleCreated += new EventHandler(BranodexButton_HandleCreated);
            // Both piece colors start from the inherited background.
            _colorLeft = _colorRight = this.BackColor;
            // The static field is checked, so the resource is read only once per process.
            if (dropArrow == null)
            {
                // Looks the resource up in this library's assembly, also for a subclass defined
                // elsewhere.
                Assembly a = System.Reflection.Assembly.GetAssembly(typeof(BranodexButton));
                Stream s = a.GetManifestResourceStream("QuasaVan.Tools.Resources.DownArrow.ico");
                dropArrow = new System.Drawing.Bitmap(s);
            }
            _imageRight = dropArrow;
            this.SizeChanged += new EventHandler(branodexSizeChanged);
            this.KeyPress += new KeyPressEventHandler(BranodexButton_KeyPress);
            // Turns on underlined mnemonics for all instances at once, matching the letter
            // ProcessMnemonic responds to.
            BranodexButton.StrFmt.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
          }

        /// <summary>
        /// Runs the managed cleanup and then suppresses finalization.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected override void Dispose(bool disposing)
        {
            // Only the first call releases anything. The flag is set even on calls that did
            // nothing.
            if (!_fDisposed)
            {
                if (disposing)
                {
                    if (_alraTro != null)
                        _alraTro.Dispose();
                    if(components != null)
                        components.Dispose();
                }
                base.Dispose(disposing);
            }
            _fDisposed = true;
        }
        //METHOD
        private void InitializeComponent()
        {
            this.AccessibleRole = AccessibleRole.PushButton;
            this.Size = new System.Drawing.Size(28, 28);
            this.TextChanged += new System.EventHandler(this.branodexTextChanged);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.branodexMouseUp);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.branodexPaint);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.branodexMouseMove);
            this.MouseLeave += new System.EventHandler(this.branodexMouseLeave);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.branodexMouseDown);
        }
        #endregion
        #region 4. Paint Methods.
        //METHOD
        private void ApplySkin()
        {// Note that background is not resettable so we test equivalence
            // Runs on every paint through paint(Graphics). base.BackColor is written directly, so
            // the BackColor setter and its paint call are bypassed, and only when the color
            // differs. Border, highlight and disabled colors and the font are overwritten on every
            // call.
            if (!_fIgnoreSkin && skin != null)
            {
                if (skin.ButtonColor != this.BackColor)
                {
                    base.BackColor = skin.ButtonColor;
                    _colorThreeDLight = ControlPaint.LightLight(skin.ButtonColor);
                    _colorThreeDDark = ControlPaint.Dark(skin.ButtonColor);
                }
                _colorBorder = skin.BorderColor;
                _colorHighlight = skin.HighlightColor;
                _colorDisabled = skin.ButtonDisabledColor;
                this.Font = skin.TextFont;
            }
        }
        //METHOD
        private void CheckCloseForm()
        {
            // Called after Click has been raised. A DialogResult of None returns. Otherwise the
            // result is stored on the owning form and the form is closed, but only when it was
            // shown modally, so a modeless form stays open.
            if (_dialogResult == DialogResult.None)
                return;

            Form f = this.FindForm();
            
            if ((f != null) && (f.Modal))
            {
                f.DialogResult = _dialogResult;
                f.Close();
            }

        }
        /// <summary>
        /// Paints one piece inside r. isDefault adds a one-pixel black frame and shrinks r by one
        /// pixel on each side; focus adds a dotted inner rectangle. Separators draw only a line and
        /// return. Other styles fill the background and draw the bevel or border for the current
        /// look and BtnState, which also sets imgR, the area that receives the image and text.
        /// </summary>
        private void DrawButton(Graphics g, Rectangle r, BtnState bs, string text,
            ContentAlignment textAlign, Image img, ContentAlignment imgAlign, bool focus, bool isDefault)
        {
            if (isDefault)
            {
                g.DrawRectangle(Pens.Black, new Rectangle(r.X, r.Y, r.Width, r.Height));
                // For example, r at (0,0) sized 43x27 becomes (1,1) sized 41x25 after the frame is
                // drawn.
                r = new Rectangle(r.X + 1, r.Y + 1, r.Width - 2, r.Height - 2);
            }
            if (_style == BranodexButtonStyle.Separator)
            {
                Pen p = null;
                Brush b = new SolidBrush(this.BackColor);
                // The fill reaches one pixel past r because the outline coordinates here treat
                // Right and Bottom as inclusive.
                g.FillRectangle(b, new Rectangle(r.X, r.Y, r.Width + 1, r.Height + 1));
                b.Dispose();
                if (Orientation == Orientation.Vertical)
                {
                    // The line sits at the horizontal middle. For example, a width of 8 gives srX
                    // 3, and the flat look draws a 2-pixel line at x 4. Widths below 2 clamp srX
                    // to 0.
                    int srX = (r.Width / 2) - 1;
                    if (srX < 0) srX = 0;
                    if (_flatStyle == BranodexFlatStyle.AlwaysFlat)
                    {
                        p = new Pen(_colorThreeDDark, 2F);
                        g.DrawLine(p, srX + 1, r.Top + 1, srX + 1, r.Bottom);
                    }
                    else
                    {
                        // The non-flat separator is an etched pair: a dark line and a white line
                        // one pixel to the right. The horizontal branch places the white line one
                        // pixel below instead.
                        p = new Pen(_colorThreeDDark);
                        g.DrawLine(p, srX, r.Top + 1, srX, r.Bottom - 1);
                        p.Dispose();
                        p = new Pen(System.Drawing.Color.White);
                        g.DrawLine(p, srX + 1, r.Top + 1, srX + 1, r.Bottom - 1);
                    }
                }
                else
                {
                    int srY = (r.Height / 2) - 1;
                    if (srY < 0) srY = 0;
                    if (_flatStyle == BranodexFlatStyle.AlwaysFlat)
                    {
                        p = new Pen(_colorThreeDDark, 2.0F);
                        g.DrawLine(p, r.Left, srY + 1, r.Right, srY + 1);
                    }
                    else
                    {
                        p = new Pen(_colorThreeDDark);
                        g.DrawLine(p, r.Left, srY, r.Right, srY);
                        p.Dispose();
                        p = new Pen(System.Drawing.Color.White);
                        g.DrawLine(p, r.Left, srY + 1, r.Right, srY + 1);
                    }
                }
                p.Dispose();
                return;
            }

            Color c = this.BackColor;
            // Only a hovered piece gets the highlight, and only for the Toggle style or the
            // AlwaysFlat and Detent looks.
            if (curDrawState == DrawState.Active)
            {
                if (_style == BranodexButtonStyle.Toggle || _flatStyle == BranodexFlatStyle.AlwaysFlat 
                    || _flatStyle == BranodexFlatStyle.Detent)
                {
                    c = this._colorHighlight;
                }
            }

            Brush backBr = new SolidBrush(c);
            g.FillRectangle(backBr, new Rectangle(r.X, r.Y, r.Width + 1, r.Height + 1));
            Rectangle imgR = r;
            // The Normal look is always 3D, raised unless the piece is Down.
            if (_flatStyle == BranodexFlatStyle.Normal)
            {
                Pen pLight = new Pen(_colorThreeDLight);
                Pen pDark = new Pen(_colorThreeDDark);
                // When pressed, the top and left outer edges are painted in the parent's
                // background so the face appears to sink. A reversed bevel is drawn one pixel in:
                // black top-left, light bottom-right. The content area ends up two pixels right
                // and down from r.
                if (bs == BtnState.Down)
                {
                    Pen pTransparent = new Pen(Parent.BackColor);
                    g.DrawLine(pTransparent, r.X, r.Y, r.Right, r.Y);
                    g.DrawLine(pTransparent, r.X, r.Y, r.X, r.Bottom);
                    pTransparent.Dispose();

                    imgR = new Rectangle(r.X + 1, r.Y + 1, r.Width - 1, r.Height - 1);

                    g.DrawLine(pLight, imgR.Left, imgR.Bottom, imgR.Right, imgR.Bottom);
                    g.DrawLine(pLight, imgR.Right, imgR.Bottom, imgR.Right, imgR.Top);
                    g.DrawLine(Pens.Black, imgR.Left, imgR.Top, imgR.Right - 1, imgR.Top);
                    g.DrawLine(Pens.Black, imgR.Left, imgR.Top, imgR.Left, imgR.Bottom - 1);

                    imgR = new Rectangle(imgR.X + 1, imgR.Y + 1, imgR.Width - 1, imgR.Height - 1);
                }
                else
                {
                    // Raised: black outer edge bottom-right, light edge top-left and a dark inner
                    // line bottom-right. The content is inset by one pixel.
                    g.DrawLine(Pens.Black, r.Left, r.Bottom, r.Right, r.Bottom);
                    g.DrawLine(Pens.Black, r.Right, r.Bottom, r.Right, r.Top);
                    g.DrawLine(pLight, r.Left, r.Top, r.Right - 1, r.Top);
                    g.DrawLine(pLight, r.Left, r.Top, r.Left, r.Bottom - 1);
                    g.DrawLine(pDark, r.Left + 1, r.Bottom - 1, r.Right - 1, r.Bottom - 1);
                    g.DrawLine(pDark, r.Right - 1, r.Bottom - 1, r.Right - 1, r.Top + 1);

                    imgR = new Rectangle(r.X + 1, r.Y + 1, r.Width - 2, r.Height - 2);
                }
                pLight.Dispose();
                pDark.Dispose();
            }
            else if (_flatStyle == BranodexFlatStyle.Popup)
            {
                // Popup draws the sunken bevel for Down and the raised one for Up. Inactive, which
                // the Normal draw state sets, leaves the face flat, so the bevel appears only
                // while hovered or pressed.
                if (bs == BtnState.Down)
                {
                    Pen pLight = new Pen(_colorThreeDLight);
                    Pen pTransparent = new Pen(this.Parent.BackColor);
                    g.DrawLine(pTransparent, r.X, r.Y, r.Right, r.Y);
                    g.DrawLine(pTransparent, r.X, r.Y, r.X, r.Bottom);
                    pTransparent.Dispose();

                    imgR = new Rectangle(r.X + 1, r.Y + 1, r.Width - 1, r.Height - 1);

                    g.DrawLine(pLight, imgR.Left, imgR.Bottom, imgR.Right, imgR.Bottom);
                    g.DrawLine(pLight, imgR.Right, imgR.Bottom, imgR.Right, imgR.Top);
                    g.DrawLine(Pens.Black, imgR.Left, imgR.Top, imgR.Right - 1, imgR.Top);
                    g.DrawLine(Pens.Black, imgR.Left, imgR.Top, imgR.Left, imgR.Bottom - 1);

                    imgR = new Rectangle(imgR.X + 1, imgR.Y + 1, imgR.Width - 1, imgR.Height - 1);
                    pLight.Dispose();
                }
                else if (bs == BtnState.Up)
                {
                    Pen pLight = new Pen(_colorThreeDLight);
                    Pen pDark = new Pen(_colorThreeDDark);

                    g.DrawLine(Pens.Black, r.Left, r.Bottom, r.Right, r.Bottom);
                    g.DrawLine(Pens.Black, r.Right, r.Bottom, r.Right, r.Top);
                    g.DrawLine(pLight, r.Left, r.Top, r.Right - 1, r.Top);
                    g.DrawLine(pLight, r.Left, r.Top, r.Left, r.Bottom - 1);
                    g.DrawLine(pDark, r.Left + 1, r.Bottom - 1, r.Right - 1, r.Bottom - 1);
                    g.DrawLine(pDark, r.Right - 1, r.Bottom - 1, r.Right - 1, r.Top + 1);

                    imgR = new Rectangle(r.X + 1, r.Y + 1, r.Width - 2, r.Height - 2);
                    pLight.Dispose();
                    pDark.Dispose();
                }
            }
            else if (_flatStyle == BranodexFlatStyle.Detent)
            {
                // Detent draws a frame only while pressed. Raised and inactive pieces stay flat,
                // with imgR equal to r.
                if (bs == BtnState.Down)
                {
                    Pen pLight = new Pen(_colorThreeDLight);

                    g.DrawLine(pLight, r.Left, r.Bottom, r.Right, r.Bottom);
                    g.DrawLine(pLight, r.Right, r.Bottom, r.Right, r.Top);
                    g.DrawLine(Pens.Black, r.Left, r.Top, r.Right - 1, r.Top);
                    g.DrawLine(Pens.Black, r.Left, r.Top, r.Left, r.Bottom - 1);

                    imgR = new Rectangle(r.X + 1, r.Y + 1, r.Width - 1, r.Height - 1);
                    pLight.Dispose();
                }
            }
            else
            {
                // Any other look is drawn as AlwaysFlat. There is an optional solid border and,
                // when pressed, a dash-dot rectangle two pixels inside it, or a repeat of the
                // solid border when FlatBorder is false. The content is inset two pixels on every
                // side.
                Pen penBorder = new Pen(_colorBorder);
                if (_flatBorder)
                    g.DrawRectangle(penBorder, r.Left, r.Top, r.Width, r.Height);
                if (bs == BtnState.Down)
                {
                    if (_flatBorder)
                    {
                        penBorder.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDot;
                        penBorder.DashCap = System.Drawing.Drawing2D.DashCap.Flat;
                        g.DrawRectangle(penBorder, r.Left + 2, r.Top + 2, r.Width - 4, r.Height - 4);
                    }
                    else
                        g.DrawRectangle(penBorder, r.Left, r.Top, r.Width, r.Height);
                }
                imgR = new Rectangle(r.Left + 2, r.Top + 2, r.Width - 4, r.Height - 4);
                penBorder.Dispose();
            }
            // The image is drawn before the text, so the text lands on top where they overlap.
            if (img != null)
                DrawImageInRect(g, img, imgAlign, imgR);
            if (!text.Equals(""))
                DrawStringInRect(g, text, textAlign, imgR);
            // The dotted rectangle sits three pixels inside r. For example, r at (1,1) sized 41x25
            // gives a rectangle at (4,4) sized 34x18.
            if (focus)
            {
                Pen p = new Pen(System.Drawing.Color.Black);
                p.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                p.DashCap = System.Drawing.Drawing2D.DashCap.Flat;
                g.DrawRectangle(p, r.Left + 3, r.Top + 3, r.Width - 7, r.Height - 7);
                p.Dispose();
            }
            backBr.Dispose();
        }
        //METHOD
        private void DrawButtons(DrawState newState)
        {
            // In the designer, both pieces in use are forced Up and the control only repaints, so
            // the design surface always shows a raised button whatever the mouse does.
            if (this.DesignMode)
            {
                // Need to force appearance in designer for code gen.
                if (fLeftBtnUsed)
                    lBtnState = BtnState.Up;
                if(fRightBtnUsed)
                    rBtnState = BtnState.Up;
                paint();
                return;// Code below will screw up the designer button.
            }
            // Separators do not react to states; they only repaint.
            if (_style == BranodexButtonStyle.Separator)
            {
                this.paint();
                return;
            }
            // The previous state must be saved before the new one is stored, because the Active
            // cases below branch on it.
            prevDrawState = curDrawState;
            curDrawState = newState;
            // Toggle buttons start from Inactive, and only Normal, Active and LeftDownOut set a
            // state. During LeftDown the piece therefore stays Inactive while held.
            if (this.Style == BranodexButtonStyle.Toggle)
            {
                lBtnState = BtnState.Inactive;
                switch (newState)
                {
                    case DrawState.Normal:
                        lBtnState = pushed ? BtnState.Down : BtnState.Up;
                        break;
                    case DrawState.Active:
                        // A release after LeftDown reaches here because branodexMouseUp calls
                        // DrawButtons(Active) from LeftDown. That flips pushed, for example false
                        // to true with the piece drawn Down.
                        if (prevDrawState == DrawState.LeftDown)
                        {// Toggle when pressed
                            if (!pushed)
                            {
                                pushed = true;
                                lBtnState = BtnState.Down;
                            }
                            else
                            {
                                pushed = false;
                                lBtnState = BtnState.Up;
                            }
                        }
                        else
                            lBtnState = pushed ? BtnState.Down : BtnState.Up;
                        break;
                    case DrawState.LeftDownOut:
                        lBtnState = BtnState.Up;
                        break;
                }
                this.paint();
                return;
            }
            switch (newState)
            {
                case DrawState.Normal:
                    if (_flatStyle == BranodexFlatStyle.AlwaysFlat || _flatStyle == BranodexFlatStyle.Detent)
                    {
                        _colorLeft = this.BackColor;
                        _colorRight = this.BackColor;
                    }
                    // Normal clears both pieces to Inactive whatever they were.
                    this.lBtnState = this.rBtnState = BtnState.Inactive;
                    break;
                case DrawState.Active:
                    // Active after LeftDown raises only the main piece. From Normal or Unknown,
                    // the first hover, both pieces go Up. After RightDown or a drop menu only the
                    // drop piece is raised.
                    if (prevDrawState == DrawState.LeftDown)
                        lBtnState = BtnState.Up;
                    else if (prevDrawState == DrawState.Normal || prevDrawState == DrawState.Unknown)
                        this.lBtnState = this.rBtnState = BtnState.Up;
                    else if (prevDrawState == DrawState.RightDown)
                        rBtnState = BtnState.Up;
                    else if (prevDrawState == DrawState.ContextMenu)
                        rBtnState = BtnState.Up;
                    break;
                case DrawState.LeftDown:
                    lBtnState = BtnState.Down;
                    break;
                case DrawState.LeftDownOut:
                    lBtnState = BtnState.Up;
                    break;
                case DrawState.RightDown:
                    rBtnState = BtnState.Down;
                    break;
                case DrawState.RightDownOut:
                    rBtnState = BtnState.Up;
                    break;
                // The drop piece stays drawn pressed while its menu is shown.
                case DrawState.ContextMenu:
                    rBtnState = BtnState.Down;
                    break;
            }
            this.paint();
        }
        //METHOD
        private void DrawImageInRect(Graphics g, Image imageBtn, System.Drawing.ContentAlignment align, Rectangle r)
        {
            // The copy is recoloured, so the caller's image is never changed.
            Bitmap bmTemp = new Bitmap(imageBtn);
            int x = r.X, y = r.Y;
            // When disabled, every pixel that is not fully transparent becomes
            // DisabledColor, turning the image into a one-color silhouette.
            if (!Enabled)
            {
                Color clrTransparent = Color.FromArgb(0, 0, 0, 0);
                for (int i = 0; i < bmTemp.Width; i++)
                {
                    for (int j = 0; j < bmTemp.Height; j++)
                    {
                        if (bmTemp.GetPixel(i, j).A != clrTransparent.A)
                        {
                            bmTemp.SetPixel(i, j, this._colorDisabled);
                        }
                    }
                }
            }
            // An image larger than the area in either dimension is scaled into the whole area, and
            // alignment is ignored.
            if (bmTemp.Width > r.Width || bmTemp.Height > r.Height)
            {
                g.DrawImage(bmTemp, r);
                bmTemp.Dispose();
                return;
            }

            // Otherwise x and y start at the top-left and are shifted by the alignment. For
            // example, a 16x16 image centred in a 41x25 area lands at r.X + 12, r.Y + 4.
            switch (align)
            {
                case ContentAlignment.TopLeft:
                    break;
                case ContentAlignment.TopCenter:
                    x = bmTemp.Width >= r.Width ? r.X : r.X + (r.Width - bmTemp.Width) / 2;
                    break;
                case ContentAlignment.TopRight:
                    x = bmTemp.Width >= r.Width ? r.X : r.X + r.Width - bmTemp.Width;
                    break;
                case ContentAlignment.MiddleLeft:
                    y = bmTemp.Height >= r.Height ? r.Y : r.Y + (r.Height - bmTemp.Height) / 2;
                    break;
                case ContentAlignment.MiddleCenter:
                    x = bmTemp.Width >= r.Width ? r.X : r.X + (r.Width - bmTemp.Width) / 2;
                    y = bmTemp.Height >= r.Height ? r.Y : r.Y + (r.Height - bmTemp.Height) / 2;
                    break;
                case ContentAlignment.MiddleRight:
                    x = bmTemp.Width >= r.Width ? r.X : r.X + r.Width - bmTemp.Width;
                    y = bmTemp.Height >= r.Height ? r.Y : r.Y + (r.Height - bmTemp.Height) / 2;
                    break;
                case ContentAlignment.BottomLeft:
                    y = bmTemp.Height >= r.Height ? r.Y : r.Y + r.Height - bmTemp.Height;
                    break;
                case ContentAlignment.BottomCenter:
                    x = bmTemp.Width >= r.Width ? r.X : r.X + (r.Width - bmTemp.Width) / 2;
                    y = bmTemp.Height >= r.Height ? r.Y : r.Y + r.Height - bmTemp.Height;
                    break;
                case ContentAlignment.BottomRight:
                    x = bmTemp.Width >= r.Width ? r.X : r.X + r.Width - bmTemp.Width;
                    y = bmTemp.Height >= r.Height ? r.Y : r.Y + r.Height - bmTemp.Height;
                    break;
            }
            g.DrawImageUnscaled(bmTemp, x, y, bmTemp.Width, bmTemp.Height);
            bmTemp.Dispose();
        }
        //METHOD
        private void DrawStringInRect(Graphics g, string str, System.Drawing.ContentAlignment align, Rectangle r)
        {
            // The text is measured within the area left after padding. One pixel is added to each
            // dimension because ToSize truncates the fractional measurement.
            Size rSize = new Size(r.Width - _textPadding.Left - _textPadding.Right, r.Height - _textPadding.Top - _textPadding.Bottom);
            StringFormat sfMeasure = new StringFormat();
            SizeF strMeasure = g.MeasureString(str, this.Font, (SizeF)rSize, sfMeasure);
            sfMeasure.Dispose();
            Size textSize = strMeasure.ToSize();
            textSize.Width += 1;
            textSize.Height += 1;
            // text area = rect - padding
            int deltaX = textSize.Width + _textPadding.Left + _textPadding.Right;
            int deltaY = textSize.Height + _textPadding.Top + _textPadding.Bottom;
            // deltaX and deltaY are the text size plus padding on both sides. Alignment places
            // this padded block in r, and the left and top padding are then added. For example,
            // text measured at 30x13 becomes 31x14; centred with no padding in a 41x25 area it
            // starts at r.X + 5, r.Y + 5.
            int txtX = r.X, txtY = r.Y;
            // Each case also sets the shared StrFmt alignment. A block wider or taller than r
            // starts at r.X or r.Y.
            switch (align)
            {
                case ContentAlignment.TopLeft:
                    BranodexButton.StrFmt.Alignment = StringAlignment.Near;
                    break;
                case ContentAlignment.TopCenter:
                    BranodexButton.StrFmt.Alignment = StringAlignment.Center;
                    txtX = deltaX >= r.Width ? r.X : r.X + (r.Width - deltaX) / 2;
                    break;
                case ContentAlignment.TopRight:
                    BranodexButton.StrFmt.Alignment = StringAlignment.Far;
                    txtX = deltaX >= r.Width ? r.X : r.X + r.Width - deltaX;
                    break;
                case ContentAlignment.MiddleLeft:
                    BranodexButton.StrFmt.Alignment = StringAlignment.Near;
                    txtY = deltaY >= r.Height ? r.Y : r.Y + (r.Height - deltaY) / 2;
                    break;
                case ContentAlignment.MiddleCenter:
                    BranodexButton.StrFmt.Alignment = StringAlignment.Center;
                    txtX = deltaX >= r.Width ? r.X : r.X + (r.Width - deltaX) / 2;
                    txtY = deltaY >= r.Height ? r.Y : r.Y + (r.Height - deltaY) / 2;
                    break;
                case ContentAlignment.MiddleRight:
                    BranodexButton.StrFmt.Alignment = StringAlignment.Far;
                    txtX = deltaX >= r.Width ? r.X : r.X + r.Width - deltaX;
                    txtY = deltaY >= r.Height ? r.Y : r.Y + (r.Height - deltaY) / 2;
                    break;
                case ContentAlignment.BottomLeft:
                    BranodexButton.StrFmt.Alignment = StringAlignment.Near;
                    txtY = deltaY >= r.Height ? r.Y : r.Y + r.Height - deltaY;
                    break;
                case ContentAlignment.BottomCenter:
                    BranodexButton.StrFmt.Alignment = StringAlignment.Center;
                    txtX = deltaX >= r.Width ? r.X : r.X + (r.Width - deltaX) / 2;
                    txtY = deltaY >= r.Height ? r.Y : r.Y + r.Height - deltaY;
                    break;
                case ContentAlignment.BottomRight:
                    BranodexButton.StrFmt.Alignment = StringAlignment.Far;
                    txtX = deltaX >= r.Width ? r.X : r.X + r.Width - deltaX;
                    txtY = deltaY >= r.Height ? r.Y : r.Y + r.Height - deltaY;
                    break;
            }

            Point p = new Point((txtX + _textPadding.Left), (txtY + _textPadding.Top));
            RectangleF strRect = new RectangleF((float)p.X, (float)p.Y, (float)textSize.Width, (float)textSize.Height);
            // Disabled text is drawn twice for an embossed look: a very light copy one pixel down
            // and right, then a dark copy in place. Both shades come from BackColor, not
            // DisabledColor.
            if (Enabled)
            {
                Brush brushText = new SolidBrush(ForeColor);
                g.DrawString(str, this.Font, brushText, strRect, BranodexButton.StrFmt);
                brushText.Dispose();
            }
            else
            {
                strRect.Offset(1, 1);
                Brush brushText = new SolidBrush(ControlPaint.LightLight(BackColor));
                g.DrawString(str, this.Font, brushText, strRect, BranodexButton.StrFmt);
                brushText.Dispose();
                strRect.Offset(-1, -1);
                brushText = new SolidBrush(ControlPaint.Dark(BackColor));
                g.DrawString(str, this.Font, brushText, strRect, BranodexButton.StrFmt);
                brushText.Dispose();
            }
        }
        #endregion
        #region 5. Paint Control Methods.

        //METHOD
        private bool NoRoom()
        {
            // True when either dimension is zero or negative. Painting and size handling return
            // early in that case.
            return (this.Width <= 0 || this.Height <= 0);
        }

        //METHOD
        private bool PointInRect(Point p, Rectangle r)
        {
            // Inclusive on all four edges, unlike Rectangle.Contains, so a point on a rectangle's
            // right or bottom edge counts as inside.
            return (p.X >= r.Left && p.X <= r.Right && p.Y >= r.Top && p.Y <= r.Bottom);
        }

        /// <summary>
        /// Visual state of one piece; DrawButton decides how each look draws each value.
        /// </summary>
        private enum BtnState
        {
            Inactive = 0,
            Up = 1,
            Down = 2,
        }

        /// <summary>
        /// Interaction states set by the mouse and focus handlers. Active means hovered, LeftDown
        /// and RightDown mean a press on that piece, the Out variants mean that press dragged off
        /// its piece, and ContextMenu means the drop menu is shown.
        /// </summary>
        private enum DrawState
        {
            Unknown = 0,
            Normal = 1,
            Active = 2,
            LeftDown = 3,
            LeftDownOut = 4,
            RightDown = 5,
            RightDownOut = 6,
            ContextMenu = 7,
        }

        private enum KeyDownFunction
        {
            DisplayContext = 2,
            UpdateAppearance = 3,
            MainOnClick = 4,
            DropOnClick = 5,
            DrawLeftButton = 6,
            DrawRightButton = 7,
        }
        #region IButtonControl Remains here fo easy processing
        //METHOD
        protected override bool ProcessMnemonic(char charCode)
        {
            // A mnemonic matching the ampersand-marked letter of Text clicks the button through
            // PerformClick, so IgnoreDefault blocks it too.
            if (Control.IsMnemonic(charCode, this.Text))
            {
                PerformClick();
                return true;
            }
            return base.ProcessMnemonic(charCode);
        }
        //METHOD
        public void NotifyDefault(bool isDefault)
        {
            // Called by the form when this button becomes or stops being its default button. With
            // IgnoreDefault set, the call is ignored.
            if (_fIgnoreDefault)
                return;
            _isDefaultButton = isDefault;
            this.paint();
        }
        //METHOD
        public void PerformClick()
        {
            // Raises Click and then applies DialogResult. With IgnoreDefault set, nothing happens.
            if (_fIgnoreDefault) return;

            OnClick();
            CheckCloseForm();
        }

        #endregion
        //METHOD
        public override string ToString()
        {
            // Shows the button's text in quotes, for example Text = "OK".
            return ("Text = \"" + this.Text + "\"");
        }

        //METHOD
        private void UpdateAppearance()
        {
            // Lays out the pieces from the current size. With both pieces, the drop piece is
            // DropWidth wide at the right and the main piece ends one pixel left of it. With only
            // the main piece, it covers the client area less one pixel. With only the drop piece,
            // the control is resized to DropWidth.
            if (fLeftBtnUsed)
            {
                if (fRightBtnUsed)
                {
                    _rectRight = new Rectangle(this.Width - _dropWidth - 1, 0, _dropWidth, this.Height - 1);
                    _rectLeft = new Rectangle(0, 0, _rectRight.Left - 1, this.Height - 1);
                }
                else
                {
                    _rectLeft = new Rectangle(0, 0, this.Width - 1, this.Height - 1);
                }
            }
            else // Converted to DropArrow
            {
                // When the width actually changes, this re-enters UpdateAppearance once through
                // branodexSizeChanged. The nested call sets the same width, so no further SizeChanged
                // follows.
                this.Width = _dropWidth;
                _rectRight = new Rectangle(0, 0, this.Width - 1, this.Height - 1);
            }
            // Unknown makes the next mouse move treat the pointer as newly arrived and redraw the
            // button Active.
            curDrawState = DrawState.Unknown;
            if (this.DesignMode)
            {
                // In the designer, Popup buttons are shown raised so they are visible before any
                // hover.
                if (_flatStyle == BranodexFlatStyle.Popup)
                {
                    lBtnState = BtnState.Up;
                    rBtnState = BtnState.Up;
                }
            }
            this.paint();
        }

        #endregion

        #region 6. Control Events
        // On creation always update styles because the .Net framework might not do it correctly
        // and this also reduces flicker.
        private void BranodexButton_HandleCreated(object sender, EventArgs e)
        {
            // Set once the window handle exists; UpdateStyles applies them to the live window, and
            // from then on the Paint handler draws everything off-screen.
            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            UpdateStyles();
        }

        private void BranodexButton_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Space clicks the button and applies DialogResult, the same as a mouse release, and
            // marks the key handled. Unlike PerformClick, this path does not check IgnoreDefault.
            if (e.KeyChar == ' ')
            {
                OnClick();
                CheckCloseForm();
                e.Handled = true;
            }
        }

        private void branodexPaint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            // All drawing goes through paint(Graphics), which checks the size and the reentry flag
            // first.
            paint(e.Graphics);
        }
        #endregion
        #region 7. MouseEvents
        //METHOD
        private void branodexLostFocus(object sender, System.EventArgs e)
        {
            // Losing focus releases the mouse capture and returns to Normal, so a press still in
            // progress ends without a click.
            this.Capture = false;
            this.DrawButtons(DrawState.Normal);
            fInLeftBtn = fInRightBtn = false;
        }

        //METHOD
        private void branodexMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // A press that follows a drop menu closing over the control is swallowed, and the flag
            // is cleared.
            if (this.fIgnoreClickAfterCtx)
            {
                this.fIgnoreClickAfterCtx = false;
                return;
            }
            Point p1 = new Point(e.X, e.Y);
            // A press starts only from the Active (hovered) state and only with the left button.
            // Any other left press just captures the mouse and takes focus.
            bool onLeft = fLeftBtnUsed && PointInRect(p1, _rectLeft);
            if (onLeft)
            {// Left button | full width (if not constituted as arrow button)
                if (e.Button != MouseButtons.Left) return;
                if (curDrawState == DrawState.Active)
                {
                    DrawButtons(DrawState.LeftDown);
                }
            }
            else
            {
                // Any press not on the main piece is handled as a drop-piece press.
                if (e.Button != MouseButtons.Left) return;
                if (curDrawState == DrawState.Active)
                {
                    DrawButtons(DrawState.RightDown);
                    // With a drop menu, DropClick is raised first, the piece is drawn in the
                    // ContextMenu state and the menu is shown below the drop piece's left edge.
                    // The pointer position afterwards decides: over the control, return to Active
                    // and swallow the next press; outside, return to Normal. The method returns
                    // without capturing the mouse.
                    if (_ctxMenuDrop != null)
                    {
                        if (dropClickHandler != null)
                            dropClickHandler(this, new EventArgs());
                        DrawButtons(DrawState.ContextMenu);
                        _ctxMenuDrop.Show(PointToScreen
                            (new Point(_rectRight.Left, _rectRight.Height)));
                        Point cP = this.PointToClient(Control.MousePosition);
                        if (PointInRect(cP, _rectTotal))
                        {
                            this.DrawButtons(DrawState.Active);
                            fInLeftBtn = PointInRect(cP, _rectLeft);
                            fInRightBtn = !fInLeftBtn;
                            fIgnoreClickAfterCtx = true;
                        }
                        else
                        {
                            this.DrawButtons(DrawState.Normal);
                            fInLeftBtn = fInRightBtn = false;
                        }
                        return;
                    }
                }
            }
            // Capture keeps moves and the release arriving here while the pointer is dragged off
            // the control, which the Out states and branodexMouseUp rely on.
            Capture = true;
            this.Focus();
        }

        //METHOD
        private void branodexMouseLeave(object sender, System.EventArgs e)
        {
            // A pressed state (LeftDown, RightDown or an Out state) survives leaving, because
            // capture still delivers the release. Only a hovered button returns to Normal.
            fIgnoreClickAfterCtx = false;
            if (curDrawState == DrawState.Active)
            {
                DrawButtons(DrawState.Normal);
                fInLeftBtn = fInRightBtn = false;
            }
        }

        //METHOD
        private void branodexMouseMove(object sender, MouseEventArgs e)
        {
            // The tooltip is created on the first move that has text. An invalid one is discarded,
            // so creation is tried again on the next move.
            if (_alraTro == null && !_tooltip.Equals(""))
            {
                _alraTro = new AlraTro(this, _tooltip, false);
                if (!_alraTro.IsValid)
                    _alraTro = null;
            }
            fIgnoreClickAfterCtx = false;
            Point p1 = new Point(e.X, e.Y);
            bool onLeft = fLeftBtnUsed && PointInRect(p1, _rectLeft);
            // While tracked over the main piece: in Active, moving off it switches tracking to the
            // drop piece. In LeftDown or LeftDownOut, crossing the piece's edge switches between
            // those two states, so the face pops up and sinks again.
            if (fInLeftBtn)
            {
                if (curDrawState == DrawState.Active)
                {
                    if (!onLeft)
                    {
                        fInLeftBtn = false;
                        fInRightBtn = true;
                    }
                }
                // Dragging mouse out of the left button
                if (curDrawState == DrawState.LeftDown && !PointInRect(p1, _rectLeft))
                {
                    DrawButtons(DrawState.LeftDownOut);
                    return;
                }
                // Dragging mouse back over the left button
                if (curDrawState == DrawState.LeftDownOut && PointInRect(p1, _rectLeft))
                {
                    DrawButtons(DrawState.LeftDown);
                    return;
                }
            }
            else if (fInRightBtn)
            {
                // The drop piece mirrors the main piece: hovering onto the main piece moves
                // tracking there, and crossing the drop piece's edge while pressed switches
                // between RightDown and RightDownOut.
                if (curDrawState == DrawState.Active)
                {
                    if (onLeft)
                    {
                        fInLeftBtn = true;
                        fInRightBtn = false;
                    }
                }
                // Dragging mouse out of the right button
                if (curDrawState == DrawState.RightDown && !PointInRect(p1, _rectRight))
                {
                    DrawButtons(DrawState.RightDownOut);
                    return;
                }
                // Dragging mouse back over the right button
                if (curDrawState == DrawState.RightDownOut && PointInRect(p1, _rectRight))
                {
                    DrawButtons(DrawState.RightDown);
                    return;
                }
            }
            else
            {
                // The pointer has just arrived: track the piece it is on, and go Active unless
                // another state is already in progress.
                if (onLeft)
                    fInLeftBtn = true;
                else
                    fInRightBtn = true;
                if (curDrawState == DrawState.Normal || curDrawState == DrawState.Unknown)
                    DrawButtons(DrawState.Active);
            }
        }

        //METHOD
        private void branodexMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Capture is released first. A release outside the control, or over a piece other than
            // the tracked one, cancels the press. For example, pressing the main piece and
            // releasing over the drop piece makes onRight true while fInRightBtn is false, so the
            // button turns Active with no click.
            this.Capture = false;
            Point p1 = new Point(e.X, e.Y);
            bool outside = !PointInRect(p1, this._rectTotal);
            bool onLeft = fLeftBtnUsed && PointInRect(p1, _rectLeft);
            bool onRight = fRightBtnUsed && PointInRect(p1, _rectRight);
            if ((onLeft && !fInLeftBtn) || (onRight && !fInRightBtn) || outside)
            {
                if (outside)
                {
                    this.DrawButtons(DrawState.Normal);
                    fInLeftBtn = fInRightBtn = false;
                }
                else
                {
                    this.DrawButtons(DrawState.Active);
                    fInLeftBtn = onLeft;
                    fInRightBtn = onRight;
                }
                return;
            }
            // A right release only shows the main menu, and only while tracked over the main
            // piece.
            if (e.Button == MouseButtons.Right)
            {
                if (fInLeftBtn)
                    if (_ctxMenuMain != null)
                        _ctxMenuMain.Show(PointToScreen(new Point(0, _rectLeft.Height)));
                return;
            }
            if (e.Button != MouseButtons.Left)
                return;
            // Tracking follows the release point before the state decides what the release means.
            this.fInLeftBtn = onLeft;
            this.fInRightBtn = onRight;
            // LeftDown completes a click: redraw Active first, which also flips a Toggle, then
            // raise Click and apply DialogResult. RightDown raises DropClick here only when no
            // drop menu exists, because with a menu it was already raised on the press.
            switch (this.curDrawState)
            {
                case DrawState.LeftDown:
                    DrawButtons(DrawState.Active);
                    OnClick();
                    CheckCloseForm();
                    break;
                case DrawState.LeftDownOut:
                    DrawButtons(DrawState.Normal);
                    break;
                case DrawState.RightDown:
                    DrawButtons(DrawState.Active);
                    if (_ctxMenuDrop == null && dropClickHandler != null)
                        dropClickHandler(this, new EventArgs());
                    break;
                case DrawState.RightDownOut:
                    DrawButtons(DrawState.Normal);
                    break;
                default:
                    break;
            }
        }

        #endregion
        #region Events
        private void branodexSizeChanged(object sender, EventArgs e)
        {
            // Zero or negative sizes are skipped, so the layout is never built from them.
            // _rectTotal is updated only here.
            if (NoRoom()) return;
            this.UpdateAppearance();
            this._rectTotal = new Rectangle(0, 0, Width - 1, Height - 1);
        }
        //METHOD
        private void branodexTextChanged(object sender, System.EventArgs e)
        {
            // A text change repaints, because Text is drawn directly by paint(Graphics).
            this.paint();
        }
        #endregion
        #region 9. IButtonControl
        //METHOD
        private void paint()
        {
            // Refresh invalidates and redraws at once, so every setter that calls this repaints
            // immediately through branodexPaint.
            Refresh();
        }
        //METHOD
        private void paint(Graphics g)
        {
            // Draws the main piece and then the drop piece, after ApplySkin, so skin changes show
            // without a separate call.
            if (NoRoom())
                return;
            if (_fInPaint)
                return;
            _fInPaint = true;
            this.ApplySkin();
            if (fLeftBtnUsed)
            {
                bool isDefaultBtn = false;
                // The dotted focus rectangle appears only on a focused default button of the
                // Normal or DropCombo style. The black default frame depends on _isDefaultButton
                // alone.
                if (this.Focused && _isDefaultButton && !_fIgnoreDefault)
                {
                    if (_style == BranodexButtonStyle.Normal || _style == BranodexButtonStyle.DropCombo)
                        isDefaultBtn = true;
                }
                DrawButton(g, _rectLeft, lBtnState, this.Text,
                    TextAlign, _imageLeft, ImageAlign, isDefaultBtn, _isDefaultButton);
            }
            if (fRightBtnUsed)
            {
                bool isDefaultBtn = false;
                // The drop piece never gets the default frame. It shows the focus rectangle only
                // on a focused default DropArrow button, and it always draws no text and a centred
                // image.
                if (this.Focused && _isDefaultButton && !_fIgnoreDefault && _style == BranodexButtonStyle.DropArrow)
                    isDefaultBtn = true;
                DrawButton(g, _rectRight, rBtnState, "", TextAlign, _imageRight, ContentAlignment.MiddleCenter, isDefaultBtn, false);
            }
            _fInPaint = false;
        }

        #endregion
    }
    #endregion
    #region Enum Definitions.
    /// <summary>
    /// Looks DrawButton understands. Normal is always 3D. Popup is raised while hovered and sunken
    /// while pressed. AlwaysFlat has an optional border and a dash-dot border while pressed. Detent
    /// stays flat except for a sunken frame while pressed.
    /// </summary>
    public enum BranodexFlatStyle
    {
        Normal,
        Popup,
        AlwaysFlat,
        Detent,
        ThreeD = Normal,
    }
    #endregion





}
