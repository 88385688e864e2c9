/*
 * Carries the details of one list view change: what kind of change happened, plus the column, item
 * and sub item it concerns, any of which the raiser may pass as null. Handlers can replace the
 * three references through their setters, while the change type stays as the constructor set it.
 */
using System;

namespace QuasaVan.Tools {
	/// <summary>
	/// Event arguments describing a change in a list view.
	/// </summary>
	public class ChangedEventArgs : EventArgs {
		BranodexColumn m_Column;
		BranodexListViewItem m_Item;
		BranodexSubItem m_SubItem;
		ChangedTypes m_ctType;

		/// <summary>
		/// Create a new ChangedEventArgs
		/// </summary>
		/// <param name="ctType">The changed type.</param>
		/// <param name="column">The column changed.</param>
		/// <param name="item">The BranodexListViewItem containing the ChangeEventArgs.</param>
		/// <param name="subItem">The BranodexSubItem within the BranodexListViewItem.</param>
		public ChangedEventArgs(ChangedTypes ctType, BranodexColumn column, BranodexListViewItem item, BranodexSubItem subItem) {
			m_Column = column;
			m_Item = item;
			m_SubItem = subItem;
			m_ctType = ctType;
		}

		/// <summary>
		/// Gets and sets the BranodexColumn.
		/// </summary>
		public BranodexColumn Column {
			get {
				return m_Column;
			}
			set {
				m_Column = value;
			}
		}

		/// <summary>
		/// Gets and sets the BranodexListViewItem;
		/// </summary>
		public BranodexListViewItem Item {
			get {
				return m_Item;
			}
			set {
				m_Item = value;
			}
		}

		/// <summary>
		/// Gets and sets the BranodexSubItem;
		/// </summary>
		public BranodexSubItem SubItem {
			get {
				return m_SubItem;
			}
			set {
				m_SubItem = value;
			}
		}

		/// <summary>
		/// Gets the ChangedTypes;
		/// </summary>
		public ChangedTypes ChangedType {
			// Read-only, unlike the other properties, so a handler cannot alter the kind of
			// change.
			get {
				return m_ctType;
			}
		}


	}
}
