/*
 * Runs the 2019 pressure transmitter test program as a MEF-exported view model with a new instance
 * per import. It chooses the station view or the 2019 view and creates one
 * JJG882_2019_TransmitterTestPanelViewModel per instrument. It reaches each instrument's set
 * points through JJG882_2019_TestData. During a run, SetTestDataStatus marks which final-result
 * point is being calibrated and which are finished for the current stroke, and ClearTestDataStatus
 * resets those flags on every panel. The business type is read from and written back to the same
 * INI key, so a choice made in OnBusinessTypeChecked is what GetBusinessType returns next time.
 */
using System;
using System.Linq;
using System.ComponentModel.Composition;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.UUTInfo;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.Wpf.Modules.PressureTransmitterTestProgram.Views;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Device.Base;
using System.Windows;
using Cal2.Wpf.Modules.DataCenter.Views;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.DataCenter.ViewModels;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.BaseData.ViewModels;
using Cal2.Wpf.Modules.UUT.Entities;
using Cal2.Wpf.Modules.TestProgramBase.Views;
using System.IO;
using Cal2.Util;
using Cal2.MetrologyBase;
using Cal2.Wpf.Modules.TestProgramBase;

namespace Cal2.Wpf.Modules.PressureTransmitterTestProgram.ViewModels
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2PressureTransmitterTestProgram2019VM")]
    public class JJG882_2019_TransmitterTestProgramViewModel : PressureTransmitterTestProgramViewModelBase
    {
        /// <summary>
        /// 当前View的名字
        /// </summary>
        public override string View
        {
            get
            {
                // The station view is used only when a configuration exists, it does not use the
                // traditional model, and the station setting enables transmitters; a null
                // TestConfiguration makes the comparison null rather than false, so it falls to
                // the 2019 view.
                if (TestConfiguration?.UsingTraditionalModel == false && SystemStationSetting.EnablePressureTransmitter)
                {
                    return "Cal2UI_PressureTestProgram_PressureTransmitterTestProgramStationView";
                }
                else return "Cal2UI_PressureTestProgram_PressureTransmitterTestProgram2019View";
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public JJG882_2019_TransmitterTestProgramViewModel()
            : base()
        {
        }

        /// <summary>
        /// 初始化试验序列，比如，启用压力传感器识别器
        /// </summary>
        public override void InitializeTestProgram()
        {
            // This uses the same test as View; the station configuration view model is created
            // before the base initialization runs.
            if (TestConfiguration?.UsingTraditionalModel == false && SystemStationSetting.EnablePressureTransmitter)
            {
                IsSupportStation = true;
                StationSetting = new PressureTransmitterStationModeConfigViewModel(IsGen2Recognizer, TestConfiguration);
            }

            //启用传感器识别器
            base.InitializeTestProgram();

            // This runs after the base call, so with transmitter stations disabled both recognizer
            // flags end up off whatever the base set.
            if (!SystemStationSetting.EnablePressureTransmitter)
            {
                EnabledInstrumentReconginer = false;
                IsGen2Recognizer = false;
            }
        }

        protected override void InitializeSetPointTestTime(TestDataBase td)
        {
            // Only JJG882_2019_TestData is reset; any other data type is left untouched.
            if (td is JJG882_2019_TestData)
            {
                JJG882_2019_TestData data = td as JJG882_2019_TestData;
                // All serves as a loop here: the predicate always returns true, so it never stops
                // early and every set point gets its start and finish dates cleared and its
                // elapsed time emptied.
                data.PressureData.All<RoundTripPressureTransmitterSetPointData>(spData =>
                {
                    spData.StartTestDate = spData.FinishTestDate = null;
                    spData.TestElapsedTime = "";
                    return true;
                });
            }
        }

        protected override RoundTripPressureTransmitterSetPointData GetRoundTripSetPointData(TestDataBase td, int setPointIndex)
        {
            // td must be JJG882_2019_TestData and setPointIndex must lie within PressureData; the
            // stored set point is returned as it is.
            RoundTripPressureTransmitterSetPointData spData = (td as JJG882_2019_TestData).PressureData[setPointIndex];
            return spData;
        }

        /// <summary>
        /// 根据压力传感器布置类型创建具体压布置测试面板
        /// </summary>
        /// <param name="uutInfo"></param>
        /// <returns></returns>
        public override UUTTestPanelViewModelBase CreateUUTTestPanel(UUTBaseInfo uutInfo)
        {
            // Each instrument gets a 2019 panel that holds a reference back to this program view
            // model.
            UUTTestPanelViewModelBase uut = new JJG882_2019_TransmitterTestPanelViewModel(uutInfo, TestConfiguration, this);
            return uut;
        }

        protected override void AddUUTPanel(UUTBaseInfo uut)
        {
            // Unlike CreateUUTTestPanel, this also appends the new panel to UUTTestPanels.
            UUTTestPanelViewModelBase utp = new JJG882_2019_TransmitterTestPanelViewModel(uut, TestConfiguration, this);
            UUTTestPanels.Add(utp);
        }

        protected override PressureCalibrationProfile InitializePressureCalibrationProfile()
        {
            // The base profile is returned unchanged.
            var c = base.InitializePressureCalibrationProfile();

            return c;
        }

        public override void OpenDataCenter()
        {
            // The data center opens for this configuration's UUT type, with the current View name
            // and MyWindow passed along with its view model.
            SpecifyUUTDataCenterViewModel dataCenterVM = new SpecifyUUTDataCenterViewModel(TestConfiguration.UUTType);
            ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_DataProgram_SpecifyUUTDataCenterView", dataCenterVM, this.View, MyWindow);
        }

        public override StationSelectionDUTFieldVisibilityState GetDUTFieldVisibility()
        {
            // Consignation, sample, DUT, factory and both reserve numbers show only when the field
            // setting and the matching global numbering setting are both on; customer, name,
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
                ReserveNoTwoVisibility = DUTFiledSetting.Instance.ReserveNoTwoVisibility && GlobalParam.Instance.ReserveNoTwoSetting.IsUsing
            };
        }

        protected override BusinessType GetBusinessType()
        {
            // The business type is kept in PressureTransmitterCalibrationConfig.ini under section
            // BusinessType, key Type.
            string iniPath = Path.Combine(Cal2FileSystem.Instance.CalibrationConfigPath, "PressureTransmitterCalibrationConfig.ini");
            string typeStr = INIFile.ReadINIValue(iniPath, "BusinessType", "Type");
            int typeID;
            // A stored value is used only if it parses to a non-zero integer: "3" gives
            // BusinessType.Parse(3), while a missing, empty, non-numeric or "0" value falls back
            // to the base type.
            if (!string.IsNullOrEmpty(typeStr) && int.TryParse(typeStr, out typeID) && typeID != 0)
            {
                return BusinessType.Parse(typeID);
            }

            return base.GetBusinessType();
        }

        protected override void OnBusinessTypeChecked(object param)
        {
            // Other parameter types are ignored; a BusinessType becomes current and its TypeID is
            // saved under the key that GetBusinessType reads.
            if (param is BusinessType)
            {
                this.BusinessType = (BusinessType)param;
                string iniPath = Path.Combine(Cal2FileSystem.Instance.CalibrationConfigPath, "PressureTransmitterCalibrationConfig.ini");
                INIFile.WriteINIValue(iniPath, "BusinessType", "Type", this.BusinessType.TypeID.ToString());
            }
        }

        /// <summary>
        /// 创建压力变送器站点模式设置ViewModel对象
        /// </summary>
        protected override PressureStationModeConfigBaseViewModel CreatePressureStationModeConfigVm()
        {
            // This is built the same way as the StationSetting in InitializeTestProgram.
            return new PressureTransmitterStationModeConfigViewModel(IsGen2Recognizer, TestConfiguration);
        }

        protected override void SetTestDataStatus(TestDataBase uUTTestData,
            ObservableCollection<CalibrationPointInfo> currentCalPoints, bool isNegative)
        {
            // Base status handling runs first; the flags on the final-result points are set
            // afterwards.
            base.SetTestDataStatus(uUTTestData, currentCalPoints, isNegative);


            JJG882_2019_TestData td = uUTTestData as JJG882_2019_TestData;
            if (td == null)
                return;

            if(td!=null)
            {
                // Each point's flags depend only on its own index, so looping backwards for
                // negative points changes the visiting order but not the result; what differs is
                // that the finished side is mirrored.
                if (isNegative)
                {
                    for (int j = td.PressureDataFinalResult.Count - 1; j >= 0; j--)
                    {
                        // A point absent from currentCalPoints is skipped; a negative one is first
                        // marked not calibrating and finished, while a non-negative one keeps its
                        // flags.
                        if (currentCalPoints.FirstOrDefault(t => t.SetPoint == td.PressureDataFinalResult[j].SetPoint) == null)
                        {
                            //当前循环和当前“微调点”项的状态
                            if (td.PressureDataFinalResult[j].SetPoint < 0)
                            {
                                td.PressureDataFinalResult[j].IsCalibrating = false;
                                td.PressureDataFinalResult[j].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = true;
                            }
                            continue;
                        }

                        //当前循环和当前项的状态
                        if (j == PointIndex)
                        {
                            // PointIndex is compared with j, the position in the whole
                            // PressureDataFinalResult list, counting skipped points too.
                            td.PressureDataFinalResult[j].IsCalibrating = true;
                        }
                        else
                        {
                            td.PressureDataFinalResult[j].IsCalibrating = false;
                        }

                        // For negative points the ascending stroke treats indices after PointIndex
                        // as finished and the descending stroke those before it; with 5 points and
                        // PointIndex 2, ascending marks 3 and 4, and descending marks 0 and 1.
                        if (CurrStroke == TestStroke.Asc)        //测试正程
                        {
                            if (j > PointIndex)
                            {
                                td.PressureDataFinalResult[j].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = true;
                            }
                            else
                            {
                                td.PressureDataFinalResult[j].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = false;
                            }
                        }
                        else if (CurrStroke == TestStroke.Desc)    //测试反程
                        {
                            if (j < PointIndex)
                            {
                                td.PressureDataFinalResult[j].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = true;
                            }
                            else
                            {
                                td.PressureDataFinalResult[j].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = false;
                            }
                        }
                        else   //稳定性
                        {
                            // Any stroke other than Asc or Desc leaves no point finished.
                            td.PressureDataFinalResult[j].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = false;
                        }
                    }
                }
                else
                {
                    // Positive points run in list order with the same skipping and calibrating
                    // rules.
                    for (int j = 0; j < td.PressureDataFinalResult.Count; j++)
                    {
                        if (currentCalPoints.FirstOrDefault(t => t.SetPoint == td.PressureDataFinalResult[j].SetPoint) == null)
                        {
                            //当前循环和当前“微调点”项的状态
                            if (td.PressureDataFinalResult[j].SetPoint < 0)
                            {
                                td.PressureDataFinalResult[j].IsCalibrating = false;
                                td.PressureDataFinalResult[j].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = true;
                            }
                            continue;
                        }

                        //当前循环和当前项的状态
                        if (j == PointIndex)
                        {
                            td.PressureDataFinalResult[j].IsCalibrating = true;
                        }
                        else
                        {
                            td.PressureDataFinalResult[j].IsCalibrating = false;
                        }

                        // Here the sides are swapped: with 5 points and PointIndex 2, ascending
                        // marks 0 and 1 finished and descending marks 3 and 4, while point 2 alone
                        // is calibrating and unfinished.
                        if (CurrStroke == TestStroke.Asc)        //测试正程
                        {
                            if (j < PointIndex)
                            {
                                td.PressureDataFinalResult[j].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = true;
                            }
                            else
                            {
                                td.PressureDataFinalResult[j].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = false;
                            }
                        }
                        else if (CurrStroke == TestStroke.Desc)    //测试反程
                        {
                            if (j > PointIndex)
                            {
                                td.PressureDataFinalResult[j].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = true;
                            }
                            else
                            {
                                td.PressureDataFinalResult[j].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = false;
                            }
                        }
                        else   //稳定性
                        {
                            td.PressureDataFinalResult[j].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = false;
                        }
                    }
                }
            }
        }

        protected override void ClearTestDataStatus()
        {
            // After the base reset, both flags are cleared on every final-result point of each
            // panel whose UUTTestData is JJG882_2019_TestData; other panels are skipped.
            base.ClearTestDataStatus();

            for (int i = 0; i < UUTTestPanels.Count; i++)
            {
                JJG882_2019_TestData td = UUTTestPanels[i].UUTTestData as JJG882_2019_TestData;
                if (td != null)
                {
                    for (int j = 0; j < td.PressureDataFinalResult.Count; j++)
                    {
                        td.PressureDataFinalResult[j].IsCalibrating = false;
                        td.PressureDataFinalResult[j].IsCompletedCalibrationInCurrentCycleAndCurrentStroke = false;
                    }
                }
            }
        }

        protected override bool IsProfileChangeHasInfluenceToData(PressureCalibrationProfile profile)
        {
            // The decision rests entirely on the base check.
            bool b = base.IsProfileChangeHasInfluenceToData(profile);
            return b;
        }
    }
}
