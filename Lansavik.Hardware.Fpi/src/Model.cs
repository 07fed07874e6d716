/*
 * Holds two strings, ModuleController and UserControl, and copies them through a copy constructor,
 * Clone, or custom ISerializable serialization. GetObjectData writes a schema number and both
 * strings under fixed keys, and the protected constructor reads the same keys back in that order.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Permissions;
using System.Xml.Serialization;

namespace Lansavik.Hardware.Fpi
{
	[Serializable]
	public class Model : ICloneable, ISerializable
	{
	public Model()
	{
	}

	public Model(string moduleController, string userControl)
	{
		this.moduleController = moduleController;
		this.userControl = userControl;
	}

	/// <summary>
	/// Clone relies on this; since strings are immutable, copying the references gives the clone no
	/// shared mutable state.
	/// </summary>
	public Model(Model obj)
	{
		moduleController = obj.moduleController;
		userControl = obj.userControl;
	}

		/// <summary>
		/// Written under "schema" on every save; the deserialization constructor reads it but sets
		/// no field from it.
		/// </summary>
		public const int Schema = 1;

		#region Properties

		[DebuggerBrowsable(DebuggerBrowsableState.Never)] 
		private string moduleController;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)] 
		private string userControl;
		public string ModuleController { get { return moduleController; } set { moduleController = value; } }
		public string UserControl { get { return userControl; } set { userControl = value; } }

		#endregion

		#region Serialization

		/// <summary>
		/// Called by the formatter; the keys must match those written in GetObjectData, otherwise
		/// the getters throw SerializationException.
		/// </summary>
		protected Model(SerializationInfo info, StreamingContext context)
		{
			info.GetInt32("schema");
			moduleController = info.GetString("moduleController");
			userControl = info.GetString("userControl");
		}

		[SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter=true)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("schema", Schema);
			info.AddValue("moduleController", moduleController);
			info.AddValue("userControl", userControl);
		}

		#endregion

		#region ICloneable

		public object Clone()
		{
			return new Model(this);
		}

		#endregion

	}
}
