using System;
using System.Collections.Generic;
using System.Linq;

namespace Lansavik.Hardware
{
    /// <summary>
    /// Represent a lansavik module that has a CCD module
    /// </summary>
    public interface ILansavikRestrictedCCD
    {
        /// <summary>
        /// Retrieve CCD module informations
        /// </summary>
        CCD_Infos CCDInfos
        {
            get;
        }
        /// <summary>
        /// Retrieve the count of CCD in the module
        /// </summary>
        byte CCDCount
        {
            // Both the count and CCD_Id are bytes, so a module addresses at most 256 sensors.
            get;
        }
        /// <summary>
        /// Retrieve information from a CCD
        /// </summary>
        CCD_Info CCDGetInfo(byte CCD_Id);

        /// <summary>
        /// Start acquisition on a CCD sensor
        /// </summary>
        /// <param name="CCD_Id">Index of the CCD sensor</param>
        /// <param name="Scaled">Scaled acquisition allow to retrieve only half of the data</param>
        CCD_Info CCDStart(byte CCD_Id, bool Scaled);

        /// <summary>
        /// Stop acquisition on CCD sensor
        /// </summary>
        /// <param name="CCD_Id">Index of the CCD sensor</param>
        void CCDStop(byte CCD_Id);

        /// <summary>
        /// Retrieve all pixel data of a row
        /// Remark : once the reading of the CCD Row is finished (i.e. the end of the CCD), a new CCDStart is needed.
        /// </summary>
        List<CCD_Pixel> CCDGetRowData(byte CCD_Id, UInt16 Row_Index);
        /// <summary>
        /// Retrieve all pixel data of the CCD
        /// Remark : once the reading of the CCD Row is finished (i.e. the end of the CCD), a new CCDStart is needed.
        /// </summary>
        List<CCD_Pixel> CCDGetAllRowData(byte CCD_Id);
        /// <summary>
        /// Retrieve data from CCD using filter parameters
        /// </summary>
        /// <param name="CCD_Id">Index of the CCD sensor</param>
        /// <param name="Row_Index_Start">Selected begining index of the row</param>
        /// <param name="Row_Count">Selected number of row to retrieve</param>
        /// <param name="Row_Increment">Selected row increment</param>
        /// <param name="Column_Index_Start">Selected begining index of column</param>
        /// <param name="Column_Count">Selected number of column to retrieve</param>
        /// <param name="Column_Increment">Selected column increment</param>
        List<CCD_Pixel> CCDGetData(byte CCD_Id, UInt16 Row_Index_Start, UInt16 Row_Count, UInt16 Row_Increment, UInt16 Column_Index_Start, UInt16 Column_Count, UInt16 Column_Increment);
    }
}
