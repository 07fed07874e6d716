using System;

namespace Lansavik.Hardware
{
    /// <summary>
    /// Signal views for each channel: two Int32 arrays, Raw and PreFilter, and a full WLISignal.
    /// </summary>
    public interface ILansavikRestrictedWLISignal
    {
        Int32[] Raw(int channelNumber);

        Int32[] PreFilter(int channelNumber);

        WLISignal Complete(int channelNumber);
    }
}
