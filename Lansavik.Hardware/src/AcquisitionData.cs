namespace Lansavik.Hardware
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.Security.Permissions;
    using System.Xml.Serialization;

    /// <summary>
    /// Provides an object to compile a set of measurements.
    /// </summary>
    [Serializable]
    public class AcquisitionData : ICloneable, ISerializable
    {
        /// <summary>
        /// Written under the "schema" key and read back on deserialization, though the value read
        /// back is not otherwise used.
        /// </summary>
        public const int Schema = 1;
        private int channelNumber;
        private string serialNumber;
        private Phenomenon phenomenon;
        private Unit unit;
        private double rate;
        private ulong FIndex;
        private List<Double> measurements;
        /// <summary>
        /// Stays null unless StatusAvailable is set true or the list is assigned directly; Statuses
        /// relies on it being non-null once statusAvailable is true.
        /// </summary>
        private List<InvalidMeasurement> invalidMeasurements;
        private bool statusAvailable;

        /// <summary>
        /// Initializes a new instance of the <see cref="AcquisitionData"/> class. 
        /// </summary>
        public AcquisitionData()
        {
            // A channel number of -1 and a NaN rate mark an instance whose source has not been
            // set.
            channelNumber = -1;
            serialNumber = "";
            statusAvailable = false;
            invalidMeasurements = null;
            measurements = new List<double>();
            phenomenon = Phenomenon.Unknown;
            unit = Unit.Unknown;
            rate = double.NaN;
            FIndex = 0;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AcquisitionData"/> class.
        /// </summary>
        /// <param name="obj">An <see cref="AcquisitionData"/> object that contains settings for initiliazing this instance.</param>
        public AcquisitionData(AcquisitionData obj)
        {
            channelNumber = obj.channelNumber;
            serialNumber = obj.serialNumber;
            statusAvailable = obj.statusAvailable;
            // Copying through ToArray gives the copy its own list, so adding or removing entries
            // on either instance does not affect the other; the InvalidMeasurement elements
            // themselves are shared.
            if (obj.invalidMeasurements != null)
            {
                invalidMeasurements = new List<InvalidMeasurement>(obj.invalidMeasurements.ToArray());
            }

            // If the source list is null, this copy's measurements stays null, and Average,
            // Statuses and similar members then fail on Count.
            if (obj.measurements != null)
            {
                measurements = new List<double>(obj.measurements.ToArray());
            }
            phenomenon = obj.phenomenon;
            unit = obj.unit;
            rate = obj.rate;
            FIndex = obj.FIndex;
        }

        /// <summary>
        /// Gets or sets the serial number of the module.
        /// </summary>
        public string SerialNumber
        {
            get { return serialNumber; }
            set { serialNumber = value; }
        }

        /// <summary>
        /// Gets or sets the number of the channel.
        /// </summary>
        public int ChannelNumber
        {
            get { return channelNumber; }
            set { channelNumber = value; }
        }

        /// <summary>
        /// Get or set whether status information is available or not.
        /// </summary>
        /// <remarks>
        /// Setting this value to false will clear memory of any exiting status information.
        /// Setting this value to true will preserve memory of existing status information.
        /// Setting this value to true when not status information exists will crate a list object for adding status information.
        /// </remarks>
        public bool StatusAvailable
        {
            get { return statusAvailable; }
            set
            {
                statusAvailable = value;
                // Turning statuses off discards the list, so toggling false then true starts from
                // an empty list rather than the old statuses.
                if (!statusAvailable)
                {
                    invalidMeasurements = null;
                }
                else
                {
                    if (invalidMeasurements == null)
                    {
                        invalidMeasurements = new List<InvalidMeasurement>();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the measurements that have been recorded.
        /// </summary>
        public List<double> Measurements
        {
            get { return measurements; }
            set { measurements = value; }
        }

        /// <summary>
        /// Gets or sets the measurement statuses that have been recorded.
        /// </summary>
        public List<InvalidMeasurement> InvalidMeasurements
        {
            get { return invalidMeasurements; }
            set { invalidMeasurements = value; }
        }

        /// <summary>
        /// Get the calculated average of the recorded measurements.
        /// </summary>
        public double Average
        {
            get
            {
                double retVal = 0;
                double sum = 0;
                // An empty list throws rather than returning 0 or NaN. Example: readings 2, 4 and
                // 9 give 15 / 3 = 5.
                if (measurements.Count > 0)
                {
                    foreach (double m in measurements)
                    {
                        sum += m;
                    }

                    retVal = sum / measurements.Count;
                }
                else
                {
                    throw new Exception("Not enough measurements to calculate average.");
                }

                return retVal;
            }
        }

        /// <summary>
        /// Get the calculated standard deviation of the recorded measurements.
        /// </summary>
        public double StandardDeviation
        {
            get
            {
                double retVal = 0;
                double loc_average = 0;
                double squaredSum = 0;

                // Sample standard deviation, dividing by n - 1, so at least two readings are
                // needed. Example: 2, 4 and 9 with mean 5 give squared deviations 9 + 1 + 16 = 26,
                // and sqrt(26 / 2) ≈ 3.61.
                if (measurements.Count >= 2)
                {
                    loc_average = Average;
                    foreach (double m in measurements)
                    {
                        squaredSum += Math.Pow(m - loc_average, 2);
                    }

                    retVal = Math.Sqrt(squaredSum / (measurements.Count - 1));
                }
                else
                {
                    throw new Exception("Not enough measurements to calculate standard deviation.");
                }

                return retVal;
            }
        }

        /// <summary>
        /// Gets or sets the type of phenomeon recorded in the measurements.
        /// </summary>
        public Phenomenon Phenomenon
        {
            get { return phenomenon; }
            set { phenomenon = value; }
        }

        /// <summary>
        /// Gets or sets the unit of measurement for the measurements.
        /// </summary>
        public Unit Unit
        {
            get { return unit; }
            set { unit = value; }
        }

        /// <summary>
        /// Gets or sets the rate at which the measurements were taken.
        /// </summary>
        public double Rate
        {
            get { return rate; }
            set { rate = value; }
        }

        /// <summary>
        /// Gets or sets a numerical index assigned to the measurements in this instance.
        /// </summary>
        public ulong Index
        {
            get { return FIndex; }
            set { FIndex = value; }
        }

        /// <summary>
        /// Gets the statuses for the measurements.
        /// </summary>
        [XmlIgnoreAttribute()]
        public List<AcquisitionDataStatus> Statuses
        {
            get
            {
                List<AcquisitionDataStatus> statuses = new List<AcquisitionDataStatus>(measurements.Count);
                if (statusAvailable)
                {
                    foreach (InvalidMeasurement m in InvalidMeasurements)
                    {
                        // Measurement numbers are 1-based, so valid values run from 1 to
                        // measurements.Count inclusive.
                        if ((m.MeasurementNumber < 1) || (m.MeasurementNumber > measurements.Count))
                        {
                            throw (new Exception("Invalid point number"));
                        }

                        // Gaps before a listed measurement are filled with Valid. Entries must be
                        // in ascending order with no duplicates: a later entry with a lower or
                        // repeated number is appended after earlier ones, shifting every following
                        // status.
                        while (statuses.Count < (m.MeasurementNumber - 1))
                        {
                            statuses.Add(AcquisitionDataStatus.Valid);
                        }

                        // Example: 5 readings with entries for numbers 2 and 4 give Valid, s2,
                        // Valid, s4, Valid.
                        statuses.Add(m.Status);
                    }

                    // Readings after the last listed one are treated as Valid, so the result
                    // always has one status per reading.
                    while (statuses.Count < measurements.Count)
                    {
                        statuses.Add(AcquisitionDataStatus.Valid);
                    }

                    return statuses;
                }
                else
                {
                    throw (new Exception("Measurement statuses not available."));
                }
            }
        }

        /// <summary>
        /// Gets a list of AcquisitionPoint objects containing all information about the measurements taken.
        /// </summary>
        [XmlIgnoreAttribute()]
        public List<AcquisitionPoint> AcquisitionPoints
        {
            get
            {
                List<AcquisitionPoint> points = new List<AcquisitionPoint>(measurements.Count);
                List<AcquisitionDataStatus> statuses;
                int p;
                AcquisitionPoint point;

                // Without status tracking every point reports NotAvailable instead of throwing, as
                // Statuses would.
                if (!statusAvailable)
                {
                    statuses = new List<AcquisitionDataStatus>(measurements.Count);
                    foreach (double m in measurements)
                    {
                        statuses.Add(AcquisitionDataStatus.NotAvailable);
                    }
                }
                else
                {
                    statuses = Statuses;
                }

                for (p = 0; p < measurements.Count; p++)
                {
                    point = new AcquisitionPoint();
                    point.Measurement = measurements[p];
                    point.Status = statuses[p];
                    points.Add(point);
                }

                return points;
            }
        }

        /// <summary>
        /// Clears invalid measurements and adds possible replacement values.
        /// </summary>
        /// <param name="replaceValues">List of possibly replacement values.</param>
        /// <returns>Returns the list of measurements.</returns>
        public List<double> ReplaceInvalidMeasurements(Dictionary<AcquisitionDataStatus, double> replaceValues)
        {
            // Returns a new list; the stored measurements are left unchanged.
            List<double> measurements_new = new List<double>(measurements.Count);
            if (statusAvailable)
            {
                // Both a null and an empty dictionary raise ArgumentNullException, with the
                // message passed as the parameter name.
                if ((replaceValues != null) && (replaceValues.Count > 0))
                {
                    List<AcquisitionDataStatus> statuses = Statuses;

                    for (int p = 0; p < statuses.Count; p++)
                    {
                        // Any status found as a key is replaced, including Valid if it is present;
                        // statuses not listed keep the original reading.
                        if (replaceValues.ContainsKey(statuses[p]))
                        {
                            measurements_new.Add(replaceValues[statuses[p]]);
                        }
                        else
                        {
                            measurements_new.Add(measurements[p]);
                        }
                    }
                }
                else
                {
                    throw new ArgumentNullException("No replace keys specified.");
                }
            }
            else
            {
                throw (new Exception("Measurement statuses not available."));
            }

            return measurements_new;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AcquisitionData"/> class using a serialized object.
        /// </summary>
        /// <param name="info">Serialized object providing constructor information.</param>
        /// <param name="context">Streaming context providing information about the serialized object's origins.</param>
        protected AcquisitionData(SerializationInfo info, StreamingContext context)
        {
            // The schema is read but not checked, so every stored layout is read as version 1.
            int schema = info.GetInt32("schema");
            serialNumber = info.GetString("serialNumber");
            channelNumber = info.GetInt32("channelNumber");
            statusAvailable = info.GetBoolean("statusAvailable");
            measurements = (List<double>)info.GetValue("measurements", typeof(List<double>));
            invalidMeasurements = (List<InvalidMeasurement>)info.GetValue("invalidMeasurements", typeof(List<InvalidMeasurement>));
            phenomenon = (Phenomenon)info.GetValue("phenomenon", typeof(Phenomenon));
            unit = (Unit)info.GetValue("unit", typeof(Unit));
            // Stored under the key "frequency"; renaming the key would break reading data already
            // written.
            rate = info.GetDouble("frequency");
            FIndex = info.GetUInt64("index");
        }

        /// <summary>
        /// Get information about this object for serialization purpose.
        /// </summary>
        /// <param name="info">Serialized object providing information to complete the serialization.</param>
        /// <param name="context">Serialization context providing information about the target of the serialized object.</param>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("schema", Schema);
            info.AddValue("serialNumber", serialNumber);
            info.AddValue("channelNumber", channelNumber);
            info.AddValue("statusAvailable", statusAvailable);
            info.AddValue("measurements", measurements);
            info.AddValue("invalidMeasurements", invalidMeasurements);
            info.AddValue("phenomenon", phenomenon);
            info.AddValue("unit", unit);
            // Must match the key read in the serialization constructor.
            info.AddValue("frequency", rate);
            info.AddValue("index", FIndex);
        }

        /// <summary>
        /// Create new object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        public virtual object Clone()
        {
            // Copies through the copy constructor, so the lists are duplicated but
            // InvalidMeasurement elements are shared with the original.
            return new AcquisitionData(this);
        }
    }
}
