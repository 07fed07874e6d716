using System;

namespace Lansavik.Hardware
{
    /// <summary>
    /// Supplies a password as a String, which SetSecureMode in ILansavikRestrictedSecure also
    /// takes.
    /// </summary>
    public interface ILansavikRestrictedSecurity
    {
        String GetSecurePassword();
    }
}
