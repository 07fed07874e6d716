/*
 * Holds one sensor's description as plain fields behind matching properties, plus a deep Clone.
 * The constructor fills every reference field, so a new sensor can be cloned at once. The version
 * is stored as text and parsed on each read, and setting it also sets UseExtendedValues.
 */
namespace Lansavik.Hardware
{
	using System;

	/// <summary>
	/// A sensor as a module's smart connector or the sensor library holds it: its identity, its
	/// connector and fiber, what it measures and the algorithm and coefficients that turn its
	/// signal into that measure. Every field is of a type the sensor library's binder accepts, so
	/// the version is kept as text.
	/// </summary>
	[Serializable]
	public class Sensor : ICloneable
	{
		private string serialNumber;
		private string model;
		private DateTime servicingDate;
		/// <summary>
		/// Holds text such as "2.1"; the Version getter parses it on each read, so every get
		/// returns a new Version object.
		/// </summary>
		private string version;
		private Connector connector;
		private Fiber fiber;
		private Phenomenon phenomenon;
		private Unit unit;
		private AlgorithmType algorithmType;
		private double lowPassFilter;
		private double minCalibrationRange;
		private double maxCalibrationRange;
		private Coefficient[] coefficients;
		private double center;
		private ushort windowOrigin;
		private SignalPolarity signalPolarity;
		private BiasTowardCavity biasTowardCavity;
		private BiasIntensity biasIntensity;
		private PolarityPeakTowardCavity polarityPeakTowardCavity;
		private LoadingType loadingType;
		/// <summary>
		/// Written both by the Version setter and by UseExtendedValues; whichever ran last decides
		/// the value.
		/// </summary>
		private bool useExtendedValues;
		private double[] extendedValues;

		public Sensor()
		{
			// A new sensor has an empty serial number, so ToString gives "" until one is set.
			this.serialNumber = String.Empty;
			this.model = String.Empty;
			// Today's local date at midnight, with no time of day.
			this.servicingDate = DateTime.Now.Date;
			// Written to the field directly, not through Version, so useExtendedValues keeps its
			// default false, which is what the setter's rule gives for 2.1.
			this.version = new Version(2, 1).ToString();
			this.connector = new Connector();
			this.fiber = new Fiber();
			// Empty arrays rather than null, so Clone's Length and array Clone calls work on a
			// fresh sensor.
			this.coefficients = new Coefficient[0];
			this.extendedValues = new double[0];
		}

		public string SerialNumber
		{
			get { return this.serialNumber; }
			set { this.serialNumber = value; }
		}

		public string Model
		{
			get { return this.model; }
			set { this.model = value; }
		}

		public DateTime ServicingDate
		{
			get { return this.servicingDate; }
			set { this.servicingDate = value; }
		}

		/// <summary>
		/// Layout version of the sensor description. Version 2.2 carries extended values, so
		/// setting it turns UseExtendedValues on or off.
		/// </summary>
		public Version Version
		{
			get { return new Version(this.version); }
			set
			{
				// A null value throws NullReferenceException here, before the flag below changes.
				this.version = value.ToString();
				// Version equality compares all four components, and new Version(2, 2) leaves
				// build and revision undefined. So 2.2 gives true, but 2.2.0 gives false, and so
				// does any other version.
				this.useExtendedValues = (value == new Version(2, 2));
			}
		}

		public Connector Connector
		{
			get { return this.connector; }
			set { this.connector = value; }
		}

		public Fiber Fiber
		{
			get { return this.fiber; }
			set { this.fiber = value; }
		}

		public Phenomenon Phenomenon
		{
			get { return this.phenomenon; }
			set { this.phenomenon = value; }
		}

		public Unit Unit
		{
			get { return this.unit; }
			set { this.unit = value; }
		}

		public AlgorithmType AlgorithmType
		{
			get { return this.algorithmType; }
			set { this.algorithmType = value; }
		}

		public double LowPassFilter
		{
			get { return this.lowPassFilter; }
			set { this.lowPassFilter = value; }
		}

		public double MinCalibrationRange
		{
			get { return this.minCalibrationRange; }
			set { this.minCalibrationRange = value; }
		}

		public double MaxCalibrationRange
		{
			get { return this.maxCalibrationRange; }
			set { this.maxCalibrationRange = value; }
		}

		public Coefficient[] Coefficients
		{
			get { return this.coefficients; }
			set { this.coefficients = value; }
		}

		public double Center
		{
			get { return this.center; }
			set { this.center = value; }
		}

		public ushort WindowOrigin
		{
			get { return this.windowOrigin; }
			set { this.windowOrigin = value; }
		}

		public SignalPolarity SignalPolarity
		{
			get { return this.signalPolarity; }
			set { this.signalPolarity = value; }
		}

		public BiasTowardCavity BiasTowardCavity
		{
			get { return this.biasTowardCavity; }
			set { this.biasTowardCavity = value; }
		}

		public BiasIntensity BiasIntensity
		{
			get { return this.biasIntensity; }
			set { this.biasIntensity = value; }
		}

		public PolarityPeakTowardCavity PolarityPeakTowardCavity
		{
			get { return this.polarityPeakTowardCavity; }
			set { this.polarityPeakTowardCavity = value; }
		}

		public LoadingType LoadingType
		{
			get { return this.loadingType; }
			set { this.loadingType = value; }
		}

		public bool UseExtendedValues
		{
			get { return this.useExtendedValues; }
			// Setting this directly can disagree with Version until Version is set again.
			set { this.useExtendedValues = value; }
		}

		public double[] ExtendedValues
		{
			get { return this.extendedValues; }
			set { this.extendedValues = value; }
		}

		public override string ToString()
		{
			return this.serialNumber;
		}

		/// <summary>
		/// A deep copy: connector, fiber, coefficients and extended values are copied too.
		/// </summary>
		public object Clone()
		{
			// Copies every field; value fields are then independent, strings stay shared, and the
			// reference fields are replaced below.
			Sensor clone = (Sensor)this.MemberwiseClone();
			// Connector and fiber must not be null here, or this throws NullReferenceException.
			clone.connector = (Connector)this.connector.Clone();
			clone.fiber = (Fiber)this.fiber.Clone();
			// A new array of the same length, so the clone's array is its own; a null entry stays
			// null in the copy.
			clone.coefficients = new Coefficient[this.coefficients.Length];
			for (int i = 0; i < this.coefficients.Length; i++)
			{
				clone.coefficients[i] = this.coefficients[i] == null ? null : (Coefficient)this.coefficients[i].Clone();
			}
			// Cloning a double array copies the numbers themselves, so the two sensors share
			// nothing here.
			clone.extendedValues = (double[])this.extendedValues.Clone();
			return clone;
		}
	}
}
