/*
 * Declares a single parameterless ResetProduction call for implementing modules.
 */
namespace Lansavik.Hardware
{
	public interface ILansavikRestrictedResetProduction
	{
		void ResetProduction();
	}
}
