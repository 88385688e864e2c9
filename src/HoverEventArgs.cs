/*
 * Event data for hovering in a list view: the kind of hover, the item and column indexes under the
 * pointer, and the region within the item. All four values are fixed by the constructor and
 * exposed through read-only properties.
 */
using System;

namespace QuasaVan.Tools {
	/// <summary>
	/// Event arguments for hovering over a list view item.
	/// </summary>
	public class HoverEventArgs : EventArgs {
		int m_nItemIndex;
		int m_nColumnIndex;
		/// <summary>
		/// Tells which part of the item is under the pointer, alongside the indexes that say which
		/// item and column.
		/// </summary>
		BranodexListRegion m_Region;
		HoverTypes m_HoverType;

		/// <summary>
		/// Create a new HoverEventArgs
		/// </summary>
		/// <param name="hovertype">The hover type.</param>
		/// <param name="itemindex">The index of the BranodexListViewItem hovered.</param>
		/// <param name="columnindex">The index of the BranodexColumn hovered.</param>
		/// <param name="region">The region within the item that is hovered.</param>
		public HoverEventArgs(HoverTypes hovertype, int itemindex, int columnindex, BranodexListRegion region) {
			m_Region = region;
			m_nItemIndex = itemindex;
			m_nColumnIndex = columnindex;
			m_HoverType = hovertype;
		}

		/// <summary>
		/// Gets the hover type;
		/// </summary>
		public HoverTypes HoverType {
			get {
				return m_HoverType;
			}
		}
		
		/// <summary>
		/// Gets the BranodexListViewItem region;
		/// </summary>
		public BranodexListRegion Region {
			get {
				return m_Region;
			}
		}

		/// <summary>
		/// Gets the BranodexListViewItem index;
		/// </summary>
		public int ItemIndex {
			get {
				return m_nItemIndex;
			}
		}

		/// <summary>
		/// Gets the BranodexColumn index;
		/// </summary>
		public int ColumnIndex {
			get {
				return m_nColumnIndex;
			}
		}
	}
}
