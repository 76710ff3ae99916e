/*
 * Edits the single pointer-smoothness pass flag of one JJG52_2013_TestIemData record, shown beside
 * a fixed requirement text. InitializationItem loads TestData from the as-left backup in JJG mode
 * when it exists, otherwise from the as-found backup. Save derives the item result from the flag,
 * writes both values back into that backup, and closes with true. Cancel closes with false without
 * touching any backup.
 */
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;


using Cal2.Windows.Mvvm;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData;

namespace Cal2.Wpf.Modules.DataCenter.ViewModels.JJG52_2013_PTBDataProgramItemsViewModel
{
    /// <summary>
    /// The host looks this view model up by this contract name. View returns the name of its view.
    /// </summary>
    [ExportViewModel("Cal2DataProgram_JJG52_2013_PTBIndicatorSmothnessItemViewModel")]
    public class JJG52_2013PTBIndicatorSmothnessItemViewModel : TestItemViewModelBase
    {
        private string _View;

        /// <summary>
        /// This stays empty until InitializationItem sets it.
        /// </summary>
        private string _MsgItem = string.Empty; 

        private TestDataBase _TestData;

        public JJG52_2013PTBIndicatorSmothnessItemViewModel()
        {
            this._View = "Cal2UI_PressureDataProgram_JJG52_2013PTBIndicatorSmothnessItemView";
        }

        public override string View
        {
            get
            {
                return this._View;
            }
        }

        public string MsgItem
        {
            get
            {
                return this._MsgItem;
            }
            set
            {
                base.SetPropertyValue(ref this._MsgItem, value, "MsgItem");
            }
        }

        /// <summary>
        /// Save casts this to JJG52_2013_TestIemData and dereferences the result, so it must hold
        /// that type by then.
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
            // The item result is taken straight from the one pass flag. No other input feeds it,
            // unlike the other items' Do…Check calls.
            tempData.TestItemOfIndicatorSmothness = tempData.IsPassIndicatorSmothnessItem;
            JJG52_2013_TestIemData bakFountItemData = this.BackUpAsFoundTestData as JJG52_2013_TestIemData;
            JJG52_2013_TestIemData bakLeftItemData = this.BackUpAsLeftTestData as JJG52_2013_TestIemData;
            // In JJG mode with an as-left backup, as-left receives the values. In all other cases
            // as-found does, which matches where InitializationItem loaded from.
            if (base.JJGCalibrationMode)
            {
                if (this.BackUpAsLeftTestData != null)
                {
                    bakLeftItemData.IsPassIndicatorSmothnessItem = tempData.IsPassIndicatorSmothnessItem;
                    bakLeftItemData.TestItemOfIndicatorSmothness = tempData.TestItemOfIndicatorSmothness;
                }
                else
                {
                    bakFountItemData.IsPassIndicatorSmothnessItem = tempData.IsPassIndicatorSmothnessItem;
                    bakFountItemData.TestItemOfIndicatorSmothness = tempData.TestItemOfIndicatorSmothness;
                }
            }
            else
            {
                bakFountItemData.IsPassIndicatorSmothnessItem = tempData.IsPassIndicatorSmothnessItem;
                bakFountItemData.TestItemOfIndicatorSmothness = tempData.TestItemOfIndicatorSmothness;
            }
            // With both backups present, the result goes to both, but the pass flag goes only to
            // the one chosen above.
            if (this.BackUpAsFoundTestData != null && this.BackUpAsLeftTestData != null)
            {
                bakFountItemData.TestItemOfIndicatorSmothness = bakLeftItemData.TestItemOfIndicatorSmothness = tempData.TestItemOfIndicatorSmothness;
            }
            this.RaiseCloseRequest(true);
        }

        public override void Cancel()
        {
            this.RaiseCloseRequest(false);
        }

        /// <summary>
        /// This always returns true, so nothing here blocks saving.
        /// </summary>
        public override bool Validate()
        {
            return true;
        }

        public override void InitializationItem()
        {
            this.MsgItem = "在测量范围内,指针偏转应平稳,无跳动或卡针现象";
            // The backup chosen here must match the one Save writes to. Otherwise edits would land
            // in a record other than the one shown.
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
