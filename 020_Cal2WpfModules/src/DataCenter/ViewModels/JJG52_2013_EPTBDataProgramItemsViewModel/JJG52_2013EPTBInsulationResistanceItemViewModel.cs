/*
 * Runs the edit dialog for the insulation-resistance item of a JJG52-2013 test record.
 * InitializationItem sets the caption and loads TestData from the as-left backup in JJG mode when
 * one exists, and from the as-found backup otherwise. Save asks the record to judge pass or fail,
 * then copies the measured value, the pass flag and the item result onto that same backup. It
 * closes with true, while Cancel closes with false and copies nothing.
 */
using Cal2.DomainModel.Calibration.TestData;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.DataCenter.ViewModels.JJG52_2013_EPTBDataProgramItemsViewModel
{
    [ExportViewModel("Cal2DataProgram_JJG52_2013_EPTBInsulationResistanceItemViewModel")]
    public class JJG52_2013EPTBInsulationResistanceItemViewModel : DomainModel.Calibration.TestItemViewModelBase
    {
        private string _View = null;
        public override string View
        {
            get { return _View; }
        }

        private bool _IsArtificialJudge = false;
        public bool IsArtificialJudge
        {
            get { return _IsArtificialJudge; }
            set { this.SetPropertyValue(ref this._IsArtificialJudge, value); }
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


        public JJG52_2013EPTBInsulationResistanceItemViewModel()
        {
            _View = "Cal2UI_PressureDataProgram_JJG52_2013EPTBInsulationResistanceItemView";
        }

        public override void Save()
        {
            var item = this.TestData as JJG52_2013_TestIemData;
            // The judgement runs before the copies, so anything it updates on item is included in
            // what the backups receive.
            item.DoIsPassInsulationResistance();

            var asFoundItem = this.BackUpAsFoundTestData as JJG52_2013_TestIemData;
            var asLeftItem = this.BackUpAsLeftTestData as JJG52_2013_TestIemData;


            // This item also carries the measured InsulationResistanceValue, which is copied
            // alongside the flag and result so the backup keeps the reading behind the verdict.
            if (this.JJGCalibrationMode)
            {
                if (this.BackUpAsLeftTestData != null)
                {
                    asLeftItem.InsulationResistanceValue = item.InsulationResistanceValue;
                    asLeftItem.IsPassInsulationResistanceItem = item.IsPassInsulationResistanceItem;
                    asLeftItem.TestItemOfInsulationResistance = item.TestItemOfInsulationResistance;
                }
                else
                {
                    asFoundItem.InsulationResistanceValue = item.InsulationResistanceValue;
                    asFoundItem.IsPassInsulationResistanceItem = item.IsPassInsulationResistanceItem;
                    asFoundItem.TestItemOfInsulationResistance = item.TestItemOfInsulationResistance;
                }
            }
            else
            {
                asFoundItem.InsulationResistanceValue = item.InsulationResistanceValue;
                asFoundItem.IsPassInsulationResistanceItem = item.IsPassInsulationResistanceItem;
                asFoundItem.TestItemOfInsulationResistance = item.TestItemOfInsulationResistance;
            }

            // With both backups present, only the item result is written to both; the measured
            // value and pass flag stay on the one backup chosen above.
            if (this.BackUpAsFoundTestData != null && this.BackUpAsLeftTestData != null)
            {
                asFoundItem.TestItemOfInsulationResistance =  asLeftItem.TestItemOfInsulationResistance = item.TestItemOfInsulationResistance;
            }  
            
            this.RaiseCloseRequest(true);
        }


        public override void Cancel()
        {
            this.RaiseCloseRequest(false);
        }

        public override bool Validate()
        {
            // Always true, so saving never waits on the entered value.
            return true;
        }

        public override void InitializationItem()
        {
            MsgItem = "绝缘电阻";
            // Chooses the same backup that Save writes to: as-left only in JJG mode when it
            // exists, as-found otherwise.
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
