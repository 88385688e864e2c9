/*
 * A dialog-like form for choosing files to open, built on a shell file view, a shell folder combo
 * and a row of place buttons. Callers set properties such as Filter, FilterIndex, InitialDirectory
 * and FileName before showing it. On Load, formLoaded skins the buttons, parses the filter, points
 * the view at the starting folder, and restores column widths and sorting. Choosing a file type
 * splits that filter's patterns into templates. The templates drive the view's FilePattern and
 * later supply extensions to AppendExtension. Each folder change pushes the previous folder's PIDL
 * onto a back stack that the Back button and its drop menu pop; the form frees every PIDL it drops
 * and the rest on closing.
 */
using System ;
using System.IO ;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms ;
using SkySoftware.ShComboBoxControl;
using SkySoftware.FileViewControl ;


namespace QuasaVan.Tools
{
	[System.ComponentModel.DesignerAttribute(typeof(BranodexFilePicker.BranodexFilePickerDesigner))]
	[ToolboxBitmap(typeof(BranodexFilePicker), "Dialogs.BranodexFilePicker.ico")]
	[ToolboxItem(true)]
	[DesignTimeVisible(true)]
	public class BranodexFilePicker : System.Windows.Forms.Form
	{
		#region Class level variables
		/// <summary>
		/// The separate patterns of the selected filter, such as "*.bmp" and "*.jpg". They are
		/// rebuilt on every file-type selection and read by AppendExtension.
		/// </summary>
		private System.Collections.ArrayList _alFilterTemplates = new ArrayList(10);
		/// <summary>
		/// The pattern half of each filter entry, in the same order as the cbxFileType items, so a
		/// combo index picks its patterns. It is null until ExtractFilterList first runs.
		/// </summary>
		private System.Collections.ArrayList _alFilters;
		/// <summary>
		/// Back stack of earlier folder PIDLs, oldest first. The form owns these and frees each one
		/// it discards, plus all that remain when it closes.
		/// </summary>
		private System.Collections.ArrayList _alPrevFolder = new ArrayList(10);
		private bool _fAddExtension = true;
		/// <summary>
		/// True only while a Back navigation assigns CurrentPIDL, so the folder-changed handler
		/// does not push that move onto the stack.
		/// </summary>
		private bool _fBackClicked = false;
		private bool _fCheckExists = false;
		private bool _fDetailViewUsed = false;
		/// <summary>
		/// Set once Open succeeds; folder changes after that point are not recorded.
		/// </summary>
		private bool _fFileSelected = false;
		private bool _fFiltersExtracted = false;
		/// <summary>
		/// True while FilePattern is being changed, so a refresh of the view is not recorded as
		/// navigation.
		/// </summary>
		private bool _fIgnoreFolderChange = false;
		/// <summary>
		/// Stays false until formLoaded runs; folder-change events raised before then are ignored.
		/// </summary>
		private bool _fLoaded = false;
		private bool _fUseFileCombo = false;
		private int  _nFilterIndex = 0 ;
		private BranodexContextMenu _ctxBack = new BranodexContextMenu() ;
		private GalveVel _skin = new GalveVel();
		private string _strDefaultExt = "";
		private string _strFilter = "All files (*.*)|*.*";
		private string _strInitialDirectory = "";
		/// <summary>
		/// The folder that typed names are resolved against. It is set on load and on each recorded
		/// folder change, and read through Path.
		/// </summary>
		private string _strPath = "";
		private string _strSortColumnName = "Name" ;
		/// <summary>
		/// Saved names and widths of the details-view columns. While this is null, BeforeColumnAdd
		/// lets every column through and the next load saves the view's own columns.
		/// </summary>
		private BranodexFilePicker.ColumnData[] _aColumns = null ;
		private BranodexControlBar branodexControlBar1;
		private BranodexControlBar branodexControlBar2;
		private System.Windows.Forms.Panel panel1;
		private BranodexButton btnMyNetwork;
		private BranodexButton btnMyDoc;
		private BranodexButton btnMyComputer;
		private BranodexButton btnDesktop;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private BranodexButton btnOpen;
		private BranodexButton btnCancel;
		private System.Windows.Forms.TextBox txtFileName;
		private System.Windows.Forms.ComboBox cbxFileName;
		private System.Windows.Forms.ComboBox cbxFileType;
		private BranodexButton btnBack;
		private BranodexButton btnUpLevel;
		private BranodexButton btnNewFolder;
		private BranodexButton btnView;
		private BranodexContextMenu ctxView;
		private MenuCmd menuIcons;
		private MenuCmd menuList;
		private MenuCmd menuDetails;
		private System.Windows.Forms.ImageList imagesSort;
		private BranodexFileView branodexFileView1;
		private MenuCmd menuSmallIcons;
		private BranodexFolderCombo branodexFolderCombo1;
		/// <summary>
		/// The form's own copy of the current folder's PIDL; on the next recorded folder change it
		/// moves onto the back stack.
		/// </summary>
		private SkySoftware.FileViewControl.PIDL _pidlCurFolder = null ;
		private SkySoftware.FileViewControl.SortOrders _sortOrder = SkySoftware.FileViewControl.SortOrders.Ascending ;
		private System.ComponentModel.IContainer components;
		
		#endregion

		#region Public Subclasses
		/// <summary>
		/// A name and width pair used to save details-view column widths and restore them later by
		/// case-insensitive name match.
		/// </summary>
		public class ColumnData
		{
			private string _strName = "" ;
			private int _nWidth = 0 ;

			public ColumnData(string name, int width)
			{
				_strName = name ;
				_nWidth = width ;
			}

			public string Name
			{
				get { return _strName ; }
				set { _strName = value ; }
			}
			public int Width
			{
				get { return _nWidth ; }
				set { _nWidth = value ; }
			}
		}

		#endregion

