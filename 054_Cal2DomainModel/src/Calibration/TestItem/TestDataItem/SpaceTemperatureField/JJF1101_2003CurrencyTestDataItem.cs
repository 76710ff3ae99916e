/*
 * Describes a temperature-field test item with three inner results: deviation (code
 * "ReadingError"), stability and uniformity. The item's own status comes from these three. The
 * two-argument constructor builds all three at once. The one-argument constructor leaves them null
 * until Initialize runs with an in-calibration item. Initialize copies the check state from a
 * calibration item. An in-calibration item becomes checked and gets new inner results in place of
 * any old ones. Any other status unchecks the item, copies that status, clears the note and leaves
 * the inner results as they are. IsPassed then sets the item's status from the inner statuses.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;

namespace Cal2.DomainModel.Calibration.TestItem.TestDataItem.SpaceTemperatureField
{
    /// <summary>
    /// JJF1101_2003检定规程下，计量项目为通用性测量设备（JJG229-1998）：环境测量设备的温度场测试项。
    /// </summary>
    [Serializable]
    public class JJF1101_2003CurrencyTestDataItem:SpaceTemperatureFieldTestDataItemBase
    {
        /// <summary>
        /// 偏差的计量项。
        /// </summary>
        private TestResultItemWithError _TestItemOfDeviation = null;

        /// <summary>
        /// 稳定性的计量项。
        /// </summary>
        private TestResultItemWithError _TestItemOfStability = null;

        /// <summary>
        /// 均匀性的计量项。
        /// </summary>
        private TestResultItemWithError _TestItemOfUniformity = null;

        /// <summary>
        /// 内部项目，用于批量操作。
        /// </summary>
        protected override ObservableCollection<TestResultItemBase> InnerTestItem
        {
            // A new collection is built on every read from whatever the three properties hold at
            // that moment, nulls included. Adding to or removing from it has no effect on the
            // item.
            get { return new ObservableCollection<TestResultItemBase>() { TestItemOfDeviation, TestItemOfStability, TestItemOfUniformity }; }
        }

        /// <summary>
        /// 偏差的计量项。
        /// </summary>
        public TestResultItemWithError TestItemOfDeviation
        {
            get { return _TestItemOfDeviation; }
            set { SetPropertyValue(ref _TestItemOfDeviation, value, () => this.TestItemOfDeviation); }
        }

        /// <summary>
        /// 稳定性的计量项。
        /// </summary>
        public TestResultItemWithError TestItemOfStability
        {
            get { return _TestItemOfStability; }
            set { SetPropertyValue(ref _TestItemOfStability, value, () => this.TestItemOfStability); }
        }

        /// <summary>
        /// 均匀性的计量项。
        /// </summary>
        public TestResultItemWithError TestItemOfUniformity
        {
            get { return _TestItemOfUniformity; }
            set { SetPropertyValue(ref _TestItemOfUniformity, value, () => this.TestItemOfUniformity); }
        }

        /// <summary>
        /// 根据传入的测试项初始化。
        /// </summary>
        /// <param name="item">测试项。</param>
        public override void Initialize(CalibrationItem item)
        {
            // A null item leaves everything unchanged, including the base initialization.
            if (item == null) return;

            // The base step runs first, so the TestItemStatus checks below see whatever state it
            // leaves.
            base.Initialize(item);

            // Statuses are matched by StatusID, not by instance.
            if (item.SelectedStatus.StatusID == MetrologyBase.CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                IsCheck = true;
                // An existing Pass or UnPass verdict is kept. Any other status, such as
                // InCalibration, becomes Pass.
                if (TestItemStatus != MetrologyBase.CalibrationRecordTestItemStatus.Pass &&
                    TestItemStatus != MetrologyBase.CalibrationRecordTestItemStatus.UnPass)
                {
                    TestItemStatus = MetrologyBase.CalibrationRecordTestItemStatus.Pass;
                }
            }
            else
            {
                IsCheck = false;
                // The status is parsed from the selected status ID, and the note is cleared
                // because an unchecked item records no result.
                TestItemStatus = MetrologyBase.CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID);
                Note = string.Empty;
            }

            // The inner results are rebuilt on every checked Initialize, so earlier inner results
            // are dropped. Each starts checked and InCalibration.
            if (IsCheck)
            {
                // The deviation result uses the code "ReadingError".
                TestItemOfDeviation = new TestResultItemWithError("ReadingError")
                {
                    IsCheck = true,
                    TestItemStatus = MetrologyBase.CalibrationRecordTestItemStatus.InCalibration,
                };
                TestItemOfStability = new TestResultItemWithError("Stability")
                {
                    IsCheck = true,
                    TestItemStatus = MetrologyBase.CalibrationRecordTestItemStatus.InCalibration,
                };
                TestItemOfUniformity = new TestResultItemWithError("Uniformity")
                {
                    IsCheck = true,
                    TestItemStatus = MetrologyBase.CalibrationRecordTestItemStatus.InCalibration,
                };
            }
        }

        /// <summary>
        /// 根据传入的参数初始化计量测试项。
        /// </summary>
        /// <param name="code">计量测试大项代码。</param>
        public JJF1101_2003CurrencyTestDataItem(string code)
            :base(code)
        {

        }

        /// <summary>
        /// 根据传入的参数初始化计量测试项。
        /// </summary>
        /// <param name="code">计量测试大项代码。</param>
        /// <param name="isCheck">是否选中当前测试项。</param>
        public JJF1101_2003CurrencyTestDataItem(string code, bool isCheck)
            : base(code)
        {

            // Unlike Initialize, this constructor gives the inner results the same starting status
            // as the item itself, not InCalibration.
            if (isCheck)
            {
                IsCheck = true;

                var InitStatus = MetrologyBase.CalibrationRecordTestItemStatus.InCalibration;
                // The status checked here is whatever the base constructor left. Unless it is
                // already Pass or UnPass, the item and all three inner results start as Pass.
                if (TestItemStatus != MetrologyBase.CalibrationRecordTestItemStatus.Pass &&
                    TestItemStatus != MetrologyBase.CalibrationRecordTestItemStatus.UnPass)
                {
                    InitStatus = MetrologyBase.CalibrationRecordTestItemStatus.Pass;
                }

                TestItemStatus = InitStatus;

                TestItemOfDeviation = new TestResultItemWithError("ReadingError")
                {
                    IsCheck = true,
                    TestItemStatus = InitStatus,
                };
                TestItemOfStability = new TestResultItemWithError("Stability")
                {
                    IsCheck = true,
                    TestItemStatus = InitStatus,
                };
                TestItemOfUniformity = new TestResultItemWithError("Uniformity")
                {
                    IsCheck = true,
                    TestItemStatus = InitStatus,
                };
            }
            else
            {
                // Even unchecked, the three inner results are created, each with IsCheck true but
                // status NotCalibration. InnerTestItem therefore never holds nulls for items made
                // this way.
                IsCheck = false;
                TestItemStatus = MetrologyBase.CalibrationRecordTestItemStatus.NotCalibration;
                Note = string.Empty;

                TestItemOfDeviation = new TestResultItemWithError("ReadingError")
                {
                    IsCheck = true,
                    TestItemStatus = MetrologyBase.CalibrationRecordTestItemStatus.NotCalibration,
                };
                TestItemOfStability = new TestResultItemWithError("Stability")
                {
                    IsCheck = true,
                    TestItemStatus = MetrologyBase.CalibrationRecordTestItemStatus.NotCalibration,
                };
                TestItemOfUniformity = new TestResultItemWithError("Uniformity")
                {
                    IsCheck = true,
                    TestItemStatus = MetrologyBase.CalibrationRecordTestItemStatus.NotCalibration,
                };
            }
        }

        #region ITestDataItem 成员

        /// <summary>
        /// 内部项目是否都全部通过了检测。
        /// </summary>
        /// <returns>是否全部通过。</returns>
        public bool IsPassed()
        {
            // An unchecked item is marked NotCalibration and reports success whatever its inner
            // results say.
            if (!IsCheck)
            {
                TestItemStatus = MetrologyBase.CalibrationRecordTestItemStatus.NotCalibration;
                return true;
            }

            // All three inner statuses must be Pass. Pass, Pass, UnPass gives false and sets the
            // item to UnPass. An inner result still InCalibration also counts as not passed.
            var result = InnerTestItem.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.Pass);
            TestItemStatus = result ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
            return result;
        }

        #endregion
    }
}
