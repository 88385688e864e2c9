/*
 * Implements a modal font dialog: the user picks a font family, style, size, strikeout and
 * underline, text and background colors and, optionally, a position and an underline type, and
 * sees them in a read-only sample box. Callers set the public properties before showing the form.
 * The Load handler copies that state into the controls while fLoading keeps the change handlers
 * quiet. It then rebuilds the font from the controls and redraws the sample. After that, each
 * change handler rebuilds the font and redraws. The OK click writes the radio buttons and the
 * underline combo back into fields; font and colors are written as they change.
 */
#region Namespaces

using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

#endregion

namespace QuasaVan.Tools
{
    /// <summary>
    /// BranodexFontPicker component.
    /// </summary>
	[ToolboxItem(true),	
	ToolboxBitmap(typeof(BranodexFontPicker), "Dialogs.BranodexFontPicker.ico"),
	DesignTimeVisible(true),
	Designer(typeof(BranodexFontPicker.BranodexFontPickerDesigner))]
	public class BranodexFontPicker : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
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
		private System.Windows.Forms.ComboBox cbxBGColor;
		private BranodexButton btnOtherFG;
		private System.Windows.Forms.RadioButton radioBtnSubscript;
		private System.Windows.Forms.RadioButton radioBtnSuperscript;
		private System.Windows.Forms.RadioButton radioBtnNormal;
		private BranodexButton btnOK;
		private BranodexButton btnCancel;
		private System.Windows.Forms.GroupBox groupEffects;
		private System.Windows.Forms.GroupBox groupSample;
		private System.Windows.Forms.GroupBox groupColors;
		private System.Windows.Forms.GroupBox groupPosition;
		/// <summary>
		/// Set true near the end of formLoaded; until then RedrawSample returns at once, because
		/// the color combos have no selected item to read.
		/// </summary>
		private bool fFormLoaded = false;
		/// <summary>
		/// Starts true, so SelectedIndex and Checked changes made by InitializeComponent and
		/// formLoaded are ignored by the change handlers; formLoaded clears it as its last step.
		/// </summary>
		private bool fLoading = true;

		/// <summary>
		/// Caption and messages shown by the three Validating handlers when typed text matches no
		/// list item.
		/// </summary>
		private const string ERR_INPUT = "Input Error";
		private const string ERR_INVALIDFONTNAME = "Invalid font name.";
		private const string ERR_INVALIDFONTSIZE = "Invalid font size.";
		private const string ERR_INVALIDFONTSTYLE = "Invalid font style.";

		/// <summary>
		/// The three Show flags are read only in formLoaded, so a change takes effect on the next
		/// load.
		/// </summary>
		private bool fShowColors = true;
		private bool fShowPosition = false;
		private bool fShowUnderlineType = false;
		private Color colorFG = Color.Black;
		private Color colorBG = Color.White;
		/// <summary>
		/// Has no initial value; the ButtonColor setter stores it and colors the four buttons, and
		/// it is passed to the color picker on each Other click.
		/// </summary>
		private Color colorButtons;
		/// <summary>
		/// Same order as the brushes added by FillItems, so combo item i matches colorBasic[i]. Its
		/// length of 16 is the boundary: any combo item at index 16 or beyond is the single custom
		/// "Other" entry.
		/// </summary>
		Color[] colorBasic = new Color[] {Color.Black, Color.Maroon, Color.Green, Color.Olive, 
											 Color.Navy, Color.Purple, Color.Teal, Color.Gray, 
											 Color.Silver, Color.Red, Color.Lime, Color.Yellow, 
											 Color.Blue, Color.Fuchsia, Color.Aqua, Color.White};

		/// <summary>
		/// Current selection: read by formLoaded to seed the controls, then replaced by
		/// CreateNewFont on every accepted change.
		/// </summary>
		private Font font = new Font("Arial", 10);
		/// <summary>
		/// Indexed by cbxFontStyle's item order (Regular, Italic, Bold, Bold Italic), so the combo
		/// index maps directly to a FontStyle.
		/// </summary>
		private FontStyle[] fsBase = new FontStyle[]{FontStyle.Regular, FontStyle.Italic, 
																		FontStyle.Bold, FontStyle.Italic | FontStyle.Bold};
		private GalveVel skin = null;

