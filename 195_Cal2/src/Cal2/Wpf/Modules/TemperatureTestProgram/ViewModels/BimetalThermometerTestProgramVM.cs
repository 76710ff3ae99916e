/*
 * Manages a bimetal thermometer test program, exported to MEF under a string key, and declares
 * JJG226_2001_TestData as its test data type. After a set point is measured,
 * WriteCurrentSetPointDataToTestData finds the matching set point entry in either the indicator or
 * the switch test item of that data. If the entry is missing, it resyncs the item from the task's
 * calibration profile once. It then fills the entry from the DUT panel and has the panel write
 * report data. WriteDutTestDataToSetPointData copies the panel's collected readings into a set
 * point's UUT data, rounded by the instrument resolution.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using Cal2.DataAccess;
using Cal2.Device.Base;
using Cal2.Device.Interfaces;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.MetrologyBase;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.TemperatureCalBase;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using Cal2.Wpf.Modules.TemperatureCalBase.CollectionData;

namespace Cal2.Wpf.Modules.TemperatureTestProgram.ViewModels
{
    /// <summary>
    /// With NonShared, MEF builds a new instance for every import, so no instance of this view
    /// model is shared between importers.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModelAttribute("Cal2Temperature_BimetalThermometerTestProgramVM")]
    public class BimetalThermometerTestProgramVM : TemperatureTestProgramViewModelBase
    {
        #region Overrides of UserControlViewPaneBase

        public bool AngularAdjustmentWithData
        {
            get { return false; }
        }

        /// <summary>
        /// Always false, so this program hides the verify-channel button;
        /// IsNeedVerifyChannelSettings below likewise returns false for every point.
        /// </summary>
        public override bool IsShowVerifyChannelButton
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Key string of the main view; ListView returns the same key with a _ListView suffix.
        /// </summary>
        public override string View
        {
            get { return "Cal2UI_TemperatureTestProgram_BimetalThermometer_TestProgramUserControl"; }
        }

        public override string ListView
        {
            get
            {
                return "Cal2UI_TemperatureTestProgram_BimetalThermometer_TestProgramUserControl_ListView";
            }
        }

        #endregion

        #region Overrides of ProgramViewModelBase

        /// <summary>
        /// WriteCurrentSetPointDataToTestData casts the panel's TestData to this same type, so the
        /// two must stay in step or every write exits early.
        /// </summary>
        public override Type TestDataReflectionType
        {
            get { return typeof (JJG226_2001_TestData); }
        }

        /// <summary>
        /// Returned as plain text, so it has to be kept in step by hand with the name of the
        /// routine it refers to.
        /// </summary>
        public override string SinglePointCollectProcessMethodOfIndicator
        {
            get { return "ManualCollectDataProcessOfIndicator"; }
        }

        /// <summary>
        /// Only the Indicator and Switch item types fill a set point entry; any other type goes
        /// straight to SetCalRecordData. Every early return skips SetCalRecordData, so nothing
        /// reaches the report in those cases.
        /// </summary>
        public override void WriteCurrentSetPointDataToTestData(TemperatureDUTTestPanel dutPanel, TestDataType dataType)
        {
            // The as-cast gives null both for a null TestData and for data of another type, and
            // either case returns before anything is written.
            if (dutPanel.TestData as JJG226_2001_TestData == null) return;
            if (CurrentCalibrationItem.Type == TemperatureCalibrationItemType.Indicator)
            {
                //拿出当前测试数，赋值到TestData中
                var finalResult =
                    ((JJG226_2001_TestData)dutPanel.TestData).TestItemOfIndicator.SetPointDatas.
            FirstOrDefault(t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);

                // A missing entry triggers one resync of the indicator item from the task profile
                // and a second lookup by InnerID; if that also fails, the else branch returns.
                if (finalResult == null)
                {
                    ((JJG226_2001_TestData)dutPanel.TestData).TestItemOfIndicator.SyncCalibrationItemProfile(dutPanel.CalTask.CalProfile);
                    finalResult =
                       ((JJG226_2001_TestData)dutPanel.TestData).TestItemOfIndicator.SetPointDatas.
           FirstOrDefault(t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);
                }

                // CurrentGroupIndex counts from 1: with 3 round-trip entries, group 3 passes the
                // Count check and reads index 2.
                if (finalResult != null && finalResult.RoundTripSetPointData != null &&
                    finalResult.RoundTripSetPointData.Count >= CurrentGroupIndex)
                {
                    var sp = finalResult.RoundTripSetPointData[CurrentGroupIndex - 1];

                    //此处要保存测试点信息
                    var currI = BuildSetPointIndicatorData(sp, dutPanel);

                    // The newly built indicator data becomes the panel's current set point data
                    // and is then handed with the round-trip entry to SetIndicatorPointData.
                    dutPanel.CurrentSetPointData = currI;

                    SetIndicatorPointData(sp, currI);
                }
                else
                {
                    return;
                }
            }
            else if (CurrentCalibrationItem.Type == TemperatureCalibrationItemType.Switch)
            {                
                //拿出当前测试数，赋值到TestData中
                var finalResult =
                    ((JJG226_2001_TestData)dutPanel.TestData).TestItemOfSwitch.SetPointDatas.
            FirstOrDefault(t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);

                if (finalResult == null)
                {
                    ((JJG226_2001_TestData)dutPanel.TestData).TestItemOfSwitch.SyncCalibrationItemProfile(dutPanel.CalTask.CalProfile);
                    finalResult =
                       ((JJG226_2001_TestData)dutPanel.TestData).TestItemOfSwitch.SetPointDatas.
           FirstOrDefault(t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);
                }

                // Reference info is written into the switch entry before any switching values are
                // set.
                if (finalResult != null)
                {
                    WriteReferenceInfoToSetPointData(finalResult);

                    // In automatic mode, only the value for the current group is set, taken from
                    // the panel's switch reading. A rising run fills HighSwitchingValue and a
                    // falling run fills LowSwitchingValue. For example, group 2 on a rising run
                    // writes HighSwitchingValue[1].
                    if (!CalibrationTask.CalSetting.EnabledManualCalibrationSwitch)
                    {
                        if (IsAscCalibration)//升温
                        {
                            finalResult.HighSwitchingValue[CurrentGroupIndex - 1].Value =
                                dutPanel.SwitchValue.TemperatureValue.Value;
                        }
                        else
                        {
                            finalResult.LowSwitchingValue[CurrentGroupIndex - 1].Value =
                                dutPanel.SwitchValue.TemperatureValue.Value;
                        }
                    }
                    else
                    {
                        // In manual mode, each collected entry is cast to CollectionDataSwitch,
                        // and its rising and falling values go to HighSwitchingValue and
                        // LowSwitchingValue at the same index. Both lists must be at least as long
                        // as CollectDataList.
                        for (int pl = 0; pl < dutPanel.CollectDataList.Count; pl++)
                        {
                            finalResult.HighSwitchingValue[pl].Value =
                                (dutPanel.CollectDataList[pl] as CollectionDataSwitch).AscSwitchValue.Value;
                            finalResult.LowSwitchingValue[pl].Value =
                                (dutPanel.CollectDataList[pl] as CollectionDataSwitch).DescSwitchValue.Value;
                        }
                    }

                    //此处要保存测试点信息
                    dutPanel.CurrentSetPointData = finalResult;
                }
                else
                {
                    return;
                }
            }

            //写当前测量数据到报告数据中
            dutPanel.SetCalRecordData(dataType);
        }

        public override void WriteDutTestDataToSetPointData(TemperatureIndicatorSetPointDataBase spData,
            TemperatureDUTTestPanel dutPanel)
        {
            // Nothing is written when spData is not a ThermometerSetPointDataBase or when the
            // panel or its collect list is null.
            var tempSPData = spData as ThermometerSetPointDataBase;
            if (tempSPData != null && dutPanel != null && dutPanel.CollectDataList != null)
            {
                // Runs over DataCount entries. A null entry or a null TemperatureValue leaves
                // UUTData[i] as it was.
                for (int i = 0; i < dutPanel.CollectDataList.DataCount; i++)
                {
                    var collectData = dutPanel.CollectDataList[i];
                    if (collectData != null)
                    {
                        if (collectData.TemperatureValue != null)
                            tempSPData.UUTData[i].Value =
                                collectData.TemperatureValue.Value.RoundDoubleDataByResolution(
                                    dutPanel.UUTInfo.Resolution, 0.1);
                    }
                }
            }
        }                
        #endregion

        /// <summary>
        /// No point of this program asks for channel settings to be verified.
        /// </summary>
        public override bool IsNeedVerifyChannelSettings(GeneralTemperatureTaskCalPointInfo currentPoint)
        {
            return false;              
        }

    }
}
