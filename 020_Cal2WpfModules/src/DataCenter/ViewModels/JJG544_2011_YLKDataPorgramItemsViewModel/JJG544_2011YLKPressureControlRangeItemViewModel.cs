/*
 * Edits the pressure control range of a pressure switch for one calibration record in a dialog.
 * InitializationItem loads TestData from the byte form of a backup record (as-left in JJG
 * calibration mode when present, otherwise as-found) and computes the range tolerances if either
 * is missing. Save parses the two range strings the user typed. If either fails to parse, it shows
 * an incomplete-data message and keeps the dialog open. Otherwise it calls
 * IsPassPressureControlRange, copies the tolerances, limits and test item back onto the backup
 * records, and closes with true. Validate rejects any present backup whose device range lacks a
 * bound or a unit.
 */
using System;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.DataCenter.ViewModels.JJG544_2011_YLKDataPorgramItemsViewModel
{
    [ExportViewModel("Cal2DataProgram_JJG544_2011_YLKPressureControlRangeItemViewModel")]
    public class JJG544_2011YLKPressureControlRangeItemViewModel : TestItemViewModelBase
    {
        #region Properties
        /// <summary>
        /// 视图名称
        /// </summary>
        private string _View;
        /// <summary>
        /// Name of the view paired with this view model, set once in the constructor.
        /// </summary>
        public override string View
        {
            get
            {
                return _View;
            }
        }
        private TestDataBase _TestData;
        /// <summary>
        /// Working record bound by the view; its PressureControlRangeLowerStr and
        /// PressureControlRangeUpperStr hold the user's text before Save parses them.
        /// </summary>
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
        public JJG544_2011YLKPressureControlRangeItemViewModel()
        {
            _View = "Cal2UI_PressureDataProgram_JJG544_2011YLKPressureControlRangeItemView";
        }
        #endregion
        #region MyRegion
        /// <summary>
        /// 保存数据条目每一项的检测数据
        /// </summary>
        public override void Save()
        {
            JJG544_2011_TestData tempData = TestData as JJG544_2011_TestData;
            // Each limit gets the parsed number, or NaN when parsing fails. For example, "0.2"
            // gives 0.2, while "" or "abc" give NaN.
            double val;
            if (double.TryParse(tempData.PressureControlRangeLowerStr, out val))
                tempData.PressureControlRangeLower = val;
            else
                tempData.PressureControlRangeLower = Double.NaN;
            if (double.TryParse(tempData.PressureControlRangeUpperStr, out val))
                tempData.PressureControlRangeUpper = val;
            else
                tempData.PressureControlRangeUpper = Double.NaN;
            // If either limit is NaN, Save stops here after showing the message. Nothing is copied
            // to the backups and no close request is raised, but the parsed limits already written
            // to tempData remain.
            if (double.IsNaN(tempData.PressureControlRangeLower) || double.IsNaN(tempData.PressureControlRangeUpper))
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INCOMPLETEDATA"));
                return;
            }
            //设置通过标志
            tempData.IsPassPressureControlRange();

            // After the pass check has run on tempData, the tolerances, both limits and the test
            // item are copied back. Each cast to JJG544_2011_TestData gives null when its backup
            // is null.
            JJG544_2011_TestData BackUpTempAsFoundAppestData = this.BackUpAsFoundTestData as JJG544_2011_TestData;
            JJG544_2011_TestData BackUpTempAsLeftAppestData = this.BackUpAsLeftTestData as JJG544_2011_TestData;
            // In JJG mode, unlike the other items, every backup that exists receives all five
            // fields, both as-left and as-found. Outside JJG mode only the as-found backup is
            // written.
            if (this.JJGCalibrationMode)
            {
                if (this.BackUpAsLeftTestData != null)
                {
                    BackUpTempAsLeftAppestData.ToleranceOfPressureControlRangeLower = tempData.ToleranceOfPressureControlRangeLower;
                    BackUpTempAsLeftAppestData.ToleranceOfPressureControlRangeUpper = tempData.ToleranceOfPressureControlRangeUpper;
                    BackUpTempAsLeftAppestData.PressureControlRangeLower = tempData.PressureControlRangeLower;
                    BackUpTempAsLeftAppestData.PressureControlRangeUpper = tempData.PressureControlRangeUpper;
                    BackUpTempAsLeftAppestData.TestItemOfPressureControlRange = tempData.TestItemOfPressureControlRange;
                }
                if (this.BackUpAsFoundTestData != null)
                {
                    BackUpTempAsFoundAppestData.ToleranceOfPressureControlRangeLower = tempData.ToleranceOfPressureControlRangeLower;
                    BackUpTempAsFoundAppestData.ToleranceOfPressureControlRangeUpper = tempData.ToleranceOfPressureControlRangeUpper;
                    BackUpTempAsFoundAppestData.PressureControlRangeLower = tempData.PressureControlRangeLower;
                    BackUpTempAsFoundAppestData.PressureControlRangeUpper = tempData.PressureControlRangeUpper;
                    BackUpTempAsFoundAppestData.TestItemOfPressureControlRange = tempData.TestItemOfPressureControlRange;
                }
            }
            else
            {
                BackUpTempAsFoundAppestData.ToleranceOfPressureControlRangeLower = tempData.ToleranceOfPressureControlRangeLower;
                BackUpTempAsFoundAppestData.ToleranceOfPressureControlRangeUpper = tempData.ToleranceOfPressureControlRangeUpper;
                BackUpTempAsFoundAppestData.PressureControlRangeLower = tempData.PressureControlRangeLower;
                BackUpTempAsFoundAppestData.PressureControlRangeUpper = tempData.PressureControlRangeUpper;
                BackUpTempAsFoundAppestData.TestItemOfPressureControlRange = tempData.TestItemOfPressureControlRange;
            }

            // When both backups exist, this gives both tempData's TestItemOfPressureControlRange
            // again. In JJG mode both were already given it above.
            if (this.BackUpAsFoundTestData != null && this.BackUpAsLeftTestData != null)
            {
                BackUpTempAsFoundAppestData.TestItemOfPressureControlRange = BackUpTempAsLeftAppestData.TestItemOfPressureControlRange = tempData.TestItemOfPressureControlRange;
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
        /// Returns false when any present backup's device range has a NaN lower or upper pressure
        /// or a null unit. For example, Down.P 0 with Up.P NaN gives false. A missing backup is
        /// skipped.
        /// </summary>
        public override bool Validate()
        {
            bool ret = true;
            if (this.BackUpAsFoundTestData != null)
            {
                // The device information is read as PressureSwitchInfo, and its Range supplies the
                // bounds and unit tested below.
                PressureSwitchInfo uutInfo = BackUpAsFoundTestData.UUTInfo as PressureSwitchInfo;
                if ((Double.IsNaN(uutInfo.Range.Down.P) || Double.IsNaN(uutInfo.Range.Up.P))
                    || (uutInfo.Range.Unit == null))
                {
                    ret = false;
                }
            }

            if (this.BackUpAsLeftTestData != null)
            {
                PressureSwitchInfo uutInfo = BackUpAsLeftTestData.UUTInfo as PressureSwitchInfo;
                if ((Double.IsNaN(uutInfo.Range.Down.P) || Double.IsNaN(uutInfo.Range.Up.P))
                    || (uutInfo.Range.Unit == null))
                {
                    ret = false;
                }
            }
            return ret;
        }
        public override void InitializationItem()
        {
            // The source record is chosen here. In JJG mode the as-left backup is used when
            // present, otherwise the as-found one; outside JJG mode the as-found backup is always
            // used.
            if (this.JJGCalibrationMode)
            {
                if (this.BackUpAsLeftTestData != null)
                {
                    byte[] data = this.BackUpAsLeftTestData.BuildData();
                    // TestData is loaded from the backup's bytes. Save later writes edits back to
                    // the backups field by field.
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

            JJG544_2011_TestData tempData = TestData as JJG544_2011_TestData;
            // uutInfo is read from the loaded record but is not used in the rest of this method.
            PressureSwitchInfo uutInfo = TestData.UUTInfo as PressureSwitchInfo;

            // Tolerances are recalculated only when at least one is NaN, so a pair of stored
            // numeric tolerances is kept as loaded. For example, lower 0.1 with upper NaN triggers
            // a recalculation.
            if ((Double.IsNaN(tempData.ToleranceOfPressureControlRangeLower) || Double.IsNaN(tempData.ToleranceOfPressureControlRangeUpper)))
            {
                tempData.CalculateToleranceOfPressureControlRange();//计算控制范围的允差
            }
        }

        #endregion
    }
}
