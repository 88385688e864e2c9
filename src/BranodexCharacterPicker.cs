/*
 * A modal picker that shows character codes 32 to 255 as a 14-row by 16-column grid in a chosen
 * font and lets the user select one by left-button drag, arrow keys or double-click. formLoaded
 * applies the skin, fills the font list and selects the stored font name. When that name is in the
 * list, cbxFontsChange then sets the grid font and repaints. The selection lives in _charNum, and
 * every drawing and input routine maps cell (row, col) to code (row+2)*16+col. Callers set
 * Character, FontName and GalveVel before showing the dialog and read Character afterwards.
 */
namespace QuasaVan.Tools
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	
	public class BranodexCharacterPicker : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private BranodexPictureBox frameChars;
		private System.Windows.Forms.ComboBox cbxFonts;
		private BranodexButton btnOk;
		private BranodexButton btnCancel;
		/// <summary>
		/// Set only by a left-button press and cleared on mouse up; while false, mouse moves do not
		/// change the selection.
		/// </summary>
		private bool fMouseDown=false;
		private System.Windows.Forms.Label labelCharCode;
		/// <summary>
		/// Selected character code; the default 32 is the top-left cell.
		/// </summary>
		int _charNum=32;
		private string _fontName="Microsoft Sans Serif";
		private System.ComponentModel.Container components = null;

		private GalveVel _skin=null;
		/// <summary>
		/// For code 65 this gives "Character code: 65 (0x41)".
		/// </summary>
		private string format="Character code: {0:D} (0x{1:X2})";

		public BranodexCharacterPicker()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(BranodexCharacterPicker));
			this.label1 = new System.Windows.Forms.Label();
			this.cbxFonts = new System.Windows.Forms.ComboBox();
			this.frameChars = new BranodexPictureBox();
			this.btnOk = new BranodexButton();
			this.btnCancel = new BranodexButton();
			this.labelCharCode = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 4);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(40, 23);
			this.label1.TabIndex = 0;
			this.label1.Text = "Font:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// cbxFonts
			// 
			this.cbxFonts.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbxFonts.Location = new System.Drawing.Point(56, 4);
			this.cbxFonts.Name = "cbxFonts";
			this.cbxFonts.Size = new System.Drawing.Size(192, 24);
			this.cbxFonts.TabIndex = 1;
			this.cbxFonts.SelectedIndexChanged += new System.EventHandler(this.cbxFontsChange);
			// 
			// frameChars
			// 
			this.frameChars.BackColor = System.Drawing.Color.White;
			this.frameChars.CaptureArrowKeys = true;
			this.frameChars.Font = new System.Drawing.Font("Wingdings", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World, ((System.Byte)(2)));
			this.frameChars.Image = null;
			this.frameChars.Location = new System.Drawing.Point(4, 36);
			this.frameChars.Name = "frameChars";
			this.frameChars.Size = new System.Drawing.Size(449, 337);
			this.frameChars.TabIndex = 2;
			this.frameChars.MouseUp += new System.Windows.Forms.MouseEventHandler(this.frameCharsMouseUp);
			this.frameChars.Paint += new System.Windows.Forms.PaintEventHandler(this.frameCharsPaint);
			this.frameChars.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frameCharsKeyDown);
			this.frameChars.DoubleClick += new System.EventHandler(this.frameCharsDblClick);
			this.frameChars.MouseMove += new System.Windows.Forms.MouseEventHandler(this.frameCharsMouseMove);
			this.frameChars.MouseDown += new System.Windows.Forms.MouseEventHandler(this.frameCharsMouseDown);
			// 
			// btnOk
			// 
			this.btnOk.AccessibleDescription = "Goodbye";
			this.btnOk.AccessibleName = "Hello";
			this.btnOk.AccessibleRole = System.Windows.Forms.AccessibleRole.SplitButton;
			this.btnOk.BorderColor = System.Drawing.Color.Black;
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk.DisabledColor = System.Drawing.Color.FromArgb(((System.Byte)(180)), ((System.Byte)(177)), ((System.Byte)(163)));
			this.btnOk.DropArrowImage = ((System.Drawing.Image)(resources.GetObject("btnOk.DropArrowImage")));
			this.btnOk.FlatStyle = BranodexFlatStyle.ThreeD;
			this.btnOk.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F);
			this.btnOk.HighlightColor = System.Drawing.Color.LightGray;
			this.btnOk.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btnOk.Location = new System.Drawing.Point(280, 380);
			this.btnOk.Name = "btnOk";
			this.btnOk.Orientation = Orientation.Vertical;
			this.btnOk.Size = new System.Drawing.Size(72, 28);
			this.btnOk.Style = BranodexButtonStyle.PushButton;
			this.btnOk.TabIndex = 3;
			this.btnOk.Text = "OK";
			this.btnOk.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btnOk.TextPadding.Bottom = 0;
			this.btnOk.TextPadding.Left = 0;
			this.btnOk.TextPadding.Right = 0;
			this.btnOk.TextPadding.Top = 0;
			// 
			// btnCancel
			// 
			this.btnCancel.AccessibleDescription = "Goodbye";
			this.btnCancel.AccessibleName = "Hello";
			this.btnCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.SplitButton;
			this.btnCancel.BorderColor = System.Drawing.Color.Black;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.DisabledColor = System.Drawing.Color.FromArgb(((System.Byte)(180)), ((System.Byte)(177)), ((System.Byte)(163)));
			this.btnCancel.DropArrowImage = ((System.Drawing.Image)(resources.GetObject("btnCancel.DropArrowImage")));
			this.btnCancel.FlatStyle = BranodexFlatStyle.ThreeD;
			this.btnCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F);
			this.btnCancel.HighlightColor = System.Drawing.Color.LightGray;
			this.btnCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btnCancel.Location = new System.Drawing.Point(372, 380);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Orientation = Orientation.Vertical;
			this.btnCancel.Size = new System.Drawing.Size(72, 28);
			this.btnCancel.Style = BranodexButtonStyle.PushButton;
			this.btnCancel.TabIndex = 4;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btnCancel.TextPadding.Bottom = 0;
			this.btnCancel.TextPadding.Left = 0;
			this.btnCancel.TextPadding.Right = 0;
			this.btnCancel.TextPadding.Top = 0;
			// 
			// labelCharCode
			// 
			this.labelCharCode.Location = new System.Drawing.Point(16, 384);
			this.labelCharCode.Name = "labelCharCode";
			this.labelCharCode.Size = new System.Drawing.Size(248, 20);
			this.labelCharCode.TabIndex = 5;
			// 
			// BranodexCharacterPicker
			// 
			this.AcceptButton = this.btnOk;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.CancelButton = this.btnCancel;
			this.ControlBox = false;
			this.Controls.Add(this.labelCharCode);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.frameChars);
			this.Controls.Add(this.cbxFonts);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "BranodexCharacterPicker";
			this.Text = "Character Picker";
			this.ClientSize = new System.Drawing.Size(456, 412);
			this.Load += new System.EventHandler(this.formLoaded);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Draws a single character grid item.
		/// </summary>
		/// <param name="g">Thrget graphics object.</param>
		/// <param name="row">Row.</param>
		/// <param name="col">Column.</param>
		private void DrawChar(Graphics g,int row, int col)
		{
			// Calculate X,Y coordinates
			int x=col*28;
			// Cells are 28 by 24 pixels; for example, row 1, col 2 gives x 56, y 24 and code
			// (1+2)*16+2 = 50.
			int y=row*24;

			// Calculate character code
			char c=(char)((row+2)*16+col);
			
			// Background colors
			Brush bg=(c==_charNum)?Brushes.White:Brushes.Black;
			// The selected cell is filled with the skin highlight and its glyph drawn white, and
			// the code label is refreshed here, so the label changes only when the selected cell
			// is redrawn.
			if(c==_charNum)
			{
				SolidBrush sb=new SolidBrush(_skin.HighlightColor);
				// Starting one pixel in and shrinking by one leaves the grid lines from DrawGrid
				// visible.
				g.FillRectangle(sb,x+1,y+1,28-1,24-1);
				sb.Dispose();

				labelCharCode.Text=String.Format(format,(int)c,(int)c);
			}
			else
				g.FillRectangle(Brushes.White,x+1,y+1,28-1,24-1); 
		

			// Draw the text.
			string txt=new string(c,1);
			SizeF size=g.MeasureString(txt,frameChars.Font);
			// Centres the measured glyph inside its cell.
			float tx=x+(28-size.Width)/2;
			float ty=y+(24-size.Height)/2;
			g.DrawString(txt,frameChars.Font,bg,tx,ty);
		}

		/// <summary>
		/// Draws the character grid.
		/// </summary>
		private void DrawChars(Graphics g)
		{
			// 14 × 16 = 224 cells, covering codes 32 through 255.
			for(int row=0;row<14;row++)
				for(int col=0;col<16;col++)
					DrawChar(g,row,col);
		}

		/// <summary>
		/// Draws the grid of the control.
		/// </summary>
		/// <param name="g">Target graphics surface.</param>
		private void DrawGrid(Graphics g)
		{
			g.FillRectangle(Brushes.White,frameChars.ClientRectangle);

			// First, the outline.
			Rectangle r=frameChars.ClientRectangle;
			g.DrawRectangle(Pens.Black,r.X,r.Y,r.Width-1,r.Height-1);

			// Now the values.
			for(int x=28;x<=420;x+=28)
				g.DrawLine(Pens.Black,x,0,x,frameChars.Height);

			// Dividers at 28 to 420 and at 24 to 312 give 15 vertical and 13 horizontal interior
			// lines.
			for(int y=24;y<=312;y+=24)
				g.DrawLine(Pens.Black,0,y,frameChars.Width,y);
		}

		/// <summary>
		/// Updates the UI of the control.
		/// </summary>
		private void UpdateUI()
		{
			// Draws outside a Paint event through a Graphics taken from the control handle,
			// released once drawing ends.
			Graphics g=Graphics.FromHwnd(frameChars.Handle);
			UpdateUI(g);
			g.Dispose();
		}
		/// <summary>
		/// Updates the UI of the control.
		/// </summary>
		private void UpdateUI(Graphics g)
		{
			DrawGrid(g);
			DrawChars(g);
		}

		private void formLoaded(object sender, System.EventArgs e)
		{
			// Check the skin
			if(_skin==null)
				_skin=new GalveVel();

			// Propogate for all controls
			Methods.PropogateSkin(this,_skin);

			// Load fonts.
			string[] fonts=new string[FontFamily.Families.Length];
			Graphics g=Graphics.FromHwnd(this.Handle);
			Font f=this.Font;

			// Calculate the max width needed for the font.
			int maxWidth=0,width=0;
			for(int i=0;i<FontFamily.Families.Length;i++)
			{
				fonts[i]=FontFamily.Families[i].Name;
				// Names are measured against a 200-pixel layout width, so a longer name wraps and
				// its measured width stays near 200.
				SizeF size=g.MeasureString(fonts[i],f,200);
				width=size.ToSize().Width;
				if(width>maxWidth)
					maxWidth=width;
			}
			g.Dispose();

			// Size 
			cbxFonts.Width=maxWidth+3;
			cbxFonts.Items.AddRange(fonts);
			// Setting the selection raises SelectedIndexChanged, which loads the grid font; a name
			// not in the list selects nothing.
			cbxFonts.SelectedItem=_fontName;

			// Update UI
			UpdateUI();
		}

		private void frameCharsPaint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			DrawGrid(e.Graphics);
			DrawChars(e.Graphics);
		}

		private void cbxFontsChange(object sender, System.EventArgs e)
		{
			_fontName=cbxFonts.SelectedItem.ToString();
			bool success=true;

			try
			{
				// If the family cannot be created in regular style, bold is tried next.
				frameChars.Font=new Font(_fontName,10.0f,FontStyle.Regular); 
			}
			catch
			{
				success=false;
			}

			// If regular failed, try bold
			if(!success)
			{
				success=true;
				try
				{
					frameChars.Font=new Font(_fontName,10.0f,FontStyle.Bold); 
				}
				catch
				{
					// When bold also fails, the name reverts to the font still on the grid, and
					// reselecting it re-enters this handler.
					_fontName=frameChars.Font.FontFamily.Name;
					cbxFonts.SelectedItem=_fontName;
				}
			}
			
			UpdateUI();
		}

		private void frameCharsMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			fMouseDown=false;
		}

		private void frameCharsMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(e.Button!=MouseButtons.Left)
				return;
			 
			fMouseDown=true;
			// Selects the cell under the cursor at once instead of waiting for movement.
			frameCharsMouseMove(sender,e);
		}

		private void frameCharsMouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Cancel if not dragging
			if(!fMouseDown)
				return;

			// Locate item that was clicked on.
			if(e.X >=0 && e.X<=frameChars.Width-1 && e.Y>=0 && e.Y<=frameChars.Height-1)
			{
				int oldNum=_charNum;

				// Calculate row/col of rectangle
				int row=Math.Min(e.Y/24,13);
				int col=Math.Min(e.X/28,15);

				// Calculate character num
				_charNum=(row+2)*16+col;

				// Leaving early avoids redrawing when the cursor stays in the same cell.
				if(_charNum==oldNum)
					return;

				Graphics g=Graphics.FromHwnd(frameChars.Handle);

				// Redraw cell for old character
				int orow=oldNum/16-2;
				int ocol=oldNum-(orow+2)*16;
				DrawChar(g,orow,ocol);
				
				// Redraw cell for new character
				DrawChar(g,row,col);
				g.Dispose();
			}
		}

		private void frameCharsKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			bool fUpdate=false;
			
			// Calculate row/col of rectangle
			int row=_charNum/16-2;
			int col=_charNum-(row+2)*16;

			// Handle motion
			if(e.KeyData==Keys.Up && row>0) { row--; fUpdate=true; }
			else if(e.KeyData==Keys.Down && row<13) { row++; fUpdate=true; }
			else if(e.KeyData==Keys.Right && col<15) { col++; fUpdate=true; }
			else if(e.KeyData==Keys.Left && col>0) { col--; fUpdate=true; }

			if(!fUpdate)
				return;

			// Calculate character num
			_charNum=(row+2)*16+col;
			
			// Repaint
			UpdateUI();
		}

		private void frameCharsDblClick(object sender, System.EventArgs e)
		{
			this.DialogResult=DialogResult.OK;
			this.Close();
		}
		/// <summary>
		/// Gets or sets the current character.
		/// </summary>
		public char Character
		{
			get { return (char)_charNum; }
			// Stores the character's code without range checks; a code outside 32 to 255
			// highlights no cell.
			set { _charNum=value; }
		}

		/// <summary>
		/// Gets or sets the current font name.
		/// </summary>
		public string FontName
		{
			get { return _fontName; }
			set { _fontName=value; }
		}

		/// <summary>
		/// Sets the GalveVel-flavored set of properties.
		/// </summary>
		[DefaultValue(null)]
		public GalveVel GalveVel
		{
			get { return _skin; }
			set 
			{ 
				_skin=value; 
				// A null skin leaves the colours and font untouched; formLoaded later substitutes
				// a default GalveVel.
				if(_skin==null)
					return;
				this.BackColor=_skin.BackColor;
				this.Font=_skin.TextFont;
				this.ForeColor=_skin.TextColor;
			}
		}

	}
}
