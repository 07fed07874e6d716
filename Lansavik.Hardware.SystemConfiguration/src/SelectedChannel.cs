/*
 * Groups a rack, a module, a channel number and, for calculated channels, an optional rate into
 * one object that is passed between components.
 */
using System;
using Lansavik.Communication;

namespace Lansavik.Hardware.SystemConfiguration
{
    /// <summary>
    /// Used to carry channel information between components (not
    /// to be saved and restored)
    /// </summary>
    public class SelectedChannel
    {
        public Module Module
        {
            get { return module; }
            set { module = value; }
        }
        public Rack Rack
        {
            get { return rack; }
            set { rack = value; }
        }
        public int ChannelNumber
        {
            get { return channelNumber; }
            set { channelNumber = value; }
        }

        public bool IsCalculatedChannel { get; set; }

        /// <summary>
        /// Null when no rate has been set, whatever IsCalculatedChannel holds.
        /// </summary>
        public Nullable<double> CalculatedRate { get; set; }

        private int channelNumber;
        private Rack rack;
        private Module module;
    }
}
