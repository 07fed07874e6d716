/*
 * Reads a Double temperature for the given channel number.
 */
using System;

namespace Lansavik.Hardware
{
    public interface ITemperature
    {
        Double GetTemperature(int channelNumber);
    }
}
