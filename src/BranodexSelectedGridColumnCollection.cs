/*
 * Narrows the selected collection to BranodexGridColumn items. The typed indexer casts whatever the
 * base indexer returns, and the internal add and insert methods forward to the base ones, so items
 * still go into the CollectionBase list. Inside this class the names Clear, RemoveAt, InnerList
 * and List bind to the private members below, which do nothing or return null, while callers
 * outside still reach the inherited members.
 */
using System.Collections;
namespace QuasaVan.Tools
{
    /// <summary>
    /// Custom class that inherits from BranodexSelectedCollectionBase and handle a collection of GroupColumn.
    /// </summary>
	public class BranodexSelectedGridColumnCollection : BranodexSelectedCollectionBase
	{
		#region NOT ALLOWED
		// New, InnerList and List properties are not allowed because are in conflict with the designer implementation
		new private void Clear()
		{
			
		}
		
		new private void RemoveAt(int nIndex)
		{
			
		}
		
		new private ArrayList InnerList
		{
			get
			{
                return null;
			}
		}
		
		new private IList List
		{
			get
			{
                return null;
			}
		}
		#endregion

        #region Fields
        /// <summary>
        /// This is a separate field from the base class's _parent; the inherited Parent and
        /// BranodexGridView properties read the base field, not this one.
        /// </summary>
        private BranodexGridView _parent;
        #endregion

        #region Constructors
        public BranodexSelectedGridColumnCollection()
		{
            
		}

        public BranodexSelectedGridColumnCollection( BranodexGridView parent )
        {
            Parent = parent;

                
        }

        #endregion

        #region Indexer
        public BranodexGridColumn this[int nItemIndex]
        {
            get
            {
                // A null from the base indexer casts to null, so reading past the end gives null,
                // while an item that is not a BranodexGridColumn throws InvalidCastException.
                return (BranodexGridColumn)base[nItemIndex];
            }
        }
        #endregion	

        #region Internal Methods
        internal void AddRange(BranodexGridColumn[] items)
        {
            // By array covariance the BranodexGridColumn[] passes as object[], so this binds to the
            // base AddRange.
            base.AddRange(items);
        }

        internal int Add(BranodexGridColumn item)
        {
            return base.Add(item);
        }

        internal void Insert(int nIndex, BranodexGridColumn item)
        {
            base.Insert(nIndex, item);
        }

        #endregion
    }
}