		/// <summary>
		/// Read by formLoaded to check a radio button, written back by btnOKClick.
		/// </summary>
		private PositionType positionType = PositionType.Normal;
		/// <summary>
		/// Its integer value is used as an index into cbxUnderlineType's items (Single, Double,
		/// Words Only).
		/// </summary>
		private UnderlineType underlineType = UnderlineType.Single;
		/// <summary>
		/// Shown by the Other buttons and replaced by recreateColorPicker after each use.
		/// </summary>
		private BranodexColorPicker colorPicker1;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Provides a graphical interface to set font properties.
		/// </summary>
		public BranodexFontPicker()
		{
			InitializeComponent();
			// Runs after InitializeComponent, which creates the combos; each color combo gets the
			// 16 basic brushes.
			FillItems(cbxFGColor);
			FillItems(cbxBGColor);
		}

        /// <summary>
        /// Parameterized constructor for when using this control from MS VS .NET Designer.
        /// </summary>
        /// <param name="container">Main component container.</param>
		public BranodexFontPicker(System.ComponentModel.IContainer container) : this()
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			container.Add(this);
		}

        /// <summary>
        /// Releases the resources used by the form.
        /// </summary>
        /// <param name="disposing">Bool indicating whether to release unmanaged resources.</param>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// colorPicker1 and every replacement picker are constructed with this container.
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        /// <summary>
        /// Method to initialize and design basic UI/ControlsContainer used by this control.
        /// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(BranodexFontPicker));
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
			this.colorPicker1 = new QuasaVan.Tools.BranodexColorPicker(this.components);
			this.groupEffects.SuspendLayout();
			this.groupSample.SuspendLayout();
			this.groupColors.SuspendLayout();
			this.groupPosition.SuspendLayout();
			this.SuspendLayout();
			// 
			// cbxFontName
			// 
			this.cbxFontName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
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
			this.cbxFontStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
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
			this.cbxFontSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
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
			this.textBoxSample.AutoSize = false;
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
			this.btnOtherBG.DisabledColor = System.Drawing.Color.FromArgb(((System.Byte)(180)), ((System.Byte)(177)), ((System.Byte)(163)));
			this.btnOtherBG.DropArrowImage = ((System.Drawing.Image)(resources.GetObject("btnOtherBG.DropArrowImage")));
			this.btnOtherBG.FlatStyle = QuasaVan.Tools.BranodexFlatStyle.ThreeD;
			this.btnOtherBG.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F);
			this.btnOtherBG.HighlightColor = System.Drawing.Color.LightGray;
			this.btnOtherBG.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btnOtherBG.Location = new System.Drawing.Point(368, 44);
			this.btnOtherBG.Name = "btnOtherBG";
			this.btnOtherBG.Size = new System.Drawing.Size(72, 24);
			this.btnOtherBG.Style = QuasaVan.Tools.BranodexButtonStyle.PushButton;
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
			this.cbxBGColor.SelectedIndexChanged += new System.EventHandler(this.cbxBGColorChange);
			this.cbxBGColor.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.cbxBGColorDrawItem);
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(236, 20);
			this.label5.Name = "label5";
			this.label5.TabIndex = 3;
			this.label5.Text = "B&ackground:";
			// 
			// btnOtherFG
			// 
			this.btnOtherFG.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.btnOtherFG.BorderColor = System.Drawing.Color.Black;
			this.btnOtherFG.DisabledColor = System.Drawing.Color.FromArgb(((System.Byte)(180)), ((System.Byte)(177)), ((System.Byte)(163)));
			this.btnOtherFG.DropArrowImage = ((System.Drawing.Image)(resources.GetObject("btnOtherFG.DropArrowImage")));
			this.btnOtherFG.FlatStyle = QuasaVan.Tools.BranodexFlatStyle.ThreeD;
			this.btnOtherFG.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F);
			this.btnOtherFG.HighlightColor = System.Drawing.Color.LightGray;
			this.btnOtherFG.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btnOtherFG.Location = new System.Drawing.Point(140, 44);
			this.btnOtherFG.Name = "btnOtherFG";
			this.btnOtherFG.Size = new System.Drawing.Size(72, 24);
			this.btnOtherFG.Style = QuasaVan.Tools.BranodexButtonStyle.PushButton;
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
			this.cbxFGColor.TabIndex = 1;
			this.cbxFGColor.SelectedIndexChanged += new System.EventHandler(this.cbxFGColorChange);
			this.cbxFGColor.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.cbxFGColorDrawItem);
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
			this.btnOK.DisabledColor = System.Drawing.Color.FromArgb(((System.Byte)(180)), ((System.Byte)(177)), ((System.Byte)(163)));
			this.btnOK.DropArrowImage = ((System.Drawing.Image)(resources.GetObject("btnOK.DropArrowImage")));
			this.btnOK.FlatStyle = QuasaVan.Tools.BranodexFlatStyle.ThreeD;
			this.btnOK.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F);
			this.btnOK.HighlightColor = System.Drawing.Color.LightGray;
			this.btnOK.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btnOK.Location = new System.Drawing.Point(372, 8);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(84, 24);
			this.btnOK.Style = QuasaVan.Tools.BranodexButtonStyle.PushButton;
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
			this.btnCancel.DisabledColor = System.Drawing.Color.FromArgb(((System.Byte)(180)), ((System.Byte)(177)), ((System.Byte)(163)));
			this.btnCancel.DropArrowImage = ((System.Drawing.Image)(resources.GetObject("btnCancel.DropArrowImage")));
			this.btnCancel.FlatStyle = QuasaVan.Tools.BranodexFlatStyle.ThreeD;
			this.btnCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F);
			this.btnCancel.HighlightColor = System.Drawing.Color.LightGray;
			this.btnCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btnCancel.Location = new System.Drawing.Point(372, 44);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(84, 24);
			this.btnCancel.Style = QuasaVan.Tools.BranodexButtonStyle.PushButton;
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
			this.colorPicker1.AutoScale = false;
			this.colorPicker1.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.colorPicker1.ButtonColor = System.Drawing.SystemColors.Control;
			this.colorPicker1.ClientSize = new System.Drawing.Size(528, 338);
			this.colorPicker1.Color = System.Drawing.Color.SkyBlue;
			this.colorPicker1.ColorSortOrder = QuasaVan.Tools.ColorSortOrder.Hue;
			this.colorPicker1.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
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
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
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
		
        /// <summary>
        /// Utility method to draw combobox items.
        /// </summary>
        /// <param name="cmb">ComboBox to draw.</param>
        /// <param name="e">Draw Event arguments.</param>
		private void ComboDrawItem(ComboBox cmb, System.Windows.Forms.DrawItemEventArgs e)
		{
			// Owner-draw can ask for index -1, for example when nothing is selected; nothing is
			// drawn then.
			if(e.Index <0 || e.Index >= cmb.Items.Count)
			{
				return;
			}
			
			// Every item is a SolidBrush, added by FillItems or SelectThisColor; the same brush
			// fills the swatch and supplies its color name.
			SolidBrush b = (SolidBrush)(cmb.Items[e.Index]);
			Graphics g = e.Graphics;

			e.DrawBackground();
			e.DrawFocusRectangle();

			// Swatch geometry: for bounds (0,0,121,16) the outline is drawn at (2,2,20,12). The
			// fill then goes to (3,3,19,11), so it sits inside the pen line.
			Rectangle rect = e.Bounds;
			rect.Offset(2,2);
			rect.Width = 20;
			rect.Height -= 4;
			
			using(Pen pen = new Pen(e.ForeColor))
			{
				g.DrawRectangle(pen, rect);
			}
			rect.Offset(1,1);
			rect.Width -= 1;
			rect.Height -= 1;

			g.FillRectangle(b, rect);

			string buffer = "";
			// Index 16 or more is the custom slot and is labelled "Other"; basic entries show
			// Color.Name, e.g. "Maroon".
			if(e.Index >= colorBasic.Length)
			{
				buffer = "Other";
			}
			else
			{
				buffer = b.Color.Name;
			}

			using(SolidBrush textBrush = new SolidBrush(e.ForeColor))
			{
				// Text starts 30 px in, clear of the 20 px swatch.
				g.DrawString(buffer, this.Font, textBrush, e.Bounds.X + 30, e.Bounds.Y + 1);
			}
		}

        /// <summary>
        /// Utility method to recreate a new font.
        /// </summary>
		private void CreateNewFont()
		{
			// The style comes from an exact text match, falling back to the selected index.
			// Example: "Bold Italic" gives index 3, so Italic | Bold; a checked Strikeout adds
			// Strikeout.
			int styleIndex = cbxFontStyle.FindStringExact(cbxFontStyle.Text);
			FontStyle fs = fsBase[styleIndex != -1 ? styleIndex : cbxFontStyle.SelectedIndex];
			if(chkBoxStrikeout.Checked)
			{
				fs |= FontStyle.Strikeout;
			}

			if(chkBoxUnderline.Checked)
			{
				fs |= FontStyle.Underline;
			}

			// The size text is parsed as an int, so it must be a whole number; the handlers call
			// this only when the text matches a listed size, and every listed size is an integer
			// string.
			font = new Font(this.cbxFontName.Text, (int.Parse(this.cbxFontSize.Text)), fs);
		}
		/// <summary>
		/// Adds the 16 basic brushes in colorBasic order; called once per color combo from the
		/// constructor.
		/// </summary>
		private void FillItems(ComboBox cmb)
		{
			cmb.Items.Add(Brushes.Black);
			cmb.Items.Add(Brushes.Maroon);
			cmb.Items.Add(Brushes.Green);
			cmb.Items.Add(Brushes.Olive);
			cmb.Items.Add(Brushes.Navy);
			cmb.Items.Add(Brushes.Purple);
			cmb.Items.Add(Brushes.Teal);
			cmb.Items.Add(Brushes.Gray);
			cmb.Items.Add(Brushes.Silver);
			cmb.Items.Add(Brushes.Red);
			cmb.Items.Add(Brushes.Lime);
			cmb.Items.Add(Brushes.Yellow);
			cmb.Items.Add(Brushes.Blue);
			cmb.Items.Add(Brushes.Fuchsia);
			cmb.Items.Add(Brushes.Aqua);
			cmb.Items.Add(Brushes.White);			
		}

        /// <summary>
        /// Utility method to select an existing color.
        /// </summary>
        /// <param name="cbx">ComboBox to search for specified color.</param>
        /// <param name="clr">Color to search for.</param>
		private void SelectThisColor(ComboBox cbx, Color clr)
		{
			// Uses Color ==, which compares name and state as well as ARGB, so a color built with
			// FromArgb(0,0,0) does not match Color.Black and goes to the Other slot.
			for(int i=0; i< colorBasic.Length; i++)
			{
				if(clr == colorBasic[i])
				{
					cbx.SelectedIndex = i;
					// A basic color was found: the trailing custom item, if any, is removed. Index
					// i is below 16, so removal does not shift the selection, and at most one
					// custom item ever exists.
					if(cbx.Items.Count > colorBasic.Length)
					{
						cbx.Items.RemoveAt(cbx.Items.Count-1);
					}
					return;
				}
			}

			// Not a basic color: the old custom brush is replaced by a new one and selected. With
			// 17 items, index 16 is removed, the new brush is added back at 16, and 16 is
			// selected. The selection change raises the combo's SelectedIndexChanged handler.
			if(cbx.Items.Count > colorBasic.Length)
			{
				cbx.Items.RemoveAt(cbx.Items.Count-1);
			}

			SolidBrush sb = new SolidBrush(clr);
			cbx.Items.Add(sb);
			cbx.SelectedIndex = cbx.Items.Count -1;
		}
        
        /// <summary>
        /// Utility method to redraw Sample TextBox.
        /// </summary>
		private void RedrawSample()
		{
			// Before load the color combos have SelectedIndex -1, and indexing Items with it would
			// throw.
			if(!fFormLoaded)
			{
				return;
			}

			// Colors come from the selected combo brushes, not from colorFG/colorBG.
			this.textBoxSample.Font = font;
			this.textBoxSample.BackColor = (Color)(((SolidBrush)(cbxBGColor.Items[cbxBGColor.SelectedIndex])).Color);
			this.textBoxSample.ForeColor = (Color)(((SolidBrush)(cbxFGColor.Items[cbxFGColor.SelectedIndex])).Color);
		}

        /// <summary>
        /// Form Load Event Handler.
        /// </summary>
        /// <param name="sender">Object that raised this event.</param>
        /// <param name="e">Event arguments.</param>
		private void formLoaded(object sender, System.EventArgs e)
		{
			// The skin is applied to this form's controls before the layout is adjusted.
			Methods.PropogateSkin(this, this.skin);
			int n;
			if(this.Visible)
			{fLoading = true;}

			// Height changes by the group's height plus an 8 px gap (76 + 8 = 84). The change is
			// made only when visibility disagrees with the flag, so a repeated load does not
			// resize twice.
			if(!fShowColors && groupColors.Visible)
			{
				this.Height -= groupColors.Height + 8;
				groupColors.Visible = false;
			}
			else if (fShowColors && !groupColors.Visible)
			{
				this.Height += groupColors.Height + 8;
				groupColors.Visible = true;
			}

			this.groupPosition.Visible = fShowPosition;
			this.cbxUnderlineType.Visible = this.fShowUnderlineType;
			this.cbxUnderlineType.SelectedIndex = (int)this.underlineType;

			// Compares the current positionType; any value other than Normal or Superscript checks
			// Subscript.
			if(PositionType.Equals(Tools.PositionType.Normal))
			{
				this.radioBtnNormal.Checked = true;
			}
			else if (PositionType.Equals(Tools.PositionType.Superscript))
			{
				this.radioBtnSuperscript.Checked = true;
			}
			else
			{
				this.radioBtnSubscript.Checked = true;
			}

			// Lists the installed font family names in the order FontFamily.Families returns them.
			string[] ff = new string[System.Drawing.FontFamily.Families.Length];
			for(int i=0; i<System.Drawing.FontFamily.Families.Length; i++)
			{
				ff[i] = System.Drawing.FontFamily.Families[i].Name;
			}

			cbxFontName.Items.Clear();
			cbxFontName.Items.AddRange(ff);

			// If the font's family is not in the list, the first family is selected instead.
			if((n = cbxFontName.FindStringExact(font.FontFamily.Name)) != -1)
			{
				cbxFontName.SelectedIndex = n;
			}
			else
			{
				cbxFontName.SelectedIndex = 0;
			}

			// Convert.ToInt32 rounds to the nearest integer, ties to even: 9.75 becomes 10 and
			// selects "10". A size like 11 is absent from the list, so it is appended and
			// selected, since Items.Add returns the new index.
			int size = Convert.ToInt32(font.Size);
			if((n = cbxFontSize.FindStringExact(size.ToString())) != -1)
			{
				cbxFontSize.SelectedIndex = n;
			}
			else
			{
				cbxFontSize.SelectedIndex = cbxFontSize.Items.Add(size.ToString());
			}

			// Maps bold/italic to the style combo in fsBase order: both 3, bold 2, italic 1,
			// neither 0.
			if((font.Style & FontStyle.Bold) == FontStyle.Bold)
			{
				cbxFontStyle.SelectedIndex = (font.Style & FontStyle.Italic) == FontStyle.Italic ? 3 : 2;
			}
			else if ((font.Style & FontStyle.Italic) == FontStyle.Italic)
			{
				cbxFontStyle.SelectedIndex = 1;
			}
			else
			{
				cbxFontStyle.SelectedIndex = 0;
			}

			this.chkBoxStrikeout.Checked =  ((font.Style & FontStyle.Strikeout) == FontStyle.Strikeout);
			this.chkBoxUnderline.Checked =  ((font.Style & FontStyle.Underline) == FontStyle.Underline);

			if(this.chkBoxUnderline.Checked)
			{
				this.cbxUnderlineType.SelectedIndex = (int)this.underlineType;
			}
			// The underline type can be edited only while Underline is checked.
			this.cbxUnderlineType.Enabled = this.chkBoxUnderline.Checked;
			SelectThisColor(cbxFGColor, this.colorFG);
			SelectThisColor(cbxBGColor, this.colorBG);
			// Must be set before the calls below so that RedrawSample acts; both color combos have
			// a selection by now.
			fFormLoaded = true;

			// Rebuilds font from the controls, so it reflects what they show, such as a rounded
			// size or a fallback family.
			CreateNewFont();
			RedrawSample();
			
			fLoading = false;
		}

		private void cbxFontNameChange(object sender, System.EventArgs e)
		{
			if(this.fLoading)
			{
				return;
			}
			// Rebuilds only when the text exactly matches a listed family, so partial typing
			// leaves the font unchanged.
			if(cbxFontName.FindStringExact(this.cbxFontName.Text) != -1)
			{
				CreateNewFont();
				RedrawSample();
			}			
		}

		private void cbxFontNameKeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			string test = cbxFontName.Text + e.KeyChar;
			if(cbxFontName.FindString(test) == -1)
			{
				e.Handled = true;
			}
		}

		private void cbxFontNameValidate(object sender, System.ComponentModel.CancelEventArgs e)
		{
			int n;
			// FindStringExact is case-insensitive: "arial" matches "Arial", and selecting the item
			// makes the text and the index agree. Cancelling keeps focus in the combo.
			if((n=cbxFontName.FindStringExact(this.cbxFontName.Text)) == -1)
			{
				MessageBox.Show(ERR_INVALIDFONTNAME, ERR_INPUT, MessageBoxButtons.OK, MessageBoxIcon.Error);
				e.Cancel = true;
			}
			else
			{
				cbxFontName.SelectedIndex = n;
			}
		}

		private void cbxFontStyleValidate(object sender, System.ComponentModel.CancelEventArgs e)
		{
			int n;
			if((n=cbxFontStyle.FindStringExact(this.cbxFontStyle.Text)) == -1)
			{
				MessageBox.Show(ERR_INVALIDFONTSTYLE, ERR_INPUT, MessageBoxButtons.OK, MessageBoxIcon.Error);
				e.Cancel = true;
			}
			else
			{
				cbxFontStyle.SelectedIndex = n;
			}
		}

		private void cbxFontSizeValidate(object sender, System.ComponentModel.CancelEventArgs e)
		{
			int n;
			// Only listed sizes, plus any appended at load, pass validation.
			if((n=cbxFontSize.FindStringExact(this.cbxFontSize.Text)) == -1)
			{
				MessageBox.Show(ERR_INVALIDFONTSIZE, ERR_INPUT, MessageBoxButtons.OK, MessageBoxIcon.Error);
				e.Cancel = true;
			}
			else
			{
				cbxFontSize.SelectedIndex = n;
			}
		}

		private void cbxFontStyleChange(object sender, System.EventArgs e)
		{
			if(this.fLoading)
			{
				return;
			}
			if(cbxFontStyle.FindStringExact(this.cbxFontStyle.Text) != -1)
			{
				CreateNewFont();
				RedrawSample();
			}			
		}

		private void cbxFontSizeChange(object sender, System.EventArgs e)
		{
			if(this.fLoading)
			{
				return;
			}
			if(cbxFontSize.FindStringExact(this.cbxFontSize.Text) != -1)
			{
				CreateNewFont();
				RedrawSample();
			}			
		}

		private void chkBoxStrikeoutChange(object sender, System.EventArgs e)
		{
			if(this.fLoading)
			{
				return;
			}
			CreateNewFont();
			RedrawSample();
		}

		private void chkBoxUnderlineChange(object sender, System.EventArgs e)
		{
			if(this.fLoading)
			{
				return;
			}
			CreateNewFont();
			RedrawSample();
			// Keeps the underline type combo usable only while Underline is checked.
			this.cbxUnderlineType.Enabled = chkBoxUnderline.Checked;
		}

		private void btnOKClick(object sender, System.EventArgs e)
		{
			// btnOK has DialogResult OK, so this runs as the dialog closes. Cancel leaves
			// positionType and underlineType as they were, while font and colors already hold the
			// live edits.
			if(this.radioBtnSuperscript.Checked)
			{
				this.positionType = Tools.PositionType.Superscript;
			}
			else if(this.radioBtnSubscript.Checked)
			{
				this.positionType = Tools.PositionType.Subscript;
			}
			else
			{
				this.positionType = Tools.PositionType.Normal;
			}
			// The underline type is taken whenever an item is selected, even if Underline is
			// unchecked.
			if(this.cbxUnderlineType.SelectedIndex != -1)
			{
				this.underlineType = (UnderlineType)this.cbxUnderlineType.SelectedIndex;
			}
		}

		private void cbxFGColorDrawItem(object sender, System.Windows.Forms.DrawItemEventArgs e)
		{
			ComboDrawItem(cbxFGColor, e);
		}

		private void cbxBGColorDrawItem(object sender, System.Windows.Forms.DrawItemEventArgs e)
		{
			ComboDrawItem(cbxBGColor, e);
		}

		private void cbxFGColorChange(object sender, System.EventArgs e)
		{
			if(fLoading)
			{
				return;
			}
			// Choosing a basic entry drops the trailing custom item. The selected index is below
			// n-1, so removal does not shift it. Example: with 17 items, picking index 3 removes
			// item 16 and sets colorFG to Olive.
			int n = cbxFGColor.Items.Count;
			if(n>colorBasic.Length && (cbxFGColor.SelectedIndex != n-1))
			{
				cbxFGColor.Items.RemoveAt(n-1);
			}

			colorFG = (Color)(((SolidBrush)(cbxFGColor.Items[cbxFGColor.SelectedIndex])).Color);
			RedrawSample();
		}

		private void cbxBGColorChange(object sender, System.EventArgs e)
		{
			if(fLoading)
			{
				return;
			}
			int n = cbxBGColor.Items.Count;
			if(n>colorBasic.Length && (cbxBGColor.SelectedIndex != n-1))
			{
				cbxBGColor.Items.RemoveAt(n-1);
			}

			colorBG = (Color)(((SolidBrush)(cbxBGColor.Items[cbxBGColor.SelectedIndex])).Color);
			RedrawSample();
		}

        /// <summary>
        /// Utility method to recreate color picker.
        /// </summary>
        private void recreateColorPicker()
        {
            // Builds a new picker with the same design settings, including CustomColors, then
            // disposes the old one. Per-use settings such as BackColor, Icon and StartPosition are
            // set again on each Other click.
            BranodexColorPicker lcp = new BranodexColorPicker(this.components);
            lcp.AllowColorSort = colorPicker1.AllowColorSort;
            lcp.AllowWebColors = colorPicker1.AllowWebColors;
            lcp.AutoScale = colorPicker1.AutoScale;
            lcp.AutoScaleBaseSize = colorPicker1.AutoScaleBaseSize;
            lcp.ClientSize = colorPicker1.ClientSize;
            lcp.Color = colorPicker1.Color;
            lcp.ColorSortOrder = colorPicker1.ColorSortOrder;
            lcp.CustomColors = colorPicker1.CustomColors;
            lcp.FormBorderStyle = colorPicker1.FormBorderStyle;
            lcp.Location = colorPicker1.Location;
            lcp.MaximizeBox = colorPicker1.MaximizeBox;
            lcp.MinimizeBox = colorPicker1.MinimizeBox;
            lcp.Name = colorPicker1.Name;
            lcp.ShowInTaskbar = colorPicker1.ShowInTaskbar;
            lcp.StartWithBasic = colorPicker1.StartWithBasic;
            lcp.Text = colorPicker1.Text;
            lcp.Visible = false;

            colorPicker1.Dispose();
            colorPicker1 = lcp;
        }

        /// <summary>
        /// Background Color Button Click Event Handler.
        /// </summary>
        /// <param name="sender">Object that raised this event.</param>
        /// <param name="e">Event arguments.</param>
		private void btnOtherBGClick(object sender, System.EventArgs e)
		{
            // The picker is styled like this dialog and opens on the current background color.
            this.colorPicker1.BackColor = this.BackColor;
			this.colorPicker1.ButtonColor = this.ButtonColor;
			this.colorPicker1.Color = this.colorBG;
			this.colorPicker1.Icon = this.Icon;
			this.colorPicker1.Text = this.Text + " - Background Color";
            this.colorPicker1.StartPosition = FormStartPosition.CenterScreen;
            if(Methods.ShowDialog(colorPicker1, skin) == DialogResult.OK)
			{
                // SelectThisColor selects the color's item, whose change handler reads colorBG
                // back from the brush and redraws the sample.
                colorBG = colorPicker1.Color;
				SelectThisColor(cbxBGColor, this.colorBG);
			}
            // Runs whether the dialog returned OK or not, so each Other click uses a newly built
            // picker.
            recreateColorPicker();
		}

        /// <summary>
        /// Foreground Color Button Click Event Handler.
        /// </summary>
        /// <param name="sender">Object that raised this event.</param>
        /// <param name="e">Event arguments.</param>
		private void btnOtherFGClick(object sender, System.EventArgs e)
		{
            this.colorPicker1.BackColor = this.BackColor;
			this.colorPicker1.ButtonColor = this.ButtonColor;
			this.colorPicker1.Color = this.colorFG;
			this.colorPicker1.Icon = this.Icon;
			this.colorPicker1.Text = this.Text + " - Foreground Color";
            this.colorPicker1.StartPosition = FormStartPosition.CenterScreen;
			if(Methods.ShowDialog(colorPicker1, skin) == DialogResult.OK)
			{
                colorFG = colorPicker1.Color;
				SelectThisColor(cbxFGColor, this.colorFG);
			}
            recreateColorPicker();
        }

        /// <summary>
        /// BranodexFontPicker Property Wrapper.
        /// </summary>
        [Category("Appearance"),
		Description("Determines the background color of dialog's buttons.")]
		public Color ButtonColor
		{
			get
			{
				return colorButtons;
			}
			set
			{
				// Also colors the four buttons at once; the value reaches the color picker on each
				// Other click.
				colorButtons = value;
				btnOtherBG.BackColor = value;
				btnOtherFG.BackColor = value;
				btnOK.BackColor = value;
				btnCancel.BackColor = value;
			}
		}

        /// <summary>
        /// BranodexFontPicker Property Wrapper.
        /// </summary>
		[DefaultValue(null)]
		public GalveVel GalveVel
		{
			get
			{
				return this.skin;
			}
			set
			{
				// A non-null skin sets the form's back color, font and text color; a null skin is
				// stored and leaves them unchanged. The skin is also used at load and when showing
				// the color picker.
				this.skin = value;
				if(this.skin != null)
				{
					this.BackColor = this.skin.BackColor;
					this.Font = this.skin.TextFont;
					this.ForeColor = this.skin.TextColor;
				}
			}
		}

        /// <summary>
        /// BranodexFontPicker Property Wrapper.
        /// </summary>
        [Category("Default"),
		Description("Indicates the starting position type.")]
		public PositionType PositionType
		{
			get
			{
				return positionType;
			}
			set
			{
				this.positionType = value;
			}
		}

        /// <summary>
        /// BranodexFontPicker Property Wrapper.
        /// </summary>
		[Category("Appearance"),
		Description("Determines the background color for text.")]
		public Color TextBGColor
		{
			get
			{
				return colorBG;
			}
			set
			{
				// Only stored; the combo shows the color on the next load, via SelectThisColor.
				colorBG = value;
			}
		}

        /// <summary>
        /// BranodexFontPicker Property Wrapper.
        /// </summary>
		[Category("Appearance"),
        Description("Determines the background color for text.")]
		public Color TextFGColor
		{
			get
			{
				return colorFG;
			}
			set
			{
				colorFG = value;
			}
		}

        /// <summary>
        /// BranodexFontPicker Property Wrapper.
        /// </summary>
        [Category("Appearance"),
        Description("Determines the background color of dialog's buttons.")]
		public Font SelectedFont
		{
			get
			{
				return font;
			}
			set
			{
				// Must be non-null when the form loads, because formLoaded reads its family, size
				// and style; after load, control changes replace it.
				font = value;
			}
		}
		
        /// <summary>
        /// BranodexFontPicker Property Wrapper.
        /// </summary>
        [Category("Appearance"),
		Description("Determines if foreground/background color choices will be displayed.")]
		public bool ShowColors
		{
			get
			{
				return fShowColors;
			}
			set
			{
				fShowColors = value;
			}
		}

        /// <summary>
        /// BranodexFontPicker Property Wrapper.
        /// </summary>
        [Category("Appearance"),
		Description("Determines if text position (normal/superscript/subscript) will be displayed.")]
		public bool ShowPosition
		{
			get
			{
				return fShowPosition;
			}
			set
			{
				fShowPosition = value;
			}
		}

        /// <summary>
        /// BranodexFontPicker Property Wrapper.
        /// </summary>
        [Category("Appearance"),
		Description("Determines if the underline type (single/double/words only) will be displayed.")]
		public bool ShowUnderlineType
		{
			get
			{
				return fShowUnderlineType;
			}
			set
			{
				fShowUnderlineType = value;
			}
		}

        /// <summary>
        /// BranodexFontPicker Property Wrapper.
        /// </summary>
        [Category("Default"),
		Description("Indicates the starting underline type.")]
		public UnderlineType UnderlineType
		{
			get
			{
				return underlineType;
			}
			set
			{
				this.underlineType = value;
			}
		}

        /// <summary>
        /// Design-time designer: it swaps the "Name" property descriptor for one bound to its
        /// private Name property, so the property grid reads and writes the component's site name.
        /// </summary>
        internal class BranodexFontPickerDesigner   : System.ComponentModel.Design.ComponentDesigner   
        { 
            private string Name   
            { 
                get   
                { 
                    // Component.Site is set while the component is sited in a designer.
                    return Component.Site.Name;   
                }   
                set   
                { 
                    Component.Site.Name = value;   
                }   
            }   
            
            protected override void PreFilterProperties( IDictionary properties )   
            { 
                base.PreFilterProperties (properties); 

                PropertyDescriptor propDesc = (PropertyDescriptor) properties["Name"];   
                // Creates a descriptor for the designer's own Name property, based on the original
                // descriptor, and puts it back under the same key.
                propDesc = TypeDescriptor.CreateProperty( typeof( BranodexFontPickerDesigner ), propDesc );   
                properties[ "Name" ] = propDesc; 
            }   
        }   
        
	}
}
