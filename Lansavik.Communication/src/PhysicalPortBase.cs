using System;

namespace Lansavik.Communication
{
    /// <summary>
    /// Base class for a physical transport. It holds the configuration the port was created with
    /// and raises events on received data and on a change of communication mode.
    /// </summary>
    public abstract class PhysicalPortBase
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private PhysicalPortConfigurationBase configuration;

        private eCommunicationMode commMode;

        /// <summary>
        /// Indicate if port is open.
        /// </summary>
        public abstract bool IsOpen { get; }

        /// <summary>
        /// Open physical port if it is closed.
        /// </summary>
        public abstract void Open();

        /// <summary>
        /// Close physical port if it is not closed yet.
        /// </summary>
        public abstract void Close();

        /// <summary>
        /// Send a message throught the physical port as a byte array.
        /// </summary>
        /// <param name="message">The array to get the bytes from.</param>
        /// <param name="offset">The offset of array to start get bytes from.</param>
        /// <param name="count">The number of bytes to send.</param>
        public abstract void Send(byte[] message, int offset, int count);

        /// <summary>
        /// Probes the port for available data.
        /// </summary>
        /// <param name="buffer">The array to place the read bytes.</param>
        /// <param name="offset">The offset of buffer to place the data.</param>
        /// <param name="count">The number of bytes to read.</param>
        public abstract int Receive(byte[] buffer, int offset, int count);

        /// <summary>
        /// Get the number of received bytes.
        /// </summary>
        public abstract int ReceivedBytes { get; }

        /// <summary>
        /// Clears the port received buffer.
        /// </summary>
        public abstract void Clear();

        public PhysicalPortBase(PhysicalPortConfigurationBase configuration)
        {
            this.configuration = configuration;

            // A new port always starts in Normal mode.
            commMode = eCommunicationMode.Normal;
        }

        /// <summary>
        /// Physical port configuration.
        /// </summary>
        public PhysicalPortConfigurationBase Configuration
        {
            get { return configuration; }
            // Only derived ports may replace the configuration, for example after reconfiguring
            // the port.
            protected set { configuration = value; }
        }

        public virtual eCommunicationMode CommunicationMode
        {
            get { return this.commMode; }
            set
            {
                // The event fires only on a real change. Setting the same mode again is silent.
                if (this.commMode != value)
                {
                    this.commMode = value;
                    OnCommunicationModeChanged(this, new EventArgs());
                }
            }
        }

        #region Events

        public event EventHandler DataReceived;

        public event EventHandler CommunicationModeChanged;

        /// <summary>
        /// The handler field is tested and invoked in two separate reads. A handler removed on
        /// another thread between them can cause a NullReferenceException.
        /// </summary>
        protected void OnDataReceived(object sender, EventArgs e)
        {
            if (DataReceived != null)
                DataReceived(sender, e);
        }

        protected void OnCommunicationModeChanged(object sender, EventArgs e)
        {
            if (CommunicationModeChanged != null)
                CommunicationModeChanged(sender, e);
        }

        #endregion
    }
}
