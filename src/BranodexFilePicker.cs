/*
 * Runs a modal Windows Forms open-file dialog that browses shell folders through a file view
 * control and returns one or more full file paths. When the form loads, it applies the skin and
 * labels the four shortcut buttons from special-folder PIDLs. It then parses Filter into the
 * file-type combo, moves to the initial directory, and restores the saved column layout and sort.
 * After that, folder-change events push the previous folder's PIDL onto a private back stack
 * unless a flag suppresses it. Clicking items fills the name box, and FileNames rebuilds full
 * paths from that text, the current Path and the selected filter's extensions. On closing, every
 * PIDL still held is freed and the column layout is written to Columns so a caller can hand it
 * back next time.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.ComponentModel.Design;
using SkySoftware.ShComboBoxControl;
using SkySoftware.FileViewControl;
using ListAttributes = SkySoftware.FileViewControl.ItemAttributes;
using ComboAttributes = SkySoftware.ShComboBoxControl.ItemAttributes;

namespace QuasaVan.Tools
{
	/// <summary>
	/// Prompts the user to open files from an Open dialog box.
	/// 
	/// This class acts like the .NET built-in OpenFileDialog, except that this 
	/// class integrates with the QuasaVan skin looks very similar to the native 
	/// windows file picker (default is the new vista file picker).  Additionally 
	/// it may also be docked within a parent control rather than a new window 
	/// (not fully tested).
	/// </summary>
	[ToolboxItem(true)]
	[ToolboxBitmap(typeof(BranodexFilePicker), "Dialogs.BranodexFilePicker.ico")]
	[DesignTimeVisible(true)]
	[Designer(typeof(BranodexFilePickerDesigner))]
	public class BranodexFilePicker : Form
	{
		/// <summary>
		/// Used to store the information about the columns that are shown in 
		/// details view.  This information is used to save the users preference 
		/// for column order and sizing between uses of this control.
		/// 
		/// The <seealso cref="BranodexFilePicker.Columns" /> property may be 
		/// used to get and set the array of elements.
		/// </summary>
		public class ColumnData
		{
			/// <summary>
			/// Width in pixels as read from the file view; SetColumns applies it to the column
			/// whose name matches Name ignoring case.
			/// </summary>
			private int _nWidth = 0;
			private string _strName = "";

			/// <summary>
			/// Constructor.  Sets column name and width.  Information is saved 
			/// between use of this control so the user may not have to modify 
			/// columns again.
			/// </summary>
			/// <param name="name">Column name</param>
			/// <param name="width">Column width</param>
			public ColumnData(string name, int width)
			{
				_strName = name;
				_nWidth = width;
			}
			/// <summary>
			/// Name of the column header.
			/// </summary>
			public string Name
			{
				get
				{
					return _strName;
				}
				set
				{
					_strName = value;
				}
			}
			/// <summary>
			/// Width of the column header.
			/// </summary>
			public int Width
			{
				get
				{
					return _nWidth;
				}
				set
				{
					_nWidth = value;
				}
			}
		}

		#region Designer
		/// <summary>
		/// Forces the source to not allow property "Name" to be modified.
		/// </summary>
		internal class BranodexFilePickerDesigner : System.ComponentModel.Design.ComponentDesigner
		{
			/// <summary>
			/// Hides the NAME property so that the validation that 
			/// it has to be unique is ignored.
			/// </summary>
			protected override void PreFilterProperties(System.Collections.IDictionary properties)
			{
				base.PreFilterProperties(properties);
				// Must do this here because editing NAME in properties can cause issues
				PropertyDescriptor prop = (PropertyDescriptor) properties["Name"];
				// Rebuilds the Name descriptor against the designer type, so the property grid
				// binds it to the private Name property below instead of the form's own Name.
				prop = TypeDescriptor.CreateProperty( typeof( BranodexFilePickerDesigner ), prop );
				properties["Name"] = prop;
			}

			/// <summary>
			/// Get or Sets the name of this component.
			/// </summary>
			private string Name
			{
				get
				{
					// Reads and writes the component's Site name, so it only works while the
					// component is sited on a design surface.
					return this.Component.Site.Name;
				}
				set
				{
					this.Component.Site.Name = value;
				}
			}
		}
		#endregion

		#region Variables
		/// <summary>
		/// One pattern string per filter entry, such as "*.bmp;*.jpg", kept at the same index as
		/// its display name in cbxFileType.Items; null until ExtractFilterList runs.
		/// </summary>
		private ArrayList _alFilters = null;
		/// <summary>
		/// The selected filter split at ';' and trimmed, such as "*.bmp" and "*.jpg";
		/// AppendExtension tries these in this order.
		/// </summary>
		private ArrayList _alFilterTemplates = new ArrayList(10);
		private bool _fAddExtension = true;
		/// <summary>
		/// True only while a back navigation assigns CurrentPIDL, so branodexFileView1_FolderChanged
		/// does not push that move onto the back stack.
		/// </summary>
		private bool _fBackClicked = false;
		private bool _fCheckExists = false;
		/// <summary>
		/// Set once Details has been sorted, so menuDetailsClick applies the default sort only on
		/// the first switch to Details.
		/// </summary>
		private bool _fDetailViewUsed = false;
		/// <summary>
		/// Set when Open is accepted; folder changes after that point are no longer recorded, until
		/// formLoaded clears it for the next showing.
		/// </summary>
		private bool _fFileSelected = false;
		/// <summary>
		/// Lets SelectFilter parse Filter lazily when FilterIndex is set before Filter was ever
		/// assigned.
		/// </summary>
		private bool _fFiltersExtracted = false;
		/// <summary>
		/// True only while a new FilePattern is being applied, so the refresh it causes is not
		/// recorded as navigation.
		/// </summary>
		private bool _fIgnoreFolderChange = false;
		/// <summary>
		/// Stays false until formLoaded has labelled the buttons and parsed the filters; folder
		/// changes before that are ignored.
		/// </summary>
		private bool _fLoaded = false;
		private bool _fUseFileCombo = false;
		/// <summary>
		/// Requested filter index; SelectFilter shows index 0 when this is outside the parsed
		/// filter list.
		/// </summary>
		private int _nFilterIndex = 0;
		/// <summary>
		/// Null means no saved layout exists, so formLoaded captures the current one; otherwise the
		/// layout limits and sizes the columns shown.
		/// </summary>
		private BranodexFilePicker.ColumnData[] _aColumns = null;
		/// <summary>
		/// Drop-down menu for the back button, rebuilt from _alPrevFolder on every drop click.
		/// </summary>
		private BranodexContextMenu _ctxBack = new BranodexContextMenu();
		private GalveVel _skin = new GalveVel();
		/// <summary>
		/// PIDL of the folder now shown. This form owns it: it is freed when replaced by a back
		/// move and in formClosing.
		/// </summary>
		private PIDL _pidlCurFolder = null;
		private SkySoftware.FileViewControl.SortOrders _sortOrder = SortOrders.Ascending;
		/// <summary>
		/// Back stack of owned PIDLs, oldest first, so the most recent folder is always the last
		/// element.
		/// </summary>
		private System.Collections.ArrayList _alPrevFolder = new System.Collections.ArrayList(10);
		private string _strDefaultExt = "";
		private string _strFilter = "All files (*.*)|*.*";
		private string _strInitialDirectory = "";
		/// <summary>
		/// Folder that Path and FileNames prefix to names; set on load and on each folder change,
		/// back moves included.
		/// </summary>
		private string _strPath = "";
		private string _strSortColumnName = "Name";
		#endregion
		#region Controls
		private System.Windows.Forms.ImageList imagesSort;
		private BranodexControlBar branodexControlBar1;
		private BranodexControlBar branodexControlBar2;
		private BranodexButton btnMyNetwork;
		private BranodexButton btnMyDoc;
		private BranodexButton btnMyComputer;
		private BranodexButton btnDesktop;
		private Label label1;
		private BranodexButton btnBack;
		private BranodexButton btnUpLevel;
		private BranodexButton btnNewFolder;
		private BranodexButton btnView;
		private BranodexContextMenu ctxView;
		private MenuCmd menuIcons;
		private MenuCmd menuList;
		private MenuCmd menuDetails;
		private Label label3;
		private Label label2;
		private ComboBox cbxFileType;
		private ComboBox cbxFileName;
		private TextBox txtFileName;
		private BranodexButton btnCancel;
		private BranodexButton btnOpen;
		private Panel panel1;
		private BranodexFileView branodexFileView1;
		private MenuCmd menuSmallIcons;
		private BranodexFolderCombo branodexFolderCombo1;
		private System.ComponentModel.IContainer components;
		#endregion

		/// <summary>
		/// Constructor.
		/// </summary>
		public BranodexFilePicker()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			cbxFileType.SelectedIndexChanged += new EventHandler(cbxFileType_SelectedIndexChanged);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only managed disposal releases the container, which owns imagesSort and ctxView
			// because both were created with this.components.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
				_ctxBack.Dispose();
			}
			base.Dispose( disposing );
		}


		/// <summary>
		/// Builds the layout: a vertical bar of four shortcut buttons on the left, and a top bar
		/// with the folder combo and the back, up, new-folder and view buttons. A bottom panel
		/// holds the name box, type combo and Open/Cancel, and the file view fills the rest. All
		/// event handlers used below are hooked up here.
		/// </summary>
		private void InitializeComponent() 
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(BranodexFilePicker));
			this.imagesSort = new System.Windows.Forms.ImageList(this.components);
			this.branodexControlBar1 = new BranodexControlBar();
			this.btnDesktop = new BranodexButton();
			this.btnMyDoc = new BranodexButton();
			this.btnMyComputer = new BranodexButton();
			this.btnMyNetwork = new BranodexButton();
			this.branodexControlBar2 = new BranodexControlBar();
			this.branodexFolderCombo1 = new BranodexFolderCombo();
			this.btnView = new BranodexButton();
			this.ctxView = new BranodexContextMenu(this.components);
			this.menuIcons = new MenuCmd();
			this.menuSmallIcons = new MenuCmd();
			this.menuList = new MenuCmd();
			this.menuDetails = new MenuCmd();
			this.btnNewFolder = new BranodexButton();
			this.btnUpLevel = new BranodexButton();
			this.btnBack = new BranodexButton();
			this.label1 = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.cbxFileType = new System.Windows.Forms.ComboBox();
			this.cbxFileName = new System.Windows.Forms.ComboBox();
			this.txtFileName = new System.Windows.Forms.TextBox();
			this.btnCancel = new BranodexButton();
			this.btnOpen = new BranodexButton();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.branodexFileView1 = new BranodexFileView();
			((System.ComponentModel.ISupportInitialize)(this.branodexControlBar1)).BeginInit();
			this.branodexControlBar1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.branodexControlBar2)).BeginInit();
			this.branodexControlBar2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.ctxView)).BeginInit();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// imagesSort
			// 
			this.imagesSort.ImageSize = new System.Drawing.Size(10, 9);
			this.imagesSort.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imagesSort.ImageStream")));
			this.imagesSort.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// branodexControlBar1
			// 
			this.branodexControlBar1.AutoPosition = true;
			this.branodexControlBar1.AutoSize = false;
			this.branodexControlBar1.ControlGap = 16;
			this.branodexControlBar1.Controls.Add(this.btnDesktop);
			this.branodexControlBar1.Controls.Add(this.btnMyDoc);
			this.branodexControlBar1.Controls.Add(this.btnMyComputer);
			this.branodexControlBar1.Controls.Add(this.btnMyNetwork);
			this.branodexControlBar1.Dock = System.Windows.Forms.DockStyle.Left;
			this.branodexControlBar1.DropArrowImage = null;
			this.branodexControlBar1.DropMenuIfNeeded = false;
			this.branodexControlBar1.Location = new System.Drawing.Point(0, 40);
			this.branodexControlBar1.Name = "branodexControlBar1";
			this.branodexControlBar1.Orientation = Orientation.Vertical;
			this.branodexControlBar1.Size = new System.Drawing.Size(120, 400);
			this.branodexControlBar1.TabIndex = 0;
			// 
			// btnDesktop
			// 
			this.btnDesktop.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.btnDesktop.BorderColor = System.Drawing.Color.Black;
			this.btnDesktop.DisabledColor = System.Drawing.Color.FromArgb(((System.Byte)(180)), ((System.Byte)(177)), ((System.Byte)(163)));
			this.btnDesktop.DropArrowImage = ((System.Drawing.Image)(resources.GetObject("btnDesktop.DropArrowImage")));
			this.btnDesktop.FlatStyle = BranodexFlatStyle.Popup;
			this.btnDesktop.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F);
			this.btnDesktop.HighlightColor = System.Drawing.Color.LightGray;
			this.btnDesktop.IgnoreDefault = true;
			this.btnDesktop.Image = ((System.Drawing.Image)(resources.GetObject("btnDesktop.Image")));
			this.btnDesktop.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.btnDesktop.Location = new System.Drawing.Point(12, 0);
			this.btnDesktop.Name = "btnDesktop";
			this.btnDesktop.Orientation = Orientation.Vertical;
			this.btnDesktop.Size = new System.Drawing.Size(96, 72);
			this.btnDesktop.Style = BranodexButtonStyle.PushButton;
			this.btnDesktop.TabIndex = 1;
			this.btnDesktop.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.btnDesktop.TextPadding.Bottom = 0;
			this.btnDesktop.TextPadding.Left = 0;
			this.btnDesktop.TextPadding.Right = 0;
			this.btnDesktop.TextPadding.Top = 0;
			this.btnDesktop.Click += new System.EventHandler(this.btnDesktopClick);
			// 
			// btnMyDoc
			// 
			this.btnMyDoc.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.btnMyDoc.BorderColor = System.Drawing.Color.Black;
			this.btnMyDoc.DisabledColor = System.Drawing.Color.FromArgb(((System.Byte)(180)), ((System.Byte)(177)), ((System.Byte)(163)));
			this.btnMyDoc.DropArrowImage = ((System.Drawing.Image)(resources.GetObject("btnMyDoc.DropArrowImage")));
			this.btnMyDoc.FlatStyle = BranodexFlatStyle.Popup;
			this.btnMyDoc.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F);
			this.btnMyDoc.HighlightColor = System.Drawing.Color.LightGray;
			this.btnMyDoc.IgnoreDefault = true;
			this.btnMyDoc.Image = ((System.Drawing.Image)(resources.GetObject("btnMyDoc.Image")));
			this.btnMyDoc.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.btnMyDoc.Location = new System.Drawing.Point(12, 88);
			this.btnMyDoc.Name = "btnMyDoc";
			this.btnMyDoc.Orientation = Orientation.Vertical;
			this.btnMyDoc.Size = new System.Drawing.Size(96, 72);
			this.btnMyDoc.Style = BranodexButtonStyle.PushButton;
			this.btnMyDoc.TabIndex = 2;
			this.btnMyDoc.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.btnMyDoc.TextPadding.Bottom = 0;
			this.btnMyDoc.TextPadding.Left = 0;
			this.btnMyDoc.TextPadding.Right = 0;
			this.btnMyDoc.TextPadding.Top = 0;
			this.btnMyDoc.Click += new System.EventHandler(this.btnMyDocClick);
			// 
			// btnMyComputer
			// 
			this.btnMyComputer.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.btnMyComputer.BorderColor = System.Drawing.Color.Black;
			this.btnMyComputer.DisabledColor = System.Drawing.Color.FromArgb(((System.Byte)(180)), ((System.Byte)(177)), ((System.Byte)(163)));
			this.btnMyComputer.DropArrowImage = ((System.Drawing.Image)(resources.GetObject("btnMyComputer.DropArrowImage")));
			this.btnMyComputer.FlatStyle = BranodexFlatStyle.Popup;
			this.btnMyComputer.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F);
			this.btnMyComputer.HighlightColor = System.Drawing.Color.LightGray;
			this.btnMyComputer.IgnoreDefault = true;
			this.btnMyComputer.Image = ((System.Drawing.Image)(resources.GetObject("btnMyComputer.Image")));
			this.btnMyComputer.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.btnMyComputer.Location = new System.Drawing.Point(12, 176);
			this.btnMyComputer.Name = "btnMyComputer";
			this.btnMyComputer.Orientation = Orientation.Vertical;
			this.btnMyComputer.Size = new System.Drawing.Size(96, 72);
			this.btnMyComputer.Style = BranodexButtonStyle.PushButton;
			this.btnMyComputer.TabIndex = 3;
			this.btnMyComputer.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.btnMyComputer.TextPadding.Bottom = 0;
			this.btnMyComputer.TextPadding.Left = 0;
			this.btnMyComputer.TextPadding.Right = 0;
			this.btnMyComputer.TextPadding.Top = 0;
			this.btnMyComputer.Click += new System.EventHandler(this.btnMyComputerClick);
			// 
			// btnMyNetwork
			// 
			this.btnMyNetwork.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.btnMyNetwork.BorderColor = System.Drawing.Color.Black;
			this.btnMyNetwork.DisabledColor = System.Drawing.Color.FromArgb(((System.Byte)(180)), ((System.Byte)(177)), ((System.Byte)(163)));
			this.btnMyNetwork.DropArrowImage = ((System.Drawing.Image)(resources.GetObject("btnMyNetwork.DropArrowImage")));
			this.btnMyNetwork.FlatStyle = BranodexFlatStyle.Popup;
			this.btnMyNetwork.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F);
			this.btnMyNetwork.HighlightColor = System.Drawing.Color.LightGray;
			this.btnMyNetwork.IgnoreDefault = true;
			this.btnMyNetwork.Image = ((System.Drawing.Image)(resources.GetObject("btnMyNetwork.Image")));
			this.btnMyNetwork.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.btnMyNetwork.Location = new System.Drawing.Point(12, 264);
			this.btnMyNetwork.Name = "btnMyNetwork";
			this.btnMyNetwork.Orientation = Orientation.Vertical;
			this.btnMyNetwork.Size = new System.Drawing.Size(96, 72);
			this.btnMyNetwork.Style = BranodexButtonStyle.PushButton;
			this.btnMyNetwork.TabIndex = 4;
			this.btnMyNetwork.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.btnMyNetwork.TextPadding.Bottom = 0;
			this.btnMyNetwork.TextPadding.Left = 0;
			this.btnMyNetwork.TextPadding.Right = 0;
			this.btnMyNetwork.TextPadding.Top = 0;
			this.btnMyNetwork.Click += new System.EventHandler(this.btnMyNetworkClick);
			// 
			// branodexControlBar2
			// 
			this.branodexControlBar2.AutoPosition = false;
			this.branodexControlBar2.AutoSize = false;
			this.branodexControlBar2.ControlGap = 2;
			this.branodexControlBar2.Controls.Add(this.branodexFolderCombo1);
			this.branodexControlBar2.Controls.Add(this.btnView);
			this.branodexControlBar2.Controls.Add(this.btnNewFolder);
			this.branodexControlBar2.Controls.Add(this.btnUpLevel);
			this.branodexControlBar2.Controls.Add(this.btnBack);
			this.branodexControlBar2.Controls.Add(this.label1);
			this.branodexControlBar2.Dock = System.Windows.Forms.DockStyle.Top;
			this.branodexControlBar2.DropArrowImage = null;
			this.branodexControlBar2.DropMenuIfNeeded = false;
			this.branodexControlBar2.Location = new System.Drawing.Point(0, 0);
			this.branodexControlBar2.Name = "branodexControlBar2";
			this.branodexControlBar2.Size = new System.Drawing.Size(664, 40);
			this.branodexControlBar2.TabIndex = 1;
			// 
			// branodexFolderCombo1
			// 
			this.branodexFolderCombo1.Location = new System.Drawing.Point(156, 8);
			this.branodexFolderCombo1.Name = "branodexFolderCombo1";
			this.branodexFolderCombo1.Size = new System.Drawing.Size(292, 25);
			this.branodexFolderCombo1.TabIndex = 6;
			this.branodexFolderCombo1.Text = "branodexFolderCombo1";
			this.branodexFolderCombo1.SelectionChanged += new SkySoftware.ShComboBoxControl.SelectionChangedHandler(this.branodexFolderCombo1_Changed);
			// 
			// btnView
			// 
			this.btnView.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.btnView.BorderColor = System.Drawing.Color.Black;
			this.btnView.ContextMenuDrop = this.ctxView;
			this.btnView.DisabledColor = System.Drawing.Color.FromArgb(((System.Byte)(180)), ((System.Byte)(177)), ((System.Byte)(163)));
			this.btnView.DropArrowImage = ((System.Drawing.Image)(resources.GetObject("btnView.DropArrowImage")));
			this.btnView.FlatStyle = BranodexFlatStyle.Popup;
			this.btnView.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F);
			this.btnView.HighlightColor = System.Drawing.Color.LightGray;
			this.btnView.Image = ((System.Drawing.Image)(resources.GetObject("btnView.Image")));
			this.btnView.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btnView.Location = new System.Drawing.Point(564, 8);
			this.btnView.Name = "btnView";
			this.btnView.Orientation = Orientation.Vertical;
			this.btnView.Size = new System.Drawing.Size(44, 28);
			this.btnView.Style = BranodexButtonStyle.DropCombo;
			this.btnView.TabIndex = 5;
			this.btnView.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btnView.TextPadding.Bottom = 0;
			this.btnView.TextPadding.Left = 0;
			this.btnView.TextPadding.Right = 0;
			this.btnView.TextPadding.Top = 0;
			this.btnView.ToolTipText = "Change View";
			this.btnView.Click += new System.EventHandler(this.btnViewClick);
			// 
			// ctxView
			// 
			this.ctxView.Location = new System.Drawing.Point(0, 0);
			this.ctxView.MenuCmds.AddRange(new MenuCmd[] {
															 this.menuIcons,
															 this.menuSmallIcons,
															 this.menuList,
															 this.menuDetails});
			this.ctxView.Name = "ctxView";
			this.ctxView.SelectedItem = null;
			this.ctxView.TabIndex = 0;
			// 
			// menuIcons
			// 
			this.menuIcons.LabelBackColor = System.Drawing.SystemColors.Menu;
			this.menuIcons.LabelFont = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
			this.menuIcons.LabelTextColor = System.Drawing.SystemColors.MenuText;
			this.menuIcons.Location = new System.Drawing.Point(219, 17);
			this.menuIcons.Name = "menuIcons";
			this.menuIcons.TabIndex = 0;
			this.menuIcons.Text = "Large Icons";
			this.menuIcons.Click += new System.EventHandler(this.menuIconsClick);
			// 
			// menuSmallIcons
			// 
			this.menuSmallIcons.LabelBackColor = System.Drawing.SystemColors.Menu;
			this.menuSmallIcons.LabelFont = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
			this.menuSmallIcons.LabelTextColor = System.Drawing.Color.MidnightBlue;
			this.menuSmallIcons.Location = new System.Drawing.Point(336, 17);
			this.menuSmallIcons.Name = "menuSmallIcons";
			this.menuSmallIcons.TabIndex = 0;
			this.menuSmallIcons.Text = "Small Icons";
			this.menuSmallIcons.Click += new System.EventHandler(this.menuSmallIconsClick);
			// 
			// menuList
			// 
			this.menuList.Checked = false;
			this.menuList.LabelBackColor = System.Drawing.SystemColors.Menu;
			this.menuList.LabelFont = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
			this.menuList.LabelTextColor = System.Drawing.SystemColors.MenuText;
			this.menuList.Location = new System.Drawing.Point(114, 17);
			this.menuList.Name = "menuList";
			this.menuList.TabIndex = 0;
			this.menuList.Text = "List";
			this.menuList.Click += new System.EventHandler(this.menuListClick);
			// 
			// menuDetails
			// 
			this.menuDetails.Checked = true;
			this.menuDetails.LabelBackColor = System.Drawing.SystemColors.Menu;
			this.menuDetails.LabelFont = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
			this.menuDetails.LabelTextColor = System.Drawing.SystemColors.MenuText;
			this.menuDetails.Location = new System.Drawing.Point(585, 17);
			this.menuDetails.Name = "menuDetails";
			this.menuDetails.TabIndex = 0;
			this.menuDetails.Text = "Details";
			this.menuDetails.Click += new System.EventHandler(this.menuDetailsClick);
			// 
			// btnNewFolder
			// 
			this.btnNewFolder.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.btnNewFolder.BorderColor = System.Drawing.Color.Black;
			this.btnNewFolder.DisabledColor = System.Drawing.Color.FromArgb(((System.Byte)(180)), ((System.Byte)(177)), ((System.Byte)(163)));
			this.btnNewFolder.DropArrowImage = ((System.Drawing.Image)(resources.GetObject("btnNewFolder.DropArrowImage")));
			this.btnNewFolder.FlatStyle = BranodexFlatStyle.Popup;
			this.btnNewFolder.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F);
			this.btnNewFolder.HighlightColor = System.Drawing.Color.LightGray;
			this.btnNewFolder.Image = ((System.Drawing.Image)(resources.GetObject("btnNewFolder.Image")));
			this.btnNewFolder.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btnNewFolder.Location = new System.Drawing.Point(536, 8);
			this.btnNewFolder.Name = "btnNewFolder";
			this.btnNewFolder.Orientation = Orientation.Vertical;
			this.btnNewFolder.Size = new System.Drawing.Size(28, 28);
			this.btnNewFolder.Style = BranodexButtonStyle.PushButton;
			this.btnNewFolder.TabIndex = 0;
			this.btnNewFolder.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btnNewFolder.TextPadding.Bottom = 0;
			this.btnNewFolder.TextPadding.Left = 0;
			this.btnNewFolder.TextPadding.Right = 0;
			this.btnNewFolder.TextPadding.Top = 0;
			this.btnNewFolder.ToolTipText = "New Folder";
			this.btnNewFolder.Click += new System.EventHandler(this.btnNewFolderClick);
			// 
			// btnUpLevel
			// 
			this.btnUpLevel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.btnUpLevel.BorderColor = System.Drawing.Color.Black;
			this.btnUpLevel.DisabledColor = System.Drawing.Color.FromArgb(((System.Byte)(180)), ((System.Byte)(177)), ((System.Byte)(163)));
			this.btnUpLevel.DropArrowImage = ((System.Drawing.Image)(resources.GetObject("btnUpLevel.DropArrowImage")));
			this.btnUpLevel.FlatStyle = BranodexFlatStyle.Popup;
			this.btnUpLevel.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F);
			this.btnUpLevel.HighlightColor = System.Drawing.Color.LightGray;
			this.btnUpLevel.Image = ((System.Drawing.Image)(resources.GetObject("btnUpLevel.Image")));
			this.btnUpLevel.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btnUpLevel.Location = new System.Drawing.Point(508, 8);
			this.btnUpLevel.Name = "btnUpLevel";
			this.btnUpLevel.Orientation = Orientation.Vertical;
			this.btnUpLevel.Size = new System.Drawing.Size(28, 28);
			this.btnUpLevel.Style = BranodexButtonStyle.PushButton;
			this.btnUpLevel.TabIndex = 4;
			this.btnUpLevel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btnUpLevel.TextPadding.Bottom = 0;
			this.btnUpLevel.TextPadding.Left = 0;
			this.btnUpLevel.TextPadding.Right = 0;
			this.btnUpLevel.TextPadding.Top = 0;
			this.btnUpLevel.ToolTipText = "Up Folder";
			this.btnUpLevel.Click += new System.EventHandler(this.btnUpLevelClick);
			// 
			// btnBack
			// 
			this.btnBack.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.btnBack.BorderColor = System.Drawing.Color.Black;
			this.btnBack.DisabledColor = System.Drawing.Color.FromArgb(((System.Byte)(180)), ((System.Byte)(177)), ((System.Byte)(163)));
			this.btnBack.DropArrowImage = ((System.Drawing.Image)(resources.GetObject("btnBack.DropArrowImage")));
			this.btnBack.Enabled = false;
			this.btnBack.FlatStyle = BranodexFlatStyle.Popup;
			this.btnBack.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F);
			this.btnBack.HighlightColor = System.Drawing.Color.LightGray;
			this.btnBack.Image = ((System.Drawing.Image)(resources.GetObject("btnBack.Image")));
			this.btnBack.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btnBack.Location = new System.Drawing.Point(456, 8);
			this.btnBack.Name = "btnBack";
			this.btnBack.Orientation = Orientation.Vertical;
			this.btnBack.Size = new System.Drawing.Size(43, 28);
			this.btnBack.Style = BranodexButtonStyle.DropCombo;
			this.btnBack.TabIndex = 3;
			this.btnBack.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btnBack.TextPadding.Bottom = 0;
			this.btnBack.TextPadding.Left = 0;
			this.btnBack.TextPadding.Right = 0;
			this.btnBack.TextPadding.Top = 0;
			this.btnBack.ToolTipText = "Back";
			this.btnBack.Click += new System.EventHandler(this.btnBackClick);
			this.btnBack.DropClick += new System.EventHandler(this.btnBackDropClick);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(80, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(64, 23);
			this.label1.TabIndex = 1;
			this.label1.Text = "Look &in:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.cbxFileType);
			this.panel1.Controls.Add(this.cbxFileName);
			this.panel1.Controls.Add(this.txtFileName);
			this.panel1.Controls.Add(this.btnCancel);
			this.panel1.Controls.Add(this.btnOpen);
			this.panel1.Controls.Add(this.label3);
			this.panel1.Controls.Add(this.label2);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel1.Location = new System.Drawing.Point(120, 340);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(544, 100);
			this.panel1.TabIndex = 2;
			// 
			// cbxFileType
			// 
			this.cbxFileType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbxFileType.Location = new System.Drawing.Point(124, 48);
			this.cbxFileType.Name = "cbxFileType";
			this.cbxFileType.Size = new System.Drawing.Size(300, 24);
			this.cbxFileType.TabIndex = 6;
			this.cbxFileType.SelectedIndexChanged += new System.EventHandler(this.cbxFileType_SelectedIndexChanged);
			// 
			// cbxFileName
			// 
			this.cbxFileName.Location = new System.Drawing.Point(124, 12);
			this.cbxFileName.Name = "cbxFileName";
			this.cbxFileName.Size = new System.Drawing.Size(300, 24);
			this.cbxFileName.TabIndex = 5;
			this.cbxFileName.Visible = false;
			// 
			// txtFileName
			// 
			this.txtFileName.Location = new System.Drawing.Point(124, 12);
			this.txtFileName.Name = "txtFileName";
			this.txtFileName.Size = new System.Drawing.Size(300, 22);
			this.txtFileName.TabIndex = 4;
			this.txtFileName.Text = "";
			this.txtFileName.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtFileNameKeyPress);
			// 
			// btnCancel
			// 
			this.btnCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.btnCancel.BorderColor = System.Drawing.Color.Black;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.DisabledColor = System.Drawing.Color.FromArgb(((System.Byte)(180)), ((System.Byte)(177)), ((System.Byte)(163)));
			this.btnCancel.DropArrowImage = ((System.Drawing.Image)(resources.GetObject("btnCancel.DropArrowImage")));
			this.btnCancel.FlatStyle = BranodexFlatStyle.ThreeD;
			this.btnCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F);
			this.btnCancel.HighlightColor = System.Drawing.Color.LightGray;
			this.btnCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btnCancel.Location = new System.Drawing.Point(452, 48);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Orientation = Orientation.Vertical;
			this.btnCancel.Size = new System.Drawing.Size(88, 28);
			this.btnCancel.Style = BranodexButtonStyle.PushButton;
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btnCancel.TextPadding.Bottom = 0;
			this.btnCancel.TextPadding.Left = 0;
			this.btnCancel.TextPadding.Right = 0;
			this.btnCancel.TextPadding.Top = 0;
			// 
			// btnOpen
			// 
			this.btnOpen.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.btnOpen.BorderColor = System.Drawing.Color.Black;
			this.btnOpen.DisabledColor = System.Drawing.Color.FromArgb(((System.Byte)(180)), ((System.Byte)(177)), ((System.Byte)(163)));
			this.btnOpen.DropArrowImage = ((System.Drawing.Image)(resources.GetObject("btnOpen.DropArrowImage")));
			this.btnOpen.FlatStyle = BranodexFlatStyle.ThreeD;
			this.btnOpen.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F);
			this.btnOpen.HighlightColor = System.Drawing.Color.LightGray;
			this.btnOpen.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btnOpen.Location = new System.Drawing.Point(452, 12);
			this.btnOpen.Name = "btnOpen";
			this.btnOpen.Orientation = Orientation.Vertical;
			this.btnOpen.Size = new System.Drawing.Size(88, 28);
			this.btnOpen.Style = BranodexButtonStyle.PushButton;
			this.btnOpen.TabIndex = 2;
			this.btnOpen.Text = "&Open";
			this.btnOpen.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btnOpen.TextPadding.Bottom = 0;
			this.btnOpen.TextPadding.Left = 0;
			this.btnOpen.TextPadding.Right = 0;
			this.btnOpen.TextPadding.Top = 0;
			this.btnOpen.Click += new System.EventHandler(this.btnOpenClick);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(12, 48);
			this.label3.Name = "label3";
			this.label3.TabIndex = 1;
			this.label3.Text = "Files of &type:";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(12, 12);
			this.label2.Name = "label2";
			this.label2.TabIndex = 0;
			this.label2.Text = "File &name:";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// branodexFileView1
			// 
			this.branodexFileView1.AllowFileExecution = false;
			this.branodexFileView1.AllowZipFolders = true;
			this.branodexFileView1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.branodexFileView1.FullRowSelect = true;
			this.branodexFileView1.Location = new System.Drawing.Point(120, 40);
			this.branodexFileView1.Name = "branodexFileView1";
			this.branodexFileView1.Size = new System.Drawing.Size(544, 300);
			this.branodexFileView1.TabIndex = 3;
			this.branodexFileView1.Text = "branodexFileView1";
			this.branodexFileView1.ViewStyle = SkySoftware.FileViewControl.ViewStyles.Detailed;
			this.branodexFileView1.CurrentFolderChanged += new SkySoftware.FileViewControl.CurrentFolderChangedEventHandler(this.branodexFileView1_FolderChanged);
			this.branodexFileView1.AfterSelectionChange += new SkySoftware.FileViewControl.AfterSelectionChangeEventHandler(this.branodexFileView1_AfterSelectionChange);
			this.branodexFileView1.ItemDblClick += new SkySoftware.FileViewControl.ItemDblClickEventHandler(this.branodexFileView1_ItemDblClick);
			this.branodexFileView1.BeforeColumnAdd += new SkySoftware.FileViewControl.BeforeColumnAddEventHandler(this.branodexFileView1_BeforeColumAdd);
			this.branodexFileView1.ItemClick += new SkySoftware.FileViewControl.ItemClickEventHandler(this.branodexFileView1_ItemClick);
			// 
			// BranodexFilePicker
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.ClientSize = new System.Drawing.Size(664, 440);
			this.Controls.Add(this.branodexFileView1);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.branodexControlBar1);
			this.Controls.Add(this.branodexControlBar2);
			this.Name = "BranodexFilePicker";
			this.Text = "Open File";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.formClosing);
			this.Load += new System.EventHandler(this.formLoaded);
			((System.ComponentModel.ISupportInitialize)(this.branodexControlBar1)).EndInit();
			this.branodexControlBar1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.branodexControlBar2)).EndInit();
			this.branodexControlBar2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.ctxView)).EndInit();
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#region Properties
		/// <summary>
		/// true indicates that the BranodexFilePicker will attempt to add a file 
		/// extension if one not entered by user.
		/// </summary>
		[Category("Behavior"), Browsable(true),
		DefaultValue(true),
		Description("True indicates that the BranodexFilePicker will attempt to add a file extension if one not entered by user.")]
		public bool AddExtension
		{
			get
			{
				return _fAddExtension;
			}
			set
			{
				_fAddExtension = value;
			}
		}
		/// <summary>
		/// true indicates that the BranodexFilePicker will check to see if the file 
		/// exists before exiting.  If checked, this will restrict user to 
		/// selecting a file and will not allow for file extension to be 
		/// appended if {see ="BranodexFilePicker.DefaultExt"} is set and 
		/// {see ="BranodexFilePicker.AddExtension"} is set to true.
		/// 
		/// If AddExtension is true and {see ="BranodexFilePicker.DefaultExt"} 
		/// exists a for a filter, then this value will be used to find the file 
		/// extension (for example if DefaultExt is "txt" and no selection is 
		/// made exception, could be thrown if this value is set to true and no 
		/// *.txt file exists.
		/// </summary>
		[Category("Behavior"), Browsable(true),
		Description("true indicates that the BranodexFilePicker will check to see if the file exists before exiting."),
		DefaultValue(false)]
		public bool CheckFileExists
		{
			get
			{
				return _fCheckExists;
			}
			set
			{
				_fCheckExists = value;
			}
		}
		/// <summary>
		/// Gets or sets info about columns when viewing content in details view.
		/// Columns are saved between uses of this control so each user has its 
		/// own settings.  This information may be used to set a user 
		/// preference and restore it between uses by this application.
		/// </summary>
		[Browsable(false)]
		public BranodexFilePicker.ColumnData[] Columns
		{
			get
			{
				return _aColumns;
			}
			set
			{
				_aColumns = value;
			}
		}
		/// <summary>
		/// Gets or sets the extension to be appended if AddExtension is true 
		/// (exception if CheckFileExists is true & some filter ext makes a 
		/// valid file.)
		/// </summary>
		[Category("Behavior"), Browsable(true),
		Description("Gets or sets the extension to be appended if AddExtension is true (exception if CheckFileExists is true & some filter ext makes a valid file.)"),
		DefaultValue("")]
		public string DefaultExt
		{
			get
			{
				return _strDefaultExt;
			}
			set
			{
				// Trims and strips every leading dot, so " ..txt " is stored as "txt";
				// AppendExtension adds exactly one dot back.
				_strDefaultExt = value.Trim();
				while(_strDefaultExt.StartsWith("."))
					_strDefaultExt = _strDefaultExt.Remove(0,1);
			}
		}
		/// <summary>
		/// Always false.
		/// </summary>
		public bool DereferenceLinks
		{
			get
			{
				return false;
			}
			set
			{
			}
		}
		/// <summary>
		/// Read only property considers AddExtension property and returns just the filename.
		/// </summary>
		[Browsable(false)]
		public string DisplayName
		{
			get
			{
				// Takes the first entry of FileNames and keeps only the text after its last
				// directory separator, so "C:\Docs\a.txt" gives "a.txt".
				string strFileName = this.FileName;
				if(strFileName.Equals(""))
					return "";
				else
				{
					int nIndex = strFileName.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
					if(nIndex >= 0 && strFileName.Length > 1)
						strFileName = strFileName.Substring(nIndex+1);

					return strFileName;
				}
			}
		}

		/// <summary>
		/// File name that appears in the File Name box (no path).Get takes into 
		/// consideration AddExtension and includes path.
		/// </summary>
		[Browsable(true), Category("Appearance"), DefaultValue("Open"),
		Description("File name that appears in the File Name box (no path). Get takes into consideration AddExtension and includes path.")]
		public string FileName
		{
			get
			{
				// Returns the first full path, with extension handling applied; returns "" only
				// when quoted text in the name box yields no matches.
				string[] aNames = this.FileNames;
				if(aNames.Length == 0)
					return "";
				else
					return aNames[0];
			}
			set
			{
				// Splits at the last directory separator: "C:\Docs\a.txt" sets InitialDirectory to
				// "C:\Docs" and the box to "a.txt". A trailing separator leaves the box empty. A value
				// without a separator only changes the box.
				int nIndex = value.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
				if(nIndex >= 0)
				{
					this.InitialDirectory = value.Substring(0,nIndex);
					if(value.Length > nIndex + 1)
						this.txtFileName.Text = value.Substring(nIndex+1);
					else
						this.txtFileName.Text = "";

				}
				else
					this.txtFileName.Text = value;
			}
		}
		/// <summary>
		/// An array of all selected files (full paths).
		/// </summary>
		public string[] FileNames
		{
			get
			{
				// The name box holds either one bare name or, after a multi-selection, a list of
				// quoted names; both forms are turned into full paths here.
				string strFile = this.txtFileName.Text.Trim();
				// Matches a double quote, one or more characters that are not ? * : backslash or
				// quote, a closing quote, and any trailing whitespace.
				Regex objReg = new Regex("\\\"[^?*:\\\\\\\"]+\\\"\\s*");

				// Without any quote the whole trimmed text is treated as a single name, so one
				// path is always returned.
				if(strFile.IndexOf('"') < 0)
				{
					string[] strRet = new string[1];
					strRet[0] = this.Path + this.AppendExtension(strFile);
					return strRet;
				}
				MatchCollection matches = objReg.Matches(strFile);

				// Text with quotes that form no complete match, such as a lone quote, gives an
				// empty array.
				if(matches.Count<1)
					return new string[0];

				string[] oRet = new string[matches.Count];
				int iNext = 0;
				string strRep;
				foreach(Match oMatch in objReg.Matches(strFile))
				{
					// Worked trace: the match "\"a b\" " has length 6. Substring from Index+1 with
					// length 5 gives "a b\" ", Trim gives "a b\"", and removing the last character
					// leaves "a b".
					strRep = strFile.Substring(oMatch.Index+1,oMatch.Length-1);
					strRep = strRep.Trim();
					strRep = strRep.Remove(strRep.Length-1,1);
					oRet[iNext++] = this.Path + this.AppendExtension(strRep);
				}
				return oRet;
			}
		}

		/// <summary>
		/// Set this to "" to clear filter.
		/// 
		/// Format of the filter is: 
		/// 
		/// "Image Files (*.bmp;*.jpg;*.tiff)|*.bmp;*.jpg;*.tiff"
		/// 
		/// There may be more than 1 filter in string, separated by '|'.
		/// </summary>
		[Browsable(true), Category("Behavior"), DefaultValue("All files (*.*)|*.*"),
		Description("Gets or sets the current file name filter string, such as Image Files (*.bmp;*.jpg)|*.bmp;*.jpg")]
		public string Filter
		{
			get
			{
				return _strFilter;
			}
			set
			{
				// Assigning the same string does nothing; any other value is re-parsed into the
				// combo and the current FilterIndex is selected again.
				if(_strFilter.Equals(value))
					return;	// Already same value
				else
					_strFilter = value;

				this.ExtractFilterList(true);
			}
		}
		/// <summary>
		/// Gets or sets the index of the current filter to be used.
		/// </summary>
		[Browsable(true), Category("Behavior"), DefaultValue(0),
		Description("Gets or sets the index of the current filter to be used.")]
		public int FilterIndex
		{
			get
			{
				return _nFilterIndex;
			}
			set
			{
				// Setting SelectedIndex inside SelectFilter raises
				// cbxFileType_SelectedIndexChanged, which applies the new pattern to the view.
				if(_nFilterIndex.Equals(value))
					return;
				else
					_nFilterIndex = (int)value;

				this.SelectFilter();
			}
		}
		/// <summary>
		/// The initial file system directory displayed by the BranodexFilePicker.
		/// </summary>
		[Browsable(true), Category("Behavior"), DefaultValue(""),
		Description("The initial file system directory displayed by the BranodexFilePicker.")]
		public string InitialDirectory
		{
			get
			{
				return _strInitialDirectory;
			}
			set
			{
				// Only stored here; formLoaded reads it once, so a change made after loading does
				// not move the view.
				if(_strInitialDirectory.Equals(value))
					return;
				else
					_strInitialDirectory = value;
			}
		}
		/// <summary>
		/// Gets or sets the quasavan skin to be used for controls in this component.
		/// </summary>
		[DefaultValue(null)]
		public GalveVel GalveVel
		{
			get
			{
				return _skin;
			}
			set
			{
				// Copies colors and font onto the form at once; formLoaded later pushes the skin
				// to the child controls.
				_skin = value;

				if(_skin != null)
				{
					this.BackColor = _skin.BackColor;
					this.Font = _skin.TextFont;
					this.ForeColor = _skin. TextColor;
				}
			}
		}
		/// <summary>
		/// True if the BranodexFilePicker allows multiple files to be selected.
		/// </summary>
		[Browsable(true), Category("Behavior"), DefaultValue(false),
		Description("true indicates that the BranodexFilePicker allows multiple files to be selected.")]
		public bool Multiselect
		{
			get
			{
				return this.branodexFileView1.AllowMultipleSelection;
			}
			set
			{
				this.branodexFileView1.AllowMultipleSelection = value;
			}
		}
		/// <summary>
		/// Sets or gets the text that will appear on the Open button.
		/// </summary>
		[Browsable(true), Category("Appearance"), DefaultValue("Open"),
		Description("Text that will appear on the Open button.")]
		public string OpenButtonText
		{
			get
			{
				return this.btnOpen.Text;
			}
			set
			{
				this.btnOpen.Text = value;
			}
		}
		/// <summary>
		/// Read only property, changing this will have no effect.  Always a 
		/// path that ends in a directory separator.
		/// </summary>
		public string Path
		{
			get
			{
				// Adds a trailing directory separator when missing, so "C:\Docs" becomes "C:\Docs\".
				// An empty folder stays "", and FileNames then returns bare names.
				string strPath = this._strPath;

				if(strPath.Length > 0 && strPath[strPath.Length-1] != System.IO.Path.DirectorySeparatorChar)
					strPath += System.IO.Path.DirectorySeparatorChar;

				return strPath;
			}
		}
		/// <summary>
		/// Always false.
		/// </summary>
		public bool ReadOnlyChecked
		{
			get
			{
				return false;
			}
			set
			{
			}
		}
		/// <summary>
		/// Always true.  Current directory is always kept as current.
		/// </summary>
		public bool RestoreDirectory
		{
			// The getter is fixed at true and the setter discards its value, like the other
			// constant properties here.
			get
			{
				return true;
			}
			set
			{
			}
		}
		/// <summary>
		/// Always False.  Property not used.
		/// </summary>
		public bool ShowHelp
		{
			get
			{
				return false;
			}
			set
			{
			}
		}
		/// <summary>
		/// Always false.
		/// </summary>
		public bool ShowReadOnly
		{
			get
			{
				return false;
			}
			set
			{
			}
		}
		/// <summary>
		/// The name of the default column used to sort the display.
		/// </summary>
		public string SortColumn
		{
			get
			{
				return _strSortColumnName;
			}
			set
			{
				_strSortColumnName = value;
			}
		}
		/// <summary>
		/// Sort order for the items (ascending, descending).
		/// </summary>
		public SortOrders SortOrder
		{
			get
			{
				return _sortOrder;
			}
			set
			{
				_sortOrder = value;
			}
		}
		/// <summary>
		/// Gets or sets the text that will appear on the title bar of this dialog.
		/// </summary>
		[Browsable(true), Category("Appearance"), DefaultValue("Open File"),
		Description("Text that will appear on the title bar of this dialog.")]
		public string Title
		{
			get
			{
				return this.Text;
			}
			set
			{
				this.Text = value;
			}
		}
		/// <summary>
		/// Indicates that a dropdown should be present near the filename box to show some of the last files opened.
		/// </summary>
		[Browsable(true), Category("Appearance"), DefaultValue(false),
		Description("Set to true if the File Name box should be a combobox which can display some choices for the user.")]
		public bool UseFileCombo
		{
			get
			{
				return _fUseFileCombo;
			}
			set
			{
				// Both controls sit at the same spot in the panel; only one is visible at a time.
				if(this._fUseFileCombo != value)
				{
					_fUseFileCombo = value;

					this.txtFileName.Visible = !this._fUseFileCombo;
					this.cbxFileName.Visible = this._fUseFileCombo;
				}
			}
		}
		/// <summary>
		/// True if an error is thrown if the user enters an invalid filename to 
		/// be saved.  Always False for BranodexFilePicker as only file open uses 
		/// this dialog to open existing files (only invalid save filename is 
		/// one with invalid characters).
		/// </summary>
		public bool ValidateNames
		{
			get
			{
				return false;
			}
			set
			{
			}
		}
		/// <summary>
		/// Gets or sets the view style for the branodexFileView1 control.
		/// </summary>
		[Browsable(true), Category("Appearance"), DefaultValue(System.Windows.Forms.View.List),
		Description("View to be used in the list box area of the form. Default is View.List.")]
		public ViewStyles View
		{
			get
			{
				return this.branodexFileView1.ViewStyle;
			}
			set
			{
				this.branodexFileView1.ViewStyle = value;
			}
		}
		#endregion

		#region Functions

		/// <summary>
		/// Appends an appropriate extension if needed based on the file 
		/// pattern and returns result as string.
		/// </summary>
		/// <param name="strName">File name (without path)</param>
		/// <returns>File name appended extension if needed.</returns>
		private string AppendExtension(string strName)
		{
			// A name with any dot in it, or AddExtension false, is returned unchanged, so "a.b"
			// never gets a second extension.
			if(strName.IndexOf('.') >= 0 || this.AddExtension == false)
				return strName;

			foreach(string strFilter in _alFilterTemplates)
			{
				// Templates without a dot are skipped; "*.txt" yields ".txt" from its first dot
				// onward.
				int dotIndex = strFilter.IndexOf('.');
				if(dotIndex >= 0)
				{
					// With CheckFileExists false, the first dotted template without a wildcard in
					// its extension wins, so "report" with "*.txt;*.log" gives "report.txt" and
					// "*.*" is passed over. With CheckFileExists true, only a template whose file
					// exists in Path wins, and templates whose FileInfo construction throws are
					// skipped.
					string strExt = strFilter.Substring(dotIndex);
					if(strExt.IndexOfAny(new char[]{'*', '?'}) >= 0)
						continue;
					try 
					{
						FileInfo objFile = new FileInfo(this.Path + strName + strExt);
						if(this.CheckFileExists == false || objFile.Exists)
						{
							return strName + strExt;
						}
					}
					catch
					{
					}
				}
			}

			// Fallback when no template applies: "report" with DefaultExt "txt" gives
			// "report.txt"; an empty DefaultExt leaves the name bare.
			if(this.DefaultExt.Equals(""))
				return strName;
			else
				return strName + "." + this.DefaultExt;
		}
		/// <summary>
		/// Parses Filter as alternating name|pattern pairs. For "Text (*.txt)|*.txt|All (*.*)|*.*"
		/// it adds "Text (*.txt)" with pattern "*.txt", then "All (*.*)" with "*.*". A string with
		/// no '|' at all becomes one entry with an empty name.
		/// </summary>
		private void ExtractFilterList(bool fSelect)
		{
			// Set first, so that SelectFilter, called at the end, does not parse again.
			_fFiltersExtracted = true;
			_alFilters = new ArrayList(10);
			this.cbxFileType.Items.Clear();

			int iIndex;
			string strTempFilter = this._strFilter, strFilterName = "", strFilter = "";

			while(!strTempFilter.Equals(""))
			{
				iIndex = strTempFilter.IndexOf('|');
				if(iIndex >= 0)
				{
					strFilterName = strTempFilter.Substring(0,iIndex);
					// A name followed by a final '|' and nothing else ends parsing without adding
					// that entry.
					if(iIndex >= strTempFilter.Length-1)
						break;

					strTempFilter = strTempFilter.Substring(iIndex+1);
				}

				iIndex = strTempFilter.IndexOf('|');
				if(iIndex < 0)
				{
					strFilter = strTempFilter;
				}
				else
				{
					strFilter = strTempFilter.Substring(0,iIndex);
				}

				_alFilters.Add(strFilter);
				this.cbxFileType.Items.Add(strFilterName);

				// Parsing ends when no separator follows the pattern or the string ends in '|'.
				if(iIndex < 0 || iIndex >= strTempFilter.Length-1)
					break;
				else
					strTempFilter = strTempFilter.Substring(iIndex+1);
			}

			if(fSelect)
				SelectFilter();
		}
		private void FillList()
		{
			this.branodexFileView1.RefreshView();
		}
		private bool IsFile(ListItem li)
		{
			// Asks the item only for these flag bits; the tests below look at nothing else.
			ListAttributes objCheck = ListAttributes.HasSubFolder | ListAttributes.FileSystem |
				ListAttributes.Folder | ListAttributes.Stream;
			ListAttributes objValue = li.GetAttributes(objCheck);

			// Not a file system object, not a file.
			if((int)(objValue & ListAttributes.FileSystem) != (int)ListAttributes.FileSystem)
				return false;

			// XP or higher has a reliable test for folders that isn't too slow.
			if(Environment.OSVersion.Version.Major > 5 ||
				(Environment.OSVersion.Version.Major == 5 && Environment.OSVersion.Version.Minor >= 1) )
			{
				// A folder that is also a stream (e.g. a zip file) is a file.
				if((int)(objValue & ListAttributes.Folder) == (int)ListAttributes.Folder &&
					(int)(objValue & ListAttributes.Stream) == (int)ListAttributes.Stream)
					return true;
			}

			// Try own checks
			DirectoryInfo d = new DirectoryInfo(li.Path);

			// Ordinary file-system items are decided by the on-disk Directory attribute: a plain
			// file returns true and a normal folder false.
			return ((int)(d.Attributes & FileAttributes.Directory)) != (int)FileAttributes.Directory;
		}
		private bool IsFolder(ListItem li)
		{
			// Same test as IsFile for folders: the HasSubFolder flag is trusted, and otherwise the
			// disk attributes decide.
			ListAttributes objCheck = ListAttributes.HasSubFolder | ListAttributes.FileSystem |
				ListAttributes.Folder;
			ListAttributes objValue = li.GetAttributes(objCheck);

			// Not a file system object, not a folder
			if((int)(objValue & ListAttributes.FileSystem) != (int)ListAttributes.FileSystem)
				return false;

			// Not a folder object, not a folder
			if((int)(objValue & ListAttributes.Folder) != (int)ListAttributes.Folder)
				return false;

			// Has subfolders, must be a folder.
			if((int)(objValue & ListAttributes.HasSubFolder) == (int)ListAttributes.HasSubFolder)
				return true;

			// Verify based on disk contents as Windows pidls are not always reliable.
			DirectoryInfo d = new DirectoryInfo(li.Path);

			return ((int)(d.Attributes & FileAttributes.Directory)) == (int)FileAttributes.Directory;
		}
		/// <summary>
		/// Same logic as the list-item overload, using the folder combo's own attribute enum.
		/// </summary>
		private bool IsFolder(ComboBoxItem cbi)
		{
			ComboAttributes objCheck = ComboAttributes.HasSubFolder | ComboAttributes.FileSystem |
				ComboAttributes.Folder;
			ComboAttributes objValue = cbi.GetAttributes(objCheck);

			// Not a file system object, not a folder
			if((int)(objValue & ComboAttributes.FileSystem) != (int)ComboAttributes.FileSystem)
				return false;

			// Not a folder object, not a folder
			if((int)(objValue & ComboAttributes.Folder) != (int)ComboAttributes.Folder)
				return false;

			// Has subfolders, must be a folder.
			if((int)(objValue & ComboAttributes.HasSubFolder) == (int)ComboAttributes.HasSubFolder)
				return true;

			// Verify based on disk contents as Windows pidls are not always reliable.
			DirectoryInfo d = new DirectoryInfo(cbi.Path);

			return ((int)(d.Attributes & FileAttributes.Directory)) == (int)FileAttributes.Directory;
		}
		/// <summary>
		/// Only in Details does the view have columns to read; _aColumns is replaced with every
		/// current column's name and width. It runs before each view switch, on closing, and on
		/// load when nothing was saved.
		/// </summary>
		private void SaveColumns()
		{
			if(this.branodexFileView1.ViewStyle != ViewStyles.Detailed)
				return;

			_aColumns = new ColumnData[this.branodexFileView1.ColumnCount];

			for(int c=0;c<this.branodexFileView1.ColumnCount;c++)
			{
				ColumnData obj = new ColumnData(
					this.branodexFileView1.GetColumnName("", c),
					this.branodexFileView1.GetColumnWidth("", c));
				_aColumns[c] = obj;
			}
		}
		private void SelectFilter()
		{
			if(!_fFiltersExtracted)
				ExtractFilterList(false);

			// An empty Filter leaves the combo empty, and nothing is selected.
			if(this._alFilters.Count == 0)
				return;

			int nFilter = 0;
			if(this._nFilterIndex < _alFilters.Count && this._nFilterIndex >= 0)
				nFilter = _nFilterIndex;

			// Assigning the index raises cbxFileType_SelectedIndexChanged, which sets the view's
			// FilePattern.
			cbxFileType.SelectedIndex = nFilter;
		}
		/// <summary>
		/// For each column now in the view, looks up a saved entry with the same name, ignoring
		/// case, and applies its saved width.
		/// </summary>
		private void SetColumns()
		{
			if(this.branodexFileView1.ViewStyle != ViewStyles.Detailed || _aColumns.Length == 0)
				return;

			for(int c=0;c<this.branodexFileView1.ColumnCount;c++)
			{
				ColumnData obj = new ColumnData(
					this.branodexFileView1.GetColumnName("", c),
					this.branodexFileView1.GetColumnWidth("", c));

				for(int i=0;i<_aColumns.Length;i++)
					if(_aColumns[i].Name.ToLower().Equals(obj.Name.ToLower()))
						this.branodexFileView1.SetColumnWidth(obj.Name, i, _aColumns[i].Width);
			}
		}
		/// <summary>
		/// Sorting is only possible in Details; marking _fDetailViewUsed stops menuDetailsClick
		/// from resetting a sort the user changed.
		/// </summary>
		private void SetSortColumn()
		{
			if(this.branodexFileView1.ViewStyle == SkySoftware.FileViewControl.ViewStyles.Detailed)
			{
				this.branodexFileView1.SortByColumn(this._strSortColumnName, 0, this._sortOrder);
				_fDetailViewUsed = true;
			}
		}
		private void txtFileNameKeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// formLoaded disables Open when the box starts empty, so any typing enables it again.
			this.btnOpen.Enabled = true;
		}

		/// <summary>
		/// Enables / Disables the up a level button as needed based on 
		/// position in chain (normal explorer lists to X = 0 always, but there 
		/// is not a true X = 0 so instead looks for lpi pointer to be NULL or not.
		/// </summary>
		private void UpdateUpLevel()
		{
			// A PIDL whose LPI is zero is the root, so Up is disabled there; btnBackDropClick uses
			// the same test to label the desktop.
			this.btnUpLevel.Enabled = this.branodexFileView1.CurrentPIDL.LPI != IntPtr.Zero;
		}

		/// <summary>
		/// Opens a stream to the file selected by this user.  This function 
		/// can only be called once, and if this.Multiselect == true, it can 
		/// only be called when user if done selecting files.  Stream will be 
		/// a FileStream object.
		/// </summary>
		/// <returns>Stream object containing requested file.</returns>
		public System.IO.Stream OpenFile()
		{
			// Opens only the first path, read-only with read sharing; the caller owns the stream
			// and must dispose it.
			FileStream f = new FileStream(this.FileName, FileMode.Open, FileAccess.Read, FileShare.Read);
			return (Stream)f;
		}

		/// <summary>
		/// Resets all parameters to default settings used when this control 
		/// is initially created.
		/// </summary>
		public void Reset()
		{
			// Note that CheckFileExists becomes true here, while a new instance starts with false.
			this.AddExtension = true;
			this.CheckFileExists = true;
			ColumnData[] aCols = new ColumnData[] {
													  new ColumnData("Name", 200),
													  new ColumnData("Size", 100),
													  new ColumnData("Date Modified", 160)};
			// These three names become the only columns BeforeColumAdd lets the view add.
			this.Columns = aCols;
			this.InitialDirectory = "";
			this.DefaultExt = "";
			this.FileName = "";
			this.Filter = "All files (*.*)|*.*";
			this.FilterIndex = 0;
			this.Multiselect = false;
			this.OpenButtonText = "Open";
			this.SortColumn = "Name";
			this.SortOrder = SkySoftware.FileViewControl.SortOrders.Ascending;
			this.Title = "Open File";
			this.UseFileCombo = false;
			this.View = SkySoftware.FileViewControl.ViewStyles.Detailed;
		}
		#endregion
		#region Events
		private void btnBackClick(object sender, System.EventArgs e)
		{
			// Back is enabled only while the stack is non-empty, so the last index is valid here.
			PIDL objPIDL = (PIDL)_alPrevFolder[_alPrevFolder.Count - 1];

			// The flag must be set before CurrentPIDL changes, because the folder-change handler
			// checks it and would otherwise push this move onto the stack.
			_fBackClicked = true;
			this.branodexFileView1.CurrentPIDL = objPIDL;
			_alPrevFolder.RemoveAt(_alPrevFolder.Count - 1);
			this.branodexFileView1.Utilities.PIDLFree(_pidlCurFolder);
			_pidlCurFolder = objPIDL;
			_fBackClicked = false;

			if(_alPrevFolder.Count == 0)
				btnBack.Enabled = false;

			UpdateUpLevel();
		}
		private void btnBackDropClick(object sender, System.EventArgs e)
		{
			// The menu is rebuilt from the stack on every drop, oldest entry first, so menu index
			// equals stack index.
			_ctxBack.MenuCmds.Clear();
			EventHandler evH = new EventHandler(btnBackDropClickEventHandler);

			foreach(PIDL objPIDL in _alPrevFolder)
			{
				string strName = "";
				// A PIDL with LPI zero is labelled with the desktop button's text, which
				// formLoaded read from the shell.
				if(objPIDL.LPI == IntPtr.Zero)
					strName = this.btnDesktop.Text;
				else
					strName = this.branodexFileView1.Utilities.GetDisplayNameFromPIDL(objPIDL, DisplayNameFlags.Normal);
				MenuCmd oCmd = new MenuCmd(strName, evH);
				oCmd.Tag = objPIDL;
				_ctxBack.MenuCmds.Add(oCmd);
			}
		}
		private void btnBackDropClickEventHandler(object sender, System.EventArgs e)
		{
			// The Tag holds the stack PIDL that btnBackDropClick stored for this entry.
			MenuCmd oMenu = (MenuCmd)sender;
			PIDL objPIDL = (PIDL)oMenu.Tag;

			_fBackClicked = true;
			this.branodexFileView1.CurrentPIDL = objPIDL;
			this.branodexFileView1.Utilities.PIDLFree(_pidlCurFolder);
			_pidlCurFolder = objPIDL;
			_fBackClicked = false;
			// Jumping back drops the chosen entry and every newer one. With stack [A,B,C] and B
			// chosen (index 1), C is removed and freed, then B is removed but kept because it is
			// now _pidlCurFolder, leaving [A].
			int nItemIndex = (int)(_ctxBack.MenuCmds.IndexOf(oMenu));
			for(int c=(int)_alPrevFolder.Count - 1;c>=nItemIndex;c--)
			{
				PIDL objTemp = (PIDL)_alPrevFolder[c];
				_alPrevFolder.RemoveAt(c);
				// The chosen PIDL is not freed, since _pidlCurFolder now owns it.
				if(c!=nItemIndex)
					this.branodexFileView1.Utilities.PIDLFree(objTemp);
			}
			_ctxBack.MenuCmds.Clear();

			if(_alPrevFolder.Count == 0)
				btnBack.Enabled = false;
			UpdateUpLevel();
		}
		private void cbxFileType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// With no selection the view shows every file and _alFilterTemplates stays empty, so
			// AppendExtension only uses DefaultExt.
			string strFilePattern = "*.*";

			_alFilterTemplates.Clear();

			if(cbxFileType.SelectedIndex >= 0)
			{
				_nFilterIndex = this.cbxFileType.SelectedIndex;
				// The whole pattern string, such as "*.bmp;*.jpg", goes to FilePattern; the loop
				// below only splits it for AppendExtension.
				string strExtensions = (string)_alFilters[cbxFileType.SelectedIndex];
				strFilePattern = strExtensions;	// Filter for files
				string strFilter = "";

				while(!strExtensions.Equals(""))
				{
					int iIndex = strExtensions.IndexOf(';');
					if(iIndex < 0)
					{
						strFilter = strExtensions;
						strExtensions = "";
					}
					else
					{
						strFilter = strExtensions.Substring(0,iIndex);
						// A trailing ';' ends the loop, so "*.txt;" gives just "*.txt".
						if(iIndex == strExtensions.Length - 1)
							strExtensions = "";
						else
							strExtensions = strExtensions.Substring(iIndex+1);
					}

					// Trimming makes "*.bmp; *.jpg" give "*.jpg" and not " *.jpg".
					strFilter = strFilter.Trim();
					_alFilterTemplates.Add(strFilter);
				}
			}

			_fIgnoreFolderChange = true;	// Prevent breadcrumbs and history in back button
			this.branodexFileView1.FilePattern = strFilePattern;
			_fIgnoreFolderChange = false;
		}
		private void btnMyDocClick(object sender, System.EventArgs e)
		{
			this.branodexFileView1.SetToSpecialFolder(SkySoftware.FileViewControl.SpecialFolders.MyDocuments);
		}
		private void btnDesktopClick(object sender, System.EventArgs e)
		{
			this.branodexFileView1.SetToSpecialFolder(SkySoftware.FileViewControl.SpecialFolders.Desktop);
		}
		private void btnMyComputerClick(object sender, System.EventArgs e)
		{
			this.branodexFileView1.SetToSpecialFolder(SkySoftware.FileViewControl.SpecialFolders.MyComputer);
		}
		private void btnMyNetworkClick(object sender, System.EventArgs e)
		{
			this.branodexFileView1.SetToSpecialFolder(SkySoftware.FileViewControl.SpecialFolders.NetworkNeighborhood);
		}
		private void btnNewFolderClick(object sender, System.EventArgs e)
		{
			// New folders are only created when the folder combo shows a real file-system folder.
			if(!IsFolder(this.branodexFolderCombo1.SelectedItem))
				return;

			// Prompt for dir, create
			this.branodexFileView1.CreateNewFolder(true);
		}
		private void btnOpenClick(object sender, System.EventArgs e)
		{
			// With CheckFileExists every path in FileNames must exist. The first missing or
			// unreadable path shows a message, and the dialog stays open.
			if(CheckFileExists)
			{
				bool fExists = true;

				foreach(string strFile in FileNames) // For multi select all files must exist
				{
					try
					{
						FileInfo fileInfo = new FileInfo(strFile);
						if(!fileInfo.Exists)
							fExists = false;
					}
					catch
					{
						fExists = false;
					}
					if(!fExists)
					{
						Methods.MessageBox("File \"" + strFile + "\" does not exist. Please try another file.",
							"File Not Found", MessageBoxButtons.OK, _skin);
						return;
					}
				}
			}
			else
			{
				// Just check the file name for bad characters
				char[] strMask = new char[]{'*', '?'};
				// Without the existence check only the first path is screened: for example
				// "a*.txt" is rejected for its wildcard, as are invalid path characters.
				if(this.FileName.IndexOfAny(System.IO.Path.GetInvalidPathChars()) >= 0 ||
					this.FileName.IndexOfAny(strMask) >= 0)
				{
					Methods.MessageBox("File \"" + this.FileName + "\" is an invalid file name.",
						"Bad Characters In File Name", MessageBoxButtons.OK, _skin);
					return;
				}
			}
			// _fFileSelected is set before Close, so folder-change events raised while closing are
			// not recorded.
			this.DialogResult = DialogResult.OK;
			_fFileSelected = true;
			Close();
		}
		private void btnUpLevelClick(object sender, System.EventArgs e)
		{
			// GoUp raises a folder change, which records history; the Up button is then refreshed
			// for the new folder.
			branodexFileView1.GoUp();
			UpdateUpLevel();
		}
		private void btnViewClick(object sender, System.EventArgs e)
		{
			// Cycles List to Details to Icons to SmallIcons and back to List by calling the
			// matching menu handler.
			object obj = new object();
			EventArgs oa = new EventArgs();
			
			// Rotate between the 4 supported items
			if(branodexFileView1.ViewStyle == ViewStyles.List)
				menuDetailsClick(obj, oa);
			else if(branodexFileView1.ViewStyle == ViewStyles.Detailed)
				menuIconsClick(obj, oa);
			else if(branodexFileView1.ViewStyle == ViewStyles.Icons)
				menuSmallIconsClick(obj, oa);
			else if(branodexFileView1.ViewStyle == ViewStyles.SmallIcons)
				menuListClick(obj, oa);
		}
		private void formClosing(object sender, CancelEventArgs e)
		{
			// Frees the current PIDL and every stacked PIDL, on OK and Cancel alike.
			if(_pidlCurFolder != null)
				this.branodexFileView1.Utilities.PIDLFree(_pidlCurFolder);

			foreach(PIDL objSave in _alPrevFolder)
				this.branodexFileView1.Utilities.PIDLFree(objSave);
			_pidlCurFolder = null;
			_alPrevFolder.Clear();
			btnBack.Enabled = false;

			// Captures the layout so that Columns can be read after the dialog closes and passed
			// in again next time.
			SaveColumns();
		}
		private void formLoaded(object sender, System.EventArgs e)
		{
			SkySoftware.FileViewControl.PIDL objControlFolder;

			// Buttons use the skin's back color as their button color

			Methods.PropogateSkin(this, _skin);
			// The toolbar and shortcut buttons share a clone whose ButtonColor equals the
			// background, so the caller's skin object is left unchanged.
			if(_skin != null)
			{
				GalveVel objNew = _skin.Clone();
				objNew.ButtonColor = _skin.BackColor;

				btnBack.GalveVel = btnUpLevel.GalveVel = btnNewFolder.GalveVel = btnView.GalveVel =
				btnDesktop.GalveVel = btnMyDoc.GalveVel = btnMyComputer.GalveVel = btnMyNetwork.GalveVel =
					objNew;
			}

			// Back's drop arrow shows _ctxBack, which btnBackDropClick fills.
			btnBack.ContextMenuDrop = _ctxBack;

			// Each shortcut follows the same steps: get the special folder's PIDL, copy its small
			// icon and display name onto the button, then free the PIDL.
			objControlFolder = this.branodexFileView1.Utilities.GetSpecialFolderPIDL(SkySoftware.FileViewControl.SpecialFolders.Desktop);
			this.btnDesktop.Image = Methods.IconToImage(this.branodexFileView1.Utilities.GetShellIconFromPIDL(objControlFolder,SkySoftware.FileViewControl.ShellIconTypes.Small));
			this.btnDesktop.Text = this.branodexFileView1.Utilities.GetDisplayNameFromPIDL(objControlFolder, SkySoftware.FileViewControl.DisplayNameFlags.Normal);
			this.branodexFileView1.Utilities.PIDLFree(objControlFolder);


			objControlFolder = this.branodexFileView1.Utilities.GetSpecialFolderPIDL(SkySoftware.FileViewControl.SpecialFolders.MyDocuments);
			this.btnMyDoc.Image = Methods.IconToImage(this.branodexFileView1.Utilities.GetShellIconFromPIDL(objControlFolder,SkySoftware.FileViewControl.ShellIconTypes.Small));
			this.btnMyDoc.Text = this.branodexFileView1.Utilities.GetDisplayNameFromPIDL(objControlFolder, SkySoftware.FileViewControl.DisplayNameFlags.Normal);
			this.branodexFileView1.Utilities.PIDLFree(objControlFolder);

			objControlFolder = this.branodexFileView1.Utilities.GetSpecialFolderPIDL(SkySoftware.FileViewControl.SpecialFolders.MyComputer);
			this.btnMyComputer.Image = Methods.IconToImage(this.branodexFileView1.Utilities.GetShellIconFromPIDL(objControlFolder,SkySoftware.FileViewControl.ShellIconTypes.Small));
			this.btnMyComputer.Text = this.branodexFileView1.Utilities.GetDisplayNameFromPIDL(objControlFolder, SkySoftware.FileViewControl.DisplayNameFlags.Normal);
			this.branodexFileView1.Utilities.PIDLFree(objControlFolder);

			objControlFolder = this.branodexFileView1.Utilities.GetSpecialFolderPIDL(SkySoftware.FileViewControl.SpecialFolders.NetworkNeighborhood);
			this.btnMyNetwork.Image = Methods.IconToImage(this.branodexFileView1.Utilities.GetShellIconFromPIDL(objControlFolder,SkySoftware.FileViewControl.ShellIconTypes.Small));
			this.btnMyNetwork.Text = this.branodexFileView1.Utilities.GetDisplayNameFromPIDL(objControlFolder, SkySoftware.FileViewControl.DisplayNameFlags.Normal);
			this.branodexFileView1.Utilities.PIDLFree(objControlFolder);

			// Initialize string / imagelist for combobox
			if(!this._fFiltersExtracted)
				this.ExtractFilterList(true);
			
			// From here on, folder changes are recorded. Because _pidlCurFolder is still null at
			// first, the first change pushes nothing and only stores a copy of the new PIDL.
			_fFileSelected = false;
			_fLoaded = true;	// Folder changes are tracked from here on.

			branodexFolderCombo1.FileView = this.branodexFileView1;

			// An empty InitialDirectory keeps the view's current folder; otherwise the view is
			// moved there.
			if(this._strInitialDirectory.Equals(""))
			{
				this._pidlCurFolder = this.branodexFileView1.Utilities.PIDLCopy(this.branodexFileView1.CurrentPIDL);
				this._strPath = this.branodexFileView1.CurrentFolder;
			}
			else
			{
				this._strPath = this._strInitialDirectory;
				this.branodexFileView1.CurrentFolder = _strInitialDirectory;
			}

			// Open stays disabled until there is a name, either typed or filled in by selecting a
			// file.
			btnOpen.Enabled = !this.txtFileName.Text.Trim().Equals("");

			// Restore any column settings saved across uses of this class
			if(_aColumns == null)
				SaveColumns();
			else
				SetColumns();

			// Columns have just been restored when a layout was supplied, or captured when none
			// was.
			SetSortColumn();	// Sort by column

			// Do this last, as initial directory + filename
			// Just refreshed, so it should be accurate, and list should already be drawn
			if(!this.txtFileName.Text.Trim().Equals(""))
			{
				// A single unquoted name given through FileName is highlighted and scrolled into
				// view if the current folder contains it.
				int iSize = this.branodexFileView1.ItemCount;
				// Highlighting doesn't work for multiple file names, so only a single name is selected.
				if(iSize > 0 && this.txtFileName.Text.IndexOf('"') < 0)
				{
					ListItem li = this.branodexFileView1.GetItemFromName(this.txtFileName.Text);
					if(li != null)
					{
						this.branodexFileView1.Focus();
						li.Selected = true;
						li.State = ItemStates.Focused;
						li.State |= ItemStates.Selected;
						li.EnsureVisible();
					}
				}
			}
		}
		private void branodexFileView1_AfterSelectionChange(object sender, SkySoftware.FileViewControl.FileViewEventArgs e)
		{
			// With nothing selected Open keeps its state; otherwise it follows whether the first
			// selected item is a file.
			if(branodexFileView1.SelectedCount > 0)
			{
				ListItem objTop = branodexFileView1.FirstSelectedItem;
				this.btnOpen.Enabled = IsFile(objTop);
			}
		}
		private void branodexFileView1_BeforeColumAdd(object sender, ColumnAddEventArgs e)
		{
			if(this._aColumns == null)
				return;

			// With a saved layout, only columns named in it are added, ignoring case. For example,
			// with Name, Size and Date Modified saved, a Type column is cancelled.
			int iTot = this._aColumns.Length;
			for(int i=0;i<iTot;i++)
			{
				if(e.ColumnName.ToLower().Equals(_aColumns[i].Name.ToLower()))
				{
					e.Cancel = false;
					return;
				}
			}
			e.Cancel = true;
		}
		private void branodexFileView1_FolderChanged(object sender, System.EventArgs e)
		{
			// Ignores changes before loading, after Open was accepted, and while a filter pattern
			// is applied.
			if(!_fLoaded || this._fFileSelected || _fIgnoreFolderChange)
				return;

			// Updating the path makes FileNames build paths in the new folder, back moves included.
			this._strPath = this.branodexFileView1.CurrentFolder;

			// Back button is implemented from an independent backstack to avoid bugs in filepicker explorer
			// component.
			if(_fBackClicked)
				return;

			// The folder being left goes onto the back stack, and Back is enabled.
			if(_pidlCurFolder != null)
			{
				_alPrevFolder.Add(_pidlCurFolder);
				btnBack.Enabled = true;
			}
			// A copy is stored, so this form owns a PIDL that is separate from the view's own.
			_pidlCurFolder = this.branodexFileView1.Utilities.PIDLCopy(this.branodexFileView1.CurrentPIDL);
			UpdateUpLevel();
		}
		private void branodexFileView1_ItemClick(object sender, SkySoftware.FileViewControl.FileViewEventArgs e)
		{
			ArrayList alArray = new ArrayList(10);

			// Clearing the selection also clears the name box.
			if(branodexFileView1.SelectedCount == 0)
			{
				txtFileName.Text = "";
				return;
			}

			ListItem li = branodexFileView1.FirstSelectedItem;

			// Skip non file entries
			while(li != null)
			{
				// Folders and non-file-system items are skipped, so only files reach the name box.
				if(IsFile(li))
					alArray.Add(li.DisplayName);

				li = branodexFileView1.NextSelectedItem;
			}

			// One file gives its plain name. Several give quoted names joined by spaces, such as
			// "\"a.txt\" \"b.txt\"", which FileNames parses back.
			if(alArray.Count <= 0)
				txtFileName.Text = "";
			else if(alArray.Count == 1)
				txtFileName.Text = (string)alArray[0];
			else
			{
				string str = "";
				foreach(string s in alArray)
					str += "\"" + s + "\" ";

				// Drops the trailing space left after the last quoted name.
				txtFileName.Text = str.Substring(0, str.Length-1);
			}
		}
		private void branodexFileView1_ItemDblClick(object sender, SkySoftware.FileViewControl.FileViewCancelEventArgs e)
		{
			// Double-clicking a file runs the same checks as the Open button.
			if(IsFile(e.Item))
				btnOpenClick(this, new System.EventArgs());
		}
		private void branodexFolderCombo1_Changed(object Sender, System.EventArgs e)
		{
			// Enables New Folder only when the selected combo entry is a real file-system folder.
			btnNewFolder.Enabled = IsFolder(branodexFolderCombo1.SelectedItem);
		}
		private void menuDetailsClick(object sender, System.EventArgs e)
		{
			// Saving before the switch reads the widths while the old view style is still in
			// effect.
			SaveColumns();
			branodexFileView1.ViewStyle = ViewStyles.Detailed;
			menuDetails.Checked = true;
			menuIcons.Checked = false;
			menuSmallIcons.Checked = false;
			menuList.Checked = false;

			// Only the first switch into Details applies the default sort column and order.
			if(!_fDetailViewUsed)
				branodexFileView1.SortByColumn(_strSortColumnName, 0, _sortOrder);
			_fDetailViewUsed = true;
		}
		private void menuIconsClick(object sender, System.EventArgs e)
		{
			// Each view handler saves the columns first, then checks only its own menu entry.
			SaveColumns();
			branodexFileView1.ViewStyle = ViewStyles.Icons;
			menuDetails.Checked = false;
			menuIcons.Checked = true;
			menuSmallIcons.Checked = false;
			menuList.Checked = false;
		}
		private void menuListClick(object sender, System.EventArgs e)
		{
			SaveColumns();
			branodexFileView1.ViewStyle = ViewStyles.List;
			menuDetails.Checked = false;
			menuSmallIcons.Checked = false;
			menuIcons.Checked = false;
			menuList.Checked = true;
		}
		private void menuSmallIconsClick(object sender, System.EventArgs e)
		{
			SaveColumns();
			branodexFileView1.ViewStyle = ViewStyles.SmallIcons;
			menuDetails.Checked = false;
			menuIcons.Checked = false;
			menuSmallIcons.Checked = true;
			menuList.Checked = false;
		}
		#endregion
	}
}
