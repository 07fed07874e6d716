/*
 * Extends ModuleInformationBase with a one-byte default network address that starts at 255, is
 * carried over by the copy constructor and Clone, and raises a property-change notification when
 * set.
 */
using System;
using System.ComponentModel;
using Lansavik.Hardware;

namespace Lansavik.Hardware.Fpi
{
	public class ModuleInformation : ModuleInformationBase, ICloneable, INotifyPropertyChanged
	{
		public ModuleInformation()
		{
			defaultNetworkAddress=255;
		}

		public ModuleInformation(ModuleInformation obj) : base(obj)
		{
			defaultNetworkAddress = obj.defaultNetworkAddress;
		}

		#region Properties

		/// <summary>
		/// Passes straight through to the base Channels property.
		/// </summary>
		public ChannelInformationBase[] Channels
		{
			get { return base.Channels; }
			set { base.Channels = value; }
		}

		public byte DefaultNetworkAddress
		{
			get { return defaultNetworkAddress; }
			set
			{
				// Notifies only on a real change, so assigning the current value raises no event.
				if (defaultNetworkAddress != value)
				{
					defaultNetworkAddress = value;
					NotifyPropertyChange("DefaultNetworkAddress");
				}
			}
		}
		#endregion

		#region ICloneable
		public override object Clone()
		{
			return new ModuleInformation(this);
		}
		#endregion

		#region Local Variables

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		byte defaultNetworkAddress;

		#endregion
	}
}
