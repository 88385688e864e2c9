/*
 * Lets the forms designer write a BranodexGridColumn as code. It reports that it can convert to
 * InstanceDescriptor, and the conversion points at the column's public parameterless constructor
 * with no arguments. The descriptor is marked as not complete, so the serializer emits the
 * constructor call and then writes the column's properties as separate statements.
 */
using System;
using System.Reflection;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel.Design.Serialization;

namespace QuasaVan.Tools
{
    /// <summary>
    /// Summary description for GridColumnConverter.
    /// </summary>
    public class BranodexGridColumnConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context,
            Type destinationType)
        {
            if (destinationType == typeof(InstanceDescriptor))
                return true;

            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context,
            System.Globalization.CultureInfo culture, object value,
            Type destinationType)
        {
            if (destinationType == typeof(InstanceDescriptor) &&
                value is BranodexGridColumn)
            {
                BranodexGridColumn col = (BranodexGridColumn)value;
                // An empty Type array selects the public parameterless constructor; if there is
                // none, ci is null and the base conversion runs instead.
                ConstructorInfo ci =
                    typeof(BranodexGridColumn).GetConstructor(
                    new Type[] { });
                if (ci != null)
                    return new InstanceDescriptor(ci, null, false);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        
    }
}
