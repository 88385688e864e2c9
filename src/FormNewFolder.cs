/*
 * A skinned dialog that asks for a folder name. Enter presses Create, which returns OK, and Escape
 * presses Cancel, which returns Cancel, through AcceptButton and CancelButton. The caller reads
 * Folder after ShowDialog returns. A skin set through GalveVel colours the form at once and is
 * passed on to the child controls on load.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Security;

namespace QuasaVan.Tools
{
    /// <summary>
    /// Dialog that asks for the name of a new folder.
    /// </summary>
    public class FormNewFolder : System.Windows.Forms.Form
    {
        /// <summary>
        /// Null by default, in which case the designer colours and font stay.
        /// </summary>
        private GalveVel _skin = null;
        private QuasaVan.Tools.BranodexButton btnCreate;
        private QuasaVan.Tools.BranodexButton btnCancel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textFolderName;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public FormNewFolder()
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
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormNewFolder));
            this.btnCreate = new QuasaVan.Tools.BranodexButton();
            this.btnCancel = new QuasaVan.Tools.BranodexButton();
            this.label1 = new System.Windows.Forms.Label();
            this.textFolderName = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // btnCreate
            // 
            this.btnCreate.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnCreate.BorderColor = System.Drawing.Color.Black;
            this.btnCreate.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnCreate.DisabledColor = System.Drawing.Color.FromArgb(((System.Byte)(180)), ((System.Byte)(177)), ((System.Byte)(163)));
            this.btnCreate.DropArrowImage = ((System.Drawing.Image)(resources.GetObject("btnCreate.DropArrowImage")));
            this.btnCreate.FlatStyle = QuasaVan.Tools.BranodexFlatStyle.ThreeD;
            this.btnCreate.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8f);
            this.btnCreate.HighlightColor = System.Drawing.Color.LightGray;
            this.btnCreate.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnCreate.Location = new System.Drawing.Point(104, 60);
            this.btnCreate.Name = "btnCreate";
            this.btnCreate.Size = new System.Drawing.Size(84, 28);
            this.btnCreate.Style = QuasaVan.Tools.BranodexButtonStyle.PushButton;
            this.btnCreate.TabIndex = 0;
            this.btnCreate.Text = "&Create";
            this.btnCreate.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnCreate.TextPadding.Bottom = 0;
            this.btnCreate.TextPadding.Left = 0;
            this.btnCreate.TextPadding.Right = 0;
            this.btnCreate.TextPadding.Top = 0;
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnCancel.BorderColor = System.Drawing.Color.Black;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.DisabledColor = System.Drawing.Color.FromArgb(((System.Byte)(180)), ((System.Byte)(177)), ((System.Byte)(163)));
            this.btnCancel.DropArrowImage = ((System.Drawing.Image)(resources.GetObject("btnCancel.DropArrowImage")));
            this.btnCancel.FlatStyle = QuasaVan.Tools.BranodexFlatStyle.ThreeD;
            this.btnCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8f);
            this.btnCancel.HighlightColor = System.Drawing.Color.LightGray;
            this.btnCancel.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnCancel.Location = new System.Drawing.Point(260, 60);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(84, 28);
            this.btnCancel.Style = QuasaVan.Tools.BranodexButtonStyle.PushButton;
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnCancel.TextPadding.Bottom = 0;
            this.btnCancel.TextPadding.Left = 0;
            this.btnCancel.TextPadding.Right = 0;
            this.btnCancel.TextPadding.Top = 0;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(16, 16);
            this.label1.Name = "label1";
            this.label1.TabIndex = 2;
            this.label1.Text = "Folder name:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // textFolderName
            // 
            this.textFolderName.Location = new System.Drawing.Point(140, 16);
            this.textFolderName.MaxLength = 250;
            this.textFolderName.Name = "textFolderName";
            this.textFolderName.Size = new System.Drawing.Size(284, 22);
            this.textFolderName.TabIndex = 3;
            this.textFolderName.Text = "New Folder";
            // 
            // FormNewFolder
            // 
            this.AcceptButton = this.btnCreate;
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(448, 108);
            this.Controls.Add(this.textFolderName);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnCreate);
            this.Name = "FormNewFolder";
            this.Text = "Create New Folder";
            this.Load += new System.EventHandler(this.formLoaded);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Passes the stored skin to the child controls once they exist.
        /// </summary>
        private void formLoaded(object sender, System.EventArgs e) {
            Methods.PropogateSkin(this,_skin);
        }

		#region Properties
		/// <summary>
		/// Trimmed on both get and set, so surrounding spaces are never returned, and a name made
		/// only of spaces reads as an empty string.
		/// </summary>
		public string Folder {
			get {
				return this.textFolderName.Text.Trim();
			}
			set {
				this.textFolderName.Text = value.Trim();
			}
		}

		[DefaultValue(null)]
		public GalveVel GalveVel {
			get {
				return _skin;
			}
			// Applies the skin's colours and font to the form at once; the child controls get the
			// skin when the form loads.
			set {
				_skin = value;
				if (_skin != null) {
                    this.BackColor = _skin.BackColor;
                    this.Font = _skin.TextFont;
					this.ForeColor = _skin.TextColor;
				}
			}
		}
		#endregion
	}
}
