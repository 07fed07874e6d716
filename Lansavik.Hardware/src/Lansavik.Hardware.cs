using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Security.Permissions;

namespace Lansavik.Hardware
{
	/// <summary>
	/// 	<para>
	/// 		Generic exception that wraps all the exceptions into one.
	/// 	</para>
	/// </summary>
	[Serializable()]
	public class ListException : Exception, ISerializable
	{
		private Exception[] exceptions;

		/// <summary>
		/// 	<para>Initializes a new instance of the <see cref="ListException" /> class.</para>
		/// </summary>
		public ListException() : base()
		{
			// Starts with an empty array instead of null, so List never returns null for instances
			// built with this constructor.
			exceptions = new Exception[ 0 ];
		}// ListException

		/// <summary>
		/// 	<para>Initializes a new instance of the <see cref="ListException" /> class.</para>
		/// </summary>
		/// <param name="message">
		/// <para>Message to be associated with the exception.</para>
		/// </param>
		public ListException(string message) : base(message)
		{
			// Empty rather than null, matching the parameterless constructor, so callers can loop
			// over List without a null check.
			exceptions = new Exception[ 0 ];
		}// ListException

		/// <summary>
		/// 	<para>Initializes a new instance of the <see cref="ListException" /> class.</para>
		/// </summary>
		/// <param name="message">
		/// 	<para>Message associated to the exception.</para>
		/// </param>
		/// <param name="exceptions">
		/// 	<para>Exceptions associated to this exception.</para>
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// 	<para><paramref name="exceptions" /> is a <see langword="null" /> reference (<b>Nothing</b> in Visual Basic).</para>
		/// </exception>
		public ListException(String message, Exception[] exceptions) : base(message)
		{
			// Test parameters
			if (exceptions == null)
				throw new ArgumentNullException("exceptions");

			// Assign values
			this.exceptions = exceptions;
		}// ListException

		/// <summary>
		/// 	<para>Initializes a new instance of the <see cref="ListException" /> class.</para>
		/// </summary>
		/// <param name="message">
		/// 	<para>Message associated to the exception.</para>
		/// </param>
		/// <param name="innerException">
		/// 	<para>Exception associated to this exception.</para>
		/// </param>
		public ListException(string message, Exception innerException) : base(message, innerException)
		{
			// The single inner exception is kept by the base class only and is not added to List,
			// which stays empty.
			exceptions = new Exception[ 0 ];
		}// ListException

		/// <summary>
		/// 	<para>Initializes a new instance of the <see cref="ListException" /> class.</para>
		/// </summary>
		/// <param name="message">
		///     <para>Message associated to the exception.</para>
		/// </param>
		/// <param name="exceptions">
		///     <para>Exceptions associated to this exception.</para>
		/// </param>
		/// <param name="innerException">
		///     <para>Exception associated to this exception.</para>
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// 	<para><paramref name="exceptions" /> is a <see langword="null" /> reference (<b>Nothing</b> in Visual Basic).</para>
		/// </exception>
		public ListException(string message, Exception[] exceptions, Exception innerException) : base(message, innerException)
		{
			// Test parameters
			if (exceptions == null)
				throw new ArgumentNullException("exceptions");

			// Assign values
			this.exceptions = exceptions;
		}// ListException

		/// <summary>
		/// 	<para>Initializes a new instance of the <see cref="ListException" /> class.</para>
		/// </summary>
		/// <param name="info">
		/// 	<para> Serialized data.</para>
		/// </param>
		/// <param name="context">
		/// 	<para>Context description.</para>
		/// </param>
		protected ListException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			// The key "Exceptions" must match the name written in GetObjectData, or
			// deserialization throws a SerializationException.
			exceptions = (Exception[]) info.GetValue("Exceptions", typeof(Exception[]));
		}// ListException

		/// <summary>
		/// 	<para>
		/// 		Gets the exceptions of the exception.
		/// 	</para>
		/// </summary>
		public Exception[] List
		{
			// Returns the stored array itself, so a caller that changes an element also changes
			// this exception's list.
			get { return exceptions; }

			// Null is rejected so that List keeps the non-null rule the constructors set up. An
			// empty array is allowed.
			set
			{
				// Test value
				if (value == null)
					throw new ArgumentNullException("value");

				// Assign values
				exceptions = value;
			}// set
		}// List

		/// <summary>
		/// 	<para>
		/// 		Gets the serialization object data.
		/// 	</para>
		/// </summary>
		/// <param name="info">
		/// 	<para>Serialization information.</para>
		/// </param>
		/// <param name="context">
		/// 	<para>Serialization context.</para>
		/// </param>
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Call super
			base.GetObjectData(info, context);

