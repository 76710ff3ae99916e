/*
 * Holds the stored results of a pressure transmitter test. It keeps per-set-point results, a
 * state, tolerance and worst-case errors for the reading and hysteresis items, and separate digit
 * counts for reference, device and percent values. It is also the base of
 * TransmitterPressureTestData_JJG882_2019, which adds more check items and a static pressure
 * calculation. The Round methods read the digit counts when called, so the counts must be set
 * first.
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

    [TestDataModelLocator(TestDataModel.PressureTransmitter)]
    public class TransmitterPressureTestData : TestDataBase, IRoundUUTValue, IRoundErrorPercent, IRoundRefValue
    {
        //压力仪器检定/校准设定点结果
        private List<TransmitterPressureGaugeSetPointResult> _PressureDataResult;
        /// <summary>
        /// Null until assigned, since the backing field has no initializer.
        /// </summary>
        public List<TransmitterPressureGaugeSetPointResult> PressureDataResult
        {
            get { return _PressureDataResult; }
            set { _PressureDataResult = value; }
        }

        /// <summary>
        /// Sets Type to the transmitter model; a subclass constructor runs after this one and can
        /// overwrite it, as the JJG882 subclass does.
        /// </summary>
        public TransmitterPressureTestData()
        {
            Type = TestDataModel.PressureTransmitter;
        }
        #region 示值误差/滞后误差
        //示值允许误差
        private TestItemState _TestItemOfReadingError = TestItemState.Testing;
        /// <summary>
        /// Starts as Testing until the item is judged; the hysteresis item does the same.
        /// </summary>
        public TestItemState TestItemOfReadingError
        {
            get { return _TestItemOfReadingError; }
            set { _TestItemOfReadingError = value; }
        }

        //示值允许误差值
        private double? _ToleranceOfReading = null;
        /// <summary>
        /// Null until a tolerance is assigned; the maxima below also start as null.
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
        /// <summary>
        /// Percent-of-full-scale form of MaxReadingError, stored beside the MPa value.
        /// </summary>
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

        //滞后允许误差值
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
        /// Rounds with UUTDecimals, independent of RefDecimals. For example, with RefDecimals 4 and
        /// UUTDecimals 3, the two values of one point are rounded with 4 and 3 as digit counts.
        /// </summary>
        public double RoundUUTValue(double? d)
        {
            return DecimalDigitsRound.RoundDouble(d, UUTDecimals);
        }

        private int _ErrorPercentDecimals = 0;
        public int ErrorPercentDecimals
        {
            get { return _ErrorPercentDecimals; }
            set { _ErrorPercentDecimals = value; }
        }

        /// <summary>
        /// Passes ErrorPercentDecimals, the digit count reserved for percent values.
        /// </summary>
        public double RoundErrorPercent(double? d)
        {
            return DecimalDigitsRound.RoundDouble(d, ErrorPercentDecimals);
        }
        #endregion
    }
}
