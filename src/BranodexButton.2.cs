using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace QuasaVan.Tools
{
	/// <summary>
	/// BranodexButton is a pushbutton with four possible styles. 
	/// - Any of the styles can have as a background an Image as well as Text on the Button.
	/// - The Text can be aligned anywhere including center of the Button.
	/// - Text or an Image can be optionally replaced with an Image or Text on mouseover.
	/// - Always Flat has both a background color, a highlight color, and optional Border.
	/// - Popup appears with a Shadow on mouseover.
	/// - Never Flat is the traditional three dimensional Windows look - an off but not flat pushbutton.
	/// - Separators use a background color and an embossed look with any Orientation.
	/// </summary>
	[DefaultPropertyAttribute("Text")]
	[DefaultEvent("Click")]
	[ToolboxBitmap(typeof(BranodexButton), "Controls.BranodexButton.BranodexButton.ico")]
	[Serializable]
	public partial class BranodexButton : Control, IButtonControl, IDisposable
	{ 
		/// <summary>
		/// Clicked is main BranodexButton click event.
		/// </summary>
		public event EventHandler Click; 
		/// <summary>
		/// DropClick is the drop down arrow or combo left button click event.
		/// </summary>
		public event EventHandler DropClick; 
		
		private static Image dropArrow = null;
		private static StringFormat StrFmt = new StringFormat(); 
		
		private enum BtnState { Inactive, Up, Down };
		private enum DrawState { Unknown, Normal, Active, LeftDown, LeftDownOut,
			RightDown, RightDownOut, ContextMenu };
		private enum KeyDownFunction { DisplayContext=2, UpdateAppearance=3, MainOnClick=4, DropOnClick=5,
			DrawLeftButton=6, DrawRightButton=7 };
		
		// Internal Variables
		private bool 			fIgnoreClickAfterCtx = false;
		private bool 			_isDefaultButton = false;
		private bool 			_fDisposed = false;
		private bool 			_fIgnoreDefault = false; //used to ignore Default button
		private bool 			_fIgnoreSkin = false;
		private bool 			_fInPaint = false;
		private bool 			_flatBorder = false;
		private bool 			pushed = false;
		private bool 			fInRightBtn = false;
		private bool 			fInLeftBtn = false;
		private bool 			fLeftBtnUsed = false;
		private bool 			fRightBtnUsed = false;

		private BtnState 		lBtnState = BtnState.Inactive;
		private BtnState 		rBtnState = BtnState.Inactive;
		
		private Color 			_colorBorder;
		private Color 			_colorDisabled;
		private Color 			_colorHighlight;
		private Color 			_colorLeft = Color.FromArgb(219, 219, 197);
		private Color 			_colorRight = Color.FromArgb(219, 219, 197);
		private Color 			_colorThreeDDark;
		private Color 			_colorThreeDLight;

		private ContentAlignment _imageAlign = ContentAlignment.MiddleCenter;
		private ContentAlignment _textAlign = ContentAlignment.MiddleCenter;
		
		private BranodexContextMenu  _ctxMenuMain = null;
		private BranodexContextMenu  _ctxMenuDrop = null;
		
		private Orientation    _orientation = Orientation.Horizontal;
		private DialogResult 	_dialogResult = DialogResult.None;

		private DrawState      curDrawState = DrawState.Normal; 
		private DrawState      prevDrawState = DrawState.Normal;
		
		private BranodexFlatStyle  _flatStyle = BranodexFlatStyle.Popup;
		private BranodexButtonStyle _style = BranodexButtonStyle.DropCombo;
		
		private Image 			_imageRight;
		private Image 			_imageLeft;
		
		private Int32 			_dropWidth = 15; //drop width not including left or right
		private GalveVel 		skin = null; //determines skin to follow
		
		private Padding 		_textPadding = new Padding(2, 2, 2, 2);
		
		private Rectangle 		_rectLeft;
		private Rectangle 		_rectRight;
		private Rectangle 		_rectTotal;
		
		private String			_tooltip = "";
		
		private AlraTro		_alraTro = null;

		private System.ComponentModel.Container components = null;

		#region Dispose and InitializeComponent
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		public void Dispose() {
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
		protected override void Dispose(bool disposing) {
			if (!this._fDisposed) {
				if (disposing) {
					if (_alraTro != null)
						_alraTro.Dispose();
					if (components != null)
						components.Dispose();
				}
				base.Dispose(disposing);
			}
			this._fDisposed = true;
		}

		private void InitializeComponent() {
			this.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.Size = new System.Drawing.Size(28, 28);
			this.TextChanged += new System.EventHandler(this.branodexTextChanged);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.branodexMouseUp);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.branodexPaint);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.branodexMouseMove);
			this.MouseLeave += new System.EventHandler(this.branodexMouseLeave);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.branodexMouseDown);
		}
		#endregion
		#region Properties
		/// <summary>
		/// If true a border will be painted around the AlwaysFlat button.
		/// </summary>
		[Category("Appearance"), 
		Description("Determines if a border will be painted around an AlwaysFlat button."), 
		DefaultValue(false)]
		public Boolean FlatBorder {
			get { return this._flatBorder; }
			set { this._flatBorder = value; this.paint(); }
		}
		/// <summary>
		/// This BranodexButtons background color.
		/// </summary>
		[Browsable(true),
		Category("Appearance"),
		Description("Color that will appear as the background on this BranodexButton."),
		RefreshProperties(System.ComponentModel.RefreshProperties.Repaint),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public override System.Drawing.Color BackColor
		{
			get { return base.BackColor; }
			set { if (value != base.BackColor) { base.BackColor = value;
					this._colorThreeDLight = ControlPaint.LightLight(value);
					this._colorThreeDDark = ControlPaint.Dark(value); this.paint(); } } 
		}
		/// <summary>
		/// This BranodexButtons border color.
		/// </summary>
		[Category("Appearance"),
		DefaultValue("Black"),
		Description("Determines color of border if FlatBorder is true and an AlwaysFlat button.")]
		public Color BorderColor
		{
			get { return this._colorBorder; }
			set { _colorBorder = value; 
				if (_flatStyle == BranodexFlatStyle.AlwaysFlat) 
					this.paint(); }
		}
		/// <summary>
		/// Hide the original ContextMenu property for a tidy Properties view.
		/// </summary>
		[Browsable(false)]
		public new ContextMenu ContextMenu
		{
			get { return base.ContextMenu; }
			set { base.ContextMenu = value; }
		}
		/// <summary>
		/// The BranodexContextMenu that will be displayed when the left, main, 
		/// button is pressed.
		/// </summary>
		[Category("Behavior"),
		Description("BranodexContextMenu that will be displayed when right click on main, left button."),
		DefaultValue(null),
		Browsable(true)]
		public BranodexContextMenu ContextMenuMain
		{
			get { return this._ctxMenuMain; }
			set { this._ctxMenuMain = value; }
		}
		/// <summary>
		/// The BranodexContextMenu that will be displayed when the drop arrow is pressed.
		/// </summary>
		[Category("Behavior"),
		Description("BranodexContextMenu that will be displayed when the drop down arrow is pressed."),
		DefaultValue(null)]
		public BranodexContextMenu ContextMenuDrop
		{
			get { return this._ctxMenuDrop; }
			set { this._ctxMenuDrop = value; }
		}
		/// <summary>
		/// If the button is on a Form that is shown with ShowDialog, setting this
		/// button's DialogResult will cause the form to return without closing.  
		/// If DialogResult is None it will cause the OnClick event to be called but
		/// not cause any other action.
		/// </summary>
		[Category("Behavior"),
		Description("Dialog result returned if this button is on a Form invoked with ShowDialog. Will call OnClick first for other handlers. Will close form if not DialogResult.None"),
		DefaultValue(DialogResult.None),
		Browsable(true)]
		public DialogResult DialogResult
		{
			get { return this._dialogResult; }
			set { this._dialogResult = value; }
		}
		/// <summary>
		/// Determines text and/or image color when the button is disabled.
		/// </summary>
		[Browsable(true),
		Category("Appearance"),
		Description("Determines text/image color when button is disabled.")]
		public System.Drawing.Color DisabledColor
		{
			get { return this._colorDisabled; }
			set { _colorDisabled = value; }
		}
		/// <summary>
		/// This BranodexButtons Image to be displayed on a DropArrowButton Button.  
		/// If left null then a ">" ">>" or "V" will be drawn instead.
		/// </summary>
		[Category("Appearance"),
		Description("Image to be used on the drop arrow."),
		DefaultValue(null),
		Browsable(true),
		RefreshProperties(System.ComponentModel.RefreshProperties.Repaint),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public System.Drawing.Image DropArrowImage
		{
			get { return this._imageRight; }
			set { this._imageRight = value; this.paint(); }
		}
		/// <summary>
		/// Determines width of DropComboButton or DropArrowButton.
		/// </summary>
		[Category("Appearance"),
		RefreshProperties(System.ComponentModel.RefreshProperties.Repaint),
		Description("Width in pixels for the drop arrow."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		DefaultValue(15),
		Browsable(true)]
		public Int32 DropWidth
		{
			get { return this._dropWidth; }
			set { 
				if (value < 11) this._dropWidth = 11;
				else if (value > 500) this._dropWidth = 500;
				else this._dropWidth = value; 
			}
		}
		/// <summary>
		/// Always flat may have optional Border. Popup appears with mouseover. Normal 
		/// is standard 3D pushbutton.
		/// </summary>
		[Category("Appearance"),
		Description("Always flat may have optional Border. Popup appears with mouseover. Never flat is standard 3D pushbutton."),
		RefreshProperties(System.ComponentModel.RefreshProperties.Repaint),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		Browsable(true)]
		public BranodexFlatStyle FlatStyle
		{
			get { return this._flatStyle; }
			set { 
					this._flatStyle = value; 
					if (DesignMode)
						if (this._flatStyle == BranodexFlatStyle.AlwaysFlat) {
							this.lBtnState = BtnState.Inactive;
							this.rBtnState = BtnState.Inactive;
						}
					// toggle buttons cannot have popup appearance, it is always flat
					if (this._flatStyle == BranodexFlatStyle.Popup && this._style == BranodexButtonStyle.Toggle)
							this._flatStyle = BranodexFlatStyle.AlwaysFlat;
					this.UpdateAppearance();
			}
		}
		/// <summary>
		/// This BranodexButtons foreground color.
		/// </summary>
		[Browsable(true),
		Category("Appearance"),
		Description("Color that will be used for the text this BranodexButton."),
		RefreshProperties(System.ComponentModel.RefreshProperties.Repaint),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public override System.Drawing.Color ForeColor
		{
			get { return base.ForeColor; }
			set { if (value != base.ForeColor) { base.ForeColor = value; this.paint(); } }
		}
		/// <summary>
		/// Determines the background color to show when the mouse is over 
		/// the button if FlatStyle is Detent or AlwaysFlat, or the toggle 
		/// button is on with flatstyle normal.
		/// </summary>
		[Browsable(true),
		Category("Appearance"),
		Description("Determines background color shown when the mouse is over a flat or toggle button.")]
		public System.Drawing.Color HighlightColor
		{
			get { return this._colorHighlight; }
			set { _colorHighlight = value; }
		}
		/// <summary>
		/// If False then a Button on a Form can be the Form's Default button. If True 
		/// then this BranodexButton is ignored as a Form's Default button.
		/// </summary>
		[Category("Appearance"),
		DefaultValue(false),
		Description("Determines if button will ignore its assignment as a default button.")]
		public Boolean IgnoreDefault
		{
			get { return this._fIgnoreDefault; }
			set { this._fIgnoreDefault = value; this.paint(); }
		}
		/// <summary>
		/// If False then a Button will obey the GalveVel (if any exists). If True
		/// then this BranodexButton will not use the GalveVel.
		/// </summary>
		[Category("Appearance"),
		DefaultValue(false),
		Description("Determines if button will ignore GalveVel settings.")]
		public Boolean IgnoreSkin
		{
			get { return this._fIgnoreSkin; }
			set { this._fIgnoreSkin = value; this.paint(); }
		}
		/// <summary>
		/// This BranodexButtons Image to be displayed on the button. 
		/// </summary>
		[Category("Appearance"),
		Description("Image to be displayed on the button."),
		DefaultValue(null),
		Browsable(true),
		RefreshProperties(System.ComponentModel.RefreshProperties.Repaint)]
		public System.Drawing.Image Image
		{
			get { return this._imageLeft; }
			set { this._imageLeft = value; this.paint(); }
		}
		/// <summary>
		/// The position of rectangle which will draw the Image that appears on this BranodexButton.
		/// </summary>
		[Category("Appearance"),
		Description("The alignment of the image that will appear on the button.")]
		public ContentAlignment ImageAlign
		{
			get { return this._imageAlign; }
			set { this._imageAlign = value; this.paint(); }
		}
		/// <summary>
		/// If this is a Toggle button then setting this is the same as setting the left 
		/// button down.
		/// </summary>
		[Category("Misc"),
		DefaultValue(false),
		Description("The initial state of a toggle button, On being \"button down.\"")]
		public Boolean Pushed 
		{
			get { return pushed; }
			set { pushed = value; 
				lBtnState = pushed ? BtnState.Down : BtnState.Up; 
				this.paint(); 
			}
		}
		/// <summary>
		/// Assignment of a GalveVel in this property will cause overrides on the colors 
		/// and font set in GalveVel for the BranodexButton.
		/// </summary>
		[DefaultValue(null)]
		public GalveVel GalveVel
		{
			get { return skin; }
			set { skin = value; ApplySkin(); }
		}
		/// <summary>
		/// For Separator type BranodexButtons, this is the placement of the line.
		/// </summary>
		[Category("Appearance"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		Browsable(true),
		RefreshProperties(System.ComponentModel.RefreshProperties.Repaint),
		Description("For separators, the orientation of the separator line.")]
		public Orientation Orientation
		{
			get { return this._orientation; }
			set { this._orientation = value; this.UpdateAppearance(); }
		}
		/// <summary>
		/// The style of the BranodexButton.  A SeparatorButton is a pseudo-button with only
		/// the appearance of a embossed splitter stick.
		/// </summary>
		[Category("Appearance"),
		Description("Button style. Separator is pseudo button as control bar placeholder."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		Browsable(true),
		RefreshProperties(System.ComponentModel.RefreshProperties.Repaint)]
		public BranodexButtonStyle Style
		{
			get { return this._style; }
			set { this._style = value;
					// set button size on designer add if width is too low
					if (base.DesignMode) {
						if (this._style == BranodexButtonStyle.DropArrow)
							base.Width = this._dropWidth;
						else if (this._style == BranodexButtonStyle.DropCombo) {
							if (base.Width < (this._dropWidth + 6))
								base.Width = this._dropWidth + 28; 
						} 
						else if (this._style != BranodexButtonStyle.Separator && base.Width < 10) 
							base.Width = 28;
					}
					// toggle buttons cannot have popup appearance, it is always flat
					if (this._style == BranodexButtonStyle.Toggle && this._flatStyle == BranodexFlatStyle.Popup)
						this._flatStyle = BranodexFlatStyle.AlwaysFlat;
					this.fLeftBtnUsed = _style == BranodexButtonStyle.DropCombo || 
						_style == BranodexButtonStyle.Normal || 
						_style == BranodexButtonStyle.Toggle || _style == BranodexButtonStyle.Separator;
					this.fRightBtnUsed = _style == BranodexButtonStyle.DropArrow || 
						_style == BranodexButtonStyle.DropCombo;
					this.UpdateAppearance();
			}
		}
		/// <summary>
		/// The position of the rectangle that will draw the Text that appears on this BranodexButton.
		/// </summary>
		[Category("Appearance"),
		Description("The alignment of the text that will appear on the button.")]
		public ContentAlignment TextAlign
		{
			get { return this._textAlign; }
			set { this._textAlign = value; this.paint(); }
		}
		/// <summary>
		/// This BranodexButtons Text to be displayed on the button as a tooltip. 
		/// </summary>
		[Category("Misc"),
		DefaultValue(""),
		Description("The text to appear as a tooltip for the button.")]
		public String ToolTipText
		{
			get { return this._tooltip; }
			set 
			{
				if (_tooltip.Equals(value))
					return;
				this._tooltip = value; 
				if (base.DesignMode)
					return;
				if (_alraTro != null)
				{
					_alraTro.Dispose(); _alraTro = null;
				}
			}
		}
		/// <summary>
		/// This BranodexButtons Padding to be added to the recttangle the Text will be drawn
		/// in as a result of it's alignment.
		/// </summary>
		[Category("Appearance"),
		TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter)),
		Description("Allows for adjustments of the text position within its alignment."),
		Browsable(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		NotifyParentProperty(true)]
		public Padding TextPadding
		{
			get { return this._textPadding; }
			set { this._textPadding = value; this.paint(); }
		}
		#endregion

		/// <summary>
		/// Do not use.  Or call at a form level rather than in the event of a DefaultButton.
		/// </summary>
		public void NotifyDefault(bool isDefault) {
			if (_fIgnoreDefault)
				return;
			_isDefaultButton = isDefault; 
			paint(); //redraw
		}
		/// <summary>
		/// Do not use.  Assign an BranodexButton.Click event instead.
		/// </summary>
		public void PerformClick() {
			if (_fIgnoreDefault)
				return;
			//fireup OnClick event
			OnClick();
			CheckCloseForm();
		}
		
		#region Private Methods
		private void ApplySkin()
		{
			if (this._fIgnoreSkin || this.skin == null)
				return;
			if (this.skin.ButtonColor != base.BackColor) { base.BackColor = this.skin.ButtonColor;
				this._colorThreeDLight = ControlPaint.LightLight(skin.ButtonColor);
				this._colorThreeDDark = ControlPaint.Dark(skin.ButtonColor); }
			this._colorBorder = this.skin.BorderColor;
			this._colorHighlight = this.skin.HighlightColor;
			this._colorDisabled = this.skin.ButtonDisabledColor;
			this.Font = this.skin.TextFont;
		}
		private void CheckCloseForm() {
			if (this._dialogResult == DialogResult.None)
				return;
			Form frmForm = base.FindForm();
			if (frmForm != null && frmForm.Modal)
			{ frmForm.DialogResult = this._dialogResult; frmForm.Close(); }
		}
		private void DrawButton(Graphics g, Rectangle r, BtnState bs, String text,
			ContentAlignment textAlign, Image img, ContentAlignment imgAlign, 
			Boolean focus, Boolean isDefault) {
		
			// UI draw button sequence:
			// -- Separators first
			// -- if default, black rectangle
			// -- background color
			// -- border color
			// -- painted image
			// -- painted text
			if (isDefault)
			{
				g.DrawRectangle(Pens.Black, new Rectangle(r.X, r.Y, r.Width, r.Height));
				r = new Rectangle(r.X+1, r.Y+1, r.Width-2, r.Height-2);
			}
			if (this._style == BranodexButtonStyle.Separator)
			{
				Pen pen = null;
				Brush b =  new SolidBrush(this.BackColor);
				g.FillRectangle(b, new Rectangle(r.X, r.Y, r.Width+1, r.Height+1));
				b.Dispose();
				if (this._orientation == Orientation.Vertical) {
					int x = r.Width / 2 - 1; if (x<0) x=0;
					if (this._flatStyle == BranodexFlatStyle.AlwaysFlat)
					{
						pen = new Pen(this._colorThreeDDark, 2);
						g.DrawLine(pen, x+1, r.Top+1, x+1, r.Bottom);
					}
					else
					{
						pen = new Pen(this._colorThreeDDark);
						g.DrawLine(pen, x, r.Top+1, x, r.Bottom-1);
						pen.Dispose();
						pen = new Pen(Color.White);
						g.DrawLine(pen, x+1, r.Top+1, x+1, r.Bottom-1);
					}
				}
				else
				{
					int y = r.Height / 2 - 1; if (y<0) y=0;
					if (this._flatStyle == BranodexFlatStyle.AlwaysFlat)
					{
						pen = new Pen(this._colorThreeDDark, 2);
						g.DrawLine(pen, r.Left, y+1, r.Right, y+1);
					}
					else
					{
						pen = new Pen(this._colorThreeDDark);
						g.DrawLine(pen, r.Left, y, r.Right, y);
						pen.Dispose();
						pen = new Pen(Color.White);
						g.DrawLine(pen, r.Left, y+1, r.Right, y+1);
					}
				}
				pen.Dispose();
				return;
			}
			Color colorBack = this.BackColor;
			if (curDrawState == BranodexButton.DrawState.Active)
				if (this._style == BranodexButtonStyle.Toggle ||
					this._flatStyle == BranodexFlatStyle.AlwaysFlat ||
					this._flatStyle == BranodexFlatStyle.Detent)   //Also for FlatStyle=Detent
									colorBack = this._colorHighlight;
			Brush	brushBack = new SolidBrush(colorBack);
			g.FillRectangle(brushBack, new Rectangle(r.X, r.Y, r.Width + 1, r.Height + 1));
			Rectangle rShrunk = r;
			if (this._flatStyle == BranodexFlatStyle.Normal)
			{
				Pen penLight = new Pen(this._colorThreeDLight);
				Pen penDark = new Pen(this._colorThreeDDark);
				if (bs == BtnState.Down) {
					Pen penParent = new Pen(this.Parent.BackColor);
					g.DrawLine(penParent, r.X, r.Y, r.Right, r.Y);
					g.DrawLine(penParent, r.X, r.Y, r.X, r.Bottom);
					penParent.Dispose();
					rShrunk = new Rectangle(r.X + 1, r.Y + 1, r.Width - 1, r.Height - 1);
					g.DrawLine(penLight, rShrunk.Left, rShrunk.Bottom, rShrunk.Right, rShrunk.Bottom);
					g.DrawLine(penLight, rShrunk.Right, rShrunk.Bottom, rShrunk.Right, rShrunk.Top);
					g.DrawLine(Pens.Black, rShrunk.Left, rShrunk.Top, rShrunk.Right - 1, rShrunk.Top);
					g.DrawLine(Pens.Black, rShrunk.Left, rShrunk.Top, rShrunk.Left, rShrunk.Bottom - 1);
					rShrunk = new Rectangle(rShrunk.X+1, rShrunk.Y+1, rShrunk.Width-1, rShrunk.Height-1);
				}
				else
				{
					g.DrawLine(Pens.Black, r.Left, r.Bottom, r.Right, r.Bottom);
					g.DrawLine(Pens.Black, r.Right, r.Bottom, r.Right, r.Top);
					g.DrawLine(penLight, r.Left, r.Top, r.Right - 1, r.Top);
					g.DrawLine(penLight, r.Left, r.Top, r.Left, r.Bottom - 1);
					g.DrawLine(penDark, r.Left + 1, r.Bottom - 1, r.Right - 1, r.Bottom - 1);
					g.DrawLine(penDark, r.Right - 1, r.Bottom - 1, r.Right - 1, r.Top + 1);
					rShrunk = new Rectangle(r.X+1, r.Y+1, r.Width-2, r.Height-2);
				}
				penLight.Dispose(); penDark.Dispose(); 
			}
			else if (this._flatStyle == BranodexFlatStyle.Popup)
			{
				if (bs == BtnState.Down) {
					Pen penLight = new Pen(this._colorThreeDLight);
					Pen penParent = new Pen(this.Parent.BackColor);
					g.DrawLine(penParent, r.X, r.Y, r.Right, r.Y);
					g.DrawLine(penParent, r.X, r.Y, r.X, r.Bottom);
					penParent.Dispose();
					rShrunk = new Rectangle(r.X + 1, r.Y + 1, r.Width - 1, r.Height - 1);
					g.DrawLine(penLight, rShrunk.Left, rShrunk.Bottom, rShrunk.Right, rShrunk.Bottom);
					g.DrawLine(penLight, rShrunk.Right, rShrunk.Bottom, rShrunk.Right, rShrunk.Top);
					g.DrawLine(Pens.Black, rShrunk.Left, rShrunk.Top, rShrunk.Right - 1, rShrunk.Top);
					g.DrawLine(Pens.Black, rShrunk.Left, rShrunk.Top, rShrunk.Left, rShrunk.Bottom - 1);
					rShrunk = new Rectangle(rShrunk.X+1, rShrunk.Y+1, rShrunk.Width-1, rShrunk.Height-1);
					penLight.Dispose();
				}
				else if (bs == BtnState.Up) {
					Pen penLight = new Pen(this._colorThreeDLight);
					Pen penDark = new Pen(this._colorThreeDDark);
					g.DrawLine(Pens.Black, r.Left, r.Bottom, r.Right, r.Bottom);
					g.DrawLine(Pens.Black, r.Right, r.Bottom, r.Right, r.Top);
					g.DrawLine(penLight, r.Left, r.Top, r.Right-1, r.Top);
					g.DrawLine(penLight, r.Left, r.Top, r.Left, r.Bottom - 1);
					g.DrawLine(penDark, r.Left + 1, r.Bottom - 1, r.Right - 1, r.Bottom - 1);
					g.DrawLine(penDark, r.Right - 1, r.Bottom - 1, r.Right - 1, r.Top + 1);
					rShrunk = new Rectangle(r.X+1, r.Y+1, r.Width-2, r.Height-2);
					penLight.Dispose(); penDark.Dispose();
				}
			}
			else if (this._flatStyle == BranodexFlatStyle.Detent)
			{
				if (bs == BtnState.Down)
				{
					Pen penLight = new Pen(this._colorThreeDLight);
					g.DrawLine(penLight, r.Left, r.Bottom, r.Right, r.Bottom);
					g.DrawLine(penLight, r.Right, r.Bottom, r.Right, r.Top);
					g.DrawLine(Pens.Black, r.Left, r.Top, r.Right - 1, r.Top);
					g.DrawLine(Pens.Black, r.Left, r.Top, r.Left, r.Bottom - 1);
					rShrunk = new Rectangle(r.X+1, r.Y+1, r.Width-1, r.Height-1);
					penLight.Dispose();
				}
			}
			else
			{
				Pen	penBorder = new Pen(this._colorBorder);
				if (this._flatBorder)
					g.DrawRectangle(penBorder, r.Left, r.Top, r.Width, r.Height);
				if (bs == BtnState.Down)
					if (this._flatBorder)
					{
						penBorder.DashStyle = DashStyle.DashDot; penBorder.DashCap = DashCap.Flat;
						g.DrawRectangle(penBorder, r.Left + 2, r.Top + 2, r.Width - 4, r.Height - 4);
					}
					else
						g.DrawRectangle(penBorder, r.Left, r.Top, r.Width, r.Height);
				rShrunk = new Rectangle(r.Left + 2, r.Top + 2, r.Width - 4, r.Height - 4);
				penBorder.Dispose();
			}

			if (img != null)
				DrawImageInRect(g, img, imgAlign, rShrunk);

			if (!text.Equals(""))
				DrawStringInRect(g, text, textAlign, rShrunk);
			
			if (focus)
			{
				Pen penFocus = new Pen(Color.Black);
				penFocus.DashStyle = DashStyle.Dot; penFocus.DashCap = DashCap.Flat;
				g.DrawRectangle(penFocus, r.Left + 3, r.Top + 3, r.Width - 7, r.Height - 7);
				penFocus.Dispose();
			}
			
			brushBack.Dispose();
		}
		private void DrawButtons(DrawState newState)
		{
			if (DesignMode)
			{
				if (this.fLeftBtnUsed)
					this.lBtnState = BtnState.Up;
				if (this.fRightBtnUsed)
					this.rBtnState = BtnState.Up;
				this.paint();
				return;
			}
			if (this._style == BranodexButtonStyle.Separator)
			{ this.paint(); return; }
			this.prevDrawState = curDrawState; curDrawState = newState;
			if (this.Style == BranodexButtonStyle.Toggle)
			{
				this.lBtnState = BtnState.Inactive; //disable for simplicity
				switch (newState) {
				case DrawState.Normal:
					this.lBtnState = pushed ? BtnState.Down : BtnState.Up;
					break;
				case DrawState.Active:
					if (prevDrawState == DrawState.LeftDown) //...enter,exit(left),enter
						if (!pushed) { pushed = true; this.lBtnState = BtnState.Down; }
						else { pushed = false; this.lBtnState = BtnState.Up; }
					else this.lBtnState = pushed ? BtnState.Down : BtnState.Up;
					break;
				case DrawState.LeftDownOut:
					this.lBtnState = BtnState.Up;
					break;
				}
				this.paint();
				return;
			}
			// let DropComboButton & DropArrowButton clear when leaving
			switch (newState) {
			case DrawState.Normal:
				if (this._flatStyle == BranodexFlatStyle.AlwaysFlat || this._flatStyle == BranodexFlatStyle.Detent)
				{
					_colorLeft = BackColor; _colorRight = BackColor;	}
				lBtnState = rBtnState = BtnState.Inactive;
				break;
			case DrawState.Active:
				if (prevDrawState == DrawState.LeftDown) 
					lBtnState = BtnState.Up;
				else if (prevDrawState == DrawState.Normal || 
					prevDrawState == DrawState.Unknown ) 
					lBtnState = rBtnState = BtnState.Up;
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
			case DrawState.ContextMenu:
				rBtnState = BtnState.Down;
				break;
			}
			paint();
		}
		private void DrawImageInRect(Graphics g, Image imageBtn, ContentAlignment align, Rectangle r)
		{	// Draw image in rectangle r using alignment and recalculate any Disabled color
			Bitmap image = new Bitmap((Bitmap)imageBtn);
			if (!this.Enabled) {
				// use argb settings instead to avoid color gradient effect
				Color clrTrans = Color.FromArgb(0, 0, 0, 0);
				for (int i=0; i < image.Width; i++) { 
					for (int j=0; j<image.Height; j++) {
						if (image.GetPixel(i,j).A != clrTrans.A) 
							image.SetPixel(i,j, this._colorDisabled);
					}
				}
			}
			int nLeft = r.X, nTop = r.Y;
			if (image.Width > r.Width || image.Height > r.Height)
			{ 
				g.DrawImage(image, r.X, r.Y, r.Width, r.Height);
				image.Dispose();
				return;
			}
			switch( align ) {
				case ContentAlignment.BottomCenter:
					nLeft = (image.Width < r.Width) ? r.X + (r.Width - image.Width) / 2 : r.X;
					nTop = (image.Height < r.Height) ? r.Y + r.Height - image.Height : r.Y;
					break;
				case ContentAlignment.BottomLeft:
					nTop = (image.Height < r.Height) ? r.Y + r.Height - image.Height : r.Y;
					break;
				case ContentAlignment.BottomRight:
					nLeft = (image.Width < r.Width) ? r.X + r.Width - image.Width : r.X;
					nTop = (image.Height < r.Height) ? r.Y + r.Height - image.Height : r.Y;
				   break;
				case ContentAlignment.MiddleCenter:
					nLeft = (image.Width < r.Width) ? r.X + (r.Width - image.Width) / 2 : r.X;
					nTop = (image.Height < r.Height) ? r.Y + (r.Height - image.Height) / 2 : r.Y;
					break;
				case ContentAlignment.MiddleLeft:
					nTop = (image.Height < r.Height) ? r.Y + (r.Height - image.Height) / 2 : r.Y;
					break;
				case ContentAlignment.MiddleRight:
					nLeft = (image.Width < r.Width) ? r.X + r.Width - image.Width : r.X;
					nTop = (image.Height < r.Height) ? r.Y + (r.Height - image.Height) / 2 : r.Y;
					break;
				case ContentAlignment.TopCenter:
					nLeft = (image.Width < r.Width) ? r.X + (r.Width - image.Width) / 2 : r.X;
					break;
				case ContentAlignment.TopLeft:
					break;
				case ContentAlignment.TopRight:
					nLeft = (image.Width < r.Width) ? r.X + r.Width - image.Width : r.X;
					break;
			}
			g.DrawImageUnscaled(image, nLeft, nTop, image.Width, image.Height);
			image.Dispose();
		}
		private void DrawStringInRect(Graphics g, String str, ContentAlignment align, Rectangle r)
		{
			Size blockSize = new System.Drawing.Size(r.Width -  this._textPadding.Left - this._textPadding.Right, 
				r.Height - this._textPadding.Top - this._textPadding.Bottom);
			StringFormat measureFmt = new System.Drawing.StringFormat();
			SizeF drawSize = g.MeasureString(str, this.Font, blockSize, measureFmt);
			measureFmt.Dispose();
			Size drawSizeInt = drawSize.ToSize();
			drawSizeInt.Width += 1; drawSizeInt.Height += 1; //round off difference
			int drawWidth = drawSizeInt.Width + this._textPadding.Left + this._textPadding.Right;
			int drawHeight = drawSizeInt.Height + this._textPadding.Top + this._textPadding.Bottom;
			int nLeft = r.X, nTop = r.Y;
			switch( align ) {
				case ContentAlignment.BottomCenter:
					BranodexButton.StrFmt.Alignment = StringAlignment.Center;
					nLeft = (drawWidth < r.Width) ? r.X + (r.Width - drawWidth) / 2 : r.X;
					nTop = (drawHeight < r.Height) ? r.Y + r.Height - drawHeight : r.Y;
					break;
				case ContentAlignment.BottomLeft:
					BranodexButton.StrFmt.Alignment = StringAlignment.Near;
					nTop = (drawHeight < r.Height) ? r.Y + r.Height - drawHeight : r.Y;
					break;
				case ContentAlignment.BottomRight:
					BranodexButton.StrFmt.Alignment = StringAlignment.Far;
					nLeft = (drawWidth < r.Width) ? r.X + r.Width - drawWidth : r.X;
					nTop = (drawHeight < r.Height) ? r.Y + r.Height - drawHeight : r.Y;
				   break;
				case ContentAlignment.MiddleCenter:
					BranodexButton.StrFmt.Alignment = StringAlignment.Center;
					nLeft = (drawWidth < r.Width) ? r.X + (r.Width - drawWidth) / 2 : r.X;
					nTop = (drawHeight < r.Height) ? r.Y + (r.Height - drawHeight) / 2 : r.Y;
					break;
				case ContentAlignment.MiddleLeft:
					BranodexButton.StrFmt.Alignment = StringAlignment.Near;
					nTop = (drawHeight < r.Height) ? r.Y + (r.Height - drawHeight) / 2 : r.Y;
					break;
				case ContentAlignment.MiddleRight:
					BranodexButton.StrFmt.Alignment = StringAlignment.Far;
					nLeft = (drawWidth < r.Width) ? r.X + r.Width - drawWidth : r.X;
					nTop = (drawHeight < r.Height) ? r.Y + (r.Height - drawHeight) / 2 : r.Y;
					break;
				case ContentAlignment.TopCenter:
					BranodexButton.StrFmt.Alignment = StringAlignment.Center;
					nLeft = (drawWidth < r.Width) ? r.X + (r.Width - drawWidth) / 2 : r.X;
					break;
				case ContentAlignment.TopLeft:
					BranodexButton.StrFmt.Alignment = StringAlignment.Near;
					break;
				case ContentAlignment.TopRight:
					BranodexButton.StrFmt.Alignment = StringAlignment.Far;
					nLeft = (drawWidth < r.Width) ? r.X + r.Width - drawWidth : r.X;
					break;
			}
			Point drawOffset = new Point(nLeft + this._textPadding.Left, nTop + this._textPadding.Top);
			RectangleF drawRect = new RectangleF(drawOffset.X, drawOffset.Y, drawSizeInt.Width, drawSizeInt.Height);
			if (this.Enabled)
			{
				SolidBrush brush = new SolidBrush(this.ForeColor); 
				g.DrawString(str, this.Font, brush, drawRect, BranodexButton.StrFmt);
				brush.Dispose();
			}
			else
			{
				drawRect.Offset(1, 1);
				SolidBrush brush = new SolidBrush(ControlPaint.LightLight(this.BackColor)); 
				g.DrawString(str, this.Font, brush, drawRect, BranodexButton.StrFmt);
				brush.Dispose();
				drawRect.Offset(-1, -1);
				brush = new SolidBrush(ControlPaint.Dark(this.BackColor)); 
				g.DrawString(str,  this.Font, brush, drawRect, BranodexButton.StrFmt);
				brush.Dispose();
			}
		}
		private bool NoRoom()
		{
			return (this.Width <= 0 || this.Height <= 0);
		}
		/// <summary>
		/// OnClick method for calling OnClick from any Control derived class.
		/// </summary>
		public void OnClick() {
			if (Click != null)
				Click(this, new EventArgs());
		}
		/// <summary>
		/// OnClick method for calling OnClick from any Control derived class.
		/// </summary>
		/// <param name="o">Object of sender</param>
		/// <param name="e">null EventArgs</param>
		public void OnClick(System.Object o, System.EventArgs e) {
			if (Click != null)
				Click(o, e);
		}
		private Boolean PointInRect(Point p, Rectangle r)
		{
			return(p.X >= r.Left && p.X <= r.Right && p.Y >= r.Top && p.Y <= r.Bottom);
		}
		#endregion
		#region Protected Methods
		/// <summary>
		/// If a mnemonic is registered during a KeyPress then this method will be 
		/// called.
		/// </summary>
		protected override bool ProcessMnemonic(char charCode) {
			if (IsMnemonic(charCode, this.Text))
			{
				this.PerformClick();
				return true;
			}
			return base.ProcessMnemonic(charCode);
		}
		#endregion
		#region Overriden Methods
		/// <summary>
		/// For debugging purposes.
		/// </summary>
		public override string ToString()
		{
			return "Text = \"" + Text + "\"";
		}
		#endregion
		#region Events
		private void BranodexButton_HandleCreated(object sender, EventArgs e)
		{
			this.SetStyle(ControlStyles.DoubleBuffer, true);
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.UpdateStyles();
		}
		private void BranodexButton_KeyPress(System.Object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if (e.KeyChar == ' ') {
				OnClick();
				CheckCloseForm();
				e.Handled = true;
			}
        }
		private void branodexPaint(System.Object sender, System.Windows.Forms.PaintEventArgs e)
		{
			paint(e.Graphics);
		}
		private void branodexLostFocus(System.Object sender, System.EventArgs e)
		{
			this.Capture = false;
			DrawButtons(DrawState.Normal);
			fInLeftBtn = fInRightBtn = false;
		}
		private void branodexMouseDown(System.Object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (fIgnoreClickAfterCtx)
			{ fIgnoreClickAfterCtx = false; return; }
			Point p = new Point(e.X, e.Y);
			if (this.fLeftBtnUsed && PointInRect(p, _rectLeft))
			{
				if (e.Button != MouseButtons.Left) return;
				if (curDrawState == DrawState.Active)
					this.DrawButtons(DrawState.LeftDown);
			}
			else
			{
				if (e.Button != MouseButtons.Left) return;
				if (curDrawState == DrawState.Active)
				{
					this.DrawButtons(DrawState.RightDown);
					if (this._ctxMenuDrop != null)
					{
						// fire off DropClick event for configuring drop
						if (this.DropClick != null)
							this.DropClick(this, new EventArgs());
						this.DrawButtons(DrawState.ContextMenu);
						_ctxMenuDrop.Show(this.PointToScreen(new Point(_rectRight.Left, _rectRight.Height)));
						Point p2 = this.PointToClient(Control.MousePosition);
						// if user clicked off the control, otherwise when that click is
						// followed by another BranodexButton click, it will never register as Active
						// since branodexMouseLeave is not called.
						if (PointInRect(p2, _rectTotal))
						{
							this.DrawButtons(DrawState.Active);
							fInLeftBtn = PointInRect(p2, _rectLeft);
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
			this.Capture = true;
			this.Focus();
		}
		private void branodexMouseLeave(System.Object sender, System.EventArgs e)
		{
			fIgnoreClickAfterCtx = false;
			if (curDrawState == DrawState.Active)
			{
				this.DrawButtons(DrawState.Normal);
				fInLeftBtn = fInRightBtn = false;
			}
		}
		private void branodexMouseMove(System.Object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (this._alraTro == null && !this._tooltip.Equals(""))
			{
				this._alraTro = new AlraTro(this, this._tooltip, false);
				if (!this._alraTro.IsValid) this._alraTro = null;
			}
			fIgnoreClickAfterCtx = false;
			Point p = new Point(e.X, e.Y);
			Boolean isOnLeftButton = fLeftBtnUsed && PointInRect(p, _rectLeft);
			if (fInLeftBtn)
			{
				if (curDrawState == DrawState.Active && !isOnLeftButton)
										{ fInLeftBtn = false; fInRightBtn = true; }
				if (curDrawState == DrawState.LeftDown && !PointInRect(p, _rectLeft))
										DrawButtons(DrawState.LeftDownOut);
				else if (curDrawState == DrawState.LeftDownOut && PointInRect(p, _rectLeft))
										DrawButtons(DrawState.LeftDown);
			}
			else if (fInRightBtn)
			{
				if (curDrawState == DrawState.Active)
					if (isOnLeftButton)
					{ fInLeftBtn = true; fInRightBtn = false; }
				if (curDrawState == DrawState.RightDown && !PointInRect(p, _rectRight))
					DrawButtons(DrawState.RightDownOut);
				else if (curDrawState == DrawState.RightDownOut && PointInRect(p, _rectRight))
					DrawButtons(DrawState.RightDown);
			} // not in either button & active
			else
			{
				if (isOnLeftButton)
					fInLeftBtn = true;
				else
					fInRightBtn = true;
				if (curDrawState == DrawState.Normal || curDrawState == DrawState.Unknown)
					DrawButtons(DrawState.Active);
			}
		}
		private void branodexMouseUp(System.Object sender, System.Windows.Forms.MouseEventArgs e)
		{
			this.Capture = false;
			Point p = new Point(e.X, e.Y);
			Boolean isOutOfRectAssignment = !PointInRect(p, _rectTotal);
			Boolean isOnLeftButton = fLeftBtnUsed && PointInRect(p, _rectLeft);
			Boolean isOnRightButton = fRightBtnUsed && PointInRect(p, _rectRight);
			if ((isOnLeftButton && !fInLeftBtn) || (isOnRightButton && !fInRightBtn) || 
				isOutOfRectAssignment) {
				if (isOutOfRectAssignment)
				{ DrawButtons(DrawState.Normal); fInLeftBtn = fInRightBtn = false; }
				else
				{ DrawButtons(DrawState.Active); fInLeftBtn = isOnLeftButton; 
					fInRightBtn = isOnRightButton; }
				return; //left button mouseup event even if right button exited
			}
			if (e.Button == MouseButtons.Right && fInLeftBtn)
			{
				if (this._ctxMenuMain != null)
					_ctxMenuMain.Show(this.PointToScreen(new Point(0, _rectLeft.Height)));
				return;
			}
			if (e.Button != MouseButtons.Left) return;
			fInLeftBtn = isOnLeftButton; fInRightBtn = isOnRightButton;
			switch (curDrawState) {
			case DrawState.LeftDown:
				this.DrawButtons(DrawState.Active); OnClick(); 
				CheckCloseForm(); break;
			case DrawState.LeftDownOut:
				DrawButtons(DrawState.Normal); break;
			case DrawState.RightDown:
				this.DrawButtons(DrawState.Active); 
				if (this._ctxMenuDrop == null && this.DropClick != null)
					this.DropClick(this, new EventArgs()); break;
			case DrawState.RightDownOut:
				DrawButtons(DrawState.Normal); break; 
			}
		}
		private void branodexTextChanged(System.Object sender, System.EventArgs e)
		{
			paint();
		}
		#endregion
		#region Paint Methods
		private void paint()
		{
			this.Refresh();
		}
		private void paint(Graphics e)
		{
			if (this.NoRoom()) //not sure why this would happen
				return;
			if (_fInPaint) return; 
			_fInPaint = true;
			ApplySkin();
			if (this.fLeftBtnUsed) {
				Boolean showDefault = false;
				if (this.Focused)
					if (this._isDefaultButton && !this._fIgnoreDefault)
						if (this._style == BranodexButtonStyle.DropCombo ||
							this._style == BranodexButtonStyle.Normal)
							showDefault = true;
				DrawButton(e, _rectLeft, this.lBtnState, this.Text, 
					this.TextAlign, this._imageLeft, this.ImageAlign,
					showDefault, this._isDefaultButton);
			}
			if (this.fRightBtnUsed) {
				Boolean showDefault = false;
				if (this.Focused)
					if (this._isDefaultButton && !this._fIgnoreDefault && this._style == BranodexButtonStyle.DropArrow)
						showDefault = true;
				DrawButton(e, _rectRight, this.rBtnState, "", 
					this.TextAlign, this._imageRight, ContentAlignment.MiddleCenter,
					showDefault, false);
			}
			_fInPaint = false;
		}
		#endregion
	}
}
