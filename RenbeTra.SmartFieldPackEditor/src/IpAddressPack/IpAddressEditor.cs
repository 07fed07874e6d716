/*
 * A Windows Forms editor for an IPv4 address, held as a 32-bit unsigned value in a single segment
 * field pack that can also be null. The Text and Value setters feed each other. Parsed text
 * becomes a packed uint that is passed to Value, and Value pushes it into the field pack. The
 * pack's ValueChanged event then rewrites base.Text and re-raises ValueChanged. Two reentrancy
 * flags stop the setters from looping while one of them is running.
 */
using System;
using System.Reflection;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using RenbeTra.SmartFieldPackEditor.IpAddress;

namespace RenbeTra.SmartFieldPackEditor.IpAddressPack
{
	public class IpAddressEditor : FieldPackEditor
	{
		private string _nullString = "";
		private IpAddrSegmentFieldPack _fieldPack;

		public IpAddressEditor()
		: base()
		{
			_fieldPack = new IpAddrSegmentFieldPack();

			this.AddFieldPack(_fieldPack);
			_fieldPack.ValueChanged += new EventHandler(OnFieldPackValueChanged);

			// Starts the editor at address 0, going through the Value setter.
			this.Value = 0;
		}

		[Category("Appearance")]
		[DefaultValue(true)]
		public bool FixedWidth
		{
			get { return (_fieldPack.FixedWidth); }
			set { _fieldPack.FixedWidth = value; }
		}

		[Category("Appearance")]
		[DefaultValue("")]
		public string NullString
		{
			get { return (_nullString); }
			set
			{
				_nullString = value;

				_fieldPack.NullString = _nullString;
			}
		}

		[DefaultValue(false)]
		[Category("Behavior")]
		public bool AcceptsDeleteKey
		{
			get { return (_fieldPack.AcceptsDeleteKey); }
			set { _fieldPack.AcceptsDeleteKey = value; }
		}
			
		/// <summary>
		/// Set once Text is assigned outside a Value set. ShouldSerializeText then lets the
		/// designer persist Text, while Value is never serialized.
		/// </summary>
		bool _userHasSetText = false;
		
		[Category("Data")]
		[RefreshPropertiesAttribute(RefreshProperties.All)]
		[TypeConverter(typeof(IpAddressValueConverter))]
		public object Value
		{
			get { return (_fieldPack.Value); }
			set
			{
				if (_isInsideValueSet)
					return;

				_isInsideValueSet = true;

				object valueToSet = value;

				// An empty string, a string equal to the pack's NullString, or DBNull are all
				// treated as null.
				if (((value is string) &&
					(_fieldPack.NullString.Equals((value as string)) ||
					((value as string).Length == 0))) ||
					(value == System.DBNull.Value))
					valueToSet = null;

				// Writes to the pack only when null-ness changes or the value differs, so setting
				// the same value again does not reach the field pack.
				if ((valueToSet == null && !_fieldPack.IsNull) ||
					(valueToSet != null && _fieldPack.IsNull) ||
					(valueToSet != null && !valueToSet.Equals(_fieldPack.Value)))
				{
					bool wasIsNull = _fieldPack.IsNull;

					_fieldPack.Value = valueToSet;

					// Moving into or out of the null state reselects the first editable field.
					if ((wasIsNull && !_fieldPack.IsNull) ||
						(!wasIsNull && _fieldPack.IsNull))
						this.SelectFirstEditableField();

					//Do not set base.Value here because of ScrollHorizontally !
				}

				_isInsideValueSet = false;
			}
		}

		private bool ShouldSerializeValue()
		{
			return (false);
		}

		private bool ShouldSerializeText()
		{
			return (_userHasSetText);
		}

		#region ValueChanged Management

		public event EventHandler ValueChanged;

		public override string GetText()
		{
			// A null value shows as empty text rather than the base text.
			if (this.Value == null)
				return ("");
			else
				return (base.GetText());
		}

		protected virtual void OnValueChanged(FieldPack fieldPack, EventArgs eventargs)
		{
			base.Text = GetText();

			if (ValueChanged != null)
				ValueChanged(fieldPack, eventargs);
		}

		private void OnFieldPackValueChanged(object sender, EventArgs e)
		{
			OnValueChanged((FieldPack) sender, e);
		}

		#endregion

		bool _isInsideTextSet = false;
		bool _isInsideValueSet = false;

		[Category("Data")]
		[RefreshPropertiesAttribute(RefreshProperties.All)]
		public override string Text
		{
			get { return (base.Text); }
			set
			{
				if (_isInsideTextSet)
					return;

				_isInsideTextSet = true;

				if (value.Length == 0 ||
					value.Equals(this.NullString))
				{
					this.Value = null;
					base.Text = value;

					if (!_isInsideValueSet)
						_userHasSetText = true;
				}				

				Regex r = new Regex(@"\b(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\b");
				MatchCollection matches = r.Matches(value);
                
				if (matches.Count == 1)
				{
					uint ipAddr = 0;

					ipAddr += (Convert.ToUInt32(matches[0].Groups[1].Value) << 24);
					ipAddr += (Convert.ToUInt32(matches[0].Groups[2].Value) << 16);
					ipAddr += (Convert.ToUInt32(matches[0].Groups[3].Value) << 8);
					ipAddr += (Convert.ToUInt32(matches[0].Groups[4].Value));

					this.Value = ipAddr;
					base.Text = value;
				}
				else
				{
					this.Value = null;
				}

				if (!_isInsideValueSet)
					_userHasSetText = true;

				_isInsideTextSet = false;
			}
		}

		[CLSCompliant(false)]
		public void SetFieldRange(int fieldNumber, uint minValue, uint maxValue)
		{
			NumericField field;

			// Fields are named IpAddrSegmentField.FieldName plus a 1-based index, so fieldNumber 0
			// selects the first segment.
			field = (_fieldPack.GetField(IpAddrSegmentField.FieldName + (fieldNumber + 1)) as NumericField);

			uint fieldValue = Convert.ToUInt32(field.Value);

			// The new range is applied only if the field's current value already lies inside it.
			// Otherwise the call changes nothing.
			if (fieldValue >= minValue &&
				fieldValue <= maxValue)
			{
				field.MinValue = (int)minValue;
				field.MaxValue = (int)maxValue;
			}
		}

		public void SetAddress(Byte field0, Byte field1, Byte field2, Byte field3)
		{
			uint addr = 0;
			// field0 is the most significant byte, so 192, 168, 1, 2 packs to 0xC0A80102.
			addr += (uint) field0 << 24;
			addr += (uint) field1 << 16;
			addr += (uint) field2 << 8;
			addr += (uint) field3;

			SetAddress(addr);
		}

		[CLSCompliant(false)]
		public void SetAddress(UInt32 value)
		{
			this.Value = value;
		}

		[CLSCompliant(false)]
		public UInt32 GetAddress()
		{
			// Unboxing a null Value throws.
			return ((uint) this.Value);
		}

		public void GetAddress(
			out byte field0,
			out byte field1,
			out byte field2,
			out byte field3)
		{
			uint value = this.GetAddress();

			// Reverses SetAddress by masking and shifting each byte out, most significant byte
			// first.
			field0 = (byte) ((value & 0xFF000000) >> 24);
			field1 = (byte) ((value & 0xFF0000) >> 16);
			field2 = (byte) ((value & 0xFF00) >> 8);
			field3 = (byte) (value & 0xFF);
		}

		public void ClearAddress()
		{
			throw (new NotSupportedException());
		}
	}
}
