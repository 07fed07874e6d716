using System;

namespace Lansavik.Hardware {	
	/// <summary>
	/// Names the module type a controller class drives.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class ControllerAttribute : Attribute
	{
		private string name;

		public ControllerAttribute(string name) {
			this.name = name;
		}

		public string Name {
			get {
				return name;
			}
		}
	}	
}