			// Serialize object
			info.AddValue("Exceptions", exceptions);
		}// GetObjectData
	}// ListException
	
	/// <summary>
	/// 	<para>
	/// 		This class stores information about connector object. This class is used by
	/// 		<see cref="Lansavik.Hardware.Cabling">Cabling</see> and <see cref="Lansavik.Hardware.Link">Link</see> classes. Connector describe
	/// 		the physical connector that is linked to an <see cref="Lansavik.Hardware.Interface">Interface</see> or
	///         <see cref="Lansavik.Hardware.Link">Link</see>.
	/// 	</para>
	/// </summary>
	[Serializable()]
	[Guid("C683B1E5-1136-4348-AB4D-4A335E6F9572")]
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class Connector : ICloneable, ISerializable
	{
		#region Constants
		
		/// <summary>
		/// 	<para>
		///         Current class schema represented by a constant that identifies the current class version and serves reference in the deserialization process.
		/// 	</para>
		/// </summary>
		public const Int32 Schema = 1;
		
		#endregion
		
		#region Fields
		
		/// <summary>
		/// 	<para>
		/// 		Description about the connector.
		/// 	</para>
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private String description;
		
		/// <summary>
		/// 	<para>
		/// 		Material of connector.
		/// 	</para>
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ConnectorMaterial material;
		
		/// <summary>
		/// 	<para>
		/// 		Model of connector.
		/// 	</para>
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private String model;
		
		/// <summary>
		/// 	<para>
		/// 		Polishing of connector.
		/// 	</para>
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Polishing polishing;
		
		/// <summary>
		/// 	<para>
		/// 		Type of connector.
		/// 	</para>
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ConnectorType type;
		
		#endregion
		
		#region Constructors
		
		/// <summary>
		/// 	<para>
		/// 		Creates a new instance of the <see cref="Connector">Connector</see> class.
		/// 	</para>
		/// </summary>
		public Connector()
		{
			// Initialize variables
			description = "Unknown";
			// A new connector gets Unknown for every enum and "Unknown" for both strings. That
			// keeps Equals and ToString free of nulls for default-built instances.
			material = ConnectorMaterial.Unknown;
			model = "Unknown";
			polishing = Polishing.Unknown;
			type = ConnectorType.Unknown;
		}// Connector
		#region Connector(Connector)
		
		/// <summary>
		/// 	<para>
		/// 		Creates a new instance of the <see cref="Connector">Connector</see> class.
		/// 	</para>
		/// </summary>
		/// <param name="obj">
		/// 	<para>An object to be copied.</para>
		/// </param>
		public Connector(Connector obj)
		{
			// Copies field by field. Strings are immutable and the other members are enums, so the
			// copy shares no mutable state with obj. A null obj throws NullReferenceException
			// here.
			description = obj.description;
			// Goes through the Material property, whose setter only assigns the field, so this
			// matches the direct field copies around it.
			Material = obj.Material;
			model = obj.model;
			polishing = obj.polishing;
			type = obj.type;
		}// Connector
		#endregion
		#region Connector(String, ConnectorMaterial, String, Polishing, ConnectorType)
		
		/// <summary>
		/// 	<para>
		/// 		Creates a new instance of the <see cref="Connector">Connector</see> class.
		/// 	</para>
		/// </summary>
		/// <param name="description">
		/// 	<para><para>See <see cref="P:Description">Description</see> property for details.</para></para>
		/// </param>
		/// <param name="material">
		/// 	<para><para>See <see cref="P:Material">Material</see> property for details.</para></para>
		/// </param>
		/// <param name="model">
		/// 	<para><para>See <see cref="P:Model">Model</see> property for details.</para></para>
		/// </param>
		/// <param name="polishing">
		/// 	<para><para>See <see cref="P:Polishing">Polishing</see> property for details.</para></para>
		/// </param>
		/// <param name="type">
		/// 	<para><para>See <see cref="P:Type">Type</see> property for details.</para></para>
		/// </param>
		public Connector(String description, ConnectorMaterial material, String model, Polishing polishing, ConnectorType type)
		{
			// Values are stored as given, with no null check.
			this.description = description;
			this.material = material;
			this.model = model;
			this.polishing = polishing;
			this.type = type;
		}// Connector
		#endregion
		#region Connector(SerializationInfo, StreamingContext)
		
		/// <summary>
		/// 	<para>
		/// 		Creates a new instance of the <see cref="Connector">Connector</see> class.
		/// 	</para>
		/// </summary>
		protected Connector(SerializationInfo info, StreamingContext context)
		{
			// The schema value is read but not compared to the Schema constant, so a stream
			// written with any schema number loads the same way. Reading it still throws when the
			// key is absent.
			info.GetInt32("schema");
			description = info.GetString("description");
			material = (ConnectorMaterial) info.GetValue("material", typeof(ConnectorMaterial));
			model = info.GetString("model");
			polishing = (Polishing) info.GetValue("polishing", typeof(Polishing));
			type = (ConnectorType) info.GetValue("type", typeof(ConnectorType));
		}// Connector
		#endregion
		#endregion
		
		#region Serialization methods
		
		/// <summary>
		/// 	<para>
		/// 		Gets the serialization object data.
		/// 	</para>
		/// </summary>
		/// <param name="info">
		/// 	<para>Serialization information.</para>
		/// </param>
		/// <param name="context">
		/// 	<para>Serialization context.</para>
		/// </param>
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Define Schema value
			info.AddValue("schema", Schema);
			
			// Serialize members
			info.AddValue("description", this.description);
			// Enums are stored as boxed values under these keys. The deserialization constructor
			// reads them back with the same enum types, so renaming a key or changing a field's
			// type breaks old streams.
			info.AddValue("material", this.material);
			info.AddValue("model", this.model);
			info.AddValue("polishing", this.polishing);
			info.AddValue("type", this.type);
		}// GetObjectData
		
		#endregion
		
		#region Methods

		/// <summary>
		/// 	<para>
		/// 		Verifies equality.
		/// 	</para>
		/// </summary>
		/// <param name="obj">
		/// 	<para>Object being compared.</para>
		/// </param>
		/// <returns>
		/// 	<para>TRUE if both object are equals, FALSE otherwise.</para>
		/// </returns>
		public override Boolean Equals ( Object obj )
		{
			// Stays false for null or a different runtime type, so those cases return false
			// without comparing fields.
			Boolean b = false;
			
			// Test parameter
			if (obj != null && this.GetType() == obj.GetType())
			{
				// The GetType check above makes this cast exact. A subclass instance never equals
				// a base Connector, even when every field matches.
				Connector v = (Connector) obj;
				// Starts true and ANDs in each field, so every field is compared even after one
				// differs. The result is true only when all five match.
				b = true;
				// String.Equals takes a null description or model on either side.
				b &= String.Equals(v.description, this.description);
				b &= v.material.Equals(this.material);
				b &= String.Equals(v.model, this.model);
				b &= v.polishing.Equals(this.polishing);
				b &= v.type.Equals(this.type);
			}
			
			return b;
		}
		
		/// <summary>
		/// 	<para>
		/// 		Creates a unique hash code.
		/// 	</para>
		/// </summary>
		/// <returns>
		/// 	<para>Hash code.</para>
		/// </returns>
		public override Int32 GetHashCode ()
		{
			// Combines the five fields that Equals compares, so equal connectors share a key.
			return (description == null ? 0 : description.GetHashCode()) ^ material.GetHashCode() ^
				(model == null ? 0 : model.GetHashCode()) ^ polishing.GetHashCode() ^ type.GetHashCode();
		}
		
		/// <summary>
		/// 	<para>
		/// 		Serializes current object into a string format.
		/// 	</para>
		/// </summary>
		/// <returns>
		/// 	<para>Current object in string format.</para>
		/// </returns>
		public override String ToString ()
		{
			// Field order here is Model, Polishing, Material, Type, Description, which differs
			// from declaration order. A null model or description is written as an empty string,
			// because string concatenation treats null as empty.
			return "Model:" + this.model + ", Polishing:" + this.polishing.ToString() + ", Material:" + this.material.ToString() + ", Type:" + this.type.ToString() + ", Description:" + this.description;
		}
		
		#endregion
		
		#region Properties
		
		/// <summary>
		/// 	<para>
		/// 		Gets or sets description.
		/// 	</para>
		/// </summary>
		public String Description
		{
			// The getters and setters have no validation, so any string, including null, and any
			// enum value, even one that is not defined, can be stored.
			get { return description; }
			set { description = value; }
		}
		
		/// <summary>
		/// 	<para>
		/// 		Gets or sets material.
		/// 	</para>
		/// </summary>
		public ConnectorMaterial Material
		{
			get { return material; }
			set { material = value; }
		}
		
		/// <summary>
		/// 	<para>
		/// 		Gets or sets model.
		/// 	</para>
		/// </summary>
		public String Model
		{
			get { return model; }
			set { model = value; }
		}
		
		/// <summary>
		/// 	<para>
		/// 		Gets or sets polishing.
		/// 	</para>
		/// </summary>
		public Polishing Polishing
		{
			get { return polishing; }
			set { polishing = value; }
		}
		
		/// <summary>
		/// 	<para>
		/// 		Gets or sets type.
		/// 	</para>
		/// </summary>
		public ConnectorType Type
		{
			get { return type; }
			set { type = value; }
		}
		
		#endregion
		
		#region ICloneable Members
		
		/// <summary>
		/// 	<para>
		/// 		Gets a clone of current object.
		/// 	</para>
		/// </summary> 
		/// <returns>
		/// 	<para>A object copy of the original one.</para>
		/// </returns>
		/// <remarks>
		/// 	<para>This method is used in all types to ensure a object copy.</para>
		/// </remarks>
		public Object Clone ()
		{
			// Builds the clone with the copy constructor, so any field added to Connector must
			// also be copied there, or clones will lose it.
			return new Connector(this);
		}
		#endregion
	}// Connector
}// Lansavik.Hardware
