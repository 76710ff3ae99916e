/*
 * Sets up the RTD uncertainty test program: it names the view and list view to show, declares
 * RTD_UncertaintyTestData as the test data type and marks the run as an uncertainty test. Its two
 * write methods move data in two steps. First, a DUT panel's collected readings are copied into an
 * RTD set point record. Then the current set point and group are written into the panel's
 * uncertainty test item, after which the panel builds its calibration record. Because the part is
 * NonShared, MEF creates a new instance for each import.
 */
using System;
using System.ComponentModel.Composition;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.Wpf.Modules.TemperatureCalBase.CollectionData;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels.TestProgram;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels.TestProgram.Base;
using Cal2.Wpf.Modules.TemperatureTestProgram.ViewModels;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using System.Linq;

namespace Cal2.Wpf.Modules.TemperatureTestProgram.ViewModels.RTD
{
    /// <summary>
    /// RTD不确定度测试程序的VM
    /// </summary>
    [Windows.Mvvm.ExportViewModel("Cal2Temperature_RTDUncertaintyTestProgramVM"), PartCreationPolicy(CreationPolicy.NonShared)]
    public class RTDUncertaintyTestProgramViewModel : RTDTestProgramViewModelBase
    {
        #region override
        /// <summary>
        /// 界面类型
        /// </summary>
        public override string View
        {
            get
            {
                return "Cal2UI_TemperatureTestProgram_RTD_Uncertainty_TestProgramUserControl";
            }
        }
        /// <summary>
        /// 列表界面类型
        /// </summary>
        public override string ListView
        {
            get
            {
                return "Cal2UI_TemperatureTestProgram_RTD_Uncertainty_TestProgramUserControl_ListView";
            }
        }
        /// <summary>
        /// 数据类型
        /// </summary>
        public override Type TestDataReflectionType
        {
            get
            {
                return typeof(RTD_UncertaintyTestData);
            }
        }
        /// <summary>
        /// 温度测试类型
        /// </summary>
        public override TemperatureTestType TemperatureTestType
        {
            get
            {
                return TemperatureTestType.Uncertainty;
            }
        }



        /// <summary>
        /// 重写，区别于其他测试程序
        /// </summary>
        /// <param name="dutPanel"></param>
        /// <param name="dataType"></param>
        public override void WriteCurrentSetPointDataToTestData(Cal2.Wpf.Modules.TemperatureCalBase.ViewModels.TemperatureDUTTestPanel dutPanel, TestDataType dataType)
        {
            // Panels whose test data is not uncertainty data are ignored, so this program writes
            // nothing for them.
            RTD_UncertaintyTestData uncertaintyTestData = dutPanel.TestData as RTD_UncertaintyTestData;
            if (uncertaintyTestData == null) return;
            // The set point is matched against the current calibration point by InnerID; a null
            // result means the test item has not yet been filled from the profile.
            TemperatureDUTSetPointDataFinalResultBase setPointData = uncertaintyTestData.TestItemOfUncertainty.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == this.CurrentSetPoint.InnerID);
            if (setPointData == null)//首次运行
            {
                // Syncing the test item with the task's calibration profile creates its set point
                // records; the lookup is then repeated once, and if it still finds nothing the
                // method does nothing.
                uncertaintyTestData.TestItemOfUncertainty.SyncCalibrationItemProfile(dutPanel.CalTask.CalProfile);
                setPointData = uncertaintyTestData.TestItemOfUncertainty.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == this.CurrentSetPoint.InnerID);
            }
            // CurrentGroupIndex is 1-based: for group 2, at least two round-trip entries must
            // exist and element [1] is used.
            if (setPointData != null && setPointData.RoundTripSetPointData != null && setPointData.RoundTripSetPointData.Count >= this.CurrentGroupIndex)
            {
                TemperatureDUTRoundTripSetPointDataBase roundTripSetPointData = setPointData.RoundTripSetPointData[this.CurrentGroupIndex - 1];
                // The indicator data is built from the round-trip entry, given to the panel as its
                // current set point data and stored in the entry before SetCalRecordData is called
                // with the requested data type.
                TemperatureIndicatorSetPointDataBase indicatorPointData = this.BuildSetPointIndicatorData(roundTripSetPointData, dutPanel);
                dutPanel.CurrentSetPointData = indicatorPointData;
                this.SetIndicatorPointData(roundTripSetPointData, indicatorPointData);
                dutPanel.SetCalRecordData(dataType);
            }
        }

        /// <summary>
        /// 将测试数据写入数据（Start用到）
        /// </summary>
        /// <param name="spData"></param>
        /// <param name="dutPanel"></param>
        public override void WriteDutTestDataToSetPointData(TemperatureIndicatorSetPointDataBase spData, TemperatureDUTTestPanel dutPanel)
        {
            // Data that is not an RTDSetPointData, a missing panel or a panel with no collection
            // leaves the set point untouched.
            var testSPData = spData as RTDSetPointData;
            if (testSPData != null && dutPanel != null && dutPanel.CollectDataList != null)
            {
                // Reading i goes to slot i of UUTData, Ra and Rb, so those lists are expected to
                // hold at least DataCount entries; readings that are not RTD readings, or that
                // lack a value, leave their slot unchanged.
                for (int i = 0; i < dutPanel.CollectDataList.DataCount; i++)
                {
                    CollectionDataRTD collectData = dutPanel.CollectDataList[i] as CollectionDataRTD;
                    if (collectData != null)
                    {
                        if (collectData.ElectricalValue != null)
                            testSPData.UUTData[i].Value = collectData.ElectricalValue.Value;
                        if (collectData.Ra != null)
                            testSPData.Ra[i].Value = collectData.Ra.Value;
                        if (collectData.Rb != null)
                            testSPData.Rb[i].Value = collectData.Rb.Value;
                    }
                }
            }
        }
        #endregion
    }
}
