using System;

namespace RenbeTra.SmartFieldPackEditor.DateTimePack
{
	/// <summary>
	/// A date and time to the second, in the fields its format names: y the year, M the month, d the
	/// day, H or h the hour (0 to 23 both), m the minute, s the second; two letters or more show
	/// leading zeros, t shows nothing. A part the format leaves out is its lowest (year 1, January,
	/// the 1st, 0). A day past the month's end or a date before MinDate is refused.
	/// </summary>
	public class DateTimeFieldPack : FieldPack
	{
		private const string Letters = "yMdHms";
		private static readonly int[] MinValues = { 1, 1, 1, 0, 0, 0 };
		private static readonly int[] MaxValues = { 9999, 12, 31, 23, 59, 59 };
		private string _format = "";
		private DateTime _minDate = DateTime.MinValue;

		public string Format
		{
			get { return (_format); }
			set
			{
				object current = Value;

				_format = value;
				ClearFields();
				AddFields(_format, CreateField);
				if (current != null)
					SetValue(current);
			}
		}

		// Kept to the whole second, as the fields are.
		public DateTime MinDate
		{
			get { return (_minDate); }
			set { _minDate = value.AddTicks(-(value.Ticks % TimeSpan.TicksPerSecond)); }
		}

		private Field CreateField(string letters)
		{
			if (letters[0] == 't')
				return (new StaticField(""));

			int index = Letters.IndexOf((letters[0] == 'h') ? 'H' : letters[0]);
			if (index < 0)
				return (null);

			NumericField field = new NumericField(Letters[index].ToString(), MinValues[index], MaxValues[index]);
			field.LeadingZeros = (letters.Length > 1);
			return (field);
		}

		private int Part(int index)
		{
			NumericField field = (NumericField) GetField(Letters[index].ToString());
			return ((field != null) ? field.Value : MinValues[index]);
		}

		protected override object GetValue()
		{
			return (new DateTime(Part(0), Part(1), Part(2), Part(3), Part(4), Part(5)));
		}

		protected override void SetValue(object value)
		{
			DateTime date = Convert.ToDateTime(value);
			int[] parts = { date.Year, date.Month, date.Day, date.Hour, date.Minute, date.Second };

			for (int i = 0; i < parts.Length; i++)
			{
				NumericField field = (NumericField) GetField(Letters[i].ToString());
				if (field != null)
					field.Value = parts[i];
			}
		}

		protected override bool IsValid()
		{
			return (base.IsValid() && Part(2) <= DateTime.DaysInMonth(Part(0), Part(1)) && (DateTime) GetValue() >= _minDate);
		}
	}
}
