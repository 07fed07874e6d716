/*
 * Returns one pressure reading as a Double, with no channel number, unlike ITemperature.
 */
using System;

namespace Lansavik.Hardware
{
    public interface IPressure
    {
        Double GetPressure();
    }
}
