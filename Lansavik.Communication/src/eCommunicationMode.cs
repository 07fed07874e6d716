namespace Lansavik.Communication
{
    /// <summary>
    /// Passed to ports through PhysicalPortBase.CommunicationMode. Changing it raises
    /// CommunicationModeChanged.
    /// </summary>
    public enum eCommunicationMode
    {
        /// <summary>
        /// Use to send and receive data with different modes.
        /// </summary>
        Normal = 0,

        /// <summary>
        /// Use to bios communication. It does not matter if show or not a message on screen.
        /// </summary>
        Bios = 1,
    }
}
