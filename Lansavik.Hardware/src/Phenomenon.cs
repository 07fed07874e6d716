namespace Lansavik.Hardware
{
    /// <summary>
    /// Visible to COM with implicit values up to Custom = 14, after which the values are set
    /// explicitly, so adding or reordering members before Custom shifts the numbers.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum Phenomenon
    {
        Unknown,
        Pressure,
        Temperature,
        Constraint,
        Distance,
        Refraction,
        Force,
        Angle,
        Weight,
        Current,
        Magnetic,
        Humidity,
        Acceleration,
        Internal,
        Custom,
        GaugePressure = 15,
        DifferentialPressure = 16,
        ChemicalConcentration = 17,
        Release = 18
    }
}
