namespace Lansavik.Hardware.Fpi
{
    /// <summary>
    /// The module's front LED, sent as one byte.
    /// </summary>
    public enum LedStyle
    {
        LargeLed = 0,
    }
}
