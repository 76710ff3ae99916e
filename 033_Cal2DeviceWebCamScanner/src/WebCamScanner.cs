/*
 * Turns a DirectShow webcam into a barcode scanner that plugs into the device and scanner
 * interfaces. The usual flow is: IScanner.AutoSearchScanner finds and selects a camera,
 * IDevice.Open starts it, and RegisterAsyncReceivedHandler hooks its NewFrame event. After that,
 * StartCaptureVideo or CaptureSnapshot chooses which frames get stored, and StartDecod runs the
 * mode's decode loop on a pool thread. Video_NewFrame writes the latest frame into
 * _VideoNewFrameData or _SnapshotNewFrameData. The decode loop polls those under _FrameLock,
 * decodes clones with ZXing, and raises ScannerDataReceiving and OnInstrumentComm with the text.
 * Device choice and resolution are saved to and restored from an INI settings file.
 */
using AForge.Video;
using AForge.Video.DirectShow;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.BarCodeScanner;
using Cal2.MetrologyBase.Scanner;
using Cal2.Util;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using ZXing;

namespace Cal2.Device.WebCamScanner
{
    public class WebCamScanner : IScanner, IDevice, IDisposable
    {
        /// <summary>
        /// Filled by IScanner.IsExist. AutoSearchScanner reads it afterwards to build
        /// SystemVideoCaptureDevices.
        /// </summary>
        public FilterInfoCollection SystemVideoDeviceFilterInfos { get; private set; }
        public List<VideoCaptureDeviceInfo> SystemVideoCaptureDevices { get; private set; }
        
        /// <summary>
        /// Most device operations dereference this without a null check, so it must be set,
        /// normally by AutoSearchScanner, before Open, RegisterAsyncReceivedHandler or the decode
        /// flow.
        /// </summary>
        public VideoCaptureDeviceInfo UsingVideoCaptureDevice { get; set; }
        /// <summary>
        /// Raised on the thread that raises the camera's NewFrame event. Each handler call receives
        /// a fresh clone, and this class does not dispose it.
        /// </summary>
        public event Action<Bitmap> VideoNewFrame;
        public event Action<Bitmap> SnapshotNewFrame;
        /// <summary>
        /// Gates storing of live frames. The FirstValid and AllTime loops find nothing to decode
        /// unless StartCaptureVideo has set it.
        /// </summary>
        private bool _IsCapturingVideo = false;
        /// <summary>
        /// One-shot request: CaptureSnapshot sets it, and the private CaptureSnapshot clears it
        /// after the next frame is stored.
        /// </summary>
        private bool _IsCapturingSnapshot = false;
        private FrameData _VideoNewFrameData = null;
        private FrameData _SnapshotNewFrameData = null;
        /// <summary>
        /// Serialises replacing a stored frame in the capture path with cloning it in
        /// TryCloneNewFrame, so a bitmap is not disposed while it is being copied.
        /// </summary>
        private readonly object _FrameLock = new object();

        class FrameData
        {
            public Bitmap Frame;
            public DateTime TimeStamp;
        }

        class DecodeTaskState
        {
            /// <summary>
            /// Polled once per loop pass by the decode methods, so a stop takes effect within about
            /// one DecodePeriod plus one decode.
            /// </summary>
            public bool IsDecoding;
        }

        /// <summary>
        /// Milliseconds each decode loop sleeps between polls. It also sets WaitForStopDecod's
        /// timeout at twice this value, for example 500 gives 1000 ms.
        /// </summary>
        public int DecodePeriod { get; set; } = 500;
        public DecodModeType DecodeMode
        {
            get
            {
                return _DecodeMode;
            }
            set
            {
                // Because fields start at Unknown (0), the constructor's assignment of FirstValid
                // passes this check and installs a method.
                if (_DecodeMode != value)
                {
                    // The running loop is only flagged to stop, not awaited. The new _DecodeMethod
                    // takes effect at the next StartDecod.
                    SignalToStopDecod();
                    _DecodeMode = value;
                    switch (value)
                    {
                        case DecodModeType.FirstValid:
                            _DecodeMethod = FirstValid;
                            break;
                        case DecodModeType.AllTime:
                            _DecodeMethod = AllTime;
                            break;
                        case DecodModeType.Snapshot:
                            _DecodeMethod = Snapshot;
                            break;
                        // Unknown and any other value fall back to FirstValid.
                        default:
                            _DecodeMethod = FirstValid;
                            break;
                    }
                }
            }
        }
        private DecodModeType _DecodeMode;
        private Task _DecodeTask;
        private Action<object> _DecodeMethod;

