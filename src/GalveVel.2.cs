/*
 * A designer component that only stores theme settings. It holds colours for backgrounds, text,
 * borders, buttons, menus, tabs, list views and tree views, plus a text font and a table of
 * exactly sixteen custom colours. It raises no events and pushes nothing to controls; controls
 * read its values themselves, as the picture box does with BackColor and the progress bar does
 * with ProgressColor and TextFont. Every property is a plain field accessor except CustomColors,
 * which normalises any array to sixteen entries. Clone builds a new skin and copies each property
 * across through its setter.
 */
using System;


namespace QuasaVan.Tools
{
  using System.Drawing;
  using System.ComponentModel;
  using System.ComponentModel.Design;
  using QuasaVan.Tools;

  /// <summary>
  /// The toolbox icon is looked up as an embedded resource relative to the given type.
  /// DefaultProperty makes the property grid select BackColor first.
  /// </summary>
  [ToolboxBitmapAttribute(typeof(BranodexTabControl), "Controls.GalveVel.GalveVel.ico")]
  [DefaultProperty("BackColor")]
  public class GalveVel : System.ComponentModel.Component
  {
    /// <summary>
    /// Several defaults use SystemColors, so an unchanged skin follows the current system colours.
    /// </summary>
    private Color _backColor = SystemColors.Control;
    private Color _borderColor = Color.Black;
    private Color _buttonColor = SystemColors.Control;
    /// <summary>
    /// The three-argument FromArgb overload gives a fully opaque colour.
    /// </summary>
    private Color _buttonDisabledColor = Color.FromArgb(180, 177, 163);
    /// <summary>
    /// Exactly sixteen entries, all white by default; the CustomColors setter keeps that length.
    /// </summary>
    private Color[] _customColors = new Color[16] { Color.White, Color.White, Color.White, Color.White, Color.White, Color.White, Color.White, Color.White, Color.White, Color.White, Color.White, Color.White, Color.White, Color.White, Color.White, Color.White};
    private Color _highlightColor = Color.LightGray;
    private Color _listViewBackColor = Color.White;
    private Color _listViewTextColor = Color.Black;
    /// <summary>
    /// Menu colours come in background and text pairs for the normal, highlighted, popup and
    /// selected states.
    /// </summary>
    private Color _menuBackColor = Color.White;
    private Color _menuTextColor = Color.Black;
    private Color _menuHighlightBackColor = Color.LightGray;
    private Color _menuHighlightTextColor = Color.Black;
    private Color _menuPopupBackColor = Color.White;
    private Color _menuPopupTextColor = Color.Black;
    private Color _menuSelectedBackColor = Color.LightGray;
    private Color _menuSelectedTextColor = Color.Black;
    private Color _progressColor = Color.Blue;
    /// <summary>
    /// Tab colours likewise pair background and text for each tab state, plus enabled and disabled
    /// button icon colours.
    /// </summary>
    private Color _tabBackColor = SystemColors.Control;
    private Color _tabButtonDisabledColor = Color.LightGray;
    private Color _tabButtonEnabledColor = Color.Black;
    private Color _tabHighlightBackColor = SystemColors.Control;
    private Color _tabHighlightTextColor = SystemColors.ControlText;
    private Color _tabInactiveBackColor = SystemColors.Control;
    private Color _tabInactiveTextColor = SystemColors.ControlText;
    private Color _tabSelectedBackColor = SystemColors.ControlLightLight;
    private Color _tabSelectedTextColor = SystemColors.WindowText;
    private Color _textColor = Color.Black;
    private Font _textFont = new Font("Microsoft Sans Serif", 7.8f);
    private Color _treeViewBackColor = Color.White;
    private Color _treeViewTextColor = Color.Black;

    /// <summary>
    /// All defaults come from the field initialisers; the constructor adds nothing.
    /// </summary>
    public GalveVel()
    {
    }

    #region Properties

