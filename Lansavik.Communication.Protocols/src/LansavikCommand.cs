/*
 * Assigns numeric codes to an internal set of command names.
 */
namespace Lansavik.Communication.Protocols
{
    enum LansavikCommand
    {
        Application = 0,
        GetSerialNumber,
        SetAddress,
        SetTokenRing,
        /// <summary>
        /// Members above take 0 through 3 implicitly, so 4 has no name.
        /// </summary>
        ResetAddress = 5,
    }
}
