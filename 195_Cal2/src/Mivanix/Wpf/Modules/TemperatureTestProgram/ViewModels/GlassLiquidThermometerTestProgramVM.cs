/*
 * Configures the glass liquid thermometer test program on top of the temperature test program
 * base. It names its views and the manual indicator collection method, sets JJG130_2011_TestData
 * as its test data type, and turns off channel verification. After the base builds the DUT panels,
 * each panel gets revealed-column temperature input enabled and a default value. When a set point
 * is recorded, the revealed-column values typed on a panel are stored with the indicator data for
 * the current group. Two commands copy one panel's revealed-column values to every panel.
 */
using System;
using System.Linq;
using System.ComponentModel.Composition;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using System.Windows;
using TD = Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.MetrologyBase;
using Cal2.Windows.Mvvm;
using System.Windows.Controls;
using Cal2.Windows.Interfaces;
using UserControl = System.Windows.Controls.UserControl;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using SetPointData = Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using TestData = Cal2.DomainModel.Calibration.TestData.Temperatures;

namespace Cal2.Wpf.Modules.TemperatureTestProgram.ViewModels
{
    /// <summary> 玻璃液体温度计检定任务界面的ViewModel类 </summary>

    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2Temperature_GlassLiquidThermometerTestProgramVM")]
    public class GlassLiquidThermometerTestProgramVM : TemperatureTestProgramViewModelBase
    {
        #region 属性
        /// <summary>
        /// The channel verification button is always hidden for this program;
        /// IsNeedVerifyChannelSettings below also returns false.
        /// </summary>
        public override bool IsShowVerifyChannelButton
        {
            get
            {
                return false;
            }
        }
        /// <summary>测试界面UI</summary>
        public override string View
        {
            get { return "Cal2UI_TemperatureTestProgram_GlassLiquidThermometer_TestProgramUserControl"; }
        }

        /// <summary>列表控件界面UI</summary>
        public override string ListView
        {
            get { return "Cal2UI_TemperatureTestProgram_GlassLiquidThermometer_TestProgramUserControl_ListView"; }
        }

        /// <summary>获取待检设备采集数据的操作方法</summary>
        public override string SinglePointCollectProcessMethodOfIndicator
        {
            get
            {
                return "ManualCollectDataProcessOfIndicator";
            }
        }

        /// <summary>测试数据的类型</summary>
        public override Type TestDataReflectionType
        {
            // WriteCurrentSetPointDataToTestData casts each panel's TestData to this type and does
            // nothing for a panel whose data is of another type.
            get { return typeof(JJG130_2011_TestData); }
        }

        /// <summary>
        /// Both commands take the source TemperatureDUTTestPanel as their parameter.
        /// </summary>
        public IDelegateCommand RevealedColumnMapTemperatureApplyToOthersCommand { get; private set; }
        public IDelegateCommand RevealedColumnTemperatureApplyToOthersCommand { get; private set; }

        #endregion
        #region 构造函数
        /// <summary>
        /// 初始数据数据
        /// </summary>
        public GlassLiquidThermometerTestProgramVM()
            : base()
        {
            RevealedColumnMapTemperatureApplyToOthersCommand = new DelegateCommand(RevealedColumnMapTemperatureApplyToOthers);
            RevealedColumnTemperatureApplyToOthersCommand = new DelegateCommand(RevealedColumnTemperatureApplyToOthers);
        }
        /// <summary>
        /// Copies the source panel's revealed-column temperature text onto every panel in
        /// DUTTestPanelList, the source included. A parameter that is not a
        /// TemperatureDUTTestPanel, or a null list, makes this do nothing.
        /// </summary>
        void RevealedColumnTemperatureApplyToOthers(object obj)
        {
            TemperatureDUTTestPanel targetPanel = obj as TemperatureDUTTestPanel;
            if (targetPanel == null || DUTTestPanelList == null) return;
            foreach (TemperatureDUTTestPanel panel in DUTTestPanelList)
            {
                panel.RevealedColumnTemperature = targetPanel.RevealedColumnTemperature;
            }
        }

