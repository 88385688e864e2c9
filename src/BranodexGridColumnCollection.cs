/*
 * Holds the columns of a grid view, typed as BranodexGridColumn on top of BranodexCollectionBase,
 * and makes sure every column added through it names this collection as its Parent. The grid
 * columns themselves are made from this collection by the view's InitGridView. The constructor
 * plugs one selected-columns collection, owned by the same view, into the base's
 * SelectedCollection.
 */
using System.ComponentModel;

namespace QuasaVan.Tools {
	/// <summary>
	/// Class representing a collection of GridColumns
	/// </summary>
	public class BranodexGridColumnCollection : BranodexCollectionBase {
		private BranodexSelectedGridColumnCollection _selectionCollection;

		/// <summary>
		/// Create a GridColumnCollection.
		/// </summary>
		/// <param name="parent">The BranodexGridView showing the columns of this GridColumnCollection</param>
		public BranodexGridColumnCollection(BranodexGridView parent)
			: base(parent) {
			_selectionCollection = new BranodexSelectedGridColumnCollection(parent);
			SelectedCollection = _selectionCollection;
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
		/// Gets the GridColumn at a particular index.
		/// </summary>
		/// <param name="nItemIndex">The index of the GridColumn to get.</param>
		/// <returns>The GridColumn from the collection; null if the GridColumn does not exist in the collection.</returns>
		public new BranodexGridColumn this[int nItemIndex] {
			get {
				return (BranodexGridColumn)base[nItemIndex];
			}
		}

		/// <summary>
		/// Add a range of BranodexGridColumns to the collection.
		/// </summary>
		/// <param name="columns">The array of BranodexGridColumns to add.</param>
		public void AddRange(BranodexGridColumn[] columns) {
			foreach (BranodexGridColumn column in columns) {
				column.Parent = this;
			}

			base.AddRange(columns);
		}

		/// <summary>
		/// Adds a BranodexGridColumn to the collection.
		/// </summary>
		/// <param name="column">The BranodexGridColumn to add to the collection.</param>
		/// <returns>The index of the newly added BranodexGridColumn.</returns>
		public int Add(BranodexGridColumn column) {
			column.Parent = this;

			return base.Add(column);
		}

		/// <summary>
		/// Every insert, also IList.Add as the column editor makes it, gives the column its owner and index.
		/// </summary>
		protected override void OnInsertComplete(int index, object value) {
			((BranodexGridColumn)value).Parent = this;
			((BranodexGridColumn)value).Index = index;
		}

	}
}
