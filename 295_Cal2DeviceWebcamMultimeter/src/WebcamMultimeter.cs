/*
 * Reads a meter by capturing webcam frames and handing them to an image recognizer. Both the
 * capture and the recognizer are loaded at run time from assemblies named in a JSON initialization
 * string. InitializeCommunication unwraps that JSON from a CommunicationConfiguration and passes
 * it to LoadInitializeString, which builds VideoCapture and ImageRecognition. When the capture
 * object implements ISolutionDevice, it also becomes the inner device to which most
 * ISolutionDevice and IDevice members are forwarded. Video_NewFrame keeps the newest frame for
 * ShowingMapData, while ReadValue and SaveCaptureImage clone the capture's LatestFrame.
 * StringToCommunicationConfiguration and CommunicationConfigurationToString wrap and unwrap the
 * JSON in a cascade configuration with one entry.
 */
using Cal2.Device.Base;
using Cal2.Device.Base.AutoCamera;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Device.Base.Communications;
using Cal2.Device.Base.InstrumentRecognizer;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.MultiMedia;
using Cal2.Device.Interfaces.Pressure;
using Newtonsoft.Json.Linq;
using Cal2.Device.Interfaces.InstrumentRecognizer;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Selbera.Comm.Devices;

namespace Cal2.Device.WebcamMultimeter
{
	/// <summary>
	/// 採用攝影鏡頭來辨識Meter讀值資訊
	/// </summary>
	[ConfigurableDevice("6700")]
	public class WebcamMultimeter : IInstrumentRecognizer, ISolutionDevice, IDevice, IDisposable, IVideoCapture, IImageRecognition, ICommunicationConfigurationExtension, IInitializeWithString
	{
		/// <summary>
		/// Inner device that ISolutionDevice members forward to. It is the loaded VideoCapture cast
		/// to ISolutionDevice, so it is null until InitializeCommunication succeeds, and also null
		/// when the capture type lacks that interface. Members that use it without a null check
		/// need initialization first.
		/// </summary>
		private ISolutionDevice	_ISolutionDevice	= null;

		/// <summary>
		/// Same object as _ISolutionDevice, seen as IDevice; the IDevice properties return null or
		/// false while it is null.
		/// </summary>
		private IDevice			_IDevice			= null;

		/// <summary>
		/// Set to this in InitializeCommunication, so that the explicitly implemented conversion
		/// method can be called on this object.
		/// </summary>
		private ICommunicationConfigurationExtension _ICommunicationConfigurationExtension = null;

		/// <summary>
		/// Set to this in InitializeCommunication, so that the explicitly implemented
		/// LoadInitializeString can be called on this object.
		/// </summary>
		private IInitializeWithString _IInitializeWithString = null;

		/// <summary>
		/// Newest frame from the NewFrame event, written by Video_NewFrame; ShowingMapData returns
		/// null until the first frame arrives.
		/// </summary>
		private FrameInfo _PreviewFrame = null;

		/// <summary>
		/// Top-level keys of the initialization JSON; each key holds the Assembly and Type settings
		/// of one loaded component.
		/// </summary>
		private const string KEY_VIDEOCAPTURE = "VideoCapture";
		private const string KEY_IMAGERECOGNITION = "ImageRecognition";

		/// <summary>
		/// Created by LoadInitializeString from the "VideoCapture" settings; the IVideoCapture
		/// members and all recognizer reads use it, so it must be loaded before they are called.
		/// </summary>
		public IVideoCapture VideoCapture { get; set; }

		/// <summary>
		/// Created by LoadInitializeString from the "ImageRecognition" settings; ReadValue and
		/// IImageRecognition.Recognize forward to it.
		/// </summary>
		public IImageRecognition ImageRecognition { get; set; }

        #region ISolutionDevice...

        List<ISolutionDevice> ISolutionDevice.ISubDevices 
        {
            get => _ISolutionDevice.ISubDevices;
            set => _ISolutionDevice.ISubDevices = value;
        }

        ISolutionDevice ISolutionDevice.HostDevice
        {
            get => _ISolutionDevice.HostDevice;
            set => _ISolutionDevice.HostDevice = value;
        }

        /// <summary>
        /// Fixed ID, unlike DeviceInfo and the other properties that come from the inner device.
        /// </summary>
        string ISolutionDevice.DeviceID => "WebcamMultimeter";

        DeviceInfoBase ISolutionDevice.DeviceInfo
        {
            get => _ISolutionDevice.DeviceInfo;
            set => _ISolutionDevice.DeviceInfo = value;
        }

