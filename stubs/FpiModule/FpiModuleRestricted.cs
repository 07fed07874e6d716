using System;
using Lansavik.Communication;
using Lansavik.Hardware;
using Lansavik.Hardware.Fpi;

namespace FpiModule
{
    public partial class FpiModuleServer
    {
        // Writes the data of the reply (after the status); false = command not supported.
        bool ExecuteRestricted(byte command, InputBuffer q, OutputBuffer r)
        {
            switch ((Command)command)
            {
                default:
                    return false;
            }
        }
    }
}
