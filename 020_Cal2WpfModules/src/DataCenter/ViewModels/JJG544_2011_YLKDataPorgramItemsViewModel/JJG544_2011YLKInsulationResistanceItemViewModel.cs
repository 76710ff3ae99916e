/*
 * Edits the insulation resistance readings for one calibration record in a dialog.
 * InitializationItem sets three fixed measurement-point labels and loads TestData from the byte
 * form of a chosen backup record: the as-left one in JJG calibration mode when it exists,
 * otherwise the as-found one. Save calls IsPassInsulationResistance on TestData, then copies the
 * three resistance values and the test item back onto that same backup and closes the dialog with
 * true. Cancel closes with false without copying anything. Save depends on InitializationItem
 * having set TestData first.
 */
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData;

namespace Cal2.Wpf.Modules.DataCenter.ViewModels.JJG544_2011_YLKDataPorgramItemsViewModel
{
    [ExportViewModel("Cal2DataProgram_JJG544_2011_YLKInsulationResistanceItemViewModel")]
    public class JJG544_2011YLKInsulationResistanceItemViewModel : TestItemViewModelBase
    {

        #region Properties
        /// <summary>
        /// 视图名称
        /// </summary>
        private string _View;
        /// <summary>
        /// Name of the view paired with this view model; it is set once in the constructor.
        /// </summary>
        public override string View
        {
            get
            {
                return _View;
            }
        }
        /// <summary>
        /// Label for the first measurement point, between each terminal and the case. It is set in
        /// InitializationItem.
        /// </summary>
        private string _MsgFirstItem;
        public string MsgFirstItem
        {
            get
            {
                return _MsgFirstItem;
            }
            set
            {
                this.SetPropertyValue(ref _MsgFirstItem, value, "MsgFirstItem");
            }
        }

        /// <summary>
        /// Label for the second measurement point, between terminals that are not connected to each
        /// other.
        /// </summary>
        private string _MsgSecondItem;
        public string MsgSecondItem
        {
            get
            {
                return _MsgSecondItem;
            }
            set
            {
                this.SetPropertyValue(ref _MsgSecondItem, value, "MsgSecondItem");
            }
        }

        /// <summary>
        /// Label for the third measurement point, across the two terminals of a contact while it is
        /// open.
        /// </summary>
        private string _MsgThirdItem;
        public string MsgThirdItem
        {
            get
            {
                return _MsgThirdItem;
            }
            set
            {
                this.SetPropertyValue(ref _MsgThirdItem, value, "MsgThirdItem");
            }
        }

        private TestDataBase _TestData;
        /// <summary>
        /// Working record bound by the view. Save reads it as JJG544_2011_TestData, so it must hold
        /// that type by the time Save runs.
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
        public JJG544_2011YLKInsulationResistanceItemViewModel()
        {
            _View = "Cal2UI_PressureDataProgram_JJG544_2011YLKInsulationResistanceItemView";
        }


        #endregion

        #region MyRegion
        /// <summary>
        /// 保存数据条目每一项的检测数据
        /// </summary>
        public override void Save()
        {
            JJG544_2011_TestData tempData = TestData as JJG544_2011_TestData;
            // Called before the copy-back, so any change it makes to tempData is carried into the
            // backup along with the three values.
            tempData.IsPassInsulationResistance();

            JJG544_2011_TestData BackUpTempAsFoundAppestData = this.BackUpAsFoundTestData as JJG544_2011_TestData;
            JJG544_2011_TestData BackUpTempAsLeftAppestData = this.BackUpAsLeftTestData as JJG544_2011_TestData;
            // Target choice matches InitializationItem: in JJG mode the as-left backup when it
            // exists, else as-found; outside JJG mode always as-found. Only the three readings and
            // the test item are copied; other fields on the backup are left as they were.
            if (this.JJGCalibrationMode)
            {
                if (this.BackUpAsLeftTestData != null)
                {
                    BackUpTempAsLeftAppestData.InsulationResistanceFirstValue = tempData.InsulationResistanceFirstValue;
                    BackUpTempAsLeftAppestData.InsulationResistanceSecondValue = tempData.InsulationResistanceSecondValue;
                    BackUpTempAsLeftAppestData.InsulationResistanceThirdValue = tempData.InsulationResistanceThirdValue;
                    BackUpTempAsLeftAppestData.TestItemOfInsulationResistance = tempData.TestItemOfInsulationResistance;
                }
                else
                {
                    BackUpTempAsFoundAppestData.InsulationResistanceFirstValue = tempData.InsulationResistanceFirstValue;
                    BackUpTempAsFoundAppestData.InsulationResistanceSecondValue = tempData.InsulationResistanceSecondValue;
                    BackUpTempAsFoundAppestData.InsulationResistanceThirdValue = tempData.InsulationResistanceThirdValue;
                    BackUpTempAsFoundAppestData.TestItemOfInsulationResistance = tempData.TestItemOfInsulationResistance;
                }
            }
            else
            {
                BackUpTempAsFoundAppestData.InsulationResistanceFirstValue = tempData.InsulationResistanceFirstValue;
                BackUpTempAsFoundAppestData.InsulationResistanceSecondValue = tempData.InsulationResistanceSecondValue;
                BackUpTempAsFoundAppestData.InsulationResistanceThirdValue = tempData.InsulationResistanceThirdValue;
                BackUpTempAsFoundAppestData.TestItemOfInsulationResistance = tempData.TestItemOfInsulationResistance;
            }

            // When both backups exist, both are given tempData's TestItemOfInsulationResistance,
            // including the one not chosen above. The three readings still go only to the chosen
            // backup.
            if (this.BackUpAsFoundTestData != null && this.BackUpAsLeftTestData != null)
            {
                BackUpTempAsFoundAppestData.TestItemOfInsulationResistance = BackUpTempAsLeftAppestData.TestItemOfInsulationResistance = tempData.TestItemOfInsulationResistance;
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
        /// Always returns true, so no reading is checked before Save.
        /// </summary>
        public override bool Validate()
        {
            return true;
        }
        public override void InitializationItem()
        {
            MsgFirstItem = "各接线端子与外壳之间";
            MsgSecondItem = "互不相连的接线端子之间";
            MsgThirdItem = "触头断开时,接线触头的两接线端子之间";
            // The source chosen here must stay in step with the target rule in Save, or edits
            // would be written to a different record than the one shown.
            if (this.JJGCalibrationMode)
            {
                if (this.BackUpAsLeftTestData != null)
                {
                    byte[] data = this.BackUpAsLeftTestData.BuildData();
                    // TestData is loaded from the backup's serialized bytes rather than assigned
                    // the backup itself. Edits reach the backup only through the field copies in
                    // Save.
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
