/*
 * Technology kinds numbered by position, from Unknown 0 through FPI_Maya 3.
 */
namespace Lansavik.Hardware
{
    public enum TechnologyType
    {
        Unknown,
        FPI,
        GAAS,
        FPI_Maya
    }
}
