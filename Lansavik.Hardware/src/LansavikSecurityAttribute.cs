using System;

namespace Lansavik.Hardware {	
	/// <summary>
	/// Names the module family a class supplies the secure-mode password for.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class LansavikSecurityAttribute : Attribute
	{
		private string name;

		public LansavikSecurityAttribute(string name) {
			this.name = name;
		}

		public string Name {
			get {
				return name;
			}
		}
	}	
}
