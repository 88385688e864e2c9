/*
 * Typed list of selected grid items built on BranodexSelectedCollectionBase. The indexer casts the
 * base entry to BranodexGridItem. Add, AddRange and Insert forward to the base and are internal, so
 * only this assembly can change the selection. The owning view passed in is kept in the base's Parent.
 */
using System.Collections;

namespace QuasaVan.Tools
{
	public class BranodexSelectedGridItemCollection : BranodexSelectedCollectionBase
	{
		public BranodexSelectedGridItemCollection()
		{
		}

		public BranodexSelectedGridItemCollection(BranodexGridView parent)
		{
			Parent = parent;
		}

		private void Clear()
		{
		}

		private void RemoveAt(int nIndex)
		{
		}

		public BranodexGridItem this[int nItemIndex]
		{
			get
			{
				// An entry of any other type throws InvalidCastException here.
				return (BranodexGridItem)(base[nItemIndex]);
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

		internal void AddRange(BranodexGridItem[] items)
		{
			base.AddRange(items);
		}

		internal int Add(BranodexGridItem item)
		{
			return base.Add(item);
		}

		internal void Insert(int nIndex, BranodexGridItem item)
		{
			base.Insert(nIndex, item);
		}

		private BranodexGridView _parent;
	}
}
