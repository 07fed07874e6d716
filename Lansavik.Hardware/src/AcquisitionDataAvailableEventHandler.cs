/*
 * Delegate type for IAcquisitionController's AcquisitionDataAvailable event, passing the sender
 * and an AcquisitionDataAvailableEventArgs.
 */
namespace Lansavik.Hardware
{
    public delegate void AcquisitionDataAvailableEventHandler(object sender, AcquisitionDataAvailableEventArgs e);
}
