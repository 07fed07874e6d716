/*
 * Basic module contract: a settable ModuleInformationBase, offset and unit setters for each
 * channel, and a Boolean Ping.
 */
using System;

namespace Lansavik.Hardware
{
    public interface IController
    {
        ModuleInformationBase Information { get; set; }

        void SetOffset(int channelNumber, Double offset);

        /// <summary>
        /// This overload adds a UnitType and a second double, lowLevelOffset.
        /// </summary>
        void SetOffset(int channelNumber, Double offset, UnitType lowLevelOffsetUnitType, double lowLevelOffset);

        void SetUnit(int channelNumber, Phenomenon phenomenon, Unit unit);

        Boolean Ping();
    }
}
