using System;
using System.Collections.Generic;
using System.Linq;

namespace RenbeTra.SmartFieldPackEditor.Duration
{
	/// <summary>
	/// A duration in the fields its format names: d days, h hours, m minutes, s seconds; two letters
	/// show leading zeros. The largest field counts up to MaxDuration, each other one up to the next
	/// larger field's unit. A duration outside MinDuration and MaxDuration is refused.
	/// </summary>
	public class TimeSpanFieldPack : FieldPack
	{
		private const string Letters = "dhms";
		private static readonly long[] Ticks = { TimeSpan.TicksPerDay, TimeSpan.TicksPerHour, TimeSpan.TicksPerMinute, TimeSpan.TicksPerSecond };
		private string _format = "";
		private TimeSpan _minDuration = TimeSpan.Zero;
		private TimeSpan _maxDuration = TimeSpan.FromDays(1);
		internal bool ChangeValueAtFieldBounds = false;

		public string Format
		{
			get { return (_format); }
			set
			{
				object current = Value;

				_format = value;
				ClearFields();
				AddFields(_format, CreateField);
				SetBounds();
				if (current != null)
					SetValue(current);
			}
		}

		public TimeSpan MinDuration
		{
			get { return (_minDuration); }
			set { _minDuration = value; }
		}

		public TimeSpan MaxDuration
		{
			get { return (_maxDuration); }
			set { _maxDuration = value; SetBounds(); }
		}

		private Field CreateField(string letters)
		{
			int index = Letters.IndexOf(letters[0]);
			if (index < 0)
				return (null);

			TimeSpanField field = new TimeSpanField(Letters[index].ToString(), Ticks[index]);
			field.LeadingZeros = (letters.Length > 1);
			return (field);
		}

		// Largest unit first.
		private List<TimeSpanField> Units()
		{
			return (Fields.OfType<TimeSpanField>().OrderByDescending(f => f.Unit).ToList());
		}

		private void SetBounds()
		{
			List<TimeSpanField> units = Units();

			for (int i = 0; i < units.Count; i++)
				units[i].MaxValue = (int) (((i == 0) ? _maxDuration.Ticks : units[i - 1].Unit - 1) / units[i].Unit);
		}

		protected override object GetValue()
		{
			return (TimeSpan.FromTicks(Units().Sum(f => f.Value * f.Unit)));
		}

		protected override void SetValue(object value)
		{
			long ticks = ((TimeSpan) value).Ticks;
			List<TimeSpanField> units = Units();

			for (int i = 0; i < units.Count; i++)
				units[i].Value = checked((int) ((i == 0) ? ticks / units[i].Unit : ticks % units[i - 1].Unit / units[i].Unit));
		}

		protected override bool IsValid()
		{
			TimeSpan value = (TimeSpan) GetValue();

			return (base.IsValid() && value >= _minDuration && value <= _maxDuration);
		}
	}

	/// <summary>
	/// One unit of a duration. With ChangeValueAtFieldBounds a step moves the whole duration by the
	/// unit, so 59 seconds step up to the next minute; without it the field stops at its bounds.
	/// </summary>
	internal class TimeSpanField : NumericField
	{
		internal long Unit;

		public TimeSpanField(string name, long unit)
		: base(name, 0, 0)
		{
			Unit = unit;
		}

		internal override void Step(int delta)
		{
			TimeSpanFieldPack pack = (TimeSpanFieldPack) Pack;

			if (!pack.ChangeValueAtFieldBounds)
			{
				base.Step(delta);
				return;
			}
			Leave();
			pack.Value = (TimeSpan) pack.Value + TimeSpan.FromTicks(delta * Unit);
		}
	}
}
