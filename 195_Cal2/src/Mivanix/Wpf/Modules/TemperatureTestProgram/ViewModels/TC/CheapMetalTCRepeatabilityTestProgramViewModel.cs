/*
 * Records set points of a cheap-metal thermocouple repeatability test and transfers raw panel
 * readings into set-point data. The view model is exported under its own key, gets a new instance
 * per import, and reports the Repeatability test type. Set points are read from the repeatability
 * test item rather than the indicator item. WriteCurrentSetPointDataToTestData matches the current
 * set point by InnerID, selects the current round, builds indicator data and stores it on the
 * panel before the record is written. WriteDutTestDataToSetPointData then fills that data from the
 * collected readings and always applies compensating cable details.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using Cal2.DomainModel.Calibration.CalibrationPoint;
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
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Helpers;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.TemperatureTestProgram.ViewModels.TC
{
    /// <summary>
    /// Cheap Metal Thermocouple Repeatability Calibration View Model
    /// </summary>
    [Cal2.Windows.Mvvm.ExportViewModel("Cal2Temperature_CheapMetalTCRepeatabilityTestProgramVM")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CheapMetalTCRepeatabilityTestProgramViewModel : TCRepeatabilityTestProgramViewModelBase
    {
        #region 视图

        /// <summary>
        /// Key of the repeatability variant of the general thermocouple control.
        /// </summary>
        public override string View
        {
            get
            {
                return "Cal2UI_TemperatureTestProgram_General_TC_Repeatability_TestProgramUserControl";
            }
        }

        public override string ListView
        {
            get
            {
                return "Cal2UI_TemperatureTestProgram_General_TC_Repeatability_TestProgramUserControl_ListView";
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
                // Test data type expected by the cast below; any other type turns the write into a
                // no-op.
                return typeof(CheapMetalTC_RepeatabilityTestData);
            }
        }

        /// <summary>
        /// TemperatureTestType
        /// </summary>
        public override TemperatureTestType TemperatureTestType
        {
            get
            {
                // Marks this program as a repeatability test, in contrast with the indicator-based
                // thermocouple programs.
                return TemperatureTestType.Repeatability;
            }
        }

        /// <summary>
        /// 将当前设定点的数据写入到结果文件中（包括：第几轮数据,哪个下限点,那个上限点）
        /// 选件（采集数据里面的环端冷端温度也写入到测试数据类中）
        /// </summary>
        /// <param name="dutPanel">UUT测试面板</param>
        public override void WriteCurrentSetPointDataToTestData(TemperatureDUTTestPanel dutPanel, TestDataType dataType)
        {
            CheapMetalTC_RepeatabilityTestData testdata = dutPanel.TestData as CheapMetalTC_RepeatabilityTestData;
            if (testdata != null)
            {
                // Searches the repeatability item, not TestItemOfIndicator, matching on the
                // calibration point's InnerID.
                var setPoint = testdata.TestItemOfRepeatability.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);
                if (setPoint == null)
                {
                    // On a miss, the repeatability item is resynced with the task's calibration
                    // profile and searched once more; if it still misses, nothing is written.
                    testdata.TestItemOfRepeatability.SyncCalibrationItemProfile(dutPanel.CalTask.CalProfile);
                    setPoint = testdata.TestItemOfRepeatability.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);
                }
                // The round number is 1-based, so the check Count >= CurrentGroupIndex allows
                // index CurrentGroupIndex - 1; for example, Count 2 with index 3 is skipped.
                if (setPoint != null && setPoint.RoundTripSetPointData != null && setPoint.RoundTripSetPointData.Count >= CurrentGroupIndex)
                {
                    TemperatureDUTRoundTripSetPointDataBase setPointData = setPoint.RoundTripSetPointData[CurrentGroupIndex - 1];
                    TemperatureIndicatorSetPointDataBase spIndData = BuildSetPointIndicatorData(setPointData, dutPanel);
                    // The panel receives this as its current set point before
                    // SetIndicatorPointData and SetCalRecordData run.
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
            CheapMetalTCSetPointData data = spData as CheapMetalTCSetPointData;
            // Returns without change unless spData is cheap-metal set-point data and the panel and
            // its collection exist.
            if (data != null && dutPanel != null && dutPanel.CollectDataList != null)
            {
                // Slot i of the collection maps to slot i of each set-point array, so those arrays
                // need DataCount entries or more.
                for (int i = 0; i < dutPanel.CollectDataList.DataCount; i++)
                {
                    CollectionDataTC temp = dutPanel.CollectDataList[i] as CollectionDataTC;
                    if (temp != null)
                    {
                        // The temperature value is set to NaN, and the electrical and cold-end
                        // values are copied only when present; non-thermocouple entries are
                        // skipped.
                        data.UUTData[i].Value = Double.NaN;
                        if (temp.OriginalElectricalValue != null)
                            data.UUTElectricityData[i].Value = temp.OriginalElectricalValue.Value;
                        if (temp.CoolTempValue != null)
                            data.CoolEndUUTTemperatureData[i].Value = temp.CoolTempValue.Value;
                    }
                }

                // Applied for each cheap-metal set point, with no check of the UUT info type.
                SetCheapMetalTCCompensatingCableInfo(data);
            }
        }

        #endregion 方法
    }
}
