namespace Lansavik.Hardware
{
    using System;

    /// <summary>
    /// Specifies error, module and channel information for the events raised when an acquisition error occurs.
    /// </summary>
    public class AcquisitionErrorEventArgs : EventArgs
    {
        /// <summary>
        /// Holds the exception behind the notification; nothing here requires it to be set, so
        /// handlers may see null.
        /// </summary>
        private Exception error;
        public Exception Error
        {
            get { return error; }
            set { error = value; }
        }

        /// <summary>
        /// Serial number and channel number mirror the fields of the data-available event args.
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
