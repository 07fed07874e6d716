namespace Lansavik.Hardware
{
    /// <summary>
    /// Visible to COM with implicit values up to SignalDetect = 4, after which the values are set
    /// explicitly, so reordering the first members changes the numbers that COM clients see.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum AlgorithmType
    {
        Unknown,
        CoefV1,
        OldStyle,
        SqrtPolynomialRegression,
        SignalDetect,
        FullSpectrum = 5,
        WSQ = 6,
        Temperature = 7,
        SpectrumRawPeak = 8,
        Polynomial = 9,
        PolynomialWindow = 10
    }
}
