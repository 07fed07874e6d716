/*
 * Contract for acquisition on each channel: start and stop by channel number, read counters and
 * buffered AcquisitionData, and receive results through two events. Every method that takes a
 * channel identifies it by an int, while Data() with no argument returns a List.
 */
using System;
using System.Collections.Generic;

namespace Lansavik.Hardware
{
    public interface IAcquisitionController
    {
        void Start(int channelNumber, bool logStatus);

        /// <summary>
        /// Because ModuleInformationBase is passed by ref, an implementation can assign a different
        /// object to the caller's variable.
        /// </summary>
        void Start(int channelNumber, bool logStatus, ref ModuleInformationBase moduleInformation);

        void Start(int channelNumber, bool logStatus, int nbOfData);

        void Start(int channelNumber, bool logStatus, ref ModuleInformationBase moduleInformation, int nbOfData);

        void Stop(int channelNumber);

        void StopAll();

        bool ReadAcquisitionData(int channelNumber, out uint dataReceived, out uint dataLost);

        Boolean AcquisitionRunning(int channelNumber);

        /// <summary>
        /// The return type is nullable, so callers must handle a null result.
        /// </summary>
        DateTime? StartedDate(int channelNumber);

        int NumberOfPointsRequiredToFireEvent { get; set; }

        int NumberOfAvailableData(int channelNumber);

        AcquisitionData Data(int channelNumber);

        AcquisitionData Data(int channelNumber, int numberOfPoints);

        List<AcquisitionData> Data();

        event AcquisitionDataAvailableEventHandler AcquisitionDataAvailable;

        event AcquisitionErrorEventHandler AcquisitionError;
    }
}
