/*
 * Records one set point of a standard thermocouple calibration into JJG75-2022 test data, and
 * copies raw panel readings into standard thermocouple set-point data. The view model is exported
 * under its key with a new instance per import, and it names the standard thermocouple controls.
 * WriteCurrentSetPointDataToTestData finds the matching set point by InnerID, picks the current
 * round, builds indicator data, stores it on the panel and then writes the record.
 * WriteDutTestDataToSetPointData fills electrical and cold-end readings but, unlike the
 * cheap-metal programs, sets no compensating cable info.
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
    /// Standard Thermocouple Calibration View Model 
    /// JJG75-2022
    /// </summary>
    [Cal2.Windows.Mvvm.ExportViewModel("Cal2Temperature_STDSTC2022TestProgramVM")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class STDSTC2022TestProgramViewModel : TCTestProgramViewModelBase
    {
        #region 视图

        /// <summary>
        /// Key of the standard thermocouple control, distinct from the general thermocouple control
        /// used by the cheap-metal programs.
        /// </summary>
        public override string View
        {
            get
            {
                return "Cal2UI_TemperatureTestProgram_General_STC_TestProgramUserControl";
            }
        }

        public override string ListView
        {
            get
            {
                return "Cal2UI_TemperatureTestProgram_General_STC_TestProgramUserControl_ListView";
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
                // The test data type the cast below expects; any other type leaves the test data
                // untouched.
                return typeof(JJG75_2022_TestData);
            }
        }

        /// <summary>
        /// 将当前设定点的数据写入到结果文件中（包括：第几轮数据,哪个下限点,那个上限点）
        /// 选件（采集数据里面的环端冷端温度也写入到测试数据类中）
        /// </summary>
        /// <param name="dutPanel">UUT测试面板</param>
        public override void WriteCurrentSetPointDataToTestData(TemperatureDUTTestPanel dutPanel, TestDataType dataType)
        {
            var testdata = dutPanel.TestData as JJG75_2022_TestData;
            if (testdata != null)
            {
                // Set points are identified by their calibration point's InnerID.
                var setPoint = testdata.TestItemOfIndicator.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);
                if (setPoint == null)
                {
                    // A failed lookup syncs the indicator item with the task's calibration profile
                    // and retries once; a second failure skips the write.
                    testdata.TestItemOfIndicator.SyncCalibrationItemProfile(dutPanel.CalTask.CalProfile);
                    setPoint = testdata.TestItemOfIndicator.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);
                }
                // Rounds are numbered from 1: index 1 reads element 0, and any index greater than
                // Count writes nothing.
                if (setPoint != null && setPoint.RoundTripSetPointData != null && setPoint.RoundTripSetPointData.Count >= CurrentGroupIndex)
                {
                    var setPointData = setPoint.RoundTripSetPointData[CurrentGroupIndex - 1];
                    var spIndData = BuildSetPointIndicatorData(setPointData, dutPanel);
                    // Stored on the panel before the indicator point is set and the panel writes
                    // its record.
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
            // Only STDSTCSetPointData is filled; cheap-metal set-point data and any other type
            // leave spData unchanged.
            var data = spData as STDSTCSetPointData;
            if (data != null && dutPanel != null && dutPanel.CollectDataList != null)
            {
                // Index i is shared by the collection and the three set-point arrays, which must
                // each hold at least DataCount entries.
                for (int i = 0; i < dutPanel.CollectDataList.DataCount; i++)
                {
                    var temp = dutPanel.CollectDataList[i] as CollectionDataTC;
                    if (temp != null)
                    {
                        // The temperature slot becomes NaN, and the electrical and cold-end slots
                        // take the collected values when they are not null; otherwise they keep
                        // their previous values.
                        data.UUTData[i].Value = Double.NaN;
                        if (temp.OriginalElectricalValue != null)
                            data.UUTElectricityData[i].Value = temp.OriginalElectricalValue.Value;
                        if (temp.CoolTempValue != null)
                            data.CoolEndUUTTemperatureData[i].Value = temp.CoolTempValue.Value;
                    }
                }
            }
        }
        #endregion 方法
    }
}
