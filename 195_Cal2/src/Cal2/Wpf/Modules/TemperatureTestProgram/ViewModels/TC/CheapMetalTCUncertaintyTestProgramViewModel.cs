/*
 * Sets the view names, test data type and uncertainty test type for a cheap-metal thermocouple
 * uncertainty test, and moves data for the current set point. MEF creates a new instance for each
 * import, because the part is marked NonShared. WriteCurrentSetPointDataToTestData finds the
 * current set point in the uncertainty item by InnerID, then builds an indicator record for the
 * current round-trip group and hands that record to the DUT panel. WriteDutTestDataToSetPointData
 * copies each collected reading into such a record by position and then adds compensating cable
 * info.
 */
using System.ComponentModel.Composition;
using System.Linq;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.Wpf.Modules.TemperatureCalBase;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels.TestProgram.Base;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.TemperatureTestProgram.ViewModels.TC
{
    /// <summary>
    /// 待测TC测试窗口VM
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2Temperature_CheapMetalTCUncertaintyTestProgramVM")]
    public class CheapMetalTCUncertaintyTestProgramViewModel : TCTestProgramViewModelBase
    {
        /// <summary>
        /// 视图名称
        /// </summary>
        public override string View
        {
            // This is the same view as the noble-metal TC program, while the second-standard TC
            // program uses STC views.
            get { return "Cal2UI_TemperatureTestProgram_General_TC_Uncertainty_TestProgramUserControl"; }
        }

        /// <summary>
        /// 结果列表视图名称
        /// </summary>
        public override string ListView
        {
            get
            {
                return "Cal2UI_TemperatureTestProgram_General_TC_Uncertainty_TestProgramUserControl_ListView";
            }
        }

        /// <summary>
        /// 测试数据反射类型。
        /// </summary>
        public override System.Type TestDataReflectionType
        {
            // The panel's test data must be of this type, because
            // WriteCurrentSetPointDataToTestData casts to it and writes nothing otherwise.
            get { return typeof(CheapMetalTC_UncertaintyTestData); }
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
            // The "as" cast gives null when the panel holds another kind of test data, and the
            // next line then returns with nothing written.
            CheapMetalTC_UncertaintyTestData currentTestData = dutPanel.TestData as CheapMetalTC_UncertaintyTestData;

            if (currentTestData == null) return;

            // An entry matches when the InnerID of its calibration point equals CurrentSetPoint's
            // InnerID, and if several entries share that ID only the first is used.
            TemperatureDUTSetPointDataFinalResultBase currentSetPointData = currentTestData.TestItemOfUncertainty.SetPointDatas.FirstOrDefault(
                    t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);

            if (currentSetPointData == null)
            {
                // When no entry matches, the item is synced with the task's calibration profile
                // and searched once more, and if the set point is still absent nothing is written.
                currentTestData.TestItemOfUncertainty.SyncCalibrationItemProfile(dutPanel.CalTask.CalProfile);
                currentSetPointData = currentTestData.TestItemOfUncertainty.SetPointDatas.FirstOrDefault(
                    t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);
            }

            // CurrentGroupIndex counts from 1 and maps to index CurrentGroupIndex - 1. With 3
            // round-trip entries, groups 1 to 3 pass this check and group 4 writes nothing.
            if (currentSetPointData != null && currentSetPointData.RoundTripSetPointData != null
                && currentSetPointData.RoundTripSetPointData.Count >= CurrentGroupIndex)
            {
                TemperatureDUTRoundTripSetPointDataBase roundTripSetPointData =
                    currentSetPointData.RoundTripSetPointData[CurrentGroupIndex - 1];

                // The record built here from the round-trip entry and the panel becomes the
                // panel's CurrentSetPointData, and it is passed with the same entry to
                // SetIndicatorPointData.
                TemperatureIndicatorSetPointDataBase newDutSetPointDatas =
                    BuildSetPointIndicatorData(roundTripSetPointData, dutPanel);

                dutPanel.CurrentSetPointData = newDutSetPointDatas;

                SetIndicatorPointData(roundTripSetPointData, newDutSetPointDatas);

                // This runs last, with the caller's data type, once the panel already holds the
                // new record.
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
            // Only CheapMetalTCSetPointData records are filled. Any other record type, a null
            // panel or a null collect list leaves spData unchanged.
            var tcData = spData as CheapMetalTCSetPointData;

            if (tcData != null && dutPanel != null && dutPanel.CollectDataList != null)
            {
                // Reading i goes to slot i of UUTData, UUTElectricityData and
                // CoolEndUUTTemperatureData, so each of those lists needs at least DataCount
                // entries.
                for (int i = 0; i < dutPanel.CollectDataList.DataCount; ++i)
                {
                    // Readings that are not CollectionDataTC are skipped, and their slots keep
                    // their old values, including UUTData.
                    var collectionDataTc = dutPanel.CollectDataList[i] as CollectionDataTC;
                    if (collectionDataTc != null)
                    {
                        // UUT： //参考端的测量值无效需要置为Nan
                        tcData.UUTData[i].Value = double.NaN;
                        // A null electrical value keeps whatever the slot held before, and the
                        // cold-end temperature below follows the same rule.
                        if (collectionDataTc.OriginalElectricalValue != null)
                            tcData.UUTElectricityData[i].Value = collectionDataTc.OriginalElectricalValue.Value;

                        if (collectionDataTc.CoolTempValue != null)
                            tcData.CoolEndUUTTemperatureData[i].Value = collectionDataTc.CoolTempValue.Value;
                    }
                }

                // Of the three TC uncertainty programs, only this one adds compensating cable
                // info. It runs once after all readings are copied, and only when the record,
                // panel and list checks passed.
                SetCheapMetalTCCompensatingCableInfo(tcData);
            }
        }
    }
}
