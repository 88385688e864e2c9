/*
 * Property-grid collection editor for BranodexGridColumnCollection. After the base editor returns the
 * edited collection, it tells the owning grid view to refresh through UIChanged.
 */
using System;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using System.ComponentModel;

namespace QuasaVan.Tools
{
    /// <summary>
    /// Summary description for GridColumnsEditor.
    /// </summary>
    public class BranodexGridColumnsEditor : CollectionEditor
    {
        public BranodexGridColumnsEditor()
            : base(typeof(BranodexGridColumnCollection))
        {
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // The result is cast to BranodexGridColumnCollection and its BranodexGridView is used
            // directly, so another value type or a collection without a grid throws here.
            object col = base.EditValue(context, provider, value);
            ((BranodexGridColumnCollection)col).BranodexGridView.UIChanged();
            return col;
        }

    }
}
