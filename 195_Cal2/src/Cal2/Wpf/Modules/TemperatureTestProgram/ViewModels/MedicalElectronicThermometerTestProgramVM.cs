/*
 * Provides the view model for the medical electronic thermometer test program, exported under a
 * string key with a fresh instance per import, so group and set-point state held by the base class
 * is not shared between runs. It returns fixed view names, the JJG1162_2019_TestData entity type
 * and the name of the indicator collection handler. WriteCurrentSetPointDataToTestData finds the
 * result record for the current set point, re-syncing the profile when resuming after an
 * interruption. It then builds indicator data for the current group, stores it on the panel, and
 * saves a record. WriteDutTestDataToSetPointData copies collected readings into UUTData by
 * matching index.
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
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using Cal2.Windows.Mvvm;
using System.ComponentModel.Composition;
using System.Linq;

namespace Cal2.Wpf.Modules.TemperatureTestProgram.ViewModels
{
    /// <summary>
    /// NonShared gives every importer its own instance; the export key string is what the host uses
    /// to find this class.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2Temperature_MedicalElectronicThermometerTestProgramVM")]
    public class MedicalElectronicThermometerTestProgramVM : TemperatureTestProgramViewModelBase
    {
        #region 属性
        /// <summary>
        /// 是否显示通道调整按钮 对于过程校准按钮不显示
        /// </summary>
        public override bool IsShowVerifyChannelButton
        {
            get
            {
                // Always false, so the channel-adjust button stays hidden; this matches
                // IsNeedVerifyChannelSettings, which never asks for channel settings either.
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
                // Resolved by name at run time, so the string must match the exported view
                // exactly; a mismatch is not caught by the compiler.
                return "Cal2UI_TemperatureTestProgram_MedicalElectronicThermometer_TestProgramUserControl";
            }
        }
        /// <summary>
        /// 检定测温设备ListView名称
        /// </summary>
        public override string ListView
        {
            get
            {
                return "Cal2UI_TemperatureTestProgram_MedicalElectronicThermometer_TestProgramUserControl_ListView";
            }
        }
        /// <summary>
        /// TestData实体的反射类型
        /// </summary>
        public override System.Type TestDataReflectionType
        {
            // Must stay in step with the cast in WriteCurrentSetPointDataToTestData; any other
            // type makes that cast yield null and the method return early.
            get { return typeof(JJG1162_2019_TestData); }
        }
        /// <summary>
        /// 单点采集数据处理方法名称
        /// </summary>
        public override string SinglePointCollectProcessMethodOfIndicator
        {
            get
            {
                // A method name given as a string, so renaming that method breaks the lookup
                // without a compile error.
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
            // A panel holding another TestData type returns here before SetCalRecordData, so
            // nothing is recorded for it.
            JJG1162_2019_TestData TestData = dutPanel.TestData as JJG1162_2019_TestData;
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
                    // Retry once after syncing; if the set point is still absent from the profile,
                    // the check below returns without writing.
                    setPointResultData = TestData.TestItemOfIndicator.SetPointDatas.FirstOrDefault(
                    t => t.CalibrationPoint.InnerID == this.CurrentSetPoint.InnerID);
                }
                // CurrentGroupIndex is 1-based: with two round-trip entries, index 2 passes and
                // reads element [1], while index 3 returns.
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
            //记录到数据库中
            dutPanel.SetCalRecordData(dataType);
        }
        /// <summary>
        /// 将当前被检设备的测试数据写入本次校准点数据
        /// </summary>
        public override void WriteDutTestDataToSetPointData(TemperatureIndicatorSetPointDataBase spData, TemperatureDUTTestPanel dutPanel)
        {
            // Set-point data of any type other than ThermometerSetPointDataBase is skipped without
            // error.
            var indicatorSPData = spData as ThermometerSetPointDataBase;
            if (indicatorSPData != null && dutPanel != null && dutPanel.CollectDataList != null)
            {
                // Loops to DataCount with the same index j into UUTData, so UUTData needs at least
                // DataCount entries.
                for (int j = 0; j < dutPanel.CollectDataList.DataCount; j++)
                {
                    CollectionDataBase data = dutPanel.CollectDataList[j];
                    if (data != null)
                    {
                        // A null reading leaves the earlier UUTData value in place. With readings
                        // 36.5, null and 36.7, only entries 0 and 2 change.
                        if (data.TemperatureValue != null)
                            indicatorSPData.UUTData[j].Value = data.TemperatureValue.Value;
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
            // No calibration point of this device ever triggers channel setup.
            return false;
        }
        #endregion
    }
}
