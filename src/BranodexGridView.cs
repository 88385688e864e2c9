/*
 * Shows item rows under configurable column headers in a Windows Forms control built on
 * SourceGrid's Grid, with the layout taken from its own column collection and the rows from its
 * own item collection. EndInit, or a design-time property change through UIChanged, calls
 * InitGridView. That method resets the grid to one fixed header row, builds each column's header
 * and data views from shared templates, creates an editor suited to each column's type, stretches
 * the widths to fit and writes the header cells, then adds blank rows. InsertRows creates one cell
 * per column for each item and attaches that column's editor. Each editor control carries its
 * column in Tag, and its change event leads to CellValueChanged, which stores the value in the sub
 * item and raises SubItemChanged. Selection changes and double-clicks are raised as events, with
 * grid rows turned into item indexes by subtracting the header row.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Windows;
using System.Windows.Forms;
using System.ComponentModel;

using SourceGrid;
using SourceGrid.Cells;

namespace QuasaVan.Tools
{
    /// <summary>
    /// Implements a Grid View for Win Forms.
    /// </summary>
    [ToolboxBitmap(typeof(BranodexGridView), "Controls.BranodexGridView.BranodexGridView.ico")]
    [ToolboxItem(true)]
    [Designer(typeof(BranodexGridViewDesigner))]
    public class BranodexGridView : Grid, ISupportInitialize
    {

        /// <summary>
        /// Represents the method that will handle the <see cref="BranodexGridView.SelectionChanged"/>
        /// event of the <see cref="SelectionChangedEventArgs" />. 
        /// </summary>
        public delegate void SelectionChangedEventHandler( object source, SelectionChangedEventArgs e );

        /// <summary>
        /// Represents the method that will handle the <see cref="BranodexGridView.SubItemChanged"/>
        /// event of the <see cref="SubItemChangedEventArgs" />. 
        /// </summary>
        public delegate void SubItemChangedEventHandler(object source, SubItemChangedEventArgs e);

        /// <summary>
        /// Represents the method that will handle the <see cref="BranodexGridView.SubItemDoubleClick"/>
        /// event of the <see cref="SubItemDoubleClickEventArgs" />. 
        /// </summary>
        public delegate void SubItemDoubleClickEventHandler(object source, SubItemDoubleClickEventArgs e);

        /// <summary>
        /// Holds components added by the designer; Dispose releases it only when it is not null.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// true is in BeginInit mode.
        /// </summary>
        private bool _fInBeginInit = false;

        /// <summary>
        /// When true, InitGridView widens or narrows the columns so their total matches the visible
        /// width; exposed as AutoStretchColumnsToFitWidth.
        /// </summary>
        private bool _fAutoStretchColumns = true;
        /// <summary>
        /// When true, the width of a vertical scroll bar is held back both when stretching columns
        /// in InitGridView and when limiting a resized column in Columns_ColumnWidthChanged.
        /// </summary>
        private bool _fAllowForVerticalScroll = true;
        /// <summary>
        /// Word wrap flags for data cells and headers, applied to the view templates.
        /// </summary>
        private bool _fWrapData = false;
        private bool _fWrapHeader = false;

        /// <summary>
        /// Row and header colours, written into the view templates by InitGridView and by the
        /// appearance property setters.
        /// </summary>
        private Color _colorDataBg = Color.White;
        private Color _colorDataFg = Color.Black;
        private Color _colorHeaderBg = Color.Gray;
        private Color _colorHeaderFg = Color.Black;
        /// <summary>
        /// System highlight colour with alpha 75 of 255, so it is partly transparent; returned by
        /// HighlightColor.
        /// </summary>
        private Color _colorHighlight = Color.FromArgb( 75, Color.FromKnownColor(KnownColor.Highlight));

        /// <summary>
        /// Both fonts stay null until HeaderFont or RowFont is set, and InitGridView passes them to
        /// the templates as they are.
        /// </summary>
        private Font _fontData;
        private Font _fontHeader;

        /// <summary>
        /// The control's own column and item collections; the Columns property of this class refers
        /// to _columns, while base.Columns is SourceGrid's list of grid columns.
        /// </summary>
        private BranodexGridColumnCollection _columns;
        private BranodexGridItemCollection _items;

        /// <summary>
        /// Each field holds the editor of its kind that InitGridView created most recently; every
        /// column keeps its own editor reference, so these fields are not shared state for editing.
        /// </summary>
        private SourceGrid.Cells.Editors.ComboBox _edtCombo;
        private SourceGrid.Cells.Editors.TextBox _edtText;
        private SourceGrid.Cells.Editors.DateTimePicker _edtDateTime;
        private SourceGrid.Cells.Editors.TimePicker _edtTime;
        private SourceGrid.Cells.Editors.NumericUpDown _edtNumericUpDown;

        /// <summary>
        /// Templates from which InitGridView builds each column's HeaderView and DataView; _vwCombo
        /// is used directly by every combo box cell.
        /// </summary>
        private SourceGrid.Cells.Views.Cell _vwData;
        private SourceGrid.Cells.Views.ColumnHeader _vwHeader;
        private SourceGrid.Cells.Views.ComboBox _vwCombo;

        private TrimmingMode _trimData;
        private TrimmingMode _trimHeader;

        /// <summary>
        /// Number of blank items InitGridView adds after building the headers.
        /// </summary>
        private int _nInitialRows = 5;

        /// <summary>
        /// Creates the grid view with empty column and item collections.
        /// </summary>
        public BranodexGridView()
        {
            // Both collections receive this control as owner and are created before anything else,
            // so the property setters and InitGridView can always iterate them.
            _columns = new BranodexGridColumnCollection( this );
            _items = new BranodexGridItemCollection( this );

            InitializeComponent();

            //Default views.
            _vwHeader = new SourceGrid.Cells.Views.ColumnHeader();
            // The data template starts as a plain cell view; colours, trimming, wrap and font are
            // applied to it later by InitGridView.
            _vwData = new SourceGrid.Cells.Views.Cell();
            // The library's shared default combo box view; InsertRows gives it to every combo sub
            // item as its default view.
            _vwCombo = SourceGrid.Cells.Views.ComboBox.Default;

            // Hooks SourceGrid's own column list, so every grid column resize is checked against
            // the control width.
            base.Columns.ColumnWidthChanged += new ColumnInfoEventHandler( Columns_ColumnWidthChanged );
            // Double-clicks anywhere on the control go to BranodexGridView_MouseDoubleClick, which
            // filters out the header row.
            this.MouseDoubleClick += new MouseEventHandler( BranodexGridView_MouseDoubleClick );
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Standard dispose pattern: managed components are released only on an explicit
            // Dispose, never from the finalizer path.
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
		}
		#endregion

        /// <summary>
        /// Central sink for all five editor kinds: the change handlers pass the editor and the new
        /// value here, and the edit position of the editor locates the item and sub item to update.
        /// </summary>
        private void CellValueChanged( SourceGrid.Cells.Editors.EditorBase editor, object oValue )
        {
            object oOld ;
            BranodexGridSubItem subitem;
            SourceGrid.Cells.ICell cell ;


            //Get current item.
            int nRow = editor.EditPosition.Row - 1;
            // An editor control whose value changes outside an edit (a new Maximum pulling its
            // value in, new combo items) edits no cell: nothing is stored or raised.
            if ( nRow < 0 ) return;
            // Grid columns map one to one to sub item indexes, so the column is used unchanged.
            int nCol = editor.EditPosition.Column;

            subitem = Items[nRow].SubItems[nCol];
            // The cell is read back at the grid row, which is one more than the item index.
            cell = base[nRow+1, nCol];

            // Nothing is stored or raised when the cell is missing, the new value is null, or it
            // Equals the current value; choosing the same combo entry again therefore raises no
            // event. For example, editing grid row 3 updates Items[2].
            if ( cell != null && oValue != null && !oValue.Equals( subitem.Value) )
            {
                // The previous value is kept so the event can report both old and new.
                oOld = subitem.Value;
                subitem.Value = oValue;
                // The event carries the item index (grid row minus one) and the column index, plus
                // the old value; the new value is already in the sub item.
                this.OnSubItemChanged( this, new SubItemChangedEventArgs( editor.EditPosition.Row-1, editor.EditPosition.Column, oOld ) );
            }
        }

        #region SourceGrid stuff

        /// <summary>
        /// Resize any columns to fit inside current width.
        /// </summary>
        private void Columns_ColumnWidthChanged( object sender, SourceGrid.ColumnInfoEventArgs e )
        {

            //Grid should not be smaller than width of all columns...
            int nMaxWidth ;
            
            // Largest width any single column may have, e.g. a 400 pixel wide control with a 17
            // pixel scroll bar allowance gives 383.
            nMaxWidth = this.Width - (_fAllowForVerticalScroll?SystemInformation.VerticalScrollBarWidth:0);

            if ( e.Column.Width > nMaxWidth )
            {
                // Columns here is this class's collection, so the width is written to the
                // BranodexGridColumn at the same index as the resized grid column.
                Columns[e.Column.Index].Width = nMaxWidth;
            }
        }

        /// <summary>
        /// Occurs when the combobox's selection has changed after the user has clicked on the drop-down button and 
        /// made a new selection.
        /// </summary>
        private void ComboSelectedIndexChanged( object sender, EventArgs e )
        {
            //Cast the sender to the same as your editor.
            DevAge.Windows.Forms.DevAgeComboBox c = (DevAge.Windows.Forms.DevAgeComboBox)sender;
            // Value of the DevAge combo box, which may be a typed entry when the column allows
            // combo box editing.
            object oValue  = c.Value ;

            //Restore edit mode. Get the editor from the control property that know the validator associated.
            SourceGrid.Cells.Editors.EditorBase edt = (SourceGrid.Cells.Editors.EditorBase)c.Validator;

            // The validator cast above is the SourceGrid editor that owns this combo box;
            // CellValueChanged needs it for its edit position.
            this.CellValueChanged( edt, oValue ) ;
        }

        /// <summary>
        /// Clears all items and columns. Call EndInit then.
        /// </summary>
        public void Clear()
        {
            //Set to empty.
            Columns.Clear();
        }

        /// <summary>
        /// Occurs when the <see cref="Value" /> property changes.
        /// </summary>
        private void DateTimeChanged( object sender, EventArgs e)
        {
            // Sender is a plain Windows Forms DateTimePicker, so its editor is found through the
            // column stored in Tag rather than through a validator.
            System.Windows.Forms.DateTimePicker c = (System.Windows.Forms.DateTimePicker)sender;
            object oValue = c.Value ;

            // Uses the DateTimeEditor that InitGridView stored on the column and tagged onto this
            // control.
            this.CellValueChanged( ((BranodexGridColumn)c.Tag).DateTimeEditor, oValue ) ;
        }

        /// <summary>
        /// Updates grid based on current settings.
        /// </summary>
        public void InitGridView()
        {
            // nNativeWidth is the sum of the columns' own widths, nUsableWidth the display width
            // less any scroll bar allowance, and nExtraWidth the share of the difference given to
            // each column.
            int nNativeWidth;
            int nUsableWidth;
            int nExtraWidth;

            //Redim.
            Redim( 1, 0 );
            // The items go with their rows; the blank items below start the collection again.
            Items.Clear();

            // One fixed header row at grid row 0; every item index in this class is the grid row
            // minus one because of it.
            this.FixedRows      = 1 ;
            this.FixedColumns   = 0;
            // Grid column count follows this control's column collection, so InitGridView must run
            // again after columns are added or removed.
            this.ColumnsCount   = Columns.Count;

            // Row selection makes a click select the whole row, which Selection_SelectionChanged
            // turns into an item index.
            this.SelectionMode  = GridSelectionMode.Row;
            this.Selection.SelectionChanged -= new RangeRegionChangedEventHandler(Selection_SelectionChanged);
            this.Selection.SelectionChanged += new RangeRegionChangedEventHandler(Selection_SelectionChanged);

            //---------------------------------------------------------------
            // Set some stylish up.
            //---------------------------------------------------------------
            DevAge.Drawing.VisualElements.ColumnHeader headerBack; 

            //Header col.
            headerBack  = new DevAge.Drawing.VisualElements.ColumnHeader();
            // Background for the header template; each column gets its own background below.
            headerBack.BackColor = _colorHeaderBg;

            //Update everything.
            _vwHeader.Background			= headerBack;
            // Copies the current header settings onto the template before the per-column views are
            // built from it.
            _vwHeader.ForeColor				= _colorHeaderFg;			
            _vwHeader.TrimmingMode			= _trimHeader ;
            _vwHeader.WordWrap              = _fWrapHeader ;
            _vwHeader.Font                  = _fontHeader;
            
            // Data settings go onto the data template, from which each column's DataView is built
            // below.
            _vwData.BackColor               = _colorDataBg;
            _vwData.ForeColor			    = _colorDataFg;
            _vwData.TrimmingMode			= _trimData ;
            _vwData.WordWrap                = _fWrapData ;
            _vwData.Font                    = _fontData;

            //Col by col...
            //------------------------------------------------------------

            foreach( BranodexGridColumn c in Columns )
            {

                //Header col.
                headerBack  = new DevAge.Drawing.VisualElements.ColumnHeader();
                // A new background object for each column, so the column's header view gets a
                // background of its own.
                headerBack.BackColor = _colorHeaderBg;

                // The header view is built from the template, then given its own background and
                // the column's text alignment.
                c.HeaderView                    = new SourceGrid.Cells.Views.ColumnHeader(_vwHeader) ; 
                c.HeaderView.Background			= headerBack;
                c.HeaderView.TextAlignment      = c.TextAlignment;

                // The data view is built from the data template and takes the column's text
                // alignment; InsertRows uses it as the default view of non-combo sub items.
                c.DataView                      = new SourceGrid.Cells.Views.Cell(_vwData); 
                c.DataView.TextAlignment        = c.TextAlignment;

                // Only these five column types get an editor; for any other type the column's
                // editors stay as they were and InsertRows creates no cell.
                switch( c.ColumnType )
                {
                    case ColumnType.ComboBox:


                        //---------------------------------------------------------------
                        //Initialize column data editor - Combo Box editor.
                        //---------------------------------------------------------------
                        //Create the editor for combobox column.
                        _edtCombo = new SourceGrid.Cells.Editors.ComboBox( typeof(string),c.ComboBoxItems, !c.AllowComboBoxEdit ) ; 
                        // DropDown lets the user type into the box, DropDownList limits the choice
                        // to the list items.
                        _edtCombo.Control.DropDownStyle = c.AllowComboBoxEdit ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList ;

                        // Editing starts on focus, a single click, any key, F2 or a double click.
                        _edtCombo.EditableMode          = EditableMode.Focus | EditableMode.SingleClick | EditableMode.AnyKey | EditableMode.F2Key | EditableMode.DoubleClick;


                        //To update col when cell value changes.
                        _edtCombo.Control.Tag = c ;
                        // Selections made in the drop-down reach CellValueChanged through
                        // ComboSelectedIndexChanged.
                        _edtCombo.Control.SelectedIndexChanged += new EventHandler( this.ComboSelectedIndexChanged);

                        // InsertRows later attaches this column's editor to every cell of the
                        // column.
                        c.ComboBoxEditor = _edtCombo ;

                        break;
                	
                    case ColumnType.DateTimePicker:
                        //Create the editor for DateTimePicker column.
                        _edtDateTime = new SourceGrid.Cells.Editors.DateTimePicker() ; 

                        _edtDateTime.EditableMode       = EditableMode.Focus | EditableMode.SingleClick | EditableMode.AnyKey | EditableMode.F2Key | EditableMode.DoubleClick;
                        // The drop-down calendar alignment is taken from the column.
                        _edtDateTime.Control.DropDownAlign = c.DropDownAlign;
                        _edtDateTime.Control.Tag        = c;

                        // Changes are reported through TextChanged and handled by DateTimeChanged,
                        // which finds the column in Tag.
                        _edtDateTime.Control.TextChanged += new EventHandler( this.DateTimeChanged );

                        c.DateTimeEditor = _edtDateTime;

                        break;

                    case ColumnType.NumericUpDown:
                        //Create the editor for NumericUpDown column.
                        _edtNumericUpDown = new SourceGrid.Cells.Editors.NumericUpDown() ;

                        // Unlike the combo box and date editors, this mode set has no DoubleClick
                        // entry.
                        _edtNumericUpDown.EditableMode  = EditableMode.Focus | EditableMode.AnyKey | EditableMode.F2Key | EditableMode.SingleClick;
                        // Minimum, Maximum and Increment are converted to decimal because the
                        // NumericUpDown control uses decimal for them.
                        _edtNumericUpDown.Control.Minimum = (decimal)c.Minimum;
                        _edtNumericUpDown.Control.Maximum = (decimal)c.Maximum;
                        _edtNumericUpDown.Control.DecimalPlaces = c.DecimalPlaces;
                        // Hexadecimal switches the control to showing its value in base 16.
                        _edtNumericUpDown.Control.Hexadecimal = c.Hexadecimal;
                        _edtNumericUpDown.Control.Increment = (decimal)c.Increment;
                        _edtNumericUpDown.Control.Tag = c;

                        // Every value change, including each up/down step, goes to
                        // NumericUpDownChanged.
                        _edtNumericUpDown.Control.ValueChanged += new EventHandler( this.NumericUpDownChanged );

                        c.NumericUpDownEditor = _edtNumericUpDown;

                        break;
                	
                    case ColumnType.Text:
                        //Create the editor for TextBox column.
                        _edtText = new SourceGrid.Cells.Editors.TextBox(typeof(string)) ; 

                        // Text cells start editing on focus, any key, F2 or a single click.
                        _edtText.EditableMode   = EditableMode.Focus | EditableMode.AnyKey | EditableMode.F2Key | EditableMode.SingleClick;
                        _edtText.Control.Tag = c;

                        // Each change of the text box goes to TextValueChanged, which finds the
                        // editor through the control's validator.
                        _edtText.Control.TextChanged += new EventHandler( this.TextValueChanged ) ;

                        c.TextEditor = _edtText;
                        break;

                    case ColumnType.TimePicker: 
                        //Create the editor for TimePicker column.
                        _edtTime = new SourceGrid.Cells.Editors.TimePicker() ; 
                        // Time columns use SourceGrid's TimePicker editor with the same edit
                        // triggers as text columns.
                        _edtTime.EditableMode   = EditableMode.Focus | EditableMode.AnyKey | EditableMode.F2Key | EditableMode.SingleClick;
                        _edtTime.Control.Tag = c;

                        // TimeChanged finds this editor through the column in Tag.
                        _edtTime.Control.TextChanged += new EventHandler( this.TimeChanged ) ;

                        c.TimeEditor = _edtTime ;
                        break;
                }
            }

            {
                //Init cell first.
                int nCol = 0;
                // Header cell and model reference reused for every column in the header loop
                // below.
                SourceGrid.Cells.ColumnHeader header;
                SourceGrid.Cells.Models.IModel oModel;

                //get native width.
                nNativeWidth = 0;
                // Sum of the widths set on the columns.
                foreach( BranodexGridColumn c in Columns )
                {
                    nNativeWidth += c.Width;
                }

                //Auto size columns to fit current width?
                if ( !base.DesignMode && this._fAutoStretchColumns && Columns.Count > 0 )
                {

                    int nDisplayRectangleWidth;
                    int nStandardWidth;

                    nDisplayRectangleWidth = this.DisplayRectangle.Width;
                    // Usable width is the display rectangle width less the scroll bar allowance
                    // when one is kept.
                    nUsableWidth = nDisplayRectangleWidth - (this._fAllowForVerticalScroll?SystemInformation.VerticalScrollBarWidth:0);

                    if ( nNativeWidth < nUsableWidth )
                    {
                        // Growing: e.g. widths 100, 100, 100 (300) with 400 usable gives 100 / 3 =
                        // 33 extra for each column.
                        nExtraWidth = (nUsableWidth - nNativeWidth) / Columns.Count;

                        if ( nExtraWidth < 1 )
                        {
                            // When the gap is smaller than the column count, e.g. 2 pixels over 3
                            // columns, the whole gap goes to the last column.
                            Columns[Columns.Count-1].Width += (nUsableWidth - nNativeWidth);
                        }
                        else
                        {
                            foreach( BranodexGridColumn c in Columns )
                            {
                                c.Width += nExtraWidth;
                            }

                            // After 33 each the total is 399, so the last column takes the
                            // remaining 1, giving 133, 133, 134.
                            nNativeWidth += nExtraWidth * Columns.Count;
                            Columns[Columns.Count-1].Width += (nUsableWidth - nNativeWidth);
                        }

                    }
                    else
                    {
                        // Shrinking: e.g. 500 native against 400 usable gives 100 / 3 = 33 taken
                        // from each column.
                        nStandardWidth = (nNativeWidth - nUsableWidth) / Columns.Count;

                        if ( nStandardWidth < 1 )
                        {
                            // An excess smaller than the column count is taken from the last
                            // column alone.
                            Columns[Columns.Count-1].Width -= (nNativeWidth - nUsableWidth);
                        }
                        else
                        {
                            foreach( BranodexGridColumn c in Columns )
                            {
                                int nOldWidth = c.Width;
                                c.Width = Math.Max( 1, nOldWidth - nStandardWidth );
                                nNativeWidth -= nOldWidth - c.Width;
                            }

                            // After taking 33 each the total is 401, so the last column loses 1
                            // more and the sum equals the usable width.
                            Columns[Columns.Count-1].Width = Math.Max( 1, Columns[Columns.Count-1].Width - (nNativeWidth - nUsableWidth) );
                        }
                    }
                }

                // Column headers.
                //------------------------------------------------------------
                foreach(BranodexGridColumn c in Columns )
                {
                    // Header cell showing the column's text, drawn with the column's own header
                    // view.
                    header = new SourceGrid.Cells.ColumnHeader( c.Text );
                    header.View = c.HeaderView ;

                    //Is column sortable?
                    if ( !c.Sortable )
                    {
                        // For columns that are not sortable the sortable-header model is removed,
                        // so the header no longer carries sort behaviour.
                        oModel = header.Model.FindModel(typeof(SourceGrid.Cells.Models.ISortableHeader));
                        if ( oModel != null ) header.Model.RemoveModel( oModel );
                    }
                    
                    // Header cells fill grid row 0, one per column in collection order.
                    this[0, nCol++] = header;
                    // The grid column takes the width worked out above.
                    header.Column.Width = c.Width ;
                }

                // Add initial rows being blank. Needed for SubItem management.
                //------------------------------------------------------------
                BranodexGridItem[] items = new BranodexGridItem[InitialDataRows];

                // Each blank item is created by the item collection, then all are added in one
                // AddRange call.
                for( int i=0; i < InitialDataRows; i++ )
                {
                    items[i] = Items.NewItem();
                }

                //Add the rows.
                Items.AddRange( items );
            }
        }
		#endregion

        /// <summary>
        /// Scrolls the grid so that the item at the given index is visible.
        /// </summary>
        /// <param name="nIdx">Zero-based item index.</param>
        public void EnsureVisible( int nIdx )
        {
            // Adds one for the header row and scrolls to column 0 of that row.
            base.ShowCell( new Position( nIdx + 1, 0 ), false );
        }

        /// <summary>
        /// Scrolls the grid so that the given item is visible.
        /// </summary>
        /// <param name="lgi">Grid item to show.</param>
        public void EnsureVisible( BranodexGridItem lgi )
        {
            // Uses the item's own Index, so the item must belong to this grid's collection.
            EnsureVisible( lgi.Index );
        }

        /// <summary>
        /// Finds the index of the first item whose sub item holds the given text.
        /// </summary>
        public int IndexOf( string strText, int nSubItem, bool fCaseSensitive )
        {
            // Passes the search straight to the item collection; nSubItem selects the column
            // compared.
            return Items.IndexOf( strText, nSubItem, fCaseSensitive );
        }

        /// <summary>
        /// Finds the index of the first item whose first sub item holds the given text (case sensitive).
        /// </summary>
        public int IndexOf( string strText )
        {
            return Items.IndexOf( strText, 0, true );
        }

        /// <summary>
        /// Inserts a single item at the given grid row.
        /// </summary>
        public void InsertRow( int nIdx, BranodexItemBase lib )
        {
            // The cast throws InvalidCastException when the item is not a BranodexGridItem.
            BranodexGridItem item = (BranodexGridItem)lib;

            // nIdx is a grid row, counted with the header; a negative or too large index appends
            // at the end.
            if ( nIdx < 0 || nIdx > RowsCount ) nIdx = RowsCount;

            InsertRows( nIdx, new BranodexGridItem[] { item } );
        }

        /// <summary>
        /// Inserts the given items at the given grid row, creating a cell and editor for each column.
        /// </summary>
        public void InsertRows( int nIdx, BranodexGridItem[] alib )
        {
            SourceGrid.Cells.Cell cell;
            BranodexGridSubItem subitem;
            BranodexGridSubItemCollection subitems;
            BranodexGridColumn column;

            // An empty array returns before anything is inserted, so no grid rows are added.
            if ( alib.Length <= 0 ) return;

            // Out-of-range positions are clamped to the end, as in InsertRow.
            if ( nIdx < 0 || nIdx > RowsCount ) nIdx = RowsCount;

            // Grid rows are inserted first so that positions nIdx to nIdx + Length - 1 exist when
            // the cells are assigned.
            base.Rows.InsertRange( nIdx, alib.Length );

            for( int nRow = 0; nRow < alib.Length; nRow++ )
            {
                // Sub items missing for trailing columns are added to the item's own collection,
                // so every item ends up with at least one sub item per column.
                subitems = alib[nRow].SubItems;

                for( int nCol = 0; nCol < Columns.Count; nCol++ )
                {
                    //Make sure there is a sub item for each column.
                    if ( nCol >= subitems.Count ) subitems.Add( new BranodexGridSubItem( subitems ) );

                    // Sub item and column are matched by index.
                    subitem = subitems[nCol];
                    column = Columns[nCol];

                    // The column type decides the cell's editor and the sub item's default view.
                    switch( column.ColumnType )
                    {
                        case ColumnType.ComboBox:
                            // Combo cells use the shared combo box view instead of the column's
                            // data view.
                            cell = new SourceGrid.Cells.Cell();
                            subitem.DefaultView = _vwCombo;
                            cell.Editor = column.ComboBoxEditor;
                            break;

                        case ColumnType.DateTimePicker:
                            // Date cells get the column's data view and its date/time editor.
                            cell = new SourceGrid.Cells.Cell();
                            subitem.DefaultView = column.DataView;
                            cell.Editor = column.DateTimeEditor;
                            break;

                        case ColumnType.NumericUpDown:
                            cell = new SourceGrid.Cells.Cell();
                            subitem.DefaultView = column.DataView;
                            cell.Editor = column.NumericUpDownEditor;
                            break;

                        case ColumnType.TimePicker:
                            cell = new SourceGrid.Cells.Cell();
                            subitem.DefaultView = column.DataView;
                            cell.Editor = column.TimeEditor;
                            break;

                        // Text cells take their value in the constructor and skip the value
                        // assignment after the switch.
                        case ColumnType.Text:
                            //Text cells take their value from the sub item text.
                            cell = new SourceGrid.Cells.Cell( subitem.Text );
                            subitem.DefaultView = column.DataView;
                            // Read-only text columns get no editor, so their cells cannot be
                            // edited in place.
                            if ( !column.ReadOnly ) cell.Editor = column.TextEditor;
                            base[nIdx + nRow, nCol] = cell;
                            subitem.SetSubItemView();
                            // continue skips the assignment of InitialValue at the end of the loop
                            // body.
                            continue;

                        default:
                            // Unknown column types create no cell, leaving that grid position as
                            // the row insert left it.
                            continue;
                    }

                    // The cell is placed, the sub item's view applied, and only then the initial
                    // value written into the cell.
                    base[nIdx + nRow, nCol] = cell;
                    subitem.SetSubItemView();
                    cell.Value = subitem.InitialValue;
                }
            }
        }

        /// <summary>
        /// Called when an item is double clicked within the grid.
        /// </summary>
        private void BranodexGridView_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            //Get row.
            System.Drawing.Point pt = e.Location;
            // PositionAtPoint gives the grid row and column under the mouse.
            Position pos = this.PositionAtPoint( pt );

            //not a fixed row. with any number in.
            if ( pos.Row >= 1 && pos.Column >= 0 )
            {
                // The event carries the grid position, header row included, not the item index.
                OnSubItemDoubleClick( this, new SubItemDoubleClickEventArgs( pos ) );
            }
        }

        /// <summary>
        /// Occurs when the value of this control changes. 
        /// </summary>
        private void NumericUpDownChanged( object sender, EventArgs e)
        {
            // Sender is a plain NumericUpDown, so the column and its editor come from Tag; the
            // boxed value is a decimal.
            System.Windows.Forms.NumericUpDown c = (System.Windows.Forms.NumericUpDown)sender;
            object oValue = c.Value ;

            this.CellValueChanged( ((BranodexGridColumn)c.Tag).NumericUpDownEditor, oValue ) ;
        }

        /// <summary>
        /// Removes the specified grid item from the collection.
        /// </summary>
        public void RemoveRow( int nIndex )
        {
            // Removal is left to the item collection.
            this.Items.Remove( nIndex );
        }

        /// <summary>
        /// Removes the specified grid item from the collection.
        /// </summary>
        /// <param name="item">Grid item to remove.</param>
        public void RemoveRow( BranodexGridItem item )
        {
            // Removal is left to the item collection.
            this.Items.Remove( item );
        }

        /// <summary>
        /// Handle selection changing within grid.
        /// </summary>
        private void Selection_SelectionChanged(object sender, SourceGrid.RangeRegionChangedEventArgs e)
        {

            // Ignores changes where either range is missing or nothing was added, such as a change
            // that only removes a selection.
            if ( e.AddedRange == null || e.RemovedRange == null || e.AddedRange.Count < 1 ) return ;

            // Only the start row of the first added range counts; e.g. selecting grid row 4
            // selects item 3.
            Items.SetSelectedIndex( e.AddedRange[0].Start.Row - 1 );

            //Notify Owner.
            OnSelectionChanged( sender, new SelectionChangedEventArgs(e.AddedRange[0]) ) ;
        }

        /// <summary>
        /// Occurs when the <see cref="Value" /> property changes.
        /// </summary>
        private void TextValueChanged( object sender, EventArgs e)
        {
            // Sender is the DevAge text box inside the text editor; its validator is the owning
            // editor.
            DevAge.Windows.Forms.DevAgeTextBox c = (DevAge.Windows.Forms.DevAgeTextBox)sender;
            object oValue = c.Value ;

            //Restore edit mode. Get the editor from the control property that know the validator associated.
            SourceGrid.Cells.Editors.EditorBase edt = (SourceGrid.Cells.Editors.EditorBase)c.Validator;

            // The text box value passes straight to CellValueChanged, which ignores it when
            // unchanged.
            this.CellValueChanged( edt, oValue ) ;
        }

        /// <summary>
        /// Occurs when the current visual state of the control changes.
        /// </summary>
        private void TimeChanged( object sender, EventArgs e)
        {
            // Time editors also report through a DateTimePicker sender, so the column comes from
            // Tag.
            System.Windows.Forms.DateTimePicker c = (System.Windows.Forms.DateTimePicker)sender;
            object oValue = c.Value ;

            // Uses the column's TimeEditor for the edit position.
            this.CellValueChanged( ((BranodexGridColumn)c.Tag).TimeEditor, oValue ) ;
        }

        /// <summary>
        /// Handle some simple event bindings etc.
        /// </summary>
        internal void UIChanged()
        {
            //Reinit grid to get changes.
            if ( this.DesignMode ) InitGridView();
            // At run time only a repaint happens; the grid structure is rebuilt only in design
            // mode, or by EndInit or InitGridView.
            Invalidate();
        }

        #region Value Added Methods/Properties

        #region Properties

        /// <summary>
        /// Gets the actual number of fixed columns in a Grid control after it has been initialized.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new int ActualFixedColumns
        {
            // Passes through to the base and is hidden from the designer.
            get{ return base.ActualFixedColumns; }
        }

        /// <summary>
        /// Gets the actual number of fixed rows in a Grid control after it has been initialized.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new int ActualFixedRows
        {
            get{ return base.ActualFixedRows; }
        }

        /// <summary>
        /// Gets sets whether to allow room for a vertical scroll bar when stretching columns to fit initially.
        /// Ignored if AutoStretchColumnsToFitWidth is false.
        /// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible), Browsable(true), Category("Header"), Description("Allow room for vertical scroll bar during initial column stretch.")]
        public bool AllowForVerticalScrollBar
        {
            // Read by both InitGridView and Columns_ColumnWidthChanged.
            set{ _fAllowForVerticalScroll = value ; }
            get{ return _fAllowForVerticalScroll ; }
        }

        /// <summary>
        /// Gets sets whether to auto stretch columns widths to fit the width of the grid initially.
        /// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible), Browsable(true), Category("Header"), DefaultValue(true), Description("Initial stretch of columns to fit available width.")]
        public bool AutoStretchColumnsToFitWidth
        {
            // Read only by InitGridView, so a change takes effect when the grid is next built.
            set{ _fAutoStretchColumns = value ; }
            get{ return _fAutoStretchColumns ; }
        }

        /// <summary>
        /// Cheap and nasty. We can't stretch rows to fit the height of the grid because
        /// we need the data alignment in the rows to be the same as the headers. And
        /// at time of editing - the control size is unknown. We put this here as a reminder!
        /// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden), Browsable(false), Category("Header"), DefaultValue(false), Description("Initial stretch/shrink of rows to fit available height.")]
        public bool AutoStretchRowsToFitHeight
        {
            // The setter discards the value and the getter always returns false, so rows are never
            // stretched.
            set{  }
            get{ return false ; }
        }

        /// <summary>
        /// Column Collection.
        /// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Content), Browsable(true), Category("Header"), Description("Columns Collection")]
        [Editor(typeof(QuasaVan.Tools.BranodexGridColumnsEditor), typeof(System.Drawing.Design.UITypeEditor) )]
        public BranodexGridColumnCollection Columns
        {
            // Replacing the collection rebuilds the grid at design time only.
            set{ _columns = value; UIChanged() ; }
            get{ return _columns ; }
        }

        /// <summary>
        /// the columns to display.
        /// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden), Browsable(false)]
        protected new int ColumnsCount
        {  
            // Hidden and not serialized; InitGridView sets the column count from the column
            // collection.
            set{ base.ColumnsCount = value;}
            get{ return base.ColumnsCount ;  }
        }

        /// <summary>
        /// Gets information about the controller attached to a Grid.
        /// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden), Browsable(false)]
        protected new SourceGrid.Cells.Controllers.ControllerContainer Controller
        {  get{ return base.Controller; }	}

        /// <summary>
        /// Gets and sets the grids fixed columns.
        /// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden), Browsable(false)]
        protected new int FixedColumns
        {  
            // Hidden and not serialized; InitGridView always sets this to 0.
            set{ base.FixedColumns = value;}
            get{ return base.FixedColumns ;  }
        }

        /// <summary>
        /// Gets and sets the fixed rows within this control.
        /// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden), Browsable(false)]
        protected new int FixedRows
        {  
            // Hidden and not serialized; InitGridView always sets this to 1.
            set{ base.FixedRows = value;}
            get{ return base.FixedRows ;  }
        }

        /// <summary>
        /// Gets a handle to internal grid.
        /// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden), Browsable(false), Category("Misc"), Description("SourceGrid Grid base of this GridView.")]
        internal Grid Grid
        {  get{ return this; }	}

        /// <summary>
        /// Gets and sets Header background color.
        /// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible), Browsable(true), Category("Header"), Description("Header background color.") ]
        public Color HeaderBackColor 
        {
            get{ return _colorHeaderBg ; }
            set
            {
                _colorHeaderBg = value ;
                if ( !base.DesignMode )
                {
                    DevAge.Drawing.VisualElements.ColumnHeader headerBack;

                    //Header col.
                    headerBack  = new DevAge.Drawing.VisualElements.ColumnHeader();
                    // One new background is shared by the template and every column's header view.
                    headerBack.BackColor = _colorHeaderBg;
                    _vwHeader.Background		    = headerBack;
                    foreach( BranodexGridColumn c in Columns )
                    {
                        // Only columns that InitGridView has already built have a HeaderView to
                        // update.
                        if ( c.HeaderView != null ) c.HeaderView.Background = headerBack ;
                    }
                }
                // At run time the header views were updated above; UIChanged then repaints.
                UIChanged();
            }
        }

        /// <summary>
        /// Gets / Sets the font used to paint on Headers.
        /// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible), Browsable(true), Category("Header"), Description("Header font.") ]
        public Font HeaderFont 
        {
            get{ return _fontHeader ; }
            set
            {
                _fontHeader = value ;
                if( !base.DesignMode )
                {
                    // Template and existing column header views get the new font so it shows
                    // without a rebuild.
                    _vwHeader.Font              = _fontHeader ;
                    foreach( BranodexGridColumn c in Columns )
                    {
                        if ( c.HeaderView != null ) c.HeaderView.Font = _fontHeader ;
                    }
                }
                UIChanged();
            }
        }

        /// <summary>
        /// Gets and sets Header text color.
        /// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible), Browsable(true), Category("Header"), Description("Header text color.") ]
        public Color HeaderForeColor 
        {
            get{ return _colorHeaderFg ; }
            set
            {
                _colorHeaderFg = value ;
                if ( !base.DesignMode )
                {
                    _vwHeader.ForeColor			= _colorHeaderFg;			
                    foreach( BranodexGridColumn c in Columns )
                    {
                        // Existing column header views are updated as well as the template.
                        if ( c.HeaderView != null ) c.HeaderView.ForeColor = _colorHeaderFg ;
                    }
                }
                UIChanged();
            }
        }

        /// <summary>
        /// Gets and sets the trimming mode to apply to Headers.
        /// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible), Browsable(true), Category("Header"), Description("Header trimming mode.") ]
        public TrimmingMode HeaderTrimMode 
        {
            get{ return _trimHeader ; }
            set
            {
                _trimHeader = value ;
                if ( !base.DesignMode )
                {
                    _vwHeader.TrimmingMode      = _trimHeader ;
                    foreach( BranodexGridColumn c in Columns )
                    {
                        // Trimming applies to the template and to every built header view.
                        if ( c.HeaderView != null ) c.HeaderView.TrimmingMode = _trimHeader ;
                    }
                }
                UIChanged();
            }
        }

        /// <summary>
        /// Gets and sets word wrap on Headers.
        /// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible), Browsable(true), Category("Header"), Description("Header word wrap on/off.")]
        public bool HeaderWordWrap 
        {
            get{ return _fWrapHeader ; }
            set
            {
                _fWrapHeader = value ;
                if ( !base.DesignMode )
                {
                    _vwHeader.WordWrap          = _fWrapHeader ;
                    foreach( BranodexGridColumn c in Columns )
                    {
                        // Wrap applies to the template and to every built header view.
                        if ( c.HeaderView != null ) c.HeaderView.WordWrap = _fWrapHeader ;
                    }
                }
                UIChanged();
            }
        }

        /// <summary>
        /// Gets and sets the number of data rows initially added to grid. Each row is empty.
        /// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible), Browsable(true), Category("Layout"), Description( "Initial number of data rows. Each row will have no data!" ) ]
        public int InitialDataRows 
        {
            get{ return _nInitialRows; }
            // Read only when InitGridView adds blank items; a negative value makes the array
            // creation there throw OverflowException.
            set{ _nInitialRows = value ; UIChanged(); }
        }

        /// <summary>
        /// Gets and sets the data collection.
        /// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden), Browsable(false)]
        public BranodexGridItemCollection Items
        {
            // Replacing the collection does not touch the grid rows already present.
            set{ _items = value; }
            get{ return _items; }
        }

        /// <summary>
        /// the rows to display.
        /// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden), Browsable(false)]
        protected new int RowsCount
        {  
            set{ base.RowsCount = value;}
            get{ return base.RowsCount ;  }
        }

        /// <summary>
        /// Gets and sets Row background color.
        /// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible), Browsable(true), Category("Appearance"), Description("Row background color.") ]
        public Color RowBackColor 
        {
            get{ return _colorDataBg ; }
            set
            {
                _colorDataBg = value ;
                if ( !base.DesignMode )
                {
                    // Only the data template changes here; columns' existing DataViews are left as
                    // they are until InitGridView builds them again.
                    _vwData.BackColor               = _colorDataBg;
                }
                UIChanged();
            }
        }

        /// <summary>
        /// Gets / Sets the font used to paint on Rows.
        /// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible), Browsable(true), Category("Appearance"), Description("Row font.") ]
        public Font RowFont 
        {
            get{ return _fontData ; }
            set
            {
                _fontData = value ;
                if ( !base.DesignMode )
                {
                    // As with the other row setters, only the data template receives the new font.
                    _vwData.Font                    = _fontData;
                }
                UIChanged();
            }
        }

        /// <summary>
        /// Gets and sets Row text color.
        /// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible), Browsable(true), Category("Appearance"), Description("Row text color.") ]
        public Color RowForeColor
        {
            get{ return _colorDataFg ; }
            set
            {
                _colorDataFg = value ;
                if ( !base.DesignMode )
                {
                    // Only the data template's text colour changes; built columns keep their
                    // DataViews.
                    _vwData.ForeColor			    = _colorDataFg;
                }
                UIChanged();
            }
        }

        /// <summary>
        /// Gets and sets the trimming mode to apply to rows.
        /// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible), Browsable(true), Category("Behavior"), Description("Row trimming mode.") ]
        public TrimmingMode RowTrimMode 
        {
            get{ return _trimData ; }
            set
            {
                _trimData = value ;
                if ( !base.DesignMode )
                {
                    // Only the data template's trimming changes here.
                    _vwData.TrimmingMode            = _trimData ;
                }
                UIChanged();
            }
        }

        /// <summary>
        /// Gets and sets word wrap on row.
        /// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible), Browsable(true), Category("Behavior"), Description("Row word wrap on/off.")]
        public bool RowWordWrap 
        {
            get{ return _fWrapData ; }
            set
            {
                _fWrapData = value ;
                if ( !base.DesignMode )
                {
                    // Only the data template's wrap setting changes here.
                    _vwData.WordWrap            = _fWrapData ;
                }
                UIChanged();
            }
        }

        /// <summary>
        /// Gets / Sets the highlight color applied to selected cells. Default moderated default.
        /// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible), Browsable(true), Category("Behavior"), Description("Highlight selection color.")]
        public System.Drawing.Color HighlightColor 
        {
            set{ _colorHighlight  = value ; UIChanged();}
            get{ return _colorHighlight ; }
        }

        /// <summary>
        /// Gets or sets the zero-based index of the currently selected item.
        /// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden), Browsable(false)]
        public int SelectedIndex
        {
            set
            { 
                // Out-of-range values are ignored without an exception.
                if( value >=0 && value < Items.Count) 
                {
                    //To remove multi selects.
                    Items.SelectedItem = Items[ value ];
                }
            }
            // Read from the item collection, which Selection_SelectionChanged keeps up to date.
            get{ return Items.SelectedIndex; }
        }
        
        /// <summary>
        /// Gets or sets the currently selected item.
        /// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden), Browsable(false)]
        public BranodexGridItem SelectedItem 
        {
            // Read from the item collection.
            get{ return Items.SelectedItem  ; }
        }

        /// <summary>
        /// Gets a handle to the collection that represents the selected items in the list.
        /// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden), Browsable(false)]
        public BranodexSelectedGridItemCollection SelectedItems
        {
            // The selected items collection belongs to the item collection.
            get{ return Items.SelectedItems; }
        }

        #endregion

        /// <summary>
        /// Called at start on load.
        /// </summary>
        public void BeginInit()
        {
            // Called by designer-generated code before properties are set.
            this._fInBeginInit = true ;
        }

        /// <summary>
        /// Called at end of load.
        /// </summary>
        public void EndInit()
        {
            this._fInBeginInit = false ;

            // Builds the grid from all the properties set since BeginInit; also needed after Clear
            // or runtime column changes.
            this.InitGridView();
            Invalidate();
        }

        #region Control Events

        /// <summary>
        /// To notify the <see cref="SubItemChanged" />  of any events.
        /// </summary>
        public event BranodexGridView.SubItemChangedEventHandler SubItemChanged;

        /// <summary>
        /// Fires the <see cref="SubItemChanged" /> event. When the value of any
        /// sub item changes.
        /// </summary>
        /// <param name="source">Message sender.</param>
        /// <param name="e">SubItemEventArgs.</param>
        protected virtual void OnSubItemChanged(object source, SubItemChangedEventArgs e)
        {
            if (this.SubItemChanged != null)
            {
                // Raised with this control as sender; the source argument is not passed on.
                SubItemChanged(this, e);
            }
        }

        /// <summary>
        /// To notify the <see cref="SubItemDoubleClick" />  of any events.
        /// </summary>
        public event BranodexGridView.SubItemDoubleClickEventHandler SubItemDoubleClick;

        /// <summary>
        /// Fires the <see cref="SubItemDoubleClick" /> event. When the value of any
        /// sub item is initiated.
        /// </summary>
        /// <param name="source">Message sender.</param>
        /// <param name="e">SubItemEventArgs.</param>
        protected virtual void OnSubItemDoubleClick(object source, SubItemDoubleClickEventArgs e)
        {
            if (this.SubItemDoubleClick != null)
            {
                // Raised with this control as sender, as with the other events.
                SubItemDoubleClick(this, e);
            }
        }

        /// <summary>
        /// To notify the <see cref="SelectionChanged" />  of any events.
        /// </summary>
        public event BranodexGridView.SelectionChangedEventHandler SelectionChanged ;

        /// <summary>
        /// Fires the <see cref="SelectionChanged" /> event. When selection within grid
        /// changes.
        /// </summary>
        /// <param name="source">Message sender.</param>
        /// <param name="e">SelectionChangedEventArgs.</param>
        protected virtual void OnSelectionChanged(object source, SelectionChangedEventArgs e)
        {
            if ( SelectionChanged != null)
            {
                // Raised with this control as sender, even though the selection handler passes the
                // grid selection as source.
                SelectionChanged(this, e);
            }
        }
        #endregion

        #endregion 

    }
}
