/*
 * Links a standard thermocouple DUT panel to an STDSTC_RepeatabilityTestData record during
 * repeatability testing. For the current set point, WriteCurrentSetPointDataToTestData looks up
 * the repeatability entry, retrying once after a profile sync. It picks the round-trip group given
 * by CurrentGroupIndex, builds indicator data, sets it on the panel and triggers the panel's
 * record write. WriteDutTestDataToSetPointData fills an STDSTCSetPointData from the panel's
 * collected readings, copying electrical and CoolTempValue readings index by index. State such as
 * CurrentSetPoint and CurrentGroupIndex lives in TCRepeatabilityTestProgramViewModelBase.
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
    /// NonShared: every MEF import gets a separate instance.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2Temperature_STDSTCRepeatabilityTestProgramViewModel")]
    public class STDSTCRepeatabilityTestProgramViewModel : TCRepeatabilityTestProgramViewModelBase
    {
        public override string View { get { return "Cal2UI_TemperatureTestProgram_General_STC_Repeatability_TestProgramUserControl"; } }

        public override string ListView { get { return "Cal2UI_TemperatureTestProgram_General_STC_Repeatability_TestProgramUserControl_ListView"; } }

        /// <summary>
        /// The cast in WriteCurrentSetPointDataToTestData uses this same type. A panel holding
        /// other test data is skipped.
        /// </summary>
        public override Type TestDataReflectionType { get { return typeof(STDSTC_RepeatabilityTestData); } }

        /// <summary>
        /// Reports this program as a repeatability test.
        /// </summary>
        public override TemperatureTestType TemperatureTestType { get { return TemperatureTestType.Repeatability; } }

        public override void WriteCurrentSetPointDataToTestData(TemperatureDUTTestPanel dutPanel, TestDataType dataType)
        {
            STDSTC_RepeatabilityTestData tData = dutPanel.TestData as STDSTC_RepeatabilityTestData;
            if (tData == null)
                return;

            TemperatureDUTSetPointDataFinalResultBase setpointData;
            // Looks up by InnerID in the repeatability item; the first match is used.
            setpointData = tData.TestItemOfRepeatability.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);
            // If there is no entry, the item is synced with the task's calibration profile and
            // searched again. A second miss ends the method without writing.
            if (setpointData == null)
            {
                tData.TestItemOfRepeatability.SyncCalibrationItemProfile(dutPanel.CalTask.CalProfile);

                setpointData = tData.TestItemOfRepeatability.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);
            }

            // Group numbers start at 1, so group 1 reads element 0, and a group past Count is
            // skipped.
            if (setpointData != null && setpointData.RoundTripSetPointData != null && setpointData.RoundTripSetPointData.Count >= CurrentGroupIndex)
            {
                var rtData = setpointData.RoundTripSetPointData[CurrentGroupIndex - 1];
                var spData = BuildSetPointIndicatorData(rtData, dutPanel);
                dutPanel.CurrentSetPointData = spData;
                SetIndicatorPointData(rtData, spData);

                // Runs only after the new set-point data is on the panel and filled in.
                dutPanel.SetCalRecordData(dataType);
            }
        }

        public override void WriteDutTestDataToSetPointData(TemperatureIndicatorSetPointDataBase spData, TemperatureDUTTestPanel dutPanel)
        {
            var sData = spData as STDSTCSetPointData;

            if (sData != null && dutPanel != null)
            {
                if (dutPanel.CollectDataList != null)
                {
                    // Each i indexes both the collected list and the sData arrays, so those arrays
                    // need at least DataCount entries.
                    for (int i = 0; i < dutPanel.CollectDataList.DataCount; i++)
                    {
                        var collectData = dutPanel.CollectDataList[i] as CollectionDataTC;

                        if (collectData != null)
                        {
                            // For each CollectionDataTC reading, the UUT slot is set to NaN. The
                            // electrical and CoolTempValue slots are overwritten only when the
                            // reading has a value.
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
