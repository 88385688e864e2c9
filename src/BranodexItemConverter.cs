/*
 * Lets the Windows Forms designer write a BranodexGridItem as code: it reports that it can convert
 * to an InstanceDescriptor, and builds one from the item's parameterless constructor.
 */
using System;
using System.Globalization;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;

namespace QuasaVan.Tools
{
	public class BranodexItemConverter : TypeConverter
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
			if (typeof(InstanceDescriptor) == destinationType)  
			{
				if (value is BranodexGridItem)  
				{
					BranodexGridItem LISubItem = (BranodexGridItem) value;
					System.Reflection.ConstructorInfo cInfo = typeof(BranodexGridItem).GetConstructor(new Type[] {});
					// Passing false as isComplete tells the serializer that the constructor alone
					// does not rebuild the item, so its properties are written separately.
					if (cInfo != null) 
						return new InstanceDescriptor(cInfo, null, false);
				}
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
