/*
 * Drives FPI-HR modules through an FpiHrRawController, running channel diagnostics under the
 * controller's lock. GetRawController creates that raw controller and stores it in pFpiHrModule,
 * and Diagnostic relies on that field having been set.
 */
using System;
using Lansavik.Communication;

namespace Lansavik.Hardware.Fpi
{
    /// <summary>
    /// Controller of the FPI-HR modules, over FpiHrRawController.
    /// </summary>
    [Controller("FPI-HR")]
    public class FpiHrController : Controller
    {
        #region Members

        /// <summary>The Fpi-Hr module.</summary>
        private FpiHrRawController pFpiHrModule;

        #endregion
        #region Constructor/Destructor/Other

        public FpiHrController(ProtocolBase protocol, AddressBase address)
            : base(protocol, address)
        {
        }

        public FpiHrController(ProtocolBase protocol, AddressBase address, ModuleInformationBase newInformation, ModuleInternalInformation newInternalInformation)
            : base(protocol, address, newInformation, newInternalInformation)
        {
        }

        protected override RawController GetRawController(ProtocolBase protocol, AddressBase address)
        {
            // The typed reference is kept so that the FPI-HR specific calls below need no cast.
            pFpiHrModule = new FpiHrRawController(protocol, address);
            return pFpiHrModule;
        }

        #endregion
        #region Controller implementation

        public override Diagnostic Diagnostic(int channelNumber)
        {
            // Reads the diagnostic without a quality factor.
            return this.Diagnostic(channelNumber, false);
        }

        /// <summary>
        /// Starts the channel's diagnostic and reads it; the module keeps the channel it started.
        /// </summary>
        public override Diagnostic Diagnostic(int channelNumber, bool QFactor)
        {
            // Channels are 1-based: with 4 channels, 1 to 4 are accepted and 0 or 5 throw.
            if (channelNumber < 1 || channelNumber > information.NumberOfChannels)
            {
                throw new ArgumentOutOfRangeException("channelNumber");
            }
            // Starting and reading must run as one step under syncController, or another call
            // could start a different channel between them.
            lock (syncController)
            {
                pFpiHrModule.StartChannelDiagnostic(channelNumber);
                return pFpiHrModule.FpiHrGetChannelDiagnostic(information, channelNumber, QFactor);
            }
        }

        #endregion
    }
}
