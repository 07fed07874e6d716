namespace Lansavik.Hardware
{
    /// <summary>
    /// Base class for all data acquisition hardware objects.
    /// </summary>
    internal class AcquisitionBase
    {
    }
}
