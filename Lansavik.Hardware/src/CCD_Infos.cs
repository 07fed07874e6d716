namespace Lansavik.Hardware
{
	using System;

	/// <summary>
	/// The CCDs of a module, indexed from 0 while their CCD_Id counts from 1.
	/// </summary>
	public class CCD_Infos
	{
		private CCD_Info[] infos;

		public CCD_Infos(byte count)
		{
			this.infos = new CCD_Info[count];
		}

		public byte CCD_Count
		{
			get { return (byte)this.infos.Length; }
		}

		public CCD_Info this[int index]
		{
			get { return this.infos[index]; }
			set { this.infos[index] = value; }
		}
	}
}
