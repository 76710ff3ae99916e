/*
 * Runs the edit dialog for the appearance check of a JJG49-2013 test record. InitializationItem
 * sets three prompt texts and loads TestData from one backup record, chosen by JJGCalibrationMode
 * and by whether an as-left backup exists. The dialog then edits TestData. Save runs the
 * appearance check, copies the three pass flags and the overall result onto the same backup that
 * was loaded, and closes with true. Cancel closes with false and copies nothing, so
 * InitializationItem must run before either.
 */
using Cal2.DomainModel.Calibration.TestData;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.DataCenter.ViewModels.JJG49_2013_JMBDataProgramItemsViewModel
{
    [ExportViewModel("Cal2DataProgram_JJG49_2013_JMBAppearanceCheckItemViewModel")]
    public class JJG49_2013JMBAppearanceCheckItemViewModel : DomainModel.Calibration.TestItemViewModelBase
    {
        private string _View = null;
        public override string View
        {
            get { return _View; }
        }

        #region Prop
        private string _MsgFirstItem = string.Empty;
        public string MsgFirstItem
        {
            get { return _MsgFirstItem; }
            set { base.SetPropertyValue(ref this._MsgFirstItem, value); }
        }

        private string _MsgSecondItem = string.Empty;
        public string MsgSecondItem
        {
            get { return _MsgSecondItem; }
            set { base.SetPropertyValue(ref this._MsgSecondItem, value); }
        }

        private string _MsgThirdItem = string.Empty;
        public string MsgThirdItem
        {
            get { return _MsgThirdItem; }
            set { base.SetPropertyValue(ref this._MsgThirdItem, value); }
        }

        /// <summary>
        /// Working record bound to the dialog, set by InitializationItem from LoadData; Save reads
        /// results from it and copies them onto a backup field by field.
        /// </summary>
        private TestDataBase _TestData = null;
        public TestDataBase TestData
        {
            get { return this._TestData; }
            set { this.SetPropertyValue(ref this._TestData, value); }
        }
        #endregion

        public JJG49_2013JMBAppearanceCheckItemViewModel()
        {
            _View = "Cal2UI_PressureDataProgram_JJG49_2013JMBAppearanceCheckItemView";
        }

        public override void Save()
        {
            // DoAppearanceCheck runs before the copies, so anything it updates on item is included
            // in what the backups receive.
            var item = this.TestData as JJG49_2013_TestData;
            item.DoAppearanceCheck();

            var asFoundItem = this.BackUpAsFoundTestData as JJG49_2013_TestData;
            var asLeftItem = this.BackUpAsLeftTestData as JJG49_2013_TestData;

            // The target mirrors InitializationItem: JJG mode with an as-left backup writes to
            // as-left, and every other case writes to as-found, so results land on the record they
            // came from.
            if (this.JJGCalibrationMode)
            {
                if (this.BackUpAsLeftTestData != null)
                {
                    asLeftItem.IsPassFirstItem = item.IsPassFirstItem;
                    asLeftItem.IsPassSecondItem = item.IsPassSecondItem;
                    asLeftItem.IsPassThirdItem = item.IsPassThirdItem;
                    asLeftItem.TestItemOfAppearanceCheck = item.TestItemOfAppearanceCheck;
                }
                else
                {
                    asFoundItem.IsPassFirstItem = item.IsPassFirstItem;
                    asFoundItem.IsPassSecondItem = item.IsPassSecondItem;
                    asFoundItem.IsPassThirdItem = item.IsPassThirdItem;
                    asFoundItem.TestItemOfAppearanceCheck = item.TestItemOfAppearanceCheck;
                }
            }
            else
            {
                asFoundItem.IsPassFirstItem = item.IsPassFirstItem;
                asFoundItem.IsPassSecondItem = item.IsPassSecondItem;
                asFoundItem.IsPassThirdItem = item.IsPassThirdItem;
                asFoundItem.TestItemOfAppearanceCheck = item.TestItemOfAppearanceCheck;
            }

            // With both backups present, the overall result goes to both while the pass flags stay
            // on one. Example: in JJG mode with both backups, the flags go only to as-left, but
            // TestItemOfAppearanceCheck ends equal on as-found and as-left.
            if(this.BackUpAsFoundTestData != null && this.BackUpAsLeftTestData != null)
            {
                asFoundItem.TestItemOfAppearanceCheck = asLeftItem.TestItemOfAppearanceCheck = item.TestItemOfAppearanceCheck;
            }
            
            this.RaiseCloseRequest(true);
        }

        public override void Cancel()
        {
            this.RaiseCloseRequest(false);
        }

        /// <summary>
        /// Always true, so this class never blocks a save.
        /// </summary>
        public override bool Validate()
        {
            return true;
        }


        public override void InitializationItem()
        {
            // Operator prompts covering assembly and visible finish, the required markings, and
            // the glass, dial and pointer.
            MsgFirstItem = "1.精密表的零部件装配应牢固,无松动现象. \r\n" +
                           "2.精密表的可见部分应无明显的瑕疵,划伤,连接件应无明显的毛刺和损伤.";

            MsgSecondItem = "精密表应有如下标志:制造单位或商标;产品名称;计量单位和数字;出厂编号;制造年份;\r\n" +
                            "测量范围;准确度等级;制造商名称或商标;制造计量器具制造许可证标志和编号.";

            MsgThirdItem = "1.精密表玻璃应无色透明,不应有妨碍读数的缺陷和损伤.\r\n" +
                           "2.精密表分读盘应平整光洁,各标志应清晰可辨.\r\n" +
                           "3.精密表指针指示端应垂直于分度盘,并能覆盖最短分度线长度的1/4~3,指针与分读盘平面的距离应在(0.5~1.5)mm之间/4.\r\n" +
                           "4.精密表指针指示端的宽度应不大于分度线的宽度.";

            // Loads from as-left only in JJG mode when that backup exists; every other case reads
            // as-found, which must then be non-null.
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
