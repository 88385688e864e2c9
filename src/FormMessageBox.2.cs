/*
 * A skinned modal message box. Callers set the message, title, buttons, icon, default button and
 * skin through properties before showing it, and all layout happens when the form loads. On load
 * the form measures the text against a third of the primary screen's width and half its height. It
 * resizes the text box and the form by the difference, then labels, centres and shows one to three
 * buttons that start hidden. It then picks the icon image and sound from the chosen icon kind,
 * applies the skin, and plays the sound. Each button's DialogResult carries the user's choice back
 * to ShowDialog.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace QuasaVan.Tools {
    /// <summary>
    /// Message box that supports a skin for appearance.
    /// </summary>
    public class FormMessageBox : System.Windows.Forms.Form {

        /// <summary>
        /// Each value's position is cast to int and used as an index into imagesSmall (Stop 0,
        /// Exclamation 1, Information 2, Question 3), so the image list must hold its images in
        /// this order.
        /// </summary>
        private enum BoxIcons {
            Stop,
            Exclamation,
            Information,
            Question
        };

        /// <summary>
        /// Stays null unless the GalveVel property is set, in which case the form keeps its
        /// designer colours and font.
        /// </summary>
        private GalveVel skin = null;

        /// <summary>
        /// Created in formLoaded and used only to play the sound.
        /// </summary>
        private MultiMedia mm = null;

        /// <summary>
        /// With these defaults the box shows a single OK button as the default button, with the
        /// information icon.
        /// </summary>
        private MessageBoxButtons mbb = MessageBoxButtons.OK;
        private MessageBoxIcon mbi = MessageBoxIcon.Information;
        private MessageBoxDefaultButton mbd = MessageBoxDefaultButton.Button1;
        /// <summary>
        /// Replaced in formLoaded according to mbi before it is played.
        /// </summary>
        private SystemSound sound = SystemSound.Beep;

        private System.Windows.Forms.PictureBox pictureIcon;
        private System.Windows.Forms.Panel panel1;
		private QuasaVan.Tools.BranodexButton btn1;
        private System.Windows.Forms.ImageList imagesSmall;
		private QuasaVan.Tools.BranodexButton btn2;
		private QuasaVan.Tools.BranodexButton btn3;
        /// <summary>
        /// A read-only, borderless, multiline TextBox rather than a Label, so long messages can get
        /// scrollbars.
        /// </summary>
        private System.Windows.Forms.TextBox label1;
        private System.ComponentModel.IContainer components;

        public FormMessageBox() {
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing ) {
            // components owns imagesSmall, so it is released here together with the form.
            if( disposing ) {
                if( components != null ) 
                    components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormMessageBox));
            this.imagesSmall = new System.Windows.Forms.ImageList(this.components);
            this.pictureIcon = new System.Windows.Forms.PictureBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btn3 = new QuasaVan.Tools.BranodexButton();
            this.btn2 = new QuasaVan.Tools.BranodexButton();
            this.btn1 = new QuasaVan.Tools.BranodexButton();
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
            this.btn3.DisabledColor = System.Drawing.Color.FromArgb(((System.Byte)(180)), ((System.Byte)(177)), ((System.Byte)(163)));
            this.btn3.DropArrowImage = ((System.Drawing.Image)(resources.GetObject("btn3.DropArrowImage")));
            this.btn3.FlatStyle = QuasaVan.Tools.BranodexFlatStyle.ThreeD;
            this.btn3.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8f);
            this.btn3.HighlightColor = System.Drawing.Color.LightGray;
            this.btn3.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btn3.Location = new System.Drawing.Point(188, 20);
            this.btn3.Name = "btn3";
            this.btn3.Orientation = QuasaVan.Tools.Orientation.Vertical;
            this.btn3.Size = new System.Drawing.Size(60, 28);
            this.btn3.Style = QuasaVan.Tools.BranodexButtonStyle.PushButton;
            this.btn3.TabIndex = 2;
            this.btn3.Text = "3";
            this.btn3.TextAlign = System.Drawing.ContentAlignment.TopCenter;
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
            this.btn2.DisabledColor = System.Drawing.Color.FromArgb(((System.Byte)(180)), ((System.Byte)(177)), ((System.Byte)(163)));
            this.btn2.DropArrowImage = ((System.Drawing.Image)(resources.GetObject("btn2.DropArrowImage")));
            this.btn2.FlatStyle = QuasaVan.Tools.BranodexFlatStyle.ThreeD;
            this.btn2.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8f);
            this.btn2.HighlightColor = System.Drawing.Color.LightGray;
            this.btn2.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btn2.Location = new System.Drawing.Point(92, 20);
            this.btn2.Name = "btn2";
            this.btn2.Orientation = QuasaVan.Tools.Orientation.Vertical;
            this.btn2.Size = new System.Drawing.Size(60, 28);
            this.btn2.Style = QuasaVan.Tools.BranodexButtonStyle.PushButton;
            this.btn2.TabIndex = 1;
            this.btn2.Text = "2";
            this.btn2.TextAlign = System.Drawing.ContentAlignment.TopCenter;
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
            this.btn1.DisabledColor = System.Drawing.Color.FromArgb(((System.Byte)(180)), ((System.Byte)(177)), ((System.Byte)(163)));
            this.btn1.DropArrowImage = ((System.Drawing.Image)(resources.GetObject("btn1.DropArrowImage")));
            this.btn1.FlatStyle = QuasaVan.Tools.BranodexFlatStyle.ThreeD;
            this.btn1.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8f);
            this.btn1.HighlightColor = System.Drawing.Color.LightGray;
            this.btn1.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btn1.Location = new System.Drawing.Point(8, 20);
            this.btn1.Name = "btn1";
            this.btn1.Orientation = QuasaVan.Tools.Orientation.Vertical;
            this.btn1.Size = new System.Drawing.Size(60, 28);
            this.btn1.Style = QuasaVan.Tools.BranodexButtonStyle.PushButton;
            this.btn1.TabIndex = 0;
            this.btn1.Text = "1";
            this.btn1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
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
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormMessageBox";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Message";
            this.Load += new System.EventHandler(this.formLoaded);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Runs once when the form loads, so the properties must be set before the form is shown.
        /// </summary>
        private void formLoaded(object sender, System.EventArgs e) {
            Graphics g = Graphics.FromHwnd(this.Handle);
            Screen s = Screen.PrimaryScreen;

            // The text may use at most a third of the screen width and half its height; on a
            // 1920x1080 screen that is 640x540.
            SizeF maxSize = new SizeF(s.Bounds.Width / 3, s.Bounds.Height / 2);
            // MeasureString wraps the text to the maximum width, so long lines grow the height
            // rather than the width.
            SizeF size = g.MeasureString(this.label1.Text,this.Font,maxSize);
            g.Dispose();
            // Within 30 px of the cap, the size is clamped to the cap and the text box scrolls
            // instead.
            if (size.Width > maxSize.Width-30) {
                size.Width = maxSize.Width;
                this.label1.ScrollBars = ScrollBars.Horizontal;
            }
            // Keeps a horizontal scrollbar that is already set by switching to Both.
            if (size.Height > maxSize.Height-30) {
                size.Height = maxSize.Height;
                if (this.label1.ScrollBars == ScrollBars.Horizontal) {
                    this.label1.ScrollBars = ScrollBars.Both;
                } else {
                    this.label1.ScrollBars = ScrollBars.Vertical;
                }
            }
            // Adds 20 px of padding around the measured text.
            int awidth = Convert.ToInt32(size.Width) + 20;
            int aheight = Convert.ToInt32(size.Height) + 20;
            // The form grows or shrinks by the same amounts as the text box, so the margins around
            // it stay constant. For example, text measured at 200x50 gives a 220x70 box, and
            // against the 256x168 starting size the form shrinks by 36 and 98.
            int deltaW = awidth - this.label1.Width;
            int deltaH = aheight - this.label1.Height;
            this.label1.Size = new System.Drawing.Size(awidth,aheight);
            // Space for three 60 px buttons with 10 px gaps: 3*(60+10)+10 = 220, so the form is
            // never narrower than 220.
            int minWidth = 3*(btn1.Width+10)+10;
            if (this.Width+deltaW < minWidth) {
                this.Width = minWidth;
            } else this.Width += deltaW;
            this.Height += deltaH;

            Methods.PropogateSkin(this,skin);

            // Each case sets both the caption and the DialogResult, so clicking a button closes
            // the dialog with that result.
            int NButtons = 1;
            switch (mbb) {
                case MessageBoxButtons.AbortRetryIgnore:
                    NButtons = 3;
                    btn1.Text = "Abort";
                    btn1.DialogResult = DialogResult.Abort;
                    btn2.Text = "Retry";
                    btn2.DialogResult = DialogResult.Retry;
                    btn3.Text = "Ignore";
                    btn3.DialogResult = DialogResult.Ignore;
                    break;
                case MessageBoxButtons.OK:
                    NButtons = 1;
                    btn1.Text = "OK";
                    btn1.DialogResult = DialogResult.OK;
                    break;
                case MessageBoxButtons.OKCancel:
                    NButtons = 2;
                    btn1.Text = "OK";
                    btn1.DialogResult = DialogResult.OK;
                    btn2.Text = "Cancel";
                    btn2.DialogResult = DialogResult.Cancel;
                    break;
                case MessageBoxButtons.RetryCancel:
                    NButtons = 2;
                    btn1.Text = "Retry";
                    btn1.DialogResult = DialogResult.Retry;
                    btn2.Text = "Cancel";
                    btn2.DialogResult = DialogResult.Cancel;
                    break;
                case MessageBoxButtons.YesNo:
                    NButtons = 2;
                    btn1.Text = "Yes";
                    btn1.DialogResult = DialogResult.Yes;
                    btn2.Text = "No";
                    btn2.DialogResult = DialogResult.No;
                    break;
                case MessageBoxButtons.YesNoCancel:
                    NButtons = 3;
                    btn1.Text = "Yes";
                    btn1.DialogResult = DialogResult.Yes;
                    btn2.Text = "No";
                    btn2.DialogResult = DialogResult.No;
                    btn3.Text = "Cancel";
                    btn3.DialogResult = DialogResult.Cancel;
                    break;
            }

            int left = 0;
            // Centres the visible buttons with 10 px gaps. For two buttons on a 400 px wide form,
            // the row is 130 wide, so btn1 sits at 135 and btn2 at 205.
            switch (NButtons) {
                case 1:
                    this.btn1.Left = (this.Width - btn1.Width) / 2;
                    this.btn1.Visible = true;
                    break;
                case 2:
                    awidth = this.btn1.Width * 2 + 10;
                    left = (this.Width - awidth)/2;
                    btn1.Left = left;
                    btn1.Visible = true;
                    btn2.Left = btn1.Left + btn1.Width + 10;
                    btn2.Visible = true;
                    break;
                case 3:
                    awidth = this.btn1.Width * 3 + 20;
                    left = (this.Width - awidth)/2;
                    btn1.Left = left;
                    btn1.Visible = true;
                    btn2.Left = btn1.Left + btn1.Width + 10;
                    btn2.Visible = true;
                    btn3.Left = btn2.Left + btn2.Width + 10;
                    btn3.Visible = true;
                    break;
            }

            // Moves the text box after the buttons in the tab order, so the default button can
            // take tab index 0.
            label1.TabIndex = 5;

            // The default button gets focus and tab index 0, and becomes AcceptButton so that
            // Enter presses it.
            switch (mbd) {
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

            // None gives index -1, which leaves the picture box empty; every other kind sets both
            // an image and a matching sound.
            int image = 0;
            switch (mbi) {
                case MessageBoxIcon.Warning:
                    image = (int)BoxIcons.Exclamation;
                    this.sound = SystemSound.Exclamation;
                    break;
                case MessageBoxIcon.Information:
                    image = (int)BoxIcons.Information;
                    this.sound = SystemSound.Asterisk;
                    break;
                case MessageBoxIcon.None:
                    image = -1;
                    this.sound = SystemSound.Beep;
                    break;
                case MessageBoxIcon.Question:
                    image = (int)BoxIcons.Question;
                    this.sound = SystemSound.Question;
                    break;
                case MessageBoxIcon.Stop:
                    image = (int)BoxIcons.Stop;
                    this.sound = SystemSound.Hand;
                    break;
            }
            if (image >= 0) {
                pictureIcon.Image = this.imagesSmall.Images[image];
            }
            // The skin's colours and font are set on the form before the second propagation passes
            // the skin on to the children.
            if (skin != null) {
                this.BackColor = skin.BackColor;
                this.Font = skin.TextFont;
                this.ForeColor = skin.TextColor;
            }
            Methods.PropogateSkin(this,skin);

            mm = new MultiMedia(this);

            mm.Play(this.sound);
        }

        #region Properties

        /// <summary>
        /// The setter applies the skin's colours and font right away, and gives label1 the skin's
        /// background so the text box blends into the form.
        /// </summary>
        [Browsable(false)]
        public GalveVel GalveVel {
            get {
                return skin;
            }
            set {
                skin = value;
                if (skin != null) {
                    this.BackColor = skin.BackColor;
                    this.Font = skin.TextFont;
                    this.ForeColor = skin.TextColor;    
                    this.label1.BackColor = skin.BackColor;
                }
            }
        }

        /// <summary>
        /// This and the next two properties only store a value; it takes effect when formLoaded
        /// runs.
        /// </summary>
        [Browsable(false)]
        public MessageBoxButtons MessageBoxButtons {
            get {
                return mbb;
            }
            set {
                mbb = value;
            }
        }

        [Browsable(false)]
        public MessageBoxDefaultButton MessageBoxDefaultButton {
            get {
                return mbd;
            }
            set {
                mbd = value;
            }
        }

        [Browsable(false)]
        public MessageBoxIcon MessageBoxIcon {
            get {
                return mbi;
            }
            set {
                mbi = value;
            }
        }


        /// <summary>
        /// A multiline TextBox needs CRLF to break lines, so bare LF characters are converted; the
        /// value must not be null.
        /// </summary>
        [Browsable(false)]
        public string Message {
            get {
                return label1.Text;
            }
            set {
                label1.Text = value.Replace("\r\n", "\n").Replace("\n", "\r\n");
            }
        }

        /// <summary>
        /// Maps to the form's caption.
        /// </summary>
        [Browsable(false)]
        public string Title {
            get {
                return this.Text;
            }
            set {
                this.Text = value;
            }
        }

        #endregion
    }
}
