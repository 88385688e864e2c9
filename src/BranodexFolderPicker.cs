/*
 * Presents a folder-choice dialog: a SkySoftware folder tree on the left drives a linked file
 * pane, and selecting in either pane updates the read-only name box and the stored Path. Callers
 * set Path, ExcludePath, ShowFilePane and GalveVel before showing the dialog. The Load handler
 * reads those values once to lay out the panes, apply the skin and move the tree to the start
 * folder. OK closes the dialog only after the empty-path and excluded-path checks pass; Cancel
 * closes through its preset DialogResult.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using SkySoftware.FolderViewControl;
using SkySoftware.FileViewControl;
using QuasaVan.Tools;
using System.ComponentModel.Design;

namespace QuasaVan.Tools
{
	[ToolboxItem(true), DesignTimeVisible(true), ToolboxBitmap(typeof(BranodexFolderPicker), "Dialogs.BranodexFolderPicker.ico")]
	[Designer(typeof(BranodexFolderPicker.BranodexFolderPickerDesigner))]
	public class BranodexFolderPicker : System.Windows.Forms.Form
	{
		/// <summary>
		/// Read only in the OK handler; when false, an empty path is accepted.
		/// </summary>
		bool  _fCheckValidPath = true;
		bool  _fShowFiles = false;
		bool  _fShowFilePane = true;
		/// <summary>
		/// Compared case-insensitively with Path on OK; the empty string turns that check
		/// off.
		/// </summary>
		string  _excludePath = "";
		/// <summary>
		/// Set only through Path, and applied to the tree at load when not empty.
		/// </summary>
		string  _initialPath = "";
		GalveVel _skin;
		/// <summary>
		/// The value that Path returns; updated by selections in the tree or the file pane, and
		/// keeps the preset value if the user never selects anything.
		/// </summary>
		string  _selectedPath = "";
		string  _selectedTreePath = "";

		private BranodexButton btnOk;
		private BranodexButton btnCancel;
		private System.Windows.Forms.Panel panelData;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.ImageList images;
		private System.Windows.Forms.Panel panelBottom;
		private System.Windows.Forms.Panel panelBtns;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox textBoxFolder;
		private BranodexFolderView branodexFolderView1;
		private BranodexFileView branodexFileView1;
		private System.ComponentModel.IContainer components;

		string STR_SELECTANOTHER = "This folder cannot be used.\nPlease select a different folder.";
		string STR_SELECTANOTHER_TITLE = "Select Another Folder";
		string STR_NOPATH = "\"{0}\" is not a valid path.";
		string STR_NOPATH_TITLE = "Invalid Path";

		/// <summary>
		/// Design-time helper whose only change is to the Name property shown for the dialog.
		/// </summary>
		internal class BranodexFolderPickerDesigner : System.ComponentModel.Design.ComponentDesigner
		{     
			/// <summary>
			/// Get/Set for the name property.
			/// </summary>
			private string Name
			{
				get
				{
					// Reads and writes go straight to the site's name, so this works only while
					// the component is sited, as it is in a designer.
					return this.Component.Site.Name;
				}
				set
				{
					this.Component.Site.Name = value;
				}
			}
        
			/// <summary>
			/// Modifies the properties exposed
			/// </summary>
			/// <param name="properties"></param>
			protected override void PreFilterProperties(IDictionary properties)
			{   
				base.PreFilterProperties (properties);
				PropertyDescriptor pd = (PropertyDescriptor)properties["Name"];
				// Re-creates the Name descriptor against this designer type, so the grid entry is
				// backed by the private Name property above rather than by the form's own.
				pd = TypeDescriptor.CreateProperty (typeof(BranodexFolderPicker.BranodexFolderPickerDesigner), pd );
				properties["Name"] = pd;
			}
		}

		public BranodexFolderPicker()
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(BranodexFolderPicker));
			this.btnOk = new BranodexButton();
			this.btnCancel = new BranodexButton();
			this.panelData = new System.Windows.Forms.Panel();
			this.branodexFileView1 = new BranodexFileView();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.branodexFolderView1 = new BranodexFolderView();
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
			this.btnOk.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.btnOk.BorderColor = System.Drawing.Color.Black;
			this.btnOk.DisabledColor = System.Drawing.Color.FromArgb(180, 177, 163);
			this.btnOk.DropArrowImage = ((System.Drawing.Image)(resources.GetObject("btnOk.DropArrowImage")));
			this.btnOk.FlatStyle = BranodexFlatStyle.ThreeD;
			this.btnOk.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F);
			this.btnOk.HighlightColor = System.Drawing.Color.LightGray;
			this.btnOk.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btnOk.Location = new System.Drawing.Point(8, 8);
			this.btnOk.Name = "btnOk";
			this.btnOk.Orientation = Orientation.Vertical;
			this.btnOk.Size = new System.Drawing.Size(72, 28);
			this.btnOk.Style = BranodexButtonStyle.PushButton;
			this.btnOk.TabIndex = 1;
			this.btnOk.Text = "OK";
			this.btnOk.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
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
			this.btnCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.btnCancel.BorderColor = System.Drawing.Color.Black;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.DisabledColor = System.Drawing.Color.FromArgb(180, 177, 163);
			this.btnCancel.DropArrowImage = ((System.Drawing.Image)(resources.GetObject("btnCancel.DropArrowImage")));
			this.btnCancel.FlatStyle = BranodexFlatStyle.ThreeD;
			this.btnCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F);
			this.btnCancel.HighlightColor = System.Drawing.Color.LightGray;
			this.btnCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btnCancel.Location = new System.Drawing.Point(88, 8);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Orientation = Orientation.Vertical;
			this.btnCancel.Size = new System.Drawing.Size(72, 28);
			this.btnCancel.Style = BranodexButtonStyle.PushButton;
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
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
			this.panelData.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelData.Location = new System.Drawing.Point(0, 0);
			this.panelData.Name = "panelData";
			this.panelData.Size = new System.Drawing.Size(496, 312);
			this.panelData.TabIndex = 3;
			// 
			// branodexFileView1
			// 
			this.branodexFileView1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.branodexFileView1.Location = new System.Drawing.Point(203, 0);
			this.branodexFileView1.Name = "branodexFileView1";
			this.branodexFileView1.Size = new System.Drawing.Size(293, 312);
			this.branodexFileView1.TabIndex = 0;
			this.branodexFileView1.ViewStyle = SkySoftware.FileViewControl.ViewStyles.LargeView;
			this.branodexFileView1.AfterSelectionChange += new SkySoftware.FileViewControl.AfterSelectionChangeEventHandler(this.branodexFileView1Changed);
			// 
			// splitter1
			// 
			this.splitter1.Location = new System.Drawing.Point(200, 0);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(3, 312);
			this.splitter1.TabIndex = 0;
			this.splitter1.TabStop = false;
			this.splitter1.Visible = false;
			// 
			// branodexFolderView1
			// 
			this.branodexFolderView1.Dock = System.Windows.Forms.DockStyle.Left;
			this.branodexFolderView1.FileView = this.branodexFileView1;
			this.branodexFolderView1.Location = new System.Drawing.Point(0, 0);
			this.branodexFolderView1.Name = "branodexFolderView1";
			this.branodexFolderView1.Path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory);
			this.branodexFolderView1.SelectionDelay = 100;
			this.branodexFolderView1.Size = new System.Drawing.Size(200, 312);
			this.branodexFolderView1.TabIndex = 1;
			this.branodexFolderView1.Text = "branodexFolderView1";
			this.branodexFolderView1.AfterSelect += new SkySoftware.FolderViewControl.AfterSelectHandler(this.branodexFolderView1Select);
			// 
			// images
			// 
			this.images.ImageSize = new System.Drawing.Size(16, 16);
			this.images.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("images.ImageStream")));
			this.images.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// panelBottom
			// 
			this.panelBottom.Controls.Add(this.textBoxFolder);
			this.panelBottom.Controls.Add(this.label1);
			this.panelBottom.Controls.Add(this.panelBtns);
			this.panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelBottom.Location = new System.Drawing.Point(0, 312);
			this.panelBottom.Name = "panelBottom";
			this.panelBottom.Size = new System.Drawing.Size(496, 40);
			this.panelBottom.TabIndex = 4;
			this.panelBottom.SizeChanged += new System.EventHandler(this.panelBottomSizeChanged);
			// 
			// textBoxFolder
			// 
			this.textBoxFolder.Location = new System.Drawing.Point(64, 8);
			this.textBoxFolder.Name = "textBoxFolder";
			this.textBoxFolder.ReadOnly = true;
			this.textBoxFolder.Size = new System.Drawing.Size(256, 22);
			this.textBoxFolder.TabIndex = 5;
			this.textBoxFolder.Text = "";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(52, 23);
			this.label1.TabIndex = 4;
			this.label1.Text = "Folder:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// panelBtns
			// 
			this.panelBtns.Controls.Add(this.btnOk);
			this.panelBtns.Controls.Add(this.btnCancel);
			this.panelBtns.Dock = System.Windows.Forms.DockStyle.Right;
			this.panelBtns.Location = new System.Drawing.Point(332, 0);
			this.panelBtns.Name = "panelBtns";
			this.panelBtns.Size = new System.Drawing.Size(164, 40);
			this.panelBtns.TabIndex = 3;
			// 
			// BranodexFolderPicker
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.ClientSize = new System.Drawing.Size(496, 352);
			this.ControlBox = false;
			this.Controls.Add(this.panelData);
			this.Controls.Add(this.panelBottom);
			this.Name = "BranodexFolderPicker";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.Text = "Select Folder";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.formClosing);
			this.Load += new System.EventHandler(this.formLoaded);
			this.panelData.ResumeLayout(false);
			this.panelBottom.ResumeLayout(false);
			this.panelBtns.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void formLoaded (object sender, System.EventArgs e)
		{
			// The splitter and the file pane share one visibility flag; when they are hidden, the
			// tree is docked to fill so the panel has no blank area.
			splitter1.Visible = branodexFileView1.Visible = _fShowFilePane;
			if(!_fShowFilePane)
			{
				branodexFolderView1.Dock = DockStyle.Fill;
			}
			Methods.PropogateSkin (this, _skin);
			branodexFolderView1.FileView = branodexFileView1;

			// An empty initial path leaves the tree on the folder set in InitializeComponent.
			if(!_initialPath.Equals(""))
			{
				branodexFolderView1.Path = _initialPath;
			}
		}

		private void formClosing(object sender, System.ComponentModel.CancelEventArgs e)
		{
		
		}

		private void btnOkClick(object sender, System.EventArgs e)
		{
			// With the check on, an empty path is refused, the message quotes the selected
			// node's text, and the dialog stays open.
			if(_fCheckValidPath && _selectedPath.Equals(""))
			{
				Methods.MessageBox (string.Format(STR_NOPATH, (branodexFolderView1.SelectedNode as FOVTreeNode).Text), STR_NOPATH_TITLE, MessageBoxButtons.OK, _skin);
				return;
			}
			// Both sides are lowercased, so an ExcludePath of "C:\Temp" also rejects "c:\temp".
			if(!_excludePath.Equals("") && _selectedPath.ToLower().Equals(_excludePath.ToLower()))
			{
				Methods.MessageBox (STR_SELECTANOTHER, STR_SELECTANOTHER_TITLE, MessageBoxButtons.OK, _skin);
				return;
			}
			// Reached only when both checks pass; ShowDialog returns the DialogResult set here.
			DialogResult = System.Windows.Forms.DialogResult.OK;
			Close();	
		}

		private void branodexFileView1Changed (object sender, FileViewEventArgs e)
		{
			ListItem liFirstSelection = branodexFileView1.FirstSelectedItem;
			if (liFirstSelection==null) return;

			// The item must have both the Directory and Folder bits. An item with only Folder set
			// masks to Folder alone, fails the equality, and leaves the name box and Path
			// untouched.
			ItemAttributes	uiOnlyAllowedAttributes = ItemAttributes.Directory | ItemAttributes.Folder;
			ItemAttributes	uiFolderAttributes = liFirstSelection.GetAttributes(uiOnlyAllowedAttributes);
			ItemAttributes	uiExtractedAttributes = uiFolderAttributes & uiOnlyAllowedAttributes;

			if (uiExtractedAttributes.Equals(uiOnlyAllowedAttributes))
			{
				textBoxFolder.Text = liFirstSelection.DisplayName;
				// BranodexFileView.Path is the selected item's own full path, so Path names the
				// folder whose name the box shows.
				_selectedPath = branodexFileView1.Path;
			}
		}

		private void branodexFolderView1Select (object sender, FolderViewEventArgs e)
		{
			FOVTreeNode	treenodeFolder = branodexFolderView1.SelectedNode as FOVTreeNode;
			NodeAttributes	uiOnlyAllowedAttributes = NodeAttributes.Directory | NodeAttributes.Folder;
			NodeAttributes	uiFolderAttributes = treenodeFolder.GetAttributes(uiOnlyAllowedAttributes);
			NodeAttributes	uiExtractedAttributes = uiFolderAttributes & uiOnlyAllowedAttributes;
			
			// Uses the same two-bit test as the file pane handler, but here only the display name
			// depends on it.
			if (uiExtractedAttributes.Equals(uiOnlyAllowedAttributes))
			{
				textBoxFolder.Text = treenodeFolder.DisplayName;
			}
			
			// Unlike the file pane handler, this records the tree's path on every selection,
			// including nodes that failed the test.
			_selectedPath = branodexFolderView1.Path;
		}

		private void panelBottomSizeChanged(object sender, System.EventArgs e)
		{
			Size size = textBoxFolder.Size;
			// Stretches the name box to end 8 pixels before the buttons: with the designer layout,
			// 332 - 8 - 64 gives a width of 260.
			size.Width = panelBtns.Left - 8 - textBoxFolder.Left;
			textBoxFolder.Size = size;
		}
		
		#region Public Properties
		[Browsable(true), DefaultValue(true), Category("Behavior")]
		[Description("True if dialog cannot be closed if a valid path is not entered.")]
		public bool CheckValidPath
		{
			get { return _fCheckValidPath; }
			set { _fCheckValidPath = value; }
		}

		public string ExcludePath
		{
			get { return _excludePath; }
			set { _excludePath = value; }
		}

		/// <summary>
		/// A null skin is stored but leaves the current colours and font unchanged; formLoaded also
		/// passes the skin on to the child controls.
		/// </summary>
		[DefaultValue((string)null)]
		public GalveVel GalveVel
		{
			get { return _skin; }
			set
			{
				_skin = value;
				if(_skin!=null)
				{
					this.BackColor = _skin.BackColor;
					this.Font = _skin.TextFont;
					this.ForeColor = _skin.TextColor;
				}
			}
		}

		[Browsable(false), DefaultValue("")]
		public string Path
		{
			get { return _selectedPath; }
			// Sets both the start folder and the returned result, so a dialog cancelled without
			// any selection still reports this value.
			set { _initialPath = _selectedPath = value; }
		}

		/// <summary>
		/// Read only in the Load handler, so changing it after the dialog has loaded has no visible
		/// effect.
		/// </summary>
		[Browsable(true), DefaultValue(true)]
		public bool ShowFilePane
		{
			get { return _fShowFilePane; }
			set { _fShowFilePane = value; }
		}

		[Browsable(true), DefaultValue(false)]
		public bool ShowFiles
		{
			get { return _fShowFiles; }
			set { _fShowFiles = value; }
		}

		[Browsable(false), DefaultValue("")]
		public string TreePath
		{
			get { return _selectedTreePath; }
			set { _selectedTreePath = value; }
		}
		#endregion
	}
}