    /// <summary>
    /// Read by BranodexPictureBox when the skin is assigned and again on every background paint. A
    /// change here shows in that control at its next paint without reassigning the skin.
    /// </summary>
    [
    Category("Appearance"),
    Description("Color which should be used the background of buttons.")
    ]
    public Color BackColor
    {
      get
      {
        return _backColor;
      }
      set
      {
        // Like every other setter here, this neither validates nor notifies; a change takes effect
        // only when a control next reads the value.
        _backColor = value;
      }
    }

    [
    Category("Appearance"),
    Description("Border color use for various controls.")
    ]
    public Color BorderColor
    {
      get
      {
        return _borderColor;
      }
      set
      {
        _borderColor = value;
      }
    }

    [
    Category("Appearance"),
    Description("Background color for buttons.")
    ]
    public Color ButtonColor
    {
      get
      {
        return _buttonColor;
      }
      set
      {
        _buttonColor = value;
      }
    }

    [
    Category("Appearance"),
    Description("Color for text/image when disabled.")
    ]
    public Color ButtonDisabledColor
    {
      get
      {
        return _buttonDisabledColor;
      }
      set
      {
        _buttonDisabledColor = value;
      }
    }

    [
    Category("Appearance"),
    Description("Up to 16 custom colors to be used by various dialogs using BranodexColorPicker.")
    ]
    public Color[] CustomColors
    {
      get
      {
        // Returns the stored array itself, so writing to its elements changes the skin directly.
        return _customColors;
      }
      set
      {
        // Any length other than sixteen is copied into a fresh array. Example: a 3-entry array
        // gives its 3 colours followed by 13 whites, a 20-entry array keeps its first 16, and an
        // empty array gives 16 whites.
        if (value.Length != 16)
        {
          Color[] colors = new Color[16]; // default size
          for (int i = 0; i < 16; i++)
          {
            colors[i] = Color.White;  // default color
          }
          if (value.Length > 0)
          {
            // Caps the copy at sixteen entries so Array.Copy never writes past the new array.
            int min = (value.Length > 16) ? 16 : value.Length;
            Array.Copy(value, 0, colors, 0, min);
          }
          _customColors = colors;
          return;
        }
        // A sixteen-entry array is kept as the same instance, so later writes to it by the caller
        // show in the skin.
        _customColors = value;
      }
    }

    [
    Category("Appearance"),
    Description("Highlight color used for various controls.")
    ]
    public Color HighlightColor
    {
      get
      {
        return _highlightColor;
      }
      set
      {
        _highlightColor = value;
      }
    }

    [
    Category("Appearance"),
    Description("Background color for listview.")
    ]
    public Color ListViewBackColor
    {
      get
      {
        return _listViewBackColor;
      }
      set
      {
        _listViewBackColor = value;
      }
    }

    [
    Category("Appearance"),
    Description("Text color for list view items.")
    ]
    public Color ListViewTextColor
    {
      get
      {
        return _listViewTextColor;
      }
      set
      {
        _listViewTextColor = value;
      }
    }

    [
    Category("Appearance"),
    Description("Background color for menu items.")
    ]
    public Color MenuBackColor
    {
      get
      {
        return _menuBackColor;
      }
      set
      {
        _menuBackColor = value;
      }
    }

    [
    Category("Appearance"),
    Description("Text color for menu items.")
    ]
    public Color MenuTextColor
    {
      get
      {
        return _menuTextColor;
      }
      set
      {
        _menuTextColor = value;
      }
    }

    [
    Category("Appearance"),
    Description("Background color for highlighted menu items.")
    ]
    public Color MenuHighlightBackColor
    {
      get
      {
        return _menuHighlightBackColor;
      }
      set
      {
        _menuHighlightBackColor = value;
      }
    }

    [
    Category("Appearance"),
    Description("Text color for highlighted menu items.")
    ]
    public Color MenuHighlightTextColor
    {
      get
      {
        return _menuHighlightTextColor;
      }
      set
      {
        _menuHighlightTextColor = value;
      }
    }

