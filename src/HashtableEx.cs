using System;
using System.Collections;

namespace QuasaVan.Tools
{
	/// <summary>
	/// A Hashtable that also keeps its keys in the order they were added, so that IniFile writes
	/// sections and keys back in the order it read them. A missing key gives null.
	/// </summary>
	public class HashtableEx : Hashtable
	{
		private ArrayList _items;

		public HashtableEx(int capacity) : base(capacity)
		{
			_items = new ArrayList(capacity);
		}

		/// <summary>
		/// The keys, in insertion order.
		/// </summary>
		public ArrayList Items
		{
			get { return _items; }
		}

		public void AddItem(object key, object value)
		{
			Add(key, value);
			_items.Add(key);
		}

		public void DeleteItem(object key)
		{
			Remove(key);
			_items.Remove(key);
		}
	}
}
