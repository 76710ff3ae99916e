/*
 * Holds the results of a current-to-pressure converter test under the IPConverterTestData model
 * key, which the locator attribute and the constructor share. Per-point results sit in
 * PressureDataResult. Summary fields cover reading error and hysteresis, each with a verdict, an
 * allowed value, a maximum and a percent maximum. Three rounding methods satisfy the rounding
 * interfaces by handing values to DecimalDigitsRound.RoundDouble with this instance's digit counts
 * for reference values, unit-under-test values and percent errors.
 */
using System.Collections.Generic;
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Base.Rounds;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Interfaces;

namespace Selbera.ACal.Dto.Reports.Pressures
{
    /// <summary>
    /// 电流/压力转换器测试数据
    /// </summary>
    [TestDataModelLocator(Data.TestDataModel.IPConverterTestData)]
    public class IPConverterTestData : TestDataBase, IRoundErrorPercent, IRoundRefValue, IRoundUUTValue
    {
        /// <summary>
        /// Sets the inherited Type to the same key named in the locator attribute.
        /// </summary>
        public IPConverterTestData()
        {
            Type = Data.TestDataModel.IPConverterTestData;
        }
        /// <summary>
        /// 压力有效测量点
        /// </summary>
        private List<IPConvertersSetPointFinalResult> _PressureDataResult;
        /// <summary>
        /// Null until assigned; nothing in this class creates the list.
        /// </summary>
        public List<IPConvertersSetPointFinalResult> PressureDataResult
        {
            get { return _PressureDataResult; }
            set { _PressureDataResult = value; }
        }

        /// <summary>
        /// 测试读数误差结论
        /// </summary>
        private TestItemState _TestItemOfReadingError = TestItemState.Testing;
        /// <summary>
        /// Both verdicts start as Testing, so they stay pending until a result is written.
        /// </summary>
        public TestItemState TestItemOfReadingError
        {
            get { return _TestItemOfReadingError; }
            set { _TestItemOfReadingError = value; }
        }

        /// <summary>
        /// 读数误差允许值
        /// </summary>
        private double? _ToleranceOfReading;
        /// <summary>
        /// The allowed value, the maximum and the percent maximum are separate null-initialised
        /// fields, and nothing here derives one from another.
        /// </summary>
        public double? ToleranceOfReading
        {
            get { return _ToleranceOfReading; }
            set { _ToleranceOfReading = value; }
        }
        /// <summary>
        /// 最大读数误差
        /// </summary>
        private double? _MaxReadingError;
        public double? MaxReadingError
        {
            get { return _MaxReadingError; }
            set { _MaxReadingError = value; }
        }
        /// <summary>
        /// 最大读数误差百分比数值
        /// </summary>
        private double? _MaxReadingErrorPercent;
        public double? MaxReadingErrorPercent
        {
            get { return _MaxReadingErrorPercent; }
            set { _MaxReadingErrorPercent = value; }
        }

        /// <summary>
        /// 测试回程误差结论
        /// </summary>
        private TestItemState _TestItemOfHysteresisError = TestItemState.Testing;
        public TestItemState TestItemOfHysteresisError
        {
            get { return _TestItemOfHysteresisError; }
            set { _TestItemOfHysteresisError = value; }
        }
        /// <summary>
        /// 回程误差允许值
        /// </summary>
        private double? _ToleranceOfHysteresisError;
        public double? ToleranceOfHysteresisError
        {
            get { return _ToleranceOfHysteresisError; }
            set { _ToleranceOfHysteresisError = value; }
        }
        /// <summary>
        /// 最大回程差
        /// </summary>
        private double? _MaxHysteresisError;
        public double? MaxHysteresisError
        {
            get { return _MaxHysteresisError; }
            set { _MaxHysteresisError = value; }
        }
        /// <summary>
        /// 最大回程差百分比数值
        /// </summary>
        private double? _MaxHysteresisErrorPercent;
        public double? MaxHysteresisErrorPercent
        {
            get { return _MaxHysteresisErrorPercent; }
            set { _MaxHysteresisErrorPercent = value; }
        }

        /// <summary>
        /// Each digit count defaults to 0 until set, and each rounding method reads its count at
        /// call time.
        /// </summary>
        public int RefDecimals
        {
            get;
            set;
        }
        public double RoundRefValue(double? d)
        {
            return DecimalDigitsRound.RoundDouble(d, RefDecimals);
        }

        public int UUTDecimals
        {
            get;
            set;
        }
        public double RoundUUTValue(double? d)
        {
            return DecimalDigitsRound.RoundDouble(d, UUTDecimals);
        }

        public int ErrorPercentDecimals
        {
            get;
            set;
        }
        public double RoundErrorPercent(double? d)
        {
            return DecimalDigitsRound.RoundDouble(d, ErrorPercentDecimals);
        }
    }
}
