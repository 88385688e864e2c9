/*
 * Holds TabPage objects in a typed list that raises an event for each change. Add, Insert and
 * Remove go through the CollectionBase inner List, which calls the hooks below before and after
 * each change. Subscribers therefore get an Inserting then Inserted pair, or a Removing then
 * Removed pair, each carrying the index and the page. Clear raises only Clearing and Cleared, with
 * no per-page removal events.
 */
using System;
using System.Windows.Forms;
using System.Collections;

namespace QuasaVan.Tools
{
	public class TabPageCollection : CollectionBase
	{
		public event SenderHandler Cleared;
		public event SenderHandler Clearing;		
		public event TabPageCollectionHandler Inserted;
		public event TabPageCollectionHandler Inserting;
		public event TabPageCollectionHandler Removed;
		public event TabPageCollectionHandler Removing;		
		public event TabPageCollectionHandler TabPageChanged;

		protected bool _sorted;
		
		public bool	Sorted
		{
			set { _sorted = value; }
			get { return _sorted; }
		}

		public TabPageCollection () 
		{
			_sorted = false;
		}

		public TabPage Add (TabPage tp)
		{
			List.Add (tp);
			return tp;
		}

		private void tabPagePropertyChange (object sender, object propertyChangeArgs)
		{
			TabPagePropertyChangeArgs ppChangeArgs = (TabPagePropertyChangeArgs)propertyChangeArgs;
			if (TabPageChanged!=null) 
			{
				TabPageCollectionArgs args = new TabPageCollectionArgs (IndexOf(ppChangeArgs.TabPage), ppChangeArgs.TabPage);
				TabPageChanged (this, args);
			}
		}

		protected override void OnClear ()
		{
			if (Clearing!=null) Clearing (this);
		}

		protected override void OnClearComplete ()
		{
			if (Cleared!=null) Cleared (this);
		}

		/// <summary>
		/// An exception thrown by an Inserting handler propagates out of the CollectionBase insert
		/// and stops the page from being added; Removing handlers stop removals the same way.
		/// </summary>
		protected override void OnInsert (int index, object tabPage)
		{
			if (Inserting!=null) 
			{
				TabPageCollectionArgs args = new TabPageCollectionArgs (index, (TabPage)tabPage);
				Inserting (this, args);
			}
					
		}

		protected override void OnInsertComplete (int index, object tabPage)
		{
			if (Inserted!=null) 
			{
				TabPageCollectionArgs args = new TabPageCollectionArgs (index, (TabPage)tabPage);
				Inserted (this, args);
			}
		}
		
		protected override void OnRemove (int index, object tabPage)
		{
			if (Removing!=null) 
			{
				TabPageCollectionArgs args = new TabPageCollectionArgs (index, (TabPage)tabPage);
				Removing (this, args);
			}
		
		}

		protected override void OnRemoveComplete (int index, object tabPage)
		{
			if (Removed!=null) 
			{
				TabPageCollectionArgs args = new TabPageCollectionArgs (index, (TabPage)tabPage);
				Removed (this, args);
			}
		}
		
		private string StripAmpersand( string str)
		{
			int position = 0;

			if((position = str.IndexOf( '&')) >= 0)
			{
				if(position == 0)
				{
					str = str.Substring( 1);
				}
				else if(position == str.Length - 1)
				{
					str = str.Substring( 0,  str.Length - 1);
				}
				else
				{
					str = str.Substring( 0, position) + str.Substring( position + 1);
				}
			}

			return str;
		}
		
		public void AddRange (TabPage[] values)
		{
			foreach (TabPage tp in values)
			{
				// Each page goes through Add, so a range of n pages raises n Inserting/Inserted
				// pairs. If one page fails part-way, the pages added before it stay in the
				// collection.
				Add (tp);
			}
		}

		public void Remove (TabPage tab)
		{
			List.Remove (tab);
		}

		public void Insert (int index, TabPage value)
		{
			List.Insert(index, value);
		}
		
		public bool Contains (TabPage tab)
		{
			return List.Contains (tab);
		}

		public TabPage this[int index]
		{
			get
			{
				return List[index] as TabPage;
			}
		}

		/// <summary>
		/// Matches Text exactly and case-sensitively and returns the first such page, or null if
		/// none matches; a mnemonic ampersand in the caption counts as part of the text.
		/// </summary>
		public TabPage this[string text]
		{
			get
			{
				foreach (TabPage tp in List) 
				{
					if (tp.Text==text) 
						return tp;
				}
				return null;
			}
		}

		public int IndexOf (TabPage value)
		{
			return List.IndexOf(value);
		}

		/// <summary>
		/// Returns false both for an empty collection and when every page is hidden.
		/// </summary>
		public bool VisiblePages()
		{
			foreach (TabPage page in List)
			{
				if (page.Visible) return true;
			}
			return false;
		}

		/// <summary>
		/// With Sorted on and at least one page, copies the pages out, clears the list and re-adds
		/// them in their current order. Listeners therefore see Clearing, Cleared and then one
		/// insert pair per page.
		/// </summary>
		public void Sort()
		{
			if (_sorted && Count>0)
			{
				
				TabPage[] pages = new TabPage[Count];
				for (int i=0; i<Count; i++) pages[i]=this[i];
	
				Clear();
				this.AddRange (pages);
			}
		}
	}
}
