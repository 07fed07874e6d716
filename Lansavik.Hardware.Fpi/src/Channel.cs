/*
 * Wraps one channel entry of a ModuleInformation and serializes access to it and to the
 * RawController by locking a caller-supplied object. Fixed settings come from the cached
 * ChannelInformation. Unit, offset and measurement are read live from the device on every call.
 * Connector, Fiber, Sensor and the rate lists are handed out as clones. The Information setter
 * sends each group of settings to the device before copying it into the cache, so an exception
 * from a device call leaves that group and every later group unchanged in the cache.
 */
using System;

namespace Lansavik.Hardware.Fpi
{
    public class Channel
    {
        /// <summary>
        /// Lock object owned by the caller; channels built with the same object serialize their
        /// cache and device access against each other.
        /// </summary>
        private object syncController;
        private RawController module;
        private ModuleInformation information;
        private ChannelInformation channel;

        public Channel(object syncController, int index, ModuleInformation information, RawController module)
        {
            this.syncController = syncController;
            // index is a position in information.Channels, not necessarily the channel Number. The
            // entry must be a ChannelInformation or the cast throws.
            this.channel = (ChannelInformation)information.Channels[index];
            this.information = information;
            this.module = module;
        }

        public int Number
        {
            get
            {
                lock (this.syncController)
                {
                    return this.channel.Number;
                }
            }
        }

        public double Rate
        {
            get
            {
                lock (this.syncController)
                {
                    return this.channel.Rate;
                }
            }
        }

        public double MaxRate
        {
            get
            {
                lock (this.syncController)
                {
                    return this.channel.MaxRate;
                }
            }
        }

        public double LowPass
        {
            get
            {
                lock (this.syncController)
                {
                    return this.channel.LowPass;
                }
            }
        }

        public Connector Connector
        {
            get
            {
                lock (this.syncController)
                {
                    // Cloned so that edits made by the caller do not reach the cached record.
                    return (Connector)this.channel.Connector.Clone();
                }
            }
        }

        public Fiber Fiber
        {
            get
            {
                lock (this.syncController)
                {
                    return (Fiber)this.channel.Fiber.Clone();
                }
            }
        }

        public Sensor Sensor
        {
            get
            {
                lock (this.syncController)
                {
                    // The sensor is re-read from the device first; if that read throws,
                    // RefreshSensor clears the cached sensor and this getter returns null.
                    this.RefreshSensor();
                    Sensor ret = null;
                    if (this.channel.Sensor != null)
                    {
                        ret = (Sensor)this.channel.Sensor.Clone();
                    }
                    return ret;
                }
            }
        }

        public Unit Unit
        {
            get
            {
                lock (this.syncController)
                {
                    // Each of Unit, Offset and Measurement makes its own device query. Reading
                    // several of them can mix values from different queries; the CurrentValue
                    // property gives one consistent snapshot.
                    CurrentValue cv = this.module.GetCurrentValue(this.channel.Number, UnitType.Default);
                    return cv.Unit;
                }
            }
        }

        public double Offset
        {
            get
            {
                lock (this.syncController)
                {
                    CurrentValue cv = this.module.GetCurrentValue(this.channel.Number, UnitType.Default);
                    return cv.Offset;
                }
            }
        }

        public double LowLevelOffset
        {
            get
            {
                return this.channel.LowLevelOffset;
            }
        }

        public Unit LowLevelOffsetUnit
        {
            get
            {
                return this.channel.LowLevelOffsetUnit;
            }
        }

        public UnitType LowLevelOffsetUnitType
        {
            get
            {
                return this.channel.LowLevelOffsetUnitType;
            }
        }

        public double Measurement
        {
            get
            {
                lock (this.syncController)
                {
                    CurrentValue cv = this.module.GetCurrentValue(this.channel.Number, UnitType.Default);
                    return cv.Value;
                }
            }
        }

        public CurrentValue CurrentValue
        {
            get
            {
                lock (this.syncController)
                {
                    return this.module.GetCurrentValue(this.channel.Number, UnitType.Default);
                }
            }
        }

        public uint[] RateDividerList
        {
            get
            {
                lock (this.syncController)
                {
                    return (uint[])this.channel.RateDividerList.Clone();
                }
            }
        }

