/*
 * COM-visible catalogue of measurement units across many phenomena; nothing in the enum ties a
 * unit to a Phenomenon.
 */
namespace Lansavik.Hardware
{
    /// <summary>
    /// Visible to COM with implicit values from Unknown = 0 up to CavityNanometer = 46, after which
    /// the values are set explicitly.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum Unit
    {
        Unknown,
        KiloPascal,
        Bar,
        Atmosphere,
        MmHg,
        Torr,
        MmH20,
        Psi,
        Kelvin,
        Celsius,
        Fahrenheit,
        MicroStrain,
        Pourcent,
        PartsPerMillion,
        Millimeter,
        Micrometer,
        Nanometer,
        Inch,
        Mile,
        Meter,
        MilliAmpere,
        RefractiveIndex,
        Newton,
        Dyne,
        KilogrammeForce,
        OunceForce,
        PoundForce,
        Degree,
        Radian,
        Grade,
        Minute,
        Second,
        AngularMil,
        Gramme,
        Ounce,
        Pound,
        Ampere,
        CapacityPerSecond,
        Tesla,
        Gauss,
        Gamma,
        PourcentRelativeHumidity,
        MeterPerSecondSquared,
        G,
        FootPerSecondSquared,
        /// <summary>
        /// Unit.Pixel is 45 while UnitType.Pixel is 0, so the two enums cannot be converted by
        /// casting the number.
        /// </summary>
        Pixel,
        CavityNanometer,
        /// <summary>
        /// No member has the value 47, so casting 47 to Unit gives an unnamed value.
        /// </summary>
        CompensatedCavityNanometer = 48,
        Arbitrary = 49,
        Picometer = 50,
        ADC = 51,
        MilliVolt = 52,
        Brix = 53
    }
}
