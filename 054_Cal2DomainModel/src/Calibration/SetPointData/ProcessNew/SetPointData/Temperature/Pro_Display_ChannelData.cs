/*
 * Holds the averaged readings, nominal EMF points and reading errors for one calibration set point
 * of a temperature display gauge, and turns the per-cycle data under it into a pass/fail verdict.
 * InitilizeProfile builds one Pro_Display_SingleCyclePointData per profile cycle and fills the
 * nominal EMF values. Calculate checks the data with ValidData, then either runs its own averaged
 * path (GetUUTAverageValue, AssignmentData, error and tolerance checks) or hands off to
 * CalculateISO, which works cycle by cycle. Each numeric result property has a companion string
 * that its setter refreshes, rounded to TestData's reference or UUT digit count. TestData, its
 * UUTInfo and its Profile are shared by every method and cast to the concrete types these
 * calculations need.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.MetrologyBase;

namespace Cal2.DomainModel.Calibration.SetPointData.ProcessNew.SetPointData.Temperature
{
    /// <summary>
    /// One set point's data for a temperature display gauge. SetPointDataList holds one
    /// single-cycle record per cycle, and the averaged and error properties here are derived from
    /// those records.
    /// </summary>
    [Serializable]
    public class Pro_Display_ChannelData : Pro_SetPointData_Base
    {
        #region 

        /// <summary>
        /// Zero-based channel index; ChannelNumber exposes it shifted by one, so index 0 is shown
        /// as channel 1.
        /// </summary>
        private int _ChannelIndex;

        /// <summary>
        /// Expected EMF at SetPoint, filled by SetNominalValue through the gauge's
        /// TemperatureToEMF. In Calculate it is the base that the averaged reference EMF readings
        /// are subtracted from.
        /// </summary>
        private double _NominalValue;

        /// <summary>
        /// Each double field below is paired with a string field of the same name plus Str. The
        /// string is written only by the double's setter, which rounds the value or leaves the
        /// string empty for NaN.
        /// </summary>
        private string _NominalValueStr;

        /// <summary>
        /// Rising and falling averages of the gauge readings over all cycles, set by
        /// GetUUTAverageValue and then replaced by their rounded shown values in AssignmentData.
        /// </summary>
        private double _AscUUTAverageValue;

        private string _AscUUTAverageValueStr;

        private double _DescUUTAverageValue;

        private string _DescUUTAverageValueStr;

        /// <summary>
        /// Rising and falling averages of the reference EMF readings taken at the zero-deviation
        /// point.
        /// </summary>
        private double _AscRefElectricAverageValue;

        private string _AscRefElectricAverageValueStr;

        private double _DescRefElectricAverageValue;

        private string _DescRefElectricAverageValueStr;

        /// <summary>
        /// Temperature errors of the averaged gauge reading on the rising and falling runs, set by
        /// Calculate.
        /// </summary>
        private double _AscUUTAverageValueReadingError;

        private string _AscUUTAverageValueReadingErrorStr;

        private double _DescUUTAverageValueReadingError;

        private string _DescUUTAverageValueReadingErrorStr;

        /// <summary>
        /// EMF differences between NominalValue and the averaged reference readings, rounded to
        /// ReferenceDecimalDigits before being converted to temperature.
        /// </summary>
        private double _AscRefElectricAverageValueReadingError;

        private string _AscRefElectricAverageValueReadingErrorStr;

        private double _DescRefElectricAverageValueReadingError;

        private string _DescRefElectricAverageValueReadingErrorStr;

        //测量不确定度

        private double _PositiveDeviationValue;

        /// <summary>
        /// Offsets in temperature added to SetPoint in SetNominalValue to get the two extra nominal
        /// EMF points. They must be set before SetNominalValue runs, or the default 0 makes both
        /// extra points equal NominalValue.
        /// </summary>
        private double _NegativeDeviationValue;

        private double _NegativeNominalValue;

        private string _NegativeNominalValueStr;

        private double _PositiveNominalValue;

        private string _PositiveNominalValueStr;

        /// <summary>
        /// Averages and errors at the deviation points; only the rising run uses the positive point
        /// and only the falling run uses the negative point.
        /// </summary>
        private double _AscRefElectricPositiveDeviationAverageValue;

        private string _AscRefElectricPositiveDeviationAverageValueStr;

        private double _DescRefElectricNegativeDeviationAverageValue;

        private string _DescRefElectricNegativeDeviationAverageValueStr;

        private double _AscUUTPositiveDeviationAverageValue;

        private string _AscUUTPositiveDeviationAverageValueStr;

        private double _DescUUTNegativeDeviationAverageValue;

        private string _DescUUTNegativeDeviationAverageValueStr;

        private double _AscRefElectricPositiveDeviationAverageValueReadingError;

        private string _AscRefElectricPositiveDeviationAverageValueReadingErrorStr;

        private double _DescRefElectricNegativeDeviationAverageValueReadingError;

        private string _DescRefElectricNegativeDeviationAverageValueReadingErrorStr;

        private double _AscUUTPositiveDeviationAverageValueReadingError;

        private string _AscUUTPositiveDeviationAverageValueReadingErrorStr;

        private double _DescUUTNegativeDeviationAverageValueReadingError;

        private string _DescUUTNegativeDeviationAverageValueReadingErrorStr;

        /// <summary>
        /// Overall verdict error for the set point: NaN when any input error is NaN, otherwise the
        /// GetAbsMaxValue result of the collected errors.
        /// </summary>
        private double _ReadingError;

        private string _ReadingErrorStr;
        #endregion

        #region 构造函数

        /// <summary>
        /// Leaves TestData unassigned here, so the numeric setters, which read TestData's digit
        /// counts, need TestData set before use.
        /// </summary>
        public Pro_Display_ChannelData()
        {
        }
        /// <summary>
        /// Builds a set point bound to its test data and calibration point; SetPointDataList starts
        /// empty until InitilizeProfile fills it.
        /// </summary>
        public Pro_Display_ChannelData(TestDataBase testData, CalibrationPointInfo calPoint)
			: base(testData, calPoint)
        {
            // The numeric setters and every calculation read TestData, so it has to be set before
            // any of them runs.
            TestData = testData;
            // An empty observable collection, so Calculate and ValidData see no cycles until
            // InitilizeProfile replaces it.
            SetPointDataList = new System.Collections.ObjectModel.ObservableCollection<Pro_SingleCyclePointData_Base>();
        }

        #endregion

        #region 属性列表
        /// <summary>
        /// 通道,从1开始
        /// </summary>
        public int ChannelNumber { get { return ChannelIndex + 1; } }
        /// <summary>
        /// 通道
        /// </summary>
        public int ChannelIndex
        {
            // Zero-based; ChannelNumber adds one to it.
            get { return _ChannelIndex; }
            // The lambda names the property passed to SetPropertyValue along with the field and
            // new value.
            set { SetPropertyValue(ref _ChannelIndex, value, () => ChannelIndex); }
        }
        /// <summary>
        /// Nominal EMF at SetPoint; its string uses ReferenceDecimalDigits because it is a
        /// reference-side value.
        /// </summary>
        public double NominalValue
        {
            get { return _NominalValue; }
            set
            {
                // The string is updated before the numeric field, so listeners to the string
                // change see the new text before the number changes. NaN clears the string instead
                // of formatting it.
                if (double.IsNaN(value))
                    NominalValueStr = string.Empty;
                else
                    NominalValueStr = Util.DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _NominalValue, value, () => NominalValue);
            }
        }
        /// <summary>
        /// Display text of NominalValue; AssignmentData does not parse this one back.
        /// </summary>
        public string NominalValueStr
        {
            get { return _NominalValueStr; }
            set { SetPropertyValue(ref _NominalValueStr, value, () => NominalValueStr); }
        }


        /// <summary>
        /// 上升 被检表  平均值
        /// </summary>
        public double AscUUTAverageValue
        {
            // Gauge-side averages and errors are formatted with UUTDecimalDigits; reference-side
            // values such as the EMF averages use ReferenceDecimalDigits.
            get { return _AscUUTAverageValue; }
            set
            {
                // GetUUTAverageValue sets this to 0 and then adds to it once per cycle, so the
                // string is reformatted on each partial sum before the final division.
                if (double.IsNaN(value))
                    AscUUTAverageValueStr = string.Empty;
                else
                    AscUUTAverageValueStr = Util.DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _AscUUTAverageValue, value, () => AscUUTAverageValue);
            }
        }

        /// <summary>
        /// 上升 被检表  平均值
        /// </summary>
        public string AscUUTAverageValueStr
        {
            // AssignmentData parses this text back into AscUUTAverageValue, so its content decides
            // the value Calculate uses.
            get { return _AscUUTAverageValueStr; }
            set { SetPropertyValue(ref _AscUUTAverageValueStr, value, () => AscUUTAverageValueStr); }
        }
        /// <summary>
        /// 下降 被检表  平均值
        /// </summary>
        public double DescUUTAverageValue
        {
            get { return _DescUUTAverageValue; }
            set
            {
                if (double.IsNaN(value))
                    DescUUTAverageValueStr = string.Empty;
                else
                    DescUUTAverageValueStr = Util.DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _DescUUTAverageValue, value, () => DescUUTAverageValue);
            }
        }
        /// <summary>
        /// 下降 被检表  平均值
        /// </summary>
        public string DescUUTAverageValueStr
        {
            get { return _DescUUTAverageValueStr; }
            set { SetPropertyValue(ref _DescUUTAverageValueStr, value, () => DescUUTAverageValueStr); }
        }
        /// <summary>
        /// 上升 计量标准  平均值
        /// </summary>
        public double AscRefElectricAverageValue
        {
            // Averaged reference EMF on the rising run; Calculate subtracts it from NominalValue.
            get { return _AscRefElectricAverageValue; }
            set
            {
                if (double.IsNaN(value))
                    AscRefElectricAverageValueStr = string.Empty;
                else
                    AscRefElectricAverageValueStr = Util.DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _AscRefElectricAverageValue, value, () => AscRefElectricAverageValue);
            }
        }
        /// <summary>
        /// 上升 计量标准  平均值
        /// </summary>
        public string AscRefElectricAverageValueStr
        {
            get { return _AscRefElectricAverageValueStr; }
            set { SetPropertyValue(ref _AscRefElectricAverageValueStr, value, () => AscRefElectricAverageValueStr); }
        }
        /// <summary>
        /// 下降 计量标准  平均值
        /// </summary>
        public double DescRefElectricAverageValue
        {
            get { return _DescRefElectricAverageValue; }
            set
            {
                if (double.IsNaN(value))
                    DescRefElectricAverageValueStr = string.Empty;
                else
                    DescRefElectricAverageValueStr = Util.DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _DescRefElectricAverageValue, value, () => DescRefElectricAverageValue);
            }
        }
        /// <summary>
        /// 下降 计量标准  平均值
        /// </summary>
        public string DescRefElectricAverageValueStr
        {
            get { return _DescRefElectricAverageValueStr; }
            set { SetPropertyValue(ref _DescRefElectricAverageValueStr, value, () => DescRefElectricAverageValueStr); }
        }
        /// <summary>
        /// 上升 被检表示值误差
        /// </summary>
        public double AscUUTAverageValueReadingError
        {
            // In the digital case this is the averaged reading minus the compensated set point;
            // otherwise it is the EMF error converted to temperature minus the compensation value.
            get { return _AscUUTAverageValueReadingError; }
            set
            {
                if (double.IsNaN(value))
                    AscUUTAverageValueReadingErrorStr = string.Empty;
                else
                    AscUUTAverageValueReadingErrorStr = Util.DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _AscUUTAverageValueReadingError, value, () => AscUUTAverageValueReadingError);
            }
        }
        /// <summary>
        /// 上升 被检表示值误差
        /// </summary>
        public string AscUUTAverageValueReadingErrorStr
        {
            get { return _AscUUTAverageValueReadingErrorStr; }
            set { SetPropertyValue(ref _AscUUTAverageValueReadingErrorStr, value, () => AscUUTAverageValueReadingErrorStr); }
        }
        /// <summary>
        /// 下降 被检表示值误差
        /// </summary>
        public double DescUUTAverageValueReadingError
        {
            get { return _DescUUTAverageValueReadingError; }
            set
            {
                if (double.IsNaN(value))
                    DescUUTAverageValueReadingErrorStr = string.Empty;
                else
                    DescUUTAverageValueReadingErrorStr = Util.DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _DescUUTAverageValueReadingError, value, () => DescUUTAverageValueReadingError);
            }
        }
        /// <summary>
        /// 下降 被检表示值误差
        /// </summary>
        public string DescUUTAverageValueReadingErrorStr
        {
            get { return _DescUUTAverageValueReadingErrorStr; }
            set { SetPropertyValue(ref _DescUUTAverageValueReadingErrorStr, value, () => DescUUTAverageValueReadingErrorStr); }
        }
        /// <summary>
        /// 上升 计量标准示值误差
        /// </summary>
        public double AscRefElectricAverageValueReadingError
        {
            // Set from a value already passed through RoundDouble45 at ReferenceDecimalDigits, so
            // the string and the number agree in digits.
            get { return _AscRefElectricAverageValueReadingError; }
            set
            {
                if (double.IsNaN(value))
                    AscRefElectricAverageValueReadingErrorStr = string.Empty;
                else
                    AscRefElectricAverageValueReadingErrorStr = Util.DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _AscRefElectricAverageValueReadingError, value, () => AscRefElectricAverageValueReadingError);
            }
        }
        /// <summary>
        /// 上升 计量标准示值误差
        /// </summary>
        public string AscRefElectricAverageValueReadingErrorStr
        {
            get { return _AscRefElectricAverageValueReadingErrorStr; }
            set { SetPropertyValue(ref _AscRefElectricAverageValueReadingErrorStr, value, () => AscRefElectricAverageValueReadingErrorStr); }
        }
        /// <summary>
        /// 下降 计量标准示值误差
        /// </summary>
        public double DescRefElectricAverageValueReadingError
        {
            get { return _DescRefElectricAverageValueReadingError; }
            set
            {
                if (double.IsNaN(value))
                    DescRefElectricAverageValueReadingErrorStr = string.Empty;
                else
                    DescRefElectricAverageValueReadingErrorStr = Util.DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _DescRefElectricAverageValueReadingError, value, () => DescRefElectricAverageValueReadingError);
            }
        }
        /// <summary>
        /// 下降 计量标准示值误差
        /// </summary>
        public string DescRefElectricAverageValueReadingErrorStr
        {
            get { return _DescRefElectricAverageValueReadingErrorStr; }
            set { SetPropertyValue(ref _DescRefElectricAverageValueReadingErrorStr, value, () => DescRefElectricAverageValueReadingErrorStr); }
        }

        #region 测量不确定度
        /// <summary>
        /// 正偏差值
        /// </summary>
        public double PositiveDeviationValue
        {
            // Plain stored values with no string companion; SetNominalValue reads them.
            get { return _PositiveDeviationValue; }
            set { SetPropertyValue(ref _PositiveDeviationValue, value, () => PositiveDeviationValue); }
        }
        /// <summary>
        /// 负偏差值
        /// </summary>
        public double NegativeDeviationValue
        {
            get { return _NegativeDeviationValue; }
            set { SetPropertyValue(ref _NegativeDeviationValue, value, () => NegativeDeviationValue); }
        }
        /// <summary>
        /// 负偏差输出点
        /// </summary>
        public double NegativeNominalValue
        {
            // EMF at SetPoint plus NegativeDeviationValue, filled by SetNominalValue.
            get { return _NegativeNominalValue; }
            set
            {
                if (double.IsNaN(value))
                    NegativeNominalValueStr = string.Empty;
                else
                    NegativeNominalValueStr = Util.DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _NegativeNominalValue, value, () => NegativeNominalValue);
            }
        }
        /// <summary>
        /// 负偏差输出点
        /// </summary>
        public string NegativeNominalValueStr
        {
            get { return _NegativeNominalValueStr; }
            set { SetPropertyValue(ref _NegativeNominalValueStr, value, () => NegativeNominalValueStr); }
        }
        /// <summary>
        /// 正偏差输出点
        /// </summary>
        public double PositiveNominalValue
        {
            // EMF at SetPoint plus PositiveDeviationValue, filled by SetNominalValue.
            get { return _PositiveNominalValue; }
            set
            {
                if (double.IsNaN(value))
                    PositiveNominalValueStr = string.Empty;
                else
                    PositiveNominalValueStr = Util.DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _PositiveNominalValue, value, () => PositiveNominalValue);
            }
        }
        /// <summary>
        /// 正偏差输出点
        /// </summary>
        public string PositiveNominalValueStr
        {
            get { return _PositiveNominalValueStr; }
            set { SetPropertyValue(ref _PositiveNominalValueStr, value, () => PositiveNominalValueStr); }
        }


        /// <summary>
        /// 上升 计量标准  正偏差 平均值
        /// </summary>
        public double AscRefElectricPositiveDeviationAverageValue
        {
            // Rising-run average of the reference EMF at the positive deviation point; Calculate
            // uses it only for deviation-simulation gauges.
            get { return _AscRefElectricPositiveDeviationAverageValue; }
            set
            {
                if (double.IsNaN(value))
                    AscRefElectricPositiveDeviationAverageValueStr = string.Empty;
                else
                    AscRefElectricPositiveDeviationAverageValueStr = Util.DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _AscRefElectricPositiveDeviationAverageValue, value, () => AscRefElectricPositiveDeviationAverageValue);
            }
        }
        /// <summary>
        /// 上升 计量标准  正偏差 平均值
        /// </summary>
        public string AscRefElectricPositiveDeviationAverageValueStr
        {
            get { return _AscRefElectricPositiveDeviationAverageValueStr; }
            set { SetPropertyValue(ref _AscRefElectricPositiveDeviationAverageValueStr, value, () => AscRefElectricPositiveDeviationAverageValueStr); }
        }
        /// <summary>
        /// 下降 计量标准  负偏差 平均值
        /// </summary>
        public double DescRefElectricNegativeDeviationAverageValue
        {
            get { return _DescRefElectricNegativeDeviationAverageValue; }
            set
            {
                if (double.IsNaN(value))
                    DescRefElectricNegativeDeviationAverageValueStr = string.Empty;
                else
                    DescRefElectricNegativeDeviationAverageValueStr = Util.DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _DescRefElectricNegativeDeviationAverageValue, value, () => DescRefElectricNegativeDeviationAverageValue);
            }
        }
        /// <summary>
        /// 下降 计量标准  负偏差 平均值
        /// </summary>
        public string DescRefElectricNegativeDeviationAverageValueStr
        {
            get { return _DescRefElectricNegativeDeviationAverageValueStr; }
            set { SetPropertyValue(ref _DescRefElectricNegativeDeviationAverageValueStr, value, () => DescRefElectricNegativeDeviationAverageValueStr); }
        }
        /// <summary>
        /// 上升 被检表  正偏差 平均值
        /// </summary>
        public double AscUUTPositiveDeviationAverageValue
        {
            // Gauge-reading averages at the deviation points; GetUUTAverageValue fills them for
            // every gauge type, but the errors in Calculate come from the reference EMF averages.
            get { return _AscUUTPositiveDeviationAverageValue; }
            set
            {
                if (double.IsNaN(value))
                    AscUUTPositiveDeviationAverageValueStr = string.Empty;
                else
                    AscUUTPositiveDeviationAverageValueStr = Util.DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _AscUUTPositiveDeviationAverageValue, value, () => AscUUTPositiveDeviationAverageValue);
            }
        }
        /// <summary>
        /// 上升 被检表  正偏差 平均值
        /// </summary>
        public string AscUUTPositiveDeviationAverageValueStr
        {
            get { return _AscUUTPositiveDeviationAverageValueStr; }
            set { SetPropertyValue(ref _AscUUTPositiveDeviationAverageValueStr, value, () => AscUUTPositiveDeviationAverageValueStr); }
        }
        /// <summary>
        /// 下降 被检表  负偏差 平均值
        /// </summary>
        public double DescUUTNegativeDeviationAverageValue
        {
            get { return _DescUUTNegativeDeviationAverageValue; }
            set
            {
                if (double.IsNaN(value))
                    DescUUTNegativeDeviationAverageValueStr = string.Empty;
                else
                    DescUUTNegativeDeviationAverageValueStr = Util.DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _DescUUTNegativeDeviationAverageValue, value, () => DescUUTNegativeDeviationAverageValue);
            }
        }
        /// <summary>
        /// 下降 被检表  负偏差 平均值
        /// </summary>
        public string DescUUTNegativeDeviationAverageValueStr
        {
            get { return _DescUUTNegativeDeviationAverageValueStr; }
            set { SetPropertyValue(ref _DescUUTNegativeDeviationAverageValueStr, value, () => DescUUTNegativeDeviationAverageValueStr); }
        }
        /// <summary>
        /// 上升 计量标准  正偏差 示值误差
        /// </summary>
        public double AscRefElectricPositiveDeviationAverageValueReadingError
        {
            // PositiveNominalValue minus the rising positive-deviation reference average, rounded
            // to ReferenceDecimalDigits.
            get { return _AscRefElectricPositiveDeviationAverageValueReadingError; }
            set
            {
                if (double.IsNaN(value))
                    AscRefElectricPositiveDeviationAverageValueReadingErrorStr = string.Empty;
                else
                    AscRefElectricPositiveDeviationAverageValueReadingErrorStr = Util.DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _AscRefElectricPositiveDeviationAverageValueReadingError, value, () => AscRefElectricPositiveDeviationAverageValueReadingError);
            }
        }
        /// <summary>
        /// 上升 计量标准  正偏差 示值误差
        /// </summary>
        public string AscRefElectricPositiveDeviationAverageValueReadingErrorStr
        {
            get { return _AscRefElectricPositiveDeviationAverageValueReadingErrorStr; }
            set { SetPropertyValue(ref _AscRefElectricPositiveDeviationAverageValueReadingErrorStr, value, () => AscRefElectricPositiveDeviationAverageValueReadingErrorStr); }
        }
        /// <summary>
        /// 下降 计量标准  负偏差 示值误差
        /// </summary>
        public double DescRefElectricNegativeDeviationAverageValueReadingError
        {
            get { return _DescRefElectricNegativeDeviationAverageValueReadingError; }
            set
            {
                if (double.IsNaN(value))
                    DescRefElectricNegativeDeviationAverageValueReadingErrorStr = string.Empty;
                else
                    DescRefElectricNegativeDeviationAverageValueReadingErrorStr = Util.DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _DescRefElectricNegativeDeviationAverageValueReadingError, value, () => DescRefElectricNegativeDeviationAverageValueReadingError);
            }
        }
        /// <summary>
        /// 下降 计量标准  负偏差 示值误差
        /// </summary>
        public string DescRefElectricNegativeDeviationAverageValueReadingErrorStr
        {
            get { return _DescRefElectricNegativeDeviationAverageValueReadingErrorStr; }
            set { SetPropertyValue(ref _DescRefElectricNegativeDeviationAverageValueReadingErrorStr, value, () => DescRefElectricNegativeDeviationAverageValueReadingErrorStr); }
        }
        /// <summary>
        /// 上升 被检表  正偏差 示值误差
        /// </summary>
        public double AscUUTPositiveDeviationAverageValueReadingError
        {
            // Converted to temperature from the matching EMF error, with the compensation value
            // subtracted, like the set-point errors.
            get { return _AscUUTPositiveDeviationAverageValueReadingError; }
            set
            {
                if (double.IsNaN(value))
                    AscUUTPositiveDeviationAverageValueReadingErrorStr = string.Empty;
                else
                    AscUUTPositiveDeviationAverageValueReadingErrorStr = Util.DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _AscUUTPositiveDeviationAverageValueReadingError, value, () => AscUUTPositiveDeviationAverageValueReadingError);
            }
        }
        /// <summary>
        /// 上升 被检表  正偏差 示值误差
        /// </summary>
        public string AscUUTPositiveDeviationAverageValueReadingErrorStr
        {
            get { return _AscUUTPositiveDeviationAverageValueReadingErrorStr; }
            set { SetPropertyValue(ref _AscUUTPositiveDeviationAverageValueReadingErrorStr, value, () => AscUUTPositiveDeviationAverageValueReadingErrorStr); }
        }
        /// <summary>
        /// 下降 被检表  负偏差 示值误差
        /// </summary>
        public double DescUUTNegativeDeviationAverageValueReadingError
        {
            get { return _DescUUTNegativeDeviationAverageValueReadingError; }
            set
            {
                if (double.IsNaN(value))
                    DescUUTNegativeDeviationAverageValueReadingErrorStr = string.Empty;
                else
                    DescUUTNegativeDeviationAverageValueReadingErrorStr = Util.DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _DescUUTNegativeDeviationAverageValueReadingError, value, () => DescUUTNegativeDeviationAverageValueReadingError);
            }
        }
        /// <summary>
        /// 下降 被检表  负偏差 示值误差
        /// </summary>
        public string DescUUTNegativeDeviationAverageValueReadingErrorStr
        {
            get { return _DescUUTNegativeDeviationAverageValueReadingErrorStr; }
            set { SetPropertyValue(ref _DescUUTNegativeDeviationAverageValueReadingErrorStr, value, () => DescUUTNegativeDeviationAverageValueReadingErrorStr); }
        }
        #endregion

        /// <summary>
        /// 读数误差
        /// </summary>
        public double ReadingError
        {
            // Formatted with UUTDecimalDigits since it is a temperature error of the gauge.
            get { return _ReadingError; }
            set
            {
                // A NaN verdict shows as an empty string.
                if (double.IsNaN(value))
                    ReadingErrorStr = string.Empty;
                else
                    ReadingErrorStr = Util.DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _ReadingError, value, () => ReadingError);
            }
        }
        /// <summary>
        /// 读数误差
        /// </summary>
        public string ReadingErrorStr
        {
            get { return _ReadingErrorStr; }
            set { SetPropertyValue(ref _ReadingErrorStr, value, () => ReadingErrorStr); }
        }
        #endregion

        #region 方法
        /// <summary>
        /// Returns true when none of the readings needed for this gauge type is NaN. Each list
        /// element is cast to Pro_Display_SingleCyclePointData by the foreach, so the list must
        /// hold only that type, as InitilizeProfile builds it.
        /// </summary>
        public override bool ValidData()
        {
            // Both gauge flags below are read from this cast; TestData.UUTInfo has to be a
            // Pro_TemperatureDisplayGaugeInfo.
            var uutinof = TestData.UUTInfo as Pro_TemperatureDisplayGaugeInfo;

            var datList = new List<double>();
            // Collects two readings per cycle (four for deviation-simulation gauges), rising and
            // falling, so one missing reading anywhere fails the whole set point.
            foreach (Pro_Display_SingleCyclePointData spData in SetPointDataList)
            {
                //若为电子温度表，校验被检表的数据
                if (uutinof.IsDigitalGauge)
                {
                    // Digital gauges are judged from their own readings, so only those must be
                    // present.
                    datList.Add(spData.AscUUTValue);
                    datList.Add(spData.DescUUTValue);
                }
                else//若为热电阻或热电偶，校验计量标准的数据
                {
                    // Resistance and thermocouple inputs are judged from the reference EMF at the
                    // set point.
                    datList.Add(spData.AscRefEMFZeroDeviationValue);
                    datList.Add(spData.DescRefEMFZeroDeviationValue);

                    if (uutinof.IsDeviationSimulationGauge)
                    {
                        // Only the positive point on the rising run and the negative point on the
                        // falling run are required, matching the pairs Calculate uses.
                        datList.Add(spData.AscRefEMFPositiveDeviationValue);
                        datList.Add(spData.DescRefEMFNegativeDeviationValue);
                    }
                }
            }
            return !PressureDataCalculator.ContainNaN(datList);
        }

        /// <summary>
        /// Rebuilds SetPointDataList from the profile's cycle count, and when isInitilizeRefValue
        /// is true seeds reference and average values with SetPoint. With no profile nothing
        /// changes.
        /// </summary>
        public override void InitilizeProfile(bool isInitilizeRefValue)
        {
            if (TestData.Profile == null)
                return;

            // The Cycles count comes from this cast, so the profile must be a
            // Pro_Display_CalibrationProfile.
            var profile = TestData.Profile as Pro_Display_CalibrationProfile;

            ObservableCollection<Pro_SingleCyclePointData_Base> tempList = new ObservableCollection<Pro_SingleCyclePointData_Base>();
            // For Cycles = 3 this makes records with CycleIndex 0, 1, 2 and SequenceNumber 1, 2,
            // 3; with 0 cycles the list ends up empty.
            for (int i = 0; i < profile.Cycles; i++)
            {
                Pro_Display_SingleCyclePointData spData = new Pro_Display_SingleCyclePointData(TestData, CalibrationPoint);
                spData.CycleIndex = i;
                spData.SequenceNumber = i + 1;
                if (isInitilizeRefValue)
                {
                    // Both runs of every cycle start with SetPoint as their reference value.
                    spData.AscRefValue = spData.DescRefValue = SetPoint;
                    UUTRefValue = SetPoint; //标准值
                }

                // Runs once per cycle with the same inputs, so the nominal values end the same as
                // after a single call; with 0 cycles it is not called.
                SetNominalValue();

                tempList.Add(spData);
            }
            // The new collection replaces the old one as a whole, so earlier cycle records and
            // their readings are dropped.
            SetPointDataList = tempList;
            if (isInitilizeRefValue)
            {
              
                // Seeds the average with SetPoint until GetUUTAverageValue computes it from
                // readings.
                UUTAverageValue = SetPoint;  //平均值
            }
        }

        /// <summary>
        /// Converts three temperatures to EMF through the gauge's TemperatureToEMF. With SetPoint
        /// 100, NegativeDeviationValue -2 and PositiveDeviationValue 2, the inputs are 100, 98 and
        /// 102.
        /// </summary>
        public void SetNominalValue()
        {
            var uutinof = TestData.UUTInfo as Pro_TemperatureDisplayGaugeInfo;

            NominalValue = uutinof.TemperatureToEMF(SetPoint);
            NegativeNominalValue = uutinof.TemperatureToEMF(SetPoint + NegativeDeviationValue);
            PositiveNominalValue = uutinof.TemperatureToEMF(SetPoint + PositiveDeviationValue);
        }
        /// <summary>
        /// Returns false only when ValidData fails; otherwise returns true and leaves the verdict
        /// in Passed, ReadingError and UUTValueError. Non-JJG test data goes to CalculateISO.
        /// </summary>
        public override bool Calculate()
        {
            if (!ValidData())
                return false;

            // TestData must be a Pro_TestDataBase for this flag; the mode decides between the
            // averaged path below and the per-cycle ISO path.
            if (!(TestData as Pro_TestDataBase).IsJJGMode)
                return CalculateISO();

            var tempUutInfo = TestData.UUTInfo as Pro_TemperatureDisplayGaugeInfo;

            // The order matters: averages are computed first, and AssignmentData then reads back
            // their rounded strings, so the errors below use the shown precision rather than the
            // raw means.
            GetUUTAverageValue();   //代入平均值
            AssignmentData();  //重新根据平均值代入数据

            var dataList = new List<double>();

            // Stays 0 unless the gauge is a thermocouple type and the profile is a
            // ProcessCalibrationProfile; then it is the compensation wire EMF converted to
            // temperature.
            double tempCompValue = 0; //用来修正不同AD的数值

            if (tempUutInfo.IsTCType && TestData.Profile != null && TestData.Profile is ProcessCalibrationProfile)
            {
                tempCompValue = tempUutInfo.EMFToTemperautre((TestData.Profile as ProcessCalibrationProfile).CompenstationWire);
            }

            // Digital gauges compare their averaged temperature reading straight to the set point
            // shifted by the compensation value.
            if (tempUutInfo.IsDigitalGauge) //若为数字温度表
            {
                // With SetPoint 100, tempCompValue 0.5 and AscUUTAverageValue 100.8, the rising
                // error is 100.8 - 100.5 = 0.3.
                AscUUTAverageValueReadingError = AscUUTAverageValue - (SetPoint + tempCompValue);
                DescUUTAverageValueReadingError = DescUUTAverageValue - (SetPoint + tempCompValue);
                UUTValueError = UUTAverageValue - (SetPoint + tempCompValue);
                // Only the combined error of the rising and falling average feeds the verdict
                // here; the separate rising and falling errors are display values.
                dataList.Add(UUTValueError);
            }
            else
            {
                // For resistance and thermocouple inputs the error is first found in EMF as
                // nominal minus measured, rounded to ReferenceDecimalDigits.
                AscRefElectricAverageValueReadingError = Util.DecimalDigitsRound.RoundDouble45(NominalValue - AscRefElectricAverageValue,
                    TestData.ReferenceDecimalDigits);
                DescRefElectricAverageValueReadingError = Util.DecimalDigitsRound.RoundDouble45(NominalValue - DescRefElectricAverageValue,
                    TestData.ReferenceDecimalDigits);

                // The rounded EMF error is then converted to temperature and the compensation
                // value removed, giving the values that go into the verdict.
                AscUUTAverageValueReadingError = tempUutInfo.EMFToTemperautre(AscRefElectricAverageValueReadingError) - tempCompValue;
                DescUUTAverageValueReadingError = tempUutInfo.EMFToTemperautre(DescRefElectricAverageValueReadingError) - tempCompValue;

                dataList.AddRange(new List<double>() { AscUUTAverageValueReadingError, DescUUTAverageValueReadingError });

                // Deviation-simulation gauges also add the rising positive-point and falling
                // negative-point errors to the verdict list.
                if (tempUutInfo.IsDeviationSimulationGauge)
                {
                    AscRefElectricPositiveDeviationAverageValueReadingError = Util.DecimalDigitsRound.RoundDouble45(PositiveNominalValue - AscRefElectricPositiveDeviationAverageValue,
                        TestData.ReferenceDecimalDigits);
                    DescRefElectricNegativeDeviationAverageValueReadingError = Util.DecimalDigitsRound.RoundDouble45(NegativeNominalValue - DescRefElectricNegativeDeviationAverageValue,
                        TestData.ReferenceDecimalDigits);

                    // These errors are converted from EMF and have tempCompValue subtracted,
                    // like the rising and falling set-point errors above.
                    AscUUTPositiveDeviationAverageValueReadingError = tempUutInfo.EMFToTemperautre(AscRefElectricPositiveDeviationAverageValueReadingError) - tempCompValue;
                    DescUUTNegativeDeviationAverageValueReadingError = tempUutInfo.EMFToTemperautre(DescRefElectricNegativeDeviationAverageValueReadingError) - tempCompValue;
                    dataList.AddRange(new List<double>() { AscUUTPositiveDeviationAverageValueReadingError, DescUUTNegativeDeviationAverageValueReadingError });
                }
            }
            // Any NaN error makes the whole set point fail with a NaN ReadingError, which shows as
            // an empty string.
            if (PressureDataCalculator.ContainNaN(dataList))
            {
                ReadingError = double.NaN;
                Passed = false;
            }
            else
            {
                // If GetAbsMaxValue yields -0.5 and ToleranceOfReading is 0.5, Math.Abs gives 0.5
                // and the point passes, since the limit itself is allowed.
                ReadingError = PressureDataCalculator.GetAbsMaxValue(dataList);
                Passed = Math.Abs(ReadingError)
                        <= (TestData as Pro_TestDataBase).ToleranceOfReading;
                //回程误差
                if ((TestData as Pro_JJF1664_2017_TestData).IsCheckHysteresisError)
                {
                    // Uses the largest HysteresisError already stored on the cycle records; this
                    // path does not compute them. The check runs only when TestData is a
                    // Pro_JJF1664_2017_TestData with IsCheckHysteresisError set.
                    UUTHysteresisError = SetPointDataList.Select(t => t.HysteresisError).Max();
                    // The hysteresis check can only turn Passed from true to false, never the
                    // other way.
                    Passed = Math.Abs(UUTHysteresisError) <=
                             (TestData as Pro_TestDataBase).ToleranceOfHysteresis ? Passed : false;
                }
            }
            return true;
        }

        /// <summary>  
        /// 计算平均值
        /// </summary>  
        public override void GetUUTAverageValue()
        {
            // Averages over every cycle record. With an empty list each sum stays 0 and 0/0 gives
            // NaN, so every average becomes NaN and its string empty.
            int pwCount = SetPointDataList.Count;

            // All eight averages are reset first because the loop adds into them through their
            // setters.
            AscUUTAverageValue = 0;
            DescUUTAverageValue = 0;
            AscRefElectricAverageValue = 0;
            DescRefElectricAverageValue = 0;
            AscUUTPositiveDeviationAverageValue = 0;
            DescUUTNegativeDeviationAverageValue = 0;
            AscRefElectricPositiveDeviationAverageValue = 0;
            DescRefElectricNegativeDeviationAverageValue = 0;

            for (int i = 0; i < pwCount; i++)
            {
                // Every record is cast to Pro_Display_SingleCyclePointData for the EMF and
                // deviation readings, so the list must hold only that type.
                AscUUTAverageValue += SetPointDataList[i].AscUUTValue;
                DescUUTAverageValue += SetPointDataList[i].DescUUTValue;

                AscRefElectricAverageValue += (SetPointDataList[i] as Pro_Display_SingleCyclePointData).AscRefEMFZeroDeviationValue;
                DescRefElectricAverageValue += (SetPointDataList[i] as Pro_Display_SingleCyclePointData).DescRefEMFZeroDeviationValue;

                AscUUTPositiveDeviationAverageValue += (SetPointDataList[i] as Pro_Display_SingleCyclePointData).AscUUTPositiveDeviationValue;
                DescUUTNegativeDeviationAverageValue += (SetPointDataList[i] as Pro_Display_SingleCyclePointData).DescUUTNegativeDeviationValue;

                AscRefElectricPositiveDeviationAverageValue += (SetPointDataList[i] as Pro_Display_SingleCyclePointData).AscRefEMFPositiveDeviationValue;
                DescRefElectricNegativeDeviationAverageValue += (SetPointDataList[i] as Pro_Display_SingleCyclePointData).DescRefEMFNegativeDeviationValue;
            }
            // Two cycles with rising readings 100.2 and 100.4 give 100.3 here.
            AscUUTAverageValue /= pwCount;

            DescUUTAverageValue /= pwCount;

            AscRefElectricAverageValue /= pwCount;

            DescRefElectricAverageValue /= pwCount;

            AscUUTPositiveDeviationAverageValue /= pwCount;

            DescUUTNegativeDeviationAverageValue /= pwCount;

            AscRefElectricPositiveDeviationAverageValue /= pwCount;

            DescRefElectricNegativeDeviationAverageValue /= pwCount;
            // Overall average of the rising and falling means: 100.3 and 100.2 give 100.25.
            UUTAverageValue = (AscUUTAverageValue + DescUUTAverageValue) / 2;//平均值(上升,下降平均值)

            // Set explicitly here since UUTAverageValue's setter is not shown to fill this string;
            // AssignmentData parses it back.
            UUTAverageValueStr = Util.DecimalDigitsRound.Round(UUTAverageValue, TestData.UUTDecimalDigits);
        }
        /// <summary>
        /// 重新根据平均值代入数据
        /// </summary>
        public override void AssignmentData()
        {
            // Replaces each average with the number parsed from its display string, rounded again,
            // so the later error math uses the shown value, not the raw mean. A string that does
            // not parse, such as the empty one left by NaN, keeps the current value.
            double realvalue = 0.0;
            //上升/下降 时，无需重新校正
            if (double.TryParse(AscUUTAverageValueStr, out realvalue))
            {
                AscUUTAverageValue = Util.DecimalDigitsRound.RoundDouble45(realvalue, TestData.UUTDecimalDigits);
            }
            if (double.TryParse(DescUUTAverageValueStr, out realvalue))
            {
                DescUUTAverageValue = Util.DecimalDigitsRound.RoundDouble45(realvalue, TestData.UUTDecimalDigits);
            }

            // This string is set by GetUUTAverageValue rather than by a setter in this class.
            if (double.TryParse(UUTAverageValueStr, out realvalue))
            {
                UUTAverageValue = Util.DecimalDigitsRound.RoundDouble45(realvalue, TestData.UUTDecimalDigits);
            }
            if (double.TryParse(AscRefElectricAverageValueStr, out realvalue))
            {
                AscRefElectricAverageValue = Util.DecimalDigitsRound.RoundDouble45(realvalue, TestData.ReferenceDecimalDigits);
            }
            if (double.TryParse(DescRefElectricAverageValueStr, out realvalue))
            {
                DescRefElectricAverageValue = Util.DecimalDigitsRound.RoundDouble45(realvalue, TestData.ReferenceDecimalDigits);
            }

            // The gauge deviation averages are rounded back at ReferenceDecimalDigits here, while
            // their strings are formatted with UUTDecimalDigits.
            if (double.TryParse(AscUUTPositiveDeviationAverageValueStr, out realvalue))
            {
                AscUUTPositiveDeviationAverageValue = Util.DecimalDigitsRound.RoundDouble45(realvalue, TestData.ReferenceDecimalDigits);
            }

            if (double.TryParse(DescUUTNegativeDeviationAverageValueStr, out realvalue))
            {
                DescUUTNegativeDeviationAverageValue = Util.DecimalDigitsRound.RoundDouble45(realvalue, TestData.ReferenceDecimalDigits);
            }
            if (double.TryParse(AscRefElectricPositiveDeviationAverageValueStr, out realvalue))
            {
                AscRefElectricPositiveDeviationAverageValue = Util.DecimalDigitsRound.RoundDouble45(realvalue, TestData.ReferenceDecimalDigits);
            }
            if (double.TryParse(DescRefElectricNegativeDeviationAverageValueStr, out realvalue))
            {
                DescRefElectricNegativeDeviationAverageValue = Util.DecimalDigitsRound.RoundDouble45(realvalue, TestData.ReferenceDecimalDigits);
            }
        }
        /// <summary>
        /// Computes errors per cycle and writes them onto each record, then sets the set point's
        /// verdict from all of them. Returns false when the data is not valid or UUTInfo is not a
        /// Pro_TemperatureDisplayGaugeInfo, otherwise true.
        /// </summary>
        public bool CalculateISO()
        {
            if (!ValidData())
                return false;

            var tempUutInfo = TestData.UUTInfo as Pro_TemperatureDisplayGaugeInfo;
            if (tempUutInfo == null) return false;

            // Span of the input signal range; it scales the percent errors below.
            double tempRange = Math.Abs(tempUutInfo.InputSignalURV - tempUutInfo.InputSignalLRV);

            double tempCompValue = 0; //用来修正不同AD的数值

            // Same compensation rule as in Calculate: only thermocouple types with a
            // ProcessCalibrationProfile get a nonzero value.
            if (tempUutInfo.IsTCType && TestData.Profile != null && TestData.Profile is ProcessCalibrationProfile)
            {
                tempCompValue = tempUutInfo.EMFToTemperautre((TestData.Profile as ProcessCalibrationProfile).CompenstationWire);
            }


            foreach (Pro_SingleCyclePointData_Base spData in SetPointDataList)
            {
                // Each cycle's rising error is its reading minus the compensated set point, with
                // no averaging.
                spData.AscReadingError = spData.AscUUTValue - (SetPoint + tempCompValue);

                spData.AscReadingErrorStr = Util.DecimalDigitsRound.Round(spData.AscReadingError,
                                                                TestData.UUTDecimalDigits);
                spData.DescReadingError = spData.DescUUTValue - (SetPoint + tempCompValue);
                spData.DescReadingErrorStr = Util.DecimalDigitsRound.Round(spData.DescReadingError,
                                                                TestData.UUTDecimalDigits);

                // Hysteresis per cycle is the absolute gap between the rising and falling errors:
                // 0.3 and -0.1 give 0.4.
                spData.HysteresisError = Math.Abs(spData.AscReadingError - spData.DescReadingError);
                spData.HysteresisErrorStr = Util.DecimalDigitsRound.Round(spData.HysteresisError,
                                                                TestData.UUTDecimalDigits);

                // With a zero span the percent fields are left as they were instead of dividing by
                // zero.
                if (tempRange != 0)
                {
                    // With URV 20 and LRV 4 the span is 16, so an error of 0.08 becomes 0.5
                    // percent.
                    spData.AscReadingErrorPercent = spData.AscReadingError/
                                                    Math.Abs(tempUutInfo.InputSignalURV - tempUutInfo.InputSignalLRV)*
                                                    100;

                    spData.DescReadingErrorPencent = spData.DescReadingError/
                                                    Math.Abs(tempUutInfo.InputSignalURV - tempUutInfo.InputSignalLRV)*
                                                    100;
                }
                var tempList = new List<double>()
                                    {
                                        spData.AscReadingError,
                                        spData.DescReadingError
                                    };
                // A cycle with a NaN error keeps whatever Passed value it had; only complete
                // cycles are judged.
                if (!PressureDataCalculator.ContainNaN(tempList))
                {
                    var maxValue = PressureDataCalculator.GetAbsMaxValue(tempList);
                    spData.Passed = Math.Abs(maxValue)
                                    <= (TestData as Pro_TestDataBase).ToleranceOfReading;

                    // The hysteresis limit can only turn a cycle from passed to failed.
                    spData.Passed = Math.Abs(spData.HysteresisError)
                                    <= (TestData as Pro_TestDataBase).ToleranceOfHysteresis ? spData.Passed : false;
                }
            }

            // Flattens the rising and falling error of every cycle into one list for the overall
            // verdict.
            var dataList = SetPointDataList?
                .SelectMany(spData => new List<double>() { spData.AscReadingError, spData.DescReadingError })
                .ToList();

            // One NaN error in any cycle fails the set point and clears ReadingError to NaN.
            if (PressureDataCalculator.ContainNaN(dataList))
            {
                ReadingError = double.NaN;
                Passed = false;
            }
            else
            {
                // The same value is stored as both UUTValueError and ReadingError.
                UUTValueError = ReadingError = PressureDataCalculator.GetAbsMaxValue(dataList);
                Passed = Math.Abs(ReadingError)
                         <= (TestData as Pro_TestDataBase).ToleranceOfReading;
                // Unlike Calculate, this path always applies the hysteresis limit, using the
                // largest per-cycle hysteresis computed above.
                UUTHysteresisError = SetPointDataList.Select(t => t.HysteresisError).Max();
                Passed = Math.Abs(UUTHysteresisError) <=
                              (TestData as Pro_TestDataBase).ToleranceOfHysteresis ? Passed : false;
            }
            return true;
        }
        #endregion
    }
}