        /// <summary>
        /// Reports no error whatever the inner device's ErrorMsgList holds.
        /// </summary>
        bool ISolutionDevice.HasError => false;

        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList => _ISolutionDevice.ErrorMsgList;

        int ISolutionDevice.SyncReceiveInterval
        {
            get => _ISolutionDevice.SyncReceiveInterval;
            set => _ISolutionDevice.SyncReceiveInterval = value;
        }

        bool ISolutionDevice.IsVirtualed => false;

        /// <summary>
        /// Custom is the mode returned by DefaultCommMode.
        /// </summary>
        private ObservableCollection<CommunicationMode> _SupportCommModes = new ObservableCollection<CommunicationMode>()
        {
            CommunicationMode.Custom,
            CommunicationMode.Network
        };
        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes => _SupportCommModes;

        CommunicationMode ISolutionDevice.DefaultCommMode => CommunicationMode.Custom;

        /// <summary>
        /// Handlers attach to the inner device. Before InitializeCommunication, adds and removes
        /// are dropped without error, so handlers added that early never receive data.
        /// </summary>
        event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm
        {
            add 
            {
                if (_ISolutionDevice != null)
                {
                    this._ISolutionDevice.OnInstrumentComm += value; 
                }
            }
            remove 
            {
                if (_ISolutionDevice != null)
                {
                    this._ISolutionDevice.OnInstrumentComm -= value; 
                }
            }
        }

        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }

        /// <summary>
        /// Only IInstrumentRecognizer is accepted; any other type returns false, including the
        /// other interfaces this class implements.
        /// </summary>
        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            if (type == typeof(IInstrumentRecognizer))
            {
                return true;
            }

