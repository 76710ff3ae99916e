/*
 * Runs the edit dialog for the pointer-smoothness check of a JJG49-2013 test record.
 * InitializationItem sets one prompt text and loads TestData from the as-left backup in JJG mode
 * when that backup exists, and from the as-found backup otherwise. Save turns the edited pass flag
 * into the item result, copies both onto that same backup, and closes with true. Cancel closes
 * with false and leaves both backups untouched.
 */
using Cal2.DomainModel.Calibration.TestData;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.DataCenter.ViewModels.JJG49_2013_JMBDataProgramItemsViewModel
{
    [ExportViewModel("Cal2DataProgram_JJG49_2013_JMBIndicatorSmothnessItemViewModel")]
    public class JJG49_2013JMBIndicatorSmothnessItemViewModel : DomainModel.Calibration.TestItemViewModelBase
    {
        private string _View = null;
        public override string View
        {
            get { return _View; }
        }

        #region Prop
        private string _MsgItem = string.Empty;
        public string MsgItem
        {
            get { return _MsgItem; }
            set { base.SetPropertyValue(ref this._MsgItem, value); }
        }

        private TestDataBase _TestData = null;
        public TestDataBase TestData
        {
            get { return this._TestData; }
            set { this.SetPropertyValue(ref this._TestData, value); }
        }
        #endregion

        public JJG49_2013JMBIndicatorSmothnessItemViewModel()
        {
            _View = "Cal2UI_PressureDataProgram_JJG49_2013JMBIndicatorSmothnessItemView";
        }

        public override void Save()
        {
            var item = this.TestData as JJG49_2013_TestData;
            // The item result is taken straight from the pass flag, with no separate check call.
            // It is set before the copies so the backups receive the updated value.
            item.TestItemOfIndicatorSmothness = item.IsPassIndicatorSmothnessItem;

            var asFoundItem = this.BackUpAsFoundTestData as JJG49_2013_TestData;
            var asLeftItem = this.BackUpAsLeftTestData as JJG49_2013_TestData;

            // Same backup choice as InitializationItem, so the result returns to the record it was
            // loaded from.
            if (this.JJGCalibrationMode)
            {
                if (this.BackUpAsLeftTestData != null)
                {
                    asLeftItem.IsPassIndicatorSmothnessItem = item.IsPassIndicatorSmothnessItem;
                    asLeftItem.TestItemOfIndicatorSmothness = item.TestItemOfIndicatorSmothness;
                }
                else
                {
                    asFoundItem.IsPassIndicatorSmothnessItem = item.IsPassIndicatorSmothnessItem;
                    asFoundItem.TestItemOfIndicatorSmothness = item.TestItemOfIndicatorSmothness;
                }
            }
            else
            {
                asFoundItem.IsPassIndicatorSmothnessItem = item.IsPassIndicatorSmothnessItem;
                asFoundItem.TestItemOfIndicatorSmothness = item.TestItemOfIndicatorSmothness;
            }

            // When both backups exist, the item result is mirrored onto both, while the pass flag
            // stays only on the backup chosen above.
            if(this.BackUpAsFoundTestData != null && this.BackUpAsLeftTestData != null)
            {
                asFoundItem.TestItemOfIndicatorSmothness = asLeftItem.TestItemOfIndicatorSmothness = item.TestItemOfIndicatorSmothness;
            }
            
            this.RaiseCloseRequest(true);
        }

        public override void Cancel()
        {
            this.RaiseCloseRequest(false);
        }

        public override bool Validate()
        {
            // No input is checked here, so Save is never blocked by this class.
            return true;
        }

        public override void InitializationItem()
        {
            MsgItem = "在测量范围内,指针偏转应平稳,无跳动或卡针现象";

            // With JJG mode off, as-found is used even when an as-left backup exists.
            if (this.JJGCalibrationMode)
            {
                if (this.BackUpAsLeftTestData != null)
                {
                    var copyData = this.BackUpAsLeftTestData.BuildData();
                    TestData = TestDataBase.LoadData(copyData);
                }
                else
                {
                    var copyData = this.BackUpAsFoundTestData.BuildData();
                    TestData = TestDataBase.LoadData(copyData);
                }
            }
            else
            {
                var copyData = this.BackUpAsFoundTestData.BuildData();
                TestData = TestDataBase.LoadData(copyData);
            }
        }
    }
}
