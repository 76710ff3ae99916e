/*
 * Edits the two-part appearance check for one calibration record in a dialog. InitializationItem
 * picks a backup record (the as-left one in JJG calibration mode when it exists, otherwise the
 * as-found one), loads TestData from that record's byte form and fills the two requirement texts.
 * Save calls DoAppearanceCheck on TestData, copies both pass flags and the appearance test item
 * back onto the same backup, then closes the dialog with true. Cancel closes with false and writes
 * nothing back. InitializationItem must run before Save, because Save reads TestData.
 */
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData;

namespace Cal2.Wpf.Modules.DataCenter.ViewModels.JJG544_2011_YLKDataPorgramItemsViewModel
{
    [ExportViewModel("Cal2DataProgram_JJG544_2011_YLKAppearanceCheckItemViewModel")]
    public class JJG544_2011YLKAppearanceCheckItemViewModel : TestItemViewModelBase
    {
        #region Properties
        /// <summary>
        /// 视图名称
        /// </summary>
        private string _View;
        /// <summary>
        /// Name of the view paired with this view model; it is fixed in the constructor and has no
        /// setter.
        /// </summary>
        public override string View
        {
            get
            {
                return _View;
            }
        }

        /// <summary>
        /// Requirement text for the first check. It starts empty and is filled by
        /// InitializationItem.
        /// </summary>
        private string _MsgFirstItem = string.Empty;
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
        /// Requirement text for the second check. It holds two numbered lines separated by a CRLF
        /// break.
        /// </summary>
        private string _MsgSecondItem = string.Empty;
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
        /// Working record the view edits. It is replaced in InitializationItem, and Save reads it
        /// through an as cast to JJG544_2011_TestData.
        /// </summary>
        private TestDataBase _TestData;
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
        public JJG544_2011YLKAppearanceCheckItemViewModel()
        {
            _View = "Cal2UI_PressureDataProgram_JJG544_2011YLKAppearanceCheckItemView";
        }
        #endregion
        #region MyRegion
        /// <summary>
        /// 保存数据条目每一项的检测数据
        /// </summary>
        public override void Save()
        {
            // DoAppearanceCheck is called before the copy-back, so any change it makes to tempData
            // is included in the values copied below.
            JJG544_2011_TestData tempData = TestData as JJG544_2011_TestData;
            //设置通过标志
            tempData.DoAppearanceCheck();

            JJG544_2011_TestData BackUpTempAsFoundAppestData = this.BackUpAsFoundTestData as JJG544_2011_TestData;
            JJG544_2011_TestData BackUpTempAsLeftAppestData = this.BackUpAsLeftTestData as JJG544_2011_TestData;
            // Chooses the target the same way InitializationItem chose the source. In JJG mode the
            // as-left backup is used when present and the as-found one otherwise. Outside JJG mode
            // only the as-found backup is written.
            if (this.JJGCalibrationMode)
            {
                if (this.BackUpAsLeftTestData != null)
                {
                    BackUpTempAsLeftAppestData.IsPassFirstItem = tempData.IsPassFirstItem;
                    BackUpTempAsLeftAppestData.IsPassSecondItem = tempData.IsPassSecondItem;
                    BackUpTempAsLeftAppestData.TestItemOfAppearanceCheck = tempData.TestItemOfAppearanceCheck;
                }
                else
                {
                    BackUpTempAsFoundAppestData.IsPassFirstItem = tempData.IsPassFirstItem;
                    BackUpTempAsFoundAppestData.IsPassSecondItem = tempData.IsPassSecondItem;
                    BackUpTempAsFoundAppestData.TestItemOfAppearanceCheck = tempData.TestItemOfAppearanceCheck;
                }
            }
            else
            {
                BackUpTempAsFoundAppestData.IsPassFirstItem = tempData.IsPassFirstItem;
                BackUpTempAsFoundAppestData.IsPassSecondItem = tempData.IsPassSecondItem;
                BackUpTempAsFoundAppestData.TestItemOfAppearanceCheck = tempData.TestItemOfAppearanceCheck;
            }

            // When both backups exist, both end up with tempData's TestItemOfAppearanceCheck. The
            // backup not chosen above receives this item but not the pass flags.
            if (this.BackUpAsFoundTestData != null && this.BackUpAsLeftTestData != null)
            {
                BackUpTempAsFoundAppestData.TestItemOfAppearanceCheck = BackUpTempAsLeftAppestData.TestItemOfAppearanceCheck = tempData.TestItemOfAppearanceCheck;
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
        /// Always accepts, so Save runs with no prior input check.
        /// </summary>
        public override bool Validate()
        {
            return true;
        }
        public override void InitializationItem()
        {
            MsgFirstItem = "控制器的铭牌应完整清晰,其上应标注产品名臣,型号,规格,准确度等级,设定值范围,出厂编号和制造厂商等信息.";
            MsgSecondItem = "1.控制器的表面应光洁平整,镀层应均匀,不得有剥落,紧固件不得松动,损伤,可动部分应灵活可靠,接头螺纹应无明显毛刺和损伤.\r\n2.使用中和修理后的控制器不应有影响计量性能的缺陷.";
            // The record loaded here is the same one Save writes back to, chosen by the same mode
            // and null tests.
            if (this.JJGCalibrationMode)
            {
                if (this.BackUpAsLeftTestData != null)
                {
                    // TestData is rebuilt from the backup's bytes through BuildData and LoadData.
                    // Edits reach the backup only through the explicit field copies in Save.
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
