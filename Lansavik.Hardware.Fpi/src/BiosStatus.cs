namespace Lansavik.Hardware.Fpi
{
    /// <summary>
    /// Values of BiosStatusInformation.Status.
    /// </summary>
    public static class BiosStatus
    {
        public const short No = 0;
        public const short Yes = 1;
    }

    /// <summary>
    /// Status values a module's reply may carry besides success.
    /// </summary>
    public static class MessageStatus
    {
        /// <summary>
        /// The module is still working on the command: ask again.
        /// </summary>
        public const int CommandPending = 14;
    }
}
