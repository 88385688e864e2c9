/*
 * Collection editor for BranodexGridView columns: after the editing dialog closes it refreshes the
 * list view, and each new column is named "Column" followed by a counter.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;

namespace QuasaVan.Tools
{
	internal class CustomCollectionEditor : CollectionEditor
	{
		private int m_nUnique = 1;
		private object m_editValue;

		public CustomCollectionEditor(Type type) : base(type) 
		{
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider isp, object value)
		{
			// The edited component must be a BranodexGridView, or this cast throws.
			BranodexGridView lv = (BranodexGridView)context.Instance;

			m_editValue = value;
			object result = base.EditValue(context, isp, value);

			lv.Refresh();

			return(result);
		}

		protected override object CreateInstance(Type itemType)
		{
			object[] names;
			string   strName;
			
			// The counter advances after every attempt and is never reset, so one editor keeps
			// handing out increasing numbers.
			do	{
				strName = "Column" + m_nUnique.ToString();
				names = GetItems(m_editValue);
				m_nUnique++;
			} while(ContainsName(names, strName));

			BranodexGridColumn col = (BranodexGridColumn)base.CreateInstance (itemType);

			col.Name = strName;
			
			return(col);
		}

		private static bool ContainsName(object[] items, string strName)
		{
			foreach(object item in items)
			{
				BranodexGridColumn col = item as BranodexGridColumn;
				if(col != null && col.Name == strName)
					return(true);
			}
			return(false);
		}
	}
}