    [
    Category("Appearance"),
    Description("Background color for popup and context menus.")
    ]
    public Color MenuPopupBackColor
    {
      get
      {
        return _menuPopupBackColor;
      }
      set
      {
        _menuPopupBackColor = value;
      }
    }

    [
    Category("Appearance"),
    Description("Text color for menu items in popup menus.")
    ]
    public Color MenuPopupTextColor
    {
      get
      {
        return _menuPopupTextColor;
      }
      set
      {
        _menuPopupTextColor = value;
      }
    }

    [
    Category("Appearance"),
    Description("Background color for selected menu items.")
    ]
    public Color MenuSelectedBackColor
    {
      get
      {
        return _menuSelectedBackColor;
      }
      set
      {
        _menuSelectedBackColor = value;
      }
    }

    [
    Category("Appearance"),
    Description("Text color for selected menu items.")
    ]
    public Color MenuSelectedTextColor
    {
      get
      {
        return _menuSelectedTextColor;
      }
      set
      {
        _menuSelectedTextColor = value;
      }
    }

    [
    Category("Appearance"),
    Description("Color for the bar in ProgressBars.")
    ]
    public Color ProgressColor
    {
      // BranodexProgressBar copies this into its BarColor before each paint, replacing any colour set
      // directly on the bar while the skin is attached.
      get
      {
        return _progressColor;
      }
      set
      {
        _progressColor = value;
      }
    }

    [
    Category("Appearance"),
    Description("Background color for BranodexTabControl.")
    ]
    public Color TabBackColor
    {
      get
      {
        return _tabBackColor;
      }
      set
      {
        _tabBackColor = value;
      }
    }

    [
    Category("Appearance"),
    Description("Icon color for disabled BranodexTabBar and BranodexTabControl buttons.")
    ]
    public Color TabButtonDisabledColor
    {
      get
      {
        return _tabButtonDisabledColor;
      }
      set
      {
        _tabButtonDisabledColor = value;
      }
    }

    [
    Category("Appearance"),
    Description("Icon color for enabled BranodexTabBar and BranodexTabControl buttons.")
    ]
    public Color TabButtonEnabledColor
    {
      get
      {
        return _tabButtonEnabledColor;
      }
      set
      {
        _tabButtonEnabledColor = value;
      }
    }

    [
    Category("Appearance"),
    Description("Background color for highlighted BranodexTabBar and BranodexTabControl tabs.")
    ]
    public Color TabHighlightBackColor
    {
      get
      {
        return _tabHighlightBackColor;
      }
      set
      {
        _tabHighlightBackColor = value;
      }
    }

    [
    Category("Appearance"),
    Description("Text color for highlighted BranodexTabBar and BranodexTabControl tabs.")
    ]
    public Color TabHighlightTextColor
    {
      get
      {
        return _tabHighlightTextColor;
      }
      set
      {
        _tabHighlightTextColor = value;
      }
    }

    [
    Category("Appearance"),
    Description("Background color for inactive BranodexTabBar and BranodexTabControl tabs.")
    ]
    public Color TabInactiveBackColor
    {
      get
      {
        return _tabInactiveBackColor;
      }
      set
      {
        _tabInactiveBackColor = value;
      }
    }

    [
    Category("Appearance"),
    Description("Text color for inactive BranodexTabBar and BranodexTabControl tabs.")
    ]
    public Color TabInactiveTextColor
    {
      get
      {
        return _tabInactiveTextColor;
      }
      set
      {
        _tabInactiveTextColor = value;
      }
    }

    [
    Category("Appearance"),
    Description("Background color for selected BranodexTabBar and BranodexTabControl tabs.")
    ]
    public Color TabSelectedBackColor
    {
      get
      {
        return _tabSelectedBackColor;
      }
      set
      {
        _tabSelectedBackColor = value;
      }
    }

