/*
 * Handles the station configuration of a pressure test program. It opens a configuration dialog
 * built by an overridable factory and pushes the accepted settings onto the test configuration,
 * the calibration profile and every station view model. It also edits UUT set points once all
 * panels agree on range and sensor type, and stores per-station UUT info in a Base64 file and
 * reads it back. StationSetting and StationsCache are the shared state: the dialog fills
 * StationSetting before SaveStationConfig and the toolbar methods read it, and GetStationInfo
 * searches the StationsCache that ReadStationInfos loads and SaveStationInfos extends and writes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Windows;
using Cal2.Core.Extensions;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Metro;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.LabDevices;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.TestSolutions;
using Cal2.Wpf.Modules.TestSolutions.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System.Windows.Input;
using Microsoft.Win32;
using System.Windows.Controls;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.Business;
using ICommand = System.Windows.Input.ICommand;

namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    using UUT = Cal2.DomainModel.UUT;
    public abstract partial class PressureTestProgramBaseViewModel : TestProgramViewModelBase
    {
        #region Methods
        #region Public methods

        #region 根据检测方案中的客户自定义业务配置设定当前的检测点配置信息
        /// <summary>
        /// Sets CalibrationProfile.IsTapping and DefaultDescEqualAsc from the customized business
        /// configurations; when StationSetting is null, the company check fails or the UUT type
        /// does not match, both values keep what they had.
        /// </summary>
        public virtual void ChangeCalibrationProfileByCutomBusinessConfig()
        {
            // Tapping and skip-step-down defaults are derived only for pressure and
            // electric-contact gauges, and never for the CALTorroLin company build.
            if (StationSetting != null && ACalProductInfo.Company != CompanyName.CALTorroLin)
            {
                if (TestConfiguration.UUTType.UUTTypeID == UUTTypeConstant.P_DIAL_PRESSURE_GAUGE || TestConfiguration.UUTType.UUTTypeID == UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE)
                {
                    // With a global business type, only the configuration for
                    // StationSetting.BusinessType counts, and if none exists both flags become
                    // false.
                    if (StationSetting.GlobalConfigBusinessType)
                    {
                        // If several configurations share the business type, the first one in the
                        // list wins.
                        CustomizedBusinessConfiguration customizedBusinessConfig = StationSetting.CustomizedBusinessConfigurationList.FirstOrDefault(p => p.BusinessType == StationSetting.BusinessType);
                        CalibrationProfile.IsTapping = customizedBusinessConfig != null && customizedBusinessConfig.IsTapping;
                        DefaultDescEqualAsc = customizedBusinessConfig != null && customizedBusinessConfig.IsSkipStepDownTest;
                    }
                    else
                    {
                        // Per-panel business types: every configuration whose business type
                        // appears on any panel is collected and the flags are OR-ed, e.g. panels
                        // of types A and B where only A taps give IsTapping true; no match gives
                        // false for both.
                        List<CustomizedBusinessConfiguration> configInUUTTestPanel = StationSetting.CustomizedBusinessConfigurationList.Where(p => UUTTestPanels.Any(q => q.UUTInfo.BusinessType == p.BusinessType)).ToList();
                        CalibrationProfile.IsTapping = configInUUTTestPanel.Any(p => p.IsTapping);
                        DefaultDescEqualAsc = configInUUTTestPanel.Any(p => p.IsSkipStepDownTest);
                    }
                }
            }
        }
        #endregion

        #region 多检的话，当第一次测试完成后，计量单位发生更改并重新检定后的操作
        /// <summary>
        /// Does nothing in this class; a derived class supplies the behavior by overriding it.
        /// </summary>
        public virtual void ReCalibrationOfMultipleTestItem()
        {

        }
        #endregion

        #region Command Methods

        #region OpenStationConfig

        /// <summary>
        /// StationSetting is overwritten with the factory result even when that is null, so any
        /// earlier settings object is lost; the base factory returns null, so nothing opens unless
        /// a derived class overrides it.
        /// </summary>
        public virtual void OpenStationConfig()
        {
            StationSetting = this.CreatePressureStationModeConfigVm();
            if (StationSetting != null)
            {
                // The current profile's environment info is written to the ini file before the
                // dialog appears.
                GlobalDAO.SaveEnvironmentInfoToIniFile(this.CalibrationProfile);

                // Only an explicit true result applies the settings; false or null leaves the
                // program unchanged, although StationSetting already holds the new view model.
                bool? dialogResult = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_PressureTestProgram_PressureStationModeConfigView", StationSetting, this.View, this.MyWindow);
                if (dialogResult.HasValue && dialogResult.Value)
                {
                    this.SaveStationConfig();
                }
            }
        }

        /// <summary>
        /// Copies the accepted dialog settings onto the program and then refreshes each station;
        /// StationSetting must be non-null because it is read at once.
        /// </summary>
        protected virtual void SaveStationConfig()
        {
            // Captured first; it can still be forced to true below when the calibration item lists
            // differ, and it then drives both re-initialization and reanalysis of every station.
            var isNeedInitialUUTScaleProfile = StationSetting.IsInitDUTCalibrationProfile;
            LoadEnvironmentInfo(CalibrationProfile);
            // Changed station count or station info rebuilds the station list, so the per-station
            // loop at the end runs over the rebuilt stations.
            if (StationSetting.IsGeneralStationInfoChanged)
            {
                IsVerticalLayoutStationShowCalDataView = false;
                TestConfiguration.StationNumber = StationSetting.StationNumber;
                TestConfiguration.PressureStationInfomation = StationSetting.PressureStationInfomation;
                this.InitialTestProgramStations(true);
            }
            // Width is recalculated only when the layout method really changed.
            if (TestConfiguration.StationLayoutMethod != StationSetting.StationLayoutMethod)
            {
                TestConfiguration.StationLayoutMethod = StationSetting.StationLayoutMethod;
                this.SetUUTPanelWidth();
            }

            this.IsPerformAdjustmentBuiness = StationSetting.IsPerformAdjustment;
            this.IsStationCanQueryUUTByUUTModule = StationSetting.QueryDUTByDUTModule;
            this.IsShowBusinessType = StationSetting.IsShowBusinessType;
            this.IsShowWindowCommandWorkMedium = StationSetting.IsShowWindowCommandWorkMedium;
            this.IsShowWindowCommandCalPlace = StationSetting.IsShowWindowCommandCalPlace;
            // Business-type options apply only in calibration mode or under ISO17025; otherwise
            // CanSetBizType and IsShowBizType keep their values.
            if (GlobalParam.Instance.IsCalibrationMode || (TestConfiguration?.Configuration?.StandardType == IndustryStandardType.ISO17025))
            {
                // When the business type can be set here (adjust type not set per station), the
                // station defaults to saving As Found only.
                this.CanSetBizType = !StationSetting.EnableSettingAdjustTypeAtStation;
                if (CanSetBizType)
                {
                    this.IsStationSaveAsFound = true;
                    this.IsStationSaveAsLeft = false;
                }
                this.IsShowBizType = StationSetting.IsShowBizType;
            }
            EnabledReconginerImageToolTip = GlobalParam.Instance.IsSaveRecognizeImage && GlobalParam.Instance.IsShowRecognizeImage;
            LoadEnvironmentInfo(CalibrationProfile);
            // The manual pressure control button is hidden whenever conversely calibration is
            // selected.
            this.IsShowManualControlPressureButton = !StationSetting.IsConverselyCalibration;
            this.DefaultDescEqualAsc = StationSetting.IsDefaultDescEqualAsc;

            this.BusinessType = StationSetting.BusinessType;
            TestConfiguration.WorkMedium = StationSetting.WorkMedium;
            if (TestConfiguration?.Profile != null)
            {
                TestConfiguration.Profile.CalPlace = StationSetting.CalPlace;
            }
            if (this.CalibrationProfile != null)
            {
                this.CalibrationProfile.CalibrationMethod = StationSetting.CalibrationMethod;
                this.CalibrationProfile.CalPlace = StationSetting.CalPlace;
                this.CalibrationProfile.IsEnableAltitudeCorrection = StationSetting.IsEnableAltitudeCorrection;
            }


            // The calibration place dictionary is reloaded only when the dialog reports a changed
            // list.
            if (StationSetting.IsCalPlaceListChanged)
            {
                this.LoadCalPlaceDictionary();
            }


            // With a Gen2 recognizer, a changed recognizer closes the reader before reinitializing
            // it and only then rebuilds the stations; an unchanged one just restarts the auto
            // standby monitor.
            if (IsGen2Recognizer == true)
            {
                if (StationSetting.IsRecognizerChanged)
                {
                    IsVerticalLayoutStationShowCalDataView = false;
                    this.CloseInstrumentReader();
                    this.InitialInstrumentReader();
                    this.InitialTestProgramStations(true);
                }
                else
                {
                    this.StartAutoStandbyMonitor();
                }
            }

            // Reference settings are stored both on TestConfiguration and on this view model, so
            // both places reflect the dialog.
            TestConfiguration.IsUsingSpecifiedReference = StationSetting.IsUsingSpecifiedReferences;
            TestConfiguration.IsAddInnerModuleInfo = StationSetting.IsAddInnerModuleInfo;
            TestConfiguration.UsingReferenceGroups = StationSetting.UsingReferenceGroups;
            TestConfiguration.UsingReferences = StationSetting.UsingReferences;
            TestConfiguration.MeasurementReferenceDeviceID = StationSetting.MeasurementReferenceDeviceID;
            TestConfiguration.SettingWorkMediumBeforeCal = StationSetting.SettingWorkMediumBeforeCal;
            this.UsingReferences = StationSetting.UsingReferences;
            this.MeasurementReferenceDeviceID = StationSetting.MeasurementReferenceDeviceID;

            // Without specified references, the devices are taken from the test solution instead.
            if (!StationSetting.IsUsingSpecifiedReferences)
            {
                this.InitializeUsingSolutionDevices();
            }

            // Fresh lists replace the previous ones, so standards from an earlier configuration do
            // not pile up.
            this.UsingMeasurementStandards = new List<string>();
            this.UsingMeasurementStandardInfos = new List<MeasurementStandardInfo>();
            foreach (MeasurementStandardInfo item in StationSetting.TestSolutionMStandarInfoList)
            {
                this.UsingMeasurementStandards.Add(item.ID);
                this.UsingMeasurementStandardInfos.Add(item);
            }

            bool hasAddItem = false;
            if (TestConfiguration?.Configuration != null)
            {
                // Each current item must find a partner in the dialog's list with equal Code,
                // ServiceCondition and SelectedStatus; the first item without one stops the
                // search. Items found only in the dialog's list are not looked up here.
                foreach (CalibrationItem item in TestConfiguration.Configuration.CalibrationItemList)
                {
                    var existItem = StationSetting.UUTConfiguration.CalibrationItemList.FirstOrDefault(t => t.Code == item.Code &&
                                                                                                        t.ServiceCondition == item.ServiceCondition &&
                                                                                                        t.SelectedStatus == item.SelectedStatus);
                    if (existItem == null)//如果存在新增的项目
                    {
                        hasAddItem = true;
                        break;
                    }
                }
                // On a mismatch the whole configuration is replaced by the dialog's and the UUT
                // scale profiles are re-initialized.
                if (hasAddItem)
                {
                    isNeedInitialUUTScaleProfile = true;
                    TestConfiguration.Configuration = StationSetting.UUTConfiguration;
                }

            }

            if (this.TestProgramStations?.Count > 0)
            {
                foreach (PressureTestProgramStationViewModel item in this.TestProgramStations)
                {
                    // Without querying DUTs by module, DUT association is turned off and the UUT
                    // ID cleared, so the station no longer refers to a stored device.
                    if (!StationSetting.QueryDUTByDUTModule && item.DUTAssociationMode)
                    {
                        item.DUTAssociationMode = false;
                        if (item.UUT != null)
                            item.UUT.UUTID = string.Empty;
                    }

                    // A global business type clears each UUT's own type; otherwise a UUT without
                    // one receives this.BusinessType's ID and raises a change notification, while
                    // an existing ID is kept.
                    if (StationSetting.GlobalConfigBusinessType)
                    {
                        item.UUT.BusinessTypeID = null;
                    }
                    else
                    {
                        if (!item.UUT.BusinessTypeID.HasValue)
                        {
                            item.UUT.BusinessTypeID = this.BusinessType.TypeID;
                            item.RaiseUUTChanged();
                        }
                    }
                    // Reanalysis follows the same flag as profile re-initialization.
                    var isNeedReanalyse = isNeedInitialUUTScaleProfile;

                    item.UpdateUUTPanel(this.CalibrationProfile, isNeedInitialUUTScaleProfile, isNeedReanalyse);
                    item.UpdateStationInfoAfterSaveConfig();
                }
            }
        }

        /// <summary>
        /// Returns null here, which keeps OpenStationConfig from showing anything; derived classes
        /// return their own configuration view model.
        /// </summary>
        protected virtual PressureStationModeConfigBaseViewModel CreatePressureStationModeConfigVm()
        {
            return null;
        }
        #endregion OpenStationConfig

        #region Config the UUT ponts
        /// <summary>
        /// Edits set points from the first panel's UUT info, which acts as the template for every
        /// station; ValidStationUUTInfo runs first because it ensures all panels share sensor type
        /// and range.
        /// </summary>
        protected virtual void UUTPointConfig()
        {
            string message;
            if (ValidStationUUTInfo(out message))
            {
                var uutInfo = ObjectCloner.Clone<UUTBaseInfo>(UUTTestPanels.FirstOrDefault()?.UUTInfo);
                // A profile that is not a PressureCalibrationProfile becomes null through the as
                // cast, and then nothing happens and no message is shown.
                CalibrationProfileBase profile = uutInfo?.DUTProfile as PressureCalibrationProfile;
                if (uutInfo != null && profile != null)
                {
                    UUT uut = uutInfo.ConvertToUUT();
                    UUTCalProfileHelper calProfileHelper = new UUTCalProfileHelper(uut,
                                                        profile,
                                                        true,
                                                        true,
                                                        MyViewWindow,
                                                        LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTS"));
                    if (calProfileHelper.IsOK)
                    {
                        PressureCalibrationProfile changedProfile = calProfileHelper.Profile.Clone() as PressureCalibrationProfile;
                        // The hook runs before CalibrationProfile is replaced, so an override sees
                        // the old profile on this and the new one as its argument.
                        OnUUTPointConfigClose(changedProfile);
                        this.CalibrationProfile = changedProfile;
                        // Only enabled stations are refreshed, each with both re-initialization
                        // and reanalysis.
                        foreach (PressureTestProgramStationViewModel item in this.TestProgramStations)
                        {
                            if (item.Enabled)
                            {
                                item.UpdateUUTPanel(this.CalibrationProfile, true, true);
                            }
                        }
                    }
                }
            }
            else
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), message);
            }
        }

        /// <summary>
        /// Empty hook, called with the edited profile before it is applied.
        /// </summary>
        protected virtual void OnUUTPointConfigClose(PressureCalibrationProfile profile)
        {
        }

        /// <summary>
        /// 校验各检测位置的被检信息是否一致有效
        /// </summary>
        public virtual bool ValidStationUUTInfo(out string errorMessage)
        {
            // Checks run in this order: no panels, then per-panel range and resolution, then equal
            // sensor types, equal adjust types and finally equal ranges; the first failure sets
            // errorMessage and returns false.
            errorMessage = string.Empty;
            if (UUTTestPanels == null || UUTTestPanels.Count == 0)
            {
                errorMessage = LanguageHelper.Instance.GetString("LANG_MESSAGE_NO_UUT");
                return false;
            }

            List<PressureRange> rangeList = new List<PressureRange>();
            List<PressureSensorType> sensorTypeList = new List<PressureSensorType>();
            List<ElectricContactPressureGaugeAdjustType> adjustTypeList = new List<ElectricContactPressureGaugeAdjustType>();
            foreach (UUTTestPanelViewModelBase panel in UUTTestPanels)
            {
                // Panels whose UUT info is not a PressureGaugeInfo are skipped completely and take
                // no part in any later comparison.
                PressureGaugeInfo gaugeInfo = panel.UUTInfo as PressureGaugeInfo;
                if (gaugeInfo != null)
                {
                    if (gaugeInfo.Range == null || !gaugeInfo.Range.IsValidRange())
                    {
                        errorMessage = LanguageHelper.Instance.GetString("LANG_COMMON_MEASUREMENTRANGECANNOTBEEMPTY");
                        return false;
                    }
                    // NaN and zero count as invalid resolution; any other value, negative ones
                    // included, passes.
                    if (double.IsNaN(gaugeInfo.Resolution) || gaugeInfo.Resolution == 0d)
                    {
                        errorMessage = LanguageHelper.Instance.GetString("LANG_UUT_INVALIDDIVISION");
                        return false;
                    }
                    rangeList.Add(gaugeInfo.Range);
                    sensorTypeList.Add(gaugeInfo.SensorType);
                    ElectricContactPressureGaugeInfo electricContactInfo = gaugeInfo as ElectricContactPressureGaugeInfo;
                    if (electricContactInfo != null)
                    {
                        adjustTypeList.Add(electricContactInfo.ElectricContactAdjustType);
                    }
                }
            }

            // Counts the entries that differ from the first one; an empty list passes because the
            // predicate never runs, so index 0 is never read.
            if (sensorTypeList.Count(sensorType => sensorType != sensorTypeList[0]) > 0)
            {
                errorMessage = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NOTTHESAMEDEVICETYPE");
                return false;
            }
            // Adjust types come only from electric-contact gauges, so plain gauges mixed in add
            // nothing to this comparison.
            if (adjustTypeList != null && adjustTypeList.Count > 0)
            {
                if (adjustTypeList.Count(adjustType => adjustType != adjustTypeList[0]) > 0)
                {
                    errorMessage = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NOTTHESAMEDEVICETYPE");
                    return false;
                }
            }

            string rangeMessage;
            if (!IsAllSameRange(rangeList, out rangeMessage))
            {
                // IsAllSameRange's own message is preferred; an empty one falls back to the
                // generic keep-range-same text.
                if (!string.IsNullOrEmpty(rangeMessage))
                {
                    errorMessage = rangeMessage;
                }
                else
                {
                    errorMessage = LanguageHelper.Instance.GetString("LANG_MESSAGE_KEEP_RANGE_SAME");
                }
                return false;
            }
            return true;
        }

        #endregion

        #region Open Test Program Main Panel

        /// <summary>
        /// Flips the main panel's open state on each call.
        /// </summary>
        protected virtual void OpenTestProgramMainPanel()
        {
            this.IsOpenTestProgramMainPanel = !this.IsOpenTestProgramMainPanel;
        }

        #endregion

        #region UpLoadRecords
        protected virtual void UpLoadRecords()
        {
            // The query is lazy, so each later use re-runs it over the enabled stations' panels.
            var uutPanels = this.TestProgramStations?.Where(t => t.Enabled).Select(t => t.UUTPanel);

            if (uutPanels != null && uutPanels.Count() > 0)
            {
                // The record is built and saved first; the upload runs only when that save
                // succeeds.
                var isSuccessed = this.BuildAndSaveCalibrationRecord(new ObservableCollection<UUTTestPanelViewModelBase>(uutPanels), false, false);

                if (isSuccessed)
                {
                    // The upload goes through the finishing-test options view model's
                    // UploadRecordCommand, using the same enabled panels.
                    OperationOptionsOnFinishingTestViewModel vm = new OperationOptionsOnFinishingTestViewModel(this,
                                                                                                               new ObservableCollection<UUTTestPanelViewModelBase>(uutPanels));
                    vm.UploadRecordCommand.Execute(null);
                }
            }
        }

        #endregion

        #endregion Command Methods

        #region 检测点或站信息的存储与读取
        /// <summary>
        /// Merges the current stations into StationsCache and then writes the whole cache to the
        /// station config file.
        /// </summary>
        private void SaveStationInfos()
        {
            if (IsSupportStation && this.TestProgramStations != null)
            {
                foreach (PressureTestProgramStationViewModel item in TestProgramStations)
                {
                    // With no UUT type, no station is merged, but an existing non-empty cache is
                    // still written.
                    if (TestConfiguration.UUTType != null)
                    {
                        StationInfo stationInfo = GetStationInfo(item);

                        // A new entry records the reader serial when it is known; an existing
                        // entry only gets its Enabled flag and UUT info updated, so a stored
                        // reader serial is never changed here.
                        if (stationInfo == null)
                        {
                            stationInfo = new StationInfo()
                            {
                                Name = item.Name,
                                Enabled = item.Enabled,
                                TestSolutionID = TestConfiguration.TestSolution.ID,
                                CurrentUUTType = TestConfiguration.UUTType,
                            };
                            // UUT info is stored only for a valid range; otherwise a new entry has
                            // none and an existing one keeps its earlier info.
                            if (item.UUT.IsValialRange())
                            {
                                stationInfo.UUTInfo = UUTBaseInfo.CreateInstance(item.UUT);
                            }
                            if (item.IsAutoReader)
                            {
                                stationInfo.IsAutoReader = true;
                                if (!string.IsNullOrEmpty(item.AutoReader?.Device?.CurrentCommunicationConfig?.DeviceSN))
                                {
                                    stationInfo.ReaderSN = item.AutoReader.Device.CurrentCommunicationConfig.DeviceSN;
                                }
                            }
                            this.StationsCache.Add(stationInfo);
                        }
                        else
                        {
                            stationInfo.Enabled = item.Enabled;
                            if (item.UUT.IsValialRange())
                            {
                                stationInfo.UUTInfo = UUTBaseInfo.CreateInstance(item.UUT);
                            }
                        }
                    }
                }



                if ((this.StationsCache?.Count) > 0)
                {
                    try
                    {
                        if (!Directory.Exists(Cal2FileSystem.Instance.UserCalCenterStationConfigPath))
                        {
                            Directory.CreateDirectory(Cal2FileSystem.Instance.UserCalCenterStationConfigPath);
                        }
                        foreach (var item in StationsCache)
                        {
                            //将UUTID去除，保证不访问本地数据库或CD平台
                            if (item.UUTInfo != null)
                                item.UUTInfo.UUTID = string.Empty;
                        }
                        // The cache is binary-serialized, Base64-encoded and written as text;
                        // FileMode.Create replaces any earlier file content.
                        using (MemoryStream stream = SerializerFactory.BinarySerialize(this.StationsCache))
                        {
                            string streamString = Convert.ToBase64String(stream.GetBuffer());
                            using (FileStream fstream = new FileStream(Cal2FileSystem.Instance.StationConfigFile, FileMode.Create))
                            {
                                StreamWriter swriter = new StreamWriter(fstream);
                                swriter.Write(streamString);
                                swriter.Flush();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure in creating the folder, serializing or writing is logged and
                        // not rethrown, so callers get no signal.
                        Cal2Logger.Instance.Exception(ex);
                    }
                }
            }
        }

        /// <summary>
        /// 在保存时将某些数据赋值给缓存对象
        /// </summary>
        protected virtual void AssignmenStationInfoBeforeSave(PressureTestProgramStationViewModel station, ref StationInfo tmpStation)
        {
            // A null reference gets a new StationInfo, and through ref the caller receives it; UUT
            // info is assigned without the range check used in SaveStationInfos.
            if (tmpStation == null) tmpStation = new StationInfo();
            tmpStation.Name = station.Name;
            tmpStation.TestSolutionID = TestConfiguration.TestSolution.ID;
            tmpStation.CurrentUUTType = station.UUT.CurrentUUTType;
            tmpStation.Enabled = station.Enabled;
            tmpStation.UUTInfo = UUTBaseInfo.CreateInstance(station.UUT);
        }

        /// <summary>
        /// Loads StationsCache from the Base64 file; the cache is first made non-null, so a missing
        /// file leaves an empty or already filled list.
        /// </summary>
        private void ReadStationInfos()
        {
            if (IsSupportStation && this.TestProgramStations != null)
            {
                if (StationsCache == null)
                {
                    StationsCache = new List<StationInfo>();
                }
                try
                {
                    if (File.Exists(Cal2FileSystem.Instance.StationConfigFile))
                    {
                        using (StreamReader sreder = new StreamReader(Cal2FileSystem.Instance.StationConfigFile))
                        {
                            object instance = SerializerFactory.BinaryDeserialize(typeof(List<StationInfo>), Convert.FromBase64String(sreder.ReadToEnd()));
                            if (instance != null)
                            {
                                // If the deserialized object is not a List<StationInfo>, the as
                                // cast leaves StationsCache null.
                                StationsCache = instance as List<StationInfo>;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
            }
        }

        /// <summary>
        /// Finds the cached entry for a station among entries of the current test solution and UUT
        /// type; StationsCache must already be non-null.
        /// </summary>
        public StationInfo GetStationInfo(PressureTestProgramStationViewModel station)
        {
            StationInfo tmp = null;
            var stationsCacheInfo = StationsCache.Where(t => t.TestSolutionID == TestConfiguration.TestSolution.ID && t.CurrentUUTType.UUTTypeID == TestConfiguration.UUTType.UUTTypeID);
            if (IsGen2Recognizer)
            {
                if (!string.IsNullOrEmpty(station.AutoReader?.Device?.CurrentCommunicationConfig?.DeviceSN))
                {
                    // With a Gen2 recognizer the names must match; when the reader serial is
                    // known, it must match as well.
                    tmp = stationsCacheInfo.FirstOrDefault(t => t.IsAutoReader && station.Name == t.Name
                        &&
                            t.ReaderSN == station.AutoReader.Device.CurrentCommunicationConfig.DeviceSN);
                }
                else
                {
                    // Without a reader serial, the first auto-reader entry with the station name
                    // is taken.
                    tmp = stationsCacheInfo.FirstOrDefault(t => t.IsAutoReader && station.Name == t.Name);
                }
            }
            else
            {
                // Without a Gen2 recognizer only the name is compared, so auto-reader entries with
                // the same name can match as well.
                tmp = stationsCacheInfo.FirstOrDefault(t => station.Name == t.Name);
            }
            return tmp;
        }
        #endregion

        #region 工具栏配置
        /// <summary>
        /// 载入是否显示工具栏相关设置
        /// </summary>
        private void LoadWindowCommandSettings()
        {
            // Verifier and auditor fields are turned on only when changing the auditor is
            // permitted; otherwise both are forced off whatever the settings say.
            this.CanSetVerifierAndAuditor = GlobalParam.Instance.IsPermitChangeAuditor;
            if (CanSetVerifierAndAuditor)
            {
                this._IsShowVerifier = StationSetting.IsShowVerifier;
                this._IsShowAuditor = StationSetting.IsShowAuditor;
            }
            else
            {
                this._IsShowVerifier = false;
                this._IsShowAuditor = false;
            }

            // Same calibration-mode or ISO17025 condition as in SaveStationConfig; outside it the
            // business-type fields stay unchanged.
            if (GlobalParam.Instance.IsCalibrationMode || (TestConfiguration?.Configuration?.StandardType == IndustryStandardType.ISO17025))
            {
                this._CanSetBizType = !StationSetting.EnableSettingAdjustTypeAtStation;
                this._IsShowBizType = StationSetting.IsShowBizType;
            }
            this._IsShowCalDate = StationSetting.IsShowCalDate;
            this._IsShowBusinessType = StationSetting.IsShowBusinessType;

            this._IsShowWindowCommandEnvironmentInfo = StationSetting.IsShowWindowCommandEnvironmentInfo;
            this._IsShowWindowCommandWorkMedium = StationSetting.IsShowWindowCommandWorkMedium;
            this._IsShowWindowCommandCalPlace = StationSetting.IsShowWindowCommandCalPlace;
        }

        /// <summary>
        /// 保存是否显示工具栏相关设置
        /// </summary>
        private void SaveWindowCommandSettings()
        {
            // Copies the current toolbar flags back onto StationSetting and lets it store them;
            // with no StationSetting nothing is saved.
            if (StationSetting != null)
            {
                StationSetting.IsShowCalDate = this.IsShowCalDate;
                StationSetting.IsShowVerifier = this.IsShowVerifier;
                StationSetting.IsShowAuditor = this.IsShowAuditor;
                StationSetting.IsShowBusinessType = this.IsShowBusinessType;
                StationSetting.IsShowBizType = this.IsShowBizType;
                StationSetting.IsShowWindowCommandEnvironmentInfo = this.IsShowWindowCommandEnvironmentInfo;
                StationSetting.IsShowWindowCommandWorkMedium = this.IsShowWindowCommandWorkMedium;
                StationSetting.IsShowWindowCommandCalPlace = IsShowWindowCommandCalPlace;
                StationSetting.SaveWindowCommandSettings();
            }
        }
        #endregion

        #region Station Uniqueness checking

        /// <summary>
        /// 检查当前台面的设备是否检过, 如果检过，则加红显示
        /// </summary>
        protected void CheckStationUUTRecentlyCalState()
        {
            // A station is marked as already tested only when it is enabled, in DUT association
            // mode, has a UUT ID and has records from the past month; the continue skips the
            // reset, and every other station is set to false.
            foreach (PressureTestProgramStationViewModel station in this.TestProgramStations)
            {
                if (station.Enabled && station.UUT != null && station.DUTAssociationMode &&
                    !string.IsNullOrEmpty(station.UUT.UUTID))
                {
                    var recentlyMonthData = CalibrationDataDAO.GetPastMonthViewDataByCondition(station.UUT.UUTID);
                    if (recentlyMonthData.Count > 0)
                    {
                        station.DUTAssociationModeAlreadyTest = true;
                        continue;
                    }
                }
                station.DUTAssociationModeAlreadyTest = false;
            }
        }

        /// <summary>
        /// Returns true when the check fails, that is when some stations share a unique field,
        /// after showing a warning that lists them.
        /// </summary>
        protected virtual bool CheckStationUUTUnique()
        {
            var isCheckFail = false;

            var uniqueFieldSampleNameList = this.GetStationNameOfSameUniqueField();
            if (uniqueFieldSampleNameList != null && uniqueFieldSampleNameList.Count > 0)
            {
                isCheckFail = true;
                // Station names are joined one per line under the failure text.
                var message = string.Join(System.Environment.NewLine, uniqueFieldSampleNameList);
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"), LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_CONFIG_STATION_UUT_UNIQUENESS_CHECK_FAIL") + System.Environment.NewLine + message);
            }

            return isCheckFail;
        }

        public void RealTimeCheckStationUUTUnique()
        {
            var uniqueFieldSampleNameList = this.GetStationNameOfSameUniqueField();

            // Every flag is reset first, then set again only for stations whose name is in the
            // duplicate list, compared by exact string match.
            foreach (PressureTestProgramStationViewModel stationModel in this.TestProgramStations)
            {
                stationModel.IsUniqueFieldOfStationSameAsOther = false;
                if (uniqueFieldSampleNameList != null && uniqueFieldSampleNameList.Count > 0)
                {
                    if (uniqueFieldSampleNameList.Contains(stationModel.Name))
                    {
                        stationModel.IsUniqueFieldOfStationSameAsOther = true;
                    }
                }
            }
        }

        public void ClearStationUniqueFieldSampleState()
        {
            // Clears the duplicate flag on every station without checking uniqueness again.
            foreach (PressureTestProgramStationViewModel stationModel in this.TestProgramStations)
            {
                stationModel.IsUniqueFieldOfStationSameAsOther = false;
            }
        }

        #endregion

        #endregion
        #endregion
    }
}
