/*
 * Holds one ascending and descending cycle at a set point of a process transmitter calibration.
 * For each direction it keeps a reference pressure, the expected EMF that the gauge info's
 * PressureToEMF derives from it, and the unit's output and display readings. Setting a reference
 * converts it into the matching EMF value or string. Setting a reading recomputes the absolute
 * reading error against that EMF and the hysteresis between the two directions.
 * IsCheckDisplayValue, read from the test data, decides whether output readings (false) or display
 * readings (true) drive those errors. NaN marks a reading not yet taken, and ValidData reports
 * whether the needed readings are present.
 */
using System;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.Util;
using Cal2.MetrologyBase;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    [Serializable]
    public class ProcessTransmitters_SingleCyclePointData : SetPointDataBase
    {
        #region Fields

        /// <summary>
        /// Reference and EMF fields start at 0, not NaN, while reading and error fields below start
        /// at NaN; the setters and ValidData treat only NaN as "not set".
        /// </summary>
        double _AscRefValue;

        /// <summary>
        /// Text form of the ascending reference; its setter also derives AscRefEMFValueStr from it.
        /// </summary>
        string _AscRefValueStr = string.Empty;

        double _DescRefValue;

        string _DescRefValueStr = string.Empty;

        double _AscRefEMFValue;

        string _AscRefEMFValueStr = string.Empty;

        double _DescRefEMFValue;

        string _DescRefEMFValueStr = string.Empty;


        /// <summary>
        /// NaN means no reading yet; every error update below is skipped while either operand is
        /// NaN, leaving the previous error value in place.
        /// </summary>
        double _AscUUTValue = double.NaN;
        string _AscUUTValueStr = string.Empty;

        double _DescUUTValue = double.NaN;
        string _DescUUTValueStr = string.Empty;

        /// <summary>
        /// Display readings feed the errors only while IsCheckDisplayValue is true; otherwise they
        /// are stored and only checked by nothing but ValidData's mode test.
        /// </summary>
        double _AscUUTDisplayValue=double.NaN;
        string _AscUUTDisplayValueStr = string.Empty;

        double _DescUUTDisplayValue=double.NaN;
        string _DescUUTDisplayValueStr = string.Empty;

        /// <summary>
        /// Ascending error is the absolute difference between a reading and the ascending reference
        /// EMF, so it is never negative; e.g. a reading of 12.05 against an EMF of 12.00 gives
        /// 0.05.
        /// </summary>
        double _AscReadingError = double.NaN;

        string _AscReadingErrorStr = string.Empty;

        double _AscReadingErrorPercent = double.NaN;
        string _AscReadingErrorPercentStr = string.Empty;

        /// <summary>
        /// 逆行程示值误差
        /// </summary>
        double _DescReadingError = double.NaN;

        string _DescReadingErrorStr = string.Empty;
        /// <summary>
        /// 逆行程百分比误差
        /// </summary>
        double _DescReadingErrorPencent = double.NaN;
        string _DescReadingErrorPercentStr = "";

        /// <summary>
        /// Absolute difference between the ascending and descending readings of the same kind
        /// (output or display); e.g. 12.05 and 11.98 give 0.07.
        /// </summary>
        double _HysteresisError = double.NaN;

        string _HysteresisErrorStr = string.Empty;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Reads the flag from TestData on every access instead of caching it, so changing the test
        /// data's setting changes which setters recompute errors from then on; test data of any
        /// other type counts as false.
        /// </summary>
        public bool IsCheckDisplayValue
        {
            get
            {
                if (TestData is Process_Transmitters_TestData)
                {
                    return (TestData as Process_Transmitters_TestData).IsCheckDisplayValue;
                }
                return false;
            }
        }

        public double AscRefValue
        {
            get { return _AscRefValue; }
            set
            {
                SetPropertyValue(ref _AscRefValue, value, () => AscRefValue);

                // Assumes TestData.UUTInfo is a ProcessTransmittersGaugeInfo; for any other type
                // the cast yields null and the conversion call below throws.
                ProcessTransmittersGaugeInfo UUT = (TestData.UUTInfo as ProcessTransmittersGaugeInfo);

                // Writes the EMF equivalent straight into the backing field, so the AscRefEMFValue
                // setter and its reading-error update do not run from here.
                SetPropertyValue(ref _AscRefEMFValue, UUT.PressureToEMF(value), () => AscRefEMFValue);
            }
        }

        public string AscRefValueStr
        {
            get { return _AscRefValueStr; }
            set
            {
                SetPropertyValue(ref _AscRefValueStr, value, () => AscRefValueStr);
                //保留小数位数
                ProcessTransmittersGaugeInfo UUT = (TestData.UUTInfo as ProcessTransmittersGaugeInfo);
                double temp;
                // A string that does not parse as a number empties the EMF string; a parsed value
                // is converted to EMF and rounded to ReferenceDecimalDigits.
                if (double.TryParse(value, out temp))
                    AscRefEMFValueStr = DecimalDigitsRound.Round(UUT.PressureToEMF(temp), TestData.ReferenceDecimalDigits);
                else
                    AscRefEMFValueStr = string.Empty;
            }
        }

        public double DescRefValue
        {
            get { return _DescRefValue; }
            set
            {
                SetPropertyValue(ref _DescRefValue, value, () => DescRefValue);

                ProcessTransmittersGaugeInfo UUT = (TestData.UUTInfo as ProcessTransmittersGaugeInfo);

                // Same direct field write as on the ascending side, so DescReadingError is not
                // recomputed by this setter.
                SetPropertyValue(ref _DescRefEMFValue, UUT.PressureToEMF(value), () => DescRefEMFValue);
            }
        }

        public string DescRefValueStr
        {
            get { return _DescRefValueStr; }
            set
            {

                ProcessTransmittersGaugeInfo UUT = (TestData.UUTInfo as ProcessTransmittersGaugeInfo);
                double temp;
                // The EMF string is built before the reference string itself is stored; unparsable
                // input empties it.
                if (double.TryParse(value, out temp))
                    DescRefEMFValueStr = DecimalDigitsRound.Round(UUT.PressureToEMF(temp), TestData.ReferenceDecimalDigits);
                else
                    DescRefEMFValueStr = string.Empty;
                SetPropertyValue(ref _DescRefValueStr, value, () => DescRefValueStr);
            }
        }

        /// <summary>
        /// 正行程 标准毫伏值
        /// </summary>
        public double AscRefEMFValue
        {
            get { return _AscRefEMFValue; }
            set
            {
                SetPropertyValue(ref _AscRefEMFValue, value, () => AscRefEMFValue);
                // Only a NaN value rebuilds the string mirror here; a real value leaves
                // AscRefEMFValueStr as it was.
                if (double.IsNaN(value))
                {
                    ProcessTransmittersGaugeInfo UUT = (TestData.UUTInfo as ProcessTransmittersGaugeInfo);
                    AscRefEMFValueStr = DecimalDigitsRound.Round(UUT.PressureToEMF(_AscRefEMFValue), TestData.ReferenceDecimalDigits);
                }

                // Recomputes the ascending error from the output reading regardless of
                // IsCheckDisplayValue, and only when both operands are numbers.
                if (!double.IsNaN(this.AscUUTValue) && !double.IsNaN(this.AscRefEMFValue))
                {
                    SetPropertyValue(ref _AscReadingError, Math.Abs(this.AscUUTValue - this.AscRefEMFValue), () => this.AscReadingError);
                }
            }
        }
        /// <summary>
        /// 正行程 标准毫伏值
        /// </summary>
        public string AscRefEMFValueStr
        {
            get { return _AscRefEMFValueStr; }
            set
            {
                SetPropertyValue(ref _AscRefEMFValueStr, value, () => AscRefEMFValueStr);
            }
        }


        public double DescRefEMFValue
        {
            get { return _DescRefEMFValue; }
            set
            {
                SetPropertyValue(ref _DescRefEMFValue, value, () => DescRefEMFValue);

                // As on the ascending side, the string is touched only for NaN, here by formatting
                // NaN itself.
                if (double.IsNaN(_DescRefEMFValue))
                {
                    DescRefEMFValueStr = _DescRefEMFValue.ToString();
                }

                // Uses the output reading regardless of IsCheckDisplayValue; skipped while either
                // operand is NaN.
                if (!double.IsNaN(_DescRefEMFValue) && !double.IsNaN(_DescUUTValue))
                {
                    SetPropertyValue(ref _DescReadingError, Math.Abs(_DescUUTValue - _DescRefEMFValue), () => this.DescReadingError);
                }
            }
        }
        /// <summary>
        /// 逆行程 标准毫伏值
        /// </summary>
        public string DescRefEMFValueStr
        {
            get { return _DescRefEMFValueStr; }
            set
            {
                SetPropertyValue(ref _DescRefEMFValueStr, value, () => DescRefEMFValueStr);
            }

        }
        /// <summary>
        /// 正行程 表的电流输出值
        /// </summary>
        public double AscUUTValue
        {
            get { return _AscUUTValue; }
            set
            {
                SetPropertyValue(ref _AscUUTValue, value, () => this.AscUUTValue);
                // When display values are checked, the ascending error and hysteresis come only
                // from AscUUTDisplayValue, so this setter leaves them alone.
                if (!IsCheckDisplayValue)
                {
                if (!double.IsNaN(AscUUTValue) && !double.IsNaN(AscRefEMFValue))
                {
                    SetPropertyValue(ref _AscReadingError, Math.Abs(AscUUTValue - AscRefEMFValue), () => this.AscReadingError);
                }

                // Hysteresis needs both directions, so whichever of AscUUTValue and DescUUTValue
                // is set second fills it in; it goes through the public setter, while the reading
                // error is written to its field.
                if (!double.IsNaN(AscUUTValue) && !double.IsNaN(DescUUTValue))
                {
                    HysteresisError = Math.Abs(this.AscUUTValue - this.DescUUTValue);
                }
                }
            }
        }
        /// <summary>
        /// 正行程 表的电流输出值字符串
        /// </summary>
        public string AscUUTValueStr
        {
            get { return _AscUUTValueStr; }
            set { SetPropertyValue(ref _AscUUTValueStr, value, () => this.AscUUTValueStr); }
        }
        /// <summary>
        /// 逆行程 表的电流输出值
        /// </summary>
        public double DescUUTValue
        {
            get { return _DescUUTValue; }
            set
            {
                SetPropertyValue(ref _DescUUTValue, value, () => this.DescUUTValue);

                // Mirrors AscUUTValue: with display checking on, the descending error and the
                // hysteresis come from DescUUTDisplayValue instead.
                if (!IsCheckDisplayValue)
                {
                    if (!double.IsNaN(_DescRefEMFValue) && !double.IsNaN(_DescUUTValue))
                    {
                        SetPropertyValue(ref _DescReadingError, Math.Abs(_DescUUTValue - _DescRefEMFValue), () => this.DescReadingError);
                    }

                    if (!double.IsNaN(AscUUTValue) && !double.IsNaN(DescUUTValue))
                    {
                        HysteresisError = Math.Abs(this.AscUUTValue - this.DescUUTValue);
                    }
                }
            }
        }
        /// <summary>
        /// 逆行程 表的电流输出值字符串
        /// </summary>
        public string DescUUTValueStr
        {
            get { return _DescUUTValueStr; }
            set { SetPropertyValue(ref _DescUUTValueStr, value, () => this.DescUUTValueStr); }
        }
        /// <summary>
        /// 正行程 表的电流显示值
        /// </summary>
        public double AscUUTDisplayValue
        {
            get { return _AscUUTDisplayValue; }
            set
            {
                SetPropertyValue(ref _AscUUTDisplayValue, value, () => this.AscUUTDisplayValue);
                // Only in display-check mode does this reading update the ascending error and
                // hysteresis.
                if (IsCheckDisplayValue)
                {
                    if (!double.IsNaN(AscUUTDisplayValue) && !double.IsNaN(AscRefEMFValue))
                    {
                        SetPropertyValue(ref _AscReadingError, Math.Abs(AscUUTDisplayValue - AscRefEMFValue), () => this.AscReadingError);
                    }
                    if (!double.IsNaN(AscUUTDisplayValue) && !double.IsNaN(DescUUTDisplayValue))
                    {
                        HysteresisError = Math.Abs(this.AscUUTDisplayValue - this.DescUUTDisplayValue);
                    }
                }
            }
        }
        /// <summary>
        /// 正行程 表的电流显示值字符串
        /// </summary>
        public string AscUUTDisplayValueStr
        {
            get { return _AscUUTDisplayValueStr; }
            set { SetPropertyValue(ref _AscUUTDisplayValueStr, value, () => this.AscUUTDisplayValueStr); }
        }
        /// <summary>
        /// 逆行程 表的电流显示值
        /// </summary>
        public double DescUUTDisplayValue
        {
            get { return _DescUUTDisplayValue; }
            set
            {
                SetPropertyValue(ref _DescUUTDisplayValue, value, () => this.DescUUTDisplayValue);
                if (IsCheckDisplayValue)
                {
                    if (!double.IsNaN(DescUUTDisplayValue) && !double.IsNaN(DescRefEMFValue))
                    {
                        // Writes the same _DescReadingError that DescUUTValue and DescRefEMFValue
                        // write, so the setter that runs last decides which reading the error
                        // reflects.
                        SetPropertyValue(ref _DescReadingError, Math.Abs(DescUUTDisplayValue - DescRefEMFValue), () => this.DescReadingError);
                    }
                    if (!double.IsNaN(AscUUTDisplayValue) && !double.IsNaN(DescUUTDisplayValue))
                    {
                        HysteresisError = Math.Abs(this.AscUUTDisplayValue - this.DescUUTDisplayValue);
                    }
                }
            }
        }
        /// <summary>
        /// 逆行程 表的电流显示值字符串
        /// </summary>
        public string DescUUTDisplayValueStr
        {
            get { return _DescUUTDisplayValueStr; }
            set { SetPropertyValue(ref _DescUUTDisplayValueStr, value, () => this.DescUUTDisplayValueStr); }
        }


        /// <summary>
        /// 正行程示值误差 mV
        /// </summary>
        public double AscReadingError
        {
            get { return _AscReadingError; }
            set
            {
                SetPropertyValue(ref _AscReadingError, value, () => this.AscReadingError);
            }
        }

        public string AscReadingErrorStr
        {
            get { return _AscReadingErrorStr; }
            set
            {
                // Rounds the incoming string to TestData.ReferenceDecimalDigits before storing it,
                // so the value read back can differ from the one assigned.
                SetPropertyValue(ref _AscReadingErrorStr, DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits), () => this.AscReadingErrorStr);
            }
        }
        /// <summary>
        /// 正行程百分比误差
        /// </summary>
        public double AscReadingErrorPercent
        {
            get { return _AscReadingErrorPercent; }
            set
            {
                SetPropertyValue(ref _AscReadingErrorPercent, value, () => this.AscReadingErrorPercent);
            }
        }

        public string AscReadingErrorPercentStr
        {
            get { return _AscReadingErrorPercentStr; }
            set
            {
                // Percentage strings are rounded to 2 decimal places, independent of the test
                // data's digit settings.
                SetPropertyValue(ref _AscReadingErrorPercentStr, DecimalDigitsRound.Round(value, 2), () => this.AscReadingErrorPercentStr);
            }
        }
        /// <summary>
        /// 逆行程示值误差 mV
        /// </summary>
        public double DescReadingError
        {
            // Read-only: the value changes only through the setters of the descending reference
            // EMF, output reading and display reading.
            get { return _DescReadingError; }
        }

        public string DescReadingErrorStr
        {
            get { return _DescReadingErrorStr; }
            set
            {
                SetPropertyValue(ref _DescReadingErrorStr, DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits), () => this.DescReadingErrorStr);
            }
        }
        /// <summary>
        /// 逆行程百分比误差
        /// </summary>
        public double DescReadingErrorPencent
        {
            get { return _DescReadingErrorPencent; }
            set
            {
                SetPropertyValue(ref _DescReadingErrorPencent, value, () => this.DescReadingErrorPencent);
            }
        }

        public string DescReadingErrorPercentStr
        {
            get { return _DescReadingErrorPercentStr; }
            set
            {
                SetPropertyValue(ref _DescReadingErrorPercentStr, DecimalDigitsRound.Round(value, 2), () => this.DescReadingErrorPercentStr);
            }
        }


        /// <summary>
        /// 回程误差
        /// </summary>
        public double HysteresisError
        {
            get { return _HysteresisError; }
            set
            {
                SetPropertyValue(ref _HysteresisError, value, () => this.HysteresisError);
            }
        }

        public string HysteresisErrorStr
        {
            get { return _HysteresisErrorStr; }
            set
            {
                // Stored exactly as given, unlike the error strings, which are rounded on
                // assignment.
                SetPropertyValue(ref _HysteresisErrorStr, value, () => this.HysteresisErrorStr);
            }
        }

        #endregion Properties

        #region Methods

        #region override Methods

        public override bool ValidData()
        {
            // Output readings are required in both directions in every mode; display readings are
            // required in addition only when IsCheckDisplayValue is true. Reference values are not
            // examined here.
            if (double.IsNaN(this.AscUUTValue) || double.IsNaN(this.DescUUTValue))
                return false;
            else
            {
                if (IsCheckDisplayValue)
                {
                    if (double.IsNaN(this.AscUUTDisplayValue) || double.IsNaN(this.DescUUTDisplayValue))
                        return false;
                }
                return true;
            }
        }

        #endregion override Methods

        #endregion Methods
    }
}
