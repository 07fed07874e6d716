using System;
using System.ComponentModel;

namespace RenbeTra.SmartFieldPackEditor.Duration
{
	/// <summary>
	/// A duration between MinDuration and MaxDuration, in the fields of CustomFormat.
	/// </summary>
	public class TimeSpanEditor : FieldPackEditor
	{
		public enum TimeSpanEditorFormat
		{
			Custom
		}

		private TimeSpanFieldPack _fieldPack;
		private TimeSpanEditorFormat _format = TimeSpanEditorFormat.Custom;

		public TimeSpanEditor()
		: base()
		{
			_fieldPack = new TimeSpanFieldPack();
			_fieldPack.Format = "h:mm:ss";

			this.AddFieldPack(_fieldPack);
			_fieldPack.ValueChanged += new EventHandler(OnFieldPackValueChanged);

			this.Value = TimeSpan.Zero;
		}

		[DefaultValue(false)]
		[Category("Behavior")]
		public bool ChangeValueAtFieldBounds
		{
			get { return (_fieldPack.ChangeValueAtFieldBounds); }
			set { _fieldPack.ChangeValueAtFieldBounds = value; }
		}

		[Category("Appearance")]
		[DefaultValue("h:mm:ss")]
		public string CustomFormat
		{
			get { return (_fieldPack.Format); }
			set { _fieldPack.Format = value; }
		}

		// Custom is the only format: the fields are those of CustomFormat.
		[Category("Appearance")]
		[DefaultValue(TimeSpanEditorFormat.Custom)]
		public TimeSpanEditorFormat Format
		{
			get { return (_format); }
			set { _format = value; }
		}

		[Category("Appearance")]
		[DefaultValue(true)]
		public bool FixedWidth
		{
			get { return (_fieldPack.FixedWidth); }
			set { _fieldPack.FixedWidth = value; }
		}

		/// <summary>
		/// A value below the new MinDuration becomes MinDuration.
		/// </summary>
		[Category("Behavior")]
		public TimeSpan MinDuration
		{
			get { return (_fieldPack.MinDuration); }
			set
			{
				_fieldPack.MinDuration = value;
				if (this.Value < value)
					this.Value = value;
			}
		}

		/// <summary>
		/// A value above the new MaxDuration becomes MaxDuration.
		/// </summary>
		[Category("Behavior")]
		public TimeSpan MaxDuration
		{
			get { return (_fieldPack.MaxDuration); }
			set
			{
				_fieldPack.MaxDuration = value;
				if (this.Value > value)
					this.Value = value;
			}
		}

		[Category("Data")]
		public TimeSpan Value
		{
			get { return ((TimeSpan) _fieldPack.Value); }
			set { _fieldPack.Value = value; }
		}

		public event EventHandler ValueChanged;

		private void OnFieldPackValueChanged(object sender, EventArgs e)
		{
			if (ValueChanged != null)
				ValueChanged(this, e);
		}
	}
}
