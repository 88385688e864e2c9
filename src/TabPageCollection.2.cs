/*
 * A CollectionBase list of TabPage panels that raises before-and-after events for insert, remove
 * and clear, passing the index and page to handlers. Add and AddRange append at the end whatever
 * Sorted holds. Lookups by index, by exact text and by reference, plus a check for any visible
 * page, read the inner list directly.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace QuasaVan.Tools
{
	public class TabPageCollection : System.Collections.CollectionBase
	{
		protected bool _sorted;

		public event SenderHandler Cleared;
		public event SenderHandler Clearing;
		public event TabPageCollectionHandler Inserted;
		public event TabPageCollectionHandler Inserting;
		public event TabPageCollectionHandler Removed;
		public event TabPageCollectionHandler Removing;
		public event TabPageCollectionHandler TabPageChanged;
		
		public TabPageCollection()
		{
			_sorted = false;
		}

		/// <summary>
		/// Appends and returns the same page for chaining; unlike the item collection, no
		/// property-change hook is attached.
		/// </summary>
		public TabPage Add(TabPage tp)
		{
			List.Add(tp);
			return tp;
		}
		
		private void tabPagePropertyChange(object sender, object propertyChangeArgs)
		{
			TabPagePropertyChangeArgs e = (TabPagePropertyChangeArgs)propertyChangeArgs;
			if(TabPageChanged != null)
			{
				TabPageCollectionArgs args = new TabPageCollectionArgs(this.IndexOf(e.TabPage), e.TabPage);
				TabPageChanged(this, args);
			}
		}
		
		/// <summary>
		/// Clearing fires before the inner list empties, so handlers can still walk the pages.
		/// </summary>
		protected override void OnClear()
		{
			if (Clearing != null)
			{
				Clearing(this);
			}
		}

		protected override void OnClearComplete()
		{
			if (Cleared != null)
			{
				Cleared(this);
			}
		}

		/// <summary>
		/// CollectionBase calls this before the page enters the list; a value that is not a TabPage
		/// reaches handlers as null because of the as cast.
		/// </summary>
		protected override void OnInsert(int index, object tabPage)
		{
			if (Inserting != null)
			{
				TabPageCollectionArgs ea = new TabPageCollectionArgs(index, tabPage as TabPage);
				Inserting(this, ea);
			}
		}

		protected override void OnInsertComplete(int index, object tabPage)
		{
			if (Inserted != null)
			{
				TabPageCollectionArgs ea = new TabPageCollectionArgs(index, tabPage as TabPage);
				Inserted(this, ea);
			}
		}

		protected override void OnRemove(int index, object tabPage)
		{
			if (Removing != null)
			{
				TabPageCollectionArgs ea = new TabPageCollectionArgs(index, tabPage as TabPage);
				Removing(this, ea);
			}
		}

		protected override void OnRemoveComplete(int index, object tabPage)
		{
			if (Removed != null)
			{
				TabPageCollectionArgs ea = new TabPageCollectionArgs(index, tabPage as TabPage);
				Removed(this, ea);
			}
		}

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
		
		public void AddRange(TabPage[] values)
		{
			for(int i=0; i<values.Length; i++)
			{
				Add(values[i]);
			}
		}

		public new void Remove(TabPage tab)
		{
			List.Remove(tab);
		}

		public new void Insert(int index, TabPage value)
		{
			List.Insert(index, value);
		}

		public bool Contains(TabPage tab)
		{
			return List.Contains(tab);
		}
		
		public TabPage this[int index]
		{
			get
			{
    			return List[index] as TabPage;
			}
		}
		
		/// <summary>
		/// Compares TabPage.Text, the page's own stored text, exactly and case-sensitively; returns
		/// the first match, or null if none matches.
		/// </summary>
		public TabPage this[string text]
		{
			get
			{
				foreach (TabPage tp in List)
				{
					if (tp.Text == text)
						return tp;
				}
				return null;
			}
		}
		
		public new int IndexOf(TabPage value)
		{
			return List.IndexOf(value);
		}

		/// <summary>
		/// Returns true as soon as one page's Visible is true; an empty collection returns false.
		/// </summary>
		public bool VisiblePages()
		{
			foreach (TabPage tp in List)
			{
				if (tp.Visible)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Copies the pages, clears, and re-adds them through Add, which appends, so handlers see
		/// Clearing, Cleared and one Inserting/Inserted pair per page while the order stays as it
		/// was.
		/// </summary>
		public void Sort()
		{
			if(_sorted && this.Count > 0)
			{
				TabPage[] a_tabPages = new TabPage[Count];
				for(int i=0; i<a_tabPages.Length; i++)
				{
					a_tabPages[i] = this[i];
				}

				Clear();
				AddRange(a_tabPages);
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
