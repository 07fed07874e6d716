/*
 * Delegate type for IAcquisitionController's AcquisitionError event, passing the sender and an
 * AcquisitionErrorEventArgs.
 */
namespace Lansavik.Hardware
{
    public delegate void AcquisitionErrorEventHandler(object sender, AcquisitionErrorEventArgs e);
}
