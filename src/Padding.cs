/*
 * Holds four integer edge insets in a mutable class. Each inset has a property marked Browsable so
 * it appears in a property grid. Nothing checks the values, so negative or zero insets are kept
 * exactly as given.
 */
using System.ComponentModel;

namespace QuasaVan.Tools
{
    public class Padding
    {
        #region Private Fields

        private int _bottom;
        private int _left;
        private int _right;
        private int _top;
        #endregion Private Fields

        #region Public Constructors
        /// <summary>
        /// The arguments come in left, right, top, bottom order, which differs from the order
        /// ToString prints them.
        /// </summary>
        public Padding(int left, int right, int top, int bottom)
        {
            _left = left;
            _right = right;
            _top = top;
            _bottom = bottom;
        }

        #endregion Public Constructors

        #region Public Methods

        public override string ToString()
        {
            // Prints top, bottom, left, right, so new Padding(1, 2, 3, 4) gives "(3/4/1/2)".
            return string.Format("({0}/{1}/{2}/{3})", Top, Bottom, Left, Right);
        }

        #endregion Public Methods

        #region Public Properties

        [Browsable(true)]
        public int Top
        {
            get { return _top; }
            set { _top = value; }
        }

        [Browsable(true)]
        public int Bottom
        {
            get { return _bottom; }
            set { _bottom = value; }
        }

        [Browsable(true)]
        public int Left
        {
            get { return _left; }
            set { _left = value; }
        }

        [Browsable(true)]
        public int Right
        {
            get { return _right; }
            set { _right = value; }
        }

        #endregion Public Properties
    }
}
