/*
 * Stores one set point's rising and falling data for a single cycle: reference temperatures with
 * EMF equivalents, UUT readings, image file ids, and basic, percent and hysteresis errors. Each
 * numeric value is paired with rounded text for UI binding. Setters cascade into their text twins
 * using digit counts from TestData, so TestData must be assigned before the first setter runs,
 * including after the parameterless constructor. The error properties are only stored here, and
 * ValidData checks only that both UUT readings exist.
 */
using System;
using System.Linq.Expressions;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.Util;


namespace Cal2.DomainModel.Calibration.SetPointData
{
    [Serializable]
    public class Pro_SingleCyclePointData_Base : SetPointDataBase
    {
        public Pro_SingleCyclePointData_Base(TestDataBase testData, CalibrationPointInfo calPoint)
            : base(testData, calPoint)
        {

        }

        /// <summary>
        /// Runs the base's parameterless constructor and sets only TestData, without passing a
        /// calibration point.
        /// </summary>
        public Pro_SingleCyclePointData_Base(TestDataBase testData)
        {
            this.TestData = testData;
        }

        /// <summary>
        /// Leaves TestData unset; any numeric setter that reads digit counts needs it assigned
        /// first.
        /// </summary>
        public Pro_SingleCyclePointData_Base()
        {
        }

        #region 基准标准器的值
        /// <summary>
        /// 上升基准标准器的值
        /// </summary>
        private double _AscRefValue;
        /// <summary>
        /// Writes the temperature text first. Then, only when UUTInfo is a
        /// Pro_TemperatureGaugeInfoBase, it goes through the AscRefEMFValue setter so the EMF text
        /// is rounded as well; other UUT types leave the EMF value as it was.
        /// </summary>
        public double AscRefValue
        {
            get { return _AscRefValue; }
            set
            {
                SetPropertyValue(ref _AscRefValue, value, "AscRefValue");
                // NaN blanks the temperature text, yet the NaN still goes through TemperatureToEMF
                // when the UUT is a temperature gauge.
                if (double.IsNaN(value)) AscRefValueStr = ""; else AscRefValueStr = Cal2.Util.DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);

                Pro_TemperatureGaugeInfoBase temperatureInfo = TestData.UUTInfo as Pro_TemperatureGaugeInfoBase;
                if (temperatureInfo != null)
                {
                    AscRefEMFValue = temperatureInfo.TemperatureToEMF(value);
                }
            }
        }

