/*
 * Connects a USB HID keyboard-style barcode reader and passes what it reads to subscribers of the
 * scanner event as BarCodeData. AutoSearchScanner must run first: it reads the VID and PID from
 * the settings INI file, checks that a matching HID device is present, and stores and opens the
 * HIDKeyboard instance that the other members use. RegisterAsyncReceivedHandler then attaches
 * HIDInstance_DataReceived to the device's OnDataReceived. That handler collects text over three
 * timed reads, splits it on '/' and raises the event on the WPF dispatcher thread. Most IDevice
 * members that have no meaning for this device throw NotSupportedException.
 */
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.BarCodeScanner;
using Cal2.Device.Interfaces.Base;
using Cal2.MetrologyBase.Scanner;
using Cal2.Util;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Threading;
using System.Windows;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using Selbera.IO.USB;

namespace Cal2.Device.USBKeyboard
{
    /// <summary>
    /// USB鍵盤
    /// 實作 IScanner, IDevice可在硬體部分統一
    /// </summary>
    public class USB_Keyboard : IScanner, IDevice, IDisposable
    {
        /*
        *每個自己新增的類別 | 界面需要自己去實做 | 都需要在這邊再宣告一次
        * EX:3D量床的驅動有實做了IScanner這個界面
        * 所以需要在這邊宣告
        */
        private IScanner Scanner;

        //連線成函值的事件，會需要宣告是為了同一個委派
        /*EX:此類型的實例將會從此對委派Cal2.Device.Interfaces.ScannerDataReceivedHandler 參考其他類別
         */
        private ScannerDataReceivedHandler _OnInstrumentComm;

        /// <summary>
        /// Set by RegisterAsyncReceivedHandler and cleared by UnRegisiterAsyncReceivedHandler;
        /// HIDInstance_DataReceived ignores incoming data while this is false.
        /// </summary>
        private bool _IsASyncReceived;

        /// <summary>
        /// True while HIDInstance_DataReceived is in its read loop, so data events raised during
        /// that time are dropped instead of starting a second loop.
        /// </summary>
        private bool _IsHandingAsyncMessage;

        //HIDKeyboard的建構子實例，是硬體的部分
        private HIDKeyboard _DeviceInstance = null;

        /// <summary>
        /// 鎖定使用
        /// </summary>
        private object _lock = new object();

        /// <summary>
        /// 建構子
        /// </summary>
        public USB_Keyboard()
        {
            // Explicitly implemented interface members can only be reached through an
            // interface-typed reference, so the data handler reads the async flags through this
            // self-reference.
            Scanner = this;
        }

        #region IScanner.....

        /// <summary>
        /// 是否存在
        /// </summary>
        /// <returns></returns>
        bool IScanner.IsExist()
        {
            lock (_lock)
            {
                // Only a successful device search stores an instance, so this stays false until
                // AutoSearchScanner has found a matching device.
                return this._DeviceInstance != null;
            }
        }

        /// <summary>
        /// 每次連線成功的事件，要宣告是為了跟 ScannerDataReceivedHandler檔案的委派為同一個實例類型
        /// </summary>
        event ScannerDataReceivedHandler IScanner.OnInstrumentComm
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

