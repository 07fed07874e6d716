/*
 * Holds the settings for one serial port: baud rate, parity, stop bits and handshake, on top of
 * the name kept by the base configuration. Most constructors first load the defaults and then
 * overwrite only the values they are given. The class writes and reads these four values through
 * explicit serialization keys that follow the base data. Read and connect timeouts are not stored
 * per object. They live in the application settings, so every instance shares and saves the same
 * values.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Security.Permissions;
using Lansavik.Communication.Ports.Serial.Properties;

namespace Lansavik.Communication.Ports
{
    //This class stores the configuration for a serial port
    [Serializable]
    [PortType(typeof(SerialPort))]
    public class SerialPortConfiguration : PhysicalPortConfigurationBase, ISerializable
    {
        //Fields
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int baudRate;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.IO.Ports.Parity parity;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.IO.Ports.StopBits stopBits;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.IO.Ports.Handshake handshake;

        /// <summary>
        /// These are the values SetDefaultValues loads. For example, the parameterless constructor
        /// yields COM1 at 921600 baud, no parity, one stop bit and no handshake.
        /// </summary>
        public struct Default
        {
            public const int BaudRate = 921600;
            public const string Name = "COM1";
            public const System.IO.Ports.Parity Parity = System.IO.Ports.Parity.None;
            public const System.IO.Ports.StopBits StopBits = System.IO.Ports.StopBits.One;
            public const System.IO.Ports.Handshake Handshake = System.IO.Ports.Handshake.None;
        }

        public const int Schema = 1;

        //Constructors
        public SerialPortConfiguration()
            :base(Default.Name)
        {
            SetDefaultValues();
        }
        
        public SerialPortConfiguration(string name)
            :base(name)
        {
            SetDefaultValues();
            // SetDefaultValues resets the name to COM1, so the given name has to be assigned again
            // after it.
            this.Name = name;
        }

        public SerialPortConfiguration(string name, int baudRate)
            : base(name)
        {
            SetDefaultValues();
            // The field is assigned directly, so the BaudRate setter's check for a positive value
            // is not applied here. A value of 0 is accepted.
            this.baudRate = baudRate;
            this.Name = name;
        }

        /// <summary>
        /// Handshake is not a parameter here, so it keeps the default of None from
        /// SetDefaultValues.
        /// </summary>
        public SerialPortConfiguration(string name, int baudRate, System.IO.Ports.Parity parity, System.IO.Ports.StopBits stopBits)
            :base(name)
        {
            SetDefaultValues();
            this.baudRate = baudRate;
            this.Name = name;
            this.parity = parity;
            this.stopBits = stopBits;
        }

        /// <summary>
        /// This is the only value constructor that skips SetDefaultValues. It can do so because it
        /// assigns every field itself.
        /// </summary>
        public SerialPortConfiguration(string name, int baudRate, System.IO.Ports.Parity parity, System.IO.Ports.StopBits stopBits, System.IO.Ports.Handshake handshake)
            : base(name)
        {
            this.baudRate = baudRate;
            this.Name = name;
            this.parity = parity;
            this.stopBits = stopBits;
            this.handshake = handshake;

        }

        /// <summary>
        /// The base copy constructor copies the base state, and the four serial fields are copied
        /// here. The result is an independent instance that CommunicationMode can change without
        /// touching the source.
        /// </summary>
        public SerialPortConfiguration(SerialPortConfiguration obj)
            :base(obj)
        {
            this.baudRate = obj.baudRate;
            this.parity = obj.parity;
            this.stopBits = obj.stopBits;
            this.handshake = obj.handshake;
        }

        // serialization constructor
        protected SerialPortConfiguration(SerializationInfo info, StreamingContext context)
            :base(info, context)
        {
            // The key names read here must match those written in GetObjectData. SerializationInfo
            // throws if a requested key is absent.
            int thisSchema = info.GetInt32("schema2");
            this.baudRate = info.GetInt32("baudRate");
            this.parity = (System.IO.Ports.Parity)info.GetValue("parity", typeof(System.IO.Ports.Parity));
            this.stopBits = (System.IO.Ports.StopBits)info.GetValue("stopBits", typeof(System.IO.Ports.StopBits));
            this.handshake = (System.IO.Ports.Handshake)info.GetValue("handshake", typeof(System.IO.Ports.Handshake));
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        override public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // The schema is written under its own key, after the base data, with the current
            // Schema value of 1.
            info.AddValue("schema2", Schema);
            info.AddValue("baudRate", this.baudRate);
            info.AddValue("parity", this.parity);
            info.AddValue("stopBits", this.stopBits);
            info.AddValue("handshake", this.handshake);
        }
        

        //Methods
        public void SetDefaultValues()
        {
            base.Name = Default.Name;
            baudRate = Default.BaudRate;
            parity = Default.Parity;
            stopBits = Default.StopBits;
            handshake = Default.Handshake;
        }

        /// <summary>
        /// Reset restores every property of the settings class to its default, not only the
        /// timeouts. Any failure to reset or save is silently ignored.
        /// </summary>
        public override void SetDefaultTimeout()
        {
            try
            {
                Settings.Default.Reset();
                Settings.Default.Save();
            }
            catch { }
        }

        #region Specifics of the Serial Port

        /// <summary>
        /// The value is global to the application settings, so setting it on one configuration
        /// changes it for all of them. The setter saves at once, and a failed save leaves only the
        /// in-memory value changed.
        /// </summary>
        public override int ReadingTimeout
        {
            get
            {
                return Settings.Default.SerialPortReadingTimeout;
            }
            set
            {
                try
                {
                    Settings.Default.SerialPortReadingTimeout = value;
                    Settings.Default.Save();
                }
                catch { }
            }
        }
        public override int ConnectTimeout
        {
            get
            {
                return Settings.Default.SerialPortConnectTimeout;
            }
            set
            {
                try
                {
                    Settings.Default.SerialPortConnectTimeout = value;
                    Settings.Default.Save();
                }
                catch { }
            }
        }

        #endregion


        public override bool Equals(object obj)
        {
            bool isEqual = false;

            // The check needs the exact runtime type, so a derived configuration never equals a
            // plain SerialPortConfiguration with the same values.
            if (obj != null && (this.GetType() == obj.GetType()))
            {
                SerialPortConfiguration objToCompare = (SerialPortConfiguration)obj;
                isEqual = true;
                isEqual &= this.baudRate.Equals(objToCompare.baudRate);
                isEqual &= this.parity.Equals(objToCompare.parity);
                isEqual &= this.stopBits.Equals(objToCompare.stopBits);
                isEqual &= this.handshake.Equals(objToCompare.handshake);
                // All four serial fields and the base state must match for the objects to be
                // equal.
                isEqual &= base.Equals(obj);
            }

            return isEqual;
        }

        /// <summary>
        /// The hash comes only from the base state. Configurations that differ only in baud rate,
        /// parity, stop bits or handshake therefore share a hash, while equal objects still hash
        /// alike through the base.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return base.ToString() + ", BaudRate:" + this.baudRate.ToString() + ", Parity:" + this.parity.ToString() + ", StopBits:" + this.stopBits.ToString() + ", Handshake:" + this.handshake.ToString();
        }
        #region Setters and Getters
        public int BaudRate
        {
            get { return baudRate; }
            set
            {
                // Zero and negative rates are rejected here, but this check covers only this
                // setter.
                if (value <= 0)
                    throw new ArgumentOutOfRangeException();
                baudRate = value;
            }
        }
        public System.IO.Ports.Parity Parity
        {
            get { return parity; }
            set { parity = value; }
        }
        public System.IO.Ports.StopBits StopBits
        {
            get { return stopBits; }
            set { stopBits = value; }
        }
        public System.IO.Ports.Handshake Handshake
        {
            get { return handshake; }
            set { handshake = value; }
        }

        #endregion

        #region ICloneable Members
        /// <summary>
        /// Cloning goes through the copy constructor, so a clone matches under Equals until one of
        /// the two objects changes.
        /// </summary>
        public override object Clone()
        {
            return new SerialPortConfiguration(this);
        }
        #endregion
    }

}
