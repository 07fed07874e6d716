/*
 * Stores eight values read as system statistics: three 16-bit counters for each of two sets
 * (suffixed 1 and 2), a 16-bit HalfHours count and a 64-bit State. ToString formats them as
 * labeled, tab-separated lines.
 */
using System;

namespace Lansavik.Hardware.Fpi
{
	/// <summary>
	/// Contains the 8 values obtained when reading the system statistics.
	/// </summary>
	public class SystemStatistics
	{
		#region Constructors
		public SystemStatistics()
		{
		}
		/// <summary>
		/// Parameters map one-to-one onto the properties in the same order; each counter holds 0 to
		/// 65535.
		/// </summary>
		public SystemStatistics(ushort tx1, ushort rx1, ushort error1, ushort tx2, ushort rx2, ushort error2, ushort halfHours, ulong state)
		{
			Tx1=tx1;
			Rx1=rx1;
			Error1=error1;
			Tx2=tx2;
			Rx2=rx2;
			Error2=error2;
			HalfHours=halfHours;
			State=state;
		}
		#endregion

		#region Properties

		public ushort Tx1{get;set;}
		public ushort Rx1{get;set;}
		public ushort Error1{get;set;}

		public ushort Tx2{get;set;}
		public ushort Rx2{get;set;}
		public ushort Error2{get;set;}

		public ushort HalfHours{get;set;}
		public ulong State{get;set;}
		#endregion

		#region Methods
		public override string ToString()
		{
			// Produces eight lines with no trailing newline; for example, Tx1 = 5 gives the first
			// line "Tx1:", a tab, then "5".
			return "Tx1:\t" + Tx1 + Environment.NewLine +
					"Rx1:\t" + Rx1 + Environment.NewLine +
					"Error1:\t" + Error1 + Environment.NewLine +
					"Tx2:\t" + Tx2 + Environment.NewLine +
					"Rx2:\t" + Rx2 + Environment.NewLine +
					"Error2:\t" + Error2 + Environment.NewLine +
					"1/2 h:\t" + HalfHours + Environment.NewLine +
					"State:\t" + State;
		}
		#endregion
	}
}
