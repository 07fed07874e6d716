using System.Drawing;

namespace RenbeTra.SmartFieldPackEditor
{
	/// <summary>
	/// One piece of a field pack: a fixed text or a value the user edits.
	/// </summary>
	public abstract class Field
	{
		private string _name;
		internal FieldPack Pack;
		internal Rectangle Bounds;

		protected Field(string name)
		{
			_name = name;
		}

		public string Name
		{
			get { return (_name); }
		}

		public abstract string Text { get; }

		// The text whose width a fixed-width pack keeps for this field.
		internal virtual string WidestText
		{
			get { return (Text); }
		}

		internal virtual bool IsEditable
		{
			get { return (false); }
		}

		// True when the key was taken, even if the value it gave was refused.
		internal virtual bool KeyPress(char c)
		{
			return (false);
		}

		// True when no further key can add to what was typed.
		internal virtual bool IsFull
		{
			get { return (false); }
		}

		internal virtual void Step(int delta)
		{
		}

		internal virtual void Leave()
		{
		}
	}

	public class StaticField : Field
	{
		private string _text;

		public StaticField(string text)
		: base(null)
		{
			_text = text;
		}

		public override string Text
		{
			get { return (_text); }
		}
	}
}
