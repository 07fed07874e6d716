namespace Lansavik.Hardware
{
	using System;
	using System.Text;

	/// <summary>
	/// Base of a channel's diagnostic: the module, channel and model it was read from. ToString
	/// gives the readable report that IDiagnostic returns, one "Name: value" line per property.
	/// </summary>
	public abstract class WLIDiagnosticBase
	{
		private string moduleSerialNumber;
		private int channelNumber;
		private string model;

		protected WLIDiagnosticBase(string moduleSerialNumber, int channelNumber, string model)
		{
			this.moduleSerialNumber = moduleSerialNumber;
			this.channelNumber = channelNumber;
			this.model = model;
		}

		public string ModuleSerialNumber
		{
			get { return this.moduleSerialNumber; }
		}

		public int ChannelNumber
		{
			get { return this.channelNumber; }
		}

		public string Model
		{
			get { return this.model; }
		}

		public override string ToString()
		{
			StringBuilder report = new StringBuilder();
			foreach (System.Reflection.PropertyInfo property in this.GetType().GetProperties())
			{
				report.AppendLine(property.Name + ": " + property.GetValue(this, null));
			}
			return report.ToString();
		}
	}
}
