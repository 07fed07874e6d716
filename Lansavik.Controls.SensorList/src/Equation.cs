/*
 * Holds one equation's type code, unit, coefficient array and version, with attributes from
 * System.Xml.Serialization that shape its XML form. The Version object is kept out of XML, and
 * SerializableVersion carries it as a string in both directions.
 */
using System;
using System.Xml.Serialization;
using System.Xml;

namespace Lansavik.Controls.SensorList
{
    public class Equation
    {
        private Byte type;
        private System.Version version;
        private String unit;
        private Double[] coefficients;

        public Byte Type
        {
            get { return type; }
            set { type = value; }
        }

        /// <summary>
        /// Kept out of XML, so SerializableVersion reads and writes this value as text.
        /// </summary>
        [XmlIgnore]
        public System.Version Version
        {
            get { return version; }
            set { version = value; }
        }

        [XmlElement("Version")]
        public String SerializableVersion
        {
            // No version set writes no Version element.
            get 
            { 
                return version == null ? null : version.ToString(); 
            }
            set
            {
                // Null is refused, so text can only set the version; clearing it goes through
                // Version.
                if (value == null)
                    throw new ArgumentNullException();

                // A new Version is built only when none exists or the text differs, so "1.2" over
                // an equal version leaves the object unchanged.
                if(version == null)
                    version = new System.Version(value);
                else if ( version.ToString() != value )
                {
                    version = new System.Version(value);
                }
            }
        }
    
        public String Unit
        {
            get { return unit; }
            set { unit = value; }
        }

        public Double[] Coefficients
        {
            get { return coefficients; }
            set { coefficients = value; }
        }
    }
}
