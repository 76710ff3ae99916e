/*
 * Records a temperature transmitter calibration: a list of per-set-point transmitter results, and
 * tolerances with worst values for both reading error and display-reading error. It also holds
 * four insulation resistance limit and value pairs, plus states for appearance, insulation
 * resistance and insulation strength. It computes nothing: states, maxima and tolerances are
 * assigned by callers, and the record-level maxima are not kept in sync with the list. Reference,
 * UUT and percent values are rounded using three decimal counts stored on the instance.
 */
using System.Collections.Generic;
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Base.Rounds;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Interfaces;

namespace Selbera.ACal.Dto.Reports.Process.Temperature
{
    /// <summary>
    /// 温度变送器校准记录
    /// </summary>
    [TestDataModelLocator(TestDataModel.ProcessTemperatureTransmitter)]
    public class TemperatureTransmitterTestData : TestDataBase, IRoundErrorPercent, IRoundRefValue, IRoundUUTValue
    {
        #region Fields

        /// <summary>
        /// SourceDataResult starts null. Each of its elements holds its own UUTDisplayAverageValue
        /// and UUTDisplayValueError, separate from the record-level display fields here.
        /// </summary>
        private List<TempTransmitterSetPointResult> _SourceDataResult;
        private TestItemState _TestItemOfAppearanceCheck = TestItemState.Pass;
        /// <summary>
        /// Reading error starts at Testing, while appearance, insulation resistance and insulation
        /// strength start at Pass.
        /// </summary>
        private TestItemState _TestItemOfReadingError = TestItemState.Testing;
        private double? _ToleranceOfReading;
        private double? _MaxReadingError;

        /// <summary>
        /// The display-reading tolerance and maximum form a second error check beside the
        /// reading-error pair.
        /// </summary>
        private double? _ToleranceOfDisplayReading;
        /// <summary>
        /// MaxDisplayReadingError starts as NaN rather than null, so HasValue is true on a new
        /// record even though no number has been measured. Every ordered comparison with NaN is
        /// false; for example, NaN &lt;= 0.5 and NaN &gt; 0.5 both evaluate to false.
        /// </summary>
        private double? _MaxDisplayReadingError = double.NaN;

        private TestItemState _TestItemOfInsulationResistance = TestItemState.Pass;
        /// <summary>
        /// The four limit and value pairs start with limits of 20, 50, 50 and 20 and a value of 500
        /// each. All four share a single TestItemOfInsulationResistance state, which is not
        /// recomputed when any of them changes.
        /// </summary>
        private double? _FirstInsulationResistanceLimitValue = 20;
        private double? _FirstInsulationResistanceValue = 500;
        private double? _SecondInsulationResistanceLimitValue = 50;
        private double? _SecondInsulationResistanceValue = 500;
        private double? _ThirdInsulationResistanceLimitValue = 50;
        private double? _ThirdInsulationResistanceValue = 500;
        private double? _FourthInsulationResistanceLimitValue = 20;
        private double? _FourthInsulationResistanceValue = 500;
        private TestItemState _TestItemOfInsulationStrength = TestItemState.Pass;

        #endregion

        /// <summary>
        /// The constructor overwrites the base Type value with the transmitter model named on the
        /// class attribute.
        /// </summary>
        public TemperatureTransmitterTestData()
        {
            // Keep this in step with the TestDataModelLocator attribute, which names the same
            // model.
            Type = TestDataModel.ProcessTemperatureTransmitter;
        }

        #region Properties

        /// <summary>
        /// Assigning this list does not update MaxReadingError or MaxDisplayReadingError; those
        /// record-level fields stay as they were.
        /// </summary>
        public List<TempTransmitterSetPointResult> SourceDataResult
        {
            get { return _SourceDataResult; }
            set { _SourceDataResult = value; }
        }

        /// <summary>
        /// 外观和初步检查的测试项结果
        /// </summary>
        public TestItemState TestItemOfAppearanceCheck
        {
            get { return _TestItemOfAppearanceCheck; }
            set { _TestItemOfAppearanceCheck = value; }
        }

        /// <summary>
        /// 在各测量点的示值误差的测试项结果
        /// </summary>
        public TestItemState TestItemOfReadingError
        {
            get { return _TestItemOfReadingError; }
            set { _TestItemOfReadingError = value; }
        }

        /// <summary>
        /// 示值误差的允许的误差范围(±)多个以竖线分隔
        /// </summary>
        public double? ToleranceOfReading
        {
            get { return _ToleranceOfReading; }
            set { _ToleranceOfReading = value; }
        }

        /// <summary>
        /// 该仪表的最大示值误差(±)
        /// </summary>
        public double? MaxReadingError
        {
            get { return _MaxReadingError; }
            set { _MaxReadingError = value; }
        }

