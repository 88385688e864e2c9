/*
 * Event data for the grid view: a changed cell with its previous value, a selected span of rows,
 * and a double-clicked cell. The SourceGrid-based classes report each row one lower than the
 * grid's own row index and leave columns as they are, so grid row 1 arrives as row 0.
 */
using System;

namespace QuasaVan.Tools
{
    public class SubItemChangedEventArgs
    {
        /// <summary>
        /// These indices are stored exactly as passed, with no shift.
        /// </summary>
        public SubItemChangedEventArgs(int row, int col, object oldValue)
        {
            _col = col;
            _row = row;
            _oldValue = oldValue;
        }

        public int Column
        {
            get { return _col; }
        }

        public object OldValue
        {
            get { return _oldValue; }
        }

        public int Row
        {
            get { return _row; }
        }

        private int _col;
        private int _row;
        private object _oldValue;
    }

    public class SelectionChangedEventArgs
    {
        public SelectionChangedEventArgs(SourceGrid.Range r)
        {
            _range = r;
        }

        /// <summary>
        /// Both ends are shifted alike: a range from grid row 3 to row 5 reports StartRow 2 and
        /// EndRow 4.
        /// </summary>
        public int EndRow
        {
            get { return (_range.End.Row - 1); }
        }

        public int StartRow
        {
            get { return (_range.Start.Row - 1); }
        }

        private SourceGrid.Range _range;
    }

    public class SubItemDoubleClickEventArgs
    {
        public SubItemDoubleClickEventArgs(SourceGrid.Position p)
        {
            _pos = p;
        }

        public int Row
        {
            get { return (_pos.Row - 1); }
        }

        public int Column
        {
            get { return _pos.Column; }
        }

        private SourceGrid.Position _pos;
    }
}
