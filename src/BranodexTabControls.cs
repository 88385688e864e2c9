/*
 * Declares the enumerations shared by the tab control and its tab bar, a list of tab pages that
 * reports changes through events, and a plain tab record with its own list. TabPageCollection
 * raises Cleared, Inserted, Removed and TabPageChanged from CollectionBase's notification hooks,
 * and packs the index and page into a TabPageCollectionArgs. TabItem only stores values.
 * BranodexTabControl puts the owning TabPage in a TabItem's Tag and reads it back when it relays
 * clicks and drags. TabItemCollection wraps CollectionBase with typed access and sends no
 * notifications.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;
using System.ComponentModel.Design;
using System.Drawing.Drawing2D;

namespace QuasaVan.Tools
{
  #region Enumerations
  /// <summary>
  /// Case styles for the TabItems.
  /// </summary>
  public enum TabCase
  {
    General,
    Lower,
    Upper
  };
  /// <summary>
  /// Position styles for the TabItem's text.
  /// </summary>
  public enum TextAlignment
  {
    Center,
    Left,
    Rigth
  };
  /// <summary>
  /// Positions of the TabItems.
  /// </summary>
  public enum TabPosition
  {
    Top,
    Bottom,
    Left,
    Right
  };
  /// <summary>
  /// Styles for the TabControl.
  /// </summary>
  public enum TabStyle
  {
    /// <summary>
    /// Standard folder style.
    /// </summary>
    Standard,
    /// <summary>
    /// No folder style.
    /// </summary>
    NoFolder,
    /// <summary>
    /// No dock lines.
    /// </summary>
    NoDockLines,
    Flat,
    Buttons,
    PopupButtons,
    FlatButtons
  };
  /// <summary>
  /// Drawing state of a tab, stored per TabItem through its State property.
  /// </summary>
  public enum TabState
  {
    Inactive,
    Active,
    Highlight
  };
  #endregion

  // The older TabPageCollection, TabItem and TabItemCollection below stay out of the build:
  // TabPageCollection.cs, TabItem.cs and TabItemCollection.cs hold the copies that are built.
#if OLDER_TAB_CLASSES
  #region TabPageCollection Class
  /// <summary>
  /// A collection of <see cref="TabPage"/> objects.
  /// </summary>
  [Serializable]
  public class TabPageCollection : CollectionBase
  {
    /// <summary>
    /// Raised from OnClear, which CollectionBase calls before the list is emptied, so handlers
    /// still see the old pages.
    /// </summary>
    public event SenderHandler Cleared;

    public event TabPageCollectionHandler Inserted;

    public event TabPageCollectionHandler Removed;

    public event TabPageCollectionHandler TabPageChanged;

    public TabPageCollection()
    {
    }

    /// <summary>
    /// Gets the <see cref="TabPage"/> at the indicated index.
    /// </summary>
    public TabPage this[int index]
    {
      get { return (TabPage)InnerList[index]; }
      set { List[index] = value; }
    }
    /// <summary>
    /// Returns the zero-based position the page was stored at, as reported by the inner ArrayList.
    /// </summary>
    public int Add(TabPage tabPage)
    {
      return List.Add(tabPage);
    }

    public void Insert(int index, TabPage tabPage)
    {
      List.Insert(index, tabPage);
    }
    protected override void OnClear()
    {
      if (Cleared != null)
      {
        Cleared(this);
      }
    }
    /// <summary>
    /// CollectionBase calls this before the item is stored, so handlers get the index it will
    /// occupy while the list does not yet hold it; with no subscriber the value is never cast.
    /// </summary>
    protected override void OnInsert(int index, Object value)
    {
      if (Inserted != null)
      {
        TabPage tabPage = (TabPage)value;
        TabPageCollectionArgs a = new TabPageCollectionArgs();
        a.Index = index;
        a.TabPage = tabPage;
        Inserted(this, a);
      }
    }
    /// <summary>
    /// Runs before removal, so the index still points at the page being removed.
    /// </summary>
    protected override void OnRemove(int index, Object value)
    {
      if (Removed!=null)
      {
        TabPage tabPage = (TabPage)value;
        TabPageCollectionArgs a = new TabPageCollectionArgs();
        a.Index = index;
        a.TabPage = tabPage;
        Removed(this,a);
      }
    }
    /// <summary>
    /// Runs after a replacement; the arguments carry only the new page, never the old one.
    /// </summary>
    protected override void OnSetComplete(int index,Object oldValue,Object newValue)
    {
      if (TabPageChanged!=null)
      {
        TabPage tabPageOld = (TabPage)oldValue;
        TabPage tabPageNew = (TabPage)newValue;
        TabPageCollectionArgs a = new TabPageCollectionArgs();
        a.Index = index;
        a.TabPage = tabPageNew;
        TabPageChanged(this,a);
      }
    }
  }
  #endregion

  #region TabItem Class
  /// <summary>
  /// Representation of a tab.
  /// </summary>
  [Serializable]
  public class TabItem
  {
    object _tag;
    Bitmap _bitmap;
    string _text;
    Rectangle _rectangle;
    GraphicsPath _path;
    Image _image;
    TabState _state;
    /// <summary>
    /// BranodexTabControl stores the owning TabPage here and casts it back when forwarding tab bar
    /// events, so a Tag that is not a TabPage breaks those casts.
    /// </summary>
    public object Tag
    {
      get { return _tag; }
      set { _tag = value; }
    }
    public Bitmap Bitmap
    {
      get { return _bitmap; }
      set { _bitmap = value; }
    }
    public string Text
    {
      get { return _text; }
      set { _text = value; }
    }
    public Rectangle Rectangle
    {
      get { return _rectangle; }
      set { _rectangle = value; }
    }
    public GraphicsPath GraphicsPath
    {
      get { return _path; }
      set { _path = value; }
    }
    public Image Image
    {
      get { return _image; }
      set { _image = value; }
    }
    public TabState State
    {
      get { return _state; }
      set { _state = value; }
    }
    public TabItem()
    {
    }
    public TabItem(string text)
    {
      _text = text;
    }
  }
  #endregion

  #region TabItemCollection Class
  /// <summary>
  /// A collection of <see cref="TabItem"/> objects.
  /// </summary>
  [Serializable]
  public class TabItemCollection : CollectionBase
  {
    /// <summary>
    /// Gets the <see cref="TabItem"/> at the indicated index.
    /// </summary>
    public TabItem this[int index]
    {
      // Indexing outside 0 to Count - 1 throws ArgumentOutOfRangeException from the inner list.
      get { return (TabItem)InnerList[index]; }
      set { InnerList[index] = value; }
    }
    /// <summary>
    /// Adds a <see cref="TabItem"/> to this collection.
    /// </summary>
    /// <param name="tabItem">A <see cref="TabItem"/>.</param>
    public void Add(TabItem tabItem)
    {
      // Unlike TabPageCollection, this class overrides no hooks, so adding or inserting tabs
      // raises nothing here.
      InnerList.Add(tabItem);
    }
    /// <summary>
    /// Inserts a <see cref="TabItem"/> in this collection.
    /// </summary>
    /// <param name="index">An <see cref="int"/>representing the index of the collection where it will be inserted.</param>
    /// <param name="tabItem">A <see cref="TabItem"/>.</param>
    public void Insert(int index, TabItem tabItem)
    {
      InnerList.Insert(index, tabItem);
    }
  }
  #endregion

#endif
}
