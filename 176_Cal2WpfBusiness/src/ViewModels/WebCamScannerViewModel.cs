/*
 * Drives a webcam barcode-scanning window over the shared WebCamScanner taken from
 * ScannerProvider.ScannerInstance. When the window loads, the scanner is registered, its frame and
 * data events are subscribed and the device is opened. Setting IsWindowVisible then starts video
 * capture and decoding; closing the window unsubscribes the events and closes the device. Each
 * incoming frame is rotated by the current quarter-turn setting, converted to a frozen WPF image
 * and pushed to a preview property on the dispatcher. A decoded barcode closes the window with a
 * true result. Closing the settings panel saves a changed device or resolution and reconnects;
 * RefreshVideo reconnects with the current choice without saving it.
 */
using System;
using System.Windows.Media;
using System.Collections.ObjectModel;
using System.Drawing.Imaging;
using System.IO;
using Cal2.Device.Interfaces.BarCodeScanner;
using Cal2.MetrologyBase.Scanner;
using Cal2.Windows.Interfaces;
using Cal2.Device.WebCamScanner;
using Cal2.Device.Interfaces.Base;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase.Localization;
using System.Windows;
using Cal2.DataAccess;

namespace Cal2.Wpf.Business.ViewModels
{
    public class WebCamScannerViewModel : ViewModel
    {
        /// <summary>
        /// Exposes the scanner as IDevice, used for Open and Close in Connect and DisConnect.
        /// </summary>
        private IDevice _ScannerDevice
        {
            get
            { return _WebCamScanner; }
        }

        /// <summary>
        /// Set by an as-cast in the constructor; every later member assumes the provider's scanner
        /// is a WebCamScanner.
        /// </summary>
        WebCamScanner _WebCamScanner;

        #region CommandProperty
        public IDelegateCommand WindowLoadedCommand { get; private set; }
        public IDelegateCommand WindowClosingCommand { get; private set; }
        public IDelegateCommand CaptureSnapshotCommand { get; private set; }
        public IDelegateCommand ClockwiseCommand { get; private set; }
        public IDelegateCommand CounterClockwiseCommand { get; private set; }
        public IDelegateCommand OpenSettingsCommand { get; private set; }
        public IDelegateCommand DisplayPropertyPageCommand { get; private set; }
        public IDelegateCommand RefreshVideoCommand { get; private set; }
        #endregion

        #region Propertys
        private bool _IsWindowVisible;
        public bool IsWindowVisible
        {
            get { return _IsWindowVisible; }
            set
            {
                // Becoming visible starts both capture and decoding; becoming hidden stops only
                // decoding and leaves video capture as it was.
                SetPropertyValue(ref _IsWindowVisible, value, () => IsWindowVisible);
                if (value)
                {
                    IsCapturingVideo = true;
                    IsDecoding = true;
                }
                else
                {
                    IsDecoding = false;
                }
            }
        }

        private bool _IsDecoding;
        public bool IsDecoding
        {
            get { return _IsDecoding; }
            set
            {
                SetPropertyValue(ref _IsDecoding, value, () => IsDecoding);
                if (value)
                {
                    _WebCamScanner.StartDecod();
                }
                else
                {
                    // Stopping signals the decoder and then blocks until it has stopped, so this
                    // setter waits on the caller's thread.
                    _WebCamScanner.SignalToStopDecod();
                    _WebCamScanner.WaitForStopDecod();
                }
            }
        }

        private bool _IsCapturingVideo;
        public bool IsCapturingVideo
        {
            get { return _IsCapturingVideo; }
            set
            {
                SetPropertyValue(ref _IsCapturingVideo, value, () => IsCapturingVideo);
                if (value)
                {
                    // FirstValid mode is set on each capture start, replacing the Snapshot mode
                    // left by CaptureSnapshot.
                    _WebCamScanner.DecodeMode = WebCamScanner.DecodModeType.FirstValid;
                    _WebCamScanner.StartCaptureVideo();
                }
                else
                {
                    _WebCamScanner.StopCaptureVideo();
                }
            }
        }

