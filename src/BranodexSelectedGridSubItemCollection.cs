/*
 * Typed list of selected grid subitems built on BranodexSelectedCollectionBase. The indexer casts the
 * base entry to BranodexGridSubItem. Add, AddRange and Insert forward to the base and are internal, so
 * only this assembly can change the selection. The owning view is kept in the base's Parent.
 */
using System.Collections;

namespace QuasaVan.Tools
{
	public class BranodexSelectedGridSubItemCollection : BranodexSelectedCollectionBase
	{
		public BranodexSelectedGridSubItemCollection()
		{
		}

		public BranodexSelectedGridSubItemCollection(BranodexGridView parent)
		{
			Parent = parent;
		}

		private void Clear()
		{
		}

		private void RemoveAt(int nIndex)
		{
		}

		public BranodexGridSubItem this[int nItemIndex]
		{
			get
			{
				// An entry of any other type throws InvalidCastException here.
				return (BranodexGridSubItem)(base[nItemIndex]);
			}
		}

		private ArrayList InnerList
		{
			get
			{
				return null;
			}
		}

		private IList List
		{
			get
			{
				return null;
			}
		}


		internal void AddRange(BranodexGridSubItem[] items)
		{
			base.AddRange(items);
		}

		internal int Add(BranodexGridSubItem item)
		{
			return base.Add(item);
		}

		internal void Insert(int nIndex, BranodexGridSubItem item)
		{
			base.Insert(nIndex, item);
		}

		private BranodexGridView _parent;
	}
}
