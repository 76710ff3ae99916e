/*
 * Manages a pressure-filled thermometer test program, exported to MEF under a string key, and
 * declares JJG310_2002_TestData as its test data type. When a set point's measurement is done,
 * WriteCurrentSetPointDataToTestData looks up the entry with the current set point's InnerID in
 * the indicator or switch test item. If the lookup fails, it resyncs that item from the
 * calibration profile and tries once more. It then fills the entry from the DUT panel and calls
 * the panel's SetCalRecordData. WriteDutTestDataToSetPointData copies each collected temperature
 * into the set point's UUT data, rounded by the UUT resolution.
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
    /// NonShared gives each MEF import its own instance of this view model.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModelAttribute("Cal2Temperature_PressureFilledThermometerTestProgramVM")]
    public class PressureFilledThermometerTestProgramVM : TemperatureTestProgramViewModelBase
    {
        #region Overrides of UserControlViewPaneBase

        /// <summary>
        /// 是否显示通道验证按钮.
        /// </summary>
        /// <returns>返回False</returns>
        public override bool IsShowVerifyChannelButton
        {
            get
            {
                return false;
            }
        }


        /// <summary>
        /// Key string of the main view; ListView returns the same key followed by _ListView.
        /// </summary>
        public override string View
        {
            get { return "Cal2UI_TemperatureTestProgram_PressureFilledThermometer_TestProgramUserControl"; }
        }

        public override string ListView
        {
            get
            {
                return "Cal2UI_TemperatureTestProgram_PressureFilledThermometer_TestProgramUserControl_ListView";
            }
        }
        #endregion

        #region Overrides of ProgramViewModelBase

        /// <summary>
        /// The write method below casts TestData to this type, so changing one without the other
        /// makes every write return early.
        /// </summary>
        public override Type TestDataReflectionType
        {
            get { return typeof(JJG310_2002_TestData); }
        }

        /// <summary>
        /// A plain string that must match the name of the indicator collection routine by hand.
        /// </summary>
        public override string SinglePointCollectProcessMethodOfIndicator
        {
            get { return "ManualCollectDataProcessOfIndicator"; }
        }

        /// <summary>
        /// Branches on CurrentCalibrationItem.Type. Indicator and Switch items fill a set point
        /// entry; other types skip straight to SetCalRecordData. The early returns also skip
        /// SetCalRecordData, so no report data is written in those cases.
        /// </summary>
        public override void WriteCurrentSetPointDataToTestData(TemperatureDUTTestPanel dutPanel, TestDataType dataType)
        {
            // The as-cast yields null for a null TestData or for another data type, and the method
            // then returns without writing.
            if (dutPanel.TestData as JJG310_2002_TestData == null) return;
            if (CurrentCalibrationItem.Type == TemperatureCalibrationItemType.Indicator)
            {
                //拿出当前测试数，赋值到TestData中
                var finalResult =
                    ((JJG310_2002_TestData)dutPanel.TestData).TestItemOfIndicator.SetPointDatas.
            FirstOrDefault(t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);

                // No matching entry leads to one resync of the indicator item from
                // dutPanel.CalTask.CalProfile and a repeated lookup; a second miss ends in the
                // return below.
                if (finalResult == null)
                {
                    ((JJG310_2002_TestData)dutPanel.TestData).TestItemOfIndicator.SyncCalibrationItemProfile(dutPanel.CalTask.CalProfile);
                    finalResult =
                       ((JJG310_2002_TestData)dutPanel.TestData).TestItemOfIndicator.SetPointDatas.
           FirstOrDefault(t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);
                }

                // The group index counts from 1, so group 1 reads round-trip entry 0 and the Count
                // check must reach at least that group number.
                if (finalResult != null && finalResult.RoundTripSetPointData != null &&
                    finalResult.RoundTripSetPointData.Count >= CurrentGroupIndex)
                {
                    var sp = finalResult.RoundTripSetPointData[CurrentGroupIndex - 1];

                    //此处要保存测试点信息
                    var currI = BuildSetPointIndicatorData(sp, dutPanel);

                    // The built indicator data is stored on the panel first and then passed with
                    // the round-trip entry to SetIndicatorPointData.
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
                    ((JJG310_2002_TestData)dutPanel.TestData).TestItemOfSwitch.SetPointDatas.
            FirstOrDefault(t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);

                if (finalResult == null)
                {
                    ((JJG310_2002_TestData)dutPanel.TestData).TestItemOfSwitch.SyncCalibrationItemProfile(dutPanel.CalTask.CalProfile);
                    finalResult =
                       ((JJG310_2002_TestData)dutPanel.TestData).TestItemOfSwitch.SetPointDatas.
           FirstOrDefault(t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);
                }

                // Reference info is copied into the switch entry before any switching values are
                // filled in.
                if (finalResult != null)
                {
                    WriteReferenceInfoToSetPointData(finalResult);

                    // In automatic mode, only the current group's slot is set, from the panel's
                    // switch reading. Rising runs write the high value and falling runs write the
                    // low value. For example, group 1 on a falling run writes
                    // LowSwitchingValue[0].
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
                        // In manual mode, each collected row is cast to CollectionDataSwitch and
                        // supplies both values. The ascending value goes to the high list and the
                        // descending value to the low list at the same index, so both lists need
                        // at least CollectDataList.Count slots.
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
            // The method writes nothing if spData is not a ThermometerSetPointDataBase or if the
            // panel or its collect list is null.
            var tempSPData = spData as ThermometerSetPointDataBase;
            if (tempSPData != null && dutPanel != null && dutPanel.CollectDataList != null)
            {
                // Loops over DataCount entries. Rows that are null or lack a TemperatureValue keep
                // the UUTData value they had.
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
        /// Returns false for every point, so no channel settings are checked for this program.
        /// </summary>
        public override bool IsNeedVerifyChannelSettings(GeneralTemperatureTaskCalPointInfo currentPoint)
        {
            return false;
        }

    }
}
