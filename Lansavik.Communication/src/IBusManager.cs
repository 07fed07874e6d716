/*
 * Declares what a bus manager offers: adding and removing port configurations, enumerating a port
 * and reading its modules, assigning module addresses by serial number, finding a module's port,
 * and creating controllers and dialog forms for modules.
 */
using System.Windows.Forms;
using Lansavik.Hardware; 

namespace Lansavik.Communication
{
    public interface IBusManager
    {
        void AddPort(PortConfiguration portConfiguration);

        void RemovePort(PortConfiguration portConfiguration);

        void RemoveAllPorts();

        void Enumerate(PortConfiguration portConfiguration);

        void CreateController(Module module);

        Module[] GetModules(PortConfiguration portConfiguration);

        void SetModulesAddress(PortConfiguration port, string[] serialNumberList);

        PortConfiguration[] Ports { get; }

        PortConfiguration FindPort(Module module);

        Form CreateDialog(Module module);
    }
}
