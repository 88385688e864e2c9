/*
 * Holds untyped items for a grid view, with a back reference to the owning BranodexGridView. The
 * indexer returns null for an index past the end instead of throwing. The setter and the internal
 * Add, AddRange and Insert methods write straight to the CollectionBase list, so only code in the
 * same assembly can fill it. Both public properties read and write the same single field.
 */
using System;
using System.Collections;
namespace QuasaVan.Tools
{

    /// <summary>
    /// Custom class that inherits from CollectionBase used by the GridView classes.
    /// </summary>
	public class BranodexSelectedCollectionBase : CollectionBase
    {
        #region Fields
        /// <summary>
        /// Shared by the BranodexGridView and Parent properties; stays null when the parameterless
        /// constructor is used.
        /// </summary>
        private BranodexGridView _parent;
        #endregion

        #region Constructors
        public BranodexSelectedCollectionBase()
        {
        }

        public BranodexSelectedCollectionBase( BranodexGridView parent )
        {
            _parent = parent;
        }
        #endregion

        #region Indexer
        public object this[int nItemIndex]
        {
            get
            {
                // Only indices at or past the end give null: with 3 items, index 3 returns null,
                // but a negative index still reaches List and throws ArgumentOutOfRangeException.
                if (List.Count <= nItemIndex)
                    return null;
                return List[nItemIndex];
            }
            set
            {
                // The setter has no such guard, so an index that is out of range throws.
                List[nItemIndex] = value;
            }
        }
        #endregion

        #region Properties

        public BranodexGridView BranodexGridView
        {
            get { return _parent; }
            set { _parent = value; }
        }

        /// <summary>
        /// Owner BranodexGridView back reference
        /// and UI change notifier.
        /// </summary>
        public BranodexGridView Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }
        #endregion

        #region Internal Methods

		/// <summary>
		/// Add an item at the end of the collection.
		/// </summary>
		/// <param name="item">item</param>
		/// <returns>item index</returns>
        internal int Add(object item)
        {

            return List.Add(item);
        }

		/// <summary>
		/// Add a range of items at the end of the collection.
		/// </summary>
		/// <param name="items">items</param>
        internal void AddRange(object[] items)
        {
            // Each item goes through List.Add, so CollectionBase's validation and insert hooks run
            // once per item; a null array throws in the foreach.
            foreach (object Item in items)
                List.Add(Item);
        }

		/// <summary>
		/// Insert an item at nIndex position.
		/// </summary>
		/// <param name="nIndex">index position</param>
		/// <param name="item">item</param>
        internal void Insert(int nIndex, object item)
        {
            List.Insert(nIndex, item);
        }

        #endregion
    }
}
