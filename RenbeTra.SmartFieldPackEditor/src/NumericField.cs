namespace RenbeTra.SmartFieldPackEditor
{
	/// <summary>
	/// An integer between MinValue and MaxValue, typed digit by digit or stepped.
	/// </summary>
	public class NumericField : Field
	{
		private int _value;
		private int _minValue;
		private int _maxValue;
		private int _typed = 0;
		private int _typedDigits = 0;
		internal bool LeadingZeros = false;

		public NumericField(string name, int minValue, int maxValue)
		: base(name)
		{
			_minValue = minValue;
			_maxValue = maxValue;
			_value = minValue;
		}

		public int Value
		{
			get { return (_value); }
			internal set { _value = value; }
		}

		public int MinValue
		{
			get { return (_minValue); }
			set { _minValue = value; }
		}

		public int MaxValue
		{
			get { return (_maxValue); }
			set { _maxValue = value; }
		}

		private int Digits
		{
			get { return (_maxValue.ToString().Length); }
		}

		public override string Text
		{
			get { return (LeadingZeros ? _value.ToString("D" + Digits) : _value.ToString()); }
		}

		internal override string WidestText
		{
			get { return (new string('0', Digits)); }
		}

		internal override bool IsEditable
		{
			get { return (true); }
		}

		// Each digit is added to the ones typed since the field was entered; a number above
		// MaxValue is refused, one below MinValue waits for more digits.
		internal override bool KeyPress(char c)
		{
			if (c < '0' || c > '9')
				return (false);

			int typed = _typed * 10 + (c - '0');

			if (typed <= _maxValue)
			{
				_typed = typed;
				_typedDigits++;

				if (typed >= _minValue)
					Pack.SetField(this, typed);
			}

			return (true);
		}

		internal override bool IsFull
		{
			get { return (_typedDigits >= Digits); }
		}

		internal override void Step(int delta)
		{
			Leave();
			if (_value + delta >= _minValue && _value + delta <= _maxValue)
				Pack.SetField(this, _value + delta);
		}

		internal override void Leave()
		{
			_typed = 0;
			_typedDigits = 0;
		}
	}
}