		#region Public Properties
		[Category("Behavior")] 
		[DescriptionAttribute("True indicates that the BranodexFilePicker will attempt to add a file extension if one not entered by user.")]
		[Browsable(true)] 
		[DefaultValue(true)]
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
		[Category("Behavior")] 
		[DescriptionAttribute("true indicates that the BranodexFilePicker will check to see if the file exists before exiting.")]
		[Browsable(true)] 
		[DefaultValue(false)]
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
		[Browsable(false)]
		public BranodexFilePicker.ColumnData[] Columns
		{
			get
			{
				return _aColumns ;
			}
			set
			{
				_aColumns = value ;
			}
		}
		[Category("Behavior")] 
		[DescriptionAttribute("Gets or sets the extension to be appended if AddExtension is true (exception if CheckFileExists is true & some filter ext makes a valid file.)")]
		[Browsable(true)] 
		[DefaultValue("")]
		public string DefaultExt
		{
			get
			{
				return _strDefaultExt ;
			}
			set
			{
				// Trims the value and strips every leading dot, so " ..txt" becomes "txt";
				// AppendExtension adds a single dot back.
				_strDefaultExt = value.Trim() ;
				while(_strDefaultExt.StartsWith("."))
					_strDefaultExt = _strDefaultExt.Remove(0,1) ;
			}
		}
		/// <summary>
		/// Like ReadOnlyChecked, ShowHelp, ShowReadOnly and ValidateNames below, the getter returns
		/// a fixed value and the setter discards what it is given.
		/// </summary>
		public bool DereferenceLinks
		{
			get
			{
				return false ;
			}
			set
			{

			}
		}
		[Browsable(false)]
		public string DisplayName
		{
			// Takes the first full name and keeps the text after its last backslash, so
			// "C:\Docs\a.txt" gives "a.txt". It gives "" when there is no name.
			get
			{
				string s = this.FileName ;
				if(s.Equals(""))
					return "" ;
				int nStart = s.LastIndexOf("\\") ;
				if(nStart >= 0 && s.Length > 1)
					s = s.Substring(nStart+1) ;
				return s ;
			}
		}

		[Category("Appearance")] 
		[DescriptionAttribute("File name that appears in the File Name box (no path). Get takes into consideration AddExtension and includes path.")]
		[Browsable(true)] 
		[DefaultValue("Open")]
		public string FileName
		{
			// The first entry of FileNames, so it already carries Path and any appended extension.
			// It is "" when quoted input matched nothing.
			get
			{
				string[] a = this.FileNames ;
				if(a.Length == 0)
					return "" ;
				return a[0] ;
			}
			// Splits at the last backslash: "C:\Docs\a.txt" stores "C:\Docs" as InitialDirectory
			// and puts "a.txt" in the box, while "C:\Docs\" leaves the box empty. The directory is
			// only read by formLoaded, so it takes effect on the next load.
			set
			{
				int i = value.LastIndexOf('\\') ;
				if(i >= 0)
				{
					InitialDirectory = value.Substring(0,i) ;
					if(value.Length > i+1)
						txtFileName.Text = value.Substring(i+1) ;
					else
						txtFileName.Text = "" ;
				}
				else
					txtFileName.Text = value ;
			}
		}

		public string[] FileNames
		{
			// Text without a double quote is treated as one name. Even empty text then yields one
			// entry equal to Path. Text with quotes yields one entry per quoted name.
			get
			{
				string s = txtFileName.Text.Trim() ;
				// Matches a double quote, one or more characters other than ?, *, :, backslash or
				// quote, a closing quote, and any whitespace after it.
				Regex r = new Regex("\\\"[^?*:\\\\\\\"]+\\\"\\s*") ;
				if(s.IndexOf('"') < 0)
				{
					string[] arr = new string[1] ;
					arr[0] = Path + AppendExtension(s) ;
					return arr ;
				}

				MatchCollection v = r.Matches(s) ;
				int nCount = v.Count ;

				if(nCount < 1)
					return new string[] {} ;

				string[] arrRet = new string[nCount] ;
				int nIndex = 0 ;
				string strSub ;
				// Matching runs again over the same text, so it finds exactly nCount items and
				// arrRet fits them.
				foreach(Match m in r.Matches(s))
				{
					// Trace for "\"a.txt\" \"b\"": the first match is 8 characters long, so
					// Substring gives "a.txt\" ". Trim then gives "a.txt\"", and Remove drops the
					// closing quote to leave "a.txt". The last match, "\"b\"", yields "b" the same
					// way.
					strSub = s.Substring(m.Index+1, m.Length-1) ;
					strSub = strSub.Trim() ;
					strSub = strSub.Remove(strSub.Length-1, 1) ;
					arrRet[nIndex++] = Path + AppendExtension(strSub);
				}
				return arrRet ;
			}
		}
		[Category("Behavior")] 
		[DescriptionAttribute("Gets or sets the current file name filter string, such as Image Files (*.bmp;*.jpg)|*.bmp;*.jpg")]
		[Browsable(true)] 
		[DefaultValue("All files (*.*)|*.*")]
		public string Filter
		{
			get
			{
				return _strFilter;
			}

			// An unchanged string returns early. Otherwise the combo is rebuilt and the
			// FilterIndex entry is selected.
			set
			{
				if(_strFilter.Equals(value))
					return;
				_strFilter = value;
				ExtractFilterList(true);
			}
		}
		[Category("Behavior")] 
		[DescriptionAttribute("Gets or sets the index of the current filter to be used.")]
		[Browsable(true)] 
		[DefaultValue(0)]
		public int FilterIndex
		{
			get
			{
				return _nFilterIndex ;
			}
			// The index is zero-based because SelectFilter uses it directly as the combo index; an
			// out-of-range value falls back to the first entry there.
			set
			{
				if(_nFilterIndex.Equals(value))
					return ;
				_nFilterIndex = value;
				SelectFilter();
			}
		}
		[DescriptionAttribute("The initial file system directory displayed by the BranodexFilePicker.")]
		[DefaultValue("")] 
		[Category("Behavior")] 
		[Browsable(true)] 
		public string InitialDirectory
		{
			get
			{
				return _strInitialDirectory ;
			}
			set
			{
				if(_strInitialDirectory.Equals(value))
					return;
				_strInitialDirectory = value;
			}
		}
		[DefaultValue((string)null)] 
		public GalveVel GalveVel
		{
			get
			{
				return _skin;
			}

			// A non-null skin copies its back color, font and text color onto the form. A null
			// skin leaves the current look, and formLoaded then skips skinning the buttons.
			set
			{
				_skin = value ;
				if(_skin != null)
				{
					this.BackColor  = _skin.BackColor;
					this.Font       = _skin.TextFont ;
					this.ForeColor  = _skin.TextColor ;
				}
			}
		}

