namespace Lansavik.Hardware
{
    /// <summary>
    /// Absolute is 0, the default value.
    /// </summary>
    public enum MonitoringType
    {
        Absolute,
        Nulling,
        Offset
    }
}
