/*
 * Hosts a NumericUpDown in a tool strip and passes Minimum, Maximum and Value straight to it, so
 * its rules apply unchanged, such as rejecting a Value outside Minimum..Maximum.
 */
using System.Windows.Forms;

namespace Lansavik.Controls.SystemConfiguration
{
	/// <summary>
	/// A NumericUpDown in a tool strip.
	/// </summary>
	class ToolStripNumber : ToolStripControlHost
	{
		public ToolStripNumber()
			: base(new NumericUpDown())
		{
		}

		public decimal Minimum
		{
			get { return ((NumericUpDown)Control).Minimum; }
			set { ((NumericUpDown)Control).Minimum = value; }
		}

		public decimal Maximum
		{
			get { return ((NumericUpDown)Control).Maximum; }
			set { ((NumericUpDown)Control).Maximum = value; }
		}

		public decimal Value
		{
			get { return ((NumericUpDown)Control).Value; }
			set { ((NumericUpDown)Control).Value = value; }
		}
	}
}
