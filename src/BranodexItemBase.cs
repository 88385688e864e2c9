/*
 * Common base for grid items and subitems. It holds an untyped parent, an index, a selection flag
 * and a user tag as plain fields, with no notification when they change. Derived classes narrow
 * Parent with a typed new property. Parent, Selected and Tag are hidden from the property grid and
 * from designer code generation.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace QuasaVan.Tools
{
    public class BranodexItemBase
    {
        private object _parent;
        private bool _fSelected;
        /// <summary>
        /// Set by callers only; nothing here keeps it in step with a position in a collection.
        /// BranodexGridSubItem uses it as its column number.
        /// </summary>
        private int _nIdx;
        private object _tag;
        public BranodexItemBase()
        {
        }

        public BranodexItemBase( object parent )
        {
            _parent = parent;
        }

        public int Index
        {
            get { return _nIdx; }
            set { _nIdx = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public object Parent
        {
            get { return _parent; }

            set { _parent = value; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Selected
        {
            get { return _fSelected; }

            set { _fSelected = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public object Tag
        {
            get { return _tag; }

            set { _tag = value; }
        }
    }
}
