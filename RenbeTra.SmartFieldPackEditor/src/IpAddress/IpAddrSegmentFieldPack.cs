using System;

namespace RenbeTra.SmartFieldPackEditor.IpAddress
{
	/// <summary>
	/// Four segments of 0 to 255 separated by dots; Value is the address as a uint, the first
	/// segment in the high byte. A string value is read as "a.b.c.d".
	/// </summary>
	public class IpAddrSegmentFieldPack : FieldPack
	{
		public IpAddrSegmentFieldPack()
		{
			for (int i = 1; i <= 4; i++)
			{
				if (i > 1)
					AddField(new StaticField("."));
				AddField(new IpAddrSegmentField(i));
			}
		}

		private NumericField Segment(int number)
		{
			return ((NumericField) GetField(IpAddrSegmentField.FieldName + number));
		}

		protected override object GetValue()
		{
			uint value = 0;

			for (int i = 1; i <= 4; i++)
				value = (value << 8) + (uint) Segment(i).Value;
			return (value);
		}

		protected override void SetValue(object value)
		{
			uint address = (value is string) ? (uint) new IpAddressValueConverter().ConvertFrom(value) : Convert.ToUInt32(value);

			for (int i = 1; i <= 4; i++)
				Segment(i).Value = (int) ((address >> (8 * (4 - i))) & 0xFF);
		}
	}

	public class IpAddrSegmentField : NumericField
	{
		public const string FieldName = "Segment";

		public IpAddrSegmentField(int number)
		: base(FieldName + number, 0, 255)
		{
		}
	}
}
