/*
 * Searches every serial port for an APC-type calibrator and lists the ones that answer. The user
 * picks one, and OK passes its port name on through GlobalParam to the gauge-selection dialog. The
 * constructor loads the port settings from the import-assistant INI file, or writes the defaults
 * there if the file is missing. It copies them into GlobalParam with SetGlobalSerialSetting and
 * then starts Refresh. Refresh runs on a background thread and builds each probe from the
 * GlobalParam values, so those must be set before it starts. IsScanDevice stops a second scan from
 * running its body while one is in progress.
 */
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using Selbera.Comm.Commander;
using Selbera.Comm.Commander.ConST;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using System.IO.Ports;
using System.Threading;
using System.Windows.Input;
using Cal2.Util;
using System.IO;

namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.TaskImportAssistant
{
    /// <summary>
    /// Each scanned device keeps its own connection object. Refresh, OK and Exit all close or
    /// dispose those connections before the list is dropped or the window closes.
    /// </summary>
    public class ScanDeviceViewModel : ViewModel
    {
        #region dependency object
        /// <summary>
        /// Filled by MEF composition; OK uses it to show the gauge-selection view.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;
        #endregion

        #region View Operation

        #region field
        private bool _IsScanDevice = false;
        private Cursor _CursorStatus = Cursors.Arrow;
        private bool _IsSelectedDevice = false;
        private ObservableCollection<ScanedConSTDevice> _ScanedDeviceList = new ObservableCollection<ScanedConSTDevice>();
        private ScanedConSTDevice _SelectedDevice;
        private bool _IsWaittingStatus = false;
        /// <summary>
        /// These four defaults are what the constructor writes to the INI file the first time, when
        /// no file exists yet.
        /// </summary>
        private int _SelectedBaudrate = 9600;
        private string _SelectedParity = "None";
        private int _SelectedDataByte = 8;
        private string _SelectedStopByte = "Two";
        /// <summary>
        /// Read from and written to the INI file with the other settings; SetGlobalSerialSetting
        /// does not pass it on.
        /// </summary>
        private string _Prefix;
        #endregion

        #region property

        /// <summary>
        /// Refresh sets this true while scanning and false when it finishes. The thread body checks
        /// it to skip a scan that would overlap one already running.
        /// </summary>
        public bool IsScanDevice
        {
            get { return _IsScanDevice; }
            set
            {
                SetPropertyValue(ref _IsScanDevice, value, "IsScanDevice");
                // Ties the mouse cursor to scanning, so the view shows a wait cursor for the whole
                // scan.
                CursorStatus = IsScanDevice ? Cursors.Wait : Cursors.Arrow;
            }
        }

        public Cursor CursorStatus
        {
            get { return _CursorStatus; }
            set
            {
                SetPropertyValue(ref _CursorStatus, value, "CursorStatus");
            }
        }

        /// <summary>
        /// SelectedDeviceChanged keeps this flag in step with the selection, and Refresh clears it
        /// before each scan. OK uses it to choose between closing with no port and opening gauge
        /// selection.
        /// </summary>
        public bool IsSelectedDevice
        {
            get { return _IsSelectedDevice; }
            set
            {
                SetPropertyValue(ref _IsSelectedDevice, value, "IsSelectedDevice");
            }
        }

        public ObservableCollection<ScanedConSTDevice> ScanedDeviceList
        {
            get { return _ScanedDeviceList; }
            set
            {
                SetPropertyValue(ref _ScanedDeviceList, value, "ScanedDeviceList");
            }
        }

        public ScanedConSTDevice SelectedDevice
        {
            get { return _SelectedDevice; }
            set
            {
                SetPropertyValue(ref _SelectedDevice, value, "SelectedDevice");
            }
        }

        //绑定左下角waiting标志图片是否显示
        public bool IsWaittingStatus
        {
            get { return _IsWaittingStatus; }
            set
            {
                SetPropertyValue(ref _IsWaittingStatus, value, "IsWaittingStatus");
            }
        }

        /// <summary>
        /// Changing this or the other combo values does not reach GlobalParam or the INI file. Only
        /// the constructor calls SetGlobalSerialSetting here.
        /// </summary>
        public int SelectedBaudrate
        {
            get { return _SelectedBaudrate; }
            set
            {
                SetPropertyValue(ref _SelectedBaudrate, value, "SelectedBaudrate");
            }
        }

        public string SelectedParity
        {
            get { return _SelectedParity; }
            set
            {
                SetPropertyValue(ref _SelectedParity, value, "SelectedParity");
            }
        }

        public int SelectedDataByte
        {
            get { return _SelectedDataByte; }
            set
            {
                SetPropertyValue(ref _SelectedDataByte, value, "SelectedDataByte");
            }
        }

        public string SelectedStopByte
        {
            get { return _SelectedStopByte; }
            set
            {
                SetPropertyValue(ref _SelectedStopByte, value, "SelectedStopByte");
            }
        }

        public string Prefix
        {
            get { return _Prefix; }
            set
            {
                SetPropertyValue(ref _Prefix, value, "Prefix");
            }
        }
        #endregion
        #endregion

        #region method

        /// <summary>
        /// The commands are created first so the view can bind to them even if INI parsing below
        /// throws.
        /// </summary>
        public ScanDeviceViewModel()
        {
            //初始化导入任务扫描窗口命令
            RefreshCommand = new DelegateCommand(Refresh);
            ExitCommand = new DelegateCommand(Exit);
            SelectedDeviceCommand = new DelegateCommand(SelectedDeviceChanged);
            OKCommand = new DelegateCommand(OK);
            //初始化扫描窗口的组合框的选中值
            if (File.Exists(Cal2FileSystem.Instance.ImportTaskAssistFile))
            {
                // int.Parse throws if the stored value is missing or not numeric, and the
                // exception leaves the constructor.
                SelectedBaudrate = int.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "Baudrate"));
                SelectedParity = INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "Parity");
                SelectedDataByte = int.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "DataByte"));
                SelectedStopByte = INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "StopByte");
                Prefix = INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "Prefix");
                // Copies the loaded strings and numbers into GlobalParam, which Refresh reads when
                // it builds each port's settings.
                SetGlobalSerialSetting();
            }
            else
            {
                INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "Baudrate", SelectedBaudrate.ToString());
                INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "Parity", SelectedParity);
                INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "DataByte", SelectedDataByte.ToString());
                INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "StopByte", SelectedStopByte);
                INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "Prefix", Prefix);
                SetGlobalSerialSetting();
            }
            // Starts the first scan at once. It runs on its own thread, so the constructor returns
            // before any device is found.
            Refresh();
        }

        /// <summary>
        /// 关闭窗口需要传递一些值
        /// </summary>
        public void OK()
        {
            // This first assignment is repeated unchanged in the branch below. It reads the port
            // from the device settings, assuming they are SerialPortCommSettings, which is what
            // Refresh always creates.
            if (!IsSelectedDevice)
                {
                    GlobalParam.Instance.SerialPortName = string.Empty;
                }
                else
                {
                    GlobalParam.Instance.SerialPortName = (SelectedDevice.DeviceInstance.CommInstance.Settings as SerialPortCommSettings).PortName;
                }
                try
                {
                    // Releases every scanned port before the next dialog opens, so it can open the
                    // chosen port again. Any exception ends the loop early and is swallowed, and
                    // the remaining items stay open.
                    foreach (ScanedConSTDevice item in ScanedDeviceList)
                    {
                        item.DeviceInstance.CommInstance.Dispose();
                        item.DeviceInstance.Close();
                    }
                }
                catch
                {

                }

                if (!IsSelectedDevice)
                {
                    GlobalParam.Instance.SerialPortName = string.Empty;
                    RaiseCloseRequest(false);
                }
                else
                {
                    GlobalParam.Instance.SerialPortName = (SelectedDevice.DeviceInstance.CommInstance.Settings as SerialPortCommSettings).PortName;

                    GaugeSelectionViewModel gs = new GaugeSelectionViewModel();
                    // ShowView returns a nullable bool, and .Value is read directly. The scan
                    // dialog closes with true only when gauge selection was confirmed.
                    if (ModuleManager.Instance.ShowView(_uiVisualizer,"Cal2.Wpf.Modules.DataProgramBase.Views.TaskImportAssistant.GaugeSelectionView",gs).Value)
                    {
                        RaiseCloseRequest(true);
                    }
                    else
                    {
                        RaiseCloseRequest(false);
                    }
                }
        }

        /// <summary>
        /// 选中设备变化
        /// </summary>
        public void SelectedDeviceChanged()
        {
            // Clears every item's flag so that at most one device is marked as selected.
            foreach (ScanedConSTDevice item in ScanedDeviceList)
            {
                item.IsSelected = false;
            }
            if (SelectedDevice != null)
            {
                // Every item was just cleared, so the toggle makes a device from the list true,
                // and IsSelectedDevice becomes true. With SelectedDevice null, IsSelectedDevice
                // keeps its previous value.
                SelectedDevice.IsSelected = !SelectedDevice.IsSelected;
                if (SelectedDevice.IsSelected)
                    IsSelectedDevice = true;
                else
                    IsSelectedDevice = false;
            }
        }


        /// <summary>
        /// 配置串口参数的全局静态变量
        /// </summary>
        private void SetGlobalSerialSetting()
        {
            // Matching is exact and case-sensitive. "One" and "OnePointFive" map to their StopBits
            // values, and anything else, including "Two", null or "one", gives StopBits.Two.
            switch (SelectedStopByte)
            {
                case "One":
                    GlobalParam.Instance.StopByte = StopBits.One;
                    break;

                case "OnePointFive":
                    GlobalParam.Instance.StopByte = StopBits.OnePointFive;
                    break;

                default:
                    GlobalParam.Instance.StopByte = StopBits.Two;
                    break;
            }

            // Also case-sensitive, so an INI value of "Odd" gives Parity.Odd, while "odd" or an
            // empty value falls through to Parity.None.
            switch (SelectedParity)
            {
                case "Even":
                    GlobalParam.Instance.Parity = System.IO.Ports.Parity.Even;
                    break;

                case "Mark":
                    GlobalParam.Instance.Parity = System.IO.Ports.Parity.Mark;
                    break;

                case "Odd":
                    GlobalParam.Instance.Parity = System.IO.Ports.Parity.Odd;
                    break;

                case "Space":
                    GlobalParam.Instance.Parity = System.IO.Ports.Parity.Space;
                    break;

                default:
                    GlobalParam.Instance.Parity = System.IO.Ports.Parity.None;
                    break;
            }

            GlobalParam.Instance.Baudrate = SelectedBaudrate;
            GlobalParam.Instance.DataByte = SelectedDataByte;
        }
        #region 自定义方法


        /// <summary>
        /// 刷新串口
        /// </summary>
        public void Refresh()
        {
            // The thread is created on every call. Whether it scans is decided inside, when it
            // reads IsScanDevice.
            Thread thrScan = new Thread(() =>
                {
                    // A call made while a scan is running starts a thread that ends here and does
                    // nothing.
                    if (IsScanDevice == false)
                    {
                        try
                        {
                            #region Init State
                            IsWaittingStatus = true;//进度条
                            IsScanDevice = true;
                            IsSelectedDevice = false;
                            #endregion
                            try
                            {
                                // Closes the connections of the previous scan before the list is
                                // replaced, so their ports are free to be probed again. A failure
                                // skips the rest without notice.
                                foreach (ScanedConSTDevice item in ScanedDeviceList)
                                {
                                    item.DeviceInstance.CommInstance.Close();
                                    item.DeviceInstance.CommInstance.Dispose();
                                }
                            }
                            catch
                            {
                            }
                            //实例化扫描设备
                            DispatcherInvoke(()=>ScanedDeviceList = new ObservableCollection<ScanedConSTDevice>());
                            //扫描所有可用串口
                            string[] PortNames = SerialPort.GetPortNames();
                            // Returning here still runs the outer finally. So with no serial
                            // ports, the flags are reset and the "no device" message is shown.
                            if (PortNames == null || PortNames.Length == 0)
                                return;
                            foreach (string portName in PortNames)
                            {
                                CommSettings settings = null;
                                // Each port gets the same baud rate, data bits, stop bits and
                                // parity from GlobalParam, so a calibrator set to different values
                                // will not answer and is skipped.
                                settings = new SerialPortCommSettings(portName, GlobalParam.Instance.Baudrate, GlobalParam.Instance.DataByte, GlobalParam.Instance.StopByte, GlobalParam.Instance.Parity);
                                ScanedConSTDevice scanDevice = new ScanedConSTDevice(settings);

                                #region ConST Verification
                                //扫描设备获取ConST语言版本
                                iConSTCommand SNCommand = new iConSTCommand(255, RWMark.RD, "OVER", new char[1], Encoding.ASCII);
                                try
                                {
                                            var result =scanDevice.DeviceInstance.Execute(SNCommand);
                                            string version = result.GetResultString().ToUpper();
                                            // The probe connection is closed before APCBase opens
                                            // its own connection to the same port.
                                            scanDevice.DeviceInstance.Close();

                                            if (version.Contains("APC"))
                                            {
                                                //版本正确则读取设备信息
                                                APCBase device = new APCBase(settings);
                                                // Name and SN are stored on the probe's device
                                                // object, which goes into the list. The APCBase
                                                // instance is used only to read them and is then
                                                // closed.
                                                scanDevice.DeviceInstance.Name = device.GetName();
                                                scanDevice.DeviceInstance.SN = device.GetSN();
                                                scanDevice.Version = device.GetVersion().Result;
                                                device.Close();
                                                //更新扫描设备列表
                                                DispatcherInvoke(() =>
                                                    {
                                                        // Each time a device is added, the first list entry
                                                        // is selected again. After the scan, the first
                                                        // calibrator found is selected and IsSelectedDevice
                                                        // is true.
                                                        ScanedDeviceList.Add(scanDevice);
                                                        if (ScanedDeviceList != null && ScanedDeviceList.Count > 0)
                                                        {
                                                            SelectedDevice = ScanedDeviceList[0];
                                                            SelectedDeviceChanged();
                                                        }
                                                    });
                                            }
                                }
                                catch
                                {
                                }
                                finally
                                {
                                    // Runs for every port, found or not, so no probe connection is
                                    // left open when the loop moves to the next port.
                                    scanDevice.DeviceInstance.Close();
                                }
                                #endregion
                            }
                        }
                        catch
                        {
                             
                        }
                        finally
                        {
                                // Reset in finally so that an empty port list or an exception
                                // still clears the waiting image and the wait cursor.
                                IsWaittingStatus = false;//进度条
                                IsScanDevice = false;

                                if (ScanedDeviceList == null || ScanedDeviceList.Count == 0)
                                {
                                    // The message box is shown from this scan thread, not the UI
                                    // thread.
                                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_NOTSCANDEVICE") + "\r\n" + LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_CONNECTIONCORRECTCALIBRATORPOWON"));
                                }

                        }
                    }
                });
            // A background thread does not keep the process alive if the application exits during
            // a scan.
            thrScan.IsBackground = true;
            // WPF needs an STA thread for UI such as the message box shown in the finally block.
            thrScan.SetApartmentState(ApartmentState.STA);
            thrScan.Start();
        }

        /// <summary>
        /// Disposes each device's connection and then closes the device. An exception stops the
        /// loop but does not stop the window from closing with false.
        /// </summary>
        public void Exit()
        {
            try
            {            
                foreach (ScanedConSTDevice item in ScanedDeviceList)
                {
                    item.DeviceInstance.CommInstance.Dispose();
                    item.DeviceInstance.Close();
                }

            }
            catch
            {

            }
            RaiseCloseRequest(false);
        }
        #endregion

        #region 扩展命令(命令在ViewModel里定义，可能会调用具体的自定义方法,该方法用来关联到具体的初始化方法)

        /// <summary>
        /// 刷新串口
        /// </summary>
        public IDelegateCommand RefreshCommand { get; private set; }


        /// <summary>
        /// 退出窗口
        /// </summary>
        public IDelegateCommand ExitCommand { get; private set; }

        /// <summary>
        /// 选定设备间隔
        /// </summary>
        public IDelegateCommand SelectedDeviceCommand { get; private set; }

        /// <summary>
        /// 确定设置（曾考虑添加：设置串口；判断串口状态激活执行相关操作，代价太大，因为这很可能关联执行其他视图
        /// </summary>
        public IDelegateCommand OKCommand { get; private set; }

        #endregion

        #endregion
    }
}
