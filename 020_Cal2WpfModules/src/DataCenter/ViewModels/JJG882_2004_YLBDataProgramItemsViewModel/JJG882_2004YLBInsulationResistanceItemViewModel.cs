/*
 * Lets the user record and save the insulation-resistance result of one JJG882_2004 test record.
 * InitializationItem loads TestData from the as-left or as-found backup, depending on
 * JJGCalibrationMode. Save has the record evaluate the result, copies the measured resistance
 * value, pass flag and test-item value into that same backup, and closes with true; Cancel closes
 * with false without copying.
 */
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Core;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.MetrologyBase;
using Cal2.Core.Interfaces;
using Cal2.Util;

namespace Cal2.Wpf.Modules.DataCenter.ViewModels.JJG882_2004_YLBDataProgramItemsViewModel
{
    [ExportViewModel("Cal2DataProgram_JJG882_2004_LYBInsulationResistanceItemViewModel")]
    public class JJG882_2004YLBInsulationResistanceItemViewModel : TestItemViewModelBase
    {
        private string _View;
        public override string View
        {
            get { return _View; }
        }

        /// <summary>
        /// Bindable flag with change notification; neither Save nor InitializationItem reads or
        /// sets it, and it is not copied to any backup.
        /// </summary>
        private bool _IsArtificialJudge;
        public bool IsArtificialJudge
        {
            get { return _IsArtificialJudge; }
            set
            {
                this.SetPropertyValue(ref _IsArtificialJudge, value, "IsArtificialJudge");
            }
        }

        private TestDataBase _TestData;
        public TestDataBase TestData
        {
            get { return _TestData; }
            set
            {
                this.SetPropertyValue(ref _TestData, value, "TestData");
            }
        }

        public JJG882_2004YLBInsulationResistanceItemViewModel()
        {
            _View = "Cal2UI_PressureDataProgram_JJG882_2004YLBInsulationResistanceItemView";
        }

        public override void Save()
        {
            JJG882_2004_TestData testData = TestData as JJG882_2004_TestData;
            // Called before the copy, so whatever it sets on the record is copied along with
            // InsulationResistanceValue.
            testData.DoIsPassInsulationResistance();
            JJG882_2004_TestData asFoundTestData = BackUpAsFoundTestData as JJG882_2004_TestData;
            JJG882_2004_TestData asLeftTestData = BackUpAsLeftTestData as JJG882_2004_TestData;
            // Same target rule as InitializationItem: JJGCalibrationMode true with an as-left
            // backup writes to as-left, and every other case writes to as-found. For example, with
            // the mode false and both backups present, results still go to as-found.
            if (this.JJGCalibrationMode == true)
            {
                if (this.BackUpAsLeftTestData != null)
                {
                    asLeftTestData.InsulationResistanceValue = testData.InsulationResistanceValue;
                    asLeftTestData.IsPassInsulationResistanceItem = testData.IsPassInsulationResistanceItem;
                    asLeftTestData.TestItemOfInsulationResistance = testData.TestItemOfInsulationResistance;
                }
                else
                {
                    asFoundTestData.InsulationResistanceValue = testData.InsulationResistanceValue;
                    asFoundTestData.IsPassInsulationResistanceItem = testData.IsPassInsulationResistanceItem;
                    asFoundTestData.TestItemOfInsulationResistance = testData.TestItemOfInsulationResistance;
                }
            }
            else
            {
                asFoundTestData.InsulationResistanceValue = testData.InsulationResistanceValue;
                asFoundTestData.IsPassInsulationResistanceItem = testData.IsPassInsulationResistanceItem;
                asFoundTestData.TestItemOfInsulationResistance = testData.TestItemOfInsulationResistance;
            }

            // Only TestItemOfInsulationResistance is shared by both backups; the measured value
            // and pass flag stay in the one backup chosen above.
            if (this.BackUpAsFoundTestData != null && this.BackUpAsLeftTestData != null)
            {
                asFoundTestData.TestItemOfInsulationResistance = asLeftTestData.TestItemOfInsulationResistance = testData.TestItemOfInsulationResistance;
            }
            RaiseCloseRequest(true);
        }

        public override void Cancel()
        {
            RaiseCloseRequest(false);
        }

        public override bool Validate()
        {
            // Always true, so no check here ever blocks Save.
            return true;
        }

        /// <summary>
        /// Unlike the appearance item, no prompt text is set; only TestData is loaded, rebuilt from
        /// the chosen backup's BuildData bytes through TestDataBase.LoadData.
        /// </summary>
        public override void InitializationItem()
        {
            if (this.JJGCalibrationMode == true)
            {
                if (this.BackUpAsLeftTestData != null)
                {
                    byte[] buff = this.BackUpAsLeftTestData.BuildData();
                    TestData = TestDataBase.LoadData(buff);
                }
                else
                {
                    byte[] buff = this.BackUpAsFoundTestData.BuildData();
                    TestData = TestDataBase.LoadData(buff);
                }
            }
            else
            {
                byte[] buff = this.BackUpAsFoundTestData.BuildData();
                TestData = TestDataBase.LoadData(buff);
            }
        }
    }
}