        private bool _IsOpenSettings;
        public bool IsOpenSettings
        {
            get { return _IsOpenSettings; }
            set
            {
                // Acts only on a real change. When the command runs OpenSettings, that method sets
                // this to true and the setter re-enters OpenSettings. On re-entry the property is
                // already true, so the assignment is skipped, the device list loads twice and the
                // recursion ends.
                if (SetPropertyValue(ref _IsOpenSettings, value, () => IsOpenSettings))
                {
                    if (value)
                    {
                        OpenSettings();
                    }
                    else
                    {
                        CloseSettings();
                    }
                }
            }
        }

        private ImageSource _VideoPreviewSource;
        public ImageSource VideoPreviewSource
        {
            get { return _VideoPreviewSource; }
            set { SetPropertyValue(ref _VideoPreviewSource, value, () => VideoPreviewSource); }
        }

        private ImageSource _SnapshotPreviewSource;
        public ImageSource SnapshotPreviewSource
        {
            get { return _SnapshotPreviewSource; }
            set { SetPropertyValue(ref _SnapshotPreviewSource, value, () => SnapshotPreviewSource); }
        }

        private ObservableCollection<WebCamScanner.VideoCaptureDeviceInfo> _SystemVideoDevices;
        public ObservableCollection<WebCamScanner.VideoCaptureDeviceInfo> SystemVideoDevices
        {
            get { return _SystemVideoDevices; }
            set { SetPropertyValue(ref _SystemVideoDevices, value, () => SystemVideoDevices); }
        }

        private WebCamScanner.VideoCaptureDeviceInfo _SelectedSystemVideoDevice;
        public WebCamScanner.VideoCaptureDeviceInfo SelectedSystemVideoDevice
        {
            get { return _SelectedSystemVideoDevice; }
            set
            {
                // On a real change, the resolution list is rebuilt from the new device and that
                // device's current resolution is preselected; value is dereferenced, so it must
                // not be null here.
                if (SetPropertyValue(ref _SelectedSystemVideoDevice, value, () => SelectedSystemVideoDevice))
                {
                    VideoResolutions = new ObservableCollection<WebCamScanner.ResolutionInfo>(value.Resolutions);
                    SelectedVideoResolution = value.UsingResolution;
                }
            }
        }

        private ObservableCollection<WebCamScanner.ResolutionInfo> _VideoResolutions;
        public ObservableCollection<WebCamScanner.ResolutionInfo> VideoResolutions
        {
            get { return _VideoResolutions; }
            set { SetPropertyValue(ref _VideoResolutions, value, () => VideoResolutions); }
        }

        private WebCamScanner.ResolutionInfo _SelectedVideoResolution;
        public WebCamScanner.ResolutionInfo SelectedVideoResolution
        {
            get { return _SelectedVideoResolution; }
            set { SetPropertyValue(ref _SelectedVideoResolution, value, () => SelectedVideoResolution); }
        }
        #endregion

        /// <summary>
        /// previewRotateFlip cycles through System.Drawing.RotateFlipType values 0 to 3, the
        /// unflipped rotations by 0, 90, 180 and 270 degrees.
        /// </summary>
        private const int ROTATE_PERIOD = 4;
        private const int ROTATE_STEP = 1;

        private int previewRotateFlip = (int)System.Drawing.RotateFlipType.RotateNoneFlipNone;

