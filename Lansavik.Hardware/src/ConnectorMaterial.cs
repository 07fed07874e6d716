/*
 * COM-visible material list where Unknown is 0, the default value.
 */
namespace Lansavik.Hardware
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum ConnectorMaterial
    {
        Unknown,
        Plastic,
        Metal,
        Ceramic
    }
}
