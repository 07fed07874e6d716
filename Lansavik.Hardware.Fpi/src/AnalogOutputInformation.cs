/*
 * Provides a serializable, COM-visible analog output description whose state lives in
 * AnalogOutputInformationBase; Clone returns a copy made through the copy constructor.
 */
using System;
using System.Runtime.InteropServices;
using Lansavik.Hardware;

namespace Lansavik.Hardware.Fpi
{
    [Serializable]
    [Guid("B0E9B9BF-79FB-41a2-A17C-E235CB963BDD")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    public class AnalogOutputInformation : AnalogOutputInformationBase, ICloneable
    {
        #region Constructors

        public AnalogOutputInformation()
            : base() { }

        /// <summary>
        /// Copies through the base class copy constructor, since this class adds no fields of its
        /// own.
        /// </summary>
        public AnalogOutputInformation(AnalogOutputInformation obj)
            : base(obj){ }

        #endregion

        #region ICloneable Members

        public override object Clone()
        {
            return new AnalogOutputInformation(this);
        }

        #endregion

    }//end class AnalogOutputInformation
}