        /// <summary>
        /// Works like RevealedColumnTemperatureApplyToOthers, but copies the revealed-column map
        /// temperature text.
        /// </summary>
        void RevealedColumnMapTemperatureApplyToOthers(object obj)
        {
            TemperatureDUTTestPanel targetPanel = obj as TemperatureDUTTestPanel;
            if (targetPanel == null || DUTTestPanelList == null) return;
            foreach (TemperatureDUTTestPanel panel in DUTTestPanelList)
            {
                panel.RevealedColumnMapTemperature = targetPanel.RevealedColumnMapTemperature;
            }
        }
        #endregion
        /// <summary> 初始化所有的检定单元 </summary>
        public override void InitDUTTestPanel()
        {
            // The base call runs first because it fills DUTTestPanelList, which the loop below
            // reads.
            base.InitDUTTestPanel();
            
            if (DUTTestPanelList == null) return;
            foreach (TemperatureDUTTestPanel temPanel in DUTTestPanelList)
            {
                temPanel.IsInputRevealedColumnTemperature = true;
                // The default is converted to the unit of the current set point's bound
                // temperature and stored as text, so CurrentSetPoint must already be set when
                // panels are initialised.
                temPanel.RevealedColumnTemperature = GlassLiquidThermometerSetPointData.DefaultRevealedColumnTemperature.ToOtherUnit(CurrentSetPoint.BindingCalPointTemperature.Unit).Value.ToString();
            }
        }
        
        /// <summary>
        /// 将当前选中的设定点的值写入到检定数据中
        /// </summary>
        /// <param name="dutPanel">被检设备对位的显示界面</param>
        /// <param name="dataType">设备采集数据</param>
        public override void WriteCurrentSetPointDataToTestData(TemperatureDUTTestPanel dutPanel, TestDataType dataType)
        {
            JJG130_2011_TestData testData = dutPanel.TestData as JJG130_2011_TestData;
            if (testData == null) return;
            // The panel's set point data is matched to the current set point by InnerID.
            TemperatureDUTSetPointDataFinalResultBase dutSetPointData = testData.TestItemOfIndicator
                                       .SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);
            if (dutSetPointData == null)
            {
                // If no match is found, the item is synced to the task's calibration profile and
                // the lookup is tried once more. If it still fails, the method returns below.
                testData.TestItemOfIndicator.SyncCalibrationItemProfile(dutPanel.CalTask.CalProfile);
                dutSetPointData = testData.TestItemOfIndicator
                          .SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);
            }
            // CurrentGroupIndex counts from 1. For example, with two round-trip entries, index 2
            // reads element 1, while index 3 fails this check and returns.
            if (dutSetPointData == null || dutSetPointData.RoundTripSetPointData == null || dutSetPointData.RoundTripSetPointData.Count < CurrentGroupIndex) return;
            var trSpData = dutSetPointData.RoundTripSetPointData[CurrentGroupIndex - 1];
            var indicatorData = this.BuildSetPointIndicatorData(trSpData, dutPanel);
            double revealedColumnMapTemperature, revealedColumnTemperature;
            // Text that does not parse, such as an empty field, leaves the value set by
            // BuildSetPointIndicatorData unchanged.
            if (double.TryParse(dutPanel.RevealedColumnMapTemperature, out revealedColumnMapTemperature))
                (indicatorData as GlassLiquidThermometerSetPointData).RevealedColumnMapTemperature = revealedColumnMapTemperature;
            if (double.TryParse(dutPanel.RevealedColumnTemperature, out revealedColumnTemperature))
                (indicatorData as GlassLiquidThermometerSetPointData).RevealedColumnTemperature = revealedColumnTemperature;
            // The order matters: the panel gets the new data, the data is stored in the round-trip
            // entry, and only then is the panel's record updated for dataType.
            dutPanel.CurrentSetPointData = indicatorData;
            this.SetIndicatorPointData(trSpData, indicatorData);
            dutPanel.SetCalRecordData(dataType);
        }
        
        /// <summary>
        /// 将检定出的结果作用到被检设备的检定数据中
        /// </summary>
        /// <param name="spData">当前任务点</param>
        /// <param name="dutPanel">被检仪器面板对象</param>
        public override void WriteDutTestDataToSetPointData(TemperatureIndicatorSetPointDataBase spData, TemperatureDUTTestPanel dutPanel)
        {
            var targetSpData = spData as ThermometerSetPointDataBase;
            // Nothing is written unless spData is a ThermometerSetPointDataBase and the panel and
            // its collected data list exist.
            if (!(spData as ThermometerSetPointDataBase != null && dutPanel != null && dutPanel.CollectDataList != null)) return;
            for (int i = 0; i < dutPanel.CollectDataList.DataCount; i++)
            {
                var c = dutPanel.CollectDataList[i];
                if (c == null) continue;
                // The reading collected at index i goes into UUTData at the same index, so UUTData
                // needs at least DataCount entries. Null entries and null values are skipped and
                // leave the old value in place.
                if (c.TemperatureValue != null) targetSpData.UUTData[i].Value = c.TemperatureValue.Value;
            }
        }

        /// <summary>
        /// No calibration point needs channel settings verified in this program.
        /// </summary>
        public override bool IsNeedVerifyChannelSettings(GeneralTemperatureTaskCalPointInfo currentPoint)
        {
            return false;
        }
    }
}
