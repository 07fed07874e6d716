/*
 * Four data states with implicit values 0 to 3, so NotAvailable is the default.
 */
namespace Lansavik.Hardware
{
    public enum AcquisitionDataStatus
    {
        NotAvailable,
        Valid,
        Lost,
        NoSignal
    }
}
