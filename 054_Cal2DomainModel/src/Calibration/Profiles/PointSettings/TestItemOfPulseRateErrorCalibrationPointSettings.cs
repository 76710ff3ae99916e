/*
 * Holds the set point values for a pulse rate error test item: systolic, diastolic and reference
 * pressures and pulse volume, each kept both as a double and as a bound display string. Numeric
 * setters push their value into the string twin. AssignmentData pulls the strings back, parsing
 * and rounding each with RefreshDataFormBinding and assigning only what parses.
 */
using System;
using System.Xml.Serialization;

namespace Cal2.DomainModel.Calibration.Profiles.PointSettings
{
    /// <summary>
    /// 脉率误差校验点设置
    /// </summary>
    [Serializable]
    public class TestItemOfPulseRateErrorCalibrationPointSettings : TestItemCalibrationPointSettings
    {
        /// <summary>
        /// 收缩压
        /// </summary>
        private double _SystolicPressure;

        /// <summary>
        /// 收缩压
        /// </summary>
        public double SystolicPressure
        {
            get { return _SystolicPressure; }
            set
            {
                this.SetPropertyValue(ref this._SystolicPressure, value, () => this.SystolicPressure);

                // Each numeric setter maps NaN to an empty string and any other value to
                // value.ToString(), so a stored -5 shows as "-5".
                if (!double.IsNaN(value))
                {
                    this.BindingSystolicPressure = value.ToString();
                }
                else
                {
                    this.BindingSystolicPressure = string.Empty;
                }
            }
        }

        /// <summary>
        /// 舒张压
        /// </summary>
        private double _DiastolicPressure;

        /// <summary>
        /// 舒张压
        /// </summary>
        public double DiastolicPressure
        {
            get { return _DiastolicPressure; }
            set
            {
                this.SetPropertyValue(ref this._DiastolicPressure, value, () => this.DiastolicPressure);

                if (!double.IsNaN(value))
                {
                    this.BindingDiastolicPressure = value.ToString();
                }
                else
                {
                    this.BindingDiastolicPressure = string.Empty;
                }
            }
        }

        /// <summary>
        /// Starts at 0.7 with matching text "0.7". The three pressures start at 0 with null text,
        /// so AssignmentData leaves them at 0 until text is entered.
        /// </summary>
        private double _PulseVolume = 0.7;

        /// <summary>
        /// 脉搏压
        /// </summary>
        public double PulseVolume
        {
            get { return _PulseVolume; }
            set
            {
                this.SetPropertyValue(ref this._PulseVolume, value, () => this.PulseVolume);

                if (!double.IsNaN(value))
                {
                    this.BindingPulseVolume = value.ToString();
                }
                else
                {
                    this.BindingPulseVolume = string.Empty;
                }
            }
        }

        /// <summary>
        /// 参考压力
        /// </summary>
        private double _ReferencePressure;

        /// <summary>
        /// 参考压力
        /// </summary>
        public double ReferencePressure
        {
            get { return _ReferencePressure; }
            set
            {
                // The reference pressure text is refreshed after storing, even when the value is
                // unchanged.
                this.SetPropertyValue(ref this._ReferencePressure, value, () => this.ReferencePressure);

                if (!double.IsNaN(value))
                {
                    this.BindingReferencePressure = value.ToString();
                }
                else
                {
                    this.BindingReferencePressure = string.Empty;
                }
            }
        }

        private string _BindingSystolicPressure;

        /// <summary>
        /// 显示绑定收缩压
        /// </summary>
        public string BindingSystolicPressure
        {
            get { return _BindingSystolicPressure; }
            set
            {
                SetPropertyValue(ref this._BindingSystolicPressure, value, () => this.BindingSystolicPressure);
            }
        }

        private string _BindingDiastolicPressure;

        /// <summary>
        /// 显示绑定舒张压
        /// </summary>
        public string BindingDiastolicPressure
        {
            get { return _BindingDiastolicPressure; }
            set
            {
                SetPropertyValue(ref this._BindingDiastolicPressure, value, () => this.BindingDiastolicPressure);
            }
        }

        private string _BindingReferencePressure;

        /// <summary>
        /// 显示绑定参考压力
        /// </summary>
        public string BindingReferencePressure
        {
            get { return _BindingReferencePressure; }
            set
            {
                SetPropertyValue(ref this._BindingReferencePressure, value, () => this.BindingReferencePressure);
            }
        }

        private string _BindingPulseVolume = "0.7";

        /// <summary>
        /// 显示绑定脉搏压
        /// </summary>
        public string BindingPulseVolume
        {
            get { return _BindingPulseVolume; }
            set
            {
                SetPropertyValue(ref this._BindingPulseVolume, value, () => this.BindingPulseVolume);
            }
        }

        /// <summary>
        /// 将输入赋值到数值属性上
        /// </summary>
        public void AssignmentData()
        {
            double systolicPressure;

            // A failed parse skips the assignment, so the previous number stays and the text keeps
            // what was typed. A successful parse rounds to 7 decimals, and the setter then
            // rewrites the text from the rounded number.
            if (TestItemOfPulseRateErrorCalibrationPointSettings.RefreshDataFormBinding(this.BindingSystolicPressure, out systolicPressure))
            {
                this.SystolicPressure = systolicPressure;
            }

            double diastolicPressure;

            if (TestItemOfPulseRateErrorCalibrationPointSettings.RefreshDataFormBinding(this.BindingDiastolicPressure, out diastolicPressure))
            {
                this.DiastolicPressure = diastolicPressure;
            }

            double referencePressure;

            // Reference pressure follows the same rule. The order of the four commits does not
            // matter, because none of them reads another.
            if (TestItemOfPulseRateErrorCalibrationPointSettings.RefreshDataFormBinding(this.BindingReferencePressure, out referencePressure))
            {
                this.ReferencePressure = referencePressure;
            }

            double pulseVolume;

            if (TestItemOfPulseRateErrorCalibrationPointSettings.RefreshDataFormBinding(this.BindingPulseVolume, out pulseVolume))
            {
                this.PulseVolume = pulseVolume;
            }
        }

        /// <summary>
        /// For null, empty or non-numeric text, double.TryParse sets value to 0 and the method
        /// returns false. Otherwise value is rounded to digits decimals with the to-even midpoint
        /// rule, so 2.5 with digits 0 gives 2. A digits value outside 0 to 15 makes Math.Round
        /// throw.
        /// </summary>
        public static bool RefreshDataFormBinding(string bindingValue, out double value, int digits = 7)
        {
            if (double.TryParse(bindingValue, out value))
            {
                value = Math.Round(value, digits);
                return true;
            }
            else
                return false;
        }
    }
}
