/*
 * Reports a mismatch between a received event's time stamp and the controller's time stamp. Every
 * constructor builds the base message from both values, received first, and keeps them in private
 * fields. The serialization pair writes and then reads back a schema number alongside the base
 * exception data.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Lansavik.Communication {
	
	[Serializable()]
	public class TimeStampException : Exception, ISerializable
	{	
		// Advanced serialization denoted by schema
		public const int Schema = 1;
		
		// Data
		private uint receivedTimeStamp;		/// Time stamp of received event
		private uint controllerTimeStamp;	/// Time stamp of controller
		
		//---------------
		// Constructor
		//---------------
		
		public TimeStampException(uint controllerTimeStamp, uint receivedTimeStamp) : base("Time stamp exception - received: " + receivedTimeStamp + ", controller: " + controllerTimeStamp + ".") {
			// For controller 7 and received 5, the message reads "Time stamp exception - received:
			// 5, controller: 7."
			this.controllerTimeStamp = controllerTimeStamp;
			this.receivedTimeStamp = receivedTimeStamp;
		}

		public TimeStampException(uint controllerTimeStamp, uint receivedTimeStamp, Exception inner) : base("Time stamp exception - received: " + receivedTimeStamp + ", controller: " + controllerTimeStamp + ".", inner) {
			this.controllerTimeStamp = controllerTimeStamp;
			this.receivedTimeStamp = receivedTimeStamp;
		}

		/// <summary>
		/// The extra message is appended straight after the closing full stop with no separator, so
		/// "late" gives "...controller: 7.late".
		/// </summary>
		public TimeStampException(uint controllerTimeStamp, uint receivedTimeStamp, string message) : base("Time stamp exception - received: " + receivedTimeStamp + ", controller: " + controllerTimeStamp + "." + message) {
			this.controllerTimeStamp = controllerTimeStamp;
			this.receivedTimeStamp = receivedTimeStamp;
		}

		public TimeStampException(uint controllerTimeStamp, uint receivedTimeStamp, string message, Exception inner) : base("Time stamp exception - received: " + receivedTimeStamp + ", controller: " + controllerTimeStamp + "." + message, inner) {
			this.controllerTimeStamp = controllerTimeStamp;
			this.receivedTimeStamp = receivedTimeStamp;
		}
		
		//---------------
		// Serialization
		//---------------

		// Called when object is deserialised
		protected TimeStampException(SerializationInfo info, StreamingContext context) : base(info, context) {
			// Schema number
			info.GetInt32("schema");
		}
		
		// Called when object is serialised
		[SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]		
		public override void GetObjectData(SerializationInfo info, StreamingContext context) {
			// The base call stores the message and inner exception first; the schema entry is
			// added to the same info and is what the deserialization constructor reads back.
			base.GetObjectData(info, context);
			// Add schema
			info.AddValue("schema", Schema);
		}
	}	
}
