/*
 * Edits the insulation strength check for one calibration record in a dialog. InitializationItem
 * sets the requirement text (test conditions, the applied voltages and the one-minute no-breakdown
 * rule) and loads TestData from the byte form of a chosen backup record: the as-left one in JJG
 * calibration mode when present, otherwise the as-found one. Save calls IsPassInsulationStrength,
 * copies the pass flag and the test item back onto that same backup, and closes the dialog with
 * true. Cancel closes with false and leaves the backups as they were.
 */
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData;

namespace Cal2.Wpf.Modules.DataCenter.ViewModels.JJG544_2011_YLKDataPorgramItemsViewModel
{
    [ExportViewModel("Cal2DataProgram_JJG544_2011_YLKInsulationStrengthItemViewModel")]
    public class JJG544_2011YLKInsulationStrengthItemViewModel : TestItemViewModelBase
    {
        #region Properties
        /// <summary>
        /// 视图名称
        /// </summary>
        private string _View;
        /// <summary>
        /// Name of the view paired with this view model, fixed in the constructor.
        /// </summary>
        public override string View
        {
            get
            {
                return _View;
            }
        }

        /// <summary>
        /// Single requirement text shown for this check. It contains CRLF breaks that split it into
        /// a header and two numbered conditions.
        /// </summary>
        private string _MsgItem;
        public string MsgItem
        {
            get
            {
                return _MsgItem;
            }
            set
            {
                this.SetPropertyValue(ref _MsgItem, value, "MsgItem");
            }
        }
        private TestDataBase _TestData;
        /// <summary>
        /// Working record bound by the view. Save casts it to JJG544_2011_TestData.
        /// </summary>
        public TestDataBase TestData
        {
            get
            {
                return _TestData;
            }
            set
            {
                this.SetPropertyValue(ref _TestData, value, "TestData");
            }
        }
        #endregion
        #region ConstructorDestructor
        public JJG544_2011YLKInsulationStrengthItemViewModel()
        {
            _View = "Cal2UI_PressureDataProgram_JJG544_2011YLKInsulationStrengthItemView";
        }
        #endregion
        #region MyRegion
        /// <summary>
        /// 保存数据条目每一项的检测数据
        /// </summary>
        public override void Save()
        {
            // IsPassInsulationStrength runs before the copy-back, so IsPassInsulationStrengthItem
            // is copied after any update it makes.
            JJG544_2011_TestData tempData = TestData as JJG544_2011_TestData;
            //设置通过标志
            tempData.IsPassInsulationStrength();

            JJG544_2011_TestData BackUpTempAsFoundAppestData = this.BackUpAsFoundTestData as JJG544_2011_TestData;
            JJG544_2011_TestData BackUpTempAsLeftAppestData = this.BackUpAsLeftTestData as JJG544_2011_TestData;
            // Same target rule as InitializationItem: in JJG mode the as-left backup when it
            // exists, otherwise as-found; outside JJG mode always as-found.
            if (this.JJGCalibrationMode)
            {
                if (this.BackUpAsLeftTestData != null)
                {
                    BackUpTempAsLeftAppestData.IsPassInsulationStrengthItem = tempData.IsPassInsulationStrengthItem;
                    BackUpTempAsLeftAppestData.TestItemOfInsulationStrength = tempData.TestItemOfInsulationStrength;
                }
                else
                {
                    BackUpTempAsFoundAppestData.IsPassInsulationStrengthItem = tempData.IsPassInsulationStrengthItem;
                    BackUpTempAsFoundAppestData.TestItemOfInsulationStrength = tempData.TestItemOfInsulationStrength;
                }
            }
            else
            {
                BackUpTempAsFoundAppestData.IsPassInsulationStrengthItem = tempData.IsPassInsulationStrengthItem;
                BackUpTempAsFoundAppestData.TestItemOfInsulationStrength = tempData.TestItemOfInsulationStrength;
            }

            // With both backups present, both share tempData's TestItemOfInsulationStrength. The
            // pass flag is still written only to the backup chosen above.
            if (this.BackUpAsFoundTestData != null && this.BackUpAsLeftTestData != null)
            {
                BackUpTempAsFoundAppestData.TestItemOfInsulationStrength = BackUpTempAsLeftAppestData.TestItemOfInsulationStrength = tempData.TestItemOfInsulationStrength;
            }
            this.RaiseCloseRequest(true);
        }
        /// <summary>
        /// 取消数据条目每一项的检测数据
        /// </summary>
        public override void Cancel()
        {
            this.RaiseCloseRequest(false);
        }

        /// <summary>
        /// Always true; there is nothing to check before Save.
        /// </summary>
        public override bool Validate()
        {
            return true;
        }
        public override void InitializationItem()
        {
            MsgItem = "控制器在环境温度为15℃~25℃,相对湿度为45%~75%的条件下,控制器各接线端子与外壳及互不相连的接线端子之间,施加频率为45Hz~65Hz\r\n电压按以下内容规定的实验,历时1min而不发生击穿和飞狐现象\r\n(1)各接线端子与外壳及互不相连的接线端子之间承受1.5kV\r\n(2)触头断开时,接线触头的两接线端子之间承受3倍额定工作电压";
            // Picks the source record by the same rule Save uses for its target, so saved edits
            // return to the record that was loaded.
            if (this.JJGCalibrationMode)
            {
                if (this.BackUpAsLeftTestData != null)
                {
                    // TestData comes from the backup's bytes through BuildData and LoadData. Edits
                    // reach the backup only through the copies in Save.
                    byte[] data = this.BackUpAsLeftTestData.BuildData();
                    TestData = TestDataBase.LoadData(data);
                }
                else
                {
                    byte[] data = this.BackUpAsFoundTestData.BuildData();
                    TestData = TestDataBase.LoadData(data);
                }
            }
            else
            {
                byte[] data = this.BackUpAsFoundTestData.BuildData();
                TestData = TestDataBase.LoadData(data);
            }
        }
        #endregion
    }
}