        #region Inner class

        public class VideoCaptureDeviceInfo : IDisposable
        {
            public FilterInfo FilterInfo { get; private set; }

            public VideoCaptureDevice VideoDevice { get; private set; }

            public List<ResolutionInfo> Resolutions { get; private set; }

            public ResolutionInfo UsingResolution { get; set; }

            public VideoCaptureDeviceInfo(FilterInfo filterInfo)
            {
                this.FilterInfo = filterInfo;
                // Building the info opens a VideoCaptureDevice for the moniker and reads its
                // VideoCapabilities, so enumeration queries each camera.
                this.VideoDevice = new VideoCaptureDevice(this.FilterInfo.MonikerString);
                this.Resolutions = new List<ResolutionInfo>();
                var videoCapabilities = this.VideoDevice.VideoCapabilities;
                if (videoCapabilities != null)
                {
                    foreach (var videoCapability in videoCapabilities)
                    {
                        ResolutionInfo resolution = new ResolutionInfo()
                        {
                            VideoCapability = videoCapability
                        };
                        this.Resolutions.Add(resolution);
                    }

                    // Defaults to the last capability listed by the device. When the device
                    // reports none, Resolutions stays empty and this stays null.
                    this.UsingResolution = this.Resolutions.LastOrDefault();
                }
            }

            public override string ToString()
            {
                return this.FilterInfo.Name;
            }

            public void Dispose()
            {
                // After this, VideoDevice is null, so members that reach through it, such as the
                // Enabled getter or Open, must not be used with this instance.
                this.VideoDevice = null;
            }
        }

        public class ResolutionInfo
        {
            public VideoCapabilities VideoCapability { get; set; }

            public override string ToString()
            {
                // Produces text such as "1280x720p / 30fps" for display.
                return string.Format("{0}x{1}p / {2}fps", this.VideoCapability.FrameSize.Width, this.VideoCapability.FrameSize.Height, this.VideoCapability.AverageFrameRate);
            }

            public override int GetHashCode()
            {
                // Delegates to the capability so the saved VideoCapabilityHashCode setting can be
                // matched against the resolutions on load.
                return this.VideoCapability.GetHashCode();
            }
        }

        #endregion

        public enum DecodModeType
        {
            Unknown,
            Snapshot,
            FirstValid,
            AllTime
        }

        public WebCamScanner()
        {
            // Holds this instance typed as the interface so the explicitly implemented
            // IDevice/IScanner members can be called from inside the class.
            _Scanner = this;
            this.DecodeMode = DecodModeType.FirstValid;
        }

        public void StartCaptureVideo()
        {
            _IsCapturingVideo = true;
        }

        public void StopCaptureVideo()
        {
            _IsCapturingVideo = false;
            // Drops the stored frame so decode loops see nothing new until capture resumes.
            _VideoNewFrameData = null;
        }

        public void CaptureSnapshot()
        {
            _IsCapturingSnapshot = true;
        }

        #region Decod

        public void StartDecod()
        {
            DecodeTaskState request = new DecodeTaskState()
            {
                IsDecoding = true
            };
            // Each call starts a new task with its own state object. Only the latest task is kept
            // in _DecodeTask, and only that one can be signalled or waited on.
            _DecodeTask = Task.Factory.StartNew(_DecodeMethod, request);
        }

        public void SignalToStopDecod()
        {
            if (_DecodeTask != null)
            {
                DecodeTaskState state = _DecodeTask.AsyncState as DecodeTaskState;
                // The loop itself leaves at its next check. The frame cleanup after its loop then
                // runs on the task's thread.
                state.IsDecoding = false;
            }
        }

        public void WaitForStopDecod()
        {
            if (_DecodeTask != null)
            {
                // Bounded wait. It returns after two periods even if a decode is still running,
                // and a fault in the task surfaces here as an exception.
                _DecodeTask.Wait(DecodePeriod * 2);
            }
        }

        #endregion

