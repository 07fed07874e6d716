using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Permissions;
using Lansavik.Hardware;

namespace Lansavik.Hardware {	
	//--------------------------------------
	//	Sensors List
	//--------------------------------------

	[Serializable()]
	public class Sensors : List<Sensor>, ICloneable, ISerializable
	{	
		// Advanced serialization denoted by schema
		public const int Schema = 1;
		
		//-------------
		// Constructor
		//-------------

		public Sensors() : base() {
		}

		/// <summary>
		/// Copies each sensor by Clone, so edits to the copy never reach obj. A null obj throws
		/// before anything is added.
		/// </summary>
		public Sensors(Sensors obj) : base() {
			foreach (Sensor item in obj) {
				Add((Sensor)item.Clone());
			}
		}
		
		//-------------
		// Public
		//-------------
		
		public void Load(string sensorFile) {
			// Check if file exists
			if (File.Exists(sensorFile) == true) {
				Stream fStream = null;
				try {
					BinaryFormatter formatter = new BinaryFormatter();
					// Only allow the types a sensor file is expected to hold
					formatter.Binder = new SensorsBinder();
					// FileAccess.Read lets the file be loaded while another reader holds it open.
					fStream = File.Open(sensorFile, FileMode.Open, FileAccess.Read);
					// The file is read into a separate instance before Clear, so a failed or
					// rejected read leaves the current list untouched.
					Sensors obj = (Sensors)formatter.Deserialize(fStream);
					Clear();
					// Deep copy
					foreach (Sensor item in obj) {
						// Each sensor is cloned again, so this list never shares instances with
						// the deserialised copy.
						Add((Sensor)item.Clone());
					}
				}
				catch (Exception exception) {
					// Rethrow a more informative exception
					throw new Exception("Conversion file corrupted.", exception);
				}
				finally {
					// Close the stream
					if (fStream != null) fStream.Close();
				}
			}
			else {
				// Throw exception
				throw new Exception("File does not exist.");
			}
		}
		
		public void Save(string sensorFile) {
			Stream fStream = null;
			try {
				BinaryFormatter formatter = new BinaryFormatter();
				// FileMode.Create truncates an existing file first, so a failure while writing
				// leaves a partial file behind.
				fStream = File.Open(sensorFile, FileMode.Create, FileAccess.Write);
				formatter.Serialize(fStream, this);
			}
			catch (Exception exception) {
				// Rethrow a more informative exception
				throw new Exception("Sensors backup failed.", exception);
			}
			finally {
				// Close the stream
				if (fStream != null) fStream.Close();
			}
		}
		
		/// <summary>
		/// Returns the first match in list order. Comparison is ordinal string equality, so "a1"
		/// does not match "A1".
		/// </summary>
		public Sensor FindSerialNumber(string serialNumber) {
			// Return null if not found
			Sensor result = null;
			foreach (Sensor item in this) {
				if (item.SerialNumber == serialNumber) {
					result = item;
					break;
				}
			}
			return result;
		}
		
		//-------------
		// Protected
		//-------------
		
		// Called when object is deserialised
		protected Sensors(SerializationInfo info, StreamingContext context) : base() {	
			// Schema number
			info.GetInt32("schema");
			// Get number of sensors from info about to be retrieved
			int numberOfSensors = info.GetInt32("numberOfSensors");
			// Retrieve stored sensors one by one
			for (int i = 0; i < numberOfSensors; i++) {
				// Keys "sensor0" to "sensor{n-1}" must match the names written in GetObjectData.
				// For three sensors these are sensor0, sensor1 and sensor2.
				Add((Sensor)info.GetValue("sensor" + i.ToString(), typeof(Sensor)));
			}
		}

		// Called when object is serialised
		[SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]		
		public void GetObjectData(SerializationInfo info, StreamingContext context) {
			// Add schema
			info.AddValue("schema", Schema);
			// Add number of sensors
			info.AddValue("numberOfSensors", Count);
			// Add each sensor info
			for (int i = 0; i < Count; i++) {
				info.AddValue("sensor" + i.ToString(), this[i]);
			}
		}
		
		//---------------
		// ICloneable
		//---------------
		
		public object Clone() {
			return new Sensors(this);
		}
		
		//---------------
		// Binder
		//---------------
		
		// Restricts deserialisation to sensor data types
		private sealed class SensorsBinder : SerializationBinder
		{
			/// <summary>
			/// A type name that cannot be resolved is rejected the same way as a disallowed one.
			/// Load wraps the exception as a corrupted file.
			/// </summary>
			public override Type BindToType(string assemblyName, string typeName) {
				Type type = Type.GetType(typeName + ", " + assemblyName, false);
				if (type == null || !IsAllowed(type)) {
					throw new SerializationException("Type not allowed: " + typeName);
				}
				return type;
			}
			
			/// <summary>
			/// Arrays are judged by their element type. Generic types are allowed only if every
			/// type argument is allowed as well.
			/// </summary>
			private static bool IsAllowed(Type type) {
				if (type.IsArray) {
					return IsAllowed(type.GetElementType());
				}
				if (type.IsGenericType) {
					foreach (Type argument in type.GetGenericArguments()) {
						if (!IsAllowed(argument)) return false;
					}
					Type definition = type.GetGenericTypeDefinition();
					if (definition == typeof(List<>) || definition == typeof(Dictionary<,>) || definition == typeof(KeyValuePair<,>) || definition == typeof(Nullable<>)) {
						return true;
					}
					// Dictionary serialises its comparer, so comparer types must bind or
					// dictionaries could not load.
					if (definition.Namespace == "System.Collections.Generic" && definition.Name.EndsWith("EqualityComparer`1")) {
						return true;
					}
				}
				// Delegates are refused before the assembly test, so even delegate types declared
				// here never bind.
				if (typeof(Delegate).IsAssignableFrom(type)) {
					return false;
				}
				if (type.Assembly == typeof(Sensors).Assembly || typeof(Sensor).IsAssignableFrom(type)) {
					return true;
				}
				// Any other type outside this assembly must be a simple value type or a string.
				return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime) || type == typeof(TimeSpan) || type == typeof(Guid);
			}
		}
	}
}