        public WebCamScannerViewModel()
        {
            WindowLoadedCommand = new DelegateCommand(WindowLoaded);
            WindowClosingCommand = new DelegateCommand(WindowClosing);
            CaptureSnapshotCommand = new DelegateCommand(CaptureSnapshot);
            ClockwiseCommand = new DelegateCommand(Clockwise);
            CounterClockwiseCommand = new DelegateCommand(CounterClockwise);
            OpenSettingsCommand = new DelegateCommand(OpenSettings);
            DisplayPropertyPageCommand = new DelegateCommand(DisplayPropertyPage);
            RefreshVideoCommand = new DelegateCommand(RefreshVideo);

            // Device settings load here so the settings lists are filled before the window loads.
            _WebCamScanner = ScannerProvider.ScannerInstance.Scanner as WebCamScanner;
            LoadVideoCaptureDeviceSettings(_WebCamScanner);
        }

        private void WindowLoaded()
        {
            Connect();

            // Set after Connect so the device is open before capture and decoding begin.
            IsWindowVisible = true;
        }

        private void WindowClosing()
        {
            DisConnect();
        }

        private void LoadVideoCaptureDeviceSettings(WebCamScanner webCamScanner)
        {
            // If the scanner lists no capture devices, the device list and the selection keep
            // their previous values.
            if (webCamScanner.SystemVideoCaptureDevices != null)
            {
                SystemVideoDevices = new ObservableCollection<WebCamScanner.VideoCaptureDeviceInfo>(webCamScanner.SystemVideoCaptureDevices);
                SelectedSystemVideoDevice = webCamScanner.UsingVideoCaptureDevice;
            }
        }

        private void CaptureSnapshot()
        {
            // Stops live capture before taking one still image. Decoding then switches to Snapshot
            // mode and restarts if it is on, so the barcode is read from that still.
            if (IsCapturingVideo)
            {
                IsCapturingVideo = false;
            }
            _WebCamScanner.CaptureSnapshot();

            _WebCamScanner.DecodeMode = WebCamScanner.DecodModeType.Snapshot;

            if (IsDecoding)
            {
                _WebCamScanner.StartDecod();
            }
        }

        private void Clockwise()
        {
            // Wraps forward, for example 3 + 1 = 4 and 4 % 4 = 0, going from 270 back to 0
            // degrees; only frames arriving later are affected.
            previewRotateFlip = (previewRotateFlip + ROTATE_STEP) % ROTATE_PERIOD;
        }

        private void CounterClockwise()
        {
            // Adding the period first keeps the value non-negative: from 0, (0 + 4 - 1) % 4 = 3.
            previewRotateFlip = (previewRotateFlip + ROTATE_PERIOD - ROTATE_STEP) % ROTATE_PERIOD;
        }

        #region Operate Settings

        private void OpenSettings()
        {
            if (!IsOpenSettings)
            {
                IsOpenSettings = true;
            }

            LoadVideoCaptureDeviceSettings(_WebCamScanner);
        }

        private void CloseSettings()
        {
            if (IsOpenSettings)
            {
                IsOpenSettings = false;
            }

            // Nothing is saved or reconnected when both the device and its resolution are
            // unchanged.
            if (_WebCamScanner.UsingVideoCaptureDevice == SelectedSystemVideoDevice
                && _WebCamScanner.UsingVideoCaptureDevice.UsingResolution == SelectedVideoResolution)
            {
                return;
            }
            else
            {
                // The chosen resolution is stored on the device info and persisted first. The
                // scanner is closed before its device is swapped and opened again afterwards.
                SelectedSystemVideoDevice.UsingResolution = SelectedVideoResolution;
                _WebCamScanner.SaveVideoCaptureDeviceSettings(SelectedSystemVideoDevice);

                DisConnect();

                _WebCamScanner.UsingVideoCaptureDevice = SelectedSystemVideoDevice;
                Connect();
            }
        }

