/*
 * Identifies a USB barcode scanner by having the user scan a QR code shown on screen. FormLoad
 * queues Initial on the dispatcher. Initial opens an HIDManager, subscribes to its data events and
 * renders a QR code holding a time-stamped string. When a received buffer contains that string,
 * the sending device's VID, PID and type (HID or keyboard) are stored, a success message is shown
 * and the window is asked to close. Exit unsubscribes and disposes the manager.
 */
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.ComponentModel;
using System.Windows;
using ZXing.Presentation;
using Selbera.IO.USB;
using System.Text;
using Cal2.DomainModel;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using DelegateCommand = Cal2.Windows.Mvvm.DelegateCommand;

namespace Cal2.Wpf.App.ViewModel
{
    public class MySettingAutoScanUSBViewModel : Windows.Mvvm.ViewModel
    {
        /// <summary>
        /// Created in Initial and disposed in Exit. It stays null if the window closes before
        /// Initial runs, which is why Exit checks it.
        /// </summary>
        private HIDManager hids = null;
        private Visibility _LoadingVisiblity = Visibility.Visible;
        private Visibility _LoadSuccessVisiblity = Visibility.Hidden;
        private object _BarcodeImage;
        private string _BarcodeString = "QR";
        private ushort _USBVid;
        private ushort _USBPid;
        private bool _IsAsHID = false;
        ScannerType _UsbDeviceType;
        bool _IsFindPidAndVid = false;

        public IDelegateCommand ExitCommand { get; private set; }
        public IDelegateCommand FormLoadCommand { get; private set; }

        /// <summary>
        /// 加载进度条可见属性
        /// </summary>
        public Visibility LoadingVisiblity
        {
            get { return _LoadingVisiblity; }
            set { SetPropertyValue(ref _LoadingVisiblity, value, "LoadingVisiblity"); }
        }

        /// <summary>
        /// 加载成功可见属性
        /// </summary>
        public Visibility LoadSuccessVisiblity
        {
            get { return _LoadSuccessVisiblity; }
            set
            {
                SetPropertyValue(ref _LoadSuccessVisiblity, value, "LoadSuccessVisiblity");
                // Showing the success panel also hides the loading panel. Setting it back to
                // hidden does not show the loading panel again.
                if (value == Visibility.Visible)
                {
                    LoadingVisiblity = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// 二维码图片
        /// </summary>
        public object BarcodeImage
        {
            get { return _BarcodeImage; }
            set { SetPropertyValue(ref _BarcodeImage, value, "BarcodeImage"); }
        }

        /// <summary>
        /// 二维码内容
        /// </summary>
        public string BarcodeString
        {
            get { return _BarcodeString; }
            set { SetPropertyValue(ref _BarcodeString, value, "BarcodeString"); }
        }

        /// <summary>
        /// 读取到的Vid
        /// </summary>
        public ushort USBVid
        {
            get { return _USBVid; }
            set { SetPropertyValue(ref _USBVid, value, "USBVid"); }
        }

        /// <summary>
        /// 读取到的Pid
        /// </summary>
        public ushort USBPid
        {
            get { return _USBPid; }
            set { SetPropertyValue(ref _USBPid, value, "USBPid"); }
        }

        /// <summary>
        /// 以鼠标的方式读取到扫描值
        /// </summary>
        public bool IsAsHID
        {
            get { return _IsAsHID; }
            set { SetPropertyValue(ref _IsAsHID, value, "IsAsHID"); }
        }

        public ScannerType UsbDeviceType
        {
            get { return _UsbDeviceType; }
            set
            {
                SetPropertyValue(ref _UsbDeviceType, value, () => UsbDeviceType);
            }
        }

        /// <summary>
        /// 是否找到Vid和Pid
        /// </summary>
        public bool IsFindPidAndVid
        {
            get { return _IsFindPidAndVid; }
            set { SetPropertyValue(ref _IsFindPidAndVid, value, "IsFindPidAndVid"); }
        }

        public MySettingAutoScanUSBViewModel()
        {
            ExitCommand = new DelegateCommand<CancelEventArgs>(Exit);
            FormLoadCommand = new DelegateCommand(FormLoad);
        }

        private void FormLoad()
        {
            DispatcherBeginInvoke(() =>
            {
                Initial();
            });
            // Initial is only queued at this point, so the success panel becomes visible before
            // the HID manager is opened and the QR code is drawn.
            LoadSuccessVisiblity = Visibility.Visible;
        }

        private void Initial()
        {
            // The first manager is disposed at once and replaced, so only the second instance is
            // opened and used.
            hids = new HIDManager(false);
            hids.Dispose();
            hids = new HIDManager(false);
            hids.Open();

            // Removing the handler before adding it keeps a repeated call from subscribing twice
            // to the same manager.
            hids.OnDataReceived -= USBdevices_OnDataReceived;
            hids.OnDataReceived += USBdevices_OnDataReceived;

            // Draws a 120 by 120 QR code with no margin around it.
            var writer = new BarcodeWriter
            {
                Format = ZXing.BarcodeFormat.QR_CODE,
                Options = new ZXing.Common.EncodingOptions
                {
                    Height = 120,
                    Width = 120,
                    Margin = 0
                }
            };

            DispatcherInvoke(() =>
            {
                // The string is QR plus the date and the time to the minute. In this custom
                // format, / and : become the current culture's date and time separators. The same
                // string is later searched for in the scanner's output.
                BarcodeString = "QR" + DateTime.Now.ToString("yyyyMMdd/HH:mm");

                var qrWBitmap = writer.Write(BarcodeString);

                BarcodeImage = qrWBitmap;
            });
        }

        /// <summary>
        /// The match uses Contains, so any extra characters a scanner sends around the payload do
        /// not prevent a match.
        /// </summary>
        private void USBdevices_OnDataReceived(object sender, USBDataReceivedEventArgs e)
        {
            USBDevice usbDevice = sender as USBDevice;
            if (usbDevice.Available > 0)
            {
                byte[] buffer;
                usbDevice.Read(out buffer);
                // The bytes are decoded with the system default code page before the search.
                string receiveStr = Encoding.Default.GetString(buffer);
                if (receiveStr.Contains(BarcodeString))
                {
                    IsFindPidAndVid = true;
                    USBVid = usbDevice.VID;
                    USBPid = usbDevice.PID;
                    // A sender that is an HIDDevice is recorded as Xenon_HID. Any other sender is
                    // recorded as USB_Keyboard.
                    if (sender is HIDDevice)
                    {
                        UsbDeviceType = ScannerType.Xenon_HID;
                    }
                    else
                    {
                        UsbDeviceType = ScannerType.USB_Keyboard;
                    }

                    string info = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");

                    string msg = LanguageHelper.Instance.GetString("MODULE_SETTINGS_MATCHSUCCESS");

                    DispatcherInvoke(() =>
                    {
                        ACalMessageBox.ShowInfo(info, msg);
                    });

                    RaiseCloseRequest(true);
                }
            }
        }

        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="e"></param>
        private void Exit(CancelEventArgs e)
        {
            // Unsubscribing before Dispose stops later data events from reaching this view model.
            if (hids != null)
            {
                hids.OnDataReceived -= USBdevices_OnDataReceived;
                hids.Dispose();
            }
        }
    }
}
