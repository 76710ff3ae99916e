/*
 * The pressure transmitter test program view model. MEF exports it under a contract name, and the
 * NonShared policy gives a new instance to each import. It fills in the abstract steps of its base
 * class for JJG882_2004_TestData. It clears per-set-point test times, picks a round-trip set-point
 * row by index, builds a PressureTransmitterTestPanelViewModel for each UUT and names the data
 * panel view.
 */
using System.ComponentModel.Composition;
using System.Linq;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.PressureTransmitterTestProgram.ViewModels
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2PressureTransmitterTestProgramVM")]
    public class GeneralTestProgramViewModel : PressureTransmitterTestProgramViewModelBase
    {
        #region 构造
        /// <summary>
        /// 构造
        /// </summary>
        public GeneralTestProgramViewModel()
        {
        }
        #endregion
        
        #region 重写父类抽象方法

        /// <summary>
        /// 初始化测试时间
        /// </summary>
        /// <param name="td"></param>
        protected override void InitializeSetPointTestTime(TestDataBase td)
        {
            // Test data of any other type is left untouched.
            if (td is JJG882_2004_TestData)
            {
                var gastd = td as JJG882_2004_TestData;
                // All is used only to walk the list, and the lambda always returns true so every
                // set point is visited.
                gastd.PressureData.All(spData =>
                    {
                        // The chained assignment clears both start and finish dates to null, and
                        // the elapsed time becomes an empty string.
                        spData.FinishTestDate = spData.StartTestDate = null;
                        spData.TestElapsedTime = "";
                        return true;
                    });
            }
        }
        /// <summary>
        /// 获取需要更改时间的数据
        /// </summary>
        /// <param name="td"></param>
        /// <param name="setPointIndex"></param>
        /// <returns></returns>
        protected override RoundTripPressureTransmitterSetPointData GetRoundTripSetPointData(TestDataBase td, int setPointIndex)
        {
            // td must be JJG882_2004_TestData and setPointIndex must fall within PressureData, or
            // the as-cast yields null and this line throws.
            return (td as JJG882_2004_TestData).PressureData[setPointIndex];
        }
        /// <summary>
        /// 创建压力变送器表压板测试面板
        /// </summary>
        /// <param name="uutInfo"></param>
        /// <returns></returns>
        public override UUTTestPanelViewModelBase CreateUUTTestPanel(UUTBaseInfo uutInfo)
        {
            // Builds the panel and only returns it; unlike AddUUTPanel, it does not add the panel
            // to UUTTestPanels.
            return new PressureTransmitterTestPanelViewModel(uutInfo, TestConfiguration, this);
        }
         /// <summary>
        /// 增加UUT测试面板通用方式
        /// </summary>
        /// <param name="uut"></param>
        protected override void AddUUTPanel(UUTBaseInfo uut)
        {
            // Same construction as CreateUUTTestPanel, but the panel is appended to UUTTestPanels.
            var uutPanel = new PressureTransmitterTestPanelViewModel(uut, TestConfiguration, this);
            UUTTestPanels.Add(uutPanel);
        }
        #endregion



        /// <summary>
        /// 数据面板视图名称
        /// </summary>
        public override string View
        {
            get
            {
                return "Cal2UI_PressureTestProgram_PressureTransmitterTestProgramView";
            }
        }
    }
}
