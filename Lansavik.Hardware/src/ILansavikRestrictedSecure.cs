using System;

namespace Lansavik.Hardware
{
    /// <summary>
    /// Sets the secure mode with a Boolean and a password String; GetSecureMode returns a Boolean.
    /// </summary>
    public interface ILansavikRestrictedSecure
    {
        void SetSecureMode(Boolean secureMode, String password);

        Boolean GetSecureMode();
    }
}
