/*
 * Records one calibration set point of a thermocouple test into GB/T 30429-2013 test data, and
 * transfers raw panel readings into set-point data. The export key and NonShared policy give each
 * importer a new instance that shows the general thermocouple control.
 * WriteCurrentSetPointDataToTestData locates the set point by InnerID and selects the current
 * round. It builds indicator data, stores it on the panel, and then writes the record.
 * WriteDutTestDataToSetPointData copies electrical and cold-end readings per slot, and it adds
 * compensating cable details only when the UUT info is cheap-metal thermocouple info.
 */
using System;
using System.Linq;
using System.ComponentModel.Composition;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Modules.TemperatureCalBase;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels.TestProgram.Base;
using Cal2.Wpf.ModuleBase;
using Cal2.Windows.Mvvm;
using Cal2.MetrologyBase;
using Cal2.Wpf.Modules.TestProgramBase;

namespace Cal2.Wpf.Modules.TemperatureTestProgram.ViewModels.TC
{
    /// <summary>
    /// Cheap Metal Thermocouple Calibration View Model 
    /// GB/T30429-2013
    /// </summary>
    [Cal2.Windows.Mvvm.ExportViewModel("Cal2Temperature_CheapMetalTCGBT30429_2013TestProgramVM")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CheapMetalTCGBT30429_2013TestProgramViewModel : TCTestProgramViewModelBase
    {
        #region 视图

        /// <summary>
        /// Same control key as the JJF1991-2022 program, so both standards share one screen.
        /// </summary>
        public override string View
        {
            get
            {
                return "Cal2UI_TemperatureTestProgram_General_TC_TestProgramUserControl";
            }
        }

        public override string ListView
        {
            get
            {
                return "Cal2UI_TemperatureTestProgram_General_TC_TestProgramUserControl_ListView";
            }
        }

        #endregion 视图

        #region 方法

        /// <summary>
        /// TestDataReflectionType
        /// </summary>
        public override Type TestDataReflectionType
        {
            get
            {
                // The test data type this program expects; a panel holding any other type makes
                // the write below a no-op.
                return typeof(GBT30429_2013_TestData);
            }
        }

        /// <summary>
        /// 将当前设定点的数据写入到结果文件中（包括：第几轮数据,哪个下限点,那个上限点）
        /// 选件（采集数据里面的环端冷端温度也写入到测试数据类中）
        /// </summary>
        /// <param name="dutPanel">UUT测试面板</param>
        public override void WriteCurrentSetPointDataToTestData(TemperatureDUTTestPanel dutPanel, TestDataType dataType)
        {
            GBT30429_2013_TestData testdata = dutPanel.TestData as GBT30429_2013_TestData;
            if (testdata != null)
            {
                // The lookup is keyed on the calibration point's InnerID, so a set point is found
                // even when the object instance differs.
                var setPoint = testdata.TestItemOfIndicator.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);
                if (setPoint == null)
                {
                    // A missing set point triggers one profile sync from the calibration task and
                    // a second lookup; a second miss writes nothing.
                    testdata.TestItemOfIndicator.SyncCalibrationItemProfile(dutPanel.CalTask.CalProfile);
                    setPoint = testdata.TestItemOfIndicator.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);
                }
                // Rounds are counted from 1: CurrentGroupIndex 1 reads element 0, and an index
                // above Count skips the write.
                if (setPoint != null && setPoint.RoundTripSetPointData != null && setPoint.RoundTripSetPointData.Count >= CurrentGroupIndex)
                {
                    TemperatureDUTRoundTripSetPointDataBase setPointData = setPoint.RoundTripSetPointData[CurrentGroupIndex - 1];
                    TemperatureIndicatorSetPointDataBase spIndData = BuildSetPointIndicatorData(setPointData, dutPanel);
                    // The panel holds this data as its current set point before the indicator
                    // point is set and the record is written.
                    dutPanel.CurrentSetPointData = spIndData;
                    SetIndicatorPointData(setPointData, spIndData);
                    dutPanel.SetCalRecordData(dataType);
                }
            }
        }

        /// <summary>
        /// 将当前设定点数据(第几轮,下限点还是上限点)的每个数据从UUT测试面板写入到设定点数据,读取采集数据面板写入到测试数据中;选件（冷环端温度也写入到测试数据类中）
        /// </summary>
        /// <param name="spData">设定点数据</param>
        /// <param name="dutPanel">UUT测试面板</param>
        public override void WriteDutTestDataToSetPointData(TemperatureIndicatorSetPointDataBase spData, TemperatureDUTTestPanel dutPanel)
        {
            var data = spData as CheapMetalTCSetPointData;
            // A null panel, a null collection or set-point data of another type returns without
            // change.
            if (data != null && dutPanel != null && dutPanel.CollectDataList != null)
            {
                // Each panel slot i writes to index i of the UUT, electrical and cold-end arrays,
                // which must be at least DataCount long.
                for (int i = 0; i < dutPanel.CollectDataList.DataCount; i++)
                {
                    var temp = dutPanel.CollectDataList[i] as CollectionDataTC;
                    if (temp != null)
                    {
                        // The temperature value is cleared to NaN, and only the measured
                        // electrical and cold-end values are kept; a null reading leaves the old
                        // slot value.
                        data.UUTData[i].Value = Double.NaN;
                        if (temp.OriginalElectricalValue != null)
                            data.UUTElectricityData[i].Value = temp.OriginalElectricalValue.Value;
                        if (temp.CoolTempValue != null)
                            data.CoolEndUUTTemperatureData[i].Value = temp.CoolTempValue.Value;
                    }
                }

                // Unlike the JJF1991-2022 and repeatability programs, the compensating cable info
                // is applied only when the UUT info is CheapMetalTCInfo.
                if (spData.TestData.UUTInfo is CheapMetalTCInfo)
                    SetCheapMetalTCCompensatingCableInfo(data);
            }
        }

        #endregion 方法
    }
}