		[Category("Behavior")] 
		[DescriptionAttribute("true indicates that the BranodexFilePicker allows multiple files to be selected.")]
		[Browsable(true)] 
		[DefaultValue(false)]
		public bool Multiselect
		{
			get
			{
				return branodexFileView1.AllowMultipleSelection ;
			}
			set
			{
				branodexFileView1.AllowMultipleSelection = value ;
			}
		}
		[Category("Appearance")] 
		[DescriptionAttribute("Text that will appear on the Open button.")]
		[Browsable(true)] 
		[DefaultValue("Open")]
		public string OpenButtonText
		{
			get
			{
				return btnOpen.Text;
			}

			set
			{
				btnOpen.Text = value;
			}
		}
		/// <summary>
		/// Adds a trailing backslash when one is missing, so "C:\Docs" becomes "C:\Docs\". An empty
		/// path stays empty, which leaves names relative.
		/// </summary>
		public string Path
		{
			get
			{
				string s = _strPath ;
				if(s.Length > 0 && s[s.Length-1] != '\\')
					s += '\\' ;
				return s ;
			}
		}
		public bool ReadOnlyChecked
		{
			get
			{
				return false ;
			}
			set
			{
			}
		}
		public bool RestoreDirectory
		{
			get
			{
				return true;
			}
			set
			{
				//Nothin' doin'.
			}
		}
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
		public string SortColumn
		{
			get
			{
				return _strSortColumnName ;
			}
			set
			{
				_strSortColumnName = value ;
			}
		}
		public SkySoftware.FileViewControl.SortOrders SortOrder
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
		[Browsable(true)] 
		[DefaultValue("Open File")]
		[Category("Appearance")] 
		[DescriptionAttribute("Text that will appear on the title bar of this dialog.")]
		public string Title
		{
			get
			{
				return this.Text;
			}
			set
			{
				this.Text = value ;
			}
		}
		[Browsable(true)] 
		[DefaultValue(false)]
		[Category("Appearance")] 
		[DescriptionAttribute("Set to true if the File Name box should be a combobox which can display some choices for the user.")]
		public bool UseFileCombo
		{
			get
			{
				return _fUseFileCombo;
			}
			// Swaps the visibility of the two name controls stacked at the same spot. FileNames
			// and the Open checks still read only txtFileName.
			set
			{
				if(_fUseFileCombo != value)
				{
					_fUseFileCombo = value ;
					txtFileName.Visible = !_fUseFileCombo ;
					cbxFileName.Visible = _fUseFileCombo ;
				}
			}
		}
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

		[DefaultValue(System.Windows.Forms.View.List)]
		[DescriptionAttribute("View to be used in the list box area of the form. Default is View.List.")]
		[Category("Appearance")] 
		[Browsable(true)] 
		public SkySoftware.FileViewControl.ViewStyles View
		{
			get
			{
				return branodexFileView1.ViewStyle ;
			}
			set
			{
				branodexFileView1.ViewStyle = value ;
			}
		}
		#endregion



		#region Constructors and Destructors
		/// <summary>
		/// The file-type combo handler is attached here; it rebuilds the templates and refilters
		/// the view whenever the selection changes.
		/// </summary>
		public BranodexFilePicker()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			cbxFileType.SelectedIndexChanged += new EventHandler(cbxFileType_SelectedIndexChanged) ;
		}

