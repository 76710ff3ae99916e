/*
 * Records one calibration set point of a thermocouple test into JJF1991-2022 test data, and copies
 * raw readings from the test panel into a set-point record. The MEF export key identifies this
 * view model, and NonShared gives every import its own instance.
 * WriteCurrentSetPointDataToTestData finds the set point that matches CurrentSetPoint and picks
 * the round given by CurrentGroupIndex. It builds indicator data from the panel, stores that data
 * on the panel, and only then asks the panel to write its record. WriteDutTestDataToSetPointData
 * fills such indicator data from the panel's collected readings.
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
    /// JJF1991-2022
    /// </summary>
    [Cal2.Windows.Mvvm.ExportViewModel("Cal2Temperature_CheapMetalTC2022TestProgramVM")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CheapMetalTC2022TestProgramViewModel : TCTestProgramViewModelBase
    {
        #region 视图

        /// <summary>
        /// Key of the user control for this program; the GB/T 30429 program returns the same key.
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
                // The cast in WriteCurrentSetPointDataToTestData expects this type; any other
                // TestData type makes that method do nothing.
                return typeof(JJF1991_2022_TestData);
            }
        }

        /// <summary>
        /// 将当前设定点的数据写入到结果文件中（包括：第几轮数据,哪个下限点,那个上限点）
        /// 选件（采集数据里面的环端冷端温度也写入到测试数据类中）
        /// </summary>
        /// <param name="dutPanel">UUT测试面板</param>
        public override void WriteCurrentSetPointDataToTestData(TemperatureDUTTestPanel dutPanel, TestDataType dataType)
        {
            var testdata = dutPanel.TestData as JJF1991_2022_TestData;
            if (testdata != null)
            {
                // Set points are matched by the InnerID of their calibration point, not by object
                // reference.
                var setPoint = testdata.TestItemOfIndicator.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);
                if (setPoint == null)
                {
                    // When no match exists, the item is synced with the task's calibration profile
                    // and the lookup is tried once more; if it still fails, nothing is written.
                    testdata.TestItemOfIndicator.SyncCalibrationItemProfile(dutPanel.CalTask.CalProfile);
                    setPoint = testdata.TestItemOfIndicator.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);
                }
                // CurrentGroupIndex is 1-based: with three rounds stored, index 2 reads element 1
                // and index 4 fails this check, so no record is written.
                if (setPoint != null && setPoint.RoundTripSetPointData != null && setPoint.RoundTripSetPointData.Count >= CurrentGroupIndex)
                {
                    var setPointData = setPoint.RoundTripSetPointData[CurrentGroupIndex - 1];
                    var spIndData = BuildSetPointIndicatorData(setPointData, dutPanel);
                    // Assigned before the two calls below, so any read of the panel's current set
                    // point during them returns this object.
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
            // Only cheap-metal thermocouple set-point data is filled; any other type, a null panel
            // or a null collection leaves spData unchanged.
            var data = spData as CheapMetalTCSetPointData;
            if (data != null && dutPanel != null && dutPanel.CollectDataList != null)
            {
                // The same index i addresses the collection and all three set-point arrays, so
                // each array must hold at least DataCount entries.
                for (int i = 0; i < dutPanel.CollectDataList.DataCount; i++)
                {
                    var temp = dutPanel.CollectDataList[i] as CollectionDataTC;
                    if (temp != null)
                    {
                        // Only the electrical and cold-end readings are copied, and the
                        // temperature slot is reset to NaN; entries that are not CollectionDataTC
                        // keep their old values.
                        data.UUTData[i].Value = Double.NaN;
                        // A null reading leaves the previous value of that slot in place.
                        if (temp.OriginalElectricalValue != null)
                            data.UUTElectricityData[i].Value = temp.OriginalElectricalValue.Value;
                        if (temp.CoolTempValue != null)
                            data.CoolEndUUTTemperatureData[i].Value = temp.CoolTempValue.Value;
                    }
                }

                // Runs once after the loop, for every call that passes the type check above.
                SetCheapMetalTCCompensatingCableInfo(data);
            }
        }
        #endregion 方法
    }
}
