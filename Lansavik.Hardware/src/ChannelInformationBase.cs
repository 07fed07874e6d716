/*
 * Holds the settings and state of one acquisition channel, and each setter raises PropertyChanged
 * only when the stored value changes. Channels are copied deeply by the copy constructor behind
 * Clone. They are saved and restored through GetObjectData and the serialization constructor,
 * which must use the same string keys. Setting MaxRate is the only path that rebuilds derived
 * data: it recomputes the rate divider list and then the acquisition rate list from it, in that
 * order. Rate and RateDividerIndex are two views of one choice, a rate equal to MaxRate divided by
 * one entry of the divider list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;
using System.ComponentModel;

namespace Lansavik.Hardware
{
    /// <summary>
    /// Implementing ISerializable means the formatter calls GetObjectData and the protected
    /// constructor rather than copying fields on its own.
    /// </summary>
    [Serializable]
    public class ChannelInformationBase : ICloneable, ISerializable, INotifyPropertyChanged

    {
        /// <summary>
        /// Version number stored with each serialized channel under the key schema.
        /// </summary>
        public const int Schema = 1;
         
        /// <summary>
        /// Dividers of maxRate offered as acquisition choices, in ascending order; rebuilt only
        /// when MaxRate changes.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        uint[] rateDividerList;
        /// <summary>
        /// maxRate divided by each divider, kept index-aligned with rateDividerList.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        double[] acquisitionRateList;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        AnalogOutputInformationBase analogOutput;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        Connector connector;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool enabled;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        Fiber fiber;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        double lowPass;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        double[] lowPassList;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        int number;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        double offset;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        double lowLevelOffset;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        UnitType lowLevelOffsetUnitType;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        Phenomenon phenomenon;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        Unit unit;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        double rate;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        double maxRate;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        Sensor sensor;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool signalDetected;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        TechnologyType technologyType;
        
        /// <summary>
        /// NaN in rate, maxRate and lowPass marks them as not yet set. The divider list starts as
        /// just 1, so MaxSoftwareRate can read entry 0 before MaxRate is ever assigned.
        /// </summary>
        public ChannelInformationBase(int number)
        {

            rateDividerList = new uint[] { 1 };
            acquisitionRateList = new double[0] { };
            analogOutput = new AnalogOutputInformationBase();
            connector = new Connector();
            enabled = false;
            fiber = new Fiber();
            lowPass = double.NaN;
            lowPassList = new double [0] {};
            this.number = number;
            offset = 0.0;
            lowLevelOffset = 0.0;
            lowLevelOffsetUnitType = UnitType.Pixel;
            phenomenon = Lansavik.Hardware.Phenomenon.Custom;
            unit = Lansavik.Hardware.Unit.Arbitrary;
            rate = double.NaN;
            maxRate = double.NaN;
            sensor =  null;
            signalDetected = false;
            technologyType = TechnologyType.Unknown;
            
        }

        /// <summary>
        /// Arrays and sub-objects are cloned, so the new channel shares no mutable state with obj;
        /// PropertyChanged handlers are not carried over.
        /// </summary>
        public ChannelInformationBase(ChannelInformationBase obj)
        {
          
            rateDividerList = (uint[])obj.rateDividerList.Clone();
            acquisitionRateList = (double[])obj.acquisitionRateList.Clone();
            analogOutput = (AnalogOutputInformationBase)obj.analogOutput.Clone();
            connector = (Connector)obj.connector.Clone();
            enabled = obj.enabled;
            fiber = (Fiber)obj.fiber.Clone();
            lowPass = obj.lowPass;
            lowPassList = (double[])obj.lowPassList.Clone();
            number = obj.number;
            offset = obj.offset;
            lowLevelOffset = obj.lowLevelOffset;
            lowLevelOffsetUnitType = obj.lowLevelOffsetUnitType;
            phenomenon = obj.phenomenon;
            unit = obj.unit;
            rate = obj.rate;
            maxRate = obj.maxRate;
            signalDetected = obj.signalDetected;
            technologyType = obj.technologyType;

            // A null sensor stays null instead of being cloned. Assigning through the Sensor
            // property raises no event here because nothing can have subscribed to an object still
            // under construction.
            if (obj.sensor != null)
            {
                Sensor = (Sensor)obj.sensor.Clone();
            }
        }

        /// <summary>
        /// Rebuilds a channel from the keys written by GetObjectData; each key name here must match
        /// the one used there, or the lookup throws.
        /// </summary>
        protected ChannelInformationBase(SerializationInfo info, StreamingContext context)
        {
            int schema = info.GetInt32("schema");

            rateDividerList = (uint[])info.GetValue("rateDividerList", typeof(uint[]));
            acquisitionRateList = (double[])info.GetValue("acquisitionRateList", typeof(double[]));
            analogOutput = (AnalogOutputInformationBase)info.GetValue("analogOutput", typeof(AnalogOutputInformationBase));
            connector = (Connector)info.GetValue("connector", typeof(Connector));
            enabled = info.GetBoolean("enabled");
            fiber = (Fiber)info.GetValue("fiber", typeof(Fiber));
            lowPass = info.GetDouble("lowPass");
            lowPassList = (double[])info.GetValue("lowPassList", typeof(double[]));
            number = info.GetInt16("number");
            offset = info.GetDouble("offset");
            lowLevelOffset = info.GetDouble("lowLevelOffset");
            lowLevelOffsetUnitType = (UnitType)info.GetValue("lowLevelOffsetUnitType", typeof(UnitType));
            phenomenon = (Phenomenon)info.GetValue("phenomenon", typeof(Phenomenon));
            rate = info.GetDouble("rate");
            maxRate = info.GetDouble("maxRate");
            sensor = (Sensor)info.GetValue("sensor", typeof(Sensor));
            unit = (Unit)info.GetValue("unit", typeof(Unit));
            signalDetected = (bool)info.GetValue("signalDetected", typeof(bool));
            technologyType = (TechnologyType)info.GetValue("technologyType", typeof(TechnologyType));
           

        }
        /// <summary>
        /// Writes every field under a string key, plus the schema number. An override that skips
        /// this call leaves out keys the protected constructor requires.
        /// </summary>
        [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("schema", Schema);
            info.AddValue("rateDividerList", rateDividerList);
            info.AddValue("acquisitionRateList", acquisitionRateList);
            info.AddValue("analogOutput", analogOutput);
            info.AddValue("connector", connector);
            info.AddValue("fiber", fiber);
            info.AddValue("enabled", enabled);
            info.AddValue("lowPass", lowPass);
            info.AddValue("lowPassList", lowPassList);
            info.AddValue("number", number);
            info.AddValue("offset", offset);
            info.AddValue("lowLevelOffset", lowLevelOffset);
            info.AddValue("lowLevelOffsetUnitType", lowLevelOffsetUnitType);
            info.AddValue("phenomenon", phenomenon);
            info.AddValue("rate", rate);
            info.AddValue("maxRate", maxRate);
            info.AddValue("sensor", sensor);
            info.AddValue("unit", unit);
            info.AddValue("signalDetected", signalDetected);
            info.AddValue("technologyType", technologyType);
        }


        #region properties

        /// <summary>
        /// Returns the internal array, not a copy, so editing its elements changes the channel
        /// without any PropertyChanged event.
        /// </summary>
        public uint[] RateDividerList
        {
            get
            {
                return rateDividerList;
            }

        }

        public double[] AcquisitionRateList
        {
            get
            {
                return acquisitionRateList;
            }

        }

        /// <summary>
        /// This setter and the ones below store the value and notify only when != reports a
        /// difference from the current value.
        /// </summary>
        public AnalogOutputInformationBase AnalogOutput
        {
            get
            {
                return analogOutput;
            }
            set
            {
                if (analogOutput != value)
                {
                    analogOutput = value;
                    NotifyPropertyChange("AnalogOutput");
                }
            }
        }
        
         

        public  Connector Connector
        {
            get
            {
                return connector; 
            }
            set
            {
                if (connector != value)
                {
                    connector = value;
                    NotifyPropertyChange("Connector");
                }
            }
        }

        public bool Enabled
        {
            get
            {
                return enabled;
            }
            set
            {
                if (enabled != value)
                {
                    enabled = value;
                    NotifyPropertyChange("Enabled");
                }
            }
        }

        public Fiber Fiber
        {
            get
            {
                return fiber;
            }
            set
            {
                if (fiber != value)
                {
                    fiber = value;
                    NotifyPropertyChange("Fiber");
                }
            }
        }

        public double LowPass
        {
            get
            {
                return lowPass;
            }
            set
            {
                if (lowPass != value)
                {
                    lowPass = value;
                    NotifyPropertyChange("LowPass");
                }
            }
        }

        /// <summary>
        /// Arrays compare by reference, so a different array with the same contents still counts as
        /// a change and notifies.
        /// </summary>
        public double[] LowPassList
        {
            get
            {
                return lowPassList;
            }
            set
            {
                if (lowPassList != value)
                {
                    lowPassList = value;
                    NotifyPropertyChange("LowPassList");
                }
            }
        }

        

        /// <summary>
        /// Read-only; fixed by the constructor, the copy or the deserialized data.
        /// </summary>
        public int Number
        {
            get
            {
                return number;
            }
        }

        public double Offset
        {
            get
            {
                return offset;
            }
            set
            {
                if (offset != value)
                {
                    offset = value;
                    NotifyPropertyChange("Offset");
                }
            }
        }

        public double LowLevelOffset
        {
            get
            {
                return lowLevelOffset;
            }
            set
            {
                if (lowLevelOffset != value)
                {
                    lowLevelOffset = value;
                    NotifyPropertyChange("LowLevelOffset");
                }
            }
        }

        /// <summary>
        /// Maps the stored UnitType to a Unit: Pixel, Nanometer and CompensatedNanometer become
        /// Pixel, CavityNanometer and CompensatedCavityNanometer, and any other stored type reads
        /// as Pixel.
        /// </summary>
        public Unit LowLevelOffsetUnit
        {
            get
            {
                switch (lowLevelOffsetUnitType)
                {
                    case UnitType.Pixel:
                        return Unit.Pixel;
                    case UnitType.Nanometer:
                        return Unit.CavityNanometer;
                    case UnitType.CompensatedNanometer:
                        return Unit.CompensatedCavityNanometer;
                    default:
                        return Unit.Pixel;
                }
            
            }
            // Only those three units are accepted; any other Unit leaves the stored type
            // unchanged. Neither path raises PropertyChanged.
            set
            {
                switch (value)
                {
                    case Unit.Pixel:
                        lowLevelOffsetUnitType = UnitType.Pixel;
                        break;
                    case Unit.CavityNanometer:
                        lowLevelOffsetUnitType = UnitType.Nanometer;
                        break;
                    case Unit.CompensatedCavityNanometer:
                        lowLevelOffsetUnitType = UnitType.CompensatedNanometer;
                        break;
                }
            }
        }
        public UnitType LowLevelOffsetUnitType
        {
            get
            {
                return lowLevelOffsetUnitType;
            }
            set
            {
                // Accepts the current value or one of Pixel, Nanometer and CompensatedNanometer,
                // and then always notifies, even when nothing changed. Any other type is ignored
                // without an error.
                if (value == lowLevelOffsetUnitType ||
                    value == UnitType.Pixel ||
                    value == UnitType.Nanometer ||
                    value == UnitType.CompensatedNanometer)
                {
                    lowLevelOffsetUnitType = value;
                    NotifyPropertyChange("LowLevelOffsetUnitType");
                }
            }
        }

        

        public Phenomenon Phenomenon
        {
            get
            {
                return phenomenon;
            }
            set
            {
                if (phenomenon != value)
                {
                    phenomenon = value;
                    NotifyPropertyChange("Phenomenon");
                }
            }
        }

        public Unit Unit
        {
            get
            {
                return unit;
            }
            set
            {
                if (unit != value)
                {
                    unit = value;
                    NotifyPropertyChange("Unit");
                }
            }
        }

        public double Rate
        {
            get
            {
                return rate;
            }
            set
            {
                if (rate != value)
                {
                    rate = value;
                    NotifyPropertyChange("Rate");
                }
            }
        }

        public double MaxRate
        {
            get
            {
                return maxRate;
            }
            set
            {
                // Order matters: SetAcquisitionRateList reads rateDividerList, so the divider list
                // must be rebuilt first. The event fires only after both lists match the new rate.
                if (maxRate != value)
                {
                    maxRate = value;
                    SetRateDividerList();
                    SetAcquisitionRateList();
                    NotifyPropertyChange("MaxRate");
                }
            }
        }

        /// <summary>
        /// Divides by the first and smallest divider, which is 1 whenever maxRate is at most 5000,
        /// giving the fastest rate the list offers. With the default NaN maxRate the result is NaN.
        /// </summary>
        public double MaxSoftwareRate
        {
            get
            {
                return maxRate / rateDividerList[0];
            }
        }

        public uint RateDividerIndex
        {
            get
            {
                List<uint> rateDividerList1 = new List<uint>(rateDividerList);
                // Rounds maxRate / rate to a whole divider, with halves going away from zero, and
                // looks it up. For maxRate 1000 and rate 250 that gives 4, found at index 2 of the
                // list 1, 2, 4, 5, and so on. A divider not in the list gives index 0.
                int index = rateDividerList1.IndexOf((uint)Math.Round(maxRate / rate, 0, MidpointRounding.AwayFromZero));
                if (index == -1)
                {
                    return 0;
                }
                return (uint)index;
            }
            set
            {
                // The value is an index into the divider list, not a divider. Setting goes through
                // Rate so listeners are notified, and an index past the end throws
                // IndexOutOfRangeException.
                if (maxRate / rateDividerList[value] != rate)
                {
                    this.Rate = maxRate / rateDividerList[value];
                }
            }

        }

        public Sensor Sensor
        {
            get
            {
                return sensor;
            }
            set
            {
                if (sensor != value)
                {
                    sensor = value;
                    NotifyPropertyChange("Sensor");
                }
            }
        }

        public bool SignalDetected
        {
            get
            {
                return signalDetected;
            }
            set
            {
                if (signalDetected != value)
                {
                    signalDetected = value;
                    NotifyPropertyChange("SignalDetected");
                }
            }
        }

        public TechnologyType TechnologyType
        {
            get
            {
                return technologyType;
            }
            set
            {
                if (technologyType != value)
                {
                    technologyType = value;
                    NotifyPropertyChange("TechnologyType");
                }
            }
        }
        #endregion

        #region private methods

        /// <summary>
        /// Builds the ascending divider list from two sources. Fast dividers split maxRate evenly,
        /// or leave exactly a half, and keep the rate at or below 5000. Slow dividers match fixed
        /// periods from 500 ms to 172,800,000 ms, plus one extra longest period. Every divider
        /// stays below 65536.
        /// </summary>
        void SetRateDividerList()
        {
            List<uint> periodsInMilliseconds = new List<uint>
            {
	            500,
	            1000,
	            2000,
	            5000,
	            7500,
	            10000,
	            15000,
	            30000,
	            60000,
	            120000,
	            300000,
	            450000,
	            600000,
	            900000,
	            1800000,
	            3600000,
	            7200000,
	            21600000,
	            43200000,
	            86400000,
	            172800000
            };

            List<UInt32> rateDividerList1 = new List<UInt32>();
            List<UInt32> slowRateDividerList = new List<uint>();
            UInt32 maxHw = 0;
 
            // A period x qualifies when x*maxRate/1000 is a whole number and x/1000, in integer
            // division, is at most 65535/maxRate; maxHw ends as the last, and therefore longest,
            // qualifying period. For maxRate 1000, periods 500 through 60000 qualify and give
            // dividers 500 through 60000.
            foreach (UInt32 x in periodsInMilliseconds)
            {
                if (((x*maxRate/1000) % 1) == 0 && x/1000 <= (65535/maxRate))
                {
                    maxHw = x;
                    slowRateDividerList.Add((UInt32)(x * maxRate / 1000));
                }
            }
 
            // max is 65535/maxRate truncated to whole seconds. The chain adds one divider: max
            // rounded down to whole days, hours, minutes, seconds or pairs of half seconds, using
            // the first unit strictly shorter than maxHw. For maxRate 1000, maxHw 60000 is not
            // above 60000, so seconds apply: max is 65 and the divider is 65000.
            UInt32 max = (UInt32)(65535 / maxRate);
          
            if (maxHw > 86400000 && ((max /86400)*86400000*maxRate/1000)%1==0)
            {
                UInt32 newMax = (UInt32)((max / 86400) * 86400 * maxRate);
                slowRateDividerList.Add(newMax);
            }
            else if (maxHw > 3600000 && ((max /3600)*3600000*maxRate/1000)%1==0)
            {
                UInt32 newMax = (UInt32)((max / 3600) * 3600 * maxRate);
                slowRateDividerList.Add(newMax);
            }
            else if (maxHw > 60000 && ((max /60)*60000*maxRate/1000)%1==0)
            {
                UInt32 newMax = (UInt32)((max / 60) * 60 * maxRate);
                slowRateDividerList.Add(newMax);
            }
            else if (maxHw > 1000 && ((max) * 1000 * maxRate / 1000) % 1 == 0)
            {
                UInt32 newMax = (UInt32)((max) * maxRate);
                slowRateDividerList.Add(newMax);
            }
            else if (maxHw > 500 && (max * 2 * 500 * maxRate / 1000) % 1 == 0)
            {
                UInt32 newMax = (UInt32)((max*2) * 500 * maxRate / 1000);
                slowRateDividerList.Add(newMax);
            }
 
            // Divider 1, the full rate, is offered only when maxRate itself is at most 5000.
            if( maxRate <= 5000)
                rateDividerList1.Add(1);

            for (uint i = 2; i < 65536; i++)
            {
                // A fast divider must not exceed maxRate, must bring the rate to 5000 or below,
                // and must divide maxRate exactly or leave a fraction of exactly .5. For maxRate
                // 1000 this admits 2, 4, 5 and 8, and also 16, since 1000/16 is 62.5.
                if (i <= maxRate && (maxRate / i) <= 5000 &&  ((maxRate % i == 0) || ((maxRate/i)-(Int32)(maxRate/i))==0.5))
                {
                    rateDividerList1.Add(i);
                }
                else
                {
                    // Otherwise i is kept only if it is a slow divider. Because i ascends, each
                    // value is added at most once, so the list is sorted and has no duplicates.
                    if (slowRateDividerList.Contains(i))   
                    {
                        rateDividerList1.Add(i);
                    }
                }

            }
            
            rateDividerList = rateDividerList1.ToArray();

        }

        /// <summary>
        /// Produces one rate per divider in the same order, so index i in both lists describes the
        /// same choice. For maxRate 1000 the list starts 1000, 500, 250, 200.
        /// </summary>
        void SetAcquisitionRateList()
        {
            List <double> acquisitionRateList1 = new List<double> ();

            for (int i = 0; i < rateDividerList.Length; i++)
            {
                acquisitionRateList1.Add(maxRate / rateDividerList[i]);
            }

            acquisitionRateList = acquisitionRateList1.ToArray();


        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Virtual so subclasses can return their own type; this version copies through the
        /// deep-copy constructor.
        /// </summary>
        public virtual object Clone()
        {
            return new ChannelInformationBase(this);
        }

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Protected so subclasses can raise the event; with no subscribers it does nothing.
        /// </summary>
        protected void NotifyPropertyChange(string info)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }


        #endregion
    }
}
