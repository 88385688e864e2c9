/*
 * Shows a modal folder-selection dialog built from a folder tree, an optional file list pane, a
 * read-only folder name box, and OK and Cancel buttons. Callers set properties such as Path,
 * ExcludePath, CheckValidPath, ShowFilePane and the skin before showing it, and formLoaded applies
 * them to the controls. Selection events from the tree and the file list update the name box and
 * _selectedPath, which Path returns after the dialog closes. OK validates the tree's current path
 * before closing with DialogResult.OK, while Cancel closes through its own DialogResult.
 */
namespace QuasaVan.Tools
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.Windows.Forms;
	using System.IO;
	using System.ComponentModel;
	using SkySoftware.FileViewControl;
	using SkySoftware.FolderViewControl;

	/// <summary>
	/// Represents a modal dialaog that can ve used to prompt the user for a folder 
	/// location.
	/// </summary>
    [ToolboxItem(true),
     Designer(typeof(BranodexFolderPicker.BranodexFolderPickerDesigner)),
     DesignTimeVisible(true),
     System.Drawing.ToolboxBitmap(typeof(BranodexFolderPicker),"Dialogs.BranodexFolderPicker.ico") ]
	public class BranodexFolderPicker : System.Windows.Forms.Form
	{
		#region Designer generated code

        internal class BranodexFolderPickerDesigner : System.ComponentModel.Design.ComponentDesigner
        {
            private string Name
            {
                get
                {
                    return this.Component.Site.Name;
                }
                set
                {
                    this.Component.Site.Name = value;
                }
            }
            /// <summary>
            /// Swaps the Name descriptor for one built on this designer's private Name property, so
            /// the designer grid reads and writes the component's site name.
            /// </summary>
            protected override void PreFilterProperties(IDictionary properties)
            {
                base.PreFilterProperties(properties);
                
                PropertyDescriptor oProperty = (PropertyDescriptor)properties["Name"];
                oProperty = TypeDescriptor.CreateProperty(typeof(BranodexFolderPicker.BranodexFolderPickerDesigner), oProperty);
                properties["Name"] = oProperty;
            }
        }

		private System.Windows.Forms.Panel panelData;
		private BranodexButton btnOk;
		private BranodexButton btnCancel;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.ImageList images;
		private System.Windows.Forms.Panel panelBottom;
		private System.Windows.Forms.Panel panelBtns;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox textBoxFolder;
		private BranodexFolderView branodexFolderView1;
		private BranodexFileView branodexFileView1;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(BranodexFolderPicker));
            this.btnOk = new QuasaVan.Tools.BranodexButton();
            this.btnCancel = new QuasaVan.Tools.BranodexButton();
            this.panelData = new System.Windows.Forms.Panel();
            this.branodexFileView1 = new QuasaVan.Tools.BranodexFileView();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.branodexFolderView1 = new QuasaVan.Tools.BranodexFolderView();
            this.images = new System.Windows.Forms.ImageList(this.components);
            this.panelBottom = new System.Windows.Forms.Panel();
            this.textBoxFolder = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.panelBtns = new System.Windows.Forms.Panel();
            this.panelData.SuspendLayout();
            this.panelBottom.SuspendLayout();
            this.panelBtns.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            this.btnOk.AccessibleDescription = "";
            this.btnOk.AccessibleName = "";
            this.btnOk.AccessibleRole =  System.Windows.Forms.AccessibleRole.PushButton;
            this.btnOk.BorderColor = System.Drawing.Color.Black;
            this.btnOk.DisabledColor = System.Drawing.Color.FromArgb( 180,  177, 163);
            this.btnOk.DropArrowImage = ((System.Drawing.Image)(resources.GetObject("btnOk.DropArrowImage")));
            this.btnOk.FlatStyle =  QuasaVan.Tools.BranodexFlatStyle.ThreeD;
            this.btnOk.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F);
            this.btnOk.HighlightColor = System.Drawing.Color.LightGray;
            this.btnOk.ImageAlign =  System.Drawing.ContentAlignment.TopCenter;
            this.btnOk.Location = new System.Drawing.Point( 8,  8);
            this.btnOk.Name = "btnOk";
            this.btnOk.Orientation = QuasaVan.Tools.Orientation.Vertical;
            this.btnOk.Size = new System.Drawing.Size( 72,  28);
            this.btnOk.Style =  QuasaVan.Tools.BranodexButtonStyle.PushButton;
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "OK";
            this.btnOk.TextAlign =  System.Drawing.ContentAlignment.TopCenter;
            this.btnOk.TextPadding.Bottom = 0;
            this.btnOk.TextPadding.Left = 0;
            this.btnOk.TextPadding.Right = 0;
            this.btnOk.TextPadding.Top = 0;
            this.btnOk.Click += new System.EventHandler(this.btnOkClick);
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleDescription = "";
            this.btnCancel.AccessibleName = "";
            this.btnCancel.AccessibleRole =  System.Windows.Forms.AccessibleRole.PushButton;
            this.btnCancel.BorderColor = System.Drawing.Color.Black;
            this.btnCancel.DialogResult =  System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.DisabledColor = System.Drawing.Color.FromArgb( 180,  177, 163);
            this.btnCancel.DropArrowImage = ((System.Drawing.Image)(resources.GetObject("btnCancel.DropArrowImage")));
            this.btnCancel.FlatStyle =  QuasaVan.Tools.BranodexFlatStyle.ThreeD;
            this.btnCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F);
            this.btnCancel.HighlightColor = System.Drawing.Color.LightGray;
            this.btnCancel.ImageAlign =  System.Drawing.ContentAlignment.TopCenter;
            this.btnCancel.Location = new System.Drawing.Point( 88,  8);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Orientation = QuasaVan.Tools.Orientation.Vertical;
            this.btnCancel.Size = new System.Drawing.Size( 72,  28);
            this.btnCancel.Style =  QuasaVan.Tools.BranodexButtonStyle.PushButton;
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.TextAlign =  System.Drawing.ContentAlignment.TopCenter;
            this.btnCancel.TextPadding.Bottom = 0;
            this.btnCancel.TextPadding.Left = 0;
            this.btnCancel.TextPadding.Right = 0;
            this.btnCancel.TextPadding.Top = 0;
            // 
            // panelData
            // 
            this.panelData.Controls.Add(this.branodexFileView1);
            this.panelData.Controls.Add(this.splitter1);
            this.panelData.Controls.Add(this.branodexFolderView1);
            this.panelData.Dock =  System.Windows.Forms.DockStyle.Fill;
            this.panelData.Location = new System.Drawing.Point( 0,  0);
            this.panelData.Name = "panelData";
            this.panelData.Size = new System.Drawing.Size( 496,  312);
            this.panelData.TabIndex = 3;
            // 
            // branodexFileView1
            // 
            this.branodexFileView1.Dock =  System.Windows.Forms.DockStyle.Fill;
            this.branodexFileView1.Location = new System.Drawing.Point( 203,  0);
            this.branodexFileView1.Name = "branodexFileView1";
            this.branodexFileView1.Size = new System.Drawing.Size( 293,  312);
            this.branodexFileView1.TabIndex = 0;
            this.branodexFileView1.ViewStyle = SkySoftware.FileViewControl.ViewStyles.List;
            this.branodexFileView1.AfterSelectionChange += new SkySoftware.FileViewControl.AfterSelectionChangeEventHandler(this.branodexFileView1Changed);
            // 
            // splitter1
            // 
            this.splitter1.Location = new System.Drawing.Point( 200,  0);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size( 3,  312);
            this.splitter1.TabIndex = 0;
            this.splitter1.TabStop = false;
            this.splitter1.Visible = false;
            // 
            // branodexFolderView1
            // 
            this.branodexFolderView1.Dock =  System.Windows.Forms.DockStyle.Left;
            this.branodexFolderView1.FileView = this.branodexFileView1;
            this.branodexFolderView1.Location = new System.Drawing.Point( 0,  0);
            this.branodexFolderView1.Name = "branodexFolderView1";
            this.branodexFolderView1.Path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory);
            this.branodexFolderView1.SelectionDelay = 100;
            this.branodexFolderView1.Size = new System.Drawing.Size( 200,  312);
            this.branodexFolderView1.TabIndex = 1;
            this.branodexFolderView1.Text = "branodexFolderView1";
            this.branodexFolderView1.AfterSelect += new SkySoftware.FolderViewControl.AfterSelectHandler(this.branodexFolderView1Select);
            // 
            // images
            // 
            this.images.ImageSize = new System.Drawing.Size( 16,  16);
            this.images.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("images.ImageStream")));
            this.images.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // panelBottom
            // 
            this.panelBottom.Controls.Add(this.textBoxFolder);
            this.panelBottom.Controls.Add(this.label1);
            this.panelBottom.Controls.Add(this.panelBtns);
            this.panelBottom.Dock =  System.Windows.Forms.DockStyle.Bottom;
            this.panelBottom.Location = new System.Drawing.Point( 0,  312);
            this.panelBottom.Name = "panelBottom";
            this.panelBottom.Size = new System.Drawing.Size( 496,  40);
            this.panelBottom.TabIndex = 4;
            this.panelBottom.SizeChanged += new System.EventHandler(this.panelBottomSizeChanged);
            // 
            // textBoxFolder
            // 
            this.textBoxFolder.Location = new System.Drawing.Point( 64,  8);
            this.textBoxFolder.Name = "textBoxFolder";
            this.textBoxFolder.ReadOnly = true;
            this.textBoxFolder.Size = new System.Drawing.Size( 256,  22);
            this.textBoxFolder.TabIndex = 5;
            this.textBoxFolder.Text = "";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point( 8,  8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size( 52,  23);
            this.label1.TabIndex = 4;
            this.label1.Text = "Folder:";
            this.label1.TextAlign =  System.Drawing.ContentAlignment.MiddleRight;
            // 
            // panelBtns
            // 
            this.panelBtns.Controls.Add(this.btnOk);
            this.panelBtns.Controls.Add(this.btnCancel);
            this.panelBtns.Dock =  System.Windows.Forms.DockStyle.Right;
            this.panelBtns.Location = new System.Drawing.Point( 332,  0);
            this.panelBtns.Name = "panelBtns";
            this.panelBtns.Size = new System.Drawing.Size( 164,  40);
            this.panelBtns.TabIndex = 3;
            // 
            // BranodexFolderPicker
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size( 6,  15);
            this.ClientSize = new System.Drawing.Size( 496,  352);
            this.ControlBox = false;
            this.Controls.Add(this.panelData);
            this.Controls.Add(this.panelBottom);
            this.Name = "BranodexFolderPicker";
            this.SizeGripStyle =  System.Windows.Forms.SizeGripStyle.Show;
            this.Text = "Select Folder";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.formClosing);
            this.Load += new System.EventHandler(this.formLoaded);
            this.panelData.ResumeLayout(false);
            this.panelBottom.ResumeLayout(false);
            this.panelBtns.ResumeLayout(false);
            this.ResumeLayout(false);
		}

		#endregion        
        
		#region Constructor / Destructor

		/// <summary>
		/// Constructor.
		/// </summary>
		public BranodexFolderPicker()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing );
		}

		#endregion

		#region Member variables

		bool _fCheckValidPath			= true;
		bool _fShowFilePane				= true;
		bool _fShowFiles				= false;
		GalveVel _skin					= null;
		string _excludePath				= "";
		/// <summary>
		/// Only read in formLoaded, so setting Path after the form has loaded does not move the
		/// tree.
		/// </summary>
		string _initialPath				= "";		
		/// <summary>
		/// Written by the Path setter and by both selection handlers, and read back through the
		/// Path getter.
		/// </summary>
		string _selectedPath			= "";
		string _selectedTreePath		= "";

		string STR_SELECTANOTHER		= "This folder cannot be used.\nPlease select a different folder.";
		string STR_SELECTANOTHER_TITLE	= "Select Another Folder";
		string STR_NOPATH				= "\"{0}\" is not a valid path.";
		string STR_NOPATH_TITLE			= "Invalid Path";
		
		#endregion       

		#region Methods
		
		void formLoaded(object sender, EventArgs e)
		{			
			// Hiding the file pane also hides the splitter, so the tree can fill the whole data
			// panel.
			splitter1.Visible = branodexFileView1.Visible = _fShowFilePane;

			if (!_fShowFilePane)
			{
				branodexFolderView1.Dock = System.Windows.Forms.DockStyle.Fill;
			}

			// Runs even when no skin was set, in which case _skin is null.
			Methods.PropogateSkin(this, _skin);

			branodexFolderView1.FileView = branodexFileView1;

			// An empty initial path leaves the tree on the desktop directory chosen in
			// InitializeComponent.
			if (!_initialPath.Equals(""))
			{
				branodexFolderView1.Path = _initialPath;
			}
		}

		void formClosing(object sender, CancelEventArgs e)
		{ 			
		}

		void btnOkClick(object sender, EventArgs e)
		{
			//check for valid path.
			if (_fCheckValidPath)
			{
				// The message uses the selected node's text because the path is empty, which
				// happens for nodes that have no file system path.
				if (branodexFolderView1.Path.Equals(""))
				{
					Methods.MessageBox(String.Format(STR_NOPATH, branodexFolderView1.SelectedNode.Text), STR_NOPATH_TITLE, MessageBoxButtons.OK, _skin);					
					return;
				}
			}

			//check for excluded path.
			if (!_excludePath.Equals(""))
			{
				// The match is case-insensitive but exact, so a trailing backslash on one side
				// makes otherwise equal paths differ.
				if (branodexFolderView1.Path.ToLower().Equals(_excludePath.ToLower()))
				{
					Methods.MessageBox(STR_SELECTANOTHER, STR_SELECTANOTHER_TITLE, MessageBoxButtons.OK, _skin);					
					return;
				}
			}

			// DialogResult must be OK before Close so that ShowDialog returns OK to the caller.
			DialogResult = System.Windows.Forms.DialogResult.OK;
			Close();
		}
		
		void branodexFileView1Changed(object sender, FileViewEventArgs e)
		{ 
			ListItem lvItem=branodexFileView1.FirstSelectedItem;

			if (lvItem==null)
				return;

			// The name box changes only when both flags are set and any other attribute bits are
			// ignored, so an item with IsFolder but not IsCSIDL leaves the box and the path alone.
			ItemAttributes mask=ItemAttributes.IsCSIDL|ItemAttributes.IsFolder;
			ItemAttributes type=lvItem.Attributes & mask;

			if (type.Equals(ItemAttributes.IsCSIDL|ItemAttributes.IsFolder))
			{
				textBoxFolder.Text=lvItem.DisplayName;
				// Stores the file view's current path, not a path taken from the selected item.
				_selectedPath = branodexFileView1.Path;
			}
		}

		void branodexFolderView1Select(object sender, FolderViewEventArgs e)
		{
			FOVTreeNode fItem			= branodexFolderView1.SelectedNode;
			NodeAttributes mask			= NodeAttributes.IsCSIDL|NodeAttributes.IsFolder;
			NodeAttributes type			= fItem.Attributes & mask;

			if (type.Equals(NodeAttributes.IsCSIDL|NodeAttributes.IsFolder))
			{
				textBoxFolder.Text		= fItem.DisplayName;
			}

			// Unlike the name box, the selected path follows every tree selection, whatever the
			// node's attributes.
			_selectedPath = branodexFolderView1.Path;
		}  		

		void panelBottomSizeChanged(object sender, EventArgs e)
		{
			Size sz					= textBoxFolder.Size;
			// Keeps an 8-pixel gap before the buttons. With the designer layout this gives 332 - 8
			// - 64 = 260.
			sz.Width				= panelBtns.Left - 8 - textBoxFolder.Left;
			textBoxFolder.Size		= sz;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Determines if the path we will be using is a valid path.
		/// </summary>
        [DefaultValue(true),
        Category("Behavior"),
        Browsable(true),
        Description("True if dialog cannot be closed if a valid path is not entered.")]		
        public bool CheckValidPath
		{
			get {return _fCheckValidPath;}
			// When true, OK refuses only an empty tree path and does not check that the folder
			// exists.
			set {_fCheckValidPath = value;}
		}

		/// <summary>
		/// Path exclusion selector (must not match their choice of paths)
		/// </summary>
		public string ExcludePath
		{
			get {return _excludePath;}
			set {_excludePath = value;}
		}

        /// <summary>
		/// Sets the skin to associate with the browser window.
		/// </summary>
		[DefaultValue(null)]
		public GalveVel GalveVel
		{
			get { return _skin; }
			set 
			{
				_skin = value;
				// A null skin keeps the form's current colors and font.
				if(_skin != null)
				{
					BackColor = _skin.BackColor;
					Font = _skin.TextFont;
					ForeColor = _skin.TextColor;
				}
			}
		}
	
		/// <summary>
		/// Holds the path (non CSIDL path).
		/// </summary>
		[Browsable(false),DefaultValue("")]
		public string Path
		{
			get { return _selectedPath; }
			// Setting Path seeds both the tree's starting folder and the value Path returns when
			// the user makes no selection.
			set {_initialPath = _selectedPath = value; }
		}

		/// <summary>
		/// True to show the file pane beside the folder tree.
		/// </summary>
        [DefaultValue(true),
        Browsable(true)]
		public bool ShowFilePane
		{
			get { return _fShowFilePane; }
			set { _fShowFilePane = value; }
		}

		/// <summary>
		/// Display files in file view pane. Default is false.
		/// </summary>
        [DefaultValue(false),
        Browsable(true)]		
		public bool ShowFiles
		{
			get { return _fShowFiles; }
			set { _fShowFiles = value; }
		}        
        
        /// <summary>
		/// The path selected in the tree.
		/// </summary>
		[Browsable(false),DefaultValue("")]
		public string TreePath
		{
			get { return _selectedTreePath; }
			set {_selectedTreePath = value; }
		}
		#endregion
	}
}
