/*
 * Stores optional firmware and BIOS identifiers, each a nullable number plus a Version. Any part
 * may be missing. The string properties join whichever parts are present, and ToString puts both
 * strings on one line.
 */
using System;
using System.Text;

namespace Lansavik.Hardware.Fpi
{
    public class FPGAInfo
    {
        #region Private Fields

        private Version pfirmVersion = null;
        private Version pbiosVersion = null;
        private ushort? pfirmNumber = null;
        private ushort? pbiosNumber = null;

        #endregion

        #region Public Properties

        public ushort? FirmwareNumber
        {
            get
            {
                return this.pfirmNumber;
            }
            set
            {
                this.pfirmNumber = value;
            }
        }

        public Version FirmwareVersion
        {
            get
            {
                return this.pfirmVersion;
            }
            set
            {
                this.pfirmVersion = value;
            }
        }

        public ushort? BiosNumber
        {
            get
            {
                return this.pbiosNumber;
            }
            set
            {
                this.pbiosNumber = value;
            }
        }

        public Version BiosVersion
        {
            get
            {
                return this.pbiosVersion;
            }
            set
            {
                this.pbiosVersion = value;
            }
        }

        public string FirmwareString
        {
            get
            {
                // The dash appears only when both parts are present. For example, 12 and 1.2.3
                // give "12 - 1.2.3"; only 12 gives "12"; only 1.2.3 gives "1.2.3"; neither gives
                // an empty string.
                return (this.pfirmNumber.HasValue ? this.pfirmNumber.Value.ToString() : "") +
                    (this.pfirmVersion != null ? (this.pfirmNumber.HasValue ? " - " + this.pfirmVersion.ToString() : this.pfirmVersion.ToString()) : "");
            }
        }

        public string BiosString
        {
            get
            {
                // Follows the same joining rules as FirmwareString, applied to the BIOS number and
                // version.
                return (this.pbiosNumber.HasValue ? this.pbiosNumber.Value.ToString() : "") +
                    (this.pbiosVersion != null ? (this.pbiosNumber.HasValue ? " - " + this.pbiosVersion.ToString() : this.pbiosVersion.ToString()) : "");
            }
        }

        #endregion

        #region Overriden Methods

        public override string ToString()
        {
            StringBuilder s = new StringBuilder();
            // The labels are always written, so with no BIOS data set the result ends in "Bios: "
            // with nothing after it, for example "Firmware: 12 - 1.2.3, Bios: ".
            s.Append("Firmware: ");
            s.Append(this.FirmwareString);
            s.Append(", Bios: ");
            s.Append(this.BiosString);
            return s.ToString();
        }

        #endregion
    }
}
