/*
 * Holds TabItems, optionally in alphabetical order of their text with ampersands ignored, and
 * raises an event before and after each clear, insert and remove through the CollectionBase hooks.
 * Each item added through Add is subscribed to its PropertyChange, and changes are forwarded as
 * TabItemChanged carrying the item's current index. Clearing and removing through Remove
 * unsubscribe again, and Sort rebuilds the list by clearing it and adding every item back, so a
 * sort raises the full sequence of clear and insert events.
 */
using System;
using System.Collections;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Resources;

namespace QuasaVan.Tools
{
	public class TabItemCollection : CollectionBase
	{
      #region Events
      public event SenderHandler Cleared; 
      public event SenderHandler Clearing; 
      public event TabItemCollectionHandler Inserted; 
      public event TabItemCollectionHandler Inserting; 
      public event TabItemCollectionHandler Removed; 
      public event TabItemCollectionHandler Removing; 
      public event TabItemCollectionHandler TabItemChanged; 
      #endregion

      /// <summary>
      /// Changing this flag does not reorder existing items; only later calls to Add and Sort use
      /// it.
      /// </summary>
      protected bool  _sorted;

		public TabItemCollection() 
		{
			_sorted = false;
		}

      /// <summary>
      /// In sorted mode the item is inserted before the first item whose stripped text compares
      /// greater, so equal texts keep their order of arrival.
      /// </summary>
      public TabItem Add(TabItem ti) 
      {
         if (!_sorted) 
         {
            List.Add(ti);
         }   
         else 
         {
            int i = 0;
            string tabItemText = StripAmpersand(ti.Text);
            for (i = 0; i < Count; i++)
            {
               // For example, with "Alpha" and "Gamma" present, "&Beta" becomes "Beta", does not
               // sort before "Alpha", sorts before "Gamma", and is inserted at index 1.
               if (tabItemText.CompareTo(StripAmpersand(this[i].Text)) < 0)
                  break;
            }
            List.Insert(i, ti);
         }
         ti.PropertyChange += new PropertyChangeHandler(tabItemPropertyChange);
			return ti;
      } 

      /// <summary>
      /// The index is looked up when the change arrives, so it reflects the item's position at that
      /// moment.
      /// </summary>
      private void tabItemPropertyChange(object sender, object propertyChangeArgs) 
      {
         TabItemPropertyChangeArgs pcArgs = (TabItemPropertyChangeArgs)propertyChangeArgs;
         if (TabItemChanged != null) 
         {
            TabItemCollectionArgs e = new TabItemCollectionArgs(IndexOf(pcArgs.TabItem), pcArgs.TabItem);
            TabItemChanged(this, e);
         }
      }
     
      /// <summary>Called when the collection is cleared</summary>
      protected override void OnClear() 
      {
         // Handlers are detached before the base class empties the list, while the items can still
         // be enumerated.
         foreach (TabItem ti in List) 
         {
            if (ti != null)
               ti.PropertyChange -= new PropertyChangeHandler(tabItemPropertyChange);
         }
         if (Clearing != null) 
         {
            Clearing(this);
         }   
      }

      /// <summary>Called after the collection is cleared</summary>
      protected override void OnClearComplete() 
      {
         if (Cleared != null)
         {
            Cleared(this);
         }   
      }

      /// <summary>Called when a TabItem is inserted</summary>
      protected override void OnInsert(int index, Object tabItem) 
      {
         if (Inserting != null) 
         {
            TabItemCollectionArgs e = new TabItemCollectionArgs(index, (TabItem)tabItem);
            Inserting(this, e);
         }   
      }

      /// <summary>Called after a TabItem is inserted</summary>
      protected override void OnInsertComplete(int index, Object tabItem) 
      {
         if (Inserted != null) 
         {
            TabItemCollectionArgs e = new TabItemCollectionArgs(index, (TabItem)tabItem);
            Inserted(this, e);
         }
      }

