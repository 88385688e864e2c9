/*
 * A CollectionBase list of TabItem objects that raises before-and-after events for insert, remove
 * and clear, and relays each member's PropertyChange as TabItemChanged carrying the member's
 * current index. Add subscribes to the item and, when Sorted is on, places it alphabetically by
 * its text with the first ampersand dropped; Remove and OnClear unsubscribe. Sort rebuilds the
 * order by clearing and re-adding through Add, so it has effect only while Sorted is true.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace QuasaVan.Tools
{
	public class TabItemCollection : System.Collections.CollectionBase
	{
		/// <summary>
		/// Add reads this at each insertion; changing it through Sorted does not reorder existing
		/// items until Sort is called.
		/// </summary>
		protected bool _sorted;

		public event SenderHandler Cleared;
		public event SenderHandler Clearing;
		public event TabItemCollectionHandler Inserted;
		public event TabItemCollectionHandler Inserting;
		public event TabItemCollectionHandler Removed;
		public event TabItemCollectionHandler Removing;
		public event TabItemCollectionHandler TabItemChanged;
		
		public TabItemCollection()
		{
			_sorted = false;
		}

		public TabItem Add(TabItem ti)
		{
			if(!_sorted)
			{
				// add non-sorted
				List.Add(ti);
			}
			else
			{
				// add sorted
				int i = 0;
				string str = StripAmpersand(ti.Text);
		
				// get alpha index
				for (i=0; i < Count; ++i)
				{
					if(str.CompareTo(StripAmpersand(this[i].Text)) < 0)
						break;
				}
				// insert item	
				List.Insert(i, ti);
			}
			// Hooks the added item so that its property changes surface as TabItemChanged.
			ti.PropertyChange+=new PropertyChangeHandler(tabItemPropertyChange);
			return ti;
		}

		private void tabItemPropertyChange(object sender, object propertyChangeArgs)
		{
			TabItemPropertyChangeArgs e = (TabItemPropertyChangeArgs)propertyChangeArgs;
			if(TabItemChanged != null)
			{
				// IndexOf is looked up when the event fires, so the index reflects the item's
				// current position.
				TabItemCollectionArgs args = new TabItemCollectionArgs(this.IndexOf(e.TabItem), e.TabItem);
				TabItemChanged(this, args);
			}
		}
		
		protected override void OnClear()
		{
			if (Clearing != null)
			{
				Clearing(this);
			}
			// Runs before the inner list is emptied, so the items are still present to unsubscribe
			// from.
			foreach (TabItem ti in InnerList)
			{
				if (ti != null)
					ti.PropertyChange-=new PropertyChangeHandler(tabItemPropertyChange);
			}
		}

		protected override void OnClearComplete()
		{
			if (Cleared != null)
			{
				Cleared(this);
			}
		}

		protected override void OnInsert(int index, object tabItem)
		{
			if (Inserting != null)
			{
				TabItemCollectionArgs ea = new TabItemCollectionArgs(index, tabItem as TabItem);
				Inserting(this, ea);
			}
		}

		protected override void OnInsertComplete(int index, object tabItem)
		{
			if (Inserted != null)
			{
				TabItemCollectionArgs ea = new TabItemCollectionArgs(index, tabItem as TabItem);
				Inserted(this, ea);
			}
		}

		protected override void OnRemove(int index, object tabItem)
		{
			if (Removing != null)
			{
				TabItemCollectionArgs ea = new TabItemCollectionArgs(index, tabItem as TabItem);
				Removing(this, ea);
			}
		}

		protected override void OnRemoveComplete(int index, object tabItem)
		{
			if (Removed != null)
			{
				TabItemCollectionArgs ea = new TabItemCollectionArgs(index, tabItem as TabItem);
				Removed(this, ea);
			}
		}

		/// <summary>
		/// Removes only the first '&amp;': &amp;File gives File, Save&amp; gives Save, Sa&amp;ve
		/// gives Save, and &amp;&amp;Copy gives &amp;Copy.
		/// </summary>
		private string StripAmpersand(string str)
		{
			int index = 0;

			if((index = str.IndexOf('&')) >= 0)
			{
				if(index == 0)
				{
					str = str.Substring(1);
				}
				else if (index == str.Length - 1)
				{
					str = str.Substring(0, str.Length - 1);
				}
				else
				{
					str = str.Substring(0, index) + str.Substring(index + 1);
				}
			}
			return str;
		}
		
		public void AddRange(TabItem[] values)
		{
			for(int i=0; i<values.Length; i++)
			{
				Add(values[i]);
			}
		}

		/// <summary>
		/// Unhooks before removing, so a removed item no longer raises TabItemChanged.
		/// </summary>
		public new void Remove(TabItem tab)
		{
			tab.PropertyChange-=new PropertyChangeHandler(tabItemPropertyChange);
			List.Remove(tab);
		}

		public new void Insert(int index, TabItem value)
		{
			List.Insert(index, value);
		}

		public bool Contains(TabItem tab)
		{
			return List.Contains(tab);
		}
		
		public TabItem this[int index]
		{
			get
			{
    			return List[index] as TabItem;
			}
		}
		
		/// <summary>
		/// Exact, case-sensitive match on the raw Text, ampersands included; the first match wins,
		/// and null is returned if none matches.
		/// </summary>
		public TabItem this[string text]
		{
			get
			{
				foreach (TabItem ti in List)
				{
					if (ti.Text == text)
						return ti;
				}
				return null;
			}
		}
		
		public new int IndexOf(TabItem value)
		{
			return List.IndexOf(value);
		}

		public bool VisibleItems()
		{
			foreach (TabItem ti in List)
			{
				if (ti.Visible)
					return true;
			}
			return false;
		}

		public void Sort()
		{
			if(_sorted && this.Count > 0)
			{
				TabItem[] a_tabItems = new TabItem[Count];
				for(int i=0; i<a_tabItems.Length; i++)
				{
					a_tabItems[i] = this[i];
				}

				// Clear fires Clearing and Cleared and unhooks every item; AddRange then re-adds
				// each through Add, which places it in sorted order and hooks it again.
				Clear();
				AddRange(a_tabItems);
			}
		}

		public bool Sorted
		{
			set
			{
				_sorted = value;
			}
			get
			{
				return _sorted;
			}
		}

	}
}
