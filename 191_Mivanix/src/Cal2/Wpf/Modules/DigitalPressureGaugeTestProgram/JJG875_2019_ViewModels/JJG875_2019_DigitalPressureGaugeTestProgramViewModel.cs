/*
 * Runs a JJG875-2019 digital pressure gauge test by overriding hooks of
 * DigitalPressureGaugeTestProgramViewModelBase, and works on the data as JJG875_2019_TestData.
 * When the test configuration turns the traditional model off, initialization switches on station
 * mode. Station mode changes the view name, and the stability summary then walks enabled stations
 * instead of UUT panels. During a run, SetTestDataStatus and ClearTestDataStatus keep the
 * IsCalibrating and completion flags of each set point in PressureDataFinalResult in step with the
 * shared PointIndex and CurrStroke. The business type is read from and written back to one INI
 * file, and auto adjustment passes the latest valid record data to a quick adjustment dialog.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;

using Cal2.Device.Interfaces;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.BaseData.ViewModels;
using Cal2.Wpf.Modules.DataCenter.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.Entities;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.DigitalPressureGaugeTestProgram.ViewModels;
using Cal2.Device.Interfaces.Pressure;
using System.IO;
using Cal2.Util;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.DigitalPressureGaugeTestProgram.JJG875_2019_ViewModels
{
    /// <summary>
    /// 数字压力计检定/测试
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2Pressure_JJG875_2019_DigitalPressureGaugeTestProgram")]
    public class JJG875_2019_DigitalPressureGaugeTestProgramViewModel : DigitalPressureGaugeTestProgramViewModelBase
    {
        /// <summary>
        /// The station view is returned only when the configuration sets UsingTraditionalModel to
        /// false and IsSupportStation is also set. A null TestConfiguration makes the lifted
        /// comparison false, so the JJG875-2019 view is used.
        /// </summary>
        public override string View
        {
            get 
            {
                if (this.TestConfiguration?.UsingTraditionalModel == false && this.IsSupportStation)
                {
                    return "Cal2UI_PressureTestProgram_DigitalPressureGaugeTestProgramStationView";
                }
                else
                {
                    return "Cal2UI_PressureTestProgram_JJG875_2019_DigitalPressureGauge";
                }
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public JJG875_2019_DigitalPressureGaugeTestProgramViewModel()
            : base()
        {

        }

        /// <summary>
        /// 初始化检定程序
        /// </summary>
        public override void InitializeTestProgram()
        {
            // The station flag, the station setting and the adjustment choice are set before
            // base.InitializeTestProgram is called, so the base initialization already sees
            // station mode. A null TestConfiguration leaves station mode off.
            if (this.TestConfiguration?.UsingTraditionalModel == false)
            {
                this.IsSupportStation = true;
                this.StationSetting = new DigitalPressureGaugeStationModeConfigViewModel(IsGen2Recognizer, TestConfiguration);
                // The adjustment choice is copied once from the new station setting. Later changes
                // to StationSetting.IsPerformAdjustment are not read here.
                this.IsPerformAdjustmentBuiness = this.StationSetting.IsPerformAdjustment;
            }

            base.InitializeTestProgram();
        }

        /// <summary>
        /// Clears the start date, finish date and elapsed-time text of every set point in
        /// PressureData. All is used only to visit each element, and the delegate always returns
        /// true so the walk never stops early.
        /// </summary>
        protected override void InitializeSetPointTestTime(TestDataBase td)
        {
            JJG875_2019_TestData lcTestData = td as JJG875_2019_TestData;

            lcTestData.PressureData.All(delegate(RoundTripDigitalPressureGaugeSetPointData spData)
            {
                spData.StartTestDate = null;
                spData.FinishTestDate = null;
                spData.TestElapsedTime = "";

                return true;
            });
        }

        /// <summary>检定时自动获取上次的检定数据</summary>
        protected override void AutoEnterCalibrationDataLastTime()
        {
            // Last time's readings are loaded only for digital pressure gauge panels whose
            // JJG875-2019 data has the stability check on. Panels of other types, or with other
            // data, are skipped.
            foreach (UUTTestPanelViewModelBase uutPanel in UUTTestPanels)
            {
                DigitalPressureGaugeTestPanelViewModelBase wpDigitalPressureGaugeUUTPanel = uutPanel as DigitalPressureGaugeTestPanelViewModelBase;

                if (wpDigitalPressureGaugeUUTPanel != null && (wpDigitalPressureGaugeUUTPanel.UUTTestData as JJG875_2019_TestData)?.IsCheckStability == true)
                {
                    wpDigitalPressureGaugeUUTPanel.AutoGetCalibrationDataLastTime();
                }
            }
        }

        /// <summary>获取指定UUT面板对象对应的检定示值数据。</summary>
        protected override RoundTripDigitalPressureGaugeSetPointData GetRoundTripSetPointData(TestDataBase td, int setPointIndex)
        {
            // setPointIndex indexes PressureData directly, so it must lie within that list. The
            // stability counterpart below indexes StabilitySetPointDataList instead.
            RoundTripDigitalPressureGaugeSetPointData spData = (td as JJG875_2019_TestData).PressureData[setPointIndex];

            return spData;
        }

        /// <summary>获取指定UUT面板对象对应的稳定性检定数据。</summary>
        protected override RoundTripDigitalPressureGaugeSetPointData GetStabilitySetPointData(TestDataBase td, int setPointIndex)
        {
            RoundTripDigitalPressureGaugeSetPointData spData = (td as JJG875_2019_TestData).StabilitySetPointDataList[setPointIndex];

            return spData;
        }

        /// <summary>
        /// Each call builds a new panel bound to this program and its TestConfiguration. Unlike
        /// AddUUTPanel, it does not put the panel into UUTTestPanels.
        /// </summary>
        public override UUTTestPanelViewModelBase CreateUUTTestPanel(UUTBaseInfo uutInfo)
        {
            JJG875_2019_DigitalPressureGaugeTestPanelViewModel digitalPressureGaugeUUTTestPanel =
                new JJG875_2019_DigitalPressureGaugeTestPanelViewModel(uutInfo, TestConfiguration, this);
            return digitalPressureGaugeUUTTestPanel;
        }

        protected override void AddUUTPanel(UUTBaseInfo uut)
        {
            //创建被检表对象
            JJG875_2019_DigitalPressureGaugeTestPanelViewModel digitalPressureGaugeUUTTestPanel = new JJG875_2019_DigitalPressureGaugeTestPanelViewModel(uut, TestConfiguration, this);
            //传入被检表放入被检表集合
            this.UUTTestPanels.Add(digitalPressureGaugeUUTTestPanel);
        }

        public override void ConfirmStabilityLatestCycleData()
        {
            // Each panel's test data is recalculated before the base confirmation runs, so the
            // base logic works on freshly calculated values.
            for (int i = 0; i < this.UUTTestPanels.Count; i++)
            {
                JJG875_2019_TestData td = this.UUTTestPanels[i].UUTTestData as JJG875_2019_TestData;
                td.Calculate();
            }

            base.ConfirmStabilityLatestCycleData();
        }

        /// <summary>
        /// Skipping does the same work as confirming: the latest stability cycle is recalculated
        /// and confirmed, not discarded.
        /// </summary>
        public override void SkipStabilityLatestCycleData()
        {
            this.ConfirmStabilityLatestCycleData();
        }

        /// <summary>
        /// Collects one stability result line for each gauge whose data has the stability check on,
        /// and runs CalculateStabilityData on it first. Returns an empty string when no gauge
        /// produced a message, so callers can test for emptiness before showing anything.
        /// </summary>
        public override string CalculateStabilityTestItem()
        {
            List<string> stabilityMessageList = new List<string>();

            // In station mode the source is the enabled stations that hold a panel, labelled by
            // station name. Otherwise every UUT panel is used, labelled by its panel name.
            if (!TestConfiguration.UsingTraditionalModel && this.IsSupportStation)
            {
                foreach (PressureTestProgramStationViewModel pressureTestProgramStation in this.TestProgramStations)
                {
                    if (pressureTestProgramStation.Enabled && pressureTestProgramStation.UUTPanel != null)
                    {
                        JJG875_2019_TestData td = pressureTestProgramStation.UUTPanel.UUTTestData as JJG875_2019_TestData;
                        if (td != null && td.IsCheckStability == true)
                        {
                            //计算稳定性检定项数据。
                            td.CalculateStabilityData();

                            string message = GetStabilityResultMessage(pressureTestProgramStation.Name, td);
                            if (!string.IsNullOrEmpty(message))
                                stabilityMessageList.Add(message);
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < UUTTestPanels.Count; i++)
                {
                    JJG875_2019_TestData td = this.UUTTestPanels[i].UUTTestData as JJG875_2019_TestData;
                    if (td != null && td.IsCheckStability == true)
                    {
                        //计算稳定性检定项数据。
                        td.CalculateStabilityData();

                        string message = GetStabilityResultMessage(this.UUTTestPanels[i].PanelName, td);
                        if (!string.IsNullOrEmpty(message))
                            stabilityMessageList.Add(message);
                    }
                }
            }

            string messageStability = string.Empty;

            if (stabilityMessageList.Count > 0)
            {
                // The text is a heading, a blank line, one line per gauge, a blank line, then a
                // closing prompt. For gauges A and B it reads: heading, empty line, "A : ...", "B
                // : ...", empty line, prompt.
                messageStability = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_STABILITYTESTRESULT") + System.Environment.NewLine + System.Environment.NewLine;

                foreach (string message in stabilityMessageList)
                {
                    messageStability += message + System.Environment.NewLine;
                }

                messageStability += System.Environment.NewLine + LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CHECKREADINGANDADJUSTMENT");
            }

            return messageStability;
        }

        /// <summary>
        /// While TestItemOfStability is still InCalibration, the message says the stability data is
        /// empty. Otherwise it gives pass or fail for the stability reading error and for the
        /// stability error, as "name : item-result | item-result". A null td yields an empty
        /// string, which the caller drops.
        /// </summary>
        private string GetStabilityResultMessage(string panelName, JJG875_2019_TestData td)
        {
            string message = string.Empty;

            if (td != null)
            {
                if (td.TestItemOfStability == CalibrationRecordTestItemStatus.InCalibration)
                    message = string.Format("{0} : {1}", panelName, LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_STABILITYDATAEMPTY"));
                else
                    message = string.Format("{0} : {1}-{2} | {3}-{4}",
                    panelName,
                    LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR"),
                    td.IsReadingErrorOfStabilityPass == true ? LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS") : LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNPASS"),
                    LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_STABILITY"),
                    td.IsStabilityErrorPass == true ? LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS") : LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNPASS"));
            }

            return message;
        }

        protected override void StopCalibration(bool normalFinished)
        {
            // IsCalibrating is cleared on every JJG875-2019 data object before the base stop runs,
            // whether the run finished normally or not.
            for (int i = 0; i < this.UUTTestPanels.Count; i++)
            {
                JJG875_2019_TestData tData = this.UUTTestPanels[i].UUTTestData as JJG875_2019_TestData;
                if (tData != null)
                {
                    //设置检定状态为false，表示检定完毕
                    tData.IsCalibrating = false;
                }
            }

            base.StopCalibration(normalFinished);
        }

        /// <summary>
        /// Returns true if any JJG875-2019 panel has the stability check on and either last-time
        /// values are not being validated, or at least one stability point is missing an ascending
        /// or a descending last-time reading (NaN). Panels of other types and null data are
        /// ignored, and a null panel list gives false.
        /// </summary>
        public override bool GetIsExistGaugeNeedCheckStability(bool isValidLastTimeUUTValue)
        {
            if (this.UUTTestPanels == null) return false;

            return this.UUTTestPanels.OfType<JJG875_2019_DigitalPressureGaugeTestPanelViewModel>().Select(p => p.UUTTestData as JJG875_2019_TestData).Any(delegate(JJG875_2019_TestData testData)
            {
                // Example: with isValidLastTimeUUTValue true, a gauge whose points all have both
                // last-time readings does not count. A single NaN in any point makes it count.
                return testData != null && testData.IsCheckStability &&
                    (!isValidLastTimeUUTValue || testData.StabilitySetPointDataList.Any(t => double.IsNaN(t.AscUUTValueLastTime) || double.IsNaN(t.DescUUTValueLastTime)));
            });
        }

        /// <summary>初始化检定配置信息。</summary>
        protected override PressureCalibrationProfile InitializePressureCalibrationProfile()
        {
            // isInitialize records that the base returned no stored profile. The defaults below
            // are then applied only to a newly created profile and never overwrite a loaded one.
            bool isInitialize = false;

            PressureCalibrationProfile calibrationProfile = base.InitializePressureCalibrationProfile();
            if (calibrationProfile == null)
            {
                isInitialize = true;
            }

            // CreateProfile receives the base result, which may be null, together with the
            // configuration. If what comes back is not a DigitalPressureGaugeCalibrationProfile,
            // the defaults and the test item setup are skipped and the result is returned as it
            // is.
            calibrationProfile = DigitalPressureGaugeCalibrationProfile.CreateProfile(calibrationProfile, TestConfiguration) as PressureCalibrationProfile;

            DigitalPressureGaugeCalibrationProfile cp = calibrationProfile as DigitalPressureGaugeCalibrationProfile;
            if (cp != null)
            {
                if (isInitialize)
                {
                    // New profile defaults: empty range, symmetric division, a point count taken
                    // from GlobalParam's ZeroPointOneAccuracySetPointNumber, two negative points,
                    // one cycle, the current environment info, now as the date and the logged-in
                    // user as verifier.
                    cp.Range = PressureRange.Empty;
                    cp.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                    cp.SetPointNumber = GlobalParam.Instance.DigitalPressureGauge.ZeroPointOneAccuracySetPointNumber;
                    cp.NegativeSetPointNumber = 2;
                    cp.Cycles = 1;
                    Cal2.DataAccess.GlobalDAO.GetEnvironmentInfo(cp);
                    cp.CalibrationDate = DateTime.Now;
                    cp.Verifier = GlobalParam.Instance.LoginUser.FullName;
                }

                // Test items are initialized on every call, for new and loaded profiles alike,
                // from the first UUT panel's info. With no panels, or a null panel list, null is
                // passed.
                cp.InitializeTestItems(TestConfiguration, this.UUTTestPanels?.FirstOrDefault()?.UUTInfo);
            }

            return calibrationProfile;
        }

        /// <summary>
        /// Returns true when there is no current digital profile, when the stability check is
        /// toggled, or when the set point list differs. Returns false when the new profile is not a
        /// digital profile. Any other difference, such as the date or the verifier, counts as
        /// having no influence on the collected data.
        /// </summary>
        protected override bool IsProfileChangeHasInfluenceToData(PressureCalibrationProfile profile)
        {
            DigitalPressureGaugeCalibrationProfile newProfile = profile as DigitalPressureGaugeCalibrationProfile;
            DigitalPressureGaugeCalibrationProfile oldProfile = this.CalibrationProfile as DigitalPressureGaugeCalibrationProfile;
            if (newProfile == null)
                return false;

            if (oldProfile == null)
                return true;

            if (newProfile.TestItemOfStability.IsCheck != oldProfile.TestItemOfStability.IsCheck)
                return true;

            if (!oldProfile.IsSetPointsListEqual(newProfile.Points))
                return true;

            return false;
        }

        /// <summary>打开数据中心。</summary>
        public override void OpenDataCenter()
        {
            // The data center is filtered by the configured UUT type. This program's View name and
            // MyWindow are passed along to ModuleManager.ShowView.
            SpecifyUUTDataCenterViewModel dataCenterViewModel = new SpecifyUUTDataCenterViewModel(TestConfiguration.UUTType);
            ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_DataProgram_SpecifyUUTDataCenterView", dataCenterViewModel, this.View, MyWindow);
        }

        /// <summary>DUTField设置信息对象。</summary>
        public override StationSelectionDUTFieldVisibilityState GetDUTFieldVisibility()
        {
            // Each field shows only if the DUT field setting shows it. Fields with a global
            // numbering setting also need that setting's IsUsing flag, while customer, name,
            // manufacturer and model depend on the field setting alone.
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

        protected override BusinessType GetBusinessType()
        {
            // The stored type is used only when it parses to a non-zero integer. A missing, empty,
            // non-numeric or zero value falls back to the base business type.
            // OnBusinessTypeChecked writes the same file, section and key, so the choice made
            // there is what this reads next time.
            string type = INIFile.ReadINIValue(System.IO.Path.Combine(Cal2FileSystem.Instance.CalibrationConfigPath, "DigitalPressureGaugeCalibrationConfig.ini"), "BusinessType", "Type");
            int typeInt;
            if (!string.IsNullOrEmpty(type) && int.TryParse(type, out typeInt) && typeInt != 0)
            {
                return BusinessType.Parse(typeInt);
            }
            else
            {
                return base.GetBusinessType();
            }
        }

        /// <summary>
        /// A parameter that is not a BusinessType is ignored. Otherwise the type becomes current
        /// and its TypeID is persisted, so GetBusinessType restores it on the next read.
        /// </summary>
        protected override void OnBusinessTypeChecked(object param)
        {
            if (param is BusinessType)
            {
                BusinessType type = (BusinessType)param;
                this.BusinessType = type;

                INIFile.WriteINIValue(System.IO.Path.Combine(Cal2FileSystem.Instance.CalibrationConfigPath, "DigitalPressureGaugeCalibrationConfig.ini"), "BusinessType", "Type", this.BusinessType.TypeID.ToString());
            }
        }

        /// <summary>
        /// Uses the same station configuration type that InitializeTestProgram creates for
        /// non-traditional configurations.
        /// </summary>
        protected override PressureStationModeConfigBaseViewModel CreatePressureStationModeConfigVm()
        {
            return new DigitalPressureGaugeStationModeConfigViewModel(this.IsGen2Recognizer, this.TestConfiguration);
        }

        /// <summary>设置检定器数据的发送状态</summary>
        protected override void SetTestDataStatus(TestDataBase uUTTestData, ObservableCollection<CalibrationPointInfo> currentCalPoints, bool isNegative)
        {
            // After the base status update, each set point in PressureDataFinalResult is flagged
            // as being calibrated or as finished for the current cycle and stroke. This is decided
            // by comparing its index with PointIndex and looking at the stroke direction.
            base.SetTestDataStatus(uUTTestData, currentCalPoints, isNegative);

            JJG875_2019_TestData testData = uUTTestData as JJG875_2019_TestData;
            if (testData != null)
            {
                if (testData != null)
                {
                    // For negative runs the list is walked from its end. In both branches, a point
                    // missing from currentCalPoints is marked finished and not calibrating only if
                    // its set point is negative; positive points outside the list keep their
                    // flags.
                    if (isNegative)
                    {
                        for (int i = testData.PressureDataFinalResult.Count - 1; i >= 0; i--)
                        {
                            // Points are matched by exact equality of SetPoint values. Among the
                            // matched points, only the one whose index equals PointIndex is
                            // flagged as calibrating, and the others are cleared.
                            if (currentCalPoints.FirstOrDefault(t => t.SetPoint == testData.PressureDataFinalResult[i].SetPoint) == null)
                            {
                                if (testData.PressureDataFinalResult[i].SetPoint < 0)
                                {
                                    testData.PressureDataFinalResult[i].IsCalibrating = false;
                                    testData.PressureDataFinalResult[i].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = true;
                                }
                            }
                            else
                            {
                                //当前点到达的点是正在检定的点
                                if (i == this.PointIndex)
                                {
                                    testData.PressureDataFinalResult[i].IsCalibrating = true;
                                }
                                else//当前点到达的点不是正在检定的点
                                {
                                    testData.PressureDataFinalResult[i].IsCalibrating = false;
                                }

                                // In negative runs, with PointIndex 2 on an ascending stroke,
                                // indices 3 and up count as done and 0 to 2 as not done. A
                                // descending stroke gives the opposite, and any other stroke value
                                // marks every matched point not done.
                                if (CurrStroke == TestStroke.Asc)
                                {
                                    if (i > this.PointIndex)//当前点到达的点大于检定过的点,应将那个点的状态置为完成
                                    {
                                        testData.PressureDataFinalResult[i].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = true;
                                    }
                                    else//未完成检定
                                    {
                                        testData.PressureDataFinalResult[i].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = false;
                                    }
                                }
                                else if (CurrStroke == TestStroke.Desc)
                                {
                                    if (i < this.PointIndex)//当前点到达的点小于检定过的点,应将那个点的状态置为完成
                                    {
                                        testData.PressureDataFinalResult[i].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = true;
                                    }
                                    else//未完成检定
                                    {
                                        testData.PressureDataFinalResult[i].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = false;
                                    }
                                }
                                else
                                {
                                    testData.PressureDataFinalResult[i].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = false;
                                }
                            }
                        }
                    }
                    else
                    {
                        // In positive runs the directions reverse. For example, PointIndex 2 on an
                        // ascending stroke marks indices 0 and 1 done and 2 onward not done, while
                        // on a descending stroke indices above 2 are done.
                        for (int i = 0; i < testData.PressureDataFinalResult.Count; i++)
                        {
                            if (currentCalPoints.FirstOrDefault(t => t.SetPoint == testData.PressureDataFinalResult[i].SetPoint) == null)
                            {
                                if (testData.PressureDataFinalResult[i].SetPoint < 0)
                                {
                                    testData.PressureDataFinalResult[i].IsCalibrating = false;
                                    testData.PressureDataFinalResult[i].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = true;
                                }
                            }
                            else
                            {
                                //当前点到达的点是正在检定的点
                                if (i == this.PointIndex)
                                {
                                    testData.PressureDataFinalResult[i].IsCalibrating = true;
                                }
                                else//当前点到达的点不是正在检定的点
                                {
                                    testData.PressureDataFinalResult[i].IsCalibrating = false;
                                }

                                if (CurrStroke == TestStroke.Asc)
                                {
                                    if (i < this.PointIndex)//当前点到达的点小于检定过的点,应将那个点的状态置为完成
                                    {
                                        testData.PressureDataFinalResult[i].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = true;
                                    }
                                    else//未完成检定
                                    {
                                        testData.PressureDataFinalResult[i].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = false;
                                    }
                                }
                                else if (CurrStroke == TestStroke.Desc)
                                {
                                    if (i > this.PointIndex)//当前点到达的点大于检定过的点,应将那个点的状态置为完成
                                    {
                                        testData.PressureDataFinalResult[i].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = true;
                                    }
                                    else//未完成检定
                                    {
                                        testData.PressureDataFinalResult[i].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = false;
                                    }
                                }
                                else
                                {
                                    testData.PressureDataFinalResult[i].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = false;
                                }

                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// After the base reset, clears both flags on every set point of every JJG875-2019 panel,
        /// undoing what SetTestDataStatus set.
        /// </summary>
        protected override void ClearTestDataStatus()
        {
            base.ClearTestDataStatus();

            for (int i = 0; i < this.UUTTestPanels.Count; i++)
            {
                JJG875_2019_TestData testData = this.UUTTestPanels[i].UUTTestData as JJG875_2019_TestData;
                if (testData != null)
                {
                    for (int j = 0; j < testData.PressureDataFinalResult.Count; j++)
                    {
                        testData.PressureDataFinalResult[j].IsCalibrating = false;
                        testData.PressureDataFinalResult[j].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = false;
                    }
                }
            }
        }

        /// <summary>自动调整 </summary>
        /// <param name="uutPanelVM"></param>
        public override void AutoAdjustmentByCalData(UUTTestPanelViewModelBase uutPanelVM)
        {
            // Nothing happens unless the panel is a digital pressure gauge panel whose working
            // gauge has a communication instance implementing IPressureModuleUserCalibration, and
            // a calibration record exists.
            try
            {
                DigitalPressureGaugeTestPanelViewModelBase wpDigitalPressureGaugeUUTPanelVM = uutPanelVM as DigitalPressureGaugeTestPanelViewModelBase;

                if (wpDigitalPressureGaugeUUTPanelVM != null && wpDigitalPressureGaugeUUTPanelVM.WorkingDigitalPressureGauge != null
                    && wpDigitalPressureGaugeUUTPanelVM.WorkingDigitalPressureGauge.CommInstance != null
                    && wpDigitalPressureGaugeUUTPanelVM.WorkingDigitalPressureGauge.CommInstance is IPressureModuleUserCalibration
                    && wpDigitalPressureGaugeUUTPanelVM.CalRecord != null)
                {
                    TestDataBase testData;
                    //as found 数据校验
                    if (wpDigitalPressureGaugeUUTPanelVM.CalRecord.AsFoundData == null || !wpDigitalPressureGaugeUUTPanelVM.CalRecord.AsFoundData.IsValidData())
                    {
                        // The error key depends on IsCalibrationMode. Either way, with no valid
                        // as-found data the adjustment dialog is not opened.
                        string message = this.IsCalibrationMode ? "LANG_MODULE_TESTPROGRAME_ASFOUNDCALDATAEMPTY_CANNOTADJUSTMENT" : "LANG_MODULE_TESTPROGRAME_CALDATAEMPTY_CANNOTADJUSTMENT";

                        //调整判断as found数据是否为空\是否满足检定参数要求，如果不满足则不自动调整。
                        ACalMessageBox.ShowResxError(message);

                        return;
                    }
                    testData = wpDigitalPressureGaugeUUTPanelVM.CalRecord.AsFoundData;
                    // Valid as-left data takes precedence over as-found data, so the adjustment
                    // works from the most recent valid readings.
                    if (wpDigitalPressureGaugeUUTPanelVM.CalRecord.AsLeftData != null && wpDigitalPressureGaugeUUTPanelVM.CalRecord.AsLeftData.IsValidData())
                        testData = wpDigitalPressureGaugeUUTPanelVM.CalRecord.AsLeftData;

                    var srcList = (testData as JJG875_2019_TestData).PressureData;
                    var srcList2 = (testData as JJG875_2019_TestData).PressureDataFinalResult;
                    // Both PressureData and PressureDataFinalResult of the chosen data are passed
                    // to the quick adjustment dialog, together with the panel and its working
                    // gauge.
                    QuickAdjustmentViewModel vm = new QuickAdjustmentViewModel(wpDigitalPressureGaugeUUTPanelVM, wpDigitalPressureGaugeUUTPanelVM.WorkingDigitalPressureGauge, srcList, srcList2, false, null, null);
                    this._uiVisualizer.ShowDialog("Cal2UI_TestProgram_AutoAdjustmentView", vm);
                }
            }
            catch (Exception ex)
            {

                // Any exception, whether from the checks or from the dialog, is logged and
                // reported as a failed adjustment instead of reaching the caller.
                Cal2Logger.Instance.Exception(ex);
                ACalMessageBox.ShowResxError("LANG_MODULE_TESTPROGRAME_ADJUSTMENTFAILEDRETRY");
            }
        }
    }
}