        private void DisplayPropertyPage()
        {
            if (SelectedSystemVideoDevice != null)
            {
                var videoDevice = SelectedSystemVideoDevice.VideoDevice;
                if (videoDevice != null)
                {
                    //reference : https://stackoverflow.com/questions/5895879/net-webcam-camera-properties
                    //Usally the IntPtr parameter of AForge.NET DisplayPropertyPage method should be the HWND of an Invisible Window
                    //Changing it to nullptr will cause the window to not be modal
                    try
                    {
                        // IntPtr.Zero is passed as the owner handle, matching the note above.
                        videoDevice.DisplayPropertyPage(IntPtr.Zero);

                        // The crossbar page follows the main property page and appears only if the
                        // device reports a crossbar; a NotSupportedException from either page is
                        // swallowed, so the command then does nothing.
                        Boolean isCrossbarAvailable = videoDevice.CheckIfCrossbarAvailable();
                        if (isCrossbarAvailable)
                        {
                            videoDevice.DisplayCrossbarPropertyPage(IntPtr.Zero);
                        }
                    }
                    catch (NotSupportedException)
                    {
                    }
                }
            }
        }

        private void RefreshVideo()
        {
            DisConnect();

            // Applies the selection without saving it and reconnects even when nothing changed;
            // SelectedSystemVideoDevice must be set.
            SelectedSystemVideoDevice.UsingResolution = SelectedVideoResolution;
            _WebCamScanner.UsingVideoCaptureDevice = SelectedSystemVideoDevice;

            Connect();
        }

        #endregion

        private void Connect()
        {
            // Registers with the provider and attaches all three handlers before the device opens.
            ScannerProvider.ScannerInstance.RegisterScanner(_WebCamScanner);

            _WebCamScanner.VideoNewFrame += Video_NewFrame;
            _WebCamScanner.SnapshotNewFrame += Snapshot_NewFrame;
            _WebCamScanner.ScannerDataReceiving += ScannedSuccess;

            _ScannerDevice.Open();
        }

        private void DisConnect()
        {
            // Detaches the handlers in reverse order, then closes the device; the scanner stays
            // registered with the provider.
            _WebCamScanner.ScannerDataReceiving -= ScannedSuccess;
            _WebCamScanner.SnapshotNewFrame -= Snapshot_NewFrame;
            _WebCamScanner.VideoNewFrame -= Video_NewFrame;
            
            _ScannerDevice.Close();
        }

        private void ScannedSuccess(BarCodeData data)
        {
            // The close request goes through DispatcherInvoke; the scanned data itself is not used
            // here.
            DispatcherInvoke(() =>
            {
                RaiseCloseRequest(true);//screened can close
            });

        }

        private void Video_NewFrame(System.Drawing.Bitmap frame)
        {
            // Conversion runs on the calling thread, and only the finished frozen image is handed
            // to the dispatcher.
            var bitmapImage = BitmapToBitmapImage(frame);
            DispatcherInvoke(() =>
            {
                VideoPreviewSource = bitmapImage;

            });
        }

        private void Snapshot_NewFrame(System.Drawing.Bitmap frame)
        {
            var bitmapImage = BitmapToBitmapImage(frame);
            DispatcherInvoke(() =>
            {
                SnapshotPreviewSource = bitmapImage;
            });
        }

        private System.Windows.Media.Imaging.BitmapImage BitmapToBitmapImage(System.Drawing.Bitmap frame)
        {
            System.Drawing.Bitmap bitmap = frame;
            // RotateFlip alters the passed frame in place before it is encoded.
            bitmap.RotateFlip((System.Drawing.RotateFlipType)previewRotateFlip);//還是需要旋轉，因為不知道鏡頭裝反沒

            byte[] Bytes = null;
            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Bmp);
                // GetBuffer returns the stream's internal buffer without copying, and it can be
                // longer than the bytes written.
                Bytes = stream.GetBuffer();
            }

            System.Windows.Media.Imaging.BitmapImage bitmapImage = new System.Windows.Media.Imaging.BitmapImage();
            bitmapImage.BeginInit();
            bitmapImage.StreamSource = new MemoryStream(Bytes);
            bitmapImage.EndInit();
            // Freezing makes the image read-only and usable across threads, so the dispatcher
            // callback can assign it to a bound property.
            bitmapImage.Freeze();
            return bitmapImage;
        }

    }
}
