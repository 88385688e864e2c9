/*
 * Implements a modal color-picker form whose one current color is held in rValue/gValue/bValue and
 * colorSelected, and mirrored as the hue/saturation crosshair xPos (1..240), yPos (1..200) and the
 * brightness level vPos (1..200). Every input path (the color field, the shade strip or its
 * pointer, the RGB boxes, or a palette or custom well) first sets one side of that state. It then
 * converts to the other side with UpdateRgbTextFromPos or UpdatePosFromRgb and calls RefreshAll to
 * redraw and to re-find a matching palette well. All palettes, strips and wells are private
 * bitmaps painted pixel by pixel, with focus and selection rings drawn straight into them.
 * formLoaded must run before any interaction, because it applies the public properties, pads
 * CustomColors to sixteen and builds every bitmap.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace QuasaVan.Tools
{
   /// <summary>
   /// The Designer attribute attaches the nested designer, which changes how the form's Name
   /// appears in the property grid.
   /// </summary>
   [DefaultEvent("Click"), ToolboxItem(true), DesignTimeVisible(true), ToolboxBitmap(typeof(BranodexColorPicker),"Dialogs.BranodexColorPicker.ico"), Designer(typeof(BranodexColorPicker.BranodexColorDialogDesigner))]
   public class BranodexColorPicker : System.Windows.Forms.Form
   {
      /// <summary>
      /// Component designer that routes the design-time "Name" property through its own Name, which
      /// reads and writes the site name of the component it designs.
      /// </summary>
      internal class BranodexColorDialogDesigner : System.ComponentModel.Design.ComponentDesigner
      {
         /// <summary>
         /// Shadow property reached through the descriptor that PreFilterProperties builds; it
         /// reads and writes Component.Site.Name, so it needs a sited component.
         /// </summary>
         private string Name
         {
            get 
            { 
               return Component.Site.Name;
            }
            set 
            { 
               Component.Site.Name = value; 
            }
         }

         /// <summary>
         /// Runs after the base designer has filled the property table, so the "Name" entry is
         /// there to be replaced.
         /// </summary>
         protected override void PreFilterProperties(IDictionary properties)
         {
            base.PreFilterProperties(properties);
            PropertyDescriptor propDesc = (PropertyDescriptor) properties["Name"];
            // Builds a descriptor bound to BranodexColorDialogDesigner that keeps the original
            // descriptor's attributes, so the grid edits the designer's Name instead of the
            // form's.
            propDesc = TypeDescriptor.CreateProperty(typeof(BranodexColorDialogDesigner), propDesc);
            properties["Name"] = propDesc;
         }
      }

      /// <summary>
      /// Sort order requested for the palettes; SortColors compares it with prevColorSortOrder to
      /// skip work.
      /// </summary>
      ColorSortOrder colorSortOrder = ColorSortOrder.Hue;
      /// <summary>
      /// Starts as Unknown so that the first SortColors call never matches it and always sorts.
      /// </summary>
      ColorSortOrder prevColorSortOrder = ColorSortOrder.Unknown;
      /// <summary>
      /// Working copy of colorsBasic that SortColors reorders, so colorsBasic keeps its declared
      /// order.
      /// </summary>
      Color[] arrayBasicColors = new Color[40];
      /// <summary>
      /// Filled by the constructor with non-system, non-transparent known colors, 140 at most, and
      /// drawn as a 14 by 10 grid.
      /// </summary>
      Color[] arrayWebColors = new Color[140];
      /// <summary>
      /// Button background used by SetButtonColor, and only when no skin is set at load.
      /// </summary>
      Color colorButton = Color.FromKnownColor(KnownColor.Control);
      /// <summary>
      /// The chosen color that the Color property returns; TryToSelectWell uses its ARGB value to
      /// find a matching palette well.
      /// </summary>
      Color colorSelected = Color.SkyBlue;
      /// <summary>
      /// Forty palette colors laid out row by row as 5 rows of 8; DrawBasicColorsImage places index
      /// row*8+col.
      /// </summary>
      Color[] colorsBasic = new Color[]{
                                          Color.Black,
                                          Color.Brown,
                                          Color.DarkOliveGreen,
                                          Color.DarkGreen,
                                          Color.Teal,
                                          Color.DarkBlue,
                                          Color.Indigo,
                                          Color.DimGray,

                                          Color.Maroon,
                                          Color.SaddleBrown,
                                          Color.Olive,
                                          Color.Green,
                                          Color.Purple,
                                          Color.Blue,
                                          Color.SteelBlue,
                                          Color.Gray,

                                          Color.Red,
                                          Color.Orange,
                                          Color.Lime,
                                          Color.SeaGreen,
                                          Color.Aqua,
                                          Color.LightBlue,
                                          Color.Violet,
                                          Color.DarkGray,

                                          Color.Pink,
                                          Color.Gold,
                                          Color.Yellow,
                                          Color.LawnGreen,
                                          Color.Turquoise,
                                          Color.DeepSkyBlue,
                                          Color.Plum,
                                          Color.LightGray,

                                          Color.Navy,
                                          Color.Tan,
                                          Color.PaleGoldenrod,
                                          Color.PaleGreen,
                                          Color.PaleTurquoise,
                                          Color.SkyBlue,
                                          Color.Thistle,
                                          Color.White
                                       };
      /// <summary>
      /// Sixteen custom slots, shown as 2 rows of 8. A slot whose ARGB equals white counts as empty
      /// to UpdateUI and btnAddCustomClick, and formLoaded cuts or pads this array to exactly 16.
      /// </summary>
      public Color[] CustomColors = new Color[]{
                                                  Color.White,
                                                  Color.White,
                                                  Color.White,
                                                  Color.White,
                                                  Color.White,
                                                  Color.White,
                                                  Color.White,
                                                  Color.White,

                                                  Color.White,
                                                  Color.White,
                                                  Color.White,
                                                  Color.White,
                                                  Color.White,
                                                  Color.White,
                                                  Color.White,
                                                  Color.White,
                                               };
      /// <summary>
      /// Orders by integer brightness, then hue, then saturation, all ascending. sB holds the first
      /// color's saturation and sA the second's, so the final CompareTo also sorts saturation
      /// ascending.
      /// </summary>
      private class BrightnessComparer : IComparer
      {
         /// <summary>
         /// Casts both arguments to Color, so the comparer only suits the Color arrays that
         /// SortColors passes in.
         /// </summary>
         public int Compare(object a,object b)
         {
            int hA,sB,bA,hB,sA,bB;

            Color x = (Color) a;
            Color y = (Color) b;

            Methods.RgbToHsbInt(x.R,x.G,x.B,out hA,out sB,out bA);
            Methods.RgbToHsbInt(y.R,y.G,y.B,out hB,out sA,out bB);

            if (bA != bB) 
               return (bA.CompareTo(bB));
            if (hA != hB) 
               return (hA.CompareTo(hB));
            return (sB.CompareTo(sA));
         }
      }
      /// <summary>
      /// Orders by hue, then saturation, then brightness, all ascending, from the integer HSB
      /// values of each color.
      /// </summary>
      private class HueComparer : IComparer
      {
         public int Compare(object a,object b)
         {
            int hA,sB,bA,hB,sA,bB;

            Color c1 = (Color) a;
            Color c2 = (Color) b;

            Methods.RgbToHsbInt(c1.R,c1.G,c1.B,out hA,out sB,out bA);
            Methods.RgbToHsbInt(c2.R,c2.G,c2.B,out hB,out sA,out bB);

            if (hA != hB) 
               return (hA.CompareTo(hB));
            if (sB != sA) 
               return (sB.CompareTo(sA));
            return (bA.CompareTo(bB));
         }
      }
      /// <summary>
      /// Orders by Color.Name with string.CompareTo, which is a culture-aware comparison.
      /// </summary>
      private class NameComparer : IComparer
      {
         public int Compare(object a,object b)
         {
            Color c1 = (Color) a;
            Color c2 = (Color) b;
            return c1.Name.CompareTo(c2.Name);
         }
      }
      /// <summary>
      /// Orders by saturation, then hue, then brightness, all ascending.
      /// </summary>
      private class SaturationComparer : IComparer
      {
         public int Compare(object a,object b)
         {
            int hA,sB,bA,hB,sA,bB;

            Color c1 = (Color) a;
            Color c2 = (Color) b;

            Methods.RgbToHsbInt(c1.R,c1.G,c1.B,out hA,out sB,out bA);
            Methods.RgbToHsbInt(c2.R,c2.G,c2.B,out hB,out sA,out bB);

            if (sB != sA) 
               return (sB.CompareTo(sA));
            if (hA != hB) 
               return (hA.CompareTo(hB));

            return (bA.CompareTo(bB));
         }
      }

      private bool fAllowSort = true;
      private bool fAllowWebColors = true;
      /// <summary>
      /// True while pictColors has input focus; the crosshair is then drawn in black instead of
      /// silver.
      /// </summary>
      private bool fColorsHasFocus;
      /// <summary>
      /// True while the shade strip or its pointer has input focus; DrawPointerImage then paints
      /// the pointer black instead of silver.
      /// </summary>
      private bool fPointerHasFocus;
      /// <summary>
      /// Set by mouse-down on the color field and cleared on mouse-up, so mouse moves only drag the
      /// crosshair while the button is held.
      /// </summary>
      private bool fMouseDown;
      /// <summary>
      /// Same drag flag for the brightness pointer.
      /// </summary>
      private bool fPtrMouseDown;
      /// <summary>
      /// True while the basic palette is in use; read at load to pick the swatch array and image.
      /// </summary>
      private bool fUseBasicColors = true;

      /// <summary>
      /// Index of the custom well under the mouse that shows a raised focus ring, or -1.
      /// </summary>
      int customWellFocused = -1;
      /// <summary>
      /// Index of the selected custom well, or -1; while it is -1 UpdateUI may enable the Add
      /// button.
      /// </summary>
      int customWellSelected = -1;

      private char[]   hexDigits = {
                                     '0','1','2','3','4','5','6','7',
                                     '8','9','A','B','C','D','E','F'
                                  };

      /// <summary>
      /// Palette whose wells are on screen (arrayBasicColors or arrayWebColors); stays null until
      /// formLoaded or radioBtnBasicChange sets it.
      /// </summary>
      private Color[]  curSwatchArray;
      /// <summary>
      /// 226x161 holds the 8x5 basic grid: the last swatch ends at 7*27+3+21 = 213 across and
      /// 4*30+3+21 = 144 down.
      /// </summary>
      Bitmap imageBasicColors = new Bitmap(226,161);
      /// <summary>
      /// One pixel per field position: column xPos-1 and row yPos-1 for xPos 1..240 and yPos
      /// 1..200.
      /// </summary>
      Bitmap imageColors	    = new Bitmap(240,200);
      Bitmap imageCustomColors= new Bitmap(256,40);
      /// <summary>
      /// One row per brightness step, row y showing brightness (200-y)/2.
      /// </summary>
      Bitmap imageShades	    = new Bitmap(16,200);
      Bitmap imageWebColors   = new Bitmap(226,161);
      /// <summary>
      /// 217 rows leave room for the 17-row pointer drawn at top row 200-vPos, which reaches row
      /// 215 when vPos is 1.
      /// </summary>
      Bitmap imageShadePtr    = new Bitmap(9,217);

      private GalveVel skin;

      /// <summary>
      /// Top row of the pointer last drawn, so DrawPointerImage can erase it before drawing the new
      /// one.
      /// </summary>
      int   lastYforPtr;

      private BranodexPictureBox pictColors;
      private System.Windows.Forms.Panel panelCustom;
      private System.Windows.Forms.PictureBox pictColorSample;
      private BranodexPictureBox pictShades;
      private System.Windows.Forms.Label labelRed;
      private System.Windows.Forms.Label label2;
      private System.Windows.Forms.Label label3;
      private System.Windows.Forms.TextBox textBoxRed;
      private System.Windows.Forms.TextBox textBoxGreen;
      private System.Windows.Forms.TextBox textBoxBlue;
   
      private System.Windows.Forms.RadioButton radioBtnBasic;
      private System.Windows.Forms.RadioButton radioButton2;
      private System.Windows.Forms.Label label1;
      private System.Windows.Forms.GroupBox groupColors;
      private BranodexPictureBox pictColorSwatches;
      private System.Windows.Forms.GroupBox groupCustom;
      private System.Windows.Forms.Label label4;
      private System.Windows.Forms.Panel panelRadioButtons;
      private System.Windows.Forms.ToolTip toolTipSwatches;
      private BranodexButton branodexBtnConvertColor;
      private BranodexButton btnOK;
      private BranodexButton btnCancel;
      private BranodexPictureBox pictCustomSwatches;
      private BranodexButton btnAddCustom;
      private BranodexButton btnRemoveCustom;
      private BranodexPictureBox pictPointer;
      private System.Windows.Forms.Panel panelSwatches;
      private System.Windows.Forms.Panel panelCustomSwatches;
      private System.Windows.Forms.Label label5;
      private System.Windows.Forms.ComboBox cbxSortOrder;
   
      /// <summary>
      /// Hue axis of the color field, 1..240; hue is (xPos/2)*3, so 240 gives 360.
      /// </summary>
      private int xPos   = 120;
      /// <summary>
      /// Saturation axis, 1..200; saturation is yPos/2.
      /// </summary>
      private int yPos   = 100;
      /// <summary>
      /// Brightness level, 1..200; brightness is vPos/2, and the shade row and pointer sit at
      /// 200-vPos.
      /// </summary>
      private int vPos   = 100;
      /// <summary>
      /// Channel values 0..255 that hold the current color; the sample box and the RGB text boxes
      /// show these, not colorSelected.
      /// </summary>
      private int rValue = 128;
      private int gValue = 128;
      private int bValue = 128;

      /// <summary>
      /// Well geometry for the palette on screen. These defaults match the basic palette, and
      /// radioBtnBasicChange sets the 14 by 10 web layout.
      /// </summary>
      private int   wellCols = 8;
      private int   wellHeight = 30;
      private int   wellRows = 5;
      /// <summary>
      /// Selected palette well with a sunken ring, or -1.
      /// </summary>
      private int   wellSelected = -1;
      /// <summary>
      /// Hovered palette well with a raised ring, or -1.
      /// </summary>
      private int   wellFocused  = -1;
      private int   wellSpace = 3;
      private int   wellSwatchWidth = 21;
      private int   wellWidth = 27;

      string ERR_CUSTOMCOLOREXISTS = "Current color already in custom colors.\n\nDo you want to add it again?";
      string ERR_NOCUSTOMSLOTSOPEN = "No available custom slots. Please select\nand then remove some custom color.";
      string TIT_CUSTOMCOLOREXISTS = "Color Already Custom";
      string TIT_NOCUSTOMSLOTSOPEN = "Cannot Add Custom Color";

      private System.ComponentModel.IContainer components;
	  
      /// <summary>
      /// Fills the web palette from the KnownColor enumeration. Rejecting system colors and
      /// zero-alpha colors keeps Transparent and theme colors out, and the break at 140 stops
      /// writes past the array's end.
      /// </summary>
      public BranodexColorPicker()
      {
         InitializeComponent();
         Array knownColors = System.Enum.GetValues(typeof(System.Drawing.KnownColor));
         int idx = 0;
         foreach (System.Drawing.KnownColor enumColor in knownColors)
         {
            
                Color color = System.Drawing.Color.FromKnownColor(enumColor);
                if (!color.IsSystemColor)
                {
                    if (color.A > 0)
                    {
                        arrayWebColors[idx++] = color;
                        if (idx >= 140)
                            break;
                    }
                }
           }
         // Copies the basic colors so that sorting reorders only the working copy.
         Array.Copy(colorsBasic,arrayBasicColors,colorsBasic.Length);
      }


      /// <summary>
      /// Lets a designer container own the form, so disposing the container also disposes it.
      /// </summary>
      public BranodexColorPicker(IContainer container) : this()
      {
         container.Add(this);
      }

      /// <summary>
      /// Clean up any resources being used.
      /// </summary>
      protected override void Dispose( bool disposing )
      {
         // Only managed cleanup here: components holds the tooltip, and the bitmaps go after the
         // controls that show them.
         if( disposing )
         {
            if(components != null)
            {
               components.Dispose();
            }
         }
         base.Dispose( disposing );
         if( disposing )
         {
            imageBasicColors.Dispose();
            imageColors.Dispose();
            imageCustomColors.Dispose();
            imageShades.Dispose();
            imageWebColors.Dispose();
            imageShadePtr.Dispose();
         }
      }

      #region Component Designer generated code
      /// <summary>
      /// Required method for Designer support - do not modify 
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         this.components = new System.ComponentModel.Container();
         System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(BranodexColorPicker));
         this.pictColors = new QuasaVan.Tools.BranodexPictureBox();
         this.pictShades = new QuasaVan.Tools.BranodexPictureBox();
         this.panelCustom = new System.Windows.Forms.Panel();
         this.groupCustom = new System.Windows.Forms.GroupBox();
         this.label5 = new System.Windows.Forms.Label();
         this.panelCustomSwatches = new System.Windows.Forms.Panel();
         this.pictCustomSwatches = new QuasaVan.Tools.BranodexPictureBox();
         this.pictPointer = new QuasaVan.Tools.BranodexPictureBox();
         this.btnRemoveCustom = new QuasaVan.Tools.BranodexButton();
         this.btnAddCustom = new QuasaVan.Tools.BranodexButton();
         this.textBoxBlue = new System.Windows.Forms.TextBox();
         this.textBoxGreen = new System.Windows.Forms.TextBox();
         this.textBoxRed = new System.Windows.Forms.TextBox();
         this.label3 = new System.Windows.Forms.Label();
         this.label2 = new System.Windows.Forms.Label();
         this.labelRed = new System.Windows.Forms.Label();
         this.pictColorSample = new System.Windows.Forms.PictureBox();
         this.groupColors = new System.Windows.Forms.GroupBox();
         this.panelSwatches = new System.Windows.Forms.Panel();
         this.pictColorSwatches = new QuasaVan.Tools.BranodexPictureBox();
         this.radioBtnBasic = new System.Windows.Forms.RadioButton();
         this.radioButton2 = new System.Windows.Forms.RadioButton();
         this.label1 = new System.Windows.Forms.Label();
         this.label4 = new System.Windows.Forms.Label();
         this.panelRadioButtons = new System.Windows.Forms.Panel();
         this.toolTipSwatches = new System.Windows.Forms.ToolTip(this.components);
         this.branodexBtnConvertColor = new QuasaVan.Tools.BranodexButton();
         this.btnOK = new QuasaVan.Tools.BranodexButton();
         this.btnCancel = new QuasaVan.Tools.BranodexButton();
         this.cbxSortOrder = new System.Windows.Forms.ComboBox();
         this.panelCustom.SuspendLayout();
         this.groupCustom.SuspendLayout();
         this.panelCustomSwatches.SuspendLayout();
         this.groupColors.SuspendLayout();
         this.panelSwatches.SuspendLayout();
         this.panelRadioButtons.SuspendLayout();
         this.SuspendLayout();
         // 
         // pictColors
         // 
         this.pictColors.CaptureArrowKeys = true;
         this.pictColors.Image = null;
         this.pictColors.Location = new System.Drawing.Point(8, 20);
         this.pictColors.Name = "pictColors";
         this.pictColors.Size = new System.Drawing.Size(240, 200);
         this.pictColors.TabIndex = 4;
         this.pictColors.Enter += new System.EventHandler(this.pictColorsFocusChange);
         this.pictColors.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictColorsMouseUp);
         this.pictColors.Paint += new System.Windows.Forms.PaintEventHandler(this.pictColorsPaint);
         this.pictColors.KeyDown += new System.Windows.Forms.KeyEventHandler(this.pictColorsKeyDown);
         this.pictColors.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictColorsMouseMove);
         this.pictColors.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictColorsMouseDown);
         this.pictColors.Leave += new System.EventHandler(this.pictColorsLeave);
         // 
         // pictShades
         // 
         this.pictShades.CaptureArrowKeys = true;
         this.pictShades.Image = null;
         this.pictShades.Location = new System.Drawing.Point(252, 20);
         this.pictShades.Name = "pictShades";
         this.pictShades.Size = new System.Drawing.Size(16, 200);
         this.pictShades.TabIndex = 6;
         this.pictShades.Enter += new System.EventHandler(this.pictShadesEnter);
         this.pictShades.KeyDown += new System.Windows.Forms.KeyEventHandler(this.pictShadesKeyDown);
         this.pictShades.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictShadesMouseDown);
         this.pictShades.Leave += new System.EventHandler(this.pictShadesLeave);
         // 
         // panelCustom
         // 
         this.panelCustom.Controls.Add(this.groupCustom);
         this.panelCustom.Dock = System.Windows.Forms.DockStyle.Right;
         this.panelCustom.Location = new System.Drawing.Point(244, 0);
         this.panelCustom.Name = "panelCustom";
         this.panelCustom.Size = new System.Drawing.Size(284, 338);
         this.panelCustom.TabIndex = 7;
         // 
         // groupCustom
         // 
         this.groupCustom.Controls.Add(this.label5);
         this.groupCustom.Controls.Add(this.panelCustomSwatches);
         this.groupCustom.Controls.Add(this.pictPointer);
         this.groupCustom.Controls.Add(this.btnRemoveCustom);
         this.groupCustom.Controls.Add(this.btnAddCustom);
         this.groupCustom.Controls.Add(this.textBoxBlue);
         this.groupCustom.Controls.Add(this.pictShades);
         this.groupCustom.Controls.Add(this.textBoxGreen);
         this.groupCustom.Controls.Add(this.pictColors);
         this.groupCustom.Controls.Add(this.textBoxRed);
         this.groupCustom.Controls.Add(this.label3);
         this.groupCustom.Controls.Add(this.label2);
         this.groupCustom.Controls.Add(this.labelRed);
         this.groupCustom.Dock = System.Windows.Forms.DockStyle.Fill;
         this.groupCustom.Location = new System.Drawing.Point(0, 0);
         this.groupCustom.Name = "groupCustom";
         this.groupCustom.Size = new System.Drawing.Size(284, 338);
         this.groupCustom.TabIndex = 0;
         this.groupCustom.TabStop = false;
         this.groupCustom.Text = "Custom Color Picker";
         // 
         // label5
         // 
         this.label5.Location = new System.Drawing.Point(8, 260);
         this.label5.Name = "label5";
         this.label5.Size = new System.Drawing.Size(56, 36);
         this.label5.TabIndex = 24;
         this.label5.Text = "Custom Colors:";
         // 
         // panelCustomSwatches
         // 
         this.panelCustomSwatches.Controls.Add(this.pictCustomSwatches);
         this.panelCustomSwatches.Location = new System.Drawing.Point(71, 259);
         this.panelCustomSwatches.Name = "panelCustomSwatches";
         this.panelCustomSwatches.Size = new System.Drawing.Size(202, 42);
         this.panelCustomSwatches.TabIndex = 23;
         // 
         // pictCustomSwatches
         // 
         this.pictCustomSwatches.CaptureArrowKeys = true;
         this.pictCustomSwatches.Image = null;
         this.pictCustomSwatches.Location = new System.Drawing.Point(0, 0);
         this.pictCustomSwatches.Name = "pictCustomSwatches";
         this.pictCustomSwatches.Size = new System.Drawing.Size(200, 40);
         this.pictCustomSwatches.TabIndex = 18;
         this.pictCustomSwatches.Enter += new System.EventHandler(this.pickCustomSwatchesEnter);
         this.pictCustomSwatches.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictCustomSwatchesMouseUp);
         this.pictCustomSwatches.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictCustomSwatchesMouseUp);
         this.pictCustomSwatches.KeyDown += new System.Windows.Forms.KeyEventHandler(this.pictCustomSwatchesKeyDown);
         this.pictCustomSwatches.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictCustomSwatchesMouseMove);
         this.pictCustomSwatches.MouseLeave += new System.EventHandler(this.pictCustomSwatchesMouseLeave);
         this.pictCustomSwatches.Leave += new System.EventHandler(this.pictCustomSwatchesLeave);
         // 
         // pictPointer
         // 
         this.pictPointer.CaptureArrowKeys = true;
         this.pictPointer.Image = null;
         this.pictPointer.Location = new System.Drawing.Point(268, 12);
         this.pictPointer.Name = "pictPointer";
         this.pictPointer.Size = new System.Drawing.Size(9, 216);
         this.pictPointer.TabIndex = 22;
         this.pictPointer.Enter += new System.EventHandler(this.pictPointerEnter);
         this.pictPointer.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictPointerMouseUp);
         this.pictPointer.KeyDown += new System.Windows.Forms.KeyEventHandler(this.pictShadesKeyDown);
         this.pictPointer.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictPointerMouseMove);
         this.pictPointer.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictPointerMouseDown);
         this.pictPointer.Leave += new System.EventHandler(this.pictPointerLeave);
         // 
         // btnRemoveCustom
         // 
         this.btnRemoveCustom.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
         this.btnRemoveCustom.BorderColor = System.Drawing.Color.Black;
         this.btnRemoveCustom.DisabledColor = System.Drawing.Color.FromArgb(((System.Byte)(180)), ((System.Byte)(177)), ((System.Byte)(163)));
         this.btnRemoveCustom.DropArrowImage = ((System.Drawing.Image)(resources.GetObject("btnRemoveCustom.DropArrowImage")));
         this.btnRemoveCustom.FlatStyle = QuasaVan.Tools.BranodexFlatStyle.ThreeD;
         this.btnRemoveCustom.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F);
         this.btnRemoveCustom.HighlightColor = System.Drawing.Color.LightGray;
         this.btnRemoveCustom.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
         this.btnRemoveCustom.Location = new System.Drawing.Point(132, 308);
         this.btnRemoveCustom.Name = "btnRemoveCustom";
         this.btnRemoveCustom.Orientation = QuasaVan.Tools.Orientation.Vertical;
         this.btnRemoveCustom.Size = new System.Drawing.Size(148, 24);
         this.btnRemoveCustom.Style = QuasaVan.Tools.BranodexButtonStyle.PushButton;
         this.btnRemoveCustom.TabIndex = 21;
         this.btnRemoveCustom.Text = "Remove Custom Color";
         this.btnRemoveCustom.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
         this.btnRemoveCustom.TextPadding.Bottom = 0;
         this.btnRemoveCustom.TextPadding.Left = 0;
         this.btnRemoveCustom.TextPadding.Right = 0;
         this.btnRemoveCustom.TextPadding.Top = 0;
         this.btnRemoveCustom.Click += new System.EventHandler(this.btnRemoveCustomClick);
         // 
         // btnAddCustom
         // 
         this.btnAddCustom.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
         this.btnAddCustom.BorderColor = System.Drawing.Color.Black;
         this.btnAddCustom.DisabledColor = System.Drawing.Color.FromArgb(((System.Byte)(180)), ((System.Byte)(177)), ((System.Byte)(163)));
         this.btnAddCustom.DropArrowImage = ((System.Drawing.Image)(resources.GetObject("btnAddCustom.DropArrowImage")));
         this.btnAddCustom.FlatStyle = QuasaVan.Tools.BranodexFlatStyle.ThreeD;
         this.btnAddCustom.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F);
         this.btnAddCustom.HighlightColor = System.Drawing.Color.LightGray;
         this.btnAddCustom.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
         this.btnAddCustom.Location = new System.Drawing.Point(4, 308);
         this.btnAddCustom.Name = "btnAddCustom";
         this.btnAddCustom.Orientation = QuasaVan.Tools.Orientation.Vertical;
         this.btnAddCustom.Size = new System.Drawing.Size(124, 24);
         this.btnAddCustom.Style = QuasaVan.Tools.BranodexButtonStyle.PushButton;
         this.btnAddCustom.TabIndex = 19;
         this.btnAddCustom.Text = "Add Custom Color";
         this.btnAddCustom.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
         this.btnAddCustom.TextPadding.Bottom = 0;
         this.btnAddCustom.TextPadding.Left = 0;
         this.btnAddCustom.TextPadding.Right = 0;
         this.btnAddCustom.TextPadding.Top = 0;
         this.btnAddCustom.Click += new System.EventHandler(this.btnAddCustomClick);
         // 
         // textBoxBlue
         // 
         this.textBoxBlue.Location = new System.Drawing.Point(236, 232);
         this.textBoxBlue.Name = "textBoxBlue";
         this.textBoxBlue.Size = new System.Drawing.Size(40, 22);
         this.textBoxBlue.TabIndex = 17;
         this.textBoxBlue.Text = "";
         this.textBoxBlue.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxBlueValidate);
         // 
         // textBoxGreen
         // 
         this.textBoxGreen.Location = new System.Drawing.Point(144, 232);
         this.textBoxGreen.Name = "textBoxGreen";
         this.textBoxGreen.Size = new System.Drawing.Size(40, 22);
         this.textBoxGreen.TabIndex = 16;
         this.textBoxGreen.Text = "";
         this.textBoxGreen.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxGreenValidate);
         // 
         // textBoxRed
         // 
         this.textBoxRed.Location = new System.Drawing.Point(44, 232);
         this.textBoxRed.Name = "textBoxRed";
         this.textBoxRed.Size = new System.Drawing.Size(40, 22);
         this.textBoxRed.TabIndex = 15;
         this.textBoxRed.Text = "";
         this.textBoxRed.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxRedValidating);
         // 
         // label3
         // 
         this.label3.Location = new System.Drawing.Point(192, 232);
         this.label3.Name = "label3";
         this.label3.Size = new System.Drawing.Size(38, 23);
         this.label3.TabIndex = 14;
         this.label3.Text = "Blue:";
         this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
         // 
         // label2
         // 
         this.label2.Location = new System.Drawing.Point(92, 232);
         this.label2.Name = "label2";
         this.label2.Size = new System.Drawing.Size(48, 23);
         this.label2.TabIndex = 12;
         this.label2.Text = "Green:";
         this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
         // 
         // labelRed
         // 
         this.labelRed.Location = new System.Drawing.Point(4, 232);
         this.labelRed.Name = "labelRed";
         this.labelRed.Size = new System.Drawing.Size(36, 20);
         this.labelRed.TabIndex = 10;
         this.labelRed.Text = "Red:";
         this.labelRed.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
         // 
         // pictColorSample
         // 
         this.pictColorSample.Location = new System.Drawing.Point(80, 276);
         this.pictColorSample.Name = "pictColorSample";
         this.pictColorSample.Size = new System.Drawing.Size(156, 24);
         this.pictColorSample.TabIndex = 7;
         this.pictColorSample.TabStop = false;
         this.toolTipSwatches.SetToolTip(this.pictColorSample, "Custom");
         this.pictColorSample.Paint += new System.Windows.Forms.PaintEventHandler(this.pictColorSamplePaint);
         // 
         // groupColors
         // 
         this.groupColors.Controls.Add(this.panelSwatches);
         this.groupColors.Location = new System.Drawing.Point(4, 4);
         this.groupColors.Name = "groupColors";
         this.groupColors.Size = new System.Drawing.Size(234, 188);
         this.groupColors.TabIndex = 0;
         this.groupColors.TabStop = false;
         this.groupColors.Text = "Basic Colors";
         // 
         // panelSwatches
         // 
         this.panelSwatches.Controls.Add(this.pictColorSwatches);
         this.panelSwatches.Dock = System.Windows.Forms.DockStyle.Fill;
         this.panelSwatches.Location = new System.Drawing.Point(3, 18);
         this.panelSwatches.Name = "panelSwatches";
         this.panelSwatches.Size = new System.Drawing.Size(228, 167);
         this.panelSwatches.TabIndex = 0;
         // 
         // pictColorSwatches
         // 
         this.pictColorSwatches.CaptureArrowKeys = true;
         this.pictColorSwatches.Dock = System.Windows.Forms.DockStyle.Fill;
         this.pictColorSwatches.Image = null;
         this.pictColorSwatches.Location = new System.Drawing.Point(0, 0);
         this.pictColorSwatches.Name = "pictColorSwatches";
         this.pictColorSwatches.Size = new System.Drawing.Size(228, 167);
         this.pictColorSwatches.TabIndex = 0;
         this.toolTipSwatches.SetToolTip(this.pictColorSwatches, "abc");
         this.pictColorSwatches.Enter += new System.EventHandler(this.pictColorSwatchesEnter);
         this.pictColorSwatches.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictColorSwatchesMouseUp);
         this.pictColorSwatches.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictColorSwatchesMouseUp);
         this.pictColorSwatches.KeyDown += new System.Windows.Forms.KeyEventHandler(this.pictColorSwatchesKeyDown);
         this.pictColorSwatches.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictColorSwatchesMouseMove);
         this.pictColorSwatches.MouseLeave += new System.EventHandler(this.pictColorSwatchesMouseLeave);
         this.pictColorSwatches.Leave += new System.EventHandler(this.pictColorSwathcesLeave);
         // 
         // radioBtnBasic
         // 
         this.radioBtnBasic.Checked = true;
         this.radioBtnBasic.Location = new System.Drawing.Point(64, 0);
         this.radioBtnBasic.Name = "radioBtnBasic";
         this.radioBtnBasic.Size = new System.Drawing.Size(60, 24);
         this.radioBtnBasic.TabIndex = 1;
         this.radioBtnBasic.TabStop = true;
         this.radioBtnBasic.Text = "Basic";
         this.radioBtnBasic.CheckedChanged += new System.EventHandler(this.radioBtnBasicChange);
         // 
         // radioButton2
         // 
         this.radioButton2.Location = new System.Drawing.Point(132, 0);
         this.radioButton2.Name = "radioButton2";
         this.radioButton2.Size = new System.Drawing.Size(82, 24);
         this.radioButton2.TabIndex = 2;
         this.radioButton2.Text = "Web-safe";
         // 
         // label1
         // 
         this.label1.Location = new System.Drawing.Point(0, 0);
         this.label1.Name = "label1";
         this.label1.Size = new System.Drawing.Size(52, 23);
         this.label1.TabIndex = 0;
         this.label1.Text = "Colors:";
         this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
         // 
         // label4
         // 
         this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
         this.label4.Location = new System.Drawing.Point(8, 276);
         this.label4.Name = "label4";
         this.label4.Size = new System.Drawing.Size(60, 23);
         this.label4.TabIndex = 3;
         this.label4.Text = "COLOR:";
         this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
         // 
         // panelRadioButtons
         // 
         this.panelRadioButtons.Controls.Add(this.radioBtnBasic);
         this.panelRadioButtons.Controls.Add(this.radioButton2);
         this.panelRadioButtons.Controls.Add(this.label1);
         this.panelRadioButtons.Location = new System.Drawing.Point(0, 192);
         this.panelRadioButtons.Name = "panelRadioButtons";
         this.panelRadioButtons.Size = new System.Drawing.Size(236, 24);
         this.panelRadioButtons.TabIndex = 13;
         // 
         // toolTipSwatches
         // 
         this.toolTipSwatches.ShowAlways = true;
         // 
         // branodexBtnConvertColor
         // 
         this.branodexBtnConvertColor.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
         this.branodexBtnConvertColor.BorderColor = System.Drawing.Color.Black;
         this.branodexBtnConvertColor.DisabledColor = System.Drawing.Color.FromArgb(((System.Byte)(180)), ((System.Byte)(177)), ((System.Byte)(163)));
         this.branodexBtnConvertColor.DropArrowImage = ((System.Drawing.Image)(resources.GetObject("branodexBtnConvertColor.DropArrowImage")));
         this.branodexBtnConvertColor.FlatStyle = QuasaVan.Tools.BranodexFlatStyle.ThreeD;
         this.branodexBtnConvertColor.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F);
         this.branodexBtnConvertColor.HighlightColor = System.Drawing.Color.LightGray;
         this.branodexBtnConvertColor.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
         this.branodexBtnConvertColor.Location = new System.Drawing.Point(8, 246);
         this.branodexBtnConvertColor.Name = "branodexBtnConvertColor";
         this.branodexBtnConvertColor.Orientation = QuasaVan.Tools.Orientation.Vertical;
         this.branodexBtnConvertColor.Size = new System.Drawing.Size(228, 24);
         this.branodexBtnConvertColor.Style = QuasaVan.Tools.BranodexButtonStyle.PushButton;
         this.branodexBtnConvertColor.TabIndex = 2;
         this.branodexBtnConvertColor.Text = "Convert to Basic Color";
         this.branodexBtnConvertColor.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
         this.branodexBtnConvertColor.TextPadding.Bottom = 0;
         this.branodexBtnConvertColor.TextPadding.Left = 0;
         this.branodexBtnConvertColor.TextPadding.Right = 0;
         this.branodexBtnConvertColor.TextPadding.Top = 0;
         this.branodexBtnConvertColor.Click += new System.EventHandler(this.branodexBtnConvertColorClick);
         // 
         // btnOK
         // 
         this.btnOK.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
         this.btnOK.BorderColor = System.Drawing.Color.Black;
         this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
         this.btnOK.DisabledColor = System.Drawing.Color.FromArgb(((System.Byte)(180)), ((System.Byte)(177)), ((System.Byte)(163)));
         this.btnOK.DropArrowImage = ((System.Drawing.Image)(resources.GetObject("btnOK.DropArrowImage")));
         this.btnOK.FlatStyle = QuasaVan.Tools.BranodexFlatStyle.ThreeD;
         this.btnOK.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F);
         this.btnOK.HighlightColor = System.Drawing.Color.LightGray;
         this.btnOK.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
         this.btnOK.Location = new System.Drawing.Point(20, 308);
         this.btnOK.Name = "btnOK";
         this.btnOK.Orientation = QuasaVan.Tools.Orientation.Vertical;
         this.btnOK.Size = new System.Drawing.Size(92, 28);
         this.btnOK.Style = QuasaVan.Tools.BranodexButtonStyle.PushButton;
         this.btnOK.TabIndex = 4;
         this.btnOK.Text = "OK";
         this.btnOK.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
         this.btnOK.TextPadding.Bottom = 0;
         this.btnOK.TextPadding.Left = 0;
         this.btnOK.TextPadding.Right = 0;
         this.btnOK.TextPadding.Top = 0;
         // 
         // btnCancel
         // 
         this.btnCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
         this.btnCancel.BorderColor = System.Drawing.Color.Black;
         this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
         this.btnCancel.DisabledColor = System.Drawing.Color.FromArgb(((System.Byte)(180)), ((System.Byte)(177)), ((System.Byte)(163)));
         this.btnCancel.DropArrowImage = ((System.Drawing.Image)(resources.GetObject("btnCancel.DropArrowImage")));
         this.btnCancel.FlatStyle = QuasaVan.Tools.BranodexFlatStyle.ThreeD;
         this.btnCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F);
         this.btnCancel.HighlightColor = System.Drawing.Color.LightGray;
         this.btnCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
         this.btnCancel.Location = new System.Drawing.Point(132, 308);
         this.btnCancel.Name = "btnCancel";
         this.btnCancel.Orientation = QuasaVan.Tools.Orientation.Vertical;
         this.btnCancel.Size = new System.Drawing.Size(92, 28);
         this.btnCancel.Style = QuasaVan.Tools.BranodexButtonStyle.PushButton;
         this.btnCancel.TabIndex = 5;
         this.btnCancel.Text = "Cancel";
         this.btnCancel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
         this.btnCancel.TextPadding.Bottom = 0;
         this.btnCancel.TextPadding.Left = 0;
         this.btnCancel.TextPadding.Right = 0;
         this.btnCancel.TextPadding.Top = 0;
         // 
         // cbxSortOrder
         // 
         this.cbxSortOrder.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
         this.cbxSortOrder.Items.AddRange(new object[] {
                                                          "Sort by color brightness",
                                                          "Sort by color hue",
                                                          "Sort by color name",
                                                          "Sort by color saturation"});
         this.cbxSortOrder.Location = new System.Drawing.Point(8, 218);
         this.cbxSortOrder.Name = "cbxSortOrder";
         this.cbxSortOrder.Size = new System.Drawing.Size(228, 24);
         this.cbxSortOrder.TabIndex = 1;
         this.cbxSortOrder.SelectedIndexChanged += new System.EventHandler(this.cbxSortOrderIndexChanged);
         // 
         // BranodexColorPicker
         // 
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
         this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
         this.ClientSize = new System.Drawing.Size(528, 338);
         this.Controls.Add(this.cbxSortOrder);
         this.Controls.Add(this.btnCancel);
         this.Controls.Add(this.btnOK);
         this.Controls.Add(this.branodexBtnConvertColor);
         this.Controls.Add(this.panelRadioButtons);
         this.Controls.Add(this.label4);
         this.Controls.Add(this.groupColors);
         this.Controls.Add(this.panelCustom);
         this.Controls.Add(this.pictColorSample);
         this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
         this.MaximizeBox = false;
         this.MinimizeBox = false;
         this.Name = "BranodexColorPicker";
         this.ShowInTaskbar = false;
         this.Text = "BranodexColorPicker";
         this.Load += new System.EventHandler(this.formLoaded);
         this.panelCustom.ResumeLayout(false);
         this.groupCustom.ResumeLayout(false);
         this.panelCustomSwatches.ResumeLayout(false);
         this.groupColors.ResumeLayout(false);
         this.panelSwatches.ResumeLayout(false);
         this.panelRadioButtons.ResumeLayout(false);
         this.ResumeLayout(false);

      }

		#endregion

      /// <summary>
      /// Removes the sunken ring from the selected palette well and the selected custom well and
      /// resets both indexes. The erase must happen before the index goes to -1, since
      /// DrawWellSelected needs the index. UpdateUI then re-enables Add and disables Remove to
      /// match.
      /// </summary>
      private void ClearSelectedWell()
      {
         if (wellSelected >= 0)
         {
            DrawWellSelected(wellSelected,false);
            wellSelected = -1;
         }
         if (customWellSelected >= 0)
		   {
			   DrawCustomWellSelected(customWellSelected,false);
			   customWellSelected = -1;
		   }
         UpdateUI();
      }
      /// <summary>
      /// Maps a point in the custom well area to a slot index in the 8 by 2 grid of 25x20 cells.
      /// For example x=130, y=25 gives row 1, column 5, index 13. Anything at or past 200 across or
      /// 40 down gives -1, and callers reject negative coordinates first.
      /// </summary>
      private int GetCustomWellIndexAtPoint(int x,int y)
      {
         int cxCustom = 8 * 25;
         int cyCustom = 2 * 20;

         if ((x >= cxCustom) || (y >= cyCustom))
            return -1;
         return ((y / 20)*8) + (x / 25) ;
      }
      /// <summary>
      /// Same mapping for the palette grid using the current well layout. For the basic layout
      /// x=100, y=70 gives column 3, row 2, index 19; for the web layout the grid is 224x160 with
      /// 16-pixel cells.
      /// </summary>
      private int GetWellIndexAtPoint(int x,int y)
      {
         int cx = wellCols * wellWidth;
         int cy = wellRows * wellHeight;

         if ((x >= cx) || (y >= cy))
            return -1;
         return ((y / wellHeight)*wellCols) + (x / wellWidth) ;
      }
      /// <summary>
      /// Clears the bitmap to the control's back color, then paints each 21x21 swatch at col*27+3,
      /// row*30+3. The 3-pixel margin leaves room for the focus and selection rings that
      /// DrawWellFocus and DrawWellSelected draw around a swatch.
      /// </summary>
      private void DrawBasicColorsImage()
      {
         int x,y,col,row,x0,y0;

         Color background = pictColorSwatches.BackColor;

         for (x = 0;x < imageBasicColors.Size.Width;x++)
         {
            for (y = 0;y < imageBasicColors.Size.Height;y++)
            {
               imageBasicColors.SetPixel(x,y,background);
            }
         }

         Color c;

         for (row = 0;row<5;row++)
         {
            for (col=0;col<8;col++)
            {
               c = arrayBasicColors[(row*8)+col];
               x0 = (col * 27) + 3;
               y0 = (row * 30) + 3;

               for (x = x0;x < x0+21;x++)
               {
                  for (y = y0;y < y0+21;y++)
                  {
                     imageBasicColors.SetPixel(x,y,c);
                  }
               }
            }
         }
      }
      /// <summary>
      /// Paints the sixteen custom swatches, each 21 wide and 16 tall, at col*25+2, row*20+2 in a
      /// 25x20 cell. The two-pixel margin keeps the selection ring (offset 0) and the focus ring
      /// (offset 1) clear of the color.
      /// </summary>
      private void DrawCustomColorsImage()
      {
         int x,y,col,row,x0,y0;

         for (x = 0;x < imageCustomColors.Size.Width;x++)
         {
            for (y = 0;y < imageCustomColors.Size.Height;y++)
            {
               imageCustomColors.SetPixel(x,y,pictCustomSwatches.BackColor);
            }
         }

         for (row = 0;row < 2;row++)
         {
            for (col = 0;col < 8;col++)
            {
               x0 = (col * 25) + 2;
               y0 = (row * 20) + 2;

               for (x = x0;x < x0+21;x++)
               {
                  for (y = y0;y < y0+21-5;y++)
                  {
                     imageCustomColors.SetPixel(x,y,CustomColors[(row*8)+col]);
                  }
               }
            }
         }
      }
      /// <summary>
      /// Draws or erases the raised hover ring of a custom well: white top and left, black bottom
      /// and right, one pixel inside the 25x20 cell. It then invalidates only that rectangle, so
      /// the picture box repaints the changed strip of the cached bitmap.
      /// </summary>
      private void DrawCustomWellFocus(int idx,bool focus)
      {
         // Callers pass -1 when nothing is focused, so this guard turns that case into a no-op.
         if (idx < 0)
            return;

         int x0 = ((idx % 8)*25)+1;
         int y0 = ((idx / 8)*20)+1;
         Rectangle f = new Rectangle(x0,y0,25-2,20-2);

         int xPos,yPos;
         Bitmap image = imageCustomColors;

         if (focus)
         {
            for (xPos = f.Left;xPos < f.Right-1;xPos++)
               image.SetPixel(xPos,f.Top,Color.White);
            for (yPos = f.Top;yPos < f.Bottom-1;yPos++)
               image.SetPixel(f.Left,yPos,Color.White);
            for (xPos = f.Left;xPos < f.Right;xPos++)
               image.SetPixel(xPos,f.Bottom-1,Color.Black);
            for (yPos = f.Top;yPos < f.Bottom;yPos++)
               image.SetPixel(f.Right-1,yPos,Color.Black);
         }
         else
         {
            for (xPos = f.Left;xPos < f.Right-1;xPos++)
               image.SetPixel(xPos,f.Top,pictCustomSwatches.BackColor);
            for (yPos = f.Top;yPos < f.Bottom-1;yPos++)
               image.SetPixel(f.Left,yPos,pictCustomSwatches.BackColor);
            for (xPos = f.Left;xPos < f.Right;xPos++)
               image.SetPixel(xPos,f.Bottom-1,pictCustomSwatches.BackColor);
            for (yPos = f.Top;yPos < f.Bottom;yPos++)
               image.SetPixel(f.Right-1,yPos,pictCustomSwatches.BackColor);
         }
         pictCustomSwatches.Invalidate(f);
      }
      /// <summary>
      /// Draws or erases the sunken selection ring (black top and left, gray bottom and right) on
      /// the outer pixel of a custom cell. It first erases the inner focus ring so the two rings
      /// never show together.
      /// </summary>
      private void DrawCustomWellSelected(int idx,bool selected)
      {
         if (idx < 0)
            return;

         Bitmap image = imageCustomColors;

         DrawCustomWellFocus(idx,false);

         int x0 = ((idx % 8)*25);
         int y0 = ((idx / 8)*20);
         Rectangle f = new Rectangle(x0,y0,25,20);

         int xPos,yPos;

         if (selected)
         {
            for (xPos = f.Left;xPos < f.Right-1;xPos++)
               image.SetPixel(xPos,f.Top,Color.Black);
            for (yPos = f.Top;yPos < f.Bottom-1;yPos++)
               image.SetPixel(f.Left,yPos,Color.Black);
            for (xPos = f.Left;xPos < f.Right;xPos++)
               image.SetPixel(xPos,f.Bottom-1,Color.Gray);
            for (yPos = f.Top;yPos < f.Bottom;yPos++)
               image.SetPixel(f.Right-1,yPos,Color.Gray);
         }
         else
         {
            for (xPos = f.Left;xPos < f.Right-1;xPos++)
               image.SetPixel(xPos,f.Top,pictCustomSwatches.BackColor);
            for (yPos = f.Top;yPos < f.Bottom-1;yPos++)
               image.SetPixel(f.Left,yPos,pictCustomSwatches.BackColor);
            for (xPos = f.Left;xPos < f.Right;xPos++)
               image.SetPixel(xPos,f.Bottom-1,pictCustomSwatches.BackColor);
            for (yPos = f.Top;yPos < f.Bottom;yPos++)
               image.SetPixel(f.Right-1,yPos,pictCustomSwatches.BackColor);
         }
         pictCustomSwatches.Invalidate(f);
      }
      /// <summary>
      /// Paints the brightness pointer into its bitmap. The whole bitmap is cleared only when
      /// fBackground is true; otherwise only the triangle at lastYforPtr is erased. It is a 17-row
      /// triangle whose row width is 9-|8-row|, with its 9-pixel tip on row 8. It is then redrawn
      /// at 200-vPos and remembered there. Example: vPos 100 puts the top at row 100 and the tip at
      /// row 108.
      /// </summary>
      private void DrawPointerImage(bool fBackground)
      {
         int x,y;
         Color c = BackColor;
         if (fBackground)
         {
            for (x = 0;x < imageShadePtr.Size.Width;x++)
            {
               for (y = 0;y < imageShadePtr.Size.Height;y++)
               {
                  imageShadePtr.SetPixel(x,y,c);
               }
            }
         }
         else
         {
            
            // Erases the old triangle row by row with the form's back color, the same shape as the
            // new one, so no trace is left after a move.
            y = lastYforPtr;
            for (int row = 0;row < 17;row++)
            {
                int xDis = System.Math.Abs(8 - row);
               for (x = xDis;x < 9;x++)
               {
                  imageShadePtr.SetPixel(x,y,c);
               }
               y++;
            }
         }

         // Black marks keyboard focus on the strip or pointer; silver shows otherwise.
         if (fPointerHasFocus == true)
            c = Color.Black;
         else
            c = Color.Silver;

         y = lastYforPtr = 200 - vPos;
         for (int row = 0;row < 17;row++)
         {
            int xDis1 = System.Math.Abs(8 - row);
            for (x = xDis1;x < 9;x++)
            {
               imageShadePtr.SetPixel(x,y,c);
            }
            y++;
         }
      }
      /// <summary>
      /// Draw the shades color Bitmap.
      /// </summary>
      private void DrawShadesImage()
      {
         // Integer division truncates first: xPos 121 gives 60*3 = 180 and yPos 101 gives 50, the
         // same values UpdateRgbTextFromPos uses, so the strip matches the RGB value.
         int hue = xPos / 2 * 3;
         int sat = yPos / 2;

         int bri = 200;
         /* 
          fill the pixels
            from 100 luminosity to 0 luminosity.
          */
         for (int y = 0;y < 200;y++)
         {
            // bri/2 runs from 100 on the top row down to 0 after halving, so every row of the
            // 16-pixel strip is one brightness step of the current hue and saturation.
            Color c = Methods.HsbToColor(hue,sat,bri / 2);
            for (int x = 0;x < 16;x++)
            {
               imageShades.SetPixel(x,y,c);
            }
            bri--;
         }
      }
      /// <summary>
      /// Same layout as DrawBasicColorsImage for the 14 by 10 web grid: 13-pixel swatches at
      /// col*16+2 and row*16+2, matching the web well geometry set in radioBtnBasicChange.
      /// </summary>
      private void DrawWebColorsImage()
      {
         int x,y,col,row,x0,y0;

         Color background = pictColorSwatches.BackColor;

         for (x = 0;x < imageWebColors.Size.Width;x++)
         {
            for (y = 0;y < imageWebColors.Size.Height;y++)
            {
               imageWebColors.SetPixel(x,y,background);
            }
         }

         Color c;

         for (row = 0;row < 10;row++)
         {
            for (col = 0;col < 14;col++)
            {
               c = arrayWebColors[(row*14)+col];
               x0 = (col * 16) + 2;
               y0 = (row * 16) + 2;

               for (x = x0;x < x0+13;x++)
               {
                  for (y = y0;y < y0+13;y++)
                  {
                     imageWebColors.SetPixel(x,y,c);
                  }
               }
            }
         }
      }
      /*
         DrawWellFocus
            Draws the raised border indicating the well has the focus.
            */
      private void DrawWellFocus(int idx,bool focus)
      {
         if (idx < 0)
            return;
         // Draws into whichever palette image is on screen, so the ring is stored in that bitmap
         // until erased.
         Bitmap image = (Bitmap) pictColorSwatches.Image;
         // For the basic layout, well 0 gives x0 = 0*27+3-1 = 2 and a 23-pixel square, which is
         // one pixel around the swatch at 3..23.
         int x0 = ((idx % wellCols)*wellWidth)+wellSpace-1;
         int y0 = ((idx / wellCols)*wellHeight)+wellSpace-1;
         Rectangle f = new Rectangle(x0,y0,wellSwatchWidth+2,wellSwatchWidth+2);

         int xPos,yPos;
         if (focus)
         {
            for (xPos = f.Left;xPos < f.Right-1;xPos++)
               image.SetPixel(xPos,f.Top,Color.White);
            for (yPos = f.Top;yPos < f.Bottom-1;yPos++)
               image.SetPixel(f.Left,yPos,Color.White);
            for (xPos = f.Left;xPos < f.Right;xPos++)
               image.SetPixel(xPos,f.Bottom-1,Color.Black);
            for (yPos = f.Top;yPos < f.Bottom;yPos++)
               image.SetPixel(f.Right-1,yPos,Color.Black);
         }
         else
         {
            for (xPos = f.Left;xPos < f.Right-1;xPos++)
               image.SetPixel(xPos,f.Top,pictColorSwatches.BackColor);
            for (yPos = f.Top;yPos < f.Bottom-1;yPos++)
               image.SetPixel(f.Left,yPos,pictColorSwatches.BackColor);
            for (xPos = f.Left;xPos < f.Right;xPos++)
               image.SetPixel(xPos,f.Bottom-1,pictColorSwatches.BackColor);
            for (yPos = f.Top;yPos < f.Bottom;yPos++)
               image.SetPixel(f.Right-1,yPos,pictColorSwatches.BackColor);
         }
         pictColorSwatches.Invalidate(f);
      }
      /*
         DrawWellSelected
            Draws the sunken border indicating the well is selected.
            */
      private void DrawWellSelected(int idx,bool selected)
      {
         // The sunken ring is one pixel further out than the focus ring (offset -2 and size +4).
         // The focus ring is erased first so that only the selection border remains.
         if (idx < 0)
            return;
         Bitmap image = (Bitmap) pictColorSwatches.Image;

         DrawWellFocus(idx,false);
         int x0 = ((idx % wellCols)*wellWidth)+wellSpace-2;
         int y0 = ((idx / wellCols)*wellHeight)+wellSpace-2;
         Rectangle f = new Rectangle(x0,y0,wellSwatchWidth+4,wellSwatchWidth+4);

         int xPos,yPos;

         if (selected)
         {
            for (xPos = f.Left;xPos < f.Right-1;xPos++)
               image.SetPixel(xPos,f.Top,Color.Black);
            for (yPos = f.Top;yPos < f.Bottom-1;yPos++)
               image.SetPixel(f.Left,yPos,Color.Black);
            for (xPos = f.Left;xPos < f.Right;xPos++)
               image.SetPixel(xPos,f.Bottom-1,Color.Gray);
            for (yPos = f.Top;yPos < f.Bottom;yPos++)
               image.SetPixel(f.Right-1,yPos,Color.Gray);
         }
         else
         {
            for (xPos = f.Left;xPos < f.Right-1;xPos++)
               image.SetPixel(xPos,f.Top,pictColorSwatches.BackColor);
            for (yPos = f.Top;yPos < f.Bottom-1;yPos++)
               image.SetPixel(f.Left,yPos,pictColorSwatches.BackColor);
            for (xPos = f.Left;xPos < f.Right;xPos++)
               image.SetPixel(xPos,f.Bottom-1,pictColorSwatches.BackColor);
            for (yPos = f.Top;yPos < f.Bottom;yPos++)
               image.SetPixel(f.Right-1,yPos,pictColorSwatches.BackColor);
         }
         pictColorSwatches.Invalidate(f);
      }
      /// <summary>
      /// Fills the 240x200 field at full brightness. Column c gives hue (c/2)*3 in float, so column
      /// 240 reaches 360, and row r gives saturation r/2, so row 200 reaches 100.
      /// </summary>
      private void DrawHueSaturationImage()
      {
         /* row, col
          col = hue
          row = saturation
          brightness = maximum
          hue = (col/2)*3
          sat = row/2
          bri = 100
          */

         for (int col = 1;col <= 240;col++)
         {
            for (int row = 1;row <= 200;row++)
            {
               float hue = col;
               float sat = row;
               imageColors.SetPixel(col-1,row-1,Methods.HsbToColor((hue / 2.0F) * 3.0F,sat / 2.0F,100.0F));
            }
         }
      }
      /// <summary>
      /// Runs after any change to the position or RGB state. It rebuilds the shade strip and
      /// pointer for the new hue, saturation and brightness, then repaints every view. Finally it
      /// tries to mark a palette well that equals colorSelected, so callers must set colorSelected
      /// beforehand to get that well marked.
      /// </summary>
      private void RefreshAll()
      {
         DrawShadesImage();
         DrawPointerImage(false);
         pictColors.Refresh();
         pictShades.Refresh();
         pictColorSample.Refresh();
         pictPointer.Refresh();

         pictCustomSwatches.Refresh();
         pictColorSwatches.Refresh();

         TryToSelectWell();
      }
      /*
         SetButtonColor
            Sets the color of the buttons on the color picker.
            */
      private void SetButtonColor()
      {
         btnAddCustom.BackColor    = colorButton;
         btnCancel.BackColor       = colorButton;
         btnOK.BackColor           = colorButton;
         btnRemoveCustom.BackColor = colorButton;
         branodexBtnConvertColor.BackColor    = colorButton;
      }
      /// <summary>
      /// Re-sorts both palettes with the comparer for colorSortOrder and repaints their bitmaps. It
      /// returns at once when the order has not changed since the last sort.
      /// </summary>
      private void SortColors()
      {
         if (prevColorSortOrder.Equals(colorSortOrder))
            return;

         // After sorting, the index would point at a different color, so the selection ring is
         // erased and the index cleared first.
         if (wellSelected >= 0)
         {
            DrawWellSelected(wellSelected,false);
            wellSelected = -1;
         }

         IComparer comparer = null;

         switch(colorSortOrder)
         {
            case ColorSortOrder.Brightness:
               comparer = new BrightnessComparer();
               break;
            case ColorSortOrder.Hue:
               comparer = new HueComparer();
               break;
            case ColorSortOrder.Name:
               comparer = new NameComparer();
               break;
            case ColorSortOrder.Saturation:
               comparer = new SaturationComparer();
               break;
         }
         // Both arrays are sorted in place, and curSwatchArray points at one of them, so the wells
         // on screen and the tooltip names follow the new order.
         Array.Sort(arrayBasicColors,comparer);
         Array.Sort(arrayWebColors,comparer);

         DrawBasicColorsImage();
         DrawWebColorsImage();

         prevColorSortOrder = colorSortOrder;
      }
      /// <summary>
      /// Update the RGB indicators from a Color
      /// </summary>
      private void UpdateRgbFromColor(Color c)
      {
         rValue = (int) c.R;
         gValue = (int) c.G;
         bValue = (int) c.B;
         textBoxRed.Text   = rValue.ToString();
         textBoxGreen.Text = gValue.ToString();
         textBoxBlue.Text  = bValue.ToString();
      }
      /// <summary>
      /// Converts the crosshair and brightness positions to RGB and makes that the selected color.
      /// Example: xPos 240, yPos 200, vPos 200 pass hue 360, saturation 100 and brightness 100 to
      /// HsbToRgb.
      /// </summary>
      private void UpdateRgbTextFromPos()
      {
         Methods.HsbToRgb((xPos / 2) * 3,yPos / 2,vPos / 2,out rValue,out gValue,out bValue);
         colorSelected = Color.FromArgb(rValue,gValue,bValue);
         textBoxRed.Text   = rValue.ToString();
         textBoxGreen.Text = gValue.ToString();
         textBoxBlue.Text  = bValue.ToString();
      }
      /// <summary>
      /// Scans the palette on screen for an exact ARGB match with colorSelected and marks the first
      /// hit as selected. It does not erase an earlier selection, so callers clear wellSelected
      /// first when it may be stale.
      /// </summary>
      private void TryToSelectWell()
      {
         int idx = 0;
         if (curSwatchArray != null)
         { /* try to select color well */
            int argb = colorSelected.ToArgb();
            foreach(Color c in curSwatchArray)
            {
               if (c.ToArgb() == argb)
               { /* select well */
                  DrawWellSelected(idx,true);
                  wellSelected = idx;
                  break;
               }
               idx++;
            }
         }
      }
      /// <summary>
      /// Maps RGB back to positions. With h, s and b as fractions from 0 to 1, the results fall in
      /// 1..240 and 1..200. Convert.ToInt32 rounds halves to even, so h = 0.5 gives 120.5, which
      /// becomes 120.
      /// </summary>
      private void UpdatePosFromRgb()
      {
         float h,s,b;
         Methods.RgbToHsb(rValue,gValue,bValue,out h,out s,out b);
         xPos = Convert.ToInt32((h * 239.0) + 1.0);
         yPos = Convert.ToInt32((s * 199.0) + 1.0);
         vPos = Convert.ToInt32((b * 199.0) + 1.0);
      }
      /// <summary>
      /// Enables Add only when no custom well is selected and some slot still holds white. Remove
      /// is enabled only when a selected custom well holds a non-white color, because a white slot
      /// already counts as empty.
      /// </summary>
      private void UpdateUI()
      {
         bool fWhiteFound = false;
         /* search for "open" custom color slot if nothing was selected */
         if (customWellSelected == -1)
         {
            for (int i = 0;i < 16;i++)
            {
               if (CustomColors[i].ToArgb() == Color.White.ToArgb())
               {
                  fWhiteFound = true;
                  break;
               }
            }
         }
         btnAddCustom.Enabled = fWhiteFound;
         btnRemoveCustom.Enabled = ((customWellSelected >= 0) && (!(CustomColors[customWellSelected].ToArgb() == Color.White.ToArgb())));
         return;

      }
      /// <summary>
      /// First checks for a duplicate and asks the user, with No as the default button. It then
      /// stores the color in the first white slot. If the selected color is white, the duplicate
      /// check always finds a match and asks before adding.
      /// </summary>
      private void btnAddCustomClick(object sender, System.EventArgs e)
      {
         int i = 0;

         for (i = 0;i < 16;i++)
         {
            if (CustomColors[i].ToArgb() == colorSelected.ToArgb())
            {
               if (MessageBox.Show(ERR_CUSTOMCOLOREXISTS,TIT_CUSTOMCOLOREXISTS,
			  						MessageBoxButtons.YesNo,
									MessageBoxIcon.Question,MessageBoxDefaultButton.Button2) == DialogResult.No)
               {
                  return;
               }
               break;
            }
         }

         
         // Takes the first empty slot, so the custom wells fill from the top left. Only if every
         // slot is non-white does control reach the message below.
         for (i = 0;i < 16;i++)
         {
            if (CustomColors[i].ToArgb() == Color.White.ToArgb())
            {
               CustomColors[i] = colorSelected;
               DrawCustomColorsImage();
               pictCustomSwatches.Refresh();
               UpdateUI();
               return;
            }
         }
		 MessageBox.Show(ERR_NOCUSTOMSLOTSOPEN,TIT_NOCUSTOMSLOTSOPEN, MessageBoxButtons.OK, MessageBoxIcon.Stop);
      }
      /// <summary>
      /// Emptying a slot means writing white into it; the bitmap is rebuilt and the selection index
      /// dropped, so no ring stays on the cleared well.
      /// </summary>
      private void btnRemoveCustomClick(object sender, System.EventArgs e)
      {
         if (customWellSelected == -1)
            return;

         CustomColors[customWellSelected] = Color.White;
         DrawCustomColorsImage();
         pictCustomSwatches.Refresh();
         customWellSelected = -1;
         UpdateUI();
      }
      private void cbxSortOrderIndexChanged(object sender, System.EventArgs e)
      {
         // The cast needs ColorSortOrder values 0..3 to match the item order: brightness, hue,
         // name, saturation.
         colorSortOrder = (ColorSortOrder) cbxSortOrder.SelectedIndex;
         SortColors();
         pictColorSwatches.Refresh();
         // Sorting cleared the selection, so the current color is looked up again at its new
         // index.
         TryToSelectWell();
      }
      /// <summary>
      /// Order matters here. The skin goes first so that SetButtonColor runs only when no skin is
      /// set. CustomColors is made 16 long before anything reads 16 slots. The color and RGB state
      /// is set before the bitmaps are drawn from it. The images are assigned before SortColors and
      /// RefreshAll repaint them.
      /// </summary>
      private void formLoaded(object sender, System.EventArgs e)
      {
         Methods.PropogateSkin(this,skin);
         if (skin == null)
            SetButtonColor();
         if (CustomColors.Length > 16)
         {
            Color[] temp = new Color[16];
            Array.Copy(CustomColors,temp,16);
            CustomColors = new Color[16];
            Array.Copy(temp,CustomColors,16);
         }
         else if (CustomColors.Length < 16)
         {
            Color[] temp = new Color[16];
            Array.Copy(CustomColors,temp,CustomColors.Length);
            int nLen = CustomColors.Length;
            CustomColors = new Color[16];
            Array.Copy(temp,CustomColors,16);
            for (int i = nLen;i < 16;i++)
               CustomColors[i] = Color.White;
         }

         // The sample's tooltip shows a known color name when the RGB matches one. An unnamed
         // value is swapped for the first non-system, non-transparent known color with the same
         // channels, so that palette ARGB matches can find it.
         if (colorSelected.IsNamedColor)
            toolTipSwatches.SetToolTip(pictColorSample,colorSelected.Name);
         else
         {
            Array knownColors = System.Enum.GetValues(typeof(System.Drawing.KnownColor));
            foreach (System.Drawing.KnownColor enumColor in knownColors)
            {

               Color color = System.Drawing.Color.FromKnownColor(enumColor);
               if (!(color.IsSystemColor) && (color.A > 0) && (colorSelected.R == color.R) && (colorSelected.G == color.G) && (colorSelected.B == color.B))
               {
                  colorSelected = color;
                  toolTipSwatches.SetToolTip(pictColorSample,color.Name);
                  break;
               }    
            }
         }

         radioBtnBasic.Checked = StartWithBasic;
         UpdateRgbFromColor(colorSelected);
         UpdatePosFromRgb();
         // Setting the index raises cbxSortOrderIndexChanged, which may sort before the images are
         // assigned; the later SortColors call then returns at once because the order is
         // unchanged.
         cbxSortOrder.SelectedIndex = (int) colorSortOrder;
         DrawHueSaturationImage();
         DrawCustomColorsImage();
         DrawShadesImage();
         // true clears the whole pointer bitmap to the form's back color before the first triangle
         // is drawn.
         DrawPointerImage(true);
         pictColors.Image = imageColors;
         curSwatchArray = (fUseBasicColors) ? arrayBasicColors : arrayWebColors;
         pictColorSwatches.Image = (fUseBasicColors) ? imageBasicColors : imageWebColors;
         pictCustomSwatches.Image = imageCustomColors;
         pictShades.Image = imageShades;
         pictPointer.Image = imageShadePtr;
         SortColors();
         RefreshAll();
      }
      /// <summary>
      /// Snaps the current RGB to the first swatch whose three channels are each within a growing
      /// tolerance: 2, 7, 12 and so on up to 247, then 252 is raised to 255. The last pass matches
      /// any swatch, so a nonempty palette always gives a result. Example: (130,10,10) against
      /// Maroon (128,0,0) has a largest difference of 10 and matches at 12, unless an earlier
      /// swatch in sort order matched sooner.
      /// </summary>
      private void branodexBtnConvertColorClick(object sender, System.EventArgs e)
      {
         for (int threshold = 2;threshold < 255;threshold+=5)
         {
            if (threshold > 250)
               threshold = 255;
            int idx = 0;
            foreach (Color c in curSwatchArray)
            {
               if ((System.Math.Abs(c.R - rValue) <= threshold) &&
                  (System.Math.Abs(c.G - gValue) <= threshold) &&
                  (System.Math.Abs(c.B - bValue) <= threshold))
               {
                  UpdateRgbFromColor(c);
                  UpdatePosFromRgb();
                  // RefreshAll still sees the old colorSelected and may mark that color's well,
                  // which is why a different wellSelected is erased below before the new well is
                  // marked.
                  RefreshAll();
                  if ((wellSelected >= 0) && (wellSelected != idx))
                  {
                     DrawWellSelected(wellSelected,false);
                  }
                  DrawWellSelected(idx,true);
                  wellSelected = idx;
                  colorSelected = curSwatchArray[idx];
                  toolTipSwatches.SetToolTip(pictColorSample,colorSelected.Name);
                  return;
               }
               idx++;
            }
         }
      }
      /// <summary>
      /// Arrow keys move the crosshair one position, kept within 1..240 across and 1..200 down.
      /// Only a real move clears the wells and recomputes, and only then is the key marked handled.
      /// </summary>
      private void pictColorsKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
      {
         bool fChanged = false;

         if (e.KeyData == Keys.Down)
         {
            if (yPos < 200)
            {
               yPos++;
               fChanged = true;
            }
         }
         if (e.KeyData == Keys.Up)
         {
            if (yPos > 1)
            {
               yPos--;
               fChanged = true;
            }
         }
         if (e.KeyData == Keys.Left)
         {
            if (xPos > 1)
            {
               xPos--;
               fChanged = true;
            }
         }
         if (e.KeyData == Keys.Right)
         {
            if (xPos < 240)
            {
               xPos++;
               fChanged = true;
            }
         }

         if (fChanged)
         {
            ClearSelectedWell();
            toolTipSwatches.SetToolTip(pictColorSample,"Custom");
            UpdateRgbTextFromPos();
            RefreshAll();
            e.Handled = true;
         }
      }
      /// <summary>
      /// The control is 240x200, so e.X 0..239 and e.Y 0..199 map to positions 1..240 and 1..200
      /// without clamping; later drags are clamped in pictColorsMouseMove.
      /// </summary>
      private void pictColorsMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
      {
         ClearSelectedWell();
         toolTipSwatches.SetToolTip(pictColorSample,"Custom");
         xPos = e.X + 1;
         yPos = e.Y + 1;
         UpdateRgbTextFromPos();
         RefreshAll();
         fMouseDown = true;
      }
      /// <summary>
      /// Draws the crosshair over the field image: four lines with a 5-pixel gap around a 10-pixel
      /// circle at (xPos, yPos), black when focused and silver otherwise.
      /// </summary>
      private void pictColorsPaint(object sender, System.Windows.Forms.PaintEventArgs e)
      {
         Pen p = null;
         if (fColorsHasFocus == true)
         {
            p = new Pen(Color.Black);
         }
         else
         {
            p = new Pen(Color.Silver);
         }
         e.Graphics.DrawLine(p,xPos,0,xPos,yPos - 5);
         e.Graphics.DrawLine(p,xPos,yPos + 5,xPos,200);
         e.Graphics.DrawLine(p,0,yPos,xPos - 5,yPos);
         e.Graphics.DrawLine(p,xPos + 5,yPos,240,yPos);
         e.Graphics.DrawEllipse(p,xPos - 5,yPos - 5,10,10);
         p.Dispose();
         base.OnPaint(e);
      }
		/*
		 pictCustomSwatchesMouseLeave
			We lose our focus as we leave the area.
			*/
      private void pictCustomSwatchesMouseLeave(object sender, System.EventArgs e)
      {
         if (customWellFocused >= 0)
         {
            DrawCustomWellFocus(customWellFocused,false);
            customWellFocused = -1;
         }
      }
      /// <summary>
      /// Moves the raised hover ring to the custom well under the mouse. Leaving the control or the
      /// grid erases it. The selected well and the well already focused are skipped, so they are
      /// not redrawn.
      /// </summary>
      private void pictCustomSwatchesMouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
      {
         if ((e.X < 0) || (e.X >= pictCustomSwatches.Width) || (e.Y < 0) || (e.Y >= pictCustomSwatches.Height))
         {	/* lose focus if the move takes us off the control. */
            if (customWellFocused >= 0)
            {
               DrawCustomWellFocus(customWellFocused,false);
               customWellFocused = -1;
            }
            return;
         }
         int idx;

         idx = GetCustomWellIndexAtPoint(e.X,e.Y);

         if (idx < 0)
         {
            if (customWellFocused >= 0)
            {
               DrawCustomWellFocus(customWellFocused,false);
               customWellFocused = -1;
            }
            return;
         }

         if ((idx == customWellSelected) || (idx == customWellFocused))
            return;
         /* update focus */
         DrawCustomWellFocus(customWellFocused,false);
         DrawCustomWellFocus(idx,true);
         customWellFocused = idx;
      }
      /// <summary>
      /// Clicking a custom well selects it: the palette selection, the old custom selection and the
      /// hover ring are erased, and the slot's color becomes the current color. Clicking the well
      /// already selected changes nothing.
      /// </summary>
      private void pictCustomSwatchesMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
      {
         pictCustomSwatches.Capture = false;	/* Mono may lose the release: Enter recreates the panel */
         if ((e.X < 0) || (e.X >= pictCustomSwatches.Width) || (e.Y < 0) || (e.Y >= pictColorSwatches.Height))
         {	/* lose focus if up takes us off the control. */
            if (customWellFocused >= 0)
            {
               DrawCustomWellFocus(customWellFocused,false);
               customWellFocused = -1;
            }
            return;
         }
         int idx;

         idx = GetCustomWellIndexAtPoint(e.X,e.Y);

         if (idx < 0)
         {
            if (customWellFocused >= 0)
            {
               DrawCustomWellFocus(customWellFocused,false);
               customWellFocused = -1;
            }
            return;
         }

         if (idx == customWellSelected)
            return;

         /* update focus/select */
         if (wellSelected >= 0)
         {
            DrawWellSelected(wellSelected,false);
            wellSelected = -1;
         }
         if (customWellSelected >= 0)
            DrawCustomWellSelected(customWellSelected,false);
         if (customWellFocused >= 0)
         {
            if (idx != customWellFocused)
               DrawCustomWellFocus(customWellFocused,false);
         }
         // The new well's sunken ring replaces any focus ring it had, so no well counts as focused
         // after the click.
         customWellFocused = -1;
         DrawCustomWellSelected(idx,true);
         customWellSelected = idx;

         UpdateRgbFromColor(CustomColors[idx]);
         UpdatePosFromRgb();
         colorSelected = CustomColors[idx];
         RefreshAll();
         UpdateUI();
      }
      /// <summary>
      /// Mouse capture can report points outside the control while dragging, so positions are
      /// clamped to 1..240 and 1..200 before converting.
      /// </summary>
      private void pictColorsMouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
      {
         if (fMouseDown)
         {
            xPos = e.X + 1;
            yPos = e.Y + 1;
            if (xPos < 1) xPos = 1;
            if (xPos >= 240) xPos = 240;
            if (yPos < 1) yPos = 1;
            if (yPos >= 200) yPos = 200;
            UpdateRgbTextFromPos();
            RefreshAll();
         }
      }
      private void pictColorsMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
      {
         fMouseDown = false;
      }
      /// <summary>
      /// Fills the sample with the current RGB and centers its hex code, e.g. (255,128,0) gives
      /// "#FF8000". The text turns black when vPos is above 150, that is brightness above 75, so it
      /// stays readable on light colors.
      /// </summary>
      private void pictColorSamplePaint(object sender, System.Windows.Forms.PaintEventArgs e)
      {
         SolidBrush br = new SolidBrush(Color.FromArgb(rValue,gValue,bValue));
         e.Graphics.FillRectangle(br,pictColorSample.ClientRectangle);
         br.Dispose();
         string	s = String.Format("#{0:X2}{1:X2}{2:X2}",rValue,gValue,bValue);
         Brush b;
         if (vPos > 150) 
            b = Brushes.Black;
         else
            b = Brushes.White;

         SizeF m = e.Graphics.MeasureString(s,Font);
         RectangleF f = (RectangleF) pictColorSample.ClientRectangle;
         e.Graphics.DrawString(s,Font,b,
            (f.Width - m.Width) / 2.0F,
            (f.Height - m.Height) / 2.0F);
      }
      /// <summary>
      /// Focus only recolors the pointer, so the triangle is redrawn in place and repainted.
      /// </summary>
      private void pictShadesEnter(object sender, System.EventArgs e)
      {
         fPointerHasFocus = true;
         DrawPointerImage(false);
         pictPointer.Refresh();
      }
      /// <summary>
      /// Shared by the shade strip and the pointer. Up raises vPos to at most 200 and Down lowers
      /// it to at least 1, and each step changes brightness by half a unit after halving.
      /// </summary>
      private void pictShadesKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
      {
         bool fChanged = false;

         if ((e.KeyData == Keys.Up) && (vPos < 200))
         {
            vPos++;
            fChanged = true;
         }
         if ((e.KeyData == Keys.Down) && (vPos > 1))
         {
            vPos--;
            fChanged = true;
         }
         if (fChanged)
         {
            ClearSelectedWell();
            toolTipSwatches.SetToolTip(pictColorSample,"Custom");
            UpdateRgbTextFromPos();
            RefreshAll();
            e.Handled = true;
         }
      }
      private void pictShadesLeave(object sender, System.EventArgs e)
      {
         fPointerHasFocus = false;
         DrawPointerImage(false);
         pictPointer.Refresh();
      }

      /// <summary>
      /// Row e.Y of the 200-row strip maps to vPos 200-e.Y, so the top row gives 200 and the bottom
      /// row (199) gives 1, matching the row DrawShadesImage drew for that brightness.
      /// </summary>
      private void pictShadesMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
      {
         ClearSelectedWell();
         toolTipSwatches.SetToolTip(pictColorSample,"Custom");
         vPos = 200 - e.Y;
         UpdateRgbTextFromPos();
         RefreshAll();
      }
      private void pictPointerEnter(object sender, System.EventArgs e)
      {
         fPointerHasFocus = true;
         DrawPointerImage(false);
         pictPointer.Refresh();
      }
      private void pictPointerLeave(object sender, System.EventArgs e)
      {
         fPointerHasFocus = false;
         DrawPointerImage(false);
         pictPointer.Refresh();
      }
      private void pictPointerMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
      {
         ClearSelectedWell();
         toolTipSwatches.SetToolTip(pictColorSample,"Custom");
         // The pointer control starts 8 pixels above the strip and its triangle tip sits 8 rows
         // below its top, so vPos = 208-e.Y puts the tip on the clicked level. Clicks above row 8
         // or at row 208 and below are clamped to 200 and 1.
         if (e.Y >= 208)
         {
            vPos = 1;
         }
         else if (e.Y < 8) 
         {
            vPos = 200;
         }
         else
         {
            vPos = 208 - e.Y;
         }

         fPtrMouseDown = true;
         UpdateRgbTextFromPos();
         RefreshAll();
      }
      private void pictPointerMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
      {
         fPtrMouseDown = false;
      }
      /// <summary>
      /// Drag follows the same mapping as mouse-down while the button is held.
      /// </summary>
      private void pictPointerMouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
      {
         if (fPtrMouseDown == false) return;
         if (e.Y >= 208)
         {
            vPos = 1;
         }
         else if (e.Y < 8) 
         {
            vPos = 200;
         }
         else
         {
            vPos = 208 - e.Y;
         }
         UpdateRgbTextFromPos();
         RefreshAll();
      }
      /*
         textBoxBlueValidate
            Verify the entered Blue value.
            */
      private void textBoxBlueValidate(object sender, System.ComponentModel.CancelEventArgs e)
      {
         bool fError = false;
         int  nVal = 0;
      
         try
         {
            nVal = int.Parse(textBoxBlue.Text);
            if ((nVal < 0) || (nVal > 255))
            {
               textBoxBlue.Text = bValue.ToString();
               fError = true;
            }
         }
         catch
         {
            textBoxBlue.Text = bValue.ToString();
            fError = true;
         }
         if (fError)
         {
            MessageBox.Show("You must enter an integer between 0-255, inclusive.",
               "Input Error",MessageBoxButtons.OK,MessageBoxIcon.Stop);
            e.Cancel = true;
            return;
         }
         if (bValue == nVal)
         {
            return;
         }
      
         bValue = nVal;

         colorSelected = Color.FromArgb(rValue,gValue,bValue);
         UpdatePosFromRgb();
         ClearSelectedWell();
         toolTipSwatches.SetToolTip(pictColorSample,"Custom");
         RefreshAll();
      }
      /*
         textBoxGreenValidate
            Verifies the text entered in the Green box.
            */
      private void textBoxGreenValidate(object sender, System.ComponentModel.CancelEventArgs e)
      {
         bool fError = false;
         int  nVal = 0;
      
         try
         {
            nVal = int.Parse(textBoxGreen.Text);
            if ((nVal < 0) || (nVal > 255))
            {
               textBoxGreen.Text = gValue.ToString();
               fError = true;
            }
         }
         catch
         {
            textBoxGreen.Text = gValue.ToString();
            fError = true;
         }
         if (fError)
         {
            MessageBox.Show("You must enter an integer between 0-255, inclusive.",
               "Input Error",MessageBoxButtons.OK,MessageBoxIcon.Stop);
            e.Cancel = true;
            return;
         }
         if (gValue == nVal)
         {
            return;
         }
      
         gValue = nVal;

         colorSelected = Color.FromArgb(rValue,gValue,bValue);
         UpdatePosFromRgb();
         ClearSelectedWell();
         toolTipSwatches.SetToolTip(pictColorSample,"Custom");
         RefreshAll();
      }
      /*
         textBoxRedValidating
            Verifies the text entered in the red box.
            */
      private void textBoxRedValidating(object sender, System.ComponentModel.CancelEventArgs e)
      {
         bool  fError = false;
         int      nVal = 0;
      
         try
         {
            nVal = int.Parse(textBoxRed.Text);
            if ((nVal < 0) || (nVal > 255))
            {
               textBoxRed.Text = rValue.ToString();
               fError = true;
            }
         }
         catch
         {
            textBoxRed.Text = rValue.ToString();
            fError = true;
         }
      
         if (fError)
         {
            MessageBox.Show("You must enter an integer between 0-255, inclusive.",
               "Input Error",MessageBoxButtons.OK,MessageBoxIcon.Stop);
            e.Cancel = true;
            return;
         }

         if (rValue == nVal)
         {
            return;
         }

         rValue = nVal;

         colorSelected = Color.FromArgb(rValue,gValue,bValue);
         UpdatePosFromRgb();
         ClearSelectedWell();
         toolTipSwatches.SetToolTip(pictColorSample,"Custom");
         RefreshAll();
      }
      /// <summary>
      /// The panel border is the only focus cue for the palette; wells themselves show hover and
      /// selection rings.
      /// </summary>
      private void pictColorSwatchesEnter(object sender, System.EventArgs e)
      {
         panelSwatches.BorderStyle = BorderStyle.FixedSingle;
      }
      private void pictColorSwathcesLeave(object sender, System.EventArgs e)
      {
         panelSwatches.BorderStyle = BorderStyle.None;
      }

		/*
		 pictColorSwatchesMouseLeave
			We lose our focus as we leave the area.
			*/
      private void pictColorSwatchesMouseLeave(object sender, System.EventArgs e)
      {
         if (wellFocused >= 0)
         {
            DrawWellFocus(wellFocused,false);
            wellFocused = -1;
         }
         toolTipSwatches.SetToolTip(pictColorSwatches,"");
      }

      /// <summary>
      /// Moves the hover ring to the well under the mouse and shows that color's name as a tooltip.
      /// Off the control or the grid, the ring is erased and the tooltip text is cleared.
      /// </summary>
      private void pictColorSwatchesMouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
      {
         if ((e.X < 0) || (e.X >= pictColorSwatches.Width) || (e.Y < 0) || (e.Y >= pictColorSwatches.Height))
         {	/* lose focus if the move takes us off the control. */
            if (wellFocused >= 0)
            {
               DrawWellFocus(wellFocused,false);
               wellFocused = -1;
            }
            toolTipSwatches.SetToolTip(pictColorSwatches,"");
            return;
         }
         int idx;

         idx = GetWellIndexAtPoint(e.X,e.Y);

         if (idx < 0)
         {
            if (wellFocused >= 0)
            {
               DrawWellFocus(wellFocused,false);
               wellFocused = -1;
            }
            toolTipSwatches.SetToolTip(pictColorSwatches,"");
            return;
         }

         // The selected well keeps its sunken ring with no hover ring on top, but still shows its
         // name.
         if ((idx == wellSelected) || (idx == wellFocused))
         {
            if (idx == wellSelected)
               toolTipSwatches.SetToolTip(pictColorSwatches,curSwatchArray[idx].Name);
            return;
         }
         /* update focus and show tip */
         DrawWellFocus(wellFocused,false);
         DrawWellFocus(idx,true);
         wellFocused = idx;
         toolTipSwatches.SetToolTip(pictColorSwatches,curSwatchArray[idx].Name);
      }
      /// <summary>
      /// Clicking a palette well selects it and makes its color current. Any custom selection is
      /// dropped, and UpdateUI runs again because Add may now be allowed. Clicking the well already
      /// selected does nothing.
      /// </summary>
      private void pictColorSwatchesMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
      {
         pictColorSwatches.Capture = false;	/* Mono may lose the release: Enter recreates the panel */
         if ((e.X < 0) || (e.X >= pictColorSwatches.Width) || (e.Y < 0) || (e.Y >= pictColorSwatches.Height))
         {	/* lose focus if up takes us off the control. */
            if (wellFocused >= 0)
            {
               DrawWellFocus(wellFocused,false);
               wellFocused = -1;
            }
            toolTipSwatches.SetToolTip(pictColorSwatches,"");
            return;
         }
         int idx;

         idx = GetWellIndexAtPoint(e.X,e.Y);

         if(idx < 0)
         {
            if (wellFocused >= 0)
            {
               DrawWellFocus(wellFocused,false);
               wellFocused = -1;
            }
            toolTipSwatches.SetToolTip(pictColorSwatches,"");
            return;
         }

         if (idx == wellSelected)
            return;
         /* update focus/select */
         if (wellSelected >= 0)
         {
            DrawWellSelected(wellSelected,false);
         }
         if (customWellSelected >= 0)
         {
            DrawCustomWellSelected(customWellSelected,false);
            customWellSelected = -1;
            UpdateUI();
         }
         if (wellFocused >= 0)
         {
            if (idx != wellFocused)
               DrawWellFocus(wellFocused,false);
         }
         wellFocused = -1;
         DrawWellSelected(idx,true);
         wellSelected = idx;
         toolTipSwatches.SetToolTip(pictColorSwatches,curSwatchArray[idx].Name);
         UpdateRgbFromColor(curSwatchArray[idx]);
         UpdatePosFromRgb();
         colorSelected = curSwatchArray[idx];
         toolTipSwatches.SetToolTip(pictColorSample,colorSelected.Name);
         RefreshAll();
      }
      /// <summary>
      /// Arrow keys move the selection within the grid only after a well has been selected. Example
      /// in the basic layout: well 13 is row 1, column 5, and Down gives 2*8+5 = 21, while edges
      /// stop the move.
      /// </summary>
      private void pictColorSwatchesKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
      {
         if (wellSelected < 0)
            return;
         bool fChanged = false;
         int nRow,nCol;
      
         nRow = wellSelected / wellCols;
         nCol = wellSelected - (nRow * wellCols);
         if ((e.KeyData == Keys.Down) && (nRow < (wellRows-1)))
         {
            DrawWellSelected(wellSelected,false);
            nRow++;
            wellSelected = (nRow * wellCols) + nCol;
            DrawWellSelected(wellSelected,true);
            fChanged = true;
         }
         if ((e.KeyData == Keys.Up) && (nRow > 0))
         {
            DrawWellSelected(wellSelected,false);
            nRow--;
            wellSelected = (nRow * wellCols) + nCol;
            DrawWellSelected(wellSelected,true);
            fChanged = true;
         }
         if ((e.KeyData == Keys.Left) && (nCol > 0))
         {
            DrawWellSelected(wellSelected,false);
            nCol--;
            wellSelected = (nRow * wellCols) + nCol;
            DrawWellSelected(wellSelected,true);
            fChanged = true;
         }
         if ((e.KeyData == Keys.Right) && (nCol < (wellCols-1)))
         {
            DrawWellSelected(wellSelected,false);
            nCol++;
            wellSelected = (nRow * wellCols) + nCol;
            DrawWellSelected(wellSelected,true);
            fChanged = true;
         }

         if (fChanged)
         {
            toolTipSwatches.SetToolTip(pictColorSwatches,curSwatchArray[wellSelected].Name);
            UpdateRgbFromColor(curSwatchArray[wellSelected]);
            UpdatePosFromRgb();
            colorSelected = curSwatchArray[wellSelected];
            toolTipSwatches.SetToolTip(pictColorSample,colorSelected.Name);
            RefreshAll();
            e.Handled = true;
         }
      }
      private void pictColorsFocusChange(object sender, System.EventArgs e)
      {
         fColorsHasFocus = true;
         pictColors.Refresh();
      }
      private void pictColorsLeave(object sender, System.EventArgs e)
      {
         fColorsHasFocus = false;
         pictColors.Refresh();
      }
      private void pickCustomSwatchesEnter(object sender, System.EventArgs e)
      {
         panelCustomSwatches.BorderStyle = BorderStyle.FixedSingle;
      }
      /// <summary>
      /// Moves the custom selection with arrow keys within the 2 by 8 grid, then loads that slot's
      /// color. UpdateUI runs last because Remove depends on whether the new slot is white.
      /// </summary>
      private void pictCustomSwatchesKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
      {
         if (customWellSelected < 0)
            return;
         bool fChanged = false;
         int nRow,nCol;
      
         nRow = customWellSelected / 8;
         nCol = customWellSelected - (nRow * 8);
         if ((e.KeyData == Keys.Down) && (nRow < (2-1)))
         {
            DrawCustomWellSelected(customWellSelected,false);
            nRow++;
            customWellSelected = (nRow * 8) + nCol;
            DrawCustomWellSelected(customWellSelected,true);
            fChanged = true;
         }
         if ((e.KeyData == Keys.Up) && (nRow > 0))
         {
            DrawCustomWellSelected(customWellSelected,false);
            nRow--;
            customWellSelected = (nRow * 8) + nCol;
            DrawCustomWellSelected(customWellSelected,true);
            fChanged = true;
         }
         if ((e.KeyData == Keys.Left) && (nCol > 0))
         {
            DrawCustomWellSelected(customWellSelected,false);
            nCol--;
            customWellSelected = (nRow * 8) + nCol;
            DrawCustomWellSelected(customWellSelected,true);
            fChanged = true;
         }
         if ((e.KeyData == Keys.Right) && (nCol < (8-1)))
         {
            DrawCustomWellSelected(customWellSelected,false);
            nCol++;
            customWellSelected = (nRow * 8) + nCol;
            DrawCustomWellSelected(customWellSelected,true);
            fChanged = true;
         }
         if (fChanged)
         {
            UpdateRgbFromColor(CustomColors[customWellSelected]);
            UpdatePosFromRgb();
            colorSelected = CustomColors[customWellSelected];
            toolTipSwatches.SetToolTip(pictColorSample,"Custom");
            RefreshAll();
            e.Handled = true;
            UpdateUI();
         }
      }
      private void pictCustomSwatchesLeave(object sender, System.EventArgs e)
      {
         panelCustomSwatches.BorderStyle = BorderStyle.None;
      }
      /*
         radioBtnBasicChange
            Handle change event for basic/web palette.
            */
      private void radioBtnBasicChange(object sender, System.EventArgs e)
      {
         if (wellSelected >= 0)
         {
            DrawWellSelected(wellSelected,false);
            wellSelected = -1;
         }
         if (radioBtnBasic.Checked)
         {
            pictColorSwatches.Image = imageBasicColors;
            groupColors.Text = "Basic Colors";
            wellCols = 8;
            wellHeight = 30;
            wellRows = 5;
            wellSpace = 3;
            wellSwatchWidth = 21;
            wellWidth = 27;
            curSwatchArray = arrayBasicColors;
            branodexBtnConvertColor.Text = "Convert to Basic Color";
            fUseBasicColors = true;
         }
         else
         {
            pictColorSwatches.Image = imageWebColors;
            groupColors.Text = "Web Colors";
            wellCols = 14;
            wellHeight = 16;
            wellRows = 10;
            wellSpace = 2;
            wellSwatchWidth = 13;
            wellWidth = 16;
            curSwatchArray = arrayWebColors;
            branodexBtnConvertColor.Text = "Convert to Web Color";
            fUseBasicColors = false;
         }
         // Marks the current color in the new palette if it appears there.
         TryToSelectWell();
      }
      [Browsable(true),Category("Appearance"),Description("Determines if the user will be allowed to select basic and/or web-safe colors.")]
      public bool AllowWebColors
      {
         get
         {
            return fAllowWebColors;
         }
         // Turning web colors off forces the basic palette and hides the palette choice.
         set
         {
            fAllowWebColors = value;
            if (value == false) 
               this.StartWithBasic = true;
            panelRadioButtons.Visible = fAllowWebColors;
         }
      }
      [Browsable(true),Category("Appearance"),Description("Determines if a color sort spin box is included in the color picker.")]
      public bool AllowColorSort
      {
         get
         {
            return fAllowSort;
         }
         // Only hides the combo; the order set through ColorSortOrder still applies.
         set
         {
            fAllowSort = value;
            cbxSortOrder.Visible = value;
         }
      }
      [Browsable(true),Category("Appearance"),Description("Background color for buttons.")]
      public Color ButtonColor
      {
         get 
         {
            return colorButton;
         }
         // Applied by SetButtonColor at load, and only when no skin is set.
         set
         {
            colorButton = value;
         }
      }
      [Browsable(true),Category("Appearance"),Description("Selected color.")]
      public Color Color
      {
         get
         {
            return colorSelected;
         }
         // Stored as is; formLoaded reads it to set the RGB values, positions, tooltip and
         // matching well.
         set
         {
            colorSelected = value;
         }
      }
      [Browsable(true),Category("Appearance"),Description("Sort order to be used for color wells.")]
      public ColorSortOrder ColorSortOrder
      {
         get
         {
            return colorSortOrder;
         }
         set
         {
            if (value == ColorSortOrder.Unknown)
               colorSortOrder = ColorSortOrder.Hue;
            else
               colorSortOrder = value;
            // Setting the index raises cbxSortOrderIndexChanged, which re-sorts and repaints the
            // palettes.
            cbxSortOrder.SelectedIndex = (int) colorSortOrder;
         }
      }
      [DefaultValue(null)]
      public GalveVel GalveVel
      {
         get 
         {
            return skin;
         }
         // Copies the back color, font and text color from the skin at once and takes its
         // CustomColors. formLoaded later passes the skin to Methods.PropogateSkin and reshapes
         // CustomColors to 16 slots.
         set
         {
            skin = value;
            if (skin != null)
            {
               this.BackColor = skin.BackColor;
               this.Font      = skin.TextFont;
               this.ForeColor = skin.TextColor;
               this.CustomColors = skin.CustomColors;
            }
         }
      }
      [Browsable(true),Category("Appearance"),Description("True if the color picker should open with basic color wells as opposed to web-safe color wells visible.")]
      public bool StartWithBasic
      {
         get
         {
            return fUseBasicColors;
         }
         // Only a true value, or web colors being disallowed, checks the basic radio here.
         // formLoaded sets radioBtnBasic.Checked from this value, which applies a false setting.
         set
         {
            fUseBasicColors = value;
            if ((value == true) || (fAllowWebColors == false))
               radioBtnBasic.Checked = true;
         }
      }
   }
}