        /// <summary>
        /// 仪表显示值误差的允许的误差范围(±)多个以竖线分隔
        /// </summary>
        public double? ToleranceOfDisplayReading
        {
            get { return _ToleranceOfDisplayReading; }
            set { _ToleranceOfDisplayReading = value; }
        }

        /// <summary>
        /// 该仪表的最大显示值误差(±)
        /// </summary>
        public double? MaxDisplayReadingError
        {
            get { return _MaxDisplayReadingError; }
            set { _MaxDisplayReadingError = value; }
        }

        /// <summary>
        /// 外壳和输入接线端子 输出接线端子 辅助接线端子 以及外壳和接地端之间的绝缘电阻的测试项结果
        /// </summary>
        public TestItemState TestItemOfInsulationResistance
        {
            get { return _TestItemOfInsulationResistance; }
            set { _TestItemOfInsulationResistance = value; }
        }

        /// <summary>
        /// 外壳和输入接线端子以及外壳和接地端之间的绝缘电阻限制值
        /// </summary>
        public double? FirstInsulationResistanceLimitValue
        {
            get { return _FirstInsulationResistanceLimitValue; }
            set { _FirstInsulationResistanceLimitValue = value; }
        }

        /// <summary>
        /// 外壳和输入接线端子以及外壳和接地端之间的绝缘电阻值
        /// </summary>
        public double? FirstInsulationResistanceValue
        {
            get { return _FirstInsulationResistanceValue; }
            set { _FirstInsulationResistanceValue = value; }
        }

        /// <summary>
        /// 外壳和输出接线端子以及外壳和接地端之间的绝缘电阻限制值
        /// </summary>
        public double? SecondInsulationResistanceLimitValue
        {
            get { return _SecondInsulationResistanceLimitValue; }
            set { _SecondInsulationResistanceLimitValue = value; }
        }

        /// <summary>
        /// 外壳和输出接线端子以及外壳和接地端之间的绝缘电阻值
        /// </summary>
        public double? SecondInsulationResistanceValue
        {
            get { return _SecondInsulationResistanceValue; }
            set { _SecondInsulationResistanceValue = value; }
        }

        /// <summary>
        /// 外壳和辅助接线端子以及外壳和接地端之间的绝缘电阻限制值
        /// </summary>
        public double? ThirdInsulationResistanceLimitValue
        {
            get { return _ThirdInsulationResistanceLimitValue; }
            set { _ThirdInsulationResistanceLimitValue = value; }
        }

        /// <summary>
        /// 外壳和辅助接线端子以及外壳和接地端之间的绝缘电阻值
        /// </summary>
        public double? ThirdInsulationResistanceValue
        {
            get { return _ThirdInsulationResistanceValue; }
            set { _ThirdInsulationResistanceValue = value; }
        }

        /// <summary>
        /// 输入接线端子和接地端,输出接线端子和接地端之间的绝缘电阻限制值
        /// </summary>
        public double? FourthInsulationResistanceLimitValue
        {
            get { return _FourthInsulationResistanceLimitValue; }
            set { _FourthInsulationResistanceLimitValue = value; }
        }

        /// <summary>
        /// 输入接线端子和接地端,输出接线端子和接地端之间的绝缘电阻值
        /// </summary>
        public double? FourthInsulationResistanceValue
        {
            get { return _FourthInsulationResistanceValue; }
            set { _FourthInsulationResistanceValue = value; }
        }

        /// <summary>
        /// 外壳和输入接线端子 输出接线端子 辅助接线端子 以及外壳和接地端之间的绝缘强度的测试项结果
        /// </summary>
        public TestItemState TestItemOfInsulationStrength
        {
            get { return _TestItemOfInsulationStrength; }
            set { _TestItemOfInsulationStrength = value; }
        }

        #endregion

        /// <summary>
        /// RefDecimals, UUTDecimals and ErrorPercentDecimals are separate auto-properties
        /// defaulting to 0, so each rounding method rounds to 0 decimals until its count is set.
        /// </summary>
        public int RefDecimals { get; set; }
        /// <summary>
        /// Passes d and RefDecimals to RoundDouble. The result is a plain double, so a null input
        /// cannot come back as null.
        /// </summary>
        public double RoundRefValue(double? d)
        {
            return d.RoundDouble(RefDecimals);
        }

        public int UUTDecimals { get; set; }
        /// <summary>
        /// Same as RoundRefValue but with UUTDecimals. For example, RefDecimals 3 and UUTDecimals 2
        /// give the reference and UUT readings different precision.
        /// </summary>
        public double RoundUUTValue(double? d)
        {
            return d.RoundDouble(UUTDecimals);
        }

        public int ErrorPercentDecimals { get; set; }
        /// <summary>
        /// Percent values use only ErrorPercentDecimals, independent of the value precisions above.
        /// </summary>
        public double RoundErrorPercent(double? d)
        {
            return d.RoundDouble(ErrorPercentDecimals);
        }
    }
}
