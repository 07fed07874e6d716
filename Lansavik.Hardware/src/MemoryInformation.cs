/*
 * Pairs an address with an array of 16-bit words and a Line string. It supports deep cloning,
 * serialization under fixed keys, and value equality across all three fields. The Address and Data
 * setters raise PropertyChanged; Line, an auto-property, does not.
 */
using System;
using System.Text;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Security;
using System.ComponentModel;

namespace Lansavik.Hardware
{
    [Serializable]
    public class MemoryInformation : ICloneable, ISerializable, INotifyPropertyChanged
    {
        public const int Schema = 1;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        uint address;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ushort[] data;
        public MemoryInformation()
        {
            address = 0;
            data = null;
            Line = "";  
        }

        public MemoryInformation(MemoryInformation obj)
        {
            address = obj.address;
            // DeepCopyData gives the copy its own array, so element edits on either object never
            // reach the other.
            data = this.DeepCopyData(obj.data);
            Line = obj.Line;
        }

        protected MemoryInformation(SerializationInfo info, StreamingContext context)
        {
            int schema = info.GetInt32("schema");
            address = info.GetUInt32("address");
            data = (ushort[])info.GetValue("data", typeof(ushort[]));
            Line = info.GetString("line");
        }
        [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("schema", MemoryInformation.Schema);
            info.AddValue("address", address);
            info.AddValue("data", data);
            info.AddValue("line", Line);
        }

        /// <summary>
        /// A null source stays null; otherwise each element is copied into a new array of the same
        /// length, upper bound plus one for this zero-based array.
        /// </summary>
        private ushort[] DeepCopyData(ushort[] source)
        {
            if (source == null)
                return null;
            ushort[] destination = new ushort [source.GetUpperBound(0) + 1];
            for (int i = 0; i <= source.GetUpperBound(0); i++)
            {
                destination[i] = source[i];
            }
            return destination;
        }
        public override bool Equals(object obj)
        {   
            bool equal = false;
            // Requires the exact same runtime type, so a subclass instance never equals a base
            // instance, and vice versa.
            if( obj != null && GetType () == obj.GetType () )
            {
                MemoryInformation info = (MemoryInformation)obj;
                equal = true;

                equal &= info.address.Equals(address); 
                // When either array is null, both must be null. Otherwise lengths are compared
                // first, then each element.
                if (info.data == null || this.data == null)
                    equal &= info.data == this.data;
                else if (info.data.Length != this.data.Length)
                    equal = false;
                else
                {
                    for (int i = data.GetLowerBound(0); i <= data.GetUpperBound(0); i++)
                    {
                        if (data[i] != info.data[i])
                        {
                            equal = false;
                        }
                    }
                }
                equal &= this.Line == info.Line;
                
            }

           return equal;
        }


        public  override int GetHashCode()
        {
            // Uses the same fields Equals compares, so equal objects hash equally: address and
            // Line are XORed, then each word is folded in as hash*31+word.
            int hash = address.GetHashCode() ^ (Line == null ? 0 : Line.GetHashCode());
            if (data != null)
                foreach (ushort word in data)
                    hash = hash * 31 + word;
            return hash;
        }

        public override String ToString()
        { 
            // Address 16 with four words prints "Address:16, Data:4 points"; no data prints 0 points.
            return "Address:" + this.address + ", Data:" + (data == null ? 0 : data.GetUpperBound(0)+1) + " points"; 
        }
        #region properties
        public uint Address { 
            get
            {
                    return address;
            }
            set
            {
                if (address != value)
                {
                    address = value;
                    NotifyPropertyChanged("Address");
                }
            }
        }

        public ushort[] Data
        {
            get
            {
                return data;
            }
            set
            {
                // Null is rejected with ArgumentNullException, although the constructor starts
                // data as null. Any non-null assignment, even the same array, raises
                // PropertyChanged.
                if (value != null) data = value;
                else throw new ArgumentNullException();
                NotifyPropertyChanged("Data");
            }
        }

        /// <summary>
        /// Changes here raise no PropertyChanged event, yet Equals, GetHashCode and serialization
        /// all include this value.
        /// </summary>
        public string Line { get; set; }
       
        #endregion
        #region IClonable Members
        /// <summary>
        /// Returns a deep copy through the copy constructor.
        /// </summary>
        public object Clone()
	    {
	        return new MemoryInformation (this);

	    }
	    #endregion
        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string prop)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(prop));
            }
        }
        #endregion
    }
}
