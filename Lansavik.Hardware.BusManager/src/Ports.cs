/*
 * Holds the registered ports as a list and adds lookup by name, by full configuration or by
 * module, plus removal that closes ports. Each method takes the list's own lock. BusManager calls
 * these methods while already holding its own lock, and wherever both locks are taken,
 * BusManager's is the outer one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lansavik.Communication;

namespace Lansavik.Hardware.BusManager
{
    class Ports : List<Port>
    {
        #region Private Fields
        object pThreadLocking = new object();
        #endregion

        #region Public Constructor
        public Ports()
        {}

        #endregion

        #region Public Methods
        public Port FindName(string name)
        {
            Port portFound = null;
            lock (pThreadLocking)
            {
                foreach (Port portInfo in this)
                {
                    // The loop has no break, so with duplicate names the last match is returned,
                    // or null when none matches.
                    if (portInfo.PhysicalPort.Configuration.Name == name)
                        portFound = portInfo;
                }
            }

            return portFound;
        }

        public Port FindPort(PortConfiguration configuration)
        {
            Port portFound = null;
            lock (pThreadLocking)
            {
                foreach (Port port in this)
                {
                    // The first port whose configuration equals the argument wins, and null is
                    // returned when none does.
                    if (port.Configuration.Equals(configuration))
                    {
                        portFound = port;
                        break;
                    }
                }
            }

            return portFound;
        }

        public PortConfiguration FindModule(Module module)
        {
            PortConfiguration portConfiguration = null;
            lock (pThreadLocking)
            {
                foreach (Port port in this)
                {
                    foreach (Module pModule in port.Modules)
                    {
                        // Uses Module.Equals. The check after the inner loop stops the outer loop
                        // at the first port holding the module.
                        if (pModule.Equals(module))
                        {
                            portConfiguration = port.Configuration;
                            break;
                        }
                    }

                    if (portConfiguration != null)
                        break;
                }
            }

            return portConfiguration;
        }

        public void Remove(PortConfiguration portConfiguration)
        {
            Port port;

            lock (pThreadLocking)
            {
                // FindPort takes the same lock again. Monitor locks are reentrant, so the same
                // thread does not block on it.
                port = FindPort(portConfiguration);

                if (port != null)
                {
                    // Because the argument is a Port, this resolves to List<Port>.Remove and does
                    // not call this method again.
                    this.Remove(port);

                    port.Close();

                    // Port.Close has already closed the physical port, and it is closed again
                    // here.
                    port.PhysicalPort.Close();
                }
            }
        }

        public void RemoveAllPorts()
        {
            lock (pThreadLocking)
            {
                foreach (Port port in this)
                {
                    // If any Close throws, Clear is not reached and the list keeps all its ports.
                    port.Close();

                    port.PhysicalPort.Close();
                }

                this.Clear();
            }
        }

        public PortConfiguration[] GetPorts()
        {
            List<PortConfiguration> list = new List<PortConfiguration>();

            lock (pThreadLocking)
            {
                foreach (Port port in this)
                    list.Add(port.Configuration);
            }

            return list.ToArray();
        }

        public Module[] GetModules(PortConfiguration portConfiguration)
        {
            List<Module> list = new List<Module>();
            Port portFound;
            lock (pThreadLocking)
            {
                portFound = FindPort(portConfiguration);
                if (portFound != null)
                    foreach (Module module in portFound.Modules)
                       list.Add(module);
            }

            // Sorting runs on the copied list after the lock is released. An unknown configuration
            // yields an empty array.
            list = list.OrderBy(m => m.SerialNumber).ToList();

            return list.ToArray();
        }
        #endregion
    }
}
