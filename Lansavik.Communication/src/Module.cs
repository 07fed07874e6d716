using System;

namespace Lansavik.Communication
{
    /// <summary>
    /// A module found on a port: its serial number and marketing model, the controller that
    /// drives it once created, and the last error met while reaching it. Two modules are equal
    /// when their serial number and model are; the controller is never serialized.
    /// </summary>
    [Serializable]
    public class Module : ICloneable
    {
        private string serialNumber;
        private string marketingModel;
        [NonSerialized]
        private object controller;
        private Exception error;

        public Module()
        {
            this.serialNumber = String.Empty;
            this.marketingModel = String.Empty;
        }

        public Module(string serialNumber, string marketingModel)
        {
            this.serialNumber = serialNumber;
            this.marketingModel = marketingModel;
        }

        public string SerialNumber
        {
            get { return this.serialNumber; }
            set { this.serialNumber = value; }
        }

        public string MarketingModel
        {
            get { return this.marketingModel; }
            set { this.marketingModel = value; }
        }

        public object Controller
        {
            get { return this.controller; }
            set { this.controller = value; }
        }

        public Exception Error
        {
            get { return this.error; }
            set { this.error = value; }
        }

        /// <summary>
        /// Takes every value of the other module, its controller and error included.
        /// </summary>
        public void Copy(Module module)
        {
            this.serialNumber = module.serialNumber;
            this.marketingModel = module.marketingModel;
            this.controller = module.controller;
            this.error = module.error;
        }

        public object Clone()
        {
            return this.MemberwiseClone();
        }

        public override bool Equals(object obj)
        {
            Module rhs = obj as Module;
            return rhs != null && this.serialNumber == rhs.serialNumber && this.marketingModel == rhs.marketingModel;
        }

        public override int GetHashCode()
        {
            return (this.serialNumber ?? String.Empty).GetHashCode();
        }

        public override string ToString()
        {
            return this.marketingModel + " " + this.serialNumber;
        }
    }
}