            return false;
        }

        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            this._ICommunicationConfigurationExtension = this;
            this._IInitializeWithString = this;
            // Gets back the inner JSON string; null is passed on to LoadInitializeString when
            // config or its CascadeConfig is null.
            string initstring = this._ICommunicationConfigurationExtension.CommunicationConfigurationToString(config);
            try
            {
                this._IInitializeWithString.LoadInitializeString(initstring, null);
                // The inner device can only be taken after LoadInitializeString has created
                // VideoCapture; if the capture type lacks ISolutionDevice, both inner references
                // stay null.
                this._ISolutionDevice = VideoCapture as ISolutionDevice;
                this._IDevice = _ISolutionDevice;
            }
            catch (Exception)
            {
                // Rethrows the original exception; the inner device references are assigned only
                // when loading succeeds.
                throw;
            }
        }

        #endregion ...ISolutionDevice

        #region IDevice ...
        /// <summary>
        /// No device addressing: -1 is returned, SupportDeviceAddress is false and SetDeviceAddress
        /// ignores its argument.
        /// </summary>
        int IDevice.DeviceAddress => -1;

        bool IDevice.SupportDeviceAddress => false;

        bool IDevice.SupportConfigUsbLocation => false;

        BaseDevice IDevice.DeviceCommInstance => _IDevice?.DeviceCommInstance;

        Selbera.Comm.Core.CommSettings IDevice.CommSettings { get => _IDevice?.CommSettings; set { if (_IDevice != null) _IDevice.CommSettings = value; } }
        bool IDevice.Online => _IDevice?.Online ?? false;

        bool IDevice.Enabled { get => _IDevice?.Enabled ?? false; set { if (_IDevice != null) _IDevice.Enabled = value; } }

        bool IDevice.IsASyncReceived => _IDevice?.IsASyncReceived ?? false;

        bool IDevice.IsHandlingAsyncMessage => _IDevice?.IsHandlingAsyncMessage ?? false;
        #endregion ...IDevice

        #region Method of IDevice

        /// <summary>
        /// Close and Dispose do nothing before initialization. Dispose releases only the inner
        /// device, which is the VideoCapture object, and not ImageRecognition.
        /// </summary>
        void IDevice.Close()
        {
            if (_IDevice != null)
            {
                _IDevice.Close(); 
            }
        }

        void IDisposable.Dispose()
        {
            if (_IDevice != null)
            {
                _IDevice.Dispose(); 
            }
        }

        /// <summary>
        /// GetDeviceCode, InitializeDevice, IsExist, Reset, StartPostbackData and StopDataRecieve
        /// forward without a null check and need InitializeCommunication first.
        /// </summary>
        string ISolutionDevice.GetDeviceCode()
        {
            return this._ISolutionDevice.GetDeviceCode();
        }

        /// <summary>
        /// Fixed type string, the same text as DeviceID.
        /// </summary>
        string ISolutionDevice.GetDeviceType()
        {
            return "WebcamMultimeter";
        }

        string ISolutionDevice.GetDeviceVersion()
        {
            return "1.0";
        }

        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            return this._ISolutionDevice.InitializeDevice(argument);
        }

        bool ISolutionDevice.IsExist()
        {
            return this._ISolutionDevice.IsExist();
        }

        /// <summary>
        /// IsMeetTestRequirements, LockKeyboard and LostTrouble report success without touching the
        /// camera.
        /// </summary>
        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            return true;
        }

        bool ISolutionDevice.LockKeyboard(bool isLock)
        {
            return true;
        }

        bool ISolutionDevice.LostTrouble()
        {
            return true;
        }

        /// <summary>
        /// OnBeforeClose, Open and both handler registration methods forward to _IDevice without a
        /// null check.
        /// </summary>
        void IDevice.OnBeforeClose()
        {
            this._IDevice.OnBeforeClose();
        }

        bool IDevice.Open()
        {
            return this._IDevice.Open();
        }

        void IDevice.RegisterAsyncReceivedHandler()
        {
            this._IDevice.RegisterAsyncReceivedHandler();
        }

        bool ISolutionDevice.Reset()
        {
            return this._ISolutionDevice.Reset();
        }

        void IDevice.SetDeviceAddress(int deviceAddress)
        {
        }

        void ISolutionDevice.StartPostbackData()
        {
            this._ISolutionDevice.StartPostbackData();
        }

        void ISolutionDevice.StopDataRecieve()
        {
            this._ISolutionDevice.StopDataRecieve();
        }

        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            this._IDevice.UnRegisiterAsyncReceivedHandler();
        }
        #endregion..

        #region ...IRecognizer
        /// <summary>
        /// Counts one instrument when the capture device exists and zero otherwise; VideoCapture
        /// must already be loaded.
        /// </summary>
        int IInstrumentRecognizer.Count => VideoCapture.Device.IsExist() ? 1 : 0;

        byte[] IInstrumentRecognizer.ShowingMapData
        {
            get
            {
                if (_PreviewFrame == null)
                {
                    return null;
                }

                // Works on a clone, because Video_NewFrame can replace the field at any time; the
                // image is encoded with Bitmap2Bytes.
                var temp = _PreviewFrame.Clone() as FrameInfo;

                byte[] showData = Bitmap2Bytes(temp.Image);
                return showData;
            }
        }

        /// <summary>
        /// A read counts as started while the capture device is connected, not after
        /// StartRecognizer is called.
        /// </summary>
        bool IInstrumentRecognizer.IsStartReading => VideoCapture.Device.Connected;

        void IInstrumentRecognizer.StartRecognizer()
        {
            VideoCapture.StartLive();
        }

        /// <summary>
        /// readingMode, collectCount and setPoint are not used; each call runs one recognition on a
        /// single frame.
        /// </summary>
        double IInstrumentRecognizer.ReadValue(ReadingModeOfIntelligentRecognizer readingMode, int collectCount, double? setPoint)
        {
            // Takes a clone of the capture's LatestFrame rather than _PreviewFrame.
            var temp = VideoCapture.LatestFrame.Clone() as FrameInfo;
            var bmp = temp.Image;
            // How the Bitmap becomes a double is decided by the loaded ImageRecognition type.
            return ImageRecognition.Recognize<System.Drawing.Bitmap, double>(bmp);
        }

        /// <summary>
        /// The value of <see cref="IInstrumentRecognizer.ReadValue"/>, as the raw value too.
        /// </summary>
        RecognizeResult IInstrumentRecognizer.ReadResult(ReadingModeOfIntelligentRecognizer readingMode, int collectCount, double? setPoint)
        {
            // Called through the interface because ReadValue is an explicit implementation;
            // StrValue is left empty.
            double value = ((IInstrumentRecognizer)this).ReadValue(readingMode, collectCount, setPoint);
            return new RecognizeResult() { Value = value, RawValue = value, StrValue = String.Empty };
        }

        /// <summary>
        /// The recognition here gives only a number, no image of the analysed value: null.
        /// </summary>
        byte[] IInstrumentRecognizer.ValueMapData => null;

        void IInstrumentRecognizer.SaveCaptureImage(string filePath)
        {
            // Saves a clone of the capture's LatestFrame, not the preview frame.
            var temp = VideoCapture.LatestFrame.Clone() as FrameInfo;
            var bmp = temp.Image;
            bmp.Save(filePath);
        }

        /// <summary>
        /// Camera parameters are ignored; SetTargetObjectInfo also does nothing, and
        /// ClearObjectInfo only returns true.
        /// </summary>
        void IInstrumentRecognizer.SetCameraParameter(AutoCameraParameter parameter)
        {
            
		}

		void IInstrumentRecognizer.SetTargetObjectInfo(AutoReaderDutInfo meterInfo)
		{
           
        }

		bool IInstrumentRecognizer.ClearObjectInfo()
		{
			return true;
		}
        #endregion

        #region Method
        /// <summary>
        /// Subscribed in LoadInitializeString; keeps only a reference to the newest frame, not a
        /// history.
        /// </summary>
        private void Video_NewFrame(object sender, CaptureFrameEventArgs eventArgs)
        {
            this._PreviewFrame = eventArgs.Frame;
        }

        /// <summary>
        /// Encodes in the bitmap's own format. MemoryBmp, the format of a bitmap built in memory,
        /// has no encoder, so it is mapped to Bmp: a frame decoded from a JPEG gives JPEG bytes,
        /// while a bitmap built in memory gives BMP bytes.
        /// </summary>
        public static byte[] Bitmap2Bytes(System.Drawing.Bitmap bmp)
        {
            Byte[] byteImage = null;
            var iformat = bmp.RawFormat;
            if (iformat.Equals(System.Drawing.Imaging.ImageFormat.MemoryBmp))
            {
                iformat = System.Drawing.Imaging.ImageFormat.Bmp;
            }
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
            {
                bmp.Save(ms, iformat);
                byteImage = ms.ToArray();
            }

            return byteImage;
        }

        #endregion...

        #region Interface IVideoCapture

        /// <summary>
        /// Subscriptions go straight to the loaded VideoCapture; this must not happen before
        /// LoadInitializeString.
        /// </summary>
        event CaptureFrameEventHandler IVideoCapture.NewFrame
        {
            add { this.VideoCapture.NewFrame += value; }
            remove { this.VideoCapture.NewFrame -= value; }
        }

        event CaptureFrameEventHandler IVideoCapture.SnapshotFrame
        {
            add { this.VideoCapture.SnapshotFrame += value; }
            remove { this.VideoCapture.SnapshotFrame -= value; }
        }

        VideoCaptureDeviceInfo IVideoCapture.Device => this.VideoCapture.Device; 

        List<VideoCaptureDeviceInfo> IVideoCapture.SystemDevices => this.VideoCapture.SystemDevices;
        FrameInfo IVideoCapture.LatestFrame => VideoCapture.LatestFrame;
        void IVideoCapture.Initialize()
        {
            this.VideoCapture.Initialize();
        }

        void IVideoCapture.Initialize(VideoCaptureDeviceInfo sourceDevice)
        {
            this.VideoCapture.Initialize(sourceDevice); 
        }

        List<VideoCaptureDeviceInfo> IVideoCapture.Detect()
        {
            return this.VideoCapture.Detect();
        }

        void IVideoCapture.StartLive()
        {
            this.VideoCapture.StartLive();
        }

        void IVideoCapture.StopLive()
        {
            this.VideoCapture.StopLive(); 
        }

        #endregion 

        #region ...IImageRecognition
        /// <summary>
        /// Passes any argument and result types through to the loaded recognizer.
        /// </summary>
        TResult IImageRecognition.Recognize<TArgs, TResult>(TArgs args) => this.ImageRecognition.Recognize<TArgs, TResult>(args);
        #endregion ...

        #region ICommunicationConfigurationExtension
        /// <summary>
        /// Only checks that the JSON parses and contains both keys; invalid JSON or a missing key
        /// returns null.
        /// </summary>
        CommunicationConfiguration ICommunicationConfigurationExtension.StringToCommunicationConfiguration(string communicationConfigurationString)
        {
            try
            {
                var jo = JToken.Parse(communicationConfigurationString);
                var key = jo[KEY_VIDEOCAPTURE];
                if (key == null)
                {
                    return null;
                }

                 key = jo[KEY_IMAGERECOGNITION];
                if (key == null)
                {
                    return null;
                }
            }
            catch (Exception)
            {
                return null;
            }
            // The string is wrapped unchanged as device 1 on channel 1; for that result,
            // CommunicationConfigurationToString finds DeviceIndex 1 and returns the same string.
            int deviceSequenceNumber = 1;
            var centralizedDeviceCommConfig = new CascadeDeviceCommConfig()
            {
                InnerConfigString = communicationConfigurationString,
                DeviceIndex = deviceSequenceNumber
            };

            var cascadeCommConfig = new CascadeCommConfig()
            {
                DeviceConfigs = new ObservableCollection<CascadeDeviceCommConfig>()
                {
                    centralizedDeviceCommConfig
                }
            };

            var cascadeConfig = cascadeCommConfig.BuildXML();
            var configuration = new CommunicationConfiguration()
            {
                CascadeConfig = cascadeConfig,
                ChannelNumber = deviceSequenceNumber
            };
            return configuration;
        }

        string ICommunicationConfigurationExtension.CommunicationConfigurationToString(CommunicationConfiguration communicationConfiguration)
        {
            if (communicationConfiguration == null)
            {
                return null;
            }

            if (communicationConfiguration.CascadeConfig == null)
            {
                return null;
            }

            // Looks for the entry whose DeviceIndex equals ChannelNumber and falls back to the
            // first entry. For example, channel 2 with one entry at index 1 still returns that
            // entry's string.
            int deviceSequenceNumber = communicationConfiguration.ChannelNumber;
            var cascadeCommConfig = CascadeCommConfig.LoadConfig(communicationConfiguration.CascadeConfig);
            var dc = cascadeCommConfig.DeviceConfigs.FirstOrDefault(c => c.DeviceIndex == deviceSequenceNumber);
            if (dc == null)
            {
                dc = cascadeCommConfig.DeviceConfigs.FirstOrDefault();
            }

            return dc.InnerConfigString;
        }
        #endregion

        #region ...IInitializeWithString
        /// <summary>
        /// Expects JSON with "VideoCapture" and "ImageRecognition" objects, each naming an
        /// "Assembly" path and a "Type" to create. Any failure is passed on to the caller, and the
        /// properties may then stay null or hold whatever was built before the failing step.
        /// </summary>
        void IInitializeWithString.LoadInitializeString(string initializeString, InitializeStringArgs args)
        {
            try
            {
                var jo = JToken.Parse(initializeString);
                // The sub-object is turned back into text and parsed again so that its Assembly
                // and Type fields can be read.
                var connectString = jo[KEY_VIDEOCAPTURE].ToString();
                var key = JToken.Parse(connectString);
                var assemblyPath = key["Assembly"].ToString();
                // The Type name is looked up in the assembly loaded from that path; if the created
                // object is not an IVideoCapture, the as cast leaves VideoCapture null.
                var assembly = System.Reflection.Assembly.LoadFrom(assemblyPath);
                var type = key["Type"].ToString();
                var instType = assembly.GetType(type);
                this.VideoCapture = Activator.CreateInstance(instType) as IVideoCapture;

                // Removing first keeps Video_NewFrame subscribed once on this instance.
                VideoCapture.NewFrame -= Video_NewFrame;
                VideoCapture.NewFrame += Video_NewFrame;

              (VideoCapture as IInitializeWithString).LoadInitializeString(initializeString, new InitializeStringArgs() { Parent = KEY_VIDEOCAPTURE});

                // The capture component receives the whole initialization string with Parent set
                // to "VideoCapture", while the recognizer receives only the text of its own
                // sub-object.
                var iniString = jo[KEY_IMAGERECOGNITION].ToString();
                var key2 = JToken.Parse(iniString);
                var assemblyPath2 = key2["Assembly"].ToString();
                var assembly2 = System.Reflection.Assembly.LoadFrom(assemblyPath2);
                var type2 = key2["Type"].ToString();
                var instType2 = assembly2.GetType(type2);
                this.ImageRecognition = Activator.CreateInstance(instType2) as IImageRecognition;

                (ImageRecognition as IInitializeWithString).LoadInitializeString(iniString, null);
            }
            catch (Exception)
            {
                throw;
            }

        }

        string IInitializeWithString.SaveInitializeString()
        {      
            // Builds a fresh JSON object with the same two keys that LoadInitializeString reads;
            // each component must return valid JSON text, since both strings are parsed before
            // insertion.
            var json = JToken.FromObject(new object());           
            var connectString = (VideoCapture as IInitializeWithString).SaveInitializeString();
            json[KEY_VIDEOCAPTURE] = JToken.Parse(connectString);

            var imageRecognitionString = (ImageRecognition as IInitializeWithString).SaveInitializeString();
            json[KEY_IMAGERECOGNITION] = JToken.Parse(imageRecognitionString);

            return json.ToString();
        }
        #endregion
    }
}
