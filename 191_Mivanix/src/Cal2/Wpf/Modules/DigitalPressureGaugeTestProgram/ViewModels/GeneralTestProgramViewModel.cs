/*
 * Exports the digital pressure gauge program view model to MEF under
 * "Cal2DigitalPressureGaugeTestProgramVM". It is NonShared, so each import gets a fresh instance.
 * It specializes the base program for JJG875_2005_TestData: it names the view, creates
 * DigitalPressureGaugeTestPanelViewModel panels, and picks set points by index from either the
 * pressure list or the stability list. Each panel's data is recalculated before the base class
 * confirms a stability cycle, the IsCalibrating flags are cleared before the base class stops, and
 * the program reports whether any panel needs a stability check.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.Device.Base;
using Cal2.Wpf.ModuleBase.Configuration;

namespace Cal2.Wpf.Modules.DigitalPressureGaugeTestProgram.ViewModels
{
    /// <summary>
    /// 数字压力计检定ViewModel
    /// </summary>
    [ExportViewModel("Cal2DigitalPressureGaugeTestProgramVM")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class GeneralTestProgramViewModel :  DigitalPressureGaugeTestProgramViewModelBase
    {
        /// <summary>
        /// 视图
        /// </summary>
        public override string View { get { return "Cal2UI_PressureTestProgram_DigitalPressureGaugeTestProgramView"; } }

        /// <summary>
        /// 类初始化
        /// </summary>
        public GeneralTestProgramViewModel() : base()
        { }

        /// <summary>
        /// 初始校准时间
        /// </summary>
        /// <param name="td"></param>
        protected override void InitializeSetPointTestTime(TestDataBase td)
        {
            var data = td as JJG875_2005_TestData;
            // All serves here as a loop; the lambda always returns true, so every set point has
            // its start date, finish date and elapsed-time text cleared.
            data.PressureData.All(spData =>
            {
                DateTime? dateTime = null;
                spData.StartTestDate = spData.FinishTestDate = dateTime;
                spData.TestElapsedTime = "";
                return true;
            });
        }

        /// <summary>
        /// 获取循环测试的数据
        /// </summary>
        /// <param name="td"></param>
        /// <param name="setPointIndex"></param>
        /// <returns></returns>
        protected override RoundTripDigitalPressureGaugeSetPointData GetRoundTripSetPointData(TestDataBase td, int setPointIndex)
        {
            // The index is used directly, so the caller must keep it within PressureData.
            RoundTripDigitalPressureGaugeSetPointData sp = (td as JJG875_2005_TestData).PressureData[setPointIndex];
            return sp;
        }

        /// <summary>
        /// 获取稳定性测试的数据
        /// </summary>
        /// <param name="td"></param>
        /// <param name="setPointIndex"></param>
        /// <returns></returns>
        protected override RoundTripDigitalPressureGaugeSetPointData GetStabilitySetPointData(TestDataBase td, int setPointIndex)
        {
            // This reads the separate stability list, so the same index can point to a different
            // set point than in PressureData.
            RoundTripDigitalPressureGaugeSetPointData sp = (td as JJG875_2005_TestData).StabilitySetPointDataList[setPointIndex];
            return sp;
        }

        /// <summary>
        /// 创建UUTTestPanel
        /// </summary>
        /// <param name="uutInfo"></param>
        /// <returns></returns>
        public override UUTTestPanelViewModelBase CreateUUTTestPanel(UUTBaseInfo uutInfo)
        {
            // The panel is only created here, whereas AddUUTPanel also appends it to
            // UUTTestPanels.
            return new DigitalPressureGaugeTestPanelViewModel(uutInfo, TestConfiguration,this);
        }

        /// <summary>
        /// 添加UUTTestPanel
        /// </summary>
        /// <param name="uut"></param>
        protected override void AddUUTPanel(UUTBaseInfo uut)
        {
            var newUUTPanelViewModel = new DigitalPressureGaugeTestPanelViewModel(uut, TestConfiguration, this);
            UUTTestPanels.Add(newUUTPanelViewModel);
        }

        /// <summary>
        /// 确认稳定性测试最新一轮的数据
        /// </summary>
        public override void ConfirmStabilityLatestCycleData()
        {
            for (int i = 0; i < UUTTestPanels.Count; i++)
            {
                JJG875_2005_TestData uutTestData = UUTTestPanels[i].UUTTestData as JJG875_2005_TestData;
                // Each panel's results are recalculated first, so the base confirmation works with
                // the latest cycle's values.
                uutTestData.Calculate();
            }
            base.ConfirmStabilityLatestCycleData();
        }

        public override void SkipStabilityLatestCycleData()
        {
            // Skipping takes the same path as confirming, so the latest cycle is still calculated
            // and confirmed.
            ConfirmStabilityLatestCycleData();
        }

        /// <summary>
        /// 停止校准
        /// </summary>
        /// <param name="normalFinished"></param>
        protected override void StopCalibration(bool normalFinished)
        {
            for (int i = 0; i < UUTTestPanels.Count; i++)
            {
                JJG875_2005_TestData testData = UUTTestPanels[i].UUTTestData as JJG875_2005_TestData;
                // Panels whose data is not JJG875_2005_TestData are skipped rather than cast.
                if (testData != null)
                {
                    testData.IsCalibrating = false;
                }
            }
            // The flags are cleared before the base stop runs, for both normal and aborted
            // endings.
            base.StopCalibration(normalFinished);
        }

        /// <summary>
        /// 获取是否存在需要进行稳定性测试的表
        /// </summary>
        /// <param name="isValidLastTimeUUTValue"></param>
        /// <returns></returns>
        public override bool GetIsExistGaugeNeedCheckStability(bool isValidLastTimeUUTValue)
        {
            // Returns true at the first panel that needs a stability check; a null or empty panel
            // list gives false.
            if (UUTTestPanels != null)
            {
                for (int i = 0; i < UUTTestPanels.Count; i++)
                {
                    DigitalPressureGaugeTestPanelViewModel uutPanel = UUTTestPanels[i] as DigitalPressureGaugeTestPanelViewModel;
                    // Panels of another type, or panels without test data, are passed over.
                    if (uutPanel != null &&
                        uutPanel.UUTTestData != null &&
                        (uutPanel.UUTTestData as JJG875_2005_TestData).IsCheckStability)
                        return true;
                }
            }
            return false;
        }
    }
}