        public void SaveVideoCaptureDeviceSettings(VideoCaptureDeviceInfo videoCaptureDeviceInfo)
        {
            // Writes the moniker and the selected capability's hash code. With a null argument or
            // no resolution, null values are written.
            INIFile.WriteINIValue(Wpf.ModuleBase.Cal2FileSystem.Instance.MySettingsFile, WEBCAMSCANNER_SECTION, MONIKERSTRING_KEY, videoCaptureDeviceInfo?.FilterInfo.MonikerString);
            INIFile.WriteINIValue(Wpf.ModuleBase.Cal2FileSystem.Instance.MySettingsFile, WEBCAMSCANNER_SECTION, VIDEOCAPABILITYHASHCODE_KEY, videoCaptureDeviceInfo?.UsingResolution?.GetHashCode().ToString());
        }

        public VideoCaptureDeviceInfo LoadVideoCaptureDeviceSettings(List<VideoCaptureDeviceInfo> systemVideoCaptureDevices)
        {
            VideoCaptureDeviceInfo videoCaptureDeviceInfo = null;

            String deviceMonikerString = INIFile.ReadINIValue(Wpf.ModuleBase.Cal2FileSystem.Instance.MySettingsFile, WEBCAMSCANNER_SECTION, MONIKERSTRING_KEY);
            String deviceVideoCapabilityHashCode = INIFile.ReadINIValue(Wpf.ModuleBase.Cal2FileSystem.Instance.MySettingsFile, WEBCAMSCANNER_SECTION, VIDEOCAPABILITYHASHCODE_KEY);

            // If no camera matches the stored moniker, including when nothing was saved, the
            // result is null and the caller falls back.
            videoCaptureDeviceInfo = systemVideoCaptureDevices.FirstOrDefault(d => d.FilterInfo.MonikerString == deviceMonikerString);

            if (videoCaptureDeviceInfo != null)
            {
                int videoCapabilityHashCode = 0;
                // A missing or non-numeric hash leaves UsingResolution as the device info's own
                // default, the last capability.
                if (int.TryParse(deviceVideoCapabilityHashCode, out videoCapabilityHashCode))
                {
                    // If no resolution has the saved hash, UsingResolution becomes null.
                    // AutoSearchScanner then restores the last capability.
                    videoCaptureDeviceInfo.UsingResolution = videoCaptureDeviceInfo.Resolutions.LastOrDefault(r => r.GetHashCode() == videoCapabilityHashCode);
                }
            }

            return videoCaptureDeviceInfo;
        }

        #region Implement Idevice

        public const string WEBCAMSCANNER_SECTION = "WebCamScanner";
        public const string MONIKERSTRING_KEY = "DeviceMonikerString";
        public const string VIDEOCAPABILITYHASHCODE_KEY = "VideoCapabilityHashCode";

        IScanner _Scanner;

        /// <summary>
        /// Kept only for the IDevice contract; the camera is not addressed.
        /// </summary>
        int _DeviceAddress = 255;
        int IDevice.DeviceAddress => _DeviceAddress;

        bool IDevice.SupportDeviceAddress => false;
        bool IDevice.SupportConfigUsbLocation => false;

        BaseDevice IDevice.DeviceCommInstance => null;

        CommSettings IDevice.CommSettings { 
            // A webcam has no communication settings, so both accessors throw
            // NotSupportedException.
            get => throw new NotSupportedException(); 
            set => throw new NotSupportedException(); 
        }


        bool IDevice.Online => this.UsingVideoCaptureDevice != null;
        /// <summary>
        /// Counts as enabled only while a device is selected and its capture is running.
        /// </summary>
        bool IDevice.Enabled { get => (this.UsingVideoCaptureDevice != null && this.UsingVideoCaptureDevice.VideoDevice.IsRunning); 
            set
            {
                if (value)
                {
                    _Scanner.Open();
                }
                else
                {
                    _Scanner.Close();
                }
            }
        }
        bool _IsASyncReceived;
        bool IDevice.IsASyncReceived => _IsASyncReceived;
        bool _IsHandingAsyncMessage;
        bool IDevice.IsHandlingAsyncMessage => _IsHandingAsyncMessage;

        void IDevice.SetDeviceAddress(int deviceAddress)
        {
            this._DeviceAddress = deviceAddress;
        }

