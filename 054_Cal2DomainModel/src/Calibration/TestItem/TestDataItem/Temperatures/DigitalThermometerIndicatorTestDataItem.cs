/*
 * Extends a temperature indicator test-data item with three more result items for the analog
 * output: reading error, hysteresis error and temperature difference. CalculateFinalError first
 * runs the base calculation. It stops there unless the UUT info reports the digital thermometer
 * output as enabled. Otherwise, for each analog item, it takes the set point whose value has the
 * largest magnitude and copies that set point's error, error string and tolerance into the item.
 * It then sets Pass or UnPass from the set points' pass flags and appends a localized line to the
 * shared builder for each failure. JudgeCalculateResult then folds all six items from
 * InnerTestItem into the item's own status.
 */
using System;
using System.Collections.ObjectModel;
using System.Text;
using System.Linq;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures
{
    /// <summary> 數顯式大尺寸指針型溫度錶檢驗數據項目 </summary>
    [Serializable]
    public class DigitalThermometerIndicatorTestDataItem : TemperatureIndicatorTestDataItemBase
    {
        #region Fields

        /// <summary> 類比輸出誤差檢測項目 </summary>
        private TestResultItemWithError _TestItemOfError_AnalogOutput;

        /// <summary> 類比輸出遲滯誤差檢測項目 </summary>
        private TestResultItemWithError _TestItemOfHysteresisError_AnalogOutput;

        /// <summary> 類比輸出溫度差檢測項目 </summary>
        private TestResultItemWithError _TestItemOfDataDifference_AnalogOutput;

        #endregion

        #region Properties

        /// <summary> 設定點數據類型 </summary>
        public override Type SetPointDataReflectionType
        {
            get
            {
                // The `as` casts in CalculateFinalError assume each set point is of this type; a
                // set point of any other type becomes null there and its property reads fail.
                return typeof(DigitalThermometerSetPointDataFinalResult);
            }
        }

        /// <summary>
        /// 計算檢查的內部子項目集合
        /// </summary>
        protected override ObservableCollection<TestResultItemBase> InnerTestItem
        {
            get
            {
                // A new collection is built on every read, so nothing is cached. The first three
                // items come from the base class and the last three are the analog output items.
                // JudgeCalculateResult counts only items listed here, so a new result item must be
                // added here to affect the overall status.
                return new ObservableCollection<TestResultItemBase>()
                {
                    this.TestItemOfReadingError,
                    this.TestItemOfHysteresisError,
                    this.TestItemOfDataDifference,
                    this.TestItemOfError_AnalogOutput,
                    this.TestItemOfHysteresisError_AnalogOutput,
                    this.TestItemOfDataDifference_AnalogOutput
                };
            }
        }

        /// <summary> 類比輸出誤差檢測項目 </summary>
        public TestResultItemWithError TestItemOfError_AnalogOutput
        {
            get { return _TestItemOfError_AnalogOutput; }
            set { SetPropertyValue(ref _TestItemOfError_AnalogOutput, value, () => this.TestItemOfError_AnalogOutput); }
        }

        /// <summary> 類比輸出遲滯誤差檢測項目 </summary>
        public TestResultItemWithError TestItemOfHysteresisError_AnalogOutput
        {
            get { return _TestItemOfHysteresisError_AnalogOutput; }
            set { SetPropertyValue(ref _TestItemOfHysteresisError_AnalogOutput, value, () => this.TestItemOfHysteresisError_AnalogOutput); }
        }

        /// <summary> 類比輸出溫度差檢測項目 </summary>
        public TestResultItemWithError TestItemOfDataDifference_AnalogOutput
        {
            get { return _TestItemOfDataDifference_AnalogOutput; }
            set { SetPropertyValue(ref _TestItemOfDataDifference_AnalogOutput, value, () => this.TestItemOfDataDifference_AnalogOutput); }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// 新增<see cref="DigitalThermometerIndicatorTestDataItem"/>物件
        /// </summary>
        /// <param name="testData"><see cref="DigitalThermometerTestData"/>物件</param>
        public DigitalThermometerIndicatorTestDataItem(TestDataBase testData)
            : base(testData)
        {

        }

        #endregion

        #region Methods

        /// <summary>
        /// 計算最終誤差
        /// </summary>
        /// <param name="noPassContentStringBuilder">檢驗結果的訊息</param>
        public override void CalculateFinalError(StringBuilder noPassContentStringBuilder)
        {
            // The base calculation runs first, so the three base items are updated even when the
            // analog output is disabled and the method returns early below.
            base.CalculateFinalError(noPassContentStringBuilder);

            // The `as` cast yields null when UUTInfo is not a DigitalThermometerInfo, and the next
            // line reads from it directly, so this item requires that UUT info type.
            var uutInfo = this.TestData.UUTInfo as DigitalThermometerInfo;
            // With the output disabled, the three analog items keep their previous values and
            // statuses, and JudgeCalculateResult still includes them.
            if (!uutInfo.IsDigitalThermometerOutputEnable) return;

            #region Reading Error for Analog Output
            //校正誤差
            var indicatorReadingError = this.SetPointDatas.OrderByDescending(t =>
                Math.Abs((t as DigitalThermometerSetPointDataFinalResult).MaxReadingError_AnalogOutput))
                .FirstOrDefault() as DigitalThermometerSetPointDataFinalResult;
            // FirstOrDefault is null only when SetPointDatas is empty; the Error, ErrorStr and
            // Tolerance of the analog item then keep their earlier values.
            if (indicatorReadingError != null)
            {
                // Ordering by absolute value keeps the sign of the chosen value: for errors 0.3,
                // -0.8 and 0.5, the -0.8 set point is chosen and Error becomes -0.8.
                this.TestItemOfError_AnalogOutput.Error = indicatorReadingError.MaxReadingError_AnalogOutput;
                this.TestItemOfError_AnalogOutput.ErrorStr = indicatorReadingError.MaxReadingErrorStr_AnalogOutput;
                this.TestItemOfError_AnalogOutput.Tolerance = indicatorReadingError.ToleranceOfMaxReadingError_AnalogOutput;
            }

            #region 計算狀態
            // The status starts as Pass and drops to UnPass unless every set point has a pass flag
            // that is both set and true. A null flag counts as a failure. With no set points, All
            // returns true and the item passes.
            this.TestItemOfError_AnalogOutput.TestItemStatus = CalibrationRecordTestItemStatus.Pass;
            if (this.SetPointDatas.All(
                    t => (t as DigitalThermometerSetPointDataFinalResult).IsReadingErrorPassed_AnalogOutput.HasValue
                        && (t as DigitalThermometerSetPointDataFinalResult).IsReadingErrorPassed_AnalogOutput.Value))
            {
            }
            else
            {
                this.TestItemOfError_AnalogOutput.TestItemStatus = CalibrationRecordTestItemStatus.UnPass;
                // The message is the analog output prefix plus the localized template, filled with
                // the chosen error string, the tolerance's binding string and the unit string of
                // the set point chosen for reading error.
                noPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_UUT_ANALOG_OUTPUT") +
                    string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INDICATEDATA_UNQUALIFIED_MSG"),
                        this.TestItemOfError_AnalogOutput.ErrorStr, this.TestItemOfError_AnalogOutput.Tolerance.BindingString, indicatorReadingError.MaxReadingErrorUnitStr_AnalogOutput));
            }

            #endregion

            #endregion

            #region Hysteresis Error for Analog Output
            //遲滯誤差
            if (this.TestItemOfHysteresisError_AnalogOutput.IsCheck)
            {
                // This uses the same largest-magnitude selection as the reading error, applied to
                // each set point's hysteresis error.
                var hysteresisError = this.SetPointDatas.OrderByDescending(t =>
                    Math.Abs((t as DigitalThermometerSetPointDataFinalResult).HysteresisError_AnalogOutput))
                        .FirstOrDefault() as DigitalThermometerSetPointDataFinalResult;
                if (hysteresisError != null)
                {
                    this.TestItemOfHysteresisError_AnalogOutput.Error = hysteresisError.HysteresisError_AnalogOutput;
                    this.TestItemOfHysteresisError_AnalogOutput.ErrorStr = hysteresisError.HysteresisErrorStr_AnalogOutput;
                    this.TestItemOfHysteresisError_AnalogOutput.Tolerance = hysteresisError.ToleranceOfHysteresisError_AnalogOutput;
                }

                #region 計算狀態
                // NotCalibration skips the pass or fail judgement, and the temperature-difference
                // check below is still evaluated on this path.
                if (this.TestItemOfHysteresisError_AnalogOutput.TestItemStatus != CalibrationRecordTestItemStatus.NotCalibration)
                {

                // Unlike the reading-error check, a set point marked IsExcludeDownTripPoint
                // satisfies the hysteresis check whatever its hysteresis pass flag holds.
                this.TestItemOfHysteresisError_AnalogOutput.TestItemStatus = CalibrationRecordTestItemStatus.Pass;

                if (this.SetPointDatas.All(t => (t as DigitalThermometerSetPointDataFinalResult).IsExcludeDownTripPoint ||
                    ((t as DigitalThermometerSetPointDataFinalResult).IsHysteresisErrorPassed_AnalogOutput.HasValue && (t as DigitalThermometerSetPointDataFinalResult).IsHysteresisErrorPassed_AnalogOutput.Value)))
                {
                }
                else
                {
                    this.TestItemOfHysteresisError_AnalogOutput.TestItemStatus = CalibrationRecordTestItemStatus.UnPass;
                    noPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_UUT_ANALOG_OUTPUT") +
                        string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_HYSTERESIS_UNQUALIFIED_MSG"),
                            this.TestItemOfHysteresisError_AnalogOutput.ErrorStr, this.TestItemOfHysteresisError_AnalogOutput.Tolerance.BindingString, indicatorReadingError.MaxReadingErrorUnitStr_AnalogOutput));
                }
                }

                #endregion
            }
            else
            {
                // An unchecked hysteresis item has its result cleared, so a value from an earlier
                // calculation does not stay on it.
                this.TestItemOfHysteresisError_AnalogOutput.ClearResult();
            }

            #endregion

            #region Temperature Difference for Analog Output
            //溫度差
            if (this.TestItemOfDataDifference_AnalogOutput.IsCheck)
            {
                // This uses the same largest-magnitude selection, applied to each set point's
                // analog output temperature difference.
                var differenceError = this.SetPointDatas.OrderByDescending(t =>
                    Math.Abs((t as DigitalThermometerSetPointDataFinalResult).Difference_AnalogOutput))
                        .FirstOrDefault() as DigitalThermometerSetPointDataFinalResult;
                if (differenceError != null)
                {
                    this.TestItemOfDataDifference_AnalogOutput.Error = differenceError.Difference_AnalogOutput;
                    this.TestItemOfDataDifference_AnalogOutput.ErrorStr = differenceError.DifferenceString_AnalogOutput;
                    this.TestItemOfDataDifference_AnalogOutput.Tolerance = differenceError.ToleranceOfDifference_AnalogOutput;
                }

                #region 計算狀態
                // This return leaves the whole method, not just this region. Nothing follows it
                // now, but code added after this region would be skipped whenever the difference
                // item is NotCalibration.
                if (this.TestItemOfDataDifference_AnalogOutput.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration) return;

                // The status is judged like the reading error: every set point needs a set, true
                // difference flag, and a null flag fails the item.
                this.TestItemOfDataDifference_AnalogOutput.TestItemStatus = CalibrationRecordTestItemStatus.Pass;

                if (this.SetPointDatas.All(t =>
                    (t as DigitalThermometerSetPointDataFinalResult).IsDifferencePassed_AnalogOutput.HasValue
                      && (t as DigitalThermometerSetPointDataFinalResult).IsDifferencePassed_AnalogOutput.Value))
                {
                }
                else
                {
                    this.TestItemOfDataDifference_AnalogOutput.TestItemStatus = CalibrationRecordTestItemStatus.UnPass;
                    noPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_UUT_ANALOG_OUTPUT") +
                        string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DIFFERENTIAL_UNQUALIFIED_MSG"),
                            this.TestItemOfDataDifference_AnalogOutput.ErrorStr, this.TestItemOfDataDifference_AnalogOutput.Tolerance.BindingString, indicatorReadingError.MaxReadingErrorUnitStr_AnalogOutput));
                }

                #endregion
            }
            else
            {
                // An unchecked difference item is cleared in the same way as the hysteresis item.
                this.TestItemOfDataDifference_AnalogOutput.ClearResult();
            }

            #endregion
        }

        /// <summary>
        /// 判断当前的计算状态
        /// </summary>
        protected override void JudgeCalculateResult()
        {
            // The overall status is Pass when every inner item is Pass or NotCalibration.
            // Otherwise InCalibration outranks UnPass: statuses Pass, UnPass, InCalibration give
            // InCalibration, while Pass, UnPass give UnPass.
            var judge = this.InnerTestItem.All(item => item.TestItemStatus == CalibrationRecordTestItemStatus.Pass ||
                item.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration);

            if (judge)
            {
                this.TestItemStatus = CalibrationRecordTestItemStatus.Pass;
            }
            else
            {
                if (this.InnerTestItem.Any(item => item.TestItemStatus == CalibrationRecordTestItemStatus.InCalibration))
                    this.TestItemStatus = CalibrationRecordTestItemStatus.InCalibration;
                else
                    this.TestItemStatus = CalibrationRecordTestItemStatus.UnPass;
            }
        }

        #endregion
    }
}
