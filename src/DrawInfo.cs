/*
 * Holds the drawing state for one item: the target rectangle, plus optionally the menu command,
 * tab item or button being drawn, with highlight and selection flags and a row and column
 * position. The constructors chain, so each overload first stores the rectangle and then its own
 * extra value. Anything not passed keeps its default of false, zero or null until set through its
 * property.
 */
namespace QuasaVan.Tools
{
	internal class DrawInfo
	{
		protected bool _chevron;
		protected bool _highlight;
		protected bool _infrequent;
		protected bool _selected;
		protected bool _separator;
		protected BranodexButton _btn;
		protected int _col;
		protected int _row;
		protected System.Drawing.Size _imageSize;
		protected MenuCmd _menuCmd;
		protected System.Drawing.Rectangle _rectDraw;
		protected TabItem _tabItem;

		public DrawInfo(System.Drawing.Rectangle rectDraw)
		{
			_rectDraw=rectDraw;
		}

		public DrawInfo(System.Drawing.Rectangle rectDraw, MenuCmd menuCmd) : this(rectDraw)
		{
			_menuCmd=menuCmd;
		}

		/// <summary>
		/// Separator has no setter, so outside a subclass this overload is the only way to mark an
		/// entry as a separator.
		/// </summary>
		public DrawInfo(System.Drawing.Rectangle rectDraw, MenuCmd menuCmd, bool separator) : this(rectDraw, menuCmd)
		{
			_separator=separator;
		}

		/// <summary>
		/// This overload leaves the menu command null and Separator false.
		/// </summary>
		public DrawInfo(System.Drawing.Rectangle rectDraw, TabItem tabItem) : this(rectDraw)
		{
			_tabItem=tabItem;
		}

		public BranodexButton Button
		{
			get {return _btn;}
			set {_btn=value;}
		}

		public bool Chevron
		{
			get {return _chevron;}
			set {_chevron=value;}
		}

		public int Col
		{
			get {return _col;}
			set {_col=value;}
		}

		public bool Highlight
		{
			get {return _highlight;}
			set {_highlight=value;}
		}

		public System.Drawing.Size ImageSize
		{
			get {return _imageSize;}
			set {_imageSize=value;}
		}

		public bool Infrequent
		{
			get {return _infrequent;}
			set {_infrequent=value;}
		}

		public MenuCmd MenuCmd
		{
			get {return _menuCmd;}
			set {_menuCmd=value;}
		}

		public System.Drawing.Rectangle RectDraw
		{
			get {return _rectDraw;}
			set {_rectDraw=value;}
		}

		public int Row
		{
			get {return _row;}
			set {_row=value;}
		}

		public bool Selected
		{
			get {return _selected;}
			set {_selected=value;}
		}

		public bool Separator
		{
			get {return _separator;}
		}

		public TabItem TabItem
		{
			get {return _tabItem;}
			set {_tabItem=value;}
		}
	}
}
