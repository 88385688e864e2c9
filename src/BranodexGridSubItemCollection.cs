/*
 * Holds the cells of one grid row, typed as BranodexGridSubItem on top of BranodexCollectionBase, and
 * makes sure every item added through it names this collection as its Parent before the base list
 * stores it. Both constructors plug one private selected-items collection into the base's
 * SelectedCollection, which is what lets SelectedItems cast the base result back to its typed
 * form. Values reads and writes the cell values in list order, and the grid view is found by
 * walking up through the owning row.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace QuasaVan.Tools {
	/// <summary> 
	/// Class representing a collection of GridSubItems
	/// </summary>
	public class BranodexGridSubItemCollection : BranodexCollectionBase {
		/// <summary>
		/// Created once per instance by the field initializer, so both constructors hand the same
		/// object to the base.
		/// </summary>
		private BranodexSelectedGridSubItemCollection _selectionCollection = new BranodexSelectedGridSubItemCollection();

		/// <summary>
		/// Create a GridSubItemCollection.
		/// </summary>
		public BranodexGridSubItemCollection() {
			// Without this assignment the cast in SelectedItems would not get this typed
			// collection back from the base.
			SelectedCollection = _selectionCollection;
		}

		/// <summary>
		/// Create a GridSubItemCollection.
		/// </summary>
		/// <param name="parent">The parent of the items for this GridSubItemCollection</param>
		public BranodexGridSubItemCollection(BranodexGridItem parent) 
			: base(parent) {
			// Same hookup as the parameterless constructor, done after the base has stored the
			// parent row.
			SelectedCollection = _selectionCollection;
		}

		/// <summary>
		/// Create a new BranodexGridSubItem object.
		/// </summary>
		/// <returns>A new BranodexGridSubItem object.</returns>
		public BranodexGridSubItem NewSubItem() {
			// The new sub item receives this collection as its owner through its constructor.
			return new BranodexGridSubItem(this);
		}

		/// <summary>
		/// Gets the parent BranodexGridView object.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public BranodexGridView BranodexGridView {
			get {
				// A collection with no row item has no grid view, so null is returned instead of
				// following the chain.
				if (Parent == null) {
					return null;
				}
				return Parent.BranodexGridView;
			}
		}

		/// <summary>
		/// Gets or sets the parent_BranodexGridItem object.
		/// </summary>
		[Browsable(false)]
		public new BranodexGridItem Parent {
			get {
				// A base parent that is not null and not a BranodexGridItem makes this cast throw
				// InvalidCastException.
				return (BranodexGridItem)base.Parent;
			}
			set {
				base.Parent = value;
			}
		}

		/// <summary>
		/// Gets the GridSubItem at a particular index.
		/// </summary>
		/// <param name="nItemIndex">The index of the GridSubItem to get.</param>
		/// <returns>The GridSubItem from the collection; null if the GridSubItem does not exist in the collection.</returns>
		public new BranodexGridSubItem this[int nItemIndex] {
			get {
				// Indexes at or past Count give null instead of an exception; for example, with 3
				// items, index 3 returns null. Negative indexes are not checked here and go on to
				// the base indexer.
				if (List.Count <= nItemIndex) {
					return null;
				}
				return (BranodexGridSubItem)base[nItemIndex];
			}
		}

		/// <summary>
		/// Gets the selected GridSubItem.
		/// </summary>
		public new BranodexGridSubItem SelectedItem {
			get {
				return (BranodexGridSubItem)base.SelectedItem;
			}
		}

		/// <summary>
		/// Gets the selected GridSubItems.
		/// </summary>
		public new BranodexSelectedGridSubItemCollection SelectedItems {
			get {
				return (BranodexSelectedGridSubItemCollection)base.SelectedItems;
			}
		}

		/// <summary>
		/// Gets or sets the array of all objects held in the collection.
		/// </summary>
		public object[] Values {
			get {
				object[] ao = new object[this.Count];

				for (int i = 0; i < this.Count; i++) {
					// Each entry is the Value of the sub item at the same position in the list.
					ao[i] = ((BranodexGridSubItem)List[i]).Value;
				}

				return ao;
			}

			set {
				// The loop runs over the smaller of Count and value.Length: with 4 items and a
				// 2-element array, only the first two values are written, while extra array
				// entries are ignored.
				for (int i = 0; i < Math.Min(this.Count, value.Length); i++) {
					((BranodexGridSubItem)List[i]).Value = value[i];
				}
			}
		}

		/// <summary>
		/// Add a range of BranodexGridSubItems to the collection.
		/// </summary>
		/// <param name="items">The array of BranodexGridSubItems to add.</param>
		public void AddRange(BranodexGridSubItem[] items) {
			// Parents are set before the base adds the items, so each one already points at this
			// collection when it enters the list.
			foreach (BranodexGridSubItem item in items) {
				item.Parent = this;
			}

			base.AddRange(items);
		}

		/// <summary>
		/// Add a range of strings of text to the collection, creating a new BranodexGridSubItem for each string.
		/// </summary>
		/// <param name="astrText">The array of strings of text to add.</param>
		public void AddRange(string[] astrText) {
			for (int i = 0; i < astrText.Length; i++) {
				this.Add(astrText[i]);
			}
		}

		/// <summary>
		/// Add a range of objects to the collection, creating a new BranodexGridSubItem for each object.
		/// </summary>
		/// <param name="ao">The array of objects to add.</param>
		public void AddRange(object[] ao) {
			for (int i = 0; i < ao.Length; i++) {
				// ao[i] has static type object, so this always calls Add(object); even a string or
				// BranodexGridSubItem in the array is wrapped in a new sub item instead of being added
				// itself.
				this.Add(ao[i]);
			}
		}

		/// <summary>
		/// Adds a BranodexGridSubItem to the collection.
		/// </summary>
		/// <param name="item">The BranodexGridSubItem to add to the collection.</param>
		/// <returns>The index of the newly added BranodexGridSubItem.</returns>
		public int Add(BranodexGridSubItem item) {
			item.Parent = this;

			return base.Add(item);
		}

		/// <summary>
		/// Adds a BranodexGridSubItem with text to the collection.
		/// </summary>
		/// <param name="strText">The text to put in the BranodexGridSubItem to add.</param>
		/// <returns>The index of the newly added BranodexGridSubItem.</returns>
		public int Add(string strText) {
			BranodexGridSubItem newItem = new BranodexGridSubItem(this, strText);

			return base.Add(newItem);
		}

		/// <summary>
		/// Adds an BranodexGridSubItem holding an object to the collection.
		/// </summary>
		/// <param name="o">The object to put in the BranodexGridSubItem to add.</param>
		/// <returns>The index of the newly added BranodexGridSubItem.</returns>
		public int Add(object o) {
			BranodexGridSubItem newItem = new BranodexGridSubItem(this, o);

			return base.Add(newItem);
		}

		/// <summary>
		/// Inserts a new BranodexGridSubItem at a specific index.
		/// </summary>
		/// <param name="nIndex">The index where to insert the new BranodexGridSubItem.</param>
		/// <param name="item">The BranodexGridSubItem to add to the collection.</param>
		/// <returns>The index of the newly added BranodexGridSubItem.</returns>
		public int Insert(int nIndex, BranodexGridSubItem item) {
			item.Parent = this;

			return base.Insert(nIndex, item);
		}

	}
}
