/*
 * Carries repeatability-test data for a thermocouple DUT between the panel and a
 * NobleMetalTC_RepeatabilityTestData record. WriteCurrentSetPointDataToTestData finds the
 * repeatability item's entry for CurrentSetPoint, syncing the item with the task's calibration
 * profile if the entry is absent. It then takes the round-trip group at CurrentGroupIndex, builds
 * indicator data from it, hands that data to the panel and asks the panel to record it.
 * WriteDutTestDataToSetPointData copies each collected reading's electrical value and
 * CoolTempValue into a NobleMetalTCSetPointData, slot by slot. The current set point, the group
 * index and the data builders come from TCRepeatabilityTestProgramViewModelBase.
 */
using System;
using System.Linq;
using System.ComponentModel.Composition;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.Wpf.Modules.TemperatureCalBase;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels.TestProgram.Base;
using Cal2.DomainModel.Calibration.TestData.Temperatures;

namespace Cal2.Wpf.Modules.TemperatureTestProgram.ViewModels.TC
{
    /// <summary>
    /// With NonShared, each MEF import receives its own instance.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2Temperature_NobleMetalTCRepeatabilityTestProgramVM")]
    public class NobleMetalTCRepeatabilityTestProgramViewModel : TCRepeatabilityTestProgramViewModelBase
    {
        public override string View { get { return "Cal2UI_TemperatureTestProgram_General_TC_Repeatability_TestProgramUserControl"; } }

        public override string ListView { get { return "Cal2UI_TemperatureTestProgram_General_TC_Repeatability_TestProgramUserControl_ListView"; } }

        /// <summary>
        /// Has to match the cast on dutPanel.TestData below. Otherwise
        /// WriteCurrentSetPointDataToTestData does nothing.
        /// </summary>
        public override Type TestDataReflectionType { get { return typeof(NobleMetalTC_RepeatabilityTestData); } }

        /// <summary>
        /// Marks this program as a repeatability test, in contrast to the indicator-based programs
        /// that leave this member alone.
        /// </summary>
        public override TemperatureTestType TemperatureTestType { get { return TemperatureTestType.Repeatability; } }

        public override void WriteCurrentSetPointDataToTestData(TemperatureDUTTestPanel dutPanel, TestDataType dataType)
        {
            NobleMetalTC_RepeatabilityTestData tData = dutPanel.TestData as NobleMetalTC_RepeatabilityTestData;
            if (tData == null)
                return;

            TemperatureDUTSetPointDataFinalResultBase setpointData;
            // Searches the repeatability item, not the indicator item. The first entry with a
            // matching InnerID is used.
            setpointData = tData.TestItemOfRepeatability.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);
            // A missing entry triggers one profile sync and a second lookup. If the entry is still
            // not found, the method writes nothing.
            if (setpointData == null)
            {
                tData.TestItemOfRepeatability.SyncCalibrationItemProfile(dutPanel.CalTask.CalProfile);

                setpointData = tData.TestItemOfRepeatability.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);
            }

            // The group index is one-based: if Count is 2, groups 1 and 2 are accepted and map to
            // elements 0 and 1.
            if (setpointData != null && setpointData.RoundTripSetPointData != null && setpointData.RoundTripSetPointData.Count >= CurrentGroupIndex)
            {
                var rtData = setpointData.RoundTripSetPointData[CurrentGroupIndex - 1];
                var spData = BuildSetPointIndicatorData(rtData, dutPanel);
                dutPanel.CurrentSetPointData = spData;
                SetIndicatorPointData(rtData, spData);

                // Comes after CurrentSetPointData is replaced and SetIndicatorPointData has run.
                dutPanel.SetCalRecordData(dataType);
            }
        }

        public override void WriteDutTestDataToSetPointData(TemperatureIndicatorSetPointDataBase spData, TemperatureDUTTestPanel dutPanel)
        {
            var sData = spData as NobleMetalTCSetPointData;

            if (sData != null && dutPanel != null)
            {
                if (dutPanel.CollectDataList != null)
                {
                    // The same index i is used for the collected list and for the UUT arrays of
                    // sData, so each of those arrays must hold DataCount or more entries.
                    for (int i = 0; i < dutPanel.CollectDataList.DataCount; i++)
                    {
                        var collectData = dutPanel.CollectDataList[i] as CollectionDataTC;

                        if (collectData != null)
                        {
                            // Only CollectionDataTC readings are copied. Their UUT slot becomes
                            // NaN, and a null electrical or CoolTempValue leaves that slot as it
                            // was.
                            sData.UUTData[i].Value = double.NaN;

                            if (collectData.OriginalElectricalValue != null)
                                sData.UUTElectricityData[i].Value = collectData.OriginalElectricalValue.Value;

                            if (collectData.CoolTempValue != null)
                                sData.CoolEndUUTTemperatureData[i].Value = collectData.CoolTempValue.Value;
                        }
                    }
                }
            }
        }
    }
}
