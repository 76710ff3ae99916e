/*
 * Runs an atmospheric pressure sensor calibration: it prepares test panels, multimeters, an
 * optional pressure multiplex switch and a calibration box, then walks each cycle's set points in
 * ascending and, unless skipped, descending strokes. For each point,
 * CalibratePointsForCurrentCycle sets the controller target and waits until the controller or
 * reference is stable. It then collects readings from multimeters, the switch or manual input,
 * waits until every panel is confirmed, and writes reference and sensor values into each panel's
 * JJG001_2015_TestData. ProgramStatus is the shared state that the UI changes to pause, stop,
 * redo, step back or skip points, and every loop polls it. Separate loops started through
 * ReadUUTLiveData keep refreshing live reference and sensor values on the panels until the run
 * finishes or stops.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Collections.Specialized;
using System.ComponentModel.Composition;
using System.Data;
using System.Text;
using System.Threading;

using Cal2.Core;
using Cal2.Core.Extensions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

using Cal2.Windows.Mvvm;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.DataCenter.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.Controls;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;

using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Business.Base;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Wpf.Modules.UUT.Entities;
using Cal2.Wpf.Modules.BaseData.ViewModels;

using Cal2.MetrologyBase;
using Cal2.MetrologyBase.MeasureValue;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.ViewModels;
using Cal2.Device.Base;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.DataAccess;
using Cal2.Util;

using Cal2.UserPlugin;

using Cal2.Exceptions;

namespace Cal2.Wpf.Modules.AtmosphericPressureSensorTestProgram.ViewModels
{
    /// <summary>
    /// NonShared makes MEF create a separate instance for each import, so each test program keeps
    /// its own run state, panels and devices.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2AtmosphericPressureSensorTestProgram")]
    public class AtmosphericPressureSensorTestProgramViewModel : PressureTestProgramBaseViewModel
    {
        /// <summary>
        /// Starts as the standard view name set in the constructor, and is replaced by the station
        /// view name in InitializeTestProgram when station mode applies; View has no setter, so
        /// only these two places change it.
        /// </summary>
        private string _View;
        /// <summary>
        /// 获取测试程序View名称
        /// </summary>
        public override string View
        {
            get { return _View; }
        }

        /// <summary>
        /// 正在校准的行程
        /// </summary>
        private TestStroke _CurrStroke = TestStroke.Asc;
        /// <summary>
        /// 获取设置正在校准的行程
        /// </summary>
        public TestStroke CurrStroke
        {
            get { return _CurrStroke; }
            // Written at the start of each stroke by CalibratePointsForCurrentCycle and read there
            // to decide which result rows count as already done in the current stroke.
            set { SetPropertyValue(ref _CurrStroke, value, "CurrStroke"); }
        }

        /// <summary>
        /// 获取或设置总校准点个数
        /// </summary>
        private int _PointCount = 0;
        public int PointCount
        {
            get { return _PointCount; }
            set
            {
                // The two step-back and step-forward flags are raised only when the count actually
                // changes, which is when CalibrationProcess loads a profile with a different
                // number of points.
                if (SetPropertyValue(ref _PointCount, value, "PointCount"))
                {
                    RaisePropertyChanged(() => CanCalPreviousPoint);
                    RaisePropertyChanged(() => CanCalNextPoint);
                }
            }
        }

        /// <summary>
        /// 是否能往回重做
        /// </summary>
        private bool _CanCalPreviousPoint = false;
        public override bool CanCalPreviousPoint
        {
            get
            {
                // && binds tighter than ||, so the field is returned when the program is neither
                // Calibrating nor OverPressure, or whenever it is CollectingData; while the
                // controller is moving to a point, the command stays off.
                if (ProgramStatus != TestProgramStatus.Calibrating && ProgramStatus != TestProgramStatus.OverPressure
                    || ProgramStatus == TestProgramStatus.CollectingData)
                {
                    // The point loop writes this field directly at each point: in the ascending
                    // stroke it is true after index 0, and in the descending stroke it is true
                    // below the top index.
                    return _CanCalPreviousPoint;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// 是否能往后重做
        /// </summary>
        private bool _CanCalNextPoint = false;
        public override bool CanCalNextPoint
        {
            get
            {
                if (ProgramStatus != TestProgramStatus.Calibrating && ProgramStatus != TestProgramStatus.OverPressure
                    || ProgramStatus == TestProgramStatus.CollectingData)
                {
                    // Stepping to another point needs at least two points, so a missing profile, a
                    // missing point list or a single point turns the command off whatever the
                    // field says.
                    if (CalibrationProfile == null || CalibrationProfile.Points == null || CalibrationProfile.Points.Count < 2) return false;
                    else return _CanCalNextPoint;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Refreshed at every set point by GetWorkingSolutionDevice; VentTemperatureCalBox reads
        /// it, and while it is null venting requests do nothing and report false.
        /// </summary>
        private ConfigurableDevice _WorkingAneroidBarometerCalibrationBox = null;
        public ConfigurableDevice WorkingAneroidBarometerCalibrationBox
        {
            get { return _WorkingAneroidBarometerCalibrationBox; }
            set { this.SetPropertyValue(ref _WorkingAneroidBarometerCalibrationBox, value, () => WorkingAneroidBarometerCalibrationBox); }
        }

        /// <summary>
        /// 气压测试程序构造函数。
        /// </summary>
        public AtmosphericPressureSensorTestProgramViewModel()
        {
            // Default view; InitializeTestProgram may switch it to the station view before the
            // base initialization reads View.
            _View = "Cal2UI_PressureTestProgram_AtmosphericPressureSensor";
        }

        public override void InitializeTestProgram()
        {

            // With a null TestConfiguration, the ?. chain yields null, and null == false is false,
            // so only a configuration that explicitly uses the non-traditional model under a JJG
            // standard turns on station mode.
            if (TestConfiguration?.UsingTraditionalModel == false && TestConfiguration?.Configuration?.StandardType == IndustryStandardType.JJG)
            {
                IsSupportStation = true;
                StationSetting = new AtmosphericPressureSensorStationModeConfigViewModel(IsGen2Recognizer, this.TestConfiguration);
                _View = "Cal2UI_PressureTestProgram_AtmosphericPressureSensorStationView";
            }

            // The base runs last so that it sees IsSupportStation, StationSetting and the final
            // view name already set.
            base.InitializeTestProgram();
        }

        /// <summary>
        /// 打开数据中心窗口
        /// </summary>
        public override void OpenDataCenter()
        {
            // The data center is opened for the configured UUT type only and is shown as a child
            // of this program's view and window.
            SpecifyUUTDataCenterViewModel dataCenterViewModel = new SpecifyUUTDataCenterViewModel(TestConfiguration.UUTType);

            ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_DataProgram_SpecifyUUTDataCenterView", dataCenterViewModel, this.View, this.MyWindow);
        }

        public override StationSelectionDUTFieldVisibilityState GetDUTFieldVisibility()
        {
            // Fields that carry a global numbering setting (consignation, sample, DUT, factory and
            // both reserve numbers) are shown only when both the display flag and that setting's
            // IsUsing are true; customer, name, manufacturer and model follow the display flag
            // alone.
            return new StationSelectionDUTFieldVisibilityState()
            {
                ConsignationNoVisibility = DUTFiledSetting.Instance.ConsignationNoVisibility && GlobalParam.Instance.ConsignationNoSetting.IsUsing,
                SampleNoVisibility = DUTFiledSetting.Instance.SampleNoVisibility && GlobalParam.Instance.SampleNoSetting.IsUsing,
                DUTNoVisibility = DUTFiledSetting.Instance.DUTNoVisibility && GlobalParam.Instance.DUTNoSetting.IsUsing,
                CustomerVisibility = DUTFiledSetting.Instance.CustomerVisibility,
                DUTNameVisibility = DUTFiledSetting.Instance.DUTNameVisibility,
                FactoryNoVisibility = DUTFiledSetting.Instance.FactoryNoVisibility && GlobalParam.Instance.FactoryNoSetting.IsUsing,
                ManufacturerVisibility = DUTFiledSetting.Instance.ManufacturerVisibility,
                DUTModelVisibility = DUTFiledSetting.Instance.DUTModelVisibility,
                ReserveNoOneVisibility = DUTFiledSetting.Instance.ReserveNoOneVisibility && GlobalParam.Instance.ReserveNoOneSetting.IsUsing,
                ReserveNoTwoVisibility = DUTFiledSetting.Instance.ReserveNoTwoVisibility && GlobalParam.Instance.ReserveNoTwoSetting.IsUsing,
            };
        }
        /// <summary>
        /// 当业务类型发生改变  id 为 BusinessType
        /// </summary>
        /// <param name="param"></param>
        protected override void OnBusinessTypeChecked(Object param)
        {
            // A parameter that is not a BusinessType is ignored, and nothing is stored for it.
            if (param is BusinessType)
            {
                BusinessType type = (BusinessType)param;
                this.BusinessType = type;

                // The chosen type's TypeID is saved as text in
                // DigitalBarometerCalibrationConfig.ini under the calibration config path, so the
                // selection is kept in that file.
                INIFile.WriteINIValue(Path.Combine(Cal2FileSystem.Instance.CalibrationConfigPath, "DigitalBarometerCalibrationConfig.ini"), "BusinessType", "Type", this.BusinessType.TypeID.ToString());
            }
        }

        protected override PressureStationModeConfigBaseViewModel CreatePressureStationModeConfigVm()
        {
            // Station mode configuration for this program is the same type that
            // InitializeTestProgram creates for StationSetting.
            return new AtmosphericPressureSensorStationModeConfigViewModel(IsGen2Recognizer, this.TestConfiguration);
        }

        protected override PressureTestProgramStationViewModel CreateStation(AutoReaderViewModel autoReader)
        {
            // A station is built with or without an auto reader; the two constructors differ only
            // in whether the reader is passed.
            if (autoReader == null)
            {
                return new AtmosphericPressureSensorStationViewModel(this);
            }
            else
            {
                return new AtmosphericPressureSensorStationViewModel(this, autoReader);
            }
        }

        /// <summary>
        /// 初始化测试程序站
        /// </summary>
        /// <param name="station"></param>
        protected override void InitialTestProgramStation(PressureTestProgramStationViewModel station, int stationNumber, bool isReload = false)
        {
            // The base sets the station up first; the rest only binds the station to a multiplex
            // switch channel when the configuration lists one for this panel.
            base.InitialTestProgramStation(station, stationNumber, isReload);

            if (TestConfiguration.StationChannelConfigsForMultiChannelSwitch != null)
            {
                // Channel configs are matched to the station by panel name; if no name matches,
                // the station keeps whatever the base set.
                var config = this.TestConfiguration.StationChannelConfigsForMultiChannelSwitch.FirstOrDefault(m => m.StationName == station.UUTPanel.PanelName);
                if (config != null)
                {
                    // The switch list is rebuilt on each matching station, holding only the
                    // working switch, with its host device index forced to 1.
                    this.AllPressureMultiplexSwitchs = new List<ConfigurableDevice>();
                    this.WorkingPressureMultiplexSwitch.CurrentCommunicationConfig.HostDeviceIndex = 1;
                    this.AllPressureMultiplexSwitchs.Add(this.WorkingPressureMultiplexSwitch);

                    // Requires the switch's CommInstance to implement
                    // IPressureSwitchOfChannelCount; the channel list comes from that interface.
                    List<DataAcquisitionChannelInfo> cs = (this.WorkingPressureMultiplexSwitch.CommInstance as IPressureSwitchOfChannelCount).Channels;
                    // A channel matches only when its number, its board number and its description
                    // all equal the configured values; the first match is used.
                    DataAcquisitionChannelInfo cs2 = cs.Where(t =>
                    {
                        return t.ChannelNumber == config.ChannelNum &&
                               t.BoardInfo.BoardNumber.Value == config.BoardNum &&
                               t.Description == config.ChannelName;
                    }).FirstOrDefault();
                    if (cs2 != null)
                    {
                        // The panel takes its device index, board, channel number and name from
                        // the config, and its device index selector is hidden because the channel
                        // is fixed by configuration.
                        station.UUTPanel.IsShowDeviceIndex = false;
                        station.UUTPanel.DeviceIndex = config.DeviceIndex;
                        station.UUTPanel.BoardNum = config.BoardNum;
                        station.UUTPanel.ChannelNum = config.ChannelNum;
                        station.UUTPanel.ChannelName = config.ChannelName;

                        // Binding the channel to the panel's UUT info lets the switch know which
                        // sensor sits on that channel.
                        cs2.Instrument = station.UUTPanel.UUTInfo;
                    }
                }
            }
        }

        /// <summary>
        /// 批量创建新的被试
        /// </summary>
        protected override void BatchNewUUT()
        {
            // The UUTs entered in the add dialog are handed to ProcessAddingUUTList only when the
            // dialog returns true; a false or null result adds nothing, and any exception goes to
            // ExceptionHelper instead of propagating.
            try
            {
                AddUUTViewModel viewModel = new AddUUTViewModel(this.TestConfiguration);
            
                bool? result = this._uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", viewModel);
                if (result.HasValue && result.Value)
                {
                    ProcessAddingUUTList(viewModel.UUTList);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Same flow as the parameterless overload, but the dialog is seeded with the given UUT
        /// list instead of the test configuration.
        /// </summary>
        protected override void BatchNewUUT(ObservableCollection<Cal2.DomainModel.UUT> uutList)
        {
            try
            {
                AddUUTViewModel viewModel = new AddUUTViewModel(uutList);

                bool? result = this._uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", viewModel);
                if (result.HasValue && result.Value)
                {
                    ProcessAddingUUTList(viewModel.UUTList);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// The dialog is seeded with the plugin's UUT list and unique numbers, with the third flag
        /// set to true; accepted entries follow the same path as a manual batch add.
        /// </summary>
        protected override void UserPluginDUTInfoSupplement(UUTResponseMsg uutMsg)
        {
            try
            {
                AddUUTViewModel viewModel = new AddUUTViewModel(uutMsg.UUTList, uutMsg.UniqueNoList, true);

                bool? result = this._uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", viewModel);
                if (result.HasValue && result.Value)
                {
                    ProcessAddingUUTList(viewModel.UUTList);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 添加新UUT
        /// </summary>
        public override bool AddUUT(Cal2.DomainModel.UUT uut)
        {
            // The edit dialog receives AddUUTPanel as its refresh callback and is locked to adding
            // with a fixed UUT type; only a confirmed dialog adds panels here and returns true.
            RefreshUUTHandler refreshPanelHandler = new RefreshUUTHandler(this.AddUUTPanel);
            EditUUTViewModel addUUTViewModel = new EditUUTViewModel(uut, refreshPanelHandler, this.TestConfiguration.Configuration, false)
            {
                Title = LanguageHelper.Instance.GetString("LANG_UUT_NEWUUT"),
                IsShowOnlyAddBtn = true,
                IsTestProgramEntry = true,
                IsEnableEditUUTType = false
            };

            bool? result = ModuleManager.Instance.ShowView(_uiVisualizer, "EditUUTView", addUUTViewModel, this.View, this.MyWindow);

            if (result.HasValue && result.Value)
            {
                //测试中心对经分辨率的判断
                if (!addUUTViewModel.UUT.Resolution.HasValue) ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_RESOULATIONISNULL"));

                // A missing resolution only raises a warning and the UUT is still added; in batch
                // mode every UUT in BatchUUTList gets its own panel, and an empty or null batch
                // adds none.
                if (!addUUTViewModel.IsBatchMode)
                {
                    this.AddUUTPanel(addUUTViewModel.UUT);
                }
                else
                {
                    if (addUUTViewModel.BatchUUTList != null && addUUTViewModel.BatchUUTList.Count > 0)
                    {
                        foreach (Cal2.DomainModel.UUT u in addUUTViewModel.BatchUUTList)
                        {
                            this.AddUUTPanel(u);
                        }
                    }
                }
                return true;
            }
            return false;
        }

        public override void InitializeUUTTestPanel()
        {
            // Multimeters are assigned after the base builds the panels, so newly created panels
            // can get a free meter.
            base.InitializeUUTTestPanel();
            this.SetUUTMultimeters();
        }

        /// <summary>
        /// 创建被试测试面板。
        /// </summary>
        public override UUTTestPanelViewModelBase CreateUUTTestPanel(UUTBaseInfo uutInfo)
        {
            // Returns the panel without adding it to UUTTestPanels; AddUUTPanel is the variant
            // that also adds it.
            AtmosphericPressureSensorTestPanelViewModel testPanel = new AtmosphericPressureSensorTestPanelViewModel(uutInfo, this.TestConfiguration, this);
            
            return testPanel;
        }

        protected override void AddUUTPanel(UUTBaseInfo uut)
        {
            AtmosphericPressureSensorTestPanelViewModel testPanel = new AtmosphericPressureSensorTestPanelViewModel(uut, this.TestConfiguration, this);
            // Adding to UUTTestPanels fires UUTTestPanels_CollectionChanged, which the base and
            // the override below react to.
            this.UUTTestPanels.Add(testPanel);
        }

        public override void SetUUTMultimeters()
        {
            // With no multimeters configured, every panel keeps whatever meter it had, which may
            // be none.
            if (AllMultimeters == null || AllMultimeters.Count == 0) return;

            for (int i = 0; i < UUTTestPanels.Count; i++)
            {
                // Panels that already have a meter keep it, so calling this again only fills gaps.
                if ((UUTTestPanels[i] as AtmosphericPressureSensorTestPanelViewModel).WorkingMultimeter != null)
                {
                    continue;
                }

                AtmosphericPressureSensorInfo uutInfo = UUTTestPanels[i].UUTInfo as AtmosphericPressureSensorInfo;

                // Behind a multiplex switch every panel shares the first multimeter, because the
                // switch routes each sensor to the same meter in turn.
                if (EnabledPressureMultiplexSwitch || IsShowPressureMultiplexSwitchPanel)
                {
                    (UUTTestPanels[i] as AtmosphericPressureSensorTestPanelViewModel).WorkingMultimeter = AllMultimeters[0];
                }
                else if ((UUTTestPanels[i] as AtmosphericPressureSensorTestPanelViewModel).IsElectricSignalData)
                {
                    // Electric-signal panels take the first meter that no panel uses yet, matched
                    // on ID and InnerConfigID. For example, with meters M1, M2, M3 and panel A
                    // already on M1, panel B gets M2 and panel C gets M3; a fourth electric panel
                    // gets none, and non-electric panels get none.
                    foreach (ConfigurableDevice multimeter in AllMultimeters)
                    {
                        //已被占用过的万用表不再赋值
                        if (UUTTestPanels.FirstOrDefault(t => (t as AtmosphericPressureSensorTestPanelViewModel).WorkingMultimeter != null && (t as AtmosphericPressureSensorTestPanelViewModel).WorkingMultimeter.ID == multimeter.ID && (t as AtmosphericPressureSensorTestPanelViewModel).WorkingMultimeter.InnerConfigID == multimeter.InnerConfigID) != null)
                        {
                            continue;
                        }

                        (UUTTestPanels[i] as AtmosphericPressureSensorTestPanelViewModel).WorkingMultimeter = multimeter;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 初始化被试测试数据采集设备
        /// </summary>
        protected override bool InitializeUUTReadingDevice()
        {
            try
            {
                // A parallel collector reads every panel itself, so all panels are marked valid
                // and no multimeter set-up is done.
                if (EnabledParallelCollector)
                {
                    foreach (UUTTestPanelViewModelBase item in UUTTestPanels)
                    {
                        AtmosphericPressureSensorTestPanelViewModel testPanelViewModel = item as AtmosphericPressureSensorTestPanelViewModel;
                        testPanelViewModel.IsValidMultimeter = true;
                    }
                    return true;
                }

                // Indexing the first panel means an empty panel list throws, is logged by the
                // catch below, and makes the method return false.
                ConfigurableDevice workingMultimeter = (UUTTestPanels[0] as AtmosphericPressureSensorTestPanelViewModel).WorkingMultimeter;

                //根据UUT的输出信号和万用表的测量功能对应,切换万用表的测量功能
                foreach (UUTTestPanelViewModelBase item in UUTTestPanels)
                {
                    AtmosphericPressureSensorTestPanelViewModel testPanelViewModel = item as AtmosphericPressureSensorTestPanelViewModel;

                    // Each panel starts invalid with no prompt; it becomes valid only if its meter
                    // passes the checks below.
                    testPanelViewModel.NoSupportMultimeterPrompt = "";
                    testPanelViewModel.IsValidMultimeter = false;

                    // Only a real, non-virtual multimeter is checked; a missing or virtual one
                    // leaves the panel invalid with the not-supported prompt.
                    if (testPanelViewModel.WorkingMultimeter != null && testPanelViewModel.WorkingMultimeter.CommInstance != null && testPanelViewModel.WorkingMultimeter.CommInstance.IsVirtualed == false)
                    {
                        AtmosphericPressureSensorInfo uutInfo = item.UUTInfo as AtmosphericPressureSensorInfo;

                        IMultimeter multimeter = testPanelViewModel.WorkingMultimeter.CommInstance as IMultimeter;

                        DeviceInitializationArgument deviceInitializationArgument = new DeviceInitializationArgument();

                        // The UUT's own range is used while adjusting or when no profile is
                        // loaded; otherwise the profile range is used, so the meter is checked
                        // against the range actually being calibrated.
                        if (IsStartAdjustment || CalibrationProfile == null)
                        {
                            deviceInitializationArgument.UUTPressureRange = uutInfo.Range;
                        }
                        else
                        {
                            deviceInitializationArgument.UUTPressureRange = CalibrationProfile.Range;
                        }

                        deviceInitializationArgument.UUTType = TestConfiguration.UUTType;

                        deviceInitializationArgument.InterfaceTypes = new List<Type>() { typeof(IMultimeter) };
                        deviceInitializationArgument.WorkMode = Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.WorkMode;

                        // The meter decides whether it can serve this UUT type, range and work
                        // mode; the result becomes the panel's validity.
                        testPanelViewModel.IsValidMultimeter = multimeter.IsMeetTestRequirements(deviceInitializationArgument);

                        if (this.EnabledPressureMultiplexSwitch)
                        {
                            // With the multiplex switch on, a panel without an assigned channel
                            // (channel number 0) cannot be read and is marked invalid.
                            testPanelViewModel.IsValidMultimeter = testPanelViewModel.IsValidMultimeter && testPanelViewModel.ChannelNum != 0;
                        }

                        if (testPanelViewModel.IsValidMultimeter == false)
                        {
                            testPanelViewModel.NoSupportMultimeterPrompt = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NOSUPPORTAUTOREADING");
                        }
                        else
                        {
                            // Test mode skips all hardware set-up, so valid panels stay valid
                            // without setting gears or locking keyboards.
                            if (SystemTestDevice.IsTestMode == false)
                            {
                                // Without a switch serving several UUTs, each electric-signal
                                // panel sets its own meter's gear; non-electric panels are marked
                                // invalid because a multimeter cannot read them.
                                if (!EnabledPressureMultiplexSwitch_MoreThenOneUUT)
                                {
                                    if (uutInfo.IsElectricSignalData)
                                    {
                                        // The gear is derived from the unit of the UUT's output
                                        // signal, so the meter measures the same kind of signal
                                        // that the sensor outputs.
                                        bool succeed = false;

                                        //万用表设置量程与uuT量程匹配
                                        succeed = multimeter.SetMeasureGear(MeasuringGearBase.ParseByUnit(uutInfo.OutputSignal.Unit));

                                        //自定义扫描的消息弹窗
                                        if (!succeed)
                                        {
                                            testPanelViewModel.NoSupportMultimeterPrompt = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SETMEASUREMENTTYPEFAILED");

                                            // The error box is shown through the dispatcher, and
                                            // returning false stops initialization; panels after
                                            // this one are not checked.
                                            DispatcherBeginInvoke(new Action(() =>
                                            {
                                                ACalMessageBox.ShowError(testPanelViewModel.NoSupportMultimeterPrompt);
                                            }));
                                            return false;
                                        }
                                    }
                                    else
                                    {
                                        testPanelViewModel.IsValidMultimeter = false;
                                        testPanelViewModel.NoSupportMultimeterPrompt = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NOSUPPORTAUTOREADING");
                                    }
                                }
                                else
                                {
                                    // When the switch serves several UUTs, the gear is set later
                                    // on the switch itself, so here only non-electric panels are
                                    // rejected.
                                    if (!uutInfo.IsElectricSignalData)
                                    {
                                        testPanelViewModel.IsValidMultimeter = false;
                                        testPanelViewModel.NoSupportMultimeterPrompt = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NOSUPPORTAUTOREADING");
                                    }
                                }

                                // The keyboard of every meter that reaches this point is locked,
                                // whether or not the panel stayed valid.
                                multimeter.LockKeyboard(true);
                            }
                        }
                    }
                    else
                    {
                        // Any panel without a real multimeter gets the not-supported prompt and
                        // stays invalid, so its readings are entered by hand.
                        testPanelViewModel.NoSupportMultimeterPrompt = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NOSUPPORTAUTOREADING");
                    }
                }

                // Some switches set the measuring gear per channel; they get a list built from
                // each electric-signal panel's channel, board and the gear parsed from its output
                // unit.
                if (WorkingPressureMultiplexSwitch?.CommInstance is IMultiSwitchOfMeasuringGear
                    && (WorkingPressureMultiplexSwitch?.CommInstance as IMultiSwitchOfMeasuringGear).IsNeedSetMeasuringGear)
                {
                    List<MeasuringGearConfig> measuringGearConfigList = new List<MeasuringGearConfig>();

                    foreach (UUTTestPanelViewModelBase testPanel in UUTTestPanels)
                    {
                        AtmosphericPressureSensorInfo uutInfo = testPanel.UUTInfo as AtmosphericPressureSensorInfo;

                        if (uutInfo.IsElectricSignalData)
                        {
                            MeasuringGearConfig measuringGearConfig = new MeasuringGearConfig();
                            measuringGearConfig.ChannelNum = testPanel.ChannelNum;
                            measuringGearConfig.BoardNum = testPanel.BoardNum;
                            measuringGearConfig.MeasuringGear = MeasuringGearBase.ParseByUnit(uutInfo.OutputSignal.Unit);
                            measuringGearConfigList.Add(measuringGearConfig);
                            measuringGearConfigList.Add(measuringGearConfig);
                        }
                    }

                    // A failed gear set shows an error through the dispatcher and fails
                    // initialization.
                    bool result = (WorkingPressureMultiplexSwitch?.CommInstance as IMultiSwitchOfMeasuringGear).SetMeasuringGear(measuringGearConfigList);
                    if (!result)
                    {
                        DispatcherBeginInvoke(new Action(() =>
                        {
                            ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SETMEASUREMENTTYPEFAILED"));
                        }));
                        return false;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                // Any other error is logged and reported as a failed initialization.
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }

        /// <summary>
        /// 校准流程
        /// </summary>
        public override void CalibrationProcess()
        {
            try
            {
                // The status is set first so that the CanCal commands and the live-read loops see
                // a running calibration.
                ProgramStatus = TestProgramStatus.Calibrating;
                IsOpenCycleStabilityDataPanel = false;

                PressureCalibrationProfile pgCalibrationProfile = CalibrationProfile;

                // The cycle count and point count come from the profile; setting PointCount
                // refreshes the step commands.
                CycleCount = CalibrationProfile.Cycles;
                PointCount = CalibrationProfile.Points.Count;

                // Stability checking turns on for the run if any panel's test data asks for it: it
                // is reset here and then ORed over all panels.
                pgCalibrationProfile.IsCheckStability = false;

                // Runs before the cycles so that, in station mode, panels that check stability are
                // pre-filled before their timers start.
                AutoEnterCalibrationDataLastTime();

                for (int i = 0; i < UUTTestPanels.Count; i++)
                {
                    JJG001_2015_TestData testData = UUTTestPanels[i].UUTTestData as JJG001_2015_TestData;
                    // Every panel is cast to JJG001_2015_TestData; its test timer starts here,
                    // before the first point.
                    testData.InitializeTestTimer();

                    pgCalibrationProfile.IsCheckStability = pgCalibrationProfile.IsCheckStability || testData.IsCheckStability;
                }

                //设置温度箱 通风状态
                VentTemperatureCalBox(false);

                //循环轮次
                for (int i = 0; i < CycleCount; i++)
                {
                    // Pause and stop are checked before and after each cycle; a stop returns early
                    // and skips the finish dates, the Finished status and the closing vent.
                    if (ProgramStatus == TestProgramStatus.Pausing)
                    {
                        SetPauseStatus();
                    }
                    if (ProgramStatus == TestProgramStatus.Stopping) return;

                    // CycleIndex is 1-based, e.g. the third pass has CycleIndex 3, and
                    // GetRoundTripSetPointData subtracts 1 to pick the result column.
                    CycleIndex = i + 1;
                    PointIndex = -1;

                    // Each cycle covers every profile point, from index 0 to Count - 1.
                    CalibratePointsForCurrentCycle(0, pgCalibrationProfile.Points.Count - 1);
                    if (ProgramStatus == TestProgramStatus.Pausing)
                    {
                        SetPauseStatus();
                    }
                    if (ProgramStatus == TestProgramStatus.Stopping) return;
                }

                // Only when stability is checked and some panel still lacks a latest-cycle average
                // error does the program wait for the operator to enter it.
                if (pgCalibrationProfile.IsCheckStability && GetIsExistGaugeNeedCheckStability())
                {
                    this.IsOpenDataInputPanel = false;
                    this.IsOpenCycleStabilityDataPanel = true;
                    // Waits for the operator to confirm last-cycle stability data, which closes
                    // the panel; Pausing holds the wait until the run resumes.
                    while (true)
                    {
                        if (ProgramStatus == TestProgramStatus.Stopping) return;
                        if (ProgramStatus == TestProgramStatus.Pausing)
                        {
                            SetPauseStatus();
                            continue;
                        }
                        DispatcherSleeper.Sleep(0.1);
                        if (IsOpenCycleStabilityDataPanel == false) break;
                    }
                }

                for (int i = 0; i < UUTTestPanels.Count; i++)
                {
                    // Every panel gets the same finish time once all cycles and the stability
                    // entry are done.
                    UUTTestPanels[i].UUTTestData.FinishTestDate = DateTime.Now;
                }

                // Setting Finished ends the live-read loops, which return on this status; the
                // calibration box is then told to vent.
                ProgramStatus = TestProgramStatus.Finished;

                //关闭温度箱 通风状态
                VentTemperatureCalBox(true);
            }
            catch (UserException)
            {
            }
            catch (Exception ex)
            {
                // Errors after a finish or stop are expected when devices are released and are not
                // logged; UserException is swallowed above without logging.
                if (ProgramStatus != TestProgramStatus.Finished && ProgramStatus != TestProgramStatus.Stopped && ProgramStatus != TestProgramStatus.Stopping)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
            }
        }

        /// <summary>
        /// 顺检某循环->倒检某循环-> 顺检某循环->倒检某循环 以此类推
        /// </summary>
        private void CalibratePointsForCurrentCycle(int startPointIndex, int endpointIndex)
        {
            // Runs one cycle over the points between the two indexes; the status checks here let a
            // pause or stop raised between cycles take effect before any device moves.
            if (ProgramStatus == TestProgramStatus.Pausing)
            {
                SetPauseStatus();
            }
            if (ProgramStatus == TestProgramStatus.Stopping) return;

            PressureCalibrationProfile pgCalibrationProfile = CalibrationProfile;

            // When GetPoints returns null the cycle ends at once with no data written.
            ObservableCollection<CalibrationPointInfo> points = pgCalibrationProfile.GetPoints(startPointIndex, endpointIndex);
            if (points == null)
            {
                return;
            }

            TestStroke[] strokes = null;
            //对不同压力种类取不一样的测试方向！单向压力测试设定为升压降压都为升压
            if (pgCalibrationProfile.DivisionMethod == CalibrationPointDivisionMethod.OneWay)
            {
                // A one-element array holds the default TestStroke value, so one-way profiles run
                // a single stroke.
                strokes = new TestStroke[1];
            }
            else
            {
                //将影响到 CalibrationPointDivisionMethod枚举添加项的顺序
                strokes = new TestStroke[] { TestStroke.Asc, TestStroke.Desc };
            }

            //两个方向 升压--负压力--调回0、降压--负压力
            for (int i = 0; i < strokes.Length; i++)
            {
                // CurrStroke is published before the first point of each stroke so the UI and the
                // completed-row flags follow the stroke direction.
                TestStroke stroke = strokes[i];

                this.CurrStroke = stroke;

                // j counts visits from 1 to points.Count, and pointIndex is the cursor: it starts
                // at -1 for ascending or at Count for descending, so the first step lands on index
                // 0 or Count - 1.
                int j = 0;
                int pointIndex = -1;
                if (stroke == TestStroke.Desc)
                {
                    pointIndex = points.Count;
                }

                // Navigation below moves pointIndex and j together, so a step back or a redo
                // revisits points without ending the loop early.
                while ((++j) <= points.Count)//遍历所有点
                {
                    if (stroke == TestStroke.Asc)
                    {
                        // Ascending with 5 points: the cursor runs 0 to 4; stepping back is
                        // allowed from index 1 onward, and stepping forward is allowed at every
                        // index.
                        pointIndex++;
                        _CanCalPreviousPoint = pointIndex > 0;
                        _CanCalNextPoint = pointIndex < points.Count;
                    }
                    else
                    {
                        // When descending readings are taken to equal ascending ones, the whole
                        // descending stroke is skipped; the ascending code has already copied its
                        // values into the Desc fields.
                        if (DefaultDescEqualAsc) break;
                        pointIndex--;
                        _CanCalPreviousPoint = pointIndex < points.Count - 1;
                        _CanCalNextPoint = pointIndex >= 0;
                    }

                    // The cursor is turned into a profile index: with start 2 and end 6 the cursor
                    // 0 maps to 2, and with start 6 and end 2 it maps to 6. CalibrationProcess
                    // passes 0 and Count - 1, so PointIndex equals the cursor.
                    PointIndex = startPointIndex > endpointIndex ? (startPointIndex - pointIndex) : (pointIndex + startPointIndex);

                    //一个循环降压平均读数误差相同时 采集直接复制升压
                    //第二次进行降压时 并且 没有超压点 并且 不是上下点重检
                    if (stroke == TestStroke.Desc && j == 1 && (!pgCalibrationProfile.IsOverPressure || points[pointIndex].SetPoint < 0) &&
                        this.ProgramStatus != TestProgramStatus.CalPreviousPoint)
                    {
                        // The first descending point (the top of the range) is not measured again:
                        // the ascending reference, EMF and UUT values are copied into the Desc
                        // fields, unless the profile uses overpressure on a non-negative point or
                        // the operator is stepping back.
                        for (int z = 0; z < UUTTestPanels.Count; z++)
                        {
                            RoundTripAtmosphericPressureSensorSetPointData spg = GetRoundTripSetPointData(UUTTestPanels[z].UUTTestData, PointIndex);
                            spg.DescRefValue = spg.AscRefValue;
                            spg.DescRefValueString = spg.AscRefValueString;
                            spg.DescRefEMF = spg.AscRefEMF;
                            spg.DescUUTValue = spg.AscUUTValue;
                            spg.AssignmentData();
                            spg.FinishTestDate = DateTime.Now;
                        }
                    }
                    else
                    {
                        #region 非控制器操作

                        //只用来传递UUT 测试设备的环境
                        if (!CalibrationProfile.IsReferenceJudgeStable)
                        {
                            // This region decides whether the manual data input panel can be
                            // closed because readings will arrive automatically: from a real
                            // controller, from a real reference when every panel's meter is valid,
                            // or from the multiplex switch panel.
                            if (WorkingPressureController != null && WorkingPressureController.CommInstance != null && WorkingPressureController.CommInstance.IsVirtualed == false)
                            {
                                this.IsOpenDataInputPanel = false;
                            }
                            //没有调压器有四（五）等表
                            else if (WorkingReference != null && WorkingReference.CommInstance != null && WorkingReference.CommInstance.IsVirtualed == false)
                            {
                                bool multimeterIsRight = true;
                                for (int uutTestPanelIndex = 0; uutTestPanelIndex < UUTTestPanels.Count; uutTestPanelIndex++)
                                {
                                    AtmosphericPressureSensorTestPanelViewModel uutTestPanel = UUTTestPanels[uutTestPanelIndex] as AtmosphericPressureSensorTestPanelViewModel;
                                    if (!uutTestPanel.IsValidMultimeter)
                                    {
                                        multimeterIsRight = false;
                                        break;
                                    }
                                }
                                if (multimeterIsRight) this.IsOpenDataInputPanel = false;
                            }
                            else if (this.IsShowPressureMultiplexSwitchPanel)
                                this.IsOpenDataInputPanel = false;
                        }
                        else
                        {
                            // When stability is judged by the reference, only a real reference is
                            // enough to close the manual input panel.
                            if (WorkingReference != null && WorkingReference.CommInstance != null && WorkingReference.CommInstance.IsVirtualed == false)
                            {
                                this.IsOpenDataInputPanel = false;
                            }
                        }
                        #endregion

                        //是否达到稳定状态
                        PressureControllerControlState = false;
                        // Both states are cleared before the new point so that the wait loops
                        // below measure stability from scratch.
                        PressureControllerStableState = false;

                        if (ProgramStatus == TestProgramStatus.Pausing)
                        {
                            SetPauseStatus();
                        }
                        if (ProgramStatus == TestProgramStatus.Stopping) return;

                        // Resetting to Calibrating clears any redo, step-back or next-point
                        // request, which has already been acted on by moving the cursor.
                        ProgramStatus = TestProgramStatus.Calibrating;

                        CurrentSetPoint = points[pointIndex];

                        // The manual control target follows the set point plus the configured
                        // offset, e.g. set point 800 with offset 2 gives 802.
                        ManualControlPressureValue = CurrentSetPoint.SetPoint + ManualControlPressureDiff;

                        IsShowManualControlPressurePanel = false;

                        this.testPointCount = 0;

                        for (int testPanelIndex = 0; testPanelIndex < UUTTestPanels.Count; testPanelIndex++)
                        {
                            AtmosphericPressureSensorTestPanelViewModel testPanel = UUTTestPanels[testPanelIndex] as AtmosphericPressureSensorTestPanelViewModel;
                            AtmosphericPressureSensorInfo uutInfo = testPanel.UUTInfo as AtmosphericPressureSensorInfo;

                            // Panels without a valid meter are pre-filled with nominal values: the
                            // set point converted to EMF for electric sensors, or the set point
                            // itself in its own unit otherwise.
                            testPanel.IsConfirmUUTValue = false;
                            if (testPanel.IsValidMultimeter == false)
                            {
                                if (uutInfo.IsElectricSignalData)
                                {
                                    testPanel.UUTValue = uutInfo.PressureToEMF(CurrentSetPoint.SetPoint);
                                    testPanel.UUTValueString = testPanel.UUTValue.ToString();
                                    testPanel.UUTUnitString = uutInfo.OutputSignal.Unit;
                                }
                                else
                                {
                                    testPanel.UUTValue = CurrentSetPoint.SetPoint;
                                    testPanel.UUTValueString = testPanel.UUTValue.ToString();
                                    testPanel.UUTUnitString = CurrentSetPoint.Unit;
                                }
                            }
                        }

                        //遍历被测表
                        for (int testPanelIndex = 0; testPanelIndex < UUTTestPanels.Count; testPanelIndex++)
                        {
                            JJG001_2015_TestData testData = UUTTestPanels[testPanelIndex].UUTTestData as JJG001_2015_TestData;
                            if (testData != null)
                            {
                                // Only the current row is marked as calibrating; with 5 points and
                                // PointIndex 2, rows 0 and 1 count as done in an ascending stroke,
                                // and rows 3 and 4 in a descending one.
                                for (int testResultIndex = 0; testResultIndex < testData.SetPointResult.Count; testResultIndex++)
                                {
                                    if (testResultIndex == PointIndex)
                                        testData.SetPointResult[testResultIndex].IsCalibrating = true;
                                    else
                                        testData.SetPointResult[testResultIndex].IsCalibrating = false;

                                    if (CurrStroke == TestStroke.Asc)
                                    {
                                        if (testResultIndex < PointIndex)
                                            testData.SetPointResult[testResultIndex].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = true;
                                        else
                                            testData.SetPointResult[testResultIndex].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = false;
                                    }
                                    else if (CurrStroke == TestStroke.Desc)
                                    {
                                        if (testResultIndex > PointIndex)
                                            testData.SetPointResult[testResultIndex].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = true;
                                        else
                                            testData.SetPointResult[testResultIndex].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = false;
                                    }
                                    else
                                    {
                                        testData.SetPointResult[testResultIndex].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = false;
                                    }
                                }
                                UUTTestPanels[testPanelIndex].UUTTestData = testData;
                            }
                            // The panel shows this point's result for the current cycle; the start
                            // time is stamped only in the ascending stroke and the finish time
                            // cleared, so a descending visit keeps the ascending start time.
                            UUTTestPanels[testPanelIndex].SelectedPressureSetPointData = GetRoundTripSetPointData(testData, PointIndex);
                            if (stroke == TestStroke.Asc)
                            {
                                UUTTestPanels[testPanelIndex].SelectedPressureSetPointData.StartTestDate = DateTime.Now;
                                UUTTestPanels[testPanelIndex].SelectedPressureSetPointData.FinishTestDate = null;
                            }
                        }

                        // Devices are looked up again for every point, which also refreshes the
                        // calibration box and, for a virtual controller, forces its stable state.
                        GetWorkingSolutionDevice(CurrentSetPoint);
                        //虚拟参考时 即调压器为自动输出的
                        if (WorkingReference != null && WorkingReference.CommInstance != null && WorkingReference.CommInstance.IsVirtualed == true)
                        {
                            // With a virtual reference there is no measured pressure, so the
                            // nominal set point is taken as the reference reading.
                            RealReferencePressure = new Pressure(CurrentSetPoint.SetPoint, CurrentSetPoint.Unit);
                        }

                        //处理正在等待,取消校准，暂停校准和跳到下一点检定等状态
                        if (ProgramStatus == TestProgramStatus.Pausing)
                        {
                            // Pause here steps the cursor and j back one so the same point is
                            // visited again on the next pass.
                            if (stroke == TestStroke.Asc) pointIndex--; else pointIndex++;
                            // Pause steps back: the cursor and j are moved back one, and the next
                            // pass's ++j and cursor step land on the same point again, e.g. cursor
                            // 3 becomes 2 and then 3.
                            j--; continue;
                        }
                        if (ProgramStatus == TestProgramStatus.Stopping) return;

                        //设置采集参考点位的压力
                        if (WorkingPressureController != null && WorkingPressureController.CommInstance.IsVirtualed == false)
                        {
                            // The target is built in the profile range's unit, so the controller
                            // gets the set point in the unit the profile was written in.
                            Pressure setPoint = new Pressure(this.CurrentSetPoint.SetPoint, this.CalibrationProfile.Range.Unit.Name);

                            IPressureController pressureController = WorkingPressureController.CommInstance as IPressureController;

                            try
                            {
                                // Only BeyondSetPointRange is handled here; any other controller
                                // exception is thrown again and ends the run through
                                // CalibrationProcess's catch.
                                SetTargetPressure(setPoint);
                            }
                            catch (PressureControllerSetPressureException ex)
                            {
                                //有可能设置的值会引起压力控制器的不稳定，询问是否跳过校准此点
                                if (ex.ExceptionType == PressureControllerSetPressureException.ControlExceptionType.BeyondSetPointRange)
                                {
                                    MessageBoxResult result = MessageBoxResult.None;
                                    this.DispatcherInvoke(new Action(() =>
                                    {
                                        string title = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SETPOINTFLOWOUTSKIP");
                                        result = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), title);
                                    }));
                                    // Yes skips this point without writing data; No returns, which
                                    // ends only the current cycle, since CalibrationProcess then
                                    // goes on to the next cycle unless stopping.
                                    if (result == MessageBoxResult.Yes) { continue; }
                                    else { return; }
                                }
                                else throw ex;
                            }

                            // After a one-second wait the controller's live data is read once, and
                            // its pressure is converted to the profile range unit so later
                            // comparisons use one unit.
                            Thread.Sleep(1000);

                            PressureControllerMeasureValue controllerValue = pressureController.GetPressureControllerLiveData();
                            controllerValue.CurrentPressure = new Pressure(UnitConverter.TransferUnit(controllerValue.CurrentPressure.P, controllerValue.CurrentPressure.Unit, CalibrationProfile.Range.Unit), CalibrationProfile.Range.Unit.Name);

                            RealControllerValue = controllerValue;
                        }

                        // Across all panels, tolerance ends as the smallest and maxTolerance as
                        // the largest per-UUT tolerance at this set point, e.g. 0.2, 0.5 and 0.3
                        // give 0.2 and 0.5; range is left as the last panel's range.
                        double tolerance = double.NaN;
                        double maxTolerance = double.NaN;

                        PressureRange range = PressureRange.Empty;

                        //保证使用参考表时以下两个属性为最新值
                        #region
                        for (int testPanelIndex = 0; testPanelIndex < UUTTestPanels.Count; testPanelIndex++)
                        {
                            AtmosphericPressureSensorInfo uutInfo = UUTTestPanels[testPanelIndex].UUTInfo as AtmosphericPressureSensorInfo;

                            range = uutInfo.Range;
                            double tvt = uutInfo.GetPressureToleranceValue(CurrentSetPoint.SetPoint, double.NaN);

                            if (double.IsNaN(tolerance) || tolerance > tvt)
                                tolerance = tvt;

                            if (double.IsNaN(maxTolerance) || maxTolerance < tvt)
                                maxTolerance = tvt;
                        }

                        #endregion

                        bool needCheckWorkingPressureAgion = false;
                        do
                        {
                            //需要利用参考表判断稳定状态
                            if (CalibrationProfile.IsReferenceJudgeStable)
                            {
                                //只用来传递UUT 测试设备的环境
                                if (WorkingReference != null && WorkingReference.CommInstance != null)
                                {
                                    //使用Balance判断稳定，无调压器压力表自动校准
                                    if (WorkingReference.CommInstance.IsVirtualed == false)
                                    {
                                        // The collector's stability band is a percentage of the
                                        // range span, e.g. a span of 1100 and a StabilityParameter
                                        // of 0.1 give 1.1; data size and collection time come from
                                        // the profile.
                                        double waittingJudgeStabilityToleranceValue = range.GetSpan() * (CalibrationProfile.StabilityParameter * 0.01);
                                        BalanceInstance = new Cal2.MetrologyBase.DataCollector(waittingJudgeStabilityToleranceValue, CalibrationProfile.LimitDataSize, new TimeSpan(0, 0, CalibrationProfile.LimitCollectionTime));

                                        do
                                        {
                                            if (ProgramStatus == TestProgramStatus.Stopping) return;
                                            // Any operator request (pause, redo, step back, next
                                            // point or collect now) leaves the wait so it can be
                                            // handled after the loop.
                                            if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint || ProgramStatus == TestProgramStatus.CalPreviousPoint || ProgramStatus == TestProgramStatus.CalNextPoint || ProgramStatus == TestProgramStatus.CollectingData)
                                            {
                                                break;
                                            }

                                            DispatcherSleeper.Sleep(0.1);

                                            if (RealControllerValue == null)
                                            {
                                            }
                                            else
                                            {
                                                if (RealControllerValue.IsFault) continue;
                                                if (RealControllerValue.ControlMode == PressureControlMode.Control || RealControllerValue.ControlMode == PressureControlMode.Control)
                                                {
                                                    PressureControllerControlState = true;
                                                }

                                                // The loop ends only once live data exists, the
                                                // reference is stable within the smallest tolerance,
                                                // and the reference is within the allowed deviation
                                                // of the set point.
                                                PressureControllerStableState = IsStableByReferenceJudge(tolerance);
                                            }

                                        } while (RealControllerValue == null || PressureControllerStableState == false || this.IsReferencePressureCloseToCurrentSetPoint(maxTolerance) == false);
                                    }
                                    else//压力控制器的压力表是虚拟参考
                                    {
                                    }
                                }
                            }
                            else
                            {
                                //只用来传递UUT 测试设备的环境
                                if (WorkingPressureController != null && WorkingPressureController.CommInstance != null)
                                {
                                    if (WorkingPressureController.CommInstance.IsVirtualed == false)
                                    {
                                        // The controller must report stable on 3 consecutive
                                        // polls; a single unstable poll resets the count, and a
                                        // faulted reading skips the count update.
                                        int validPressureControllerStableStateCount = 0;
                                        //等待气压控制器稳定
                                        do
                                        {
                                            if (ProgramStatus == TestProgramStatus.Stopping) return;
                                            if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint || ProgramStatus == TestProgramStatus.CalPreviousPoint || ProgramStatus == TestProgramStatus.CalNextPoint || ProgramStatus == TestProgramStatus.CollectingData)
                                            {
                                                break;
                                            }

                                            DispatcherSleeper.Sleep(0.1);
                                            if (RealControllerValue == null)
                                            {
                                            }
                                            else
                                            {
                                                if (RealControllerValue.IsFault) continue;
                                                if (RealControllerValue.ControlMode == PressureControlMode.Control || RealControllerValue.ControlMode == PressureControlMode.Control)
                                                {
                                                    PressureControllerControlState = true;
                                                }
                                                //需要检测到稳定状态多次
                                                if (RealControllerValue.StableState == false)
                                                {
                                                    validPressureControllerStableStateCount = 0;
                                                }
                                                else
                                                {
                                                    validPressureControllerStableStateCount++;
                                                }

                                                PressureControllerStableState = RealControllerValue.StableState;
                                            }
                                        } while (RealControllerValue == null || RealControllerValue.StableState == false || validPressureControllerStableStateCount < 3);
                                    }
                                    else//压力控制器的压力表是虚拟参考
                                    {

                                    }
                                }
                            }

                            // Cleared on each pass; only the post-stability delay below can set it
                            // to force another wait for stability.
                            needCheckWorkingPressureAgion = false;

                            if (PressureControllerStableState)
                            {
                                if (!CalibrationProfile.IsReferenceJudgeStable)
                                {
                                    // Without a configured delay, one message pump runs and
                                    // collection starts at once.
                                    if (GlobalParam.Instance.DelayAfterStablity <= 0)
                                    {
                                        Thread.Sleep(0);
                                        System.Windows.Threading.Dispatcher.CurrentDispatcher.DoEvents();
                                    }
                                    else
                                    {
                                        DateTime startTime = DateTime.Now;
                                        while (true)
                                        {
                                            if (ProgramStatus == TestProgramStatus.Stopping) return;
                                            if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint || ProgramStatus == TestProgramStatus.CalPreviousPoint || ProgramStatus == TestProgramStatus.CalNextPoint || ProgramStatus == TestProgramStatus.CollectingData)
                                            {
                                                break;
                                            }
                                            Thread.Sleep(0);
                                            Thread.Sleep(30);
                                            System.Windows.Threading.Dispatcher.CurrentDispatcher.DoEvents();

                                            // If the controller loses stability during the delay,
                                            // the outer do loop waits for stability again from the
                                            // start.
                                            if (!RealControllerValue.StableState)
                                            {
                                                needCheckWorkingPressureAgion = true;
                                                PressureControllerStableState = RealControllerValue.StableState;
                                                break;
                                            }

                                            TimeSpan t = DateTime.Now - startTime;
                                            if (t.TotalSeconds >= GlobalParam.Instance.DelayAfterStablity) break;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // When stability was never reached, the loop waits for an operator
                                // request, or for the manual input panel when all meters are real,
                                // or ends at once when there is no real controller or reference to
                                // wait for.
                                while (true)
                                {
                                    if (ProgramStatus == TestProgramStatus.Stopping || ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint || ProgramStatus == TestProgramStatus.CalPreviousPoint || ProgramStatus == TestProgramStatus.CalNextPoint || ProgramStatus == TestProgramStatus.CollectingData)
                                    {
                                        break;
                                    }

                                    if (IsAllCanCommunicate())
                                    {
                                        if (IsOpenDataInputPanel)
                                            break;
                                    }
                                    else
                                    {
                                        if (!CalibrationProfile.IsReferenceJudgeStable)
                                        {
                                            if (WorkingPressureController == null || WorkingPressureController.CommInstance == null || WorkingPressureController.CommInstance.IsVirtualed)
                                                break;
                                        }
                                        else
                                        {
                                            if (WorkingReference == null || WorkingReference.CommInstance == null || WorkingReference.CommInstance.IsVirtualed)
                                                break;
                                        }
                                    }


                                    Thread.Sleep(200);
                                }
                            }

                            //如果判断此时气压控制器有跳动  需要重新判断稳定状态
                        } while (needCheckWorkingPressureAgion == true);

                        if (ProgramStatus == TestProgramStatus.Stopping) return;

                        // After the stability wait, a pause or redo revisits the same point using
                        // the same cursor step-back as above.
                        if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                        {
                            if (stroke == TestStroke.Asc) pointIndex--; else pointIndex++;
                            j--; continue;
                        }
                        else if (ProgramStatus == TestProgramStatus.CalNextPoint)//下一点重检
                        {
                        }
                        else if (ProgramStatus == TestProgramStatus.CalPreviousPoint)//前一点重检
                        {
                            //往降压方向的前一个点进行检查
                            if (stroke == TestStroke.Asc)
                            {
                                // Stepping back moves the cursor two back so that the next pass
                                // lands one back, e.g. ascending cursor 3 becomes 1 and then 2; at
                                // the first point nothing moves and the current point is
                                // collected.
                                if (pointIndex > 0)
                                {
                                    pointIndex = pointIndex - 2;
                                    j = j - 2;
                                    continue;
                                }
                            }
                            else
                            {
                                if (pointIndex < points.Count - 1)
                                {
                                    pointIndex = pointIndex + 2;
                                    j = j - 2;
                                    continue;
                                }
                            }
                        }

                        // Unless the operator asked to collect now, every confirmation is cleared
                        // so each panel must be confirmed again at this point.
                        if (ProgramStatus != TestProgramStatus.CollectingData)
                        {
                            for (int a = 0; a < UUTTestPanels.Count; a++)
                            {
                                UUTTestPanels[a].IsConfirmUUTValue = false;
                            }
                        }

                        // The next-point request is captured before the status is overwritten with
                        // CollectingData.
                        bool isCalNextPoint = ProgramStatus == TestProgramStatus.CalNextPoint;
                        ProgramStatus = TestProgramStatus.CollectingData;

                        // At the zero point of the descending stroke, IsZero gives the reference
                        // time to settle near zero before readings are taken.
                        if (stroke == TestStroke.Desc && CurrentSetPoint?.SetPoint == 0d)
                        {
                            IsZero();
                        }

                        //判断在达到理论压力点时，是否所有表的读数都已经确认
                        bool completeAllUUTReadingBeforeCurrentSetPoint = true;
                        // A single panel without a valid meter marks the point as needing manual
                        // input.
                        for (int testPanelIndex = 0; testPanelIndex < UUTTestPanels.Count; testPanelIndex++)
                        {
                            AtmosphericPressureSensorTestPanelViewModel testPanelViewModel = UUTTestPanels[testPanelIndex] as AtmosphericPressureSensorTestPanelViewModel;
                            AtmosphericPressureSensorInfo uutInfo = testPanelViewModel.UUTInfo as AtmosphericPressureSensorInfo;

                            RoundTripAtmosphericPressureSensorSetPointData setPoint = GetRoundTripSetPointData(UUTTestPanels[testPanelIndex].UUTTestData, PointIndex);

                            // Behind the switch each panel is read through its channel, unless the
                            // operator asked for the next point, in which case nominal values are
                            // filled in.
                            if (EnabledPressureMultiplexSwitch_MoreThenOneUUT || IsShowPressureMultiplexSwitchPanel)
                            {
                                if (!isCalNextPoint)
                                    ReadPressureMultiplexSwitchUUTData(testPanelViewModel, setPoint, stroke);
                                else
                                    GoNextPointConfirmDataInput(stroke);
                            }
                            if (testPanelViewModel.IsValidMultimeter == false)
                            {
                                // Panels without a valid meter show nominal values, which are
                                // replaced by stored readings when the point was already measured
                                // in this stroke.
                                completeAllUUTReadingBeforeCurrentSetPoint = false;

                                if (uutInfo.IsElectricSignalData)
                                {
                                    testPanelViewModel.RefValue = uutInfo.PressureToEMF(RealReferencePressure.P);
                                    testPanelViewModel.UUTValue = uutInfo.PressureToEMF(CurrentSetPoint.SetPoint);
                                    testPanelViewModel.UUTValueString = testPanelViewModel.UUTValue.ToString();
                                    testPanelViewModel.UUTUnitString = uutInfo.OutputSignal.Unit;
                                }
                                else
                                {
                                    testPanelViewModel.UUTValue = CurrentSetPoint.SetPoint;
                                    testPanelViewModel.UUTValueString = testPanelViewModel.UUTValue.ToString();
                                    testPanelViewModel.UUTUnitString = CurrentSetPoint.Unit;
                                }

                                //参考表为调压器等是否自动获取读数
                                if (stroke == TestStroke.Asc)
                                {
                                    if (WorkingReference != null && WorkingReference.CommInstance != null && WorkingReference.CommInstance.IsVirtualed == true)
                                    {
                                        // Only the first panel sets the shared reference: a stored
                                        // reference value wins, and otherwise the set point is
                                        // used.
                                        if (testPanelIndex == 0) RealReferencePressure = double.IsNaN(setPoint.AscRefValue) ? new Pressure(CurrentSetPoint.SetPoint, CurrentSetPoint.Unit) : new Pressure(setPoint.AscRefValue, CurrentSetPoint.Unit);
                                    }

                                    // A stored ascending reading, present when revisiting a point,
                                    // replaces the nominal UUT value.
                                    if (!double.IsNaN(setPoint.AscUUTValue))
                                    {
                                        testPanelViewModel.UUTValue = setPoint.AscUUTValue;
                                        testPanelViewModel.UUTValueString = testPanelViewModel.UUTValue.ToString();
                                        testPanelViewModel.UUTUnitString = uutInfo.OutputSignal.Unit;
                                    }
                                }
                                else
                                {
                                    if (WorkingReference != null && WorkingReference.CommInstance != null && WorkingReference.CommInstance.IsVirtualed == true)
                                    {
                                        if (testPanelIndex == 0) RealReferencePressure = double.IsNaN(setPoint.DescRefValue) ? new Pressure(CurrentSetPoint.SetPoint, CurrentSetPoint.Unit) : new Pressure(setPoint.DescRefValue, CurrentSetPoint.Unit);
                                    }

                                    if (!double.IsNaN(setPoint.DescUUTValue))
                                    {
                                        testPanelViewModel.UUTValue = setPoint.DescUUTValue;
                                        testPanelViewModel.UUTValueString = testPanelViewModel.UUTValue.ToString();
                                        testPanelViewModel.UUTUnitString = uutInfo.OutputSignal.Unit;
                                    }
                                }
                            }
                            else
                            {
                                //最后一个自动读数的比较方式
                                if (this.WorkingParallelCollector == null)
                                    GetMultimeterCollectedDataWithFilter(testPanelViewModel, setPoint, stroke);

                                // When there is no parallel collector, the meter's filtered
                                // reading is stored for this panel first; the panel is then
                                // confirmed, whether or not that reading returned a value.
                                testPanelViewModel.IsConfirmUUTValue = true;
                            }
                        }

                        if (!completeAllUUTReadingBeforeCurrentSetPoint)
                        {
                            //对于相同UUT 采集数据控制面板的显示（主要处理多点检定中途开始，数据采集面板默认显示的问题）
                            InitDataInputPanel();
                            // Opening the panel lets the operator type the missing readings;
                            // InitDataInputPanel prepares it first.
                            this.IsOpenDataInputPanel = !completeAllUUTReadingBeforeCurrentSetPoint;
                        }

                        bool completeAllUUTConfirmedReading = true;
                        // Polls until every panel is confirmed, refreshing the control and stable
                        // states each round; a stop returns, and the navigation requests leave the
                        // loop so they can be handled below.
                        do
                        {
                            if (ProgramStatus == TestProgramStatus.Stopping) return;

                            //当在读数完成后快速回到压力控制面板时有可能操作界面超时，导致读数丢失（这里再读取一次读数）
                            if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint || ProgramStatus == TestProgramStatus.CalPreviousPoint || ProgramStatus == TestProgramStatus.CalNextPoint)
                            {
                                break;
                            }

                            //在单台压力控制器时
                            if (WorkingPressureController != null && !WorkingPressureController.CommInstance.IsVirtualed)
                            {
                                if (RealControllerValue != null && !RealControllerValue.IsFault)
                                {
                                    if (RealControllerValue.ControlMode == PressureControlMode.Control)
                                    {
                                        PressureControllerControlState = true;
                                    }
                                }
                            }

                            if (!CalibrationProfile.IsReferenceJudgeStable)
                            {
                                if (RealControllerValue != null)
                                    PressureControllerStableState = RealControllerValue.StableState;
                            }
                            else
                            {
                                if (BalanceInstance != null)
                                    PressureControllerStableState = IsStableByReferenceJudge(tolerance);
                            }

                            DispatcherSleeper.Sleep(0.2);

                            completeAllUUTConfirmedReading = true;

                            for (int i1 = 0; i1 < UUTTestPanels.Count; i1++)
                            {
                                AtmosphericPressureSensorTestPanelViewModel uutTestPanel = UUTTestPanels[i1] as AtmosphericPressureSensorTestPanelViewModel;
                                if (uutTestPanel.IsConfirmUUTValue == false)
                                {
                                    completeAllUUTConfirmedReading = false;
                                    break;
                                }
                            }

                        } while (!completeAllUUTConfirmedReading);

                        // Called once per collected point, after confirmation and before the
                        // values are stored.
                        GlobalDAO.GetEnvironmentRealInfo(CalibrationProfile);

                        // Navigation after confirmation works as it does after stabilization, so
                        // the readings just confirmed are not stored.
                        if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                        {
                            if (stroke == TestStroke.Asc) pointIndex--; else pointIndex++;
                            j--; continue;
                        }
                        else if (ProgramStatus == TestProgramStatus.CalNextPoint)
                        {
                            // A next-point request fills nominal values, and the code falls
                            // through to store them as this point's data.
                            GoNextPointConfirmDataInput(stroke);
                        }
                        else if (this.ProgramStatus == TestProgramStatus.CalPreviousPoint)
                        {
                            //往降压方向的前一个点进行检查
                            if (stroke == TestStroke.Asc)
                            {
                                if (pointIndex > 0)
                                {
                                    pointIndex = pointIndex - 2;
                                    j = j - 2;
                                    continue;
                                }
                            }
                            else
                            {
                                if (pointIndex < points.Count - 1)
                                {
                                    pointIndex = pointIndex + 2;
                                    j = j - 2;
                                    continue;
                                }
                            }
                        }
                        for (int ii = 0; ii < UUTTestPanels.Count; ii++)
                        {
                            AtmosphericPressureSensorTestPanelViewModel testPanelViewModel = UUTTestPanels[ii] as AtmosphericPressureSensorTestPanelViewModel;

                            RoundTripAtmosphericPressureSensorSetPointData spgData = GetRoundTripSetPointData(testPanelViewModel.UUTTestData, PointIndex);

                            if (stroke == TestStroke.Asc)
                            {
                                // A reference already stored for this point is kept; otherwise the
                                // current reference pressure is used, and its EMF is derived from
                                // that value.
                                spgData.AscRefValue = !double.IsNaN(spgData.AscRefValue) ? spgData.AscRefValue : RealReferencePressure.P;
                                spgData.AscRefEMF = (testPanelViewModel.UUTInfo as AtmosphericPressureSensorInfo).PressureToEMF(spgData.AscRefValue);
                                spgData.AscUUTValue = testPanelViewModel.UUTValue;

                                // When Desc is taken to equal Asc, the Desc fields are copied
                                // here, because the descending stroke will be skipped.
                                if (DefaultDescEqualAsc)
                                {
                                    spgData.DescRefValue = spgData.AscRefValue;
                                    spgData.DescRefEMF = spgData.AscRefEMF;
                                    spgData.DescUUTValue = spgData.AscUUTValue;
                                }
                            }
                            else
                            {
                                spgData.DescRefValue = !double.IsNaN(spgData.DescRefValue) ? spgData.DescRefValue : RealReferencePressure.P;
                                spgData.DescRefEMF = (testPanelViewModel.UUTInfo as AtmosphericPressureSensorInfo).PressureToEMF(spgData.DescRefValue);
                                spgData.DescUUTValue = testPanelViewModel.UUTValue;
                            }

                            // Each panel's point data is finalized and stamped with the current
                            // time.
                            spgData.AssignmentData();
                            spgData.FinishTestDate = DateTime.Now;
                        }

                        //升压开启过超压校准 set过超压数据
                        if (stroke == TestStroke.Asc)
                        {
                            // The profile decides, per point index, whether an overpressure step
                            // follows this ascending point.
                            if (CalibrationProfile.RequiredExecuteOverPressureOfJJG(PointIndex))
                            {
                                this.ExecuteOverPressure();
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// 下一点重检时 数据采集框输入数据
        /// </summary>
        private void GoNextPointConfirmDataInput(TestStroke currStroke)
        {
            // Fills every panel with nominal values for a skipped point: the reference EMF from
            // the current reference and the UUT value from the set point, or raw pressures for
            // non-electric sensors; each panel is then confirmed.
            for (int ii = 0; ii < UUTTestPanels.Count; ii++)
            {
                AtmosphericPressureSensorTestPanelViewModel testPanelViewModel = UUTTestPanels[ii] as AtmosphericPressureSensorTestPanelViewModel;
                AtmosphericPressureSensorInfo uutInfo = testPanelViewModel.UUTInfo as AtmosphericPressureSensorInfo;

                testPanelViewModel.IsCollectingData = true;

                if (uutInfo.IsElectricSignalData)
                {
                    testPanelViewModel.RefValue = uutInfo.PressureToEMF(RealReferencePressure.P);
                    testPanelViewModel.UUTValue = uutInfo.PressureToEMF(CurrentSetPoint.SetPoint);
                    testPanelViewModel.UUTValueString = testPanelViewModel.UUTValue.ToString();
                    testPanelViewModel.UUTUnitString = uutInfo.OutputSignal.Unit;
                }
                else
                {
                    testPanelViewModel.UUTValue = CurrentSetPoint.SetPoint;
                    testPanelViewModel.UUTValueString = testPanelViewModel.UUTValue.ToString();
                    testPanelViewModel.UUTUnitString = CurrentSetPoint.Unit;
                }
                testPanelViewModel.IsConfirmUUTValue = true;
                testPanelViewModel.IsCollectingData = false;
            }
        }

        /// <summary>
        /// 参考表读数是否已经到附近
        /// </summary>
        /// <param name="maxTolerance"></param>
        /// <returns></returns>
        public override bool IsReferencePressureCloseToCurrentSetPoint(double maxTolerance)
        {
            // The allowed deviation comes from the first panel's range only, so that panel must
            // hold a PressureGaugeInfo.
            PressureRange range = (UUTTestPanels[0].UUTInfo as PressureGaugeInfo).Range;
            if (CurrentSetPoint != null && RealReferencePressure != null)
            {
                Pressure setPoint = new Pressure(CurrentSetPoint.SetPoint, CalibrationProfile.Range.Unit.Name);

                // Allowed deviation is a percentage of the span, e.g. a span of 100 and a
                // parameter of 0.5 give 0.5; a reference of 99.7 at set point 100 differs by 0.3
                // and counts as close.
                double t = CalibrationProfile.AllowDeviationParameter * 0.01 * range.GetSpan();

                if (CalibrationProfile.IsEnableNegativeAllowDeviationParameter && CurrentSetPoint.SetPoint < 0)
                {
                    t = CalibrationProfile.NegativeAllowDeviationParameter * 0.01 * range.GetSpan();
                }

                return Math.Abs((setPoint - RealReferencePressure).P) <= t;
            }
            else return false;
        }

        protected RoundTripAtmosphericPressureSensorSetPointData GetRoundTripSetPointData(TestDataBase td, int setPointIndex)
        {
            // Rows are indexed by set point and columns by 0-based cycle, e.g. point 4 in cycle 2
            // reads SetPointResult[4][1].
            RoundTripAtmosphericPressureSensorSetPointData setPointData = (td as JJG001_2015_TestData).SetPointResult[setPointIndex][CycleIndex - 1];
            return setPointData;
        }

        /// <summary>
        ///  打开数据输入控制面板之前设置独立鉴别器被试表的方法
        /// </summary>
        protected override void OpenDataInputPanel()
        {
            // After the base opens the panel, every panel with a real, valid meter is confirmed
            // automatically; a single panel without one keeps the panel open for manual entry.
            base.OpenDataInputPanel();

            bool isCanGetUUTData = true;

            for (int i = 0; i < this.UUTTestPanels.Count; i++)
            {
                AtmosphericPressureSensorTestPanelViewModel testPanelViewModel = this.UUTTestPanels[i] as AtmosphericPressureSensorTestPanelViewModel;

                if (testPanelViewModel.WorkingMultimeter != null && testPanelViewModel.WorkingMultimeter.CommInstance != null && testPanelViewModel.WorkingMultimeter.CommInstance.IsVirtualed == false && testPanelViewModel.IsValidMultimeter)
                {
                    testPanelViewModel.IsConfirmUUTValue = true;
                }
                else
                {
                    isCanGetUUTData = false;
                }
            }

            //如果有压力开关切换通道存在，那么是不是要弹出输入数据面板
            if (!this.IsShowPressureMultiplexSwitchPanel)
                this.IsOpenDataInputPanel = !isCanGetUUTData;
        }

        /// <summary>
        /// 读取被试的实时数据
        /// </summary>
        public override void ReadUUTLiveData()
        {
            // Chooses which live-read loop to run: the parallel collector loop when one is
            // configured, otherwise the multimeter loop.
            if (this.WorkingParallelCollector != null)
            {
                ReadParallelCollectorUUTLiveData();
            }
            else
            {
                ReadMultimeterUUTLiveData();
            }
        }
        /// <summary>
        /// 读取被试的实时数据（万用表）
        /// </summary>
        public override void ReadMultimeterUUTLiveData()
        {
            // Polls every 100 ms until the run finishes or stops; it reads only while adjusting,
            // while a set point is active, or while exercising with an exercise point.
            while (true)
            {
                if (ProgramStatus == TestProgramStatus.Finished
                    || ProgramStatus == TestProgramStatus.Stopping
                    || ProgramStatus == TestProgramStatus.Stopped)
                    return;

                Thread.Sleep(100);

                try
                {
                    if (IsStartAdjustment || CurrentSetPoint != null
                        || ProgramStatus == TestProgramStatus.Exercising && CurrentExerciseSetPoint != null)
                    {
                        foreach (AtmosphericPressureSensorTestPanelViewModel testPanel in UUTTestPanels)
                        {
                            if (ProgramStatus == TestProgramStatus.Finished
                                || ProgramStatus == TestProgramStatus.Stopping
                                || ProgramStatus == TestProgramStatus.Stopped)
                            {
                                break;
                            }

                            if (testPanel.IsValidMultimeter)
                            {
                                #region 测试模式

                                if (SystemTestDevice.IsTestMode)
                                {
                                    // Test mode invents a reading just above the target, e.g. set
                                    // point 800 and NextDouble 0.37 give 800.0037 after rounding
                                    // to 4 decimals.
                                    Random rd = new Random(DateTime.Now.Millisecond);
                                    double uutValue = 0;

                                    if (IsStartAdjustment)
                                        uutValue = Math.Round(ManualControlPressureValue + rd.NextDouble() * 0.01, 4);
                                    else if (CurrentSetPoint != null)
                                        uutValue = Math.Round(CurrentSetPoint.SetPoint + rd.NextDouble() * 0.01, 4);
                                    else if (ProgramStatus == TestProgramStatus.Exercising && CurrentExerciseSetPoint != null)
                                        uutValue = Math.Round(CurrentExerciseSetPoint.SetPoint + rd.NextDouble() * 0.01, 4);

                                    AtmosphericPressureSensorInfo uutInfo1 = testPanel.UUTInfo as AtmosphericPressureSensorInfo;
                                    // With the switch, only the reference is refreshed, and only
                                    // until the panel is confirmed; the UUT value comes from the
                                    // switch read.
                                    if (EnabledPressureMultiplexSwitch)
                                    {
                                        if (!testPanel.IsConfirmUUTValue)
                                        {
                                            if (uutInfo1.IsElectricSignalData)
                                                testPanel.RefValue = uutInfo1.PressureToEMF(RealReferencePressure.P);
                                            else
                                                testPanel.RefValue = RealReferencePressure.P;
                                        }
                                    }
                                    else
                                    {
                                        if (uutInfo1.IsElectricSignalData)
                                        {
                                            //此处应取pressure转换为EMF
                                            testPanel.RefValue = uutInfo1.PressureToEMF(RealReferencePressure.P);
                                            testPanel.UUTValue = uutInfo1.PressureToEMF(uutValue);
                                            testPanel.UUTValueString = testPanel.UUTValue.ToString();
                                        }
                                        else
                                        {
                                            testPanel.RefValue = RealReferencePressure.P;
                                            testPanel.UUTValue = uutValue;
                                            testPanel.UUTValueString = uutValue.ToString();
                                        }
                                    }
                                }
                                #endregion
                                else//生产模式
                                {
                                    if (testPanel.WorkingMultimeter != null && testPanel.WorkingMultimeter.CommInstance != null && testPanel.WorkingMultimeter.CommInstance.IsVirtualed == false)
                                    {
                                        AtmosphericPressureSensorInfo uutInfo = testPanel.UUTInfo as AtmosphericPressureSensorInfo;
                                        // Display digits come from the UUT resolution; the
                                        // reference is shown with one more digit, e.g. 3 digits
                                        // give the UUT as F3 and the reference as F4.
                                        int displayDigits = DecimalDigitsRound.GetDataDigits(uutInfo.Resolution);

                                        IMultimeter multimeter = testPanel.WorkingMultimeter.CommInstance as IMultimeter;

                                        if (multimeter != null && multimeter.Online)
                                        {
                                            // When the switch serves several UUTs, the meter is
                                            // read by the collection path, so this loop updates
                                            // only the reference of unconfirmed panels.
                                            if (EnabledPressureMultiplexSwitch_MoreThenOneUUT)
                                            {
                                                if (!testPanel.IsConfirmUUTValue)
                                                {
                                                    testPanel.RefValue = DecimalDigitsRound.RoundDouble(uutInfo.PressureToEMF(RealReferencePressure.P), displayDigits + 1);
                                                    if (!double.IsNaN(testPanel.RefValue))
                                                        testPanel.RefValueString = testPanel.RefValue.ToString(string.Format("F{0}", displayDigits + 1));
                                                }
                                            }
                                            else
                                            {
                                                // An empty measurement leaves the previous values on
                                                // the panel.
                                                PhysicalQuantity uutPhy = multimeter.GetMeasurementValue();
                                                if (!uutPhy.IsEmpty())
                                                {
                                                    testPanel.RefValue = DecimalDigitsRound.RoundDouble(uutInfo.PressureToEMF(RealReferencePressure.P), displayDigits + 1);
                                                    if (!double.IsNaN(testPanel.RefValue))
                                                        testPanel.RefValueString = testPanel.RefValue.ToString(string.Format("F{0}", displayDigits + 1));

                                                    testPanel.UUTValue = uutPhy.Value;
                                                    testPanel.UUTValueString = testPanel.UUTValue.ToString(string.Format("F{0}", displayDigits));
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (ThreadAbortException)
                {
                    // A thread abort or a UserException ends the loop; other errors are logged
                    // unless the run has finished or stopped, and the loop keeps polling.
                    return;
                }
                catch (UserException)
                {
                    return;
                }
                catch (Exception ex)
                {
                    if (ProgramStatus != TestProgramStatus.Finished
                        && ProgramStatus != TestProgramStatus.Stopped
                        && ProgramStatus != TestProgramStatus.Stopping)
                    {
                        Cal2Logger.Instance.Exception(ex);
                    }
                }
            }
        }
        /// <summary>
        /// 读取被试的实时数据（并行数据采集仪）
        /// </summary>
        public override void ReadParallelCollectorUUTLiveData()
        {
            // Same polling and exit rules as the multimeter loop, but every panel is read from the
            // parallel collector's board and channel data.
            while (true)
            {
                if (ProgramStatus == TestProgramStatus.Finished
                    || ProgramStatus == TestProgramStatus.Stopping
                    || ProgramStatus == TestProgramStatus.Stopped)
                    return;

                Thread.Sleep(100);

                try
                {
                    //检定过程中读取版卡通道数据
                    if (IsStartAdjustment || CurrentSetPoint != null
                        || ProgramStatus == TestProgramStatus.Exercising && CurrentExerciseSetPoint != null)
                    {
                        if (WorkingParallelCollector.CommInstance != null && WorkingParallelCollector.CommInstance.IsVirtualed == false)
                        {
                            IParallelCollector parallelCollector = WorkingParallelCollector.CommInstance as IParallelCollector;

                            List<ParallelCollectorBoardInfo> localBoardInfo = new List<ParallelCollectorBoardInfo>();

                            if (!SystemTestDevice.IsTestMode)
                            {
                                // Board data is fetched once per poll and shared by all panels; in
                                // test mode the list stays empty and random values are used
                                // instead.
                                localBoardInfo = (WorkingParallelCollector.CommInstance as IParallelCollector).GetAllBoardInfo();
                            }

                            foreach (AtmosphericPressureSensorTestPanelViewModel panel in UUTTestPanels)
                            {
                                #region 测试模式

                                if (SystemTestDevice.IsTestMode)
                                {
                                    Random rd = new Random(DateTime.Now.Millisecond);
                                    double uutValue = 0;

                                    if (IsStartAdjustment)
                                        uutValue = Math.Round(ManualControlPressureValue + rd.NextDouble() * 0.01, 4);
                                    else if (CurrentSetPoint != null)
                                        uutValue = Math.Round(CurrentSetPoint.SetPoint + rd.NextDouble() * 0.01, 4);
                                    else if (ProgramStatus == TestProgramStatus.Exercising && CurrentExerciseSetPoint != null)
                                        uutValue = Math.Round(CurrentExerciseSetPoint.SetPoint + rd.NextDouble() * 0.01, 4);

                                    AtmosphericPressureSensorInfo uutInfo = panel.UUTInfo as AtmosphericPressureSensorInfo;

                                    if (uutInfo.IsElectricSignalData)
                                    {
                                        //此处应取pressure转换为EMF
                                        panel.RefValue = uutInfo.PressureToEMF(RealReferencePressure.P);
                                        panel.UUTValue = uutInfo.PressureToEMF(uutValue);
                                        panel.UUTValueString = panel.UUTValue.ToString();
                                    }
                                    else
                                    {
                                        panel.RefValue = RealReferencePressure.P;
                                        panel.UUTValue = uutValue;
                                        panel.UUTValueString = uutValue.ToString();
                                    }

                                }
                                #endregion
                                else//生产模式
                                {
                                    AtmosphericPressureSensorInfo uutInfo = panel.UUTInfo as AtmosphericPressureSensorInfo;
                                    int displayDigits = DecimalDigitsRound.GetDataDigits(uutInfo.Resolution);

                                    // A panel whose board or channel position is not found throws
                                    // from First; the empty catch skips that panel so the others
                                    // still update.
                                    try
                                    {
                                        panel.RefValue = DecimalDigitsRound.RoundDouble(uutInfo.PressureToEMF(RealReferencePressure.P), displayDigits + 1);
                                        if (!double.IsNaN(panel.RefValue))
                                            panel.RefValueString = panel.RefValue.ToString(string.Format("F{0}", displayDigits + 1));

                                        // For a 12 V transmitter shown in mV, the channel value is
                                        // scaled by 1000, e.g. 0.0125 becomes 12.5.
                                        if (panel.SelectedParallelCollectorBoardParameterInfo.MeasureType.ID == ParallelCollectorDUTMeasureType.Type_12V_Transmitter.ID)
                                        {
                                            if (panel.UUTUnitString == "mV")
                                            {
                                                panel.UUTValue = localBoardInfo.Where(t => t.Position == panel.SelectedParallelCollectorBoardParameterInfo.Positioin).First()
                                                    .ChannelInfoList.Where(p => p.Positioin == panel.SelectedParallelCollectorChannelParameterInfo.Positioin).First()
                                                    .Value * 1000;
                                            }
                                            else
                                            {
                                                panel.UUTValue = localBoardInfo.Where(t => t.Position == panel.SelectedParallelCollectorBoardParameterInfo.Positioin).First()
                                                   .ChannelInfoList.Where(p => p.Positioin == panel.SelectedParallelCollectorChannelParameterInfo.Positioin).First()
                                                   .Value;
                                            }
                                        }
                                        else
                                        {
                                            panel.UUTValue = localBoardInfo.Where(t => t.Position == panel.SelectedParallelCollectorBoardParameterInfo.Positioin).First()
                                                .ChannelInfoList.Where(p => p.Positioin == panel.SelectedParallelCollectorChannelParameterInfo.Positioin).First()
                                                .Value;
                                        }

                                        panel.UUTValueString = panel.UUTValue.ToString(string.Format("F{0}", displayDigits));
                                    }
                                    catch { }
                                }
                            }
                        }
                    }
                }
                catch (ThreadAbortException)
                {
                    return;
                }
                catch (UserException)
                {
                    return;
                }
                catch (Exception ex)
                {
                    if (ProgramStatus != TestProgramStatus.Finished
                        && ProgramStatus != TestProgramStatus.Stopped
                        && ProgramStatus != TestProgramStatus.Stopping)
                    {
                        Cal2Logger.Instance.Exception(ex);
                    }
                }
            }
        }

        private void GetMultimeterCollectedDataWithFilter(AtmosphericPressureSensorTestPanelViewModel testPanel, RoundTripAtmosphericPressureSensorSetPointData dpgData, TestStroke currStroke)
        {
            // Requires a non-null WorkingMultimeter; IsCollectingData is raised during the read so
            // the panel can show collection in progress.
            PhysicalQuantity uutPhy = PhysicalQuantity.Empty;
            AtmosphericPressureSensorInfo uutInfo = testPanel.UUTInfo as AtmosphericPressureSensorInfo;
            int displayDigits = DecimalDigitsRound.GetDataDigits(uutInfo.Resolution);

            testPanel.IsCollectingData = true;

            if (testPanel.WorkingMultimeter.CommInstance is IMultimeter)
            {

                IMultimeter multimeter = testPanel.WorkingMultimeter.CommInstance as IMultimeter;

                //算术平均软滤波
                if (TestConfiguration.MultimeterDataCollectProfile != null && TestConfiguration.MultimeterDataCollectProfile.EnableSoftFilter)
                {
                    // With soft filtering on, DataCollectTimes readings are combined by the
                    // configured method: a meter that supports IMultiDataFilter returns them in
                    // one call, otherwise they are read one by one and empty readings are skipped.
                    DataFilter df = new DataFilter(TestConfiguration.MultimeterDataCollectProfile.DataCollectTimes, TestConfiguration.MultimeterDataCollectProfile.FilteringMethod);
                    if (testPanel.WorkingMultimeter.CommInstance is IMultiDataFilter)
                    {
                        df.AddRange((testPanel.WorkingMultimeter.CommInstance as IMultiDataFilter).GetValues(TestConfiguration.MultimeterDataCollectProfile.DataCollectTimes).ToArray());
                    }
                    else
                    {
                        for (int i = 0; i < TestConfiguration.MultimeterDataCollectProfile.DataCollectTimes; i++)
                        {
                            uutPhy = multimeter.GetMeasurementValue();
                            if (!uutPhy.IsEmpty())
                            {
                                df.Add(uutPhy.Value);
                            }
                        }
                    }
                    // The filtered result overwrites the value of the last reading taken.
                    uutPhy.Value = df.GetValue();
                }
                else
                {
                    uutPhy = multimeter.GetMeasurementValue();
                }



                // An empty result leaves the panel's previous values, yet the stroke fields below
                // are still written from the panel's current UUTValue.
                if (!uutPhy.IsEmpty())
                {
                    testPanel.RefValue = DecimalDigitsRound.RoundDouble(uutInfo.PressureToEMF(RealReferencePressure.P), displayDigits + 1);
                    if (!double.IsNaN(testPanel.RefValue))
                        testPanel.RefValueString = testPanel.RefValue.ToString(string.Format("F{0}", displayDigits + 1));

                    testPanel.UUTValue = uutPhy.Value;
                    testPanel.UUTValueString = testPanel.UUTValue.ToString(string.Format("F{0}", displayDigits));
                }
            }
            testPanel.IsCollectingData = false;

            // Unlike the main loop, the reference is always overwritten here with the current
            // reference pressure; with DefaultDescEqualAsc the Desc fields are copied too.
            if (currStroke == TestStroke.Asc)
            {
                dpgData.AscRefValue = RealReferencePressure.P;
                dpgData.AscRefEMF = uutInfo.PressureToEMF(dpgData.AscRefValue);
                dpgData.AscUUTValue = testPanel.UUTValue;

                if (DefaultDescEqualAsc)
                {
                    dpgData.DescRefValue = dpgData.AscRefValue;
                    dpgData.DescRefEMF = dpgData.AscRefEMF;
                    dpgData.DescUUTValue = dpgData.AscUUTValue;
                }
            }
            else
            {
                dpgData.DescRefValue = RealReferencePressure.P;
                dpgData.DescRefEMF = uutInfo.PressureToEMF(dpgData.DescRefValue);
                dpgData.DescUUTValue = testPanel.UUTValue;
            }

            dpgData.AssignmentData();
            dpgData.FinishTestDate = DateTime.Now;
        }

        /// <summary>
        /// Reads one sensor behind the pressure multiplex switch into dpgData for the stroke, as
        /// the other pressure programs do: its channel is switched, the collect delay waited, and
        /// its multimeter read. TDAP panels, and panels whose multimeter is missing or virtual,
        /// are left alone; a failed switch, a stop or a next-point request ends the read.
        /// </summary>
        private void ReadPressureMultiplexSwitchUUTData(AtmosphericPressureSensorTestPanelViewModel panel,
            RoundTripAtmosphericPressureSensorSetPointData dpgData, TestStroke currStroke)
        {
            if (panel.IsTDAPDevice)
                return;
            if (panel.WorkingMultimeter == null || panel.WorkingMultimeter.CommInstance == null || panel.WorkingMultimeter.CommInstance.IsVirtualed)
                return;
            if (!SetPressureMultiplexSwitchChannel(panel))
                return;

            // The delay may already have filled nominal values for a next-point request, so
            // returning keeps that input from being overwritten by a meter read.
            DelayedDataCollection(currStroke);
            if (ProgramStatus == TestProgramStatus.Stopping || ProgramStatus == TestProgramStatus.CalNextPoint)
                return;

            // The meter reading is stored for the stroke, and the panel is then confirmed so the
            // confirmation loop can move on.
            GetMultimeterCollectedDataWithFilter(panel, dpgData, currStroke);
            panel.IsConfirmUUTValue = true;
        }

        private void DelayedDataCollection(TestStroke currStroke)
        {
            // Measured in 100 ms ticks, so the delay is given in seconds, e.g. 2.5 gives 25 ticks;
            // a value under 0.1 truncates to 0 and there is no wait.
            int delayTime = (int)(this.PJBCHCollectDelayTime * 1000 / 100); // 延迟时间

            while (delayTime > 0)
            {
                delayTime--;
                Thread.Sleep(100);
                // A pause is handled on every tick, a stop returns, and a next-point request fills
                // nominal values before returning.
                if (ProgramStatus == TestProgramStatus.Pausing)
                {
                    SetPauseStatus();
                }
                if (ProgramStatus == TestProgramStatus.Stopping) return;
                if (ProgramStatus == TestProgramStatus.CalNextPoint)
                {
                    GoNextPointConfirmDataInput(currStroke);
                    return;
                }
            }
        }

        protected override void StopCalibration()
        {
            // Clears the collecting flag on every panel before the base stops, so no panel stays
            // in the collecting state.
            foreach (AtmosphericPressureSensorTestPanelViewModel testPanelViewModel in UUTTestPanels)
            {
                testPanelViewModel.IsCollectingData = false;
            }
            base.StopCalibration();
        }

        /// <summary>
        /// The calibration box is vented before the base handles the stop, matching the vent at the
        /// normal end of CalibrationProcess.
        /// </summary>
        public override void OnStoppingCalibration()
        {
            //关闭温度箱 通风状态
            VentTemperatureCalBox(true);

            base.OnStoppingCalibration();
        }

        /// <summary>
        /// 被试测试面板集合改变方法
        /// </summary>
        protected override void UUTTestPanels_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            base.UUTTestPanels_CollectionChanged(sender, e);
            try
            {
                // When a panel is removed, the parallel collector channel it used is released by
                // clearing that channel's control; any failure, such as a missing channel, is
                // swallowed.
                if (e.Action == NotifyCollectionChangedAction.Remove)
                {
                    AtmosphericPressureSensorTestPanelViewModel testPanel = (e.OldItems.SyncRoot as object[])[0] as AtmosphericPressureSensorTestPanelViewModel;
                //从关联的测试通道列表中移除通道
                if (testPanel.SelectedParallelCollectorBoardParameterInfo != null)
                    {
                        int boardPosition = testPanel.SelectedParallelCollectorBoardParameterInfo.Positioin;
                        int channelPosition = testPanel.SelectedParallelCollectorChannelParameterInfo.Positioin;
                        (ParallelCollectorBoardParameters.Where(t => t.Positioin == boardPosition).First()
                            .ChannelInfoList.Where(t => t.Positioin == channelPosition).First() as ParallelCollectorChannelParameterViewModel)
                            .ChannelControl = null;
                    }
                }
            }
            catch
            {
            }
        }
        #region 通信检查

        private bool IsAllCanCommunicate()
        {
            // True only when the panel list is not empty and every panel has a real, non-virtual
            // multimeter.
            if (UUTTestPanels == null || UUTTestPanels.Count == 0) return false;

            for (int i = 0; i < UUTTestPanels.Count; i++)
            {
                AtmosphericPressureSensorTestPanelViewModel testPanel = UUTTestPanels[i] as AtmosphericPressureSensorTestPanelViewModel;
                if (testPanel.WorkingMultimeter == null || testPanel.WorkingMultimeter.CommInstance == null || testPanel.WorkingMultimeter.CommInstance.IsVirtualed)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 开始校准前执行的动作
        /// </summary>
        protected override bool BeforeCalibrationProcess()
        {
            // Panels behind a real multiplex switch start with collection cleared; the method
            // returns true whatever the base reports.
            base.BeforeCalibrationProcess();

            if (this.WorkingPressureMultiplexSwitch != null && !this.WorkingPressureMultiplexSwitch.CommInstance.IsVirtualed)
            {
                foreach (UUTTestPanelViewModelBase testPanel in this.UUTTestPanels)
                {
                    testPanel.IsCollectingData = false;
                }
            }

            return true;
        }

        protected override bool ConfigPressureMultiplexSwitchChannel()
        {
            // Only needed when switch channels are in use but not yet assigned; closing the
            // channel window without confirming blocks the start.
            if (IsUsingPressureMultiplexSwitchChannel() && !this.IsAssignDUTChannel())
            {
                if (OpenPressureMultiplexSwitchChannelWindow())
                {
                    StringBuilder uutNames = new StringBuilder();

                    foreach (UUTTestPanelViewModelBase testPanel in this.UUTTestPanels)
                    {
                        if (testPanel.UUTInfo.IsNeedConfigChannel == false) continue;

                        if (testPanel.DeviceIndex == 0 || testPanel.ChannelNum == 0)
                        {
                            uutNames.Append("," + testPanel.PanelName);
                        }
                    }

                    if (!string.IsNullOrEmpty(uutNames.ToString()))
                    {
                        // Names are gathered with a leading comma, which is removed here, e.g.
                        // ",P1,P3" becomes "P1,P3"; answering No blocks the start, and panels that
                        // need no channel are ignored.
                        string tip = uutNames.ToString().Remove(0, 1);

                        tip = string.Format(LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_CASCADE_DEVICE_SETTINGCHANNEL_MSG"), tip);
                        MessageBoxResult result = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"), tip);

                        if (result == MessageBoxResult.No)
                        {
                            return false;
                        }
                    }
                }
                else return false;
            }

            return true;
        }

        protected override bool IsZero()
        {
            try
            {
                // Waits only with an IWaitZero controller, a non-empty reference and at least one
                // panel with a valid meter; otherwise it returns true at once.
                if (WorkingPressureController != null && WorkingPressureController.CommInstance is IWaitZero && RealReferencePressure != null && !RealReferencePressure.IsEmpty() && UUTTestPanels.FirstOrDefault(uutTestPanel => (uutTestPanel as AtmosphericPressureSensorTestPanelViewModel).IsValidMultimeter) != null)
                {
                    double tolerance = double.NaN;
                    for (int testPanelIndex = 0; testPanelIndex < UUTTestPanels.Count; testPanelIndex++)
                    {
                        AtmosphericPressureSensorInfo uutInfo = UUTTestPanels[testPanelIndex].UUTInfo as AtmosphericPressureSensorInfo;
                        double tvt = uutInfo.GetPressureToleranceValue(CurrentSetPoint.SetPoint, double.NaN);
                        if (double.IsNaN(tolerance) || tolerance > tvt)
                            tolerance = tvt;
                    }

                    if (double.IsNaN(tolerance)) return true;

                    //最多等待60秒
                    DateTime maxTime = DateTime.Now.AddSeconds(60);

                    bool isIn = false;
                    int validCount = 0;
                    do
                    {
                        Thread.Sleep(100);

                        // Counts consecutive polls where the reference minus the set point is
                        // within the smallest tolerance; the loop ends after six in a row or after
                        // 60 seconds, and returns true either way.
                        isIn = RealReferencePressure.P - CurrentSetPoint.SetPoint <= tolerance;
                        if (isIn)
                            validCount++;
                        else
                            validCount = 0;

                        //等5个0
                    } while (DateTime.Now <= maxTime && validCount <= 5);
                }

                return true;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }
        public override void GetWorkingSolutionDevice(CalibrationPointInfo pointInfo)
        {
            base.GetWorkingSolutionDevice(pointInfo);

            // A virtual controller has no real stability, so its stable state is forced true for
            // the wait loops.
            if (this.IsVirtualPressureController)
            {
                this.RealControllerValue.StableState = true;
            }

            // The calibration box is looked up again on every call, so a change in the solution is
            // picked up at the next point.
            this.WorkingAneroidBarometerCalibrationBox = GetWorkingAneroidBarometerCalibrationBox();
        }

        private ConfigurableDevice GetWorkingAneroidBarometerCalibrationBox()
        {
            // The first solution config whose interface ID equals the
            // IAneroidBarometerCalibrationBox type name wins; its first device is used, and a
            // config with no devices yields null.
            foreach (InterfaceDeviceConfigViewModel interfaceDeviceConfigVM in this.TestConfiguration.TestSolution.SolutionConfigs)
            {
                if (interfaceDeviceConfigVM.InterfaceInfo.InterfaceID.Equals(typeof(IAneroidBarometerCalibrationBox).Name))
                {
                    if (interfaceDeviceConfigVM.InterfaceSolutionDevices == null
                        || interfaceDeviceConfigVM.InterfaceSolutionDevices.Count == 0)
                        return null;

                    return interfaceDeviceConfigVM.InterfaceSolutionDevices[0];
                }
            }
            return null;
        }

        bool TryGetIAneroidBarometerCalibrationBoxInstance(ConfigurableDevice aneroidBarometerCalibrationBox, out IAneroidBarometerCalibrationBox instance)
        {
            instance = null;
            // Test mode never drives the box; a missing, virtual or wrong-type device also returns
            // false with a null instance.
            if (SystemTestDevice.IsTestMode)
                return false;

            if (aneroidBarometerCalibrationBox == null || aneroidBarometerCalibrationBox.CommInstance == null || aneroidBarometerCalibrationBox.CommInstance.IsVirtualed == true)
            {
                return false;
            }

            IAneroidBarometerCalibrationBox aneroidBarometerCalibrationBoxInstance = aneroidBarometerCalibrationBox.CommInstance as IAneroidBarometerCalibrationBox;

            if (aneroidBarometerCalibrationBoxInstance == null)
            {
                return false;
            }

            instance = aneroidBarometerCalibrationBoxInstance;
            return true;
        }

        bool VentTemperatureCalBox(bool isVent)
        {
            IAneroidBarometerCalibrationBox dryBlockTemperatureCalibrator;
            // Returns the box's own SetVenting result, or false when no usable box is found.
            if (TryGetIAneroidBarometerCalibrationBoxInstance(this.WorkingAneroidBarometerCalibrationBox, out dryBlockTemperatureCalibrator))
                return dryBlockTemperatureCalibrator.SetVenting(isVent);
            else return false;
        }

        public override void ConfirmStabilityLatestCycleData()
        {
            foreach (AtmosphericPressureSensorTestPanelViewModel testPanelVM in this.UUTTestPanels)
            {
                JJG001_2015_TestData testData = testPanelVM.UUTTestData as JJG001_2015_TestData;

                // Panels that do not check stability are skipped; a panel whose last-cycle data is
                // missing shows an error and returns with the panel still open, so
                // CalibrationProcess keeps waiting.
                if (!testData.IsCheckStability)
                {
                    continue;
                }
                else if (!testData.AssignmentStabilityLatestCycleData())
                {
                    ACalMessageBox.ShowResxError("LANG_MODULE_TESTPROGRAME_PRESSURECONTROLLER_INPUTLASTCYCLEDATA");
                    return;
                }
                testData.CalculateStabilityData(new StringBuilder());
            }

            // Closing the panel is the signal that ends CalibrationProcess's stability wait loop.
            this.IsOpenCycleStabilityDataPanel = false;
        }

        private bool GetIsExistGaugeNeedCheckStability()
        {
            if (this.UUTTestPanels != null)
            {
                for (int i = 0; i < this.UUTTestPanels.Count; i++)
                {
                    JJG001_2015_TestData testData = (this.UUTTestPanels[i] as AtmosphericPressureSensorTestPanelViewModel)?.UUTTestData as JJG001_2015_TestData;

                    if (testData != null)
                    {
                        if (testData.IsCheckStability)
                        {
                            // A stability-checking panel still needs input if any set point has a
                            // blank latest-cycle average error string or a NaN value.
                            bool isExist = testData.SetPointResult.Any(t => string.IsNullOrWhiteSpace(t.LatestCycleAverageReadingErrorString) || double.IsNaN(t.LatestCycleAverageReadingError));
                            if (isExist)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        protected virtual void AutoEnterCalibrationDataLastTime()
        {
            // Applies only in station mode; each panel that checks stability gets its earlier
            // calibration data filled in automatically.
            if (!TestConfiguration.UsingTraditionalModel && this.IsSupportStation)
            {
                foreach (UUTTestPanelViewModelBase testPanel in this.UUTTestPanels)
                {
                    if ((testPanel as AtmosphericPressureSensorTestPanelViewModel)?.UUTTestData is JJG001_2015_TestData td && td.IsCheckStability)
                    {
                        ((AtmosphericPressureSensorTestPanelViewModel)testPanel).AutoGetCalibrationDataLastTime();
                    }
                }
            }
        }
        #endregion
    }

}
