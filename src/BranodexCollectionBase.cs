/*
 * Stores list view items in order, keeps each item's Index equal to its position, and answers
 * selection queries by scanning the items' Selected flags. Items go in through Insert and out
 * through the Remove overloads, which renumber as needed, and AddRange batches additions under the
 * list's sync lock. The selection setters clear every flag first, so at most one item ends up
 * selected through them.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel.Design;

namespace QuasaVan.Tools
{
	/// <summary>
	/// Base class for all columns, groups, and items collections.
	/// </summary>
	public class BranodexCollectionBase : CollectionBase
	{
		private object _parent;
		private BranodexSelectedCollectionBase _selectedCollection;
		private bool _fRenumber = true;
		
		#region construction
		public BranodexCollectionBase()
		{	
		}
		
		public BranodexCollectionBase(object parent)
		{
			_parent = parent;	
		}
		#endregion
		
		public object Parent 
		{
			get {	return _parent;	}
			set {	_parent = value; }
		}
		
		public BranodexItemBase this [int nItemIndex]
		{
			get {	
				// An index at or past the end yields null rather than throwing; a negative index
				// still reaches the list.
				if (List.Count <= nItemIndex)
					return(null);
				return((BranodexItemBase) List[nItemIndex]);	
			}
			set {	List[nItemIndex] = value; }
		}

		internal BranodexSelectedCollectionBase 
			SelectedCollection
		{
			set { _selectedCollection = value; }
			get { return(_selectedCollection); }
		}
		#region properties
				
		
		public int SelectedIndex 
		{
			get {	
				for(int i = 0; i < List.Count; i++) {
					if (((BranodexItemBase) List[i]).Selected)
						return(i);
				}
				return(-1);	
			}
			set { 
				// An out-of-range value such as -1 leaves nothing selected, because the clear has
				// already run.
				ClearSelection();
				if ((value >= 0) && (value < Count))
					this[value].Selected = true;
			}
		} // SelectedIndex

		public int[] SelectedIndices
		{
			get {
				ArrayList list = new ArrayList(10);
				for(int i = 0; i < List.Count; i++) {
					if (((BranodexItemBase) List[i]).Selected)
						list.Add(i);
				}
				if (list.Count > 0) {
					return((int[]) list.ToArray(typeof(int)));
				}
				// With nothing selected callers get null, not an empty array.
				return(null);
			}
		} // SelectedIndices

		public BranodexItemBase SelectedItem
		{
			get {
				foreach (BranodexItemBase item in List) {
					if (item.Selected)
						return(item);
				}
				return(null);	
			}
			set { 
				ClearSelection();
				// An item not in the collection gives -1 here, so the call only clears the
				// selection.
				int nIndex = InnerList.IndexOf(value);
				if (nIndex >= 0)
					this[nIndex].Selected = true;
			}
		} // SelectedItem

		public BranodexSelectedCollectionBase 
			SelectedItems
		{
			get {
				// The same collection object is emptied and refilled on every read, so
				// SelectedCollection must be assigned first and earlier results change with later
				// reads.
				BranodexSelectedCollectionBase selCol = _selectedCollection;

				_selectedCollection.Clear();

				foreach (BranodexItemBase item in List) {
					if (item.Selected)
						_selectedCollection.Add(item);
				}

				return(selCol);
			}
		} // SelectedItems

		#endregion

		#region item methods
		public void AddRange(BranodexItemBase[] items)
		{
			lock(List.SyncRoot)
			{
				_fRenumber = false;		// delay renumbering until we're done - or else they get renumbered for every item added 
				for(int i = 0; i < items.Length; i++)
				{
					Add(items[i]);
				}
				RenumberCollection();
				_fRenumber = true;
			}
		}
		
		public int Add (BranodexItemBase item)
		{
			return(Insert(-1, item));
		}
		
		public int Insert(int nIndex, BranodexItemBase item)
		{
			// Appending sets only the new item's Index, since earlier positions are unchanged;
			// inserting shifts later items, so all are renumbered unless _fRenumber is off.
			if (nIndex < 0) {
				nIndex = List.Add(item);
				item.Index = nIndex;
			} else {
				List.Insert(nIndex, item);
				if (_fRenumber)
					RenumberCollection();
			}
			return(nIndex);
		}	
	
		public void Remove(int nIndex)
		{
			if ((nIndex >= Count) || (nIndex < 0))
				return;
			List.RemoveAt(nIndex);
			RenumberCollection();
		}
		
		public void Remove(BranodexItemBase item)
		{
			List.Remove(item);
			RenumberCollection();
		
		}
		
		/// <summary>
		/// For example, removing position 1 of three items moves the former index 2 item to Index
		/// 1.
		/// </summary>
		private void RenumberCollection()
		{
			for (int i = 0; i < List.Count; i++) {
				((BranodexItemBase) List[i]).Index = i;
			}
		}
		#endregion

		public void ClearSelection()
		{
			for (int i = 0; i < List.Count; i++) {
				this[i].Selected = false;
			}
		} // ClearSelection
	}
}