        bool IDevice.Open()
        {
            // Online only means a device is selected. The chosen capability is pushed to the
            // device before Start, since a running stream keeps its resolution.
            if (_Scanner.Online)
            {
                if (this.UsingVideoCaptureDevice.UsingResolution != null)
                {
                    this.UsingVideoCaptureDevice.VideoDevice.VideoResolution = this.UsingVideoCaptureDevice.UsingResolution.VideoCapability;
                }
                this.UsingVideoCaptureDevice.VideoDevice.Start();
                return true;
            }
            return false;
        }

        void IDevice.OnBeforeClose()
        {
            
        }

        void IDevice.Close()
        {
            // Only a running capture is stopped. SignalToStop does not wait for the capture
            // thread, and the stored frames are dropped so old images are not decoded later.
            if (_Scanner.Online && _Scanner.Enabled)
            {
                
                this.UsingVideoCaptureDevice.VideoDevice.SignalToStop();
                _VideoNewFrameData = null;
                _SnapshotNewFrameData = null;
            }
        }

        void IDisposable.Dispose()
        {
            // Stops capture first, then releases the device info, which only drops its VideoDevice
            // reference.
            _Scanner.Close();
            this.UsingVideoCaptureDevice?.Dispose();
        }

        void IDevice.RegisterAsyncReceivedHandler()
        {
            // The flag prevents attaching Video_NewFrame twice, which would process every frame
            // twice.
            if (!_IsASyncReceived)
            {
                this.UsingVideoCaptureDevice.VideoDevice.NewFrame += Video_NewFrame;
                _IsASyncReceived = true;
            }
        }

        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            if (_IsASyncReceived)
            {
                this.UsingVideoCaptureDevice.VideoDevice.NewFrame -= Video_NewFrame;
                _IsASyncReceived = false;
            }
        }

        private void Video_NewFrame(object sender, NewFrameEventArgs eventArgs)
        {
            // A frame that arrives while the previous one is still being handled is skipped rather
            // than queued.
            if (_Scanner.IsHandlingAsyncMessage) return;
            _IsHandingAsyncMessage = true;
            // Both copies of one camera frame share this timestamp. The decode loops compare
            // timestamps to recognise a frame they have already processed.
            DateTime mark = DateTime.Now;
            if (this._IsCapturingVideo)
            {
                // The stored frame is a clone owned by this class, separate from eventArgs.Frame
                // and from the clone given to listeners.
                FrameData newFrameData = new FrameData()
                {
                    Frame = eventArgs.Frame.Clone() as Bitmap,
                    TimeStamp = mark
                };
                CaptureVideo(newFrameData);
            }

            if (this._IsCapturingSnapshot)
            {
                FrameData newFrameData = new FrameData()
                {
                    Frame = eventArgs.Frame.Clone() as Bitmap,
                    TimeStamp = mark
                };
                CaptureSnapshot(newFrameData);
            }
            _IsHandingAsyncMessage = false;
        }

        private void CaptureVideo(FrameData newFrameData)
        {
            Bitmap listenerFrame;
            lock (_FrameLock)
            {
                // The previous stored video frame is disposed here. This is safe only because
                // TryCloneNewFrame copies under the same lock.
                _VideoNewFrameData?.Frame.Dispose();
                _VideoNewFrameData = newFrameData;
                listenerFrame = newFrameData.Frame.Clone() as Bitmap;
            }
            // Invoked outside the lock so slow handlers do not block the decode thread's access to
            // frames.
            VideoNewFrame?.Invoke(listenerFrame);
        }

        private void CaptureSnapshot(FrameData newFrameData)
        {
            Bitmap listenerFrame;
            lock (_FrameLock)
            {
                _SnapshotNewFrameData = newFrameData;
                listenerFrame = newFrameData.Frame.Clone() as Bitmap;
            }
            SnapshotNewFrame?.Invoke(listenerFrame);
            // Cleared after the handlers run, so one CaptureSnapshot request stores exactly one
            // frame.
            _IsCapturingSnapshot = false;
        }

