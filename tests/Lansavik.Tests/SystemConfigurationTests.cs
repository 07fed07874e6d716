/*
 * Copies racks and monitor channels through BinaryRoundTrip and checks what survives. A rack keeps
 * its name, number and modules, which can be found again by serial and model, while a module's
 * Controller comes back null. A channel keeps its identity, display and rate settings and
 * Selected, but OnError comes back false.
 */
using Lansavik.Applications.Evolution;
using Lansavik.Communication;
using Lansavik.Hardware.SystemConfiguration;
using Xunit;

namespace Lansavik.Tests
{
    public class SystemConfigurationTests
    {
        [Fact]
        public void RacksAndMonitorChannelsSurviveBinaryRoundTrip()
        {
            // Controller is set to a plain object, so the copy shows that it is not carried over.
            Module module = new Module("M-42", "FPI-HR") { Controller = new object() };
            Rack rack = new Rack { Name = "Rack A", Number = 1 };
            rack.Modules.Add(module);
            Racks racks = new Racks { rack };

            Racks racksBack = BinaryRoundTrip.Copy(racks);
            Rack rackBack = Assert.Single(racksBack);
            Assert.Equal("Rack A", rackBack.Name);
            Assert.Equal(1, rackBack.Number);
            // A new Module with the same serial and model is found, so FindModule matches by value
            // and not by reference.
            Assert.True(racksBack.FindModule(new Module("M-42", "FPI-HR")));
            Assert.Null(rackBack.FindModule("M-42").Controller);

            MonitorChannels channels = new MonitorChannels();
            // Adds channel 2 of this module; the channel takes its serial and module name from the
            // module and its rack name from the rack.
            channels.Add(rack, module, 2);
            MonitorChannel channel = channels[0];
            channel.Unit = "kPa";
            channel.StringFormat = "0.000";
            channel.Rate = 250;
            channel.LowPassFilter = 10;
            channel.Selected = true;
            channel.OnError = true;

            MonitorChannel back = Assert.Single(BinaryRoundTrip.Copy(channels));
            Assert.Equal("M-42", back.SerialNumber);
            Assert.Equal(2, back.ChannelNumber);
            Assert.Equal("Rack A", back.RackName);
            Assert.Equal("M-42", back.ModuleName);
            Assert.Equal("kPa", back.Unit);
            Assert.Equal("0.000", back.StringFormat);
            Assert.Equal(250.0, back.Rate);
            Assert.Equal(10.0, back.LowPassFilter);
            Assert.True(back.Selected);
            // OnError was set true above, but the copy does not keep it.
            Assert.False(back.OnError);
        }
    }
}
