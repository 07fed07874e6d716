namespace Lansavik.Communication
{
    /// <summary>
    /// First byte of every application reply. Any other value is an error code that the reply
    /// explains after it.
    /// </summary>
    public enum ModuleStatus
    {
        Ok = 0,
    }
}
