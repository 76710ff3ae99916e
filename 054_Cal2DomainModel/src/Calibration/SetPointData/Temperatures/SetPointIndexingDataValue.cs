/*
 * A set point value that carries its own nominal SetPoint, its unit strings, a digit count and a
 * correction value. Each numeric value has a display string rounded to DecimalDigits_T. When
 * DecimalDigits_T changes, SetPointString is reformatted, so the number of digits in the display
 * string follows the current setting.
 */
using System;

using System.Xml.Serialization;

using Cal2.Util;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    /// <summary>
    /// setpoint数据，存储在温度延伸的SetPointData中
    /// </summary>
    [Serializable]
    public class SetPointIndexingDataValue : SetPointDataValue
    {
        /// <summary>
        /// Leaves SetPointString and CorrectionValueString null until their setters first run.
        /// </summary>
        public SetPointIndexingDataValue()
        {
        }
        public SetPointIndexingDataValue(double point, string unit, int decimalDigits_T)
        {
            // SetPoint is assigned before DecimalDigits_T, so its string is first rounded with the
            // default 2 digits. It is then reformatted when the digit setter reports a change; for
            // example, passing 3 digits causes a second rounding at 3.
            SetPoint = point;
            Unit = unit;
            DecimalDigits_T = decimalDigits_T;
        }

        #region Properties
        private double _SetPoint;
        /// <summary>
        /// 设定点
        /// </summary>
        public double SetPoint
        {
            get
            {
                return _SetPoint;
            }
            set
            {
                // The string is formatted from the incoming value with the current DecimalDigits_T
                // before the number is stored.
                SetPointString = DecimalDigitsRound.Round(value, DecimalDigits_T);
                SetPropertyValue(ref _SetPoint, value, () => SetPoint);
            }
        }

        private string _SetPointString;
        public string SetPointString
        {
            get
            {
                return _SetPointString;
            }
            set
            {
                SetPropertyValue(ref _SetPointString, value, () => SetPointString);
            }
        }

        private string _Unit;
        /// <summary>
        /// 单位
        /// </summary>
        public string Unit
        {
            get
            {
                return _Unit;
            }
            set
            {
                SetPropertyValue(ref _Unit, value, () => Unit);
            }
        }

        /// <summary>
        /// EUnit is not set by either constructor and stays null until assigned.
        /// </summary>
        private string _EUnit;
        /// <summary>
        /// 单位,英制
        /// </summary>
        public string EUnit
        {
            get
            {
                return _EUnit;
            }
            set
            {
                SetPropertyValue(ref _EUnit, value, () => EUnit);
            }
        }


        /// <summary>
        /// Defaults to 2 digits.
        /// </summary>
        private int _DecimalDigits_T = 2;
        /// <summary>
        /// 小数点位数
        /// </summary>
        public int DecimalDigits_T
        {
            get
            {
                return _DecimalDigits_T;
            }
            set
            {
                // SetPointString is reformatted only when SetPropertyValue returns true.
                // CorrectionValueString is not reformatted here and keeps the digits that applied
                // when CorrectionValue was last set.
                if (SetPropertyValue(ref _DecimalDigits_T, value, () => DecimalDigits_T))
                {
                    SetPointString = DecimalDigitsRound.Round(SetPoint, DecimalDigits_T);
                }
            }
        }


        /// <summary>
        /// Defaults to 0, but its display string stays null until the setter first runs.
        /// </summary>
        private double _CorrectionValue = 0;
        /// <summary>
        /// 修正值
        /// </summary>
        public double CorrectionValue
        {
            get
            {
                return _CorrectionValue;
            }
            set
            {
                // Rounds with DecimalDigits_T, like SetPoint, and the string is set before the
                // number.
                CorrectionValueString = DecimalDigitsRound.Round(value, DecimalDigits_T);
                SetPropertyValue(ref _CorrectionValue, value, () => CorrectionValue);
            }
        }

        private string _CorrectionValueString;
        public string CorrectionValueString
        {
            get
            {
                return _CorrectionValueString;
            }
            set
            {
                SetPropertyValue(ref _CorrectionValueString, value, () => CorrectionValueString);
            }
        }
        #endregion
    }
}
