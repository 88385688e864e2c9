using System;

namespace QuasaVan.Tools
{
	public enum Orientation { Horizontal, Vertical }

	/// <summary>
	/// A push button is the plain style, so that both names draw the button's main piece.
	/// </summary>
	public enum BranodexButtonStyle { Normal, PushButton = Normal, Toggle, DropArrow, DropCombo, Separator }

	public enum TabItemProperty { Text, Enabled, Image, ImageAlign, ImageIndex, ImageList, Pinned, Tag, Visible }

	public enum TabPageProperty { Text }

	/// <summary>
	/// Where an image stands beside a tab's text.
	/// </summary>
	public enum RelativeAlignment { Before, After, Above, Below, Centered }

	public enum TabBarButtons { Back, Forward, Pin, Close }

	public enum MenuStyle { OfficeXP, Standard }

	public enum MenuMergeType { Add, Replace, Merge }

	public enum MenuCmdProperty
	{
		Checked, Default, Enabled, Image, ImageIndex, ImageList, LabelBackColor, LabelFont, LabelText,
		LabelTextColor, LabelTextUpright, MenuCmds, MenuMergeIndex, MenuMergeType, Radio, Shortcut, Tag, Text, Visible
	}

	public enum MenuProperty
	{
		BackColor, Font, ForceToFg, ForeColor, GalveVel, HighlightBackColor, HighlightTextColor, MenuCmds,
		MultiMedia, SelectedBackColor, SelectedTextColor, Style, Tag
	}

	public enum SystemSound { Beep, Asterisk, Exclamation, Hand, Question, MenuPopup }

	/// <summary>
	/// A channel's state, in the order that BASS reports it (0 to 3).
	/// </summary>
	public enum ChannelState { Stopped, Playing, Stalled, Paused }

	public enum HAlign { Left, Center, Right }

	public enum VAlign { Top, Middle, Bottom }

	/// <summary>
	/// The first four are the indexes of the colour picker's sort combo.
	/// </summary>
	public enum ColorSortOrder { Brightness, Hue, Name, Saturation, Unknown }

	public enum PreviewPages { One, Two, Three, Four }

	public enum PositionType { Normal, Superscript, Subscript }

	public enum UnderlineType { Single, Double, WordsOnly }

	[Flags]
	public enum CopyFlags
	{
		CreateDirectory = 0x001,
		IncludeSubDirs = 0x002,
		OverwriteExistingFiles = 0x004,
		DeleteOrphanDestFiles = 0x008,
		IgnorePermissionErrors = 0x010,
		IgnoreReadOnly = 0x020,
		IgnoreHidden = 0x040,
		IgnoreSystem = 0x080,
		ThrowExceptions = 0x100
	}

	public enum ColumnType { Text, ComboBox, DateTimePicker, NumericUpDown, TimePicker }

	/// <summary>
	/// The private messages that menus post and send to one another.
	/// </summary>
	internal class MM
	{
		public const int SELECT_MENU_ITEM = 0x440;
		public const int RESET_PARENT_MENU = 0x443;
		public const int RESET_CHILD_MENU = 0x444;
	}

	internal class WM
	{
		public const int PAINT = 0x000F;
		public const int ERASEBKGND = 0x0014;
		public const int SHOWWINDOW = 0x0018;
		public const int MOUSEACTIVATE = 0x0021;
		public const int NCPAINT = 0x0085;
		public const int KEYDOWN = 0x0100;
		public const int MOUSEMOVE = 0x0200;
		public const int LBUTTONDOWN = 0x0201;
		public const int LBUTTONUP = 0x0202;
		public const int RBUTTONDOWN = 0x0204;
		public const int MBUTTONDOWN = 0x0207;
		public const int XBUTTONDOWN = 0x020B;
		public const int MOUSEHOVER = 0x02A1;
		public const int NCMOUSELEAVE = 0x02A2;
		public const int MOUSELEAVE = 0x02A3;
	}

	internal class MK
	{
		public const int XBUTTON1 = 0x0020;
		public const int XBUTTON2 = 0x0040;
	}
}
