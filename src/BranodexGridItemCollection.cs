/*
 * Holds the rows of a grid view, typed as BranodexGridItem on top of BranodexCollectionBase. The
 * item at Index n is shown on grid row n + 1, below the header row, so adding, removing and moving
 * items does the same to the grid rows of the owning view. The constructor plugs one selected-items
 * collection, owned by the same view, into the base's SelectedCollection.
 */
using System;
using System.ComponentModel;

namespace QuasaVan.Tools {
	/// <summary>
	/// Class representing a collection of GridItems
	/// </summary>
	public class BranodexGridItemCollection : BranodexCollectionBase {
		private BranodexSelectedGridItemCollection _selectionCollection;

		/// <summary>
		/// Create a GridItemCollection.
		/// </summary>
		/// <param name="parent">The BranodexGridView showing the items of this GridItemCollection</param>
		public BranodexGridItemCollection(BranodexGridView parent)
			: base(parent) {
			_selectionCollection = new BranodexSelectedGridItemCollection(parent);
			SelectedCollection = _selectionCollection;
		}

		/// <summary>
		/// Create a new BranodexGridItem object.
		/// </summary>
		/// <returns>A new BranodexGridItem object, not yet added.</returns>
		public BranodexGridItem NewItem() {
			return new BranodexGridItem(this);
		}

		/// <summary>
		/// Gets the parent BranodexGridView object.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public BranodexGridView BranodexGridView {
			get {
				return Parent;
			}
		}

		/// <summary>
		/// Gets or sets the parent BranodexGridView object.
		/// </summary>
		[Browsable(false)]
		public new BranodexGridView Parent {
			get {
				return (BranodexGridView)base.Parent;
			}
			set {
				base.Parent = value;
			}
		}

		/// <summary>
		/// Gets the GridItem at a particular index.
		/// </summary>
		/// <param name="nItemIndex">The index of the GridItem to get.</param>
		/// <returns>The GridItem from the collection; null if the GridItem does not exist in the collection.</returns>
		public new BranodexGridItem this[int nItemIndex] {
			get {
				return (BranodexGridItem)base[nItemIndex];
			}
		}

		/// <summary>
		/// Gets or sets the selected GridItem.
		/// </summary>
		public new BranodexGridItem SelectedItem {
			get {
				return (BranodexGridItem)base.SelectedItem;
			}
			set {
				base.SelectedItem = value;
			}
		}

		/// <summary>
		/// Gets the selected GridItems.
		/// </summary>
		public new BranodexSelectedGridItemCollection SelectedItems {
			get {
				return (BranodexSelectedGridItemCollection)base.SelectedItems;
			}
		}

		/// <summary>
		/// Selects the item at an index, as the grid's row selection asks; -1 selects nothing.
		/// </summary>
		/// <param name="nIndex">The index of the GridItem to select.</param>
		public void SetSelectedIndex(int nIndex) {
			SelectedIndex = nIndex;
		}

		/// <summary>
		/// Add a range of BranodexGridItems at the end of the collection and of the grid.
		/// </summary>
		/// <param name="items">The array of BranodexGridItems to add.</param>
		public void AddRange(BranodexGridItem[] items) {
			int nIndex = Count;

			// Parents and indexes are set before the grid rows are made, so each sub item finds
			// its cell when InsertRows gives it its view.
			foreach (BranodexGridItem item in items) {
				item.Parent = this;
			}
			base.AddRange(items);

			BranodexGridView.InsertRows(nIndex + 1, items);
		}

		/// <summary>
		/// Adds a BranodexGridItem at the end of the collection and of the grid.
		/// </summary>
		/// <param name="item">The BranodexGridItem to add to the collection.</param>
		/// <returns>The index of the newly added BranodexGridItem.</returns>
		public int Add(BranodexGridItem item) {
			AddRange(new BranodexGridItem[] { item });

			return item.Index;
		}

		/// <summary>
		/// Removes the BranodexGridItem at an index, and its grid row.
		/// </summary>
		/// <param name="nIndex">The index of the BranodexGridItem to remove.</param>
		public new void Remove(int nIndex) {
			if ((nIndex >= Count) || (nIndex < 0)) {
				return;
			}
			BranodexGridView.Rows.Remove(nIndex + 1);
			base.Remove(nIndex);
		}

		/// <summary>
		/// Removes a BranodexGridItem, and its grid row.
		/// </summary>
		/// <param name="item">The BranodexGridItem to remove.</param>
		public void Remove(BranodexGridItem item) {
			Remove(List.IndexOf(item));
		}

		/// <summary>
		/// Finds the first BranodexGridItem whose sub item holds a text.
		/// </summary>
		/// <param name="strText">The text to find.</param>
		/// <param name="nSubItem">The index of the sub item compared.</param>
		/// <param name="fCaseSensitive">False to ignore case.</param>
		/// <returns>The index of the BranodexGridItem found; -1 if none holds the text.</returns>
		public int IndexOf(string strText, int nSubItem, bool fCaseSensitive) {
			for (int i = 0; i < Count; i++) {
				if (String.Compare(this[i].SubItems[nSubItem].Text, strText, !fCaseSensitive) == 0) {
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Moves the BranodexGridItem at an index, and its grid row, one place up.
		/// </summary>
		/// <param name="nIndex">The index of the BranodexGridItem to move.</param>
		/// <returns>True if the BranodexGridItem moved; false if it is the first one or not there.</returns>
		public bool MoveItemUp(int nIndex) {
			if ((nIndex <= 0) || (nIndex >= Count)) {
				return false;
			}
			BranodexGridItem item = this[nIndex];

			// Both base calls renumber, so every Index follows its new place.
			base.Remove(nIndex);
			base.Insert(nIndex - 1, item);
			BranodexGridView.Rows.Swap(nIndex, nIndex + 1);

			return true;
		}

		/// <summary>
		/// Moves the BranodexGridItem at an index, and its grid row, one place down.
		/// </summary>
		/// <param name="nIndex">The index of the BranodexGridItem to move.</param>
		/// <returns>True if the BranodexGridItem moved; false if it is the last one or not there.</returns>
		public bool MoveItemDown(int nIndex) {
			// Moving an item down is moving the one below it up.
			return MoveItemUp(nIndex + 1);
		}

	}
}
