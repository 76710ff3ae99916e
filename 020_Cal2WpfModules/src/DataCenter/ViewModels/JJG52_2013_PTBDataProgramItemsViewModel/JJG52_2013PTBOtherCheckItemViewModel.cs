/*
 * Edits three special-case check flags of one JJG52_2013_TestIemData record: the oxygen gauge
 * oil-free check, gauges with a check pointer, and dual-pointer gauges. Each flag is shown with a
 * fixed label. InitializationItem sets the labels and loads TestData from the as-left backup in
 * JJG mode when it exists, otherwise from the as-found backup. Save runs DoOtherCheck on TestData,
 * copies the three flags and TestItemOfOtherCheck back into that backup, and closes with true.
 * Cancel closes with false and leaves the backups as they were.
 */
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;


using Cal2.Windows.Mvvm;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData;

namespace Cal2.Wpf.Modules.DataCenter.ViewModels.JJG52_2013_PTBDataProgramItemsViewModel
{
   /// <summary>
   /// The host resolves this view model by this contract name. View names the view that binds to
   /// it.
   /// </summary>
   [ExportViewModel("Cal2DataProgram_JJG52_2013_PTBOtherCheckItemViewModel")]
   public class JJG52_2013PTBOtherCheckItemViewModel : TestItemViewModelBase
    {
       private string _View;
       /// <summary>
       /// The labels have no initializer, so they are null rather than empty until
       /// InitializationItem assigns them.
       /// </summary>
       private string _MsgOxygenPressureGaugeItem;
       private string _MsgTestIndicatorGaugeItem;
       private string _MsgDoubleIndicatorItem;

       /// <summary>
       /// TestData holds the working record. Save needs it to be a JJG52_2013_TestIemData.
       /// </summary>
       private TestDataBase _TestData;

       public JJG52_2013PTBOtherCheckItemViewModel()
        {
            this._View = "Cal2UI_PressureDataProgram_JJG52_2013PTBOtherCheckItemView";
        }

       public override string View
       {
           get
           {
               return this._View;
           }
       }

       public string MsgOxygenPressureGaugeItem
       {
           get
           {
               return this._MsgOxygenPressureGaugeItem;
           }
           set
           {
               base.SetPropertyValue(ref this._MsgOxygenPressureGaugeItem, value, "MsgOxygenPressureGaugeItem");
           }
       }

       public string MsgTestIndicatorGaugeItem
       {
           get
           {
               return this._MsgTestIndicatorGaugeItem;
           }
           set
           {
               base.SetPropertyValue(ref this._MsgTestIndicatorGaugeItem, value, "MsgTestIndicatorGaugeItem");
           }
       }

       public string MsgDoubleIndicatorItem
       {
           get
           {
               return this._MsgDoubleIndicatorItem;
           }
           set
           {
               base.SetPropertyValue(ref this._MsgDoubleIndicatorItem, value, "MsgDoubleIndicatorItem");
           }
       }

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
            // DoOtherCheck runs before the copies, so TestItemOfOtherCheck is copied in whatever
            // state this call leaves it.
            tempData.DoOtherCheck();
            JJG52_2013_TestIemData bakFountItemData = this.BackUpAsFoundTestData as JJG52_2013_TestIemData;
            JJG52_2013_TestIemData bakLeftItemData = this.BackUpAsLeftTestData as JJG52_2013_TestIemData;
            // The target follows the source rule of InitializationItem. In JJG mode with an
            // as-left backup, as-left receives the values. Otherwise as-found does.
            if (base.JJGCalibrationMode)
            {
                if (this.BackUpAsLeftTestData != null)
                {
                    bakLeftItemData.IsPassOxygenPressureGaugeItem = tempData.IsPassOxygenPressureGaugeItem;
                    bakLeftItemData.IsPassTestIndicatorGaugeItem = tempData.IsPassTestIndicatorGaugeItem;
                    bakLeftItemData.IsPassDoubleIndicatorItem = tempData.IsPassDoubleIndicatorItem;
                    bakLeftItemData.TestItemOfOtherCheck = tempData.TestItemOfOtherCheck;
                }
                else
                {
                    bakFountItemData.IsPassOxygenPressureGaugeItem = tempData.IsPassOxygenPressureGaugeItem;
                    bakFountItemData.IsPassTestIndicatorGaugeItem = tempData.IsPassTestIndicatorGaugeItem;
                    bakFountItemData.IsPassDoubleIndicatorItem = tempData.IsPassDoubleIndicatorItem;
                    bakFountItemData.TestItemOfOtherCheck = tempData.TestItemOfOtherCheck;
                }
            }
            else
            {
                bakFountItemData.IsPassOxygenPressureGaugeItem = tempData.IsPassOxygenPressureGaugeItem;
                bakFountItemData.IsPassTestIndicatorGaugeItem = tempData.IsPassTestIndicatorGaugeItem;
                bakFountItemData.IsPassDoubleIndicatorItem = tempData.IsPassDoubleIndicatorItem;
                bakFountItemData.TestItemOfOtherCheck = tempData.TestItemOfOtherCheck;
            }
            // If both backups exist, the result is mirrored into both. Example: outside JJG mode
            // with both present, as-found got all four values above, and here as-left gets only
            // TestItemOfOtherCheck, while its three flags are unchanged.
            if (this.BackUpAsFoundTestData != null && this.BackUpAsLeftTestData != null)
            {
                bakFountItemData.TestItemOfOtherCheck = bakLeftItemData.TestItemOfOtherCheck = tempData.TestItemOfOtherCheck;
            }
            // Closing with true signals a completed save to the host.
            this.RaiseCloseRequest(true);
       }

       public override void Cancel()
       {
           this.RaiseCloseRequest(false);
       }

       /// <summary>
       /// Validation always passes, so nothing on this item blocks Save.
       /// </summary>
       public override bool Validate()
       {
           return true;
       }

       public override void InitializationItem()
       {
           // These are the short labels shown beside the three flags.
           this.MsgOxygenPressureGaugeItem = "氧气压力表的无油脂检测";
           this.MsgTestIndicatorGaugeItem = "带检验指针压力表的检定";
           this.MsgDoubleIndicatorItem = "双针双管或双针单管压力表的检定";
           // LoadData builds TestData from what the chosen backup's BuildData returns. Results go
           // back to that backup only through Save's field copies.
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
