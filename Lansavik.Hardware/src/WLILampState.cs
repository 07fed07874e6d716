/*
 * Holds a lamp's mode, PWM level, economy flag and optional gain as a mutable object that raises
 * PropertyChanged only when a property setter actually changes a value. Instances can be copied
 * through the copy constructor or Clone, and they compare and hash by all four fields. Custom
 * serialization writes a missing gain as -1 and restores it as null. Setting Gain through its
 * property caps the value at 2047.
 */
using System;
using System.Xml.Serialization;
using System.Diagnostics;
using System.Security.Permissions;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Lansavik.Hardware
{
	[Serializable]
    public class WLILampState : ICloneable, ISerializable, INotifyPropertyChanged
    {
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string prop)
        {
            // The null check skips raising the event when nothing is subscribed.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(prop));
        }

        public LampMode Mode
        {
            get { return this.mode; }
            set
            {
                if (this.mode != value)
                {
                    this.mode = value;
                    NotifyPropertyChanged("Mode");
                }
            }
        }

        public double Pwm
        {
            get { return this.pwm; }
            set
            {
                if (this.pwm != value)
                {
                    this.pwm = value;
                    NotifyPropertyChanged("Pwm");
                }
            }
        }

        public bool Economy
        {
            get { return this.economy; }
            set
            {
                if (this.economy != value)
                {
                    this.economy = value;
                    NotifyPropertyChanged("Economy");
                }
            }
        }

        public ushort? Gain
        {
            get { return this.gain; }
            set 
            {
                // The cap runs before the comparison, so setting 3000 while the gain is already
                // 2047 raises no event. A null value fails the lifted comparison, passes through
                // unchanged and clears the gain.
                if (value > 2047)
                    value = 2047;

                if (this.gain != value)
                {
                    this.gain = value;
                    NotifyPropertyChanged("Gain");
                }
            }

        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private LampMode mode;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double  pwm;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool    economy;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ushort? gain;

        /* Serialization schema version */
        public const int Schema = 1;

        public WLILampState()
        {
            // The gain is left null, meaning no gain is set.
            mode = LampMode.Automatic;
            pwm  = 0.0;
            economy    = true;
        }

        /// <summary>
        /// Fields are copied directly, so no events fire and the 2047 cap is not reapplied. A null
        /// argument throws.
        /// </summary>
        public WLILampState(WLILampState obj)
        {
            mode = obj.mode;
            pwm  = obj.pwm;
            economy    = obj.economy;
            gain    = obj.gain;
        }

        // Deserialization constructor
        protected WLILampState(SerializationInfo info, StreamingContext context)
        {
            int schema = info.GetInt32("schema");

            mode = (LampMode)info.GetValue("mode", typeof(LampMode));
            pwm  = info.GetDouble("pwm");
            economy    = info.GetBoolean("economy");
            // A -1 entry maps back to null. Any other non-negative number is cast straight to
            // ushort without the 2047 cap.
            int g = info.GetInt32("gain");
            if (g >= 0)
                gain = (ushort)g;
        }

        // Serialization function.
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("schema", Schema);
            info.AddValue("mode", mode);
            info.AddValue("pwm", pwm);
            info.AddValue("economy", economy);

	    // An int entry cannot hold null, so -1 stands for a missing gain.
	    if (gain.HasValue == false)
                info.AddValue("gain", -1);
            else
                info.AddValue("gain", (int)gain.Value);
	}

        public override bool Equals(Object obj)
        {
            bool ret = false;

            // Requiring the exact same runtime type keeps a derived instance from equalling a base
            // instance, which keeps equality symmetric.
            if (obj is WLILampState && this.GetType() == obj.GetType())
            {
                WLILampState arg = (WLILampState)obj;
                ret = true;
                ret &= arg.mode.Equals(mode);
                ret &= arg.pwm.Equals(pwm);
                ret &= arg.economy.Equals(economy);
                // Under nullable equality, two null gains are equal, while null and any value are
                // unequal.
                ret &= arg.gain.Equals(gain);
            }

            return ret;
        }

        public override int GetHashCode()
        {
            // Equal fields give equal hashes here, which keeps hashing consistent with Equals. A
            // null gain contributes 0.
            return mode.GetHashCode() ^ pwm.GetHashCode() ^ economy.GetHashCode() ^ gain.GetHashCode();
        }

        public override string ToString()
        {
            // The gain part is left out entirely when no gain is set.
            return "Mode: " + mode.ToString() + ", Pwm: " + pwm.ToString() + ", Economy: " + economy.ToString()
                    + (gain != null ? ", Gain: " + gain.ToString() : "");
        }

        public void SetGain(ushort value)
        {
            // Going through the property applies the cap and the notification, so SetGain(4000)
            // stores 2047 and raises Gain.
            this.Gain = value;
        }

        public ushort GetGain()
        {
            // With no gain set, this returns 0xFFFF. Values assigned through the Gain setter never
            // exceed 2047.
            if (this.Gain.HasValue == false)
                return 0xFFFF;
            else
                return this.Gain.Value;
        }

        public object Clone()
        {
            // The new copy starts with no PropertyChanged subscribers, because the copy
            // constructor does not copy the event.
            return new WLILampState(this);
        }
    }
}
