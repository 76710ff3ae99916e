/*
 * Summarises an infrared body thermometer calibration. From the set points it takes the worst
 * reading error and the worst lab error, marks each as Pass or UnPass, and appends a localized
 * message for each failure to the caller's StringBuilder. The reading, hysteresis and
 * data-difference result items come from the base class. This type adds the lab-error item and
 * lists all four in InnerTestItem. The hysteresis and data-difference items are cleared at the
 * end, so after a run only the two error items carry results.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.MetrologyBase;

namespace Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures
{
    /// <summary>
    /// JJF1107-2003《红外人体表面测温仪校准规范》检定数据项
    /// </summary>
    [Serializable]
    public class JJF1107_2003_IndicatorTestDataItem : TemperatureIndicatorTestDataItemBase
    {
        #region [私有变量]
        /// <summary>
        /// 测量误差检定结果项
        /// </summary>
        private TestResultItemWithError _TestItemOfLabError;
        #endregion [私有变量]

        #region [实现抽象方法]
        /// <summary>
        /// 检定点类型化
        /// </summary>
        public override System.Type SetPointDataReflectionType
        {
            get
            {
                // The lab-error code below casts every set point to this same type, so the set
                // points are expected to be of it.
                return typeof(InfraredBodyThermometerSetPointDataFinalResult);
            }
        }
        #endregion [实现抽象方法]

        #region [公共属性]
        /// <summary>
        /// 测量误差检定结果项
        /// </summary>
        public TestResultItemWithError TestItemOfLabError
        {
            get { return _TestItemOfLabError; }
            set { this.SetPropertyValue(ref _TestItemOfLabError, value, () => TestItemOfLabError); }
        }

        /// <summary>
        /// 检定结果具体项
        /// </summary>
        protected override ObservableCollection<TestResultItemBase> InnerTestItem
        {
            get
            {
                // A new collection is built on each read, always in the order reading, hysteresis,
                // data difference, lab error.
                return new ObservableCollection<TestResultItemBase>()
                    {
                        //示值误差
                        this.TestItemOfReadingError,
                        //示值重复性误差
                        this.TestItemOfHysteresisError,
                        //一致性误差
                        this.TestItemOfDataDifference,
                        //测量误差
                        this.TestItemOfLabError
                    };
            }
        }
        #endregion [公共属性]

        #region [公共方法]
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="testData">检定数据项所属的检定数据</param>
        public JJF1107_2003_IndicatorTestDataItem(TestDataBase testData)
            : base(testData)
        {
        }

        /// <summary>
        /// 计算最终误差的实现
        /// 请根据不同的规程进行不同的实现
        /// </summary>
        /// <param name="noPassContentStringBuilder">计算失败内容</param>
        public override void CalculateFinalError(StringBuilder noPassContentStringBuilder)
        {
            //检定点的最大示值误差
            var setPointDataItemOfMaxReadingError = SetPointDatas.OrderByDescending(t => Math.Abs(t.MaxReadingError)).FirstOrDefault();

            // The point is chosen by absolute value but its signed error is copied: with errors
            // 0.2 and -0.3, the second point wins and -0.3 is stored. The result is null only when
            // there are no set points.
            if (setPointDataItemOfMaxReadingError != null)
            {
                TestItemOfReadingError.Error = setPointDataItemOfMaxReadingError.MaxReadingError;
                TestItemOfReadingError.ErrorStr = setPointDataItemOfMaxReadingError.MaxReadingErrorStr;
                TestItemOfReadingError.Tolerance = setPointDataItemOfMaxReadingError.ToleranceOfMaxReadingError;
            }

            // Pass is set first and then lowered to UnPass if any point failed.
            TestItemOfReadingError.TestItemStatus = CalibrationRecordTestItemStatus.Pass;

            //判断不合格项
            if (!this.SetPointDatas.All(t => t.IsReadingErrorPassed != null && t.IsReadingErrorPassed.Value))
            {
                // A point counts as failed when its flag is false or null: flags true, null, true
                // give UnPass. All returns true on an empty sequence, so with no set points this
                // branch, which reads the max point, is never reached.
                TestItemOfReadingError.TestItemStatus = CalibrationRecordTestItemStatus.UnPass;
                // The message takes three values: the worst error's display string, the
                // tolerance's BindingString and the worst point's unit string.
                noPassContentStringBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INDICATEDATA_UNQUALIFIED_MSG"), TestItemOfReadingError.ErrorStr, TestItemOfReadingError.Tolerance.BindingString, setPointDataItemOfMaxReadingError.MaxReadingErrorUnitStr));
            }


            //检定点的最大测量误差
            InfraredBodyThermometerSetPointDataFinalResult setPointDataItemOfMaxLabError = SetPointDatas.OrderByDescending(t => Math.Abs((t as InfraredBodyThermometerSetPointDataFinalResult).MaxLabError)).FirstOrDefault() as InfraredBodyThermometerSetPointDataFinalResult;
            // Each set point must be an InfraredBodyThermometerSetPointDataFinalResult, because
            // any other type makes the as cast give null and reading MaxLabError then throws.
            if (setPointDataItemOfMaxLabError != null)
            {
                TestItemOfLabError.Error = setPointDataItemOfMaxLabError.MaxLabError;
                TestItemOfLabError.ErrorStr = setPointDataItemOfMaxLabError.MaxLabErrorStr;
                // The lab error is compared against the same ToleranceOfMaxReadingError field that
                // the reading error uses.
                TestItemOfLabError.Tolerance = setPointDataItemOfMaxLabError.ToleranceOfMaxReadingError;
            }

            TestItemOfLabError.TestItemStatus = CalibrationRecordTestItemStatus.Pass;

            //判断不合格项
            if (!this.SetPointDatas.All(t => (t as InfraredBodyThermometerSetPointDataFinalResult).IsLabErrorPassed != null && (t as InfraredBodyThermometerSetPointDataFinalResult).IsLabErrorPassed.Value))
            {
                TestItemOfLabError.TestItemStatus = CalibrationRecordTestItemStatus.UnPass;
                // The unit comes from MaxReadingErrorUnitStr, so both messages show the
                // reading-error unit.
                noPassContentStringBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INDICATEDATA_LABERROR_UNQUALIFIED_MSG"), TestItemOfLabError.ErrorStr, TestItemOfLabError.Tolerance.BindingString, setPointDataItemOfMaxLabError.MaxReadingErrorUnitStr));
            }

            // These two items get no values from this standard, so any old results are cleared.
            TestItemOfHysteresisError.ClearResult();
            TestItemOfDataDifference.ClearResult();
        }

        #endregion [公共方法]
    }
}
