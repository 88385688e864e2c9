/*
 * Holds one cell's data in a grid row: a value, its text, and style overrides for colours, font,
 * alignment and word wrap, which are applied through SourceGrid cell views. It reaches the grid
 * through Parent, the subitem collection, and Parent.Parent, the row item. Its cell is at row
 * Item.Index + 1 and column Index. A style setter records the value and a changed flag, then
 * either clones the default view into a custom view carrying only the flagged settings, or edits
 * the custom view already in place. Text and Value use the cell when one exists and the stored
 * fields otherwise.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace QuasaVan.Tools
{
    /// <summary>
    /// This class is the subitem of a subitem collection.
    /// </summary>
    public class BranodexGridSubItem : BranodexItemBase
    {
        /// <summary>
        /// The value given at construction or by the last Text or Value set; InitialValue returns
        /// it, and so does Value when there is no cell.
        /// </summary>
        private object _obj = null;
        private string _strText = "";
        private Color _colBg = Color.White;
        private Color _colFg = Color.Black;
        private Font _font = null;
        private DevAge.Drawing.ContentAlignment _align = DevAge.Drawing.ContentAlignment.MiddleLeft;
        /// <summary>
        /// Records that a custom view is wanted even before a default view exists, so
        /// SetSubItemView can build it later.
        /// </summary>
        private bool _fNeedsCustomView = false;

        /// <summary>
        /// Each changed flag marks a setting that was overridden; CreateCustomView copies only
        /// flagged settings onto the clone, so the others keep the default view's values.
        /// </summary>
        private bool _fAlignChanged = false;
        private bool _fBgChanged = false;
        private bool _fFgChanged = false;
        private bool _fFontChanged = false;
        private bool _fWrapChanged = false;
        private bool _fWordWrap = false;

        private SourceGrid.Cells.Views.ViewBase _viewCustom = null;
        private SourceGrid.Cells.Views.ViewBase _viewDefault = null;

        public BranodexGridSubItem()
        {

        }

        public BranodexGridSubItem( string strText )
        {
            _obj = _strText = strText;
        }

        /// <summary>
        /// o.ToString() throws NullReferenceException when o is null.
        /// </summary>
        public BranodexGridSubItem( Object o )
        {
            _obj = o;
            this._strText = o.ToString();
        }

        public BranodexGridSubItem(BranodexGridSubItemCollection parent) : base( parent )
        {

        }

        public BranodexGridSubItem(BranodexGridSubItemCollection parent, string strText) : base( parent )
        {
            _obj = _strText = strText;
        }

        public BranodexGridSubItem(BranodexGridSubItemCollection parent, Object o) : base( parent )
        {
            _obj = o;
            this._strText = o.ToString();
        }

        private void CheckRepaint()
        {
            // The whole grid is invalidated only when this subitem's cell is visible; this needs
            // Parent and its Parent to be set.
            if( BranodexGridView.IsCellVisible( new SourceGrid.Position( this.Parent.Parent.Index + 1, this.Index ) , true ) )
                BranodexGridView.Invalidate();
        }


        public void CreateCustomView()
        {
            // Without a default view there is nothing to clone, so only the request is recorded.
            if (_viewDefault == null)
            {
                _fNeedsCustomView = true;
                return;
            }

            // Working on a clone leaves _viewDefault itself untouched.
            _viewCustom = (SourceGrid.Cells.Views.ViewBase)_viewDefault.Clone();

            // This is an exact type match, so only a view whose type is exactly ComboBox gets its
            // drop-down anchor area replaced.
            if (_viewCustom.GetType() == typeof(SourceGrid.Cells.Views.ComboBox))
                ((SourceGrid.Cells.Views.ComboBox)_viewCustom).ElementDropDown.AnchorArea = new DevAge.Drawing.AnchorArea(float.NaN, 0, 0, 0, false, false);

            // Example: if only BackColor was set, only _fBgChanged is true, so the clone keeps the
            // default font, fore colour, alignment and wrap.
            if (_fAlignChanged)
                _viewCustom.TextAlignment = _align;
            if (_fBgChanged)
                _viewCustom.BackColor = this._colBg;
            if (_fFgChanged)
                _viewCustom.ForeColor = this._colFg;
            if (_fFontChanged)
                _viewCustom.Font = this._font;
            if (_fWrapChanged)
                _viewCustom.WordWrap = this._fWordWrap;

        }

        public void SetCustomView()
        {
            _fNeedsCustomView = true;

            // Cell is null when the subitem is not attached to a grid or lies outside it; then
            // only the flag is kept, and SetSubItemView applies the view later.
            SourceGrid.Cells.ICell cell = this.Cell;
            if (cell != null)
            {
                cell.View = _viewCustom;
                CheckRepaint();
            }
        }

        /// <summary>
        /// Copies every setting of the given view into the fields and sets all flags, so a later
        /// CreateCustomView rebuilds the same look on a fresh clone of the default view.
        /// </summary>
        public void SetCustomView( SourceGrid.Cells.Views.ViewBase view )
        {
            _viewCustom = view;
            this._colBg = _viewCustom.BackColor;
            this._colFg = _viewCustom.ForeColor;
            this._font = _viewCustom.Font;
            this._align = _viewCustom.TextAlignment;
            this._fWordWrap = _viewCustom.WordWrap;
            _fBgChanged = _fFontChanged = _fFgChanged = _fAlignChanged = _fWrapChanged = true;

            SetCustomView(); 
        }

        /// <summary>
        /// Clearing every flag means the next style setter starts again from a new clone of the
        /// default view.
        /// </summary>
        public void SetDefaultView()
        {
            _viewCustom = null;
            _fAlignChanged = _fBgChanged = _fFgChanged = _fFontChanged = _fWrapChanged = _fNeedsCustomView = false;

            SourceGrid.Cells.ICell cell = this.Cell;
            if ( cell != null )
            {
                cell.View = _viewDefault;
                CheckRepaint();
            }
        }

        #region Internal

        /// <summary>
        /// Applies the view that is due: it rebuilds the custom clone from the stored flags when
        /// one is wanted, and otherwise restores the default view.
        /// </summary>
        internal void SetSubItemView()
        {
            if (_fNeedsCustomView)
            {
                CreateCustomView();
                SetCustomView();
            }
            else
                SetDefaultView();
        }

        #endregion

        #region Properties

        public Color BackColor
        {
            get 
            {
                // Like the other style getters, this reads the cell's current view rather than the
                // stored field, so it throws when Cell is null.
                return this.Cell.View.BackColor;
            }
            set 
            {
                _fBgChanged = true;
                this._colBg = value;
                // The first override clones and installs a custom view; later overrides edit that
                // view in place.
                if (_fNeedsCustomView == false)
                {
                    CreateCustomView();
                    SetCustomView();
                }
                else if (_viewCustom != null)
                    _viewCustom.BackColor = value;
            }
        }

        public SourceGrid.Cells.ICell Cell
        {
            get
            {
                if( BranodexGridView == null )
                    return null;
                // Example: the item at index 0 with Index 2 maps to grid row 1, column 2.
                int nRow = this.Item.Index + 1;
                int nColumn = this.Index;
                // Example: with 5 rows, an item at index 4 gives row 5, so Cell returns null
                // instead of indexing past the grid.
                if (nRow >= BranodexGridView.RowsCount || nColumn >= BranodexGridView.ColumnsCount)
                    return null;
                object c = BranodexGridView[this.Item.Index + 1, this.Index];
                if (c == null)
                    return null;
                else
                    return (SourceGrid.Cells.ICell)c;
            }
        }

        public SourceGrid.Cells.Views.ViewBase CurrentView
        {
            // The custom view wins over the default; the result is null when neither is set.
            get { if( _viewCustom != null ) return _viewCustom; return _viewDefault; }
        }

        public SourceGrid.Cells.Views.ViewBase CustomView
        {
            get { return _viewCustom; }
            set { _viewCustom = value; }
        }

        public SourceGrid.Cells.Views.ViewBase DefaultView
        {
            get { return _viewDefault; }
            set { _viewDefault = value; }
        }

        public Font Font
        {
            get
            {
                return this.Cell.View.Font;
            }
            set
            {
                _fFontChanged = true;
                this._font = value;
                if (_fNeedsCustomView == false)
                {
                    CreateCustomView();
                    SetCustomView();
                }
                else if (_viewCustom != null)
                    _viewCustom.Font = value;
            }
        }

        public Color ForeColor
        {
            get
            {
                return this.Cell.View.ForeColor;
            }
            set
            {
                _fFgChanged = true;
                this._colFg = value;
                if (_fNeedsCustomView == false)
                {
                    CreateCustomView();
                    SetCustomView();
                }
                else
                {
                    // Unlike the other style setters, this branch also reassigns the view to the
                    // cell and checks for a repaint.
                    if (_viewCustom != null)
                        _viewCustom.ForeColor = value;
                    SetCustomView();
                }
            }
        }

        public object InitialValue
        {
            get { return _obj; }
        }

        public BranodexGridItem Item
        {
            get
            {
                // The collection's own Parent is the row item that owns this subitem.
                return (Parent == null) ? null : Parent.Parent;
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BranodexGridView BranodexGridView
        {
            get
            {
                return (Parent == null) ? null : Parent.BranodexGridView;
            }
        }

        /// <summary>
        /// Set the parent for the subitem of this object.
        /// </summary>
        public new BranodexGridSubItemCollection Parent
        {
            get
            {
                // The stored parent is cast, so a parent that is not a BranodexGridSubItemCollection
                // throws InvalidCastException.
                return (BranodexGridSubItemCollection)base.Parent;
            }
            set
            {
                base.Parent = value;
            }
        }

        public int SelectedIndex
        {
            get
            {
                // Any failure, such as no grid, a column index out of range or null ComboBoxItems,
                // is caught and gives -1.
                try
                {
                    BranodexGridColumn col = BranodexGridView.Columns[Index];
                    if (col.ColumnType != ColumnType.ComboBox)
                        return -1;
                    // Example: with items "A", "B", "C" and Text "B", the result is 1; the match
                    // is exact, so a missing text gives -1.
                    return Array.IndexOf(col.ComboBoxItems, this.Text);
                }
                catch
                {
                    return -1;
                }
            }
        }

        public string Text
        {
            get
            {
                // Refreshing _strText from the cell keeps the stored text in line with edits made
                // in the grid; a null cell value keeps the last text.
                SourceGrid.Cells.ICell cell = this.Cell;
                if (cell != null)
                {
                    object val = cell.Value;
                    if (val != null)
                    {
                        _strText = val.ToString();
                    }
                }

                return this._strText;
            }
            set
            {
                // _obj also becomes the string, so InitialValue afterwards returns the text, not
                // an earlier typed object.
                _obj = _strText = value;
                SourceGrid.Cells.ICell cell = this.Cell;
                if (cell != null)
                {
                    cell.Value = this._strText;
                    CheckRepaint();
                }

            }
        }

        public DevAge.Drawing.ContentAlignment TextAlignment
        {
            get
            {
                return this.Cell.View.TextAlignment;
            }
            set
            {
                _fAlignChanged = true;
                this._align = value;
                if (_fNeedsCustomView == false)
                {
                    CreateCustomView();
                    SetCustomView();
                }
                else if (_viewCustom != null)
                    _viewCustom.TextAlignment = value;
            }
        }

        public object Value
        {
            get
            {
                // Returns the live cell value when attached, which can differ from _obj after the
                // user edits the grid.
                SourceGrid.Cells.ICell cell = this.Cell;
                if (cell == null)
                    return _obj;
                else
                    return cell.Value;
            }
            set
            {
                SourceGrid.Cells.ICell cell = this.Cell;
                _obj = value;
                // A null value gives empty text.
                _strText = (_obj == null) ? "" : _obj.ToString();
                if (cell != null)
                {
                    cell.Value = value;
                    CheckRepaint();
                }
            }
        }

        public bool WordWrap
        {
            get 
            {
                return this.Cell.View.WordWrap;
            }
            set 
            {
                // Follows the same first-override-clones and later-edits-in-place pattern as
                // BackColor.
                _fWrapChanged = true;
                _fWordWrap = value;
                if (_fNeedsCustomView == false)
                {
                    CreateCustomView();
                    SetCustomView();
                }
                else if (_viewCustom != null)
                    _viewCustom.WordWrap = value;
            }
        }

        #endregion
    }
}
