/*
 * Partial view model for a blood pressure simulator test program that manages unit-under-test
 * panels, stations, station settings and re-calibration. ReCalibrationOfMultipleTestItem builds a
 * matrix of each set-point item against each panel from JJF1626_2017_TestData statuses. It shows
 * that matrix in a dialog, ticks the chosen items in the profile, writes the profile back to the
 * first station's UUT and restarts calibration. All UUT creation paths end in ProcessAddingUUTList
 * or AddUUTPanel, which appends a BloodPressureSimulatorTestPanelViewModel to UUTTestPanels. The
 * business type is shared through an INI file that OnBusinessTypeChecked writes and
 * GetBusinessType reads. OnStoppingCalibration undoes the live-reading flags and the retest marks
 * that the re-calibration path sets.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Threading;
using Cal2.Core.Extensions;
using Cal2.Device.Interfaces.Pressure;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Windows.Mvvm;
using Cal2.UserPlugin;
using Cal2.Wpf.Modules.BaseData.ViewModels;
using Cal2.Wpf.Modules.DataCenter.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.Entities;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.DomainModel.TestConfiguration.TestProgram;

namespace Cal2.Wpf.Modules.BloodPressureSimulatorTestProgram.ViewModels
{
    /// <summary>
    /// Test center view model.
    /// </summary>
    public partial class BloodPressureSimulatorTestProgramViewModel : PressureTestProgramBaseViewModel
    {
        /// <summary>
        /// 得到该被检仪器(test data)检定状态
        /// 若检定通过则返TRUE,
        /// 若不通过则返FALSE,
        /// 若无检定则返回NULL
        /// </summary>
        /// <param name="uutTestData"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        private bool? GetTestPanelTestDataTestItemStatus(JJF1626_2017_TestData uutTestData, string code)
        {
            // Pairs each of the five item codes with the status held on the test data; the first
            // entry pairs the reading-error code with the static-pressure-error status.
            var ls = new[] 
            { 
                new {Code = uutTestData.TestItemOfReadingErrorWithCode.CalibrationItemCode, Status = uutTestData.TestItemOfStaticPressureError}, 
                new {Code = uutTestData.TestItemOfSimulateBloodPressureRangeWithCode.CalibrationItemCode, Status = uutTestData.TestItemOfSimulateBloodPressureRange}, 
                new {Code = uutTestData.TestItemOfRepeatabilityWithCode.CalibrationItemCode, Status = uutTestData.TestItemOfRepeatability}, 
                new {Code = uutTestData.TestItemOfPulseRateErrorWithCode.CalibrationItemCode, Status = uutTestData.TestItemOfPulseRateError}, 
                new {Code = uutTestData.TestItemOfAirTightnessWithCode.CalibrationItemCode, Status = uutTestData.TestItemOfAirTightness}
            };
            // Stays null when no entry has the requested code, or when the matched status is
            // neither Pass nor UnPass, for example InCalibration.
            bool? b = null;
            // If several entries share the same code, the first one in the array decides the
            // result.
            var lcr = ls.FirstOrDefault(mp => mp.Code == code);
            if (lcr != null)
            {
                if (lcr.Status == CalibrationRecordTestItemStatus.Pass)
                    b = true;
                else if (lcr.Status == CalibrationRecordTestItemStatus.UnPass)
                    b = false;
            }
            return b;
        }

        /// <summary>
        /// Builds one status row per profile set-point item, with one cell per panel, and shows
        /// them in a dialog. If the user confirms, the chosen items are cleared, enabled in the
        /// profile, saved to the first station's UUT, and calibration is restarted in retest mode.
        /// </summary>
        public override void ReCalibrationOfMultipleTestItem()
        {
            var profile = CalibrationProfile as BloodPressureSimulatorCalibrationProfile;
            // Does nothing when the profile is not a blood pressure simulator profile or when
            // there are no panels.
            if (profile != null && UUTTestPanels != null && UUTTestPanels.Count > 0)
            {
                var items = profile.GetAllSetPointItemList();
                var statusItems = new ObservableCollection<ReCalibrationTestItemStatus>();
                foreach (var item in items)
                {
                    var pss = new ObservableCollection<ReCalibrationTestPanelStatus>();
                    
                    foreach (var p in UUTTestPanels)
                    {
                        bool? b = null;
                        
                        if (p.UUTTestData != null)
                        {
                            // A panel with null test data, or with data of another type, keeps a
                            // null cell, so it counts as not checked for that item.
                            var uutTestData = p.UUTTestData as JJF1626_2017_TestData;
                            if (uutTestData != null)
                                b = GetTestPanelTestDataTestItemStatus(uutTestData, item.TestItemID);
                        }

                        pss.Add(new ReCalibrationTestPanelStatus(p.PanelName, b));
                    }
                    //GetTestPanelTestDataTestItemStatus 可能会返回为“NULL”
                    bool isAnyPanelNotChecked = pss.Any(i => (null == i.IsPassed));
                    // The row is flagged when any cell is null; for example, cells Pass, UnPass
                    // and null give true, while Pass and UnPass alone give false.
                    statusItems.Add(new ReCalibrationTestItemStatus(item.TestItemID, item.TestItemName, isAnyPanelNotChecked, pss));
                }

                var vm = new ReCalibrationTestItemConfigViewModel(statusItems, true);
                //弹出检定项再配置界面 
                var result = _uiVisualizer.ShowDialog("Cal2UI_PressureTestProgram_ReTestItemConfigView", vm, this);
                // A dialog result of false or null leaves the profile, the test data and the
                // program status untouched.
                if (result.HasValue && result.Value)
                {
                    // The loop covers only the ticked items, and for each one it clears data only
                    // on the first panel's test data.
                    foreach (var t in vm.TestItems.Where(p => p.IsChecked))
                    {
                        //防止只进行单项再检定时，其他“未检测”的检定项也被设为true
                        (UUTTestPanels[0].UUTTestData as JJF1626_2017_TestData).ClearTestItemData(t.TestItemID);

                        // Each branch enables the profile item whose ID matches the ticked item;
                        // an item that is already checked is left as it is, and the chain stops at
                        // the first matching ID.
                        if (profile.TestItemOfStaticPressureError.TestItemID == t.TestItemID
                            && !profile.TestItemOfStaticPressureError.IsChecked)
                        {
                            profile.TestItemOfStaticPressureError.IsChecked = true;
                        }
                        else if (profile.TestItemOfSimulateBloodPressureRange.TestItemID == t.TestItemID
                                 && !profile.TestItemOfSimulateBloodPressureRange.IsChecked)
                        {
                            profile.TestItemOfSimulateBloodPressureRange.IsChecked = true;
                        }
                        else if (profile.TestItemOfBloodRepeatability.TestItemID == t.TestItemID
                                 && !profile.TestItemOfBloodRepeatability.IsChecked)
                        {
                            profile.TestItemOfBloodRepeatability.IsChecked = true;
                        }
                        else if (profile.TestItemOfPulseRateError.TestItemID == t.TestItemID
                                 && !profile.TestItemOfPulseRateError.IsChecked)
                        {
                            profile.TestItemOfPulseRateError.IsChecked = true;
                        }
                        else if (profile.TestItemOfAirTightness.TestItemID == t.TestItemID
                                 && !profile.TestItemOfAirTightness.IsChecked)
                        {
                            profile.TestItemOfAirTightness.IsChecked = true;
                        }
                    }

                    //在这里更新UUT的Profile文件
                    if (profile != null)
                    {
                        // The updated points are merged into the first station's UUT, and that
                        // UUT's CalProfileData is replaced with the binary-serialized result.
                        var FTP = UpdateUUTProfilePoints(profile, TestProgramStations[0].UUT);
                        TestProgramStations[0].UUT.CalProfileData = SerializerFactory.BinarySerialize(FTP).GetBuffer();
                    }

                    // Keeps the dialog's item list so that the restarted run can tell which items
                    // are being redone.
                    ReTestTestItems = vm.TestItems;
                    
                    ///增加标记
                    TestProgramStations?.ForEach(station => station.UUTPanel.IsRetest = true);
                    // Sets the first panel's overall result to InCalibration just before
                    // StartCalibration; OnStoppingCalibration later clears the IsRetest marks set
                    // on the line above.
                    UUTTestPanels[0].UUTTestData.TestResult = CalibrationRecordTestItemStatus.InCalibration;
                    StartCalibration();
                }
            }
        }
        /// <summary>
        /// Opens the add-UUT dialog seeded from the test configuration and passes the confirmed
        /// list to ProcessAddingUUTList. Exceptions go to ExceptionHelper rather than to the
        /// caller.
        /// </summary>
        protected override void BatchNewUUT()
        {
            try
            {
                AddUUTViewModel vm = new AddUUTViewModel(TestConfiguration);
                bool? b = _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", vm);
                if (b.HasValue && b.Value)
                {
                    ProcessAddingUUTList(vm.UUTList);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Works the same way as the parameterless overload, except that the dialog is seeded with
        /// the given UUT list.
        /// </summary>
        protected override void BatchNewUUT(ObservableCollection<Cal2.DomainModel.UUT> uutList)
        {
            try
            {
                AddUUTViewModel vm = new AddUUTViewModel(uutList);
                bool? b = _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", vm);
                if (b.HasValue && b.Value)
                {
                    ProcessAddingUUTList(vm.UUTList);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Lets the user complete UUT details returned by a user plugin, using both the UUT list
        /// and the unique-number list from the message, before the result is added.
        /// </summary>
        protected override void UserPluginDUTInfoSupplement(UUTResponseMsg uutMsg)
        {
            try
            {
                AddUUTViewModel vm = new AddUUTViewModel(uutMsg.UUTList, uutMsg.UniqueNoList, true);
                bool? b = _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", vm);
                if (b.HasValue && b.Value)
                {
                    ProcessAddingUUTList(vm.UUTList);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Shows the edit dialog for a single UUT and returns true only when the dialog is
        /// confirmed. The RefreshUUT delegate points at AddUUTPanel, so the dialog can add panels
        /// through the same method. With a Gen2 recognizer the batch button is hidden, and database
        /// saving is skipped only when that recognizer is also recognizing multiple DUTs.
        /// </summary>
        public override bool AddUUT(Cal2.DomainModel.UUT uut)
        {
            RefreshUUTHandler RefreshUUT = new RefreshUUTHandler(AddUUTPanel);
            EditUUTViewModel vm = new EditUUTViewModel(uut, RefreshUUT, TestConfiguration.Configuration, IsRecognizedDutInfo)
            {
                Title = LanguageHelper.Instance.GetString("LANG_UUT_NEWUUT"),
                IsShowOnlyAddBtn = true,
                IsTestProgramEntry = true,
                IsEnableEditUUTType = false,
                IsShowEditBatchButton = !IsGen2Recognizer,
                IsSaveToDatabase = !(IsGen2Recognizer && IsRecognizingMultipleDutInfo)
            };
            
            bool? b = ModuleManager.Instance.ShowView(_uiVisualizer, "EditUUTView", vm, View, MyWindow);
            if (b.HasValue && b.Value)
            {
                // A missing resolution only raises a warning; the UUT is still added below.
                if (!vm.UUT.Resolution.HasValue) ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_RESOULATIONISNULL"));
                if (!vm.IsBatchMode)
                {
                    AddUUTPanel(vm.UUT);
                }
                else
                {
                    // In batch mode a null or empty batch list adds no panel, but the method still
                    // returns true.
                    if (vm.BatchUUTList != null && vm.BatchUUTList.Count > 0)
                    {
                        foreach (Cal2.DomainModel.UUT uItem in vm.BatchUUTList)
                        {
                            AddUUTPanel(uItem);
                        }
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// 得到多次往返中设定点数据
        /// </summary>
        protected RoundTripBloodPressureSimulatorSetPointData GetRoundTripSetPointData(TestDataBase td, int setPointIndex)
        {
            // The index selects a set point in PressureData; the data must be
            // JJF1626_2017_TestData for the cast to yield a value.
            return (td as JJF1626_2017_TestData).PressureData[setPointIndex];
        }

        protected override void AddUUTPanel(UUTBaseInfo uut)
        {
            // Each new panel receives this view model as its owner, so it can reach program-level
            // settings.
            var panel = new BloodPressureSimulatorTestPanelViewModel(uut, TestConfiguration, this);
            UUTTestPanels.Add(panel);
        }

        /// <summary>
        /// Copies the air-tightness and amplitude settings from the station view model into the
        /// profile. It then sets each panel's repeatability amplitude unit from those settings
        /// before the base save runs, so the base save sees the updated profile.
        /// </summary>
        protected override void SaveStationConfig()
        {
            if (CalibrationProfile != null)
            {
                if (CalibrationProfile is BloodPressureSimulatorCalibrationProfile profile && StationSetting is BloodPressureSimulatorStationModeConfigViewModel model)
                {
                    profile.AirTightnessTestByDUT = model.AirTightnessTestByDUT;
                    profile.IsElectricalSignalAmplitude = model.IsElectricalSignalAmplitude;
                    profile.ElectricalSignalAmplitudeRangeUnit = model.ElectricalSignalAmplitudeRangeUnit;

                    #region 脉率误 RepeatabilityAmplitudeUnit

                    if (UUTTestPanels != null && UUTTestPanels.Count > 0)
                    {
                        for (int i = 0; i < UUTTestPanels.Count; i++)
                        {
                            if (UUTTestPanels[i].UUTTestData is JJF1626_2017_TestData jjfTestData
                                && UUTTestPanels[i].UUTInfo is BloodPressureSimulatorInfo pressureGaugeInfo &&
                                pressureGaugeInfo.Range != null && !Unit.IsEmpty(pressureGaugeInfo.Range.Unit))
                            {
                                // Electrical amplitude mode uses the configured amplitude unit;
                                // otherwise the unit comes from the panel's range. Panels with no
                                // range or an empty range unit keep their current unit.
                                jjfTestData.RepeatabilityAmplitudeUnit = profile.IsElectricalSignalAmplitude
                                        ? profile.ElectricalSignalAmplitudeRangeUnit : pressureGaugeInfo.Range.Unit.ToString();
                            }
                        }
                    }
                    #endregion 脉率误
                }
            }
            base.SaveStationConfig();
        }

        /// <summary>
        /// Returns the first device of the first solution config whose interface ID equals the
        /// acquisition-module interface name. It returns null when no config matches or the
        /// matching config has no devices, and later configs with the same ID are never examined.
        /// </summary>
        public override ConfigurableDevice GetWorkingDynamicPressureHighSpeedAcquisitionModule(CalibrationPointInfo calPoint)
        {
            #region 获得当前有效的标准表

            foreach (var item in TestConfiguration.TestSolution.SolutionConfigs)
            {
                if (item.InterfaceInfo.InterfaceID.Equals(typeof(IDynamicPressureHighSpeedAcquisitionModule).Name))
                {
                    if (item.InterfaceSolutionDevices == null || item.InterfaceSolutionDevices.Count == 0) return null;
                    return item.InterfaceSolutionDevices[0];
                }
            }

            return null;
            #endregion 获得当前有效的标准表
        }

        /// <summary>
        /// Allows exactly one station: the first enabled one. If none is enabled, the collection
        /// holds a single null element.
        /// </summary>
        protected override ObservableCollection<PressureStationInfo> GetAllowedInitializationStationNumber()
        {
            return new
                ObservableCollection<PressureStationInfo>
                {
                    TestConfiguration.PressureStationInfomation.FirstOrDefault(i => i.IsEnable)
                };
        }

        /// <summary>
        /// 是否校准结束
        /// </summary>
        public void IsCalibratUUtFinshed()
        {
            // Checks every cycle, panel and set point, and returns at the first invalid result
            // with threads and status unchanged; for example, 2 cycles, 3 panels and 5 points mean
            // up to 30 checks. Only when all are valid does it stop the worker threads, stamp
            // finish dates and mark the program Finished.
            var profile = CalibrationProfile;
            // CycleCount and PointCount are shared properties, so each call also overwrites them
            // from the current profile.
            CycleCount = profile.Cycles;
            PointCount = profile.Points.Count;
            //循环次数
            for (int cIndex = 0; cIndex < CycleCount; cIndex++)
            {
                //被试
                for (int uutIndex = 0; uutIndex < UUTTestPanels.Count; uutIndex++)
                {
                    //设定点
                    for (int spIndex = 0; spIndex < PointCount; spIndex++)
                    {
                        // SetPointResult is indexed by set point first and cycle second.
                        var setpoint = (UUTTestPanels[uutIndex].UUTTestData as JJF1626_2017_TestData).SetPointResult[spIndex][cIndex];
                        if (!(UUTTestPanels[uutIndex].UUTTestData as JJF1626_2017_TestData).ValidSingleSetPoint(setpoint))
                        {
                            return;
                        }
                    }
                }
            }

            // Each thread is aborted only if it exists and has not already stopped.
            if (readLiveDataThread != null && readLiveDataThread.ThreadState != ThreadState.Stopped)
            {
                readLiveDataThread.Abort();
            }

            if (uutLiveDataThread != null && uutLiveDataThread.ThreadState != ThreadState.Stopped)
            {
                uutLiveDataThread.Abort();
            }

            if (calibrationProcedureThread != null && calibrationProcedureThread.ThreadState != ThreadState.Stopped)
            {
                calibrationProcedureThread.Abort();
            }

            for (int j = 0; j < UUTTestPanels.Count; j++)
            {
                var td = UUTTestPanels[j].UUTTestData as JJF1626_2017_TestData;
                // Every panel's test data receives the local time at which the loop reached it.
                td.FinishTestDate = DateTime.Now;
            }

            ProgramStatus = TestProgramStatus.Finished;
        }

        /// <summary>
        /// The base settings are applied first. Each JJF1626_2017_TestData panel then gets
        /// repeatability amplitude digits from the high-speed acquisition module's decimal setting.
        /// </summary>
        public override void SetUUTTestPanelReferenceDecimalDigits()
        {
            base.SetUUTTestPanelReferenceDecimalDigits();
            for (int i = 0; i < UUTTestPanels.Count; i++)
            {
                UUTTestPanelViewModelBase panel = UUTTestPanels[i];
                if (panel != null && panel.UUTTestData != null && panel.UUTTestData is JJF1626_2017_TestData)
                {
                    (panel.UUTTestData as JJF1626_2017_TestData).InitilizeRepeatabilityAmplitudeDigits(DynamicPressureHighSpeedAcquisitionModuleDigitDecimals);
                }
            }
        }

        /// <summary>
        /// Controls how reference readings are formatted as text for display.
        /// </summary>
        public override string RoundPressureReferenceData(double data)
        {
            if (IsCalibrationControlFunction)
            {
                //电信号测量精度需要在高速模块中配置,如果没有配置,则不做舍入
                return DynamicPressureHighSpeedAcquisitionModuleDigitDecimals >= 0 ? DecimalDigitsRound.Round(data, DynamicPressureHighSpeedAcquisitionModuleDigitDecimals) : data.ToString();
            }
            else
            {
                return base.RoundPressureReferenceData(data);
            }
        }

        private void CloseStepPromptInfo()
        {
            IsShowStepPromptInfo = false;
        }

        /// <summary>
        /// Forces station mode with a horizontal layout and creates the station setting before the
        /// base initialization runs, so the base sees these values. This station setting has a null
        /// owner, whereas CreatePressureStationModeConfigVm passes this.
        /// </summary>
        public override void InitializeTestProgram()
        {
            if (TestConfiguration != null)
            {
                TestConfiguration.UsingTraditionalModel = false;
                TestConfiguration.StationLayoutMethod = LayoutMethod.Horizontal;
            }
            IsSupportStation = true;
            StationSetting = new BloodPressureSimulatorStationModeConfigViewModel(IsGen2Recognizer, TestConfiguration, null);
            base.InitializeTestProgram();
        }

        public override void OpenDataCenter()
        {
            // The data center is opened filtered to the current UUT type.
            SpecifyUUTDataCenterViewModel dataCenterVm = new SpecifyUUTDataCenterViewModel(TestConfiguration.UUTType);
            ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_DataProgram_SpecifyUUTDataCenterView", dataCenterVm, this.View, MyWindow);
        }

        public override StationSelectionDUTFieldVisibilityState GetDUTFieldVisibility()
        {
            // Number-type fields are shown only when both the field setting and the matching
            // global numbering setting are in use. Customer, name, manufacturer and model depend
            // only on the field setting.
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
        /// Reads the business type from the same INI section and key that OnBusinessTypeChecked
        /// writes. An empty value, a non-numeric value or 0 falls back to the base result.
        /// </summary>
        protected override BusinessType GetBusinessType()
        {
            string name = Cal2FileSystem.Instance.CalibrationConfigPath;
            string type = INIFile.ReadINIValue(Path.Combine(name, "BloodPressureSimulatorCalibrationConfig.ini"), "BusinessType", "Type");

            int typeID;
            if (!String.IsNullOrEmpty(type) && Int32.TryParse(type, out typeID) && typeID != 0)
            {
                return BusinessType.Parse(typeID);
            }
            else
            {
                return base.GetBusinessType();
            }
        }

        /// <summary>
        /// Parameters that are not a BusinessType are ignored. Otherwise the choice is applied to
        /// this view model, written to the INI file so the next GetBusinessType returns it, and
        /// passed to the station setting.
        /// </summary>
        protected override void OnBusinessTypeChecked(object param)
        {
            if (param is BusinessType btype)
            {
                this.BusinessType = btype;

                string name = Cal2FileSystem.Instance.CalibrationConfigPath;
                INIFile.WriteINIValue(Path.Combine(name, "BloodPressureSimulatorCalibrationConfig.ini"), "BusinessType", "Type", this.BusinessType.TypeID.ToString());

                StationSetting.BusinessType = btype;
            }
        }

        protected override PressureStationModeConfigBaseViewModel CreatePressureStationModeConfigVm()
        {
            return new BloodPressureSimulatorStationModeConfigViewModel(IsGen2Recognizer, TestConfiguration, this);
        }

        protected override PressureTestProgramStationViewModel CreateStation(AutoReaderViewModel autoReader)
        {
            // A station is created with or without the auto reader, depending on whether one was
            // supplied.
            if (autoReader == null)
            {
                return new BloodPressureSimulatorStationViewModel(this);
            }
            else
            {
                return new BloodPressureSimulatorStationViewModel(this, autoReader);
            }
        }

        public override void OnActivatedWindow()
        {
            // Without a configuration or at least one panel, the method returns before
            // firstActivated can change.
            if (TestConfiguration == null || UUTTestPanels == null || UUTTestPanels.Count == 0) return;
            if (!firstActivated) return;

            // firstActivated is cleared only when the program was not entered from the data center
            // or from a shortcut.
            if (TestConfiguration.CallEntry != TestProgramConfiguration.TestProgramCallEntry.DataCenter && 
                TestConfiguration.CallEntry != TestProgramConfiguration.TestProgramCallEntry.MyShortcut)
            {
                firstActivated = false;
            }
        }

        #region 停止校准==HandleStopCalibration

        /// <summary>
        /// Resets the control-function, prompt, waveform-reading and air-tightness flags before the
        /// base stop logic runs. An exception during the reset is logged and does not prevent the
        /// base stop.
        /// </summary>
        public override void OnStoppingCalibration()
        {
            try
            {
                CurrentControlTestItem = null;
                IsCalibrationControlFunction = false;
                IsShowStepPromptInfo = false;
                IsShowManuallyDeterminedSimulateBloodPressureRangeResult = false;
                StepPromptInfo = String.Empty;
                IsReadingSimulatorBloodPressureWaveFormData = false;
                IsCalculateAmplitude = false;
                IsReadingPressureRepeatabilityWaveFormData = false;
                IsReadingPulseRateErrorWaveFormData = false;
                IsReadingLiveDataOfAirTightnessTestItem = false;
                IsSavingLiveDataOfAirTightnessTestItem = false;

                // The timer and waveform-count displays go back to their idle text, so the next
                // run starts from blank values.
                PulseRateErrorTestTimeDisplay = "00:00";
                PulseRateErrorWaveformCount = "---";

                AirTightnessStableDurationDisplay = "00:00";
                AirTightnessTestDurationDisplay = "00:00";
                IsOpenAirTightnessDataInputPanel = false;
                CloseFastReading();
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
            base.OnStoppingCalibration();
            // Clears the retest marks set by ReCalibrationOfMultipleTestItem.
            TestProgramStations?.ForEach(station => station.UUTPanel.IsRetest = false);

            // The re-calibration entry is offered only when the first panel has both test data and
            // a calibration record.
            IsShowReCalibrationOfMultipleTestItem = UUTTestPanels != null && UUTTestPanels.Count > 0 && UUTTestPanels[0].UUTTestData != null &&
                                                    UUTTestPanels[0].CalRecord != null;
        }
        #endregion 停止校准==HandleStopCalibration
    }
}