    [
    Category("Appearance"),
    Description("Text color for selected BranodexTabBar and BranodexTabControl tabs.")
    ]
    public Color TabSelectedTextColor
    {
      get
      {
        return _tabSelectedTextColor;
      }
      set
      {
        _tabSelectedTextColor = value;
      }
    }

    [
    Category("Appearance"),
    Description("Text color for various controls that do not have specific text color properties.")
    ]
    public Color TextColor
    {
      get
      {
        return _textColor;
      }
      set
      {
        _textColor = value;
      }
    }

    [
    Category("Appearance"),
    Description("Font for various controls that do not have specific Font properties.")
    ]
    public Font TextFont
    {
      // BranodexProgressBar copies this into its Font before each paint, replacing its bold default
      // while the skin is attached.
      get
      {
        return _textFont;
      }
      set
      {
        // Stored as given, with no copy and no null check.
        _textFont = value;
      }
    }

    [
    Category("Appearance"),
    Description("Background color for Treeview.")
    ]
    public Color TreeViewBackColor
    {
      get
      {
        return _treeViewBackColor;
      }
      set
      {
        _treeViewBackColor = value;
      }
    }

    [
    Category("Appearance"),
    Description("Text color for Tree view items.")
    ]
    public Color TreeViewTextColor
    {
      get
      {
        return _treeViewTextColor;
      }
      set
      {
        _treeViewTextColor = value;
      }
    }

    #endregion

    /// <summary>
    /// Colours are value types, so the new skin gets its own copies. The font is a reference type
    /// and ends up as the same object in both skins.
    /// </summary>
    public GalveVel Clone()
    {
      GalveVel ls = new GalveVel();

      ls.BackColor = this.BackColor;
      ls.BorderColor = this.BorderColor;
      ls.ButtonColor = this.ButtonColor;
      ls.ButtonDisabledColor = this.ButtonDisabledColor;
      // The stored array always has sixteen entries, so the setter would keep the instance it is
      // given; a copy is passed so each skin has its own array.
      ls.CustomColors = (Color[])this.CustomColors.Clone();
      ls.HighlightColor = this.HighlightColor;
      ls.ListViewBackColor = this.ListViewBackColor;
      ls.ListViewTextColor = this.ListViewTextColor;
      ls.MenuBackColor = this.MenuBackColor;
      ls.MenuHighlightBackColor = this.MenuHighlightBackColor;
      ls.MenuHighlightTextColor = this.MenuHighlightTextColor;
      ls.MenuPopupBackColor = this.MenuPopupBackColor;
      ls.MenuPopupTextColor = this.MenuPopupTextColor;
      ls.MenuSelectedBackColor = this.MenuSelectedBackColor;
      ls.MenuSelectedTextColor = this.MenuSelectedTextColor;
      ls.MenuTextColor = this.MenuTextColor;
      ls.ProgressColor = this.ProgressColor;
      ls.TabBackColor = this.TabBackColor;
      ls.TabButtonDisabledColor = this.TabButtonDisabledColor;
      ls.TabButtonEnabledColor = this.TabButtonEnabledColor;
      ls.TabHighlightBackColor = this.TabHighlightBackColor;
      ls.TabHighlightTextColor = this.TabHighlightTextColor;
      ls.TabInactiveBackColor = this.TabInactiveBackColor;
      ls.TabInactiveTextColor = this.TabInactiveTextColor;
      ls.TabSelectedBackColor = this.TabSelectedBackColor;
      ls.TabSelectedTextColor = this.TabSelectedTextColor;
      ls.TextColor = this.TextColor;
      ls.TextFont = this.TextFont;
      ls.TreeViewBackColor = this.TreeViewBackColor;
      ls.TreeViewTextColor = this.TreeViewTextColor;

      // The new skin is not added to any container; the caller owns it.
      return ls;
    }

  }
}
