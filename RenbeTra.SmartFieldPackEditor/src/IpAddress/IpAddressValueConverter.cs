/*
 * Converts between an address as a uint and its "a.b.c.d" text: parsing folds the four dotted
 * numbers into one value, first number highest, and formatting shifts the bytes back out in the
 * same order.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace RenbeTra.SmartFieldPackEditor.IpAddress
{
	/// <summary>
	/// Converts an address between its uint value (first segment in the high byte) and "a.b.c.d";
	/// an empty string is null.
	/// </summary>
	public class IpAddressValueConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return (sourceType == typeof(string) || base.CanConvertFrom(context, sourceType));
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string text = value as string;

			if (text == null)
				return (base.ConvertFrom(context, culture, value));
			if (text.Length == 0)
				return (null);

			string[] segments = text.Split('.');
			if (segments.Length != 4)
				throw new FormatException("An address is four numbers of 0 to 255 separated by dots.");
			return (segments.Aggregate(0u, (address, segment) => (address << 8) + byte.Parse(segment, CultureInfo.InvariantCulture)));
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// A null value goes to the base class, which gives an empty string for string,
			// matching ConvertFrom's empty-is-null rule.
			if (destinationType == typeof(string) && value != null)
			{
				uint address = Convert.ToUInt32(value);
				return (string.Format("{0}.{1}.{2}.{3}", address >> 24, (address >> 16) & 0xFF, (address >> 8) & 0xFF, address & 0xFF));
			}
			return (base.ConvertTo(context, culture, value, destinationType));
		}
	}
}
