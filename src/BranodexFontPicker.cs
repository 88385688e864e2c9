/*
 * A Windows Forms dialog that lets the user build a font from a family, a style, a whole-number
 * size and strikeout and underline flags, and pick text and background colours. The caller sets
 * the public properties before showing the form, and the Load handler copies them into the
 * controls while fLoading holds back change events. After that, each edit runs CreateNewFont and
 * then RedrawSample, so SelectedFont and the colour properties always hold the latest choice for
 * the caller to read after OK. Each colour combo holds SolidBrush items: the sixteen basic colours
 * plus at most one custom entry. The Other buttons open a hidden colour picker, which is replaced
 * after every use.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

namespace QuasaVan.Tools {

	/// <summary>
	/// BranodexFontPicker is a dialog prompt used similarly to the color picker
	/// to determine all attributes for a string.
	/// </summary>
	[DesignTimeVisible(true)]
	[Designer(typeof(BranodexFontPicker.BranodexFontPickerDesigner))]
	[ToolboxBitmap(typeof(BranodexFontPicker), "Dialogs.BranodexFontPicker.ico")]
	[ToolboxItem(true)]
	public class BranodexFontPicker : System.Windows.Forms.Form
	{

		#region Definitions

		/// <summary>
		/// Caption of the error box that the three Validating handlers show when typed text matches
		/// no list item.
		/// </summary>
		private const string 	ERR_INPUT				= "Input Error";
		/// <summary>
		/// Shown when the typed family name exactly matches no installed family loaded into
		/// cbxFontName.
		/// </summary>
		private const string 	ERR_INVALIDFONTNAME 	= "Invalid font name.";
		/// <summary>
		/// Shown when the size text exactly matches none of the listed sizes from 6 to 72, for
		/// example "11".
		/// </summary>
		private const string 	ERR_INVALIDFONTSIZE 	= "Invalid font size.";
		/// <summary>
		/// Shown when the style text is not one of Regular, Italic, Bold or Bold Italic.
		/// </summary>
		private const string 	ERR_INVALIDFONTSTYLE	= "Invalid font style.";

		#endregion

		#region "Form Designer"

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		/// <summary>
		/// Owner-drawn list of SolidBrush items. Its indexes 0 to 15 match colorBasic, and an
		/// optional 17th item holds a custom colour.
		/// </summary>
		private System.Windows.Forms.ComboBox cbxFGColor;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.ComboBox cbxFontName;
		private System.Windows.Forms.ComboBox cbxFontStyle;
		private System.Windows.Forms.ComboBox cbxFontSize;
		private System.Windows.Forms.ComboBox cbxUnderlineType;
		private System.Windows.Forms.CheckBox chkBoxUnderline;
		private System.Windows.Forms.CheckBox chkBoxStrikeout;
		private System.Windows.Forms.TextBox textBoxSample;
		private BranodexButton btnOtherBG;
		/// <summary>
		/// Same layout as cbxFGColor, but for the sample's background colour.
		/// </summary>
		private System.Windows.Forms.ComboBox cbxBGColor;
		private BranodexButton btnOtherFG;
		private BranodexButton btnOK;
		private BranodexButton btnCancel;
		private System.Windows.Forms.GroupBox groupEffects;
		private System.Windows.Forms.GroupBox groupSample;
		private System.Windows.Forms.GroupBox groupColors;
		private System.Windows.Forms.GroupBox groupPosition;
		private System.Windows.Forms.RadioButton radioBtnSubscript;
		private System.Windows.Forms.RadioButton radioBtnSuperscript;
		private System.Windows.Forms.RadioButton radioBtnNormal;
		/// <summary>
		/// Hidden colour dialog used by both Other buttons. recreateColorPicker swaps it for a
		/// fresh instance after each use.
		/// </summary>
		private BranodexColorPicker colorPicker1;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		#endregion
		#region Variables
		/// <summary>
		/// Private flag to determine whether or not we are loading controls on the form.  If so,
		/// do not send off change events to the whole gang.  We don't want our program to freak
		/// out because we did not limit the # of change events!
		/// </summary>
		private bool fLoading	= true;
		/// <summary>
		/// Private flag to determine whether or not the form is fully loaded for all dynamic controls.
		/// </summary>
		private bool fFormLoaded = false;
		/// <summary>
		/// Private flag to determine whether or not the dialog shows color options.
		/// </summary>
		private bool fShowColors = true;
		/// <summary>
		/// Private flag to determine whether or not the dialog will show position options.
		/// </summary>
		private bool fShowPosition = false;
		/// <summary>
		/// Private flag to determine whether or not the dialog will show underline type options.
		/// </summary>
		private bool fShowUnderlineType = false;
		/// <summary>
		/// Private Color variable for the foreground color used for the dialog.
		/// </summary>
		private System.Drawing.Color colorFG	= System.Drawing.Color.Black;
		/// <summary>
		/// Private Color variable for the background color used for the dialog.
		/// </summary>
		private System.Drawing.Color colorBG	= System.Drawing.Color.White;
		/// <summary>
		/// Private Color variable for the button back color used for the dialog.
		/// </summary>
		private System.Drawing.Color colorButtons;
		/// <summary>
		/// Private array variable that hold the basic colors.  This is only used for developer's purpose
		/// since we could not find a way to rip out the color constants from the Color constructor.
		/// </summary>
		private System.Drawing.Color[] colorBasic = {	Color.Black, 
													 	Color.Maroon, 
														Color.Green, 
														Color.Olive, 
														Color.Navy, 
														Color.Purple, 
														Color.Teal, 
														Color.Gray, 
														Color.Silver, 
														Color.Red, 
														Color.Lime, 
														Color.Yellow,
														Color.Blue,
														Color.Fuchsia, 
														Color.Aqua, 
														Color.White
													};                                        
		/// <summary>
		/// Private font variable to hold the currently "built" font.
		/// </summary>
		private System.Drawing.Font font = new System.Drawing.Font("Arial",10);
		/// <summary>
		/// Private font style array (not indexed by value) used for easy manipulation.
		/// </summary>
		private System.Drawing.FontStyle[] fsBase = {	System.Drawing.FontStyle.Regular, 
														System.Drawing.FontStyle.Italic, 
														System.Drawing.FontStyle.Bold, 
														System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic };
		/// <summary>
		/// Private starting position indication variable.
		/// </summary>
		private PositionType positionType;
		/// <summary>
		/// Private starting underline type indication variable.
		/// </summary>
		private UnderlineType underlineType;
		/// <summary>
		/// Private GalveVel object for the form skin.
		/// Default: null
		/// </summary>
		private GalveVel skin = null;
		#endregion

		#region Constructors/Destructors
		/// <summary>
		/// Fills both colour combos right after the designer code, so they already hold sixteen
		/// brushes before Load selects a colour in them.
		/// </summary>
		public BranodexFontPicker()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			//
			// Cap off our combobox items
			//
			FillItems(cbxFGColor);
			FillItems(cbxBGColor);
		}

		/// <summary>
		/// Chains to the default constructor first, so the controls exist before the dialog is
		/// added to the container.
		/// </summary>
		public BranodexFontPicker(System.ComponentModel.IContainer container) : this() 
		{
			// Registering with the container lets the container's disposal reach this form as
			// well.
			container.Add(this);
		}

		/// <summary>
		/// Dispose of the BranodexFontPicker.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are released only on an explicit dispose, not on finalization.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BranodexFontPicker));
			this.cbxFontName = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.cbxFontStyle = new System.Windows.Forms.ComboBox();
			this.label3 = new System.Windows.Forms.Label();
			this.cbxFontSize = new System.Windows.Forms.ComboBox();
			this.groupEffects = new System.Windows.Forms.GroupBox();
			this.cbxUnderlineType = new System.Windows.Forms.ComboBox();
			this.chkBoxUnderline = new System.Windows.Forms.CheckBox();
			this.chkBoxStrikeout = new System.Windows.Forms.CheckBox();
			this.groupSample = new System.Windows.Forms.GroupBox();
			this.textBoxSample = new System.Windows.Forms.TextBox();
			this.groupColors = new System.Windows.Forms.GroupBox();
			this.btnOtherBG = new BranodexButton();
			this.cbxBGColor = new System.Windows.Forms.ComboBox();
			this.label5 = new System.Windows.Forms.Label();
			this.btnOtherFG = new BranodexButton();
			this.cbxFGColor = new System.Windows.Forms.ComboBox();
			this.label4 = new System.Windows.Forms.Label();
			this.groupPosition = new System.Windows.Forms.GroupBox();
			this.radioBtnSubscript = new System.Windows.Forms.RadioButton();
			this.radioBtnSuperscript = new System.Windows.Forms.RadioButton();
			this.radioBtnNormal = new System.Windows.Forms.RadioButton();
			this.btnOK = new BranodexButton();
			this.btnCancel = new BranodexButton();
			this.colorPicker1 = new BranodexColorPicker(this.components);
			this.groupEffects.SuspendLayout();
			this.groupSample.SuspendLayout();
			this.groupColors.SuspendLayout();
			this.groupPosition.SuspendLayout();
			this.SuspendLayout();
			// 
			// cbxFontName
			// 
			this.cbxFontName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
			this.cbxFontName.Location = new System.Drawing.Point(8, 32);
			this.cbxFontName.Name = "cbxFontName";
			this.cbxFontName.Size = new System.Drawing.Size(172, 124);
			this.cbxFontName.TabIndex = 1;
			this.cbxFontName.Validating += new System.ComponentModel.CancelEventHandler(this.cbxFontNameValidate);
			this.cbxFontName.SelectedIndexChanged += new System.EventHandler(this.cbxFontNameChange);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(100, 20);
			this.label1.TabIndex = 0;
			this.label1.Text = "&Font:";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(188, 8);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(100, 20);
			this.label2.TabIndex = 2;
			this.label2.Text = "Font St&yle:";
			// 
			// cbxFontStyle
			// 
			this.cbxFontStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
			this.cbxFontStyle.Items.AddRange(new object[] {
															  "Regular",
															  "Italic",
															  "Bold",
															  "Bold Italic"});
			this.cbxFontStyle.Location = new System.Drawing.Point(188, 32);
			this.cbxFontStyle.Name = "cbxFontStyle";
			this.cbxFontStyle.Size = new System.Drawing.Size(100, 124);
			this.cbxFontStyle.TabIndex = 3;
			this.cbxFontStyle.Text = "Regular";
			this.cbxFontStyle.Validating += new System.ComponentModel.CancelEventHandler(this.cbxFontStyleValidate);
			this.cbxFontStyle.TextChanged += new System.EventHandler(this.cbxFontStyleChange);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(296, 8);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(56, 20);
			this.label3.TabIndex = 4;
			this.label3.Text = "&Size:";
			// 
			// cbxFontSize
			// 
			this.cbxFontSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
			this.cbxFontSize.Items.AddRange(new object[] {
															 "6",
															 "7",
															 "8",
															 "9",
															 "10",
															 "12",
															 "14",
															 "16",
															 "18",
															 "20",
															 "22",
															 "24",
															 "26",
															 "28",
															 "36",
															 "48",
															 "72"});
			this.cbxFontSize.Location = new System.Drawing.Point(296, 32);
			this.cbxFontSize.Name = "cbxFontSize";
			this.cbxFontSize.Size = new System.Drawing.Size(60, 124);
			this.cbxFontSize.TabIndex = 5;
			this.cbxFontSize.Text = "10";
			this.cbxFontSize.Validating += new System.ComponentModel.CancelEventHandler(this.cbxFontSizeValidate);
			this.cbxFontSize.TextChanged += new System.EventHandler(this.cbxFontSizeChange);
			// 
			// groupEffects
			// 
			this.groupEffects.Controls.Add(this.cbxUnderlineType);
			this.groupEffects.Controls.Add(this.chkBoxUnderline);
			this.groupEffects.Controls.Add(this.chkBoxStrikeout);
			this.groupEffects.Location = new System.Drawing.Point(8, 164);
			this.groupEffects.Name = "groupEffects";
			this.groupEffects.Size = new System.Drawing.Size(216, 100);
			this.groupEffects.TabIndex = 6;
			this.groupEffects.TabStop = false;
			this.groupEffects.Text = "Effects";
			// 
			// cbxUnderlineType
			// 
			this.cbxUnderlineType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbxUnderlineType.Items.AddRange(new object[] {
																  "Single",
																  "Double",
																  "Words Only"});
			this.cbxUnderlineType.Location = new System.Drawing.Point(104, 56);
			this.cbxUnderlineType.Name = "cbxUnderlineType";
			this.cbxUnderlineType.Size = new System.Drawing.Size(108, 24);
			this.cbxUnderlineType.TabIndex = 2;
			this.cbxUnderlineType.Visible = false;
			// 
			// chkBoxUnderline
			// 
			this.chkBoxUnderline.Location = new System.Drawing.Point(8, 56);
			this.chkBoxUnderline.Name = "chkBoxUnderline";
			this.chkBoxUnderline.Size = new System.Drawing.Size(88, 24);
			this.chkBoxUnderline.TabIndex = 1;
			this.chkBoxUnderline.Text = "&Underline";
			this.chkBoxUnderline.CheckedChanged += new System.EventHandler(this.chkBoxUnderlineChange);
			// 
			// chkBoxStrikeout
			// 
			this.chkBoxStrikeout.Location = new System.Drawing.Point(8, 24);
			this.chkBoxStrikeout.Name = "chkBoxStrikeout";
			this.chkBoxStrikeout.Size = new System.Drawing.Size(88, 24);
			this.chkBoxStrikeout.TabIndex = 0;
			this.chkBoxStrikeout.Text = "Stri&keout";
			this.chkBoxStrikeout.CheckedChanged += new System.EventHandler(this.chkBoxStrikeoutChange);
			// 
			// groupSample
			// 
			this.groupSample.Controls.Add(this.textBoxSample);
			this.groupSample.Location = new System.Drawing.Point(236, 164);
			this.groupSample.Name = "groupSample";
			this.groupSample.Size = new System.Drawing.Size(104, 100);
			this.groupSample.TabIndex = 7;
			this.groupSample.TabStop = false;
			this.groupSample.Text = "Sample";
			// 
			// textBoxSample
			// 
			this.textBoxSample.Location = new System.Drawing.Point(8, 20);
			this.textBoxSample.Name = "textBoxSample";
			this.textBoxSample.ReadOnly = true;
			this.textBoxSample.Size = new System.Drawing.Size(88, 72);
			this.textBoxSample.TabIndex = 0;
			this.textBoxSample.Text = "AaBbYyZz";
			this.textBoxSample.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// groupColors
			// 
			this.groupColors.Controls.Add(this.btnOtherBG);
			this.groupColors.Controls.Add(this.cbxBGColor);
			this.groupColors.Controls.Add(this.label5);
			this.groupColors.Controls.Add(this.btnOtherFG);
			this.groupColors.Controls.Add(this.cbxFGColor);
			this.groupColors.Controls.Add(this.label4);
			this.groupColors.Location = new System.Drawing.Point(8, 272);
			this.groupColors.Name = "groupColors";
			this.groupColors.Size = new System.Drawing.Size(448, 76);
			this.groupColors.TabIndex = 8;
			this.groupColors.TabStop = false;
			this.groupColors.Text = "Colors:";
			// 
			// btnOtherBG
			// 
			this.btnOtherBG.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.btnOtherBG.BorderColor = System.Drawing.Color.Black;
			this.btnOtherBG.DisabledColor = System.Drawing.Color.FromArgb(180, 177, 163);
			this.btnOtherBG.DropArrowImage = ((System.Drawing.Image)(resources.GetObject("btnOtherBG.DropArrowImage")));
			this.btnOtherBG.FlatStyle = BranodexFlatStyle.ThreeD;
			this.btnOtherBG.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F);
			this.btnOtherBG.HighlightColor = System.Drawing.Color.LightGray;
			this.btnOtherBG.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btnOtherBG.Location = new System.Drawing.Point(368, 44);
			this.btnOtherBG.Name = "btnOtherBG";
			this.btnOtherBG.Orientation = Orientation.Vertical;
			this.btnOtherBG.Size = new System.Drawing.Size(72, 24);
			this.btnOtherBG.Style = BranodexButtonStyle.PushButton;
			this.btnOtherBG.TabIndex = 5;
			this.btnOtherBG.Text = "Ot&her...";
			this.btnOtherBG.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btnOtherBG.TextPadding.Bottom = 0;
			this.btnOtherBG.TextPadding.Left = 0;
			this.btnOtherBG.TextPadding.Right = 0;
			this.btnOtherBG.TextPadding.Top = 0;
			this.btnOtherBG.Click += new System.EventHandler(this.btnOtherBGClick);
			// 
			// cbxBGColor
			// 
			this.cbxBGColor.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.cbxBGColor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbxBGColor.Location = new System.Drawing.Point(236, 44);
			this.cbxBGColor.Name = "cbxBGColor";
			this.cbxBGColor.Size = new System.Drawing.Size(121, 23);
			this.cbxBGColor.TabIndex = 4;
			this.cbxBGColor.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.cbxBGColorDrawItem);
			this.cbxBGColor.SelectedIndexChanged += new System.EventHandler(this.cbxBGColorChange);
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(236, 20);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(100, 23);
			this.label5.TabIndex = 3;
			this.label5.Text = "B&ackground:";
			// 
			// btnOtherFG
			// 
			this.btnOtherFG.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.btnOtherFG.BorderColor = System.Drawing.Color.Black;
			this.btnOtherFG.DisabledColor = System.Drawing.Color.FromArgb(180, 177, 163);
			this.btnOtherFG.DropArrowImage = ((System.Drawing.Image)(resources.GetObject("btnOtherFG.DropArrowImage")));
			this.btnOtherFG.FlatStyle = BranodexFlatStyle.ThreeD;
			this.btnOtherFG.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F);
			this.btnOtherFG.HighlightColor = System.Drawing.Color.LightGray;
			this.btnOtherFG.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btnOtherFG.Location = new System.Drawing.Point(140, 44);
			this.btnOtherFG.Name = "btnOtherFG";
			this.btnOtherFG.Orientation = Orientation.Vertical;
			this.btnOtherFG.Size = new System.Drawing.Size(72, 24);
			this.btnOtherFG.Style = BranodexButtonStyle.PushButton;
			this.btnOtherFG.TabIndex = 6;
			this.btnOtherFG.Text = "Other...";
			this.btnOtherFG.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btnOtherFG.TextPadding.Bottom = 0;
			this.btnOtherFG.TextPadding.Left = 0;
			this.btnOtherFG.TextPadding.Right = 0;
			this.btnOtherFG.TextPadding.Top = 0;
			this.btnOtherFG.Click += new System.EventHandler(this.btnOtherFGClick);
			// 
			// cbxFGColor
			// 
			this.cbxFGColor.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.cbxFGColor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbxFGColor.ItemHeight = 16;
			this.cbxFGColor.Location = new System.Drawing.Point(12, 44);
			this.cbxFGColor.Name = "cbxFGColor";
			this.cbxFGColor.Size = new System.Drawing.Size(121, 22);
			this.cbxFGColor.TabIndex = 1;
			this.cbxFGColor.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.cbxFGColorDrawItem);
			this.cbxFGColor.SelectedIndexChanged += new System.EventHandler(this.cbxFGColorChange);
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(12, 20);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(100, 20);
			this.label4.TabIndex = 0;
			this.label4.Text = "&Text:";
			// 
			// groupPosition
			// 
			this.groupPosition.Controls.Add(this.radioBtnSubscript);
			this.groupPosition.Controls.Add(this.radioBtnSuperscript);
			this.groupPosition.Controls.Add(this.radioBtnNormal);
			this.groupPosition.Location = new System.Drawing.Point(348, 164);
			this.groupPosition.Name = "groupPosition";
			this.groupPosition.Size = new System.Drawing.Size(108, 100);
			this.groupPosition.TabIndex = 9;
			this.groupPosition.TabStop = false;
			this.groupPosition.Text = "Position";
			this.groupPosition.Visible = false;
			// 
			// radioBtnSubscript
			// 
			this.radioBtnSubscript.Location = new System.Drawing.Point(4, 76);
			this.radioBtnSubscript.Name = "radioBtnSubscript";
			this.radioBtnSubscript.Size = new System.Drawing.Size(88, 20);
			this.radioBtnSubscript.TabIndex = 2;
			this.radioBtnSubscript.Text = "Subsc&ript";
			// 
			// radioBtnSuperscript
			// 
			this.radioBtnSuperscript.Location = new System.Drawing.Point(4, 48);
			this.radioBtnSuperscript.Name = "radioBtnSuperscript";
			this.radioBtnSuperscript.Size = new System.Drawing.Size(100, 20);
			this.radioBtnSuperscript.TabIndex = 1;
			this.radioBtnSuperscript.Text = "Su&perscript";
			// 
			// radioBtnNormal
			// 
			this.radioBtnNormal.Checked = true;
			this.radioBtnNormal.Location = new System.Drawing.Point(4, 20);
			this.radioBtnNormal.Name = "radioBtnNormal";
			this.radioBtnNormal.Size = new System.Drawing.Size(80, 20);
			this.radioBtnNormal.TabIndex = 0;
			this.radioBtnNormal.TabStop = true;
			this.radioBtnNormal.Text = "Nor&mal";
			// 
			// btnOK
			// 
			this.btnOK.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.btnOK.BorderColor = System.Drawing.Color.Black;
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.DisabledColor = System.Drawing.Color.FromArgb(180, 177, 163);
			this.btnOK.DropArrowImage = ((System.Drawing.Image)(resources.GetObject("btnOK.DropArrowImage")));
			this.btnOK.FlatStyle = BranodexFlatStyle.ThreeD;
			this.btnOK.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F);
			this.btnOK.HighlightColor = System.Drawing.Color.LightGray;
			this.btnOK.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btnOK.Location = new System.Drawing.Point(372, 8);
			this.btnOK.Name = "btnOK";
			this.btnOK.Orientation = Orientation.Vertical;
			this.btnOK.Size = new System.Drawing.Size(84, 24);
			this.btnOK.Style = BranodexButtonStyle.PushButton;
			this.btnOK.TabIndex = 10;
			this.btnOK.Text = "OK";
			this.btnOK.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btnOK.TextPadding.Bottom = 0;
			this.btnOK.TextPadding.Left = 0;
			this.btnOK.TextPadding.Right = 0;
			this.btnOK.TextPadding.Top = 0;
			this.btnOK.Click += new System.EventHandler(this.btnOKClick);
			// 
			// btnCancel
			// 
			this.btnCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.btnCancel.BorderColor = System.Drawing.Color.Black;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.DisabledColor = System.Drawing.Color.FromArgb(180, 177, 163);
			this.btnCancel.DropArrowImage = ((System.Drawing.Image)(resources.GetObject("btnCancel.DropArrowImage")));
			this.btnCancel.FlatStyle = BranodexFlatStyle.ThreeD;
			this.btnCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F);
			this.btnCancel.HighlightColor = System.Drawing.Color.LightGray;
			this.btnCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btnCancel.Location = new System.Drawing.Point(372, 44);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Orientation = Orientation.Vertical;
			this.btnCancel.Size = new System.Drawing.Size(84, 24);
			this.btnCancel.Style = BranodexButtonStyle.PushButton;
			this.btnCancel.TabIndex = 11;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btnCancel.TextPadding.Bottom = 0;
			this.btnCancel.TextPadding.Left = 0;
			this.btnCancel.TextPadding.Right = 0;
			this.btnCancel.TextPadding.Top = 0;
			// 
			// colorPicker1
			// 
			this.colorPicker1.AllowColorSort = true;
			this.colorPicker1.AllowWebColors = true;
			this.colorPicker1.ButtonColor = System.Drawing.SystemColors.Control;
			this.colorPicker1.ClientSize = new System.Drawing.Size(528, 338);
			this.colorPicker1.Color = System.Drawing.Color.SkyBlue;
			this.colorPicker1.ColorSortOrder = ColorSortOrder.Hue;
			this.colorPicker1.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
			this.colorPicker1.Location = new System.Drawing.Point(17, 17);
			this.colorPicker1.MaximizeBox = false;
			this.colorPicker1.MinimizeBox = false;
			this.colorPicker1.Name = "colorPicker1";
			this.colorPicker1.ShowInTaskbar = false;
			this.colorPicker1.StartWithBasic = true;
			this.colorPicker1.Text = "BranodexColorPicker";
			this.colorPicker1.Visible = false;
			// 
			// BranodexFontPicker
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(464, 356);
			this.ControlBox = false;
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.groupPosition);
			this.Controls.Add(this.groupColors);
			this.Controls.Add(this.groupSample);
			this.Controls.Add(this.groupEffects);
			this.Controls.Add(this.cbxFontSize);
			this.Controls.Add(this.cbxFontStyle);
			this.Controls.Add(this.cbxFontName);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "BranodexFontPicker";
			this.ShowInTaskbar = false;
			this.Text = "BranodexFontPicker";
			this.Load += new System.EventHandler(this.formLoaded);
			this.groupEffects.ResumeLayout(false);
			this.groupSample.ResumeLayout(false);
			this.groupColors.ResumeLayout(false);
			this.groupPosition.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		//
		// Even Handling Routines
		//

		#region Event Handling Routines

		private void formLoaded(object sender, System.EventArgs e)
		{
			// Receives the index returned by each FindStringExact call, where -1 means no match.
			int		iTemp = 0;

			//
			// Propogate Skin
			//
			Methods.PropogateSkin(this,skin);

			//
			// Prevent double firing of selection events because we are modifying them here
			//
			fLoading	= true;

			//
			// Determine if we have to remove the color selection groups
			//
			if (!fShowColors && groupColors.Visible)
			{
				// Shrinks the form by the group's height plus an 8-pixel gap. The Visible check
				// stops a second Load from shrinking it twice.
				Height -= groupColors.Height + 8;
				groupColors.Visible = false;
			}
			else if(fShowColors && !groupColors.Visible)
			{
				// Grows the form back by the same amount when colours are turned on again after
				// being hidden.
				Height += groupColors.Height + 8;
				groupColors.Visible = true;
			}

			//
			// Return this group box to its default setting
			//
			groupPosition.Visible = fShowPosition;

			//
			// Show underline selection area if requested
			//
			cbxUnderlineType.Visible = fShowUnderlineType;
			// The cast enum value is used directly as an index into Single, Double and Words Only,
			// so it must fall between 0 and 2.
			cbxUnderlineType.SelectedIndex = (int)underlineType;

			//
			// Select the right position radio button
			//
			if (positionType.Equals(PositionType.Normal))
				radioBtnNormal.Checked = true;
			else if (positionType.Equals(PositionType.Superscript))
				radioBtnSuperscript.Checked = true;
			else
				radioBtnSubscript.Checked = true;

			//
			// Add font names
			//
			string[] fntNames = new string[System.Drawing.FontFamily.Families.Length];

			// Copies each installed family name in enumeration order. The list's index 0 is the
			// fallback when the current family is not found.
			for (int i=0;i<System.Drawing.FontFamily.Families.Length;i++)
				fntNames[i] = System.Drawing.FontFamily.Families[i].Name;

			cbxFontName.Items.Clear();
			cbxFontName.Items.AddRange(fntNames);

			// select basic font #
			if ((iTemp = cbxFontName.FindStringExact(font.FontFamily.Name)) != -1)
				cbxFontName.SelectedIndex = iTemp;
			else
				cbxFontName.SelectedIndex = 0;

			// Sizes in the list are whole numbers, so the float size is rounded, for example 8.25
			// to 8. An unlisted result such as 11 is added to the list.
			int fSize = Convert.ToInt32(font.Size);
			// If the rounded size is in the list, its item is selected.
			if ((iTemp = cbxFontSize.FindStringExact(fSize.ToString())) != -1)
				cbxFontSize.SelectedIndex = iTemp;
			else
				cbxFontSize.SelectedIndex = cbxFontSize.Items.Add(fSize.ToString());

			// select font style
			if ((font.Style & FontStyle.Bold) == FontStyle.Bold)
			{
				// Can be Italic or same
				cbxFontStyle.SelectedIndex = ((font.Style & FontStyle.Italic) == FontStyle.Italic) ? 3 : 2;
			}
			else if ((font.Style & FontStyle.Italic) == FontStyle.Italic)
			{
				// Italic without Bold maps to index 1, which matches fsBase[1], so CreateNewFont
				// rebuilds the same style.
				cbxFontStyle.SelectedIndex = 1;
			}
			else
			{
				// Neither Bold nor Italic maps to Regular at index 0.
				cbxFontStyle.SelectedIndex = 0;
			}

			// Strikeout and underline are separate bits of FontStyle, so they are read apart from
			// the four base styles.
			chkBoxStrikeout.Checked =  (font.Style & FontStyle.Strikeout) == FontStyle.Strikeout;

			chkBoxUnderline.Checked =  (font.Style & FontStyle.Underline) == FontStyle.Underline;
			// An underlined starting font shows the UnderlineType property in the type list.
			if (chkBoxUnderline.Checked) // default
				cbxUnderlineType.SelectedIndex = (int)underlineType;
			cbxUnderlineType.Enabled = chkBoxUnderline.Checked;

			// update the color combo boxes based upon the passed colors used to construct this control
			SelectThisColor(cbxFGColor, colorFG);
			SelectThisColor(cbxBGColor, colorBG);

			// Must be set before the calls below. Otherwise RedrawSample returns at once and the
			// sample keeps the designer's font.
			fFormLoaded = true;

			// Synch up
			CreateNewFont	();
			// Runs after CreateNewFont, so the sample box gets the rebuilt font rather than the
			// caller's original object.
			RedrawSample	();

			// Cleared last, so the change handlers start reacting only after every control holds
			// its starting value.
			fLoading = false;
		}

		/// <summary>
		/// Fires when a list item is picked. Free-typed text is handled by cbxFontNameValidate.
		/// </summary>
		private void cbxFontNameChange(object sender, System.EventArgs e)
		{
			// don't want to be flooded with this
			if (fLoading)
				return;

			// update sample if we're ok
			if (cbxFontName.FindStringExact(cbxFontName.Text) != -1)
			{
				// Valid String
				CreateNewFont	();
				// Reached only when the text exactly matches a listed family, so CreateNewFont
				// gets a real family name.
				RedrawSample	();
			}
		}

		/// <summary>
		/// Drops a keystroke when the text plus the key no longer starts any item. For example,
		/// "Ari" plus 'x' gives "Arix", which matches nothing, so the key is discarded.
		/// </summary>
		private void cbxFontNameKeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// autocomplete
			string t = cbxFontName.Text + e.KeyChar;
			// FindString matches a prefix without regard to case, so "ari" still counts as a
			// match.
			if ( cbxFontName.FindString(t) != -1 ) {
				return;
			}

			// Marking the key handled keeps the character out of the edit box.
			e.Handled = true;
		}
		/// <summary>
		/// Blocks focus from leaving the font box until its text exactly names a listed family.
		/// </summary>
		private void cbxFontNameValidate(object sender, System.ComponentModel.CancelEventArgs e)
		{
			int iIndex;

			// check name
			if ( (iIndex=cbxFontName.FindStringExact(cbxFontName.Text)) == -1 ) {
				// invalid string, reset it, complain
				MessageBox.Show(ERR_INVALIDFONTNAME, ERR_INPUT, MessageBoxButtons.OK, MessageBoxIcon.Error);
				// Cancelling keeps focus in the box, so the user must correct the text before
				// moving on.
				e.Cancel = true;
				return;
			} else {
				// FindStringExact ignores case, so "arial" is accepted. Selecting the index then
				// replaces the text with the item's own spelling.
				cbxFontName.SelectedIndex = iIndex;

			}
		}

		/// <summary>
		/// Same check as the font-name validator, against the four style names.
		/// </summary>
		private void cbxFontStyleValidate(object sender, System.ComponentModel.CancelEventArgs e)
		{
			int iIndex;

			// check name
			if ( (iIndex=cbxFontStyle.FindStringExact(cbxFontStyle.Text)) == -1 ) {
				// invalid string, reset it, complain
				MessageBox.Show(ERR_INVALIDFONTSTYLE, ERR_INPUT, MessageBoxButtons.OK, MessageBoxIcon.Error);
				e.Cancel = true;
				return;
			} else {
				// Selecting the index keeps SelectedIndex in step with the text. CreateNewFont
				// reads the index matching the text, or the selection otherwise, for the style.
				cbxFontStyle.SelectedIndex = iIndex;

			}
		}

		/// <summary>
		/// Same check against the size list, which also guarantees that int.Parse in CreateNewFont
		/// receives a listed whole number.
		/// </summary>
		private void cbxFontSizeValidate(object sender, System.ComponentModel.CancelEventArgs e)
		{
			int iIndex;

			// check name
			if ( (iIndex=cbxFontSize.FindStringExact(cbxFontSize.Text)) == -1 ) {
				// invalid string, reset it, complain
				MessageBox.Show(ERR_INVALIDFONTSIZE, ERR_INPUT, MessageBoxButtons.OK, MessageBoxIcon.Error);
				e.Cancel = true;
				return;
			} else {
				cbxFontSize.SelectedIndex = iIndex;

			}

		}

		/// <summary>
		/// Runs on every text change, including partial typing. Only exact matches rebuild, so
		/// "Bol" does nothing and "Bold" updates the sample.
		/// </summary>
		private void cbxFontStyleChange(object sender, System.EventArgs e)
		{
			// don't want to be flooded with this
			if (fLoading)
				return;

			// update sample if we're ok
			if (cbxFontStyle.FindStringExact(cbxFontStyle.Text) != -1)
			{
				// Valid String
				CreateNewFont	();
				RedrawSample	();
			}
		}

		/// <summary>
		/// Typing "1" on the way to "12" exactly matches nothing and is ignored, while "12" itself
		/// rebuilds the font.
		/// </summary>
		private void cbxFontSizeChange(object sender, System.EventArgs e)
		{
			// don't want to be flooded with this
			if (fLoading)
				return;

			// update sample if we're ok
			if (cbxFontSize.FindStringExact(cbxFontSize.Text) != -1)
			{
				// Valid String
				CreateNewFont	();
				RedrawSample	();
			}
		}

		private void chkBoxStrikeoutChange(object sender, System.EventArgs e)
		{
			// don't do anything if we are loading
			if (fLoading)
				return;

			// Strikeout is read straight from the checkbox in CreateNewFont, so only a rebuild is
			// needed.
			CreateNewFont	();
			RedrawSample	();
		}

		private void chkBoxUnderlineChange(object sender, System.EventArgs e)
		{
			// don't do anything if we are loading
			if (fLoading)
				return;

			//
			// Create new font and change our sample
			CreateNewFont	();
			RedrawSample	();

			// The type list is usable only while underline is on. This runs only on user clicks,
			// because the handler returns early during Load.
			cbxUnderlineType.Enabled = chkBoxUnderline.Checked;
		}

		private void btnOKClick(object sender, System.EventArgs e)
		{
			// Stores the chosen position and underline type for the properties.
			if (radioBtnSuperscript.Checked)
				positionType = PositionType.Superscript;
			else if (radioBtnSubscript.Checked)
				positionType = PositionType.Subscript;
			else
				positionType = PositionType.Normal;
			if (cbxUnderlineType.SelectedIndex != -1)
				underlineType = (UnderlineType)cbxUnderlineType.SelectedIndex;
		}

		private void cbxFGColorDrawItem(object sender, DrawItemEventArgs e)
		{
			// Both colour combos share one drawing routine and differ only in which combo is
			// passed.
			ComboDrawItem(cbxFGColor,e);
		}

		private void cbxBGColorDrawItem(object sender, DrawItemEventArgs e)
		{
			ComboDrawItem(cbxBGColor,e);
		}

		/// <summary>
		/// Also runs when SelectThisColor changes the selection after an Other dialog, which
		/// re-reads the same colour.
		/// </summary>
		private void cbxFGColorChange(object sender, System.EventArgs e)
		{
			// don't do anything if we are loading
			if (fLoading)
				return;

			// We have selected another color, so make sure that we
			// remove our previous "other" color. (last color)
			int iCount = cbxFGColor.Items.Count;
			// A count above sixteen means a custom item sits at the end. Picking any other entry
			// discards it, so at most one custom colour exists at a time.
			if (iCount>colorBasic.Length)
				if (cbxFGColor.SelectedIndex != iCount-1)
					cbxFGColor.Items.RemoveAt(iCount-1);

			// Redraw our sample
			colorFG = ((SolidBrush)cbxFGColor.Items[cbxFGColor.SelectedIndex]).Color;
			// The selected brush is read after the removal. The removed item came after the
			// selection, so the index still points at the same entry.
			RedrawSample();
		}

		private void cbxBGColorChange(object sender, System.EventArgs e)
		{
			// don't do anything if we are loading
			if (fLoading)
				return;

			// We have selected another color, so make sure that we
			// remove our previous "other" color. (last color)
			int iCount = cbxBGColor.Items.Count;
			if (iCount>colorBasic.Length)
				if (cbxBGColor.SelectedIndex != iCount-1)
					cbxBGColor.Items.RemoveAt(iCount-1);

			// Redraw our sample
			colorBG = ((SolidBrush)cbxBGColor.Items[cbxBGColor.SelectedIndex]).Color;
			RedrawSample();
		}

		/// <summary>
		/// The picker's appearance and starting colour are set right before every show.
		/// recreateColorPicker does not copy these values to the new instance.
		/// </summary>
		private void btnOtherBGClick(object sender, System.EventArgs e)
		{
			// a cheesy method to reassing the properties of the colorpicker to what
			// they actually should be...
			colorPicker1.BackColor = BackColor;
			colorPicker1.ButtonColor = ButtonColor;
			// The picker opens on the current background colour, custom or basic.
			colorPicker1.Color = colorBG;
			colorPicker1.Icon = Icon;
			colorPicker1.Text = this.Text + " - Background Color";
			colorPicker1.StartPosition = FormStartPosition.CenterScreen;

			// Bring it up
			if (Methods.ShowDialog(colorPicker1, skin) == DialogResult.OK)
			{
				// do things
				colorBG = colorPicker1.Color;
				// Selects the colour, adding it as the custom entry when it is not one of the
				// sixteen basic colours.
				SelectThisColor(cbxBGColor,colorBG);
			}
			// Runs whether the dialog was accepted or cancelled, so the next Other click always
			// uses a fresh picker.
			recreateColorPicker();
		}

		/// <summary>
		/// Mirror of btnOtherBGClick for the text colour. The order is the same: configure, show,
		/// store on OK, then replace the picker.
		/// </summary>
		private void btnOtherFGClick(object sender, System.EventArgs e)
		{
			// pass our current settings on to the colorpicker
			colorPicker1.BackColor = BackColor;
			colorPicker1.ButtonColor = ButtonColor;
			colorPicker1.Color = colorFG;
			colorPicker1.Icon = Icon;
			colorPicker1.Text = this.Text + " - Foreground Color";
			colorPicker1.StartPosition = FormStartPosition.CenterScreen;

			// Bring it up
			if (Methods.ShowDialog(colorPicker1, skin) == DialogResult.OK)
			{
				// Stored before SelectThisColor, and any selection-change event sets the same
				// value again.
				colorFG = colorPicker1.Color;
				SelectThisColor(cbxFGColor,colorFG);
			}
			recreateColorPicker();
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Draws each colour item as a small framed swatch followed by its name.
		/// </summary>
		private void ComboDrawItem(ComboBox cmb, DrawItemEventArgs e)
		{
			// error checking
			if (e.Index < 0 || e.Index >= cmb.Items.Count)
				return;
	
			// get control specifics
			SolidBrush b	= (SolidBrush)cmb.Items[e.Index];
			// Bail-out case: an index of -1 arrives when the control's empty area is drawn with no
			// item to show.
			Graphics g 		= e.Graphics;
			e.DrawBackground();
			e.DrawFocusRectangle();

			// define rectangle
			Rectangle rect = e.Bounds;
			// Worked example: bounds of (0,0,121,16) become an outline at (2,2) that is 20 pixels
			// wide and 12 high.
			rect.Offset(2,2);
			rect.Width		= 20;
			rect.Height		= rect.Height-4;

			// draw the outline 
			Pen drawPen		= new Pen(e.ForeColor);
			g.DrawRectangle(drawPen, rect);
			drawPen.Dispose();

			// draw the color block
			rect.Offset(1,1);
			rect.Width		= rect.Width-1;
			rect.Height		= rect.Height-1;
			g.FillRectangle(b,rect);

			// now draw the name
			string c = "";
			// Items past the sixteen basic colours are custom brushes and are labelled "Other"
			// instead of a colour name.
			if (e.Index>=colorBasic.Length)
				c = "Other";
			else
				c = b.Color.Name;
			// The name starts 30 pixels in, clear of the 2-pixel offset and the 20-pixel swatch.
			using (SolidBrush textBrush = new SolidBrush(e.ForeColor))
				g.DrawString(c, this.Font, textBrush, e.Bounds.X + 30,e.Bounds.Y +  1);
		}

		//
		// Construct a new font based upon the current font.
		// This routines just creates the new font - since you might want to
		// do something different with it (such as retrieve it or pass it off
		// somewhere).
		//
		private void CreateNewFont()
		{
			// compile new font style
			int iStyle = cbxFontStyle.FindStringExact(cbxFontStyle.Text);
			FontStyle fs = fsBase[iStyle != -1 ? iStyle : cbxFontStyle.SelectedIndex];

			// Adds the effect bits to the base style. For example, Bold (index 2) with strikeout
			// on gives Bold plus Strikeout.
			if (chkBoxStrikeout.Checked)
				fs = fs | FontStyle.Strikeout;
			if (chkBoxUnderline.Checked)
				fs = fs | FontStyle.Underline;

			// new font
			font = new System.Drawing.Font(cbxFontName.Text, int.Parse(cbxFontSize.Text), fs);
		}

		/// <summary>
		/// The brush order must match colorBasic exactly, because SelectThisColor uses one array's
		/// index to select the other's item.
		/// </summary>
		private void FillItems(ComboBox cmb)
		{
			cmb.Items.AddRange ( new object[] {		Brushes.Black, 
										  			Brushes.Maroon, 
										  			Brushes.Green, 
										  			Brushes.Olive, 
										  			Brushes.Navy, 
										  			Brushes.Purple, 
										  			Brushes.Teal, 
										  			Brushes.Gray, 
										  			Brushes.Silver, 
										  			Brushes.Red, 
										  			Brushes.Lime, 
										  			Brushes.Yellow,
										  			Brushes.Blue,
										  			Brushes.Fuchsia,
										  			Brushes.Aqua,
										  			Brushes.White});
		}

		//
		// Select the color passed to this function.  If we don't have it in our basic
		// color list, then "add it on" at the end of our combobox.
		//
		private void SelectThisColor(ComboBox cbx, Color clr)
		{
			// Compares with Color's equality, which also checks named status. A colour built from
			// Red's ARGB values is therefore not taken as Red and becomes the custom entry.
			int iPos;

			for (iPos=0;iPos<colorBasic.Length;iPos++)
				if (clr == colorBasic[iPos])
				{
					// A basic colour was found, so its matching combo index is selected.
					cbx.SelectedIndex = iPos;
					// remove last custom color
					if (cbx.Items.Count>colorBasic.Length)
						cbx.Items.RemoveAt(cbx.Items.Count-1);
					// Any earlier custom item has already been removed, so the combo is back to
					// sixteen entries.
					return;
				}
			// remove last custom color
			if (cbx.Items.Count>colorBasic.Length)
				cbx.Items.RemoveAt(cbx.Items.Count-1);

			// it's custom, add it on
			SolidBrush b = new SolidBrush(clr);
			// The old custom item is removed before this one is added, which keeps the list at
			// seventeen items at most.
			cbx.Items.Add(b);
			// The new custom entry is the last item, and it is drawn as "Other".
			cbx.SelectedIndex = cbx.Items.Count-1;
		}

		//
		// Simply reassign text font
		//
		private void RedrawSample()
		{
			// Called by change handlers and by Load. It does nothing until Load has finished
			// setting up the colour combos it reads.
			if (!fFormLoaded)
				return;

			// new font
			textBoxSample.Font = font;
			// Colours come from the selected brushes rather than colorFG and colorBG. Both combos
			// must therefore have a selection, which Load guarantees.
			textBoxSample.BackColor = 
			((SolidBrush)cbxBGColor.Items[cbxBGColor.SelectedIndex]).Color;
			textBoxSample.ForeColor = 
			((SolidBrush)cbxFGColor.Items[cbxFGColor.SelectedIndex]).Color;
		} // end of function
		#endregion

		#region Help Functions
		/// <summary>
		/// A cheesy method that essentially recreates the
		/// ColorPicker so we pass all the original dialogs
		/// properties & values.
		/// </summary>
		private void recreateColorPicker()
		{
			// Builds a fresh hidden picker registered with this form's components container, ready
			// for the next Other click.
			BranodexColorPicker newColorPicker1 = new BranodexColorPicker (components);

			newColorPicker1.AllowColorSort = colorPicker1.AllowColorSort;
			newColorPicker1.AllowWebColors = colorPicker1.AllowWebColors;
			newColorPicker1.AutoScaleMode = colorPicker1.AutoScaleMode;
			newColorPicker1.AutoScaleBaseSize = colorPicker1.AutoScaleBaseSize;
			newColorPicker1.ClientSize = colorPicker1.ClientSize;
			// Carrying over the last colour and the custom colours keeps the user's choices across
			// openings of the picker.
			newColorPicker1.Color = colorPicker1.Color;
			newColorPicker1.ColorSortOrder = colorPicker1.ColorSortOrder;
			newColorPicker1.CustomColors = colorPicker1.CustomColors;
			newColorPicker1.FormBorderStyle = colorPicker1.FormBorderStyle;
			newColorPicker1.Location = colorPicker1.Location;
			newColorPicker1.MaximizeBox = colorPicker1.MaximizeBox;
			newColorPicker1.MinimizeBox = colorPicker1.MinimizeBox;
			newColorPicker1.Name = colorPicker1.Name;
			newColorPicker1.ShowInTaskbar = colorPicker1.ShowInTaskbar;
			newColorPicker1.StartWithBasic = colorPicker1.StartWithBasic;
			newColorPicker1.Text = colorPicker1.Text;
			newColorPicker1.Visible = false;

			// From here on, both Other handlers use the new instance.
			colorPicker1.Dispose();
			colorPicker1 = newColorPicker1;
		}

		#endregion
		//
		// All Properties
		//

		#region Public Properties

		/// <summary>
		/// Gets or sets the background color of the dialog's buttons.
		/// </summary>
		[Category("Appearance"), Description("Determines the background color of dialog's buttons.")]
		public Color ButtonColor
		{
			get { return colorButtons; }
			// Stores the colour and paints all four buttons at once. The Other handlers also pass
			// it on to the colour picker.
			set { colorButtons = value;
				  btnOtherBG.BackColor = value;
				  btnOtherFG.BackColor = value;
				  btnOK.BackColor = value;
				  btnCancel.BackColor = value;
			}
		}

		/// <summary>
		/// Gets or sets the the GalveVel object for the form.
		/// Default: null
		/// </summary>
		[DefaultValue(null)]
		public GalveVel GalveVel
		{
			get {return skin;}
			// A non-null skin immediately overrides the form's back colour, font and text colour.
			// Load later passes it to Methods.PropogateSkin and the colour picker's ShowDialog.
			set {
				skin = value;
				// Setting null keeps the current appearance unchanged.
				if (skin != null)
				{
					BackColor = skin.BackColor;
					Font = skin.TextFont;
					ForeColor = skin.TextColor;
				}
			}
		}

		/// <summary>
		/// Gets or sets the initial PositionType of the dialog.
		/// This is useful should you want your form to open with the
		/// relative positioning radio button already checked.
		///
		/// Must enable ShowPosition for this to work.
		/// </summary>
		[Category("Default"), Description("Indicates the starting position type.")]
		public PositionType PositionType
		{
			get {return positionType;}
			// Read only in the Load handler to choose the checked radio button. Changes after the
			// form is shown are not applied.
			set {positionType = value;}
		}

		/// <summary>
		/// Gets or sets the background color for text.
		/// This will "select" the background color in the dialog.
		/// Default: White
		/// </summary>
		[Category("Appearance"), Description("Determines the background color for text.")]
		public Color TextBGColor
		{
			get { return colorBG; }
			// Applied to the background combo only when the form loads. Afterwards the getter
			// returns the colour picked by the user.
			set { colorBG = value; }
		}

		/// <summary>
		/// Gets or sets the foreground color for text.
		/// This will "select" the foreground color in the dialog.
		/// Default: Black
		/// </summary>
		[Category("Appearance"), Description("Determines the background color for text.")]
		public Color TextFGColor
		{
			get { return colorFG; }
			// Like TextBGColor, this is copied into the text colour combo at load time and updated
			// by the user's choices.
			set { colorFG = value; }
		}

		/// <summary>
		/// Gets or sets the font used to display text in the sample of the dialog.
		/// </summary>
		[Category("Appearance"), Description("Determines the background color of dialog's buttons.")]
		public System.Drawing.Font SelectedFont
		{
			// Returns the font last built by CreateNewFont, so after the dialog closes it reflects
			// the final selection.
			get { return font; } 
			// Read by Load to preset family, size, style and effects. It must be set before the
			// form is shown to take effect.
			set { font = value; }
		}

		/// <summary>
		/// Gets or sets whether the dialog displays foreground/background color selection.
		/// Default: true
		/// </summary>
		[Category("Appearance"), Description("Determines if foreground/background color choices will be displayed.")]
		public bool ShowColors
		{
			get { return fShowColors; } 
			// Only recorded here. Load shows or hides the colours group and resizes the form to
			// match.
			set { fShowColors = value; }
		}

		/// <summary>
		/// Gets or sets whether the dialog displays position selection 
		/// (normal, subscript, superscript).
		/// Default: false
		/// </summary>
		[Category("Appearance"), Description("Determines if text position (normal/superscript/subscript) will be displayed.")]
		public bool ShowPosition
		{
			get { return fShowPosition; } 
			// Applied to the position group's visibility each time the form loads.
			set { fShowPosition = value; }
		}

		/// <summary>
		/// Gets or sets whether the dialog displays underline type selection 
		/// (single, double, words only).
		/// Default: false
		/// </summary>
		[Category("Appearance"), Description("Determines if the underline type (single/double/words only) will be displayed.")]
		public bool ShowUnderlineType
		{
			get { return fShowUnderlineType; } 
			// Controls only whether the underline type list is shown. Its selection comes from
			// UnderlineType.
			set { fShowUnderlineType = value; }
		}

		/// <summary>
		/// Gets or sets the initial UnderlineType of the dialog.
		/// This is useful should you want your form to open with the
		/// relative underline type radio button already checked.
		///
		/// Must enable ShowUnderlineType for this to work.
		/// </summary>
		[Category("Default"), Description("Indicates the starting underline type.")]
		public UnderlineType UnderlineType
		{
			get {return underlineType;}
			// Cast to an index of the type list on load, so it must stay within the three listed
			// types.
			set {underlineType = value;}
		}

		#endregion

		//
		// Internal classes
		//
		#region Internal Classes

		// define the properties I want visible from the Property window
		internal class BranodexFontPickerDesigner : System.ComponentModel.Design.ComponentDesigner 
		{
			/// <summary>
			/// Routes the designer's Name property straight to the component's site name.
			/// </summary>
			private string Name 
			{
				get { return this.Component.Site.Name; }
				set { this.Component.Site.Name = value; }
			}

			/// <summary>
			/// After the base filtering, each named property is swapped for a copy owned by this
			/// designer type, so the property grid edits the site name through the property above.
			/// </summary>
			protected override void PreFilterProperties(IDictionary properties)
			{
				base.PreFilterProperties(properties);
                
				// Only "Name" is redirected. Other properties keep their original descriptors.
				string [] arrProperties = new string[] {"Name"};
			
				foreach (string propName in arrProperties) 
				{
					// find the property
					PropertyDescriptor prop = (PropertyDescriptor)properties[propName];		
				
					// replace it
					properties[propName] = TypeDescriptor.CreateProperty(
						typeof(BranodexFontPickerDesigner),
						prop);
				}
			}
		}
		#endregion
	}
}
