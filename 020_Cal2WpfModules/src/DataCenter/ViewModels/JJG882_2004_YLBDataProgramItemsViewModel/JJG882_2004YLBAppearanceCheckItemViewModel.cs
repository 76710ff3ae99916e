/*
 * Lets the user review and save the three-part appearance check of one JJG882_2004 test record.
 * InitializationItem fills three prompt texts and loads TestData from one backup record, chosen by
 * JJGCalibrationMode and by whether an as-left backup exists. The view edits TestData. Save then
 * has the record evaluate its appearance result, copies the pass flags and test-item value into
 * that same backup, and closes with true; Cancel closes with false and copies nothing.
 * InitializationItem must run before Save, since Save reads TestData.
 */
#region Using References

using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Core;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.MetrologyBase;
using Cal2.Core.Interfaces;
using Cal2.Util;
#endregion

namespace Cal2.Wpf.Modules.DataCenter.ViewModels.JJG882_2004_YLBDataProgramItemsViewModel
{
    [ExportViewModel("Cal2DataProgram_JJG882_2004_YLBAppearanceCheckItemViewModel")]
    public class JJG882_2004YLBAppearanceCheckItemViewModel : TestItemViewModelBase
    {
        private string _View;
        public override string View
        {
            get { return _View; }
        }

        private string _MsgFirstItem = string.Empty;
        public string MsgFirstItem
        {
            get { return _MsgFirstItem; }
            set
            {
                this.SetPropertyValue(ref _MsgFirstItem, value, "MsgFirstItem");
            }
        }

        private string _MsgSecondItem = string.Empty;
        public string MsgSecondItem
        {
            get { return _MsgSecondItem; }
            set
            {
                this.SetPropertyValue(ref _MsgSecondItem, value, "MsgSecondItem");
            }
        }

        private string _MsgThirdItem = string.Empty;
        public string MsgThirdItem
        {
            get { return _MsgThirdItem; }
            set
            {
                this.SetPropertyValue(ref _MsgThirdItem, value, "MsgThirdItem");
            }
        }

        /// <summary>
        /// Working record the view binds to; only InitializationItem sets it, and Save reads it as
        /// JJG882_2004_TestData.
        /// </summary>
        private TestDataBase _TestData;
        public TestDataBase TestData
        {
            get { return _TestData; }
            set
            {
                this.SetPropertyValue(ref _TestData, value, "TestData");
            }
        }

        public JJG882_2004YLBAppearanceCheckItemViewModel()
        {
            _View = "Cal2UI_PressureDataProgram_JJG882_2004YLBAppearanceCheckItemView";
        }

        public override void Save()
        {
            JJG882_2004_TestData testData = TestData as JJG882_2004_TestData;
            // Called before any copy, so whatever this call sets on the record is carried into the
            // backup below.
            testData.DoAppearanceCheck();
            JJG882_2004_TestData asFoundTestData = BackUpAsFoundTestData as JJG882_2004_TestData;
            JJG882_2004_TestData asLeftTestData = BackUpAsLeftTestData as JJG882_2004_TestData;
            // The target rule mirrors InitializationItem: with the mode on and an as-left backup,
            // results go to as-left; with the mode on and no as-left backup, or with the mode off,
            // they go to as-found. If one method is changed without the other, results are saved
            // into a record other than the one that was loaded.
            if (this.JJGCalibrationMode == true)
            {
                if (this.BackUpAsLeftTestData != null)
                {
                    asLeftTestData.IsPassFirstItem = testData.IsPassFirstItem;
                    asLeftTestData.IsPassSecondItem = testData.IsPassSecondItem;
                    asLeftTestData.IsPassThirdItem = testData.IsPassThirdItem;
                    asLeftTestData.TestItemOfAppearanceCheck = testData.TestItemOfAppearanceCheck;
                }
                else
                {
                    asFoundTestData.IsPassFirstItem = testData.IsPassFirstItem;
                    asFoundTestData.IsPassSecondItem = testData.IsPassSecondItem;
                    asFoundTestData.IsPassThirdItem = testData.IsPassThirdItem;
                    asFoundTestData.TestItemOfAppearanceCheck = testData.TestItemOfAppearanceCheck;
                }
            }
            else
            {
                asFoundTestData.IsPassFirstItem = testData.IsPassFirstItem;
                asFoundTestData.IsPassSecondItem = testData.IsPassSecondItem;
                asFoundTestData.IsPassThirdItem = testData.IsPassThirdItem;
                asFoundTestData.TestItemOfAppearanceCheck = testData.TestItemOfAppearanceCheck;
            }

            // When both backups exist, only the test-item value goes into both, so as-found and
            // as-left agree on it even though the pass flags went to just one of them.
            if (this.BackUpAsFoundTestData != null && this.BackUpAsLeftTestData != null)
            {
                asFoundTestData.TestItemOfAppearanceCheck = asLeftTestData.TestItemOfAppearanceCheck = testData.TestItemOfAppearanceCheck;
            }
            // Closes with true, the opposite of Cancel.
            RaiseCloseRequest(true);
        }

        public override void Cancel()
        {
            RaiseCloseRequest(false);
        }

        /// <summary>
        /// Accepts every state, so no input check blocks Save.
        /// </summary>
        public override bool Validate()
        {
            return true;
        }

        public override void InitializationItem()
        {
            // The prompt texts join numbered points with "\r\n" so each point shows on its own
            // line; Save does not copy them anywhere.
            this.MsgFirstItem = @"1.变送器的铭牌应清晰完整,并具有以下信息:产品名称,型号规格,测量范围,准确度等级,额定工作压力等主要技术指标" + "\r\n"
                                + @"2.制造厂的名称或商标,出厂编号,制造年月,制造计量器具许可证标志及编号,防爆产品还应有相应的防爆标志" + "\r\n"
                                + @"3.差压变送器的高,低压容室应有明显标记.";
            this.MsgSecondItem = @"1.变送器的零部件应完好无损,紧固件不得有松动和损伤现象,可动部分应灵活可靠." + "\r\n"
                                + @"2.有显示单元的变送器,数字显示应清晰,不应有缺笔画现象.";
            this.MsgThirdItem = @"首次检定的变送器的外壳,零件表面涂层应光洁,完好,无锈蚀和霉斑.";
            if (this.JJGCalibrationMode == true)
            {
                if (this.BackUpAsLeftTestData != null)
                {
                    // The backup is turned into bytes with BuildData and rebuilt with
                    // TestDataBase.LoadData, so TestData is the object LoadData returns. Results
                    // reach the backup only through the field copies in Save.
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
