/*
 * Holds an optical fiber's cladding and core diameters, index profile, material and free-text
 * description, and lets it be copied, compared and stored through .NET serialization. A new
 * instance starts with NaN diameters and Unknown enum values unless it is built from given values
 * or another fiber. Only the two diameter setters check their input. GetObjectData and the
 * protected serialization constructor must agree on key names and value types. Equals and
 * GetHashCode use all five fields, so changing a field after using a fiber as a dictionary key
 * loses that entry.
 */
namespace Lansavik.Hardware
{
	using System;
	using System.Diagnostics;
	using System.Runtime.InteropServices;
	using System.Runtime.Serialization;
	using System.Security.Permissions;

	/// <summary>
	/// Stores the optical fiber properties
	/// </summary>
	[ Serializable(), ClassInterface(ClassInterfaceType.AutoDual), ComVisible(true), Guid("0A0D6CF6-536B-4a5a-AB1E-5DE01B425367") ]
	public class Fiber : ICloneable, ISerializable
	{
		/// <summary>
		/// Version number written under the "schema" key with each serialized fiber.
		/// </summary>
		public const int Schema = 1;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double claddingDiameter;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double coreDiameter;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string description;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private IndexProfile indexProfile;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private FiberMaterial material;

		#region Constructors

		public Fiber()
		{
			// NaN marks a diameter as unknown; the setters also let NaN through, because NaN <= 0
			// is false.
			claddingDiameter = double.NaN;
			coreDiameter = double.NaN;
			description = "";
			indexProfile = IndexProfile.Unknown;
			material = FiberMaterial.Unknown;
		}

		/// <summary>
		/// Copies every field directly, so no validation runs; a null obj throws
		/// NullReferenceException.
		/// </summary>
		public Fiber(Fiber obj)
		{
			claddingDiameter = obj.claddingDiameter;
			coreDiameter = obj.coreDiameter;
			description = obj.description;
			indexProfile = obj.indexProfile;
			material = obj.material;
		}

		/// <summary>
		/// Stores the arguments as given, without the diameter setter checks, so zero or negative
		/// diameters can enter here.
		/// </summary>
		public Fiber(double claddingDiameter, double coreDiameter, string description, IndexProfile indexProfile, FiberMaterial material)
		{
			this.claddingDiameter = claddingDiameter;
			this.coreDiameter = coreDiameter;
			this.description = description;
			this.indexProfile = indexProfile;
			this.material = material;
		}

		#endregion

		#region Serialization

		/// <summary>
		/// The formatter calls this when restoring, reading the keys GetObjectData wrote; the
		/// schema value is read first, before the fields.
		/// </summary>
		protected Fiber(SerializationInfo info, StreamingContext context)
		{
			int schema = info.GetInt32("schema");

			claddingDiameter = info.GetDouble("claddingDiameter");
			coreDiameter = info.GetDouble("coreDiameter");
			description = info.GetString("description");
			indexProfile = (IndexProfile)info.GetValue("indexProfile", typeof(IndexProfile));
			material = (FiberMaterial)info.GetValue("material", typeof(FiberMaterial));
		}

		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Key names and the value types written here must match what the serialization
			// constructor reads, or restoring throws.
			info.AddValue("schema", Schema);

			info.AddValue("claddingDiameter", claddingDiameter);
			info.AddValue("coreDiameter", coreDiameter);
			info.AddValue("description", description);
			info.AddValue("indexProfile", IndexProfile);
			info.AddValue("material", material);
		}

		#endregion

		#region Overrided framework members

		public override bool Equals(object obj)
		{
			bool ret = false;
			// Requiring the exact same runtime type means a Fiber never equals a subclass
			// instance, even with identical fields.
			if ((obj != null) && (GetType() == obj.GetType()))
			{
				Fiber o = (Fiber)obj;
				ret = true;
				// Double.Equals treats two NaN values as equal, so two default-constructed fibers
				// compare equal although NaN == NaN is false.
				ret &= o.claddingDiameter.Equals(this.claddingDiameter);
				ret &= o.coreDiameter.Equals(this.coreDiameter);
				ret &= String.Equals(o.description, this.description);
				ret &= o.indexProfile.Equals(this.indexProfile);
				ret &= o.material.Equals(this.material);
			}

			return ret;
		}

		public override int GetHashCode()
		{
			// XORs the field hashes; a null description adds 0, consistent with Equals treating
			// two null descriptions as equal.
			return claddingDiameter.GetHashCode() ^ coreDiameter.GetHashCode() ^ (description == null ? 0 : description.GetHashCode()) ^
				indexProfile.GetHashCode() ^ material.GetHashCode();
		}

		public override string ToString()
		{
			// Both diameters are multiplied by 1,000,000 before printing, so 0.000125 prints near
			// 125; the float factor can add rounding digits. The index profile is not included.
			return "Cladding:" + (claddingDiameter * 1000000.0f) + ", Core:" + (coreDiameter * 1000000.0f) + ", Material:" +
				material.ToString() + ", Description:" + description;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the property CoreDiameter of the object Fiber
		/// </summary>
		/// <value>System.Double</value>
		public double CoreDiameter
		{
			get
			{
				return coreDiameter;
			}
			set
			{
				// Rejects zero and negative values; NaN and infinity still pass this check.
				if (value <= 0)
				{
					throw new ArgumentException("Core ferrule must be upper than 0µm.");
				}
				coreDiameter = value;
			}
		}
		/// <summary>
		/// Gets or sets the property CladdingDiameter of the object Fiber
		/// </summary>
		/// <value>System.Double</value>
		public double CladdingDiameter
		{
			get
			{
				return claddingDiameter;
			}
			set
			{
				if (value <= 0)
				{
					throw new ArgumentException("Cladding ferrule must be upper than 0µm.");
				}
				claddingDiameter = value;
			}
		}
		/// <summary>
		/// Gets or sets the property Description of the object Fiber
		/// </summary>
		/// <value>System.String</value>
		public string Description
		{
			get
			{
				return description;
			}
			set
			{
				description = value;
			}
		}
		/// <summary>
		/// Gets or sets the property IndexProfile of the object Fiber
		/// </summary>
		/// <value>Lansavik.Hardware.IndexProfile</value>
		public IndexProfile IndexProfile
		{
			get
			{
				return indexProfile;
			}
			set
			{
				indexProfile = value;
			}
		}
		/// <summary>
		/// Gets or sets the property Material of the object Fiber
		/// </summary>
		/// <value>Lansavik.Hardware.FiberMaterial</value>
		public FiberMaterial Material
		{
			get
			{
				return material;
			}
			set
			{
				material = value;
			}
		}

		#endregion

		/// <summary>
		/// Builds a new Fiber through the copy constructor; both fibers refer to the same
		/// description string, which is immutable.
		/// </summary>
		public object Clone()
		{
			return new Fiber(this);
		}
	}
}
