/*
 * Holds three things for the task import assistant: the home page's settings and exit handlers,
 * the data holders for scanned task data, and a view model that looks for a calibrator on the
 * serial ports. ScanDeviceViewModel's constructor loads the serial settings from an INI file, or
 * writes the defaults there, and copies them into GlobalParam.Instance. It then starts Refresh,
 * which probes each port on a background thread and keeps those whose reply contains "APC". OK
 * stores the chosen port name in GlobalParam and opens the gauge selection view. ScanedUUTData
 * pairs a UUTType with ScanedTask items, each wrapping a Task with display strings and As Found/As
 * Left SingleCalibrationData lists.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Collections.ObjectModel;
using System.Windows.Data;
using System.Windows.Input;

using Microsoft.Win32;

using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.Wpf.ModuleBase.Localization;
using Selbera.Comm.Devices;
using Selbera.Comm.Data;
using System.Threading;
using Selbera.Comm.Data.APC;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.MetrologyBase;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.TaskImportAssistant
{
    using CalibrationPoint = Cal2.DomainModel.Calibration.CalibrationPoint;
    public partial class HomePageViewModel : EmbedToolViewModel
    {
        /// <summary>
        /// Opens the serial port setting view with a fresh SerialPortSettingViewModel; the value
        /// returned by ShowView is not used here.
        /// </summary>
        public void Setting()
        {
            SerialPortSettingViewModel vm = new SerialPortSettingViewModel();

            ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2.Wpf.Modules.Calibrator.Views.TaskImportAssistant.SerialPortSettingView", vm);
        }

        /// <summary>
        /// Closing works in stages. While data is being read and an event argument is given, the
        /// user is asked first. Yes aborts the reading thread and goes on to close. No cancels the
        /// event and returns early, so the device stays open. With a null argument there is no
        /// prompt. Every exception is swallowed, so a throw from ScanedDevice.Close skips
        /// RaiseCloseRequest.
        /// </summary>
        public void Exit(CancelEventArgs e)
        {
            try
            {
                if (IsReadingData)
                {
                    if (e != null)
                    {
                        // No is passed as the default result, so just confirming the box keeps the
                        // window open.
                        if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"),
                                                      LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IFEXITISREADINGDATA"),
                                                      MessageBoxResult.No) == MessageBoxResult.Yes)
                        {
                            // The reading thread is stopped before ScanedDevice is closed below,
                            // so the thread does not keep using a closed device.
                            thrReadData.Abort();
                        }
                        else
                        {
                            // Setting Cancel tells the window's Closing handler to keep it open;
                            // returning here also leaves ScanedDevice open for the ongoing read.
                            e.Cancel = true;
                            return;
                        }

                    }
                }

                // Guards the case where no device was ever scanned or connected.
                if (ScanedDevice != null)
                {
                    ScanedDevice.Close();
                }

                // Passes false. Among the close requests in this file, only ScanDeviceViewModel.OK
                // passes true, and only after the gauge selection view reports success.
                RaiseCloseRequest(false);

            }
            catch
            {

            }
        }
    }

    /// <summary>
    /// 从包含至少一种或者多种型号的设备中（如:LCD,A0832等）扫描到的完整的任务数据
    /// </summary>
    public class ScanedUUTData : SimpleViewModel
    {
        /// <summary>
        /// Starts as an empty UUTType rather than null, so ToString has an object to read before a
        /// scanned type is assigned.
        /// </summary>
        UUTType _ScanedUUTType = new UUTType();
        /// <summary>
        /// 一个完整的UUT定义
        /// </summary>
        public UUTType ScanedUUTType
        {
            get { return _ScanedUUTType; }
            set { this.SetPropertyValue(ref _ScanedUUTType, value, "ScanedUUTType"); }
        }

        /// <summary>
        /// Starts empty so bindings and callers can add tasks without a null check.
        /// </summary>
        ObservableCollection<ScanedTask> _ScanedUUTTaskList = new ObservableCollection<ScanedTask>();
        /// <summary>
        /// 一个完整的任务列表集合
        /// </summary>
        public ObservableCollection<ScanedTask> ScanedUUTTaskList
        {
            get { return _ScanedUUTTaskList; }
            set { this.SetPropertyValue(ref _ScanedUUTTaskList, value, "ScanedUUTTaskList"); }
        }

        /// <summary>
        /// The starting placeholder is built with a null version, so its irv stays null until
        /// replaced by a real scanned task.
        /// </summary>
        ScanedTask _SelectedScanedTask = new ScanedTask(null);
        /// <summary>
        /// 已选择的任务对象
        /// </summary>
        public ScanedTask SelectedScanedTask
        {
            get { return _SelectedScanedTask; }
            set { this.SetPropertyValue(ref _SelectedScanedTask, value, "SelectedScanedTask"); }
        }

        /// <summary>
        /// Returns the UUT type's name, which WPF displays for this object wherever it is bound
        /// without a data template; a null ScanedUUTType throws here.
        /// </summary>
        public override string ToString()
        {
            return ScanedUUTType.Name;
        }
    }

    /// <summary>
    ///  从设备中扫描到一个任务的完整数据
    /// </summary>
    [Newtonsoft.Json.JsonObject(Newtonsoft.Json.MemberSerialization.OptOut)]
    public class ScanedTask : SimpleViewModel
    {
        /// <summary>
        /// Cache for PressureTypeBinding; the getter overwrites it on every read, so it never holds
        /// a value of its own.
        /// </summary>
        private MetrologyBase.PressureSensorType _PressureTypeBinding;//此任务的压力类型

        /// <summary>
        /// Assigns irv only for a non-null argument; with null, irv keeps its default of null,
        /// which the unit getters then pass on to the Task methods.
        /// </summary>
        public ScanedTask(Selbera.Comm.Data.Common.iVersion? i)
        {
            if (i != null)
            {
                irv = i;
            }
        }

        /// <summary>
        /// The task read from the device; the unit, pressure, tapped and transfer-function getters
        /// below all read it and fail if it is null.
        /// </summary>
        private Task _TaskData;
        /// <summary>
        /// 任务的数据
        /// </summary>
        public Task TaskData
        {
            get { return _TaskData; }
            set { this.SetPropertyValue(ref _TaskData, value, "TaskData"); }
        }

        /// <summary>
        /// Version information handed to GetInputingUnit and GetOutputingUnit so the task can pick
        /// the unit for that device version.
        /// </summary>
        public Selbera.Comm.Data.Common.iVersion irv
        {
            get;
            set;
        }
        /// <summary>
        /// 输入单位
        /// </summary>
        public string InputUnitValid
        {
            // Tries the version-aware unit first. On any exception it falls back to the raw
            // InputingUnit stored on the task. If TaskData itself is null, the fallback throws as
            // well, and the exception leaves the getter.
            get
            {
                try
                {
                    return TaskData.GetInputingUnit(irv);
                }
                catch
                {
                    return _TaskData.InputingUnit;
                }
            }
        }

        /// <summary>
        ///输出单位
        /// </summary>
        public string OutputUnitValid
        {
            // Mirrors InputUnitValid for the output side: version-aware unit first, raw
            // OutputingUnit on any exception, and a null TaskData throws from both paths.
            get
            {
                try
                {
                    return TaskData.GetOutputingUnit(irv);
                }
                catch
                {
                    return _TaskData.OutputingUnit;
                }

            }
        }

        /// <summary>
        /// 绑定
        /// </summary>
        public Cal2.MetrologyBase.PressureSensorType PressureTypeBinding
        {
            get

            {
                // Maps the task's raw pressure type by its integer value: 0 to Parse(10), 1 to
                // Parse(20), 2 to Parse(30), and anything else to Unknow. For example, a
                // PressureType whose value is 1 yields PressureSensorType.Parse(20).
                switch ((int)TaskData.PressureType)
                {
                    case 0:
                        _PressureTypeBinding = Cal2.MetrologyBase.PressureSensorType.Parse(10); break;
                    case 1:
                        _PressureTypeBinding = Cal2.MetrologyBase.PressureSensorType.Parse(20); break;
                    case 2:
                        _PressureTypeBinding = Cal2.MetrologyBase.PressureSensorType.Parse(30); break;
                    default:
                        _PressureTypeBinding = Cal2.MetrologyBase.PressureSensorType.Unknow; break;
                }
                return _PressureTypeBinding;
            }
        }

        /// <summary>
        /// Plain bound value; unlike PressureTypeBinding it is not derived from TaskData and keeps
        /// whatever was last set.
        /// </summary>
        private CalibrationPoint.CalibrationPointDivisionMethod _ProcessModeBinding;

        public CalibrationPoint.CalibrationPointDivisionMethod ProcessModeBinding
        {
            get { return _ProcessModeBinding; }
            set { this.SetPropertyValue(ref _ProcessModeBinding, value, "ProcessModeBinding"); }
        }

        /// <summary>
        /// Stored environmental value for display; setting it does not touch TaskData.
        /// </summary>
        private float _TemperatureBingding;

        public float TemperatureBingding
        {
            get { return _TemperatureBingding; }
            set { this.SetPropertyValue(ref _TemperatureBingding, value, "TemperatureBingding"); }
        }

        /// <summary>
        /// Stored humidity value, set and read independently of TaskData.
        /// </summary>
        private float _HumididtyBinding;
        public float HumididtyBinding
        {
            get { return _HumididtyBinding; }
            set { this.SetPropertyValue(ref _HumididtyBinding, value, "HumididtyBinding"); }
        }
        /// <summary>
        /// 校准日期
        /// </summary>
        public DateTime CalDate
        {
            // CalDate and CalDateBinding are separate fields; setting one does not update the
            // other, so whoever fills them must keep both in step.
            get
            {
                return _CalDate;
            }
            set
            {
                this.SetPropertyValue(ref _CalDate, value, "CalDate");
            }
        }

        private DateTime _CalDate;

        private string _CalDateBinding;

        public string CalDateBinding
        {
            get { return _CalDateBinding; }
            set { this.SetPropertyValue(ref _CalDateBinding, value, "CalDateBinding"); }
        }

        /// <summary>
        /// The range error and its percentage are kept as separate, already formatted strings, so
        /// no arithmetic happens in this class.
        /// </summary>
        private string _RangeErrorBinding;

        public string RangeErrorBinding
        {
            get { return _RangeErrorBinding; }
            set { this.SetPropertyValue(ref _RangeErrorBinding, value, "RangeErrorBinding"); }
        }

        private string _RangeErrorPercent;

        public string RangeErrorPercent
        {
            get { return _RangeErrorPercent; }
            set { this.SetPropertyValue(ref _RangeErrorPercent, value, "RangeErrorPercent"); }
        }

        /// <summary>
        /// Same pattern as the range error pair: the read error text and its percentage are stored
        /// independently.
        /// </summary>
        private string _ReadErrorBinding;

        public string ReadErrorBinding
        {
            get { return _ReadErrorBinding; }
            set { this.SetPropertyValue(ref _ReadErrorBinding, value, "ReadErrorBinding"); }
        }

        private string _ReadErrorPercent;

        public string ReadErrorPercent
        {
            get { return _ReadErrorPercent; }
            set { this.SetPropertyValue(ref _ReadErrorPercent, value, "ReadErrorPercent"); }
        }

        private string _IsTappedString;

        public string IsTappedString
        {
            get
            {
                // Recomputed on every read from TaskData.IsTapped: true picks the
                // certificate-record text and false the not-recorded text, both from the current
                // language.
                this._IsTappedString = TaskData.IsTapped ? LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_RECORD") :
                                                           LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_NOTRECORD");
                return _IsTappedString;
            }
        }

        private string _XmittransferFuncionString;

        public string XmittransferFuncionString
        {
            get
            {
                // Only TransferFunction.Linear yields the linear text; any other value, not just
                // square root, shows the square-root text.
                this._XmittransferFuncionString = TaskData.XmittransferFuncion == Selbera.Comm.Common.Data.DataEnumeration.TransferFunction.Linear ?
                                                LanguageHelper.Instance.GetString("LANG_DOMAIN_TRANSFERFUNCTION_LINEAR") : LanguageHelper.Instance.GetString("LANG_DOMAIN_TRANSFERFUNCTION_SQUAREROOT");
                return _XmittransferFuncionString;
            }
        }

        /// <summary>
        /// Stored text for the trip type; unlike IsTappedString it is not derived from TaskData on
        /// read.
        /// </summary>
        private string _TripTypeString;

        public string TripTypeString
        {
            get
            {
                return _TripTypeString;
            }
            set
            {
                this.SetPropertyValue(ref _TripTypeString, value, "TripTypeString");
            }
        }

        /// <summary>
        /// As Fount测试点数据集合（从APC返回的）
        /// </summary>
        ObservableCollection<SingleCalibrationData> _AsFoundCalibrationDataList = new ObservableCollection<SingleCalibrationData>();

        /// <summary>
        /// As Fount测试数据集合（从APC返回的）
        /// </summary>
        public ObservableCollection<SingleCalibrationData> AsFoundCalibrationDataList
        {
            // Starts as an empty collection; replacing it through the setter raises a change for
            // the whole list, while adding items relies on the collection's own notifications.
            get
            {
                return _AsFoundCalibrationDataList;
            }
            set
            {
                this.SetPropertyValue(ref _AsFoundCalibrationDataList, value, "AsFoundCalibrationDataList");
            }
        }

        /// <summary>
        /// 左值测试点数据集合（从APC返回的）
        /// </summary>
        ObservableCollection<SingleCalibrationData> _AsLeftCalibrationDataList = new ObservableCollection<SingleCalibrationData>();

        /// <summary>
        /// 左值测试数据集合（从APC返回的）
        /// </summary>
        public ObservableCollection<SingleCalibrationData> AsLeftCalibrationDataList
        {
            // Same handling as the As Found list: empty at start, and replaced or filled by
            // whoever builds the task's data.
            get
            {
                return _AsLeftCalibrationDataList;
            }
            set
            {
                this.SetPropertyValue(ref _AsLeftCalibrationDataList, value, "AsLeftCalibrationDataList");
            }
        }

        /// <summary>
        /// Starts null; a grouped view is only available after one is assigned through the setter,
        /// so views bound to it show nothing until then.
        /// </summary>
        ListCollectionView _AsFoundGroupedTestDataList;
        /// <summary>
        /// 分组后的As Found 数据
        /// </summary>
        public ListCollectionView AsFoundGroupedTestDataList
        {
            get
            {
                return _AsFoundGroupedTestDataList;
            }
            set
            {
                this.SetPropertyValue(ref _AsFoundGroupedTestDataList, value, "AsFoundGroupedTestDataList");
            }
        }

        /// <summary>
        /// Grouped view for the As Left data, null until assigned, like the As Found view.
        /// </summary>
        ListCollectionView _AsLeftGroupedTestDataList;
        /// <summary>
        /// 分组后的As Left 数据
        /// </summary>
        public ListCollectionView AsLeftGroupedTestDataList
        {
            get
            {
                return _AsLeftGroupedTestDataList;
            }
            set
            {
                this.SetPropertyValue(ref _AsLeftGroupedTestDataList, value, "AsLeftGroupedTestDataList");
            }
        }

        /// <summary>
        /// Stored ordering number for the task, kept as set with no checks on range or uniqueness.
        /// </summary>
        private int _SequenceNumber;

        public int SequenceNumber
        {
            get { return _SequenceNumber; }
            set
            {
                this.SetPropertyValue(ref _SequenceNumber, value, "SequenceNumber");
            }
        }

        private bool _IsSelected = false;

        /// <summary>
        /// Stores the value and then raises TaskSelectedChanged on every set, even when the value
        /// is unchanged; listeners get no arguments and must read IsSelected themselves.
        /// </summary>
        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                this.SetPropertyValue(ref _IsSelected, value, "IsSelected");
                if (TaskSelectedChanged != null)
                    TaskSelectedChanged();
            }
        }

        /// <summary>
        /// Parameterless callback type, so handlers learn only that a selection changed, not which
        /// task or to what state.
        /// </summary>
        public delegate void SelectionChanged();
        public event SelectionChanged TaskSelectedChanged;
    }

    /// <summary>
    /// 单步校准数据（APC返回的）
    /// </summary>
    public class SingleCalibrationData : SimpleViewModel
    {
        /// <summary>
        /// Number of the cycle that this test point belongs to, stored as given.
        /// </summary>
        int _CycleIndex;
        /// <summary>
        /// 测试点批次
        /// </summary>
        public int CycleIndex
        {
            get { return _CycleIndex; }
            set
            {
                this.SetPropertyValue(ref _CycleIndex, value, "CycleIndex");
            }
        }

        /// <summary>
        /// Set point as display text rather than a number, so any formatting is done before it is
        /// assigned.
        /// </summary>
        string _SetPoint;
        /// <summary>
        /// 测试点
        /// </summary>
        public string SetPoint
        {
            get { return _SetPoint; }
            set
            {
                this.SetPropertyValue(ref _SetPoint, value, "SetPoint");
            }
        }

        /// <summary>
        /// The reading and standard values all start as the "------" placeholder, so a direction
        /// that was never filled shows dashes instead of an empty cell.
        /// </summary>
        string _readingValueUp = "------";
        /// <summary>
        /// 读取值向上
        /// </summary>
        public string ReadingValueUp
        {
            get { return _readingValueUp; }
            set
            {
                this.SetPropertyValue(ref _readingValueUp, value, "ReadingValueUp");
            }
        }

        string _readingValueDown = "------";
        /// <summary>
        /// 读取值向下
        /// </summary>
        public string ReadingValueDown
        {
            get { return _readingValueDown; }
            set
            {
                this.SetPropertyValue(ref _readingValueDown, value, "ReadingValueDown");
            }
        }

        /// <summary>
        /// Reading values for the not-tapped case are kept apart from ReadingValueUp and
        /// ReadingValueDown, so both kinds can be shown side by side.
        /// </summary>
        string _readingValueNoTappedUp = "------";
        /// <summary>
        /// 未跳变读取值向上
        /// </summary>
        public string ReadingValueNoTappedUp
        {
            get { return _readingValueNoTappedUp; }
            set
            {
                this.SetPropertyValue(ref _readingValueNoTappedUp, value, "ReadingValueNoTappedUp");
            }
        }

        string _readingValueNoTappedDown = "------";
        /// <summary>
        ///  未跳变读取值向下
        /// </summary>
        public string ReadingValueNoTappedDown
        {
            get { return _readingValueNoTappedDown; }
            set
            {
                this.SetPropertyValue(ref _readingValueNoTappedDown, value, "ReadingValueNoTappedDown");
            }
        }

        /// <summary>
        /// Standard values start with the same placeholder as the readings, so an up/down pair with
        /// no data shows dashes in both columns.
        /// </summary>
        string _standardValueUp = "------";
        /// <summary>
        ///  标准值向上
        /// </summary>
        public string StandardValueUp
        {
            get { return _standardValueUp; }
            set
            {
                this.SetPropertyValue(ref _standardValueUp, value, "StandardValueUp");
            }
        }

        string _standardValueDown = "------";
        /// <summary>
        /// 标准值向下
        /// </summary>
        public string StandardValueDown
        {
            get { return _standardValueDown; }
            set
            {
                this.SetPropertyValue(ref _standardValueDown, value, "StandardValueDown");
            }
        }

        /// <summary>
        /// IdealOutput and the switch type, set and reset strings start null, unlike the dashed
        /// reading fields, so unset cells show empty.
        /// </summary>
        string _IdealOutput;

        public string IdealOutput
        {
            get { return _IdealOutput; }
            set { this.SetPropertyValue(ref _IdealOutput, value, "IdealOutput"); }
        }

        string _SwitchTypeIString;

        public string SwitchTypeIString
        {
            get { return _SwitchTypeIString; }
            set { this.SetPropertyValue(ref _SwitchTypeIString, value, "SwitchTypeIString"); }
        }

        string _SetValueString;

        public string SetValueString
        {
            get { return _SetValueString; }
            set { this.SetPropertyValue(ref _SetValueString, value, "SetValueString"); }
        }

        string _SwitchTypeIIString;

        public string SwitchTypeIIString
        {
            get { return _SwitchTypeIIString; }
            set { this.SetPropertyValue(ref _SwitchTypeIIString, value, "SwitchTypeIIString"); }
        }

        string _ResetValueString;

        public string ResetValueString
        {
            get { return _ResetValueString; }
            set { this.SetPropertyValue(ref _ResetValueString, value, "ResetValueString"); }
        }
    }

    /// <summary>
    /// View model for the device scan window. It keeps the serial settings in sync with an INI file
    /// and GlobalParam, scans ports in the background and tracks which scanned device is selected.
    /// </summary>
    public class ScanDeviceViewModel : ViewModel
    {
        /// <summary>
        /// Filled in by MEF composition; OK uses it to show the gauge selection view, so it must be
        /// composed before OK runs.
        /// </summary>
        [Import]
        IUIVisualizer _uiVisualizer = null;

        bool _IsScanDevice = false;
        /// <summary>
        /// Also serves as the busy flag that Refresh checks before scanning; each set also switches
        /// the cursor between wait and arrow.
        /// </summary>
        public bool IsScanDevice
        {
            get { return _IsScanDevice; }
            set
            {
                this.SetPropertyValue(ref _IsScanDevice, value, "IsScanDevice");
                CursorStatus = IsScanDevice ? Cursors.Wait : Cursors.Arrow;
            }
        }

        private Cursor _CursorStatus = Cursors.Arrow;
        public Cursor CursorStatus
        {
            get { return _CursorStatus; }
            set { this.SetPropertyValue(ref _CursorStatus, value, "CursorStatus"); }
        }

        /// <summary>
        /// True only after SelectedDeviceChanged has marked a device as selected; OK uses it to
        /// choose between closing and opening the gauge selection view.
        /// </summary>
        bool _IsSelectedDevice = false;
        public bool IsSelectedDevice
        {
            get { return _IsSelectedDevice; }
            set { this.SetPropertyValue(ref _IsSelectedDevice, value, "IsSelectedDevice"); }
        }

        ObservableCollection<ScanedConSTDevice> _ScanedDeviceList = new ObservableCollection<ScanedConSTDevice>();
        /// <summary>
        /// Replaced wholesale on the UI thread at the start of each scan, so bindings see a fresh
        /// list rather than one cleared item by item.
        /// </summary>
        public ObservableCollection<ScanedConSTDevice> ScanedDeviceList
        {
            get
            {
                return _ScanedDeviceList;
            }
            set
            {
                this.SetPropertyValue(ref _ScanedDeviceList, value, "ScanedDeviceList");
            }
        }

        ScanedConSTDevice _SelectedDevice;
        public ScanedConSTDevice SelectedDevice
        {
            get
            {
                return _SelectedDevice;
            }
            set
            {
                this.SetPropertyValue(ref _SelectedDevice, value, "SelectedDevice");
            }
        }
        /// <summary>
        /// Set for the length of a scan, from the worker thread, together with IsScanDevice.
        /// </summary>
        bool _IsWaittingStatus = false;
        public bool IsWaittingStatus
        {
            get { return _IsWaittingStatus; }
            set { this.SetPropertyValue(ref _IsWaittingStatus, value, "IsWaittingStatus"); }
        }

        public IDelegateCommand RefreshCommand { get; private set; }
        /// <summary>
        /// 刷新
        /// </summary>
        public void Refresh()
        {
            // Every call starts a new thread, and the IsScanDevice check happens on that thread.
            // The port scan never blocks the caller, including the call made from the constructor.
            Thread th = new Thread(delegate()
            {
                if (!IsScanDevice)
                {
                    try
                    {
                        // These flags are set from the worker thread before any port is touched,
                        // so the wait cursor and waiting state appear while the old devices are
                        // closed.
                        IsWaittingStatus = true;
                        IsScanDevice = true;
                        IsSelectedDevice = false;

                        // Closes and disposes the connections from the previous scan. An exception
                        // stops this loop, and the remaining old devices are skipped without a
                        // message.
                        try
                        {
                            //清除之前扫描的所有设备
                            foreach (var sl in ScanedDeviceList)
                            {
                                sl.DeviceInstance.CommInstance.Close();
                                sl.DeviceInstance.CommInstance.Dispose();
                            }

                        }
                        catch
                        {
                        }

                        // The new empty list is created through the dispatcher because
                        // ScanedDeviceList is bound to the UI.
                        this.DispatcherInvoke(() =>
                        {
                            ScanedDeviceList = new ObservableCollection<ScanedConSTDevice>();
                        });

                        string[] PortList = System.IO.Ports.SerialPort.GetPortNames();  // 获取串口名列表  

                        // Returning inside the try still runs the finally block, so with no serial
                        // ports at all the flags are reset and the no-device message is shown.
                        if (PortList == null || PortList.Length == 0)
                            return;

                        // Ports are probed one after another on this thread, so a port that is
                        // slow to answer delays all the ports after it.
                        for (int i = 0; i < PortList.Length; i++)
                        {
                            Selbera.Comm.Core.CommSettings settings = null;
                            // Each port uses the baud rate, data bits, stop bits and parity held
                            // in GlobalParam, which the constructor filled through
                            // SetGlobalSerialSetting.
                            settings = new Selbera.Comm.Core.SerialPortCommSettings(PortList[i], GlobalParam.Instance.Baudrate,
                                                                                      GlobalParam.Instance.DataByte,
                                                                                      GlobalParam.Instance.StopByte,
                                                                                      GlobalParam.Instance.Parity);

                            ScanedConSTDevice sl = new ScanedConSTDevice(settings);

                            // The same probe command is built for every port; only the reply
                            // decides whether the port holds a wanted device.
                            Selbera.Comm.Commander.ConST.iConSTCommand cmd = new Selbera.Comm.Commander.ConST.iConSTCommand(255, Selbera.Comm.Commander.ConST.RWMark.Write, "OVER",
                                                                                                               new char[1], System.Text.Encoding.ASCII, new string[0]);
                            try
                            {
                                // A port that does not answer, or fails while answering, throws
                                // here; the catch below skips it and the finally still closes it.
                                Selbera.Comm.Commander.iResult result = sl.DeviceInstance.Execute(cmd);

                                #region 测试收发过程是否正常
                                // Upper-casing the reply makes the "APC" check case-insensitive.
                                // For example, a reply containing "apc" is accepted, while a port
                                // whose reply lacks those letters is skipped.
                                string s = result.GetResultString().ToUpper();
                                // The probe connection is closed before an APCBase is opened on
                                // the same settings, so the two connections do not overlap on the
                                // port.
                                sl.DeviceInstance.Close();
                                if (s.Contains("APC"))
                                {
                                    // Reads name, serial number and version from the device;
                                    // GetVersion().Result blocks this worker thread until the
                                    // version arrives.
                                    APCBase apc = new APCBase(settings);
                                    sl.DeviceInstance.Name = apc.GetName();
                                    sl.DeviceInstance.SN = apc.GetSN();
                                    sl.Version = apc.GetVersion().Result;
                                    apc.Close();

                                    // Each found device is added on the UI thread, and the first
                                    // device in the list is selected again after each addition, so
                                    // the first device found ends up selected.
                                    this.DispatcherInvoke(() =>
                                    {
                                        ScanedDeviceList.Add(sl);
                                        if (ScanedDeviceList != null && ScanedDeviceList.Count > 0)
                                        {
                                            SelectedDevice = ScanedDeviceList[0];
                                            SelectedDeviceChanged();
                                        }
                                    });

                                }
                                else
                                    continue;
                                #endregion
                            }
                            catch
                            {
                            }
                            finally
                            {
                                // Runs for accepted ports, for skipped ports (continue also passes
                                // through finally) and after exceptions, so no probe connection is
                                // left open.
                                sl.DeviceInstance.Close();
                            }

                        }

                    }
                    catch
                    {
                    }
                    finally
                    {
                        // Runs after a normal finish, an early return or a swallowed exception:
                        // the busy flags are cleared, and the user is told to check the connection
                        // and power when no device was found.
                        IsWaittingStatus = false;
                        IsScanDevice = false;
                        if (ScanedDeviceList == null || ScanedDeviceList.Count == 0)
                        {
                            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                    string.Format("{0}\r\n{1}",
                                                    LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_NOTSCANDEVICE"),
                                                    LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_CONNECTIONCORRECTCALIBRATORPOWON")));
                        }
                    }
                }
            });
            // A background thread does not keep the process alive if the window closes during a
            // scan.
            th.IsBackground = true;
            // WPF objects need an STA thread, and this thread calls the message box in its finally
            // block.
            th.SetApartmentState(ApartmentState.STA);
            th.Start();
        }

        public IDelegateCommand ExitCommand { get; private set; }
        /// <summary>
        /// 退出
        /// </summary>
        public void Exit()
        {
            try
            {

                foreach (var sl in ScanedDeviceList)
                {
                    sl.DeviceInstance.CommInstance.Dispose();
                    sl.DeviceInstance.Close();
                }

            }
            catch
            {
            }
            RaiseCloseRequest(false);
        }

        public IDelegateCommand SelectedDeviceCommand { get; private set; }
        /// <summary>
        /// 设备选然后状改变
        /// </summary>
        public void SelectedDeviceChanged()
        {
            foreach (var sl in ScanedDeviceList)
            {
                sl.IsSelected = false;
            }

            if (SelectedDevice != null)
            {
                SelectedDevice.IsSelected = !SelectedDevice.IsSelected;
                if (SelectedDevice.IsSelected)
                    IsSelectedDevice = true;
                else
                    IsSelectedDevice = false;
            }


        }

        public IDelegateCommand OKCommand { get; private set; }

        /// <summary>
        /// 配置串口或者直接接PC机时前缀不变化
        /// </summary>
        string _Prefix;
        /// <summary>
        /// Read from and written to the INI file with the other settings, but
        /// SetGlobalSerialSetting does not copy it into GlobalParam.
        /// </summary>
        public string Prefix
        {
            get { return _Prefix; }
            set { this.SetPropertyValue(ref _Prefix, value, "Prefix"); }
        }

        /// <summary>
        /// Defaults of 9600 baud, no parity, 8 data bits and two stop bits; they are written to the
        /// INI file when it does not exist yet.
        /// </summary>
        private int _SelectedBaudrate = 9600;
        public int SelectedBaudrate
        {
            get { return _SelectedBaudrate; }
            set
            {
                this.SetPropertyValue(ref _SelectedBaudrate, value, "SelectedBaudrate");
            }
        }

        string _SelectedParity = "None";
        public string SelectedParity
        {
            get { return _SelectedParity; }
            set
            {
                this.SetPropertyValue(ref _SelectedParity, value, "SelectedParity");
            }
        }

        int _SelectedDataByte = 8;
        public int SelectedDataByte
        {
            get { return _SelectedDataByte; }
            set { this.SetPropertyValue(ref _SelectedDataByte, value, "SelectedDataByte"); }
        }

        string _SelectedStopByte = "Two";
        public string SelectedStopByte
        {
            get { return _SelectedStopByte; }
            set { this.SetPropertyValue(ref _SelectedStopByte, value, "SelectedStopByte"); }
        }

        /// <summary>
        /// Wires the commands, then loads the settings from the INI file or creates the file from
        /// the defaults. Either branch pushes the settings into GlobalParam before Refresh, so the
        /// scan that starts with the view uses them. A missing or non-numeric Baudrate or DataByte
        /// entry makes int.Parse throw and fails construction.
        /// </summary>
        public ScanDeviceViewModel()
        {
            RefreshCommand = new DelegateCommand(Refresh);
            ExitCommand = new DelegateCommand(Exit);
            SelectedDeviceCommand = new DelegateCommand(SelectedDeviceChanged);
            OKCommand = new DelegateCommand(OK);

            if (System.IO.File.Exists(Cal2FileSystem.Instance.ImportTaskAssistFile))
            {
                SelectedBaudrate = int.Parse(Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "Baudrate"));
                SelectedParity = Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "Parity");
                SelectedDataByte = int.Parse(Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "DataByte"));
                SelectedStopByte = Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "StopByte");
                Prefix = Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "Prefix");
                this.SetGlobalSerialSetting();
            }
            else
            {
                // The file is created with the current defaults so the next construction takes the
                // read branch and finds every key.
                Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "Baudrate", SelectedBaudrate.ToString());
                Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "Parity", SelectedParity);
                Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "DataByte", SelectedDataByte.ToString());
                Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "StopByte", SelectedStopByte);
                Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "Prefix", Prefix);
                this.SetGlobalSerialSetting();
            }

            Refresh();
        }

        /// <summary>
        /// Stores the selected device's port name in GlobalParam, or an empty name when none is
        /// selected, then releases every scanned connection. Without a selection the window closes
        /// with false. Otherwise the gauge selection view opens, and the window closes with true
        /// only when that view returns true.
        /// </summary>
        public void OK()
        {
            if (IsSelectedDevice)
                GlobalParam.Instance.SerialPortName = (SelectedDevice.DeviceInstance.CommInstance.Settings as Selbera.Comm.Core.SerialPortCommSettings).PortName;
            else
                GlobalParam.Instance.SerialPortName = string.Empty;
            {
                try
                {
                    // Connections are released before the gauge selection view opens, so that view
                    // can open the chosen port itself by name from GlobalParam.
                    foreach (var sl in ScanedDeviceList)
                    {
                        sl.DeviceInstance.CommInstance.Dispose();
                        sl.DeviceInstance.Close();
                    }
                }
                catch
                {
                }

                if (!IsSelectedDevice)
                {
                    Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.SerialPortName = string.Empty;
                    RaiseCloseRequest(false);
                }
                else
                {
                    // The port name comes from the device's SerialPortCommSettings; every device
                    // built in Refresh uses such settings, so the cast matches for scanned
                    // devices.
                    Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.SerialPortName = (SelectedDevice.DeviceInstance.CommInstance.Settings as Selbera.Comm.Core.SerialPortCommSettings).PortName;
                    GaugeSelectionViewModel vm = new GaugeSelectionViewModel();
                    if (ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2.Wpf.Modules.Calibrator.Views.TaskImportAssistant.GaugeSelectionView", vm).Value)
                    {
                        RaiseCloseRequest(true);
                    }
                    else
                    {
                        RaiseCloseRequest(false);
                    }
                }
            }
        }

        /// <summary>
        /// 配置串口中选择串口后的属性赋值到 GlobalParam中
        /// </summary>
        private void SetGlobalSerialSetting()
        {
            // Maps the stored text to StopBits: "One" and "OnePointFive" map directly, and any
            // other text falls back to Two. For example, "OnePointFive" gives
            // StopBits.OnePointFive, while an empty or unknown value gives StopBits.Two.
            switch (SelectedStopByte)
            {
                case "One":
                    GlobalParam.Instance.StopByte = System.IO.Ports.StopBits.One;
                    break;
                case "OnePointFive":
                    GlobalParam.Instance.StopByte = System.IO.Ports.StopBits.OnePointFive;
                    break;
                default:
                    GlobalParam.Instance.StopByte = System.IO.Ports.StopBits.Two;
                    break;
            }

            // Maps the parity text: "Even", "Mark", "Odd" and "Space" map directly, and anything
            // else, including "None" or an empty value, gives Parity.None.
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

            // Baud rate and data bits are copied as numbers without any range check, so an odd INI
            // value reaches GlobalParam unchanged.
            GlobalParam.Instance.Baudrate = SelectedBaudrate;

            GlobalParam.Instance.DataByte = SelectedDataByte;
        }
    }

    /// <summary>
    /// 当前扫描到的设备对象
    /// </summary>
    public class ScanedConSTDevice : SimpleViewModel
    {
        /// <summary>
        /// The device connection wrapped by this entry; Refresh probes and closes it, and Exit and
        /// OK dispose its connection.
        /// </summary>
        ConSTBaseDevice _DeviceInstance;
        public ConSTBaseDevice DeviceInstance
        {
            get { return _DeviceInstance; }
            set { this.SetPropertyValue(ref _DeviceInstance, value, "DeviceInstance"); }
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="settings"></param>
        public ScanedConSTDevice(Selbera.Comm.Core.CommSettings settings)
        {
            // Builds the device directly into the backing field, so no change notification is
            // raised during construction.
            _DeviceInstance = new ConSTBaseDevice(settings);
        }


        /// <summary>
        /// Set only through SelectedDeviceChanged in this file, which keeps at most one entry
        /// flagged at a time.
        /// </summary>
        bool _IsSelected = false;
        public bool IsSelected
        {
            get { return _IsSelected; }
            set { this.SetPropertyValue(ref _IsSelected, value, "IsSelected"); }
        }

        /// <summary>
        /// Filled during Refresh from the device's GetVersion result, only for ports whose reply
        /// contained "APC".
        /// </summary>
        string _Version;
        public string Version
        {
            get { return _Version; }
            set { this.SetPropertyValue(ref _Version, value, "Version"); }
        }
    }

}
