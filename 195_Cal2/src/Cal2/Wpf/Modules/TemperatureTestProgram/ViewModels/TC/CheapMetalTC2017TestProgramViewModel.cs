/*
 * Moves data between a thermocouple DUT panel and its JJF1637_2017_TestData record for the current
 * set point and group. WriteCurrentSetPointDataToTestData finds the record entry whose calibration
 * point matches CurrentSetPoint. It builds indicator data from the round-trip group that
 * CurrentGroupIndex picks, puts that data on the panel, and has the panel write its calibration
 * record. WriteDutTestDataToSetPointData goes the other way: it copies each collected reading into
 * a CheapMetalTCSetPointData and then calls SetCheapMetalTCCompensatingCableInfo. Both methods
 * rely on members of TCTestProgramViewModelBase for the current set point, the group index and the
 * building of data.
 */
using System;
using System.Linq;
using System.ComponentModel.Composition;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.Wpf.Modules.TemperatureCalBase;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels.TestProgram.Base;
using Cal2.DomainModel.Calibration.TestData.Temperatures;

namespace Cal2.Wpf.Modules.TemperatureTestProgram.ViewModels.TC
{
    /// <summary>
    /// NonShared makes MEF create a new instance of this view model for each import.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2Temperature_CheapMetalTC2017TestProgramVM")]
    public class CheapMetalTC2017TestProgramViewModel : TCTestProgramViewModelBase
    {
        public override string View { get { return "Cal2UI_TemperatureTestProgram_General_TC_TestProgramUserControl"; } }

        public override string ListView { get { return "Cal2UI_TemperatureTestProgram_General_TC_TestProgramUserControl_ListView"; } }

        /// <summary>
        /// Must name the type that WriteCurrentSetPointDataToTestData casts dutPanel.TestData to.
        /// Test data of any other type makes that method return without writing anything.
        /// </summary>
        public override Type TestDataReflectionType { get { return typeof(JJF1637_2017_TestData); } }

        public override void WriteCurrentSetPointDataToTestData(TemperatureDUTTestPanel dutPanel, TestDataType dataType)
        {
            JJF1637_2017_TestData tData = dutPanel.TestData as JJF1637_2017_TestData;
            if (tData == null)
                return;

            TemperatureDUTSetPointDataFinalResultBase setpointData;
            // The match is on InnerID, so if two entries share the current set point's InnerID,
            // the first one wins.
            setpointData = tData.TestItemOfIndicator.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);
            // When no entry exists yet, the indicator item is synced with the task's calibration
            // profile and searched once more. If the entry is still missing, nothing is written.
            if (setpointData == null)
            {
                tData.TestItemOfIndicator.SyncCalibrationItemProfile(dutPanel.CalTask.CalProfile);

                setpointData = tData.TestItemOfIndicator.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);
            }

            // CurrentGroupIndex counts from one. With three round-trip entries, groups 1 to 3 pass
            // this check, and group 3 reads element 2.
            if (setpointData != null && setpointData.RoundTripSetPointData != null && setpointData.RoundTripSetPointData.Count >= CurrentGroupIndex)
            {
                var rtData = setpointData.RoundTripSetPointData[CurrentGroupIndex - 1];
                var spData = BuildSetPointIndicatorData(rtData, dutPanel);
                dutPanel.CurrentSetPointData = spData;
                SetIndicatorPointData(rtData, spData);

                // Called last, once the panel already holds the freshly built set-point data.
                dutPanel.SetCalRecordData(dataType);

            }
        }

        public override void WriteDutTestDataToSetPointData(TemperatureIndicatorSetPointDataBase spData, TemperatureDUTTestPanel dutPanel)
        {
            var sData = spData as CheapMetalTCSetPointData;
            if (sData != null && dutPanel != null)
            {
                if (dutPanel.CollectDataList != null)
                {
                    // Index i addresses the same slot in the collected list and in each array of
                    // sData, so those arrays need at least DataCount entries.
                    for (int i = 0; i < dutPanel.CollectDataList.DataCount; i++)
                    {
                        var collectData = dutPanel.CollectDataList[i] as CollectionDataTC;

                        // A reading that is not a CollectionDataTC leaves all three of its slots
                        // untouched.
                        if (collectData != null)
                        {
                            // The UUT slot is set to NaN rather than copied. Only the electrical
                            // value and CoolTempValue come from the reading, and a null one keeps
                            // the slot's previous value.
                            sData.UUTData[i].Value = double.NaN;

                            if (collectData.OriginalElectricalValue != null)
                                sData.UUTElectricityData[i].Value = collectData.OriginalElectricalValue.Value;

                            if (collectData.CoolTempValue != null)
                                sData.CoolEndUUTTemperatureData[i].Value = collectData.CoolTempValue.Value;
                        }
                    }

                    // Runs once after the loop, and only when the panel has a collected list.
                    SetCheapMetalTCCompensatingCableInfo(sData);
                }
            }
        }
    }
}
