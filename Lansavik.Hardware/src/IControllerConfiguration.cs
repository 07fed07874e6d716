/*
 * Holds a ModuleInformationBase next to an untyped internal object; both are read-only here and
 * are replaced together through SetInformation.
 */
using System;

namespace Lansavik.Hardware
{
    public interface IControllerConfiguration
    {
        ModuleInformationBase Information { get; }

        Object InternalInformation { get; }

        void SetInformation(ModuleInformationBase information, Object internalInformation);

        /// <summary>
        /// The analog output control is typed as Object, so callers must cast it.
        /// </summary>
        Object GetAnalogOutputControl(int channelNumber);

        void SetAnalogOutputControl(int channelNumber, Object value);
    }
}
