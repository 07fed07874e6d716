/*
 * Holds the LED style chosen for a module and an array of ChannelInternalConfiguration entries,
 * with cloning and custom ISerializable serialization. New instances start with an empty array and
 * LargeLed. The copy constructor and Clone give the copy its own array but copy the element values
 * into it, so reference-type entries are shared between original and copy. Serialization stores a
 * schema number, the LED style and the whole array under fixed keys that the protected constructor
 * reads back.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Permissions;
using System.Xml.Serialization;

namespace Lansavik.Hardware.Fpi
{
	[Serializable]
	public class ModuleInternalInformation : ICloneable, ISerializable
	{
		public ModuleInternalInformation()
		{
			// Starts empty rather than null; the copy constructor reads obj.channels.Length and so
			// needs a non-null array.
			channels				= new ChannelInternalConfiguration[0];
			selectedModuleLed		= LedStyle.LargeLed;
		}

		public ModuleInternalInformation(ModuleInternalInformation obj)
		{
			selectedModuleLed		= obj.selectedModuleLed;
			channels				= new ChannelInternalConfiguration[obj.channels.Length];
			Array.Copy(obj.channels, channels, obj.channels.Length);
		}

		public const int Schema = 1;

		#region Properties

		[DebuggerBrowsable(DebuggerBrowsableState.Never)] 
		private LedStyle selectedModuleLed;


		[DebuggerBrowsable(DebuggerBrowsableState.Never)] 
		protected ChannelInternalConfiguration[] channels;

		public LedStyle SelectedModuleLed { get { return selectedModuleLed; } set { selectedModuleLed = value; } }

		public ChannelInternalConfiguration[] Channels
		{
			[DebuggerStepThrough] get { return channels; }
			[DebuggerStepThrough] set
			{
				// Compares references only, so assigning a different array with equal contents
				// still replaces the stored one.
				if (channels != value)
				{
					channels = value;
				}
			}
		}

		#endregion

		#region Serialization

		protected ModuleInternalInformation(SerializationInfo info, StreamingContext context)
		{
			info.GetInt32("schema");
			
			selectedModuleLed		= (LedStyle)info.GetValue("led", typeof(LedStyle));

			// The cast must match the array type written by GetObjectData under "channels".
			channels				= (ChannelInternalConfiguration[])info.GetValue("channels",typeof(ChannelInternalConfiguration[]));
		}

		[SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter=true)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("schema", Schema);
			info.AddValue("led", selectedModuleLed);
			info.AddValue("channels", channels);
		}

		#endregion

		#region ICloneable

		public object Clone()
		{
			return new ModuleInternalInformation(this);
		}

		#endregion
	}
}