        private string Decode(Bitmap oneFrame)
        {
            byte[] data = null;
            // Asks GDI+ for 32bpp ARGB whatever the source format. In memory each pixel is then
            // laid out B, G, R, A, which matches BGRA32 below.
            BitmapData bits = oneFrame.LockBits(new Rectangle(0, 0, oneFrame.Width, oneFrame.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            try
            {
                // Rows are copied one by one because Stride can include padding. For example, a
                // 640-pixel row needs 2560 bytes, and any extra stride bytes are skipped.
                int rowBytes = oneFrame.Width * 4;
                data = new byte[rowBytes * oneFrame.Height];
                for (int y = 0; y < oneFrame.Height; y++)
                {
                    System.Runtime.InteropServices.Marshal.Copy(IntPtr.Add(bits.Scan0, y * bits.Stride), data, y * rowBytes, rowBytes);
                }
            }
            finally
            {
                // Unlocking in finally keeps the bitmap usable even if the copy throws.
                oneFrame.UnlockBits(bits);
            }

            LuminanceSource p = new RGBLuminanceSource(data, oneFrame.Width, oneFrame.Height, RGBLuminanceSource.BitmapFormat.BGRA32);
            var r = new BinaryBitmap(new ZXing.Common.HybridBinarizer(p));
            var qrCodeScanTool = new MultiFormatReader();
            // MultiFormatReader tries its configured barcode formats. A null result means nothing
            // was found, and this method then returns null.
            var decodeResult = qrCodeScanTool.decode(r);
            string data1 = null;
            if (decodeResult != null)
            {
                data1 = decodeResult.ToString();
            }
            return data1;
        }

        /// <summary>
        /// Under the frame lock, clones the stored video (or snapshot) frame when its timestamp
        /// differs from prev, the last one decoded.
        /// </summary>
        private bool TryCloneNewFrame(bool snapshot, ref DateTime prev, ref Bitmap oneFrame)
        {
            lock (_FrameLock)
            {
                FrameData frameData = snapshot ? _SnapshotNewFrameData : _VideoNewFrameData;
                // prev starts at default(DateTime) in the callers, so the first stored frame
                // always counts as new. The same stored frame is never decoded twice.
                if (frameData == null || frameData.TimeStamp == prev)
                    return false;
                oneFrame = frameData.Frame.Clone() as Bitmap;
                prev = frameData.TimeStamp;
                return true;
            }
        }

        private void FirstValid(object state)
        {
            DecodeTaskState decodeTaskState = state as DecodeTaskState;
            Bitmap oneFrame = null;
            DateTime prev = new DateTime();
            while (decodeTaskState.IsDecoding)
            {
                bool newFrame = false;
                string decodeText = null;
                // Reads the live video slot, so this mode needs StartCaptureVideo.
                newFrame = TryCloneNewFrame(false, ref prev, ref oneFrame);

                if (newFrame)
                {
                    decodeText = Decode(oneFrame);
                    if (decodeText != null)
                    {
                        BarCodeData barCodeData = new BarCodeData(0, 0, decodeText);
                        // Both events get the same BarCodeData and run on this decode task's
                        // thread.
                        ScannerDataReceiving?.Invoke(barCodeData);
                        _OnInstrumentComm?.Invoke(barCodeData);
                        // The loop ends after the first successful decode, so scanning another
                        // code needs a new StartDecod.
                        break;
                    }
                }
                // Runs after frames that failed to decode and after polls that found nothing new.
                Thread.Sleep(DecodePeriod);
            }

            // Clearing the slot means a later decode task will not immediately re-read the frame
            // just handled. Resetting the flag makes a later SignalToStopDecod on this task
            // harmless.
            _VideoNewFrameData = null;
            decodeTaskState.IsDecoding = false;
        }

        private void AllTime(object state)
        {
            DecodeTaskState decodeTaskState = state as DecodeTaskState;
            Bitmap oneFrame = null;
            DateTime prev = new DateTime();
            while (decodeTaskState.IsDecoding)
            {
                bool newFrame = false;
                string decodeText = null;
                newFrame = TryCloneNewFrame(false, ref prev, ref oneFrame);

                if (newFrame)
                {
                    decodeText = Decode(oneFrame);
                    if (decodeText != null)
                    {
                        // Unlike FirstValid, decoding continues after a hit. A code held in view
                        // is reported again for every new frame that decodes, until stopped.
                        BarCodeData barCodeData = new BarCodeData(0, 0, decodeText);
                        ScannerDataReceiving?.Invoke(barCodeData);
                        _OnInstrumentComm?.Invoke(barCodeData);
                    }
                }
                Thread.Sleep(DecodePeriod);
            }

            _VideoNewFrameData = null;
            decodeTaskState.IsDecoding = false;
        }

        private void Snapshot(object state)
        {
            DecodeTaskState decodeTaskState = state as DecodeTaskState;
            Bitmap oneFrame = null;
            DateTime prev = new DateTime();
            while (decodeTaskState.IsDecoding)
            {
                bool newFrame = false;
                string decodeText = null;
                // Reads the snapshot slot, so a CaptureSnapshot call, with frames flowing, is
                // needed before this loop has anything to do.
                newFrame = TryCloneNewFrame(true, ref prev, ref oneFrame);

                if (newFrame)
                {
                    decodeText = Decode(oneFrame);
                    if (decodeText != null)
                    {
                        BarCodeData barCodeData = new BarCodeData(0, 0, decodeText);
                        ScannerDataReceiving?.Invoke(barCodeData);
                        _OnInstrumentComm?.Invoke(barCodeData);
                    }
                    // Exactly one snapshot frame is attempted; the loop ends whether or not it
                    // decoded. When it failed, no event is raised.
                    break;
                }
                Thread.Sleep(DecodePeriod);
            }

            _SnapshotNewFrameData = null;
            decodeTaskState.IsDecoding = false;
        }

        #endregion

        #region Implement Scanner

        public event ScannerDataReceivedHandler ScannerDataReceiving;

        private ScannerDataReceivedHandler _OnInstrumentComm;

        event ScannerDataReceivedHandler IScanner.OnInstrumentComm
        {
            add
            {
                // Backed by a private delegate so the decode loops can invoke subscribers directly
                // alongside ScannerDataReceiving.
                _OnInstrumentComm = Delegate.Combine(_OnInstrumentComm, value) as ScannerDataReceivedHandler;
            }

            remove
            {
                _OnInstrumentComm = Delegate.Remove(_OnInstrumentComm, value) as ScannerDataReceivedHandler;
            }
        }

        bool IScanner.IsExist()
        {
            // The list of video input devices is re-queried on every call. AutoSearchScanner
            // relies on this refreshed collection.
            this.SystemVideoDeviceFilterInfos = new FilterInfoCollection(FilterCategory.VideoInputDevice);
            if (this.SystemVideoDeviceFilterInfos == null || this.SystemVideoDeviceFilterInfos.Count == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        bool IScanner.AutoSearchScanner()
        {
            if (_Scanner.IsExist())
            {
                // The old handler and capture are detached and stopped before
                // UsingVideoCaptureDevice is replaced. Close and UnRegisiterAsyncReceivedHandler
                // act through the current device, so nulling it first would skip them.
                _Scanner.UnRegisiterAsyncReceivedHandler();
                _Scanner.Close();
                this.UsingVideoCaptureDevice = null;
                this.SystemVideoCaptureDevices = new List<VideoCaptureDeviceInfo>();
                foreach (FilterInfo filterInfo in this.SystemVideoDeviceFilterInfos)
                {
                    // Each entry opens the camera's capabilities, so this loop can be slow when
                    // there are many devices.
                    VideoCaptureDeviceInfo videoCaptureDeviceInfo = new VideoCaptureDeviceInfo(filterInfo);
                    this.SystemVideoCaptureDevices.Add(videoCaptureDeviceInfo);
                }

                if (this.SystemVideoCaptureDevices.Count == 0)
                {
                    return false;
                }
                else
                {
                    // The saved device is preferred, then the first camera found. The device is
                    // selected here but not opened or hooked up.
                    this.UsingVideoCaptureDevice = this.LoadVideoCaptureDeviceSettings(this.SystemVideoCaptureDevices);
                    if (this.UsingVideoCaptureDevice == null)
                    {
                        this.UsingVideoCaptureDevice = this.SystemVideoCaptureDevices.FirstOrDefault();
                    }
                    if (this.UsingVideoCaptureDevice.UsingResolution == null)
                    {
                        // Also covers a saved hash that matched no capability. For a device
                        // reporting no capabilities this stays null, and Open then keeps the
                        // device's own resolution.
                        this.UsingVideoCaptureDevice.UsingResolution = this.UsingVideoCaptureDevice.Resolutions.LastOrDefault();
                    }
                    return true;
                }
            }
            return false;
        }

        #endregion
    }
}
