/*
 * Summarizes per-set-point thermal-simulation results into two result items: the
 * thermal-simulation error and, when checked, the time constant. InnerTestItem exposes both items,
 * and CalculateFinalError fills each from the extreme set point. It then sets Pass or UnPass
 * according to whether every set point passed, and appends a localized message to the caller's
 * builder for each failure. CalculateFinalError reads both result properties directly, so both
 * must be assigned before it runs.
 */
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Accuracy;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Windows.Controls;

namespace Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures
{
    [Serializable]
    public abstract class TemperatureThermalSimulationTestDataItemBase : TestDataItemBase<TemperatureThermalSimulationSetPointDataBase>
    {
        #region Private Data

        private TestResultItemWithError _TestItemOfThermalSimulationError;
        private TestResultItemWithError _TestItemOfTimeConstant;

        #endregion

        #region Protected Members

        protected override TemperatureCalibrationItemType TemperatureCalibrationItemType
        {
            get { return TemperatureCalibrationItemType.ThermalSimulation; }
        }

        /// <summary>
        /// Builds a new collection on every get, so items added to the returned collection are not
        /// kept; it always holds the two current property values in this order.
        /// </summary>
        protected override ObservableCollection<TestResultItemBase> InnerTestItem
        {
            get
            {
                return new ObservableCollection<TestResultItemBase> 
                {
                    TestItemOfThermalSimulationError,TestItemOfTimeConstant
                };
            }
        }

        #endregion

        #region Public Members

        public TestResultItemWithError TestItemOfThermalSimulationError
        {
            get { return _TestItemOfThermalSimulationError; }
            set { SetPropertyValue(ref _TestItemOfThermalSimulationError, value, () => this.TestItemOfThermalSimulationError); }
        }

        public TestResultItemWithError TestItemOfTimeConstant
        {
            get { return _TestItemOfTimeConstant; }
            set { SetPropertyValue(ref _TestItemOfTimeConstant, value, () => this.TestItemOfTimeConstant); }
        }

        #endregion

        #region Constructors

        public TemperatureThermalSimulationTestDataItemBase(TestDataBase testData)
            : base(testData)
        {
        }

        #endregion

        #region Public Methods

        public override void CalculateFinalError(StringBuilder noPassContentStringBuilder)
        {
            // Takes the set point with the largest absolute error but keeps its sign, e.g. errors
            // 0.2, -0.5, 0.3 pick -0.5; ties keep the first in sequence. With no set points this
            // is null and the previous values stay.
            var temp = SetPointDatas.OrderByDescending(t => Math.Abs(t.MaxThermalSimulationError)).FirstOrDefault();
            if (temp != null)
            {
                TestItemOfThermalSimulationError.Error = temp.MaxThermalSimulationError;
                TestItemOfThermalSimulationError.ErrorStr = temp.MaxThermalSimulationErrorString;
                TestItemOfThermalSimulationError.Tolerance = temp.ToleranceOfMaxThermalSimulationError;
            }
            // A thermal-simulation item marked NotCalibration keeps that status and is not judged;
            // the time-constant block below still runs.
            if (this.TestItemOfThermalSimulationError.TestItemStatus != CalibrationRecordTestItemStatus.NotCalibration)
            {

            // All is true on an empty sequence, so with no set points the item ends as Pass.
            this.TestItemOfThermalSimulationError.TestItemStatus = CalibrationRecordTestItemStatus.Pass;
            if (!SetPointDatas.All(t => t.IsThermalSimulationErrorPassed == true))
            {
                this.TestItemOfThermalSimulationError.TestItemStatus = CalibrationRecordTestItemStatus.UnPass;
                // The message reports the worst set point's error text and tolerance together with
                // the set-point unit of the temperature test data.
                noPassContentStringBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_THERMAL_SIMULATION_UNQUALIFIED_MSG"), this.TestItemOfThermalSimulationError.ErrorStr, this.TestItemOfThermalSimulationError.Tolerance.BindingString, (this.TestData as TestData.Temperatures.TemperatureTestData).SetPointUnitString));
            }
            }

            if (TestItemOfTimeConstant.IsCheck == true)
            {
                // Here the smallest absolute ratio counts as the worst case, e.g. 0.8, -0.4, 0.6
                // pick -0.4.
                var temp2 = SetPointDatas.OrderBy(t => Math.Abs(t.MinAdditionalTemperatureRiseRatio)).FirstOrDefault();
                if (temp2 != null)
                {
                    TestItemOfTimeConstant.Error = temp2.MinAdditionalTemperatureRiseRatio;
                    TestItemOfTimeConstant.ErrorStr = temp2.MinAdditionalTemperatureRiseRatioString;
                    TestItemOfTimeConstant.Tolerance = new ToleranceValue();
                    // Wraps the set point's tolerance in a new ToleranceValue, so the Tolerance of
                    // the previous run is not reused.
                    TestItemOfTimeConstant.Tolerance.SetSingleToleranceValue(temp2.ToleranceOfAdditionalTemperatureRiseRatio, 3);
                }
                // Returning here leaves the status NotCalibration; it ends the whole method, which
                // has no later step to skip.
                if (this.TestItemOfTimeConstant.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration)
                    return;

                this.TestItemOfTimeConstant.TestItemStatus = CalibrationRecordTestItemStatus.Pass;
                // This branch needs at least one failing set point, so temp2 is non-null whenever
                // the message below reads it.
                if (!SetPointDatas.All(t => t.IsTimeConstantPassed == true))
                {
                    this.TestItemOfTimeConstant.TestItemStatus = CalibrationRecordTestItemStatus.UnPass;
                    // Unlike the thermal-simulation message, this uses the set point's own
                    // tolerance string rather than Tolerance.BindingString.
                    noPassContentStringBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TIME_CONSTANT_UNQUALIFIED_MSG"), this.TestItemOfTimeConstant.ErrorStr, temp2.ToleranceOfAdditionalTemperatureRiseRatioString));
                }
            }
        }

        #endregion
    }
}
