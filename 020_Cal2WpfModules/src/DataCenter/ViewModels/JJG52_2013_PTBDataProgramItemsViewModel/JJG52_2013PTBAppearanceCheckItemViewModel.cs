/*
 * Edits the appearance-check result of one JJG52_2013_TestIemData record through three pass flags,
 * each shown with a fixed requirement text. InitializationItem sets the texts and loads TestData
 * from a backup record: the as-left backup in JJG mode when one exists, otherwise the as-found
 * backup. The view edits TestData. Save runs DoAppearanceCheck, copies the flags and
 * TestItemOfAppearanceCheck back into that same backup, and closes with true. Cancel closes with
 * false and writes nothing. InitializationItem must run before Save, because Save reads TestData.
 */
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;


using Cal2.Windows.Mvvm;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData;

namespace Cal2.Wpf.Modules.DataCenter.ViewModels.JJG52_2013_PTBDataProgramItemsViewModel
{
    /// <summary>
    /// The host looks this view model up by this contract name. View returns the name of the view
    /// paired with it.
    /// </summary>
    [ExportViewModel("Cal2DataProgram_JJG52_2013_PTBAppearanceCheckItemViewModel")]
    public class JJG52_2013PTBAppearanceCheckItemViewModel : TestItemViewModelBase
    {

        private string _View;

        /// <summary>
        /// The three requirement texts stay empty until InitializationItem fills them.
        /// </summary>
        private string _MsgFirstItem = string.Empty;

        private string _MsgSecondItem = string.Empty;

        private string _MsgThirdItem = string.Empty;

        private TestDataBase _TestData;

        public JJG52_2013PTBAppearanceCheckItemViewModel()
        {
            this._View = "Cal2UI_PressureDataProgram_JJG52_2013PTBAppearanceCheckItemView";
        }

        public override string View
        {
            get
            {
                return this._View;
            }
        }

        public string MsgFirstItem
        {
            get
            {
                return this._MsgFirstItem;
            }
            set
            {
                base.SetPropertyValue(ref this._MsgFirstItem, value, "MsgFirstItem");
            }
        }
        public string MsgSecondItem
        {
            get
            {
                return this._MsgSecondItem;
            }
            set
            {
                base.SetPropertyValue(ref this._MsgSecondItem, value, "MsgSecondItem");
            }
        }
        public string MsgThirdItem
        {
            get
            {
                return this._MsgThirdItem;
            }
            set
            {
                base.SetPropertyValue(ref this._MsgThirdItem, value, "MsgThirdItem");
            }

        }

        /// <summary>
        /// The view binds to this working record. Save casts it to JJG52_2013_TestIemData and uses
        /// it without a null check, so it must hold that type when Save runs.
        /// </summary>
        public TestDataBase TestData
        {
            get
            {
                return this._TestData;
            }
            set
            {
                base.SetPropertyValue(ref this._TestData, value, "TestData");
            }
        }

        public override void Save()
        {
            JJG52_2013_TestIemData tempData = this.TestData as JJG52_2013_TestIemData;
            // This runs on the edited record before any field is copied, so the copies below take
            // whatever state it leaves.
            tempData.DoAppearanceCheck();
            JJG52_2013_TestIemData bakFountItemData = this.BackUpAsFoundTestData as JJG52_2013_TestIemData;
            JJG52_2013_TestIemData bakLeftItemData = this.BackUpAsLeftTestData as JJG52_2013_TestIemData;
            // This uses the same choice as InitializationItem. In JJG mode with an as-left backup,
            // results go to as-left. In every other case they go to as-found. Either way, results
            // return to the record TestData was loaded from.
            if (base.JJGCalibrationMode)
            {
                if (this.BackUpAsLeftTestData != null)
                {
                    bakLeftItemData.IsPassFirstItem = tempData.IsPassFirstItem;
                    bakLeftItemData.IsPassSecondItem = tempData.IsPassSecondItem;
                    bakLeftItemData.IsPassThirdItem = tempData.IsPassThirdItem;
                    bakLeftItemData.TestItemOfAppearanceCheck = tempData.TestItemOfAppearanceCheck;
                }
                else
                {
                    bakFountItemData.IsPassFirstItem = tempData.IsPassFirstItem;
                    bakFountItemData.IsPassSecondItem = tempData.IsPassSecondItem;
                    bakFountItemData.IsPassThirdItem = tempData.IsPassThirdItem;
                    bakFountItemData.TestItemOfAppearanceCheck = tempData.TestItemOfAppearanceCheck;
                }
            }
            else
            {
                bakFountItemData.IsPassFirstItem = tempData.IsPassFirstItem;
                bakFountItemData.IsPassSecondItem = tempData.IsPassSecondItem;
                bakFountItemData.IsPassThirdItem = tempData.IsPassThirdItem;
                bakFountItemData.TestItemOfAppearanceCheck = tempData.TestItemOfAppearanceCheck;
            }
            // When both backups exist, the overall result goes to both. Example: in JJG mode with
            // both present, as-left already got the flags and the result above. Here as-found also
            // gets TestItemOfAppearanceCheck, while its three flags keep their old values.
            if (this.BackUpAsFoundTestData != null && this.BackUpAsLeftTestData != null)
            {
                bakFountItemData.TestItemOfAppearanceCheck = bakLeftItemData.TestItemOfAppearanceCheck = tempData.TestItemOfAppearanceCheck;
            }
            // Closing with true marks the item as saved. Cancel passes false instead.
            this.RaiseCloseRequest(true);
        }

        public override void Cancel()
        {
            this.RaiseCloseRequest(false);
        }

        /// <summary>
        /// There is no field check, so validation never blocks Save.
        /// </summary>
        public override bool Validate()
        {
            return true;
        }

        public override void InitializationItem()
        {
            // The CRLF breaks put each numbered clause on its own line in the view.
            this.MsgFirstItem = "1.压力表的零部件装配应牢固,无松动现象. \r\n2.新制造的压力表涂层应均匀光洁,无明显剥落现象.\r\n3.压力表应装有安全孔,安全孔上须有防尘装置(不准被测介质溢出表外的压力表除外).\r\n4.压力表按其所测介质不同,在压力表上应有色标,并著名特殊介质名称."; ;
            this.MsgSecondItem = "分度盘上应由如下标志:制造单位或商标;产品名称;计量单位和数字;\r\n计量器具制造许可证标志和编号;真空应由\"-\"或\"负\"字;准确度等级;出厂编号.";
            this.MsgThirdItem = "1.表玻璃应无色透明,不应有妨碍读数的缺陷和损伤.\r\n2.分读盘应平整光洁,各标志应清晰可辨.\r\n3.指针指示端应能覆盖最短分度线长度的1/3~2/3.\r\n4.指针指示端的宽度应不大于分度线的宽度.";
            // TestData is loaded through LoadData from what the chosen backup's BuildData returns.
            // Edits reach the backup only through the field-by-field copy in Save.
            if (base.JJGCalibrationMode)
            {
                if (this.BackUpAsLeftTestData != null)
                {
                    var data = this.BackUpAsLeftTestData.BuildData();
                    this.TestData = TestDataBase.LoadData(data);
                }
                else
                {
                    var data = this.BackUpAsFoundTestData.BuildData();
                    this.TestData = TestDataBase.LoadData(data);
                }
            }
            else
            {
                var data = this.BackUpAsFoundTestData.BuildData();
                this.TestData = TestDataBase.LoadData(data);
            }
        }
    }
}
