using System;
using System.Collections.Generic;
using System.Linq;

namespace RenbeTra.SmartFieldPackEditor
{
	/// <summary>
	/// A run of fields that together hold one value (an address, an angle...), or null.
	/// A value the fields cannot hold, or that IsValid refuses, is not taken: the pack keeps its own.
	/// </summary>
	public class FieldPack
	{
		private List<Field> _fields = new List<Field>();
		private bool _isNull = true;
		private bool _isValued = true;
		private bool _fixedWidth = true;
		private string _nullString = "";
		private bool _acceptsDeleteKey = false;
		private int _separatorWidth = 4;
		private int _fieldSeparatorWidth = 0;
		internal FieldPackEditor Editor;

		public event EventHandler ValueChanged;

		internal List<Field> Fields
		{
			get { return (_fields); }
		}

		public bool FixedWidth
		{
			get { return (_fixedWidth); }
			set { _fixedWidth = value; Refresh(); }
		}

		public string NullString
		{
			get { return (_nullString); }
			set { _nullString = value ?? ""; Refresh(); }
		}

		public bool AcceptsDeleteKey
		{
			get { return (_acceptsDeleteKey); }
			set { _acceptsDeleteKey = value; }
		}

		public bool IsValued
		{
			get { return (_isValued); }
			set { _isValued = value; Refresh(); }
		}

		public bool IsNull
		{
			get { return (_isNull); }
			set
			{
				object old = Value;
				_isNull = value;
				Changed(old);
			}
		}

		public int SeparatorWidth
		{
			get { return (_separatorWidth); }
			set { _separatorWidth = value; Refresh(); }
		}

		public int FieldSeparatorWidth
		{
			get { return (_fieldSeparatorWidth); }
			set { _fieldSeparatorWidth = value; Refresh(); }
		}

		public object Value
		{
			get { return (_isNull ? null : GetValue()); }
			set
			{
				object old = Value;

				if (value != null)
				{
					NumericField[] numbers = _fields.OfType<NumericField>().ToArray();
					int[] saved = numbers.Select(f => f.Value).ToArray();

					bool valid;
					try
					{
						SetValue(value);
						valid = IsValid();
					}
					catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException)
					{
						valid = false;
					}

					if (!valid)
					{
						for (int i = 0; i < numbers.Length; i++)
							numbers[i].Value = saved[i];
						return;
					}
				}

				_isNull = (value == null);
				Changed(old);
			}
		}

		internal string Text
		{
			get { return ((_isValued && _isNull) ? _nullString : string.Concat(_fields.Select(f => f.Text))); }
		}

		public void AddField(Field field)
		{
			field.Pack = this;
			_fields.Add(field);
			Refresh();
		}

		protected void ClearFields()
		{
			_fields.Clear();
			Refresh();
		}

		// The fields a format shows: a run of one letter is the field create makes of it (none
		// leaves the run as text), text between quotes and any other character are shown as they are.
		protected void AddFields(string format, Func<string, Field> create)
		{
			int end;

			for (int i = 0; i < format.Length; i = end)
			{
				end = i + 1;
				if (format[i] == '\'')
				{
					int close = format.IndexOf('\'', end);

					if (close < 0)
						close = format.Length;
					AddField(new StaticField(format.Substring(end, close - end)));
					end = close + 1;
					continue;
				}
				while (char.IsLetter(format[i]) && end < format.Length && format[end] == format[i])
					end++;

				string run = format.Substring(i, end - i);
				AddField((char.IsLetter(format[i]) ? create(run) : null) ?? new StaticField(run));
			}
		}

		public Field GetField(string name)
		{
			return (_fields.Find(f => f.Name == name));
		}

		protected virtual object GetValue()
		{
			return (null);
		}

		protected virtual void SetValue(object value)
		{
		}

		protected virtual bool IsValid()
		{
			return (_fields.OfType<NumericField>().All(f => f.Value >= f.MinValue && f.Value <= f.MaxValue));
		}

		// A typed or stepped field value; the pack keeps its old value when it refuses the new one.
		internal void SetField(NumericField field, int value)
		{
			object old = Value;
			int saved = field.Value;

			field.Value = value;
			if (!IsValid())
			{
				field.Value = saved;
				return;
			}

			_isNull = false;
			Changed(old);
		}

		private void Changed(object old)
		{
			Refresh();
			if (!Equals(old, Value))
				OnValueChanged(EventArgs.Empty);
		}

		protected virtual void OnValueChanged(EventArgs e)
		{
			if (ValueChanged != null)
				ValueChanged(this, e);
		}

		private void Refresh()
		{
			if (Editor != null)
				Editor.Invalidate();
		}
	}
}