        /// <summary>
        /// 上升基准标准器的值，字符型（给UI绑定用的）
        /// </summary>
        private string _AscRefValueStr = string.Empty;
        /// <summary>
        /// Plain storage: edits here do not flow back to AscRefValue or to the EMF values.
        /// </summary>
        public string AscRefValueStr
        {
            get { return _AscRefValueStr; }
            set { SetPropertyValue(ref _AscRefValueStr, value, "AscRefValueStr"); }
        }
        /// <summary>
        /// 下降基准标准器的值
        /// </summary>
        private double _DescRefValue;
        /// <summary>
        /// Falling-side mirror of AscRefValue, with the same type check on UUTInfo before
        /// converting.
        /// </summary>
        public double DescRefValue
        {
            get { return _DescRefValue; }
            set
            {
                SetPropertyValue(ref _DescRefValue, value, "DescRefValue");
                if (double.IsNaN(value)) DescRefValueStr = ""; else DescRefValueStr = Cal2.Util.DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);

                Pro_TemperatureGaugeInfoBase temperatureInfo = TestData.UUTInfo as Pro_TemperatureGaugeInfoBase;
                if (temperatureInfo != null)
                {
                    DescRefEMFValue = temperatureInfo.TemperatureToEMF(value);
                }
            }
        }
        /// <summary>
        /// 下降基准标准器的值，字符型（给UI绑定用的）
        /// </summary>
        private string _DescRefValueStr = string.Empty;
        public string DescRefValueStr
        {
            get { return _DescRefValueStr; }
            set { SetPropertyValue(ref _DescRefValueStr, value, "DescRefValueStr"); }
        }
        /// <summary>
        /// 上升基准标准器EMF值
        /// </summary>
        private double _AscRefEMFValue;
        /// <summary>
        /// Also set by AscRefValue when the UUT is a temperature gauge; a NaN here blanks the text
        /// rather than keeping the previous one.
        /// </summary>
        public double AscRefEMFValue
        {
            get { return _AscRefEMFValue; }
            set
            {
                SetPropertyValue(ref _AscRefEMFValue, value, "AscRefEMFValue");
                if (double.IsNaN(value)) AscRefEMFValueStr = ""; else AscRefEMFValueStr = Cal2.Util.DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);
            }
        }
        /// <summary>
        /// 上升基准标准器EMF值，字符型（给UI绑定用的）
        /// </summary>
        private string _AscRefEMFValueStr = string.Empty;
        public string AscRefEMFValueStr
        {
            get { return _AscRefEMFValueStr; }
            set { SetPropertyValue(ref _AscRefEMFValueStr, value, "AscRefEMFValueStr"); }
        }
        /// <summary>
        /// 下降基准标准器EMF值
        /// </summary>
        private double _DescRefEMFValue;
        public double DescRefEMFValue
        {
            get { return _DescRefEMFValue; }
            set
            {
                SetPropertyValue(ref _DescRefEMFValue, value, "DescRefEMFValue");
                if (double.IsNaN(value)) DescRefEMFValueStr = ""; else DescRefEMFValueStr = Cal2.Util.DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);
            }
        }
        /// <summary>
        /// 下降基准标准器EMF值，字符型（给UI绑定用的）
        /// </summary>
        private string _DescRefEMFValueStr = string.Empty;
        public string DescRefEMFValueStr
        {
            get { return _DescRefEMFValueStr; }
            set { SetPropertyValue(ref _DescRefEMFValueStr, value, "DescRefEMFValueStr"); }
        }

        /// <summary>
        /// Image file ids are stored and notified only; nothing in this class reads them.
        /// </summary>
        private string _AscImageFileID;

        public string AscImageFileID
        {
            get { return _AscImageFileID; }
            set { SetPropertyValue(ref _AscImageFileID, value, () => AscImageFileID); }
        }

        private string _DescImageFileID;

        public string DescImageFileID
        {
            get { return _DescImageFileID; }
            set { SetPropertyValue(ref _DescImageFileID, value, () => DescImageFileID); }
        }
        #endregion

        #region UUT的值
        /// <summary>
        /// UUT readings start as NaN, so ValidData fails until both have been captured.
        /// </summary>
        private double _AscUUTValue = Double.NaN;
        private bool _IsAscCollecting;
        private bool _IsAscCollected;
        private string _AscUUTValueStr = string.Empty;
        private double _DescUUTValue = Double.NaN;
        private bool _IsDescCollecting;
        private bool _IsDescCollected;
        private string _DescUUTValueStr = string.Empty;

        /// <summary>
        /// UUT上升值，是通过UUTInfo.PressureConvert完成的
        /// </summary>
        public double AscUUTValue
        {
            get { return _AscUUTValue; }
            set
            {
                // The stored number itself is rounded to UUTDecimalDigits, not just its text; for
                // example, with 3 digits the value 1.23456 is kept and shown as 1.235.
                SetPropertyValue(ref _AscUUTValue, DecimalDigitsRound.RoundDouble(value, TestData.UUTDecimalDigits), "AscUUTValue");
                if (double.IsNaN(value)) AscUUTValueStr = ""; else AscUUTValueStr = Cal2.Util.DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
            }
        }

        /// <summary>
        /// 正在采集上升UUT标准器值的状态信号
        /// </summary>
        public bool IsAscCollecting
        {
            get { return _IsAscCollecting; }
            set
            {
                SetPropertyValue(ref _IsAscCollecting, value, "IsAscCollecting");
                // Turning collection on latches IsAscCollected; because its setter is private,
                // this is the only path to true, and nothing here resets it.
                if (value) IsAscCollected = true;
            }
        }

        /// <summary>
        /// 已采集上升UUT标准器值的状态信号
        /// </summary>
        public bool IsAscCollected
        {
            get { return _IsAscCollected; }
            private set { SetPropertyValue(ref _IsAscCollected, value, "IsAscCollected"); }
        }

        /// <summary>
        /// 上升UUT值，字符型（给UI绑定用的）
        /// </summary>
        public string AscUUTValueStr
        {
            get { return _AscUUTValueStr; }
            set { SetPropertyValue(ref _AscUUTValueStr, value, "AscUUTValueStr"); }
        }

        /// <summary>
        /// UUT下降值，是通过UUTInfo.PressureConvert完成的
        /// </summary>
        public virtual double DescUUTValue
        {
            get { return _DescUUTValue; }
            set
            {
                // Rounds the stored value the same way as the rising reading; because the property
                // is virtual, a subclass can replace this behaviour.
                SetPropertyValue(ref _DescUUTValue, DecimalDigitsRound.RoundDouble(value, TestData.UUTDecimalDigits), "DescUUTValue");
                if (double.IsNaN(value)) DescUUTValueStr = ""; else DescUUTValueStr = Cal2.Util.DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
            }
        }

        /// <summary>
        /// 正在采集下降UUT标准器值的状态信号
        /// </summary>
        public bool IsDescCollecting
        {
            get { return _IsDescCollecting; }
            set
            {
                SetPropertyValue(ref _IsDescCollecting, value, "IsDescCollecting");
                // Same one-way latch for the falling side.
                if (value) IsDescCollected = true;
            }
        }

        /// <summary>
        /// 已采集下降UUT标准器值的状态信号
        /// </summary>
        public bool IsDescCollected
        {
            get { return _IsDescCollected; }
            private set { SetPropertyValue(ref _IsDescCollected, value, "IsDescCollected"); }
        }

        /// <summary>
        /// 下降UUT值，字符型（给UI绑定用的）
        /// </summary>
        public string DescUUTValueStr
        {
            get { return _DescUUTValueStr; }
            set { SetPropertyValue(ref _DescUUTValueStr, value, "DescUUTValueStr"); }
        }
        #endregion

        #region 上升基本误差、基本误差百分比,下降基本误差、基本误差百分比和重复性（迟滞误差）
        /// <summary>
        /// Reading errors and hysteresis start as NaN with empty text and are assigned from outside
        /// this class; their text rounds to ReferenceDecimalDigits.
        /// </summary>
        public double _AscReadingError = Double.NaN;
        /// <summary>
        /// 上升基本误差
        /// </summary>
        public double AscReadingError
        {
            get { return _AscReadingError; }
            set
            {
                SetPropertyValue(ref _AscReadingError, value, "AscReadingError");
                if (double.IsNaN(value)) AscReadingErrorStr = string.Empty; else AscReadingErrorStr = Cal2.Util.DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);
            }
        }

        private string _AscReadingErrorStr = string.Empty;
        /// <summary>
        /// 上升基本误差(字符型)
        /// </summary>
        public string AscReadingErrorStr
        {
            get { return _AscReadingErrorStr; }
            set { SetPropertyValue(ref _AscReadingErrorStr, value, "AscReadingErrorStr"); }
        }

        private double _AscReadingErrorPercent = Double.NaN;
        /// <summary>
        /// 上升基本误差百分比
        /// </summary>
        public double AscReadingErrorPercent
        {
            get { return _AscReadingErrorPercent; }
            set
            {
                SetPropertyValue(ref _AscReadingErrorPercent, value, "AscReadingErrorPercent");
                // Percentages always round to 2 decimal places whatever TestData holds, so 0.12345
                // shows as 0.12.
                if (double.IsNaN(value)) AscReadingErrorPercentStr = ""; else AscReadingErrorPercentStr = Cal2.Util.DecimalDigitsRound.Round(value, 2);
            }
        }
        private string _AscReadingErrorPercentStr = string.Empty;
        /// <summary>
        /// 上升基本误差百分比(字符型)
        /// </summary>
        public string AscReadingErrorPercentStr
        {
            get { return _AscReadingErrorPercentStr; }
            set { SetPropertyValue(ref _AscReadingErrorPercentStr, value, "AscReadingErrorPercentStr"); }
        }

        public double _DescReadingError = Double.NaN;
        /// <summary>
        /// 下降基本误差
        /// </summary>
        public double DescReadingError
        {
            get { return _DescReadingError; }
            set
            {
                SetPropertyValue(ref _DescReadingError, value, "DescReadingError");
                if (double.IsNaN(value)) DescReadingErrorStr = string.Empty; else DescReadingErrorStr = Cal2.Util.DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);
            }
        }
        private string _DescReadingErrorStr = string.Empty;
        /// <summary>
        /// 下降基本误差(字符型)
        /// </summary>
        public string DescReadingErrorStr
        {
            get { return _DescReadingErrorStr; }
            set { SetPropertyValue(ref _DescReadingErrorStr, value, "DescReadingErrorStr"); }
        }

        private double _DescReadingErrorPencent = Double.NaN;
        /// <summary>
        /// 下降基本误差
        /// </summary>
        public double DescReadingErrorPencent
        {
            get { return _DescReadingErrorPencent; }
            set
            {
                // The text twin written here is DescReadingErrorPercentStr; the numeric property
                // and its field keep the spelling Pencent.
                SetPropertyValue(ref _DescReadingErrorPencent, value, "DescReadingErrorPencent");
                if (double.IsNaN(value)) DescReadingErrorPercentStr = ""; else DescReadingErrorPercentStr = Cal2.Util.DecimalDigitsRound.Round(value, 2);
            }
        }

        private string _DescReadingErrorPercentStr = "";
        /// <summary>
        /// 下降基本误差百分比(字符型)
        /// </summary>
        public string DescReadingErrorPercentStr
        {
            get { return _DescReadingErrorPercentStr; }
            set { SetPropertyValue(ref _DescReadingErrorPercentStr, value, "DescReadingErrorPercentStr"); }
        }

        private double _HysteresisError = Double.NaN;
        /// <summary>
        /// 重复性（迟滞误差）
        /// </summary>
        public double HysteresisError
        {
            get { return _HysteresisError; }
            set
            {
                SetPropertyValue(ref _HysteresisError, value, "HysteresisError");
                if (double.IsNaN(value)) HysteresisErrorStr = string.Empty; else HysteresisErrorStr = Cal2.Util.DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);
            }
        }

        private string _HysteresisErrorStr = string.Empty;
        /// <summary>
        /// 重复性（迟滞误差)(字符型）
        /// </summary>
        public string HysteresisErrorStr
        {
            get { return _HysteresisErrorStr; }
            set { SetPropertyValue(ref _HysteresisErrorStr, value, "HysteresisErrorStr"); }
        }
        #endregion

        #region 判断数据是否有效
        /// <summary>
        /// 数据校验，对于必需的数据填写人工检查并返回bool
        /// </summary>
        /// <returns>true 校验成功 false 校验失败</returns>
        public override bool ValidData()
        {
            // Only the UUT readings are required; reference values, EMF values and errors may
            // still be NaN or empty when this returns true.
            if (double.IsNaN(AscUUTValue) || double.IsNaN(DescUUTValue))
            {
                return false;
            }
            return true;
        }
        #endregion
    }
}
