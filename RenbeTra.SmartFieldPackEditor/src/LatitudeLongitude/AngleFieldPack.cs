using System;
using System.Collections.Generic;

namespace RenbeTra.SmartFieldPackEditor.LatitudeLongitude
{
	/// <summary>
	/// An angle in decimal degrees shown as degrees, minutes and seconds (as VisibleFields says),
	/// with Precision decimals on the last of them and a hemisphere letter for the sign. An angle
	/// beyond the limit (90 or 180 degrees) is refused.
	/// </summary>
	public abstract class AngleFieldPack : FieldPack
	{
		private static readonly string[] Names = { "Degrees", "Minutes", "Seconds" };
		private static readonly string[] Marks = { "°", "'", "\"" };
		private int _limit;
		private string[] _hemispheres;
		private LatLongEditor.VisibleFieldsMode _visibleFields;
		private int _precision;
		private List<NumericField> _units = new List<NumericField>();
		private HemisphereField _hemisphere;

		protected AngleFieldPack(int limit, string positive, string negative, LatLongEditor.VisibleFieldsMode visibleFields, int precision)
		{
			_limit = limit;
			_hemispheres = new string[] { positive, negative };
			_visibleFields = visibleFields;
			_precision = precision;
			CreateFields();
		}

		public LatLongEditor.VisibleFieldsMode VisibleFields
		{
			get { return (_visibleFields); }
			set { _visibleFields = value; CreateFields(); }
		}

		public int Precision
		{
			get { return (_precision); }
			set { _precision = value; CreateFields(); }
		}

		// The new fields show the same angle, rounded to what they hold, and the change is told so
		// that the editor's Text follows.
		private void CreateFields()
		{
			object value = Value;

			ClearFields();
			_units.Clear();

			int count = 3 - (int) _visibleFields;
			for (int i = 0; i < count; i++)
			{
				AddUnit(new NumericField(Names[i], 0, (i == 0) ? _limit : 59), i > 0);
				if (i == count - 1 && _precision > 0)
				{
					AddField(new StaticField("."));
					AddUnit(new NumericField("Fraction", 0, (int) Math.Pow(10, _precision) - 1), true);
				}
				AddField(new StaticField(Marks[i]));
			}
			_hemisphere = new HemisphereField(_hemispheres);
			AddField(_hemisphere);

			if (value != null)
			{
				SetValue(value);
				OnValueChanged(EventArgs.Empty);
			}
		}

		private void AddUnit(NumericField field, bool leadingZeros)
		{
			field.LeadingZeros = leadingZeros;
			_units.Add(field);
			AddField(field);
		}

		// What one degree counts in units of the last field.
		private long Scale()
		{
			long scale = 1;

			for (int i = 1; i < _units.Count; i++)
				scale *= _units[i].MaxValue + 1;
			return (scale);
		}

		private decimal Magnitude()
		{
			long total = 0;

			for (int i = 1; i < _units.Count; i++)
				total = total * (_units[i].MaxValue + 1) + _units[i].Value;
			return (_units[0].Value + (decimal) total / Scale());
		}

		protected override object GetValue()
		{
			return ((_hemisphere.Value == 1) ? -Magnitude() : Magnitude());
		}

		protected override void SetValue(object value)
		{
			decimal angle = Convert.ToDecimal(value);
			// Past the limit the degrees field gets a value it refuses.
			long total = (long) Math.Round(Math.Min(Math.Abs(angle), _limit + 1) * Scale());

			_hemisphere.Value = (angle < 0) ? 1 : 0;
			for (int i = _units.Count - 1; i > 0; i--)
			{
				_units[i].Value = (int) (total % (_units[i].MaxValue + 1));
				total /= _units[i].MaxValue + 1;
			}
			_units[0].Value = (int) total;
		}

		protected override bool IsValid()
		{
			return (base.IsValid() && Magnitude() <= _limit);
		}
	}

	/// <summary>
	/// Shows one of two letters; a typed letter picks it, a step turns to the other one.
	/// </summary>
	internal class HemisphereField : NumericField
	{
		private string[] _letters;

		public HemisphereField(string[] letters)
		: base("Hemisphere", 0, 1)
		{
			_letters = letters;
		}

		public override string Text
		{
			get { return (_letters[Value]); }
		}

		internal override string WidestText
		{
			get { return (Text); }
		}

		internal override bool KeyPress(char c)
		{
			int index = Array.IndexOf(_letters, char.ToUpperInvariant(c).ToString());

			if (index >= 0)
				Pack.SetField(this, index);
			return (index >= 0);
		}

		internal override bool IsFull
		{
			get { return (true); }
		}

		internal override void Step(int delta)
		{
			Pack.SetField(this, 1 - Value);
		}
	}
}