		/// <summary>
		/// _ctxBack is created by the form and never added to components, so it has to be disposed
		/// explicitly.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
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
		#endregion
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(BranodexFilePicker));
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
			this.imagesSort = new System.Windows.Forms.ImageList(this.components);
			this.branodexFileView1 = new BranodexFileView();
			((System.ComponentModel.ISupportInitialize)(this.branodexControlBar1)).BeginInit();
			this.branodexControlBar1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.branodexControlBar2)).BeginInit();
			this.branodexControlBar2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.ctxView)).BeginInit();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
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
			this.ctxView.Location = new System.Drawing.Point(505, 17);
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
			// imagesSort
			// 
			this.imagesSort.ImageSize = new System.Drawing.Size(10, 9);
			this.imagesSort.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imagesSort.ImageStream")));
			this.imagesSort.TransparentColor = System.Drawing.Color.Transparent;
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
			this.branodexFileView1.ViewStyle = SkySoftware.FileViewControl.ViewStyles.Details;
			this.branodexFileView1.AfterSelectionChange += new SkySoftware.FileViewControl.AfterSelectionChangeEventHandler(this.branodexFileView1_AfterSelectionChange);
			this.branodexFileView1.ItemClick += new SkySoftware.FileViewControl.ItemClickEventHandler(this.branodexFileView1_ItemClick);
			this.branodexFileView1.BeforeColumnAdd += new SkySoftware.FileViewControl.BeforeColumnAddEventHandler(this.branodexFileView1_BeforeColumAdd);
			this.branodexFileView1.CurrentFolderChanged += new SkySoftware.FileViewControl.CurrentFolderChangedEventHandler(this.branodexFileView1_FolderChanged);
			this.branodexFileView1.ItemDblClick += new SkySoftware.FileViewControl.ItemDblClickEventHandler(this.branodexFileView1_ItemDblClick);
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
		#endregion

		#region Event Handlers
		void btnDesktopClick(object sender, System.EventArgs e)
		{
			branodexFileView1.SetToSpecialFolder(SpecialFolders.Desktop);
		}

		private void btnMyComputerClick(object sender, System.EventArgs e)
		{
			branodexFileView1.SetToSpecialFolder(SpecialFolders.Drives);
		}
		private void btnMyDocClick(object sender, System.EventArgs e)
		{
			branodexFileView1.SetToSpecialFolder(SpecialFolders.PersonalDocuments);
		}

		void btnMyNetworkClick(object sender, System.EventArgs e)
		{
			branodexFileView1.SetToSpecialFolder(SpecialFolders.Network);
		}

		/// <summary>
		/// A new folder is only created while the folder combo shows a file-system folder, judged
		/// by the same test that enables this button.
		/// </summary>
		private void btnNewFolderClick(object sender, System.EventArgs e)
		{
			if(!IsFolder(branodexFolderCombo1.SelectedItem))
				return ;
			branodexFileView1.CreateNewFolder(true) ;
		}

		/// <summary>
		/// With CheckFileExists, every name in FileNames must exist as a file, and a FileInfo error
		/// counts as missing. The first missing name shows a message and keeps the dialog open.
		/// Without the check, only FileName is tested for invalid path characters or wildcards.
		/// </summary>
		private void btnOpenClick(object sender, System.EventArgs e)
		{
			if(this.CheckFileExists)
			{
				bool bFound = true ;
				
				foreach(string s in this.FileNames)
				{
					try
					{
						System.IO.FileInfo fi = new System.IO.FileInfo(s) ;
						if(! fi.Exists)
							bFound = false ;
					}
					catch
					{
						bFound = false ;
					}

					if(! bFound)
					{
						Methods.MessageBox("File \"" + s + "\" does not exist. Please try another file.", "File Not Found", MessageBoxButtons.OK, _skin) ;
						return ;
					}
				}
			}
			else
			{
				char[] arrIlligal = new char[] {'*', '?'} ;
				if(this.FileName.IndexOfAny(System.IO.Path.InvalidPathChars) >= 0 || this.FileName.IndexOfAny(arrIlligal) >= 0)
				{
					Methods.MessageBox("File \"" + this.FileName + "\" is an invalid file name.", "Bad Characters In File Name", MessageBoxButtons.OK, _skin) ;
					return ;
				}
			}

			this.DialogResult = DialogResult.OK ;
			// Set before Close so that folder-change events raised while closing are not pushed
			// onto the back stack.
			_fFileSelected = true ;
			this.Close() ;
		}

		/// <summary>
		/// Pops the newest stack entry and navigates to it with _fBackClicked set, so the handler
		/// does not push. The old current PIDL is freed, and the popped one becomes the owned
		/// current PIDL. This relies on the stack being non-empty, which the button's enabled state
		/// keeps true.
		/// </summary>
		private void btnBackClick(object sender, System.EventArgs e)
		{
			PIDL p = _alPrevFolder[_alPrevFolder.Count-1] as PIDL ;
			_fBackClicked = true ;
			branodexFileView1.CurrentPIDL = p ;
			_alPrevFolder.RemoveAt(_alPrevFolder.Count-1);
			branodexFileView1.Utilities.PIDLFree(_pidlCurFolder);
			_pidlCurFolder = p ;
			_fBackClicked = false ;

			if(_alPrevFolder.Count == 0)
				btnBack.Enabled = false ;
			UpdateUpLevel();
		}

		/// <summary>
		/// Rebuilds the drop menu from the stack, oldest first, tagging each item with its PIDL. A
		/// PIDL whose LPI is 0 takes the Desktop button's caption instead of a shell display name.
		/// </summary>
		private void btnBackDropClick(object sender, System.EventArgs e)
		{
			_ctxBack.MenuCmds.Clear();
			EventHandler eh = new EventHandler(btnBackDropClickEventHandler);
			string strName ;
			MenuCmd mc ;
			foreach(PIDL p in _alPrevFolder)
			{
				strName = "";
				if(p.LPI == 0)
					strName = btnDesktop.Text ;
				else
				{
					strName = branodexFileView1.Utilities.GetDisplayNameFromPIDL(p, DisplayNameFlags.SHGDN_NORMAL);
				}
				mc = new MenuCmd(strName, eh);
				mc.Tag = p ;
				_ctxBack.MenuCmds.Add(mc);
			}
		}
		/// <summary>
		/// Navigates to the chosen entry, then removes it and every later one from the stack. All
		/// removed entries are freed except the chosen one, which is now _pidlCurFolder. For
		/// example, stack [A,B,C,D] with B chosen (index 1) frees D and C and leaves [A]. The menu
		/// index equals the stack index because the menu was built in stack order.
		/// </summary>
		private void btnBackDropClickEventHandler(object sender, System.EventArgs e)
		{
			MenuCmd mc = sender as MenuCmd;
			PIDL p = mc.Tag as PIDL ;

			_fBackClicked = true ;
			branodexFileView1.CurrentPIDL = p ;
			branodexFileView1.Utilities.PIDLFree(_pidlCurFolder);
			_pidlCurFolder = p ;
			_fBackClicked = false ;

			int nIndx = _ctxBack.MenuCmds.IndexOf(mc);

			for(int i = _alPrevFolder.Count-1; i >= nIndx ; i--)
			{
				PIDL t = _alPrevFolder[i] as PIDL;
				_alPrevFolder.RemoveAt(i);
				if(i != nIndx)
					branodexFileView1.Utilities.PIDLFree(t);
			}
			
			_ctxBack.MenuCmds.Clear();

			if(_alPrevFolder.Count == 0)
				btnBack.Enabled = false ;
			UpdateUpLevel();
		}

		/// <summary>
		/// Splits the selected patterns on ';' and trims each one, so "*.bmp; *.jpg" gives the
		/// templates "*.bmp" and "*.jpg", while the view gets the whole string. With no selection,
		/// the templates stay empty and the view shows "*.*".
		/// </summary>
		private void cbxFileType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			string strFilter = "*.*";

			_alFilterTemplates.Clear();
			if(cbxFileType.SelectedIndex >= 0)
			{
				_nFilterIndex = cbxFileType.SelectedIndex ;
				string strFilters = (string) _alFilters[cbxFileType.SelectedIndex] ;
				strFilter = strFilters ;
				string strNext = "" ;
				while(!strFilters.Equals(""))
				{
					int nIndx = strFilters.IndexOf(';');
					if(nIndx < 0)
					{
						strNext = strFilters ;
						strFilters = "";
					}
					else
					{
						strNext = strFilters.Substring(0,nIndx) ;
						// A trailing ';' ends the loop without adding an empty template.
						if(nIndx == strFilters.Length-1)
							strFilters = "" ;
						else
							strFilters = strFilters.Substring(nIndx+1);
					}
					strNext = strNext.Trim();
					_alFilterTemplates.Add(strNext);
				}
			}

			this._fIgnoreFolderChange = true ;
			branodexFileView1.FilePattern = strFilter ;
			this._fIgnoreFolderChange = false ;
		}

		private void btnUpLevelClick(object sender, System.EventArgs e)
		{
			branodexFileView1.GoUp();
			UpdateUpLevel();
		}

		/// <summary>
		/// Steps through the views in a cycle: List to Details, Details to Icons, Icons to
		/// SmallIcons, and SmallIcons back to List. The sender passed to the menu handlers is a
		/// throwaway object.
		/// </summary>
		private void btnViewClick(object sender, System.EventArgs e)
		{
			object o = new object();  
			EventArgs ev = new EventArgs() ;
			if(branodexFileView1.ViewStyle == SkySoftware.FileViewControl.ViewStyles.List)
				menuDetailsClick(o, ev);
			else if(branodexFileView1.ViewStyle == SkySoftware.FileViewControl.ViewStyles.Details)
				menuIconsClick(o, ev);
			else if(branodexFileView1.ViewStyle == SkySoftware.FileViewControl.ViewStyles.Icons)
				menuSmallIconsClick(o, ev);
			else if(branodexFileView1.ViewStyle == SkySoftware.FileViewControl.ViewStyles.SmallIcons)
				menuListClick(o, ev);
		}

		/// <summary>
		/// Frees the current PIDL and every stacked one, then saves the column widths so Columns
		/// carries them into the next showing. This also runs when the dialog is cancelled.
		/// </summary>
		private void formClosing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if(_pidlCurFolder != null)
				branodexFileView1.Utilities.PIDLFree(_pidlCurFolder);
			_pidlCurFolder = null ;

			foreach(PIDL p in _alPrevFolder)
				branodexFileView1.Utilities.PIDLFree(p);
			_alPrevFolder.Clear();
			btnBack.Enabled = false ;

			SaveColumns();
		}
		
		/// <summary>
		/// Prepares each showing. A clone of the skin whose button color equals the back color is
		/// shared by the toolbar and place buttons. Each special-folder PIDL is fetched, used for
		/// its icon and caption, and freed. Parsing the filter also selects an entry, which runs
		/// the file-type handler and fills the templates.
		/// </summary>
		private void formLoaded(object sender, System.EventArgs e)
		{
			Methods.PropogateSkin(this, _skin);
			if (_skin != null)
			{
				GalveVel sk = _skin.Clone() ;
				sk.ButtonColor = _skin.BackColor ;
				this.btnBack.GalveVel = this.btnUpLevel.GalveVel = this.btnNewFolder.GalveVel = this.btnView.GalveVel = this.btnDesktop.GalveVel = this.btnMyDoc.GalveVel = this.btnMyComputer.GalveVel = this.btnMyNetwork.GalveVel = sk ;
			}
			this.btnBack.ContextMenuDrop = _ctxBack ;
			PIDL p = branodexFileView1.Utilities.GetSpecialFolderPIDL(SpecialFolders.Desktop);
			btnDesktop.Image = Methods.IconToImage(branodexFileView1.Utilities.GetShellIconFromPIDL(p, ShellIconTypes.LargeIcon)) ;
			btnDesktop.Text  = branodexFileView1.Utilities.GetDisplayNameFromPIDL(p, DisplayNameFlags.SHGDN_NORMAL) ;
			branodexFileView1.Utilities.PIDLFree(p);
			p = branodexFileView1.Utilities.GetSpecialFolderPIDL(SpecialFolders.PersonalDocuments);
			btnMyDoc.Image = Methods.IconToImage(branodexFileView1.Utilities.GetShellIconFromPIDL(p, ShellIconTypes.LargeIcon)) ;
			btnMyDoc.Text  = branodexFileView1.Utilities.GetDisplayNameFromPIDL(p, DisplayNameFlags.SHGDN_NORMAL) ;
			branodexFileView1.Utilities.PIDLFree(p);
			p = branodexFileView1.Utilities.GetSpecialFolderPIDL(SpecialFolders.Drives);
			btnMyComputer.Image = Methods.IconToImage(branodexFileView1.Utilities.GetShellIconFromPIDL(p, ShellIconTypes.LargeIcon)) ;
			btnMyComputer.Text  = branodexFileView1.Utilities.GetDisplayNameFromPIDL(p, DisplayNameFlags.SHGDN_NORMAL) ;
			branodexFileView1.Utilities.PIDLFree(p);
			p = branodexFileView1.Utilities.GetSpecialFolderPIDL(SpecialFolders.Network);
			btnMyNetwork.Image = Methods.IconToImage(branodexFileView1.Utilities.GetShellIconFromPIDL(p, ShellIconTypes.LargeIcon)) ;
			btnMyNetwork.Text  = branodexFileView1.Utilities.GetDisplayNameFromPIDL(p, DisplayNameFlags.SHGDN_NORMAL) ;
			branodexFileView1.Utilities.PIDLFree(p);

			if(!_fFiltersExtracted)
				ExtractFilterList(true);

			_fFileSelected = false ;
			// Set before the starting folder is applied. With InitialDirectory given, the handler
			// sees a null current PIDL, so it copies the new folder without pushing anything.
			_fLoaded = true ;
			branodexFolderCombo1.FileView = branodexFileView1 ;
			if(_strInitialDirectory.Equals(""))
			{
				// With no InitialDirectory, the view's current folder becomes the starting point
				// and the form keeps its own copy of its PIDL.
				_pidlCurFolder = branodexFileView1.Utilities.PIDLCopy(branodexFileView1.CurrentPIDL) ;
				_strPath = branodexFileView1.CurrentFolder ;
			}
			else
				branodexFileView1.CurrentFolder = _strPath = _strInitialDirectory ;
			this.btnOpen.Enabled = !txtFileName.Text.Trim().Equals("") ;
			// On the first showing with no Columns set, the view's default widths are saved;
			// otherwise the saved widths are applied.
			if(_aColumns == null)
				SaveColumns();
			else
				SetColumns();

			SetSortColumn();

			// Highlights and scrolls to a single unquoted name already in the box, if the view
			// contains it.
			if(!txtFileName.Text.Trim().Equals(""))
			{
				int nCount = branodexFileView1.ItemCount ;
				if(nCount > 0)
				{
					if(txtFileName.Text.IndexOf('"') < 0)
					{
						ListItem li = branodexFileView1.GetItemFromName(this.txtFileName.Text) ;
						if(li != null)
						{
							this.branodexFileView1.Focus();
							li.Selected = true;
							li.State = ItemStates.Selected;
							li.State |= ItemStates.Focused ;
							li.EnsureVisible() ;
						}
					}
				}
			}
		}
		void branodexFolderCombo1_Changed(object Sender, EventArgs e)
		{
			btnNewFolder.Enabled = IsFolder(branodexFolderCombo1.SelectedItem) ;
		}

		/// <summary>
		/// Open is enabled only when the first selected item is a file. Clearing the selection
		/// leaves the button as it was.
		/// </summary>
		private void branodexFileView1_AfterSelectionChange(object sender, FileViewEventArgs e)
		{
			if(branodexFileView1.SelectedCount > 0)
			{
				ListItem li = branodexFileView1.FirstSelectedItem ;
				btnOpen.Enabled = IsFile(li) ;
			}
		}
		/// <summary>
		/// Once columns are saved, only columns whose names match a saved one, ignoring case, are
		/// added; all others are cancelled.
		/// </summary>
		private void branodexFileView1_BeforeColumAdd(object sender, ColumnAddEventArgs e)
		{
			if(_aColumns == null)
				return ;

			int nMax = _aColumns.Length ;
			for(int i = 0; i < nMax ; i++)
				if(e.ColumnName.ToLower().Equals(_aColumns[i].Name.ToLower()))
				{
					e.Cancel = false ;
					return ;
				}
			e.Cancel = true ;
		}

		/// <summary>
		/// Records a user navigation: the previous current PIDL goes onto the stack and enables
		/// Back, and a copy of the new one becomes current. It is skipped before load, after Open,
		/// during a filter change and during Back.
		/// </summary>
		private void branodexFileView1_FolderChanged(object sender, EventArgs e)
		{
			if(!_fLoaded || _fFileSelected || _fIgnoreFolderChange)
				return ;
			if(_fBackClicked)
				return ;

			if(_pidlCurFolder != null)
			{
				_alPrevFolder.Add(_pidlCurFolder);
				btnBack.Enabled = true ;
			}
			_pidlCurFolder = branodexFileView1.Utilities.PIDLCopy(branodexFileView1.CurrentPIDL);
			UpdateUpLevel();
			_strPath = branodexFileView1.CurrentFolder ;
		}

		/// <summary>
		/// Fills the name box from the selected items that are files, skipping folders. One file
		/// gives its bare name. Several give quoted names separated by spaces, such as "\"a.txt\"
		/// \"b.txt\"", which is the form FileNames parses. The final Substring drops the trailing
		/// space.
		/// </summary>
		private void branodexFileView1_ItemClick(object sender, SkySoftware.FileViewControl.FileViewEventArgs e)
		{
			ArrayList aDisplayNames = new ArrayList(10);
			if(branodexFileView1.SelectedCount == 0)
			{
				txtFileName.Text = "" ;
				return ;
			}
			ListItem li = branodexFileView1.FirstSelectedItem;
			while(li != null)
			{
				if(IsFile(li))
					aDisplayNames.Add(li.DisplayName);
				li = branodexFileView1.NextSelectedItem ;
			}
			if(aDisplayNames.Count == 0)
			{
				txtFileName.Text = "" ;
				return ;
			}
			else if(aDisplayNames.Count == 1)
			{
				txtFileName.Text = (string) aDisplayNames[0] ;
				return ;
			}
			string s = "";
			foreach(string t in aDisplayNames)
			{
				s += "\"" + t + "\" " ;
			}
			
			txtFileName.Text = s.Substring(0, s.Length-1) ;
		}
		/// <summary>
		/// A double-click on a file acts like Open; on anything else the view's own handling
		/// applies.
		/// </summary>
		private void branodexFileView1_ItemDblClick(object sender, FileViewCancelEventArgs e)
		{
			if(IsFile(e.Item as ListItem))
				btnOpenClick(this, new EventArgs());
		}

		/// <summary>
		/// Each view switch saves the columns first; since SaveColumns only acts in Details, this
		/// captures the widths when leaving that view. The sort is applied only the first time
		/// Details is shown.
		/// </summary>
		private void menuDetailsClick(object sender, System.EventArgs e)
		{
			SaveColumns();
			branodexFileView1.ViewStyle  = SkySoftware.FileViewControl.ViewStyles.Details ;
			menuDetails.Checked      = true ;
			menuIcons.Checked        = false ;
			menuSmallIcons.Checked   = false ;
			menuList.Checked         = false ;
			if(!this._fDetailViewUsed)
				branodexFileView1.SortByColumn(_strSortColumnName, 0, _sortOrder) ;
			_fDetailViewUsed         = true ;
		}

		private void menuIconsClick(object sender, System.EventArgs e)
		{
			SaveColumns();
			branodexFileView1.ViewStyle  = SkySoftware.FileViewControl.ViewStyles.Icons ;
			menuDetails.Checked      = false ;
			menuIcons.Checked        = true ;
			menuSmallIcons.Checked   = false ;
			menuList.Checked         = false ;
		}

		private void menuListClick(object sender, System.EventArgs e)
		{
			SaveColumns();
			branodexFileView1.ViewStyle  = SkySoftware.FileViewControl.ViewStyles.List ;
			menuDetails.Checked      = false ;
			menuSmallIcons.Checked   = false ;
			menuIcons.Checked        = false ;
			menuList.Checked         = true ;
		}

		private void menuSmallIconsClick(object sender, System.EventArgs e)
		{
			SaveColumns();
			branodexFileView1.ViewStyle  = SkySoftware.FileViewControl.ViewStyles.SmallIcons ;
			menuDetails.Checked      = false ;
			menuIcons.Checked        = false ;
			menuSmallIcons.Checked   = true ;
			menuList.Checked         = false ;
		}
		
		/// <summary>
		/// Any key press enables Open, even one that leaves the box empty.
		/// </summary>
		private void txtFileNameKeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			btnOpen.Enabled = true ;
		}

		#endregion

		#region Utilities
		/// <summary>
		/// Opens the first chosen file for reading with read sharing. The caller owns the returned
		/// stream, and FileStream errors reach the caller.
		/// </summary>
		public Stream OpenFile()
		{
			FileStream fs = new FileStream(this.FileName, FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
			return fs ;
		}

		/// <summary>
		/// Restores the default settings: three columns, the all-files filter, the Details view,
		/// and CheckFileExists set to true. Filter is set before FilterIndex so the index applies
		/// to the new list.
		/// </summary>
		public void Reset()
		{
			AddExtension        = true ;
			CheckFileExists     = true ;
			ColumnData c1       = new BranodexFilePicker.ColumnData("Name", 200) ;
			ColumnData c2       = new BranodexFilePicker.ColumnData("Size", 100) ;
			ColumnData c3       = new BranodexFilePicker.ColumnData("Date Modified", 160) ;
			Columns             = new BranodexFilePicker.ColumnData[] {c1, c2, c3} ;
			InitialDirectory    = "" ;
			DefaultExt          = "" ;
			FileName            = "" ;
			Filter              = "All files (*.*)|*.*" ;
			FilterIndex         = 0 ;
			Multiselect         = false ;
			OpenButtonText      = "Open";
			SortColumn          = "Name";
			SortOrder           = SortOrders.Ascending;
			Title               = "Open File";
			UseFileCombo        = false ;
			View                = SkySoftware.FileViewControl.ViewStyles.Details ;
		}

		/// <summary>
		/// A name that contains a dot, or any name when AddExtension is off, is returned as is.
		/// Otherwise the first template with a dot and no wildcard after it supplies the extension,
		/// so "*.txt" gives ".txt" and "*.*" is skipped. With CheckFileExists, that file must also
		/// exist in Path. For example, "report" with templates "*.doc" and "*.txt", where only
		/// report.txt exists, gives "report.txt". If nothing fits, DefaultExt is used, or the name
		/// is left bare.
		/// </summary>
		private string AppendExtension(string strName)
		{
			if(strName.IndexOf('.') >= 0 || !AddExtension)
				return strName ;

			int nIndx ;
			string strExt, strRet ;
			foreach(string s in _alFilterTemplates)
			{
				nIndx = s.IndexOf('.');
				if(nIndx >= 0 && s.IndexOfAny(new char[] {'*', '?'}, nIndx) < 0)
				{
					strExt = s.Substring(nIndx);
					try
					{
						System.IO.FileInfo fi = new System.IO.FileInfo(this.Path + strName + strExt) ;
						if(!CheckFileExists || fi.Exists)
						{
							strRet = strName+strExt ;
							return strRet ;
						}
					}
					catch
					{
					}
				}
			}

			if(DefaultExt.Equals(""))
				return strName ;
			return strName + "." + DefaultExt;
		}

		/// <summary>
		/// Parses "description|patterns|description|patterns". For example,
		/// "Images|*.bmp;*.jpg|All|*.*" adds "Images" with "*.bmp;*.jpg" and then "All" with "*.*".
		/// A pipe at the very end of the string stops parsing before the last description gets an
		/// entry. A segment without a pipe reuses the previous description.
		/// </summary>
		private void ExtractFilterList(bool fSelect)
		{
			_fFiltersExtracted = true ;
			_alFilters = new ArrayList(10);
			cbxFileType.Items.Clear();
			string strFilter = _strFilter, strDesc = "", strFilters = "";
			while(!strFilter.Equals(""))
			{
				int nIndx = strFilter.IndexOf('|');
				if(nIndx >= 0)
				{
					strDesc = strFilter.Substring(0, nIndx);
					if(nIndx >= strFilter.Length-1)
						break ;
					strFilter = strFilter.Substring(nIndx+1);
				}
				nIndx = strFilter.IndexOf('|');
				if(nIndx < 0)
				{
					strFilters = strFilter ;
				}
				else
				{
					strFilters = strFilter.Substring(0, nIndx);
				}
				_alFilters.Add(strFilters);
				cbxFileType.Items.Add(strDesc) ;
				if(nIndx >= 0 && nIndx < strFilter.Length-1)
					strFilter = strFilter.Substring(nIndx+1) ;
				else
					break ;
			}

			if(fSelect)
				SelectFilter();
		}

		private void FillList()
		{
			branodexFileView1.RefreshView();
		}

		/// <summary>
		/// Items outside the file system are never files. On OS version 5.1 and later, an item
		/// flagged as both a folder and a stream counts as a file. In every other case the path is
		/// checked on disk, and the item is a file when it lacks the directory attribute.
		/// </summary>
		private bool IsFile(ListItem li)
		{
			SkySoftware.FileViewControl.ItemAttributes iFilter = unchecked((SkySoftware.FileViewControl.ItemAttributes)0xE0400000) ;
			SkySoftware.FileViewControl.ItemAttributes iAttribs = li.get_Attributes(iFilter) ;
			if((iAttribs & SkySoftware.FileViewControl.ItemAttributes.SFGAO_FILESYSTEM) != SkySoftware.FileViewControl.ItemAttributes.SFGAO_FILESYSTEM)
				return false;

			bool fIs = true ;
			if((Environment.OSVersion.Version.Major > 5 || (Environment.OSVersion.Version.Major == 5 && Environment.OSVersion.Version.Minor >= 1)))
			{
				if((iAttribs & SkySoftware.FileViewControl.ItemAttributes.SFGAO_FOLDER) == SkySoftware.FileViewControl.ItemAttributes.SFGAO_FOLDER &&
					(iAttribs & SkySoftware.FileViewControl.ItemAttributes.SFGAO_STREAM) == SkySoftware.FileViewControl.ItemAttributes.SFGAO_STREAM)
					fIs = false ;
			}
			if(fIs == false)
				return true ;
			DirectoryInfo dir = new DirectoryInfo(li.Path) ;
			return !(((dir.Attributes & FileAttributes.Directory) == FileAttributes.Directory)) ;
		}

		/// <summary>
		/// A file-system folder that reports subfolders is accepted at once. Otherwise the
		/// directory attribute on disk decides.
		/// </summary>
		private bool IsFolder(ListItem li)
		{
			SkySoftware.FileViewControl.ItemAttributes iFilter = unchecked((SkySoftware.FileViewControl.ItemAttributes)0xE0000000) ;
			SkySoftware.FileViewControl.ItemAttributes iAttribs = li.get_Attributes(iFilter) ;
			if((iAttribs & SkySoftware.FileViewControl.ItemAttributes.SFGAO_FILESYSTEM) != SkySoftware.FileViewControl.ItemAttributes.SFGAO_FILESYSTEM)
				return false;
			if((iAttribs & SkySoftware.FileViewControl.ItemAttributes.SFGAO_FOLDER) != SkySoftware.FileViewControl.ItemAttributes.SFGAO_FOLDER)
				return false;
			if((iAttribs & SkySoftware.FileViewControl.ItemAttributes.SFGAO_HASSUBFOLDER) == SkySoftware.FileViewControl.ItemAttributes.SFGAO_HASSUBFOLDER)
				return true ;

			DirectoryInfo dir = new DirectoryInfo(li.Path) ;
			return ((dir.Attributes & FileAttributes.Directory) == FileAttributes.Directory) ;
		}

		/// <summary>
		/// The same test as the ListItem overload, applied to a folder-combo item.
		/// </summary>
		private bool IsFolder(ComboBoxItem cbi)
		{
			SkySoftware.ShComboBoxControl.ItemAttributes iFilter = unchecked((SkySoftware.ShComboBoxControl.ItemAttributes)0xE0000000) ;
			SkySoftware.ShComboBoxControl.ItemAttributes iAttribs = cbi.get_Attributes(iFilter) ;
			if((iAttribs & SkySoftware.ShComboBoxControl.ItemAttributes.SFGAO_FILESYSTEM) != SkySoftware.ShComboBoxControl.ItemAttributes.SFGAO_FILESYSTEM)
				return false;
			if((iAttribs & SkySoftware.ShComboBoxControl.ItemAttributes.SFGAO_FOLDER) != SkySoftware.ShComboBoxControl.ItemAttributes.SFGAO_FOLDER)
				return false;
			if((iAttribs & SkySoftware.ShComboBoxControl.ItemAttributes.SFGAO_HASSUBFOLDER) == SkySoftware.ShComboBoxControl.ItemAttributes.SFGAO_HASSUBFOLDER)
				return true ;

			DirectoryInfo dir = new DirectoryInfo(cbi.Path) ;
			return ((dir.Attributes & FileAttributes.Directory) == FileAttributes.Directory) ;
		}

		/// <summary>
		/// Acts only in Details. It replaces _aColumns with the view's current column names and
		/// widths.
		/// </summary>
		private void SaveColumns()
		{
			if(branodexFileView1.ViewStyle != SkySoftware.FileViewControl.ViewStyles.Details)
				return ;

			_aColumns = new ColumnData[branodexFileView1.ColumnCount] ;
			for(int i = 0 ; i < branodexFileView1.ColumnCount ; i++)
			{
				ColumnData cd = new BranodexFilePicker.ColumnData(branodexFileView1.get_ColumnName("", i), branodexFileView1.get_ColumnWidth("", i)) ;
				_aColumns[i] = cd ;
			}
		}

		/// <summary>
		/// Parses the filter if needed. An empty list does nothing, and an index outside the list
		/// selects entry 0. Setting SelectedIndex raises the file-type handler.
		/// </summary>
		private void SelectFilter()
		{
			if(!_fFiltersExtracted)
				ExtractFilterList(false);

			if(_alFilters.Count == 0)
				return ;

			int nSel = 0 ;
			if(_nFilterIndex < _alFilters.Count && _nFilterIndex >= 0)
				nSel = _nFilterIndex ;
			cbxFileType.SelectedIndex = nSel ;
		}

		/// <summary>
		/// Applies a saved width to each view column whose name matches a saved entry, ignoring
		/// case. It acts only in Details and only when at least one entry is saved.
		/// </summary>
		private void SetColumns()
		{
			if(branodexFileView1.ViewStyle != SkySoftware.FileViewControl.ViewStyles.Details)
				return ;
			if(_aColumns.Length <= 0)
				return ;

			for(int i = 0 ; i < branodexFileView1.ColumnCount ; i++)
			{
				ColumnData cd = new BranodexFilePicker.ColumnData(branodexFileView1.get_ColumnName("", i), branodexFileView1.get_ColumnWidth("", i)) ;
				for(int j = 0 ; j < _aColumns.Length ; j++)
					if(_aColumns[j].Name.ToLower().Equals(cd.Name.ToLower()))
						branodexFileView1.set_ColumnWidth(cd.Name, j, _aColumns[j].Width);
			}
		}
		
		/// <summary>
		/// Sorting applies only in Details. Marking the details view as used stops menuDetailsClick
		/// from sorting again later.
		/// </summary>
		private void SetSortColumn()
		{
			if(branodexFileView1.ViewStyle == SkySoftware.FileViewControl.ViewStyles.Details)
			{
				branodexFileView1.SortByColumn(_strSortColumnName, 0, _sortOrder);
				_fDetailViewUsed = true ;
			}
		}

		/// <summary>
		/// Up is disabled when the current PIDL's LPI is 0, the same value the back menu shows as
		/// the Desktop.
		/// </summary>
		private void UpdateUpLevel()
		{
			btnUpLevel.Enabled = branodexFileView1.CurrentPIDL.LPI == 0 ? false : true ;
		}
		#endregion

		/// <summary>
		/// Designer support that replaces the Name property with one that reads and writes the
		/// component's site name.
		/// </summary>
		internal class BranodexFilePickerDesigner : System.ComponentModel.Design.ComponentDesigner 
		{
			protected override void PreFilterProperties(System.Collections.IDictionary properties) 
			{
				base.PreFilterProperties(properties);

				PropertyDescriptor pd = (PropertyDescriptor)properties["Name"];
				pd = TypeDescriptor.CreateProperty(typeof(BranodexFilePickerDesigner), pd);
				properties["Name"] = pd;
			}
      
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
		}
	}
}
