/*
 * Does the same for BranodexGridSubItem: the designer is told it can convert to an InstanceDescriptor and
 * gets one naming the parameterless constructor, marked incomplete so properties are serialized
 * separately.
 */
using System;
using System.Globalization;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;

namespace QuasaVan.Tools
{
	public class BranodexSubItemConverter : TypeConverter
	{
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(InstanceDescriptor)) 
			{
				return true;
			}
			return base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(InstanceDescriptor) && value is BranodexGridSubItem)  
			{
				System.Reflection.ConstructorInfo cInfo = typeof(BranodexGridSubItem).GetConstructor(new Type[] {});
				if (cInfo != null) 
					return new InstanceDescriptor(cInfo, null, false);
			}
			// Any other value or target type goes to the base TypeConverter.
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
