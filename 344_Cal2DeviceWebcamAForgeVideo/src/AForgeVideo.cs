/*
 * Wraps a DirectShow webcam, found through AForge, as a Cal2 solution device that publishes each
 * captured frame as a JPEG-encoded FrameInfo. Settings arrive as a JSON initialize string holding
 * the camera moniker and a resolution hash, which build a VideoCaptureDeviceInfo. StartLive opens
 * that device and hooks Video_NewFrame. Each frame is cloned, encoded, stored as LatestFrame and
 * handed to every NewFrame subscriber on its own task, waiting at most 500 ms. StopLive unhooks
 * the handler, cancels and briefly awaits in-flight subscriber tasks, then closes the device. The
 * interface-typed fields are the path through which the class calls its own explicit
 * implementations.
 */
using AForge.Video;
using AForge.Video.DirectShow;
using Cal2.Device.Base;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.MultiMedia;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Exceptions;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Selbera.Comm.Core;

namespace Cal2.Device.Webcam.AForgeVideo
{
    public partial class AForgeVideo : ISolutionDevice, IDevice, IDisposable, IVideoCapture,
        ICommunicationConfigurationExtension, IInitializeWithString
    {
        ISolutionDevice _ISolutionDevice = null;
        IVideoCapture _IVideoCapture = null;
        ICommunicationConfigurationExtension _ICommunicationConfigurationExtension = null;
        IInitializeWithString _IInitializeWithString = null;

        VideoCaptureDeviceInfo _DeviceCommInstance { get; set; }

        /// <summary>
        /// Replaced on every dispatched frame; IVideoCapture.LatestFrame returns this reference,
        /// which is a clone distinct from the objects given to subscribers.
        /// </summary>
        FrameInfo _LatestFrame;
        CaptureFrameEventHandler _NewFrame;
        CaptureFrameEventHandler _SnapshotFrame;
        object _lock = new object();
        /// <summary>
        /// Set by RegisterAsyncReceivedHandler and cleared by UnRegisiterAsyncReceivedHandler;
        /// exposed as IDevice.IsASyncReceived, which Video_NewFrame checks before handling a frame.
        /// </summary>
        private bool _IsASyncReceived = false;
        /// <summary>
        /// True only while Video_NewFrame is dispatching a frame; exposed as
        /// IDevice.IsHandlingAsyncMessage, so frames arriving during a dispatch are skipped, and
        /// StopLive uses it to decide whether to cancel running subscriber tasks.
        /// </summary>
        private bool _IsHandlingAsyncMessage = false;


        /// <summary>
        /// Bounds both the per-frame wait for subscribers and the wait in StopLive; a slow
        /// subscriber is not aborted, only no longer awaited.
        /// </summary>
        TimeSpan _HandleNewFrameTimeout = TimeSpan.FromMilliseconds(500);
        /// <summary>
        /// Tasks of the most recent dispatch, one per NewFrame subscriber, kept so StopLive can
        /// wait on them.
        /// </summary>
        Task[] _NewFrameTasks;
        CancellationTokenSource _NewFrameTasksCancellationTokenSource;

        #region static member

        /// <summary>
        /// Static, so every instance shares the list filled by Detect.
        /// </summary>
        public static List<VideoCaptureDeviceInfo> SystemVideoInputDevices { get; private set; } = new List<VideoCaptureDeviceInfo>();
        #endregion

        /// <summary>
        /// Convert Image to byte[]
        /// </summary>
        public static byte[] Bitmap2Bytes(Bitmap bmp)
        {
            byte[] data = null;

            // A bitmap built in memory, such as a captured frame, reports MemoryBmp as its
            // RawFormat, while one loaded from a file reports its file format.
            var format = bmp.RawFormat;
            if (format.Equals(ImageFormat.MemoryBmp))
            {
                format = ImageFormat.Bmp; // Save MemoryBmp as Bmp format for decoding
            }

            using (MemoryStream ms = new MemoryStream())
            {
                // Saving a clone leaves the caller's bitmap untouched, and the clone is disposed
                // right after encoding.
                using (Bitmap temp = (Bitmap)bmp.Clone())
                {
                    temp.Save(ms, format);
                }
                data = ms.ToArray();
            }
            return data;
        }

        /// <summary>
        /// Same as the overload above, but the caller's format replaces RawFormat; Video_NewFrame
        /// uses it with Jpeg.
        /// </summary>
        public static byte[] Bitmap2Bytes(Bitmap bmp, ImageFormat imageFormat)
        {
            byte[] data = null;

            if (imageFormat.Equals(ImageFormat.MemoryBmp))
            {
                imageFormat = ImageFormat.Bmp; // Save MemoryBmp as Bmp format for decoding
            }

            using (MemoryStream ms = new MemoryStream())
            {
                using (Bitmap temp = (Bitmap)bmp.Clone())
                {
                    temp.Save(ms, imageFormat);
                }
                data = ms.ToArray();
            }
            return data;
        }

        /// <summary>
        /// Convert byte[] to Image
        /// </summary>
        public static Bitmap Bytes2Bitmap(byte[] data)
        {
            // GDI+ needs the source stream for as long as a bitmap made from it lives. Copying
            // into a new Bitmap lets the stream be disposed.
            using (MemoryStream ms = new MemoryStream(data))
            {
                using (var tempBmp = new Bitmap(ms))
                {
                    Bitmap resultBmp = new Bitmap(tempBmp);

                    return resultBmp;
                }
            }
        }

        const string KEY_COMMSETTINGS = "CommSettings";
        const string KEY_MONIKERSTRING = "MonikerString";
        const string KEY_RESOLUTIONHASHCODE = "ResolutionHashCode";

        VideoCaptureDeviceInfo IVideoCapture.Device => _DeviceCommInstance;
        List<VideoCaptureDeviceInfo> IVideoCapture.SystemDevices => SystemVideoInputDevices;
        FrameInfo IVideoCapture.LatestFrame => _LatestFrame;

        event CaptureFrameEventHandler IVideoCapture.NewFrame
        {
            add => _NewFrame += value;
            remove => _NewFrame -= value;
        }
        event CaptureFrameEventHandler IVideoCapture.SnapshotFrame
        {
            add => _SnapshotFrame += value;
            remove => _SnapshotFrame -= value;
        }

        /// <summary>
        /// Clears the shared list in place, so callers holding SystemDevices see the new
        /// enumeration; with no cameras it comes back empty.
        /// </summary>
        List<VideoCaptureDeviceInfo> IVideoCapture.Detect()
        {
            FilterInfoCollection videoDevices = new FilterInfoCollection(FilterCategory.VideoInputDevice);
            SystemVideoInputDevices.Clear();
            foreach (FilterInfo videoDevice in videoDevices)
            {
                var newInfo = new VideoCaptureDeviceInfo(videoDevice);
                SystemVideoInputDevices.Add(newInfo);
            }
            return SystemVideoInputDevices;
        }

        void IVideoCapture.Initialize()
        {
           
        }

        void IVideoCapture.Initialize(VideoCaptureDeviceInfo sourceDevice)
        {
            _DeviceCommInstance = sourceDevice;
        }

        /// <summary>
        /// Opening first creates the device info from CommSettings if none is set, so the handler
        /// can be attached to its VideoDevice.
        /// </summary>
        void IVideoCapture.StartLive()
        {
            _ISolutionDevice.Open();
            _ISolutionDevice.RegisterAsyncReceivedHandler();
        }

        void IVideoCapture.StopLive()
        {
            _ISolutionDevice.UnRegisiterAsyncReceivedHandler();
            // Cancellation is only signalled when a frame dispatch is in progress; the token
            // itself is handed to subscribers, who must observe it.
            if(_IsHandlingAsyncMessage)
            {
                if(_NewFrameTasks?.Length > 0)
                {
                    _NewFrameTasksCancellationTokenSource.Cancel();
                    try
                    {
                        // Waits up to 500 ms; exceptions from cancelled or failed tasks are
                        // ignored so the device is always closed afterwards.
                        Task.WaitAll(_NewFrameTasks, (int)_HandleNewFrameTimeout.TotalMilliseconds);
                    }
                    catch(TaskCanceledException) { }
                    catch(OperationCanceledException) { }
                    catch(AggregateException) { }
                }
            }
            _ISolutionDevice.Close();
        }

        /// <summary>
        /// Runs on the capture thread for every frame and returns at once if the device has no
        /// info, async receiving is off, or a previous frame is still being dispatched.
        /// </summary>
        private void Video_NewFrame(object sender, NewFrameEventArgs eventArgs)
        {
            if (!_ISolutionDevice.Enabled) return;
            if (!_ISolutionDevice.IsASyncReceived) return;
            if (_ISolutionDevice.IsHandlingAsyncMessage) return;

            try
            {
                _IsHandlingAsyncMessage = true;
                var timestamp = DateTime.Now;
                // AForge reuses the event's frame bitmap after the handler returns, so a copy is
                // taken before any work.
                var image = (Bitmap)eventArgs.Frame.Clone();
                var imageData = Bitmap2Bytes(image, ImageFormat.Jpeg);
                var frameInfo = new FrameInfo
                {
                    Image = image,
                    ImageData = imageData,
                    Timestamp = timestamp
                };
                // LatestFrame and every subscriber get separate FrameInfo objects from Clone, so
                // one consumer replacing fields does not affect another.
                _LatestFrame = frameInfo.Clone() as FrameInfo;
                if (_NewFrame != null)
                {
                    // Each subscriber is started on its own task rather than invoked in turn, so
                    // one slow handler does not delay the others' start. Example: with two
                    // subscribers where one takes 800 ms, WaitAll returns after 500 ms, the flag
                    // is cleared and the next frame can be dispatched while that task still runs.
                    var delegates = _NewFrame.GetInvocationList();
                    _NewFrameTasks = new Task[delegates.Length];
                    for (int i = 0; i < delegates.Length; i++)
                    {
                        // Copied into a loop-local so each lambda captures its own delegate and
                        // arguments instead of the shared loop index.
                        var _NewFrameDelegate = delegates[i] as CaptureFrameEventHandler;
                        var tmpArgs = new CaptureFrameEventArgs()
                        {
                            Frame = frameInfo.Clone() as FrameInfo,
                            Token = _NewFrameTasksCancellationTokenSource.Token
                        };
                        _NewFrameTasks[i] = Task.Factory.StartNew(() => _NewFrameDelegate(this, tmpArgs));
                    }
                    // A timeout here is not an error; an exception thrown by a handler arrives as
                    // an AggregateException and is logged below.
                    Task.WaitAll(_NewFrameTasks, (int)_HandleNewFrameTimeout.TotalMilliseconds);
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
            finally
            {
                // Cleared even after a failure so later frames are not skipped forever.
                _IsHandlingAsyncMessage = false;
            }
        }

        #region ISolutionDevice

        List<ISolutionDevice> ISolutionDevice.ISubDevices { get; set; }
        ISolutionDevice ISolutionDevice.HostDevice { get; set; }

        string ISolutionDevice.DeviceID => "AForgeVideo";

        DeviceInfoBase ISolutionDevice.DeviceInfo { get; set; }

        bool ISolutionDevice.HasError => false;

        Base.ErrorMessage.DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList => null;

        bool ISolutionDevice.IsVirtualed => false;

        ObservableCollection<Communications.CommunicationMode> _SupportCommModes;
        ObservableCollection<Communications.CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get
            {
                return _SupportCommModes;
            }
        }

        Communications.CommunicationMode ISolutionDevice.DefaultCommMode => CommunicationMode.USB;

        bool ISolutionDevice.IsExist()
        {
            bool rv = _DeviceCommInstance.IsExist();
            return rv;
        }

        /// <summary>
        /// 序號 or null(無此資訊)
        /// </summary>
        string ISolutionDevice.GetDeviceCode()
        {
            string rv = _DeviceCommInstance.GetSerialNumber();
            return rv;
        }

        /// <summary>
        /// 儀器型號
        /// </summary>
        string ISolutionDevice.GetDeviceType()
        {
            return "AForgeVideo";
        }
        /// <summary>
        /// 儀器版本
        /// </summary>
        string ISolutionDevice.GetDeviceVersion()
        {
            return "1.0";
        }

        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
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
        /// Serialized on _lock so two resets cannot interleave. Nulling the device info makes
        /// StartLive's Open build a fresh one from CommSettings; any failure reports false.
        /// </summary>
        bool ISolutionDevice.Reset()
        {
            lock (_lock)
            {
                try
                {
                    _IVideoCapture.StopLive();
                    _DeviceCommInstance = null;
                    _IVideoCapture.StartLive();

                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// The configuration's string is treated as an initialize string and searched for a
        /// CommSettings node; parse errors leave the device unchanged without reporting.
        /// </summary>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            var configStr = _ICommunicationConfigurationExtension.CommunicationConfigurationToString(config);
            try
            {
                _IInitializeWithString.LoadInitializeString(configStr, new InitializeStringArgs
                {
                    Parent = KEY_COMMSETTINGS//the level above
                });
            }
            catch(Exception)
            { }
        }
        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            return true;
        }
        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            // Only IInstrumentRecognizer is claimed; every other type returns false.
            if (type == typeof(IInstrumentRecognizer))
            {
                return true;
            }
            return false;
        }

        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }
        #endregion

        #region IDevice
        int IDevice.DeviceAddress => -1;

        bool IDevice.SupportDeviceAddress => false;
        bool IDevice.SupportConfigUsbLocation => false;
        Selbera.Comm.Devices.BaseDevice IDevice.DeviceCommInstance => null;
        CommSettings IDevice.CommSettings { get; set; }
        bool IDevice.Online => _DeviceCommInstance.Connected;
        bool IDevice.Enabled
        {
            // Enabled means a device info is set; assigning it has no effect.
            get => _DeviceCommInstance != null;
            set { }
        }
        bool IDevice.IsASyncReceived
        {
            get
            {
                return _IsASyncReceived;
            }
        }
        bool IDevice.IsHandlingAsyncMessage
        {
            get
            {
                return _IsHandlingAsyncMessage;
            }
        }

        DeviceDataReceivedHandler _OnInstrumentComm;
        event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm
        {
            add
            {
                _OnInstrumentComm += value;
            }

            remove
            {
                _OnInstrumentComm -= value;
            }
        }

        int ISolutionDevice.SyncReceiveInterval { get; set; }

        /// <summary>
        /// The camera hands on its frames through RegisterAsyncReceivedHandler, not on a timer:
        /// nothing to start or stop here.
        /// </summary>
        void ISolutionDevice.StartPostbackData()
        {
        }

        void ISolutionDevice.StopDataRecieve()
        {
        }

        void IDevice.SetDeviceAddress(int deviceAddress)
        {

        }
        /// <summary>
        /// A connected device is closed before reopening. Without device info, CommSettings are
        /// required; when absent the MissingCommSettingException is caught here, logged, and false
        /// is returned.
        /// </summary>
        bool IDevice.Open()
        {
            try
            {
                if(_DeviceCommInstance!=null && _DeviceCommInstance.Connected)
                {
                    _DeviceCommInstance.Close();
                }
                if (_DeviceCommInstance == null)
                {
                    if (_ISolutionDevice.CommSettings == null)
                    {
                        throw new MissingCommSettingException("please set communication parameter before connecting");
                    }
                    _DeviceCommInstance = new VideoCaptureDeviceInfo(_ISolutionDevice.CommSettings);
                }
                return _DeviceCommInstance.Open();
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }
        void IDevice.OnBeforeClose()
        {
        }
        void IDevice.Close()
        {
            if (_DeviceCommInstance != null && _DeviceCommInstance.Connected)
                _DeviceCommInstance.Close();
        }
        void IDevice.RegisterAsyncReceivedHandler()
        {
            // A new token source per registration keeps a cancellation from an earlier StopLive
            // from reaching the new session's subscribers.
            _NewFrameTasksCancellationTokenSource = new CancellationTokenSource();
            _IsASyncReceived = true;
            // Removing before adding keeps the handler attached once even when registration is
            // repeated.
            _DeviceCommInstance.VideoDevice.NewFrame -= Video_NewFrame;
            _DeviceCommInstance.VideoDevice.NewFrame += Video_NewFrame;
        }

        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            // Without a VideoDevice it returns early and leaves _IsASyncReceived as it was.
            if (_DeviceCommInstance.VideoDevice == null) return;
            _DeviceCommInstance.VideoDevice.NewFrame -= Video_NewFrame;
            _IsASyncReceived = false;
        }
        #endregion

        #region IDisposable
        void IDisposable.Dispose()
        {
            _DeviceCommInstance.Dispose();
        }

        #endregion

        #region ICommunicationConfigurationExtension interface method


        /// <summary>
        /// The whole string travels in the IPAddress field, so CommunicationConfigurationToString
        /// returns it unchanged.
        /// </summary>
        CommunicationConfiguration ICommunicationConfigurationExtension.StringToCommunicationConfiguration(string communicationConfigurationString)
        {
            var rv = new CommunicationConfiguration
            {
                IPAddress = communicationConfigurationString
            };

            return rv;
        }

        string ICommunicationConfigurationExtension.CommunicationConfigurationToString(CommunicationConfiguration communicationConfiguration)
        {
            return communicationConfiguration.IPAddress;
        }

        #endregion

        #region IInitializeWithString interface method

        void IInitializeWithString.LoadInitializeString(string initializeString, InitializeStringArgs args)
        {
            try
            {
                // With a Parent, "$.." searches at any depth for that key; the found token's text
                // is parsed again and the CommSettings key is then read from the result.
                var readJtoken = JToken.Parse(initializeString);
                if (args != null)
                {
                    if (!string.IsNullOrEmpty(args.Parent))
                    {
                        var searchResult = readJtoken.SelectToken("$.." + args.Parent);
                        readJtoken = JToken.Parse(searchResult.Value<object>().ToString());
                    }
                }

                var comSettingsJToken = readJtoken[KEY_COMMSETTINGS];
                var monikerStr = (string)comSettingsJToken[KEY_MONIKERSTRING];
                var resolutionHashCode = (string)comSettingsJToken[KEY_RESOLUTIONHASHCODE];

                // An empty or missing moniker leaves the current settings and device info as they
                // were; the resolution hash is passed through as a string.
                if (!string.IsNullOrEmpty(monikerStr))
                {
                    _ISolutionDevice.CommSettings = new UsbCommSettings(0, 0, resolutionHashCode) { SerialNumber = monikerStr };
                    _DeviceCommInstance = new VideoCaptureDeviceInfo(_ISolutionDevice.CommSettings);
                }
            }
            catch (Exception)
            {
            }
        }

        string IInitializeWithString.SaveInitializeString()
        {
            // Writes a compact object with Assembly, Type and a CommSettings object holding
            // MonikerString and ResolutionHashCode, the keys LoadInitializeString reads back.
            JToken JsonRoot = JToken.FromObject(new { });

            var type = GetType();
            JsonRoot["Assembly"] = type.Assembly.ManifestModule.Name;
            JsonRoot["Type"] = type.FullName;

            var monikerStr = _DeviceCommInstance.FilterInfo.MonikerString;
            // The hash is stored as text, matching how LoadInitializeString reads it as a string
            // before passing it to UsbCommSettings.
            var resolutionHashCode = _DeviceCommInstance.UsingResolutionHashCode.ToString();
            JsonRoot[KEY_COMMSETTINGS] = new JObject
            {
                {KEY_MONIKERSTRING, monikerStr },
                {KEY_RESOLUTIONHASHCODE,resolutionHashCode }
            };
            return JsonRoot.ToString(Newtonsoft.Json.Formatting.None);
        }

        #endregion
    }
}
