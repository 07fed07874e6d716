/*
 * Enumerates three ways a length can fail to match what was expected.
 */
namespace Lansavik.Communication
{
    public enum LengthState
    {
        TooLong = 0,

        TooShort = 1,

        Different = 2,
    }
}
