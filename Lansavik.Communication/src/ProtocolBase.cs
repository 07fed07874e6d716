using System;
using System.Collections.Generic;
using Lansavik.Hardware;

namespace Lansavik.Communication
{
    /// <summary>
    /// Base class for a bus protocol running over a physical port. Derived classes implement
    /// framing, discovery and addressing.
    /// </summary>
    public abstract class ProtocolBase
    {
        protected PhysicalPortBase port;

        #region "  Variables  "

        private ProtocolConfigurationBase configuration;

        #endregion

        #region "  Variables  "

        /// <summary>
        /// Maps serial numbers to module addresses. Derived classes fill it during enumeration or
        /// addressing.
        /// </summary>
        protected Dictionary<string, AddressBase> addresses = new Dictionary<string, AddressBase>();

        /// <summary>
        /// A lock object that derived classes can use to keep one exchange on the port at a time.
        /// </summary>
        protected object syncProtocol = new object();

        #endregion

        #region "  Construction  "

        public ProtocolBase(ProtocolConfigurationBase configuration, PhysicalPortBase port)
        {
            this.configuration = configuration;
            this.port = port;
        }

        #endregion

        #region "  Methods  "

        public abstract byte[] SendAndReceive(AddressBase destination, byte[] message, int length);

        /// <summary>
        /// Use to send and receive data with module in different ways.
        /// </summary>
        /// <param name="destination">A AddressBase that contains the module address.</param>
        /// <param name="message">A byte array with a message to be sent.</param>
        /// <param name="length">Number of bytes of message to send.</param>
        /// <param name="receiveTimeout">Maximum time in miliseconds to wait for an answer.</param>
        /// <returns></returns>
        public abstract byte[] SendAndReceive(AddressBase destination, byte[] message, int length, int receiveTimeout);

        /// <summary>
        /// Discovers the modules in the physical port after the open event.
        /// </summary>
        public abstract List<Module> Enumerate();

        /// <summary>
        /// As the default address for all modules comes from factory with the default address, this method can be used to give different addresses for each module.
        /// </summary>
        /// <param name="serialNumber">The serial number of module.</param>
        /// <param name="newAddress">The new address for module.</param>
        public abstract void SetModuleAddress(string serialNumber, AddressBase newAddress);

        /// <summary>
        /// As the default address for all modules comes from factory with the default address, this method can be used to give different addresses for each module.
        /// </summary>
        /// <param name="serialNumberList">A array with the serial number of modules that should have a new address.</param>
        public abstract List<Module> SetModulesAddresses(string[] serialNumberList);

        public abstract void Send(byte[] message, int offset, int count);

        public abstract byte[] Receive();

        #endregion

        public ProtocolConfigurationBase Configuration
        {
            get { return this.configuration; }
        }

        public PhysicalPortBase Port
        {
            get { return this.port; }
        }

        public AddressBase GetAddress(string serialNumber)
        {
            // Throws KeyNotFoundException for a serial number that has not been registered.
            return this.addresses[serialNumber];
        }

        public virtual Module GetModuleInformation(AddressBase moduleAddress)
        {
            // Protocols that can query module information must override this.
            throw new NotImplementedException();
        }
    }
}
