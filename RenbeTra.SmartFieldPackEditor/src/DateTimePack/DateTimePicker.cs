using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace RenbeTra.SmartFieldPackEditor.DateTimePack
{
	/// <summary>
	/// A date and time, or null, in numbers: Short and Long show the culture's short date, Time its
	/// long time, Custom the CustomFormat (a one-letter standard format such as "G" is the culture's).
	/// The check box is ticked while there is a value.
	/// </summary>
	public class DateTimePicker : FieldPackEditor
	{
		private DateTimeFieldPack _fieldPack;
		private DateTimePickerFormat _format = DateTimePickerFormat.Long;
		private string _customFormat = null;

		public DateTimePicker()
		: base()
		{
			_fieldPack = new DateTimeFieldPack();
			_fieldPack.Format = Pattern();

			this.AddFieldPack(_fieldPack);
			_fieldPack.ValueChanged += new EventHandler(OnFieldPackValueChanged);

			this.Value = DateTime.Now;
		}

		[Category("Appearance")]
		[DefaultValue(DateTimePickerFormat.Long)]
		public DateTimePickerFormat Format
		{
			get { return (_format); }
			set { _format = value; _fieldPack.Format = Pattern(); }
		}

		[Category("Appearance")]
		[DefaultValue(null)]
		public string CustomFormat
		{
			get { return (_customFormat); }
			set { _customFormat = value; _fieldPack.Format = Pattern(); }
		}

		/// <summary>
		/// A value before the new MinDate becomes MinDate.
		/// </summary>
		[Category("Behavior")]
		public DateTime MinDate
		{
			get { return (_fieldPack.MinDate); }
			set
			{
				_fieldPack.MinDate = value;
				if (this.Value < _fieldPack.MinDate)
					this.Value = _fieldPack.MinDate;
			}
		}

		[Category("Data")]
		public DateTime? Value
		{
			get { return ((DateTime?) _fieldPack.Value); }
			set { _fieldPack.Value = value; }
		}

		private void OnFieldPackValueChanged(object sender, EventArgs e)
		{
			this.Checked = (_fieldPack.Value != null);
		}

		private string Pattern()
		{
			string pattern = (_format == DateTimePickerFormat.Custom && _customFormat != null) ? _customFormat : (_format == DateTimePickerFormat.Time) ? "T" : "d";

			if (pattern.Length == 1)
				pattern = CultureInfo.CurrentCulture.DateTimeFormat.GetAllDateTimePatterns(pattern[0])[0];
			return (pattern);
		}
	}
}
