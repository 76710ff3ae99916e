/*
 * Drives a dialog for a pressure scanner's calibration valve and push-valve settings. The
 * constructor loads saved choices from PressureScannerStationSetting, reads the push-valve
 * pressure range when the device is online, and starts a polling thread when the scanner reports a
 * solenoid valve; that thread refreshes CurrentValveState every half second. PushValveCommand
 * sends the chosen Cal or Run state on its own background thread and offers a retry when the
 * device refuses. OK saves the guide and way choices to an INI file and to the shared settings.
 * Both OK and Cancel stop the polling thread before closing.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Text;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Modules.PressureScannerTestProgram.Domain;
using Cal2.Util;
using Cal2.MetrologyBase;
using System.Threading;
using System.Windows;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Device.Base;
using Cal2.Device.Interfaces.Pressure;
using Selbera.Comm.Common;

namespace Cal2.Wpf.Modules.PressureScannerTestProgram.ViewModels
{
    public class CalValveAppViewModel : ViewModel
    {
        /// <summary>
        /// Device whose CommInstance is queried and commanded; it is set once in the constructor,
        /// and every device call in this class goes through it.
        /// </summary>
        private ConfigurableDevice _WorkingPressureScanner;

        /// <summary>
        /// 压力扫描器是否在线
        /// </summary>
        public bool IsPressureScannerOnline
        {
            get
            {
                // Computed from the device on every read, so bindings refresh only when
                // PropertyChanged is raised by hand, as the polling loop does. A virtual
                // communication instance counts as offline.
                return _WorkingPressureScanner != null
                    && _WorkingPressureScanner.CommInstance != null
                    && !_WorkingPressureScanner.CommInstance.IsVirtualed;
            }
        }

        /// <summary>
        /// 是否允许设置阀头状态
        /// </summary>
        public bool PressureScannerAllowSetValve
        {
            get
            {
                // True only when the communication instance implements IPressureScanner and
                // reports HasSolenoidValve; unlike IsPressureScannerOnline, this check does not
                // look at IsVirtualed.
                if (_WorkingPressureScanner == null
                    || _WorkingPressureScanner.CommInstance == null) return false;
                if (_WorkingPressureScanner.CommInstance is IPressureScanner)
                {
                    return (_WorkingPressureScanner.CommInstance as IPressureScanner).HasSolenoidValve;
                }
                return false;
            }
        }

        public PressureScannerCalibrationValveState CurrentValveState
        {
            get { return _CurrentValveState; }
            set
            {
                this.SetPropertyValue(ref _CurrentValveState, value, () => CurrentValveState);
            }
        }
        /// <summary>
        /// Starts as Unknow and stays there until the first poll, or for good when polling never
        /// starts.
        /// </summary>
        private PressureScannerCalibrationValveState _CurrentValveState = PressureScannerCalibrationValveState.Unknow;

        /// <summary>
        /// 是否检定阀
        /// </summary>
        public bool IsPushValveToCal
        {
            get { return _IsPushValveToCal; }
            set
            {
                this.SetPropertyValue(ref _IsPushValveToCal, value, () => IsPushValveToCal);
            }
        }
        /// <summary>
        /// Direction for PushValve: true sends Cal, false sends Run.
        /// </summary>
        private bool _IsPushValveToCal = true;

        /// <summary>
        /// 是否正在推动检定阀
        /// </summary>
        public bool IsPushingValve
        {
            get { return _IsPushingValve; }
            set
            {
                this.SetPropertyValue(ref _IsPushingValve, value, () => IsPushingValve);
            }
        }
        /// <summary>
        /// Set and cleared on the push worker thread, not on the UI thread.
        /// </summary>
        private bool _IsPushingValve = false;

        /// <summary>
        /// 压力量程
        /// </summary>
        public string PushValvePressureRange
        {
            get { return _PushValvePressureRange; }
            set { this.SetPropertyValue(ref _PushValvePressureRange, value, () => PushValvePressureRange); }
        }
        private string _PushValvePressureRange;

        /// <summary>
        /// 导引塞子
        /// </summary>
        public bool IsGuidePushValve
        {
            get { return _IsGuidePushValve; }
            set { this.SetPropertyValue(ref _IsGuidePushValve, value, () => IsGuidePushValve); }
        }
        private bool _IsGuidePushValve;

        /// <summary>
        /// 通道列表
        /// </summary>
        public List<PushValveWay> AllPushValveWay
        {
            get { return _AllPushValveWay; }
            set { this.SetPropertyValue(ref _AllPushValveWay, value, () => AllPushValveWay); }
        }
        private List<PushValveWay> _AllPushValveWay;

        /// <summary>
        /// 已选择的通道
        /// </summary>
        public PushValveWay SelectedPushValveWay
        {
            get { return _SelectedPushValveWay; }
            set { this.SetPropertyValue(ref _SelectedPushValveWay, value, () => SelectedPushValveWay); }
        }
        private PushValveWay _SelectedPushValveWay;

        /// <summary>
        /// 界面TabControl当前选中项
        /// </summary>
        public int TabIndex
        {
            get { return _TabIndex; }
            set { this.SetPropertyValue(ref _TabIndex, value, () => TabIndex); }
        }
        private int _TabIndex = 0;

        public IDelegateCommand OKCommand { get; private set; }
        public IDelegateCommand CancelCommand { get; private set; }

        /// <summary>
        /// 推动阀
        /// </summary>
        public IDelegateCommand PushValveCommand { get; private set; }

        public CalValveAppViewModel(ConfigurableDevice WorkingPressureScanner)
        {
            OKCommand = new DelegateCommand(OK);
            CancelCommand = new DelegateCommand(Cancel);
            PushValveCommand = new DelegateCommand(PushValve);
            // Saved settings can be read first, but the device field must be assigned before the
            // two online checks below, which both read it.
            AllPushValveWay = PushValveWay.GetAllPushValveWay();
            IsGuidePushValve = PressureScannerStationSetting.Instance.IsGuidePushValve;
            SelectedPushValveWay = PressureScannerStationSetting.Instance.SelectedPushValveWay;
            _WorkingPressureScanner = WorkingPressureScanner;
            if (IsPressureScannerOnline)
            {
                // Range text is shown only for an online device; when GetPushValvePressureRange
                // returns null the property stays null.
                PressureRange pr = (_WorkingPressureScanner.CommInstance as IPressureScanner).GetPushValvePressureRange();
                if (pr != null)
                {
                    PushValvePressureRange = pr.ToEnString();
                }
            }

            // With a solenoid valve the dialog opens on the first tab and starts polling;
            // otherwise it opens on the second tab, no polling thread is created and t stays null.
            if (PressureScannerAllowSetValve)
            {
                TabIndex = 0;
                GetValveState();
            }
            else
            {
                TabIndex = 1;
            }
        }

        /// <summary>
        /// Polling thread started by GetValveState; AbortPushValvue stops it through this field.
        /// PushValveMethod declares its own local t, so push threads are never held here.
        /// </summary>
        private Thread t = null;
        /// <summary>
        /// 获取并显示当前缸体阀头状态
        /// </summary>
        private void GetValveState()
        {
            // The loop has no exit condition; it ends only when AbortPushValvue aborts the thread
            // from OK or Cancel.
            t = new Thread(() =>
            {
                while (true)
                {
                    Thread.Sleep(500);
                    // Raised every cycle so the bound online indicator follows the device, since
                    // that property has no setter to raise it.
                    this.RaisePropertyChanged(() => IsPressureScannerOnline);
                    PressureScannerCalibrationValveState state = PressureScannerCalibrationValveState.Unknow;
                    if (IsPressureScannerOnline)
                    {
                        // An offline device reports Unknow without the scanner being contacted.
                        state = (_WorkingPressureScanner.CommInstance as IPressureScanner).GetCalibrationValveState();
                    }
                    // CurrentValveState is bound to the view, so it is set through the dispatcher
                    // rather than from this worker thread.
                    DispatcherInvoke(() =>
                    {
                        CurrentValveState = state;
                    });
                }
            });

            t.Start();
        }

        private void PushValve()
        {
            // Same test as IsPressureScannerOnline, done inline: nothing is sent to a missing or
            // virtual device.
            if (_WorkingPressureScanner == null
                || _WorkingPressureScanner.CommInstance == null
                || _WorkingPressureScanner.CommInstance.IsVirtualed) return;
            PressureScannerCalibrationValveState newState;
            if (IsPushValveToCal)
                newState = PressureScannerCalibrationValveState.Cal;
            else
                newState = PressureScannerCalibrationValveState.Run;
            PushValveMethod(newState);
        }

        private void PushValveMethod(PressureScannerCalibrationValveState state)
        {
            Thread t = new Thread(() =>
            {
                try
                {
                    IsPushingValve = true;
                    // A false result from the device leads to the retry prompt below; true ends
                    // the push with no message.
                    bool ret = (_WorkingPressureScanner.CommInstance as IPressureScanner).SetCalibrationValveState(state);
                    if (!ret)
                    {
                        MessageBoxResult result = MessageBoxResult.None;
                        // The prompt is built on the UI thread, and result is read only after
                        // DispatcherInvoke returns.
                        DispatcherInvoke(() =>
                        {
                            string msgBoxCal2 = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_VALVESETTINGERRORRETRY");
                            result = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString(("LANG_MESSAGE_INFORMATION")), msgBoxCal2);
                        });

                        // No abandons the push; any other answer calls this method again, which
                        // starts a new worker thread with the same state.
                        if (result == MessageBoxResult.No)
                        {
                            return;
                        }

                        PushValveMethod(state);
                    }
                }
                catch
                {
                }
                finally
                {
                    // Runs on success, on No, after a retry has been started and after any
                    // exception the empty catch absorbs.
                    IsPushingValve = false;
                }
            });
            // A background thread, so a pending push does not keep the process alive once the
            // windows close.
            t.IsBackground = true;
            // Called before Start so the culture setting is in place before the worker runs.
            LanguageHelper.Instance.SetNonUIThreadCulture(t);
            t.Start();
        }

        private void AbortPushValvue()
        {
            // Does nothing when polling was never started, as when the scanner has no solenoid
            // valve.
            if (t != null && t.IsAlive)
            {
                t.Abort();
            }
        }

        private void OK()
        {
            // Both values go to the ValveConfig section of PressureScannerStationConfig.ini under
            // the user station config path; IsGuidePushValve is stored as 1 or 0 and the way as
            // its ID.
            string path = Cal2FileSystem.Instance.UserCalCenterStationConfigPath + "PressureScannerStationConfig.ini";
            INIFile.WriteINIValue(path, "ValveConfig", "IsGuidePushValve", IsGuidePushValve ? "1" : "0");
            INIFile.WriteINIValue(path, "ValveConfig", "PushValveWay", SelectedPushValveWay.ID.ToString());
            // The shared settings singleton is updated as well, so the new values apply in this
            // session without the file being read again.
            PressureScannerStationSetting.Instance.SelectedPushValveWay = SelectedPushValveWay;
            PressureScannerStationSetting.Instance.IsGuidePushValve = IsGuidePushValve;
            AbortPushValvue();
            // true marks the dialog as accepted; Cancel closes with false and leaves both the file
            // and the shared settings unchanged.
            RaiseCloseRequest(true);
        }

        private void Cancel()
        {
            AbortPushValvue();
            RaiseCloseRequest(false);
        }
    }
}
