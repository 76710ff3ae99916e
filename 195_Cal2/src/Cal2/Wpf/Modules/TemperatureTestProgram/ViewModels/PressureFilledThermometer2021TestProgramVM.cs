/*
 * Provides the view model for the pressure-filled thermometer test program (2021 rules), exported
 * under a string key with a fresh instance per import. It returns fixed view names, the
 * JJF1909_2021_TestData entity type and the indicator collection handler name.
 * WriteCurrentSetPointDataToTestData branches on the current item type. For Indicator items it
 * builds round-trip data for the current group. For Switch items it writes reference info and
 * switching values, either a single value for the current group and direction or all collected
 * ascending and descending values in manual mode. Both branches then save a record.
 * WriteDutTestDataToSetPointData stores readings rounded to the instrument's resolution.
 */
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.Modules.TemperatureCalBase;
using Cal2.Wpf.Modules.TemperatureCalBase.CollectionData;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using Cal2.Windows.Mvvm;
using System.ComponentModel.Composition;
using System.Linq;

namespace Cal2.Wpf.Modules.TemperatureTestProgram.ViewModels
{
    /// <summary>
    /// NonShared gives each importer its own instance, so group and set-point state in the base
    /// class is not shared between runs.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2Temperature_PressureFilledThermometer2021TestProgramVM")]
    public class PressureFilledThermometer2021TestProgramVM : TemperatureTestProgramViewModelBase
    {
        #region 属性
        /// <summary>
        /// 是否显示通道调整按钮 对于过程校准按钮不显示
        /// </summary>
        public override bool IsShowVerifyChannelButton
        {
            get
            {
                // Always false, in line with IsNeedVerifyChannelSettings never requiring channel
                // setup.
                return false;
            }
        }
        /// <summary>
        /// 检定测温设备界面
        /// </summary>
        public override string View
        {
            get
            {
                // Looked up by name at run time; the string must match the exported view exactly.
                return "Cal2UI_TemperatureTestProgram_PressureFilledThermometer_TestProgramUserControl";
            }
        }
        /// <summary>
        /// 检定测温设备ListView名称
        /// </summary>
        public override string ListView
        {
            get
            {
                return "Cal2UI_TemperatureTestProgram_PressureFilledThermometer_TestProgramUserControl_ListView";
            }
        }
        /// <summary>
        /// TestData实体的反射类型
        /// </summary>
        public override System.Type TestDataReflectionType
        {
            // Must match the cast in WriteCurrentSetPointDataToTestData, otherwise that method
            // returns before recording anything.
            get { return typeof(JJF1909_2021_TestData); }
        }
        /// <summary>
        /// 单点采集数据处理方法名称
        /// </summary>
        public override string SinglePointCollectProcessMethodOfIndicator
        {
            get
            {
                // A handler method name passed as a string, so renaming the method breaks it
                // silently.
                return "ManualCollectDataProcessOfIndicator";
            }
        }
        #endregion
        #region 继承自TemperatureDUTTestProgramViewModel的方法
        /// <summary>
        /// 将当前计算后的相対值结果写入测试数据
        /// </summary>
        public override void WriteCurrentSetPointDataToTestData(TemperatureDUTTestPanel dutPanel, TestDataType dataType)
        {
            // If the cast fails, the method returns before SetCalRecordData, so no record is
            // saved.
            JJF1909_2021_TestData TestData = dutPanel.TestData as JJF1909_2021_TestData;
            if (TestData == null)
                return;
            //将当前校准点写入测试数据
            if (this.CurrentCalibrationItem.Type == TemperatureCalibrationItemType.Indicator)
            {
                //将当前校准点结果数据写入测试数据
                TemperatureDUTSetPointDataFinalResultBase setPointResultData = TestData.TestItemOfIndicator.SetPointDatas.FirstOrDefault(
                    t => t.CalibrationPoint.InnerID == this.CurrentSetPoint.InnerID);
                //说明从中断中继续
                if (setPointResultData == null)
                {
                    //同步校准项目配置
                    TestData.TestItemOfIndicator.SyncCalibrationItemProfile(dutPanel.CalTask.CalProfile);
                    // Retry once after syncing the indicator profile; a still-missing point causes
                    // the check below to return.
                    setPointResultData = TestData.TestItemOfIndicator.SetPointDatas.FirstOrDefault(
                    t => t.CalibrationPoint.InnerID == this.CurrentSetPoint.InnerID);
                }
                // CurrentGroupIndex is 1-based: with three round-trip entries, index 3 reads
                // element [2] and index 4 returns.
                if (setPointResultData == null || setPointResultData.RoundTripSetPointData == null ||
                    setPointResultData.RoundTripSetPointData.Count < this.CurrentGroupIndex)
                    return;
                TemperatureDUTRoundTripSetPointDataBase spData = setPointResultData.RoundTripSetPointData[this.CurrentGroupIndex - 1];
                //这里由于温度是静止的 所以被检设备数据与标准温度统一
                TemperatureIndicatorSetPointDataBase indicatorSPData = BuildSetPointIndicatorData(spData, dutPanel);
                //设置当前测试面板的测试设备校准点数据
                dutPanel.CurrentSetPointData = indicatorSPData;
                //更新TestData
                SetIndicatorPointData(spData, indicatorSPData);
            }
            // 只记录测试数据的情况
            else if (this.CurrentCalibrationItem.Type == TemperatureCalibrationItemType.Switch)
            {
                //将当前校准点结果数据写入测试数据
                TemperatureSwitchSetPointDataBase setPointResultData = TestData.TestItemOfSwitch.SetPointDatas.FirstOrDefault(
                    t => t.CalibrationPoint.InnerID == this.CurrentSetPoint.InnerID);
                //说明从中断中继续
                if (setPointResultData == null)
                {
                    //同步校准项目配置
                    TestData.TestItemOfSwitch.SyncCalibrationItemProfile(dutPanel.CalTask.CalProfile);
                    // Retry once after syncing the switch profile.
                    setPointResultData = TestData.TestItemOfSwitch.SetPointDatas.FirstOrDefault(
                    t => t.CalibrationPoint.InnerID == this.CurrentSetPoint.InnerID);
                }
                // No switch record means no reference info, no values and no saved record for this
                // point.
                if (setPointResultData == null)
                    return;
                //写入被检设备用户输入设置值
                this.WriteReferenceInfoToSetPointData(setPointResultData);
                // In automatic mode, only the current group's slot is filled, with direction
                // choosing the list: in group 2 while ascending, the value goes to
                // HighSwitchingValue[1].
                if (!CalibrationTask.CalSetting.EnabledManualCalibrationSwitch)
                {
                    //写入被检设备开关结果数据
                    if (IsAscCalibration)
                    {
                        // Ascending runs fill HighSwitchingValue.
                        setPointResultData.HighSwitchingValue[this.CurrentGroupIndex - 1].Value = dutPanel.SwitchValue.TemperatureValue.Value;
                    }
                    else
                    {
                        // Descending runs fill LowSwitchingValue.
                        setPointResultData.LowSwitchingValue[this.CurrentGroupIndex - 1].Value = dutPanel.SwitchValue.TemperatureValue.Value;
                    }
                }
                else
                {
                    // In manual mode, every collected row i fills both lists at index i. Both
                    // lists therefore need at least CollectDataList.Count entries, and the rows
                    // must be CollectionDataSwitch.
                    for (int i = 0; i < dutPanel.CollectDataList.Count; i++)
                    {
                        // The row's ascending value goes to the high list and its descending value
                        // to the low list at the same position.
                        setPointResultData.HighSwitchingValue[i].Value = (dutPanel.CollectDataList[i] as CollectionDataSwitch).AscSwitchValue.Value;
                        setPointResultData.LowSwitchingValue[i].Value = (dutPanel.CollectDataList[i] as CollectionDataSwitch).DescSwitchValue.Value;
                    }
                }
                //设置当前测试面板的测试设备校准点数据
                dutPanel.CurrentSetPointData = setPointResultData;
            }
            //记录到数据库中
            dutPanel.SetCalRecordData(dataType);
        }
        /// <summary>
        /// 将当前被检设备的测试数据写入本次校准点数据
        /// </summary>
        public override void WriteDutTestDataToSetPointData(TemperatureIndicatorSetPointDataBase spData, TemperatureDUTTestPanel dutPanel)
        {
            // Any other set-point type is ignored without error.
            var indicatorSPData = spData as ThermometerSetPointDataBase;
            if (indicatorSPData != null && dutPanel != null && dutPanel.CollectDataList != null)
            {
                // DataCount bounds both the collected rows and the UUTData index j.
                for (int j = 0; j < dutPanel.CollectDataList.DataCount; j++)
                {
                    CollectionDataBase data = dutPanel.CollectDataList[j];
                    if (data != null)
                    {
                        // Readings are rounded through
                        // DecimalDigitsRound.RoundDoubleDataByResolution with the UUT resolution
                        // before storing; null readings leave the earlier value untouched.
                        if (data.TemperatureValue != null)
                            indicatorSPData.UUTData[j].Value = DecimalDigitsRound.RoundDoubleDataByResolution(data.TemperatureValue.Value, dutPanel.UUTInfo.Resolution, 0.1);
                    }
                }
            }
        }
        /// <summary>
        /// 当前校准点是否需要通道设置
        /// </summary>
        /// <param name="currentPoint"></param>
        /// <returns></returns>
        public override bool IsNeedVerifyChannelSettings(GeneralTemperatureTaskCalPointInfo currentPoint)
        {
            // No calibration point of this device type ever needs channel settings.
            return false;
        }

        #endregion
    }
}
