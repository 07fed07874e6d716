/*
 * Keeps an ordered list of field packs, each with a back reference to the editor so a change in a
 * pack repaints it, and one current field chosen among the editable fields of valued packs. The
 * current field is stored in _currentField but read through CurrentField, which falls back to the
 * first editable field when the stored one is gone. LayoutFields computes field rectangles from
 * the font and client size on each paint and before each mouse hit test. Keys pass through
 * IsInputKey, which picks the keys the control receives, then OnKeyDown moves and steps and
 * OnKeyPress hands characters to the current field.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace RenbeTra.SmartFieldPackEditor
{
	/// <summary>
	/// Draws its field packs side by side and edits them from the keyboard: digits into the current
	/// field, Left/Right (and Tab in Fields mode) between fields, a field's following separator
	/// ('.' in an address) to the next one, Up/Down or the up/down buttons to step, Delete to
	/// empty a pack that accepts it. A click on the check box (ShowCheckBox) turns Checked over.
	/// </summary>
	public class FieldPackEditor : Control, ISupportInitialize
	{
		/// <summary>
		/// Control lets Tab leave the editor at once; Fields makes Tab move between fields and
		/// leave only from the last one.
		/// </summary>
		public enum TabKeyNavigationModes
		{
			Control, Fields
		}

		public enum CheckBoxModes
		{
			NullValue
		}

		/// <summary>
		/// Layout, painting and OnMouseDown all use these pixel widths, so the drawn parts and the
		/// click zones stay in step.
		/// </summary>
		private const int UpDownWidth = 15;
		private const int CheckBoxWidth = 13;
		/// <summary>
		/// The same flags are used to measure and to draw, so a measured width matches the drawn
		/// text.
		/// </summary>
		private const TextFormatFlags Flags = TextFormatFlags.NoPadding | TextFormatFlags.SingleLine | TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter;
		private List<FieldPack> _fieldPacks = new List<FieldPack>();
		private Field _currentField = null;
		private bool _showUpDown = false;
		/// <summary>
		/// True just after a full field moved on by itself; the next key press reads it and clears
		/// it.
		/// </summary>
		private bool _movedOn = false;
		private bool _jumpToNextFieldOnEdition = true;
		private bool _showCheckBox = false;
		private bool _checked = true;
		private CheckBoxModes _checkBoxMode = CheckBoxModes.NullValue;
		private TabKeyNavigationModes _tabKeyNavigationMode = TabKeyNavigationModes.Control;

		public FieldPackEditor()
		{
			// UserPaint lets OnPaint draw everything, and double buffering avoids flicker.
			// ResizeRedraw repaints on resize because the layout depends on ClientSize, and
			// Selectable lets the control take focus.
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer |
				ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
			BackColor = SystemColors.Window;
		}

		/// <summary>
		/// The count includes the empty up/down pack while ShowUpDown is on.
		/// </summary>
		public int Count
		{
			get { return (_fieldPacks.Count); }
		}

		public void AddFieldPack(FieldPack fieldPack)
		{
			// The back reference lets the pack invalidate the editor when it changes;
			// RemoveFieldPack clears it.
			fieldPack.Editor = this;
			_fieldPacks.Add(fieldPack);
			Invalidate();
		}

		public void RemoveFieldPack(int index)
		{
			// The index counts the up/down pack while it is shown; an index out of range throws
			// ArgumentOutOfRangeException.
			_fieldPacks[index].Editor = null;
			_fieldPacks.RemoveAt(index);
			Invalidate();
		}

		/// <summary>
		/// The editor draws the up/down buttons at its right; an empty pack at index 0 stands for them.
		/// </summary>
		[DefaultValue(false)]
		[Category("Appearance")]
		public bool ShowUpDown
		{
			get { return (_showUpDown); }
			set
			{
				// Without this guard, a repeated true would insert a second empty pack and a
				// repeated false would remove a real pack at index 0.
				if (value == _showUpDown)
					return;

				_showUpDown = value;
				if (value)
				{
					FieldPack upDown = new FieldPack();
					// Not valued keeps the pack out of EditableFields, out of Checked's clearing
					// and out of null-string display. With no fields and a separator width of 0,
					// it takes no room; OnPaint draws the buttons at the right edge.
					upDown.IsValued = false;
					upDown.IsNull = false;
					upDown.SeparatorWidth = 0;
					// Set directly because AddFieldPack appends, and this pack must sit at index 0
					// so the else branch removes it.
					upDown.Editor = this;
					_fieldPacks.Insert(0, upDown);
				}
				else
					RemoveFieldPack(0);
				Invalidate();
			}
		}

		[DefaultValue(TabKeyNavigationModes.Control)]
		[Category("Behavior")]
		public TabKeyNavigationModes TabKeyNavigationMode
		{
			get { return (_tabKeyNavigationMode); }
			set { _tabKeyNavigationMode = value; }
		}

		[DefaultValue(true)]
		[Category("Behavior")]
		public bool JumpToNextFieldOnEdition
		{
			get { return (_jumpToNextFieldOnEdition); }
			set { _jumpToNextFieldOnEdition = value; }
		}

		[DefaultValue(false)]
		[Category("Appearance")]
		public bool ShowCheckBox
		{
			get { return (_showCheckBox); }
			set { _showCheckBox = value; Invalidate(); }
		}

		[DefaultValue(CheckBoxModes.NullValue)]
		[Category("Behavior")]
		public CheckBoxModes CheckBoxMode
		{
			get { return (_checkBoxMode); }
			set { _checkBoxMode = value; }
		}

		public event EventHandler CheckedChanged;

		/// <summary>
		/// In NullValue mode clearing the box empties every valued pack.
		/// </summary>
		[DefaultValue(true)]
		[Category("Behavior")]
		public bool Checked
		{
			get { return (_checked); }
			set
			{
				if (value == _checked)
					return;

				_checked = value;
				// Each cleared pack raises its own ValueChanged; a handler that sets Checked to
				// false again stops at the guard above.
				if (!value && _checkBoxMode == CheckBoxModes.NullValue)
					foreach (FieldPack pack in _fieldPacks.Where(p => p.IsValued))
						pack.Value = null;
				Invalidate();
				if (CheckedChanged != null)
					CheckedChanged(this, EventArgs.Empty);
			}
		}

		public virtual string GetText()
		{
			// A null valued pack gives its NullString, and the up/down pack gives "".
			return (string.Concat(_fieldPacks.Select(p => p.Text)));
		}

		public void SelectFirstEditableField()
		{
			// Null when no valued pack has an editable field.
			_currentField = EditableFields().FirstOrDefault();
			Invalidate();
		}

		public virtual void BeginInit()
		{
		}

		public virtual void EndInit()
		{
		}

		private List<Field> EditableFields()
		{
			// The list is rebuilt on every call, in pack order and then in field order within each
			// pack.
			return (_fieldPacks.Where(p => p.IsValued).SelectMany(p => p.Fields).Where(f => f.IsEditable).ToList());
		}

		private Field CurrentField
		{
			get
			{
				List<Field> fields = EditableFields();
				// The stored field may have been dropped when a pack rebuilt its fields or was
				// removed; then the first editable field takes its place, or null when there is
				// none.
				if (!fields.Contains(_currentField))
					_currentField = fields.FirstOrDefault();
				return (_currentField);
			}
		}

		// To the next (1) or previous (-1) editable field; false at either end.
		private bool MoveField(int direction, bool onlyTest = false)
		{
			List<Field> fields = EditableFields();
			// With no editable fields the list is empty, so every move fails.
			int index = fields.IndexOf(CurrentField) + direction;

			if (index < 0 || index >= fields.Count)
				return (false);

			// With onlyTest, IsInputKey can ask whether a move is possible without moving.
			if (!onlyTest)
			{
				_currentField.Leave();
				_currentField = fields[index];
				Invalidate();
			}
			return (true);
		}

		protected override bool IsInputKey(Keys keyData)
		{
			switch (keyData)
			{
				case Keys.Left:
				case Keys.Right:
				case Keys.Up:
				case Keys.Down:
					return (true);
				case Keys.Tab:
				case Keys.Tab | Keys.Shift:
					// Tab leaves the control from the last field (Shift+Tab from the first one).
					return (_tabKeyNavigationMode == TabKeyNavigationModes.Fields && MoveField(keyData == Keys.Tab ? 1 : -1, true));
			}
			return (base.IsInputKey(keyData));
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			// The base call runs first so a KeyDown subscriber can set Handled and stop the
			// editor's own handling.
			base.OnKeyDown(e);

			Field field = CurrentField;
			if (e.Handled || field == null)
				return;

			switch (e.KeyData)
			{
				case Keys.Left:
					MoveField(-1);
					break;
				case Keys.Right:
					MoveField(1);
					break;
				case Keys.Up:
					field.Step(1);
					break;
				case Keys.Down:
					field.Step(-1);
					break;
				case Keys.Tab:
				case Keys.Tab | Keys.Shift:
					// Repeats IsInputKey's test so Tab moves only in Fields mode and only when a
					// field lies in that direction.
					if (IsInputKey(e.KeyData))
						MoveField(e.KeyData == Keys.Tab ? 1 : -1);
					break;
				case Keys.Delete:
					// A pack that refuses Delete ignores the key, but the key is still marked
					// handled below.
					if (field.Pack.AcceptsDeleteKey)
						field.Pack.Value = null;
					break;
				default:
					// Other keys leave Handled false.
					return;
			}
			e.Handled = true;
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			base.OnKeyPress(e);

			Field field = CurrentField;
			if (e.Handled || field == null)
				return;

			List<Field> packFields = field.Pack.Fields;
			int next = packFields.IndexOf(field) + 1;
			// Read before being cleared, so only the key press right after an automatic move sees
			// it. For example, a field fills on its last digit and moves on, and a separator typed
			// next is then ignored rather than moving once more.
			bool movedOn = _movedOn;

			_movedOn = false;
			if (field.KeyPress(e.KeyChar))
			{
				// A full field moves on by itself (JumpToNextFieldOnEdition); a full field that stays
				// starts over with the next key.
				if (field.IsFull)
				{
					_movedOn = _jumpToNextFieldOnEdition && MoveField(1);
					if (!_movedOn)
						field.Leave();
				}
			}
			// The separator typed after a field that moved on by itself is not a second move.
			else if (!movedOn && next < packFields.Count && !packFields[next].IsEditable && packFields[next].Text.IndexOf(e.KeyChar) >= 0)
				MoveField(1);
			// Every character that reaches a field is marked handled, even one the field refused.
			e.Handled = true;
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			// Focus comes first, so any click also gives keyboard focus.
			Focus();

			Field field = CurrentField;
			// With no editable field, clicks do nothing, even on the check box.
			if (field == null)
				return;

			// The check box zone runs from x 0 to 15 and the up/down zone covers the last 17
			// pixels. In the up/down zone, the upper half of the height steps up.
			if (_showCheckBox && e.X < 3 + CheckBoxWidth)
				Checked = !_checked;
			else if (_showUpDown && e.X >= ClientSize.Width - UpDownWidth - 2)
				field.Step(e.Y < ClientSize.Height / 2 ? 1 : -1);
			else
			{
				// Bounds are set only by layout, so they are recomputed here in case the font or
				// size changed since the last paint.
				LayoutFields();
				Field hit = EditableFields().FirstOrDefault(f => f.Bounds.Contains(e.Location));
				// A click on a separator, on empty space or on the current field keeps the
				// selection.
				if (hit != null && hit != field)
				{
					field.Leave();
					_currentField = hit;
				}
			}
			Invalidate();
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			Invalidate();
		}

		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);

			Field field = CurrentField;
			if (field != null)
				field.Leave();
			Invalidate();
		}

		// A null pack shows its NullString, when it has one, over the place of all its fields.
		private static bool ShowsNullString(FieldPack pack)
		{
			return (pack.IsValued && pack.IsNull && pack.NullString.Length > 0);
		}

		private int Measure(string text)
		{
			return (TextRenderer.MeasureText(text, Font, Size.Empty, Flags).Width);
		}

		private void LayoutFields()
		{
			// Fields start after the check box and a 5-pixel gap, or at a 3-pixel margin.
			int x = _showCheckBox ? 5 + CheckBoxWidth : 3;

			foreach (FieldPack pack in _fieldPacks)
			{
				if (ShowsNullString(pack))
				{
					// Every field of the pack shares this rectangle, so a click anywhere on the
					// null text hits the pack's first editable field.
					Rectangle bounds = new Rectangle(x, 2, Measure(pack.NullString), ClientSize.Height - 4);
					foreach (Field field in pack.Fields)
						field.Bounds = bounds;
					x += bounds.Width;
				}
				else
					foreach (Field field in pack.Fields)
					{
						// WidestText keeps a field's width steady while typing, and a null pack
						// keeps the room its fields would take. With a height of 22, each
						// rectangle is 18 high at y 2.
						field.Bounds = new Rectangle(x, 2, Measure((pack.FixedWidth || pack.IsNull) ? field.WidestText : field.Text), ClientSize.Height - 4);
						x += field.Bounds.Width + pack.FieldSeparatorWidth;
					}
				// Added after every pack, the last one too.
				x += pack.SeparatorWidth;
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			LayoutFields();

			// The highlight shows only while the control has focus.
			Field current = Focused ? CurrentField : null;
			Color foreColor = Enabled ? ForeColor : SystemColors.GrayText;

			e.Graphics.Clear(Enabled ? BackColor : SystemColors.Control);
			foreach (FieldPack pack in _fieldPacks)
			{
				bool showNull = ShowsNullString(pack);

				// The null text is drawn once, in the first field's rectangle, which covers the
				// whole pack.
				foreach (Field field in showNull ? pack.Fields.Take(1) : pack.Fields)
				{
					// A null pack without NullString draws its editable fields blank but keeps its
					// fixed text.
					string text = showNull ? pack.NullString : ((pack.IsNull && field.IsEditable) ? "" : field.Text);
					// On a null-string pack, the whole text is highlighted when the current field
					// belongs to that pack.
					bool selected = current != null && (showNull ? current.Pack == pack : current == field);

					if (selected)
						e.Graphics.FillRectangle(SystemBrushes.Highlight, field.Bounds);
					TextRenderer.DrawText(e.Graphics, text, Font, field.Bounds, selected ? SystemColors.HighlightText : foreColor, Flags);
				}
			}

			if (_showCheckBox)
				ControlPaint.DrawCheckBox(e.Graphics, new Rectangle(3, (ClientSize.Height - CheckBoxWidth) / 2, CheckBoxWidth, CheckBoxWidth),
					(_checked ? ButtonState.Checked : ButtonState.Normal) | (Enabled ? ButtonState.Normal : ButtonState.Inactive));
			if (_showUpDown)
			{
				// With a height of 22, half is 9, so the up button spans y 2 to 11 and the down
				// one 11 to 20. OnMouseDown splits at 22 / 2 = 11, the same boundary.
				int half = (ClientSize.Height - 4) / 2;
				int left = ClientSize.Width - UpDownWidth - 2;
				ControlPaint.DrawScrollButton(e.Graphics, new Rectangle(left, 2, UpDownWidth, half), ScrollButton.Up, Enabled ? ButtonState.Normal : ButtonState.Inactive);
				ControlPaint.DrawScrollButton(e.Graphics, new Rectangle(left, 2 + half, UpDownWidth, half), ScrollButton.Down, Enabled ? ButtonState.Normal : ButtonState.Inactive);
			}
			// The border is drawn last, over the fields and buttons.
			ControlPaint.DrawBorder3D(e.Graphics, ClientRectangle, Border3DStyle.Sunken);
			// Raises Paint, so subscribers draw after the control.
			base.OnPaint(e);
		}
	}
}
