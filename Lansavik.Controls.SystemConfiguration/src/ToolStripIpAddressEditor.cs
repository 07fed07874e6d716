using System.Windows.Forms;
using RenbeTra.SmartFieldPackEditor.IpAddressPack;

namespace Lansavik.Controls.SystemConfiguration
{
	/// <summary>
	/// An IpAddressEditor in a tool strip; Text is the hosted editor's text.
	/// </summary>
	class ToolStripIpAddressEditor : ToolStripControlHost
	{
		public ToolStripIpAddressEditor()
			: base(new IpAddressEditor())
		{
		}

		public object Value
		{
			get { return ((IpAddressEditor)Control).Value; }
			set { ((IpAddressEditor)Control).Value = value; }
		}
	}
}
