/*
 * Keeps the single shared registry of open bus ports and the module controllers created on them.
 * AddPort builds the physical-port and protocol objects by reflection from attributes on the
 * configuration types, then opens the port and stores it in a Ports list. Later calls find that
 * port by its full configuration. A port must be enumerated or have its addresses set before its
 * modules can be listed or given controllers. Every access to the list goes through
 * pThreadLocking, but the bus work itself runs after the lock is released.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using Lansavik.Communication;
using Lansavik.Controls.Fpi;
using Lansavik.Hardware.Fpi;

namespace Lansavik.Hardware.BusManager
{
    public class BusManager : MarshalByRefObject, IBusManager, IDisposable
    {
        #region Private Fields
        private Dictionary<string, Type> protocols = new Dictionary<string, Type>();

        private Dictionary<string, Type> physicalPortTemplates = new Dictionary<string, Type>();

        /// <summary>
        /// Created once when the type is initialised. The constructor is private, so GetServer
        /// always hands out this one instance.
        /// </summary>
        static BusManager server = new BusManager();

        /// <summary>
        /// Guards the ports list for every member that locks it. Ports also has its own lock, and
        /// it is always taken inside this one.
        /// </summary>
        private object pThreadLocking = new object();

        private Ports ports = new Ports();
        #endregion

        #region Private Constructor
        private BusManager()
        {}
        #endregion

        #region Public Methods
        public static BusManager GetServer()
        {
            return server;
        }

        #endregion

        #region IBusManager Members

        public PortConfiguration[] Ports
        {
            get
            {
                List<PortConfiguration> list = new List<PortConfiguration>();
                // Callers receive clones built under the lock, not the configuration instances the
                // stored ports keep.
                lock (pThreadLocking)
                {
                    foreach (Port port in ports)
                        list.Add((PortConfiguration)port.Configuration.Clone());
                }

                return list.ToArray();
            }
        }

        public PortConfiguration FindPort(Module module)
        {
            if (module == null)
                throw new ArgumentNullException("module");

            PortConfiguration pc;
            lock (pThreadLocking)
            {
                pc = ports.FindModule(module);
            }

            return pc;
        }

        public void AddPort(PortConfiguration portConfiguration)
        {
            Port portFound;

            lock (pThreadLocking)
            {
                // Ports are matched by physical port name. The lock covers only this lookup, so
                // creation and opening below run unlocked and the lock is taken again to add.
                portFound = ports.FindName(portConfiguration.PhysicalPort.Name);
            }

            if (portFound == null)
            {
                PhysicalPortBase physicalPort = null;

                // The physical-port class comes from the PortTypeAttribute on the configuration's
                // runtime type, inherited attributes included. Zero or several such attributes
                // give an ArgumentException.
                PortTypeAttribute[] portAttributes = (PortTypeAttribute[])portConfiguration.PhysicalPort.GetType().
                                                                        GetCustomAttributes(typeof(PortTypeAttribute), true);
                if (portAttributes.Length != 1)
                    throw new ArgumentException("PortTypeAttribute not found.", "portConfiguration");

                // The chosen type needs a constructor taking one argument, which receives a clone
                // of the caller's physical-port configuration.
                physicalPort = (PhysicalPortBase)Activator.CreateInstance(portAttributes[0].Type, new object[]{portConfiguration.PhysicalPort.Clone()});
                if (physicalPort == null)
                    throw new Exception("Creation physical port error.");
                

                ProtocolBase protocol = null;

                // The protocol is found the same way. Its constructor gets a cloned protocol
                // configuration and the physical port just built, so it talks through that
                // instance.
                ProtocolTypeAttribute[] prAttributes = (ProtocolTypeAttribute[])portConfiguration.Protocol.GetType().
                                                                                     GetCustomAttributes(typeof(ProtocolTypeAttribute), true);

                if (prAttributes.Length != 1)
                    throw new ArgumentException("ProtocolTypeAttribute not found.", "protocolConfiguration");

                protocol = (ProtocolBase)Activator.CreateInstance(prAttributes[0].Type, 
                                                                  new object[]{portConfiguration.Protocol.Clone(), physicalPort});

                if (protocol == null)
                    throw new Exception("Impossible to create protocol instance.");

                // The port is opened before it is registered. If Open throws, the list is left
                // unchanged.
                physicalPort.Open();

                lock (pThreadLocking)
                {
                    ports.Add(new Port(physicalPort, protocol));
                }
            }
            else
            {
                // For a name already registered, the call does nothing only when both the physical
                // and protocol configurations equal the stored ones. Otherwise it throws, so one
                // physical port never carries two configurations.
                if (!portFound.PhysicalPort.Configuration.Equals(portConfiguration.PhysicalPort))
                    throw new ArgumentException("Physical port used with other configuration.", "physicalPort");

                if (!portFound.Protocol.Configuration.Equals(portConfiguration.Protocol))
                    throw new ArgumentException("Physical port used with other protocol type.", "protocolType");
            }
        }

        public void RemovePort(PortConfiguration portConfiguration)
        {
            lock (pThreadLocking)
            {
                ports.Remove(portConfiguration);
            }

            // Runs after the lock is released, so finalizers of objects dropped by the removal
            // have run before the call returns.
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        public void RemoveAllPorts()
        {
            lock (pThreadLocking)
            {
                ports.RemoveAllPorts();
            }

            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        public Module[] GetModules(PortConfiguration portConfiguration)
        {
            if (portConfiguration == null)
                throw new ArgumentNullException("portConfiguration");
            
            Module[] modules;
            lock (pThreadLocking)
            {
                modules = ports.GetModules(portConfiguration);
            }

            return modules;
        }

        public void Enumerate(PortConfiguration portConfiguration)
        {
            Port portFound;
            lock (pThreadLocking)
            {
                 // Lookup uses full configuration equality. Enumerate then talks to the bus
                 // without holding the manager lock and replaces that port's module list.
                 portFound = ports.FindPort(portConfiguration);
            }

            if (portFound == null)
                throw new ArgumentException("Port not exist.", "portConfiguration");

            portFound.Enumerate();
        }

        public void SetModulesAddress(PortConfiguration portConfiguration, string[] serialNumberList)
        {            
            Port portFound;

            lock (pThreadLocking)
            {
                portFound = ports.FindPort(portConfiguration);
            }

            if (portFound == null)
                throw new ArgumentException("Port not exist.", "portConfiguration");

            // Same lookup as Enumerate. The port's module list is replaced by what the protocol
            // returns for these serial numbers.
            portFound.SetModulesAddress(serialNumberList);
        }

        /// <summary>
        /// This disposes the module's controller when it is disposable. The controller
        /// reference is then cleared in every case.
        /// </summary>
        public void DisposeController(Module module)
        {           
            IDisposable d = module.Controller as IDisposable;
            if (d != null)
                d.Dispose();

            module.Controller = null;
        }

        public Form CreateDialog(Module module)
        {
            // A null module and a module without a controller are both reported as an
            // ArgumentNullException for "module".
            if (module == null || module.Controller == null)
                throw new ArgumentNullException("module");

            try
            {
                return new frmInformation(module.Controller);
            }
            catch (Exception exc)
            {
                // Any failure building the dialog is rethrown with the module's serial number and
                // model attached, keeping the cause as inner exception.
                throw new Exception("Error with CreateDialog of module - SN:" + module.SerialNumber + ", Model:" + module.MarketingModel, exc);
            }
        }

        public void CreateController(Module module)
        {
            
            // The caller's controller is released first, so below only Copy can give the caller's
            // module a controller again.
            DisposeController(module);

            Module moduleFound = null;
            Port portFound = null;

            lock (pThreadLocking)
            {
                foreach (Port port in ports)
                {
                    foreach (Module listModule in port.Modules)
                    {
                        // Modules match by serial number only. The break leaves just the inner
                        // loop, so a match on a later port replaces an earlier one.
                        if (listModule.SerialNumber == module.SerialNumber)
                        {
                            moduleFound = listModule;
                            portFound = port;
                            break;
                        }
                    }
                }
            }

            if (moduleFound != null)
            {
                // A controller is created only once per registered module and then reused. Its
                // address comes from the port's protocol for that serial number, and a failure is
                // stored in Error rather than thrown.
                if (moduleFound.Controller == null)
                {
                    try
                    {
                        moduleFound.Controller = Controller.CreateController(portFound.Protocol, portFound.Protocol.GetAddress(moduleFound.SerialNumber));
                    }
                    catch (Exception exc)
                    {
                        moduleFound.Error = exc;
                    }
                }

                module.Copy(moduleFound);
            }

            if (module.Controller == null)
            {
                lock (pThreadLocking)
                {
                    // With no earlier error and no port listing the module, the error is "Module
                    // not detected." Otherwise the earlier Error, possibly null, is wrapped as the
                    // inner exception.
                    if (module.Error == null && ports.FindModule(module) == null)
                        module.Error = new Exception("Module not detected.");
                    else
                        module.Error = new Exception("Impossible to create controller with module.", module.Error);
                }
            }
        }

        #endregion

        #region IDisposable Members
        private bool disposed;
        public void Close()
        {
            this.Dispose();
        }

        public void Dispose()
        {
            this.Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Each port's Close disposes its module controllers and closes its physical port. The
            // flag makes any later call do nothing.
            if (!this.disposed)
            {
                if (disposing)
                {
                    foreach (Port port in ports)
                        port.Close();
                }
            }

            this.disposed = true;
        }
        #endregion
    }
}
