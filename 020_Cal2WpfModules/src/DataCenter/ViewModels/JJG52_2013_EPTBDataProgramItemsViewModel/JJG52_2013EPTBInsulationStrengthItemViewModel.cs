/*
 * Runs the edit dialog for the insulation-strength item of a JJG52-2013 test record.
 * InitializationItem sets the test requirement text and loads TestData from the as-left backup in
 * JJG mode when one exists, and from the as-found backup otherwise. Save has the record judge the
 * item, copies the pass flag and item result onto that same backup, and closes with true. Cancel
 * closes with false and leaves the backups as they were.
 */
using Cal2.DomainModel.Calibration.TestData;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.DataCenter.ViewModels.JJG52_2013_EPTBDataProgramItemsViewModel
{
    [ExportViewModel("Cal2DataProgram_JJG52_2013_EPTBInsulationStrengthItemViewModel")]
    public class JJG52_2013EPTBInsulationStrengthItemViewModel : DomainModel.Calibration.TestItemViewModelBase
    {
        private string _View = null;
        public override string View
        {
            get { return _View; }
        }


        private string _MsgItem;
        public string MsgItem
        {
            get { return _MsgItem; }
            set { this.SetPropertyValue(ref this._MsgItem, value); }
        }


        private TestDataBase _TestData = null;
        public TestDataBase TestData
        {
            get { return this._TestData; }
            set { this.SetPropertyValue(ref this._TestData, value); }
        }


        public JJG52_2013EPTBInsulationStrengthItemViewModel()
        {
            _View = "Cal2UI_PressureDataProgram_JJG52_2013EPTBInsulationStrengthItemView";
        }

        public override void Save()
        {
            var item = TestData as JJG52_2013_TestIemData;
            // Judging first means the flag and result copied below reflect what was edited in the
            // dialog.
            item.DoIsPassInsulationStrength();

            var asFoundItem = this.BackUpAsFoundTestData as JJG52_2013_TestIemData;
            var asLeftItem = this.BackUpAsLeftTestData as JJG52_2013_TestIemData;


            // In non-JJG mode, or when no as-left backup exists, as-found is the target and must
            // not be null.
            if (this.JJGCalibrationMode)
            {
                if (this.BackUpAsLeftTestData != null)
                {
                    asLeftItem.IsPassInsulationStrengthItem = item.IsPassInsulationStrengthItem;
                    asLeftItem.TestItemOfInsulationStrength = item.TestItemOfInsulationStrength;
                }
                else
                {
                    asFoundItem.IsPassInsulationStrengthItem = item.IsPassInsulationStrengthItem;
                    asFoundItem.TestItemOfInsulationStrength = item.TestItemOfInsulationStrength;
                }
            }
            else
            {
                asFoundItem.IsPassInsulationStrengthItem = item.IsPassInsulationStrengthItem;
                asFoundItem.TestItemOfInsulationStrength = item.TestItemOfInsulationStrength;
            }

            // When both backups exist, they end with the same item result, while the pass flag is
            // only on the branch's target.
            if (this.BackUpAsFoundTestData != null && this.BackUpAsLeftTestData != null)
            {
                asFoundItem.TestItemOfInsulationStrength = asLeftItem.TestItemOfInsulationStrength = item.TestItemOfInsulationStrength;
            }  

            this.RaiseCloseRequest(true);
        }


        public override void Cancel()
        {
            this.RaiseCloseRequest(false);
        }

        public override bool Validate()
        {
            return true;
        }

        public override void InitializationItem()
        {
            // Requirement shown to the operator: an AC 1.5 kV, 50 Hz insulation strength test
            // lasting 1 min, with no breakdown or flashover.
            MsgItem = "应能经受交流电(1.5kV,50Hz),历时1min的绝缘强度试验,不得有击穿和飞弧现象";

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
