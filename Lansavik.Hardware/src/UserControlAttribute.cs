/*
 * Attribute for classes, repeatable on one class, holding a single read-only name set at
 * construction.
 */
using System;

namespace Lansavik.Hardware {	
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class UserControlAttribute : Attribute
	{
		private string name;

		public UserControlAttribute(string name) {
			this.name = name;
		}

		public string Name {
			get {
				return name;
			}
		}
	}	
}
