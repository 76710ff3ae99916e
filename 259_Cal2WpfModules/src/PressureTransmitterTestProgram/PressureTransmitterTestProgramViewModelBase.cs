/*
 * Base view model for the pressure-transmitter test programs. It manages the UUT test panels: it
 * adds them through the add and edit dialogs or from a device scan, gives each one a working
 * multimeter, and checks before connection that all panels share one transmitter type ID. Several
 * flags are read from the first panel's type ID and from which communication interfaces the
 * working multimeter's CommInstance implements. These flags decide whether multiplex-switch
 * channel and mode changes are needed while data is collected. A timer handler marks TDAP panels'
 * live data as valid or stale against a shared cutoff time. NewCalibration and ScanUUT close or
 * leave out the online connections of A11-type panels before they go on.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows;
using Cal2.Device;
using Cal2.MetrologyBase;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.TestData;
using Selbera.Comm.Core;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Transmitter;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.ViewModels;
using Cal2.Wpf.ModuleBase.Views;

using Cal2.Wpf.Modules.TestSolutions.ViewModels;
using Cal2.UserPlugin;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Wpf.Modules.PressureTransmitterTestProgram.ViewModels;
using Cal2.Wpf.Helpers;
namespace Cal2.Wpf.Modules.PressureTransmitterTestProgram
{
    public abstract partial class PressureTransmitterTestProgramViewModelBase : PressureTestProgramBaseViewModel
    {
        #region Variables

        /// <summary>
        /// Backing field for CurrStroke; SetPropertyValue raises the change notification only when
        /// the stroke actually changes.
        /// </summary>
        private TestStroke _CurrStroke = default(TestStroke);
        /// <summary>
        /// Backing field for PointCount; its setter also re-raises both point-navigation flags.
        /// </summary>
        private int _PointCount = 0;
        /// <summary>
        /// Returned by CanCalPreviousPoint only while the program is in a calibrating,
        /// over-pressure or collecting state; otherwise that property reports false whatever this
        /// holds.
        /// </summary>
        private bool _CanCalPreviousPoint = false;
        /// <summary>
        /// Returned by CanCalNextPoint under the same status rule, and only when the calibration
        /// profile has at least two points.
        /// </summary>
        private bool _CanCalNextPoint = false;

        /// <summary>
        /// A System.Timers.Timer raises Elapsed on a thread-pool thread, so the validity handler
        /// below runs off the UI thread.
        /// </summary>
        protected System.Timers.Timer updateUUTLiveDataValidityTimerThread;
        /// <summary>
        /// Cutoff compared with each TDAP panel's LiveDataTime: only data stamped strictly later
        /// than this counts as live; data at or before it is stale.
        /// </summary>
        private DateTime liveDataLimitTime;
        #endregion

        /// <summary>
        /// Runs on the validity timer: a TDAP panel's reading is valid only when its live data is
        /// newer than the point's start (liveDataLimitTime), as in the sibling pressure programs.
        /// A valid reading is confirmed unless the pressure controller is virtual; an invalid one
        /// is unconfirmed and shows how long the panel has waited.
        /// </summary>
        private void UpdateUUTLiveDataValidityTimerThread_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Only TDAP panels are touched; other panels keep their validity and confirmation
            // flags unchanged.
            foreach (var item in UUTTestPanels)
            {
                if (item.IsTDAPDevice)
                {
                    // The comparison is strict, so a LiveDataTime equal to the cutoff is still
                    // invalid.
                    item.IsLiveDataValid = item.LiveDataTime > liveDataLimitTime;
                    if (item.IsLiveDataValid)
                    {
                        // With a virtual pressure controller a valid reading leaves
                        // IsConfirmUUTValue as it was, so confirmation stays with whatever else
                        // sets it.
                        if (!IsVirtualPressureController) item.IsConfirmUUTValue = true;
                    }
                    else
                    {
                        item.IsConfirmUUTValue = false;
                        // Wait time is the span since the cutoff, e.g. a cutoff of 10:00:00
                        // checked at 10:00:05 shows 5 seconds; it grows on each tick until fresh
                        // data arrives.
                        item.WaiteForTime = DateTime.Now - liveDataLimitTime;
                    }
                }
            }
        }

        /// <summary>
        /// Reads the UUTs at the current points through the auto reader, as the ISO 17025
        /// program does: the Gen2 recognizer's panels, otherwise every panel with its camera
        /// player shown.
        /// </summary>
        public void AutoReadUUTValue(ObservableCollection<Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo> currentCalPoints)
        {
            // Blocks the calling thread for 200 ms before the panels are read.
            Thread.Sleep(200);
            // The camera player is hidden first and turned back on only on the non-Gen2 path, so
            // Gen2 reads always end with it hidden.
            IsDisplayCameraPlayer = false;

            List<UUTTestPanelViewModelBase> testpanelList;
            if (IsGen2Recognizer)
            {
                // Panels come from the auto-reader view models; readers with no UUTPanel are
                // dropped, so the list may be shorter than AutoReaderVmList.
                testpanelList = AutoReaderVmList.Select(t => t.UUTPanel).Where(t => t != null).ToList();
            }
            else
            {
                testpanelList = UUTTestPanels.ToList();
                IsDisplayCameraPlayer = true;
            }

            // Panels are read one after another in list order, and each receives the same point
            // collection.
            for (int i = 0; i < testpanelList.Count; i++)
            {
                (testpanelList[i] as PressureTransmitterTestPanelViewModelBase).AutoReadValue(currentCalPoints);
            }
        }

        /// <summary>
        /// Sets the per-point state of a panel's test data; done by the derived programs (as the
        /// digital pressure gauge programs' base leaves it).
        /// </summary>
        protected virtual void SetTestDataStatus(TestDataBase uUTTestData, ObservableCollection<Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo> currentCalPoints, bool isNegative)
        {
        }

        /// <summary>
        /// Clears the per-point state of the test data; done by the derived programs.
        /// </summary>
        protected virtual void ClearTestDataStatus()
        {
        }

        #region Property
        /// <summary>
        /// 当前测试行程
        /// </summary>
        public TestStroke CurrStroke
        {
            get { return _CurrStroke; }
            set { SetPropertyValue(ref _CurrStroke, value, "CurrStroke"); }
        }

        public int PointCount
        {
            get { return _PointCount; }
            set 
            {
                // SetPropertyValue returns true only on a real change; then bound controls are
                // told to re-query both navigation flags.
                if (SetPropertyValue(ref _PointCount, value, "PointCount"))
                {
                    RaisePropertyChanged("CanCalPreviousPoint");
                    RaisePropertyChanged("CanCalNextPoint");
                }
            }
        }
        public override bool CanCalPreviousPoint
        {
            get
            {
                // The double negation reduces to: status is Calibrating, OverPressure or
                // CollectingData. Any other status, such as idle, returns false.
                if (!(ProgramStatus != TestProgramStatus.Calibrating && ProgramStatus != TestProgramStatus.OverPressure) || ProgramStatus == TestProgramStatus.CollectingData)
                {
                    return _CanCalPreviousPoint;
                }
                else
                {
                    return false;
                }
            }
        }


        public override bool CanCalNextPoint
        {
            get
            {
                if (!(ProgramStatus != TestProgramStatus.Calibrating && ProgramStatus != TestProgramStatus.OverPressure) || ProgramStatus == TestProgramStatus.CollectingData)
                {
                    // A profile that is missing, has no point list, or has a single point disables
                    // stepping forward even while calibrating.
                    if (CalibrationProfile == null || CalibrationProfile.Points == null || CalibrationProfile.Points.Count < 2) return false;
                    return _CanCalNextPoint;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// 使用HART远程通讯方式开启压力元件(用于分压器工作正常的情况下，使标准表端压力源输出电是25V，而变送器端口的开路电压还是24V)
        /// </summary>
        public bool EnabledPressureMultiplexSwitch_HARTRemoteComm
        {
            get 
            {
                if (UUTTestPanels.Count > 0)
                {
                    // Only the first panel's type ID is read; ValidUUTInfo rejects panel sets
                    // whose type IDs differ, so the first panel stands for all of them.
                    bool isSmartTransmitter = (UUTTestPanels[0].UUTInfo as PressureTransmitterInfo).TransmitterType.UUTTypeID == 10030020;
                    // True only when the type ID is 10030020, a multimeter with a comm instance is
                    // present, the multiplex switch is enabled and the comm instance implements
                    // IHartTransmitterRemoteComm.
                    if (isSmartTransmitter && WorkingMultimeter != null && WorkingMultimeter.CommInstance != null)
                        return EnabledPressureMultiplexSwitch && WorkingMultimeter.CommInstance is IHartTransmitterRemoteComm;
                }

                return false;
            }
        }

        /// <summary>
        /// 使用现场总线远程通讯方式开启压力元件(用于分压器工作正常的情况下，使标准表端压力源输出电是25V，而变送器端口的开路电压还是12或者13V)
        /// </summary>
        public bool EnabledPressureMultiplexSwitch_FieldbusRemoteComm
        {
            get
            {
                if (UUTTestPanels.Count > 0)
                {
                    if (WorkingMultimeter != null && WorkingMultimeter.CommInstance != null)
                    {
                        // The type ID chooses which supply flag must be set on the
                        // IFieldbusTransmitterWithTransmission instance: 10030020 needs
                        // IsSupplyHart, 10030030 IsSupplyPA, 10030040 IsSupplyFF.
                        // SupplyTransmission and the enabled switch are needed in every case.
                        int uutTypeID = (UUTTestPanels[0].UUTInfo as PressureTransmitterInfo).TransmitterType.UUTTypeID;
                        if (uutTypeID == 10030020)
                            return EnabledPressureMultiplexSwitch && WorkingMultimeter.CommInstance is IFieldbusTransmitterWithTransmission 
                                                                  && (WorkingMultimeter.CommInstance as IFieldbusTransmitterWithTransmission).SupplyTransmission
                                                                  && (WorkingMultimeter.CommInstance as IFieldbusTransmitterWithTransmission).IsSupplyHart;
                        else if (uutTypeID == 10030030)
                            return EnabledPressureMultiplexSwitch && WorkingMultimeter.CommInstance is IFieldbusTransmitterWithTransmission
                                                                  && (WorkingMultimeter.CommInstance as IFieldbusTransmitterWithTransmission).SupplyTransmission
                                                                  && (WorkingMultimeter.CommInstance as IFieldbusTransmitterWithTransmission).IsSupplyPA;
                        else if (uutTypeID == 10030040)
                            return EnabledPressureMultiplexSwitch && WorkingMultimeter.CommInstance is IFieldbusTransmitterWithTransmission
                                                                  && (WorkingMultimeter.CommInstance as IFieldbusTransmitterWithTransmission).SupplyTransmission
                                                                  && (WorkingMultimeter.CommInstance as IFieldbusTransmitterWithTransmission).IsSupplyFF;
                    }
                }

                // Reached with no panels, no multimeter or comm instance, or a type ID outside the
                // three above.
                return false;
            }
        }

        /// <summary>
        /// 工作分压器是否支持智能表(HART变送器)协议
        /// 分压器不存在不支持智能表(HART变送器)协议的情况
        /// </summary>
        public bool WorkingMultimeterSupportCalHART
        {
            get
            {
                if (UUTTestPanels.Count > 0)
                {
                    bool isSmartTransmitter = (UUTTestPanels[0].UUTInfo as PressureTransmitterInfo).TransmitterType.UUTTypeID == 10030020;
                    // Any one of three routes makes it true: a HART remote comm behind the enabled
                    // switch, a comm instance implementing IHARTTransmitter, or an
                    // IHartProcessValue behind the enabled switch.
                    if (WorkingMultimeter != null && WorkingMultimeter.CommInstance != null && isSmartTransmitter)
                        return (EnabledPressureMultiplexSwitch && WorkingMultimeter.CommInstance is IHartTransmitterRemoteComm)
                            || (WorkingMultimeter.CommInstance is IHARTTransmitter) || (EnabledPressureMultiplexSwitch && WorkingMultimeter.CommInstance is IHartProcessValue);
                }

                // The default is true. Only a type 10030020 panel set with a present multimeter
                // and comm instance that matches none of the three routes yields false; without
                // panels, without a multimeter, or for other types the answer is true.
                return true;
            }
        }
        #endregion

        #region UI Commands
        public PressureTransmitterTestProgramViewModelBase()
        {
            // Makes the scan button visible and loads the TDAP component with the argument 100300
            // when the view model is created.
            this.IsShowScanUUTButton = true;
            this.LoadTDAPComponent(100300);
        }

        /// <summary>
        /// Opens the add-UUT dialog for the current test configuration. Only an explicit true
        /// result adds the list, so a null (closed) result counts as cancel. Exceptions go to
        /// ExceptionHelper instead of propagating.
        /// </summary>
        protected override void BatchNewUUT()
        {
            try
            {
                AddUUTViewModel inputViewModel = new AddUUTViewModel(TestConfiguration);
                bool? dialogResult = _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", inputViewModel);

                if (dialogResult.HasValue && dialogResult.Value)
                {
                    ProcessAddingUUTList(inputViewModel.UUTList);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }
        protected override void BatchNewUUT(ObservableCollection<Cal2.DomainModel.UUT> uutList)
        {
            try
            {
                // Same flow as the parameterless overload, but the dialog starts from the given
                // UUT list instead of the configuration.
                AddUUTViewModel inputViewModel = new AddUUTViewModel(uutList);
                bool? dialogResult = _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", inputViewModel);

                if (dialogResult.HasValue && dialogResult.Value)
                {
                    ProcessAddingUUTList(inputViewModel.UUTList);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }

        }

        protected override void UserPluginDUTInfoSupplement(UUTResponseMsg uutMsg)
        {            
            try
            {
                // Opens the dialog with the plugin message's UUT list and unique numbers, and
                // passes true as the third argument.
                AddUUTViewModel inputViewModel = new AddUUTViewModel(uutMsg.UUTList, uutMsg.UniqueNoList, true);
                bool? dialogResult = _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", inputViewModel);

                if (dialogResult.HasValue && dialogResult.Value)
                {
                    ProcessAddingUUTList(inputViewModel.UUTList);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }
        public override bool AddUUT(Cal2.DomainModel.UUT uut)
        {
            // AddUUTPanel is handed to the edit dialog as its refresh handler, so the dialog
            // itself can add panels through the same method used below.
            RefreshUUTHandler refresh = new RefreshUUTHandler(AddUUTPanel);
            EditUUTViewModel model = new EditUUTViewModel(uut, refresh, TestConfiguration.Configuration, false) 
            { 
                Title = LanguageHelper.Instance.GetString("LANG_UUT_NEWUUT"),
                IsShowOnlyAddBtn = true, 
                IsTestProgramEntry = true,
                IsEnableEditUUTType=false
            };

            bool? result = ModuleManager.Instance.ShowView(_uiVisualizer, "EditUUTView", model, this.View, MyWindow);
            if (result.HasValue && result.Value)
            {
                // A missing resolution only raises a warning; the UUT is still added.
                if (!model.UUT.Resolution.HasValue) ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_RESOULATIONISNULL"));
                // Single mode adds the edited UUT. Batch mode adds each UUT in BatchUUTList and
                // adds nothing when that list is null or empty.
                if (!model.IsBatchMode)
                {
                    AddUUTPanel(model.UUT);
                }
                else
                {
                    if (model.BatchUUTList != null && model.BatchUUTList.Count > 0)
                    {
                        foreach (Cal2.DomainModel.UUT device in model.BatchUUTList)
                        {
                            AddUUTPanel(device);
                        }
                    }
                }
                // True whenever the dialog is confirmed, even when batch mode added no panel.
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// UUT连接界面
        /// </summary>
        public override void InitializeUUTTestPanel()
        {
            // The base panels are set up first, so SetUUTMultimeters sees the current panel list
            // when it gives out multimeters.
            base.InitializeUUTTestPanel();
            SetUUTMultimeters();
        }

        /// <summary>
        /// 一表多塔模式下，确定UUT，工作的物理量是一致的
        /// 否则不会进入UUTConnection界面
        /// </summary>
        /// <returns></returns>
        public override bool ValidUUTInfo()
        {
            // The base check runs first; the checks below index UUTTestPanels[0], so they rely on
            // it to stop when there are no panels.
            if (!base.ValidUUTInfo()) return false;

            PressureTransmitterTestPanelViewModelBase firstUutPanel = UUTTestPanels[0] as PressureTransmitterTestPanelViewModelBase;
            PressureTransmitterInfo firstUUTInfo = firstUutPanel.UUTInfo as PressureTransmitterInfo;
            // Every panel's type ID must equal the first panel's; e.g. a mix of 10030010 and
            // 10030020 panels shows a warning and returns false.
            bool isAllPressureTransmitter =
                UUTTestPanels.All(
                    panel =>
                    {
                        PressureTransmitterInfo ptInfo = panel.UUTInfo as PressureTransmitterInfo;
                        return ptInfo.TransmitterType.UUTTypeID == firstUUTInfo.TransmitterType.UUTTypeID;
                    });
            if (!isAllPressureTransmitter)
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_DIFFERENTPRESSURETYPEERROR"));
                return isAllPressureTransmitter;
            }

            // Each type 10030020 panel needs a non-virtual working multimeter whose comm instance
            // implements IMultimeter. The first panel that fails stops the check with a warning.
            foreach (PressureTransmitterTestPanelViewModelBase panel in UUTTestPanels)
            {
                PressureTransmitterInfo uutInfo = panel.UUTInfo as PressureTransmitterInfo;
                if (uutInfo.TransmitterType.UUTTypeID == 10030020)
                {
                    if (panel.WorkingMultimeter == null || panel.WorkingMultimeter.CommInstance == null || panel.WorkingMultimeter.CommInstance.IsVirtualed || !(panel.WorkingMultimeter.CommInstance is IMultimeter))
                    {
                        ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                            LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NOTRANSIMTTERDEVICE"));
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// 设置标准表
        /// 在SelectDevice.xml中的设备列表：
        /// 多通道分压器下面挂的多塔程序多塔UUT连接界面进来的时候SetUUTMultimeters能够检测过来，然后工作的标准表正确
        /// Panel、Com类、分压器ID、内部Config绝对一致才能判断为同一个分压器
        /// </summary>
        public override void SetUUTMultimeters()
        {
            // With the instrument recognizer enabled, or no multimeters loaded, assignments are
            // left exactly as they are.
            if (EnabledInstrumentReconginer) return;
            if (AllMultimeters == null || AllMultimeters.Count == 0) return;

            for (int i = 0; i < UUTTestPanels.Count; i++)
            {
                // Panels that already hold a multimeter and TDAP panels are skipped, so existing
                // assignments are never overwritten.
                if ((UUTTestPanels[i] as PressureTransmitterTestPanelViewModelBase).WorkingMultimeter != null) continue;
                if (UUTTestPanels[i].IsTDAPDevice) continue;
                PressureTransmitterInfo uutInfo = UUTTestPanels[i].UUTInfo as PressureTransmitterInfo;
                // With a multiplex switch enabled or its panel shown, every remaining panel shares
                // the first multimeter.
                if (EnabledPressureMultiplexSwitch || IsShowPressureMultiplexSwitchPanel)
                {
                    (UUTTestPanels[i] as PressureTransmitterTestPanelViewModelBase).WorkingMultimeter = AllMultimeters[0];
                }
                else
                {
                    //如果是智能表，且不是电信号时，在多塔连接界面进来的时候不选择标准表，在下一界面选择标准表
                    if (uutInfo.TransmitterType.UUTTypeID == 10030010 && !(UUTTestPanels[i] as PressureTransmitterTestPanelViewModelBase).IsElectricSignalData) continue;


                    // Otherwise a panel takes the first multimeter that no panel holds yet,
                    // matched on both ID and InnerConfigID. E.g. with multimeters A, B and C and
                    // panel 0 already on A, panel 1 gets B. When all are taken, the panel is left
                    // without one.
                    foreach (var multimeter in AllMultimeters)
                    {
                        if (UUTTestPanels.FirstOrDefault(t => (t as PressureTransmitterTestPanelViewModelBase).WorkingMultimeter != null
                            && (t as PressureTransmitterTestPanelViewModelBase).WorkingMultimeter.ID == multimeter.ID
                            && (t as PressureTransmitterTestPanelViewModelBase).WorkingMultimeter.InnerConfigID == multimeter.InnerConfigID) == null)
                        {
                            (UUTTestPanels[i] as PressureTransmitterTestPanelViewModelBase).WorkingMultimeter = multimeter;
                            break;
                        }
                    }

                }
            }
        }

        public override void ScanUUT()
        {
            //下面这个变量将会在扫描界面(ScanPressureTransmitterView.xaml)被使用
            //使得接下来要做的扫描工作不请求那些已经在允许的扫描设备
            List<ISolutionDevice> scanExceptDevices = new List<ISolutionDevice>();
            // Gathers the online comm instances of A11 panels so the scan view does not query them
            // again.
            if (UUTTestPanels.Count > 0)
            {
                foreach (PressureTransmitterTestPanelViewModelBase tpanel in UUTTestPanels)
                {
                    if (tpanel.TransmitterCommType == PressureTransmitterCommType.A11)
                    {
                        // A missing multimeter or comm instance throws and is swallowed, so that
                        // panel is simply not excluded.
                        try
                        {
                            if (tpanel.WorkingMultimeter.CommInstance.Online)
                            {
                                // Panels that share one comm instance add it only once.
                                if (!scanExceptDevices.Contains(tpanel.WorkingMultimeter.CommInstance))
                                    scanExceptDevices.Add(tpanel.WorkingMultimeter.CommInstance);
                            }
                        }
                        catch
                        { }
                    }
                }
            }
            // The switch list is loaded on first need, so the scan view receives it filled
            // whenever the switch is enabled.
            if (EnabledPressureMultiplexSwitch && (AllPressureMultiplexSwitchs == null || AllPressureMultiplexSwitchs.Count == 0))
                LoadAllPressureMultiplexSwitchs();

            ScanPressureTransmitterViewModel scanViewModel = new ScanPressureTransmitterViewModel(UsingSolutionDevices, AllMultimeters, TestConfiguration.Configuration, scanExceptDevices, true, EnabledPressureMultiplexSwitch, AllPressureMultiplexSwitchs, TDAPComponentHelper);

            // With a null TestConfiguration the ?. result is null, which is not equal to false, so
            // station mode stays off.
            bool isStationMode = TestConfiguration?.UsingTraditionalModel == false && IsSupportStation;
            if (isStationMode)
            {
                // Field-replacement info is cleared on every station, including disabled ones,
                // before the scan dialog opens.
                foreach (var pttpts in TestProgramStations)
                {
                    pttpts.ClearDutInfoFieldReplaceInfos();
                }
                // Only enabled stations are offered for selection in the scan view.
                scanViewModel.Stations = new ObservableCollection<string>(TestProgramStations.Where(t => t.Enabled).Select(t => t.Name));
                scanViewModel.IsShowSelectStation = true;

                scanViewModel.IsStationMode = true;
            }
            bool? result = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_TestProgram_ScanPressureTransmitterView", scanViewModel, this.View, MyWindow);
            if (result.HasValue && result.Value)
            {
                // Walk panels from the end so RemoveAt(i) does not shift the indices still to be
                // visited. A panel is removed at most once, on its first matching scanned device.
                for (int i = isStationMode ? 0 : UUTTestPanels.Count - 1; i >= 0; i--)
                {
                    // In station mode the scan results are handed to each enabled station instead
                    // of replacing panels, and this is done once; the panel
                    // list itself is left untouched.
                    if (isStationMode)
                    {
                        // Because the loop starts at 0 in station mode, this single pass runs even
                        // when there are no panels. Each enabled station receives the first
                        // scanned device carrying its name, and only if it is a
                        // PressureTransmitterStationViewModel.
                        foreach (var station in TestProgramStations)
                        {
                            if (!station.Enabled) continue;
                            var currentStationDevice = scanViewModel.ScanedDeviceList.FirstOrDefault(t => t.StationName == station.Name);
                            if (currentStationDevice != null && station is PressureTransmitterStationViewModel)
                            {
                                (station as PressureTransmitterStationViewModel).SetScanUUTToStation(currentStationDevice);
                            }
                        }
                        break;
                    }
                    PressureTransmitterTestPanelViewModelBase currUUTPanel;
                    currUUTPanel = UUTTestPanels[i] as PressureTransmitterTestPanelViewModelBase;
                    foreach (ScanedDevice scanedDevice in scanViewModel.AvailableList)
                    {
                        try
                        {
                            // A panel matches a scanned device by equal factory number, or by
                            // equal UUTID when both IDs are non-empty. An exception on one device
                            // is swallowed and the next device is tried.
                            if (scanedDevice.UUTInfo.FactoryNo.Equals(currUUTPanel.UUTInfo.FactoryNo)
                                || (!string.IsNullOrEmpty(currUUTPanel.UUTInfo.UUTID) && !string.IsNullOrEmpty(scanedDevice.UUTInfo.UUTID) && scanedDevice.UUTInfo.UUTID.Equals(currUUTPanel.UUTInfo.UUTID)))
                            {
                                UUTTestPanels.RemoveAt(i);
                                break;
                            }
                            else if (currUUTPanel.WorkingMultimeter != null && currUUTPanel.WorkingMultimeter.CurrentCommunicationConfig != null && scanedDevice.CommConfig != null)
                            {
                                // Otherwise the panel matches only when its multimeter and the
                                // device both use the serial port, the port is the same, and
                                // SameArray finds equal Address64 values.
                                if (currUUTPanel.WorkingMultimeter.CurrentCommunicationConfig.CommunicationMode == CommunicationMode.SerialPort && currUUTPanel.WorkingMultimeter.CurrentCommunicationConfig.CommunicationMode == scanedDevice.CommConfig.CommunicationMode)
                                {
                                    if (currUUTPanel.WorkingMultimeter.CurrentCommunicationConfig.SerialPort == scanedDevice.CommConfig.SerialPort)
                                    {
                                        if (SameArray(currUUTPanel.Address64, scanedDevice.CommConfig.Address64))
                                        {
                                            UUTTestPanels.RemoveAt(i);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        catch { }
                    }
                }
                // After stale panels are removed, each available scanned device becomes a new
                // panel, including devices that just replaced a removed one.
                var accuracyTypes = TestConfiguration.Configuration.GetAccuracyTypeList();
                var devices = new List<PressureGaugeInfo>();
                var accuracyTypesNotInConfiguration = new List<AccuracyType>();
                foreach (ScanedDevice device in scanViewModel.AvailableList)
                {
                    if (device.UUTInfo is PressureGaugeInfo)
                    {
                        PressureGaugeInfo gauge = device.UUTInfo as PressureGaugeInfo;
                        // Only gauges whose accuracy is set, known and missing from the
                        // configuration are held back and reported. Gauges with no accuracy or an
                        // unknown type are added as usual.
                        if (gauge.Accuracy != null && !gauge.Accuracy.Type.IsUnknown())
                        {
                            if (!accuracyTypes.Contains(gauge.Accuracy.Type))
                            {
                                if (!accuracyTypesNotInConfiguration.Contains(gauge.Accuracy.Type))
                                    accuracyTypesNotInConfiguration.Add(gauge.Accuracy.Type);
                                devices.Add(gauge);
                                continue;
                            }
                        }
                    }
                    PressureTransmitterTestPanelViewModelBase panel;
                    panel = CreateUUTTestPanel(device.UUTInfo) as PressureTransmitterTestPanelViewModelBase;
                    panel.CommAddress = device.UUTCommAddress;                    
                    // Every new panel takes the comm type selected in the scan view, not a
                    // per-device type.
                    panel.TransmitterCommType = scanViewModel.SelectedInstrumentType;
                    panel.WorkingMultimeter = device.DeviceInfo;
                    panel.DeviceIndex = device.MCSDIndex;
                    panel.ChannelNum = device.MCSDChannelIndex;
                    // A11 panels keep the device's Address64. For other types, existing panels
                    // using the same multimeter ID lose it, so the new panel, which is not yet in
                    // the list, becomes its only user.
                    if (panel.TransmitterCommType == PressureTransmitterCommType.A11)
                    {
                        panel.Address64 = device.CommConfig.Address64;
                    }
                    else 
                    {
                        for (int i = UUTTestPanels.Count - 1; i >= 0; i--)
                        {
                            PressureTransmitterTestPanelViewModelBase uut;
                            uut = UUTTestPanels[i] as PressureTransmitterTestPanelViewModelBase;
                            if (uut.WorkingMultimeter != null && uut.WorkingMultimeter.ID == device.DeviceInfo.ID)
                            {
                                uut.WorkingMultimeter = null;
                            }
                        }
                    }
                    // This only ever sets the TDAP flag to true and never clears a value set by
                    // CreateUUTTestPanel.
                    if (device.UUTInfo.IsTDAPDevice) panel.IsTDAPDevice = true;
                    UUTTestPanels.Add(panel);
                }
                ShowCannotAddingUUTList(accuracyTypes, accuracyTypesNotInConfiguration, devices);
                // When the scan leaves no panels, the first available device's connection is
                // closed and disposed. An empty AvailableList throws here and the exception is
                // swallowed.
                if (UUTTestPanels.Count == 0)
                {
                    try
                    {
                        if (scanViewModel.AvailableList[0].DeviceInfo.CommInstance.Online)
                        {
                            scanViewModel.AvailableList[0].DeviceInfo.CommInstance.Close();
                            scanViewModel.AvailableList[0].DeviceInfo.CommInstance.Dispose();
                        }
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// 使用压力变送器的电信号数据比较标准表主显压力值
        /// 并且使用压力变送器的电信号数据，不需要设置分压器通道
        /// </summary>
        protected override bool NeedToSetMultiplexSwitchChannelWhenCollectData
        {
            get
            {
                // Fieldbus remote comm is the only case that turns off the channel switching
                // during data collection.
                if (EnabledPressureMultiplexSwitch_FieldbusRemoteComm)
                    return false;
                return true;
            }
        }
        /// <summary>
        /// 如果开启使用压力变送器的电信号数据比较标准表主显压力值，则不需要切换高低压档位信号
        /// </summary>
        protected override bool NeedToMultiplexSwitchMode
        {
            get
            {
                // Mirrors the property above: the switch mode is left unchanged only when fieldbus
                // remote comm is enabled.
                if (EnabledPressureMultiplexSwitch_FieldbusRemoteComm)
                    return false;
                return true;
            }
        }
        public override void NewCalibration(bool prompt)
        {
            // Online A11 connections are closed and disposed before the base starts the new
            // calibration. A panel whose multimeter or comm instance is missing throws, and that
            // exception is swallowed for that panel alone.
            if (UUTTestPanels.Count > 0)
            {
                foreach (PressureTransmitterTestPanelViewModelBase tpanel in UUTTestPanels)
                {
                    if (tpanel.TransmitterCommType == PressureTransmitterCommType.A11)
                    {
                        try
                        {
                            if (tpanel.WorkingMultimeter.CommInstance.Online)
                            {
                                tpanel.WorkingMultimeter.CommInstance.Close();
                                tpanel.WorkingMultimeter.CommInstance.Dispose();
                            }
                        }
                        catch
                        { }
                    }
                }
            }
            // The base runs after the cleanup, whether or not any connection was closed.
            base.NewCalibration(prompt);
        }
        #endregion
    }
}
