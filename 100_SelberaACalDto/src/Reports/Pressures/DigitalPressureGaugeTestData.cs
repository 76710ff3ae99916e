/*
 * Holds the stored results of a digital pressure gauge test. It keeps per-set-point results, a
 * state, tolerance and worst-case errors for the reading and hysteresis items, and digit counts
 * for reference, device and percent values. It follows the dial gauge layout without the
 * tapped-change, electric contact, resolution and accuracy level members, and adds a
 * string-returning rounding method. Rounding reads the digit properties at call time, so they must
 * be set first.
 */
namespace Selbera.ACal.Dto.Reports.Pressures
{
    using System;
    using Selbera.ACal.Dto.Base.Rounds;
    using System.Collections.Generic;
    using Selbera.ACal.Dto.Data;
    using Selbera.ACal.Dto.Reports.TestItem;
    using Selbera.ACal.Dto.Interfaces;
    using Selbera.ACal.Dto.Attributes;

    [TestDataModelLocator(TestDataModel.DigitalPressureGauge)]
    public class DigitalPressureGaugeTestData : TestDataBase, IRoundErrorPercent, IRoundRefValue, IRoundUUTValue
    {
        //压力仪器检定/校准设定点结果
        private List<DigitalPressureGaugeSetPointFinalResult> _PressureDataResult;

        /// <summary>
        /// Null until assigned, since the backing field has no initializer.
        /// </summary>
        public List<DigitalPressureGaugeSetPointFinalResult> PressureDataResult
        {
            get { return _PressureDataResult; }
            set { _PressureDataResult = value; }
        }

        /// <summary>
        /// Sets the inherited Type to the digital gauge model, so new records carry their model.
        /// </summary>
        public DigitalPressureGaugeTestData()
        {
            Type = TestDataModel.DigitalPressureGauge;
        }

        #region 示值误差/滞后误差
        //示值允许误差
        private TestItemState _TestItemOfReadingError = TestItemState.Testing;
        /// <summary>
        /// Starts as Testing, so the reading item counts as undecided until it is judged; the
        /// hysteresis item does the same.
        /// </summary>
        public TestItemState TestItemOfReadingError
        {
            get { return _TestItemOfReadingError; }
            set { _TestItemOfReadingError = value; }
        }

        //示值允许误差值
        private double? _ToleranceOfReading = null;
        /// <summary>
        /// Null until a tolerance is assigned; the maxima below follow the same rule.
        /// </summary>
        public double? ToleranceOfReading
        {
            get { return _ToleranceOfReading; }
            set { _ToleranceOfReading = value; }
        }

        //最大示值误差(MPa)
        private double? _MaxReadingError = null;
        public double? MaxReadingError
        {
            get { return _MaxReadingError; }
            set { _MaxReadingError = value; }
        }

        //最大示值误差(%FS)
        private double? _MaxReadingErrorPercent = null;
        public double? MaxReadingErrorPercent
        {
            get { return _MaxReadingErrorPercent; }
            set { _MaxReadingErrorPercent = value; }
        }

        //滞后误差允许误差
        private TestItemState _TestItemOfHysteresisError = TestItemState.Testing;
        public TestItemState TestItemOfHysteresisError
        {
            get { return _TestItemOfHysteresisError; }
            set { _TestItemOfHysteresisError = value; }
        }

        //滞后误差允许误差值
        private double? _ToleranceOfHysteresisError = null;
        public double? ToleranceOfHysteresisError
        {
            get { return _ToleranceOfHysteresisError; }
            set { _ToleranceOfHysteresisError = value; }
        }

        //最大滞后误差(MPa)
        private double? _MaxHysteresisError = null;
        public double? MaxHysteresisError
        {
            get { return _MaxHysteresisError; }
            set { _MaxHysteresisError = value; }
        }

        //最大滞后误差(%FS)
        private double? _MaxHysteresisErrorPercent = null;
        public double? MaxHysteresisErrorPercent
        {
            get { return _MaxHysteresisErrorPercent; }
            set { _MaxHysteresisErrorPercent = value; }
        }
        #endregion

        #region 压力值、误差小数位数
        //压力值 误差小数位数
        private int _RefDecimals = 0;
        public int RefDecimals
        {
            get { return _RefDecimals; }
            set { _RefDecimals = value; }
        }

        /// <summary>
        /// Passes RefDecimals, which is 0 until set, to DecimalDigitsRound.RoundDouble.
        /// </summary>
        public double RoundRefValue(double? d)
        {
            return DecimalDigitsRound.RoundDouble(d, RefDecimals);
        }

        private int _UUTDecimals = 0;
        public int UUTDecimals
        {
            get { return _UUTDecimals; }
            set { _UUTDecimals = value; }
        }

        /// <summary>
        /// Returns a double rounded with UUTDecimals through DecimalDigitsRound.RoundDouble; this
        /// is the member that IRoundUUTValue requires.
        /// </summary>
        public double RoundUUTValue(double? d)
        {
            return DecimalDigitsRound.RoundDouble(d, UUTDecimals);
        }

        /// <summary>
        /// String variant of RoundUUTValue. It uses the same UUTDecimals but goes through
        /// DecimalDigitsRound.Round45. It belongs to none of the interfaces listed on this class,
        /// so a caller needs the concrete type to reach it.
        /// </summary>
        public string Round45UUTValue(double? d)
        {
            return DecimalDigitsRound.Round45(d, UUTDecimals);
        }

        private int _ErrorPercentDecimals = 0;
        public int ErrorPercentDecimals
        {
            get { return _ErrorPercentDecimals; }
            set { _ErrorPercentDecimals = value; }
        }

        /// <summary>
        /// Passes ErrorPercentDecimals, kept apart from RefDecimals and UUTDecimals so percent
        /// errors carry their own digit count.
        /// </summary>
        public double RoundErrorPercent(double? d)
        {
            return DecimalDigitsRound.RoundDouble(d, ErrorPercentDecimals);
        }
        #endregion
    }

}
