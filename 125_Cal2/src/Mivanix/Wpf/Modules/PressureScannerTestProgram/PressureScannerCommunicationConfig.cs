/*
 * Holds a station name, a CommunicationConfiguration and a DUT model ID as change-notifying
 * properties set through SetPropertyValue, and can copy itself through ICloneable.
 */
using System;

namespace Cal2.Wpf.Modules.PressureScannerTestProgram
{
    using Cal2.Device.Communications;
    using Cal2.Windows.Mvvm;

    public class PressureScannerCommunicationConfig : SimpleViewModel, ICloneable
    {
        private string _StationName;
        private CommunicationConfiguration _CommConfig;
        private string _DUTModelID;

        public string StationName
        {
            get
            {
                return _StationName;
            }
            set
            {
                SetPropertyValue(ref _StationName, value, () => StationName);
            }
        }

        public CommunicationConfiguration CommConfig
        {
            get
            {
                return _CommConfig;
            }
            set
            {
                this.SetPropertyValue(ref _CommConfig, value, () => CommConfig);
            }
        }

        public string DUTModelID
        {
            get
            {
                return _DUTModelID;
            }
            set
            {
                this.SetPropertyValue(ref _DUTModelID, value, () => DUTModelID);
            }
        }

        /// <summary>
        /// Copies the three properties by assignment into a new instance, which is edited without
        /// raising notifications on this one; this method makes no copy of CommConfig's own
        /// contents.
        /// </summary>
        public object Clone()
        {
            PressureScannerCommunicationConfig ret = new PressureScannerCommunicationConfig();
            ret.StationName = this.StationName;
            ret.CommConfig = this.CommConfig;
            ret.DUTModelID = this.DUTModelID;

            return ret;
        }
    }
}
