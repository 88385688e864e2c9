/*
 * Shows a message dialog whose content and behaviour are set through properties before the form
 * loads. All layout happens once, in the Load handler. That handler measures the message against a
 * box one third of the primary screen's width and one half of its height. It then resizes the text
 * box and form by the difference, labels and centres one to three of the hidden buttons, and sets
 * the default button. Finally it picks an icon image and a sound, applies the skin, and plays the
 * sound. The setters only store values, except the skin and message setters, so they must run
 * before the form is shown.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
namespace QuasaVan.Tools
{
	public class FormMessageBox : System.Windows.Forms.Form
	{
		private GalveVel skin;
		private enum BoxIcons
		{
			Stop,
			Exclamation,
			Information,
			Question
		}
		/// <summary>
		/// Stop has the same value as Hand, so an unset icon takes the Hand branch in formLoaded.
		/// That branch uses image 0 and the Hand sound.
		/// </summary>
		private MessageBoxIcon mbi = MessageBoxIcon.Stop;
		private MessageBoxButtons mbb;
		private MessageBoxDefaultButton mbd;
		private SystemSound sound;
		private MultiMedia mm;
		private System.Windows.Forms.PictureBox pictureIcon;
		private System.Windows.Forms.Panel panel1;
		private BranodexButton btn1;
		private BranodexButton btn2;
		private BranodexButton btn3;
		private System.Windows.Forms.ImageList imagesSmall;
		private System.Windows.Forms.TextBox label1;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		public FormMessageBox()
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
			if( disposing && components != null )
				components.Dispose();
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormMessageBox));
			this.imagesSmall = new System.Windows.Forms.ImageList(this.components);
			this.pictureIcon = new System.Windows.Forms.PictureBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.btn3 = new BranodexButton();
			this.btn2 = new BranodexButton();
			this.btn1 = new BranodexButton();
			this.label1 = new System.Windows.Forms.TextBox();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// imagesSmall
			// 
			this.imagesSmall.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imagesSmall.ImageSize = new System.Drawing.Size(16, 16);
			this.imagesSmall.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imagesSmall.ImageStream")));
			this.imagesSmall.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// pictureIcon
			// 
			this.pictureIcon.Location = new System.Drawing.Point(16, 20);
			this.pictureIcon.Name = "pictureIcon";
			this.pictureIcon.Size = new System.Drawing.Size(32, 32);
			this.pictureIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureIcon.TabIndex = 1;
			this.pictureIcon.TabStop = false;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.btn3);
			this.panel1.Controls.Add(this.btn2);
			this.panel1.Controls.Add(this.btn1);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel1.Location = new System.Drawing.Point(0, 198);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(342, 60);
			this.panel1.TabIndex = 1;
			// 
			// btn3
			// 
			this.btn3.AccessibleDescription = "Goodbye";
			this.btn3.AccessibleName = "Hello";
			this.btn3.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.btn3.BorderColor = System.Drawing.Color.Black;
			this.btn3.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btn3.DisabledColor = System.Drawing.Color.FromArgb(((int)(((byte)(180)))), ((int)(((byte)(177)))), ((int)(((byte)(163)))));
			this.btn3.DropArrowImage = ((System.Drawing.Image)(resources.GetObject("btn3.DropArrowImage")));
			this.btn3.FlatStyle = BranodexFlatStyle.ThreeD;
			this.btn3.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F);
			this.btn3.HighlightColor = System.Drawing.Color.LightGray;
			this.btn3.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btn3.Location = new System.Drawing.Point(188, 20);
			this.btn3.Name = "btn3";
			this.btn3.Orientation = Orientation.Vertical;
			this.btn3.Size = new System.Drawing.Size(60, 28);
			this.btn3.Style = BranodexButtonStyle.PushButton;
			this.btn3.TabIndex = 2;
			this.btn3.Text = "3";
			this.btn3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btn3.TextPadding.Bottom = 0;
			this.btn3.TextPadding.Left = 0;
			this.btn3.TextPadding.Right = 0;
			this.btn3.TextPadding.Top = 0;
			this.btn3.Visible = false;
			// 
			// btn2
			// 
			this.btn2.AccessibleDescription = "Goodbye";
			this.btn2.AccessibleName = "Hello";
			this.btn2.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.btn2.BorderColor = System.Drawing.Color.Black;
			this.btn2.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btn2.DisabledColor = System.Drawing.Color.FromArgb(((int)(((byte)(180)))), ((int)(((byte)(177)))), ((int)(((byte)(163)))));
			this.btn2.DropArrowImage = ((System.Drawing.Image)(resources.GetObject("btn2.DropArrowImage")));
			this.btn2.FlatStyle = BranodexFlatStyle.ThreeD;
			this.btn2.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F);
			this.btn2.HighlightColor = System.Drawing.Color.LightGray;
			this.btn2.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btn2.Location = new System.Drawing.Point(92, 20);
			this.btn2.Name = "btn2";
			this.btn2.Orientation = Orientation.Vertical;
			this.btn2.Size = new System.Drawing.Size(60, 28);
			this.btn2.Style = BranodexButtonStyle.PushButton;
			this.btn2.TabIndex = 1;
			this.btn2.Text = "2";
			this.btn2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btn2.TextPadding.Bottom = 0;
			this.btn2.TextPadding.Left = 0;
			this.btn2.TextPadding.Right = 0;
			this.btn2.TextPadding.Top = 0;
			this.btn2.Visible = false;
			// 
			// btn1
			// 
			this.btn1.AccessibleDescription = "Goodbye";
			this.btn1.AccessibleName = "Hello";
			this.btn1.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.btn1.BorderColor = System.Drawing.Color.Black;
			this.btn1.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btn1.DisabledColor = System.Drawing.Color.FromArgb(((int)(((byte)(180)))), ((int)(((byte)(177)))), ((int)(((byte)(163)))));
			this.btn1.DropArrowImage = ((System.Drawing.Image)(resources.GetObject("btn1.DropArrowImage")));
			this.btn1.FlatStyle = BranodexFlatStyle.ThreeD;
			this.btn1.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F);
			this.btn1.HighlightColor = System.Drawing.Color.LightGray;
			this.btn1.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btn1.Location = new System.Drawing.Point(8, 20);
			this.btn1.Name = "btn1";
			this.btn1.Orientation = Orientation.Vertical;
			this.btn1.Size = new System.Drawing.Size(60, 28);
			this.btn1.Style = BranodexButtonStyle.PushButton;
			this.btn1.TabIndex = 0;
			this.btn1.Text = "1";
			this.btn1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btn1.TextPadding.Bottom = 0;
			this.btn1.TextPadding.Left = 0;
			this.btn1.TextPadding.Right = 0;
			this.btn1.TextPadding.Top = 0;
			this.btn1.Visible = false;
			// 
			// label1
			// 
			this.label1.AcceptsReturn = true;
			this.label1.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.label1.Location = new System.Drawing.Point(80, 20);
			this.label1.Multiline = true;
			this.label1.Name = "label1";
			this.label1.ReadOnly = true;
			this.label1.Size = new System.Drawing.Size(256, 168);
			this.label1.TabIndex = 0;
			this.label1.Text = "textBox1";
			// 
			// FormMessageBox
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.ClientSize = new System.Drawing.Size(342, 258);
			this.ControlBox = false;
			this.Controls.Add(this.label1);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.pictureIcon);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormMessageBox";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Message";
			this.Load += new System.EventHandler(formLoaded);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void formLoaded(object sender, System.EventArgs e)
		{
			Graphics gr = Graphics.FromHwnd(this.Handle);
			Screen s = Screen.PrimaryScreen;
			System.Drawing.Rectangle r0 = s.Bounds;
			// Integer division gives the measuring limit. On a 1920x1080 screen the limit is
			// 640x540. Text measured wider than 610 is clamped to 640 and gets a horizontal scroll
			// bar.
			SizeF max = new SizeF(r0.Width / 3, s.Bounds.Height / 2);
			SizeF ret = gr.MeasureString(label1.Text, this.Font, max);
			gr.Dispose();
			if (ret.Width > max.Width - 30)
			{
				ret.Width = max.Width;
				label1.ScrollBars = System.Windows.Forms.ScrollBars.Horizontal;
			}
			if (ret.Height > max.Height - 30)
			{
				ret.Height = max.Height;
				if (label1.ScrollBars == System.Windows.Forms.ScrollBars.Horizontal)
					label1.ScrollBars = System.Windows.Forms.ScrollBars.Both;
				else
					label1.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			}
			// Adds 20 pixels of padding. w and h are the change from the designer size of 256x168.
			// For example, text measuring 200x40 gives a 220x60 box, so w=-36 and h=-108. The form
			// then shrinks from 342x258 to 306x150.
			int nw = System.Convert.ToInt32(ret.Width) + 20;
			int nh = System.Convert.ToInt32(ret.Height) + 20;
			int w = nw - label1.Width;
			int h = nh - label1.Height;
			label1.Size = new System.Drawing.Size(nw, nh);

			// Leaves room for three 60-pixel buttons with 10-pixel gaps: 3*(60+10)+10 = 220.
			int minWidth = 3 * (btn1.Width + 10) + 10;
			if (this.Width + w < minWidth)
				this.Width = minWidth;
			else
				this.Width += w;
			this.Height += h;

			Methods.PropogateSkin(this, skin);

			// Every MessageBoxButtons value has a case. Each case sets both the caption and the
			// DialogResult, so a click closes the dialog with the matching result.
			int numBtns = 1;
			switch (mbb)
			{
				case MessageBoxButtons.AbortRetryIgnore:
					numBtns = 3;
					btn1.Text = "Abort";
					btn1.DialogResult = DialogResult.Abort;
					btn2.Text = "Retry";
					btn2.DialogResult = DialogResult.Retry;
					btn3.Text = "Ignore";
					btn3.DialogResult = DialogResult.Ignore;
					break;
				case MessageBoxButtons.OK:
					numBtns = 1;
					btn1.Text = "OK";
					btn1.DialogResult = DialogResult.OK;
					break;
				case MessageBoxButtons.OKCancel:
					numBtns = 2;
					btn1.Text = "OK";
					btn1.DialogResult = DialogResult.OK;
					btn2.Text = "Cancel";
					btn2.DialogResult = DialogResult.Cancel;
					break;
				case MessageBoxButtons.RetryCancel:
					numBtns = 2;
					btn1.Text = "Retry";
					btn1.DialogResult = DialogResult.Retry;
					btn2.Text = "Cancel";
					btn2.DialogResult = DialogResult.Cancel;
					break;
				case MessageBoxButtons.YesNo:
					numBtns = 2;
					btn1.Text = "Yes";
					btn1.DialogResult = DialogResult.Yes;
					btn2.Text = "No";
					btn2.DialogResult = DialogResult.No;
					break;
				case MessageBoxButtons.YesNoCancel:
					numBtns = 3;
					btn1.Text = "Yes";
					btn1.DialogResult = DialogResult.Yes;
					btn2.Text = "No";
					btn2.DialogResult = DialogResult.No;
					btn3.Text = "Cancel";
					btn3.DialogResult = DialogResult.Cancel;
					break;
			}

			// Centres the row of visible buttons; nw is reused here as the row width. With two
			// buttons on a 306-wide form, the row is 130 wide, so btn1 starts at 88 and btn2 at
			// 158.
			int lft = 0;
			switch (numBtns)
			{
				case 1:
					btn1.Left = (this.Width - btn1.Width) / 2;
					btn1.Visible = true;
					break;
				case 2:
					nw = btn1.Width * 2 + 10;
					lft = (this.Width - nw) / 2;
					btn1.Left = lft;
					btn1.Visible = true;
					btn2.Left = btn1.Left + btn1.Width + 10;
					btn2.Visible = true;
					break;
				case 3:
					nw = btn1.Width * 3 + 20;
					lft = (this.Width - nw) / 2;
					btn1.Left = lft;
					btn1.Visible = true;
					btn2.Left = btn1.Left + btn1.Width + 10;
					btn2.Visible = true;
					btn3.Left = btn2.Left + btn2.Width + 10;
					btn3.Visible = true;
					break;
			}

			// Moves the text box behind the buttons in tab order, so the default button, given
			// index 0, comes first. AcceptButton makes Enter press it.
			label1.TabIndex = 5;
			switch (mbd)
			{
				case MessageBoxDefaultButton.Button1:
					btn1.Focus();
					btn1.TabIndex = 0;
					this.AcceptButton = btn1;
					break;
				case MessageBoxDefaultButton.Button2:
					btn2.Focus();
					btn2.TabIndex = 0;
					this.AcceptButton = btn2;
					break;
				case MessageBoxDefaultButton.Button3:
					btn3.Focus();
					btn3.TabIndex = 0;
					this.AcceptButton = btn3;
					break;
			}

			// boxIcon indexes imagesSmall. Error, Warning and Information are aliases of Hand,
			// Exclamation and Asterisk, so they reach these cases. -1 for None leaves the picture
			// box empty and only beeps.
			int boxIcon = 0;
			switch (mbi)
			{
				case MessageBoxIcon.Exclamation:
					boxIcon = 1;
					sound = SystemSound.Exclamation;
					break;
				case MessageBoxIcon.Asterisk:
					boxIcon = 2;
					sound = SystemSound.Asterisk;
					break;
				case MessageBoxIcon.None:
					boxIcon = -1;
					sound = SystemSound.Beep;
					break;
				case MessageBoxIcon.Question:
					boxIcon = 3;
					sound = SystemSound.Question;
					break;
				case MessageBoxIcon.Hand:
					boxIcon = 0;
					sound = SystemSound.Hand;
					break;
			}
			if (boxIcon >= 0)
				pictureIcon.Image = imagesSmall.Images[boxIcon];

			if (skin != null)
			{
				this.BackColor = skin.BackColor;
				this.Font = skin.TextFont;
				this.ForeColor = skin.TextColor;
			}

			Methods.PropogateSkin(this, skin);

			// A new MultiMedia is created on each load to play the sound chosen above.
			mm = new MultiMedia(this);
			mm.Play(sound);
		}

		[Browsable(false)]
		public GalveVel GalveVel
		{
			get { return skin; }
			// Applies the skin's colours and font at once. It also gives the text box the skin
			// background, so the read-only box blends into the form.
			set
			{
				skin = value;
				this.BackColor = skin.BackColor;
				this.Font = skin.TextFont;
				this.ForeColor = skin.TextColor;
				label1.BackColor = skin.BackColor;
			}
		}
		[Browsable(false)]
		public MessageBoxButtons MessageBoxButtons
		{
			get { return mbb; }
			set { mbb = value; }
		}
		[Browsable(false)]
		public MessageBoxDefaultButton MessageBoxDefaultButton
		{
			get { return mbd; }
			set { mbd = value; }
		}
		[Browsable(false)]
		public MessageBoxIcon MessageBoxIcon
		{
			get { return mbi; }
			set { mbi = value; }
		}
		[Browsable(false)]
		public string Message
		{
			get { return label1.Text; }
			// Converts bare line feeds to CR-LF, because the multiline TextBox breaks lines only
			// on CR-LF.
			set { label1.Text = value.Replace("\r\n", "\n").Replace("\n", "\r\n"); }
		}
		[Browsable(false)]
		public string Title
		{
			get { return this.Text; }
			set { this.Text = value; }
		}
	}
}
