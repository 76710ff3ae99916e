/*
 * Holds the communication settings and identity of one device in a cascade and notifies bindings
 * on every change. The OnLine flag is runtime-only and is not serialized. The algorithm type is
 * stored as text in ReserveOne, and Barcode is derived from the serial number.
 */
using System;
using Cal2.DomainModel;
using Cal2.Windows.Mvvm;

namespace Cal2.Device.Base.Communications
{
    [Serializable]
    public class CascadeDeviceCommConfig : SimpleViewModel
    {
        #region  field

        private int _DeviceIndex;
        private string _SerialPort;
        private string _IPAddress;
        /// <summary>
        /// Defaults to 8000 until it is configured.
        /// </summary>
        private int _Port = 8000;
        private string _DeviceSN;
        /// <summary>
        /// NonSerialized means the online state is never persisted, so it always reads false after
        /// deserialization.
        /// </summary>
        [NonSerialized]
        private bool _Online;
        /// <summary>
        /// New entries start enabled.
        /// </summary>
        private bool _IsEnable = true;
        private string _DeviceTag;
        private string _InnerConfigString;
        private string _ReserveOne;

        #endregion

        #region  property

        public int DeviceIndex
        {
            get { return _DeviceIndex; }
            set { SetPropertyValue(ref _DeviceIndex, value, () => DeviceIndex); }
        }

        public string SerialPort
        {
            get { return _SerialPort; }
            set { SetPropertyValue(ref _SerialPort, value, () => SerialPort); }
        }

        public string IPAddress
        {
            get { return _IPAddress; }
            set { SetPropertyValue(ref _IPAddress, value, () => IPAddress); }
        }

        public int Port
        {
            get { return _Port; }
            set { SetPropertyValue(ref _Port, value, () => Port); }
        }

        public string DeviceSN
        {
            get { return _DeviceSN; }
            set
            {
                SetPropertyValue(ref _DeviceSN, value, () => DeviceSN);
                // A new serial number likely means a different device, so OnLine is announced
                // again for bound views to refresh it.
                this.RaisePropertyChanged(()=>OnLine);
            }
        }

        public bool OnLine
        {
            get { return _Online; }
            set { SetPropertyValue(ref _Online, value, () => OnLine); }
        }

        public bool IsEnable
        {
            get { return _IsEnable; }
            set { SetPropertyValue(ref _IsEnable, value, () => IsEnable); }
        }


        /// <summary>
        /// 自定义标签，用于多设备相互识别
        /// </summary>
        public string DeviceTag
        {
            get { return _DeviceTag; }
            set { SetPropertyValue(ref _DeviceTag, value, () => DeviceTag); }
        }

        public string InnerConfigString
        {
            get { return _InnerConfigString; }
            set { SetPropertyValue(ref _InnerConfigString, value, () => InnerConfigString); }
        }

        public string ReserveOne
        {
            get { return _ReserveOne; }
            set
            {
                SetPropertyValue(ref _ReserveOne, value, () => ReserveOne);
            }
        }

        /// <summary>
        /// Stored as its TypeName in ReserveOne and parsed again on every read, so setting
        /// ReserveOne directly also changes this value.
        /// </summary>
        public IdentificationAlgorithmType IdentificationAlgorithmType
        {
            get { return IdentificationAlgorithmType.Parse(ReserveOne); }
            set
            {
                ReserveOne = value.TypeName;
                // The ReserveOne setter announces only ReserveOne, so this property's change is
                // raised by name here.
                this.RaisePropertyChanged("IdentificationAlgorithmType");
            }    
        }

        /// <summary>
        /// 提供扫码配置的
        /// </summary>
        public string Barcode
        {
            get
            {
                // Returns an empty string when no serial number is set; otherwise it puts a fixed
                // prefix before the serial number. It raises no change notification of its own.
                if (string.IsNullOrEmpty(this.DeviceSN)) return string.Empty;
                return "ACalStation" + this.DeviceSN;
            }
        }

        #endregion

        #region  constructor

        public CascadeDeviceCommConfig()
        {
        }

        #endregion
    }
}
