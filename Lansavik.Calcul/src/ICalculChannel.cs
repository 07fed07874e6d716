using System.Collections.Generic;
using Lansavik.Hardware;

namespace Lansavik.Calcul
{
	/// <summary>
	/// Interface that define a calcul channel
	/// </summary>
	public interface ICalculChannel
	{
		/// <summary>
		/// Gets the name of the calcul.
		/// </summary>
		/// <value>The name of the calcul.</value>
		string CalculName { get; }

		/// <summary>
		/// Gets the nbr of channels required for calculation.
		/// </summary>
		/// <value>The nbr of channels required for calculation.</value>
		int NbrOfChannelsRequiredForCalculation { get; }

		/// <summary>
		/// Gets a value indicating whether this instance is ready for calculation.
		/// True if all channels have been added to this calcul.
		/// </summary>
		/// <value><c>true</c> if this instance is ready for calculation; otherwise, <c>false</c>.</value>
		bool IsReadyForCalculation { get; }

		/// <summary>
		/// Gets the calculation channels.
		/// </summary>
		/// <value>The calculation channels.</value>
		List<CalculChannelData> CalculationChannels{ get; }

		/// <summary>
		/// Adds to calcul.
		/// </summary>
		/// <param name="channelData">Channel data.</param>
		void AddToCalcul (CalculChannelData channelData);

		/// <summary>
		/// Removes from calcul.
		/// </summary>
		/// <param name="channelData">Channel data.</param>
		void RemoveFromCalcul (CalculChannelData channelData);

		/// <summary>
		/// Gets a value indicating whether this instance is unit specific.
		/// </summary>
		/// <value><c>true</c> if this instance is unit specific; otherwise, <c>false</c>.</value>
		bool IsUnitSpecific{ get; }

		/// <summary>
		/// Gets the calcul specific unit.
		/// </summary>
		/// <value>The calcul specific unit.</value>
		Unit CalculSpecificUnit{ get; }

		/// <summary>
		/// Gets the current calcul value.
		/// </summary>
		/// <value>The current calcul value.</value>
		double CurrentCalculValue{ get; }

		/// <summary>
		/// Resets the calcul.
		/// </summary>
		void ResetCalcul ();

		/// <summary>
		/// Adds the acquisition data.
		/// </summary>
		/// <returns><c>true</c>, if acquisition data was added, <c>false</c> otherwise.</returns>
		/// <param name="data">Data.</param>
		bool AddData (AcquisitionData data);

		/// <summary>
		/// Gets the calculated data.
		/// </summary>
		/// <value>The calculated data.</value>
		AcquisitionData CalculatedData{ get; }
	}
}
