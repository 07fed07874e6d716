/*
 * Parses doubles in invariant culture after replacing commas with dots, so "1,5" and "1.5" both
 * parse.
 */
using System;
using System.Globalization;

namespace Lansavik.Controls.SensorConfiguration
{
    public static class cTools
    {
        public static bool DoubleTryParse(string value, out double result)
        {
            return double.TryParse(value.Replace(",", "."), NumberStyles.Float, NumberFormatInfo.InvariantInfo, out result);
        }
    }
}
