/*
 * Lets the user record and save the insulation-strength result of one JJG882_2004 test record.
 * InitializationItem sets a single prompt text and loads TestData from the as-left or as-found
 * backup. Save has the record evaluate the result, copies its pass flag and test-item value into
 * that backup, and mirrors the test-item value into both backups when both exist. It then closes
 * with true, while Cancel closes with false.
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
    [ExportViewModel("Cal2DataProgram_JJG52_2013_YLBInsulationStrengthItemViewModel")]
    public class JJG882_2004YLBInsulationStrengthItemViewModel : TestItemViewModelBase
    {
        private string _View;
        public override string View
        {
            get { return _View; }
        }

        /// <summary>
        /// Prompt shown by the view; only InitializationItem sets it, and it is never saved.
        /// </summary>
        private string _MsgItem;
        public string MsgItem
        {
            get { return _MsgItem; }
            set
            {
                this.SetPropertyValue(ref _MsgItem, value, "MsgItem");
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

        public JJG882_2004YLBInsulationStrengthItemViewModel()
        {
            _View = "Cal2UI_PressureDataProgram_JJG882_2004YLBInsulationStrengthItemView";
        }

        public override void Save()
        {
            JJG882_2004_TestData testData = TestData as JJG882_2004_TestData;
            // Called before any copy, so the copied pass flag is whatever this call leaves on the
            // record.
            testData.DoIsPassInsulationStrength();
            JJG882_2004_TestData asFoundTestData = BackUpAsFoundTestData as JJG882_2004_TestData;
            JJG882_2004_TestData asLeftTestData = BackUpAsLeftTestData as JJG882_2004_TestData;
            // Must pick the same backup as InitializationItem; with JJGCalibrationMode false, the
            // as-left backup is ignored here even if it exists.
            if (this.JJGCalibrationMode == true)
            {
                if (this.BackUpAsLeftTestData != null)
                {
                    asLeftTestData.IsPassInsulationStrengthItem = testData.IsPassInsulationStrengthItem;
                    asLeftTestData.TestItemOfInsulationStrength = testData.TestItemOfInsulationStrength;
                }
                else
                {
                    asFoundTestData.IsPassInsulationStrengthItem = testData.IsPassInsulationStrengthItem;
                    asFoundTestData.TestItemOfInsulationStrength = testData.TestItemOfInsulationStrength;
                }
            }
            else
            {
                asFoundTestData.IsPassInsulationStrengthItem = testData.IsPassInsulationStrengthItem;
                asFoundTestData.TestItemOfInsulationStrength = testData.TestItemOfInsulationStrength;
            }

            // Runs after the branch above, so when both backups exist, the test-item value written
            // to one of them is repeated into the other.
            if (this.BackUpAsFoundTestData != null && this.BackUpAsLeftTestData != null)
            {
                asFoundTestData.TestItemOfInsulationStrength = asLeftTestData.TestItemOfInsulationStrength = testData.TestItemOfInsulationStrength;
            }
            RaiseCloseRequest(true);
        }

        public override void Cancel()
        {
            RaiseCloseRequest(false);
        }

        public override bool Validate()
        {
            return true;
        }

        public override void InitializationItem()
        {
            // The two string parts are joined with "\r\n" so the condition and the requirement
            // appear on separate lines.
            this.MsgItem = "在环境温度为15℃~35℃,相对湿度为45%~75%时,"
                  + "\r\n"
                  + "变送器各组端子(包括外壳)之间的绝缘电阻应不小于20MΩ.";
            // Copy source is as-left only when JJGCalibrationMode is true and an as-left backup
            // exists, otherwise as-found. The backup's BuildData bytes are passed to
            // TestDataBase.LoadData to produce TestData.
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
