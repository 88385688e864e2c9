/*
 * Lets the form designer write a BranodexGridColumn into generated code: the converter says it can produce
 * an InstanceDescriptor, builds one from the column's parameterless constructor, and leaves all
 * other conversions to the base converter.
 */
using System;
using System.Globalization;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Reflection;
using System.Windows.Forms;

namespace QuasaVan.Tools
{
	public class BranodexColumnConverter : TypeConverter {

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) {
			if (destinationType == typeof(InstanceDescriptor)) {
				return(true);
			}
			return base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
			if ((destinationType == typeof(InstanceDescriptor)) && (value is BranodexGridColumn)) {
				BranodexGridColumn col = (BranodexGridColumn)value;

				ConstructorInfo ctor = typeof(BranodexGridColumn).GetConstructor(new Type[0]);
				if (ctor != null) {
					// Passing false marks the description as incomplete, so the designer also
					// saves the column's properties after the constructor call.
					return(new InstanceDescriptor(ctor, null, false));
				}
			}		
			return(base.ConvertTo(context, culture, value, destinationType));
		}
	}
}
