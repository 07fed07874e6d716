/*
 * Returns a diagnostic String for each channel, with an overload that takes a QFactor flag.
 */
using System;

namespace Lansavik.Hardware
{
    public interface IDiagnostic
    {
        String Diagnostic(int channelNumber);
        String Diagnostic(int channelNumber, bool QFactor);
    }
}
