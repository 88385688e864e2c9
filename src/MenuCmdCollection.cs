/*
 * Keeps an ordered list of menu commands that can insert new items in alphabetical order of their
 * text, ignoring the mnemonic ampersand. It can merge another list into itself according to each
 * item's merge type and index. It raises events before and after every insert, removal and clear,
 * and whenever a held item reports a property change. Add, Insert and AddRange hook each item's
 * PropertyChange, so item changes surface as MenuCmdChanged with the item's current index. Grid
 * rows push look settings down to every sub-item. Grid columns hold editor and display settings
 * and copy each changed setting into any editor already attached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections;

namespace QuasaVan.Tools
{
  #region MenuCmdCollection

    /// <summary>
    /// CollectionBase calls the protected On overrides below around every change made through List,
    /// so Add, Insert, Remove, RemoveAt and Clear all raise the matching events. Clear raises only
    /// Clearing and Cleared, never one Removing or Removed per item.
    /// </summary>
    public class MenuCmdCollection : CollectionBase {
    /// <summary>
    /// When true, Add places each new item by its text. Insert and Merge ignore this flag and use
    /// the index they are given.
    /// </summary>
    protected bool _sorted;
    public event SenderHandler Cleared;
    public event SenderHandler Clearing; 
    public event MenuCmdCollectionHandler Inserted; 
    public event MenuCmdCollectionHandler Inserting; 
    public event MenuCmdCollectionHandler Removed; 
    public event MenuCmdCollectionHandler Removing; 
    /// <summary>
    /// Raised when any held item fires PropertyChange, carrying that item and its position in this
    /// list.
    /// </summary>
    public event MenuCmdCollectionHandler MenuCmdChanged; 
  
    public MenuCmdCollection()
    {
      _sorted = false;
    }

    /// <summary>
    /// Unsorted, the item is appended. Sorted, it goes before the first item whose text sorts after
    /// its own. For example, with "Copy" and "Paste" present, adding "&amp;Edit" compares "Edit":
    /// it is after "Copy" and before "Paste", so it lands at index 1.
    /// </summary>
    public MenuCmd Add(MenuCmd mc)
    {
      if (!_sorted) List.Add(mc);
      else
      {
        int i = 0;
        string strText = StripAmpersand(mc.Text);
        // The loop ends at Count when no existing text sorts after the new one, which appends it.
        // Items with equal text keep the order they were added in, because the break needs a
        // strictly smaller comparison.
        for (i = 0; i < Count; i++) if (strText.CompareTo(StripAmpersand(this[i].Text)) < 0) break;
        List.Insert(i,mc);
      }

      // The subscription lets later edits to the item reach MenuCmdChanged.
      mc.PropertyChange += new PropertyChangeHandler(menuCmdPropertyChange);

      return mc;
    }

    /// <summary>
    /// The index is looked up at the time of the change, so it reflects any moves made since the
    /// item was added. It is -1 if the item is no longer in this list.
    /// </summary>
    private void menuCmdPropertyChange(object sender,object propertyChangeArgs)
    {
      MenuCmdPropertyChangeArgs args = (MenuCmdPropertyChangeArgs) propertyChangeArgs;
      if (this.MenuCmdChanged != null)
      {
        MenuCmdCollectionArgs eventArgs = new MenuCmdCollectionArgs();
        eventArgs.MenuCmd = args.MenuCmd; 
        // Index comes from a fresh IndexOf rather than a stored position.
        eventArgs.Index = this.IndexOf(eventArgs.MenuCmd);
        this.MenuCmdChanged(this,eventArgs);
      }
    }

    /// <summary>
    /// Runs before the list is emptied, so Clearing handlers can still read every item.
    /// </summary>
    protected override void OnClear()
    {
      // Unhooks every item, so one re-added by Sort is not heard twice.
      foreach (MenuCmd mc in List) mc.PropertyChange -= new PropertyChangeHandler(menuCmdPropertyChange);
      if (this.Clearing != null) this.Clearing(this);
    }

    protected override void OnClearComplete()
    {
      if (this.Cleared != null) 
        this.Cleared(this);
    }

    /// <summary>
    /// The index is where the item is about to go. For an unsorted Add it equals the current Count.
    /// </summary>
    protected override void OnInsert(int index, object menuCmd)
    {
      if (this.Inserting != null) 
      {
        MenuCmdCollectionArgs eventArgs = new MenuCmdCollectionArgs();
        eventArgs.Index = index; 
        eventArgs.MenuCmd = (MenuCmd) menuCmd; 
        this.Inserting(this,eventArgs);
      }
    }

    /// <summary>
    /// Runs after the item is in place, so this[index] already returns it.
    /// </summary>
    protected override void OnInsertComplete(int index, object menuCmd)
    {
		    if (this.Inserted != null) 
		    {
          MenuCmdCollectionArgs eventArgs = new MenuCmdCollectionArgs();
          eventArgs.Index = index; 
          eventArgs.MenuCmd = (MenuCmd) menuCmd; 
		      this.Inserted(this,eventArgs);
		    }
    }

    /// <summary>
    /// Runs while the item is still at index, before it is taken out.
    /// </summary>
    protected override void OnRemove(int index, object menuCmd)
    {
      if (this.Removing != null) 
      {
        MenuCmdCollectionArgs eventArgs = new MenuCmdCollectionArgs();
        eventArgs.Index = index; 
        eventArgs.MenuCmd = (MenuCmd) menuCmd; 
        this.Removing(this,eventArgs);
      }
	  }

    protected override void OnRemoveComplete(int index, object menuCmd)
    {
      if (this.Removed != null) 
      {
        MenuCmdCollectionArgs eventArgs = new MenuCmdCollectionArgs();
        eventArgs.Index = index; 
        eventArgs.MenuCmd = (MenuCmd) menuCmd; 
        this.Removed(this,eventArgs);
	    }
    }

    /// <summary>
    /// Removes only the first ampersand, so "&amp;File" gives "File" and "A&amp;&amp;B" gives
    /// "A&amp;B". The three branches all drop the single character at i; for example "Sa&amp;ve"
    /// becomes "Sa" + "ve". A string with no ampersand comes back unchanged.
    /// </summary>
    private string StripAmpersand(string str)
    {
      int i = 0;
      if ((i = str.IndexOf('&')) >= 0)
      {
        if (i == 0) str = str.Substring(1);
        else if (i == str.Length - 1) str = str.Substring(0,str.Length - 1);
        else str = str.Substring(0,i) + str.Substring(i + 1);
      }
      return str;
    }

    /// <summary>
    /// Each value goes through Add, so sorted placement and the PropertyChange hook apply to every
    /// item. Order within the array matters only for items with equal text.
    /// </summary>
    public void AddRange(MenuCmd[] values)
    {
      foreach(MenuCmd value in values) 
        this.Add(value);
    }
 
    public void Remove(MenuCmd cmd)
    {
      // Unhooks the item before taking it out, so a removed item no longer raises MenuCmdChanged
      // here.
      cmd.PropertyChange -= new PropertyChangeHandler(menuCmdPropertyChange);
      List.Remove(cmd);
    }

    /// <summary>
    /// Places the item at exactly this index even when Sorted is true, so order can break until
    /// Sort is called.
    /// </summary>
    public void Insert(int index, MenuCmd mc)
    {
      List.Insert(index,mc);
      mc.PropertyChange += new PropertyChangeHandler(menuCmdPropertyChange);
    }

    public bool Contains(MenuCmd value) 
    {
      return List.Contains(value);
    }

    public MenuCmd this[int index] 
    {
      get 
      {
        // The "as" cast yields null for a stored object that is not a MenuCmd.
        return List[index] as MenuCmd;
      }
    }
    /// <summary>
    /// Exact, case-sensitive match on the raw text, ampersands included, so "&amp;File" is not
    /// found by "File". Returns the first match, or null when none.
    /// </summary>
    public MenuCmd this[string text] 
    {
      get 
      {
        foreach (MenuCmd mc in List) 
          if (mc.Text == text) 
            return mc;
        return null;
      }
    }
 
    public int IndexOf(MenuCmd value)
    {
      return List.IndexOf(value);
    }

    /// <summary>
    /// Walks the other list in order and places each of its items by that item's MenuMergeType and
    /// MenuMergeIndex. Earlier merges shift this list, so later indexes refer to the
    /// already-changed list. Items are shared, not copied, and the other list is not changed.
    /// </summary>
    public void Merge(MenuCmdCollection mcc)
    {
      int i = 0;
      for (i = 0; i < mcc.Count; i++)
      {
        MenuCmd mc = mcc[i];
        int j = mc.MenuMergeIndex;

        switch(mc.MenuMergeType)
        {
          case (MenuMergeType.Add):
            // An index past the end is clamped. For example, with Count 3 and index 10, the item
            // is appended at 3.
            if (j > this.Count) j = this.Count;
            this.Insert(j,mc);
            break;

          // Replace swaps out the item at the index, or appends when the index is at or past the
          // end.
          case (MenuMergeType.Replace):
            if (j >= this.Count) this.Insert(this.Count,mc);
            else
            {
              this[j].PropertyChange -= new PropertyChangeHandler(menuCmdPropertyChange);
              this.RemoveAt(j);
              this.Insert(j,mc);
            }
            break;

          // Merge combines the item with the one already at the index, or appends it when there is
          // none.
          case (MenuMergeType.Merge):
            if (j >= this.Count) this.Insert(this.Count,mc);
            else
            {
              MenuCmd mcOriginal = this[j];

              // If the existing item already has children, only the incoming item's children are
              // merged into them, recursively. The incoming item itself is not added.
              if (mcOriginal.MenuCmds.Count > 0)
              {
                if (mc.MenuCmds.Count > 0) mcOriginal.MenuCmds.Merge(mc.MenuCmds);
              }
              else
              {
                // A childless existing item becomes the first child of a new item that carries the
                // incoming text. The incoming children are then merged after it.
                mcOriginal.PropertyChange -= new PropertyChangeHandler(menuCmdPropertyChange);
                this.RemoveAt(j);
                MenuCmd mcEmpty = new MenuCmd(mc.Text);
                mcEmpty.MenuCmds.Add(mcOriginal);
                this.Insert(j,mcEmpty);
                if (mc.MenuCmds.Count > 0) mcEmpty.MenuCmds.Merge(mc.MenuCmds);
              }
            }
            break;
        }
      }
    }

    /// <summary>
    /// True if any item is visible, is not a "-" separator, and either has no children or has at
    /// least one such item among its children, checked recursively. A submenu holding only
    /// separators or hidden items therefore does not count.
    /// </summary>
    public bool VisibleItems()
    {
      foreach (MenuCmd mc in List)
      {
        if (mc.Visible && mc.Text != "-" && (mc.MenuCmds.Count <= 0 || mc.MenuCmds.VisibleItems())) return true;
      }
      return false;
	}

    /// <summary>
    /// Does nothing unless Sorted is true and the list holds items. It copies the items out, clears
    /// the list, which raises Clearing and Cleared, and re-adds each item through Add, which sorts
    /// them by insertion.
    /// </summary>
    public void Sort()
    {
      if (!this._sorted || this.Count <= 0) return;
      MenuCmd[] mca = new MenuCmd[this.Count];

      for (int iCur = 0; iCur < this.Count; iCur++) mca[iCur] = this[iCur];

      this.Clear();
      this.AddRange(mca);
    }

    /// <summary>
    /// Setting this does not reorder items already present; call Sort afterwards.
    /// </summary>
    public bool Sorted {
      get { return this._sorted; }
      set { this._sorted = value; }
    }
 }
  #endregion
  #region BranodexGridItem

  /// <summary>
  /// One grid row, owning a sub-item collection that is built in every constructor and tied to this
  /// row.
  /// </summary>
  public class BranodexGridItem : BranodexItemBase
  {

    private BranodexGridSubItemCollection _subitems = null;

    #region Public Constructors

    public BranodexGridItem() 
    {
      _subitems = new BranodexGridSubItemCollection(this);
    }

    public BranodexGridItem (BranodexGridItemCollection parent)
      : base(parent)
    {
      _subitems = new BranodexGridSubItemCollection(this);
    }

    /// <summary>
    /// Creates one sub-item per string, in array order. The row has no Parent until one is set.
    /// </summary>
    public BranodexGridItem (string[] astrSubItemText) 
    {
      _subitems = new BranodexGridSubItemCollection(this);
      _subitems.AddRange(astrSubItemText);
    }

    public BranodexGridItem(object[] aoSubItemValues) 
    {
      _subitems = new BranodexGridSubItemCollection(this);
      _subitems.AddRange(aoSubItemValues);
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Both moves hand this row's Index to the owning collection and return its result, so they
    /// need a Parent.
    /// </summary>
    public bool MoveDown() 
    {
      return this.Parent.MoveItemDown(this.Index);
    }

    public bool MoveUp() 
    {
      return this.Parent.MoveItemUp(this.Index);
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// This and the other write-only look setters below apply the value to the sub-items present
    /// now. Sub-items added later do not receive it.
    /// </summary>
    public Color BackColor
    {
      set
      {
        foreach(BranodexGridSubItem item in SubItems)
          item.BackColor = value;
      }
    }

    public Font Font
    {
      set 
      {
        foreach (BranodexGridSubItem item in SubItems) 
          item.Font = value;
      }
    }

    public Color ForeColor 
    {
      set 
      {
        foreach (BranodexGridSubItem item in SubItems) 
          item.ForeColor = value;
      }
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public BranodexGridView BranodexGridView 
    {
      get 
      {
        // Null when the row is not in a collection.
        return (this.Parent != null) ? this.Parent.BranodexGridView : null;
      }
    }

    public BranodexGridItemCollection Parent 
    {
      get 
      {
        // Parent is stored by the base class; this only casts it to the row collection type.
        return (BranodexGridItemCollection)base.Parent;
      }
      set 
      {
        base.Parent = value;
      }
    }

    /// <summary>
    /// The setter takes the given collection as is.
    /// </summary>
    public BranodexGridSubItemCollection SubItems 
    {
      get 
      {
        return _subitems;
      }
      set 
      {
        _subitems = value;
      }
    }

    public DevAge.Drawing.ContentAlignment TextAlignment
    {
      set
      {
        foreach (BranodexGridSubItem item in SubItems) 
          item.TextAlignment = value;
      }
    }

    public bool WordWrap 
    {
      set
      {
        foreach (BranodexGridSubItem item in SubItems) 
          item.WordWrap = value;
      }
    }

    #endregion

  }

  #endregion
  #region BranodexGridColumn
  /// <summary>
  /// Holds one grid column's header text, width, alignment, data type and editor settings, and the
  /// SourceGrid editors and views used for its cells.
  /// </summary>
  [TypeConverter(typeof(BranodexGridColumnConverter)), DesignTimeVisible(true)]
  public class BranodexGridColumn : BranodexItemBase
  {
    #region private members

    /// <summary>
    /// Defaults: text columns, 60 wide, middle-left aligned, with a numeric range of 0 to 100 in
    /// steps of 1 and no decimals.
    /// </summary>
    private bool _fAllowComboBoxEdit = false;
    private bool _fHex = false;
    private bool _fReadOnly = false;
    private bool _fSortable = false;

    private int _nDecimal = 0;
    private int _nIncrement = 1;
    private int _nMaxDropDownItems = 6;
    private int _nMaximum = 100;
    private int _nMinimum = 0;
    private int _nWidth = 60;

    private string _strText = "Column";
    /// <summary>
    /// Starts as an empty array rather than null, so reading ComboBoxItems never yields null unless
    /// it is set to null.
    /// </summary>
    private string[] _astrCbxItems = new string[0];
    private string _strName = "Column";

    private ColumnType _colType = ColumnType.Text;

    private DevAge.Drawing.ContentAlignment _align = DevAge.Drawing.ContentAlignment.MiddleLeft;

    /// <summary>
    /// The views and editors stay null until assigned from outside. Setters below push a value into
    /// an editor only once that editor is present.
    /// </summary>
    private SourceGrid.Cells.Views.ColumnHeader _viewHdr = null;
    private SourceGrid.Cells.Views.Cell _viewData = null;

    private SourceGrid.Cells.Editors.ComboBox _edtCombo = null;
    private SourceGrid.Cells.Editors.TextBox _edtText = null;
    private SourceGrid.Cells.Editors.DateTimePicker _edtDateTime = null;
    private SourceGrid.Cells.Editors.TimePicker _edtTime = null;
    private SourceGrid.Cells.Editors.NumericUpDown _edtNumericUpDown = null;

    private System.Windows.Forms.LeftRightAlignment _lrAlignDropDownAlign = System.Windows.Forms.LeftRightAlignment.Right;

    #endregion

    #region Public Constructors

    public BranodexGridColumn() 
    {
    }

    public BranodexGridColumn (BranodexGridColumnCollection parent) : base(parent) { }

    #endregion

    #region Public Properties

    [Browsable(true), 
    Category("ComboBox"),
    Description("True if this column has ComboBoxes that can be edited."),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
    ]
    public bool AllowComboBoxEdit 
    {
      get 
      {
        return _fAllowComboBoxEdit;
      }
      set 
      {
        _fAllowComboBoxEdit = value;
      }
    }

    [ 
      DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
      Browsable(true),
      Category("Behavior"),
      Description("Type of data/editor in this column.")
    ]
    public ColumnType ColumnType 
    {
      get 
      {
        return _colType;
      }
      set 
      {
        _colType = value;
      }
    }

    [
      DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
      Browsable(true),
      Category("ComboBox"),
      Description("Standard combobox items")
    ]
    public string[] ComboBoxItems
    {
      get 
      {
        return _astrCbxItems;
      }
      set 
      {
        _astrCbxItems = value;
        // Setting the items also reapplies the drop-down style from AllowComboBoxEdit. Since
        // AllowComboBoxEdit's own setter touches no editor, a change to it reaches the combo box
        // only on the next set of ComboBoxItems.
        if (ComboBoxEditor != null) 
        {
          _edtCombo.StandardValues = _astrCbxItems;
          ((System.Windows.Forms.ComboBox)_edtCombo.Control).DropDownStyle = _fAllowComboBoxEdit ? System.Windows.Forms.ComboBoxStyle.DropDown : System.Windows.Forms.ComboBoxStyle.DropDownList;
        }
      }
    }

    [Browsable(false),
      Description("Column's combobox editor.")
     ]
    public SourceGrid.Cells.Editors.ComboBox ComboBoxEditor 
    {
      get 
      {
        return _edtCombo;
      }
      set 
      {
        _edtCombo = value;
      }
    }

    [
      Browsable(false), 
      DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
      Description("Default data view for column.")
     ]
    public SourceGrid.Cells.Views.Cell DataView
    {
      get 
      {
        return _viewData;
      }
      set 
      {
        _viewData = value;
      }
    }

    [
      Browsable(false),
      Description("Column's DateTimePicker editor, if any.")
     ]
    public SourceGrid.Cells.Editors.DateTimePicker DateTimeEditor 
    {
      get 
      {
        return _edtDateTime;
      }
      set 
      {
        _edtDateTime = value;
      }
    }

    [
      DefaultValue(0),
      Browsable(true),
      Category("NumericUpDown"),
      DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
      Description("Decimal places for for numeric up/down.")
    ]
    public int DecimalPlaces 
    {
      get 
      {
        return _nDecimal;
      }
      set 
      {
        _nDecimal = value;
        // The value is stored first, so an editor attached later can read it from this property.
        // It is then copied into the current NumericUpDown, if any. Hexadecimal, Increment,
        // Maximum and Minimum follow the same pattern.
        if (NumericUpDownEditor != null) 
        {
          _edtNumericUpDown.Control.DecimalPlaces = _nDecimal;
        }
      }
    }

    [
      Browsable(true),
      Category("DateTime"),
      DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
      Description("Left/right alignment of the drop down in DateTime or Time editor.")
    ]
    public System.Windows.Forms.LeftRightAlignment DropDownAlign
    {
      get 
      {
        return _lrAlignDropDownAlign;
      }
      set 
      {
        _lrAlignDropDownAlign = value;
        // One alignment is shared by both the date-time and the time editor.
        if (DateTimeEditor != null) 
        {
          _edtDateTime.Control.DropDownAlign = _lrAlignDropDownAlign;
        }
        if (TimeEditor != null) 
        {
          _edtTime.Control.DropDownAlign = _lrAlignDropDownAlign;
        }
      }
    }

    [
      Browsable(true),
      Category("TextColumn"),
      DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
      DefaultValue(false),
      Description("True to prevent editing data this column. Can only be set before GridView is initialized.")
    ]
    public bool ReadOnly 
    {
      get 
      {
        return _fReadOnly;
      }
      set 
      {
        // Only stored; no attached editor is changed here.
        _fReadOnly = value;
      }
    }

    [
      Browsable(false), 
      DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
      Description("Header view for column.")
    ]
    public SourceGrid.Cells.Views.ColumnHeader HeaderView
    {
      get 
      {
        return _viewHdr;
      }
      set 
      {
        _viewHdr = value;
      }
    }

    [
      Browsable(true),
      Category("NumericUpDown"),
      DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
      DefaultValue(false),
      Description("True to display number in hexadecimal notation for numeric up/down.")
    ]
    public bool Hexadecimal 
    {
      get 
      {
        return _fHex;
      }
      set 
      {
        _fHex = value;
        if (NumericUpDownEditor != null) 
        {
          _edtNumericUpDown.Control.Hexadecimal = _fHex;
        }
      }
    }

    [
      Browsable(true),
      Category("NumericUpDown"),
      DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
      DefaultValue(1),
      Description("Increment value for numeric up/down.")
    ]
    public int Increment 
    {
      get 
      {
        return _nIncrement;
      }
      set {
        _nIncrement = value;
        if (NumericUpDownEditor != null) 
        {
          _edtNumericUpDown.Control.Increment = _nIncrement;
        }
      }
    }

    [
      Browsable(false),
      DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
      Description("BranodexGridView for this column.")
     ]
    public BranodexGridView BranodexGridView 
    {
      get 
      {
        // Casts Parent to the column collection, so a column without a Parent cannot reach its
        // view.
        return ((BranodexGridColumnCollection)Parent).BranodexGridView;
      }
    }

    [
      Browsable(true),
      Category("ComboBox"),
      DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
      DefaultValue(6),
      Description("Maximum drop down items that can be displayed in a  combo box.")
    ]
    public int MaxDropDownItems 
    {
      get 
      {
        return _nMaxDropDownItems;
      }
      set 
      {
        _nMaxDropDownItems = value;
        if (ComboBoxEditor != null) 
        {
          ((System.Windows.Forms.ComboBox)_edtCombo.Control).MaxDropDownItems = _nMaxDropDownItems;
        }
      }
    }

    [
      Browsable(true),
      Category("NumericUpDown"),
      DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
      DefaultValue(100), 
      Description("Maximum value for numeric up/down.")
    ]
    public int Maximum 
    {
      get 
      {
        return _nMaximum;
      }
      set {
        _nMaximum = value;
        if (NumericUpDownEditor != null) {
          // The int range is widened to decimal because the NumericUpDown control works in
          // decimal.
          _edtNumericUpDown.Control.Maximum = (decimal)_nMaximum;
        }
      }
    }

    [
      Browsable(true),
      Category("NumericUpDown"),
      DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
      DefaultValue(0),
      Description("Minimum value for numeric up/down.")
    ]
    public int Minimum 
    {
      get 
      {
        return _nMinimum;
      }
      set 
      {
        _nMinimum = value;
        if (NumericUpDownEditor != null) 
        {
          _edtNumericUpDown.Control.Minimum = (decimal)_nMinimum;
        }
      }
    }

    [
      Category("Misc"),
      Browsable(true),
      DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
      Description("Column name."),
      DefaultValue("Column")
    ]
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

    [Browsable(false), Description("Column's NumericUpDown editor, if any.")]
    public SourceGrid.Cells.Editors.NumericUpDown NumericUpDownEditor 
    {
      get 
      {
        return _edtNumericUpDown;
      }
      set 
      {
        _edtNumericUpDown = value;
      }
    }

    [
      DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
      Browsable(true),
      Category("Behavior"),
      Description("True if column header should have sort indicator.")
    ]
    public bool Sortable 
    {
      get 
      {
        return _fSortable;
      }
      set 
      {
        _fSortable = value;
      }
    }

    [
      DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
      Browsable(true),
      Category("Appearance"),
      Description("Text for column heading.")
    ]
    public string Text 
    {
      get 
      {
        return _strText;
      }
      set 
      {
        _strText = value;
        // Only a column that belongs to a collection asks its view to refresh.
        if (Parent != null) 
        {
          this.BranodexGridView.UIChanged();
        }
      }
    }

    [ 
      Browsable(true),
      Category("Appearance"),
      DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
      Description("Text alignment for this column.")
    ]
    public DevAge.Drawing.ContentAlignment TextAlignment 
    {
      get 
      {
        return _align;
      }
      set 
      {
        _align = value;
        if (Parent != null) 
        {
          this.BranodexGridView.UIChanged();
        }
      }
    }

    [Browsable(false), 
      Description("Column's Text editor, if any.")]
    public SourceGrid.Cells.Editors.TextBox TextEditor 
    {
      get 
      {
        return _edtText;
      }
      set 
      {
        _edtText = value;
      }
    }

    [
      Browsable(false),
      Description("Column's TimePicker editor, if any.")
    ]
    public SourceGrid.Cells.Editors.TimePicker TimeEditor 
    {
      get {
        return _edtTime;
      }
      set 
      {
        _edtTime = value;
      }
    }

    [
      Browsable(true),
      Category("Appearance"),
      DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
      Description("Column width.")
    ]
    public int Width 
    {
      get 
      {
        return _nWidth;
      }
      set 
      {
        _nWidth = value;
        // The grid column at this column's Index is resized directly, then the view is told its UI
        // changed.
        if (Parent != null) 
        {
          if (this.BranodexGridView != null && this.Index < this.BranodexGridView.Grid.ColumnsCount) 
          {
            this.BranodexGridView.Grid.Columns[this.Index].Width = value;
          }
          if (this.BranodexGridView != null) this.BranodexGridView.UIChanged();
        }
      }
    }

    #endregion
  }
  #endregion
}