        /// <summary>
        /// 實做Iscanner搜尋裝置的方法
        /// </summary>
        /// <returns></returns>
        bool IScanner.AutoSearchScanner()
        {
            try
            {
                //預設鍵盤的VID和PID
                ushort Pid = 0x30F;
                ushort Vid = 0xE72;

                //config抓出來的pid vid
                GetPidAndVid(out Pid, out Vid);

                // The device object is created here, but it is kept and opened only if Find
                // reports a device with the same VID and PID.
                HIDKeyboard dv = new HIDKeyboard(Vid, Pid);

                List<DeviceProperties> deviceList = new List<DeviceProperties>();

                //查看偵測的資料結構找的鍵盤是否存在
                if (!HIDKeyboard.Find(Vid, Pid, ref deviceList))
                {
                    return false;
                }

                // The stored instance is used by Open, Close, Online and the async handlers, so
                // those need a successful search first.
                _DeviceInstance = dv;
                //建構子已經實例化鍵盤實例，可以開始抓指令
                return _DeviceInstance.Open();
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 取得pid vid
        /// </summary>
        /// <param name="Pid"></param>
        /// <param name="Vid"></param>
        private void GetPidAndVid(out ushort Pid, out ushort Vid)
        {
            // Both values come from the DefaultUSBKeyboardSetting section; an empty or missing
            // entry leaves the built-in default in place.
            string USB_VID = INIFile.ReadINIValue(Wpf.ModuleBase.Cal2FileSystem.Instance.MySettingsFile, "DefaultUSBKeyboardSetting", "VID");
            string USB_PID = INIFile.ReadINIValue(Wpf.ModuleBase.Cal2FileSystem.Instance.MySettingsFile, "DefaultUSBKeyboardSetting", "PID");

            ushort VID = 0xE72;
            ushort PID = 0x30F;

            // Settings are read as decimal, or as hex when prefixed with "0x" or not valid decimal,
            // e.g. "0E72". A value that cannot be parsed keeps the default.
            if (!string.IsNullOrEmpty(USB_VID))
                VID = ParseId(USB_VID, VID);
            if (!string.IsNullOrEmpty(USB_PID))
                PID = ParseId(USB_PID, PID);

            Vid = VID;
            Pid = PID;
        }

        /// <summary>
        /// Parses in order: "0x" prefix as hex, then plain decimal, then hex without a prefix.
        /// "0x0E72" and "0E72" both give 3698, but "1000" is read as decimal 1000 rather than hex.
        /// Text that fits none of these, or is too large for a ushort, returns the fallback.
        /// </summary>
        private static ushort ParseId(string text, ushort fallback)
        {
            ushort value;
            text = text.Trim();
            if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                return ushort.TryParse(text.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value) ? value : fallback;
            if (ushort.TryParse(text, out value))
                return value;
            return ushort.TryParse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value) ? value : fallback;
        }

        /// <summary>
        /// 這邊實作IDevice的 DeviceAddress,原本要實作IScanner,但不能直接寫死，格式跟Iscanner/IDevice一樣:會要求要寫所有方法跟屬性
        /// </summary>
        int IDevice.DeviceAddress
        {
            get { throw new NotSupportedException(); }
        }

        /// <summary>
        /// 實作IDevice 能否寫入位址
        /// </summary>
        bool IDevice.SupportConfigUsbLocation => false;

        bool IDevice.SupportDeviceAddress
        {
            get { throw new NotSupportedException(); }
        }

        /// <summary>
        /// 實作IDevice設定位址
        /// </summary>
        /// <param name="deviceAddress"></param>
        void IDevice.SetDeviceAddress(int deviceAddress)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// 實作IDevice的 查看裝置是否上線
        /// </summary>
        bool IDevice.Online
        {
            get
            {
                // Reading this property calls Open on the device and returns its result, so it
                // needs a stored device instance.
                return _DeviceInstance.Open();
            }
        }

        /// <summary>
        /// 實作IDevice的裝置是否SUSPEND
        /// </summary>
        bool IDevice.Enabled
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// 實作IDevice的 open方法去開啟裝置
        /// </summary>
        /// <returns></returns>
        bool IDevice.Open()
        {
            try
            {
                return _DeviceInstance.Open();
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }

        /// <summary>
        /// 實作IDevice的斷線之前會做的事情
        /// </summary>
        void IDevice.OnBeforeClose()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// 關閉鍵盤
        /// </summary>
        void IDevice.Close()
        {
            _DeviceInstance.Close();
        }

        /// <summary>
        /// 實作IDevice的是否為非同步傳送
        /// </summary>
        bool IDevice.IsASyncReceived
        {
            get { return _IsASyncReceived; }
        }

        /// <summary>
        /// 實作IDevice的 是否已經實作非同步的傳送 因為不需要setter 函式，所以不寫
        /// </summary>
        bool IDevice.IsHandlingAsyncMessage
        {
            get { return _IsHandingAsyncMessage; }
        }

        /// <summary>
        /// 實作Idevice的註冊事件是否已經實作非同步的傳送，如果有會進去執行裡面的動作
        /// </summary>
        void IDevice.RegisterAsyncReceivedHandler()
        {
            _IsASyncReceived = true;
            // Sets the flag before attaching the handler, so the first event raised after
            // attaching is not dropped by the flag check.
            _DeviceInstance.OnDataReceived += HIDInstance_DataReceived;
        }

        /// <summary>
        /// 實作IDevice的註冊事件的哪個函式會被扣 取得指令
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HIDInstance_DataReceived(object sender, USBDataReceivedEventArgs e)
        {
            // The flag is checked only on entry; a read loop that is already running finishes even
            // if the handler is unregistered meanwhile.
            if (!Scanner.IsASyncReceived)
                return;
            if (Scanner.IsHandlingAsyncMessage)
                return;
            try
            {
                _IsHandingAsyncMessage = true;
                int cntLimit = 0;
                string tmpMeasure = String.Empty;
                string result = String.Empty;
                while (true)
                {
                    // The loop always runs exactly three times, with a 100 ms pause before each
                    // read, so about 300 ms of scanner output is gathered into a single result
                    // before the event is raised.
                    Thread.Sleep(100);
                    cntLimit += 1;

                    if (_DeviceInstance == null)
                        return;

                    byte[] data = new byte[0];
                    _DeviceInstance.Read(out data);

                    if (data.Length != 0)
                    {
                        // Each chunk is decoded as ASCII and its CR and LF characters are removed,
                        // so line endings the reader sends inside or after a code do not appear in
                        // the joined text.
                        tmpMeasure = Encoding.ASCII.GetString(data);
                        tmpMeasure = tmpMeasure.Replace("\r", string.Empty).Replace("\n", string.Empty);
                        result += tmpMeasure;
                    }

                    // The loop also ends early if the device instance becomes null, and in that
                    // case no event is raised.
                    if (cntLimit >= 3)
                    {
                        break;
                    }
                }

                if (_OnInstrumentComm != null)
                {
                    // Example: "12/3/ABC" gives typeID 12, subTypeID 3 and data "ABC". "ABC" gives
                    // (0, 0, "ABC"). "a/b" has two parts and gives (0, 0, "a/b"). An empty result
                    // splits into one empty part and gives (0, 0, "").
                    string[] measureValue = result.Split('/');
                    // When there are three parts but either of the first two is not an integer, no
                    // event is raised.
                    if (measureValue.Length == 3)
                    {
                        int typeID = 0;
                        int subTypeID = 0;
                        if (Int32.TryParse(measureValue[0], out typeID) &&
                            Int32.TryParse(measureValue[1], out subTypeID))
                        {
                            // BeginInvoke queues the subscribers to run later on the WPF UI
                            // thread, because this handler runs on the thread that raised the
                            // device event. It needs Application.Current to exist.
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                this._OnInstrumentComm(
                                    new BarCodeData(typeID, subTypeID, measureValue[2])
                                    );
                            }));
                        }
                    }
                    else if (measureValue.Length == 1)
                    {
                        // Plain text with no '/' is passed on whole, with type and subtype set to
                        // 0.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            this._OnInstrumentComm(
                                new BarCodeData(0, 0, measureValue[0])
                                );
                        }));
                    }
                    else
                    {
                        // Two parts, or more than three, fall through to here, and the whole
                        // joined string is passed on unsplit.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            this._OnInstrumentComm(
                                new BarCodeData(0, 0, result)
                                );
                        }));
                    }
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
            finally
            {
                // Reset in finally so an exception while reading or parsing does not leave the
                // handler blocked for every later data event.
                _IsHandingAsyncMessage = false;
            }
        }

        /// <summary>
        /// 實作IDevice的註冊事件函式，關掉他就不用做了
        /// </summary>
        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            _IsASyncReceived = false;
            // Clearing the flag first means a data event that arrives before the detach returns
            // without reading.
            _DeviceInstance.OnDataReceived -= HIDInstance_DataReceived;
        }

        /// <summary>
        /// 釋放動作
        /// </summary>
        void IDisposable.Dispose()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// 通訊協定
        /// </summary>
        BaseDevice IDevice.DeviceCommInstance
        {
            get
            {
                // No communication protocol object is used; the device is reached only through
                // HIDKeyboard.
                return null;
            }
        }

        /// <summary>
        /// 通訊設定
        /// </summary>
        CommSettings IDevice.CommSettings
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        #endregion IScanner.....
    }
}
