/*
 * Works out the switch-repeatability result of a digital thermometer switch calibration, on top of
 * the set-point-error and differential-gap results that the base class computes.
 * CalculateFinalError runs the base calculation first. It then takes the worst repeatability error
 * from the set points and marks the item passed or failed, writing a reason line into the shared
 * StringBuilder when it fails. The set points are read as DigitalThermometerSwitchSetPointData,
 * the type this item reports through SetPointDataReflectionType.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using System.ComponentModel.Composition;

namespace Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures
{
   [Serializable]
   public class DigitalThermometerSwitchTestDataItem: TemperatureSwitchTestDataItemBase
    {
        #region==================== Constructor =====================

        public DigitalThermometerSwitchTestDataItem(TestDataBase testData)
            : base(testData)
        {
        }

        #endregion================= Constructor =====================

        public override Type SetPointDataReflectionType
        {
            get { return typeof(DigitalThermometerSwitchSetPointData); }
        }

        /// <summary>
        /// A new collection is built on each read, so adding to or removing from the returned
        /// collection does not change which result items this class holds; the repeatability item
        /// sits beside the two items inherited from the base.
        /// </summary>
        protected override ObservableCollection<TestResultItemBase> InnerTestItem
        {
            get
            {
                return new ObservableCollection<TestResultItemBase> { TestItemOfSetPointError, TestItemOfDifferentialGap,
                    TestItemOfSwitchRepeatabilityError};
            }
        }

        public TestResultItemWithError TestItemOfSwitchRepeatabilityError
        {
            get { return _TestItemOfSwitchRepeatabilityError; }
            set
            {
                SetPropertyValue(ref _TestItemOfSwitchRepeatabilityError, value, () => this.TestItemOfSwitchRepeatabilityError);
            }
        }
        /// <summary>
        /// Created with the instance so CalculateFinalError can read IsCheck without a null check,
        /// unless the setter is later given null.
        /// </summary>
        private TestResultItemWithError _TestItemOfSwitchRepeatabilityError = new TestResultItemWithError();

        #region==============Calculate=========================

        public override void CalculateFinalError(StringBuilder noPassContentStringBuilder)
        {
            base.CalculateFinalError(noPassContentStringBuilder);

            if (TestItemOfSwitchRepeatabilityError.IsCheck)
            {
                // Picks the set point with the largest absolute repeatability error and keeps its
                // sign: errors of -0.3 and 0.2 select -0.3. With no set points FirstOrDefault
                // gives null and the stored values are left as they were.
                var digitalThermometerSwitchSetPointData = SetPointDatas.OrderByDescending(t => Math.Abs((t as DigitalThermometerSwitchSetPointData)
                .RepeatabilityError)).FirstOrDefault() as DigitalThermometerSwitchSetPointData;
                if (digitalThermometerSwitchSetPointData != null)
                {
                    TestItemOfSwitchRepeatabilityError.Error = digitalThermometerSwitchSetPointData.RepeatabilityError;
                    TestItemOfSwitchRepeatabilityError.ErrorStr = digitalThermometerSwitchSetPointData.RepeatabilityErrorString;
                    TestItemOfSwitchRepeatabilityError.Tolerance = digitalThermometerSwitchSetPointData
                        .ToleranceOfRepeatabilityError;
                }
                // Error values are copied before this check, so an item marked NotCalibration
                // still shows the worst error but keeps its status.
                if (TestItemOfSwitchRepeatabilityError.TestItemStatus == MetrologyBase.CalibrationRecordTestItemStatus.NotCalibration)
                    return;
                TestItemOfSwitchRepeatabilityError.TestItemStatus = MetrologyBase.CalibrationRecordTestItemStatus.Pass;

                // Every set point must report a passed repeatability; with an empty set-point list
                // All returns true and the item stays Pass. The reason line puts the unit after
                // both the error string and the tolerance.
                if (!SetPointDatas.All(t => (t as DigitalThermometerSwitchSetPointData).IsRepeatabilityErrorPassed == true))
                {
                    TestItemOfSwitchRepeatabilityError.TestItemStatus = MetrologyBase.CalibrationRecordTestItemStatus.UnPass;
                    noPassContentStringBuilder.AppendLine(
                     string.Format("切换重复性：不合格，切换重复性：{0}{2}，切换重复性允差：{1}{2}",
                     TestItemOfSwitchRepeatabilityError.ErrorStr,
                         TestItemOfSwitchRepeatabilityError.Tolerance.BindingString,
                         (TestData as Cal2.DomainModel.Calibration.TestData.Temperatures.TemperatureTestData).SetPointUnitString));
                }
            }
            else
            {
                TestItemOfSwitchRepeatabilityError.ClearResult();
            }
        }

        #endregion==========Calculate==============================
    }
}
