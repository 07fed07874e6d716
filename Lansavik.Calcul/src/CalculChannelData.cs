/*
 * Plain data holder pairing a channel's identifiers with its acquisition data, passed to
 * ICalculChannel.AddToCalcul and RemoveFromCalcul.
 */
using System;
using Lansavik.Hardware;

namespace Lansavik.Calcul
{
	public class CalculChannelData
	{
		public CalculChannelData ()
		{
		}

		public string SerialNumber {
			get;
			set;
		}

		public int ChannelNumber {
			get;
			set;
		}

		public int Index {
			get;
			set;
		}

		public AcquisitionData Data { get; set; }
	}
}
