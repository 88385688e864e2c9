/*
 * Runs a color picker form that keeps one current color in step across RGB values, a
 * hue/saturation field, a brightness strip and swatch grids. Each mouse, key or text handler
 * changes one of these, derives the rest through UpdateRgbTextFromPos or UpdatePosFromRgb, then
 * calls RefreshAll to redraw the strip and pointer, repaint every picture box and mark a swatch
 * with the same ARGB. Images are drawn pixel by pixel into private bitmaps that the picture boxes
 * display. formLoaded must run before the swatch handlers, as it fits the custom colors to 16,
 * draws every bitmap, picks the visible swatch array and applies the first sort.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Resources;

namespace QuasaVan.Tools {

    /// <summary>
    /// Provides a new QuasaVan color picker form class.
    /// </summary>
    [
    ToolboxItem( true ),
    DesignerAttribute( typeof( BranodexColorPicker.BranodexColorDialogDesigner ) ),
    ToolboxBitmapAttribute( typeof( BranodexColorPicker ), "Dialogs.BranodexColorPicker.ico" ),
    DefaultEvent( "Click" ),
    DesignTimeVisibleAttribute( true )
    ]
    public class BranodexColorPicker : Form {

        #region Private Data Members

        /// <summary>
        /// Mirrors the sort combo's visibility; only the AllowColorSort property reads or writes
        /// it.
        /// </summary>
        bool fAllowSort = true;
        /// <summary>
        /// When set false through AllowWebColors, StartWithBasic is also forced true and the
        /// Basic/Web-safe radio panel is hidden.
        /// </summary>
        bool fAllowWebColors = true;
        /// <summary>
        /// True while pictColors has input focus; pictColorsPaint then draws the crosshair black
        /// instead of silver.
        /// </summary>
        bool fColorsHasFocus = false;
        /// <summary>
        /// True while either the shade strip or the pointer strip has focus; DrawPointerImage then
        /// paints the triangle black instead of silver.
        /// </summary>
        bool fPointerHasFocus = false;
        /// <summary>
        /// Set by a press on the hue/saturation field and cleared on release, so
        /// pictColorsMouseMove tracks the mouse only during a drag.
        /// </summary>
        bool fMouseDown = false;
        /// <summary>
        /// The same drag flag for the brightness pointer strip, read by pictPointerMouseMove.
        /// </summary>
        bool fPtrMouseDown = false;
        /// <summary>
        /// Chooses the basic grid (true) or the web grid (false) at load; StartWithBasic reads and
        /// writes it, and radioBtnBasicChange keeps it in step with the radio button.
        /// </summary>
        bool fUseBasicColors = true;

        char[] hexDigits = { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F' };

        /// <summary>
        /// Working copy of colorsBasic that SortColors reorders in place, leaving colorsBasic in
        /// its declared order.
        /// </summary>
        Color[] arrayBasicColors = new Color[ 40 ];
        /// <summary>
        /// Filled by the constructor with up to 140 known, non-system colors whose alpha is not
        /// zero, then sorted in place; entries the loop never reaches keep the default Color value.
        /// </summary>
        Color[] arrayWebColors = new Color[ 140 ];
        /// <summary>
        /// Refers to whichever of the two swatch arrays the visible grid shows, so well indexes
        /// from hit-testing index it directly; null until formLoaded or the radio handler sets it.
        /// </summary>
        Color[] curSwatchArray = null;
        /// <summary>
        /// Sixteen slots shown as a 2 by 8 grid; a slot whose ARGB equals white counts as empty for
        /// the Add and Remove buttons.
        /// </summary>
        public Color[] CustomColors = new Color[ 16 ] {
            Color.White, Color.White, Color.White, Color.White,
            Color.White, Color.White, Color.White, Color.White,
            Color.White, Color.White, Color.White, Color.White,
            Color.White, Color.White, Color.White, Color.White
        };

        /// <summary>
        /// Applied to the five buttons by SetButtonColor, and only when no GalveVel skin has been
        /// set.
        /// </summary>
        Color colorButton = Color.FromKnownColor( KnownColor.Control );
        /// <summary>
        /// The current color: TryToSelectWell matches swatches against it, and the Color property
        /// returns it.
        /// </summary>
        Color colorSelected = Color.SkyBlue;

        /// <summary>
        /// Requested sort order; its integer value doubles as the combo index, so the combo items
        /// must stay in the enum's numeric order.
        /// </summary>
        ColorSortOrder colorSortOrder = ColorSortOrder.Hue;
        /// <summary>
        /// Order last applied by SortColors; starting at Unknown guarantees that the first
        /// SortColors call sorts.
        /// </summary>
        ColorSortOrder prevColorSortOrder = ColorSortOrder.Unknown;

        GalveVel skin = null;

        /// <summary>
        /// Index of the custom well showing the hover ring, or -1 for none.
        /// </summary>
        int customWellFocused = -1;
        /// <summary>
        /// Index of the custom well marked as selected, or -1; UpdateUI enables Remove only when
        /// this slot is not white.
        /// </summary>
        int customWellSelected = -1;
        /// <summary>
        /// Top row of the pointer triangle last drawn into imageShadePtr, so the next
        /// DrawPointerImage call can erase exactly that triangle.
        /// </summary>
        int lastYforPtr = 0;
        /// <summary>
        /// Cursor state: xPos runs 1 to 240 across the field (hue), yPos 1 to 200 down it
        /// (saturation) and vPos 1 to 200 on the strip (brightness), kept in range by the key and
        /// drag handlers; the defaults put the cursor mid-field.
        /// </summary>
        int xPos = 120;
        int yPos = 100;
        int vPos = 100;
        /// <summary>
        /// Channel values 0 to 255 of the current color, written to the three text boxes together
        /// by UpdateRgbFromColor and UpdateRgbTextFromPos.
        /// </summary>
        int rValue = 128;
        int gValue = 128;
        int bValue = 128;
        /// <summary>
        /// Layout of the visible swatch grid: cells of wellWidth by wellHeight pixels holding a
        /// square swatch wellSwatchWidth wide, inset wellSpace pixels. These defaults describe the
        /// basic 8 by 5 grid, and radioBtnBasicChange swaps in the web values.
        /// </summary>
        int wellCols = 8;
        int wellHeight = 30;
        int wellRows = 5;
        int wellSelected = -1;
        int wellFocused = -1;
        int wellSpace = 3;
        int wellSwatchWidth = 21;
        int wellWidth = 27;

        /// <summary>
        /// Prompt and title texts for the duplicate-color and no-free-slot cases in
        /// btnAddCustomClick.
        /// </summary>
        string ERR_CUSTOMCOLOREXISTS = "Current color already in custom colors.\n\nDo you want to add it again?";
        string ERR_NOCUSTOMSLOTSOPEN = "No available custom slots. Please select\nand then remove some custom color.";
        string TIT_CUSTOMCOLOREXISTS = "Color Already Custom";
        string TIT_NOCUSTOMSLOTSOPEN = "Cannot Add Custom Color";

        /// <summary>
        /// Backing bitmaps: a 240 by 200 field, a 16 by 200 shade strip, a 9 by 217 pointer strip
        /// tall enough for the 17-row triangle at any brightness, and grids large enough for 8 by 5
        /// cells of 27 by 30 or 14 by 10 cells of 16.
        /// </summary>
        Bitmap imageBasicColors = new Bitmap( 226, 161 );
        Bitmap imageColors = new Bitmap( 240, 200 );
        Bitmap imageCustomColors = new Bitmap( 256, 40 );
        Bitmap imageShades = new Bitmap( 16, 200 );
        Bitmap imageWebColors = new Bitmap( 226, 161 );
        Bitmap imageShadePtr = new Bitmap( 9, 217 );

        /// <summary>
        /// Fixed set of 40 basic colors laid out as 5 rows of 8; only its copy is sorted, so this
        /// array keeps its order.
        /// </summary>
        Color[] colorsBasic = new Color[ 40 ] {
            Color.Black, Color.Brown, Color.DarkOliveGreen, Color.DarkGreen,
            Color.Teal,  Color.DarkBlue, Color.Indigo, Color.DimGray,
            Color.Maroon, Color.SaddleBrown, Color.Olive, Color.Green,
            Color.Purple, Color.Blue, Color.SteelBlue, Color.Gray,
            Color.Red, Color.Orange, Color.Lime, Color.SeaGreen,
            Color.Aqua, Color.LightBlue, Color.Violet, Color.DarkGray,
            Color.Pink, Color.Gold, Color.Yellow, Color.LawnGreen, 
            Color.Turquoise, Color.DeepSkyBlue, Color.Plum, Color.LightGray,
            Color.Navy, Color.Tan, Color.PaleGoldenrod, Color.PaleGreen,
            Color.PaleTurquoise, Color.SkyBlue, Color.Thistle, Color.White
        };

        System.ComponentModel.IContainer components;
        BranodexPictureBox pictColors;
        Panel panelCustom;
        PictureBox pictColorSample;
        BranodexPictureBox pictShades;
        Label labelRed;
        Label label2;
        Label label3;
        TextBox textBoxRed;
        TextBox textBoxGreen;
        TextBox textBoxBlue;
        RadioButton radioBtnBasic;
        RadioButton radioButton2;
        Label label1;
        GroupBox groupColors;
        BranodexPictureBox pictColorSwatches;
        GroupBox groupCustom;
        Label label4;
        Panel panelRadioButtons;
        /// <summary>
        /// One tooltip shared by the swatch grid, where it names the hovered or selected color, and
        /// the sample box, where it shows a color name or "Custom".
        /// </summary>
        ToolTip toolTipSwatches;
        BranodexButton branodexBtnConvertColor;
        BranodexButton btnOK;
        BranodexButton btnCancel;
        BranodexPictureBox pictCustomSwatches;
        BranodexButton btnAddCustom;
        BranodexButton btnRemoveCustom;
        BranodexPictureBox pictPointer;
        Panel panelSwatches;
        Panel panelCustomSwatches;
        Label label5;
        ComboBox cbxSortOrder;
        #endregion

        /// <summary>
        /// Builds the controls, then fills the web palette from KnownColor, skipping system colors
        /// and those with zero alpha and stopping at 140 entries, and copies the basic palette into
        /// its sortable array.
        /// </summary>
        public BranodexColorPicker() {
            InitializeComponent();

            Array arrayNamed = Enum.GetValues( typeof( KnownColor ) );
            int idx = 0;
            Color c;
            foreach( KnownColor i in arrayNamed ) {
                c = Color.FromKnownColor( i );
                // Leaving out system colors and zero-alpha entries keeps only visible palette
                // colors in the web grid.
                if( !c.IsSystemColor && c.A > 0 ) {
                    arrayWebColors[ idx++ ] = c;
                }
                // Caps the copy at the array's 140 slots so extra known colors cannot overrun it.
                if( idx >= 140 ) {
                    break;
                }
            }
            
            Array.Copy( colorsBasic, arrayBasicColors, colorsBasic.Length );
        }

        /// <summary>
        /// Runs the default constructor, then adds the form to the given container so it is
        /// disposed along with that container.
        /// </summary>
        public BranodexColorPicker( System.ComponentModel.IContainer container ) : this() {
            container.Add( this );
        }

        /// <summary>
        /// Releases the designer components, then the base form, then the six backing bitmaps this
        /// form created.
        /// </summary>
        protected override void Dispose( bool disposing ) {
            if( disposing && ( components != null ) ) {
                components.Dispose();
            }

            base.Dispose( disposing );

            if( disposing ) {
                imageBasicColors.Dispose();
                imageColors.Dispose();
                imageCustomColors.Dispose();
                imageShades.Dispose();
                imageWebColors.Dispose();
                imageShadePtr.Dispose();
            }
        }

        /// <summary>
        /// Creates, places and wires every control; no picture box receives an image here, because
        /// formLoaded assigns the bitmaps after drawing them.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager( typeof( BranodexColorPicker ) );
            this.pictColors = new BranodexPictureBox();
            this.pictShades = new BranodexPictureBox();
            this.panelCustom = new Panel();
            this.groupCustom = new GroupBox();
            this.label5 = new Label();
            this.panelCustomSwatches = new Panel();
            this.pictCustomSwatches = new BranodexPictureBox();
            this.pictPointer = new BranodexPictureBox();
            this.btnRemoveCustom = new BranodexButton();
            this.btnAddCustom = new BranodexButton();
            this.textBoxBlue = new TextBox();
            this.textBoxGreen = new TextBox();
            this.textBoxRed = new TextBox();
            this.label3 = new Label();
            this.label2 = new Label();
            this.labelRed = new Label();
            this.pictColorSample = new PictureBox();
            this.groupColors = new GroupBox();
            this.panelSwatches = new Panel();
            this.pictColorSwatches = new BranodexPictureBox();
            this.radioBtnBasic = new RadioButton();
            this.radioButton2 = new RadioButton();
            this.label1 = new Label();
            this.label4 = new Label();
            this.panelRadioButtons = new Panel();
            this.toolTipSwatches = new ToolTip( this.components );
            this.branodexBtnConvertColor = new BranodexButton();
            this.btnOK = new BranodexButton();
            this.btnCancel = new BranodexButton();
            this.cbxSortOrder = new ComboBox();
            this.panelCustom.SuspendLayout();
            this.groupCustom.SuspendLayout();
            this.panelCustomSwatches.SuspendLayout();
            this.groupColors.SuspendLayout();
            this.panelSwatches.SuspendLayout();
            this.panelRadioButtons.SuspendLayout();
            this.SuspendLayout();

            // Basic Colors picture box
            this.pictColors.CaptureArrowKeys = true;
            this.pictColors.Image = null;
            this.pictColors.Location = new System.Drawing.Point( 8, 20 );
            this.pictColors.Name = "pictColors";
            this.pictColors.Size = new System.Drawing.Size( 240, 200 );
            this.pictColors.TabIndex = 4;
            this.pictColors.Enter += new System.EventHandler( this.pictColorsFocusChange );
            this.pictColors.MouseUp += new MouseEventHandler( this.pictColorsMouseUp );
            this.pictColors.Paint += new PaintEventHandler( this.pictColorsPaint );
            this.pictColors.KeyDown += new KeyEventHandler( this.pictColorsKeyDown );
            this.pictColors.MouseMove += new MouseEventHandler( this.pictColorsMouseMove );
            this.pictColors.MouseDown += new MouseEventHandler( this.pictColorsMouseDown );
            this.pictColors.Leave += new System.EventHandler( this.pictColorsLeave );

            // Shades picture box
            this.pictShades.CaptureArrowKeys = true;
            this.pictShades.Image = null;
            this.pictShades.Location = new System.Drawing.Point( 252, 20 );
            this.pictShades.Name = "pictShades";
            this.pictShades.Size = new System.Drawing.Size( 16, 200 );
            this.pictShades.TabIndex = 6;
            this.pictShades.Enter += new System.EventHandler( this.pictShadesEnter );
            this.pictShades.KeyDown += new KeyEventHandler( this.pictShadesKeyDown );
            this.pictShades.MouseDown += new MouseEventHandler( this.pictShadesMouseDown );
            this.pictShades.Leave += new System.EventHandler( this.pictShadesLeave );

            // Custom panel
            this.panelCustom.Controls.Add( this.groupCustom );
            this.panelCustom.Dock = DockStyle.Right;
            this.panelCustom.Location = new System.Drawing.Point( 244, 0 );
            this.panelCustom.Name = "panelCustom";
            this.panelCustom.Size = new System.Drawing.Size( 284, 338 );
            this.panelCustom.TabIndex = 7;

            // Custom colors groupbox
            this.groupCustom.Controls.Add( this.label5 );
            this.groupCustom.Controls.Add( this.panelCustomSwatches );
            this.groupCustom.Controls.Add( this.pictPointer );
            this.groupCustom.Controls.Add( this.btnRemoveCustom );
            this.groupCustom.Controls.Add( this.btnAddCustom );
            this.groupCustom.Controls.Add( this.textBoxBlue );
            this.groupCustom.Controls.Add( this.pictShades );
            this.groupCustom.Controls.Add( this.textBoxGreen );
            this.groupCustom.Controls.Add( this.pictColors );
            this.groupCustom.Controls.Add( this.textBoxRed );
            this.groupCustom.Controls.Add( this.label3 );
            this.groupCustom.Controls.Add( this.label2 );
            this.groupCustom.Controls.Add( this.labelRed );
            this.groupCustom.Dock = DockStyle.Fill;
            this.groupCustom.Location = new System.Drawing.Point( 0, 0 );
            this.groupCustom.Name = "groupCustom";
            this.groupCustom.Size = new System.Drawing.Size( 284, 338 );
            this.groupCustom.TabIndex = 0;
            this.groupCustom.TabStop = false;
            this.groupCustom.Text = "Custom Color Picker";

            // Custom Colors label
            this.label5.Location = new System.Drawing.Point( 8, 260 );
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size( 56, 36 );
            this.label5.TabIndex = 24;
            this.label5.Text = "Custom Colors:";

            // Custom color swatches panel
            this.panelCustomSwatches.Controls.Add( this.pictCustomSwatches );
            this.panelCustomSwatches.Location = new System.Drawing.Point( 71, 259 );
            this.panelCustomSwatches.Name = "panelCustomSwatches";
            this.panelCustomSwatches.Size = new System.Drawing.Size( 202, 42 );
            this.panelCustomSwatches.TabIndex = 23;

            // Custom color swatches picture box
            this.pictCustomSwatches.CaptureArrowKeys = true;
            this.pictCustomSwatches.Image = null;
            this.pictCustomSwatches.Location = new System.Drawing.Point( 0, 0 );
            this.pictCustomSwatches.Name = "pictCustomSwatches";
            this.pictCustomSwatches.Size = new System.Drawing.Size( 200, 40 );
            this.pictCustomSwatches.TabIndex = 18;
            this.pictCustomSwatches.Enter += new System.EventHandler( this.pickCustomSwatchesEnter );
            this.pictCustomSwatches.MouseUp += new MouseEventHandler( this.pictCustomSwatchesMouseUp );
            this.pictCustomSwatches.KeyDown += new KeyEventHandler( this.pictCustomSwatchesKeyDown );
            this.pictCustomSwatches.MouseMove += new MouseEventHandler( this.pictCustomSwatchesMouseMove );
            this.pictCustomSwatches.MouseLeave += new System.EventHandler( this.pictCustomSwatchesMouseLeave );
            this.pictCustomSwatches.Leave += new System.EventHandler( this.pictCustomSwatchesLeave );

            // Red, Green, Blue pointers
            this.pictPointer.CaptureArrowKeys = true;
            this.pictPointer.Image = null;
            this.pictPointer.Location = new System.Drawing.Point( 268, 12 );
            this.pictPointer.Name = "pictPointer";
            this.pictPointer.Size = new System.Drawing.Size( 9, 216 );
            this.pictPointer.TabIndex = 22;
            this.pictPointer.Enter += new System.EventHandler( this.pictPointerEnter );
            this.pictPointer.MouseUp += new MouseEventHandler( this.pictPointerMouseUp );
            this.pictPointer.KeyDown += new KeyEventHandler( this.pictShadesKeyDown );
            this.pictPointer.MouseMove += new MouseEventHandler( this.pictPointerMouseMove );
            this.pictPointer.MouseDown += new MouseEventHandler( this.pictPointerMouseDown );
            this.pictPointer.Leave += new System.EventHandler( this.pictPointerLeave );

            // Remove Custom Color button
            this.btnRemoveCustom.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnRemoveCustom.BorderColor = Color.Black;
            this.btnRemoveCustom.DisabledColor = Color.FromArgb( 180, 177, 163 );
            this.btnRemoveCustom.DropArrowImage = ( (System.Drawing.Image)( resources.GetObject( "btnRemoveCustom.DropArrowImage" ) ) );
            this.btnRemoveCustom.FlatStyle = BranodexFlatStyle.ThreeD;
            this.btnRemoveCustom.Font = new System.Drawing.Font( "Microsoft Sans Serif", 7.8f );
            this.btnRemoveCustom.HighlightColor = Color.LightGray;
            this.btnRemoveCustom.ImageAlign = ContentAlignment.MiddleCenter;
            this.btnRemoveCustom.Location = new System.Drawing.Point( 132, 308 );
            this.btnRemoveCustom.Name = "btnRemoveCustom";
            this.btnRemoveCustom.Orientation = Orientation.Vertical;
            this.btnRemoveCustom.Size = new System.Drawing.Size( 148, 24 );
            this.btnRemoveCustom.Style = BranodexButtonStyle.PushButton;
            this.btnRemoveCustom.TabIndex = 21;
            this.btnRemoveCustom.Text = "Remove Custom Color";
            this.btnRemoveCustom.TextAlign = ContentAlignment.MiddleCenter;
            this.btnRemoveCustom.TextPadding.Bottom = 0;
            this.btnRemoveCustom.TextPadding.Left = 0;
            this.btnRemoveCustom.TextPadding.Right = 0;
            this.btnRemoveCustom.TextPadding.Top = 0;
            this.btnRemoveCustom.Click += new System.EventHandler( this.btnRemoveCustomClick );

            // Add Custom Color button
            this.btnAddCustom.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnAddCustom.BorderColor = Color.Black;
            this.btnAddCustom.DisabledColor = Color.FromArgb( 180, 177, 163 );
            this.btnAddCustom.DropArrowImage = ( (System.Drawing.Image)( resources.GetObject( "btnAddCustom.DropArrowImage" ) ) );
            this.btnAddCustom.FlatStyle = BranodexFlatStyle.ThreeD;
            this.btnAddCustom.Font = new System.Drawing.Font( "Microsoft Sans Serif", 7.8f );
            this.btnAddCustom.HighlightColor = Color.LightGray;
            this.btnAddCustom.ImageAlign = ContentAlignment.MiddleCenter;
            this.btnAddCustom.Location = new System.Drawing.Point( 4, 308 );
            this.btnAddCustom.Name = "btnAddCustom";
            this.btnAddCustom.Orientation = Orientation.Vertical;
            this.btnAddCustom.Size = new System.Drawing.Size( 124, 24 );
            this.btnAddCustom.Style = BranodexButtonStyle.PushButton;
            this.btnAddCustom.TabIndex = 19;
            this.btnAddCustom.Text = "Add Custom Color";
            this.btnAddCustom.TextAlign = ContentAlignment.MiddleCenter;
            this.btnAddCustom.TextPadding.Bottom = 0;
            this.btnAddCustom.TextPadding.Left = 0;
            this.btnAddCustom.TextPadding.Right = 0;
            this.btnAddCustom.TextPadding.Top = 0;
            this.btnAddCustom.Click += new System.EventHandler( this.btnAddCustomClick );

            // Blue textbox
            this.textBoxBlue.Location = new System.Drawing.Point( 236, 232 );
            this.textBoxBlue.Name = "textBoxBlue";
            this.textBoxBlue.Size = new System.Drawing.Size( 40, 22 );
            this.textBoxBlue.TabIndex = 17;
            this.textBoxBlue.Text = "";
            this.textBoxBlue.Validating += new System.ComponentModel.CancelEventHandler( this.textBoxBlueValidate );

            // Green textbox
            this.textBoxGreen.Location = new System.Drawing.Point( 144, 232 );
            this.textBoxGreen.Name = "textBoxGreen";
            this.textBoxGreen.Size = new System.Drawing.Size( 40, 22 );
            this.textBoxGreen.TabIndex = 16;
            this.textBoxGreen.Text = "";
            this.textBoxGreen.Validating += new System.ComponentModel.CancelEventHandler( this.textBoxGreenValidate );

            // Red textbox
            this.textBoxRed.Location = new System.Drawing.Point( 44, 232 );
            this.textBoxRed.Name = "textBoxRed";
            this.textBoxRed.Size = new System.Drawing.Size( 40, 22 );
            this.textBoxRed.TabIndex = 15;
            this.textBoxRed.Text = "";
            this.textBoxRed.Validating += new System.ComponentModel.CancelEventHandler( this.textBoxRedValidating );

            // Blue label
            this.label3.Location = new System.Drawing.Point( 192, 232 );
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size( 38, 23 );
            this.label3.TabIndex = 14;
            this.label3.Text = "Blue:";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;

            // Green label
            this.label2.Location = new System.Drawing.Point( 92, 232 );
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size( 48, 23 );
            this.label2.TabIndex = 12;
            this.label2.Text = "Green:";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;

            // Red label
            this.labelRed.Location = new System.Drawing.Point( 4, 232 );
            this.labelRed.Name = "labelRed";
            this.labelRed.Size = new System.Drawing.Size( 36, 20 );
            this.labelRed.TabIndex = 10;
            this.labelRed.Text = "Red:";
            this.labelRed.TextAlign = System.Drawing.ContentAlignment.MiddleRight;

            // Color sample picture box
            this.pictColorSample.Location = new System.Drawing.Point( 80, 276 );
            this.pictColorSample.Name = "pictColorSample";
            this.pictColorSample.Size = new System.Drawing.Size( 156, 24 );
            this.pictColorSample.TabIndex = 7;
            this.pictColorSample.TabStop = false;
            this.toolTipSwatches.SetToolTip( this.pictColorSample, "Custom" );
            this.pictColorSample.Paint += new PaintEventHandler( this.pictColorSamplePaint );

            // Colors groupbox
            this.groupColors.Controls.Add( this.panelSwatches );
            this.groupColors.Location = new System.Drawing.Point( 4, 4 );
            this.groupColors.Name = "groupColors";
            this.groupColors.Size = new System.Drawing.Size( 234, 188 );
            this.groupColors.TabIndex = 0;
            this.groupColors.TabStop = false;
            this.groupColors.Text = "Basic Colors";

            // Color swatches panel
            this.panelSwatches.Controls.Add( this.pictColorSwatches );
            this.panelSwatches.Dock = DockStyle.Fill;
            this.panelSwatches.Location = new System.Drawing.Point( 3, 18 );
            this.panelSwatches.Name = "panelSwatches";
            this.panelSwatches.Size = new System.Drawing.Size( 228, 167 );
            this.panelSwatches.TabIndex = 0;

            // Color swatches picture box
            this.pictColorSwatches.CaptureArrowKeys = true;
            this.pictColorSwatches.Dock = DockStyle.Fill;
            this.pictColorSwatches.Image = null;
            this.pictColorSwatches.Location = new System.Drawing.Point( 0, 0 );
            this.pictColorSwatches.Name = "pictColorSwatches";
            this.pictColorSwatches.Size = new System.Drawing.Size( 228, 167 );
            this.pictColorSwatches.TabIndex = 0;
            this.toolTipSwatches.SetToolTip( this.pictColorSwatches, "abc" );
            this.pictColorSwatches.Enter += new System.EventHandler( this.pictColorSwatchesEnter );
            this.pictColorSwatches.MouseUp += new MouseEventHandler( this.pictColorSwatchesMouseUp );
            this.pictColorSwatches.KeyDown += new KeyEventHandler( this.pictColorSwatchesKeyDown );
            this.pictColorSwatches.MouseMove += new MouseEventHandler( this.pictColorSwatchesMouseMove );
            this.pictColorSwatches.MouseLeave += new System.EventHandler( this.pictColorSwatchesMouseLeave );
            this.pictColorSwatches.Leave += new System.EventHandler( this.pictColorSwathcesLeave );

            // Basic color radio button
            this.radioBtnBasic.Checked = true;
            this.radioBtnBasic.Location = new System.Drawing.Point( 64, 0 );
            this.radioBtnBasic.Name = "radioBtnBasic";
            this.radioBtnBasic.Size = new System.Drawing.Size( 60, 24 );
            this.radioBtnBasic.TabIndex = 1;
            this.radioBtnBasic.TabStop = true;
            this.radioBtnBasic.Text = "Basic";
            this.radioBtnBasic.CheckedChanged += new System.EventHandler( this.radioBtnBasicChange );

            // Web-safe color radio button
            this.radioButton2.Location = new System.Drawing.Point( 132, 0 );
            this.radioButton2.Name = "radioButton2";
            this.radioButton2.Size = new System.Drawing.Size( 82, 24 );
            this.radioButton2.TabIndex = 2;
            this.radioButton2.Text = "Web-safe";

            // Colors label
            this.label1.Location = new System.Drawing.Point( 0, 0 );
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size( 52, 23 );
            this.label1.TabIndex = 0;
            this.label1.Text = "Colors:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;

            // Color label
            this.label4.Font = new System.Drawing.Font( "Microsoft Sans Serif", 7.8f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ( ( byte )( 0 ) ) );
            this.label4.Location = new System.Drawing.Point( 8, 276 );
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size( 60, 23 );
            this.label4.TabIndex = 3;
            this.label4.Text = "COLOR:";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;

            // Panel with radio buttons
            this.panelRadioButtons.Controls.Add( this.radioBtnBasic );
            this.panelRadioButtons.Controls.Add( this.radioButton2 );
            this.panelRadioButtons.Controls.Add( this.label1 );
            this.panelRadioButtons.Location = new System.Drawing.Point( 0, 192 );
            this.panelRadioButtons.Name = "panelRadioButtons";
            this.panelRadioButtons.Size = new System.Drawing.Size( 236, 24 );
            this.panelRadioButtons.TabIndex = 13;

            // ToolTip
            this.toolTipSwatches.ShowAlways = true;

            // "Convert..." button
            this.branodexBtnConvertColor.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.branodexBtnConvertColor.BorderColor = Color.Black;
            this.branodexBtnConvertColor.DisabledColor = Color.FromArgb( 180, 177, 163 );
            this.branodexBtnConvertColor.DropArrowImage = ( (System.Drawing.Image)( resources.GetObject( "branodexBtnConvertColor.DropArrowImage" ) ) );
            this.branodexBtnConvertColor.FlatStyle = BranodexFlatStyle.ThreeD;
            this.branodexBtnConvertColor.Font = new System.Drawing.Font( "Microsoft Sans Serif", 7.8f );
            this.branodexBtnConvertColor.HighlightColor = Color.LightGray;
            this.branodexBtnConvertColor.ImageAlign = ContentAlignment.MiddleCenter;
            this.branodexBtnConvertColor.Location = new System.Drawing.Point( 8, 246 );
            this.branodexBtnConvertColor.Name = "branodexBtnConvertColor";
            this.branodexBtnConvertColor.Orientation = Orientation.Vertical;
            this.branodexBtnConvertColor.Size = new System.Drawing.Size( 228, 24 );
            this.branodexBtnConvertColor.Style = BranodexButtonStyle.PushButton;
            this.branodexBtnConvertColor.TabIndex = 2;
            this.branodexBtnConvertColor.Text = "Convert to Basic Color";
            this.branodexBtnConvertColor.TextAlign = ContentAlignment.MiddleCenter;
            this.branodexBtnConvertColor.TextPadding.Bottom = 0;
            this.branodexBtnConvertColor.TextPadding.Left = 0;
            this.branodexBtnConvertColor.TextPadding.Right = 0;
            this.branodexBtnConvertColor.TextPadding.Top = 0;
            this.branodexBtnConvertColor.Click += new System.EventHandler( this.branodexBtnConvertColorClick );

            // Cancel button
            this.btnCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnCancel.BorderColor = Color.Black;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.DisabledColor = Color.FromArgb( 180, 177, 163 );
            this.btnCancel.DropArrowImage = ( (System.Drawing.Image)( resources.GetObject( "btnCancel.DropArrowImage" ) ) );
            this.btnCancel.FlatStyle = BranodexFlatStyle.ThreeD;
            this.btnCancel.Font = new System.Drawing.Font( "Microsoft Sans Serif", 7.8f );
            this.btnCancel.HighlightColor = Color.LightGray;
            this.btnCancel.ImageAlign = ContentAlignment.MiddleCenter;
            this.btnCancel.Location = new System.Drawing.Point( 132, 308 );
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Orientation = Orientation.Vertical;
            this.btnCancel.Size = new System.Drawing.Size( 92, 28 );
            this.btnCancel.Style = BranodexButtonStyle.PushButton;
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.TextAlign = ContentAlignment.MiddleCenter;
            this.btnCancel.TextPadding.Bottom = 0;
            this.btnCancel.TextPadding.Left = 0;
            this.btnCancel.TextPadding.Right = 0;
            this.btnCancel.TextPadding.Top = 0;

            // OK button
            this.btnOK.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnOK.BorderColor = Color.Black;
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.DisabledColor = Color.FromArgb( 180, 177, 163 );
            this.btnOK.DropArrowImage = ( (System.Drawing.Image)( resources.GetObject( "btnOK.DropArrowImage" ) ) );
            this.btnOK.FlatStyle = BranodexFlatStyle.ThreeD;
            this.btnOK.Font = new System.Drawing.Font( "Microsoft Sans Serif", 7.8f );
            this.btnOK.HighlightColor = Color.LightGray;
            this.btnOK.ImageAlign = ContentAlignment.MiddleCenter;
            this.btnOK.Location = new System.Drawing.Point( 20, 308 );
            this.btnOK.Name = "btnOK";
            this.btnOK.Orientation = Orientation.Vertical;
            this.btnOK.Size = new System.Drawing.Size( 92, 28 );
            this.btnOK.Style = BranodexButtonStyle.PushButton;
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "OK";
            this.btnOK.TextAlign = ContentAlignment.MiddleCenter;
            this.btnOK.TextPadding.Bottom = 0;
            this.btnOK.TextPadding.Left = 0;
            this.btnOK.TextPadding.Right = 0;
            this.btnOK.TextPadding.Top = 0;

            // Sort Order combobox 
            this.cbxSortOrder.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxSortOrder.Items.AddRange( new object[4] { "Sort by color brightness", "Sort by color hue", "Sort by color name", "Sort by color saturation" } );
            this.cbxSortOrder.Location = new System.Drawing.Point( 8, 218 );
            this.cbxSortOrder.Name = "cbxSortOrder";
            this.cbxSortOrder.Size = new System.Drawing.Size( 228, 24 );
            this.cbxSortOrder.TabIndex = 1;
            this.cbxSortOrder.SelectedIndexChanged += new System.EventHandler( this.cbxSortOrderIndexChanged );

            // BranodexColorPicker form
            this.AutoScale = false;
            this.AutoScaleBaseSize = new System.Drawing.Size( 6, 15 );
            this.ClientSize = new System.Drawing.Size( 528, 338 );
            this.Controls.Add( this.cbxSortOrder );
            this.Controls.Add( this.btnCancel );
            this.Controls.Add( this.btnOK );
            this.Controls.Add( this.branodexBtnConvertColor );
            this.Controls.Add( this.panelRadioButtons );
            this.Controls.Add( this.label4 );
            this.Controls.Add( this.groupColors );
            this.Controls.Add( this.panelCustom );
            this.Controls.Add( this.pictColorSample );
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BranodexColorPicker";
            this.ShowInTaskbar = false;
            this.Text = "BranodexColorPicker";
            this.Load += new System.EventHandler( this.formLoaded );
            this.panelCustom.ResumeLayout( false );
            this.groupCustom.ResumeLayout( false );
            this.panelCustomSwatches.ResumeLayout( false );
            this.groupColors.ResumeLayout( false );
            this.panelSwatches.ResumeLayout( false );
            this.panelRadioButtons.ResumeLayout( false );
            this.ResumeLayout( false );
        }

        /// <summary>
        /// Removes the selection frame from whichever grid swatch or custom well is selected and
        /// resets both indexes; used when the field, strip or text boxes change the color so no
        /// swatch still claims to match.
        /// </summary>
        private void ClearSelectedWell() {
            if( wellSelected >= 0 ) {
                DrawWellSelected( wellSelected, false );
                wellSelected = -1;
            }
            if( customWellSelected >= 0 ) {
                DrawCustomWellSelected( customWellSelected, false );
                customWellSelected = -1;
            }
            // Runs after the reset so the Add and Remove buttons reflect that no custom well is
            // selected.
            UpdateUI();
        }

        /// <summary>
        /// Maps a point in the custom grid to a slot index using fixed 25 by 20 cells, 8 per row;
        /// e.g. (130, 25) gives row 1, column 5, index 13, and any point right of 200 or below 40
        /// gives -1.
        /// </summary>
        private int GetCustomWellIndexAtPoint( int x, int y ) {
            int swatchesWidth = 8 * 25;
            int swatchesHeight = 2 * 20;

            if( x >= swatchesWidth || y >= swatchesHeight ) {
                return -1;
            }
            return ( ( ( y / 20 ) * 8 ) + ( x / 25 ) );
        }

        /// <summary>
        /// Same mapping for the visible swatch grid using the current layout fields; in the basic
        /// layout (60, 40) gives column 60 / 27 = 2, row 40 / 30 = 1, index 10. Callers reject
        /// negative coordinates before calling.
        /// </summary>
        private int GetWellIndexAtPoint( int x, int y ) {
            int swatchesWidth = wellCols * wellWidth;
            int swatchesHeight = wellRows * wellHeight;

            if( x >= swatchesWidth || y >= swatchesHeight ) {
                return -1;
            }
            return ( ( ( y / wellHeight ) * wellCols ) + ( x / wellWidth ) );
        }

        /// <summary>
        /// Rebuilds the basic grid bitmap: fills it with the grid's back color, then paints the 40
        /// colors in the current arrayBasicColors order as 21 by 21 squares, 3 pixels into each 27
        /// by 30 cell.
        /// </summary>
        private void DrawBasicColorsImage() {
            int i, j;

            Color bkgClr = this.pictColorSwatches.BackColor;

            for( i = 0; i < imageBasicColors.Size.Width; i++ ) {
                for( j = 0; j < imageBasicColors.Size.Height; j++ ) {
                    imageBasicColors.SetPixel( i, j, bkgClr );                    
                }
            }

            Color c;
            for( int row = 0; row < 5; row++ ) {
                for( int col = 0; col < 8; col++ ) {
                    // Row-major index, so after sorting index 0 sits top left and the sort order
                    // reads across, then down.
                    c = arrayBasicColors[ ( row * 8 ) + col ];
                    int xStart = ( col * 27 ) + 3;
                    int yStart = ( row * 30 ) + 3;
                    for( i = xStart; i < ( xStart + 21 ); i++ ) {
                        for( j = yStart; j < ( yStart + 21 ); j++ ) {
                            imageBasicColors.SetPixel( i, j, c );
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the custom grid bitmap: back color everywhere, then each slot as a 21 by 16
        /// swatch 2 pixels into its 25 by 20 cell. Clearing the whole bitmap also wipes any hover
        /// or selection frame drawn earlier.
        /// </summary>
        private void DrawCustomColorsImage() {
            int i, j;

            for( i = 0; i < imageCustomColors.Size.Width; i++ ) {
                for( j = 0; j < imageCustomColors.Size.Height; j++ ) {
                    imageCustomColors.SetPixel( i, j, this.pictCustomSwatches.BackColor );
                }
            }

            for( int row = 0; row < 2; row++ ) {
                for( int col = 0; col < 8; col++ ) {
                    int xStart = ( col * 25 ) + 2;
                    int yStart = ( row * 20 ) + 2;
                    for( i = xStart; i < ( xStart + 21 ); i++ ) {
                        for( j = yStart; j < ( yStart + 16 ); j++ ) {
                            imageCustomColors.SetPixel( i, j, CustomColors[ ( row * 8 ) + col ] );
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws or erases the hover ring of a custom slot: a 23 by 18 frame one pixel outside the
        /// swatch, white top and left and black bottom and right, or all back color when erasing. A
        /// negative index does nothing, so callers may pass -1.
        /// </summary>
        private void DrawCustomWellFocus( int idx, bool focus ) {
            if( idx < 0 ) {
                return;
            }

            int xWell = ( idx % 8 ) * 25 + 1;
            int yWell = ( idx / 8 ) * 20 + 1;
            Rectangle rc = new Rectangle( xWell, yWell, 25 - 2, 20 - 2 );
            // endX and endY are the last column and row inside rc, since Rectangle.Right and
            // Bottom are exclusive.
            int endX = rc.Right - 1;        // Set this way for clarity.
            int endY = rc.Bottom - 1;           // Set this way for clarity.

            Bitmap img = imageCustomColors;
            if( focus ) {
                for( int i = rc.Left; i < endX; i++ ) {
                    img.SetPixel( i, rc.Top, Color.White );
                }
                for( int i = rc.Top; i < endY; i++ ) {
                    img.SetPixel( rc.Left, i, Color.White );
                }
                for( int i = rc.Left; i < rc.Right; i++ ) {
                    img.SetPixel( i, endY, Color.Black );
                }
                for( int i = rc.Top; i < rc.Bottom; i++ ) {
                    img.SetPixel( endX, i, Color.Black );
                }
            } else {
                for( int i = rc.Left; i < endX; i++ ) {
                    img.SetPixel( i, rc.Top, this.pictCustomSwatches.BackColor );
                }
                for( int i = rc.Top; i < endY; i++ ) {
                    img.SetPixel( rc.Left, i, this.pictCustomSwatches.BackColor );
                }
                for( int i = rc.Left; i < rc.Right; i++ ) {
                    img.SetPixel( i, endY, this.pictCustomSwatches.BackColor );
                }
                for( int i = rc.Top; i < rc.Bottom; i++ ) {
                    img.SetPixel( endX, i, this.pictCustomSwatches.BackColor );
                }
            }
            // Only the ring's rectangle is repainted, not the whole picture box.
            this.pictCustomSwatches.Invalidate( rc );
        }

        /// <summary>
        /// Marks or unmarks a custom slot with a frame on its full 25 by 20 cell, black top and
        /// left and gray bottom and right. The hover ring is erased first so the two frames never
        /// show together.
        /// </summary>
        private void DrawCustomWellSelected( int idx, bool selected ) {
            if( idx < 0 ) {
                return;
            }

            Bitmap img = imageCustomColors;

            DrawCustomWellFocus( idx, false );

            // Define well rect
            int xWell = ( idx % 8 ) * 25;
            int yWell = ( idx / 8 ) * 20;
            Rectangle rc = new Rectangle( xWell, yWell, 25, 20 );
            int endX = rc.Right - 1;        // Set this way for clarity.
            int endY = rc.Bottom - 1;           // Set this way for clarity.

            if( selected ) {
                for( int i = rc.Left; i < endX; i++ ) {
                    img.SetPixel( i, rc.Top, Color.Black );
                }
                for( int i = rc.Top; i < endY; i++ ) {
                    img.SetPixel( rc.Left, i, Color.Black );
                }
                for( int i = rc.Left; i < rc.Right; i++ ) {
                    img.SetPixel( i, endY, Color.Gray );
                }
                for( int i = rc.Top; i < rc.Bottom; i++ ) {
                    img.SetPixel( endX, i, Color.Gray );
                }
            } else {
                for( int i = rc.Left; i < endX; i++ ) {
                    img.SetPixel( i, rc.Top, this.pictCustomSwatches.BackColor );
                }
                for( int i = rc.Top; i < endY; i++ ) {
                    img.SetPixel( rc.Left, i, this.pictCustomSwatches.BackColor );
                }
                for( int i = rc.Left; i < rc.Right; i++ ) {
                    img.SetPixel( i, endY, this.pictCustomSwatches.BackColor );
                }
                for( int i = rc.Top; i < rc.Bottom; i++ ) {
                    img.SetPixel( endX, i, this.pictCustomSwatches.BackColor );
                }
            }
            this.pictCustomSwatches.Invalidate( rc );
        }

        /// <summary>
        /// Redraws the brightness pointer, a 17-row triangle whose row r spans columns |8 - r| to
        /// 8, so its widest row 8 forms a tip facing the shade strip. With fBackground the whole
        /// strip is cleared first; otherwise only the triangle at lastYforPtr is erased before the
        /// new one is drawn.
        /// </summary>
        private void DrawPointerImage( bool fBackground ) {
            int i, j;

            // Draw triangular background
            Color clrBkg = this.BackColor;
            int numBkgLines;
            if( fBackground ) {
                for( i = 0; i < 9; i++ ) {
                    for( j = 0; j < 217; j++ ) {
                        imageShadePtr.SetPixel( i, j, clrBkg );
                    }
                }
            } else {
                j = lastYforPtr;
                for( int row = 0; row < 17; row++ ) {
                    int col = Math.Abs( 8 - row );
                    for( i = col; i < 9; i++ ) {
                        imageShadePtr.SetPixel( i, j, clrBkg );
                    }
                    j++;
                }
            }

            // Draw focus guide if needed
            if( fPointerHasFocus ) {
                clrBkg = Color.Black;
            } else {
                clrBkg = Color.Silver;
            }

            // The top row is 200 - vPos, which puts the tip at 208 - vPos here; as this box sits 8
            // pixels above the shade strip, the tip meets shade row 200 - vPos. For vPos 100 the
            // triangle covers rows 100 to 116.
            j = 200 - vPos;
            lastYforPtr = j;
            for( numBkgLines = 0; numBkgLines < 17; numBkgLines++ ) {
                int xStart = Math.Abs( 8 - numBkgLines );
                for( i = xStart; i < 9; i++ ) {
                    imageShadePtr.SetPixel( i, j, clrBkg );
                }
                j++;
            }
        }

        /// <summary>
        /// Repaints the shade strip for the current hue and saturation: row r gets brightness (200
        /// - r) / 2 in integer steps, so row 0 is 100 and row 199 is 0, the same row mapping the
        /// pointer and strip clicks use.
        /// </summary>
        private void DrawShadesImage() {
            int k = 200;
            for( int row = 0; row < 200; row++ ) {
                // Integer division gives hue (xPos / 2) * 3, e.g. xPos 121 gives 60 * 3 = 180, and
                // saturation yPos / 2, e.g. 100 gives 50.
                Color c2 = Methods.HsbToColor( ( xPos / 2 ) * 3, ( yPos / 2 ), ( k / 2 ) );
                for( int i = 0; i < 16; i++ ) {
                    imageShades.SetPixel( i, row, c2 );
                }
                k--;            // Intensity
            }
        }

        /// <summary>
        /// Rebuilds the web grid bitmap the same way as the basic one, but with 14 by 10 cells of
        /// 16 pixels and 13-pixel swatches inset 2.
        /// </summary>
        private void DrawWebColorsImage() {
            Bitmap img = imageWebColors;
            Color clrBkg = this.pictColorSwatches.BackColor;

            int i, j;
            for( i = 0; i < img.Size.Width; i++ ) {
                for( j = 0; j < img.Size.Height; j++ ) {
                    img.SetPixel( i, j, clrBkg );                    
                }
            }

            Color c;
            for( int row = 0; row < 10; row++ ) {
                for( int col = 0; col < 14; col++ ) {
                    c = arrayWebColors[ ( row * 14 ) + col ];
                    int xStart = ( col * 16 ) + 2;
                    int yStart = ( row * 16 ) + 2;
                    for( i = xStart; i < ( xStart + 13 ); i++ ) {
                        for( j = yStart; j < ( yStart + 13 ); j++ ) {
                            img.SetPixel( i, j, c );
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hover ring for the visible grid, drawn into whatever bitmap pictColorSwatches currently
        /// shows using the layout fields, so the two must describe the same grid. The frame is one
        /// pixel outside the swatch; for basic index 10 it starts at (56, 32) and is 23 pixels
        /// square.
        /// </summary>
        private void DrawWellFocus( int idx, bool focus ) {
            if( idx < 0 ) {
                return;
            }

            Bitmap img = ( Bitmap )pictColorSwatches.Image;
            int xWell = ( idx % wellCols ) * wellWidth + wellSpace - 1;
            int yWell = ( idx / wellCols ) * wellHeight + wellSpace - 1;
            Rectangle rc = new Rectangle( xWell, yWell, wellSwatchWidth + 2, wellSwatchWidth + 2 );
            int endX = rc.Right - 1;        // Set this way for clarity.
            int endY = rc.Bottom - 1;           // Set this way for clarity.

            if( focus ) {
                for( int i = rc.Left; i < endX; i++ ) {
                    img.SetPixel( i, rc.Top, Color.White );
                }
                for( int i = rc.Top; i < endY; i++ ) {
                    img.SetPixel( rc.Left, i, Color.White );
                }
                for( int i = rc.Left; i < rc.Right; i++ ) {
                    img.SetPixel( i, endY, Color.Black );
                }
                for( int i = rc.Top; i < rc.Bottom; i++ ) {
                    img.SetPixel( endX, i, Color.Black );
                }
            } else {
                for( int i = rc.Left; i < endX; i++ ) {
                    img.SetPixel( i, rc.Top, this.pictColorSwatches.BackColor );
                }
                for( int i = rc.Top; i < endY; i++ ) {
                    img.SetPixel( rc.Left, i, this.pictColorSwatches.BackColor );
                }
                for( int i = rc.Left; i < rc.Right; i++ ) {
                    img.SetPixel( i, endY, this.pictColorSwatches.BackColor );
                }
                for( int i = rc.Top; i < rc.Bottom; i++ ) {
                    img.SetPixel( endX, i, this.pictColorSwatches.BackColor );
                }
            }
            this.pictColorSwatches.Invalidate( rc );
        }

        /// <summary>
        /// Selection frame for the visible grid, two pixels outside the swatch: black top and left,
        /// gray bottom and right. It erases the hover ring first and likewise needs the layout
        /// fields to match the displayed bitmap.
        /// </summary>
        private void DrawWellSelected( int idx, bool selected ) {
            if( idx < 0 ) {
                return;
            }

            Bitmap img = ( Bitmap )pictColorSwatches.Image;

            DrawWellFocus( idx, false );

            // Define well rect
            int xWell = ( idx % wellCols ) * wellWidth + wellSpace - 2;
            int yWell = ( idx / wellCols ) * wellHeight + wellSpace - 2;
            Rectangle rc = new Rectangle( xWell, yWell, wellSwatchWidth + 4, wellSwatchWidth + 4 );
            int endX = rc.Right - 1;        // Set this way for clarity.
            int endY = rc.Bottom - 1;           // Set this way for clarity.

            if( selected ) {
                for( int i = rc.Left; i < endX; i++ ) {
                    img.SetPixel( i, rc.Top, Color.Black );
                }
                for( int i = rc.Top; i < endY; i++ ) {
                    img.SetPixel( rc.Left, i, Color.Black );
                }
                for( int i = rc.Left; i < rc.Right; i++ ) {
                    img.SetPixel( i, endY, Color.Gray );
                }
                for( int i = rc.Top; i < rc.Bottom; i++ ) {
                    img.SetPixel( endX, i, Color.Gray );
                }
            } else {
                for( int i = rc.Left; i < endX; i++ ) {
                    img.SetPixel( i, rc.Top, this.pictColorSwatches.BackColor );
                }
                for( int i = rc.Top; i < endY; i++ ) {
                    img.SetPixel( rc.Left, i, this.pictColorSwatches.BackColor );
                }
                for( int i = rc.Left; i < rc.Right; i++ ) {
                    img.SetPixel( i, endY, this.pictColorSwatches.BackColor );
                }
                for( int i = rc.Top; i < rc.Bottom; i++ ) {
                    img.SetPixel( endX, i, this.pictColorSwatches.BackColor );
                }
            }
            this.pictColorSwatches.Invalidate( rc );
        }

        /// <summary>
        /// Fills the field once at load with full-brightness colors: pixel column x gets hue (x +
        /// 1) * 1.5 and row y saturation (y + 1) / 2, so hue reaches 360 at the right edge and
        /// saturation reaches 100 at the bottom. Float math is used here, unlike the integer steps
        /// elsewhere.
        /// </summary>
        private void DrawHueSaturationImage() {
            for( int y1 = 1; y1 <= 240; y1++ ) {
                for( int y2 = 1; y2 <= 200; y2++ ) {
                    float h = ( float )y1;
                    float s = ( float )y2;
                    imageColors.SetPixel( y1 - 1, y2 - 1, Methods.HsbToColor( ( h / 2F ) * 3F, ( s / 2F ), 100F ) );
                }
            }
        }

        /// <summary>
        /// Common redraw after a color change: rebuilds the shade strip and pointer for the current
        /// positions, repaints every picture box, then looks for a swatch equal to colorSelected.
        /// Callers must update the positions and colorSelected first.
        /// </summary>
        private void RefreshAll() {
            DrawShadesImage();
            DrawPointerImage( false );
            this.pictColors.Refresh();
            this.pictShades.Refresh();
            this.pictColorSample.Refresh();
            this.pictPointer.Refresh();
            this.pictCustomSwatches.Refresh();
            this.pictColorSwatches.Refresh();

            // This only adds a frame; removing an earlier one is left to the callers, most of
            // which clear the selection before calling.
            TryToSelectWell();
        }

        /// <summary>
        /// Applies ButtonColor to all five buttons; formLoaded calls it only when no skin has
        /// styled them.
        /// </summary>
        private void SetButtonColor() {
            this.btnAddCustom.BackColor = colorButton;
            this.btnCancel.BackColor = colorButton;
            this.btnOK.BackColor = colorButton;
            this.btnRemoveCustom.BackColor = colorButton;
            this.branodexBtnConvertColor.BackColor = colorButton;
        }

        /// <summary>
        /// Sorts both swatch arrays with the comparer for colorSortOrder and redraws both grid
        /// bitmaps, so switching grids later needs no resort. It returns at once when this order
        /// has already been applied.
        /// </summary>
        private void SortColors() {
            if( prevColorSortOrder.Equals( colorSortOrder ) ) {
                return;
            }

            // Indexes change after sorting, so the old frame is removed first while its index
            // still points at the right cell.
            if( wellSelected >= 0 ) {
                DrawWellSelected( wellSelected, false );
                wellSelected = -1;
            }

            IComparer icomp = null;
            switch( colorSortOrder ) {
                case ColorSortOrder.Brightness:
                    icomp = new BrightnessComparer();
                    break;
                case ColorSortOrder.Hue:
                    icomp = new HueComparer();
                    break;
                case ColorSortOrder.Name:
                    icomp = new NameComparer();
                    break;
                case ColorSortOrder.Saturation:
                    icomp = new SaturationComparer();
                    break;
            }

            // Both arrays sort in place; curSwatchArray refers to one of them and sees the new
            // order without reassignment.
            Array.Sort( arrayBasicColors, icomp );
            Array.Sort( arrayWebColors, icomp );

            DrawBasicColorsImage();
            DrawWebColorsImage();

            // Recorded last, so the next request for the same order is skipped.
            prevColorSortOrder = colorSortOrder;
        }

        /// <summary>
        /// Copies a color's channels into the RGB fields and text boxes; the positions are left
        /// alone, so callers follow with UpdatePosFromRgb.
        /// </summary>
        private void UpdateRgbFromColor( Color c ) {
            rValue = c.R;
            gValue = c.G;
            bValue = c.B;
            textBoxRed.Text = rValue.ToString();
            textBoxGreen.Text = gValue.ToString();
            textBoxBlue.Text = bValue.ToString();
        }

        /// <summary>
        /// Derives RGB from the positions with the same integer scaling as the shade strip, e.g.
        /// xPos 120, yPos 100, vPos 100 pass hue 180, saturation 50 and brightness 50, and makes
        /// the result the selected color.
        /// </summary>
        private void UpdateRgbTextFromPos() {
            Methods.HsbToRgb( ( ( xPos / 2 ) * 3 ), ( yPos / 2 ), ( vPos / 2 ), out rValue, out gValue, out bValue );

            colorSelected = Color.FromArgb( rValue, gValue, bValue );
            textBoxRed.Text = rValue.ToString();
            textBoxGreen.Text = gValue.ToString();
            textBoxBlue.Text = bValue.ToString();
        }

        /// <summary>
        /// Marks the first swatch in the visible grid whose ARGB equals colorSelected; with no
        /// match nothing changes, and before curSwatchArray is set it returns at once.
        /// </summary>
        private void TryToSelectWell() {
            if( curSwatchArray == null ) {
                return;
            }
            int i = 0;
            int selArgb = colorSelected.ToArgb();
            foreach( Color c in curSwatchArray ) {
                if( c.ToArgb() == selArgb ) {
                    DrawWellSelected( i, true );
                    wellSelected = i;
                    break;
                }
                i++;
            }
        }

        /// <summary>
        /// Inverse mapping from RGB: each of h, s and v is scaled so 0 lands on position 1 and 1
        /// lands on 240 or 200, rounded by Convert.ToInt32; e.g. h 0.5 gives 0.5 * 239 + 1 = 120.5,
        /// which rounds to the even 120.
        /// </summary>
        private void UpdatePosFromRgb() {
            float h, s, v;
            Methods.RgbToHsb( rValue, gValue, bValue, out h, out s, out v );
            xPos = Convert.ToInt32( ( ( h * 239d ) + 1d ) );
            yPos = Convert.ToInt32( ( ( s * 199d ) + 1d ) );
            vPos = Convert.ToInt32( ( ( v * 199d ) + 1d ) );
        }

        private void UpdateUI() {
            // If current selected color isn't custom then determine if all custom well slots are full.
            // If the select custom well slot is set AND is empty turn off the Remove Custom button
            //
            bool fAvailableCustomWellOpen = false;
            // The open-slot scan runs only with no custom well selected, so selecting a custom
            // well always disables Add.
            if( customWellSelected == -1 ) {
                for( int i = 0; i < 16; i++ ) {
                    if( CustomColors[ i ].ToArgb() == Color.White.ToArgb() ) {
                        fAvailableCustomWellOpen = true;
                        break;
                    }
                }
            }

            btnAddCustom.Enabled = fAvailableCustomWellOpen;
            // customWellSelected is checked first so a -1 index never reaches the array.
            btnRemoveCustom.Enabled =
                ( ( customWellSelected >= 0 ) &&
                ( CustomColors[ customWellSelected ].ToArgb() != Color.White.ToArgb() ) );
        }

        /// <summary>
        /// Stores colorSelected in the first white slot. A duplicate brings up a Yes/No prompt with
        /// No as the default, and No ends the click; with no white slot left an error box appears
        /// instead.
        /// </summary>
        private void btnAddCustomClick( object sender, EventArgs e ) {
            // If color has already been used in custom wells and the user does not want to add
            // it again then exit right-away.
            //
            int i = 0;
            for( i = 0; i < 16; i++ ) {
                if( CustomColors[ i ].ToArgb() == colorSelected.ToArgb() ) {
                    DialogResult btn = 
                        MessageBox.Show( 
                            ERR_CUSTOMCOLOREXISTS, 
                            TIT_CUSTOMCOLOREXISTS,
                            MessageBoxButtons.YesNo,
                            MessageBoxIcon.Question,
                            MessageBoxDefaultButton.Button2
                        );
                    if( btn == DialogResult.No ) {
                        return;
                    }
                    // Only the first duplicate triggers the prompt.
                    break;
                }
            }
            for( i = 0; i < 16; i++ ) {
                if( CustomColors[ i ].ToArgb() == Color.White.ToArgb() ) {
                    CustomColors[ i ] = colorSelected;
                    // The whole custom bitmap is rebuilt and shown, then UpdateUI disables Add if
                    // that filled the last open slot.
                    DrawCustomColorsImage();
                    this.pictCustomSwatches.Refresh();
                    UpdateUI();
                    return;
                }
            }
            MessageBox.Show(
                ERR_NOCUSTOMSLOTSOPEN,
                TIT_NOCUSTOMSLOTSOPEN,
                MessageBoxButtons.OK,
                MessageBoxIcon.Error
            );
        }

        /// <summary>
        /// Empties the selected slot by setting it to white, rebuilds the grid, which also wipes
        /// its selection frame, and clears the selection so both buttons update.
        /// </summary>
        private void btnRemoveCustomClick( object sender, EventArgs e ) {
            if( customWellSelected == -1 ) {
                return;
            }
            CustomColors[ customWellSelected ] = Color.White;
            DrawCustomColorsImage();
            this.pictCustomSwatches.Refresh();
            customWellSelected = -1;
            UpdateUI();
        }

        /// <summary>
        /// The combo index is cast straight to the sort order; SortColors drops the old selection,
        /// so the matching swatch is looked up again at its new position.
        /// </summary>
        private void cbxSortOrderIndexChanged( object sender, EventArgs e ) {
            colorSortOrder = ( ColorSortOrder )cbxSortOrder.SelectedIndex;
            SortColors();
            this.pictColorSwatches.Refresh();
            TryToSelectWell();
        }

        // Private Members

        private void formLoaded( object sender, EventArgs e ) {
            // If user passed in a GalveVel file then propogate those settings.
            //
            Methods.PropogateSkin( this, skin );

            // Button colors are applied only when no skin is set.
            if( skin == null ) {
                SetButtonColor();
            }
            
            // Make sure we have 16 custom slots
            if( CustomColors.Length > 16 ) {
                // Longer arrays keep their first 16 entries.
                Color[] src = new Color[ 16 ];
                Array.Copy( CustomColors, src, 16 );
                CustomColors = new Color[ 16 ];
                Array.Copy( src, CustomColors, 16 );
            } else if( CustomColors.Length < 16 ) {
                // Shorter arrays keep their entries and are padded with white, which counts as
                // empty; e.g. 10 colors give slots 0 to 9 as passed and slots 10 to 15 white.
                Color[] src = new Color[ 16 ];
                Array.Copy( CustomColors, src, CustomColors.Length );
                int origLen = CustomColors.Length;
                CustomColors = new Color[ 16 ];
                Array.Copy( src, CustomColors, 16 );
                for( int i = origLen; i < 16; i++ ) {
                    CustomColors[ i ] = Color.White;
                }
            }

            // If we are going to start with the color in the current color picker then make sure it exists.
            if( colorSelected.IsNamedColor ) {
                // A named color shows its own name on the sample tooltip.
                this.toolTipSwatches.SetToolTip( this.pictColorSample, colorSelected.Name );
            } else {
                // Color wasn't parsed by KnownColor, so find any similar knowncolor and set that as tooltip name
                Array arr = Enum.GetValues( typeof( KnownColor ) );
                Color c;
                foreach( KnownColor k in arr ) {
                    c = Color.FromKnownColor( k );
                    // The first non-system, non-transparent known color with the same RGB replaces
                    // colorSelected, so its name appears and ARGB swatch matching can succeed.
                    if( !c.IsSystemColor && c.A > 0 && colorSelected.R == c.R && colorSelected.G == c.G && colorSelected.B == c.B ) {
                        colorSelected = c;
                        this.toolTipSwatches.SetToolTip( this.pictColorSample, c.Name );
                        break;
                    }
                }
            }

            // Setting the radio raises radioBtnBasicChange when the value differs, which switches
            // the grid to the web layout.
            radioBtnBasic.Checked = StartWithBasic;

            UpdateRgbFromColor( colorSelected );
            UpdatePosFromRgb();

            // Setting the combo index can raise cbxSortOrderIndexChanged, which sorts early; the
            // later SortColors call then finds the order applied and returns.
            cbxSortOrder.SelectedIndex = ( int )colorSortOrder;

            // Bitmaps are drawn before being handed to the picture boxes, and the pointer strip is
            // cleared fully on this first draw.
            DrawHueSaturationImage();
            DrawCustomColorsImage();
            DrawShadesImage();
            DrawPointerImage( true );

            this.pictColors.Image = imageColors;
            // The swatch array and the displayed bitmap come from the same flag, so hit-testing
            // and drawing agree.
            curSwatchArray = fUseBasicColors ? arrayBasicColors : arrayWebColors;
            this.pictColorSwatches.Image = fUseBasicColors ? imageBasicColors : imageWebColors;
            this.pictCustomSwatches.Image = imageCustomColors;
            this.pictShades.Image = imageShades;
            this.pictPointer.Image = imageShadePtr;

            SortColors();   // Sorts color swatches and well arrays

            // The final redraw also marks a swatch when the starting color is in the visible grid.
            RefreshAll();
        }

        /// <summary>
        /// Snaps the current color to a swatch in the visible grid by widening a per-channel
        /// tolerance: 2, 7, 12 and on to 247, then 252 is raised to 255, which accepts any swatch.
        /// Within one tolerance the first match in sort order wins; e.g. (130, 10, 10) fails
        /// against Maroon (128, 0, 0) at 2 and 7 but passes at 12.
        /// </summary>
        private void branodexBtnConvertColorClick( object sender, EventArgs e ) {
            for( int tolerance = 2; tolerance < 255; tolerance += 5 ) {
                // Raising the last pass to 255 means the final pass matches the first swatch it
                // checks.
                if( tolerance > 250 ) {
                    tolerance = 255;
                }
                for( int i = 0; i < curSwatchArray.Length; i++ ) {
                    if( ( Math.Abs( curSwatchArray[ i ].R - rValue ) <= tolerance ) &&
                        ( Math.Abs( curSwatchArray[ i ].G - gValue ) <= tolerance ) &&
                        ( Math.Abs( curSwatchArray[ i ].B - bValue ) <= tolerance ) ) {

                        UpdateRgbFromColor( curSwatchArray[ i ] );
                        UpdatePosFromRgb();
                        // RefreshAll runs before colorSelected changes, so the new frame is placed
                        // explicitly below and the previous one removed.
                        RefreshAll();

                        if( wellSelected >= 0 ) {
                            if( wellSelected != i ) {
                                DrawWellSelected( wellSelected, false );
                            }
                        }
                        DrawWellSelected( i, true );
                        wellSelected = i;
                        colorSelected = curSwatchArray[ i ];
                        toolTipSwatches.SetToolTip( this.pictColorSample, colorSelected.Name );
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Arrow keys move the field cursor one pixel within 1 to 240 and 1 to 200; Down raises
        /// yPos, as saturation grows downward. A move detaches from any swatch, labels the color
        /// Custom and recomputes RGB before redrawing.
        /// </summary>
        private void pictColorsKeyDown( object sender, KeyEventArgs e ) {
            bool fUpdateNeeded = false;
            if( ( e.KeyData == Keys.Down ) && ( yPos < 200 ) ) {
                yPos++;
                fUpdateNeeded = true;
            }
            if( ( e.KeyData == Keys.Up ) && ( yPos > 1 ) ) {
                yPos--;
                fUpdateNeeded = true;
            }
            if( ( e.KeyData == Keys.Left ) && ( xPos > 1 ) ) {
                xPos--;
                fUpdateNeeded = true;
            }
            if( ( e.KeyData == Keys.Right ) && ( xPos < 240 ) ) {
                xPos++;
                fUpdateNeeded = true;
            }

            if( fUpdateNeeded ) {
                ClearSelectedWell();
                this.toolTipSwatches.SetToolTip( this.pictColorSample, "Custom" );
                UpdateRgbTextFromPos();
                RefreshAll();
                // Marks the key handled only when the cursor moved.
                e.Handled = true;
            }
        }

        /// <summary>
        /// A press jumps the cursor to the clicked pixel, offset by one so pixel 0 becomes position
        /// 1, and starts a drag followed by pictColorsMouseMove.
        /// </summary>
        private void pictColorsMouseDown( object sender, MouseEventArgs e ) {
            ClearSelectedWell();
            this.toolTipSwatches.SetToolTip( this.pictColorSample, "Custom" );
            xPos = e.X + 1;
            yPos = e.Y + 1;
            UpdateRgbTextFromPos();
            RefreshAll();
            fMouseDown = true;
        }

        /// <summary>
        /// Draws the crosshair over the field image: four lines stopping 5 pixels short of the
        /// cursor and a 10-pixel circle around it, black with focus and silver without.
        /// </summary>
        private void pictColorsPaint( object sender, PaintEventArgs e ) {
            Pen pen = null;

            // Set crosshair color depending on which color picker well has focus
            if( fColorsHasFocus ) {
                pen = new Pen( Color.Black );
            } else {
                pen = new Pen( Color.Silver );
            }

            e.Graphics.DrawLine( pen, xPos, 0, xPos, yPos - 5 );
            e.Graphics.DrawLine( pen, xPos, yPos + 5, xPos, 200 );
            e.Graphics.DrawLine( pen, 0, yPos, xPos - 5, yPos );
            e.Graphics.DrawLine( pen, xPos + 5, yPos, 240, yPos );
            e.Graphics.DrawEllipse( pen, xPos - 5, yPos - 5, 10, 10 );
            pen.Dispose();
            base.OnPaint( e );
        }

        /// <summary>
        /// Erases the custom hover ring when the mouse leaves that grid.
        /// </summary>
        private void pictCustomSwatchesMouseLeave( object sender, EventArgs e ) {
            if( customWellFocused >= 0 ) {
                DrawCustomWellFocus( customWellFocused, false );
                customWellFocused = -1;
            }
        }

        /// <summary>
        /// Moves the custom hover ring to the well under the mouse. Points outside the control or
        /// beyond the 8 by 2 grid remove it; over the selected well or the already hovered well
        /// nothing is drawn, so the ring never covers a selection frame.
        /// </summary>
        private void pictCustomSwatchesMouseMove( object sender, MouseEventArgs e ) {
            if( e.X < 0 || e.X >= pictCustomSwatches.Width ||
                e.Y < 0 || e.Y >= pictCustomSwatches.Height ) {
                if( customWellFocused >= 0 ) {
                    DrawCustomWellFocus( customWellFocused, false );
                    customWellFocused = -1;
                }
                return;
            }
            int iWell = GetCustomWellIndexAtPoint( e.X, e.Y );
            if( iWell < 0 ) {
                if( customWellFocused >= 0 ) {
                    DrawCustomWellFocus( customWellFocused, false );
                    customWellFocused = -1;
                }
                return;
            }

            if( iWell == customWellSelected || iWell == customWellFocused ) {
                return;
            }

            // The old ring is erased first; with no previous hover this is a -1 call that does
            // nothing.
            DrawCustomWellFocus( customWellFocused, false );
            DrawCustomWellFocus( iWell, true );
            customWellFocused = iWell;
        }

        /// <summary>
        /// A click on a custom well selects it: it clears any grid swatch selection, moves the
        /// selection frame, drops the hover ring, then loads the slot's color into RGB, positions
        /// and colorSelected and redraws. Clicking the selected well does nothing.
        /// </summary>
        private void pictCustomSwatchesMouseUp( object sender, MouseEventArgs e ) {
            if( e.X < 0 || e.X >= pictCustomSwatches.Width ||
                e.Y < 0 || e.Y >= pictColorSwatches.Height ) {
                if( customWellFocused >= 0 ) {
                    DrawCustomWellFocus( customWellFocused, false );
                    customWellFocused = -1;
                }
                return;
            }
            int iWell = GetCustomWellIndexAtPoint( e.X, e.Y );
            if( iWell < 0 ) {
                if( customWellFocused >= 0 ) {
                    DrawCustomWellFocus( customWellFocused, false );
                    customWellFocused = -1;
                }
                return;
            }

            if( iWell == customWellSelected ) {
                return;
            }

            if( wellSelected >= 0 ) {
                DrawWellSelected( wellSelected, false );
                wellSelected = -1;
            }
            if( customWellSelected >= 0 ) {
                DrawCustomWellSelected( customWellSelected, false );
            }

            if( customWellFocused >= 0 && iWell != customWellFocused ) {
                DrawCustomWellFocus( customWellFocused, false );
            }
            customWellFocused = -1;
            DrawCustomWellSelected( iWell, true );
            customWellSelected = iWell;

            // UpdateUI runs last so Remove reflects whether this slot is white.
            UpdateRgbFromColor( CustomColors[ iWell ] );
            UpdatePosFromRgb();
            colorSelected = CustomColors[ iWell ];
            RefreshAll();
            UpdateUI();

        }

        /// <summary>
        /// While dragging, follows the mouse with the same one-pixel offset as a press, clamped to
        /// 1 to 240 and 1 to 200 because a drag can pass the field's edges.
        /// </summary>
        private void pictColorsMouseMove( object sender, MouseEventArgs e ) {
            if( fMouseDown ) {
                xPos = e.X + 1;
                yPos = e.Y + 1;
                if( xPos < 1 ) {
                    xPos = 1;
                }
                if( xPos >= 240 ) {
                    xPos = 240;
                }
                if( yPos < 1 ) {
                    yPos = 1;
                }
                if( yPos >= 200 ) {
                    yPos = 200;
                }
                UpdateRgbTextFromPos();
                RefreshAll();
            }
        }

        /// <summary>
        /// Ends the field drag.
        /// </summary>
        private void pictColorsMouseUp( object sender, MouseEventArgs e ) {
            fMouseDown = false;
        }

        /// <summary>
        /// Fills the sample box with the current RGB and centers its hex code, e.g. (255, 128, 0)
        /// prints #FF8000. The text is black when vPos is above 150 and white otherwise, so it
        /// stays readable on bright and dark fills.
        /// </summary>
        private void pictColorSamplePaint( object sender, PaintEventArgs e ) {
            // Draw fill rectangle
            Graphics g = e.Graphics;
            SolidBrush br = new SolidBrush( Color.FromArgb( rValue, gValue, bValue ) );
            g.FillRectangle( br, pictColorSample.ClientRectangle );
            br.Dispose();
            
            // Draw HEX string
            string hex = String.Format( "#{0:X2}{1:X2}{2:X2}", rValue, gValue, bValue );
            Brush fontBrush = ( vPos > 150 ) ? Brushes.Black : Brushes.White;
            SizeF  sfText = e.Graphics.MeasureString( hex, this.Font );
            RectangleF rcText = pictColorSample.ClientRectangle;
            e.Graphics.DrawString( hex, this.Font, fontBrush, ( rcText.Width - sfText.Width ) / 2, ( rcText.Height - sfText.Height ) / 2 );
        }

        /// <summary>
        /// Focus on the shade strip highlights the pointer, which the strip's arrow keys also move.
        /// </summary>
        private void pictShadesEnter( object sender, EventArgs e ) {
            fPointerHasFocus = true;
            DrawPointerImage( false );
            pictPointer.Refresh();
        }

        /// <summary>
        /// Up and Down step brightness by one within 1 to 200; pictPointer uses this handler too,
        /// so the keys work with either strip focused. A change detaches from swatches and
        /// recomputes RGB.
        /// </summary>
        private void pictShadesKeyDown( object sender, KeyEventArgs e ) {
            bool fUpdateNeeded = false;
            if( ( e.KeyData == Keys.Up ) && ( vPos < 200 ) ) {
                vPos++;
                fUpdateNeeded = true;
            }
            if( ( e.KeyData == Keys.Down ) && ( vPos > 1 ) ) {
                vPos--;
                fUpdateNeeded = true;
            }

            if( fUpdateNeeded ) {
                ClearSelectedWell();
                this.toolTipSwatches.SetToolTip( this.pictColorSample, "Custom" );
                UpdateRgbTextFromPos();
                RefreshAll();
                e.Handled = true;
            }
        }

        private void pictShadesLeave( object sender, EventArgs e ) {
            fPointerHasFocus = false;
            DrawPointerImage( false );
            pictPointer.Refresh();
        }

        /// <summary>
        /// Clicking row y of the shade strip sets vPos to 200 - y, the inverse of the strip's row
        /// mapping; row 0 gives 200 and row 199 gives 1.
        /// </summary>
        private void pictShadesMouseDown( object sender, MouseEventArgs e ) {
            ClearSelectedWell();
            this.toolTipSwatches.SetToolTip( this.pictColorSample, "Custom" );
            vPos = 200 - e.Y;
            UpdateRgbTextFromPos();
            RefreshAll();
        }

        private void pictPointerEnter( object sender, EventArgs e ) {
            fPointerHasFocus = true;
            DrawPointerImage( false );
            pictPointer.Refresh();
        }

        private void pictPointerLeave( object sender, EventArgs e ) {
            fPointerHasFocus = false;
            DrawPointerImage( false );
            pictPointer.Refresh();
        }

        /// <summary>
        /// Clicking the pointer strip puts the triangle's tip under the mouse: vPos = 208 - y, so y
        /// 108 gives 100. Points above row 8 clamp to 200, points at or below 208 clamp to 1, and a
        /// drag starts here.
        /// </summary>
        private void pictPointerMouseDown( object sender, MouseEventArgs e ) {
            ClearSelectedWell();
            this.toolTipSwatches.SetToolTip( this.pictColorSample, "Custom" );

            if( e.Y >= 208 ) {
                vPos = 1;
            } else if( e.Y < 8 ) {
                vPos = 200;
            } else {
                vPos = 208 - e.Y;
            }
            fPtrMouseDown = true;
            UpdateRgbTextFromPos();
            RefreshAll();
        }

        private void pictPointerMouseUp( object sender, MouseEventArgs e ) {
            fPtrMouseDown = false;
        }

        /// <summary>
        /// While dragging, applies the same clamped mapping as the press.
        /// </summary>
        private void pictPointerMouseMove( object sender, MouseEventArgs e ) {
            if( !fPtrMouseDown ) {
                return;
            }

            if( e.Y >= 208 ) {
                vPos = 1;
            } else if( e.Y < 8 ) {
                vPos = 200;
            } else {
                vPos = 208 - e.Y;
            }

            UpdateRgbTextFromPos();
            RefreshAll();
        }

        /// <summary>
        /// Accepts only an integer from 0 to 255: otherwise the old value is restored, an error is
        /// shown and e.Cancel keeps focus in the box. An unchanged value returns without redrawing;
        /// a new one updates the color and positions and detaches from any swatch. The green and
        /// red validators follow the same steps.
        /// </summary>
        private void textBoxBlueValidate( object sender, System.ComponentModel.CancelEventArgs e ) {
            bool fErr = false;
            int newVal = 0;
            try {
                newVal = int.Parse( textBoxBlue.Text );
                if( ( newVal < 0 ) || ( newVal > 255 ) ) {
                    textBoxBlue.Text = bValue.ToString();
                    fErr = true;
                }
            } catch {
                textBoxBlue.Text = bValue.ToString();
                fErr = true;
            }
            if( fErr ) {
                MessageBox.Show( "You must enter an integer between 0-255, inclusive.", "Input Error", MessageBoxButtons.OK, MessageBoxIcon.Error );
                e.Cancel = true;
                return;
            }
            if( bValue == newVal ) {
                return;
            }
            
            bValue = newVal;
            colorSelected = Color.FromArgb( rValue, gValue, bValue );
            // Positions are derived again from RGB so the cursor and pointer move to the typed
            // color.
            UpdatePosFromRgb();
            ClearSelectedWell();
            this.toolTipSwatches.SetToolTip( this.pictColorSample, "Custom" );
            RefreshAll();
        }

        private void textBoxGreenValidate( object sender, System.ComponentModel.CancelEventArgs e ) {
            bool fErr = false;
            int newVal = 0;
            try {
                newVal = int.Parse( textBoxGreen.Text );
                if( ( newVal < 0 ) || ( newVal > 255 ) ) {
                    textBoxGreen.Text = gValue.ToString();
                    fErr = true;
                }
            } catch {
                textBoxGreen.Text = gValue.ToString();
                fErr = true;
            }
            if( fErr ) {
                MessageBox.Show( "You must enter an integer between 0-255, inclusive.", "Input Error", MessageBoxButtons.OK, MessageBoxIcon.Error );
                e.Cancel = true;
                return;
            }
            if( gValue == newVal ) {
                return;
            }
            
            gValue = newVal;
            colorSelected = Color.FromArgb( rValue, gValue, bValue );
            UpdatePosFromRgb();
            ClearSelectedWell();
            this.toolTipSwatches.SetToolTip( this.pictColorSample, "Custom" );
            RefreshAll();
        }

        private void textBoxRedValidating( object sender, System.ComponentModel.CancelEventArgs e ) {
            bool fErr = false;
            int newVal = 0;
            try {
                newVal = int.Parse( textBoxRed.Text );
                if( ( newVal < 0 ) || ( newVal > 255 ) ) {
                    textBoxRed.Text = rValue.ToString();
                    fErr = true;
                }
            } catch {
                textBoxRed.Text = rValue.ToString();
                fErr = true;
            }
            if( fErr ) {
                MessageBox.Show( "You must enter an integer between 0-255, inclusive.", "Input Error", MessageBoxButtons.OK, MessageBoxIcon.Error );
                e.Cancel = true;
                return;
            }
            if( rValue == newVal ) {
                return;
            }
            
            rValue = newVal;
            colorSelected = Color.FromArgb( rValue, gValue, bValue );
            UpdatePosFromRgb();
            ClearSelectedWell();
            this.toolTipSwatches.SetToolTip( this.pictColorSample, "Custom" );
            RefreshAll();
        }

        /// <summary>
        /// The swatch panel shows a border only while the grid has focus.
        /// </summary>
        private void pictColorSwatchesEnter( object sender, EventArgs e ) {
            this.panelSwatches.BorderStyle = BorderStyle.FixedSingle;
        }

        private void pictColorSwathcesLeave( object sender, EventArgs e ) {
            this.panelSwatches.BorderStyle = BorderStyle.None;
        }

        /// <summary>
        /// Clears the hover ring and tooltip once the mouse leaves the grid.
        /// </summary>
        private void pictColorSwatchesMouseLeave( object sender, EventArgs e ) {
            if( wellFocused >= 0 ) {
                DrawWellFocus( wellFocused, false );
                wellFocused = -1;
            }
            toolTipSwatches.SetToolTip( this.pictColorSwatches, "" );
        }

        /// <summary>
        /// Moves the hover ring to the swatch under the mouse and shows that swatch's name as the
        /// tooltip. Points outside the control or the grid clear both; over the selected swatch
        /// only the tooltip is set, so no hover ring covers the selection frame.
        /// </summary>
        private void pictColorSwatchesMouseMove( object sender, MouseEventArgs e ) {
            if( e.X < 0 || e.X >= pictColorSwatches.Width ||
                e.Y < 0 || e.Y >= pictColorSwatches.Height ) {
                if( wellFocused >= 0 ) {
                    DrawWellFocus( wellFocused, false );
                    wellFocused = -1;
                }
                this.toolTipSwatches.SetToolTip( this.pictColorSwatches, "" );
                return;
            }
            int iWell = GetWellIndexAtPoint( e.X, e.Y );
            if( iWell < 0 ) {
                if( wellFocused >= 0 ) {
                    DrawWellFocus( wellFocused, false );
                    wellFocused = -1;
                }
                this.toolTipSwatches.SetToolTip( this.pictColorSwatches, "" );
                return;
            }

            if( iWell == wellSelected || iWell == wellFocused ) {
                if( iWell == wellSelected ) {
                    this.toolTipSwatches.SetToolTip( this.pictColorSwatches, curSwatchArray[ iWell ].Name );
                }
                return;
            }

            DrawWellFocus( wellFocused, false );
            DrawWellFocus( iWell, true );
            wellFocused = iWell;

            this.toolTipSwatches.SetToolTip( this.pictColorSwatches, curSwatchArray[ iWell ].Name );
        }

        /// <summary>
        /// Selects the clicked swatch: unmarks the previous swatch and any custom well, drops the
        /// hover ring, then makes the swatch the current color and names it on both tooltips before
        /// redrawing. Clicking the selected swatch does nothing.
        /// </summary>
        private void pictColorSwatchesMouseUp( object sender, MouseEventArgs e ) {
            if( e.X < 0 || e.X >= pictColorSwatches.Width ||
                e.Y < 0 || e.Y >= pictColorSwatches.Height ) {
                if( wellFocused >= 0 ) {
                    DrawWellFocus( wellFocused, false );
                    wellFocused = -1;
                }
                this.toolTipSwatches.SetToolTip( this.pictColorSwatches, "" );
                return;
            }
            int iWell = GetWellIndexAtPoint( e.X, e.Y );
            if( iWell < 0 ) {
                if( wellFocused >= 0 ) {
                    DrawWellFocus( wellFocused, false );
                    wellFocused = -1;
                }
                this.toolTipSwatches.SetToolTip( this.pictColorSwatches, "" );
                return;
            }

            if( iWell == wellSelected ) {
                return;
            }

            if( wellSelected >= 0 ) {
                DrawWellSelected( wellSelected, false );
            }

            if( customWellSelected >= 0 ) {
                DrawCustomWellSelected( customWellSelected, false );
                customWellSelected = -1;
                // Deselecting a custom well changes which buttons apply, so UpdateUI runs here.
                UpdateUI();
            }
            if( wellFocused >= 0 && iWell != wellFocused ) {
                DrawWellFocus( wellFocused, false );
            }
            wellFocused = -1;
            DrawWellSelected( iWell, true );
            wellSelected = iWell;

            this.toolTipSwatches.SetToolTip( this.pictColorSwatches, curSwatchArray[ iWell ].Name );
            UpdateRgbFromColor( curSwatchArray[ iWell ] );
            UpdatePosFromRgb();
            colorSelected = curSwatchArray[ iWell ];
            this.toolTipSwatches.SetToolTip( this.pictColorSample, colorSelected.Name );
            RefreshAll();
        }

        /// <summary>
        /// Arrow keys move an existing swatch selection one cell within the grid; with nothing
        /// selected the keys do nothing. In the basic grid index 13 is row 1, column 5, and Down
        /// moves it to 2 * 8 + 5 = 21.
        /// </summary>
        private void pictColorSwatchesKeyDown( object sender, KeyEventArgs e ) {
            if( wellSelected < 0 ) {
                return;
            }

            bool fUpdateNeeded = false;
            int row = wellSelected / wellCols;
            int col = wellSelected - ( row * wellCols );
            if( ( e.KeyData == Keys.Down ) && ( row < ( wellRows - 1 ) ) ) {
                DrawWellSelected( wellSelected, false );
                wellSelected = ( ( row += 1 ) * wellCols ) + col;
                DrawWellSelected( wellSelected, true );
                fUpdateNeeded = true;
            }
            if( ( e.KeyData == Keys.Up ) && ( row > 0 ) ) {
                DrawWellSelected( wellSelected, false );
                wellSelected = ( ( row -= 1 ) * wellCols ) + col;
                DrawWellSelected( wellSelected, true );
                fUpdateNeeded = true;
            }
            if( ( e.KeyData == Keys.Left ) && ( col > 0 ) ) {
                DrawWellSelected( wellSelected, false );
                wellSelected = ( row * wellCols ) + ( col -= 1 );
                DrawWellSelected( wellSelected, true );
                fUpdateNeeded = true;
            }
            if( ( e.KeyData == Keys.Right ) && ( col < ( wellCols - 1 ) ) ) {
                DrawWellSelected( wellSelected, false );
                wellSelected = ( row * wellCols ) + ( col + 1 );
                DrawWellSelected( wellSelected, true );
                fUpdateNeeded = true;
            }

            if( fUpdateNeeded ) {
                // After a move the new swatch becomes the current color just as a click would make
                // it.
                this.toolTipSwatches.SetToolTip( this.pictColorSwatches, curSwatchArray[ wellSelected ].Name );
                UpdateRgbFromColor( curSwatchArray[ wellSelected ] );
                UpdatePosFromRgb();
                colorSelected = curSwatchArray[ wellSelected ];
                this.toolTipSwatches.SetToolTip( this.pictColorSample, colorSelected.Name );
                RefreshAll();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Focus changes only recolor the crosshair.
        /// </summary>
        private void pictColorsFocusChange( object sender, EventArgs e ) {
            fColorsHasFocus = true;
            this.pictColors.Refresh();
        }

        private void pictColorsLeave( object sender, EventArgs e ) {
            fColorsHasFocus = false;
            this.pictColors.Refresh();
        }

        private void pickCustomSwatchesEnter( object sender, EventArgs e ) {
            this.panelCustomSwatches.BorderStyle = BorderStyle.FixedSingle;
        }

        /// <summary>
        /// Same keyboard movement for the fixed 2 by 8 custom grid; the new slot's color is loaded
        /// and labeled Custom, and UpdateUI sets the buttons for that slot.
        /// </summary>
        private void pictCustomSwatchesKeyDown( object sender, KeyEventArgs e ) {
            if( customWellSelected < 0 ) {
                return;
            }

            bool fUpdateNeeded = false;
            int row = customWellSelected / 8;
            int col = customWellSelected - ( row * 8 );
            // 2 rows
            if( ( e.KeyData == Keys.Down ) && ( row < 1 ) ) {
                DrawCustomWellSelected( customWellSelected, false );
                customWellSelected = ( ( row += 1 ) * 8 ) + col;
                DrawCustomWellSelected( customWellSelected, true );
                fUpdateNeeded = true;
            }
            if( ( e.KeyData == Keys.Up ) && ( row > 0 ) ) {
                DrawCustomWellSelected( customWellSelected, false );
                customWellSelected = ( ( row -= 1 ) * 8 ) + col;
                DrawCustomWellSelected( customWellSelected, true );
                fUpdateNeeded = true;
            }
            // 8 columns
            if( ( e.KeyData == Keys.Left ) && ( col > 0 ) ) {
                DrawCustomWellSelected( customWellSelected, false );
                customWellSelected = ( row * 8 ) + ( col -= 1 );
                DrawCustomWellSelected( customWellSelected, true );
                fUpdateNeeded = true;
            }
            if( ( e.KeyData == Keys.Right ) && ( col < 7 ) ) {
                DrawCustomWellSelected( customWellSelected, false );
                customWellSelected = ( row * 8 ) + ( col + 1 );
                DrawCustomWellSelected( customWellSelected, true );
                fUpdateNeeded = true;
            }

            if( fUpdateNeeded ) {
                UpdateRgbFromColor( CustomColors[ customWellSelected ] );
                UpdatePosFromRgb();
                colorSelected = CustomColors[ customWellSelected ];
                this.toolTipSwatches.SetToolTip( this.pictColorSample, "Custom" );
                RefreshAll();
                e.Handled = true;
                UpdateUI();
            }
        }

        private void pictCustomSwatchesLeave( object sender, EventArgs e ) {
            this.panelCustomSwatches.BorderStyle = BorderStyle.None;
        }

        /// <summary>
        /// Switches the grid between basic and web by changing the displayed bitmap, layout fields,
        /// swatch array, labels and flag together. The old frame is removed first while the old
        /// layout still applies, and a matching swatch in the new grid is then marked.
        /// </summary>
        private void radioBtnBasicChange( object sender, EventArgs e ) {
            if( wellSelected >= 0 ) {
                DrawWellSelected( wellSelected, false );
                wellSelected = -1;
            }

            if( radioBtnBasic.Checked ) {
                this.pictColorSwatches.Image = imageBasicColors;

                // Set to basic values
                this.groupColors.Text = "Basic Colors";
                wellCols = 8;
                wellHeight = 30;
                wellRows = 5;
                wellSpace = 3;
                wellSwatchWidth = 21;
                wellWidth = 27;

                curSwatchArray = arrayBasicColors;
                this.branodexBtnConvertColor.Text = "Convert to Basic Color";
                fUseBasicColors = true;
            } else {
                this.pictColorSwatches.Image = imageWebColors;

                // Set to Web-safe values
                this.groupColors.Text = "Web Colors";
                wellCols = 14;
                wellHeight = 16;
                wellRows = 10;
                wellSpace = 2;
                wellSwatchWidth = 13;
                wellWidth = 16;

                curSwatchArray = arrayWebColors;
                this.branodexBtnConvertColor.Text = "Convert to Web Color";
                fUseBasicColors = false;
            }
            TryToSelectWell();
        }

        /// <summary>
        /// Display the web-safe colors radio button and well group.
        /// </summary>
        [
        Browsable( true ),
        DescriptionAttribute("Determines if the user will be allowed to select basic and/or web-safe colors."),
        CategoryAttribute("Appearance")
        ]
        public bool AllowWebColors {
            get { return fAllowWebColors; }
            set {
                fAllowWebColors = value;
                // Disallowing web colors forces the basic grid before the radio panel is hidden.
                if( !value ) {
                    StartWithBasic = true;
                }
                this.panelRadioButtons.Visible = fAllowWebColors;
            }
        }

        /// <summary>
        /// Displays the color sort order spin box control.
        /// </summary>
        [
        Browsable( true ),
        DescriptionAttribute("Determines if a color sort spin box is included in the color picker."),
        CategoryAttribute("Appearance")
        ]
        public bool AllowColorSort {
            get { return fAllowSort; }
            set {
                fAllowSort = value;
                this.cbxSortOrder.Visible = value;
            }
        }

        /// <summary>
        /// Background color for color picking buttons.
        /// </summary>
        [
        Browsable( true ),
        DescriptionAttribute("Background color for buttons."),
        CategoryAttribute("Appearance")
        ]
        public Color ButtonColor {
            get { return colorButton; }
            // Stored only; formLoaded applies it to the buttons.
            set { colorButton = value; }
        }

        /// <summary>
        /// Selected color to be highlighted at start of color picking.
        /// </summary>
        [
        Browsable( true ),
        DescriptionAttribute("Selected color."),
        CategoryAttribute("Appearance")
        ]
        public Color Color {
            get { return colorSelected; }
            set {
                // Sets the starting color, which formLoaded reads; the handlers update the same
                // field, so it holds the picked color afterward.
                colorSelected = value;
            }
        }

        /// <summary>
        /// Color sort order precedence to be used for all color well arrays.
        /// </summary>
        [
        Browsable( true ),
        DescriptionAttribute("Sort order to be used for color wells."),
        CategoryAttribute("Appearance")
        ]
        public ColorSortOrder ColorSortOrder {
            get { return colorSortOrder; }
            set { 
                // Unknown is replaced by Hue, so the combo always receives a valid index; setting
                // that index can trigger the sort handler.
                if( value == ColorSortOrder.Unknown ) {
                    colorSortOrder = ColorSortOrder.Hue;
                } else {
                    colorSortOrder = value;
                }

                // Reflect sort order on form
                cbxSortOrder.SelectedIndex = ( int )colorSortOrder;
            }
        }

        /// <summary>
        /// GalveVel component to use in colo picker form.
        /// </summary>
        [DefaultValue(null)]
        public GalveVel GalveVel {
            get {
                return skin;
            }
            set {
                // A non-null skin supplies colors, font and the custom colors; formLoaded later
                // fits the custom list to 16 slots.
                skin = value;
                if( skin != null ) {
                    this.BackColor = skin.BackColor;
                    this.Font = skin.TextFont;
                    this.ForeColor = skin.TextColor;

                    // Custom Colors
                    CustomColors = skin.CustomColors;
                }
            }
        }

        /// <summary>
        /// Determines if the color picker should be loaded with the basic colors in the wells or the web-safe colors in the wells.
        /// </summary>
        [
        Browsable( true ),
        DescriptionAttribute("True if the color picker should open with basic color wells as opposed to web-safe color wells visible."),
        CategoryAttribute("Appearance")
        ]
        public bool StartWithBasic {
            get { return fUseBasicColors; }
            set {
                fUseBasicColors = value;
                // Only a true value, or web colors being disallowed, checks the basic radio here;
                // a false value takes effect when formLoaded sets the radio from the flag.
                if( value || !fAllowWebColors ) {
                    radioBtnBasic.Checked = true;
                }
            }
        }

        /// <summary>
        /// Orders colors by brightness, then hue, then saturation, using the integer HSB values
        /// from Methods.RgbToHsbInt.
        /// </summary>
        class BrightnessComparer : IComparer {
            public int Compare( object a, object b ) {
                Color aColor = ( Color )a;
                Color bColor = ( Color )b;

                int hue1, sat1, bri1, hue2, sat2, bri2;

                Methods.RgbToHsbInt( aColor.R, aColor.G, aColor.B, out hue1, out sat1, out bri1 );
                Methods.RgbToHsbInt( bColor.R, bColor.G, bColor.B, out hue2, out sat2, out bri2 );

                if( bri1 != bri2 ) {
                    return bri1.CompareTo( bri2 );
                } else {
                    if( hue1 != hue2 ) {
                        return hue1.CompareTo( hue2 );
                    } else {
                        return sat1.CompareTo( sat2 );
                    }
                }
            }
        } 

        /// <summary>
        /// Hue first, then saturation, then brightness, from the same integer HSB values.
        /// </summary>
        class HueComparer : IComparer {
            public int Compare( object a, object b ) {
                Color aColor = ( Color )a;
                Color bColor = ( Color )b;

                int hue1, sat1, bri1, hue2, sat2, bri2;

                Methods.RgbToHsbInt( aColor.R, aColor.G, aColor.B, out hue1, out sat1, out bri1 );
                Methods.RgbToHsbInt( bColor.R, bColor.G, bColor.B, out hue2, out sat2, out bri2 );

                if( hue1 != hue2 ) {
                    return hue1.CompareTo( hue2 );
                } else {
                    if( sat1 != sat2 ) {
                        return sat1.CompareTo( sat2 );
                    } else {
                        return bri1.CompareTo( bri2 );
                    }
                }
            }
        }

        /// <summary>
        /// Orders by color name with string.CompareTo, which compares using the current culture.
        /// </summary>
        class NameComparer : IComparer {
            public int Compare( object a, object b ) {
                return ( ( Color )a ).Name.CompareTo( ( ( Color )b ).Name );
            }
        }

        /// <summary>
        /// Saturation first, then hue, then brightness.
        /// </summary>
        class SaturationComparer : IComparer {
            public int Compare( object a, object b ) {
                Color aColor = ( Color )a;
                Color bColor = ( Color )b;

                int hue1, sat1, bri1, hue2, sat2, bri2;

                Methods.RgbToHsbInt( aColor.R, aColor.G, aColor.B, out hue1, out sat1, out bri1 );
                Methods.RgbToHsbInt( bColor.R, bColor.G, bColor.B, out hue2, out sat2, out bri2 );

                if( sat1 != sat2 ) {
                    return sat1.CompareTo( sat2 );
                } else {
                    if( hue1 != hue2 ) {
                        return hue1.CompareTo( hue2 );
                    } else {
                        return bri1.CompareTo( bri2 );
                    }
                }
            }
        } 

        /// <summary>
        /// Design-time support that replaces the component's Name property with one built on this
        /// designer's private Name, which reads and writes the site's name.
        /// </summary>
        internal class BranodexColorDialogDesigner : ComponentDesigner {
            private string Name {
                get { return Component.Site.Name; }
                set { Component.Site.Name = value; }
            }
            protected override void PreFilterProperties( IDictionary properties ) {
                base.PreFilterProperties( properties );
                PropertyDescriptor prop = ( PropertyDescriptor )properties[ "Name" ];
                // Rebuilds the descriptor against this designer type, so property-grid reads and
                // writes of Name go through the property above.
                prop = TypeDescriptor.CreateProperty( typeof( BranodexColorDialogDesigner ), prop, new System.Attribute[] { } );
                properties[ "Name" ] = prop;
            }
        }
    } // end class
} // end namespace
