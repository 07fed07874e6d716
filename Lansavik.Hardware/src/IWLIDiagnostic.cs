/*
 * Same shape as IDiagnostic, but returning WLIDiagnosticBase objects instead of strings.
 */
namespace Lansavik.Hardware
{
    public interface IWLIDiagnostic
    {
        WLIDiagnosticBase Diagnostic(int channelNumber);

        WLIDiagnosticBase Diagnostic(int channelNumber, bool QFactor);
    }
}
