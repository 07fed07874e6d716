namespace Lansavik.Hardware
{
    using System;

    /// <summary>
    /// Specifies module and channel information for the events raised when a measurement sample is available.
    /// </summary>
    public class AcquisitionDataAvailableEventArgs : EventArgs
    {
        /// <summary>
        /// Plain field with no validation; the event args carry no constructor, so the serial
        /// number stays null until a handler's sender sets it.
        /// </summary>
        private string moduleSerialNumber;
        public string ModuleSerialNumber
        {
            get { return moduleSerialNumber; }
            set { moduleSerialNumber = value; }
        }

        private int channelNumber;
        public int ChannelNumber
        {
            get { return channelNumber; }
            set { channelNumber = value; }
        }
    }
}
