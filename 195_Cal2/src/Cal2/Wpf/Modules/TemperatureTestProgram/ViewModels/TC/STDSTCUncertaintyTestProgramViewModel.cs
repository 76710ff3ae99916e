/*
 * Sets the STC view names, test data type and uncertainty test type for a second-standard
 * thermocouple uncertainty test, and moves data for the current set point.
 * WriteCurrentSetPointDataToTestData finds the current set point in the uncertainty item by
 * InnerID, with one profile sync and retry if it is absent. It then builds an indicator record for
 * the current round-trip group and passes it to the DUT panel and to SetIndicatorPointData.
 * WriteDutTestDataToSetPointData copies the panel's collected readings by index into an
 * STDSTCSetPointData record.
 */
using System;
using System.ComponentModel.Composition;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using System.Linq;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.Wpf.Modules.TemperatureCalBase;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels.TestProgram.Base;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.TemperatureTestProgram.ViewModels.TC
{
    /// <summary>
	/// 二等标准TC测试窗口VM
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2Temperature_STDSTCUncertaintyTestProgramViewModel")]
    public class STDSTCUncertaintyTestProgramViewModel : TCTestProgramViewModelBase
    {
        /// <summary>
        /// 视图名称
        /// </summary>
        public override string View
        {
            get
            {
                // This is an STC view, unlike the TC view shared by the cheap-metal and
                // noble-metal programs.
                return "Cal2UI_TemperatureTestProgram_General_STC_Uncertainty_TestProgramUserControl";
            }
        }

        /// <summary>
        /// 结果列表视图名称
        /// </summary>
        public override string ListView
        {
            get
            {
                return "Cal2UI_TemperatureTestProgram_General_STC_Uncertainty_TestProgramUserControl_ListView";
            }
        }

        /// <summary>
        /// 测试数据反射类型。
        /// </summary>
        public override System.Type TestDataReflectionType
        {
            // The panel's test data is cast to this type, and a mismatch makes
            // WriteCurrentSetPointDataToTestData return without writing.
            get { return typeof(STDSTC_UncertaintyTestData); }
        }

        /// <summary>
        /// 温度检定类型。
        /// </summary>
        public override TemperatureTestType TemperatureTestType
        {
            get { return TemperatureTestType.Uncertainty; }
        }

        /// <summary>
        /// 将当前设定点的数据记录至测试数据
        /// </summary>
        /// <param name="dutPanel">被检设备的检定控件</param>
        /// <param name="dataType">数据类型</param>
        public override void WriteCurrentSetPointDataToTestData(
            TemperatureDUTTestPanel dutPanel, TestDataType dataType)
        {
            // The "as" cast returns null for a different test data type, which ends the method on
            // the next line.
            STDSTC_UncertaintyTestData currentTestData = dutPanel.TestData as STDSTC_UncertaintyTestData;

            if (currentTestData == null) return;

            // The match is on the calibration point's InnerID, and duplicates resolve to the first
            // entry.
            TemperatureDUTSetPointDataFinalResultBase currentSetPointData = currentTestData.TestItemOfUncertainty.SetPointDatas.FirstOrDefault(
                    t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);

            if (currentSetPointData == null)
            {
                // Only when the lookup fails is the item synced with the task's calibration
                // profile and searched again. If the point is still not there, nothing is written.
                currentTestData.TestItemOfUncertainty.SyncCalibrationItemProfile(
                      dutPanel.CalTask.CalProfile);
                currentSetPointData = currentTestData.TestItemOfUncertainty.SetPointDatas.FirstOrDefault(
                    t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);
            }

            // The group index counts from 1, so it must not exceed Count. For example, with 4
            // round-trip entries group 4 uses index 3 and group 5 is skipped.
            if (currentSetPointData != null && currentSetPointData.RoundTripSetPointData != null
                && currentSetPointData.RoundTripSetPointData.Count >= CurrentGroupIndex)
            {
                TemperatureDUTRoundTripSetPointDataBase roundTripSetPointData
                    = currentSetPointData.RoundTripSetPointData[CurrentGroupIndex - 1];

                // The record built from the round-trip entry and the panel replaces the panel's
                // CurrentSetPointData and is also handed to SetIndicatorPointData.
                TemperatureIndicatorSetPointDataBase newDutSetPointDatas
                    = BuildSetPointIndicatorData(roundTripSetPointData, dutPanel);

                dutPanel.CurrentSetPointData = newDutSetPointDatas;

                SetIndicatorPointData(roundTripSetPointData, newDutSetPointDatas);

                // The calibration record for the given data type is set only after those two
                // steps.
                dutPanel.SetCalRecordData(dataType);
            }
        }

        /// <summary>
        /// 将当前设定点检定记录数据写入核查数据中
        /// </summary>
        /// <param name="spData">被检设备的当前设定点检定数据</param>
        /// <param name="dutPanel">被检设备的检定面板</param>
        public override void WriteDutTestDataToSetPointData(
            TemperatureIndicatorSetPointDataBase spData, TemperatureDUTTestPanel dutPanel)
        {
            // Nothing is copied unless spData is an STDSTCSetPointData and the panel and its
            // collect list are not null.
            var tcData = spData as STDSTCSetPointData;

            if (tcData != null && dutPanel != null && dutPanel.CollectDataList != null)
            {
                // Reading i fills slot i of the UUT, electrical and cold-end lists, which
                // therefore need at least DataCount entries.
                for (int i = 0; i < dutPanel.CollectDataList.DataCount; ++i)
                {
                    // Readings of any other collection type are passed over, and their slots keep
                    // their values.
                    var collectionDataTc = dutPanel.CollectDataList[i] as CollectionDataTC;
                    if (collectionDataTc != null)
                    {
                        // UUT： //参考端的测量值无效需要置为Nan
                        tcData.UUTData[i].Value = double.NaN;
                        // Missing electrical or cold-end values leave the earlier value in the
                        // slot, because only present values are copied.
                        if (collectionDataTc.OriginalElectricalValue != null)
                            tcData.UUTElectricityData[i].Value = collectionDataTc.OriginalElectricalValue.Value;

                        // No compensating cable info is added after this loop, unlike in the
                        // cheap-metal program.
                        if (collectionDataTc.CoolTempValue != null)
                            tcData.CoolEndUUTTemperatureData[i].Value = collectionDataTc.CoolTempValue.Value;
                    }
                }
            }
        }
    }
}
