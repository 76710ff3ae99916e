/*
 * Records a static-pressure check as four readings: lower and upper values, each taken under
 * atmosphere and under static pressure. Each is kept as a double with a display string. Every
 * double setter refreshes its string before storing the value (NaN gives empty text, anything else
 * gives the value's ToString); the strings never write back to the doubles.
 * StaticPressureValueChangeType.ID selects the rule for both LowerOrRangeChangeValue and
 * IsVaildData: ID 200 uses all four values, while ID 100 or any other ID uses only the two lower
 * values.
 */
using Cal2.Windows.Mvvm;
using System;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    [Serializable]
    public class StaticPressureSetPointData : SimpleViewModel
    {
        private double _LowerUnderAtmosphereValue = double.NaN;
        /// <summary>
        /// 大气环境条件下的初始值
        /// </summary>
        public double LowerUnderAtmosphereValue
        {
            get { return _LowerUnderAtmosphereValue; }
            set
            {
                // ToString uses the current culture and applies no fixed number of decimal places,
                // so 4.1 shows as "4.1".
                if (double.IsNaN(value)) LowerUnderAtmosphereValueStr = "";
                else LowerUnderAtmosphereValueStr = value.ToString();
                SetPropertyValue<double>(ref _LowerUnderAtmosphereValue, value, "LowerUnderAtmosphereValue");
            }
        }

        private string _LowerUnderAtmosphereValueStr;
        public string LowerUnderAtmosphereValueStr
        {
            get { return _LowerUnderAtmosphereValueStr; }
            set { SetPropertyValue<string>(ref _LowerUnderAtmosphereValueStr, value, "LowerUnderAtmosphereValueStr"); }
        }

        private double _LowerUnderStaticPressure = double.NaN;
        /// <summary>
        /// 静压环境条件下的初始值
        /// </summary>
        public double LowerUnderStaticPressure
        {
            get { return _LowerUnderStaticPressure; }
            set
            {
                if (double.IsNaN(value)) LowerUnderStaticPressureStr = "";
                else LowerUnderStaticPressureStr = value.ToString();
                SetPropertyValue<double>(ref _LowerUnderStaticPressure, value, "LowerUnderStaticPressure");
            }
        }

        private string _LowerUnderStaticPressureStr;
        public string LowerUnderStaticPressureStr
        {
            get { return _LowerUnderStaticPressureStr; }
            // These display strings are write-only mirrors; editing one leaves the matching double
            // unchanged.
            set { SetPropertyValue<string>(ref _LowerUnderStaticPressureStr, value, "LowerUnderStaticPressureStr"); }
        }

        private double _UpperUnderAtmosphereValue = double.NaN;
        /// <summary>
        /// 大气环境条件下的改变量
        /// </summary>
        public double UpperUnderAtmosphereValue
        {
            get { return _UpperUnderAtmosphereValue; }
            set
            {
                if (double.IsNaN(value)) UpperUnderAtmosphereValueStr = "";
                else UpperUnderAtmosphereValueStr = value.ToString();
                SetPropertyValue<double>(ref _UpperUnderAtmosphereValue, value, "UpperUnderAtmosphereValue");
            }
        }

        private string _UpperUnderAtmosphereValueStr;
        public string UpperUnderAtmosphereValueStr
        {
            get { return _UpperUnderAtmosphereValueStr; }
            set { SetPropertyValue<string>(ref _UpperUnderAtmosphereValueStr, value, "UpperUnderAtmosphereValueStr"); }
        }

        private double _UpperUnderStaticPressure = double.NaN;
        /// <summary>
        /// 静压环境条件下的改变量
        /// </summary>
        public double UpperUnderStaticPressure
        {
            get { return _UpperUnderStaticPressure; }
            set
            {
                if (double.IsNaN(value)) UpperUnderStaticPressureStr = "";
                else UpperUnderStaticPressureStr = value.ToString();
                SetPropertyValue<double>(ref _UpperUnderStaticPressure, value, "UpperUnderStaticPressure");
            }
        }

        private string _UpperUnderStaticPressureStr;
        public string UpperUnderStaticPressureStr
        {
            get { return _UpperUnderStaticPressureStr; }
            set { SetPropertyValue<string>(ref _UpperUnderStaticPressureStr, value, "UpperUnderStaticPressureStr"); }
        }

        /// <summary>
        /// 模拟静压值的变化类型改变：大气压下一个值，静压下一个值，两个值
        /// </summary>
        private StaticPressureType _StaticPressureValueChangeType;
        public StaticPressureType StaticPressureValueChangeType
        {
            get { return _StaticPressureValueChangeType; }
            set { SetPropertyValue<StaticPressureType>(ref _StaticPressureValueChangeType, value, "StaticPressureValueChangeType"); }
        }

        /// <summary>
        /// 下限/量程值变化量
        /// </summary>
        public double LowerOrRangeChangeValue
        {
            get
            {
                // The result starts as NaN and stays NaN when any value needed by the chosen case
                // is missing.
                double result = double.NaN;
                switch (StaticPressureValueChangeType.ID)
                {
                    // Compares the change between the two readings under each condition. For
                    // example, atmosphere 4.00 to 20.00 (16.00) against static 4.02 to 20.05
                    // (16.03) gives |16.00 − 16.03| = 0.03, apart from floating-point rounding.
                    case 200:
                        if (!double.IsNaN(LowerUnderAtmosphereValue) && !double.IsNaN(LowerUnderStaticPressure)
                            && !double.IsNaN(UpperUnderAtmosphereValue) && !double.IsNaN(UpperUnderStaticPressure))
                            result = Math.Abs((UpperUnderAtmosphereValue - LowerUnderAtmosphereValue) - (UpperUnderStaticPressure - LowerUnderStaticPressure));
                        break;

                    // ID 100 and any other ID compare only the lower readings, so 4.00 and 4.02
                    // give 0.02; the upper values are ignored.
                    case 100:
                    default:
                        if (!double.IsNaN(LowerUnderAtmosphereValue) && !double.IsNaN(LowerUnderStaticPressure))
                            result = Math.Abs(LowerUnderAtmosphereValue - LowerUnderStaticPressure);
                        break;
                }
                return result;
            }
        }

        /// <summary>
        /// 数据是否是有效的
        /// </summary>
        /// <returns></returns>
        public bool IsVaildData()
        {
            // Checks, for the same ID, exactly the values that LowerOrRangeChangeValue needs, so a
            // false result matches the cases where that property stays NaN.
            bool result = true;
            switch (this.StaticPressureValueChangeType.ID)
            {
                case 200:
                    if (double.IsNaN(this.LowerUnderAtmosphereValue) || double.IsNaN(this.LowerUnderStaticPressure)
                        || double.IsNaN(this.UpperUnderAtmosphereValue) || double.IsNaN(this.UpperUnderStaticPressure))
                        result = false;
                    break;

                case 100:
                default:
                    if (double.IsNaN(this.LowerUnderAtmosphereValue) || double.IsNaN(this.LowerUnderStaticPressure))
                        result = false;
                    break;
            }
            return result;
        }
    }
}
