/*
 * Moves set-point data between a thermocouple DUT panel and a JJF1262_2010_TestData record.
 * WriteCurrentSetPointDataToTestData locates the indicator item's entry for CurrentSetPoint,
 * syncing with the calibration profile once if it is missing. It then builds indicator data from
 * the round-trip group chosen by CurrentGroupIndex, places that data on the panel and has the
 * panel record it. WriteDutTestDataToSetPointData copies the panel's collected readings into a
 * SheathedTCSetPointData and then calls SetCheapMetalTCCompensatingCableInfo on it. It returns the
 * same View and ListView names as CheapMetalTC2017TestProgramViewModel.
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
    /// Each MEF import gets a fresh instance because of NonShared.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2Temperature_SheathedTCTestProgramVM")]
    public class SheathedTCTestProgramViewModel : TCTestProgramViewModelBase
    {
        public override string View { get { return "Cal2UI_TemperatureTestProgram_General_TC_TestProgramUserControl"; } }

        public override string ListView { get { return "Cal2UI_TemperatureTestProgram_General_TC_TestProgramUserControl_ListView"; } }

        /// <summary>
        /// Pairs with the cast on dutPanel.TestData below. For any other test data type, nothing is
        /// written.
        /// </summary>
        public override Type TestDataReflectionType { get { return typeof(JJF1262_2010_TestData); } }

        public override void WriteCurrentSetPointDataToTestData(TemperatureDUTTestPanel dutPanel, TestDataType dataType)
        {
            JJF1262_2010_TestData tData = dutPanel.TestData as JJF1262_2010_TestData;
            if (tData == null)
                return;

            TemperatureDUTSetPointDataFinalResultBase setpointData;
            // The first indicator entry whose InnerID equals the current set point's is taken.
            setpointData = tData.TestItemOfIndicator.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);
            // On a miss, the item is synced with the task's calibration profile and searched a
            // second time. If the entry is still absent, the method ends quietly.
            if (setpointData == null)
            {
                tData.TestItemOfIndicator.SyncCalibrationItemProfile(dutPanel.CalTask.CalProfile);

                setpointData = tData.TestItemOfIndicator.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);
            }

            // CurrentGroupIndex starts at 1: with four round-trip entries, group 4 reads element
            // 3.
            if (setpointData != null && setpointData.RoundTripSetPointData != null && setpointData.RoundTripSetPointData.Count >= CurrentGroupIndex)
            {
                var rtData = setpointData.RoundTripSetPointData[CurrentGroupIndex - 1];
                var spData = BuildSetPointIndicatorData(rtData, dutPanel);
                dutPanel.CurrentSetPointData = spData;
                SetIndicatorPointData(rtData, spData);

                // Invoked last, after the panel's set-point data has been rebuilt.
                dutPanel.SetCalRecordData(dataType);

            }
        }

        public override void WriteDutTestDataToSetPointData(TemperatureIndicatorSetPointDataBase spData, TemperatureDUTTestPanel dutPanel)
        {
            var sData = spData as SheathedTCSetPointData;
            if (sData != null && dutPanel != null)
            {
                if (dutPanel.CollectDataList != null)
                {
                    // i indexes the collected list and every sData array together, so each array
                    // must have at least DataCount entries.
                    for (int i = 0; i < dutPanel.CollectDataList.DataCount; i++)
                    {
                        var collectData = dutPanel.CollectDataList[i] as CollectionDataTC;

                        if (collectData != null)
                        {
                            // A CollectionDataTC reading gets NaN in its UUT slot. A null
                            // electrical or CoolTempValue keeps the old value in that slot.
                            sData.UUTData[i].Value = double.NaN;

                            if (collectData.OriginalElectricalValue != null)
                                sData.UUTElectricityData[i].Value = collectData.OriginalElectricalValue.Value;

                            if (collectData.CoolTempValue != null)
                                sData.CoolEndUUTTemperatureData[i].Value = collectData.CoolTempValue.Value;
                        }
                    }

                    // Called once per invocation, after all readings are copied, and only when the
                    // panel has a collected list.
                    SetCheapMetalTCCompensatingCableInfo(sData);
                }
            }
        }
    }
}
