/*
 * Event data for a click that records the index of the clicked list view item and of the column;
 * both values are set by the constructor and only read afterwards.
 */
using System;

namespace QuasaVan.Tools {
	/// <summary>
	/// Event arguments for a click on a list view item.
	/// </summary>
	public class ClickEventArgs : EventArgs {
		int m_nItemIndex;
		int m_nColumnIndex;

		/// <summary>
		/// Create a new ClickEventArgs
		/// </summary>
		/// <param name="itemindex">The index of the BranodexListViewItem.</param>
		/// <param name="columnindex">The index of the BranodexColumn.</param>
		public ClickEventArgs(int itemindex, int columnindex) {
			m_nItemIndex = itemindex;
			m_nColumnIndex = columnindex;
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
