/*
 * Represents one registered bus port: the physical port, the protocol bound to it, the combined
 * configuration and the modules found on it. The module list is replaced as a whole by Enumerate
 * or SetModulesAddress, and each sorts the result by serial number. Closing disposes every module
 * controller first and then closes the physical port.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using Lansavik.Communication;

namespace Lansavik.Hardware.BusManager
{
    class Port : IDisposable
    {
        #region Private Fields
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PortConfiguration configuration;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<Module> modules;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PhysicalPortBase physicalPort;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ProtocolBase protocol;

        /// <summary>
        /// This lock is taken only by FindSerialNumber's scan.
        /// </summary>
        private object pThreadLocking = new object();
        #endregion

        #region Public (and Protected) Constructor
        public Port()
        {}

        public Port(PhysicalPortBase physicalPort, ProtocolBase protocol)
        {
            // The configuration is built from the two objects' own configurations, so equality
            // checks in Ports compare what the port was constructed with.
            this.configuration = new PortConfiguration(physicalPort.Configuration, protocol.Configuration);
            this.physicalPort = physicalPort;
            this.protocol = protocol;
            // The list starts empty, so module lookups find nothing until the port is enumerated.
            this.modules = new List<Module>();
        }
        #endregion

        #region Public Methods

        public PhysicalPortBase PhysicalPort
        {
            get { return physicalPort; }
        }

        public ProtocolBase Protocol
        {
            get { return protocol; }
        }

        public PortConfiguration Configuration
        {
            get
            {       
                return configuration;
            }
        }

        public List<Module> Modules
        {
            get { return modules; }
        }


        public void Enumerate()
        {
            // Sorting uses the default string comparison, which works character by character, so
            // serials "A9" and "A10" come out as "A10", "A9".
            modules = protocol.Enumerate().OrderBy(m => m.SerialNumber).ToList();
        }

        public void SetModulesAddress(string[] serialNumberList)
        {
            // The protocol returns the modules after addressing them, and the list is sorted the
            // same way as in Enumerate.
            modules = protocol.SetModulesAddresses(serialNumberList).OrderBy(m => m.SerialNumber).ToList();
        }

        public Module FindSerialNumber(string serialNumber)
        {
            Module module = null;
            lock (pThreadLocking)
            {
                foreach (Module pModule in modules)
                {
                    if (pModule.SerialNumber == serialNumber)
                    {
                        module = pModule;
                        break;
                    }
                }
            }

            return module;
        }

        #endregion

        #region IDisposable Members

        public void Close()
        {
            this.Dispose();
        }

        #region IDisposable Members

        private bool disposed;

        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// Controllers are disposed before the physical port closes. The flag makes repeated calls
        /// do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    foreach (Module module in modules)
                    {
                        IDisposable disposable = module.Controller as IDisposable;
                        if (disposable != null)
                            disposable.Dispose();
                    }

                    PhysicalPort.Close();
                }
            }

            this.disposed = true;
        }

        #endregion

        #endregion
    }
}