      /// <summary>Called when a TabItem is removed</summary>
      protected override void OnRemove(int index, object tabItem) 
      {
         if (Removing != null) 
         { 
            TabItemCollectionArgs e = new TabItemCollectionArgs(index, (TabItem)tabItem);
            Removing(this, e);
         }   
      }

      /// <summary>Called after a TabItem is removed</summary>
      protected override void OnRemoveComplete(int index, object tabItem) 
      {
         if (Removed != null)
         {
            TabItemCollectionArgs e = new TabItemCollectionArgs(index, (TabItem)tabItem);
            Removed(this, e);
         }   
      }

      /// <summary>
      /// Only the first ampersand is removed, so "A&amp;&amp;B" becomes "A&amp;B" and a text
      /// without one is returned unchanged.
      /// </summary>
      private string StripAmpersand(string str) 
      {
         int idx = 0;
         if ((idx = str.IndexOf('&')) >= 0) 
         {
            if (idx == 0) 
            {
               str = str.Substring(1);
            } 
            else if (idx == (str.Length - 1)) 
            {
               str = str.Substring(0, str.Length - 1);
            }   
            else 
            {
               str = str.Substring(0, idx) + str.Substring(idx + 1);
            }
         }
         return str;
      }

      /// <summary>Add an array of TabItems to the collection</summary>
      public void AddRange(TabItem[] values) 
      {
         foreach (TabItem ti in values) 
            Add(ti);
      }

      /// <summary>Remove the specified TabItem from the collection</summary>
      public void Remove(TabItem tab) 
      {
         // The handler is detached even when the item is not in the collection; List.Remove then
         // does nothing for it.
         tab.PropertyChange -= new PropertyChangeHandler(tabItemPropertyChange);
         List.Remove(tab);
      }

      /// <summary>Insert a TabItem into the collection at the specified index</summary>
      public void Insert(int index, TabItem value) 
      {
         // This places the item at the given index whatever Sorted is and subscribes to its
         // PropertyChange as Add does.
         List.Insert(index, value);
         value.PropertyChange += new PropertyChangeHandler(tabItemPropertyChange);
      }

      /// <summary>Returns true if a TabItem is in the collection</summary>
      public bool Contains(TabItem tab) 
      {
         return List.Contains(tab);
      }

      /// <summary>Gets the TabItem at the specified index</summary>
      public TabItem this[int index] 
      {
         get 
         {
            // A stored value that is not a TabItem comes back as null instead of throwing.
            return (List[index] as TabItem);
         }      
      }

      /// <summary>Gets the TabItem associated with the specified string</summary>
      public TabItem this[string text] 
      {
         get 
         {
            foreach (TabItem ti in List) 
            {
               // The comparison is exact and case-sensitive and includes any ampersands, unlike
               // the sort comparison.
               if (ti.Text == text)
                  return ti;
            }
            return null;
         }      
      } 
     
      /// <summary>Returns the index from the item in the Inner List</summary>
      public int IndexOf(TabItem value) 
      {
         return List.IndexOf(value);
      }
      
      /// <summary>Returns true if atleast one item in the collection has its visible property set to true</summary>
      public bool VisibleItems() 
      {
         foreach (TabItem ti in List) 
         {
            if (ti.Visible)
               return true;
         }
         return false;
      }

      /// <summary>Sort the TabItems</summary>
      public void Sort() 
      {
         // Copying the items first is required because Clear empties the list; AddRange then
         // re-adds each item through Add, reinserting it in order and subscribing it again.
         if (_sorted && (Count > 0)) 
         {
            TabItem[] items = new TabItem[Count];
            for (int i = 0; i < Count; i++)
               items[i] = this[i];
            Clear();
            AddRange(items);
         }
      }

      /// <summary>Gets or sets whether the the TabItems in the collection are sorted</summary>
      public bool Sorted 
      {
         get { return _sorted;   }      
         set { _sorted = value;  }      
      } 
	}
}
