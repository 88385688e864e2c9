/*
 * Shows a PrintPreviewControl under a toolbar of skinned buttons, a zoom drop-down menu and a page
 * number box, all wired to the handlers below by InitializeComponent. On Load, formLoaded applies
 * the skin to every child control, starts in Auto zoom and replays the click handler for the
 * chosen PreviewPages layout. The zoom handlers share _curZoomMenu, which tracks the one checked
 * menu item, so they rely on Load having run first. Printing raises BeforePrint, which can cancel,
 * and the dialog closes whether or not it prints.
 */
namespace QuasaVan.Tools
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Drawing.Printing;
	using System.Runtime.CompilerServices;

	[Designer(typeof(BranodexPrintPreviewDialog.BranodexPrintPreviewDialogDesigner))]
	[ToolboxItem(true), DesignTimeVisible(true)]
	[DefaultEvent("Click"), ToolboxBitmap(typeof(BranodexPrintPreviewDialog), "Dialogs.BranodexPrintPreviewDialog.ico")]
	public class BranodexPrintPreviewDialog : System.Windows.Forms.Form
	{
		/// <summary>
		/// Swaps the design-time "Name" property for one bound to this designer's private Name,
		/// which reads and writes the component's Site name.
		/// </summary>
		internal class BranodexPrintPreviewDialogDesigner : System.ComponentModel.Design.ComponentDesigner
		{
			private string Name
			{
				get { return this.Component.Site.Name; }
				set { this.Component.Site.Name = value; }
			}
			protected override void PreFilterProperties(IDictionary properties)
			{
				base.PreFilterProperties (properties);
				
				PropertyDescriptor descriptor = (PropertyDescriptor)properties["Name"];
				descriptor = TypeDescriptor.CreateProperty (typeof(BranodexPrintPreviewDialogDesigner),
					descriptor);
				properties["Name"] = descriptor;
			}
		}
		private QuasaVan.Tools.BranodexControlBar branodexControlBar1;
		private System.Windows.Forms.PrintPreviewControl printPreviewControl1;
		private BranodexButton btnPrint;
		private BranodexButton btnZoom;
		private BranodexContextMenu ctxMenuZoom;
		private MenuCmd ctxMenuZoomAuto;
		private MenuCmd ctxMenuZoom500;
		private MenuCmd ctxMenuZoom200;
		private MenuCmd ctxMenuZoom150;
		private MenuCmd ctxMenuZoom100;
		private MenuCmd ctxMenuZoom75;
		private MenuCmd ctxMenuZoom50;
		private MenuCmd ctxMenuZoom25;
		private MenuCmd ctxMenuZoom10;
		private BranodexButton btnOnePage;
		private BranodexButton btnTwoPages;
		private BranodexButton btnThreePages;
		private BranodexButton btnFourPages;
		private BranodexButton btnSep1;
		private BranodexButton btnSep2;
		private BranodexButton btnClose;
		private BranodexButton branodexButton1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.NumericUpDown numPage;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Backing delegate for BeforePrint; the synchronized accessors lock the instance while
		/// handlers are added or removed.
		/// </summary>
		private PrintEventHandler _beforePrint;

		private GalveVel _skin;
		/// <summary>
		/// The zoom menu item currently checked; set by formLoaded and by each zoom handler, which
		/// dereference it.
		/// </summary>
		private MenuCmd _curZoomMenu;
		private PreviewPages _previewPages;

		public event PrintEventHandler BeforePrint
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add{_beforePrint+=value;}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove{_beforePrint-=value;}
		}

		public BranodexPrintPreviewDialog()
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
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(BranodexPrintPreviewDialog));
			this.branodexControlBar1 = new QuasaVan.Tools.BranodexControlBar();
			this.numPage = new System.Windows.Forms.NumericUpDown();
			this.label1 = new System.Windows.Forms.Label();
			this.branodexButton1 = new QuasaVan.Tools.BranodexButton();
			this.btnClose = new QuasaVan.Tools.BranodexButton();
			this.btnSep2 = new QuasaVan.Tools.BranodexButton();
			this.btnSep1 = new QuasaVan.Tools.BranodexButton();
			this.btnFourPages = new QuasaVan.Tools.BranodexButton();
			this.btnThreePages = new QuasaVan.Tools.BranodexButton();
			this.btnTwoPages = new QuasaVan.Tools.BranodexButton();
			this.btnOnePage = new QuasaVan.Tools.BranodexButton();
			this.btnZoom = new QuasaVan.Tools.BranodexButton();
			this.ctxMenuZoom = new QuasaVan.Tools.BranodexContextMenu(this.components);
			this.ctxMenuZoomAuto = new QuasaVan.Tools.MenuCmd();
			this.ctxMenuZoom500 = new QuasaVan.Tools.MenuCmd();
			this.ctxMenuZoom200 = new QuasaVan.Tools.MenuCmd();
			this.ctxMenuZoom150 = new QuasaVan.Tools.MenuCmd();
			this.ctxMenuZoom100 = new QuasaVan.Tools.MenuCmd();
			this.ctxMenuZoom75 = new QuasaVan.Tools.MenuCmd();
			this.ctxMenuZoom50 = new QuasaVan.Tools.MenuCmd();
			this.ctxMenuZoom25 = new QuasaVan.Tools.MenuCmd();
			this.ctxMenuZoom10 = new QuasaVan.Tools.MenuCmd();
			this.btnPrint = new QuasaVan.Tools.BranodexButton();
			this.printPreviewControl1 = new System.Windows.Forms.PrintPreviewControl();
			((System.ComponentModel.ISupportInitialize)(this.branodexControlBar1)).BeginInit();
			this.branodexControlBar1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numPage)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ctxMenuZoom)).BeginInit();
			this.SuspendLayout();
			// 
			// branodexControlBar1
			// 
			this.branodexControlBar1.AutoPosition = true;
			this.branodexControlBar1.AutoSize = true;
			this.branodexControlBar1.ControlGap = 2;
			this.branodexControlBar1.Controls.Add(this.numPage);
			this.branodexControlBar1.Controls.Add(this.label1);
			this.branodexControlBar1.Controls.Add(this.branodexButton1);
			this.branodexControlBar1.Controls.Add(this.btnClose);
			this.branodexControlBar1.Controls.Add(this.btnSep2);
			this.branodexControlBar1.Controls.Add(this.btnSep1);
			this.branodexControlBar1.Controls.Add(this.btnFourPages);
			this.branodexControlBar1.Controls.Add(this.btnThreePages);
			this.branodexControlBar1.Controls.Add(this.btnTwoPages);
			this.branodexControlBar1.Controls.Add(this.btnOnePage);
			this.branodexControlBar1.Controls.Add(this.btnZoom);
			this.branodexControlBar1.Controls.Add(this.btnPrint);
			this.branodexControlBar1.Dock = System.Windows.Forms.DockStyle.Top;
			this.branodexControlBar1.DropArrowImage = null;
			this.branodexControlBar1.DropMenuIfNeeded = false;
			this.branodexControlBar1.Location = new System.Drawing.Point(0, 0);
			this.branodexControlBar1.Name = "branodexControlBar1";
			this.branodexControlBar1.Size = new System.Drawing.Size(372, 30);
			this.branodexControlBar1.TabIndex = 0;
			// 
			// numPage
			// 
			this.numPage.Location = new System.Drawing.Point(314, 4);
			this.numPage.Name = "numPage";
			this.numPage.Size = new System.Drawing.Size(52, 22);
			this.numPage.TabIndex = 11;
			this.numPage.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.numPage.Value = new System.Decimal(new int[] {
																  1,
																  0,
																  0,
																  0});
			this.numPage.ValueChanged += new System.EventHandler(this.numPageChanged);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(272, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(40, 30);
			this.label1.TabIndex = 10;
			this.label1.Text = "Page:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// branodexButton1
			// 
			this.branodexButton1.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.branodexButton1.BorderColor = System.Drawing.Color.Black;
			this.branodexButton1.DisabledColor = System.Drawing.Color.FromArgb(((System.Byte)(180)), ((System.Byte)(177)), ((System.Byte)(163)));
			this.branodexButton1.DropArrowImage = ((System.Drawing.Image)(resources.GetObject("branodexButton1.DropArrowImage")));
			this.branodexButton1.FlatStyle = QuasaVan.Tools.BranodexFlatStyle.ThreeD;
			this.branodexButton1.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F);
			this.branodexButton1.HighlightColor = System.Drawing.Color.LightGray;
			this.branodexButton1.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.branodexButton1.Location = new System.Drawing.Point(262, 0);
			this.branodexButton1.Name = "branodexButton1";
			this.branodexButton1.Size = new System.Drawing.Size(8, 30);
			this.branodexButton1.Style = QuasaVan.Tools.BranodexButtonStyle.Separator;
			this.branodexButton1.TabIndex = 9;
			this.branodexButton1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.branodexButton1.TextPadding.Bottom = 0;
			this.branodexButton1.TextPadding.Left = 0;
			this.branodexButton1.TextPadding.Right = 0;
			this.branodexButton1.TextPadding.Top = 0;
			// 
			// btnClose
			// 
			this.btnClose.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.btnClose.BorderColor = System.Drawing.Color.Black;
			this.btnClose.DisabledColor = System.Drawing.Color.FromArgb(((System.Byte)(180)), ((System.Byte)(177)), ((System.Byte)(163)));
			this.btnClose.DropArrowImage = ((System.Drawing.Image)(resources.GetObject("btnClose.DropArrowImage")));
			this.btnClose.FlatStyle = QuasaVan.Tools.BranodexFlatStyle.Popup;
			this.btnClose.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F);
			this.btnClose.HighlightColor = System.Drawing.Color.LightGray;
			this.btnClose.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btnClose.Location = new System.Drawing.Point(214, 0);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(46, 30);
			this.btnClose.Style = QuasaVan.Tools.BranodexButtonStyle.PushButton;
			this.btnClose.TabIndex = 8;
			this.btnClose.Text = "Close";
			this.btnClose.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btnClose.TextPadding.Bottom = 0;
			this.btnClose.TextPadding.Left = 0;
			this.btnClose.TextPadding.Right = 0;
			this.btnClose.TextPadding.Top = 0;
			this.btnClose.Click += new System.EventHandler(this.btnCloseClick);
			// 
			// btnSep2
			// 
			this.btnSep2.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.btnSep2.BorderColor = System.Drawing.Color.Black;
			this.btnSep2.DisabledColor = System.Drawing.Color.FromArgb(((System.Byte)(180)), ((System.Byte)(177)), ((System.Byte)(163)));
			this.btnSep2.DropArrowImage = ((System.Drawing.Image)(resources.GetObject("btnSep2.DropArrowImage")));
			this.btnSep2.FlatStyle = QuasaVan.Tools.BranodexFlatStyle.ThreeD;
			this.btnSep2.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F);
			this.btnSep2.HighlightColor = System.Drawing.Color.LightGray;
			this.btnSep2.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btnSep2.Location = new System.Drawing.Point(204, 0);
			this.btnSep2.Name = "btnSep2";
			this.btnSep2.Size = new System.Drawing.Size(8, 30);
			this.btnSep2.Style = QuasaVan.Tools.BranodexButtonStyle.Separator;
			this.btnSep2.TabIndex = 7;
			this.btnSep2.Text = "branodexButton1";
			this.btnSep2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btnSep2.TextPadding.Bottom = 0;
			this.btnSep2.TextPadding.Left = 0;
			this.btnSep2.TextPadding.Right = 0;
			this.btnSep2.TextPadding.Top = 0;
			// 
			// btnSep1
			// 
			this.btnSep1.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.btnSep1.BorderColor = System.Drawing.Color.Black;
			this.btnSep1.DisabledColor = System.Drawing.Color.FromArgb(((System.Byte)(180)), ((System.Byte)(177)), ((System.Byte)(163)));
			this.btnSep1.DropArrowImage = ((System.Drawing.Image)(resources.GetObject("btnSep1.DropArrowImage")));
			this.btnSep1.FlatStyle = QuasaVan.Tools.BranodexFlatStyle.ThreeD;
			this.btnSep1.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F);
			this.btnSep1.HighlightColor = System.Drawing.Color.LightGray;
			this.btnSep1.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btnSep1.Location = new System.Drawing.Point(74, 0);
			this.btnSep1.Name = "btnSep1";
			this.btnSep1.Size = new System.Drawing.Size(8, 30);
			this.btnSep1.Style = QuasaVan.Tools.BranodexButtonStyle.Separator;
			this.btnSep1.TabIndex = 6;
			this.btnSep1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btnSep1.TextPadding.Bottom = 0;
			this.btnSep1.TextPadding.Left = 0;
			this.btnSep1.TextPadding.Right = 0;
			this.btnSep1.TextPadding.Top = 0;
			// 
			// btnFourPages
			// 
			this.btnFourPages.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.btnFourPages.BorderColor = System.Drawing.Color.Black;
			this.btnFourPages.DisabledColor = System.Drawing.Color.FromArgb(((System.Byte)(180)), ((System.Byte)(177)), ((System.Byte)(163)));
			this.btnFourPages.DropArrowImage = ((System.Drawing.Image)(resources.GetObject("btnFourPages.DropArrowImage")));
			this.btnFourPages.FlatStyle = QuasaVan.Tools.BranodexFlatStyle.Detent;
			this.btnFourPages.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F);
			this.btnFourPages.HighlightColor = System.Drawing.Color.LightGray;
			this.btnFourPages.Image = ((System.Drawing.Image)(resources.GetObject("btnFourPages.Image")));
			this.btnFourPages.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btnFourPages.Location = new System.Drawing.Point(174, 0);
			this.btnFourPages.Name = "btnFourPages";
			this.btnFourPages.Size = new System.Drawing.Size(28, 30);
			this.btnFourPages.Style = QuasaVan.Tools.BranodexButtonStyle.Toggle;
			this.btnFourPages.TabIndex = 5;
			this.btnFourPages.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btnFourPages.TextPadding.Bottom = 0;
			this.btnFourPages.TextPadding.Left = 0;
			this.btnFourPages.TextPadding.Right = 0;
			this.btnFourPages.TextPadding.Top = 0;
			this.btnFourPages.Click += new System.EventHandler(this.btnFourPagesClick);
			// 
			// btnThreePages
			// 
			this.btnThreePages.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.btnThreePages.BorderColor = System.Drawing.Color.Black;
			this.btnThreePages.DisabledColor = System.Drawing.Color.FromArgb(((System.Byte)(180)), ((System.Byte)(177)), ((System.Byte)(163)));
			this.btnThreePages.DropArrowImage = ((System.Drawing.Image)(resources.GetObject("btnThreePages.DropArrowImage")));
			this.btnThreePages.FlatStyle = QuasaVan.Tools.BranodexFlatStyle.Detent;
			this.btnThreePages.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F);
			this.btnThreePages.HighlightColor = System.Drawing.Color.LightGray;
			this.btnThreePages.Image = ((System.Drawing.Image)(resources.GetObject("btnThreePages.Image")));
			this.btnThreePages.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btnThreePages.Location = new System.Drawing.Point(144, 0);
			this.btnThreePages.Name = "btnThreePages";
			this.btnThreePages.Size = new System.Drawing.Size(28, 30);
			this.btnThreePages.Style = QuasaVan.Tools.BranodexButtonStyle.Toggle;
			this.btnThreePages.TabIndex = 4;
			this.btnThreePages.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btnThreePages.TextPadding.Bottom = 0;
			this.btnThreePages.TextPadding.Left = 0;
			this.btnThreePages.TextPadding.Right = 0;
			this.btnThreePages.TextPadding.Top = 0;
			this.btnThreePages.Click += new System.EventHandler(this.btnThreePagesClick);
			// 
			// btnTwoPages
			// 
			this.btnTwoPages.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.btnTwoPages.BorderColor = System.Drawing.Color.Black;
			this.btnTwoPages.DisabledColor = System.Drawing.Color.FromArgb(((System.Byte)(180)), ((System.Byte)(177)), ((System.Byte)(163)));
			this.btnTwoPages.DropArrowImage = ((System.Drawing.Image)(resources.GetObject("btnTwoPages.DropArrowImage")));
			this.btnTwoPages.FlatStyle = QuasaVan.Tools.BranodexFlatStyle.Detent;
			this.btnTwoPages.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F);
			this.btnTwoPages.HighlightColor = System.Drawing.Color.LightGray;
			this.btnTwoPages.Image = ((System.Drawing.Image)(resources.GetObject("btnTwoPages.Image")));
			this.btnTwoPages.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btnTwoPages.Location = new System.Drawing.Point(114, 0);
			this.btnTwoPages.Name = "btnTwoPages";
			this.btnTwoPages.Size = new System.Drawing.Size(28, 30);
			this.btnTwoPages.Style = QuasaVan.Tools.BranodexButtonStyle.Toggle;
			this.btnTwoPages.TabIndex = 3;
			this.btnTwoPages.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btnTwoPages.TextPadding.Bottom = 0;
			this.btnTwoPages.TextPadding.Left = 0;
			this.btnTwoPages.TextPadding.Right = 0;
			this.btnTwoPages.TextPadding.Top = 0;
			this.btnTwoPages.Click += new System.EventHandler(this.btnTwoPagesClick);
			// 
			// btnOnePage
			// 
			this.btnOnePage.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.btnOnePage.BorderColor = System.Drawing.Color.Black;
			this.btnOnePage.DisabledColor = System.Drawing.Color.FromArgb(((System.Byte)(180)), ((System.Byte)(177)), ((System.Byte)(163)));
			this.btnOnePage.DropArrowImage = ((System.Drawing.Image)(resources.GetObject("btnOnePage.DropArrowImage")));
			this.btnOnePage.FlatStyle = QuasaVan.Tools.BranodexFlatStyle.Detent;
			this.btnOnePage.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F);
			this.btnOnePage.HighlightColor = System.Drawing.Color.LightGray;
			this.btnOnePage.Image = ((System.Drawing.Image)(resources.GetObject("btnOnePage.Image")));
			this.btnOnePage.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btnOnePage.Location = new System.Drawing.Point(84, 0);
			this.btnOnePage.Name = "btnOnePage";
			this.btnOnePage.Size = new System.Drawing.Size(28, 30);
			this.btnOnePage.Style = QuasaVan.Tools.BranodexButtonStyle.Toggle;
			this.btnOnePage.TabIndex = 2;
			this.btnOnePage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btnOnePage.TextPadding.Bottom = 0;
			this.btnOnePage.TextPadding.Left = 0;
			this.btnOnePage.TextPadding.Right = 0;
			this.btnOnePage.TextPadding.Top = 0;
			this.btnOnePage.Click += new System.EventHandler(this.btnOnePageClick);
			// 
			// btnZoom
			// 
			this.btnZoom.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.btnZoom.BorderColor = System.Drawing.Color.Black;
			this.btnZoom.ContextMenuDrop = this.ctxMenuZoom;
			this.btnZoom.DisabledColor = System.Drawing.Color.FromArgb(((System.Byte)(180)), ((System.Byte)(177)), ((System.Byte)(163)));
			this.btnZoom.DropArrowImage = ((System.Drawing.Image)(resources.GetObject("btnZoom.DropArrowImage")));
			this.btnZoom.FlatStyle = QuasaVan.Tools.BranodexFlatStyle.Popup;
			this.btnZoom.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F);
			this.btnZoom.HighlightColor = System.Drawing.Color.LightGray;
			this.btnZoom.Image = ((System.Drawing.Image)(resources.GetObject("btnZoom.Image")));
			this.btnZoom.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btnZoom.Location = new System.Drawing.Point(30, 0);
			this.btnZoom.Name = "btnZoom";
			this.btnZoom.Size = new System.Drawing.Size(42, 30);
			this.btnZoom.Style = QuasaVan.Tools.BranodexButtonStyle.DropCombo;
			this.btnZoom.TabIndex = 1;
			this.btnZoom.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btnZoom.TextPadding.Bottom = 0;
			this.btnZoom.TextPadding.Left = 0;
			this.btnZoom.TextPadding.Right = 0;
			this.btnZoom.TextPadding.Top = 0;
			this.btnZoom.Click += new System.EventHandler(this.btnZoomClick);
			// 
			// ctxMenuZoom
			// 
			this.ctxMenuZoom.Location = new System.Drawing.Point(166, 17);
			this.ctxMenuZoom.MenuCmds.AddRange(new QuasaVan.Tools.MenuCmd[] {
																				this.ctxMenuZoomAuto,
																				this.ctxMenuZoom500,
																				this.ctxMenuZoom200,
																				this.ctxMenuZoom150,
																				this.ctxMenuZoom100,
																				this.ctxMenuZoom75,
																				this.ctxMenuZoom50,
																				this.ctxMenuZoom25,
																				this.ctxMenuZoom10});
			this.ctxMenuZoom.Name = "ctxMenuZoom";
			this.ctxMenuZoom.SelectedItem = null;
			this.ctxMenuZoom.TabIndex = 0;
			// 
			// ctxMenuZoomAuto
			// 
			this.ctxMenuZoomAuto.LabelBackColor = System.Drawing.SystemColors.Menu;
			this.ctxMenuZoomAuto.LabelFont = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
			this.ctxMenuZoomAuto.LabelTextColor = System.Drawing.SystemColors.MenuText;
			this.ctxMenuZoomAuto.Location = new System.Drawing.Point(301, 17);
			this.ctxMenuZoomAuto.Name = "ctxMenuZoomAuto";
			this.ctxMenuZoomAuto.TabIndex = 0;
			this.ctxMenuZoomAuto.Text = "Auto";
			this.ctxMenuZoomAuto.Click += new System.EventHandler(this.ctxMenuZoomAutoClick);
			// 
			// ctxMenuZoom500
			// 
			this.ctxMenuZoom500.LabelBackColor = System.Drawing.SystemColors.Menu;
			this.ctxMenuZoom500.LabelFont = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
			this.ctxMenuZoom500.LabelTextColor = System.Drawing.SystemColors.MenuText;
			this.ctxMenuZoom500.Location = new System.Drawing.Point(918, 17);
			this.ctxMenuZoom500.Name = "ctxMenuZoom500";
			this.ctxMenuZoom500.TabIndex = 0;
			this.ctxMenuZoom500.Tag = "5.0";
			this.ctxMenuZoom500.Text = "500%";
			this.ctxMenuZoom500.Click += new System.EventHandler(this.ctxMenuZoomPct);
			// 
			// ctxMenuZoom200
			// 
			this.ctxMenuZoom200.LabelBackColor = System.Drawing.SystemColors.Menu;
			this.ctxMenuZoom200.LabelFont = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
			this.ctxMenuZoom200.LabelTextColor = System.Drawing.SystemColors.MenuText;
			this.ctxMenuZoom200.Location = new System.Drawing.Point(463, 17);
			this.ctxMenuZoom200.Name = "ctxMenuZoom200";
			this.ctxMenuZoom200.TabIndex = 0;
			this.ctxMenuZoom200.Tag = "2.0";
			this.ctxMenuZoom200.Text = "200%";
			this.ctxMenuZoom200.Click += new System.EventHandler(this.ctxMenuZoomPct);
			// 
			// ctxMenuZoom150
			// 
			this.ctxMenuZoom150.LabelBackColor = System.Drawing.SystemColors.Menu;
			this.ctxMenuZoom150.LabelFont = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
			this.ctxMenuZoom150.LabelTextColor = System.Drawing.SystemColors.MenuText;
			this.ctxMenuZoom150.Location = new System.Drawing.Point(174, 56);
			this.ctxMenuZoom150.Name = "ctxMenuZoom150";
			this.ctxMenuZoom150.TabIndex = 0;
			this.ctxMenuZoom150.Tag = "1.5";
			this.ctxMenuZoom150.Text = "150%";
			this.ctxMenuZoom150.Click += new System.EventHandler(this.ctxMenuZoomPct);
			// 
			// ctxMenuZoom100
			// 
			this.ctxMenuZoom100.LabelBackColor = System.Drawing.SystemColors.Menu;
			this.ctxMenuZoom100.LabelFont = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
			this.ctxMenuZoom100.LabelTextColor = System.Drawing.SystemColors.MenuText;
			this.ctxMenuZoom100.Location = new System.Drawing.Point(17, 56);
			this.ctxMenuZoom100.Name = "ctxMenuZoom100";
			this.ctxMenuZoom100.TabIndex = 0;
			this.ctxMenuZoom100.Tag = "1.0";
			this.ctxMenuZoom100.Text = "100%";
			this.ctxMenuZoom100.Click += new System.EventHandler(this.ctxMenuZoomPct);
			// 
			// ctxMenuZoom75
			// 
			this.ctxMenuZoom75.LabelBackColor = System.Drawing.SystemColors.Menu;
			this.ctxMenuZoom75.LabelFont = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
			this.ctxMenuZoom75.LabelTextColor = System.Drawing.SystemColors.MenuText;
			this.ctxMenuZoom75.Location = new System.Drawing.Point(620, 17);
			this.ctxMenuZoom75.Name = "ctxMenuZoom75";
			this.ctxMenuZoom75.TabIndex = 0;
			this.ctxMenuZoom75.Tag = "0.75";
			this.ctxMenuZoom75.Text = "75%";
			this.ctxMenuZoom75.Click += new System.EventHandler(this.ctxMenuZoomPct);
			// 
			// ctxMenuZoom50
			// 
			this.ctxMenuZoom50.LabelBackColor = System.Drawing.SystemColors.Menu;
			this.ctxMenuZoom50.LabelFont = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
			this.ctxMenuZoom50.LabelTextColor = System.Drawing.SystemColors.MenuText;
			this.ctxMenuZoom50.Location = new System.Drawing.Point(152, 17);
			this.ctxMenuZoom50.Name = "ctxMenuZoom50";
			this.ctxMenuZoom50.TabIndex = 0;
			this.ctxMenuZoom50.Tag = "0.5";
			this.ctxMenuZoom50.Text = "50%";
			this.ctxMenuZoom50.Click += new System.EventHandler(this.ctxMenuZoomPct);
			// 
			// ctxMenuZoom25
			// 
			this.ctxMenuZoom25.LabelBackColor = System.Drawing.SystemColors.Menu;
			this.ctxMenuZoom25.LabelFont = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
			this.ctxMenuZoom25.LabelTextColor = System.Drawing.SystemColors.MenuText;
			this.ctxMenuZoom25.Location = new System.Drawing.Point(331, 56);
			this.ctxMenuZoom25.Name = "ctxMenuZoom25";
			this.ctxMenuZoom25.TabIndex = 0;
			this.ctxMenuZoom25.Tag = "0.25";
			this.ctxMenuZoom25.Text = "25%";
			this.ctxMenuZoom25.Click += new System.EventHandler(this.ctxMenuZoomPct);
			// 
			// ctxMenuZoom10
			// 
			this.ctxMenuZoom10.LabelBackColor = System.Drawing.SystemColors.Menu;
			this.ctxMenuZoom10.LabelFont = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
			this.ctxMenuZoom10.LabelTextColor = System.Drawing.SystemColors.MenuText;
			this.ctxMenuZoom10.Location = new System.Drawing.Point(769, 17);
			this.ctxMenuZoom10.Name = "ctxMenuZoom10";
			this.ctxMenuZoom10.TabIndex = 0;
			this.ctxMenuZoom10.Tag = "0.1";
			this.ctxMenuZoom10.Text = "10%";
			this.ctxMenuZoom10.Click += new System.EventHandler(this.ctxMenuZoomPct);
			// 
			// btnPrint
			// 
			this.btnPrint.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.btnPrint.BorderColor = System.Drawing.Color.Black;
			this.btnPrint.DisabledColor = System.Drawing.Color.FromArgb(((System.Byte)(180)), ((System.Byte)(177)), ((System.Byte)(163)));
			this.btnPrint.DropArrowImage = ((System.Drawing.Image)(resources.GetObject("btnPrint.DropArrowImage")));
			this.btnPrint.FlatStyle = QuasaVan.Tools.BranodexFlatStyle.Popup;
			this.btnPrint.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F);
			this.btnPrint.HighlightColor = System.Drawing.Color.LightGray;
			this.btnPrint.Image = ((System.Drawing.Image)(resources.GetObject("btnPrint.Image")));
			this.btnPrint.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btnPrint.Location = new System.Drawing.Point(0, 0);
			this.btnPrint.Name = "btnPrint";
			this.btnPrint.Size = new System.Drawing.Size(28, 30);
			this.btnPrint.Style = QuasaVan.Tools.BranodexButtonStyle.PushButton;
			this.btnPrint.TabIndex = 0;
			this.btnPrint.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btnPrint.TextPadding.Bottom = 0;
			this.btnPrint.TextPadding.Left = 0;
			this.btnPrint.TextPadding.Right = 0;
			this.btnPrint.TextPadding.Top = 0;
			this.btnPrint.Click += new System.EventHandler(this.btnPrintClick);
			// 
			// printPreviewControl1
			// 
			this.printPreviewControl1.AutoZoom = false;
			this.printPreviewControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.printPreviewControl1.Location = new System.Drawing.Point(0, 30);
			this.printPreviewControl1.Name = "printPreviewControl1";
			this.printPreviewControl1.Size = new System.Drawing.Size(372, 266);
			this.printPreviewControl1.TabIndex = 1;
			this.printPreviewControl1.Zoom = 0.3;
			// 
			// BranodexPrintPreviewDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.ClientSize = new System.Drawing.Size(372, 296);
			this.Controls.Add(this.printPreviewControl1);
			this.Controls.Add(this.branodexControlBar1);
			this.Name = "BranodexPrintPreviewDialog";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "BranodexPrintPreviewDialog";
			this.Load += new System.EventHandler(this.formLoaded);
			((System.ComponentModel.ISupportInitialize)(this.branodexControlBar1)).EndInit();
			this.branodexControlBar1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numPage)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ctxMenuZoom)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private void formLoaded(object sender, System.EventArgs e)
		{
			if(_skin != null)
			{
				// The clone takes the ButtonColor change, so _skin's own ButtonColor is not
				// assigned here.
				GalveVel NewSkin = _skin.Clone();
				NewSkin.ButtonColor = _skin.BackColor;
				Methods.PropogateSkin(this, NewSkin);
			}

			// Every load starts in Auto zoom, overriding the designer's fixed Zoom of 0.3 with
			// AutoZoom off.
			this._curZoomMenu = this.ctxMenuZoomAuto;
			this.ctxMenuZoomAuto.Checked = true;
			this.printPreviewControl1.AutoZoom = true;

			// Calls the matching button handler so the toggle states and the rows and columns stay
			// in step; any other value leaves the layout unchanged.
			switch(_previewPages)
			{
				case PreviewPages.One:
					this.btnOnePageClick(new object(), new System.EventArgs());
					break;

				case PreviewPages.Two:
					this.btnTwoPagesClick(new object(), new System.EventArgs());
					break;

				case PreviewPages.Three:
					this.btnThreePagesClick(new object(), new System.EventArgs());
					break;

				case PreviewPages.Four:
					this.btnFourPagesClick(new object(), new System.EventArgs());
					break;
			}
		}

		private void btnPrintClick(object sender, System.EventArgs e)
		{
			if(_beforePrint != null)
			{
				// Cancel starts false; if any handler sets it true, the dialog closes without
				// printing.
				PrintEventArgs EventArgs = new PrintEventArgs();
				EventArgs.Cancel = false;
				_beforePrint(this, EventArgs);

				if(EventArgs.Cancel)
				{
					this.Close();
					return;
				}
			}

			// With no document nothing prints, but the dialog still closes below.
			if(this.printPreviewControl1.Document != null)
				this.printPreviewControl1.Document.Print();

			this.Close();
		}

		private void ctxMenuZoomPct(object sender, System.EventArgs e)
		{
			// Each percentage item holds its factor as a Tag string, e.g. "0.75" becomes Zoom
			// 0.75, shown as 75%.
			MenuCmd SelectedMenu = (MenuCmd)sender;

			// Unchecking the previous item first keeps exactly one item checked.
			_curZoomMenu.Checked = false;
			SelectedMenu.Checked = true;
			_curZoomMenu = SelectedMenu;

			// AutoZoom is turned off so the fixed factor set next is the one kept.
			printPreviewControl1.AutoZoom = false;
			printPreviewControl1.Zoom = System.Convert.ToDouble(SelectedMenu.Tag, System.Globalization.CultureInfo.InvariantCulture);
		}

		private void ctxMenuZoomAutoClick(object sender, System.EventArgs e)
		{
			_curZoomMenu.Checked = false;
			_curZoomMenu = ctxMenuZoomAuto;
			ctxMenuZoomAuto.Checked = true;

			printPreviewControl1.AutoZoom = true;
		}

		private void btnZoomClick(object sender, System.EventArgs e)
		{
			// Each click steps to the next level: Auto, 10, 25, 50, 75, 100, 150, 200, 500, then
			// back to Auto. For example, from 75% a click applies Tag "1.0", giving 100%. If the
			// current item matches none of these, nothing changes.
			if(_curZoomMenu == ctxMenuZoomAuto)
				ctxMenuZoomPct(ctxMenuZoom10, e);
			else if(_curZoomMenu == ctxMenuZoom10)
				ctxMenuZoomPct(ctxMenuZoom25, e);
			else if(_curZoomMenu == ctxMenuZoom25)
				ctxMenuZoomPct(ctxMenuZoom50, e);
			else if(_curZoomMenu == ctxMenuZoom50)
				ctxMenuZoomPct(ctxMenuZoom75, e);
			else if(_curZoomMenu == ctxMenuZoom75)
				ctxMenuZoomPct(ctxMenuZoom100, e);
			else if(_curZoomMenu == ctxMenuZoom100)
				ctxMenuZoomPct(ctxMenuZoom150, e);
			else if(_curZoomMenu == ctxMenuZoom150)
				ctxMenuZoomPct(ctxMenuZoom200, e);
			else if(_curZoomMenu == ctxMenuZoom200)
				ctxMenuZoomPct(ctxMenuZoom500, e);
			else if(_curZoomMenu == ctxMenuZoom500)
				ctxMenuZoomAutoClick(ctxMenuZoom500, e);
		}

		/// <summary>
		/// Each layout handler sets all four toggles so only one stays pushed, then sets rows times
		/// columns to the page count.
		/// </summary>
		private void btnOnePageClick(object sender, System.EventArgs e)
		{
			btnOnePage.Pushed = true;
			btnTwoPages.Pushed = false;
			btnThreePages.Pushed = false;
			btnFourPages.Pushed = false;
			printPreviewControl1.Rows = 1;
			printPreviewControl1.Columns = 1;
		}

		private void btnTwoPagesClick(object sender, System.EventArgs e)
		{
			btnOnePage.Pushed = false;
			btnTwoPages.Pushed = true;
			btnThreePages.Pushed = false;
			btnFourPages.Pushed = false;
			printPreviewControl1.Rows = 1;
			printPreviewControl1.Columns = 2;
		}

		private void btnThreePagesClick(object sender, System.EventArgs e)
		{
			btnOnePage.Pushed = false;
			btnTwoPages.Pushed = false;
			btnThreePages.Pushed = true;
			btnFourPages.Pushed = false;
			printPreviewControl1.Rows = 1;
			printPreviewControl1.Columns = 3;
		}

		private void btnFourPagesClick(object sender, System.EventArgs e)
		{
			btnOnePage.Pushed = false;
			btnTwoPages.Pushed = false;
			btnThreePages.Pushed = false;
			btnFourPages.Pushed = true;
			// Four pages are shown as a 2 by 2 grid.
			printPreviewControl1.Rows = 2;
			printPreviewControl1.Columns = 2;
		}

		private void btnCloseClick(object sender, System.EventArgs e)
		{
			this.Close();	
		}

		private void numPageChanged(object sender, System.EventArgs e)
		{
			// The box is one-based and StartPage is zero-based. If the control stores a different
			// StartPage, the box is set back to match. For example, entering 9 when the control
			// keeps 4 puts 5 in the box. That raises this handler again, which then finds the
			// values in agreement.
			int i = Convert.ToInt32(this.numPage.Value);

			printPreviewControl1.StartPage = Math.Max(i - 1, 0);	
			if(printPreviewControl1.StartPage != (i - 1))
				numPage.Value = Convert.ToDecimal(printPreviewControl1.StartPage + 1);
		}

		[DefaultValue(null)]
		public PrintDocument Document
		{
			// Has no storage of its own; it reads and writes the preview control's document.
			get{ return this.printPreviewControl1.Document; }
			set{ this.printPreviewControl1.Document = value; }
		}

		[DefaultValue(null)]
		public GalveVel GalveVel
		{
			get{ return this._skin; }
			set
			{
				// The form's colors and font change at once, but the skin reaches the child
				// controls only in formLoaded. A null skin leaves the current look as it is.
				this._skin = value;
				if(this._skin != null)
				{
					this.BackColor = this._skin.BackColor;
					this.Font = this._skin.TextFont;
					this.ForeColor = this._skin.TextColor;
				}
			}
		}

		[Category("Appearance"), Browsable(true)]
		[Description("Number of pages to be simulataneously displayed during preview.")]
		[DefaultValue(PreviewPages.One)]
		public PreviewPages PreviewPages
		{		
			// Read only in formLoaded, so a change takes effect at the next load.
			get
			{
				return _previewPages;
			}
			set
			{
				_previewPages = value;
			}
		}
	}
}