        public double[] AcquisitionRateList
        {
            get
            {
                lock (this.syncController)
                {
                    return (double[])this.channel.AcquisitionRateList.Clone();
                }
            }
        }

        public double[] LowPassList
        {
            get
            {
                lock (this.syncController)
                {
                    return this.channel.LowPassList;
                }
            }
        }

        public ChannelInformation Information
        {
            get
            {
                lock (this.syncController)
                {
                    // Offset, phenomenon, unit and sensor are written back into the cache before
                    // cloning, so later cached reads also see these device values.
                    CurrentValue cv = this.module.GetCurrentValue(this.channel.Number, UnitType.Default);
                    this.channel.Offset = cv.Offset;
                    this.channel.Phenomenon = cv.Phenomenon;
                    this.channel.Unit = cv.Unit;
                    this.RefreshSensor();
                    return (ChannelInformation)this.channel.Clone();
                }
            }
            set
            {
                lock (this.syncController)
                {
                    // Rate changes in the cache before any device call, so it is kept even if a
                    // later call throws.
                    this.channel.Rate = value.Rate;

                    // Each device call comes before its cache update; if SetUnit throws,
                    // everything from here on keeps its old cached value.
                    this.module.SetUnit(value.Number, value.Phenomenon, value.Unit);
                    this.channel.Unit = value.Unit;
                    this.channel.Phenomenon = value.Phenomenon;

                    this.module.SetOffset(value.Number, value.Offset, value.LowLevelOffsetUnitType, value.LowLevelOffset);
                    this.channel.Offset = value.Offset;
                    this.channel.LowLevelOffset = value.LowLevelOffset;
                    this.channel.LowLevelOffsetUnitType = value.LowLevelOffsetUnitType;

                    this.module.SetClientConfigAcqChannel(value);
                    this.channel.AtmosphericCompensation = value.AtmosphericCompensation;
                    this.channel.Enabled = value.Enabled;
                    this.channel.LowPass = value.LowPass;

                    this.module.SetClientConfigAnaOut(value);
                    // Fields are copied into the existing cached AnalogOutput instead of replacing
                    // the reference, so the cache never aliases the caller's object.
                    this.channel.AnalogOutput.Enabled = value.AnalogOutput.Enabled;
                    this.channel.AnalogOutput.ErrorValue = value.AnalogOutput.ErrorValue;
                    this.channel.AnalogOutput.MaxInput = value.AnalogOutput.MaxInput;
                    this.channel.AnalogOutput.MaxOutput = value.AnalogOutput.MaxOutput;
                    this.channel.AnalogOutput.MaxOutputLimit = value.AnalogOutput.MaxOutputLimit;
                    this.channel.AnalogOutput.MinInput = value.AnalogOutput.MinInput;
                    this.channel.AnalogOutput.MinOutput = value.AnalogOutput.MinOutput;
                    this.channel.AnalogOutput.MinOutputLimit = value.AnalogOutput.MinOutputLimit;
                    this.channel.AnalogOutput.Mode = value.AnalogOutput.Mode;
                    this.channel.AnalogOutput.Offset = value.AnalogOutput.Offset;
                    this.channel.AnalogOutput.RefreshRate = value.AnalogOutput.RefreshRate;
                    this.channel.AnalogOutput.Scale = value.AnalogOutput.Scale;
                    this.channel.AnalogOutput.Type = value.AnalogOutput.Type;
                    this.channel.AnalogOutput.ZeroMode = value.AnalogOutput.ZeroMode;

                    // The gage factor is sent only when a sensor is given. The cached Sensor is
                    // not touched here; the next Sensor or Information read refreshes it from the
                    // device.
                    if (value.Sensor != null)
                    {
                        this.module.SetClientConfigGageFactor(value);
                    }
                }
            }
        }

        /// <summary>
        /// Passes the cached record to the device read and treats any exception as no sensor. Both
        /// callers hold the lock while calling it.
        /// </summary>
        private void RefreshSensor()
        {
            try
            {
                this.module.GetClientConfigGageFactor(this.channel);
            }
            catch (Exception)
            {
                this.channel.Sensor = null;  //Means there isn't a sensor on the channel
            }
        }
    }
}
